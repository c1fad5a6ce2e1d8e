/*
 * Runs the add-in's SQL query helpers against a temporary model and reads their XML results the
 * way callers do. Column pulls one named column out of every Row, using the column-name format of
 * the database manager that TestModel set up. One test covers the diagram lookups and the removal
 * of texts from a diagram. The other expects each settings-row write shown to return false,
 * including a delete of a row that was never written, and leave t_xref with no rows.
 */
using System.Linq;
using System.Xml;
using sytazo.tools.sql;
using Xunit;

namespace sytazo.Tests
{
    public class QueryManagerTests
    {
        /// <summary>
        /// Every Row is selected and the child element whose tag is the formatted column name is
        /// read. With no rows the result is an empty array, which the d1 boundary check below
        /// relies on.
        /// </summary>
        private static string[] Column(string xml, string column)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.SelectNodes("//Row").Cast<XmlNode>()
                .Select(row => row.SelectSingleNode(QueryManager.Instance.dbmsManager.formatColumnName(column)).InnerText).ToArray();
        }

        [Fact]
        public void DiagramQueriesAreReadBackAsTheirCallersReadThem()
        {
            using (var model = new TestModel())
            {
                var pkg = model.AddPackage(model.Root, "Pkg");
                var elt = model.AddElement(pkg, "Pump");
                var d1 = model.AddDiagram(pkg, "One");
                var d2 = model.AddDiagram(pkg, "Two");
                model.AddDiagram(pkg, "Three");
                // Pump is shown on two of the three diagrams, so the third must not come back from
                // findInAllDiagrams.
                model.Show(d1, elt, 10, -10);
                var boundary = model.Show(d2, elt, 10, -10);
                // The diagram object gets a DUID in its style, and the diagram's StyleEx then gets
                // an OPTIONS entry under the same id that names Pump's GUID; the asserts expect
                // only d2 to be found by the image asset lookups.
                boundary.SetStyleEx("DUID", "3GF7K512");
                boundary.Update();
                model.Repo.Execute("UPDATE t_diagram SET StyleEx = 'OPTIONS_3GF7K512=AIG=" + elt.ElementGUID + ":' WHERE Diagram_ID = " + d2.DiagramID);

                // Ids arrive as text in the XML, so they are compared as strings after sorting.
                Assert.Equal(new[] { d1.DiagramID.ToString(), d2.DiagramID.ToString() },
                    Column(QueryManager.Instance.findInAllDiagrams(model.Repo, elt.ElementID), "Diagram_ID").OrderBy(s => s).ToArray());
                Assert.Equal(new[] { d2.DiagramID.ToString() },
                    Column(QueryManager.Instance.findImageAssetInAllDiagrams(model.Repo, elt.ElementGUID), "Diagram_ID"));
                Assert.Equal(new[] { elt.ElementID.ToString() },
                    Column(QueryManager.Instance.getImgAssetBoundaryObjID(model.Repo, "3GF7K512", d2.DiagramID), "Object_ID"));
                // The same DUID asked for on d1, which has no OPTIONS entry, gives no rows.
                Assert.Empty(Column(QueryManager.Instance.getImgAssetBoundaryObjID(model.Repo, "3GF7K512", d1.DiagramID), "Object_ID"));

                // the texts shown on a diagram are deleted, the other elements stay
                model.Show(d1, model.AddElement(pkg, "", "Text"), 10, -100);
                Assert.True(QueryManager.Instance.deleteDiagramHyperlinks(model.Repo, d1.DiagramID, pkg.PackageID));
                // A Text row left behind with an empty name would add a comma to the group_concat
                // result, so getting Pump alone shows that the row is gone.
                Assert.Equal("Pump", model.Scalar("SELECT group_concat(Name) AS names FROM t_object WHERE Package_ID = " + pkg.PackageID));
            }
        }

        [Fact]
        public void SettingsRowWritesRefuseAnEmptyIdAndChangeNothing()
        {
            using (var model = new TestModel())
            {
                Assert.False(QueryManager.Instance.deletexrefEASettings(model.Repo, ""));
                Assert.False(QueryManager.Instance.deletexrefEASettings(model.Repo, "another row"));
                Assert.False(QueryManager.Instance.insertxrefRecord(model.Repo, "sytazo", "<x/>", ""));
                Assert.False(QueryManager.Instance.insertxrefRecord(model.Repo, "", "<x/>", "SytaZo Parameters Settings"));
                Assert.False(QueryManager.Instance.updatexrefDescription(model.Repo, "<x/>", ""));
                // count(*) comes back as text in the XML, hence the string 0.
                Assert.Equal("0", model.Scalar("SELECT count(*) AS cnt FROM t_xref"));
            }
        }
    }
}
