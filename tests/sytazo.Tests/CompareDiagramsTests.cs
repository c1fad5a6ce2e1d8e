/*
 * Tests two steps of diagram comparison that work against the repository. The first finds a
 * comparison target through a Text element whose alias tags it as a hyperlink and whose PDATA1
 * column holds the target diagram's ID. The second adds a legend element to the compared diagram.
 * The test builds the diagrams and hyperlinks with raw SQL, then reads the XML row set from
 * QueryManager and the tables the legend writes to.
 */
using System.Xml;
using EA;
using sytazo.app;
using sytazo.tools.sql;
using Xunit;

namespace sytazo.Tests
{
    /// <summary>The parts of Compare Diagrams that run here (SytaZoDiagram itself needs WPF).</summary>
    public class CompareDiagramsTests
    {
        [Fact]
        public void ComparedDiagramsAreFoundByTheirHyperlinkAliasAndTheResultGetsALegend()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Versions");
                Diagram d = model.AddDiagram(pkg, "Compare");
                Diagram older = model.AddDiagram(pkg, "v1");
                Diagram newer = model.AddDiagram(pkg, "v2");
                // Each hyperlink is a Text element named after its target diagram, and the alias
                // tags it. The two different aliases let the query below ask for one target and
                // skip the other.
                foreach (var link in new[] { new { Alias = "sytazo_compare_v1", Target = older }, new { Alias = "sytazo_compare_v2", Target = newer } })
                {
                    Element text = model.AddElement(pkg, link.Target.Name, "Text", "", link.Alias);
                    // The target diagram's ID is written into PDATA1 by SQL because
                    // getDiagramHyperlinks returns that column.
                    model.Repo.Execute("UPDATE t_object SET PDATA1 = '" + link.Target.DiagramID + "' WHERE Object_ID = " + text.ElementID);
                    model.Show(d, text, 10, -10);
                }

                var doc = new XmlDocument();
                doc.LoadXml(QueryManager.Instance.getDiagramHyperlinks(model.Repo, d.DiagramID, d.PackageID, "sytazo_compare_v2"));
                XmlNodeList rows = doc.SelectNodes(QueryManager.Instance.dbmsManager.formatColumnName("//Row"));
                // Only the v2 alias is asked for, so exactly one row is expected: the hyperlink
                // pointing to the newer diagram.
                Assert.Equal(1, rows.Count);
                Assert.Equal(newer.DiagramID.ToString(), rows[0].SelectSingleNode("PDATA1").InnerText);

                // The legend goes on the newer diagram at the rectangle given in l/r/t/b form. It
                // is expected to be a Text element with NType 76, and its body is stored as a
                // CustomProperties row in t_xref keyed by the element GUID.
                Element legend = new SytaZoElement().createDiagramLegend(model.Repo, newer, "v2 Legend", "Grey: only in v1", true, "l=10; r=230; t=-10; b=-140;");
                Assert.Equal(new[] { "Text", "v2 Legend", "76" }, new[] { legend.Type, model.Repo.GetElementByID(legend.ElementID).Name,
                    model.Scalar("SELECT NType FROM t_object WHERE Object_ID = " + legend.ElementID) });
                Assert.Equal("Grey: only in v1", model.Scalar("SELECT Description FROM t_xref WHERE Name = 'CustomProperties' AND Client = '" + legend.ElementGUID + "'"));
                // RectRight 230 matches the r value of the position string, so this row shows that
                // the legend was placed on the newer diagram at the requested spot.
                Assert.Equal(legend.ElementID.ToString(), model.Scalar("SELECT Object_ID FROM t_diagramobjects WHERE Diagram_ID = " + newer.DiagramID + " AND RectRight = 230"));
            }
        }
    }
}
