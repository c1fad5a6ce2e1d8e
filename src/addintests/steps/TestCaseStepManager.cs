/*
 * Runs one test step against the sytaZo add-in. The step's settings are copied into three settings
 * objects, merged into the add-in parameters and saved to EA. The step's main method then runs
 * through AddinFacadeManager, and its string result is checked against the step's postconditions
 * before the EA settings are reset. The parameters manager, the parameters and the three settings
 * objects are built once per instance and shared by every runTests call. runTests never recreates
 * the settings objects, so a value set by one step stays in them for later steps unless a later
 * step sets it again.
 */
using eatests.settings;
using eatests.steps;
using eatests.tools.parameters;
using sytazo.addintests.facade;
using sytazo.app;
using sytazo.common;
using sytazo.tools.logger;
using sytazo.tools.msgbox;
using EA;
using System;
using System.Collections.Generic;
using System.Linq;
using sytazo.tools.parameters;
using sytazo.test.settings;

namespace sytazo.addintests.steps
{
    /// <summary>
    /// Step manager for the sytaZo add-in. It passes "sytaZo" and true to the eatests base manager
    /// and overrides runTests to push per-step settings into EA before running the test.
    /// </summary>
    class TestCaseStepManager : eatests.steps.TestCaseStepManager
    {
        /// <summary>
        /// The instance built in each constructor is replaced in initAttributes by the one returned
        /// from the parameters manager. runTests merges the step settings into it and saves it.
        /// </summary>
        private SytazoParameters _sytaZoParams;
        private ISytaZoParametersManager _sytaZoParamsManager;
        /// <summary>
        /// Filled by setSettings from the "generate alias" group and merged into _sytaZoParams in
        /// runTests.
        /// </summary>
        private GenerateAliasTestSettings _generate_alias_settings;
        /// <summary>
        /// Filled by setSettings from the "sort by" group.
        /// </summary>
        private SortingTestSettings _sorting_settings;
        /// <summary>
        /// Filled by setSettings from the "breadcrumb" group.
        /// </summary>
        private BreadcrumbTestSettings _bcrumb_settings;

        /// <summary>
        /// Variant that also hands the sequence diagram case package to the base manager; otherwise
        /// it initialises the same way as the repository-only constructor.
        /// </summary>
        public TestCaseStepManager(Repository repo, Package seqDiagramCasepkg) : base(repo, seqDiagramCasepkg, "sytaZo", true)
        {
            _sytaZoParams = new SytazoParameters();
            initAttributes(repo);
        }

        public TestCaseStepManager(Repository repo) : base(repo, "sytaZo", true)
        {
            _sytaZoParams = new SytazoParameters();
            initAttributes(repo);
        }

        /// <summary>
        /// The manager must be created before GetSytazoParameters is called, because the parameters
        /// come from it; the three settings objects start from their own defaults.
        /// </summary>
        private void initAttributes(EA.Repository repo)
        {
            _sytaZoParamsManager = new SytaZoParametersManager(repo);

            _sytaZoParams = _sytaZoParamsManager.GetSytazoParameters();

            _generate_alias_settings = new GenerateAliasTestSettings();
             _sorting_settings = new SortingTestSettings();
            _bcrumb_settings = new BreadcrumbTestSettings();
        }



