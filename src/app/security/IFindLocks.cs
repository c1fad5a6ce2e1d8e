/*
 * Declares lock queries for packages, diagrams and elements, each returning either a bool or a
 * LockedTypes value. isPackageLocked takes an EALockTypes value, defined as VersionControl = 0 or
 * Security = 1, together with flags for checking diagrams and elements.
 */
using System;
namespace sytazo.app.security
{
    using EA;
    using common;

    /// <summary>
    /// This interface defines the operations available to retrieve locks
    /// </summary>
    public interface IFindLocks
    {
        bool isPackageLocked(Repository repository, Package package, EALockTypes lockType, Boolean checkDiagrams, Boolean checkElements);
        LockedTypes FindPackageLock(Repository repository, Package package, bool checkContent, bool processBranch);
        bool isDiagramSecurityLocked(Repository repository, Diagram diagram, Boolean checkObjects);
        bool isElementSecurityLocked(Repository repository, Element elt, Boolean checkDiagrams, Boolean checkElements);
    }
}
