/*
 * Runs the add-in's scenario runner, TestScenarios, on scenarios read either from an
 * automatedTests.xml file or from the notes of testcase elements on a diagram, and checks the
 * popup texts that Dialogs.ReadAndClose returns. The private Scenario subclass exposes the parsed
 * cases. Step and Postcondition build step XML by concatenation, and WriteScenario puts the file
 * in a new temporary folder and points ProgramFiles(x86) at it for this process. Each test that
 * writes a file deletes that folder in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EA;
using sytazo.addintests.scenarios;
using sytazo.app;
using sytazo.tools.logger;
using sytazo.tools.serializer;
using Xunit;

namespace sytazo.Tests
{
    public class TestRunnerTests
    {
        /// <summary>The add-in's scenario class, with the cases it has read made visible.</summary>
        private class Scenario : TestScenarios
        {
            /// <summary>
            /// The base receives the file name, extension and folder name that WriteScenario uses
            /// to build the path.
            /// </summary>
            public Scenario(Repository repository) : base(repository, "automatedTests", "xml", "SytaZo") { }
            /// <summary>
            /// This constructor reads the scenario from a diagram instead of a file.
            /// </summary>
            public Scenario(Repository repository, Diagram diagram) : base(repository, diagram) { }
            /// <summary>
            /// Tests is the base class's list of parsed cases.
            /// </summary>
            public List<eatests.cases.TestCase> Cases { get { return Tests; } }
        }

        private static string Step(int id, string name, string target, string targetType, string method, string settings, string parameters, string postconditions)
        {
            // The arguments are inserted as they are, so settings, parameters and postconditions
            // must be well-formed XML fragments; settings go between targettype and methodtype,
            // and the empty xmlns keeps the step outside any default namespace.
            return "<steps xmlns=\"\"><stepid>" + id + "</stepid><stepname>" + name + "</stepname><targetguid>" + target + "</targetguid><targettype>" + targetType
                + "</targettype>" + settings + "<methodtype>" + method + "</methodtype><parameters>" + parameters + "</parameters><postconditions>" + postconditions + "</postconditions></steps>";
        }

        private static string Postcondition(string field, string type, string guid, string value)
        {
            // comments is always written empty.
            return "<postconditions><field>" + field + "</field><type>" + type + "</type><guid>" + guid + "</guid><value>" + value + "</value><comments></comments></postconditions>";
        }

        /// <summary>Writes the scenario file where Main's "Run Tests" reads it: %ProgramFiles(x86)%\SytaZo\automatedTests.xml.</summary>
        private static string WriteScenario(string content)
        {
            // A new folder on each call means the runner reads only the file written here.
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
                // The runner's logger is bound to this model before any scenario is read.
                TestLoggerManager.Instance.SetLogger("43", model.Repo);
                Package tests = model.AddPackage(model.Root, "Tests");
                Package cases = model.AddPackage(tests, "Cases");
                Package target = model.AddPackage(model.Root, "Requirements");
                Element a = model.AddElement(target, "A");
                Diagram view = model.AddDiagram(target, "View");
                // A testcase element tagged with stepid 1 and depending on the target package's
                // element gives the run a case to record results against.
                Element testCase = model.AddElement(cases, "Sort requirements", "Class", "testcase");
                model.Tag(testCase, "stepid", "1");
                model.Connect(testCase, target.Element, "Dependency");
                // Step 1 carries settings in two groups, each value in the field named by its
                // type: bValue, sValue, iValue. Its parameters are a menu and a repo flag, each
                // with an order, and its postcondition expects TPos 1 on a. Step 2 aims at the
                // diagram and has no postcondition.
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
                // the settings row lives for one step only: a trigger keeps what the step wrote
                model.Repo.Execute("CREATE TABLE written (Description TEXT); CREATE TRIGGER keep AFTER INSERT ON t_xref WHEN NEW.Type = 'sytazo' "
                    + "BEGIN INSERT INTO written VALUES (NEW.Description); END;");
                try
                {
                    var scenario = new Scenario(model.Repo);
                    // Reading the file raises no popup, and the single case holds both steps.
                    Assert.Empty(Dialogs.ReadAndClose(scenario.initializeTests));
                    Assert.Equal(2, Assert.Single(scenario.Cases).stepCount());

                    // the facade sorts nothing, so the first step's postcondition fails and the run stops there
                    Assert.Contains("FAILED", Assert.Single(Dialogs.ReadAndClose(() => scenario.runTests())));
                    // The run creates a Test Runs package with the sytaZoTestRuns alias and,
                    // inside it, a package whose name starts with the checked prefix.
                    Assert.Equal("Test Runs", model.Scalar("SELECT Name FROM t_object WHERE Alias = 'sytaZoTestRuns' AND Object_Type = 'Package'"));
                    Assert.StartsWith("(1628-SL3) Test Run_", model.Scalar("SELECT p.Name FROM t_package p JOIN t_package runs ON p.Parent_ID = runs.Package_ID WHERE runs.Name = 'Test Runs'"));
                    // Only one result object exists, named from the step id, the step name and the
                    // status, so step 2 never ran.
                    Assert.Equal("1 - Sort by name : FAILED", model.Scalar("SELECT group_concat(Name) FROM t_object WHERE Object_Type = 'Object'"));
                    // The note line for the postcondition holds the field, type, GUID, the
                    // expected 1, then 0 and KO.
                    Assert.Contains("TPos | element | " + a.ElementGUID + " | 1 | 0 | KO", model.Scalar("SELECT Note FROM t_object WHERE Object_Type = 'Object'"));
                    // No settings row remains after the run, so the saved values are read from the
                    // copy the trigger kept.
                    Assert.Null(model.Scalar("SELECT Description FROM t_xref WHERE Type = 'sytazo'"));
                    // Description holds the serialized SytazoParameters; the three checks match
                    // the bool, string and int settings of step 1.
                    var saved = (SytazoParameters)new XMLSerializer().DeserializeFromStream(model.Scalar("SELECT Description FROM written"), typeof(SytazoParameters));
                    Assert.True(saved.SortByParams.IsSortNumberingSeq);
                    Assert.Equal(sytazo.common.DiagramSortingOptions.CreatedDate_Desc, saved.SortByParams.DiagramSortingOption);
                    Assert.Equal(2, saved.GenAliasParams.LeadingZeros);
                }
                finally
                {
                    // The recursive delete also removes the SytaZo subfolder and the scenario
                    // file.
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
                // Escaped step text in the notes of an element without the testcase stereotype
                // must not become part of the scenario.
                other.Notes = "&lt;steps&gt;ignored&lt;/steps&gt;";
                other.Update();
                model.Show(d, other, 10, -10);
                for (int i = 1; i <= 2; i++)
                {
                    Element testCase = model.AddElement(pkg, "Case " + i, "Class", "testcase");
                    // The notes hold the step XML escaped with SecurityElement.Escape.
                    testCase.Notes = System.Security.SecurityElement.Escape(Step(i, "Step " + i, d.DiagramGUID, "diagram", "Breadcrumb", "", "<repo><order>1</order><value>false</value></repo>", ""));
                    testCase.Update();
                    // Each case sits lower on the diagram, Case 1 at top -100 and Case 2 at -200.
                    model.Show(d, testCase, 10, -100 * i);
                }

                var scenario = new Scenario(model.Repo, d);
                Assert.Empty(Dialogs.ReadAndClose(scenario.initializeTests));
                // The steps of both elements end up in one case, in step order.
                var steps = Assert.Single(scenario.Cases);
                Assert.Equal(new[] { "Step 1", "Step 2" }, new[] { steps.getStep(0).GetStepName(), steps.getStep(1).GetStepName() });
                // no «testcase» element holds the first step's stepid: no results package, the run fails
                Assert.Contains("FAILED", Assert.Single(Dialogs.ReadAndClose(() => scenario.runTests())));

                // A diagram with no testcase elements gives the invalid-scenario popup and no
                // cases.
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
                // The steps element is never closed, so the XML cannot be loaded.
                string folder = WriteScenario("<TestCase><steps><stepid>1</stepid></TestCase>");
                try
                {
                    var scenario = new Scenario(model.Repo);
                    // The popup starts with the fixed exception prefix and names steps, the
                    // element the parse error points to.
                    string popup = Assert.Single(Dialogs.ReadAndClose(scenario.initializeTests));
                    Assert.StartsWith("eaTests | eatests Exception ", popup);
                    Assert.Contains("steps", popup);
                    // A failed parse leaves no cases.
                    Assert.Empty(scenario.Cases);
                }
                finally
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
