// Stand-in for Sparx EA's automation interface (Interop.EA, Connector and ConnectorEnd): not EA. A t_connector row.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace EA
{
    public class Connector
    {
        readonly Row _row;

        internal Connector(Repository repo, Dictionary<string, object> values)
        {
            _row = new Row(repo, "t_connector", "Connector_ID", values);
        }

        public int ConnectorID { get { return _row.Id; } }
        public string ConnectorGUID { get { return _row.Text("ea_guid"); } }
        public string Name { get { return _row.Text("Name"); } }
        public string Type { get { return _row.Text("Connector_Type"); } }
        public string MetaType { get { return Element.MetaTypeOf(_row.Repo, "connector property", ConnectorGUID, Type); } }
        public string Stereotype { get { return _row.Text("Stereotype"); } }
        public string StyleEx { get { return _row.Text("StyleEx"); } }
        public string Direction { get { return _row.Text("Direction"); } }
        public int ClientID { get { return _row.Int("Start_Object_ID"); } }
        public int SupplierID { get { return _row.Int("End_Object_ID"); } }
        public ConnectorEnd ClientEnd { get { return new ConnectorEnd(_row, "Source"); } }
        public ConnectorEnd SupplierEnd { get { return new ConnectorEnd(_row, "Dest"); } }

        /// <summary>The elements whose GUIDs the connector's t_xref "MOFProps" conveyed row lists, in that order.</summary>
        public Collection ConveyedItems
        {
            get
            {
                return new Collection(() =>
                {
                    object d = _row.Repo.Scalar("SELECT Description FROM t_xref WHERE Name = 'MOFProps' AND Behavior = 'conveyed' AND Type = 'connector property' AND Client = @p0", ConnectorGUID);
                    return Regex.Matches(d == null ? "" : d.ToString(), @"\{[0-9A-Fa-f-]+\}").Cast<Match>()
                        .Select(m => (object)_row.Repo.GetElementByGuid(m.Value)).Where(e => e != null).ToList();
                });
            }
        }
    }

    public class ConnectorEnd
    {
        readonly Row _row;
        readonly string _end;

        internal ConnectorEnd(Row row, string end)
        {
            _row = row;
            _end = end;
        }

        public int Aggregation { get { return _row.Int(_end + "IsAggregate"); } }
        public string Cardinality { get { return _row.Text(_end + "Card"); } }
        public string Role { get { return _row.Text(_end + "Role"); } }
    }
}
