/*
 * Gives each test its own model in a new .qea file in the temp folder, opened on a Repository with
 * the logger and query manager bound to it, and closes and deletes that file on dispose. Packages,
 * elements, diagrams and diagram objects are added through the automation API, while parent links,
 * tagged values and connectors are written straight into the tables with SQL. Scalar reads single
 * values back from SQLQuery's XML. Parallel test runs are turned off because LoggerManager and
 * QueryManager are reached through process-wide Instance members that every model rebinds.
 */
using System;
using System.IO;
using EA;
using sytazo.tools.logger;
using sytazo.tools.sql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace sytazo.Tests
{
    /// <summary>
    /// A model in a temporary file, opened through the EA stand-in, with the add-in's SQL layer started on it.
    /// </summary>
    internal sealed class TestModel : IDisposable
    {
        /// <summary>
        /// A new GUID in the name keeps the files of separate tests apart.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "sytazo_" + Guid.NewGuid().ToString("N") + ".qea");

        /// <summary>
        /// Given a login, the file is opened with OpenFile2 and an empty password; otherwise
        /// OpenFile is used.
        /// </summary>
        public TestModel(string login = null)
        {
            Repo = new Repository();
            if (login == null)
                Repo.OpenFile(_file);
            else
                Repo.OpenFile2(_file, login, "");
            LoggerManager.Instance.SetLogger("0", Repo);
            QueryManager.Instance.InitDBType(Repo);
            // Root ends as the last entry of Repo.Models, or stays null if there is none.
            foreach (Package p in Repo.Models)
            {
                Root = p;
            }
        }

        public Repository Repo { get; }

        public Package Root { get; }

        public Package AddPackage(Package parent, string name)
        {
            Package p = parent.Packages.AddNew(name, "");
            p.Update();
            return p;
        }

        public Element AddElement(Package pkg, string name, string type = "Class", string stereotype = "", string alias = "")
        {
            Element e = pkg.Elements.AddNew(name, type);
            e.Stereotype = stereotype;
            e.Alias = alias;
            e.Update();
            return e;
        }

        public Element AddChild(Element parent, string name, string type = "Class", string stereotype = "", string alias = "")
        {
            // The child is created in its parent's package and then given ParentID by SQL; it is
            // read again so the returned object carries that parent.
            Element e = AddElement(Repo.GetPackageByID(parent.PackageID), name, type, stereotype, alias);
            Repo.Execute("UPDATE t_object SET ParentID = " + parent.ElementID + " WHERE Object_ID = " + e.ElementID);
            return Repo.GetElementByID(e.ElementID);
        }

        public void Tag(Element e, string name, string value)
        {
            // The row is written straight to t_objectproperties, so only Object_ID, Property and
            // Value are set.
            Repo.Execute("INSERT INTO t_objectproperties (Object_ID, Property, Value) VALUES (" + e.ElementID + ", '" + name + "', '" + value + "')");
        }

        /// <summary>The tree positions of the elements, read again from the model.</summary>
        public int[] TreePositions(params Element[] elements)
        {
            // Each element is fetched again by id, so positions written by a sort after the
            // element was created are seen.
            return System.Array.ConvertAll(elements, e => Repo.GetElementByID(e.ElementID).TreePos);
        }

        public Diagram AddDiagram(Package pkg, string name, string type = "Logical")
        {
            Diagram d = pkg.Diagrams.AddNew(name, type);
            d.Update();
            return d;
        }

        public DiagramObject Show(Diagram d, Element e, int left, int top, int width = 100, int height = 60)
        {
            // Right is left plus width and bottom is top minus height, with tops negative further
            // down: left 10 and top -10 with the defaults give l=10;r=110;t=-10;b=-70.
            DiagramObject o = d.DiagramObjects.AddNew("l=" + left + ";r=" + (left + width) + ";t=" + top + ";b=" + (top - height) + ";", "");
            o.ElementID = e.ElementID;
            o.Update();
            return o;
        }

        public int Connect(Element client, Element supplier, string type = "Dependency", string stereotype = "")
        {
            // The new connector gets an uppercase GUID in braces, and its id is read back as the
            // largest Connector_ID.
            Repo.Execute("INSERT INTO t_connector (Connector_Type, Stereotype, Start_Object_ID, End_Object_ID, ea_guid) VALUES ('"
                + type + "', '" + stereotype + "', " + client.ElementID + ", " + supplier.ElementID + ", '{" + Guid.NewGuid().ToString().ToUpper() + "}')");
            return int.Parse(Scalar("SELECT max(Connector_ID) AS id FROM t_connector"));
        }

        /// <summary>The first column of the first row, read from the XML that SQLQuery returns.</summary>
        public string Scalar(string sql)
        {
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(Repo.SQLQuery(sql));
            // With no Row the result is null, which tests use to check that a row is absent.
            var cell = doc.SelectSingleNode("//Row/*[1]");
            return cell == null ? null : cell.InnerText;
        }

        public void Dispose()
        {
            // The file is closed before it is deleted.
            Repo.CloseFile();
            File.Delete(_file);
        }
    }
}
