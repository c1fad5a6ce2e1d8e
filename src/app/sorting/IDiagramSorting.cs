/*
 * Declares sorting and aliasing operations driven by a diagram, each returning a bool and taking a
 * refreshBrowser flag and a cancellation token. The three generateElementAliasByDiagramOrder
 * overloads differ only in the stereotype filter they take: none, a single stereotype, or a list
 * of stereotypes. sortDiagrams is overloaded so that either a package or an element can be the
 * container.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace sytazo.app.sorting
{
    using common;

    using EA;
    using static common.Constants;
    using System.Threading;

    interface IDiagramSorting
    {
        bool generateElementAliasByDiagramOrder(Repository repository, Diagram diagram, String order, bool refreshBrowser, CancellationToken ct);
        bool generateElementAliasByDiagramOrder(Repository repository, Diagram diagram, String order, String limitedStereotype, bool refreshBrowser, CancellationToken ct);
        bool generateElementAliasByDiagramOrder(Repository repository, Diagram diagram, String order, List<String> limitedStereotypes, bool refreshBrowser, CancellationToken ct);
        bool sortElementsByDiagramOrder(Repository repository, Diagram diagram, String order, bool refreshBrowser, CancellationToken ct);
        bool clearDiagramElements(Repository repository, Diagram diagram, bool refreshBrowser, CancellationToken ct);
        bool sortDiagrams(Repository repository, EA.Package pkg, bool refreshBrowser, CancellationToken ct);
        bool sortDiagrams(Repository repository, EA.Element elt, bool refreshBrowser, CancellationToken ct);
    }
}
