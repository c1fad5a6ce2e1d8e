/*
 * Collects, for a selected connector or element, pairs of diagram ID and object or connector ID
 * that show where it appears in diagrams. Each lookup runs a QueryManager query that returns an
 * XML string, loads it into an XmlDocument, selects column nodes by XPath names built through
 * formatColumnName, and parses each value with int.TryParse, keeping only positive diagram IDs.
 * The element overload fills six caller-owned lists, one for each kind of match: direct placement,
 * classifier rows, diagrams of the element's classifier, image assets, image assets behind a
 * boundary, and item flows. The two fields keep the last classifier and image asset looked up.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EA;
using sytazo.common;
using sytazo.tools.logger;
using sytazo.tools.diagram;
using sytazo.tools.sql;
using sytazo.tools.strings;
using System.Xml;

namespace sytazo.app.findindiagram
{
	class FindInDiagrams : IFindInDiagrams
	{
        /// <summary>
        /// Assigned only when the element has a positive ClassifierID; otherwise it keeps whatever
        /// an earlier call on the same instance stored.
        /// </summary>
        private Element _eltClassifier;
        /// <summary>
        /// Assigned only for Boundary elements while a diagram is current, and may be null when no
        /// image asset is found for the selection.
        /// </summary>
        private Element _imgAsset;

		/// <summary>
		/// Clears the list first, so anything the caller put in it is lost, then adds one (diagram
		/// ID, connector ID) pair per diagram showing the connector. The connector ID is the same
		/// in every pair, so the duplicate check only drops repeated diagram IDs: two rows for
		/// diagram 12 give a single (12, connectorID) entry.
		/// </summary>
		public void PopulateLists(Repository repo, Connector connect, List<Tuple<int, int>> foundDiagramConnectorIDList_Link)
		{
			// Clean lists
			foundDiagramConnectorIDList_Link.Clear();

            string nodeName = QueryManager.Instance.dbmsManager.formatColumnName("//Row");
            // The XPath is passed through formatColumnName rather than used literally, so whatever
            // formatting the DBMS manager applies also reaches these selections.
            string diagramIDColumn = QueryManager.Instance.dbmsManager.formatColumnName("//DiagramID");

            // Find in all diagrams
            string linksInDiagramsXML_StrResult = QueryManager.Instance.getDiagramID_DiagramLinks_fromConnectorID(repo, connect.ConnectorID);

            XmlDocument idDoc_Links = new XmlDocument();
            // LoadXml throws XmlException when the query result is not well-formed XML; nothing
            // here catches it, so the exception propagates to the caller.
            idDoc_Links.LoadXml(linksInDiagramsXML_StrResult);
            XmlNodeList idDiagramIDs_Links = idDoc_Links.SelectNodes(diagramIDColumn);

            if (idDiagramIDs_Links.Count > 0)
            {
                for (int i = 0; i < idDiagramIDs_Links.Count; i++)
                {
                    int tmpDiagID = 0;

                    //Diagram ID
                    LoggerManager.Instance.DebugWriteLn("Diag ID = " + idDiagramIDs_Links[i].InnerText);
                    // A cell that does not parse leaves tmpDiagID at 0, which the check below
                    // discards, so empty or non-numeric values are skipped without notice.
                    int.TryParse(idDiagramIDs_Links[i].InnerText, out tmpDiagID);

                    if (tmpDiagID > 0)
                    {

                        //Populate lists belonging to diagrams
                        if (!foundDiagramConnectorIDList_Link.Any(m => m.Item1 == tmpDiagID && m.Item2 == connect.ConnectorID))
                        {
                            foundDiagramConnectorIDList_Link.Add(Tuple.Create(tmpDiagID, connect.ConnectorID));
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Clears all six lists and refills them from a fixed sequence of queries; when ElementID
        /// is 0 or negative no query runs and every list stays empty.
        /// </summary>
        public void PopulateLists(Repository repo, Element elt, List<Tuple<int, int>> foundDiagramObjIDList_Link, List<Tuple<int, int>> foundDiagramObjIDList_Classifier, List<Tuple<int, int>> foundDiagramObjIDList_Instance, List<Tuple<int, int>> foundDiagramObjIDList_ImageAsset, List<Tuple<int, int>> foundDiagramObjIDList_ImageAssetClassifier, List<Tuple<int, int>> foundDiagramObjIDList_Flow)
		{

			// Clean lists
			foundDiagramObjIDList_Link.Clear();
			foundDiagramObjIDList_Classifier.Clear();
			foundDiagramObjIDList_Instance.Clear();
            foundDiagramObjIDList_ImageAsset.Clear();
            foundDiagramObjIDList_ImageAssetClassifier.Clear();
            foundDiagramObjIDList_Flow.Clear();

            string nodeName = QueryManager.Instance.dbmsManager.formatColumnName("//Row");
            string diagramIDColumn = QueryManager.Instance.dbmsManager.formatColumnName("//DiagramID");
            string diagram_IDColumn = QueryManager.Instance.dbmsManager.formatColumnName("//Diagram_ID");
            string objectIDColumn = QueryManager.Instance.dbmsManager.formatColumnName("//Object_ID");
            string connectorIDColumn = QueryManager.Instance.dbmsManager.formatColumnName("//ConnectorID");

            if (elt.ElementID > 0)
            {
                // Find in all diagrams
                string linksInDiagramsXML_StrResult = QueryManager.Instance.findInAllDiagrams(repo, elt.ElementID);

                XmlDocument idDoc_Links = new XmlDocument();
                idDoc_Links.LoadXml(linksInDiagramsXML_StrResult);
                // findInAllDiagrams is read through the Diagram_ID column, while connector lookups
                // use DiagramID, so each query must be paired with its own XPath.
                XmlNodeList idDiagramIDsLinks = idDoc_Links.SelectNodes(diagram_IDColumn);

                //
                //Found in diagrams
                int tmpDiagID;

                if (idDiagramIDsLinks.Count > 0)
                {
                    for (int i = 0; i < idDiagramIDsLinks.Count; i++)
                    {
                        tmpDiagID = 0;
                        int.TryParse(idDiagramIDsLinks[i].InnerText, out tmpDiagID);

                        if (tmpDiagID > 0)
                        {
                            // There is no duplicate check here, unlike the connector and flow
                            // lists, so a diagram returned twice yields two identical pairs.
                            foundDiagramObjIDList_Link.Add(Tuple.Create(tmpDiagID, elt.ElementID));
                        }

                    }
                }
                idDiagramIDsLinks = null;

                //Find In Classifier
                string classifierInDiagramsXML_StrResult = QueryManager.Instance.findInAllDiagrams_Classifier(repo, elt);

                XmlDocument idDoc_Classifier = new XmlDocument();
                idDoc_Classifier.LoadXml(classifierInDiagramsXML_StrResult);
                XmlNodeList idDiagramIDsClassifier = idDoc_Classifier.SelectNodes(diagram_IDColumn);
                // Diagram and object nodes are paired by position, so the query must return both
                // columns in every row and in the same order.
                XmlNodeList idObjectIDsClassifier = idDoc_Classifier.SelectNodes(objectIDColumn);

                if (idDiagramIDsClassifier.Count > 0)
                {
                    for (int i = 0; i < idDiagramIDsClassifier.Count; i++)
                    {
                        int tmpObjID = 0;
                        tmpDiagID = 0;

                        int.TryParse(idDiagramIDsClassifier[i].InnerText, out tmpDiagID);
                        int.TryParse(idObjectIDsClassifier[i].InnerText, out tmpObjID);

                        // A pair is kept only when both IDs parse to positive values; the object
                        // ID comes from the classifier query, not from elt.
                        if (tmpObjID > 0 && tmpDiagID > 0)
                        {
                            foundDiagramObjIDList_Classifier.Add(Tuple.Create(tmpDiagID, tmpObjID));
                        }
                    }
                }
                idDiagramIDsClassifier = null;
                idObjectIDsClassifier = null;

                //
                //Find Item Flows
                string itemFlowsXML_StrResult = QueryManager.Instance.getItemFlows(repo, elt.ElementGUID);
                XmlDocument iflowDoc = new XmlDocument();

                //ConnectorID where the Element is an Item Flow
                iflowDoc.LoadXml(itemFlowsXML_StrResult);
                XmlNodeList connectorIDIFlow = iflowDoc.SelectNodes(QueryManager.Instance.dbmsManager.formatColumnName("//Connector_ID"));
                if (connectorIDIFlow.Count > 0)
                {
                    for (int i = 0; i < connectorIDIFlow.Count; i++)
                    {
                        int connectorID = 0;
                        int.TryParse(connectorIDIFlow[i].InnerText, out connectorID);
                        if (connectorID > 0)
                        {
                            //Find DiagramIDs & ObjectIDs for the connectorID
                            string itemflows_StrResult = QueryManager.Instance.getDiagramID_DiagramLinks_fromConnectorID(repo, connectorID );
                            XmlDocument idDoc_IFlow = new XmlDocument();
                            idDoc_IFlow.LoadXml(itemflows_StrResult);
                            XmlNodeList idDiagramIDs_IFlow = idDoc_IFlow.SelectNodes(diagramIDColumn);
                            XmlNodeList idConnectorIDs_IFlow = idDoc_IFlow.SelectNodes(connectorIDColumn);

                            if (idDiagramIDs_IFlow.Count > 0)
                            {
                                for (int j = 0; j < idDiagramIDs_IFlow.Count; j++)
                                {
                                    int tmpObjID = 0;
                                    tmpDiagID = 0;

                                    int.TryParse(idDiagramIDs_IFlow[j].InnerText, out tmpDiagID);
                                    int.TryParse(idConnectorIDs_IFlow[j].InnerText, out tmpObjID);

                                    if (tmpObjID > 0 && tmpDiagID > 0)
                                    {
                                        // Several connectors and repeated rows can produce the
                                        // same pair, so this list is deduplicated: connector 40
                                        // reported twice for diagram 7 gives a single (7, 40).
                                        if (!foundDiagramObjIDList_Flow.Any(m => m.Item1 == tmpDiagID && m.Item2 == tmpObjID))
                                        {
                                            foundDiagramObjIDList_Flow.Add(Tuple.Create(tmpDiagID, tmpObjID));
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                connectorIDIFlow = null;

                //
                // Find associated classifier diagrams
                if (elt.ClassifierID > 0)
                {
                    // The instance list records the diagrams in which the classifier itself is
                    // placed, paired with the classifier's ID rather than the element's.
                    _eltClassifier = repo.GetElementByID(elt.ClassifierID);
                    string linksInDiagramsClassifierXML_StrResult = QueryManager.Instance.findInAllDiagrams(repo, _eltClassifier.ElementID);

                    XmlDocument idDoc_LinksClassifier = new XmlDocument();
                    idDoc_LinksClassifier.LoadXml(linksInDiagramsClassifierXML_StrResult);
                    XmlNodeList idDiagramIDs_LinksClassifier = idDoc_LinksClassifier.SelectNodes(diagram_IDColumn);

                    if (idDiagramIDs_LinksClassifier.Count > 0)
                    {
                        for (int i = 0; i < idDiagramIDs_LinksClassifier.Count; i++)
                        {
                            tmpDiagID = 0;
                            int.TryParse(idDiagramIDs_LinksClassifier[i].InnerText, out tmpDiagID);

                            if (tmpDiagID > 0)
                            {
                                foundDiagramObjIDList_Instance.Add(Tuple.Create(tmpDiagID, _eltClassifier.ElementID));
                            }
                        }
                    }
                    idDiagramIDs_LinksClassifier = null;
                }

                // Find Image Assets
                if (elt.Type == EA_ObjectType.Artifact.ToString() && elt.Stereotype == "Image")
                {
                    //Find all diagrams in which this element is used
                    string linksInDiagramsXML_StrResult_IA = QueryManager.Instance.findImageAssetInAllDiagrams(repo, elt.ElementGUID);

                    XmlDocument idDoc_Links_IA = new XmlDocument();
                    idDoc_Links_IA.LoadXml(linksInDiagramsXML_StrResult_IA);
                    XmlNodeList idDiagramIDsLinks_IA = idDoc_Links_IA.SelectNodes(diagram_IDColumn);

                    if (idDiagramIDsLinks_IA.Count > 0)
                    {
                        //For each diagram found get the IMGAG OBJ_STYLE
                        for (int i = 0; i < idDiagramIDsLinks_IA.Count; i++)
                        {
                            tmpDiagID = 0;
                            int.TryParse(idDiagramIDsLinks_IA[i].InnerText, out tmpDiagID);

                            if (tmpDiagID > 0)
                            {
                                //Get the IMGAG
                                Diagram tmpDiag = repo.GetDiagramByID(tmpDiagID);
                                // Takes from the diagram's StyleEx the text bounded by ";OPTIONS_"
                                // and the "=AIG=" marker followed by this element's GUID; an empty
                                // result skips the diagram.
                                string objStyle_Result = StringUtils.Instance.BetweenReverse(tmpDiag.StyleEx, ";OPTIONS_", "=AIG=" + elt.ElementGUID);
                                if (objStyle_Result.Length > 0)
                                {
                                    // The extracted text and the diagram ID are used to find the
                                    // boundary object that shows the image; only the first
                                    // Object_ID returned is used.
                                    string boundaryObjID = QueryManager.Instance.getImgAssetBoundaryObjID(repo, objStyle_Result, tmpDiagID);
                                    idDoc_Links_IA.LoadXml(boundaryObjID);
                                    XmlNodeList idBoundaryObjectIDs = idDoc_Links_IA.SelectNodes(objectIDColumn);

                                    if (idBoundaryObjectIDs.Count > 0)
                                    {
                                        int tmpObjID;
                                        int.TryParse(idBoundaryObjectIDs[0].InnerText, out tmpObjID);

                                        foundDiagramObjIDList_ImageAsset.Add(Tuple.Create(tmpDiagID, tmpObjID));
                                    }
                                }
                            }
                        }

                    }
                    idDiagramIDsLinks_IA = null;
                }

                // Find AssetImages on boundary classifier
                if (elt.Type == EA_ObjectType.Boundary.ToString())
                {
                    Diagram diag = repo.GetCurrentDiagram();
                    if (diag != null)
                    {
                        _imgAsset = DiagramUtils.Instance.findImageAssetfromSelectedBoundaryObject(repo, diag);
                        if (_imgAsset != null)
                        {
                            //Find in all diagrams
                            linksInDiagramsXML_StrResult = QueryManager.Instance.findInAllDiagrams(repo, _imgAsset.ElementID);
                            XmlDocument nodeIDsDoc = new XmlDocument();
                            nodeIDsDoc.LoadXml(linksInDiagramsXML_StrResult);
                            XmlNodeList nodeIDsDiags = nodeIDsDoc.SelectNodes(diagram_IDColumn);

                            if (nodeIDsDiags.Count > 0)
                            {
                                for (int i = 0; i < nodeIDsDiags.Count; i++)
                                {
                                    tmpDiagID = 0;
                                    int.TryParse(nodeIDsDiags[i].InnerText, out tmpDiagID);

                                    if (tmpDiagID > 0)
                                    {
                                        // Pairs record the image asset's ID, not the boundary's,
                                        // for every diagram where the asset is placed.
                                        foundDiagramObjIDList_ImageAssetClassifier.Add(Tuple.Create(tmpDiagID, _imgAsset.ElementID));
                                    }
                                }
                            }
                            nodeIDsDiags = null;
                        }

                    }
                }
            }
        }
    }
}
