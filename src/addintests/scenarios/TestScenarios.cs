/*
 * Runs test scenarios against an EA repository. A scenario's XML test description comes either
 * from a file under the Program Files (x86) folder or from the notes of testcase elements on a
 * diagram, and initializeTests turns it into one runnable test case. runTest then finds or creates
 * a 'Test Runs' package by its alias, adds a timestamped results package under it, and runs each
 * step of the case through TestCaseStepManager until one fails. runTests calls runTest for every
 * case, shows each result in a popup and stops at the first failure. initializeTests must run
 * before runTest, because runTest reads its steps from Tests.
 */
using System;
using System.Windows.Forms;
using EA;
using sytazo.tools.@file;
using eatests.gui;
using sytazo.tools.logger;
using sytazo.tools.sql;
using eatests.scenarios;
using eatests.cases;
using eatests.common;
using eatests.testfile;
using sytazo.addintests.steps;
using System.Xml;

namespace sytazo.addintests.scenarios
{
    /// <summary>
    /// Both package fields are cached on the instance, so every runTest call on one scenario writes
    /// into the same results package.
    /// </summary>
    class TestScenarios:eatests.scenarios.TestScenarios
    {
        /// <summary>
        /// Reads the description from a file whose folder is the ProgramFiles(x86) folder joined
        /// with filePath, e.g. filePath 'A\\B' gives '&lt;ProgramFiles(x86)&gt;\\A\\B'. fileName
        /// and fileExtension go to FileManager separately. File-based scenarios are always marked
        /// valid, even if the file is empty.
        /// </summary>
        public TestScenarios(Repository repository, string fileName, string fileExtension, string filePath): base(repository, fileName, fileExtension, filePath, true)
        {
            _testRunPrefix = "Test Run_";
            _fileManager = new FileManager(Environment.GetEnvironmentVariable("ProgramFiles(x86)") + "\\" + filePath, fileName, fileExtension);
            _repo = repository;
            _fileContent = _fileManager.readContent();
            _isValid = true;
        }

        /// <summary>
        /// Builds the description from the diagram instead. base receives empty file details, and
        /// the content is gathered from the diagram's own objects.
        /// </summary>
        public TestScenarios(Repository repository, Diagram diagram): base(repository, "", "", "", true)
        {
            _testRunPrefix = "Test Run_";
            _repo = repository;
            string steps = "";
            // Notes of each object whose stereotype is exactly 'testcase' and whose notes are not
            // empty are concatenated in diagram-object order; other objects are skipped.
            foreach (DiagramObject diagramObject in diagram.DiagramObjects)
            {
                Element testCase = repository.GetElementByID(diagramObject.ElementID);
                if (testCase.Stereotype == "testcase" && !string.IsNullOrEmpty(testCase.Notes))
                {
                    // GetFormatFromField with 'TXT' converts EA's formatted notes to plain text,
                    // so the XML markup they hold can be parsed.
                    steps += repository.GetFormatFromField("TXT", testCase.Notes);
                }
            }
            // The fragments are wrapped in one root so several test cases parse as a single
            // document, e.g. notes '<a/>' and '<b/>' give '<TestCase><a/><b/></TestCase>'.
            _fileContent = "<TestCase>" + steps + "</TestCase>";
            // The scenario is valid only if at least one character of step text was collected;
            // initializeTests refuses an invalid scenario with a popup.
            _isValid = steps.Length > 0;
        }

        public bool IsValid()
        {
            return _isValid;
        }

        /// <summary>
        /// Parses the content into one test case and appends it to Tests. Any exception while
        /// parsing, logging or converting is shown in a popup and leaves Tests unchanged. A
        /// description with no steps fails at the steps[0] log line and is reported the same way.
        /// </summary>
        public override void initializeTests()
        {
            if (_isValid)
            {
                LoggerManager.Instance.DebugWriteLn("fileContent  - " + _fileContent);
                LoggerManager.Instance.DebugWriteLn("xmlSourcetestcase");

                try
                {
                    eatests.cases.TestCase c;
                    eatests.testfile.TestCase xmlSourcetestcase = TestfileHelper.Instance.processTestStepContent(_fileContent);
                    LoggerManager.Instance.DebugWriteLn("xmltestcase .steps[0].stepname - " + xmlSourcetestcase.steps[0].stepname);
                    c = new eatests.cases.TestCaseManager(true).convertToTestCase(xmlSourcetestcase, Repo);

                    LoggerManager.Instance.DebugWriteLn("tempcase step count = " + c.stepCount());
                    Tests.Add(c);
                }
                catch (Exception ex)
                {
                    LoggerManager.Instance.DebugWriteLn("TestScenarios initializeTests Exception: " + ex.Message);
                    Popup pop = new Popup("eatests Exception " + ex.Message);
                    pop.ShowDialog();

                }
            }
            else
            {
                LoggerManager.Instance.DebugWriteLn("TestScenarios initializeTests Exception: Test Scenario is not valid");
                Popup pop = new Popup("eatests Exception: the Test Scenario is not valid (no XML description found from any test case)");
                pop.ShowDialog();
            }
        }

