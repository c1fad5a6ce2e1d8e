/*
 * Declares two PopulateLists overloads: one for an element with six lists of integer pairs, and
 * one for a connector with a single list. Both return void, so any results reach the caller only
 * through the lists it passes in. The signatures match PopulateLists in IElement and IConnector.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace sytazo.app.findindiagram
{
    using EA;
    using common;

    interface IFindInDiagrams
    {
        // Utility
        void PopulateLists(Repository repo, Element elt, List<Tuple<int, int>> foundDiagramObjIDList_Link, List<Tuple<int, int>> foundDiagramObjIDList_Classifier,
                                  List<Tuple<int, int>> foundDiagramObjIDList_Instance, List<Tuple<int, int>> foundDiagramObjIDList_ImageAsset,
                                  List<Tuple<int, int>> foundDiagramObjIDList_ImageAssetClassifier, List<Tuple<int, int>> foundDiagramObjIDList_Flow);
        void PopulateLists(Repository repo, Connector connect, List<Tuple<int, int>> foundDiagramConnectorIDList_Link);
    }
}
