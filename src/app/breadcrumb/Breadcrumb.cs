/*
 * Adds "Back to" hyperlinks to a diagram, one for each other diagram that leads to it. Each
 * enabled source is a query whose XML result addLinkingDiagramIfNew reads, collecting diagrams by
 * ID into _linkingDiagrams. The sources are composite elements, package elements (only when the
 * diagram is its package's first root diagram), hyperlinks and navigation cells. Then the diagram
 * itself and the IDs in the PDATA1 values of a further query are dropped. createHyperlinks places
 * one text object per remaining diagram, and a reference note goes below them. The return value is
 * a message for the user, or an empty string when the cancellation token fires at a checkpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Threading;
using EA;

namespace sytazo.app.breadcrumb
{
    /// <summary>
    /// Collected diagrams live in the instance field _linkingDiagrams, which each trail run clears
    /// and refills, so its contents belong to the latest call.
    /// </summary>
    class Breadcrumb : IBreadcrumb
    {
        /*-------------------------------------------------------------------------
        generate Breadcrumb with default settings: 
        - IsCompositeElementsEnabled = true
        - IsPackagesEnabled = true
        - IsHyperlinksEnabled = true
        - IsNavCellsEnabled = true
        -------------------------------------------------------------------------*/
        public string generateBreadcrumbTrail(EA.Repository repository,
            EA.Diagram diagram, CancellationToken ct)
        {
            // Turns all four link sources on.
            return generateBreadcrumbTrail(repository,
                diagram, true, true, true, true, ct);
        }

        /*-------------------------------------------------------------------------
        generate Breadcrumb with specified settings
        -------------------------------------------------------------------------*/
        public string generateBreadcrumbTrail(EA.Repository repository, 
            EA.Diagram diagram, 
            bool IsCompositeElementsEnabled,
            bool IsPackagesEnabled,
            bool IsHyperlinksEnabled,
            bool IsNavCellsEnabled, CancellationToken ct)
        {
            // Every completed path overwrites this; a cancelled run returns an empty string
            // directly instead.
            string message = "";
            XmlDocument results;
            // Clearing first keeps diagrams from an earlier run on this instance out of this one.
            _linkingDiagrams.Clear();

            // A locked diagram is not changed at all; the caller only gets the locked message.
            if (!diagram.IsLocked)
            {
                //get this package
                EA.Package diagramPackage = repository.GetPackageByID(diagram.PackageID);

                //find links in objects nested in composite
                if (IsCompositeElementsEnabled == true)
                {
                    results = new XmlDocument();
                    // The query returns XML text, and LoadXml throws if that text isn't
                    // well-formed.
                    results.LoadXml(sytazo.tools.sql.QueryManager.Instance.getobjectAll_DiagramLinkingCompositeElements(repository, diagram));
                    addLinkingDiagramIfNew(repository, results);
                    // Cancellation is checked after each step, and a cancelled run returns an
                    // empty string rather than a message.
                    if (ct.IsCancellationRequested) return "";
                }

                //find diagrams linking packages
                if (IsPackagesEnabled == true)
                {
                    //first check if this is a package root diagram - first diagram - don't return if it's not since it could contain links to parent packages
                    bool isFirstDiagramInPackage = false;
                    // A ParentID of 0 means the diagram is not under an element. Only such a
                    // diagram, in a package that has diagrams, can count as first.
                    if ((diagram.ParentID == 0) && (diagramPackage.Diagrams.Count > 0))
                    {
                        // With a single diagram in the package there is nothing to order, so no
                        // query is needed.
                        if (diagramPackage.Diagrams.Count == 1)
                        {
                                isFirstDiagramInPackage = true;
                        }
                        else if (diagramPackage.Diagrams.Count > 1)//need to check if it's at position 1 in root
                        {
                            XmlDocument pkgRootDiags = new XmlDocument();
                            // The query lists the package root's diagrams in browser order, so the
                            // first Diagram_ID node is the top one.
                            pkgRootDiags.LoadXml(sytazo.tools.sql.QueryManager.Instance.getDiagramsfromPackageRootbyBrowserOrder(repository, diagramPackage.PackageID));
                            string xpath = sytazo.tools.sql.QueryManager.Instance.dbmsManager.formatColumnName("//Diagram_ID");
                            XmlNodeList nodes = pkgRootDiags.SelectNodes(xpath);
                            //should have list of diagram objects ordered by browser order
                            if (nodes.Count > 0)
                            {
                                //get diagramid
                                int diagID;
                                // The TryParse result is not checked; a non-numeric value gives 0.
                                Int32.TryParse(nodes[0].InnerText, out diagID);
                                if (diagID == diagram.DiagramID) 
                                {
                                    isFirstDiagramInPackage = true;
                                }
                            }
                        }
                    }
                    if (ct.IsCancellationRequested) return "";
                    // Package links are searched only from the first root diagram; otherwise this
                    // source adds nothing.
                    if (isFirstDiagramInPackage)
                    {
                        //find links in packages that link to a diagram
                        results = new XmlDocument();
                        results.LoadXml(sytazo.tools.sql.QueryManager.Instance.getobjectAll_DiagramLinkingPkgElements(repository, diagram));
                        addLinkingDiagramIfNew(repository, results);
                    }
                    if (ct.IsCancellationRequested) return "";
                }

                //find links in hyperlinks to a diagram
                if (IsHyperlinksEnabled == true)
                {
                    results = new XmlDocument();
                    results.LoadXml(sytazo.tools.sql.QueryManager.Instance.getobjectAll_DiagramLinkingHLinks(repository, diagram));
                    addLinkingDiagramIfNew(repository, results);
                }
                if (ct.IsCancellationRequested) return "";
                //find links in navigation cells to a diagram
                if (IsNavCellsEnabled == true)
                {
                    results = new XmlDocument();
                    results.LoadXml(sytazo.tools.sql.QueryManager.Instance.getobjectAll_DiagramLinkingNavCells(repository, diagram));
                    addLinkingDiagramIfNew(repository, results);
                }

                if (ct.IsCancellationRequested) return "";

                //take list of diagrams linking to this diagram and remove any that already have hyperlink to this diagram
                //or the current diagram itself
                if (_linkingDiagrams.Count > 0)
                {
                    results = new XmlDocument();
                    // The query takes the collected diagrams and the current diagram's ID. Its
                    // PDATA1 values are parsed below as diagram IDs and removed from the list, and
                    // the node list is read before any pruning.
                    results.LoadXml(sytazo.tools.sql.QueryManager.Instance.gethyperlinks_to_diagrams(repository, _linkingDiagrams, diagram.DiagramID.ToString()));
                    string xpath = sytazo.tools.sql.QueryManager.Instance.dbmsManager.formatColumnName("//PDATA1");
                    XmlNodeList xprops = results.SelectNodes(xpath);

                    //remove current diagram from list
                    int i = 1;
                    int index;
                    // i starts at 1 only so the loop runs once. FindIndex returns -1 when nothing
                    // matches, so the loop ends after every occurrence of the current diagram is
                    // gone.
                    while (i >= 0) {
                        i = _linkingDiagrams.FindIndex((EA.Diagram d) => { return d.DiagramID == diagram.DiagramID; });
                        if (i >= 0)
                        {
                            _linkingDiagrams.RemoveAt(i);
                        }
                        if (ct.IsCancellationRequested) return "";
                    }

                    //remove any duplicate entries in linking diagrams, not sure why it could happen in the past
                    List<EA.Diagram> distinctList = _linkingDiagrams
                        .GroupBy(d => d.DiagramID) // Group by DiagramID
                        .Select(grp => grp.FirstOrDefault()) // Get the first diagram in each group
                        .OrderBy(d => d.DiagramID) // Order by DiagramID
                        .ToList();

                    // The grouped copy keeps the first diagram per DiagramID, sorted by ID. That
                    // order sets the top-to-bottom order of the hyperlinks created later.
                    _linkingDiagrams = distinctList;
                    if (ct.IsCancellationRequested) return "";

                    for (i = 0; i < xprops.Count; i++)
                    {
                        int diagID;
                        // A non-numeric PDATA1 value parses to 0, which finds nothing because
                        // addLinkingDiagramIfNew never adds ID 0.
                        Int32.TryParse(xprops[i].InnerText, out diagID);
                        //see if already exists and remove also by index

                        index = _linkingDiagrams.FindIndex((EA.Diagram d) => { return d.DiagramID == diagID; });
                        // Removing only the first match is enough, since the list has already been
                        // deduplicated.
                        if (index >= 0)
                        {
                            _linkingDiagrams.RemoveAt(index);
                        }
                        if (ct.IsCancellationRequested) return "";
                    }

                    if (_linkingDiagrams.Count > 0)
                    {
                        // The wording follows the count; with 3 diagrams the message begins "3
                        // hyperlinks have been generated to the following diagrams: ", then the
                        // bracketed names and the closing sentence follow.
                        if (_linkingDiagrams.Count > 1)
                        {
                            message = _linkingDiagrams.Count.ToString() + " hyperlinks have ";
                        }
                        else
                        {
                            message = "A single hyperlink has ";
                        }
                        message = message + "been generated to the following diagrams: " + Environment.NewLine;
                        message += createHyperlinks(repository, _linkingDiagrams, diagramPackage, diagram);
                        message += "." + Environment.NewLine + "Hyperlinks can be moved, renamed or deleted.";

                        //add note to bottom of diagram - with link to sytaZo to view other utilities 
                        SytaZoElement sytazoElement = new SytaZoElement();
                        // The note sits below the stacked links. With 2 linking diagrams the links
                        // are at t=30 and t=70, vspace is 20 + 2*40 = 100, and the note gets
                        // t=100; b=-120.
                        int vspace = 20 + (_linkingDiagrams.Count * 40);
                        sytazoElement.addSytazoReference(repository, diagram, "http://www.modeltools.example/en/breadcrumb-trail?orig=addin", "Generated by sytaZo | www.modeltools.example", "l=210; r=420; t=" + vspace + "; b=-" + (vspace+20) + ";");
                        // Reloading makes the open diagram show the objects just added.
                        repository.ReloadDiagram(diagram.DiagramID);
                    }
                    // Also reached when the filtering above removed every collected diagram.
                    if (_linkingDiagrams.Count == 0)
                    {
                        message = "There isn't any hyperlink to generate.";
                    }
                }
                else
                {
                    message = "There isn't any hyperlink to generate.";
                }
            }
            else
            {
                message = "This diagram is locked. You need to unlock it.";
            }

            return message;
        }

        //-------------------------------------------------------------------------
        private string createHyperlinks(EA.Repository repository, List<EA.Diagram> linkingDiags,
            EA.Package currentPackage, EA.Diagram diagram)
        {
            // For each linking diagram, adds a Text element to the current package and places it
            // on this diagram, starting at y=30 and moving down 40 units each time. Returns the
            // diagram names in brackets joined by commas, such as "[A], [B]".
            int i = 0;
            int objY = 30;
            string diagnames = "";

            foreach (EA.Diagram d in _linkingDiagrams)
            {
                // The right edge starts at 265 and grows 6 units per character of the name, with
                // 310 as the floor. A 5-character name gives 295, which is raised to 310; a
                // 20-character name gives 385.
                int objwidth = 265 + (6 * repository.GetDiagramByID(d.DiagramID).Name.Length);
                if (objwidth < 310)
                {
                    objwidth = 310;
                }

                //create "Back to" note
                EA.Element textElement = currentPackage.Elements.AddNew("", "Text");
                textElement.Notes = "Back to " + d.Name;
                // Saving the element here is what lets its GUID and ID be used in the next calls.
                textElement.Update();
                // Writes the linking diagram's ID into PData field 1 of the new element, the same
                // PDATA1 column the filtering query reads back.
                sytazo.tools.sql.QueryManager.Instance.updateobjectPData_eaGUID(repository, d.DiagramID.ToString(), textElement.ElementGUID, 1);
                EA.DiagramObject diagObject = diagram.DiagramObjects.AddNew("l=210;r=" + objwidth + ";t=" + objY + ";b=-" + (objY + 10), "");
                // Applies ColourRefType.BLUE under the BFol style key.
                diagObject.Style = "BFol=" + (int)common.ColourRefType.BLUE + ";";
                // Pointing the diagram object at the new element is what shows the text on this
                // diagram; Update then saves it.
                diagObject.ElementID = textElement.ElementID;
                diagObject.Update();

                objY += 40;
                i++;
                diagnames = diagnames + "[" + repository.GetDiagramByID(d.DiagramID).Name + "]";
                // A separator goes after every name except the last.
                if (i < _linkingDiagrams.Count)
                    diagnames += ", ";
            }
            return diagnames;
        }

        //-------------------------------------------------------------------------
        private void addObjectToLinkingDiagram(EA.Repository repository, int objectID)
        {
            // Runs the Diagram_ID values from the query for this object ID through the same
            // duplicate check used for the other sources.
            XmlDocument results = new XmlDocument();
            results.LoadXml(sytazo.tools.sql.QueryManager.Instance.getdiagramobject_diagID_fromObjID(repository, objectID.ToString()));
            addLinkingDiagramIfNew(repository, results);
        }

        //-------------------------------------------------------------------------
        private void addLinkingDiagramIfNew(EA.Repository repository, XmlDocument results)
        {
            EA.Diagram diag;
            // Diagram_ID nodes are read from anywhere in the result, whichever row they sit in.
            string xpath = sytazo.tools.sql.QueryManager.Instance.dbmsManager.formatColumnName("//Diagram_ID");
            XmlNodeList nodes = results.SelectNodes(xpath);

            for (int i = 0; i < nodes.Count; i++)
            {
                int diagID;
                Int32.TryParse(nodes[i].InnerText, out diagID);

                // 0 covers both a stored zero and a value that failed to parse, and is skipped.
                if (diagID > 0)
                {//ignore 0 diagramids
                    diag = repository.GetDiagramByID(diagID);
                    // The check is by DiagramID, so a diagram found by two sources is kept only
                    // once.
                    if (!_linkingDiagrams.Exists(d => d.DiagramID == diag.DiagramID))
                        _linkingDiagrams.Add(diag);
                }
            }
        }


        //-------------------------------------------------------------------------
        private List<EA.Diagram> _linkingDiagrams = new List<EA.Diagram>();

    }
}
