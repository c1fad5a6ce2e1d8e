/*
 * Checks the sorting classes through the TreePos each element or diagram gets in the model.
 * PackageSorting orders a package's elements and diagrams, and ElementSorting orders an element's
 * children. DiagramSorting orders diagrams by date and elements by where they sit on a diagram.
 * Save reads the stored parameters, changes one value and writes them back, so a later sort takes
 * that setting from the model. TreePositions reads positions in the order the elements are passed,
 * not in sorted order.
 */
using System.Threading;
using EA;
using sytazo.app;
using sytazo.app.sorting;
using sytazo.common;
using sytazo.tools.parameters;
using Xunit;

namespace sytazo.Tests
{
    public class SortingTests
    {
        [Fact]
        public void ChildrenOfAPackageAndOfAnElementAreSortedByEachCriterion()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Requirements");
                // Names, stereotypes and aliases are set so that each criterion gives a different
                // order from creation order: c, b, a are created in that sequence.
                Element c = model.AddElement(pkg, "Item 10", "Class", "s3", "A3");
                Element b = model.AddElement(pkg, "Item 2", "Class", "s1", "A1");
                Element a = model.AddElement(pkg, "Item 1", "Class", "s2", "A2");
                // The BrowserOrder tags give c 1, a 2 and b 3.
                model.Tag(c, "BrowserOrder", "1");
                model.Tag(b, "BrowserOrder", "3");
                model.Tag(a, "BrowserOrder", "2");
                var byPackage = new PackageSorting();

                // With the stored defaults, integers inside names compare as numbers: Item 1, Item
                // 2, Item 10 give a 1, b 2, c 3.
                byPackage.sortElementsByName(model.Repo, pkg, false, CancellationToken.None);
                Assert.Equal(new[] { 1, 2, 3 }, model.TreePositions(a, b, c));
                // Aliases A1, A2, A3 give b 1, a 2, c 3.
                byPackage.sortElementsByAlias(model.Repo, pkg, false, CancellationToken.None);
                Assert.Equal(new[] { 2, 1, 3 }, model.TreePositions(a, b, c));
                // Stereotypes s1, s2, s3 follow the same order as the aliases, so the positions do
                // not change.
                byPackage.sortElementsByStereotype(model.Repo, pkg, false, CancellationToken.None);
                Assert.Equal(new[] { 2, 1, 3 }, model.TreePositions(a, b, c));
                // The result matches the BrowserOrder values: c 1, a 2, b 3.
                byPackage.sortElementsByTV(model.Repo, pkg, false, CancellationToken.None);
                Assert.Equal(new[] { 2, 3, 1 }, model.TreePositions(a, b, c));
                // Object ids rise in creation order, so c, created first, gets 1 and a gets 3.
                byPackage.sortElementsByObjectID(model.Repo, pkg, false, CancellationToken.None);
                Assert.Equal(new[] { 3, 2, 1 }, model.TreePositions(a, b, c));

