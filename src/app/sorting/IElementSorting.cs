/*
 * Declares the sorting contract for elements in three blocks. The first block acts on one element
 * by a single named criterion, or clears its order. The second block works from a diagram, package
 * or element with a SortingCriteriaType. The third block generates aliases from diagram order.
 * Unlike the matching methods in IDiagramSorting, which return bool, these methods return void.
 * getExternalElements returns a List<Element>, the same type that the externals overloads accept,
 * so a caller can compute the externals once and reuse them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace sytazo.app.sorting
{
    using common;

    using EA;
    using Attribute = EA.Attribute;
    using Connector = EA.Connector;


    interface IElementSorting
    {
        void sortElementsByAlias(Repository repository, EA.Element element, bool refreshBrowser, CancellationToken ct);
        void sortElementsByTV(Repository repository, EA.Element element, bool refreshBrowser, CancellationToken ct);
        void sortElementsByTV(Repository repository, EA.Element element, String tvName, bool refreshBrowser, CancellationToken ct);
        void sortElementsByStereotype(Repository repository, EA.Element element, bool refreshBrowser, CancellationToken ct);
        void sortElementsByObjectID(Repository repository, EA.Element element, bool refreshBrowser, CancellationToken ct);
        void sortElementsByName(Repository repository, EA.Element element, bool refreshBrowser, CancellationToken ct);
        void clearSortingOrder(Repository repository, EA.Element element, bool refreshBrowser, CancellationToken ct);
        /// <summary>
        /// In the first block, clearSortingOrder is the only method that also accepts a package
        /// instead of an element.
        /// </summary>
        void clearSortingOrder(Repository repository, EA.Package package, bool refreshBrowser, CancellationToken ct);

        /// <summary>
        /// The second overload adds an ObjectType string. Both overloads take only a repository and
        /// a diagram and answer with a bool.
        /// </summary>
        bool verifyElementsInSamePkg(Repository repository, Diagram diagram);
        bool verifyElementsInSamePkg(Repository repository, Diagram diagram, String ObjectType);
        List<Element> getExternalElements(Repository repository, Diagram diagram);
        /// <summary>
        /// Six sortElements overloads cover diagram, package and element targets. optional1 is an
        /// extra string passed with the criterion, and the last overload also takes a precomputed
        /// externals list.
        /// </summary>
        void sortElements(Repository repository, Diagram diagram, SortingCriteriaType sortingCriteria, String optional1, bool refreshBrowser, CancellationToken ct);
        void sortElements(Repository repository, Package package, SortingCriteriaType sortingCriteria, bool refreshBrowser, CancellationToken ct);
        void sortElements(Repository repository, Package package, SortingCriteriaType sortingCriteria, String optional1, bool refreshBrowser, CancellationToken ct);
        void sortElements(Repository repository, Element elt, SortingCriteriaType sortingCriteria, bool refreshBrowser, CancellationToken ct);
        void sortElements(Repository repository, Element elt, SortingCriteriaType sortingCriteria, String optional1, bool refreshBrowser, CancellationToken ct);
        void sortElements(Repository repository, Diagram diagram, SortingCriteriaType sortingCriteria, String optional1, List<Element> externals, bool refreshBrowser, CancellationToken ct);

        /// <summary>
        /// Five overloads: the base form, one stereotype, a stereotype list, an externals list, and
        /// externals plus a stereotype list. Every one takes a SortingCriteriaType and an order
        /// string.
        /// </summary>
        void generateElementAliasByDiagramOrder(Repository repository, Diagram diagram, SortingCriteriaType sortingCriteria, String order, bool refreshBrowser, CancellationToken ct);
        void generateElementAliasByDiagramOrder(Repository repository, EA.Diagram diagram, SortingCriteriaType sortingCriteria, String order, String limitedStereotype, bool refreshBrowser, CancellationToken ct);
        void generateElementAliasByDiagramOrder(Repository repository, EA.Diagram diagram, SortingCriteriaType sortingCriteria, String order, List<String> limitedStereotypes, bool refreshBrowser, CancellationToken ct);
        void generateElementAliasByDiagramOrder(Repository repository, Diagram diagram, SortingCriteriaType sortingCriteria, String order, List<Element> externals,  bool refreshBrowser, CancellationToken ct);
        void generateElementAliasByDiagramOrder(Repository repository, Diagram diagram, SortingCriteriaType sortingCriteria, String order, List<Element> externals, List<String> limitedStereotypes, bool refreshBrowser, CancellationToken ct);

        /// <summary>
        /// Here clearDiagramElements returns void and has no refreshBrowser flag, unlike the
        /// IDiagramSorting version. Its second overload takes the externals list.
        /// </summary>
        void clearDiagramElements(Repository repository, Diagram diagram, CancellationToken ct);
        void clearDiagramElements(Repository repository, Diagram diagram, List<Element> externals, CancellationToken ct);
        /// <summary>
        /// sortDiagrams is declared only for an element here, while IDiagramSorting also has a
        /// package overload.
        /// </summary>
        void sortDiagrams(Repository repository, Element element, bool refreshBrowser, CancellationToken ct);
    }
}
