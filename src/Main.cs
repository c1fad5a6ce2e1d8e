/*
 * Implements an add-in for the EA modeling tool through its callback methods. EA_Connect runs at
 * load, EA_FileOpen and EA_FileClose bracket each open model, EA_GetMenuItems and EA_GetMenuState
 * build and enable the menu, EA_MenuClick handles a chosen entry, and EA_Disconnect runs at
 * unload. Registry values read in InitializeAll and settings read in EA_Connect set boolean flags
 * that decide which entries are offered. Entries are identified only by their display strings, so
 * the same string fields are compared in the menu builder, the state callback, the click
 * dispatcher and processWithSecurityCheck. Most clicks end with FormRouteManager opening a form
 * for the context element, package or connector, or for the current diagram.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using sytazo.common;
using sytazo.addintests.scenarios;
using sytazo.app;
using sytazo.gui.route;
using sytazo.tools.registry;
using sytazo.tools.logger;
using sytazo.tools.sql;
using sytazo.tools.globalkeys;
using sytazo.tools.msgbox;
using sytazo.tools.links;
using sytazo.tools.diagram;
using sytazo.tools.zip;
using sytazo.tools.configfile;



namespace sytazo
{
    public class Main
    {
        /// <summary>
        /// Becomes true once LoggerManager.Init has run for an open model. EA_GetMenuState clears
        /// it when no project is open, so Init runs again against the next model.
        /// </summary>
        private bool b_LoggerInitialised = false;
        /// <summary>
        /// These three flags start true and can only be switched off: the hotkey and SysML flags by
        /// AddinSettings in EA_Connect, and the donate flag by the DonateLink registry value.
        /// </summary>
        private bool b_hotkeyEnabled = true;
        private bool b_SysMLEnabled = true;
        private bool b_DonateEnabled = true;
        
        /// <summary>
        /// Tests are off unless the RunInternalTests registry value matches exactly. The test
        /// logger is initialised lazily in EA_GetMenuState, and only while tests are enabled.
        /// </summary>
        private bool b_TestLoggerInitialised = false;
        private bool b_TestsEnabled = false;
        /// <summary>
        /// Set only by an exact match on the DebugMenu registry value; when true, the debug entry
        /// is added to the menu and is always enabled.
        /// </summary>
        private bool b_DebugMenuEnabled = false;

        /// <summary>
        /// Hidden form that exists only between EA_FileOpen and EA_FileClose, and only while
        /// hotkeys are enabled.
        /// </summary>
        private InvisibleHotKeyForm _hotKeyForm;
        
        /// <summary>
        /// Supplies the URLs that the Help and Donate entries open.
        /// </summary>
        LinksManager _linksManager = new LinksManager();
        
        #region Variable declaration
        

        /// <summary>
        /// Top-level menu name returned to EA both from EA_Connect and for the root menu request.
        /// The '&amp;' marks the next character as the menu access key.
        /// </summary>
        private const string TITLE = "-&sytaZo";

        // Menu Items - Browser

        const string _ProjectBrowser_prefix = "[Browser] ";
        /// <summary>
        /// The prefixes group entries by where they apply. Because every item field is built from
        /// these constants, changing a prefix renames the entry consistently in every comparison.
        /// </summary>
        const string _Sysml_prefix = "[SysML] ";
        const string _Sysml_IBD_prefix = "ibd | ";
        const string _Diagram_prefix = "[Diagram] ";
        const string _eaTests_prefix = "[eaTests] ";
        const string _sytaZo_prefix = "[sytaZo] ";

        /// <summary>
        /// Item strings are matched with == in several methods, so two items must never share the
        /// same text.
        /// </summary>
        private string SORT_BY = _ProjectBrowser_prefix + "Sort elements";

        private string CLEAR_SORTING_ORDER = _ProjectBrowser_prefix + "Reset Elements sort order";

        private string SORT_DIAGRAMS = _ProjectBrowser_prefix + "Sort diagrams";

        private string ADD_IMG_ASSET = _ProjectBrowser_prefix + "Add Image Asset on diagram (new boundary)";
        private string FIND_IMG_ASSET = _Diagram_prefix + "Select Image Asset in Browser";
        
        // Menu Items - Diagram
        private string SORT_DIAGRAM_BY_ORDER = _Diagram_prefix + "Sort elements (diagram position)";
        private string GENERATE_ALIAS_BY_DIAGRAM_ORDER = _Diagram_prefix + "Generate elements Aliases by their order";
        private string CLEAR_ALIAS = _Diagram_prefix + "Clear the aliases from all elements";
        
        /// <summary>
        /// The '&amp;' before "breadcrumb" makes 'b' the access key for this entry.
        /// </summary>
        private string BREADCRUMB = _Diagram_prefix + "Generate &breadcrumb trail";

        private string VISIBLE_RELATIONS = _Diagram_prefix + "Manage Visible Relations";

        private string COMPARE_DIAGRAMS = _Diagram_prefix + "Compare Diagrams";
        
        // Menu Items - SysML
        private string SYSML_IBD_SYNC  = _Sysml_prefix+ _Sysml_IBD_prefix  +  "Synchronize parts stereotypes";
        private string SYSML_IBD_SYNC_CLEAR = _Sysml_prefix + _Sysml_IBD_prefix + "Clear parts stereotypes";

        private string D_FIND_IN_DIAG =  _Diagram_prefix + "Find in all Diagrams";

        private string B_FIND_IN_DIAG = _ProjectBrowser_prefix + "Find in all Diagrams";


        // Menu Items - sytaZo
        private string UPDATE_NOTES_MENU  = _sytaZo_prefix + "Update notes";
        private string CHECK_LATEST = _sytaZo_prefix + "Check for update";
        /// <summary>
        /// Has no prefix and is added only when the debug menu is enabled. EA_GetMenuState enables
        /// it even when no project is open.
        /// </summary>
        private string DEBUG_GF = "Debug Stuffs";
        private string SETTINGS = _sytaZo_prefix + "sytaZo Settings";
        private string HELP = _sytaZo_prefix + "sytaZo online &Help";
        private string DONATE = _sytaZo_prefix + "&Donate with PayPal";
        private string ABOUT = _sytaZo_prefix + "&About sytaZo";

        // Menu Items - eaTests
        private string RUN_TESTS = _eaTests_prefix + "sytaZo Run Tests";
        private string RUN_TESTS_DIAG = _eaTests_prefix + "sytaZo Run Tests on Current Diagram";
        private string ABOUT_EATESTS = _eaTests_prefix + "About eaTests";
        #endregion

        /// <summary>
        /// Image asset found for the selected boundary while the diagram menu was being built.
        /// EA_MenuClick reads it later for the FIND_IMG_ASSET entry.
        /// </summary>
        private EA.Element _imgAsset;
        
        /// <summary>
        /// Reads four string values under the add-in's registry key. The log type is passed
        /// straight to the logger. The test and debug switches compare with == and are therefore
        /// case-sensitive.
        /// </summary>
        private void InitializeAll(EA.Repository repo)
        {
            string registryLoggingType = RegManager.Instance.getValue("Software\\Sparx Systems\\EAAddins64\\sytazo",
                "Logtype",
                RegType.REG_SZ
            );
            LoggerManager.Instance.SetLogger(registryLoggingType, repo);
            string _registryTestEnabled = RegManager.Instance.getValue("Software\\Sparx Systems\\EAAddins64\\sytazo",
                "RunInternalTests",
                RegType.REG_SZ
            );
            // Any value other than this exact string leaves tests disabled and the test logger
            // unset.
            if (_registryTestEnabled == "{920C7F14-A3BD-45A0-AD59-1675460838A6}")
            {
                b_TestsEnabled = true;
                TestLoggerManager.Instance.SetLogger("43", repo);
            }
            string _registryDonateEnabled = RegManager.Instance.getValue("Software\\Sparx Systems\\EAAddins64\\sytazo",
                "DonateLink",
                RegType.REG_SZ
            );
            // Lower-casing means "off", "Off" and "OFF" all hide the donate entry; any other value
            // keeps it shown.
            if (_registryDonateEnabled.ToLower() == "off")
            {
                b_DonateEnabled = false;
            }
            string _registryDebugMenuEnabled = RegManager.Instance.getValue("Software\\Sparx Systems\\EAAddins64\\sytazo",
                "DebugMenu",
                RegType.REG_SZ
            );
            if (_registryDebugMenuEnabled == "{C0C2929D-EA49-4911-A640-6A556E04926D}")
            {
                b_DebugMenuEnabled = true;
            }
        }

        #region AddIn Connector

        /// <summary>
        /// Runs InitializeAll first so that registry-driven flags are set before any menu is built.
        /// The returned TITLE is the name EA shows for the add-in.
        /// </summary>
        public string EA_Connect(EA.Repository Repository)
        {
            InitializeAll(Repository);
            AddinSettings _addinSettings = new AddinSettings();
            if (!_addinSettings.IsHotKeyEnabled)
            {
                b_hotkeyEnabled = false;
            }
            if (!_addinSettings.IsSysMLEnabled)
            {
                b_SysMLEnabled = false;
            }
            return TITLE;
        }

        /// <summary>
        /// Initialises the logger once per model and sets the database type used by QueryManager.
        /// Failures are logged and shown rather than thrown back to EA.
        /// </summary>
        public void EA_FileOpen(EA.Repository Repository)
        {
            try
            {
                if (!b_LoggerInitialised)
                {
                    LoggerManager.Instance.Init(Repository);
                    b_LoggerInitialised = true;
                }
                QueryManager.Instance.InitDBType(Repository);
            }
            catch (Exception e)
            {
                LoggerManager.Instance.WriteException(e);
                MsgBox.Instance.showExceptionMsgBox(e);
            }
            // This sits outside the try block, so the hotkey form is still created even if logger
            // or database setup failed.
            if (b_hotkeyEnabled)
            {
                _hotKeyForm = new InvisibleHotKeyForm(Repository);
                _hotKeyForm.Show();
            }
        }

        /// <summary>
        /// Disposes the form created in EA_FileOpen and clears the reference, so the next
        /// EA_FileOpen creates a fresh one.
        /// </summary>
        public void EA_FileClose(EA.Repository Repository)
        {
            if (b_hotkeyEnabled)
            {
	            _hotKeyForm.Dispose();
	            _hotKeyForm = null;
            }
        }

        /// <summary>
        /// Subscribe all features
        /// </summary>
        public object EA_GetMenuItems(EA.Repository repository, string menuLocation, string menuName)
        {
            // EA first calls this with an empty menuName to get the top-level entry, then with
            // TITLE to get the submenu. It returns a string for the root, a string array for the
            // submenu, and an empty string otherwise. Entries appear in the order they are added.
            List<string> menuList = new List<string>();
            
            if (menuName == "")
            {
                return TITLE;
            }
            else if (menuName == TITLE)
            {
                if (b_DebugMenuEnabled)
                {
                    menuList.Add(DEBUG_GF);
                }
                // Check if we are in Browser - Menu "-sytaZo"
                if (menuLocation == MenuLocationTypes.TreeView.ToString())
                {
                    // In the project browser, any package or element selection offers the find and
                    // sorting entries, plus test running when tests are enabled.
                    if (repository.GetContextItemType() == EA.ObjectType.otPackage ||
                        repository.GetContextItemType() == EA.ObjectType.otElement)
                    {
                        menuList.Add(B_FIND_IN_DIAG);
                        menuList.Add(SORT_BY);
                        menuList.Add(CLEAR_SORTING_ORDER);
                        menuList.Add(SORT_DIAGRAMS);
					    if (b_TestsEnabled)
					    {
						    menuList.Add(RUN_TESTS);
					    }
                    }
                    // Adding an image asset works on the current diagram, so it is offered only
                    // when an element with the exact stereotype "Image" is selected and a diagram
                    // is open.
                    if (repository.GetContextItemType() == EA.ObjectType.otElement)
                    {
                        EA.Element selectedEltInBrowser = (EA.Element) repository.GetContextObject();
                        LoggerManager.Instance.DebugWriteLn("selectedElt stereotype " + selectedEltInBrowser.Stereotype +
                                                            " - type " + selectedEltInBrowser.Type);
                        
                        if (selectedEltInBrowser.Stereotype == "Image" && repository.GetCurrentDiagram() != null)
                        {
                            menuList.Add(ADD_IMG_ASSET);
                        }
                    }
                }
                // In the diagram context menu, Find in all Diagrams needs exactly one selected
                // object with an element or package in context, or a connector in context whose
                // selected connector has a positive ID.
                if (menuLocation == MenuLocationTypes.Diagram.ToString())
                {
                    EA.Diagram diagram = repository.GetCurrentDiagram();

                    // Need at least 1 selected object in the diagram and 1 selected in the browser at the same time
                    if (((repository.GetContextItemType() == EA.ObjectType.otPackage ||
                          repository.GetContextItemType() == EA.ObjectType.otElement) &&
                         diagram.SelectedObjects.Count == 1) ||
                        (repository.GetContextItemType() == EA.ObjectType.otConnector &&
                         diagram.SelectedConnector.ConnectorID > 0))
                    {
                        menuList.Add(D_FIND_IN_DIAG);
                    }
                    // These six diagram entries are always offered in the diagram menu, whatever
                    // is selected.
                    menuList.Add(SORT_DIAGRAM_BY_ORDER);
                    menuList.Add(GENERATE_ALIAS_BY_DIAGRAM_ORDER);
                    menuList.Add(CLEAR_ALIAS);
                    menuList.Add(BREADCRUMB);
                    menuList.Add(VISIBLE_RELATIONS);
                    menuList.Add(COMPARE_DIAGRAMS);
                    // The SysML entries need a CompositeStructure diagram whose StyleEx contains
                    // both markers, and SysML must not be disabled in the settings.
                    if (diagram.Type == "CompositeStructure" &&
                     diagram.StyleEx.Contains("::InternalBlock;") &&
                     diagram.StyleEx.Contains("MDGDgm=SysML"))
                    {
                        if (b_SysMLEnabled)
                        {
                            menuList.Add(SYSML_IBD_SYNC);
                            menuList.Add(SYSML_IBD_SYNC_CLEAR);
                        }
                    }
                    // When a single Boundary element is selected, the image asset found for it is
                    // stored in _imgAsset. That field changes only on this path, and the find
                    // entry is offered only when the lookup returns non-null.
                    if (repository.GetContextItemType() == EA.ObjectType.otElement)
                    {
                        if(diagram.SelectedObjects.Count == 1)
                        {
                            LoggerManager.Instance.DebugWriteLn( string.Format("Main -> number of selected elements {0}", diagram.SelectedObjects.Count));
                            EA.Element selectedEltInBrowser = (EA.Element)repository.GetContextObject();
                            LoggerManager.Instance.DebugWriteLn("Main -> selected element type is "+ selectedEltInBrowser.Type);

                            if (selectedEltInBrowser.Type == "Boundary")
                            {
                                _imgAsset =
                                    DiagramUtils.Instance.findImageAssetfromSelectedBoundaryObject(repository, diagram);
                                if (_imgAsset != null)
                                {
                                    LoggerManager.Instance.DebugWriteLn("Main -> boundary image asset found with guid "+ _imgAsset.ElementGUID);
                                    // If we have an image asset on the boundary, then allow to find it
                                    menuList.Add(FIND_IMG_ASSET);
                                }
                            }
                        }
                    }

					// The current-diagram test entry appears only in the diagram menu and only
					// when tests are enabled.
					if (b_TestsEnabled)
					{
						menuList.Add(RUN_TESTS_DIAG);
					}
                }
                // Common to all menus
                menuList.Add(UPDATE_NOTES_MENU);
                menuList.Add(SETTINGS);
                menuList.Add(HELP);
                menuList.Add(CHECK_LATEST);
                // Help, settings, update notes and check-for-update appear in every submenu.
                // Donate is skipped when the registry switched it off.
                if (b_DonateEnabled)
                {
                    menuList.Add(DONATE);
                }
				menuList.Add(ABOUT);
				// In the main menu with tests enabled, the test and about-tests entries are
				// appended after About.
				if (menuLocation == MenuLocationTypes.MainMenu.ToString() && b_TestsEnabled)
				{
					menuList.Add(RUN_TESTS);
					menuList.Add(ABOUT_EATESTS);
				}

				// EA receives the entries as a string array; an empty location still yields the
				// common entries.
				return menuList.ToArray();
            }
            // Any menu other than the root or TITLE gets an empty string, so no entries are added.
            return "";
        }

        private static bool IsProjectOpen(EA.Repository repository)
        {
            try
            {
                // This is considered about the only reliable way to check whether or not a model is currently loaded or not.
                var m = repository.Models;
                // Every successful check also re-initialises the query manager's database type, so
                // each menu-state query refreshes it. Any exception, including one from Models, is
                // reported as no project open.
                QueryManager.Instance.InitDBType(repository);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Allow to set state of menu items
        /// </summary>
        public void EA_GetMenuState(EA.Repository repository, string menuLocation, string menuName, string itemName, ref bool isEnabled, ref bool isChecked)
        {
            // About, Help, Donate and Check for update stay enabled without a model because they
            // do not touch the repository. Every other entry depends on IsProjectOpen.
            if (itemName == ABOUT || itemName == HELP || itemName == DONATE || itemName == CHECK_LATEST)
            {
                isEnabled = true;
            }
            else if (IsProjectOpen (repository))
            {
                // Initialises the logger the first time a menu state is asked for with a model
                // open, and again after a closed-project query has reset the flag.
                if (!b_LoggerInitialised)
                {
                    LoggerManager.Instance.Init(repository);
                    b_LoggerInitialised = true;
                }
				
				// The test logger is initialised only once, and only while tests are enabled.
				if (!b_TestLoggerInitialised && b_TestsEnabled)
				{
					TestLoggerManager.Instance.Init(repository);
					b_TestLoggerInitialised = true;
				}
				

				if (itemName == TITLE)
                {
                    isChecked = true;
                } 
                else if (itemName == SORT_DIAGRAM_BY_ORDER || 
                    itemName == GENERATE_ALIAS_BY_DIAGRAM_ORDER || 
                    itemName == CLEAR_ALIAS ||
                    itemName == BREADCRUMB ||
                    itemName == SYSML_IBD_SYNC || 
                    itemName == SYSML_IBD_SYNC_CLEAR ||
                    itemName == FIND_IMG_ASSET ||
                    itemName == VISIBLE_RELATIONS ||
                    itemName == COMPARE_DIAGRAMS)
                {
                    isEnabled = true;
                }
                else if (itemName == SORT_BY ||
                         itemName == SORT_DIAGRAMS || 
                         itemName == CLEAR_SORTING_ORDER
                        )
                {
                    // Sorting needs a package or element in context, matching how EA_MenuClick
                    // routes these entries.
                    isEnabled = (repository.GetContextItemType() == EA.ObjectType.otPackage ||
                             repository.GetContextItemType() == EA.ObjectType.otElement);
                }
                else if (itemName == B_FIND_IN_DIAG || itemName == D_FIND_IN_DIAG)
                {
                    // Find in all Diagrams also accepts a connector, which EA_MenuClick handles
                    // separately.
                    isEnabled = repository.GetContextItemType() == EA.ObjectType.otPackage ||
                                repository.GetContextItemType() == EA.ObjectType.otElement ||
                                repository.GetContextItemType() == EA.ObjectType.otConnector;
                }
                else if (itemName == SETTINGS)
                {
                    isEnabled = true;
                }
                else if (itemName == UPDATE_NOTES_MENU)
                {
                    isEnabled = true;
                }
                else if (itemName == ABOUT_EATESTS || itemName == RUN_TESTS || itemName == RUN_TESTS_DIAG)
                {
                    isEnabled = true;
                }
                else if (itemName == ADD_IMG_ASSET)
                {
                    // Entries matched by no branch keep whatever isEnabled value EA passed in.
                    isEnabled = (repository.GetContextItemType() == EA.ObjectType.otElement);
                }
            }
            else
            {
                // With no model open, every entry except the first branch's and the debug entry is
                // disabled. Resetting the flag forces logger Init against the next model.
                isEnabled = false;
                b_LoggerInitialised = false;
            }

            // Checked after all other branches, so the debug entry is enabled even when no project
            // is open.
            if (itemName == DEBUG_GF)
            {
                isEnabled = true;
            }
        }
        #endregion

        /// <summary>
        /// Dispatches on the clicked entry's display string. Feature work goes through
        /// processWithSecurityCheck or FormRouteManager; help and donate go to the shell.
        /// </summary>
        public void EA_MenuClick(EA.Repository repository, string menuLocation, string menuName, string itemName)
        {
            LoggerManager.Instance.DebugWriteLn("Calling EA_MenuClick itemName = " + itemName);
            if (itemName == SORT_BY ||
                itemName == CLEAR_SORTING_ORDER ||
                itemName == SORT_DIAGRAMS)
            {
                // Any context other than an element is routed as a package.
                if (repository.GetContextItemType() == EA.ObjectType.otElement)
                {
                    processWithSecurityCheck(repository, EAType.Element, itemName);
                }
                else
                {
                    processWithSecurityCheck(repository, EAType.Package, itemName);
                }
            } 
            else if (itemName == SORT_DIAGRAM_BY_ORDER || 
                     itemName == GENERATE_ALIAS_BY_DIAGRAM_ORDER || 
                     itemName == CLEAR_ALIAS ||
                     itemName == BREADCRUMB ||
                     itemName == ADD_IMG_ASSET ||
                     itemName == VISIBLE_RELATIONS ||
                     itemName == COMPARE_DIAGRAMS
                    )
            {
                // These features act on the current diagram. ADD_IMG_ASSET comes from the browser
                // menu but is handled here too, which is why it is offered only while a diagram is
                // open.
                processWithSecurityCheck(repository, EAType.Diagram, itemName);
            }
            else if (itemName == DEBUG_GF)
            {
                // Runs the image-asset extraction on one element fetched by a fixed GUID.
                EA.Element xImageAsset = repository.GetElementByGuid("{6CB30F0A-FB3A-4631-8D8C-E9DEBF0EA006}");
                ZipImgTool.Instance.extractDetailsfromImageAsset(repository, xImageAsset);
            }
            else if (itemName == CHECK_LATEST)
            {
                CheckUpdate _checkUpdate = new CheckUpdate();
                _checkUpdate.checkUpdate();
            } 
            else if (itemName == SETTINGS)
            {
                FormRouteManager.Instance.OpenForm(repository, "SETTINGS", b_DonateEnabled);
            }
            else if (itemName == UPDATE_NOTES_MENU)
            {
                FormRouteManager.Instance.OpenForm(repository, sytazo.common.SytaZoFeaturesMenu.UPDATE_NOTES_MENU.ToString());
            }
            else if (itemName == ABOUT)
            {
                FormRouteManager.Instance.OpenForm(repository, "ABOUT",b_DonateEnabled);
            }
            else if (itemName == HELP)
            {
                // Process.Start with a URL string hands it to the shell, which opens the default
                // handler for the link.
                System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HOME));
            }
            else if (itemName == DONATE)
            {
                System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.PAYPAL));
            }
            else if (itemName == RUN_TESTS)
            {
	            LoggerManager.Instance.DebugWriteLn("RUN_TESTS, see sytazo_auto_tests Tab");
                // Scenarios are loaded from the given source, and initialisation and running
                // happen only when IsValid returns true.
                TestScenarios _scenario = new TestScenarios(repository, "automatedTests", "xml", "SytaZo");
                if (_scenario.IsValid())
                {
                    LoggerManager.Instance.DebugWriteLn("initializeTests v2");
                    _scenario.initializeTests();
                    LoggerManager.Instance.DebugWriteLn("runTests v2");
                    _scenario.runTests();
                }
            }
            else if (itemName == RUN_TESTS_DIAG)
            {
                LoggerManager.Instance.DebugWriteLn("RUN_TESTS_DIAG, see sytazo_auto_tests Tab");
                EA.Diagram diagram = repository.GetCurrentDiagram();
                // Builds scenarios from the current diagram and runs them without the IsValid
                // check used for RUN_TESTS.
                TestScenarios _scenario = new TestScenarios(repository, diagram);
                LoggerManager.Instance.DebugWriteLn("initializeTests on the current diagram");
                _scenario.initializeTests();
                _scenario.runTests();
            }
            else if (itemName == ABOUT_EATESTS)
            {
                new eatests.gui.About().ShowDialog();
            }
            else if (itemName == B_FIND_IN_DIAG || itemName == D_FIND_IN_DIAG)
            {
                // The three checks are independent, but a context has one type, so at most one
                // form opens. For a package, the package's own element is passed.
                if (repository.GetContextItemType() == EA.ObjectType.otElement)
                {
                    EA.Element element = (EA.Element)repository.GetContextObject();
                    FormRouteManager.Instance.OpenForm(repository, element, SytaZoFeaturesMenu.FIND_IN_DIAG);
                }
                if (repository.GetContextItemType() == EA.ObjectType.otPackage)
                {
                    EA.Element element = ((EA.Package)repository.GetContextObject()).Element;
                    FormRouteManager.Instance.OpenForm(repository, element, SytaZoFeaturesMenu.FIND_IN_DIAG);
                }
                if (repository.GetContextItemType() == EA.ObjectType.otConnector)
                {
                    EA.Connector connector = (EA.Connector)repository.GetContextObject();
                    FormRouteManager.Instance.OpenForm(repository, connector, SytaZoFeaturesMenu.FIND_IN_DIAG);
                }
            }
            else if (itemName == FIND_IMG_ASSET)
            {
                // Uses the asset stored by the last EA_GetMenuItems call; nothing happens if no
                // asset was found.
                if (_imgAsset != null)
                {
                    repository.ShowInProjectView(_imgAsset);
                }
            }
            else if (itemName == SYSML_IBD_SYNC || itemName == SYSML_IBD_SYNC_CLEAR)
            {

                // SysML sync is routed by context type, with the current diagram as the fallback
                // when the context is neither an element nor a package.
                if (repository.GetContextItemType() == EA.ObjectType.otElement)
                {
                    processWithSecurityCheck(repository, EAType.Element, itemName);
                }
                else if (repository.GetContextItemType() == EA.ObjectType.otPackage)
                {
                    processWithSecurityCheck(repository, EAType.Package, itemName);
                }
                else
                {
                    processWithSecurityCheck(repository, EAType.Diagram, itemName);
                }
            }
        }

        #region Technologies

        // Load MDG files
        public object EA_OnInitializeTechnologies(EA.Repository Repository)
        {
            // Returns the MDG technology resource for EA to load.
            return Properties.Resources.MDG_sytaZo;
        }
        #endregion

        #region Common Tasks
        /// <summary>
        /// Casts the context object for the given type and opens the form that matches the item. An
        /// unknown item shows an error message. Exceptions from casts or forms are logged and shown
        /// instead of reaching EA.
        /// </summary>
        private void processWithSecurityCheck( EA.Repository repository,  EAType type,  string itemName)
        {
            try
            {
                if (type == EAType.Element)
                {
                    EA.Element eltfromBrowser = (EA.Element) repository.GetContextObject();
                    if (itemName == SORT_BY)
                    {
                        FormRouteManager.Instance.OpenForm(repository, eltfromBrowser, SytaZoFeaturesMenu.SORT_BY);
                    }
                    else if (itemName == CLEAR_SORTING_ORDER)
                    {
                        FormRouteManager.Instance.OpenForm(repository, eltfromBrowser, SytaZoFeaturesMenu.CLEAR_SORTING_ORDER);
                    }
                    else if (itemName == SORT_DIAGRAMS)
                    {
                        FormRouteManager.Instance.OpenForm(repository, eltfromBrowser, SytaZoFeaturesMenu.SORT_DIAGRAMS);
                    }
                    else if (itemName == SYSML_IBD_SYNC)
                    {
                        FormRouteManager.Instance.OpenForm(repository, eltfromBrowser, SytaZoFeaturesMenu.SYSML_IBD_SYNC);
                    }
                    else if (itemName == SYSML_IBD_SYNC_CLEAR)
                    {
                        FormRouteManager.Instance.OpenForm(repository, eltfromBrowser, SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR);
                    }
                    else
                    {
                        MsgBox.Instance.showMsgBox("sytaZo Error 1102");
                    }
                }
                else if (type == EAType.Package)
                {
                    EA.Package _pkgfromBrowser = (EA.Package) repository.GetContextObject();
                    if (itemName == SORT_BY)
                    {
                        FormRouteManager.Instance.OpenForm(repository, _pkgfromBrowser, SytaZoFeaturesMenu.SORT_BY);
                    }
                    else if (itemName == CLEAR_SORTING_ORDER)
                    {
                        FormRouteManager.Instance.OpenForm(repository, _pkgfromBrowser, SytaZoFeaturesMenu.CLEAR_SORTING_ORDER);
                    }
                    else if (itemName == SORT_DIAGRAMS)
                    {
                        FormRouteManager.Instance.OpenForm(repository, _pkgfromBrowser, SytaZoFeaturesMenu.SORT_DIAGRAMS);
                    }
                    else if (itemName == SYSML_IBD_SYNC)
                    {
                        FormRouteManager.Instance.OpenForm(repository, _pkgfromBrowser, SytaZoFeaturesMenu.SYSML_IBD_SYNC);
                    }
                    else if (itemName == SYSML_IBD_SYNC_CLEAR)
                    {
                        FormRouteManager.Instance.OpenForm(repository, _pkgfromBrowser, SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR);
                    }
                    else
                    {
                        MsgBox.Instance.showMsgBox("sytaZo Error 102");
                    }
                }
                else if (type == EAType.Diagram)
                {
                    // The diagram branch uses the current diagram, not the context object. The
                    // sort, alias, clear and SysML entries pass true as the first flag; the rest
                    // pass false.
                    EA.Diagram diagram = repository.GetCurrentDiagram();
                    if (itemName == ADD_IMG_ASSET)
                    {
                        FormRouteManager.Instance.OpenForm(repository, diagram, SytaZoFeaturesMenu.ADD_IMG_ASSET, false, true);
                    }
                    else if (itemName == SORT_DIAGRAM_BY_ORDER)
                    {
                        FormRouteManager.Instance.OpenForm(repository, diagram, SytaZoFeaturesMenu.SORT_DIAGRAM_BY_ORDER, true, true);
                    }
                    else if (itemName == GENERATE_ALIAS_BY_DIAGRAM_ORDER)
                    {
                        FormRouteManager.Instance.OpenForm(repository, diagram, SytaZoFeaturesMenu.GENERATE_ALIAS_BY_DIAGRAM_ORDER, true, true);
                    }
                    else if (itemName == CLEAR_ALIAS)
                    {
                        FormRouteManager.Instance.OpenForm(repository, diagram, SytaZoFeaturesMenu.CLEAR_ALIAS, true, true);
                    }
                    else if (itemName == BREADCRUMB)
                    {
                        FormRouteManager.Instance.OpenForm(repository, diagram, SytaZoFeaturesMenu.BREADCRUMB, false, true);
                    }
                    else if (itemName == VISIBLE_RELATIONS)
                    {
                        FormRouteManager.Instance.OpenForm(repository, diagram, SytaZoFeaturesMenu.VISIBLE_RELATIONS, false, true);
                    }
                    else if (itemName == COMPARE_DIAGRAMS)
                    {
                        FormRouteManager.Instance.OpenForm(repository, diagram, SytaZoFeaturesMenu.COMPARE_DIAGRAMS, false, true);
                    }
                    else if (itemName == SYSML_IBD_SYNC)
                    {
                        FormRouteManager.Instance.OpenForm(repository, diagram, SytaZoFeaturesMenu.SYSML_IBD_SYNC, true, true);
                    }
                    else if (itemName == SYSML_IBD_SYNC_CLEAR)
                    {
                        FormRouteManager.Instance.OpenForm(repository, diagram, SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR, true, true);
                    }
                    else
                    {
                        MsgBox.Instance.showMsgBox("sytaZo Error 102");
                    }
                }
            } 
            catch (Exception e)
            {
                LoggerManager.Instance.WriteException(e);
                MsgBox.Instance.showExceptionMsgBox(e);
            }
        }
        #endregion


        public void EA_Disconnect()
        {
            // Clean up, so the DLL can be correctly disposed
            GC.Collect();
            // Waiting for finalizers after the forced collection lets finalizers of unreachable
            // objects run before EA releases the add-in.
            GC.WaitForPendingFinalizers();
        }
    }
}