                Element parent = model.AddElement(pkg, "Block");
                // y is created before x, but its name, b-part, sorts after A-part, and its
                // stereotype, Rank and alias each give the opposite order to its name.
                Element y = model.AddChild(parent, "b-part", "Class", "t1", "X2");
                Element x = model.AddChild(parent, "A-part", "Class", "t2", "X1");
                model.Tag(y, "Rank", "1");
                model.Tag(x, "Rank", "2");
                var byElement = new ElementSorting();
                // A-part before b-part gives x 1, y 2.
                byElement.sortElementsByName(model.Repo, parent, false, CancellationToken.None);
                Assert.Equal(new[] { 1, 2 }, model.TreePositions(x, y));
                // t1 before t2 puts y first.
                byElement.sortElementsByStereotype(model.Repo, parent, false, CancellationToken.None);
                Assert.Equal(new[] { 2, 1 }, model.TreePositions(x, y));
                // Alias X1 belongs to x, so x is first again.
                byElement.sortElementsByAlias(model.Repo, parent, false, CancellationToken.None);
                Assert.Equal(new[] { 1, 2 }, model.TreePositions(x, y));
                // ElementSorting takes the tag name as an argument: Rank 1 on y and Rank 2 on x
                // give x 2, y 1.
                byElement.sortElementsByTV(model.Repo, parent, "Rank", false, CancellationToken.None);
                Assert.Equal(new[] { 2, 1 }, model.TreePositions(x, y));
                // y was created first, so it has the lower id and takes position 1.
                byElement.sortElementsByObjectID(model.Repo, parent, false, CancellationToken.None);
                Assert.Equal(new[] { 2, 1 }, model.TreePositions(x, y));
            }
        }
    
        /// <summary>
        /// Only the value the lambda changes differs from what the model already held.
        /// </summary>
        private static void Save(TestModel model, System.Action<SytazoParameters> change)
        {
            var manager = new SytaZoParametersManager(model.Repo);
            SytazoParameters parameters = manager.GetSytazoParameters();
            change(parameters);
            manager.SaveToEA(parameters);
        }

        [Fact]
        public void IntegersInNamesSortAsTextWhenThatSettingIsOff()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Requirements");
                Element c = model.AddElement(pkg, "Item 10");
                Element b = model.AddElement(pkg, "Item 2");
                Element a = model.AddElement(pkg, "Item 1");
                // With this flag off, names compare as plain text, where Item 10 comes before Item
                // 2 because the character 1 sorts before 2.
                Save(model, p => p.SortByParams.IsSortIntInStringValues = false);

                new PackageSorting().sortElementsByName(model.Repo, pkg, false, CancellationToken.None);
                // Item 1, Item 10, Item 2 give a 1, c 2, b 3.
                Assert.Equal(new[] { 1, 3, 2 }, model.TreePositions(a, b, c));
            }
        }

        [Fact]
        public void SubElementsAreSortedByTheSameTaggedValueAndResetWithTheirParents()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Blocks");
                Element first = model.AddElement(pkg, "First");
                Element second = model.AddElement(pkg, "Second");
                Element y = model.AddChild(first, "y");
                Element x = model.AddChild(first, "x");
                // At the top level second has Rank 1 and first has Rank 2; under first, y has Rank
                // 1 and x has Rank 2.
                model.Tag(first, "Rank", "2");
                model.Tag(second, "Rank", "1");
                model.Tag(y, "Rank", "1");
                model.Tag(x, "Rank", "2");
                Save(model, p => p.SortByParams.SortSubElements = true);

                // second comes before first, and with SortSubElements saved the children of first
                // are sorted by the same tag, y before x.
                new PackageSorting().sortElementsByTV(model.Repo, pkg, "Rank", false, CancellationToken.None);
                Assert.Equal(new[] { 2, 1, 1, 2 }, model.TreePositions(first, second, y, x));

                // Clearing the package resets the children along with their parents.
                new PackageSorting().clearSortingOrder(model.Repo, pkg, false, CancellationToken.None);
                Assert.Equal(new[] { 0, 0, 0, 0 }, model.TreePositions(first, second, y, x));
                // No t_object row keeps a TPos value, and TreePos reads such a NULL as 0, as the
                // assert above shows.
                Assert.Equal("0", model.Scalar("SELECT count(*) AS cnt FROM t_object WHERE TPos IS NOT NULL"));
            }
        }

        [Fact]
        public void DiagramsAreSortedByTheirDates()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Views");
                Diagram d1 = model.AddDiagram(pkg, "One");
                Diagram d2 = model.AddDiagram(pkg, "Two");
                Diagram d3 = model.AddDiagram(pkg, "Three");
                // Created dates rise with Diagram_ID and modified dates fall, so the two criteria
                // give opposite orders. The concatenation builds well-formed values only while the
                // ids stay below ten.
                model.Repo.Execute("UPDATE t_diagram SET CreatedDate = '2024-01-0' || Diagram_ID, ModifiedDate = '2025-01-0' || (9 - Diagram_ID)");
                // Positions are listed by Diagram_ID, so 3,2,1 means the first diagram created is
                // placed last.
                string treePositions = "SELECT group_concat(TPos, ',') AS positions FROM (SELECT TPos FROM t_diagram ORDER BY Diagram_ID)";

                // PackageSorting with the stored defaults gives 3,2,1.
                new PackageSorting().sortDiagrams(model.Repo, pkg, false, CancellationToken.None);
                Assert.Equal("3,2,1", model.Scalar(treePositions));

                // Newest created first: d3 takes 1 and d1 takes 3.
                Save(model, p => p.SortByParams.DiagramSortingOption = DiagramSortingOptions.CreatedDate_Desc);
                new DiagramSorting().sortDiagrams(model.Repo, pkg, false, CancellationToken.None);
                Assert.Equal("3,2,1", model.Scalar(treePositions));

                // Oldest created first reverses this to 1,2,3.
                Save(model, p => p.SortByParams.DiagramSortingOption = DiagramSortingOptions.CreatedDate_Asc);
                new DiagramSorting().sortDiagrams(model.Repo, pkg, false, CancellationToken.None);
                Assert.Equal("1,2,3", model.Scalar(treePositions));
            }
        }

        [Fact]
        public void ElementsAreSortedByTheirDiagramPosition()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Flow");
                Diagram d = model.AddDiagram(pkg, "Flow");
                Element a = model.AddElement(pkg, "A");
                Element b = model.AddElement(pkg, "B");
                Element c = model.AddElement(pkg, "C");
                Element note = model.AddElement(pkg, "", "Note");
                // Tops grow more negative further down the diagram: a sits highest and rightmost,
                // b lowest and leftmost, and c lies between the two on both axes.
                model.Show(d, a, 300, -20);
                model.Show(d, b, 10, -200);
                model.Show(d, c, 150, -100);
                model.Show(d, note, 0, 0);
                var sorting = new DiagramSorting();

                // By top, the value nearest 0 comes first: a at -20, c at -100 and b at -200 give
                // 1, 3, 2, while the note keeps 0.
                Assert.True(sorting.sortElementsByDiagramOrder(model.Repo, d, "top", false, CancellationToken.None));
                Assert.Equal(new[] { 1, 3, 2, 0 }, model.TreePositions(a, b, c, note));
                // By left, b at 10, c at 150 and a at 300 give 3, 1, 2.
                Assert.True(sorting.sortElementsByDiagramOrder(model.Repo, d, "left", false, CancellationToken.None));
                Assert.Equal(new[] { 3, 1, 2, 0 }, model.TreePositions(a, b, c, note));

                // The added element belongs to another package but is shown on the same diagram
                // near the top.
                Element external = model.AddElement(model.AddPackage(model.Root, "Elsewhere"), "External");
                model.Show(d, external, 0, -5);
                // With this element on the diagram the sort returns false and leaves the earlier
                // positions unchanged, with the external element at 0.
                Assert.False(sorting.sortElementsByDiagramOrder(model.Repo, d, "top", false, CancellationToken.None));
                Assert.Equal(new[] { 3, 1, 2, 0 }, model.TreePositions(a, b, c, external));

                // With IsIgnoreExternalEts saved, the external element is skipped. Although it
                // sits highest, it keeps 0 while the others take the top order again.
                Save(model, p => p.SortByParams.IsIgnoreExternalEts = true);
                Assert.True(sorting.sortElementsByDiagramOrder(model.Repo, d, "top", false, CancellationToken.None));
                Assert.Equal(new[] { 1, 3, 2, 0 }, model.TreePositions(a, b, c, external));
            }
        }
    }
}
