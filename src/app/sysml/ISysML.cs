/*
 * Declares the SysML stereotype service, with overloads for package, diagram and element scope.
 * getSysMLIBDStereotypeMappings returns a string-keyed Dictionary for a diagram stereotype.
 * updateSysMLstereotypes takes that same Dictionary type, so the result can be passed straight
 * into any of its overloads. clearPartStereotypes takes no mapping. Both update and clear accept a
 * cancellation token. renderTestPostConditions works on a package with pairs of a string and an
 * element.
 */
namespace sytazo.app.sysml
{
    using EA;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    internal interface ISysML
    {
        Dictionary<string, Element> getSysMLIBDStereotypeMappings(Repository repository, string diagramStereotype);
        void updateSysMLstereotypes(Repository repository, EA.Package pkg, Dictionary<string, Element> mapping, CancellationToken ct);
        void updateSysMLstereotypes(Repository repository, EA.Diagram diag, Dictionary<string, Element> mapping, CancellationToken ct);
        void updateSysMLstereotypes(Repository repository, EA.Element elt, Dictionary<string, Element> mapping, CancellationToken ct);
        void clearPartStereotypes(Repository repository, EA.Package pkg, CancellationToken ct);
        void clearPartStereotypes(Repository repository, EA.Diagram diag, CancellationToken ct);
        void clearPartStereotypes(Repository repository, EA.Element elt, CancellationToken ct);
        void renderTestPostConditions(Repository repository, EA.Package pkg, List<Tuple<string, EA.Element>> postConditions);
    }
}