        /// <summary>
        /// Runs every step of Tests[caseNumber] and returns true only if all of them pass. It
        /// returns false if no results package can be set up, if a step fails or if step execution
        /// throws. caseNumber must be within Tests, because the first step is read before the range
        /// check below.
        /// </summary>
        public override bool runTest(int caseNumber)
        {
            bool isOK = false;
            bool isTestRunsPackageCreated = false;

            //Retrieving testruns packageGUID from its alias
            string testRunsAlias = "sytaZoTestRuns";
            string pkgToCreateName = "Test Runs";
            string resultsPkgName;

            //quering the repository to retrieve the packages GUID base on their Alias
            string xpathGUIDtoRetrieve = QueryManager.Instance.dbmsManager.formatColumnName("//ea_guid");

            // The alias lookup happens only while the field is null; once the package is found or
            // created, it is reused.
            if (_testrunsPackage == null)
            {
                XmlDocument xmlDoc = new XmlDocument();
                // The query result is XML text. The first ea_guid node identifies the package; if
                // there is none, the package does not exist yet and is created below.
                xmlDoc.LoadXml(QueryManager.Instance.getPackageID_by_Alias(_repo, testRunsAlias));
                XmlNodeList GUIDList = xmlDoc.SelectNodes(xpathGUIDtoRetrieve);

                if (GUIDList.Count > 0)
                {
                    _testrunsPackage = Repo.GetPackageByGuid(GUIDList[0].InnerText);
                    LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - _testrunsPackage found with guid " + _testrunsPackage.PackageGUID);
                    isTestRunsPackageCreated = true;
                }

            }
            else
            {
                isTestRunsPackageCreated = true;
                LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - using _testrunsPackage with guid " + _testrunsPackage.PackageGUID);
            }


            // The results package is created on the first runTest call only; later calls on this
            // instance add their results to it.
            if (_resultsPackage == null)
            {
                LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - init step result package  _resultsPackage");
                //init _resultPackage ie test run  

                LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - target guid " + Tests[caseNumber].getStep(0).GetTargetGUID());


                XmlDocument xmlDoc = new XmlDocument();
                // The GUID that scopes the test-case query depends on the first step's target. For
                // a diagram it is the GUID of the package that owns the diagram; otherwise it is
                // the target's own GUID. The step ID narrows the query further.
                if (Tests[caseNumber].getStep(0).GetTargetType() == TestEATypes.Diagram)
                {
                    EA.Diagram d = Repo.GetDiagramByGuid(Tests[caseNumber].getStep(0).GetTargetGUID());
                    EA.Package pkg = Repo.GetPackageByID(d.PackageID);

                    xmlDoc.LoadXml(QueryManager.Instance.getTestCasewithStepID(Repo, pkg.PackageGUID, Tests[caseNumber].getStep(0).GetStepID())); // parentElement to lookfor =  diagram package
                                                                                                                                                  
                } 
                else
                {
                    xmlDoc.LoadXml(QueryManager.Instance.getTestCasewithStepID(Repo, Tests[caseNumber].getStep(0).GetTargetGUID(), Tests[caseNumber].getStep(0).GetStepID())); // parentElement = class test case
                                                                                                                                                                               
                }

                XmlNodeList GUIDList = xmlDoc.SelectNodes(xpathGUIDtoRetrieve);

                if (GUIDList.Count > 0)
                {
                    // The package of the first matching test case is used only for its parent,
                    // which is where a missing Test Runs package is created.
                    Element testCase = Repo.GetElementByGuid(GUIDList[0].InnerText);

                    LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - testCase.PackageID " + testCase.PackageID);
                    EA.Package testCasePkg = Repo.GetPackageByID(testCase.PackageID);
                    LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - testCasePkg.PackageGUID " + testCasePkg.PackageGUID);
                    LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - testCasePkg.PackageID " + testCasePkg.PackageID);
                    LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - testCasePkg.ParentID " + testCasePkg.ParentID);
                    LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - testCasePkg.Name " + testCasePkg.Name);
                    


                    // The name is '(' + LibraryVersion + '-' + RepositoryType() + ') Test Run_'
                    // followed by local time as yyyy-MM-dd HH:mm:ss, so runs started in different
                    // seconds get different package names.
                    resultsPkgName = "(" + Repo.LibraryVersion.ToString() + "-";
                    resultsPkgName += Repo.RepositoryType() + ") ";
                    resultsPkgName += _testRunPrefix + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


                    // Creates 'Test Runs' as a sibling of the test case's package, that is, as a
                    // child of that package's parent.
                    if (!isTestRunsPackageCreated) //need to create the parent package to stock to test run
                    {
                        LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - create missing Test Runs package with alias " + testRunsAlias);
                        EA.Package testStepsPkg = Repo.GetPackageByID(testCasePkg.ParentID);

                        LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - testStepsPkg.PackageGUID " + testStepsPkg.PackageGUID);
                        LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - testStepsPkg.Name " + testStepsPkg.Name);

                        _testrunsPackage = testStepsPkg.Packages.AddNew(pkgToCreateName, "");
                        // The new package is saved before its Element is used. The alias is then
                        // set on that Element and saved, so later alias lookups find this package.
                        _testrunsPackage.Update();

                        _testrunsPackage.Element.Alias = testRunsAlias;
                        _testrunsPackage.Element.Update();
                        _testrunsPackage.Update();

                        LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - Test Runs package created with GUID " + _testrunsPackage.PackageGUID);
                        isTestRunsPackageCreated = true;
                         
                    }


                    _resultsPackage = _testrunsPackage.Packages.AddNew(resultsPkgName, "");
                    _resultsPackage.Update();



                }


            }
            else
            {
                LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] - caseNumber _resultsPackage Exists and reused");
            }
            

