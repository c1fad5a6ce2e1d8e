/*
 * Declares sorting operations for packages that follow the criterion methods of IElementSorting,
 * but take an EA.Package and return void. Every sorting method takes a refreshBrowser flag and a
 * cancellation token. sortElementsByTV again comes in a form with a tvName and a form without one.
 * getConstTaggedValueName takes no arguments and returns a string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace sytazo.app.sorting
{
    using EA;

    interface IPackageSorting
    {
        void sortElementsByAlias(Repository repository, EA.Package package, bool refreshBrowser, CancellationToken ct);
        void sortElementsByTV(Repository repository, EA.Package package, bool refreshBrowser, CancellationToken ct);
        void sortElementsByTV(Repository repository, EA.Package package, String tvName, bool refreshBrowser, CancellationToken ct);
        void sortElementsByStereotype(Repository repository, EA.Package package, bool refreshBrowser, CancellationToken ct);
        void sortElementsByObjectID(Repository repository, EA.Package package, bool refreshBrowser, CancellationToken ct);
        void sortElementsByName(Repository repository, EA.Package package, bool refreshBrowser, CancellationToken ct);
        void clearSortingOrder(Repository repository, EA.Package package, bool refreshBrowser, CancellationToken ct);
        void sortDiagrams(Repository repository, EA.Package package, bool refreshBrowser, CancellationToken ct);

        // Utility
        string getConstTaggedValueName();
    }
}
