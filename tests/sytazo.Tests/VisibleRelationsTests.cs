/*
 * Builds a small model with three elements shown on a diagram and an unshown one, then checks the
 * diagram's connector rows as the visibility query reports them. Then it hides both connectors and
 * shows one again. Each step is checked through the same sorted row strings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EA;
using sytazo.tools.sql;
using Xunit;

namespace sytazo.Tests
{
    public class VisibleRelationsTests
    {
        /// <summary>"ConnectorID:Hidden:NewLink" per row, read as SytaZoDiagram.getConnectorsVisibility reads them.</summary>
        private static string[] Links(TestModel model, Diagram d)
        {
            var doc = new XmlDocument();
            // Each column name goes through formatColumnName so the XPath matches the row element
            // names the database returns. Sorting makes the comparison independent of row order,
            // e.g. "c1:0:0:Pump>Valve".
            doc.LoadXml(QueryManager.Instance.getDiagramLinksVisibility(model.Repo, d.DiagramID));
            var f = QueryManager.Instance.dbmsManager;
            return doc.SelectNodes(f.formatColumnName("//Row")).Cast<XmlNode>()
                .Select(r => r.SelectSingleNode(f.formatColumnName("ConnectorID")).InnerText + ":" + r.SelectSingleNode(f.formatColumnName("Hidden")).InnerText
                    + ":" + r.SelectSingleNode(f.formatColumnName("NewLink")).InnerText + ":" + r.SelectSingleNode(f.formatColumnName("srcName")).InnerText
                    + ">" + r.SelectSingleNode(f.formatColumnName("targetName")).InnerText)
                .OrderBy(s => s).ToArray();
        }

        [Fact]
        public void LinksOfTheDiagramAreListedCreatedAndHiddenOrShown()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Plant");
                Element pump = model.AddElement(pkg, "Pump");
                Element valve = model.AddElement(pkg, "Valve");
                // Tank sits in another package, yet its connector from Valve is still expected
                // because Tank is on the diagram.
                Element tank = model.AddElement(model.AddPackage(model.Root, "Storage"), "Tank");
                // Elsewhere is never shown, so the Pump-to-Elsewhere connector is absent from the
                // expected rows.
                Element offDiagram = model.AddElement(pkg, "Elsewhere");
                Diagram d = model.AddDiagram(pkg, "Flow");
                model.Show(d, pump, 10, -10);
                model.Show(d, valve, 200, -10);
                model.Show(d, tank, 400, -10);
                int c1 = model.Connect(pump, valve, "Association");
                int c2 = model.Connect(valve, tank, "Dependency");
                model.Connect(pump, offDiagram, "Dependency");
                // Only c1 gets a DiagramLink before the first query, so c1 reports NewLink 0 while
                // c2 reports 1.
                DiagramLink existing = d.DiagramLinks.AddNew("", "");
                existing.ConnectorID = c1;
                existing.Update();

                Assert.Equal(new[] { c1 + ":0:0:Pump>Valve", c2 + ":0:1:Valve>Tank" }, Links(model, d));

                // Once c2 has its own DiagramLink, its NewLink becomes 0 too.
                DiagramLink created = d.DiagramLinks.AddNew("", "");
                created.ConnectorID = c2;
                created.Update();
                // With false, both listed connectors report Hidden 1.
                QueryManager.Instance.updateDiagramLinksVisibility(model.Repo, d.DiagramID, new List<int> { c1, c2 }, false);
                Assert.Equal(new[] { c1 + ":1:0:Pump>Valve", c2 + ":1:0:Valve>Tank" }, Links(model, d));
                // With true, only c2 returns to Hidden 0, and c1 stays hidden.
                QueryManager.Instance.updateDiagramLinksVisibility(model.Repo, d.DiagramID, new List<int> { c2 }, true);
                Assert.Equal(new[] { c1 + ":1:0:Pump>Valve", c2 + ":0:0:Valve>Tank" }, Links(model, d));
            }
        }
    }
}