        /// <summary>
        /// set the specific parameters for sytaZo Addin
        /// </summary>
        /// <param name="step"></param>
        private void setSettings(TestCaseStep step)
        {
            TestLoggerManager.Instance.DebugWriteLn("DEBUG setSettings");
            // Each setting is routed first by GroupName, then by Name, and read with Value<T> at
            // the type its target property needs. Unknown groups and names fall to a default that
            // does nothing. If a name repeats within a step, the last one wins.
            foreach (AddinSettings s in step.GetSettings())
            {
                switch (s.GroupName)
                {
                    case "generate alias":
                        switch (s.Name)
                        {                         
                            case "leadingzeros":
                                _generate_alias_settings.LeadingZeros = s.Value<int>();
                                break;

                            case "selectedautoleadingzeros":
                                _generate_alias_settings.SelectedAutoLeadingZeros = s.Value<bool>();
                                break;

                            case "startingnumber":
                                _generate_alias_settings.StartingNumber = s.Value<int>();
                                break;

                            case "selectedobjecttype":
                                _generate_alias_settings.SelectedObjectType = s.Value<string>();
                                break;

                            case "selectedradioprefixtext":
                                _generate_alias_settings.SelectedRadioPrefixText = s.Value<bool>();
                                break;

                            case "radioprefixtext":
                                _generate_alias_settings.RadioPrefixText = s.Value<string>();
                                break;

                            case "selectedradioprefixtypetext":
                                _generate_alias_settings.SelectedRadioPrefixTypeText = s.Value<bool>();
                                break;

                            case "selectedradioprefixelementtype":
                                _generate_alias_settings.SelectedRadioPrefixElementType = s.Value<bool>();
                                break;

                            case "selectedincrementstartingnumber":
                                _generate_alias_settings.SelectedIncrementStartingNumber = s.Value<bool>();
                                break;

                            case "diagramgenaliasfilteringoptions":
                                // Only the exact texts ABORT, IGNORE and INCLUDE are accepted; any
                                // other value throws. runTests calls setSettings outside its try
                                // block, so this exception leaves runTests instead of showing a
                                // message box.
                                switch (s.Value<string>())
                                {
                                    case "ABORT": _generate_alias_settings.DiagramGenAliasFilteringOptions = DiagramGenAliasFilteringOptions.ABORT; break;
                                    case "IGNORE": _generate_alias_settings.DiagramGenAliasFilteringOptions = DiagramGenAliasFilteringOptions.IGNORE; break;
                                    case "INCLUDE": _generate_alias_settings.DiagramGenAliasFilteringOptions = DiagramGenAliasFilteringOptions.INCLUDE; break;
                                    default: throw new Exception("[TestCaseStep_OBSOLETE setSettings] DiagramGenAliasFilteringOptions invalid value for step " + step.GetStepName() + " (id : " + step.GetStepID());
                                }                        
                                break;

                            case "selectedradioprefixnone":
                                //nothing to do (testing purpose...)
                                break;

                            case "radiosuffixtext":
                                _generate_alias_settings.RadioSuffixText = s.Value<string>();
                                break;

                            case "selectedradiosuffixelementtype":
                                _generate_alias_settings.SelectedRadioSuffixElementType = s.Value<bool>();
                                break;

                            case "selectedradiosuffixtypetext":
                                _generate_alias_settings.SelectedRadioSuffixTypeText = s.Value<bool>();
                                break;

                            case "selectedradiosuffixnone":
                                //nothing to do (testing purpose...)
                                break;

                            case "selectedradiosuffixtext":
                                _generate_alias_settings.SelectedRadioSuffixText = s.Value<bool>();
                                break;                               
                            
                            default: break;
                        } break;
                    case "sort by":                      
                        switch (s.Name)
                        {
                            case "issortnumberingseq":
                                _sorting_settings.IsSortNumberingSeq = s.Value<bool>();
                                break;

                            case "includepackagetree":
                                _sorting_settings.IncludePackageTree = s.Value<bool>();
                                break;

                            case "sortintinstringvalues":
                                _sorting_settings.SortIntInStringValues = s.Value<bool>();
                                // Logs both the value read from the step and the value read back
                                // from the property after assignment, so the two can be compared
                                // in the debug log.
                                TestLoggerManager.Instance.DebugWriteLn("DEBUG QRS sortintinstringvalues - "+ s.Value<bool>().ToString() +
                                    "  - _sorting_settings.SortIntInStringValues " + _sorting_settings.SortIntInStringValues.ToString());
                                break;
                            
                            case "customtvname":
                                _sorting_settings.CustomTVName = s.Value<string>();
                                break;

                            case "customtvselected":
                                _sorting_settings.CustomTVSelected = s.Value<bool>();
                                break;

                            case "issortingcasesensitive":
                                _sorting_settings.IsSortingCaseSensitive = s.Value<bool>();
                                break;

                            case "sortsubelements":
                                _sorting_settings.SortSubElements = s.Value<bool>();
                                break;

                            case "isignoreexternaletsdiagsorting":
                                _sorting_settings.IsIgnoreExternalEtsDiagSorting = s.Value<bool>();
                                break;

                            case "diagramsortingoption":
                                // Only the four exact texts below map to DiagramSortingOptions;
                                // any other value throws with the step name and id, as in the
                                // alias filtering case.
                                switch (s.Value<string>())
                                {
                                    case "CreatedDate_Asc": _sorting_settings.DiagramSortingOption = DiagramSortingOptions.CreatedDate_Asc; 
                                        break;
                                    case "CreatedDate_Desc": _sorting_settings.DiagramSortingOption = DiagramSortingOptions.CreatedDate_Desc;
                                        break;
                                    case "ModifiedDate_Asc": _sorting_settings.DiagramSortingOption = DiagramSortingOptions.ModifiedDate_Asc; 
                                        break;
                                    case "ModifiedDate_Desc": _sorting_settings.DiagramSortingOption = DiagramSortingOptions.ModifiedDate_Desc;
                                        break;
                                    default: throw new Exception("[TestCaseStep_OBSOLETE setSettings] diagramsortingoption invalid value for step " 
                                        + step.GetStepName() + " (id : " + step.GetStepID());
                                        
                                }
                            break;                      
                            default: break;
                        } break;
                case "breadcrumb":
                        // This inner switch has no default, so breadcrumb names other than the
                        // four below are ignored.
                        switch (s.Name)
                        {
                            case "iscompositeelementsenabled":
                                _bcrumb_settings.IsCompositeElementsEnabled = s.Value<bool>();
                                break;

                            case "ishyperlinksenabled":
                                _bcrumb_settings.IsHyperlinksEnabled = s.Value<bool>();
                                break;

                            case "isnavcellsenabled":
                                _bcrumb_settings.IsNavCellsEnabled = s.Value<bool>();
                                break;

                           case "ispackagesenabled":
                                _bcrumb_settings.IsPackagesEnabled = s.Value<bool>();
                                break;
                    }
                        break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Description : Feed the parameters (Target & maintTestMethods) then run the test through addinFacade 
        /// depending on the postconditions to be verified
        /// </summary>
        /// <param name="step"></param>
        /// <param name="IsLastStep"></param>
        /// <returns></returns>
        public override bool runTests(TestCaseStep step, bool IsLastStep)
        {
            // Stays false unless a postcondition check runs, so it is only set once the save and
            // the facade call have both been reached.
            bool test_result = false;
            // Must run before the UpdateSettings calls, so that the settings objects hold this
            // step's values when they are merged.
            setSettings(step);

            TestLoggerManager.Instance.DebugWriteLn("DEBUG _generate_alias_settings - " + _generate_alias_settings.Render());
            TestLoggerManager.Instance.DebugWriteLn("DEBUG _sorting_settings - " + _sorting_settings.Render());
            TestLoggerManager.Instance.DebugWriteLn("DEBUG _bcrumb_settings - " + _bcrumb_settings.Render());

            // Merges each settings group into the shared parameters object, which is then saved to
            // EA as a whole.
            _sytaZoParamsManager.UpdateSettings(_sytaZoParams, _generate_alias_settings);
            _sytaZoParamsManager.UpdateSettings(_sytaZoParams, _sorting_settings);
            _sytaZoParamsManager.UpdateSettings(_sytaZoParams, _bcrumb_settings);

            // Only the save is guarded. On failure the error is shown, false is returned, and the
            // facade call, the postcondition check and ResetEASettings are all skipped.
            try
            {

                TestLoggerManager.Instance.DebugWriteLn("_sytaZoParams updated");
                _sytaZoParamsManager.SaveToEA(_sytaZoParams);

            }
            catch (Exception e)
            {
                MsgBox.Instance.showMsgBox("Error (exception) found with the following message: "
                + e.Message + " - source : " + e.Source);
                return false;
            }

            TestLoggerManager.Instance.DebugWriteLn("sytaZo TestCaseStepManager.runTests -> step ID: " + step.GetStepID()
                + " - Name: " + step.GetStepName());

            TestLoggerManager.Instance.DebugWriteLn("sytaZo TestCaseStepManager.runTests -> step Postconditions count = "
                + step.GetPostconditions().Count());

            // Only writes each postcondition's field, type, GUID, target value and comments to the
            // debug log; the checks themselves happen in checkPostConditions.
            foreach (eatests.postcons.TestEAObject t in step.GetPostconditions())
            {
                TestLoggerManager.Instance.DebugWriteLn("sytaZo TestCaseStepManager.runTests -> step Postconditions TestEAObject Field = "
                    + t.Field + " - Type = "
                    + t.Type + " - Guid = "
                    + t.Guid + " - Value = "
                    + t.Targetvalue + " - Comments = "
                    + t.Comments);
            }

            TestLoggerManager.Instance.DebugWriteLn("Calling getParameterList...");
            // initializeParameters is given the step before getParameterList is called, so the
            // list is built for this step rather than for a previous one.
            initializeParameters(step);
            List<Object> parameterList = getParameterList();

            TestLoggerManager.Instance.DebugWriteLn("Calling facade RunTest...");
            // The facade receives the target GUID and type, the main method name and the built
            // parameter list, and returns its result as a string that the postconditions are
            // checked against.
            string runTestResult = new AddinFacadeManager().RunTest(step.GetTargetGUID(), step.GetTargetType(), step.GetMainMethod().Methodname, parameterList);

            TestLoggerManager.Instance.DebugWriteLn("Calling checkPostConditions...");

            TestLoggerManager.Instance.DebugWriteLn("runTestResult : " + runTestResult);

            // For FIND_IN_DIAG, the target element's current name is looked up in the repository
            // by its GUID and passed to the checkPostConditions overload that also takes that
            // name.
            if (step.GetMainMethod().Methodname == "FIND_IN_DIAG")
            {
                string realTargetName = Repo.GetElementByGuid(step.GetTargetGUID()).Name;
                TestLoggerManager.Instance.DebugWriteLn("realTargetName : " + realTargetName);
                test_result = checkPostConditions(step, realTargetName, runTestResult);
            }
            else
            {
                test_result = checkPostConditions(step, runTestResult);
            }

            // Reached only when nothing above threw, so a failed save or facade call leaves the EA
            // settings as this step wrote them.
            _sytaZoParamsManager.ResetEASettings();

            // true only when checkPostConditions reported the step's postconditions as met.
            return test_result;
        }
    }
}
