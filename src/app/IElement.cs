/*
 * Declares what is available for one EA element: a sorting accessor, a lock-finding accessor, the
 * SysML stereotype methods matching ISysML's element overloads, and diagram helpers. PopulateLists
 * takes the same six lists of integer pairs as the element overload in IFindInDiagrams. Because it
 * returns void, any results reach the caller only through those lists. createDiagramLegend returns
 * an EA.Element and takes the diagram, a name, a description, a flag and a position string.
 */
namespace sytazo.app
{
    using breadcrumb;
    using common;
    using EA;
    using sorting;
    using security;
    using System.Collections.Generic;
    using System;
    using Microsoft.Win32;
    using System.Windows.Forms;
    using System.Windows;
    using System.Threading;
    using System.Windows.Media.Media3D;

    internal interface IElement
    {
        // Accessors
        IElementSorting getElementSorting();
        IFindLocks getFindLocks();
        Dictionary<string, EA.Element> getSysMLIBDStereotypeMappings(Repository repository, string diagramStereotype);
        void updateSysMLstereotypes(Repository repository, EA.Element elt, Dictionary<string, EA.Element> mapping, CancellationToken ct);
        void clearPartStereotypes(Repository repository, EA.Element elt, CancellationToken ct);
        void PopulateLists(EA.Repository repo, EA.Element elt, List<Tuple<int, int>> foundDiagramObjIDList_Link, 
            List<Tuple<int, int>> foundDiagramObjIDList_Classifier, List<Tuple<int, int>> foundDiagramObjIDList_Instance,
            List<Tuple<int, int>> foundDiagramObjIDList_ImageAsset, List<Tuple<int, int>> foundDiagramObjIDList_ImageAssetClassifier, List<Tuple<int, int>> foundDiagramObjIDList_Flow);
        EA.Element createDiagramLegend(Repository repository, Diagram diag, string legendName, string legendDesc, bool addToDiagram, string position);
        void addSytazoReference(Repository repository, Diagram diag, string url, string text, string position);
    }
}
