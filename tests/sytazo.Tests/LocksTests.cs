/*
 * Tests FindLocks against version control and user security data written straight into the
 * repository tables, plus a QueryManager count of visible elements. FindPackageLock reports a kind
 * of lock found on a package or inside it. The is...Locked methods answer for a single package,
 * element or diagram. The security test adds lock rows step by step, so each assertion sees every
 * row inserted before it.
 */
using System.Xml;
using EA;
using sytazo.app.security;
using sytazo.common;
using sytazo.tools.sql;
using Xunit;

namespace sytazo.Tests
{
    public class LocksTests
    {
        [Fact]
        public void PackagesUnderVersionControlAreLocked()
        {
            using (var model = new TestModel())
            {
                Package controlled = model.AddPackage(model.Root, "Controlled");
                Package child = model.AddPackage(controlled, "Child");
                Package free = model.AddPackage(model.Root, "Free");
                // Only the parent package is flagged as controlled.
                model.Repo.Execute("UPDATE t_package SET IsControlled = 1 WHERE Package_ID = " + controlled.PackageID);
                var locks = new FindLocks();

                // The parent's version control lock counts for the child, so both calls report it.
                Assert.Equal(LockedTypes.VC_Package, locks.FindPackageLock(model.Repo, model.Repo.GetPackageByID(child.PackageID), true, true));
                Assert.True(locks.isPackageLocked(model.Repo, model.Repo.GetPackageByID(child.PackageID), EALockTypes.VersionControl, true, true));
                Assert.Equal(LockedTypes.NoLock, locks.FindPackageLock(model.Repo, free, true, true));
                Assert.False(locks.isPackageLocked(model.Repo, free, EALockTypes.Security, true, true));
            }
        }

        [Fact]
        public void UserSecurityLocksElementsAndDiagramsOfOtherUsersAndGroups()
        {
            using (var model = new TestModel("alice"))
            {
                // The UserSecurity policy turns security on. The current user belongs to a group,
                // and a second user exists to hold locks that belong to someone else.
                model.Repo.Execute("INSERT INTO t_secuser (UserID, UserLogin) VALUES ('{U-ALICE}', 'alice'), ('{U-BOB}', 'bob');"
                    + "INSERT INTO t_secusergroup (UserID, GroupID) VALUES ('{U-ALICE}', '{G-DEV}');"
                    + "INSERT INTO t_secpolicies (Property, Value) VALUES ('UserSecurity', 'Enabled')");
                Package pkg = model.AddPackage(model.Root, "Secured");
                Element mine = model.AddElement(pkg, "Mine");
                Element groups = model.AddElement(pkg, "Group");
                Diagram d = model.AddDiagram(pkg, "View");
                model.Show(d, mine, 10, -10);
                var locks = new FindLocks();
                string lockOf = "INSERT INTO t_seclocks (UserID, GroupID, EntityID) VALUES ";

                // A lock held by the current user, and one held by the user's own group, do not
                // block, so neither the package nor the diagram reports a lock.
                model.Repo.Execute(lockOf + "('{U-ALICE}', NULL, '" + mine.ElementGUID + "'), (NULL, '{G-DEV}', '" + groups.ElementGUID + "')");
                Assert.Equal(LockedTypes.NoLock, locks.FindPackageLock(model.Repo, pkg, true, true));
                Assert.False(locks.isDiagramSecurityLocked(model.Repo, d, true));

                // The other user's lock on the diagram blocks it, and the package now reports a
                // diagram security lock.
                model.Repo.Execute(lockOf + "('{U-BOB}', NULL, '" + d.DiagramGUID + "')");
                Assert.True(locks.isDiagramSecurityLocked(model.Repo, d, false));
                Assert.Equal(LockedTypes.Security_Diagram, locks.FindPackageLock(model.Repo, pkg, true, true));

                // A lock held by a group the current user is not in blocks the element. The
                // package now reports an element lock even though the diagram lock remains, so the
                // element lock takes precedence.
                model.Repo.Execute(lockOf + "(NULL, '{G-OPS}', '" + mine.ElementGUID + "')");
                Assert.True(locks.isElementSecurityLocked(model.Repo, mine, false, false));
                Assert.Equal(LockedTypes.Security_Element, locks.FindPackageLock(model.Repo, pkg, true, true));

                // With both flags false, locks on the package's contents do not make it locked.
                // Only a lock on the package itself does.
                Assert.False(locks.isPackageLocked(model.Repo, pkg, EALockTypes.Security, false, false));
                model.Repo.Execute(lockOf + "('{U-BOB}', NULL, '" + pkg.PackageGUID + "')");
                Assert.True(locks.isPackageLocked(model.Repo, pkg, EALockTypes.Security, false, false));

                // Once RequireLock is set, an element with no lock at all counts as locked. A lock
                // held by the current user then releases it.
                model.Repo.Execute("DELETE FROM t_seclocks; INSERT INTO t_secpolicies (Property, Value) VALUES ('RequireLock', '1')");
                Assert.True(locks.isElementSecurityLocked(model.Repo, groups, false, false));
                model.Repo.Execute(lockOf + "('{U-ALICE}', NULL, '" + groups.ElementGUID + "')");
                Assert.False(locks.isElementSecurityLocked(model.Repo, groups, false, false));
            }
        }

        [Fact]
        public void VisibleElementsAreCountedBeforeAScreenOpens()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Count");
                Element block = model.AddElement(pkg, "Block");
                model.AddElement(pkg, "Other");
                model.AddElement(pkg, "", "Note");
                model.AddElement(pkg, "", "Boundary");
                model.AddChild(block, "part");
                model.AddChild(block, "", "Text");

                // Note, Boundary and Text elements are left out of the count. The package holds
                // Block, Other and part among its six elements, giving 3. Block's two children
                // leave only part, giving 1.
                Assert.Equal("3", Count(QueryManager.Instance.countPackageVisibleElements(model.Repo, pkg.PackageID, "Package_ID")));
                Assert.Equal("1", Count(QueryManager.Instance.countPackageVisibleElements(model.Repo, block.ElementID, "ParentID")));
            }
        }

        /// <summary>
        /// Returns the cnt column from the first row of the XML result set.
        /// </summary>
        private static string Count(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.SelectNodes(QueryManager.Instance.dbmsManager.formatColumnName("//Row"))[0].SelectSingleNode("cnt").InnerText;
        }
    }
}