            // Null here means no ea_guid came back for the first step's test case, so there is
            // nowhere to record results.
            if (_resultsPackage == null)
            {
                LoggerManager.Instance.DebugWriteLn("ERROR - no test case found for the first step, no results package!");
                return false;
            }

            LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTest] -using resultsPackage guid " + _resultsPackage.PackageGUID + " (name = " +_resultsPackage.Name);

            //execute test step
            TestCaseStepManager resProcessor = new TestCaseStepManager(base.Repo, _resultsPackage);
            try
            {
                LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTests] - caseNumber " + caseNumber);


                if (caseNumber < Tests.Count)
                {
                    LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTests] - tests[" + caseNumber + "].stepCount() " + Tests[caseNumber].stepCount());
                    for (int i = 0; i < Tests[caseNumber].stepCount(); i++)
                    {
                        LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTests] - caseNumber " + caseNumber + " - step " + i);
                        // Every step except the last runs with the single-argument call, and the
                        // last one also gets true. For example, with three steps, steps 0 and 1
                        // use one argument and step 2 passes true.
                        if (i < Tests[caseNumber].stepCount()-1)
                            isOK = resProcessor.runTests(Tests[caseNumber].getStep(i));
                        else
                            isOK = resProcessor.runTests(Tests[caseNumber].getStep(i), true);

                        // The first failing step stops the case, so later steps never run and
                        // false is returned.
                        if (!isOK)
                        {
                            LoggerManager.Instance.DebugWrite("DEBUG: [sytazo TestScenario runTests] - BREAK ON! caseNumber " + caseNumber + " - step " + i);
                            break;
                        }
                    }

                }
                else
                {
                    LoggerManager.Instance.DebugWriteLn("ERROR - Step does not exist!");
                }
            }
            catch (Exception ex)
            {
                // An exception from any step marks the case as failed instead of propagating to
                // the caller.
                isOK = false;
                LoggerManager.Instance.DebugWrite("DEBUG: [TestScenario runTest] Exception error: " + ex.Message);

            }
            

            return isOK;
        }

        /// <summary>
        /// Runs the cases in order and returns the last case's result, which is true when Tests is
        /// empty. The loop stops after the first failing case, so that case's false is returned.
        /// </summary>
        public override bool runTests()
        {
            bool isOK;
            string result;
            isOK = true;

            // Captured once, so every popup reports the start of the whole scenario, not the start
            // of the individual case.
            string started_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            LoggerManager.Instance.DebugWrite("DEBUG: [TestScenario runTests] - test cases count = " + Tests.Count);

            for (int i = 0; i < Tests.Count; ++i)
            {
                LoggerManager.Instance.DebugWrite("DEBUG: [TestScenario runTests] - runTests - i = " + i);
                isOK = runTest(i);

                TestLoggerManager.Instance.DebugWrite("[TestScenario runTests] - OVERALL EVAL RESULT (true = OK, false = KO) -- " + isOK);


                result = "Tests results " + Environment.NewLine;
                result += Environment.NewLine;
                result += "Started at: " + started_time + Environment.NewLine;
                result += "Ended at: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine;
                result += "Result: ";
                if (isOK)
                {
                    result += "SUCCESSFUL";
                }
                else
                {
                    result += "FAILED (errors found)";
                }
                TestLoggerManager.Instance.DebugWrite("[TestScenario runTests] - " + result);
                // Each case gets a modal popup that blocks until dismissed before the next case
                // runs.
                Popup pop = new Popup(result);
                pop.ShowDialog();

                if (!isOK)
                    break;
            }

            return isOK;
        }
    }
}
