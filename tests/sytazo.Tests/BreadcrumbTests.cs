/*
 * xUnit test for the breadcrumb trail. It builds several diagrams that point at one target diagram
 * through linking elements, plus an overview diagram in the parent package that shows the target's
 * package. It then runs the generator on the target and checks the Back to texts it adds, their
 * equal heights and one extra Text element. It also checks the messages for a second run and for a
 * locked diagram. Linking data and the lock are written with SQL through the repository, and the
 * diagram is fetched again by ID wherever its stored state matters.
 */
using System.Linq;
using System.Threading;
using EA;
using sytazo.app.breadcrumb;
using Xunit;

namespace sytazo.Tests
{
    public class BreadcrumbTests
    {
        /// <summary>
        /// Creates an element named "to " plus the target's name in pkg, writes the target
        /// diagram's ID into its PDATA1 and sets its NType by SQL, then places it on the diagram
        /// given as on. Type and ntype are the only inputs that vary between the links built below.
        /// </summary>
        private static Element AddLink(TestModel model, Package pkg, Diagram on, Diagram target, string type, int ntype)
        {
            Element link = model.AddElement(pkg, "to " + target.Name, type);
            model.Repo.Execute("UPDATE t_object SET PDATA1 = '" + target.DiagramID + "', NType = " + ntype + " WHERE Object_ID = " + link.ElementID);
            model.Show(on, link, 10, -10);
            return link;
        }

        /// <summary>"notes|PDATA1" of the "Back to" Texts shown on the diagram, by PDATA1.</summary>
        private static string[] BackToTexts(Repository repo, Diagram diagram)
        {
            return repo.GetDiagramByID(diagram.DiagramID).DiagramObjects.Cast<DiagramObject>()
                .Select(o => repo.GetElementByID(o.ElementID))
                .Where(e => e.Notes.StartsWith("Back to "))
                .OrderBy(e => int.Parse(e[0]))
                .Select(e => e.Notes + "|" + e[0]).ToArray();
        }

        [Fact]
        public void BackToTextsPointAtTheDiagramsThatLinkToThisOne()
        {
            using (var model = new TestModel())
            {
                Package top = model.AddPackage(model.Root, "Top");
                Package pkg = model.AddPackage(top, "Details");
                Diagram target = model.AddDiagram(pkg, "Details");
                Diagram byComposite = model.AddDiagram(pkg, "Composite view");
                Diagram byHyperlink = model.AddDiagram(pkg, "Hyperlink view");
                Diagram byNavCell = model.AddDiagram(pkg, "Navigation view");
                Diagram alreadyLinked = model.AddDiagram(pkg, "Already linked");
                Diagram overview = model.AddDiagram(top, "Overview");
                // Three diagrams link to the target with different type and NType pairs (Class
                // with 0, Text with 0, Text with 82); each one is expected to get its own Back to
                // text.
                AddLink(model, pkg, byComposite, target, "Class", 0);
                AddLink(model, pkg, byHyperlink, target, "Text", 0);
                AddLink(model, pkg, byNavCell, target, "Text", 82);
                // Already linked points at the target and the target already points back at it, so
                // no Back to text is expected for it: 4 hyperlinks are counted, not 5.
                AddLink(model, pkg, alreadyLinked, target, "Text", 0);
                AddLink(model, pkg, target, alreadyLinked, "Text", 0);
                // Showing the package on the overview diagram is expected to count as a link too,
                // which gives Back to Overview.
                model.Show(overview, pkg.Element, 10, -10);

                string message = new Breadcrumb().generateBreadcrumbTrail(model.Repo, target, CancellationToken.None);

                Assert.StartsWith("4 hyperlinks have been generated", message);
                var backTo = BackToTexts(model.Repo, target);
                Assert.Equal(new[] { "Back to Composite view|" + byComposite.DiagramID, "Back to Hyperlink view|" + byHyperlink.DiagramID,
                    "Back to Navigation view|" + byNavCell.DiagramID, "Back to Overview|" + overview.DiagramID }, backTo);
                // the texts stack down the diagram, each as high as the first (EA reads t and b without their sign)
                Assert.Equal("1", model.Scalar("SELECT count(DISTINCT abs(o.RectBottom) - abs(o.RectTop)) AS n FROM t_diagramobjects o JOIN t_object e ON e.Object_ID = o.Object_ID"
                    + " WHERE o.Diagram_ID = " + target.DiagramID + " AND e.Note LIKE 'Back to %'"));
                // Besides the Back to texts, a Text element with NType 19 is expected, with the
                // exact name given here.
                Assert.Equal("http://www.modeltools.example/en/breadcrumb-trail?orig=addin",
                    model.Scalar("SELECT Name FROM t_object WHERE NType = 19 AND Object_Type = 'Text'"));

                // A second run finds every linking diagram already answered by a Back to text and
                // generates nothing.
                Assert.Equal("There isn't any hyperlink to generate.", new Breadcrumb().generateBreadcrumbTrail(model.Repo, target, CancellationToken.None));
                model.Repo.Execute("UPDATE t_diagram SET Locked = 1 WHERE Diagram_ID = " + target.DiagramID);
                // The diagram is fetched again after the SQL update, so the object passed in
                // carries the Locked value now stored.
                Assert.Equal("This diagram is locked. You need to unlock it.",
                    new Breadcrumb().generateBreadcrumbTrail(model.Repo, model.Repo.GetDiagramByID(target.DiagramID), CancellationToken.None));
            }
        }
    }
}
