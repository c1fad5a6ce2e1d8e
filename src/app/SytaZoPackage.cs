/*
 * Acts as the package-level entry point: it creates one sorting, stats, lock-finding and SysML
 * helper per instance, hands them out through getters, and forwards lock checks and SysML calls to
 * them. It also builds a comma-separated ID list for a package branch and a backslash-separated
 * path by walking parent IDs.
 */
using sytazo.app.security;
using sytazo.app.sorting;
using sytazo.app.stats;
using sytazo.app.sysml;
using sytazo.common;
using sytazo.tools.logger;
using sytazo.tools.sql;
using System;
using System.Collections.Generic;
using System.Threading;

namespace sytazo.app
{
    class SytaZoPackage : IPackage
    {

        /// <summary>
        /// Created once with the object, so every getter call and forwarded call on the same
        /// instance reaches the same helper.
        /// </summary>
        private IPackageSorting packageSorting = new PackageSorting();
        private IPackageStats packageStats = new PackageStats();
        private IFindLocks findLocks = new FindLocks();
        private ISysML sysmlLookup = new SysMLLookup();


        public IPackageStats getPackageStats()
        {
            return packageStats;
        }

        public IPackageSorting getPackageSorting()
        {
            return packageSorting;
        }

        public IFindLocks getFindLocks()
        {
            return findLocks;
        }


        /// <summary>
        /// Appends the package's own ID after the branch IDs from the query, adding a comma only
        /// when that list is non-empty: branch "12,15" and ID 7 give "12,15,7", while an empty
        /// branch gives "7".
        /// </summary>
        public string getPackageTree(EA.Package pkg, EA.Repository repo)
        {
            string myTreeIDs = QueryManager.Instance.getPackageBranchIDs(repo, pkg.PackageGUID);
            if (!string.IsNullOrEmpty(myTreeIDs))
            {
                myTreeIDs += ",";
            }

            // always ensure my package is included
            myTreeIDs += pkg.PackageID.ToString();

            return myTreeIDs;
        }

        public LockedTypes checkPackageLocks(EA.Repository repository, EA.Package package, bool checkContent, bool processBranch)
        {
            return getFindLocks().FindPackageLock(repository, package, checkContent, processBranch);
        }


        /// <summary>
        /// Depth-first and pre-order: each child is appended before its own descendants, into the
        /// list the caller passes in, and the starting package itself is not added.
        /// </summary>
        private void addTreePackages(EA.Package pkg, List<EA.Package> treePackages)
        {
            foreach (EA.Package child in pkg.Packages)
            {
                treePackages.Add(child);
                addTreePackages(child, treePackages);
            }
        }

        public Dictionary<string, EA.Element> getSysMLIBDStereotypeMappings(EA.Repository repository, string diagramStereotype)
        {
            return sysmlLookup.getSysMLIBDStereotypeMappings(repository, diagramStereotype);
        }

        public void updateSysMLstereotypes(EA.Repository repository, EA.Package pkg, Dictionary<string, EA.Element> mapping, CancellationToken ct)
        {
            sysmlLookup.updateSysMLstereotypes(repository, pkg, mapping, ct);
        }

        public void clearPartStereotypes(EA.Repository repository, EA.Package pkg, CancellationToken ct)
        {
            sysmlLookup.clearPartStereotypes(repository, pkg, ct);
        }

        public void renderTestPostConditions(EA.Repository repository, EA.Package pkg, List<Tuple<string, EA.Element>> postConditions )
        {
            sysmlLookup.renderTestPostConditions(repository, pkg, postConditions);
        }
        
        /// <summary>
        /// Prepends parent names until ParentID is zero or less: package B under A under Root,
        /// whose ParentID is 0, yields "Root\A\B".
        /// </summary>
        public string getFullPath(EA.Repository repository, EA.Package pkg)
        {
            string path = pkg.Name;
            int id = pkg.ParentID;
            while (id > 0)
            {
                EA.Package parent = repository.GetPackageByID(id);
                path = parent.Name + "\\" + path;             
                id = parent.ParentID;
            }
            return path;
        }
        
    }
}
