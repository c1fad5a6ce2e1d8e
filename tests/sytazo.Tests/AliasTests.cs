/*
 * xUnit tests that build a small model, place elements on one diagram at chosen positions and
 * check the aliases that alias generation and clearing leave in the repository. The alias options
 * are saved with SaveToEA before each run, and the generating calls receive only the repository
 * and the diagram, so each run works from the last saved options. The first test traces numbering,
 * prefixes, padding and the stored starting number over two runs. The second shows that an element
 * owned by another package blocks both generation and clearing until the filtering option is set
 * to IGNORE.
 */
using System.Threading;
using EA;
using sytazo.app.sorting;
using sytazo.common;
using sytazo.tools.parameters;
using Xunit;

namespace sytazo.Tests
{
    public class AliasTests
    {
        /// <summary>
        /// Fetches each element again by its ID, so the assertions see the alias held in the
        /// repository after a run rather than the object returned when the element was added; the
        /// result keeps the order of the arguments.
        /// </summary>
        private static string[] Aliases(TestModel model, params Element[] elements)
        {
            return System.Array.ConvertAll(elements, e => model.Repo.GetElementByID(e.ElementID).Alias);
        }

        [Fact]
        public void AliasesFollowTheDiagramPositionWithPrefixLeadingZerosAndStartingNumber()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Requirements");
                Diagram d = model.AddDiagram(pkg, "Overview");
                Element a = model.AddElement(pkg, "A", "Requirement");
                Element b = model.AddElement(pkg, "B", "Requirement");
                Element c = model.AddElement(pkg, "C", "Class");
                // Only y differs between the three: the test expects numbering from the largest y
                // down, so b at -20 comes first, c at -150 second and a at -300 last.
                model.Show(d, a, 10, -300);
                model.Show(d, b, 10, -20);
                model.Show(d, c, 10, -150);
                var manager = new SytaZoParametersManager(model.Repo);
                var parameters = manager.GetSytazoParameters();
                // With prefix REQ-, two leading zeros and start 5, the expected aliases are
                // REQ-005 for b, REQ-006 for c and REQ-007 for a; c, a Class, is numbered in this
                // run too.
                parameters.GenAliasParams.IsTextPrefixSelected = true;
                parameters.GenAliasParams.PrefixText = "REQ-";
                parameters.GenAliasParams.LeadingZeros = 2;
                parameters.GenAliasParams.StartingNumber = 5;
                parameters.GenAliasParams.IncrementStartingNumber = true;
                // The generating call below takes no options, so they have to be saved to the
                // repository before it runs.
                manager.SaveToEA(parameters);

                Assert.True(new DiagramSorting().generateElementAliasByDiagramOrder(model.Repo, d, "top", false, CancellationToken.None));
                Assert.Equal(new[] { "REQ-007", "REQ-005", "REQ-006" }, Aliases(model, a, b, c));
                // With IncrementStartingNumber set, three aliases move the stored starting number
                // from 5 to 8, the next unused number.
                Assert.Equal(8, manager.GetSytazoParameters().GenAliasParams.StartingNumber);

                // The options are read back from the repository, so the second run builds on the
                // stored values, including the starting number just raised to 8, before some of
                // them are overwritten.
                parameters = manager.GetSytazoParameters();
                parameters.GenAliasParams.IsTextPrefixSelected = false;
                parameters.GenAliasParams.IsElementTypePrefixSelected = true;
                // LeadingZeros of -1 is expected to give no padding, and the element type replaces
                // the text prefix: b becomes Requirement1 and a Requirement2, while c, not of the
                // selected type Requirement, keeps REQ-006 from the first run.
                parameters.GenAliasParams.LeadingZeros = -1;
                parameters.GenAliasParams.StartingNumber = 1;
                parameters.GenAliasParams.SelectedObjectType = "Requirement";
                manager.SaveToEA(parameters);
                Assert.True(new DiagramSorting().generateElementAliasByDiagramOrder(model.Repo, d, "top", false, CancellationToken.None));
                Assert.Equal(new[] { "Requirement2", "Requirement1", "REQ-006" }, Aliases(model, a, b, c));
            }
        }

        [Fact]
        public void ExternalElementsAbortAliasGenerationByDefaultAndAreSparedWhenIgnored()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Requirements");
                Diagram d = model.AddDiagram(pkg, "Overview");
                // Both elements start with known aliases, old-a and old-x, so a change, or the
                // lack of one, shows up in the assertions.
                Element a = model.AddElement(pkg, "A", "Class", "", "old-a");
                // This element lives in another package but is placed on the same diagram.
                Element external = model.AddElement(model.AddPackage(model.Root, "Elsewhere"), "X", "Class", "", "old-x");
                model.Show(d, a, 10, -20);
                model.Show(d, external, 10, -120);
                var sorting = new DiagramSorting();

                // With the default options, the element from the other package makes both calls
                // return false, and neither alias changes, not even a's.
                Assert.False(sorting.generateElementAliasByDiagramOrder(model.Repo, d, "top", false, CancellationToken.None));
                Assert.False(sorting.clearDiagramElements(model.Repo, d, false, CancellationToken.None));
                Assert.Equal(new[] { "old-a", "old-x" }, Aliases(model, a, external));

                var manager = new SytaZoParametersManager(model.Repo);
                var parameters = manager.GetSytazoParameters();
                // IGNORE lets both calls succeed while skipping the outside element: a gets 1 and
                // is then cleared to an empty alias, while the other element keeps old-x
                // throughout.
                parameters.GenAliasParams.ElementsOption = DiagramGenAliasFilteringOptions.IGNORE;
                manager.SaveToEA(parameters);
                Assert.True(sorting.generateElementAliasByDiagramOrder(model.Repo, d, "top", false, CancellationToken.None));
                Assert.Equal(new[] { "1", "old-x" }, Aliases(model, a, external));
                Assert.True(sorting.clearDiagramElements(model.Repo, d, false, CancellationToken.None));
                Assert.Equal(new[] { "", "old-x" }, Aliases(model, a, external));
            }
        }
    }
}
