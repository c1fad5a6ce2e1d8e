/*
 * Declares breadcrumb trail generation for a diagram, which returns a string. The second overload
 * adds four Boolean switches, and both overloads take a cancellation token.
 */
using System.Threading;
using System;

namespace sytazo.app.breadcrumb
{
    using common;
    using EA;
    using Element = EA.Element;

    public interface IBreadcrumb
    {
        string generateBreadcrumbTrail(Repository repository, Diagram diagram, CancellationToken ct);
        string generateBreadcrumbTrail(Repository repository, Diagram diagram, Boolean IsCompositeElementsEnabled,
            Boolean IsPackagesEnabled, Boolean IsHyperlinksEnabled, Boolean IsNavCellsEnabled, CancellationToken ct);
    }
}
