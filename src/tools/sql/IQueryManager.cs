/*
 * Declares the repository queries and updates the add-in uses, grouped by feature: cross-reference
 * records, tree positions, diagram searches, lock checks, counts, test cases, sequence messages,
 * hyperlinks, SysML, visibility and branch listings. Every member takes the Repository as its
 * first parameter, and query results come back as strings. TestScenarios loads the results of
 * getPackageID_by_Alias and getTestCasewithStepID with XmlDocument.LoadXml and reads ea_guid nodes
 * from them, so at least those two return XML text.
 */
using System.Collections.Generic;
using EA;
using sytazo.common;
using sytazo.common.easchema;
using eatests.common;
using eatests.cases;

namespace sytazo.tools.sql
{
    internal interface IQueryManager
    {
        void InitDBType(Repository repository);

        /// <summary>
        /// These writers are keyed by xrefid or by GUID; updateClearElementListTreepos takes its
        /// elements as one string rather than as a list.
        /// </summary>
        bool insertxrefRecord(Repository repository, string type, string description, string xrefid);
        void updateDiagramTreepos(Repository repository, string GUID, int treePosition);
        void updateClearDiagramTreepos(Repository repository, string GUID);
        void updateClearElementTreepos(Repository repository, string GUID);
        void updateClearElementListTreepos(Repository repository, string EltList);
        bool updatexrefDescription(Repository repository, string newDescription, string xrefid);
        bool deletexrefEASettings(Repository repository, string xrefid);
        void updateobjectPData_eaGUID(Repository repository, string pdatavalue, string elementGUID, int pdataNum);

        string getxrefDescription(Repository repository, string xrefid);
        string getxrefDISTINCT_xrefid_as_ID(Repository repository, string xrefid);
        /// <summary>
        /// findInAllDiagrams and findInDiagram take an object ID, the classifier variant takes the
        /// Element itself, and findImageAssetInAllDiagrams takes a GUID.
        /// </summary>
        string findInAllDiagrams(Repository repository, int ObjectID);
        string findImageAssetInAllDiagrams(Repository repository, string ElementGUID);
        string getImgAssetBoundaryObjID(Repository repository, string EACustomStyleRef, int DiagramID);
        string findInDiagram(Repository repository, int ObjectID, int DiagramID);
        string findInAllDiagrams_Classifier(Repository repository, Element classifierElt);

        /// <summary>
        /// Most of these take a single Diagram; gethyperlinks_to_diagrams instead takes a list of
        /// diagrams plus the current diagram's ID as a string.
        /// </summary>
        string getobjectAll_DiagramLinkingCompositeElements(Repository repository, Diagram diagram);
        string getobjectAll_DiagramLinkingPkgElements(Repository repository, Diagram diagram);
        string getobjectAll_DiagramLinkingHLinks(Repository repository, Diagram diagram);
        string getobjectAll_DiagramLinkingNavCells(Repository repository, Diagram diagram);
        string getxrefAll_DiagramLinkingElement(Repository repository, Diagram diagram);
        string getdiagramobject_InDiag_fromClassifierID(Repository repository, int diagramID, int classifierID);
        string getdiagramobject_diagID_fromObjID(Repository repository, string objectID);
        string gethyperlinks_to_diagrams(Repository repository, List<Diagram> linkingDiagrams, string currentDiagramID);
        string getdiagramobjectInstanceID_fromObjID_DiagID(Repository repository, int objectID, int diagramID);

        /// <summary>
        /// In the lock checks, each list-taking member is given one targetType for the whole ID
        /// list, so every ID in a list is read as that one kind.
        /// </summary>
        string CheckUserGroupAssignement(Repository repository, string groupid);
        string CheckFullLock(Repository repository, List<int> IDs, EAType targetType);
        string CheckSecurityRequireUserLockToEditEnabled(Repository repository);
        string CheckUserApplyLock(Repository repository, List<int> IDs, EAType targetType);
        string CheckGroupLocks(Repository repository, string EntityIDguid);
        string CheckUserGroupLocks(Repository repository, List<int> IDs, EAType targetType);

        /// <summary>
        /// getConnectorByTypeAndStereotype is overloaded to take either a package or a single
        /// element.
        /// </summary>
        string countPackageElementsByStereotypeByType(Repository repository, Package pkg);
        string countPackageClassAttributesByStereotype(Repository repository, Package pkg);
        string countElementsByStereotypeByType(Repository repository, string eltType, string eltStereotype);
        string getConnectorByTypeAndStereotype(Repository repository, Package pkg);
        string getConnectorByTypeAndStereotype(Repository repository, Element elt);

