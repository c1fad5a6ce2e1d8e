// Stand-in for Sparx EA's automation interface (Interop.EA, Repository): not EA. A plain replacement over a
// SQLite file with EA's own table and column names (an EA 16 .qea file is one), so that sytaZo's code can run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Mono.Data.Sqlite;

namespace EA
{
    public enum ObjectType
    {
        otNone = 0,
        otElement = 4,
        otPackage = 5,
        otConnector = 7,
        otDiagram = 8
    }

    public class Repository
    {
        SqliteConnection _db;
        string _login = "";

        // host state: context item, current diagram, each diagram's selection, the selected connector
        ObjectType _contextType = ObjectType.otNone;
        int _contextID;
        int _currentDiagramID;
        internal readonly Dictionary<int, List<int>> Selections = new Dictionary<int, List<int>>();
        internal readonly Dictionary<int, int> SelectedConnectors = new Dictionary<int, int>();

        /// <summary>
        /// Here any file without a t_object table is turned into a new model, with the schema and a
        /// root package named Model. Failures are thrown rather than reported by a false result as
        /// in EA, so this returns true whenever it returns.
        /// </summary>
        public bool OpenFile(string FilePath)
        {
            CloseFile();
            _db = new SqliteConnection("Data Source=" + FilePath + ";Version=3");
            _db.Open();
            if (Scalar("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = 't_object'").ToString() == "0")
            {
                using (var reader = new StreamReader(typeof(Repository).Assembly.GetManifestResourceStream("EA.schema.sql")))
                    Execute(reader.ReadToEnd());
                Run("INSERT INTO t_package (Name, Parent_ID, ea_guid) VALUES ('Model', 0, @p0)", Row.NewGuid());
            }
            return true;
        }

        /// <summary>
        /// The password is ignored and no login is checked, whereas EA checks both when security is
        /// on. The user name is kept only so GetCurrentLoginUser can look it up.
        /// </summary>
        public bool OpenFile2(string FilePath, string Username, string Password)
        {
            OpenFile(FilePath);
            _login = Username;
            return true;
        }

        public void CloseFile()
        {
            if (_db != null) _db.Dispose();
            _db = null;
            _contextType = ObjectType.otNone;
            _currentDiagramID = 0;
            Selections.Clear();
            SelectedConnectors.Clear();
        }

        #region SQL
        SqliteCommand Command(string sql, object[] args)
        {
            if (_db == null) throw new InvalidOperationException("No model is open");
            var cmd = new SqliteCommand(sql, _db);
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            return cmd;
        }

        internal void Run(string sql, params object[] args)
        {
            using (var cmd = Command(sql, args)) cmd.ExecuteNonQuery();
        }

        internal object Scalar(string sql, params object[] args)
        {
            using (var cmd = Command(sql, args)) return cmd.ExecuteScalar();
        }

