// Stand-in for Sparx EA's automation interface (Interop.EA, Diagram, DiagramObject, DiagramLink): not EA.
// Rows of t_diagram, t_diagramobjects and t_diagramlinks; the selection is the host's state, kept in the Repository.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace EA
{
    public class Diagram
    {
        readonly Row _row;

        internal Diagram(Repository repo, Dictionary<string, object> values)
        {
            _row = new Row(repo, "t_diagram", "Diagram_ID", values);
        }

        Repository Repo { get { return _row.Repo; } }

        internal static Diagram NewDiagram(Repository repo, string name, string type, int packageID)
        {
            var d = new Diagram(repo, null);
            d._row.Set("Name", name);
            d._row.Set("Diagram_Type", type);
            d._row.Set("Package_ID", packageID);
            d._row.Set("ParentID", 0);
            d._row.Set("Locked", 0);
            d._row.Set("ea_guid", Row.NewGuid());
            return d;
        }

        public int DiagramID { get { return _row.Id; } }
        public string DiagramGUID { get { return _row.Text("ea_guid"); } }
        public string Name { get { return _row.Text("Name"); } }
        public string Type { get { return _row.Text("Diagram_Type"); } }
        public int PackageID { get { return _row.Int("Package_ID"); } }
        public int ParentID { get { return _row.Int("ParentID"); } }
        public string Author { get { return _row.Text("Author"); } }
        public System.DateTime CreatedDate { get { return _row.Date("CreatedDate"); } }
        public System.DateTime ModifiedDate { get { return _row.Date("ModifiedDate"); } }
        public bool IsLocked { get { return _row.Int("Locked") != 0; } }
        public string Stereotype { get { return _row.Text("Stereotype"); } set { _row.Set("Stereotype", value); } }
        public string StyleEx { get { return _row.Text("StyleEx"); } set { _row.Set("StyleEx", value); } }

        /// <summary>
        /// Neither this collection nor DiagramLinks below takes a delete action, so
        /// Collection.Delete throws NotSupportedException here, whereas EA removes the object or
        /// link from the diagram.
        /// </summary>
        public Collection DiagramObjects
        {
            get
            {
                return new Collection(() => Repo.ReadRows("SELECT * FROM t_diagramobjects WHERE Diagram_ID = @p0 ORDER BY Instance_ID", DiagramID)
                    .ConvertAll<object>(r => new DiagramObject(Repo, r)),
                    (name, type) => DiagramObject.NewObject(Repo, DiagramID, name));
            }
        }

        public Collection DiagramLinks
        {
            get
            {
                return new Collection(() => Repo.ReadRows("SELECT * FROM t_diagramlinks WHERE DiagramID = @p0 ORDER BY Instance_ID", DiagramID)
                    .ConvertAll<object>(r => new DiagramLink(Repo, r)),
                    (name, type) => DiagramLink.NewLink(Repo, DiagramID));
            }
        }

        List<int> Selection
        {
            get
            {
                List<int> ids;
                if (!Repo.Selections.TryGetValue(DiagramID, out ids)) Repo.Selections[DiagramID] = ids = new List<int>();
                return ids;
            }
        }

        DiagramObject ObjectOf(int elementID)
        {
            var row = Repo.ReadRow("SELECT * FROM t_diagramobjects WHERE Diagram_ID = @p0 AND Object_ID = @p1", DiagramID, elementID);
            return row == null ? null : new DiagramObject(Repo, row);
        }

        /// <summary>The diagram objects of the selected elements; AddNew(id, "") selects the element when it is on the diagram.</summary>
        public Collection SelectedObjects
        {
            get
            {
                return new Collection(() => Selection.Select(id => (object)ObjectOf(id)).Where(o => o != null).ToList(),
                    (name, type) =>
                    {
                        int id;
                        DiagramObject obj = int.TryParse(name, out id) ? ObjectOf(id) : null;
                        if (obj != null)
                        {
                            if (!Selection.Contains(id)) Selection.Add(id);
                            Repo.SetContext(ObjectType.otElement, id);
                        }
                        return obj;
                    },
                    index => Selection.RemoveAt(index));
            }
        }

        public Connector SelectedConnector
        {
            get
            {
                int id;
                return Repo.SelectedConnectors.TryGetValue(DiagramID, out id) ? Repo.GetConnectorByID(id) : null;
            }
            set
            {
                if (value == null)
                {
                    Repo.SelectedConnectors.Remove(DiagramID);
                    return;
                }
                Repo.SelectedConnectors[DiagramID] = value.ConnectorID;
                Repo.SetContext(ObjectType.otConnector, value.ConnectorID);
            }
        }

        public bool FindElementInDiagram(int ElementID)
        {
            if (ObjectOf(ElementID) == null) return false;
            Selection.Clear();
            Selection.Add(ElementID);
            Repo.SetContext(ObjectType.otElement, ElementID);
            return true;
        }

        public bool Update()
        {
            _row.Update();
            return true;
        }
    }

    public class DiagramObject
    {
        readonly Row _row;

        internal DiagramObject(Repository repo, Dictionary<string, object> values)
        {
            _row = new Row(repo, "t_diagramobjects", "Instance_ID", values);
        }

        /// <summary>A new object of the diagram placed by "l=..;r=..;t=..;b=..;" in name.</summary>
        internal static DiagramObject NewObject(Repository repo, int diagramID, string name)
        {
            var o = new DiagramObject(repo, null);
            o._row.Set("Diagram_ID", diagramID);
            o._row.Set("Object_ID", 0);
            foreach (var side in new[] { new[] { "l", "RectLeft" }, new[] { "r", "RectRight" }, new[] { "t", "RectTop" }, new[] { "b", "RectBottom" } })
            {
                Match m = Regex.Match(name ?? "", @"(^|;)\s*" + side[0] + @"\s*=\s*(-?\d+)");
                o._row.Set(side[1], m.Success ? int.Parse(m.Groups[2].Value) : 0);
            }
            return o;
        }

        public int InstanceID { get { return _row.Id; } }
        public int ElementID { get { return _row.Int("Object_ID"); } set { _row.Set("Object_ID", value); } }
        public int left { get { return _row.Int("RectLeft"); } set { _row.Set("RectLeft", value); } }
        public int right { get { return _row.Int("RectRight"); } set { _row.Set("RectRight", value); } }
        public int top { get { return _row.Int("RectTop"); } set { _row.Set("RectTop", value); } }
        public int bottom { get { return _row.Int("RectBottom"); } set { _row.Set("RectBottom", value); } }
        public int Sequence { get { return _row.Int("Sequence"); } set { _row.Set("Sequence", value); } }
        public string Style { get { return _row.Text("ObjectStyle"); } set { _row.Set("ObjectStyle", value); } }
        public int BackgroundColor { get { return _row.StyleInt("ObjectStyle", "BCol", -1); } set { SetStyleEx("BCol", value.ToString()); } }
        public int BorderColor { get { return _row.StyleInt("ObjectStyle", "LCol", -1); } set { SetStyleEx("LCol", value.ToString()); } }
        public int FontColor { get { return _row.StyleInt("ObjectStyle", "BFol", -1); } set { SetStyleEx("BFol", value.ToString()); } }
        public int TextAlign { get { return _row.StyleInt("ObjectStyle", "TextAlign", 0); } set { SetStyleEx("TextAlign", value.ToString()); } }

        public void SetStyleEx(string Parameter, string Value)
        {
            Style = Row.WithStyleValue(Style, Parameter, Value);
        }

        public bool Update()
        {
            _row.Update();
            return true;
        }
    }

    public class DiagramLink
    {
        readonly Row _row;

        internal DiagramLink(Repository repo, Dictionary<string, object> values)
        {
            _row = new Row(repo, "t_diagramlinks", "Instance_ID", values);
        }

        internal static DiagramLink NewLink(Repository repo, int diagramID)
        {
            var l = new DiagramLink(repo, null);
            l._row.Set("DiagramID", diagramID);
            l._row.Set("ConnectorID", 0);
            l._row.Set("Hidden", 0);
            return l;
        }

        public int InstanceID { get { return _row.Id; } }
        public int ConnectorID { get { return _row.Int("ConnectorID"); } set { _row.Set("ConnectorID", value); } }
        public bool IsHidden { get { return _row.Int("Hidden") != 0; } }
        /// <summary>
        /// Write-only here, storing Color in the link's Style, whereas EA also lets LineColor be
        /// read.
        /// </summary>
        public int LineColor { set { _row.Set("Style", Row.WithStyleValue(_row.Text("Style"), "Color", value.ToString())); } }

        public bool Update()
        {
            _row.Update();
            return true;
        }
    }
}
