// Stand-in for Sparx EA's automation interface (Interop.EA, Element and what hangs on it): not EA.
// An element is a t_object row; its stereotypes beyond the first live in t_xref, as in EA.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace EA
{
    public class Element
    {
        internal readonly Row Row;
        List<string> _stereotypes;   // t_xref "Stereotypes" names to write on Update(), when set
        bool _createStereotypes;

        internal Element(Repository repo, Dictionary<string, object> values)
        {
            Row = new Row(repo, "t_object", "Object_ID", values);
        }

        Repository Repo { get { return Row.Repo; } }

        /// <summary>MiscData: PDATA1..PDATA5 for index 0..4.</summary>
        public string this[int index] { get { return Row.Text("PDATA" + (index + 1)); } }

        public int ElementID { get { return Row.Id; } }
        public string ElementGUID { get { return Row.Text("ea_guid"); } }
        public string Name { get { return Row.Text("Name"); } set { Row.Set("Name", value); } }
        public string Alias { get { return Row.Text("Alias"); } set { Row.Set("Alias", value); } }
        public string Type { get { return Row.Text("Object_Type"); } }
        public string MetaType { get { return MetaTypeOf(Repo, "element property", ElementGUID, Type); } }
        public string Notes { get { return Row.Text("Note"); } set { Row.Set("Note", value); } }
        public int PackageID { get { return Row.Int("Package_ID"); } }
        public int ClassifierID { get { return Row.Int("Classifier"); } }
        public string Multiplicity { get { return Row.Text("Multiplicity"); } set { Row.Set("Multiplicity", value); } }
        /// <summary>
        /// Subtype and StyleEx can only be written here, whereas EA lets both be read as well.
        /// </summary>
        public int Subtype { set { Row.Set("NType", value); } }
        public string StyleEx { set { Row.Set("StyleEx", value); } }
        public int TreePos { get { return Row.Int("TPos"); } set { Row.Set("TPos", value); } }
        public DateTime Created { get { return Row.Date("CreatedDate"); } }
        public DateTime Modified { get { return Row.Date("ModifiedDate"); } }

        public string Stereotype
        {
            get { return Row.Text("Stereotype"); }
            set
            {
                Row.Set("Stereotype", value);
                _stereotypes = new List<string> { value };
                _createStereotypes = false;
            }
        }

        public string StereotypeEx
        {
            get
            {
                var names = StereotypeNames(Repo, "element property", ElementGUID);
                return names.Count > 0 ? string.Join(",", names) : Stereotype;
            }
            set
            {
                _stereotypes = (value ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
                Row.Set("Stereotype", _stereotypes.FirstOrDefault() ?? "");
                _createStereotypes = true;
            }
        }

        /// <summary>Classifier; a write also sets PDATA1 to that element's GUID.</summary>
        public int PropertyType
        {
            get { return Row.Int("Classifier"); }
            set
            {
                Row.Set("Classifier", value);
                Row.Set("PDATA1", Repo.Scalar("SELECT ea_guid FROM t_object WHERE Object_ID = @p0", value) ?? "");
            }
        }

        /// <summary>
        /// Like Diagrams, Connectors, TaggedValues, Attributes and Methods below, this collection
        /// has no add or delete action, so AddNew and Delete throw NotSupportedException. EA lets
        /// code add to and delete from each of them.
        /// </summary>
        public Collection Elements
        {
            get { return new Collection(() => Load("SELECT * FROM t_object WHERE ParentID = @p0 ORDER BY Object_ID")); }
        }

        public Collection EmbeddedElements
        {
            get
            {
                return new Collection(() => Load("SELECT * FROM t_object WHERE ParentID = @p0 AND Object_Type IN ('Port', 'Part') ORDER BY Object_ID"),
                    (name, type) => NewElement(Repo, name, type, PackageID, ElementID));
            }
        }

        public Collection Diagrams
        {
            get
            {
                return new Collection(() => Repo.ReadRows("SELECT * FROM t_diagram WHERE ParentID = @p0 ORDER BY Diagram_ID", ElementID)
                    .ConvertAll<object>(r => new Diagram(Repo, r)));
            }
        }

        public Collection Connectors
        {
            get
            {
                return new Collection(() => Repo.ReadRows("SELECT * FROM t_connector WHERE Start_Object_ID = @p0 OR End_Object_ID = @p0 ORDER BY Connector_ID", ElementID)
                    .ConvertAll<object>(r => new Connector(Repo, r)));
            }
        }

        public Collection TaggedValues
        {
            get
            {
                return new Collection(() => Repo.ReadRows("SELECT * FROM t_objectproperties WHERE Object_ID = @p0 ORDER BY PropertyID", ElementID)
                    .ConvertAll<object>(r => new TaggedValue(r)));
            }
        }

        public Collection Attributes
        {
            get
            {
                return new Collection(() => Repo.ReadRows("SELECT * FROM t_attribute WHERE Object_ID = @p0 ORDER BY ID", ElementID)
                    .ConvertAll<object>(r => new Attribute(r)));
            }
        }

        public Collection Methods
        {
            get
            {
                return new Collection(() => Repo.ReadRows("SELECT * FROM t_operation WHERE Object_ID = @p0 ORDER BY OperationID", ElementID)
                    .ConvertAll<object>(r => new Method()));
            }
        }

        List<object> Load(string sql)
        {
            return Repo.ReadRows(sql, ElementID).ConvertAll<object>(r => new Element(Repo, r));
        }

        internal static Element NewElement(Repository repo, string name, string type, int packageID, int parentID)
        {
            var e = new Element(repo, null);
            e.Row.Set("Name", name);
            e.Row.Set("Object_Type", type);
            e.Row.Set("Package_ID", packageID);
            e.Row.Set("ParentID", parentID);
            e.Row.Set("ea_guid", Row.NewGuid());
            return e;
        }

        public bool Update()
        {
            Row.Update();
            if (_stereotypes != null)
            {
                const string where = " WHERE Name = 'Stereotypes' AND Type = 'element property' AND Client = @p0";
                bool exists = Repo.Scalar("SELECT count(*) FROM t_xref" + where, ElementGUID).ToString() != "0";
                var names = _stereotypes.Where(s => !string.IsNullOrEmpty(s)).ToList();
                string description = string.Concat(names.Select(n => "@STEREO;Name=" + n + ";@ENDSTEREO;"));
                if (names.Count == 0)
                    Repo.Run("DELETE FROM t_xref" + where, ElementGUID);
                else if (exists)
                    Repo.Run("UPDATE t_xref SET Description = @p1" + where, ElementGUID, description);
                else if (_createStereotypes)
                    Repo.Run("INSERT INTO t_xref (XrefID, Name, Type, Visibility, Client, Description) VALUES (@p1, 'Stereotypes', 'element property', 'Public', @p0, @p2)",
                        ElementGUID, Row.NewGuid(), description);
                _stereotypes = null;
            }
            return true;
        }

        public void Refresh()
        {
            Row.Refresh();
        }

        /// <summary>Names in the t_xref "Stereotypes" row of an element or connector.</summary>
        internal static List<string> StereotypeNames(Repository repo, string xrefType, string guid)
        {
            return Regex.Matches(StereotypeDescription(repo, xrefType, guid), "@STEREO;Name=([^;]*);").Cast<Match>()
                .Select(m => m.Groups[1].Value).ToList();
        }

        static string StereotypeDescription(Repository repo, string xrefType, string guid)
        {
            object d = repo.Scalar("SELECT Description FROM t_xref WHERE Name = 'Stereotypes' AND Type = @p0 AND Client = @p1", xrefType, guid);
            return d == null || d is DBNull ? "" : d.ToString();
        }

        /// <summary>The profile name of the first stereotype (FQName=SysML1.4::block gives Block), else the type.</summary>
        internal static string MetaTypeOf(Repository repo, string xrefType, string guid, string type)
        {
            Match m = Regex.Match(StereotypeDescription(repo, xrefType, guid), "FQName=[^;]*::([^;]+);");
            return m.Success ? char.ToUpperInvariant(m.Groups[1].Value[0]) + m.Groups[1].Value.Substring(1) : type;
        }
    }

    /// <summary>
    /// Only Value is public here, and it is read-only; the name is the internal Property that
    /// Collection.GetByName matches. EA's TaggedValue has a Name and a Value that can both be set.
    /// </summary>
    public class TaggedValue
    {
        readonly Dictionary<string, object> _values;

        internal TaggedValue(Dictionary<string, object> values) { _values = values; }

        internal string Property { get { return Convert.ToString(_values["Property"]); } }

        public string Value { get { return Convert.ToString(_values["Value"]); } }
    }

    /// <summary>
    /// Carries no data here, so a Methods collection tells only how many operations exist, whereas
    /// EA's Method has a name, parameters and more.
    /// </summary>
    public class Method
    {
        internal Method() { }
    }

    /// <summary>
    /// Only Name is read here, whereas EA's Attribute carries type, default, visibility and more,
    /// and can be changed and updated.
    /// </summary>
    public class Attribute
    {
        readonly Dictionary<string, object> _values;

        internal Attribute(Dictionary<string, object> values) { _values = values; }

        public string Name { get { return Convert.ToString(_values["Name"]); } }
    }
}
