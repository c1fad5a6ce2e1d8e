/*
 * Declares renderers that turn feature results into strings. The sort renderer is overloaded for
 * package, element and diagram, and the diagram-test and SysML renderers take a feature menu;
 * every renderer receives the repository.
 */
using System.Collections.Generic;
using System;
using EA;
using sytazo.app;
using sytazo.common;

namespace sytazo.tools.tests
{
    internal interface IRenderHelper
    {
        string renderSortBy(SortingCriteriaType type, Package src, SytazoParameters sytazoParams, Repository repo);
        string renderSortBy(SortingCriteriaType type, Element src, SytazoParameters sytazoParams, Repository repo);
        string renderSortBy(SortingCriteriaType type, Diagram src, SytazoParameters sytazoParams, Repository repo);

        string renderDiagramTests(SytaZoFeaturesMenu type, Diagram src, SytazoParameters sytazoParams, string stereotype, Repository repo);

        /// <summary>
        /// Takes six separate lists of integer pairs, one each for link, instance, classifier,
        /// image asset, image-asset classifier and flow.
        /// </summary>
        string renderFindInDiagrams(Element elt, Repository repo, List<Tuple<int, int>> foundDiagramObjIDList_Link, List<Tuple<int, int>> foundDiagramObjIDList_Instance, List<Tuple<int, int>> foundDiagramObjIDList_Classifier, List<Tuple<int, int>> foundDiagramObjIDList_ImageAsset, List<Tuple<int, int>> foundDiagramObjIDList_ImageAssetClassifier,
            List<Tuple<int, int>> foundDiagramObjIDList_Flow);

        string RenderUpdateSysMLstereotypes(SytaZoFeaturesMenu type, Package src, Repository repo);
    }
}
