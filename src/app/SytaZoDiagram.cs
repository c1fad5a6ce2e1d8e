/*
 * Implements IDiagram for an EA repository add-in. Sorting, breadcrumb, lock-finding and SysML
 * work go to helper objects created with each instance; the remaining operations are handled here.
 * Connector visibility is read and written through QueryManager, whose XML results are parsed with
 * every row and column name first passed through the DBMS manager's formatColumnName.
 * runCompareDiagrams finds two hyperlink rows on a diagram by the given compare values, resolves
 * the diagrams they point to, and fills a new timestamped result diagram in the same package,
 * calling InitDiagObject for each copied object. Errors are logged and shown in a message box
 * instead of being rethrown, and the compare method returns timestamped trace lines.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;
using System.Xml;
using sytazo.tools.logger;
using sytazo.common;
using sytazo.tools.sql;
using sytazo.tools.msgbox;
using sytazo.app.security;
using sytazo.app.breadcrumb;
using sytazo.app.sorting;
using sytazo.app.sysml;

namespace sytazo.app
{
    /**
		 * Class to implement the sytaZo diagram help.
		 */
    class SytaZoDiagram : IDiagram
    {
        /// <summary>
        /// The three helpers are created once per SytaZoDiagram instance, so the getters below
        /// always hand out the same objects and any state those objects keep lasts as long as this
        /// instance.
        /// </summary>
        private IDiagramSorting diagramSorting = new DiagramSorting();
        private IBreadcrumb     breadCrumb       = new Breadcrumb();
        private IFindLocks      findLocks        = new FindLocks();
        // SysML diagram menu
        private ISysML sysmlLookup = new SysMLLookup();
        

        // Same linterface definition but for this class
        public IDiagramSorting getDiagramSorting() {
            // Returns the shared field, not a new DiagramSorting, so callers working through this
            // diagram share one sorting object.
            return diagramSorting;
        }
        public IBreadcrumb getBreadCrumb() {
            return breadCrumb;
        }
        public IFindLocks getFindLocks() {
            return findLocks;
        }

        // SysML diagram Menu
        public Dictionary<string, EA.Element> getSysMLIBDStereotypeMappings(EA.Repository repository, string diagramStereotype) {
            // Pure delegation to the SysMLLookup field; this class adds no filtering or caching of
            // the returned stereotype-to-element map.
            return sysmlLookup.getSysMLIBDStereotypeMappings(repository, diagramStereotype);
        }

        // return list of Stereotypes 
        public List<string> getElementStereotypes(EA.Repository repo, EA.Diagram currentDiagram) {
            // Builds a distinct list of stereotypes in the order they first appear among the
            // diagram's objects, with an empty entry always at index 0. Because "" is seeded
            // first, elements with no stereotype never add a second empty entry. Example: objects
            // with stereotypes "block", "", "block", "part" give ["", "block", "part"].
            EA.Element currentElement;
            List<string> list = new List<string>();
            list.Add("");
            foreach (EA.DiagramObject diagramObject in currentDiagram.DiagramObjects)
            {
                // One repository lookup per diagram object, so two objects showing the same
                // element are checked twice but the distinct test keeps the list unique.
                currentElement = repo.GetElementByID(diagramObject.ElementID);
                // add if it doesnt exist (DISTINCT)
                if (! list.Exists(name => name == currentElement.Stereotype)) 
                {
                    list.Add(currentElement.Stereotype);
                }
            }
            return list;
        }
        public void updateSysMLstereotypes(EA.Repository repository, EA.Diagram diag, Dictionary<string, EA.Element> mapping, CancellationToken ct) {
            // Forwards the cancellation token to the SysML helper, so cancellation is handled
            // there and not checked in this method.
            sysmlLookup.updateSysMLstereotypes(repository, diag, mapping, ct);
        }
        public void clearPartStereotypes(EA.Repository repository, EA.Diagram diag, CancellationToken ct) {
            // Delegates to the SysML helper with the same token; nothing is cleared here directly.
            sysmlLookup.clearPartStereotypes(repository, diag, ct);
        }

        /// <summary>
        /// Returns one list of 16 strings per link row, always in this order: connector ID, hidden
        /// flag, new-link flag, connector type, connector stereotype, then source type, stereotype,
        /// name, alias and package name, then the same five for the target, and last the source
        /// element ID. Callers index into these lists by position, so the order must not change.
        /// </summary>
        public List<List<string>> getConnectorsVisibility(EA.Repository repository, EA.Diagram diag)
        {
            List<List<string>> returnList = new List<List<string>>();

            // The query returns XML text; an empty result set still has to be well-formed XML or
            // LoadXml throws, and this method has no catch of its own.
            string linkVisibility = QueryManager.Instance.getDiagramLinksVisibility(repository, diag.DiagramID);
            XmlDocument diagramLinks = new XmlDocument();
            diagramLinks.LoadXml(linkVisibility);
            // Row and column names go through formatColumnName before use as XPath, matching how
            // the query result names its nodes.
            XmlNodeList links = diagramLinks.SelectNodes(QueryManager.Instance.dbmsManager.formatColumnName("//Row"));
            // With no rows the method returns an empty outer list rather than null.
            if (links.Count > 0)
            {
                for (int i = 0; i < links.Count; i++)
                {
                    // The column names are recomputed on every row; each row must contain every
                    // one of these nodes, since SelectSingleNode returning null would make the
                    // InnerText read throw.
                    string colConnectorID = QueryManager.Instance.dbmsManager.formatColumnName("ConnectorID");
                    string colHidden = QueryManager.Instance.dbmsManager.formatColumnName("Hidden");
                    string colNewLink = QueryManager.Instance.dbmsManager.formatColumnName("NewLink");
                    string colConnector_Type = QueryManager.Instance.dbmsManager.formatColumnName("Connector_Type");
                    string colStereotype = QueryManager.Instance.dbmsManager.formatColumnName("Stereotype");
                    string colsrcType = QueryManager.Instance.dbmsManager.formatColumnName("srcType");
                    string colsrcStereotype = QueryManager.Instance.dbmsManager.formatColumnName("srcStereotype");
                    string colsrcName = QueryManager.Instance.dbmsManager.formatColumnName("srcName");
                    string colsrcAlias = QueryManager.Instance.dbmsManager.formatColumnName("srcAlias");
                    string colsrcPkgName = QueryManager.Instance.dbmsManager.formatColumnName("srcPkgName");
                    string coltargetType = QueryManager.Instance.dbmsManager.formatColumnName("targetType");
                    string coltargetStereotype = QueryManager.Instance.dbmsManager.formatColumnName("targetStereotype");
                    string coltargetName = QueryManager.Instance.dbmsManager.formatColumnName("targetName");
                    string coltargetAlias = QueryManager.Instance.dbmsManager.formatColumnName("targetAlias");
                    string coltargetPkgName = QueryManager.Instance.dbmsManager.formatColumnName("targetPkgName");
                    string colsrcEltID = QueryManager.Instance.dbmsManager.formatColumnName("srcEltID");
                    List<string> linkState = new List<string>();
                    linkState.Add(links[i].SelectSingleNode(colConnectorID).InnerText);
                    // Hidden is normalised to "false" only for FALSE or 0, compared
                    // case-insensitively; any other text, including an empty value, is treated as
                    // hidden and becomes "true".
                    if (links[i].SelectSingleNode(colHidden).InnerText.ToUpper().Equals("FALSE") || links[i].SelectSingleNode(colHidden).InnerText.ToUpper().Equals("0"))
                    {
                        linkState.Add("false");
                    }
                    else
                    {
                        linkState.Add("true");
                    }
                    
                    // NewLink uses the opposite default: only TRUE or 1 become "true", and
                    // anything else, including empty, becomes "false".
                    if (links[i].SelectSingleNode(colNewLink).InnerText.ToUpper().Equals("TRUE") || links[i].SelectSingleNode(colNewLink).InnerText.ToUpper().Equals("1"))
                    {
                        linkState.Add("true");
                    }
                    else
                    {
                        linkState.Add("false");
                    }
                    linkState.Add(links[i].SelectSingleNode(colConnector_Type).InnerText);
                    linkState.Add(links[i].SelectSingleNode(colStereotype).InnerText);
                    linkState.Add(links[i].SelectSingleNode(colsrcType).InnerText);
                    linkState.Add(links[i].SelectSingleNode(colsrcStereotype).InnerText);
                    linkState.Add(links[i].SelectSingleNode(colsrcName).InnerText);
                    linkState.Add(links[i].SelectSingleNode(colsrcAlias).InnerText);
                    linkState.Add(links[i].SelectSingleNode(colsrcPkgName).InnerText);
                    linkState.Add(links[i].SelectSingleNode(coltargetType).InnerText);
                    linkState.Add(links[i].SelectSingleNode(coltargetStereotype).InnerText);
                    linkState.Add(links[i].SelectSingleNode(coltargetName).InnerText);
                    linkState.Add(links[i].SelectSingleNode(coltargetAlias).InnerText);
                    linkState.Add(links[i].SelectSingleNode(coltargetPkgName).InnerText);
                    linkState.Add(links[i].SelectSingleNode(colsrcEltID).InnerText);
                    // Each row's list is added in result order, so returnList follows the row
                    // order of the query result.
                    returnList.Add(linkState);
                }
            }
            return returnList;
        }

        /// <summary>
        /// If isNew is set, a DiagramLink is created before visibility is written, because the
        /// visibility update works on an existing link row for this diagram and connector.
        /// </summary>
        public void updateConnectorsVisibility(EA.Repository repository, EA.Diagram diag, int ConnectorID, bool isVisible, bool isNew) {
            try {
                if (isNew) {
                    // createDiagramLink returns the new link's InstanceID; a negative value is
                    // treated as failure, and the exception skips the visibility update entirely.
                    if (createDiagramLink(repository, diag, ConnectorID) < 0) {
                        throw new Exception("sytaZo error: creating a new link failed, code EADIAG-02");
                    }
                }
                // Runs for both new and existing links; for a new link it runs only after the link
                // has been persisted.
                QueryManager.Instance.updateDiagramLinkVisibility(repository, diag.DiagramID, ConnectorID, isVisible);
            }
            catch (Exception e) {
                // Every failure, including the creation error above, is logged and shown to the
                // user here and never reaches the caller, who gets no signal of failure.
                LoggerManager.Instance.WriteException(e);
                MsgBox.Instance.showExceptionMsgBox(e);
            }
        }

        /// <summary>
        /// Adds a link with empty name and type to the diagram's link collection, binds it to the
        /// connector, persists it and returns its InstanceID.
        /// </summary>
        public int createDiagramLink(EA.Repository repository, EA.Diagram diag, int ConnectorID) {
            Object tmpNewLink = diag.DiagramLinks.AddNew("", "");
            EA.DiagramLink newLink = (EA.DiagramLink)tmpNewLink;
            newLink.ConnectorID = ConnectorID;
            // Update must come before Refresh and before reading InstanceID, since the link is
            // only stored in the repository by Update.
            newLink.Update();
            // Refresh reloads the collection so later iterations over diag.DiagramLinks include
            // the new link.
            diag.DiagramLinks.Refresh();
            return newLink.InstanceID;
        }

        /// <summary>
        /// Tri-state result: 1 or 0 for a recognised property, -1 for any property name the switch
        /// does not handle. Only "ConnectorFreezeVisible" is recognised; it is 1 when the diagram's
        /// StyleEx string contains the token "DLKO=1" and 0 otherwise.
        /// </summary>
        public int GetDiagramPropertyEnableState(EA.Repository repository, EA.Diagram diag, string DiagramProperty)
        {
            switch (DiagramProperty) {
                case "ConnectorFreezeVisible":
                    if (diag.StyleEx.Contains("DLKO=1")) {
                        return 1;
                    }
                    else  {
                        return 0;
                    }
            }
            return -1;
        }

        /// <summary>
        /// Bulk version of the single-connector update: all IDs in the list are sent to
        /// QueryManager in one call, and no new links are created here.
        /// </summary>
        public void updateConnectorLinksVisibility(EA.Repository repository, EA.Diagram diag, List<int> ConnectorIDList, bool isVisible, CancellationToken ct) {
            try
            {
                // The token is not passed on, so cancellation can only surface as an exception
                // raised from inside the query call.
                QueryManager.Instance.updateDiagramLinksVisibility(repository, diag.DiagramID, ConnectorIDList, isVisible);
            }
            catch (OperationCanceledException e)
            {
                // A cancellation is only logged, with no message box, because it is an expected
                // stop rather than an error.
                LoggerManager.Instance.WriteException(e);
            }
            catch (Exception e)
            {
                // Any other failure is logged and shown; this catch must stay after the
                // OperationCanceledException one, which it would otherwise absorb.
                LoggerManager.Instance.WriteException(e);
                MsgBox.Instance.showExceptionMsgBox(e);
            }
        }


        /// <summary>
        /// Compares the two diagrams targeted by the hyperlinks whose compare values are
        /// linkCompareValue1 and linkCompareValue2, and writes the result into a new diagram. Every
        /// exit path returns the trace list, so callers read success, error or cancellation from
        /// its last lines rather than from an exception. The compareList parameter is not read by
        /// this method.
        /// </summary>
        public List<string> runCompareDiagrams(EA.Repository repository, EA.Diagram diagram, string linkCompareValue1, string linkCompareValue2, ListView compareList, CancellationToken ct) {
            List<string> executionTracer = new List<string>();
            // Colours are int values passed straight to EA colour properties; -1 is used
            // throughout as the default colour.
            int greyColor = 0x00c0c0c0;
            int lightGreyColor = 0x00f5f5f5;
            int greenColor = 0x0032cd32;
            string strCancelledMsg = "Process CANCELLED";

            try {
                XmlDocument xmlDoc1 = new XmlDocument();
                XmlDocument xmlDoc2 = new XmlDocument();
                // The same formatted row selector is used for both hyperlink queries.
                string selectionColumn = QueryManager.Instance.dbmsManager.formatColumnName("//Row");

                // Each query looks up hyperlink rows on this diagram and package that match one
                // compare value; the hyperlink's target diagram ID and its instance ID are read
                // from the returned row below.
                xmlDoc1.LoadXml(QueryManager.Instance.getDiagramHyperlinks(repository, diagram.DiagramID, diagram.PackageID, linkCompareValue1));
                xmlDoc2.LoadXml(QueryManager.Instance.getDiagramHyperlinks(repository, diagram.DiagramID, diagram.PackageID, linkCompareValue2));
                XmlNodeList nodeList1 = xmlDoc1.SelectNodes(selectionColumn);
                XmlNodeList nodeList2 = xmlDoc2.SelectNodes(selectionColumn);

                string msgText = "";
                executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] START");
                // Exactly one matching hyperlink per value is required; zero or several matches
                // for either value fall through to the instructions message at the end of this
                // branch.
                if (nodeList1.Count == 1 && nodeList2.Count == 1) {
                    executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] Valid diagram hyperlink elements found");

                    if (ct.IsCancellationRequested) {
                        LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                        executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + strCancelledMsg);
                        return executionTracer;
                    }

                    // PDATA1 is read as the target diagram ID; a non-numeric value makes int.Parse
                    // throw below, which the outer catch logs and shows.
                    string str1 = nodeList1[0].SelectNodes(QueryManager.Instance.dbmsManager.formatColumnName("PDATA1")).Item(0).InnerText;
                    string str2 = nodeList2[0].SelectNodes(QueryManager.Instance.dbmsManager.formatColumnName("PDATA1")).Item(0).InnerText;
                    LoggerManager.Instance.DebugWriteLn("Hyperlink 1: Diag ID= " + str1 + ", Hyperlink 2: Diag ID= " + str2);

                    if (str1 != null && str2 != null) {
                        // An ID of zero or less means no target diagram, which produces the
                        // cannot-open error in the else branch.
                        if (int.Parse(str1) > 0 && int.Parse(str2) > 0) {
                            // Compare elements pointed by the hyperlinks in the diagram

                            // Get border, font and background colors from the hyperlink elements
                            int defaultColor = -1;
                            // Starting colours: diagram 1 defaults to grey border and font with a
                            // light grey background, diagram 2 to a green border with default font
                            // and background. The hyperlink objects can override these.
                            int border1 = greyColor;
                            int font1 = greyColor;
                            int background1 = lightGreyColor;
                            int border2 = greenColor;
                            int font2 = -1;
                            int background2 = -1;
                            // Counts how many of the two hyperlink objects have been found so the
                            // scan can stop once both are seen.
                            int ctrlLinkCompare = 0;
                            //loop through all the diagram objects searching for the Hyperlink element to extract the colors
                            foreach (EA.DiagramObject diagramObject in diagram.DiagramObjects)
                            {
                                // The hyperlink instance IDs are parsed again on every iteration;
                                // the first branch wins if both hyperlinks share an instance ID.
                                if (ct.IsCancellationRequested) {
                                    executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + strCancelledMsg);
                                    return executionTracer;
                                }
                                else if (diagramObject.InstanceID == int.Parse(nodeList1[0].SelectNodes(QueryManager.Instance.dbmsManager.formatColumnName("Instance_ID")).Item(0).InnerText))
                                {
                                    // A colour is taken from hyperlink 1 only when it is set, that
                                    // is above -1, so a hyperlink left at default colours keeps
                                    // the grey scheme. Example: border -1, font 255 gives border1
                                    // grey and font1 255.
                                    if (diagramObject.BorderColor > -1) {
                                        border1 = diagramObject.BorderColor;
                                    }
                                    if (diagramObject.FontColor > -1) {
                                        font1 = diagramObject.FontColor;
                                    }
                                    if (diagramObject.BackgroundColor > -1) {
                                        background1 = diagramObject.BackgroundColor;
                                    }
                                    ctrlLinkCompare++;
                                }
                                else if (diagramObject.InstanceID == int.Parse(nodeList2[0].SelectNodes(QueryManager.Instance.dbmsManager.formatColumnName("Instance_ID")).Item(0).InnerText))
                                {
                                    // Same override rule for hyperlink 2, whose defaults are green
                                    // border and default font and background.
                                    if (diagramObject.BorderColor > -1) {
                                        border2 = diagramObject.BorderColor;
                                    }
                                    if (diagramObject.FontColor > -1) {
                                        font2 = diagramObject.FontColor;
                                    }
                                    if (diagramObject.BackgroundColor > -1) {
                                        background2 = diagramObject.BackgroundColor;
                                    }
                                    ctrlLinkCompare++;
                                }
                                // Stops scanning as soon as both hyperlink objects have been
                                // matched.
                                if (ctrlLinkCompare > 1) {
                                    break;
                                }
                            }

                            // Diagram 1 log colors, A.K.A old
                            msgText = "Diagram 1 border: "; 
                            // Colours that still equal their starting value are logged by name and
                            // others as raw integers, so the trace shows whether the hyperlink
                            // overrode them.
                            if (border1 == defaultColor) {
                                msgText += "default";
                            }
                            else if (border1 == greyColor) {
                                msgText += "grey";
                            }
                            else {
                                msgText += border1;
                            }
                            msgText += ", font: ";
                            if (font1 == defaultColor) {
                                msgText += "default";
                            }
                            else if (font1 == greyColor) {
                                msgText += "grey";
                            }
                            else {
                                msgText += font1;
                            }
                            msgText += ", background: ";
                            if (background1 == defaultColor) {
                                msgText += "default";
                            }
                            else if (background1 == lightGreyColor) {
                                msgText += "light grey";
                            }
                            else {
                                msgText += background1;
                            }
                            executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + msgText);
                            
                            // Diagram 2 log colors, A.K.A new
                            msgText = "Diagram 2 border: ";
                            // For diagram 2 only the green border has a named form; font and
                            // background are either "default" or the raw number.
                            if (border2 == defaultColor) {
                                msgText += "default";
                            }
                            else if (border2 == greenColor) {
                                msgText += "green";
                            }
                            else {
                                msgText += border2;
                            }
                            msgText += ", font: ";
                            if (font2 == defaultColor) {
                                msgText += "default";
                            }
                            else  {
                                msgText += font2;
                            }
                            msgText += ", background: ";
                            if (background2 == defaultColor) {
                                msgText += "default";
                            }
                            else {
                                msgText += background2;
                            }
                            executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + msgText);

                            // Load hyperlink diagram objects: X = old, Y = new
                            try {
                                // The hyperlinks' target diagrams: X is diagram 1 and Y is diagram
                                // 2.
                                EA.Diagram xDiagram = repository.GetDiagramByID(int.Parse(str1));
                                EA.Diagram yDiagram = repository.GetDiagramByID(int.Parse(str2));
                                Dictionary<string, EA.DiagramObject> dictDiagramXGUID = new Dictionary<string, EA.DiagramObject>();
                                Dictionary<string, EA.DiagramObject> dictDiagramYGUID = new Dictionary<string, EA.DiagramObject>();
                                
                                executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] Analysing diagram 1 content [" + xDiagram.Name + "]");
                                // Builds a map from element GUID to diagram object for X. An
                                // element shown twice on the same diagram keeps only its last
                                // object.
                                foreach (EA.DiagramObject xDiagramObject in xDiagram.DiagramObjects)
                                {
                                    if (ct.IsCancellationRequested) {
                                        executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + strCancelledMsg);
                                        LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                                        return executionTracer;
                                    }
                                    EA.Element element = repository.GetElementByID(xDiagramObject.ElementID);
                                    // Grab the client diagram objects, excluding notes and text boxes
                                    if (! EA_ObjectType_BrowserNotVisible.IsDefined(typeof(EA_ObjectType_BrowserNotVisible), element.Type)) {
                                        dictDiagramXGUID[element.ElementGUID] = xDiagramObject;
                                    }
                                }
                                // Returns before anything is created if diagram 1 has no
                                // comparable elements.
                                if (dictDiagramXGUID.Count == 0) {
                                    executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] ERROR - Diagram 1 doesn't have any element to compare.");
                                    return executionTracer;
                                }
                                
                                executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] Analysing diagram 2 content [" + yDiagram.Name + "]");
                                foreach (EA.DiagramObject yDiagramObject in yDiagram.DiagramObjects)
                                {
                                    if (ct.IsCancellationRequested) {
                                        executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + strCancelledMsg);
                                        return executionTracer;
                                    }
                                    EA.Element element = repository.GetElementByID(yDiagramObject.ElementID);
                                    // Grab the client diagram objects, excluding notes and text boxes
                                    if (! EA_ObjectType_BrowserNotVisible.IsDefined(typeof(EA_ObjectType_BrowserNotVisible), element.Type)) {
                                        // Same GUID map for diagram 2, with the same exclusion and
                                        // last-object-wins rule.
                                        dictDiagramYGUID[element.ElementGUID] = yDiagramObject;
                                    }
                                }
                                if (dictDiagramYGUID.Count == 0) {
                                    executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] ERROR - Diagram 2 doesn't have any element to compare.");
                                    return executionTracer;
                                }

                                // Counts GUIDs present in both maps; with no overlap the method
                                // stops before the result diagram is created.
                                int samenessCounter = 0;
                                foreach (string elemXGUID in dictDiagramXGUID.Keys) {
                                    if (ct.IsCancellationRequested) {
                                        executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + strCancelledMsg);
                                        return executionTracer;
                                    }
                                    if (dictDiagramYGUID.ContainsKey(elemXGUID)) {
                                        samenessCounter++;
                                    }
                                }
                                if (samenessCounter == 0) {
                                    executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] ERROR - Diagrams 1 and 2 don't have any elements in common.");
                                    return executionTracer;
                                }
                                // Example: X holds A, B, C and Y holds B, C, D, so the count is 2.
                                executionTracer.Add($"[{DateTime.Now.ToString("HH:mm:ss")}] Number of common elements found: {samenessCounter}");
                                
                                // Create result diagram
                                EA.Package pkg = repository.GetPackageByID(diagram.PackageID);
                                // The result diagram goes into the package of the diagram holding
                                // the hyperlinks, takes X's diagram type, and gets a name suffixed
                                // with the current date and time down to the second.
                                Object objDiag = pkg.Diagrams.AddNew("sytaZo Compare Results " + DateTime.Now.ToString("yyyyMMdd-HHmmss"), xDiagram.Type);
                                // The stereotype is copied from X and saved with Update before any
                                // objects are added.
                                EA.Diagram diagramCompare = (EA.Diagram)objDiag;
                                diagramCompare.Stereotype = xDiagram.Stereotype;
                                diagramCompare.Update();
                                executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] Comparison result diagram created: '" + diagramCompare.Name + "'");

                                // Connectors in X and Y diagrams, separated by routes
                                Dictionary<string, EA.DiagramLink> xRoutes = new Dictionary<string, EA.DiagramLink>();
                                Dictionary<string, EA.DiagramLink> yRoutes = new Dictionary<string, EA.DiagramLink>();

                                foreach (EA.DiagramLink link in xDiagram.DiagramLinks) {
                                    if (ct.IsCancellationRequested) {
                                        executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + strCancelledMsg);
                                        return executionTracer;
                                    }
                                    if (! link.IsHidden) {
                                        EA.Connector connector = repository.GetConnectorByID(link.ConnectorID);
                                        // Dictionary.Add throws if the same connector appears in
                                        // two visible links of one diagram, and the inner catch
                                        // then ends the compare after the result diagram was
                                        // created.
                                        xRoutes.Add(connector.ConnectorGUID, link);
                                    }
                                }

                                foreach (EA.DiagramLink link in yDiagram.DiagramLinks) {
                                    if (ct.IsCancellationRequested) {
                                        executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + strCancelledMsg);
                                        return executionTracer;
                                    }
                                    if (! link.IsHidden) {
                                        EA.Connector connector = repository.GetConnectorByID(link.ConnectorID);
                                        yRoutes.Add(connector.ConnectorGUID, link);
                                    }
                                }

                                // Start the comparison ...
                                
                                // Step 1: we compare the diagram objects to get all the sameness, newness and oldness differences
                                executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] Running the comparison with diagram objects...");
                                // Objects are placed by GUID class: common elements use Y's object
                                // and geometry with all default colours, X-only elements use
                                // diagram 1 colours, and Y-only elements use diagram 2 colours.
                                // Every copy is shifted right by 230 so the legend fits on the
                                // left.
                                foreach (string elemXGUID in dictDiagramXGUID.Keys)  {
                                    if (ct.IsCancellationRequested) {
                                        executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + strCancelledMsg);
                                        return executionTracer;
                                    }
                                    // The looked-up element is not used by either branch below.
                                    EA.Element element = repository.GetElementByGuid(elemXGUID);

                                    // diagram 1 object exists in diagram2?
                                    if (dictDiagramYGUID.ContainsKey(elemXGUID)) {
                                        // big sames - elements exist in both diagrams with same GUID
                                        InitDiagObject(repository, dictDiagramYGUID[elemXGUID], diagramCompare, defaultColor, defaultColor, defaultColor, 0, 230);
                                    }
                                    else {
                                        // oldness
                                        InitDiagObject(repository, dictDiagramXGUID[elemXGUID], diagramCompare, border1, font1, background1, 0, 230);
                                    }
                                }

                                // diagram 2 objects not exists in D1 -> newness
                                foreach (string elemYGUID in dictDiagramYGUID.Keys) {
                                    if (ct.IsCancellationRequested) {
                                        executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + strCancelledMsg);
                                        return executionTracer;
                                    }
                                    EA.Element element = repository.GetElementByGuid(elemYGUID);
                                    // Only Y-only GUIDs are added here, because common GUIDs were
                                    // already placed from Y's object in the first loop.
                                    if ( ! dictDiagramXGUID.ContainsKey(elemYGUID)) {
                                        InitDiagObject(repository, dictDiagramYGUID[elemYGUID], diagramCompare, border2, font2, background2, 0, 230);
                                    }
                                }

                                // Step 2: we compare the diagram links to get all the sameness, newness and oldness differences
                                executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] Running the comparison with diagram links...");

                                // comparison - channels routes
                                foreach (string connectorGUID in xRoutes.Keys) {
                                    if (ct.IsCancellationRequested) {
                                        executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + strCancelledMsg);
                                        return executionTracer;
                                    }
                                    // Looks up the connector so its numeric ID can be matched
                                    // against the links already on the result diagram.
                                    EA.Connector connector = repository.GetConnectorByGuid(connectorGUID);

                                    // DiagramY doesn't has the XRouteGUID linkage && XRouteGUID doesn't have the DiagramY linkage
                                    if ( ! yRoutes.ContainsKey(connectorGUID)) {
                                        // Paint the connectorX as LinExist_Diag1_Route1_border
                                        foreach (EA.DiagramLink link in diagramCompare.DiagramLinks) {
                                            if (link.ConnectorID == connector.ConnectorID) {
                                                link.LineColor = border1;
                                                link.Update();
                                                // Stops after the first matching link, so only one
                                                // link per connector is recoloured.
                                                break;
                                            }
                                        }
                                    }
                                }
                                    
                                // Mirror pass: connectors only in Y are painted with diagram 2's
                                // border colour.
                                foreach (string connectorGUID in yRoutes.Keys) {
                                    if (ct.IsCancellationRequested) {
                                        executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + strCancelledMsg);
                                        return executionTracer;
                                    }
                                    EA.Connector connector = repository.GetConnectorByGuid(connectorGUID);
                                    // DiagramX doesn't has the YRouteGUID linkage && YRouteGUID doesn't have the XDiagram linkage
                                    if ( ! xRoutes.ContainsKey(connectorGUID)) {
                                        // Paint the connectorX as LinNew_Diag2_Route1_border
                                        foreach (EA.DiagramLink link in diagramCompare.DiagramLinks) {
                                            if (link.ConnectorID == connector.ConnectorID) {
                                                link.LineColor = border2;
                                                link.Update();
                                                break;
                                            }
                                        }
                                    }
                                }
                                        
                                // Step 3: Legend
                                executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] Creating the diagram legend");
                                // The legend text has one entry for X-only elements, one for
                                // Y-only elements, one for X-only connectors and one for Y-only
                                // connectors, plus a title, filled with the colours chosen above
                                // so the legend matches the painted objects.
                                SytaZoElement elements = new SytaZoElement();
                                string text = $"@PROP=@NAME=Elements in Diagram 1 only [DELETED]@ENDNAME;@TYPE=LEGEND_OBJECTSTYLE@ENDTYPE;@VALU=#Back_Ground_Color#={background1};#Pen_Color#={border1};#Pen_Size#=1;#Legend_Type#=LEGEND_OBJECTSTYLE;@ENDVALU;@PRMT=0@ENDPRMT;@ENDPROP;@PROP=@NAME=Elements in Diagram 2 only [NEW]@ENDNAME;@TYPE=LEGEND_OBJECTSTYLE@ENDTYPE;@VALU=#Back_Ground_Color#={background2};#Pen_Color#={border2};#Pen_Size#=1;#Legend_Type#=LEGEND_OBJECTSTYLE;@ENDVALU;@PRMT=1@ENDPRMT;@ENDPROP;@PROP=@NAME=Connectors in Diagram 1 only [DELETED]@ENDNAME;@TYPE=LEGEND_LINESTYLE@ENDTYPE;@VALU=#Back_Ground_Color#=16777215;#Pen_Color#={border1};#Pen_Size#=1;#Legend_Type#=LEGEND_LINESTYLE;@ENDVALU;@PRMT=0@ENDPRMT;@ENDPROP;@PROP=@NAME=Connectors in Diagram 2 only [NEW]@ENDNAME;@TYPE=LEGEND_LINESTYLE@ENDTYPE;@VALU=#Back_Ground_Color#=16777215;#Pen_Color#={border2};#Pen_Size#=1;#Legend_Type#=LEGEND_LINESTYLE;@ENDVALU;@PRMT=1@ENDPRMT;@ENDPROP;@PROP=@NAME=sytaZo Diagram Compare Legend@ENDNAME;@TYPE=LEGEND_STYLE_SETTINGS@ENDTYPE;@VALU=#TITLE#=sytaZo Diagram Compare Legend;@ENDVALU;@PRMT=@ENDPRMT;@ENDPROP;";
                                // The legend occupies x from 10 to 230, the same width as the 230
                                // right shift applied to every copied object, so the two do not
                                // overlap.
                                elements.createDiagramLegend(repository, diagramCompare, diagramCompare.Name+" Legend", text, true, "l=10; r=230; t=-10; b=-140;");
                                // Adds a reference element just below the legend; its top of -144
                                // starts under the legend's bottom of -140.
                                elements.addSytazoReference(repository, diagramCompare, "http://www.diagram-tools.example/en/compare-diagrams?orig=addin", "Generated by sytaZo | www.diagram-tools.example", "l=10; r=210; t=-144; b=-164;");
                                elements = null;
                                
                                // Final step: visualise the diagram
                                executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] Finished: opening the results diagram '"+ diagramCompare.Name +"'");
                                // Reloads the link collection so recoloured links are current
                                // before the diagram is opened.
                                diagramCompare.DiagramLinks.Refresh();
                                repository.OpenDiagram(diagramCompare.DiagramID);
                                executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] END");
                                // A cancellation seen only at this point still appends the
                                // cancelled line after END; the diagram has already been built and
                                // opened.
                                if (ct.IsCancellationRequested) {
                                    executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + strCancelledMsg);
                                    return executionTracer;
                                }
                            }
                            catch (Exception excep) {
                                // Any failure while loading or building the diagrams is logged and
                                // shown, and the trace so far is returned; a partly built result
                                // diagram stays in the package.
                                LoggerManager.Instance.WriteException(excep);
                                MsgBox.Instance.showExceptionMsgBox(excep);
                                return executionTracer;
                            }
                        }
                        else {
                            // Covers hyperlinks whose diagram ID is zero or negative.
                            executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] ERROR - Cannot open the diagrams related with at least one hyperlink element");
                            return executionTracer;
                        }
                    }
                    else {
                        executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] ERROR - Cannot open the diagrams related with at least one hyperlink element");
                        return executionTracer;
                    }
                }
                else {
                    // Shown when either compare value matches no hyperlink or more than one; it
                    // tells the user to set each hyperlink's Alias to its compare value.
                    executionTracer.Add("[" + DateTime.Now.ToString("HH:mm:ss") + "] ERROR - Diagram Compare requires to create a hyperlink to each diagram:"+ Environment.NewLine 
                                                +"  1- Create a hyperlink to the first diagram and set its Alias to "+ linkCompareValue1 + Environment.NewLine 
                                                +"  2- Create a hyperlink to the second diagram and set its Alias to "+ linkCompareValue2);
                    return executionTracer;
                }
            }
            catch (Exception e) {
                // Outer net for errors before the diagrams are loaded, such as malformed query XML
                // or a non-numeric hyperlink field.
                LoggerManager.Instance.WriteException(e);
                MsgBox.Instance.showExceptionMsgBox(e);
            }
            return executionTracer;
        }

       /// <summary>
       /// Copies one source diagram object into the result diagram at its original position shifted
       /// by the given offsets, with the given colours; -1 for a colour means default. The object
       /// is saved once to create it and again after geometry and colours are set.
       /// </summary>
       private void InitDiagObject(EA.Repository repository, EA.DiagramObject diagObject, EA.Diagram resultDiagram, int borderColor, int fontColor, int backgroundColor, int topOffset, int rightOffset) {
            // push the diagramObject in the resultant diagram
            Object tmpNewDiagramObject = resultDiagram.DiagramObjects.AddNew("", "");
            // Element, sequence, style and text alignment are copied, and Update saves the new
            // object before the source geometry is read.
            EA.DiagramObject newDiagramObject = (EA.DiagramObject)tmpNewDiagramObject;
            newDiagramObject.ElementID = diagObject.ElementID;
            newDiagramObject.Sequence = diagObject.Sequence;
            newDiagramObject.Style = diagObject.Style;
            newDiagramObject.TextAlign = diagObject.TextAlign;
            newDiagramObject.Update();

            XmlDocument diagramObjectDoc = new XmlDocument();
            String selectionColumn = QueryManager.Instance.dbmsManager.formatColumnName("//Row");
            // The source object's rectangle comes from a query on the repository tables rather
            // than from the object's own properties.
            diagramObjectDoc.LoadXml(QueryManager.Instance.getDiagramObjectDetails(repository, diagObject));
            XmlNodeList nodeList = diagramObjectDoc.SelectNodes(selectionColumn);
            
            // The XPath starts with //, so each coordinate is the first matching node anywhere in
            // the document; the query must return at least one row or nodeList[0] fails.
            int rectangleTop    = int.Parse(nodeList[0].SelectSingleNode(QueryManager.Instance.dbmsManager.formatColumnName("//RectTop")).InnerText);
            int rectangleBottom = int.Parse(nodeList[0].SelectSingleNode(QueryManager.Instance.dbmsManager.formatColumnName("//RectBottom")).InnerText);
            int rectangleRight   = int.Parse(nodeList[0].SelectSingleNode(QueryManager.Instance.dbmsManager.formatColumnName("//RectRight")).InnerText);
            int rectangleLeft   = int.Parse(nodeList[0].SelectSingleNode(QueryManager.Instance.dbmsManager.formatColumnName("//RectLeft")).InnerText);

            // Top and bottom move by topOffset, left and right by rightOffset. Example: a source
            // left of 100 and right of 200 with rightOffset 230 gives 330 and 430; with topOffset
            // 0 the vertical position is unchanged.
            newDiagramObject.top    = rectangleTop + topOffset;
            newDiagramObject.bottom = rectangleBottom + topOffset;
            newDiagramObject.right  = rectangleRight + rightOffset;
            newDiagramObject.left   = rectangleLeft + rightOffset;
            newDiagramObject.BorderColor = borderColor;
            newDiagramObject.FontColor = fontColor;
            newDiagramObject.BackgroundColor = backgroundColor;
            // This second Update stores the geometry and colours set after the first save.
            newDiagramObject.Update();
        }

        /// <summary>
        /// Builds the diagram's path from SytaZoPackage.getFullPath of its owning package, then a
        /// backslash and the diagram name. Example: a package path of Model\Logical and a diagram
        /// named Main give Model\Logical\Main.
        /// </summary>
        public String getFullPath(EA.Repository repository, EA.Diagram diag) {
            EA.Package package = repository.GetPackageByID(diag.PackageID);
            SytaZoPackage myPackage = new SytaZoPackage();
            return myPackage.getFullPath(repository, package) +"\\"+ diag.Name;
        }
    }
}
