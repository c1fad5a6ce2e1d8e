using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EA;
using eatests.postcons;
using eatests.steps;
using sytazo.addintests.scenarios;
using sytazo.tools.logger;
using sytazo.tools.parameters;
using Xunit;

namespace sytazo.Tests
{
    public class TestRunnerTests
    {
        /// <summary>The add-in's scenario class, with the cases it has read made visible.</summary>
        private class Scenario : TestScenarios
        {
            public Scenario(Repository repository) : base(repository, "automatedTests", "xml", "SytaZo") { }
            public Scenario(Repository repository, Diagram diagram) : base(repository, diagram) { }
            public List<eatests.cases.TestCase> Cases { get { return Tests; } }
        }

        private static string Step(int id, string name, string target, string targetType, string method, string settings, string parameters, string postconditions)
        {
            return "<steps xmlns=\"\"><stepid>" + id + "</stepid><stepname>" + name + "</stepname><targetguid>" + target + "</targetguid><targettype>" + targetType
                + "</targettype>" + settings + "<methodtype>" + method + "</methodtype><parameters>" + parameters + "</parameters><postconditions>" + postconditions + "</postconditions></steps>";
        }

        private static string Postcondition(string field, string type, string guid, string value)
        {
            return "<postconditions><field>" + field + "</field><type>" + type + "</type><guid>" + guid + "</guid><value>" + value + "</value><comments></comments></postconditions>";
        }