        internal List<Dictionary<string, object>> ReadRows(string sql, params object[] args)
        {
            var rows = new List<Dictionary<string, object>>();
            using (var cmd = Command(sql, args))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < r.FieldCount; i++) row[r.GetName(i)] = r.GetValue(i);
                    rows.Add(row);
                }
            return rows;
        }

        internal Dictionary<string, object> ReadRow(string sql, params object[] args)
        {
            var rows = ReadRows(sql, args);
            return rows.Count > 0 ? rows[0] : null;
        }

        public string SQLQuery(string SQL)
        {
            var xml = new StringBuilder("<?xml version=\"1.0\"?><EADATA version=\"1.0\" exporter=\"Enterprise Architect\"><Dataset_0><Data>");
            using (var cmd = Command(SQL, new object[0]))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    xml.Append("<Row>");
                    for (int i = 0; i < r.FieldCount; i++)
                    {
                        string name = XmlConvert.EncodeLocalName(r.GetName(i));
                        xml.Append('<').Append(name).Append('>').Append(SecurityElement.Escape(Cell(r.GetValue(i))))
                           .Append("</").Append(name).Append('>');
                    }
                    xml.Append("</Row>");
                }
            return xml.Append("</Data></Dataset_0></EADATA>").ToString();
        }

        static string Cell(object value)
        {
            if (value == null || value is DBNull) return "";
            if (value is byte[]) return Convert.ToBase64String((byte[])value);
            if (value is double) return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void Execute(string SQL)
        {
            Run(SQL);
        }

        public string RepositoryType()
        {
            return "SL3";
        }
        #endregion

        #region Fetching
        T ByID<T>(string table, string key, int id, Func<Dictionary<string, object>, T> make)
        {
            var row = ReadRow("SELECT * FROM " + table + " WHERE " + key + " = @p0", id);
            if (row == null) throw new ArgumentException("Can't find matching ID");
            return make(row);
        }

        T ByGuid<T>(string table, string guid, Func<Dictionary<string, object>, T> make) where T : class
        {
            var row = ReadRow("SELECT * FROM " + table + " WHERE ea_guid = @p0", guid);
            return row == null ? null : make(row);
        }

        public Package GetPackageByID(int PackageID) { return ByID("t_package", "Package_ID", PackageID, r => new Package(this, r)); }
        public Package GetPackageByGuid(string GUID) { return ByGuid("t_package", GUID, r => new Package(this, r)); }
        public Element GetElementByID(int ElementID) { return ByID("t_object", "Object_ID", ElementID, r => new Element(this, r)); }
        public Element GetElementByGuid(string GUID) { return ByGuid("t_object", GUID, r => new Element(this, r)); }
        public Diagram GetDiagramByID(int DiagramID) { return ByID("t_diagram", "Diagram_ID", DiagramID, r => new Diagram(this, r)); }
        public Diagram GetDiagramByGuid(string GUID) { return ByGuid("t_diagram", GUID, r => new Diagram(this, r)); }
        public Connector GetConnectorByID(int ConnectorID) { return ByID("t_connector", "Connector_ID", ConnectorID, r => new Connector(this, r)); }
        public Connector GetConnectorByGuid(string GUID) { return ByGuid("t_connector", GUID, r => new Connector(this, r)); }
        public Attribute GetAttributeByGuid(string GUID) { return ByGuid("t_attribute", GUID, r => new Attribute(r)); }

        public Collection Models
        {
            get
            {
                if (_db == null) throw new InvalidOperationException("No model is open");
                return new Collection(() => ReadRows("SELECT * FROM t_package WHERE Parent_ID = 0 ORDER BY Package_ID")
                    .ConvertAll<object>(r => new Package(this, r)));
            }
        }
        #endregion

        #region Host state
        public ObjectType GetContextItemType()
        {
            return _contextType;
        }

        public object GetContextObject()
        {
            switch (_contextType)
            {
                case ObjectType.otElement: return GetElementByID(_contextID);
                case ObjectType.otPackage: return GetPackageByID(_contextID);
                case ObjectType.otDiagram: return GetDiagramByID(_contextID);
                case ObjectType.otConnector: return GetConnectorByID(_contextID);
                default: return null;
            }
        }

        internal void SetContext(ObjectType type, int id)
        {
            _contextType = type;
            _contextID = id;
        }

        public Diagram GetCurrentDiagram()
        {
            return _currentDiagramID == 0 ? null : GetDiagramByID(_currentDiagramID);
        }

        public void ShowInProjectView(object Item)
        {
            if (Item is Element) SetContext(ObjectType.otElement, ((Element)Item).ElementID);
            else if (Item is Package) SetContext(ObjectType.otPackage, ((Package)Item).PackageID);
            else if (Item is Diagram) SetContext(ObjectType.otDiagram, ((Diagram)Item).DiagramID);
        }

        public void OpenDiagram(int DiagramID)
        {
            GetDiagramByID(DiagramID);
            _currentDiagramID = DiagramID;
            Selections.Remove(DiagramID);
            SetContext(ObjectType.otDiagram, DiagramID);
        }

        /// <summary>
        /// These five do nothing here, whereas in EA they refresh the project browser, reload or
        /// save a diagram, and create or show an output tab.
        /// </summary>
        public void RefreshModelView(int PackageID) { }
        public void ReloadDiagram(int DiagramID) { }
        public void SaveDiagram(int DiagramID) { }
        public void CreateOutputTab(string Name) { }
        public void EnsureOutputVisible(string Name) { }

        /// <summary>
        /// Writes to the console, with the tab name as a prefix, and ignores ID, whereas EA writes
        /// into the named output tab.
        /// </summary>
        public void WriteOutput(string Name, string String, int ID)
        {
            Console.WriteLine("[" + Name + "] " + String);
        }
        #endregion

        #region Security and misc
        public string GetCurrentLoginUser(bool GetGuid)
        {
            var user = ReadRow("SELECT UserID, UserLogin FROM t_secuser WHERE UserLogin = @p0", _login);
            if (user == null) return "";
            return Convert.ToString(GetGuid ? user["UserID"] : user["UserLogin"], CultureInfo.InvariantCulture);
        }

        public bool IsSecurityEnabled
        {
            get { return Scalar("SELECT count(*) FROM t_secpolicies WHERE Property = 'UserSecurity' AND Value = 'Enabled'").ToString() != "0"; }
        }

        /// <summary>
        /// Fixed here whatever the build in use, whereas EA reports the version of its installed
        /// library.
        /// </summary>
        public int LibraryVersion
        {
            get { return 1628; }
        }

        /// <summary>
        /// Only TXT is converted here, by stripping a fixed set of tags and decoding four entities.
        /// EA also converts to RTF and HTML, which this returns unchanged.
        /// </summary>
        public string GetFormatFromField(string Format, string Text)
        {
            if (Format != "TXT" || Text == null) return Text;
            string plain = Regex.Replace(Text, @"</?(b|i|u|ul|ol|li)>|</?(font|a)(\s[^>]*)?>", "", RegexOptions.IgnoreCase);
            return plain.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&amp;", "&");
        }
        #endregion
    }
}
