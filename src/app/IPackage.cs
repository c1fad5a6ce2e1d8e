/*
 * Declares what is available for one package: accessors for the sorting, lock-finding and
 * statistics services, plus utilities on one EA package. checkPackageLocks has the same parameters
 * and LockedTypes result as IFindLocks.FindPackageLock. The SysML stereotype and post-condition
 * methods match the package overloads in ISysML, so an implementation can pass these calls on to
 * those services.
 */
using System;
using System.Collections.Generic;

namespace sytazo.app
{
    using sorting;
    using security;
    using stats;
    using EA;
    using sytazo.common;
    using System.Threading;

    internal interface IPackage
    {
        // Accessors
        IPackageSorting getPackageSorting();
        IFindLocks getFindLocks();
        IPackageStats getPackageStats();

        // Utils
        string getPackageTree(Package pkg, Repository repo);
        LockedTypes checkPackageLocks(Repository repository, Package package, bool checkContent, bool processBranch);
        Dictionary<string, EA.Element> getSysMLIBDStereotypeMappings(Repository repository, string diagramStereotype);
        void updateSysMLstereotypes(Repository repository, EA.Package pkg, Dictionary<string, EA.Element> mapping, CancellationToken ct);
        void clearPartStereotypes(Repository repository, EA.Package pkg, CancellationToken ct);
        void renderTestPostConditions(Repository repository, EA.Package pkg, List<Tuple<string, EA.Element>> postConditions);
        string getFullPath(Repository repository, EA.Package pkg);
    }
}