        /// <summary>Writes the scenario file where Main's "Run Tests" reads it: %ProgramFiles(x86)%\SytaZo\automatedTests.xml.</summary>
        private static string WriteScenario(string content)
        {
            string programFiles = Path.Combine(Path.GetTempPath(), "sytazo_programfiles_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(programFiles, "SytaZo"));
            File.WriteAllText(Path.Combine(programFiles, "SytaZo", "automatedTests.xml"), content);
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", programFiles);
            return programFiles;
        }

        [Fact]
        public void ScenarioFileIsReadAndRunIntoATestRunPackage()
        {
            using (var model = new TestModel())
            {
                TestLoggerManager.Instance.SetLogger("43", model.Repo);
                Package tests = model.AddPackage(model.Root, "Tests");
                Package cases = model.AddPackage(tests, "Cases");
                Package target = model.AddPackage(model.Root, "Requirements");
                Element a = model.AddElement(target, "A");
                Diagram view = model.AddDiagram(target, "View");
                Element testCase = model.AddElement(cases, "Sort requirements", "Class", "testcase");
                model.Tag(testCase, "stepid", "1");
                model.Connect(testCase, target.Element, "Dependency");
                string folder = WriteScenario("<?xml version=\"1.0\" encoding=\"utf-8\"?><TestCase><!-- two steps -->"
                    + Step(1, "Sort by name", target.PackageGUID, "package", "PackageSorting",
                        "<settings_groups><name>sort by</name><settings><name>issortnumberingseq</name><type>bool</type><bValue>True</bValue></settings>"
                        + "<settings><name>diagramsortingoption</name><type>string</type><sValue>CreatedDate_Desc</sValue></settings></settings_groups>"
                        + "<settings_groups><name>generate alias</name><settings><name>leadingzeros</name><type>int</type><iValue>2</iValue></settings></settings_groups>",
                        "<menus><order>1</order><value>SORT_NAME</value></menus><repo><order>2</order><value>true</value></repo>",
                        Postcondition("TPos", "element", a.ElementGUID, "1"))
                    + Step(2, "Aliases", view.DiagramGUID, "diagram", "GenerateAlias", "",
                        "<menus><order>1</order><value>GENERATE_ALIAS_BY_DIAGRAM_ORDER</value></menus><repo><order>2</order><value>true</value></repo><strs><order>3</order><value></value></strs>",
                        "")
                    + "</TestCase>");
                try
                {
                    var scenario = new Scenario(model.Repo);
                    Assert.Empty(Dialogs.ReadAndClose(scenario.initializeTests));
                    var testCase1 = Assert.Single(scenario.Cases);
                    Assert.Equal(2, testCase1.stepCount());
                    TestCaseStep first = testCase1.getStep(0), second = testCase1.getStep(1);
                    Assert.Equal(new object[] { 1, target.PackageGUID, eatests.common.TestEATypes.PACKAGE, "PackageSorting" },
                        new object[] { first.GetStepID(), first.GetTargetGUID(), first.GetTargetType(), first.GetMainMethod().Methodname });
                    Assert.Equal(new[] { "sort by/issortnumberingseq=True", "sort by/diagramsortingoption=CreatedDate_Desc", "generate alias/leadingzeros=2" },
                        first.GetSettings().Select(s => s.Render()));
                    Assert.Equal(2, first.GetSettings().Last().Value<int>());
                    Assert.True(first.GetSettings().First().Value<bool>());
                    Assert.Equal(new[] { "menus:1:SORT_NAME", "repo:2:true" }, first.Parameters.Select(p => p.Kind + ":" + p.Order + ":" + p.Value));
                    TestEAObject postcondition = Assert.Single(first.GetPostconditions());
                    Assert.Equal("TPos|element|" + a.ElementGUID + "|1", postcondition.Field + "|" + postcondition.Type + "|" + postcondition.Guid + "|" + postcondition.Targetvalue);
                    Assert.Equal(new object[] { 2, eatests.common.TestEATypes.DIAGRAM, "GenerateAlias", 3 },
                        new object[] { second.GetStepID(), second.GetTargetType(), second.GetMainMethod().Methodname, second.Parameters.Count });
                    Assert.Empty(second.GetPostconditions());

                    bool ok = true;
                    var popups = Dialogs.ReadAndClose(() => ok = scenario.runTests());
                    // the step stops where Mono cannot load the facade (it uses WPF): the run fails and says so
                    Assert.False(ok);
                    Assert.Contains("Result: FAILED (errors found)", Assert.Single(popups));
                    Assert.Equal("Test Runs", model.Scalar("SELECT Name FROM t_object WHERE Alias = 'sytaZoTestRuns' AND Object_Type = 'Package'"));
                    Assert.StartsWith("(1628-SL3) Test Run_", model.Scalar("SELECT p.Name FROM t_package p JOIN t_package runs ON p.Parent_ID = runs.Package_ID WHERE runs.Name = 'Test Runs'"));
                    var saved = new SytaZoParametersManager(model.Repo).GetSytazoParameters();
                    Assert.True(saved.SortByParams.IsSortNumberingSeq);
                    Assert.Equal(sytazo.common.DiagramSortingOptions.CreatedDate_Desc, saved.SortByParams.DiagramSortingOption);
                    Assert.Equal(2, saved.GenAliasParams.LeadingZeros);
                }
                finally
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    
        [Fact]
        public void ScenarioOfADiagramComesFromItsTestCaseNotes()
        {
            using (var model = new TestModel())
            {
                TestLoggerManager.Instance.SetLogger("43", model.Repo);
                Package pkg = model.AddPackage(model.Root, "Cases");
                Diagram d = model.AddDiagram(pkg, "Test cases");
                Element other = model.AddElement(pkg, "Not a test case");
                other.Notes = "&lt;steps&gt;ignored&lt;/steps&gt;";
                other.Update();
                model.Show(d, other, 10, -10);
                for (int i = 1; i <= 2; i++)
                {
                    Element testCase = model.AddElement(pkg, "Case " + i, "Class", "testcase");
                    testCase.Notes = System.Security.SecurityElement.Escape(Step(i, "Step " + i, d.DiagramGUID, "diagram", "Breadcrumb", "", "<repo><order>1</order><value>false</value></repo>", ""));
                    testCase.Update();
                    model.Show(d, testCase, 10, -100 * i);
                }

                var scenario = new Scenario(model.Repo, d);
                Assert.Empty(Dialogs.ReadAndClose(scenario.initializeTests));
                var steps = Assert.Single(scenario.Cases);
                Assert.Equal(new[] { "Step 1", "Step 2" }, new[] { steps.getStep(0).GetStepName(), steps.getStep(1).GetStepName() });

                var empty = new Scenario(model.Repo, model.AddDiagram(pkg, "Empty"));
                Assert.Contains("the Test Scenario is not valid", Assert.Single(Dialogs.ReadAndClose(empty.initializeTests)));
                Assert.Empty(empty.Cases);
            }
        }

        [Fact]
        public void MalformedScenarioFileShowsTheParseErrorInThePopup()
        {
            using (var model = new TestModel())
            {
                string folder = WriteScenario("<TestCase><steps><stepid>1</stepid></TestCase>");
                try
                {
                    var scenario = new Scenario(model.Repo);
                    string popup = Assert.Single(Dialogs.ReadAndClose(scenario.initializeTests));
                    Assert.StartsWith("eaTests | eatests Exception ", popup);
                    Assert.Contains("steps", popup);
                    Assert.Empty(scenario.Cases);
                }
                finally
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>A step manager that only checks: the add-in's own one calls the facade first, which Mono cannot load.</summary>
        private class Checker : eatests.steps.TestCaseStepManager
        {
            public Checker(Repository repo, Package results) : base(repo, results, "sytaZo", true) { }

            public override bool runTests(TestCaseStep step, bool IsLastStep)
            {
                initializeParameters(step);
                return checkPostConditions(step, "Requirements");
            }

            public bool CheckFindInDiagrams(TestCaseStep step, string xml)
            {
                initializeParameters(step);
                return checkPostConditions(step, "Pump", xml);
            }
        }

        [Fact]
        public void PostconditionsAreCheckedAgainstTheModelAndEachStepIsRecorded()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Requirements");
                Package results = model.AddPackage(model.Root, "Results");
                Element a = model.AddElement(pkg, "A", "Class", "block", "R1");
                a.TreePos = 2;
                a.Update();
                string file = "<TestCase>"
                    + Step(1, "Good", pkg.PackageGUID, "package", "PackageSorting", "", "<menus><order>1</order><value>SORT_NAME</value></menus><repo><order>2</order><value>true</value></repo>",
                        Postcondition("TPos", "element", a.ElementGUID, "2") + Postcondition("Alias", "element", a.ElementGUID, "R1") + Postcondition("Stereotype", "element", a.ElementGUID, "block"))
                    + Step(2, "Bad", pkg.PackageGUID, "package", "PackageSorting", "", "",
                        Postcondition("TPos", "element", a.ElementGUID, "2") + Postcondition("Alias", "element", a.ElementGUID, "R9"))
                    + Step(3, "Find", a.ElementGUID, "element", "FIND_IN_DIAG", "", "<repo><order>1</order><value>true</value></repo>",
                        Postcondition("MatchingGuidValueComment", "other", "4", "7") + Postcondition("MatchingGuidValueComment", "other", "5", "7"))
                    + "</TestCase>";
                var steps = new eatests.cases.TestCaseManager(true).convertToTestCase(eatests.testfile.TestfileHelper.Instance.processTestStepContent(file), model.Repo);
                var checker = new Checker(model.Repo, results);

                Assert.True(checker.runTests(steps.getStep(0)));
                Assert.False(checker.runTests(steps.getStep(1)));
                string found = "<postconditions><postcondition><guid>5</guid><value>7</value><comments></comments></postcondition><postcondition><guid>4</guid><value>7</value><comments></comments></postcondition></postconditions>";
                Assert.True(checker.CheckFindInDiagrams(steps.getStep(2), found));
                Assert.False(checker.CheckFindInDiagrams(steps.getStep(2), found.Replace("<guid>5</guid>", "<guid>4</guid>")));

                Element[] recorded = model.Repo.GetPackageByID(results.PackageID).Elements.Cast<Element>().ToArray();
                Assert.Equal(new[] { "1 - Good : PASSED", "2 - Bad : FAILED", "3 - Find : PASSED", "3 - Find : FAILED" }, recorded.Select(e => e.Name));
                Assert.Contains("parameters: SORT_NAME; Repository", recorded[0].Notes);
                Assert.Contains("Alias | element | " + a.ElementGUID + " | R9 | R1 | KO", recorded[1].Notes);
            }
        }
    }
}