        /// <summary>
        /// Three overloads scope the test-case search by package, by element or by raw GUID.
        /// TestScenarios.runTest uses the GUID form, passing either a diagram's owning package GUID
        /// or the step target's GUID, and takes the first ea_guid in the XML result.
        /// </summary>
        string getTestCasewithStepID(Repository repository, Package pkg, int StepID);
        string getTestCasewithStepID(Repository repository, Element elt, int StepID);
        string getTestCasewithStepID(Repository repository, string guid, int StepID);

        /// <summary>
        /// runTest takes the first ea_guid in this result as the Test Runs package and treats an
        /// empty result as a signal to create that package.
        /// </summary>
        string getPackageID_by_Alias(Repository repository, string aliasName);

        /// <summary>
        /// Sequence message updates are keyed by connector GUID, and each one sets a single
        /// property from a string, or from a bool for synchronous.
        /// </summary>
        void updateSequenceMessageArgumentValues(Repository repository, string connectorGUID, string paramValues);
        void updateSequenceMessageParameterValues(Repository repository, string connectorGUID, string paramValues);
        void updateSequenceMessageReturnValue(Repository repository, string connectorGUID, string returnValue);
        void updateSequenceMessageSynch(Repository repository, string connectorGUID, bool isSynchronous);
        void updateSequenceMessageLinecolour(Repository repository, string connectorGUID, string lineColour);
        void updateSequenceMessagelineWidth(Repository repository, string connectorGUID, string lineWidth);

        string getDiagramHyperlinks(Repository repository, int diagID, int pkgID);
        bool deleteDiagramHyperlinks(Repository repository, int diagID, int pkgID);
        bool deleteAllAdditionalStereotypesforEltGUIDinXRef(Repository repository, string elementGUID, string stereotypeName);
        bool clearSysMLPartsStereotypes(Repository repository, int partID);

        string getDiagramGuidByStereotype(Repository repository, string diagramStereotypes);
        string getSysMLBlockfromIBD(Repository repository, int DiagramID);
        string getItemFlows(Repository repository, string elementGUID);
        string getDiagramID_DiagramLinks_fromConnectorID(Repository repository, int ConnectorID);
        string getConnectorItemFlows(Repository repository, string connectorGUID);

        string getBinContentfromImgAssetDoc(Repository repository, string elementguid);

        string countPackageVisibleElements(Repository repository, int objectid, string ParentIDField);
        string getInvisibleBrowserElementsbyObjectType(Repository repository, EA_ObjectType_BrowserNotVisible ObjectType);
        /// <summary>
        /// updateElementColumn selects the column through t_objectColumnType rather than a
        /// free-form column name.
        /// </summary>
        void updateElementColumn(Repository repository, int objectid, t_objectColumnType columnType, string newValue);

        /// <summary>
        /// Link visibility is read for a whole diagram or for one connector. It is updated for one
        /// connector, or for a list of connector IDs that all get the same visibility value.
        /// </summary>
        string getDiagramLinksVisibility(Repository repository, int DiagramID);
        string getDiagramLinkVisibility(Repository repository, int DiagramID, int ConnectorID);
        void updateDiagramLinkVisibility(Repository repository, int DiagramID, int ConnectorID, bool isVisible);
        void updateDiagramLinksVisibility(Repository repository, int DiagramID, List<int> ConnectorIDList, bool isVisible);


        /// <summary>
        /// ClearElementsName takes the field name and the object types it applies to.
        /// </summary>
        void ClearElementsName(Repository repository, string FieldName, List<string> ObjectTypes);
        void UpdateElementsName(Repository repository, string newValue, string guid);

        string getDiagramObjectDetails(Repository repository, DiagramObject obj);
        void CopyDiagramObjectDetails(Repository repository, string objStyle, DiagramObject targetObject);

        void insertxrefRecordExtended(Repository repository, string name, string type, string visibility, string description, string clientguid);

        /// <summary>
        /// In the branch listings, getPackageBranchIDs takes a package GUID, while the InBranch
        /// queries take their package IDs as a single string.
        /// </summary>
        string getDiagramsfromPackageRootbyBrowserOrder(Repository repository, int PackageID);
        string getPackageBranchIDs(Repository repository, string PackageGUID);
        string getElementsInBranch(Repository repository, string PackageIDList);
        string getDiagramsInBranch(Repository repository, string PackageIDList);
    }
}
