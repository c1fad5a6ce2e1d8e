/*
 * Assigns SysML part stereotypes from a block-to-part mapping, or clears part stereotypes, over a
 * package tree, one element or one diagram. getSysMLIBDStereotypeMappings builds the mapping from
 * diagrams of a given stereotype. Each update or clear overload first collects (stereotype, part)
 * tuples through populateListwithSysMLParts and then applies them with
 * updateSysMLElementsStereotypes or clearSysMLElementsStereotypes. Nested packages, whether
 * reached as child packages or as Package elements, are handled by recursive calls with their own
 * lists. Cancellation checks return quietly rather than throwing.
 */
using sytazo.common;
using sytazo.tools.logger;
using sytazo.tools.sql;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Threading;

namespace sytazo.app.sysml
{
    class SysMLLookup : ISysML
    {
        /// <summary>
        /// Passed as the action argument so that populateListwithSysMLParts knows whether a nested
        /// Package element should be updated or cleared.
        /// </summary>
        private const string updateAction = "update";
        private const string clearAction = "clear";

        /// <summary>
        /// Keys are the stereotypes of Block or Class elements shown on the diagrams; values are
        /// the Part elements they reach through a Dependency connector's supplier end. The first
        /// part found for a stereotype wins: blocks stereotyped X depending on P1 and then P2 map X
        /// to P1. No matching diagrams give an empty dictionary.
        /// </summary>
        public Dictionary<string, EA.Element> getSysMLIBDStereotypeMappings(EA.Repository repository, string diagramStereotype)
        {
            Dictionary<string, EA.Element> sysmlLookup = new Dictionary<string, EA.Element>();
            LoggerManager.Instance.DebugWriteLn("Start retrieving SysML IBD mappings");
            XmlDocument xmldoc = new XmlDocument();

            string xmlQuery = QueryManager.Instance.getDiagramGuidByStereotype(repository, diagramStereotype);
            xmldoc.LoadXml(xmlQuery);

            String myTag = QueryManager.Instance.dbmsManager.formatColumnName("//ea_guid");
            XmlNodeList myNodes = xmldoc.SelectNodes(myTag);
            LoggerManager.Instance.DebugWriteLn(String.Format("GetSysmLMapping.Count = {0}", myNodes.Count));
            if (myNodes.Count > 0)
            {
                // Create Temp IBD Lookup
                for (int i = 0; i < myNodes.Count; i++)
                {
                    // Each Row's ea_guid text is loaded as a diagram, and every element placed on
                    // it is inspected.
                    EA.Diagram diag = (EA.Diagram)repository.GetDiagramByGuid(myNodes[i].InnerText);
                    LoggerManager.Instance.DebugWriteLn("Analyzing diagram = " + diag.Name + " " + diag.DiagramGUID);
                    foreach (EA.DiagramObject dObj in diag.DiagramObjects)
                    {
                        EA.Element obj = repository.GetElementByID(dObj.ElementID);
                        // An element qualifies by metatype Block or Class, or by type Class.
                        if (obj.MetaType.Equals("Block") || obj.MetaType.Equals("Class") || obj.Type.Equals("Class"))
                        {
                            LoggerManager.Instance.DebugWriteLn("Found " + obj.Name + " metatype = " + obj.MetaType + " type = " + obj.Type);
                            foreach (EA.Connector conn in obj.Connectors)
                            {
                                if (conn.MetaType.Equals("Dependency"))
                                {
                                    EA.Element linkedElt = repository.GetElementByID(conn.SupplierID);
                                    LoggerManager.Instance.DebugWriteLn(String.Format("Found linked element --{0}-- metatype = {1} type = {2}", linkedElt.Name, linkedElt.MetaType, linkedElt.Type.Equals("Part")));
                                    // Only a supplier that is a Part by metatype or by type is
                                    // recorded.
                                    if (linkedElt.MetaType.Equals("Part") || linkedElt.Type.Equals("Part"))
                                    {
                                        if (!sysmlLookup.ContainsKey(obj.Stereotype))
                                        {
                                            sysmlLookup.Add(obj.Stereotype, linkedElt);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return sysmlLookup;
        }

        /// <summary>
        /// Parts in this package's own elements are collected first; child packages are then
        /// processed completely through recursion, each with its own list, before this package's
        /// list is applied, so deeper packages are updated first. A cancellation returns before the
        /// local list is applied.
        /// </summary>
        public void updateSysMLstereotypes(EA.Repository repository, EA.Package pkg, Dictionary<string, EA.Element> mapping, CancellationToken ct)
        {
            List<Tuple<string, EA.Element>> eltList = new List<Tuple<string, EA.Element>>();

            foreach (EA.Element elt in pkg.Elements)
            {
                populateListwithSysMLParts(repository, elt, eltList, mapping, updateAction, ct);

                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return;
                }
            }


            foreach (EA.Package child in pkg.Packages)
            {
                updateSysMLstereotypes(repository, child, mapping, ct);

                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return;
                }
            }

            updateSysMLElementsStereotypes(repository, eltList, mapping, ct);
        }


        /// <summary>
        /// Collects and updates the parts reachable from one element.
        /// </summary>
        public void updateSysMLstereotypes(EA.Repository repository, EA.Element elt, Dictionary<string, EA.Element> mapping, CancellationToken ct)
        {
            List<Tuple<string, EA.Element>> eltList = new List<Tuple<string, EA.Element>>();

            populateListwithSysMLParts(repository, elt, eltList, mapping, updateAction, ct);

            updateSysMLElementsStereotypes(repository, eltList, mapping, ct);
        }

        /// <summary>
        /// Collects parts from every element on the diagram into one list, then applies the mapping
        /// once.
        /// </summary>
        public void updateSysMLstereotypes(EA.Repository repository, EA.Diagram diag, Dictionary<string, EA.Element> mapping, CancellationToken ct)
        {
            List<Tuple<string, EA.Element>> eltList = new List<Tuple<string, EA.Element>>();

            foreach (EA.DiagramObject diagElt in diag.DiagramObjects)
            {
                EA.Element elt = repository.GetElementByID(diagElt.ElementID);
                populateListwithSysMLParts(repository, elt, eltList, mapping, updateAction, ct);
            }

            updateSysMLElementsStereotypes(repository, eltList, mapping, ct);
        }

        /// <summary>
        /// Same order as the package update (local collection, child recursion, then apply), with a
        /// null mapping because clearing does not read it, and no cancellation checks in these
        /// loops.
        /// </summary>
        public void clearPartStereotypes(EA.Repository repository, EA.Package pkg, CancellationToken ct)
        {
            List<Tuple<string, EA.Element>> eltList = new List<Tuple<string, EA.Element>>();

            foreach (EA.Element elt in pkg.Elements)
            {
                // dummy map to ensure signature compatibilty for elements rendering
                populateListwithSysMLParts(repository, elt, eltList, null, clearAction, ct);
            }


            foreach (EA.Package child in pkg.Packages)
            {
                clearPartStereotypes(repository, child, ct);
            }

            clearSysMLElementsStereotypes(repository, eltList, ct);
        }

        public void clearPartStereotypes(EA.Repository repository, EA.Element elt, CancellationToken ct)
        {
            List<Tuple<string, EA.Element>> eltList = new List<Tuple<string, EA.Element>>();

            populateListwithSysMLParts(repository, elt, eltList, null, clearAction, ct);

            clearSysMLElementsStereotypes(repository, eltList, ct);
        }

        public void clearPartStereotypes(EA.Repository repository, EA.Diagram diag, CancellationToken ct)
        {
            List<Tuple<string, EA.Element>> eltList = new List<Tuple<string, EA.Element>>();

            foreach (EA.DiagramObject diagElt in diag.DiagramObjects)
            {
                EA.Element elt = repository.GetElementByID(diagElt.ElementID);
                populateListwithSysMLParts(repository, elt, eltList, null, clearAction, ct);
            }

            clearSysMLElementsStereotypes(repository, eltList, ct);
        }

        public void renderTestPostConditions(EA.Repository repository, EA.Package pkg, 
            List<Tuple<string, EA.Element>> postConditions )
        {
        }

        /// <summary>
        /// Dispatches on metatype. A Block's child elements are scanned for Parts; a Part is listed
        /// with the stereotype of the element whose GUID its indexer value 0 holds, then its
        /// children are scanned; a Package element is processed as a package through the update or
        /// clear method chosen by action. Other metatypes add nothing. Outside render mode a part
        /// is listed at most once, matched by ElementID.
        /// </summary>
        private void populateListwithSysMLParts(EA.Repository repository, EA.Element e,
            List<Tuple<string, EA.Element>> eltList, Dictionary<string, EA.Element> mapping, 
            string action, CancellationToken ct)
        {
            if (e.MetaType.Equals("Block"))
            {
                foreach (EA.Element subElt in e.Elements)
                {
                    if (subElt.MetaType.Equals("Part"))
                    {
                        // In "render" mode a part is listed with an empty stereotype unless a
                        // "tstResult" tuple with the same PropertyType is already present;
                        // Contains compares the tuple's items with Equals.
                        if (action == "render")
                        {
                            bool testPartFound = false;
                            foreach (Tuple<string, EA.Element> t in eltList)
                            {
                                if (t.Item1 == "tstResult" && t.Item2.PropertyType == subElt.PropertyType)
                                {
                                    testPartFound=true;
                                }
                            }
                            // not found, we get the dependent element and add it to the list to render
                            if (!testPartFound)
                            {
                             if (!eltList.Contains(Tuple.Create("", subElt)))
                             {
                                    eltList.Add(Tuple.Create("", subElt));
                             }
                            }
                        }
                        else
                        {
                            // The referenced element is looked up by the GUID in the part's
                            // indexer value 0, and the tuple is added only when that lookup gives
                            // a positive ElementID.
                            if (subElt[0].Length > 0)
                            {
                                EA.Element tmpElt = repository.GetElementByGuid(subElt[0]);
                                if (tmpElt.ElementID > 0)
                                {
                                    if (!eltList.Exists(t => t.Item2.ElementID == subElt.ElementID))
                                    {
                                        eltList.Add(Tuple.Create<string, EA.Element>(tmpElt.Stereotype, subElt));
                                    }
                                }
                            }
                            // This runs for each Part child and recurses into all of the block's
                            // children, so children can be visited more than once; the ElementID
                            // check keeps each part in the list once.
                            foreach (EA.Element e1 in e.Elements)
                            {
                                populateListwithSysMLParts(repository, e1, eltList, mapping, action, ct);
                            }
                        }

                    }

                    // Checked after each child, so a cancellation stops the block scan part-way
                    // and leaves the list partly filled.
                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                        return;
                    }
                }
            }
            else if (e.MetaType.Equals("Part"))
            {
                if (e[0].Length > 0)
                {
                    EA.Element parentElt = repository.GetElementByGuid(e[0]);

                    if (parentElt.ElementID > 0)
                    {
                        if (!eltList.Exists(t => t.Item2.ElementID == e.ElementID))
                        {
                            eltList.Add(Tuple.Create<string, EA.Element>(parentElt.Stereotype, e));
                        }
                    }

                    foreach (EA.Element e1 in e.Elements)
                    {
                        populateListwithSysMLParts(repository, e1, eltList, mapping, action, ct);
                    }
                }
            }
            else if (e.MetaType.Equals("Package"))
            {
                // The package is processed on its own list through the matching recursive call;
                // any other action skips it.
                EA.Package childPkg = repository.GetPackageByGuid(e.ElementGUID);

                if (action == updateAction)
                {
                    updateSysMLstereotypes(repository, childPkg, mapping, ct);
                }
                else if (action == clearAction)
                {
                    clearPartStereotypes(repository, childPkg, ct);
                }
            }
        }




        /// <summary>
        /// For each tuple whose stereotype is a mapping key, the part takes the stereotype of the
        /// mapped part and is saved; parts that are themselves mapping values are left alone. With
        /// mapping X to P (stereotype S), tuple (X, Q) sets Q's stereotype to S, while tuple (X, P)
        /// leaves P unchanged. Tuples whose stereotype is not a key are only logged.
        /// </summary>
        private void updateSysMLElementsStereotypes(EA.Repository repository, List<Tuple<string, EA.Element>> eltList, Dictionary<string, EA.Element> mapping, CancellationToken ct)
        {

            foreach (Tuple<string, EA.Element> t in eltList)
            {
                LoggerManager.Instance.DebugWriteLn("DEBUG SysMLookup updateSysMLElementsStereotypes stereotype '" + t.Item2.Stereotype + "' Block stereotype " + t.Item1 + " - guid " + t.Item2.ElementGUID);

                if (mapping.ContainsKey(t.Item1) && !mapping.ContainsValue(t.Item2))
                {

                    LoggerManager.Instance.DebugWriteLn(string.Format(" -- found part stereotype {0}", mapping[t.Item1]));
                    t.Item2.Stereotype = mapping[t.Item1].Stereotype;
                    t.Item2.Update();
                }

                LoggerManager.Instance.DebugWriteLn(" -- NEW stereotype " + t.Item2.Stereotype);

                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return;
                }
            }
        }


        /// <summary>
        /// Resets each part's full stereotype list and saves it, then removes the matching xref
        /// entries through QueryManager, stopping quietly on cancellation.
        /// </summary>
        private void clearSysMLElementsStereotypes(EA.Repository repository, List<Tuple<string, EA.Element>> eltList, CancellationToken ct)
        {
            List<int> pkgs = new List<int>();

            foreach (Tuple<string, EA.Element> t in eltList)
            {
                // Read before StereotypeEx is reset, because the old value is what the xref delete
                // needs afterwards.
                String myExternalStereotypes = t.Item2.StereotypeEx;

                LoggerManager.Instance.DebugWriteLn("DEBUG SysMLookup clearSysMLElementsStereotypes on element guid " + t.Item2.ElementGUID + " - name " + t.Item2.Name + " with stereotype " + t.Item2.Stereotype);

                t.Item2.StereotypeEx = null;
                t.Item2.Update();
                QueryManager.Instance.deleteAllAdditionalStereotypesforEltGUIDinXRef(repository, t.Item2.ElementGUID, myExternalStereotypes);

                if (!pkgs.Contains(t.Item2.PackageID))
                {
                    pkgs.Add(t.Item2.PackageID);
                }

                LoggerManager.Instance.DebugWriteLn(" -- NEW stereotype " + t.Item2.Stereotype);

                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return;
                }
            }
        }
    }
}
