/*
 * Declares what is available for one diagram: accessors that hand out the sorting, breadcrumb and
 * lock-finding services, plus utility methods that act on one EA diagram inside a repository. The
 * three SysML stereotype methods have the same signatures as the diagram overloads in ISysML. The
 * Dictionary that getSysMLIBDStereotypeMappings returns is the same type that
 * updateSysMLstereotypes accepts, so its result can be passed straight on. Connector visibility
 * can be updated for a single connector ID, or for a list of IDs under a cancellation token.
 */
using System.Collections.Generic;


namespace sytazo.app
{
    using breadcrumb;
    using common;
    using EA;
    using sorting;
    using security;
    using System.Windows.Controls;
    using System.Threading;


    interface IDiagram
    {
        // Accessors
        IDiagramSorting getDiagramSorting();
        IBreadcrumb getBreadCrumb();
        IFindLocks getFindLocks();

        // Utility
        List<string> getElementStereotypes(Repository repo, Diagram currentDiagram);
        void updateSysMLstereotypes(Repository repository, EA.Diagram diag, Dictionary<string, EA.Element> mapping, CancellationToken ct);
        void clearPartStereotypes(Repository repository, EA.Diagram diag, CancellationToken ct);
        Dictionary<string, EA.Element> getSysMLIBDStereotypeMappings(Repository repository, string diagramStereotype);
        List<List<string>> getConnectorsVisibility(Repository repository, Diagram diag);
        void updateConnectorsVisibility(Repository repository, Diagram diag, int ConnectorID, bool isVisible, bool isNew);
        int createDiagramLink(Repository repository, Diagram diag, int ConnectorID);
        void updateConnectorLinksVisibility(Repository repository, Diagram diag, List<int> ConnectorIDList, bool isVisible, CancellationToken ct);
        List<string> runCompareDiagrams(Repository repository, Diagram diagram, string linkCompareValue1, string linkCompareValue2, ListView compareList, CancellationToken ct);
        int GetDiagramPropertyEnableState(EA.Repository repository, EA.Diagram diag, string DiagramProperty);
        string getFullPath(Repository repository, Diagram diag);
    }
}
