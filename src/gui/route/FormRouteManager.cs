/*
 * Routes feature-menu requests for a selected element, connector, package, diagram or named menu
 * item to the matching modal WPF window, after gating them on repository lock checks and item
 * counts. Each public OpenForm overload decides, per menu value, whether to show a message, act on
 * the model directly, or build a screen control. Acting directly means selecting a single diagram
 * hit or inserting an image-asset boundary. A built screen goes to a private helper that wraps it
 * in a fixed-size Window. The helpers and Window_Closing share the WindowLock flag: a helper shows
 * its window only when none is flagged open, sets the flag before the blocking ShowDialog call,
 * and the Closing handler clears it. Exceptions are logged and shown in a message box, except an
 * exact OperationCanceledException, which is only logged.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using System.Xml;

using EA;

using sytazo.app;
using sytazo.common;
using sytazo.tools.sql;
using sytazo.tools.logger;
using sytazo.tools.msgbox;
using sytazo.tools.hotkey;
using sytazo.gui.wpf;
using sytazo.tools.zip;
using sytazo.tools.diagram;
using sytazo.tools.parameters;
using sytazo.tools.random;



// This manager is to follow open screen requests from UI
// this class implements the Singleton pattern
namespace sytazo.gui.route
{
    /// <summary>
    /// Callers reach the single instance through Instance and pick the OpenForm overload matching
    /// their selection. Any window an overload shows is modal, so the call returns only after that
    /// window has closed.
    /// </summary>
    public sealed class FormRouteManager : IFormRouteManager
    {
        /// <summary>
        /// Created once by the static constructor and never replaced, so every caller shares the
        /// same _windowElt field and the same error strings.
        /// </summary>
        private static readonly FormRouteManager instance;
        /// <summary>
        /// A static constructor runs once, before the first access to the type's static members, so
        /// Instance is never null when read.
        /// </summary>
        static FormRouteManager()
        {
            instance = new FormRouteManager();
        }

        /// <summary>
        /// User-facing messages for the count and lock checks below. The Elt variants are used by
        /// the element overload, and errorMessageEltSecurityLocked also by the package overload for
        /// an element-level lock. The Pkg variants serve the package overload. The diagram overload
        /// uses errorMessageDiagVCLocked and errorMessageSecurityLocked, while
        /// errorMessageDiagSecurityLocked is shown by the package overload for a diagram-level
        /// lock.
        /// </summary>
        string errorMessageEltNoSub = "The selected element doesn't have any sub elements";
        string errorMessageEltNoSubDiag = "The selected element doesn't have any sub diagrams";
        string errorMessageEltSingleSub = "Cannot sort a single element in the selected element";
        string errorMessageEltSingleSubDiag = "Cannot sort a single diagram in the selected element";
        string errorMessagePkgNoSub = "The selected package doesn't have any sub elements";
        string errorMessagePkgNoSubDiag = "The selected package doesn't have any sub diagrams";
        string errorMessagePkgSingleSub = "Cannot sort a single element in the selected package";
        string errorMessagePkgSingleSubDiag = "Cannot sort a single diagram in the selected package";
        string errorMessagePkgVCLocked = "The selected package is locked (Version Control)";
        string errorMessagePkgSecurityLocked = "The selected package is locked (User Security)";
        string errorMessageEltVCLocked = "The package of the selected element is locked (Version Control)";
        string errorMessageEltSecurityLocked = "The selected element is locked (User Security)";
        string errorMessageDiagVCLocked = "The package of the selected diagram is locked (Version Control)";
        /// <summary>
        /// Shown by the element, package and diagram overloads when getSysMLIBDStereotypeMappings
        /// returns an empty dictionary for SYSML_IBD_SYNC; Environment.NewLine splits it over two
        /// lines in the box.
        /// </summary>
        string errorMessageSysMLSyncNoMappingRules = "No stereotype mapping found between SysML blocks and parts." + Environment.NewLine + "See sytaZo online help (SysML Parts Synchronisation) for more details.";
        string errorMessageSecurityLocked = "One or several elements in the selected diagram are locked (User Security or Element lock(s) found)";
        string errorMessageDiagSecurityLocked = "The selected diagram is locked (User Security)";
        /// <summary>
        /// Window created by most private Open helpers (all but the settings one) and by the ABOUT
        /// branch. It is overwritten on each such open and never reset to null, so it can still
        /// refer to a closed window. Window_Closing and the diagram overload's catch block both
        /// read it.
        /// </summary>
        private Window _windowElt;

        /// <summary>
        /// Private, so no second instance can be created; the object is reachable only through
        /// Instance.
        /// </summary>
        private FormRouteManager()
        {
        }

        public static FormRouteManager Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Handles menus on a single element. FIND_IN_DIAG skips the lock checks and goes straight
        /// to the diagram search. Every other menu first checks the version-control lock on the
        /// owning package and the element's security lock, then counts visible child elements
        /// before routing to the SysML helper or the sorting screen. A menu value not matched in
        /// the branches below shows nothing.
        /// </summary>
        public void OpenForm(EA.Repository repository, EA.Element elt, SytaZoFeaturesMenu menu){            
            SytaZoElement sytaZoElt = new SytaZoElement();
            // Resolved for both branches, but only the lock check in the non-search branch reads
            // it.
            EA.Package eltParent = repository.GetPackageByID(elt.PackageID);
            
            // The search branch has its own try block, so any failure while filling the lists or
            // opening the screen is reported there and never reaches the lock logic.
            if (menu == SytaZoFeaturesMenu.FIND_IN_DIAG)
            {
                try
                {
                    LoggerManager.Instance.DebugWriteLn("FormRouteManager FormRouteManager: Opening FindInDiagramsForm for element "+elt.Name);
                        // Find in diagrams
                    List<Tuple<int, int>> elementsDiagramIDs = new List<Tuple<int, int>>();
                        List<Tuple<int, int>> connectorsDiagramIDs = new List<Tuple<int, int>>();
                        List<Tuple<int, int>> relationsDiagramIDs = new List<Tuple<int, int>>();

                        List<Tuple<int, int>> attributesDiagramIDs = new List<Tuple<int, int>>();
                        List<Tuple<int, int>> methodsDiagramIDs = new List<Tuple<int, int>>();
                        List<Tuple<int, int>> stubNestedIDs = new List<Tuple<int, int>>();

                        // PopulateLists fills the six caller-owned lists; each entry is read below
                        // as a pair, with Item1 passed to GetDiagramByID and Item2 passed to
                        // selectObjectinDiagram as the diagram object ID.
                        sytaZoElt.PopulateLists(repository, elt, elementsDiagramIDs, connectorsDiagramIDs, relationsDiagramIDs,
                            attributesDiagramIDs, methodsDiagramIDs, stubNestedIDs);

                        // The total across all six lists picks the outcome. Exactly one hit is
                        // shown directly in its diagram, none gives a message, and two or more
                        // open FindInDiagramScreen so the user can choose. For example, 1 element
                        // hit plus 2 connector hits gives 3, so the screen opens.
                        int foundItemsCount = elementsDiagramIDs.Count + connectorsDiagramIDs.Count + relationsDiagramIDs.Count
                            + attributesDiagramIDs.Count + methodsDiagramIDs.Count + stubNestedIDs.Count;

                        if (foundItemsCount == 1)
                        {
                            int diagramId = -1;
                            int diagramObjId = -1;

                            // With a total of exactly one, only one list holds an entry. This
                            // chain takes the first non-empty list in the order elements,
                            // connectors, relations, attributes, methods, stub/nested, and leaves
                            // the -1 defaults if none matched.
                            if (elementsDiagramIDs.Count > 0)
                            {
                                diagramId = elementsDiagramIDs[0].Item1;
                                diagramObjId = elementsDiagramIDs[0].Item2;
                            }
                            else if (connectorsDiagramIDs.Count > 0)
                            {
                                diagramId = connectorsDiagramIDs[0].Item1;
                                diagramObjId = connectorsDiagramIDs[0].Item2;
                            }
                            else if (relationsDiagramIDs.Count > 0)
                            {
                                diagramId = relationsDiagramIDs[0].Item1;
                                diagramObjId = relationsDiagramIDs[0].Item2;
                            }
                            else if (attributesDiagramIDs.Count > 0)
                            {
                                diagramId = attributesDiagramIDs[0].Item1;
                                diagramObjId = attributesDiagramIDs[0].Item2;
                            }
                            else if (methodsDiagramIDs.Count > 0)
                            {
                                diagramId = methodsDiagramIDs[0].Item1;
                                diagramObjId = methodsDiagramIDs[0].Item2;
                            }
                            else if (stubNestedIDs.Count > 0)
                            {
                            diagramId =   stubNestedIDs[0].Item1;
                            diagramObjId =   stubNestedIDs[0].Item2;
                            }

                            // Both IDs must be positive. The -1 defaults or a zero ID from the
                            // lists skip the selection without any message to the user.
                            if (diagramId > 0 && diagramObjId > 0)
                            {
                                // The last argument of the selection call is true only when the
                                // single hit came from stubNestedIDs, since with one hit in total
                                // that list is non-empty only if it holds it.
                                Diagram diagram = repository.GetDiagramByID(diagramId);
                                // select and center diagram object  
                                DiagramUtils.Instance.selectObjectinDiagram(diagramObjId, diagram, repository, (stubNestedIDs.Count > 0));
                            }
                        }
                        else if (foundItemsCount == 0)
                        {
                            MessageBox.Show("No diagram found for element " + elt.Name, "sytaZo Find in all Diagrams");
                        }
                        else {
                            // The screen receives all six lists, empty ones included. It is opened
                            // through OpenFindinDiagramsScreen, which drops the request if another
                            // window is already flagged open.
                            LoggerManager.Instance.DebugWriteLn("FormRouteManager FormRouteManager: Opening FindInDiagramScreen for element " + elt.Name);
                            FindInDiagramScreen findInDiagramContent = new FindInDiagramScreen(repository, elt, elementsDiagramIDs, connectorsDiagramIDs, relationsDiagramIDs,
                                attributesDiagramIDs, methodsDiagramIDs, stubNestedIDs);
                            this.OpenFindinDiagramsScreen(findInDiagramContent);
                        }                   
                    
                }
                catch (Exception ex)
                {
                    LoggerManager.Instance.WriteException(ex);
                    // The comparison is on the exact runtime type. A plain cancellation is only
                    // logged, while any other exception, including a type derived from
                    // OperationCanceledException, is also shown to the user. Every catch block in
                    // this class uses the same test.
                    if (ex.GetType() != typeof(OperationCanceledException))
                    {
                        MsgBox.Instance.showExceptionMsgBox(ex);
                    }
                }
            }
            else {
                // Both flags start false. If the lock lookup throws, the exception is reported and
                // routing continues with whatever values were set before the failure.
                bool _isVCLocked = false;
                bool _isSecurityLocked = false;
                try
                {
                    // Version control is checked on the element's owning package, not on the
                    // element, matching the wording of errorMessageEltVCLocked; the security check
                    // then looks at the element itself.
                    _isVCLocked = sytaZoElt.getFindLocks().isPackageLocked(repository, eltParent, EALockTypes.VersionControl, false, false);
                    LoggerManager.Instance.DebugWriteLn("FormRouteManager _isVCLocked: " + _isVCLocked.ToString());
                    
                    _isSecurityLocked = sytaZoElt.getFindLocks().isElementSecurityLocked(repository, elt, false, true);
                    LoggerManager.Instance.DebugWriteLn("FormRouteManager isSecurityLocked _isSecurityLocked: " + _isSecurityLocked.ToString());
                }
                catch (Exception ex)
                {
                    LoggerManager.Instance.WriteException(ex);
                    if (ex.GetType() != typeof(OperationCanceledException))
                    {
                        MsgBox.Instance.showExceptionMsgBox(ex);
                    }
                }
                
                // Priority order is version-control lock, then security lock, then menu routing.
                // When both locks are found only the version-control message appears, and either
                // lock ends the call with no screen opened.
                if (_isVCLocked)
                {
                    MsgBox.Instance.showMsgBox(errorMessageEltVCLocked);
                }
                else if (_isSecurityLocked)
                {
                    MsgBox.Instance.showMsgBox(errorMessageEltSecurityLocked);
                }
                else
                {
                    XmlDocument doc = new XmlDocument();
                    // countPackageVisibleElements returns an XML result set. The final argument
                    // names the column the count is keyed on: ParentID with the element's ID here,
                    // Package_ID with the package's ID in the package overload.
                    doc.LoadXml(QueryManager.Instance.countPackageVisibleElements(repository, elt.ElementID,"ParentID"));

                    // The XPath goes through the DBMS manager's formatColumnName, so the row path
                    // follows the column-name form of the connected database rather than a fixed
                    // string.
                    string query = QueryManager.Instance.dbmsManager.formatColumnName("//Row");
                    int eltCount;
                    // Reads the cnt child of the first Row. If the text does not parse, TryParse
                    // leaves eltCount at 0 and the sorting branches show the no-sub-elements
                    // message.
                    int.TryParse(doc.SelectNodes(query)[0].SelectSingleNode("cnt").InnerText, out eltCount);

                    LoggerManager.Instance.DebugWriteLn(string.Format("FormRouteManager {0} on elt {1} Count elt = {2} - Count diag = {3}", menu, elt.Name, eltCount, elt.Diagrams.Count));

                    // The two SysML branches ignore the count just computed; it only matters to
                    // the sorting branches.
                    if (menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC)
                    {
                        // At least one stereotype mapping is required before the helper opens;
                        // with an empty dictionary only the mapping message is shown.
                        Dictionary<string, EA.Element> sysMLMappingRules = sytaZoElt.getSysMLIBDStereotypeMappings(repository, "");

                        if (sysMLMappingRules.Count == 0)
                        {
                            MsgBox.Instance.showMsgBox(errorMessageSysMLSyncNoMappingRules);
                        }
                        else {
                            SysMLHelperScreen sysmlHelperContent = new SysMLHelperScreen(repository, elt, menu, sysMLMappingRules);
                            this.OpenSysMLHelper(sysmlHelperContent);
                        }

                    }
                    else if (menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR)
                    {
                            // The clear variant opens the helper without loading or checking
                            // mapping rules.
                            SysMLHelperScreen sysmlHelperContent = new SysMLHelperScreen(repository, elt, menu);
                            this.OpenSysMLHelper(sysmlHelperContent);

                    }
                    else if (menu == SytaZoFeaturesMenu.SORT_DIAGRAMS 
                        || menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER
                        || menu == SytaZoFeaturesMenu.SORT_BY)
                    {

                        // Sorting by name or clearing order needs at least two sub-elements, and
                        // counts of 0 and 1 get distinct messages. For example, eltCount 1 shows
                        // errorMessageEltSingleSub and opens nothing, while eltCount 3 opens
                        // ModelSortingScreen with the menu value.
                        if (menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER
                           || menu == SytaZoFeaturesMenu.SORT_BY) {
                            if (eltCount < 2)
                            {
                                if (eltCount == 0)
                                {
                                    MsgBox.Instance.showMsgBox(errorMessageEltNoSub);
                                }
                                if (eltCount == 1)
                                {
                                    MsgBox.Instance.showMsgBox(errorMessageEltSingleSub);
                                }
                            }
                            else
                            {
                                try
                                {
                                    LoggerManager.Instance.DebugWriteLn("FormRouteManager Element OpenForm " + menu.ToString());
                                    ModelSortingScreen modelSortingContent = new ModelSortingScreen(repository, elt, menu);
                                    this.OpenModelSortingScreen(modelSortingContent);
                                }
                                catch (Exception ex)
                                {
                                    LoggerManager.Instance.WriteException(ex);
                                    if (ex.GetType() != typeof(OperationCanceledException))
                                    {
                                        MsgBox.Instance.showExceptionMsgBox(ex);
                                    }
                                }
                            }
                        }
                        // Diagram sorting is judged on elt.Diagrams.Count, not on the queried
                        // count: 0 or 1 diagram gives a message, two or more reach the else-if
                        // below. Both tests require SORT_DIAGRAMS, so they never overlap with the
                        // block above, and at most one sorting screen opens per call.
                        if ((menu == SytaZoFeaturesMenu.SORT_DIAGRAMS && (elt.Diagrams.Count < 2)))
                        {
                                if (elt.Diagrams.Count == 0)
                                {
                                    MsgBox.Instance.showMsgBox(errorMessageEltNoSubDiag);
                                }
                                if (elt.Diagrams.Count == 1)
                                {
                                    MsgBox.Instance.showMsgBox(errorMessageEltSingleSubDiag);
                                }
                        }
                        else if (menu == SytaZoFeaturesMenu.SORT_DIAGRAMS)
                        {
                            try
                            {
                                LoggerManager.Instance.DebugWriteLn("FormRouteManager Element OpenForm " + menu.ToString());
                                ModelSortingScreen modelSortingContent = new ModelSortingScreen(repository, elt, menu);
                                this.OpenModelSortingScreen(modelSortingContent);
                            }
                            catch (Exception ex)
                            {
                                LoggerManager.Instance.WriteException(ex);
                                if (ex.GetType() != typeof(OperationCanceledException))
                                {
                                    MsgBox.Instance.showExceptionMsgBox(ex);
                                }
                            }
                        }
                    }
                }

            }
                
            
        }        
        /// <summary>
        /// Only FIND_IN_DIAG is handled for connectors; any other menu value returns after the log
        /// line. The connector search fills a single list of (diagram ID, diagram object ID) pairs.
        /// </summary>
        public void OpenForm(EA.Repository repository, EA.Connector connector, SytaZoFeaturesMenu menu) {

            LoggerManager.Instance.DebugWriteLn("FormRouteManager OpenForm on connector " + connector.Name + " - " + connector.ConnectorGUID);
            if (menu == SytaZoFeaturesMenu.FIND_IN_DIAG)
            {

                try
                {
                    SytaZoConnector sytaZoConn = new SytaZoConnector();
                    // Find in diagrams
                    List<Tuple<int, int>> elementsDiagramIDs = new List<Tuple<int, int>>();
                    
                    // Unlike the element search, a single list is filled, so the hit count below
                    // is simply its Count.
                    sytaZoConn.PopulateLists(repository, connector, elementsDiagramIDs);
                    LoggerManager.Instance.DebugWriteLn("FormRouteManager FormRouteManager: Opening FindInDiagramScreen for connector GUID " + connector.ConnectorGUID);

                    // One hit is selected directly, passing true as the last argument of
                    // selectObjectinDiagram, the same value the element path passes for stub or
                    // nested hits.
                    if (elementsDiagramIDs.Count == 1)
                    {
                        int diagramId = elementsDiagramIDs[0].Item1;
                        int diagramObjId = elementsDiagramIDs[0].Item2;
                        // centers and select item - represents connector

                        Diagram diagram = repository.GetDiagramByID(diagramId);
                        // select and center diagram object
                        DiagramUtils.Instance.selectObjectinDiagram(diagramObjId, diagram, repository, true);
                    }
                    else if (elementsDiagramIDs.Count == 0)
                    {
                        // The message uses connector.Type so it names the kind of relationship
                        // selected.
                        MessageBox.Show("No diagram found for the selected " + connector.Type, "sytaZo Find in all Diagrams");
                    }
                    else
                    {
                        LoggerManager.Instance.DebugWriteLn("FormRouteManager: Opening FindInDiagramScreen for connector " + connector.ConnectorGUID);
                        // Two or more hits open the connector variant of FindInDiagramScreen,
                        // subject to the same window lock as the element search.
                        FindInDiagramScreen findInDiagramContent = new FindInDiagramScreen(repository, connector, elementsDiagramIDs);
                        this.OpenFindinDiagramsScreen(findInDiagramContent);
                    }

                }
                catch (Exception ex)
                {
                    LoggerManager.Instance.WriteException(ex);
                    if (ex.GetType() != typeof(OperationCanceledException))
                    {
                        MsgBox.Instance.showExceptionMsgBox(ex);
                    }
                }
            }

        }        
        /// <summary>
        /// Handles menus on a package. FIND_IN_DIAG searches for the package's own element exactly
        /// as the element overload does, and the SysML menus require the package to be free of
        /// locks. All other menus are sorting, whose path depends on the IncludePackageTree setting
        /// and on whether the package has subpackages. Unlike the element overload, the sort
        /// branches return early after a count message.
        /// </summary>
        public void OpenForm(EA.Repository repository, EA.Package package, SytaZoFeaturesMenu menu){

            LoggerManager.Instance.DebugWriteLn(string.Format("FormRouteManager: OpenForm on package {0} - menu {1}", package.Name, menu));
            if (menu == SytaZoFeaturesMenu.FIND_IN_DIAG)
            {
                SytaZoElement sytaZoElt = new SytaZoElement();


                
                try
                {
                    LoggerManager.Instance.DebugWriteLn("FormRouteManager: Opening FindInDiagramScreen for package " + package.Name);
                    // Find in diagrams
                    List<Tuple<int, int>> elementsDiagramIDs = new List<Tuple<int, int>>();
                    List<Tuple<int, int>> connectorsDiagramIDs = new List<Tuple<int, int>>();
                    List<Tuple<int, int>> relationsDiagramIDs = new List<Tuple<int, int>>();

                    List<Tuple<int, int>> attributesDiagramIDs = new List<Tuple<int, int>>();
                    List<Tuple<int, int>> methodsDiagramIDs = new List<Tuple<int, int>>();
                    List<Tuple<int, int>> stubNestedIDs = new List<Tuple<int, int>>();

                    // package.Element is the package's own element, so the six lists describe
                    // where the package itself appears in diagrams.
                    sytaZoElt.PopulateLists(repository, package.Element, elementsDiagramIDs, connectorsDiagramIDs, relationsDiagramIDs,
                         attributesDiagramIDs, methodsDiagramIDs, stubNestedIDs);

                    int foundItemsCount = elementsDiagramIDs.Count + connectorsDiagramIDs.Count + relationsDiagramIDs.Count
                            + attributesDiagramIDs.Count + methodsDiagramIDs.Count + stubNestedIDs.Count;


                    // Same selection as the element overload: with exactly one hit, the first
                    // non-empty list in fixed order supplies the IDs, and the positive-ID test
                    // guards the -1 defaults.
                    if (foundItemsCount == 1)
                    {
                        int diagramId = -1;
                        int diagramObjId = -1;

                        if (elementsDiagramIDs.Count > 0)
                        {
                            diagramId = elementsDiagramIDs[0].Item1;
                            diagramObjId = elementsDiagramIDs[0].Item2;
                        }
                        else if (connectorsDiagramIDs.Count > 0)
                        {
                            diagramId = connectorsDiagramIDs[0].Item1;
                            diagramObjId = connectorsDiagramIDs[0].Item2;
                        }
                        else if (relationsDiagramIDs.Count > 0)
                        {
                            diagramId = relationsDiagramIDs[0].Item1;
                            diagramObjId = relationsDiagramIDs[0].Item2;
                        }
                        else if (attributesDiagramIDs.Count > 0)
                        {
                            diagramId = attributesDiagramIDs[0].Item1;
                            diagramObjId = attributesDiagramIDs[0].Item2;
                        }
                        else if (methodsDiagramIDs.Count > 0)
                        {
                            diagramId = methodsDiagramIDs[0].Item1;
                            diagramObjId = methodsDiagramIDs[0].Item2;
                        }
                        else if (stubNestedIDs.Count > 0)
                        {
                            diagramId = stubNestedIDs[0].Item1;
                            diagramObjId = stubNestedIDs[0].Item2;
                        }

                        if (diagramId > 0 && diagramObjId > 0)
                        {
                            Diagram diagram = repository.GetDiagramByID(diagramId);
                            // select and center diagram object  
                            DiagramUtils.Instance.selectObjectinDiagram(diagramObjId, diagram, repository, (stubNestedIDs.Count > 0));
                        }
                    }
                    else if (foundItemsCount == 0)
                    {
                        MessageBox.Show("No diagram found for Package " + package.Name, "sytaZo Find in all Diagrams");
                    }
                    else
                    {
                        LoggerManager.Instance.DebugWriteLn("FormRouteManager: Opening FindInDiagramScreen for package " + package.Name);
                        FindInDiagramScreen findInDiagramContent = new FindInDiagramScreen(repository, package, elementsDiagramIDs, connectorsDiagramIDs, relationsDiagramIDs,
                            attributesDiagramIDs, methodsDiagramIDs, stubNestedIDs);
                        this.OpenFindinDiagramsScreen(findInDiagramContent);
                    }                   
                }
                catch (Exception ex)
                {
                    LoggerManager.Instance.WriteException(ex);
                    if (ex.GetType() != typeof(OperationCanceledException))
                    {
                        MsgBox.Instance.showExceptionMsgBox(ex);
                    }
                }
            }
            else { 
                

                // Created for the lock checks and SysML mappings of every non-search package menu.
                SytaZoPackage sytaZoPkg = new SytaZoPackage();
                // Settings are loaded from the repository for every non-search menu, but only the
                // sorting branches read them.
                SytazoParameters sytazoParams = new SytaZoParametersManager(repository).GetSytazoParameters();

                if (menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC)
                {
                    // checkPackageLocks returns a LockedTypes value. Only NoLock lets the SysML
                    // helper open; every other lock kind gets the same generic message rather than
                    // a specific one.
                    LockedTypes isPackageLocked = sytaZoPkg.checkPackageLocks(repository, package, true, true);
                    if (isPackageLocked == LockedTypes.NoLock)
                    {
                        // Loads the stereotype mapping list from the settings (parameters)
                        Dictionary<string, EA.Element> sysMLMappingRules = sytaZoPkg.getSysMLIBDStereotypeMappings(repository, "");

                        if (sysMLMappingRules.Count == 0)
                        {
                            MsgBox.Instance.showMsgBox(errorMessageSysMLSyncNoMappingRules);
                        }
                        else {
                            // The screen is constructed before the try block, so only errors
                            // raised while showing it are caught here; a failure in the
                            // constructor propagates to the caller.
                            SysMLHelperScreen sysmlHelperContent = new SysMLHelperScreen(repository, package, menu, sysMLMappingRules);
                            try
                            {
                                this.OpenSysMLHelper(sysmlHelperContent);
                            }
                            catch (Exception ex)
                            {
                                LoggerManager.Instance.WriteException(ex);
                                if (ex.GetType() != typeof(OperationCanceledException))
                                {
                                    MsgBox.Instance.showExceptionMsgBox(ex);
                                }
                            }
                        }
                    }
                    else
                    {
                        MsgBox.Instance.showMsgBox("This package contains locks that prevents updates to be carried.");
                    }
                }
                else if (menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR)
                {
                    // The clear variant runs the same lock check as the sync menu but needs no
                    // mapping rules.
                    LockedTypes isPackageLocked = sytaZoPkg.checkPackageLocks(repository, package, true, true);
                    if (isPackageLocked == LockedTypes.NoLock)
                    {
                        SysMLHelperScreen sysmlHelperContent = new SysMLHelperScreen(repository, package, menu);
                        try
                        {
                            this.OpenSysMLHelper(sysmlHelperContent);
                        }
                        catch (Exception ex)
                        {
                            LoggerManager.Instance.WriteException(ex);
                            if (ex.GetType() != typeof(OperationCanceledException))
                            {
                                MsgBox.Instance.showExceptionMsgBox(ex);
                            }
                        }
                    }
                    else
                    {
                        MsgBox.Instance.showMsgBox("This package contains locks that prevents updates to be carried.");
                    }
                }
                else if (sytazoParams.SortByParams.IncludePackageTree){
                    // With package-tree sorting enabled, a package without subpackages gets the
                    // normal sorting screen after count checks. A package with subpackages gets
                    // the tree screen with no count check.
                    if (package.Packages.Count == 0)
                    {
                        LoggerManager.Instance.DebugWriteLn("FormRouteManager package doesnt have subpackages");
                        // *Expand Package Tree recursive is enabled
                        //  => The selected package doesn't have any subpackage so the default sorting model screen is displayed 
                        LockedTypes isPackageLocked = sytaZoPkg.checkPackageLocks(repository, package, true, true);
                        if (isPackageLocked == LockedTypes.NoLock)
                        {
                            XmlDocument doc = new XmlDocument();
                            // Counts visible elements keyed on Package_ID for this package. The
                            // result is parsed like the element overload, from the cnt child of
                            // the first Row, with 0 on a failed parse.
                            doc.LoadXml(QueryManager.Instance.countPackageVisibleElements(repository, package.PackageID,"Package_ID"));

                            string query = QueryManager.Instance.dbmsManager.formatColumnName("//Row");
                            int pkgEltCount;
                            int.TryParse(doc.SelectNodes(query)[0].SelectSingleNode("cnt").InnerText, out pkgEltCount);

                            LoggerManager.Instance.DebugWriteLn(string.Format("FormRouteManager  {0} on package {1} Count elt = {2} - Count diag = {3}", menu, package.Name, pkgEltCount, package.Diagrams.Count));
                            // For name sorting or clearing, fewer than two elements shows a
                            // message and returns, so the diagram check and sorting screen below
                            // are skipped. For example, pkgEltCount 0 shows errorMessagePkgNoSub,
                            // then the call ends.
                            if (menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER
                               || menu == SytaZoFeaturesMenu.SORT_BY) {
                                if (pkgEltCount < 2)
                                {
                                    if (pkgEltCount == 0)
                                    {
                                        MsgBox.Instance.showMsgBox(errorMessagePkgNoSub);
                                    }
                                    if (pkgEltCount == 1)
                                    {
                                        MsgBox.Instance.showMsgBox(errorMessagePkgSingleSub);
                                    }
                                    return;
                                }
                            }
                            // SORT_DIAGRAMS with fewer than two diagrams only shows a message.
                            // Every other case reaching this point opens the sorting screen,
                            // including any menu value not tested above.
                            if ((menu == SytaZoFeaturesMenu.SORT_DIAGRAMS && (package.Diagrams.Count < 2)))
                            {

                                    if (package.Diagrams.Count == 0)
                                    {
                                        MsgBox.Instance.showMsgBox(errorMessagePkgNoSubDiag);
                                    }
                                    if (package.Diagrams.Count == 1)
                                    {
                                        MsgBox.Instance.showMsgBox(errorMessagePkgSingleSubDiag);
                                    }
                            }
                            else
                            {
                                ModelSortingScreen modelSortingContent = new ModelSortingScreen(repository, package, menu);
                                try
                                {
                                    this.OpenModelSortingScreen(modelSortingContent);
                                }
                                catch (Exception ex)
                                {
                                    LoggerManager.Instance.WriteException(ex);
                                    if (ex.GetType() != typeof(OperationCanceledException))
                                    {
                                        MsgBox.Instance.showExceptionMsgBox(ex);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Each lock kind maps to its own message; a LockedTypes value not
                            // listed here shows nothing.
                            if (isPackageLocked == LockedTypes.VC_Package)
                            {
                                MsgBox.Instance.showMsgBox(errorMessagePkgVCLocked);
                            }
                            else if (isPackageLocked == LockedTypes.Security_Package)
                            {
                                MsgBox.Instance.showMsgBox(errorMessagePkgSecurityLocked);
                            }
                            else if (isPackageLocked == LockedTypes.Security_Element)
                            {
                                MsgBox.Instance.showMsgBox(errorMessageEltSecurityLocked);
                            }
                            else if (isPackageLocked == LockedTypes.Security_Diagram)
                            {
                                MsgBox.Instance.showMsgBox(errorMessageDiagSecurityLocked);
                            }
                        }
                    }
                    else
                    {
                        LoggerManager.Instance.DebugWriteLn(string.Format("FormRouteManager package has subpackages, menu {0}", menu));
                        // The selected package has subpackages => The package tree screen is displayed:

                        LockedTypes isPackageLocked = sytaZoPkg.checkPackageLocks(repository, package, true, false);
                        // The lock check for the tree path passes false as its last argument,
                        // unlike the leaf-package path. Any lock found gives one generic message.
                        if (isPackageLocked == LockedTypes.NoLock)
                        {

                            // The tree screen receives only the package and the menu; no element
                            // or diagram counts are checked before it opens.
                            PackageTreeModelSorting pkgTreeModelSortingContent = new PackageTreeModelSorting(repository, package, menu);
                            try
                            {
                                this.OpenPkgTreeModelSortingScreen(pkgTreeModelSortingContent);
                            }
                            catch (Exception ex)
                            {
                                LoggerManager.Instance.WriteException(ex);
                                if (ex.GetType() != typeof(OperationCanceledException))
                                {
                                    MsgBox.Instance.showExceptionMsgBox(ex);
                                }
                            }
                        }
                        else
                        {
                            MsgBox.Instance.showMsgBox("This package is locked.");
                        }

                    }
                }
                else
                {
                    // Default path when package-tree sorting is off. The log line shows the raw
                    // package.Elements count, while the decision below uses the queried visible
                    // count.
                    LoggerManager.Instance.DebugWriteLn(string.Format("FormRouteManager ============================= {0} on package {1} Count elt = {2} - Count diag = {3}", menu, package.Name, package.Elements.Count, package.Diagrams.Count));

                    // The lock check runs before the count query, so a locked package never
                    // reaches the count or sort logic.
                    LockedTypes isPackageLocked = sytaZoPkg.checkPackageLocks(repository, package, true, false);
                    if (isPackageLocked == LockedTypes.NoLock)
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(QueryManager.Instance.countPackageVisibleElements(repository, package.PackageID,"Package_ID"));
                        int pkgEltCount = 0;
                        // Here the XPath targets cnt nodes directly and the node count is tested
                        // first. An empty result leaves pkgEltCount at 0, so it is treated as a
                        // package with no sub-elements.
                        string query = QueryManager.Instance.dbmsManager.formatColumnName( "//cnt");
                        XmlNodeList returnedNodes = doc.SelectNodes(query);

                        LoggerManager.Instance.DebugWriteLn("FormRouteManager FormRouteManager DEBUG : returnedNodes: " + returnedNodes.Count.ToString());

                        if (returnedNodes.Count > 0)
                        {
                            int.TryParse(returnedNodes[0].InnerText, out pkgEltCount);
                        }

                        LoggerManager.Instance.DebugWriteLn(string.Format("FormRouteManager  {0} on package {1} Count elt = {2} - Count diag = {3}", menu, package.Name, pkgEltCount, package.Diagrams.Count));

                        if (menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER
                           || menu == SytaZoFeaturesMenu.SORT_BY) {
                            // Same rule as the leaf-package path: fewer than two visible elements
                            // shows a message and returns for name sorting or clearing.
                            if (pkgEltCount < 2)
                            {
                                if (pkgEltCount == 0)
                                {
                                    MsgBox.Instance.showMsgBox(errorMessagePkgNoSub);
                                }
                                if (pkgEltCount == 1)
                                {
                                    MsgBox.Instance.showMsgBox(errorMessagePkgSingleSub);
                                }
                                return;
                            }
                        }
                        // Diagram sorting uses package.Diagrams.Count directly; any other outcome
                        // opens ModelSortingScreen with the package and menu.
                        if ((menu == SytaZoFeaturesMenu.SORT_DIAGRAMS && (package.Diagrams.Count < 2)))
                        {
                                if (package.Diagrams.Count == 0)
                                {
                                    MsgBox.Instance.showMsgBox(errorMessagePkgNoSubDiag);
                                }
                                if (package.Diagrams.Count == 1)
                                {
                                    MsgBox.Instance.showMsgBox(errorMessagePkgSingleSubDiag);
                                }
                        }
                        else {
                            ModelSortingScreen modelSortingContent = new ModelSortingScreen(repository, package, menu);
                            try
                            {
                                this.OpenModelSortingScreen(modelSortingContent);
                            }
                            catch (Exception ex)
                            {
                                LoggerManager.Instance.WriteException(ex);
                                if (ex.GetType() != typeof(OperationCanceledException))
                                {
                                    MsgBox.Instance.showExceptionMsgBox(ex);
                                }
                            }
                        }
                    }
                    else
                    {
                        MsgBox.Instance.showMsgBox("This package contains locks that prevents updates to be carried.");
                    }
                }
            }
        }        
        /// <summary>
        /// Handles menus on a diagram. Lock checks form a chain where each step runs only if the
        /// previous one found nothing: owning-package version control, diagram security (optionally
        /// including its objects), optional parent-package security, and for alias menus with the
        /// INCLUDE option, locks on each element shown. Only when all are clear does it route on
        /// the menu, and an unmatched menu value opens the sorting screen.
        /// </summary>
        public void OpenForm(EA.Repository repository, EA.Diagram diagram, SytaZoFeaturesMenu menu, bool findLocksonDiagramElements, bool findLocksonParentPackage){

            SytaZoDiagram sytaZoDiagram = new SytaZoDiagram();

            // Check diagram VC lock and Security Lock
            bool _isVCLocked = false;
            bool _isSecurityLocked = false;
            // The parent package feeds the first and third checks and serves as the reference for
            // skipping same-package elements in the alias loop.
            EA.Package parentPackage = repository.GetPackageByID(diagram.PackageID);
            
            try {
                // The whole lock chain sits in one try block; if any step throws, the error is
                // reported and the flags keep the values set so far.
                _isVCLocked = sytaZoDiagram.getFindLocks().isPackageLocked(repository, parentPackage,EALockTypes.VersionControl,false, false);
                if (_isVCLocked == false)
                {
                    LoggerManager.Instance.DebugWriteLn(string.Format("FormRouteManager A _isVCLocked = {0}", _isVCLocked));
                    // findLocksonDiagramElements is passed straight through, so the caller decides
                    // whether locks on the diagram's objects count as a diagram lock.
                    _isSecurityLocked = sytaZoDiagram.getFindLocks().isDiagramSecurityLocked(repository, diagram, findLocksonDiagramElements);
                    if (_isSecurityLocked == false)
                    {
                        LoggerManager.Instance.DebugWriteLn(string.Format("FormRouteManager A _isSecurityLocked = {0}", _isSecurityLocked));
                        // When findLocksonParentPackage is false this step is skipped and
                        // _isSecurityLocked stays false from the diagram check.
                        if (findLocksonParentPackage) {
                            _isSecurityLocked = sytaZoDiagram.getFindLocks().isPackageLocked(repository, parentPackage, EALockTypes.Security,false, false);
                        }
                        if (_isSecurityLocked == false)
                        {
                            LoggerManager.Instance.DebugWriteLn(string.Format("FormRouteManager A findLocksonParentPackage = {0} | _isSecurityLocked = {1}", findLocksonParentPackage,_isSecurityLocked));
                            // For the three alias-generation menus and CLEAR_ALIAS, the parameters
                            // decide whether the elements placed on the diagram are checked as
                            // well.
                            if (menu == SytaZoFeaturesMenu.GENERATE_ALIAS_BY_DIAGRAM_ORDER
                                || menu == SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER
                                || menu == SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER_1
                                || menu == SytaZoFeaturesMenu.CLEAR_ALIAS)
                            {
                                SytazoParameters sytaZoParams = new SytaZoParametersManager(repository).GetSytazoParameters();
                                LoggerManager.Instance.DebugWriteLn("FormRouteManager sytaZoParams.GenAliasParams.ElementsOption : " + sytaZoParams.GenAliasParams.ElementsOption.ToString());

                                if (sytaZoParams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.INCLUDE)
                                {
                                    List<EA.Package> checkedPkgs = new List<EA.Package>();
                                                                        
                                    // Each diagram object's element and package are fetched.
                                    // checkedPkgs stops the same package's version-control lock
                                    // being queried twice, and the loop stops at the first
                                    // version-control or security lock found.
                                    foreach (EA.DiagramObject ediagobj in diagram.DiagramObjects)
                                    {
                                        LoggerManager.Instance.DebugWriteLn("FormRouteManager ediagobj.ElementID: " + ediagobj.ElementID.ToString());
                                        EA.Element elt = repository.GetElementByID(ediagobj.ElementID);
                                        EA.Package eltPackage = repository.GetPackageByID(elt.PackageID);
                                        // The parent package is excluded because its
                                        // version-control lock was checked at the start of the
                                        // chain.
                                        if (eltPackage != parentPackage && (checkedPkgs.Contains(eltPackage) == false))
                                        {
                                            _isVCLocked = sytaZoDiagram.getFindLocks().isPackageLocked(repository, eltPackage, EALockTypes.VersionControl, false, false);
                                            checkedPkgs.Add(eltPackage);
                                        }
                                        // When a package already in checkedPkgs comes up again,
                                        // _isVCLocked keeps the last result, which is false here
                                        // because the loop would have stopped otherwise.
                                        if (_isVCLocked == true)
                                        {
                                            break;
                                        }

                                        // Element security is checked for every diagram object,
                                        // including those in the parent package.
                                        _isSecurityLocked = sytaZoDiagram.getFindLocks().isElementSecurityLocked(repository, elt, false, false);
                                        if (_isSecurityLocked == true)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        LoggerManager.Instance.DebugWriteLn("FormRouteManager _isSecurityLocked : "+ _isSecurityLocked.ToString()+" -- _isVCLocked : "+ _isVCLocked.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.Instance.WriteException(ex);
                if (ex.GetType() != typeof(OperationCanceledException))
                {
                    MsgBox.Instance.showExceptionMsgBox(ex);
                }
            }
            
            // The version-control message takes precedence over the security one, and either lock
            // ends the call without routing the menu.
            if (_isVCLocked)
            {
                MsgBox.Instance.showMsgBox(errorMessageDiagVCLocked);
            }
            else if (_isSecurityLocked)
            {
                MsgBox.Instance.showMsgBox(errorMessageSecurityLocked);
            }
            else
            {
                try
                {
                    LoggerManager.Instance.DebugWriteLn("FormRouteManager processing menu " + menu.ToString());
                    if (menu == SytaZoFeaturesMenu.COMPARE_DIAGRAMS)
                    {
                        LoggerManager.Instance.DebugWriteLn("FormRouteManager COMPARE_DIAGRAMS");
                        CompareDiagramsScreen compareDiagramsContent = new CompareDiagramsScreen(repository, diagram);
                        this.OpenCompareDiagrams(compareDiagramsContent);
                    }
                    else if (menu == SytaZoFeaturesMenu.VISIBLE_RELATIONS)
                    {
                        LoggerManager.Instance.DebugWriteLn("FormRouteManager VISIBLE_RELATIONS");
                        VisibleRelationsScreen visibleRelationsContent = new VisibleRelationsScreen(repository, diagram, menu);
                        this.OpenVisibleRelations(visibleRelationsContent);
                    }
                    else if (menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC)
                    {
                        // Loads the stereotype mapping list from the settings (parameters)
                        Dictionary<string, EA.Element> sysMLMappingRules = sytaZoDiagram.getSysMLIBDStereotypeMappings(repository, "");

                        if (sysMLMappingRules.Count == 0)
                        {
                            MsgBox.Instance.showMsgBox(errorMessageSysMLSyncNoMappingRules);
                        }
                        else
                        {
                            SysMLHelperScreen sysmlHelperContent = new SysMLHelperScreen(repository, diagram, menu, sysMLMappingRules);
                            this.OpenSysMLHelper(sysmlHelperContent);
                        }
                    }
                    else if (menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR)
                    {
                        SysMLHelperScreen sysmlHelperContent = new SysMLHelperScreen(repository, diagram, menu);
                        this.OpenSysMLHelper(sysmlHelperContent);
                    }
                    else if (menu == SytaZoFeaturesMenu.ADD_IMG_ASSET)
                    {
                        LoggerManager.Instance.DebugWriteLn("FormRouteManager ADD_IMG_ASSET OpenForm");
                        // ADD_IMG_ASSET acts on the current context object, not on anything passed
                        // in. The cast throws if that object is not an element, which the
                        // surrounding catch reports. Any stereotype other than Image does nothing.
                        EA.Element contextElt = (EA.Element)repository.GetContextObject();
                        if (contextElt.Stereotype == "Image")
                        {
                            LoggerManager.Instance.DebugWriteLn("FormRouteManager ADD_IMG_ASSET imgAsset Stereotype");

                            //get random value and random name
                            string randomVal = RandomTools.Instance.GenerateRandomNumber(9).ToString();
                            // The DUID value is built by concatenation: a random number, the
                            // literal GF, a second random number, a random character, and a number
                            // generated with the bounds 100 and 999. It links the new diagram
                            // object to the diagram style entry added further down.
                            randomVal += "GF";
                            randomVal += RandomTools.Instance.GenerateRandomNumber(9).ToString();
                            randomVal += RandomTools.Instance.GenerateRandomChar(false);
                            randomVal += RandomTools.Instance.GenerateRandomNumber(100, 999).ToString();

                            LoggerManager.Instance.DebugWrite("randomVal = " + randomVal);

                            string styleexRandomVal = "DUID=" + randomVal + ";";

                            LoggerManager.Instance.DebugWriteLn("FormRouteManager ADD_IMG_ASSET on diagram " + diagram.Name + " with element " + contextElt.Name);
                            // Item1 of the returned tuple is used as the width and Item2 as the
                            // height of the new object's rectangle.
                            Tuple<int, int> imgInfos = ZipImgTool.Instance.extractDetailsfromImageAsset(repository, contextElt);
                            // The diagram is saved before new content is added, and it is reloaded
                            // from the repository once the changes are written.
                            repository.SaveDiagram(diagram.DiagramID);

                            EA.Package ePackage = repository.GetPackageByID(diagram.PackageID);
                            // A nameless Boundary element is added to the diagram's package and
                            // stored; its ElementID is what the new diagram object points at.
                            EA.Element boundaryElt = (EA.Element)ePackage.Elements.AddNew("", "Boundary");
                            boundaryElt.Update();

                            // The object is stored right after AddNew, then updated again after
                            // its position and again after its element link are set.
                            EA.DiagramObject newDiagObj = (EA.DiagramObject)diagram.DiagramObjects.AddNew("", "");
                            newDiagObj.Update();

                            // Bottom is more negative than top, so Y grows downward as negative
                            // values. The rectangle starts 25 in from the left and top; for a 200
                            // by 100 image this gives left 25, right 225, top -25, bottom -125.
                            newDiagObj.top = -25;
                            newDiagObj.bottom = (25 + imgInfos.Item2) * -1;
                            newDiagObj.left = 25;
                            newDiagObj.right = 25 + imgInfos.Item1;
                            newDiagObj.Update();
                            newDiagObj.Sequence = 1;
                            newDiagObj.ElementID = boundaryElt.ElementID;
                            newDiagObj.Update();

                            // The object's DUID style entry holds the generated value so the
                            // diagram-level entry can refer to it. The Update that follows has its
                            // own try block, so a failure there is reported and the diagram style
                            // is still written.
                            newDiagObj.SetStyleEx("DUID", randomVal);

                            try
                            {
                                newDiagObj.Update();
                            }
                            catch (Exception ex)
                            {
                                LoggerManager.Instance.WriteException(ex);
                                if (ex.GetType() != typeof(OperationCanceledException))
                                {
                                    MsgBox.Instance.showExceptionMsgBox(ex);
                                }
                            }

                            LoggerManager.Instance.DebugWriteLn(string.Format("FormRouteManager New Diag Obj InstanceID {0} - position L {1}  R {2} T {3} B {4}",
                                 newDiagObj.InstanceID,
                                 newDiagObj.left,
                                 newDiagObj.right,
                                 newDiagObj.top,
                                 newDiagObj.bottom));

                            // The existing diagram StyleEx is kept and an OPTIONS_ entry built
                            // from the DUID is appended with AIG and the image element's GUID,
                            // pairing the boundary object with the image element.
                            styleexRandomVal = diagram.StyleEx;
                            styleexRandomVal = styleexRandomVal + "OPTIONS_" + randomVal + "=AIG=" + contextElt.ElementGUID + ":";

                            LoggerManager.Instance.DebugWriteLn("FormRouteManager ADD_IMG_ASSET new diag styleex: " + styleexRandomVal);
                            diagram.StyleEx = styleexRandomVal;
                            diagram.Update();
                            // The diagram is reloaded so the new object and style are shown, and
                            // the boundary element is then selected and centred.
                            repository.ReloadDiagram(diagram.DiagramID);

                            DiagramUtils.Instance.selectObjectinDiagram(newDiagObj.ElementID, diagram, repository, false);
                        }
                    }
                    else if (menu == SytaZoFeaturesMenu.GENERATE_ALIAS_BY_DIAGRAM_ORDER
                        || menu == SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER
                        || menu == SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER_1)
                    {
                        // The three generation menus share GenAliasScreen, which receives the menu
                        // value to tell them apart.
                        GenAliasScreen genAliasContent = new GenAliasScreen(repository, diagram, menu);
                        this.OpenGenAliasScreen(genAliasContent);
                    }
                    else if (menu == SytaZoFeaturesMenu.CLEAR_ALIAS)
                    {
                        ClearAliasScreen clearAliasContent = new ClearAliasScreen(repository, diagram, menu);
                        this.OpenClearAliasScreen(clearAliasContent);
                    }
                    else if (menu == SytaZoFeaturesMenu.BREADCRUMB)
                    {
                        BreadcrumbScreen breadcrumbContent = new BreadcrumbScreen(repository, diagram);
                        this.OpenBreadCrumbScreen(breadcrumbContent);
                    }
                    else
                    {
                        // Any diagram menu not matched above opens the diagram sorting screen.
                        ModelSortingScreen modelSortingContent = new ModelSortingScreen(repository, diagram, menu);
                        this.OpenModelSortingScreen(modelSortingContent);
                    }
                }
                catch (Exception ex)
                {
                    // If a window was flagged open when the exception arrived, _windowElt is
                    // closed and the flag cleared so later requests are not blocked. Closing the
                    // window also raises Window_Closing, which clears the flag as well.
                    if (WindowLock.GetInstance().IsWindowOpened)
                    {
                        this._windowElt.Close();
                        WindowLock.GetInstance().IsWindowOpened = false;
                    }
                    LoggerManager.Instance.WriteException(ex);
                    if (ex.GetType() != typeof(OperationCanceledException))
                    {
                        MsgBox.Instance.showExceptionMsgBox(ex);
                    }
                }
            }
          
        }
        /// <summary>
        /// Named-item overload that carries a donate flag: SETTINGS and ABOUT forward the flag to
        /// their screens, and any other name does nothing.
        /// </summary>
        public void OpenForm(EA.Repository repository, string itemName, bool DonateEnabled){
            if (itemName == "SETTINGS")
            {
                this.OpenSettingsScreen(repository, DonateEnabled);
            }
            else if (itemName == "ABOUT")
            {
                AboutScreen aboutContent = new AboutScreen(DonateEnabled);
                // The About window is built like the helper windows, but the flag is set here
                // without first being checked, so it opens even when another window is flagged
                // open.
                this._windowElt = new Window
                {
                    Title = "About sytaZo Addin - www.modeltools.example",
                    Content = aboutContent,
                    Width = 600,
                    Height = 389,
                    ResizeMode = ResizeMode.NoResize
                };

                this._windowElt.Closing += Window_Closing;
                WindowLock.GetInstance().IsWindowOpened = true;

                this._windowElt.ShowDialog();
            }
        }        
        /// <summary>
        /// Overload without the donate flag: UPDATE_NOTES_MENU opens the notes screen, SETTINGS
        /// opens settings with DonateEnabled false, and any other name does nothing.
        /// </summary>
        public void OpenForm(EA.Repository repository, string itemName){
            if (itemName == "UPDATE_NOTES_MENU")
            {
                LoggerManager.Instance.DebugWriteLn("FormRouteManager OpenForm UPDATE_NOTES_MENU ");
                UpdateNotesScreen updateNotesContent = new UpdateNotesScreen(repository);
                this.OpenUpdateNotesScreen(updateNotesContent);
            }
            else if (itemName == "SETTINGS")
            {
                this.OpenSettingsScreen(repository, false);
            }
        }
        /// <summary>
        /// Builds the settings screen and hands it to the overload below, which applies the window
        /// lock.
        /// </summary>
        private void OpenSettingsScreen(EA.Repository repository, bool DonateEnabled){
            SettingsScreen settingsContent = new SettingsScreen(repository,DonateEnabled);
            this.OpenSettingsScreen(settingsContent);
        }
        /// <summary>
        /// The settings window is kept in a local variable, not in _windowElt, so when it closes
        /// Window_Closing inspects whichever window _windowElt last held.
        /// </summary>
        private void OpenSettingsScreen(SettingsScreen settingsContent){
            // Test if another SytaZo window is already opened
            if (!WindowLock.GetInstance().IsWindowOpened)
            {
                Window settingsWindow = new Window
                {
                    Title = "sytaZo Settings",
                    Content = settingsContent,
                    Width = 540,
                    Height = 650,
                    ResizeMode = ResizeMode.NoResize
                };
                // The flag is set before ShowDialog, which blocks until the window closes;
                // Window_Closing then clears it.
                WindowLock.GetInstance().IsWindowOpened = true;
                settingsWindow.Closing += Window_Closing;
                settingsWindow.ShowDialog();
            }
        }
        /// <summary>
        /// Each screen-wrapping helper below follows this shape: if no window is flagged open, wrap
        /// the screen in a fixed-size, non-resizable Window, set the flag, hook Window_Closing and
        /// show it modally. If a window is already flagged open, the request is dropped without a
        /// message.
        /// </summary>
        private void OpenFindinDiagramsScreen(FindInDiagramScreen findInDiagramContent)
        {
            LoggerManager.Instance.DebugWriteLn("FormRouteManager Lock control " + WindowLock.GetInstance().IsWindowOpened.ToString());
            // Test if another SytaZo window is already opened
            if (!WindowLock.GetInstance().IsWindowOpened)
            {
                this._windowElt = new Window
                {
                    Title = "sytaZo Find In Diagrams",
                    Content = findInDiagramContent,
                    Width = 950,
                    Height = 505,
                    ResizeMode = ResizeMode.NoResize
                };
                WindowLock.GetInstance().IsWindowOpened = true;
                this._windowElt.Closing += Window_Closing;
                this._windowElt.ShowDialog();
            }
        }
        private void OpenUpdateNotesScreen(UpdateNotesScreen updateNotesContent)
        {
            LoggerManager.Instance.DebugWriteLn("FormRouteManager Lock control " + WindowLock.GetInstance().IsWindowOpened.ToString());
            // Test if another SytaZo window is already opened
            if (!WindowLock.GetInstance().IsWindowOpened)
            {
                LoggerManager.Instance.DebugWriteLn("FormRouteManager OpenForm UpdateNotesScreen");
                this._windowElt = new Window
                {
                    Title = "sytaZo Update Notes",
                    Content = updateNotesContent,
                    Width = 600,
                    Height = 320,
                    ResizeMode = ResizeMode.NoResize
                };

                LoggerManager.Instance.DebugWriteLn("FormRouteManager OpenForm updateNotesWindow");
                WindowLock.GetInstance().IsWindowOpened = true;
                this._windowElt.Closing += Window_Closing;
                this._windowElt.ShowDialog();
            }
        }
        /// <summary>
        /// Shared by the element, package and diagram sorting paths; the screen alone distinguishes
        /// the sorting mode through the menu value it was given.
        /// </summary>
        private void OpenModelSortingScreen(ModelSortingScreen modelSortingContent)
        {
            // Test if another SytaZo window is already opened
            if (!WindowLock.GetInstance().IsWindowOpened)
            {
                LoggerManager.Instance.DebugWriteLn("FormRouteManager OpenForm OpenModelSortingScreen");
                this._windowElt = new Window
                {
                    Title = "sytaZo Sorting",
                    Content = modelSortingContent,
                    Width = 620,
                    Height = 370,
                    ResizeMode = ResizeMode.NoResize
                };
                WindowLock.GetInstance().IsWindowOpened = true;
                this._windowElt.Closing += Window_Closing;
                this._windowElt.ShowDialog();
            }
        }
        /// <summary>
        /// Used only for packages with subpackages when package-tree sorting is enabled.
        /// </summary>
        private void OpenPkgTreeModelSortingScreen(PackageTreeModelSorting pkgTreeModelSortingContent)
        {
            // Test if another SytaZo window is already opened
            if (!WindowLock.GetInstance().IsWindowOpened)
            {
                LoggerManager.Instance.DebugWriteLn("FormRouteManager OpenForm OpenPkgTreeModelSortingScreen");
                this._windowElt = new Window
                {
                    Title = "sytaZo Sorting (Package Tree)",
                    Content = pkgTreeModelSortingContent,
                    Width = 620,
                    Height = 760,
                    ResizeMode = ResizeMode.NoResize
                };
                WindowLock.GetInstance().IsWindowOpened = true;
                this._windowElt.Closing += Window_Closing;
                this._windowElt.ShowDialog();
            }
        }
        private void OpenGenAliasScreen(GenAliasScreen genAliasContent)
        {
            // Test if another SytaZo window is already opened
            if (!WindowLock.GetInstance().IsWindowOpened)
            {
                LoggerManager.Instance.DebugWriteLn("FormRouteManager OpenForm OpenGenAliasScreen");
                this._windowElt = new Window
                {
                    Title = "sytaZo Generate Elements Aliases",
                    Content = genAliasContent,
                    Width = 620,
                    Height = 470,
                    ResizeMode = ResizeMode.NoResize
                };
                LoggerManager.Instance.DebugWriteLn("FormRouteManager OpenForm genAliasWindow");
                WindowLock.GetInstance().IsWindowOpened = true;
                this._windowElt.Closing += Window_Closing;
                this._windowElt.ShowDialog();
            }
        }
        private void OpenClearAliasScreen(ClearAliasScreen clearAliasContent)
        {
            // Test if another SytaZo window is already opened
            if (!WindowLock.GetInstance().IsWindowOpened)
            {
                LoggerManager.Instance.DebugWriteLn("FormRouteManager OpenForm OpenClearAliasScreen");
                this._windowElt = new Window
                {
                    Title = "sytaZo Clear Elements Aliases",
                    Content = clearAliasContent,
                    Width = 620,
                    Height = 470,
                    ResizeMode = ResizeMode.NoResize
                };
                LoggerManager.Instance.DebugWriteLn("FormRouteManager OpenForm clearAliasWindow");
                WindowLock.GetInstance().IsWindowOpened = true;
                this._windowElt.Closing += Window_Closing;
                this._windowElt.ShowDialog();
            }
        }
        private void OpenBreadCrumbScreen(BreadcrumbScreen breadcrumbContent)
        {
            // Test if another SytaZo window is already opened
            if (!WindowLock.GetInstance().IsWindowOpened)
            {
                this._windowElt = new Window
                {
                    Title = "sytaZo Diagram Breadcrumb Trail",
                    Content = breadcrumbContent,
                    Width = 620,
                    Height = 370,
                    ResizeMode = ResizeMode.NoResize
                };
                WindowLock.GetInstance().IsWindowOpened = true;
                this._windowElt.Closing += Window_Closing;
                this._windowElt.ShowDialog();
            }
        }
        /// <summary>
        /// Shared by the sync and clear SysML menus for elements, packages and diagrams.
        /// </summary>
        private void OpenSysMLHelper(SysMLHelperScreen sysmlHelperContent)
        {
            // Test if another SytaZo window is already opened
            if (!WindowLock.GetInstance().IsWindowOpened)
            {
                this._windowElt = new Window
                {
                    Title = "sytaZo SysML Helper",
                    Content = sysmlHelperContent,
                    Width = 620,
                    Height = 470,
                    ResizeMode = ResizeMode.NoResize
                };
                WindowLock.GetInstance().IsWindowOpened = true;
                this._windowElt.Closing += Window_Closing;
                this._windowElt.ShowDialog();
            }
        }
        private void OpenCompareDiagrams(CompareDiagramsScreen compareDiagramsContent)
        {
            // Test if another SytaZo window is already opened
            if (!WindowLock.GetInstance().IsWindowOpened)
            {
                this._windowElt = new Window
                {
                    Title = "sytaZo Compare Diagrams",
                    Content = compareDiagramsContent,
                    Width = 650,
                    Height = 493,
                    ResizeMode = ResizeMode.NoResize
                };
                WindowLock.GetInstance().IsWindowOpened = true;
                this._windowElt.Closing += Window_Closing;
                this._windowElt.ShowDialog();
            }
        }
        private void OpenVisibleRelations(VisibleRelationsScreen visibleRelationsContent)
        {
            // Test if another SytaZo window is already opened
            if (!WindowLock.GetInstance().IsWindowOpened)
            {
                this._windowElt = new Window
                {
                    Title = "sytaZo Manage Visible Relations",
                    Content = visibleRelationsContent,
                    Width = 820,
                    Height = 940,
                    ResizeMode = ResizeMode.NoResize
                };
                WindowLock.GetInstance().IsWindowOpened = true;
                this._windowElt.Closing += Window_Closing;
                this._windowElt.ShowDialog();
            }
        }
        /// <summary>
        /// Runs for every window the helpers and the ABOUT branch open, and for a Close called from
        /// the diagram overload's error path.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            LoggerManager.Instance.DebugWriteLn("FormRouteManager Window_Closing: release lock");
            // The shared lock is released first on every close, before the cancellation check
            // below.
            WindowLock.GetInstance().IsWindowOpened = false;
            if (this._windowElt != null)
            {
                // The check reads _windowElt rather than sender, so it applies to the window last
                // stored there; a Name of cancel shows a cancellation notice after the lock is
                // released.
                if (this._windowElt.Name == "cancel")
                {
                    MessageBox.Show("The process has been cancelled", "sytaZo notification");
                }
            }
        }
    }
}
