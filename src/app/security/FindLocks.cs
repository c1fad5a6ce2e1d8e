/*
 * Decides whether a package, diagram or element is locked, either by repository security or by
 * version control. The public checks gather numeric IDs, from package-branch queries or from the
 * object's own collections, and pass them in batches per type to CheckSecurityLock, which picks
 * between the user-lock rule and full or group locks based on a repository setting. Query results
 * arrive as XML strings from QueryManager and are read by XPath with column names built through
 * formatColumnName. Each check returns at the first lock it finds; version-control status is
 * tested by walking up parent packages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using EA;
using sytazo.common;
using sytazo.tools.sql;
using sytazo.tools.logger;

namespace sytazo.app.security
{
    public class FindLocks : IFindLocks
    {
        /// <summary>
        /// Returns true only when the first returned row's Value parses to a positive integer; no
        /// rows, a non-numeric value or 0 all give false. Value is selected relative to the row,
        /// hence no leading slashes.
        /// </summary>
        private bool RequireUserLockToEditIsEnabled(Repository repository)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(QueryManager.Instance.CheckSecurityRequireUserLockToEditEnabled(repository));

            string nodeName = QueryManager.Instance.dbmsManager.formatColumnName("//Row");
            var requireUserLockToEditIsEnabledNodes = xmlDoc.SelectNodes(nodeName);
            if (requireUserLockToEditIsEnabledNodes.Count > 0)
            {
                string ValueColumn = QueryManager.Instance.dbmsManager.formatColumnName("Value");
                string tmpRequireUserLockToEditisEnabled = requireUserLockToEditIsEnabledNodes[0].SelectSingleNode(ValueColumn).InnerText;
                int tmpValueInt;
                int.TryParse(tmpRequireUserLockToEditisEnabled, out tmpValueInt);
                if (tmpValueInt > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when any ID in the batch is locked for the current user, and false for an
        /// empty list before any query runs. With user locks required, an empty result from
        /// CheckUserApplyLock counts as locked. Otherwise a full lock is tested first, then each
        /// group or user lock row against the current user.
        /// </summary>
        private bool CheckSecurityLock(Repository repository, List<int> IDs, EAType targetType)
        {
            if (IDs.Count == 0)
                return false;

            XmlDocument xmlDoc = new XmlDocument();
            string nodeName;

            if (RequireUserLockToEditIsEnabled(repository))
            {
                LoggerManager.Instance.DebugWriteLn("RequireUserLockToEditisEnabled = true");
                xmlDoc.LoadXml(QueryManager.Instance.CheckUserApplyLock(repository, IDs, targetType));
                nodeName = QueryManager.Instance.dbmsManager.formatColumnName("//Row");
                if (xmlDoc.SelectNodes(nodeName).Count == 0)
                {
                    return true;
                }

            }
            else
            {
                LoggerManager.Instance.DebugWriteLn("RequireUserLockToEditisEnabled = false");

                //Check if user group has a full lock
                xmlDoc.LoadXml(QueryManager.Instance.CheckFullLock(repository, IDs, targetType));
                // A full lock is detected by the presence of any ea_guid node in the result, not
                // by counting rows.
                nodeName = QueryManager.Instance.dbmsManager.formatColumnName("//ea_guid");
                if (xmlDoc.SelectNodes(nodeName).Count > 0)
                {
                    LoggerManager.Instance.DebugWriteLn("Full lock found!");
                    return true;
                }

                //  CheckUserGroupLocks
                xmlDoc.LoadXml(QueryManager.Instance.CheckUserGroupLocks(repository, IDs, targetType));

                nodeName = QueryManager.Instance.dbmsManager.formatColumnName("//Row");
                XmlNodeList locksNodes = xmlDoc.SelectNodes(nodeName);

                // Each lock row is handled as either a group lock, when GroupID is non-empty, or a
                // user lock; the loop returns on the first row that bars the current user, so
                // later rows are not read.
                for (int i = 0; i < locksNodes.Count; i++)
                {
                    string GroupIDColumn = QueryManager.Instance.dbmsManager.formatColumnName("GroupID");
                    string groupID = locksNodes[i].SelectSingleNode(GroupIDColumn).InnerText;
                    if (!string.IsNullOrEmpty(groupID))
                    {
                        LoggerManager.Instance.DebugWriteLn("FindLocks DEBUG : element locks to group ID : " + groupID);

                        LoggerManager.Instance.DebugWriteLn("Locked to a group -> check if user belongs to the group");
                        // CheckUserGroupAssignement
                        XmlDocument xmlDoc2 = new XmlDocument();
                        xmlDoc2.LoadXml(QueryManager.Instance.CheckUserGroupAssignement(repository, groupID));
                        nodeName = QueryManager.Instance.dbmsManager.formatColumnName("//Row");
                        XmlNodeList userGroupNodes = xmlDoc2.SelectNodes(nodeName);
                        LoggerManager.Instance.DebugWriteLn(string.Format("CheckUserGroupAssignement {0}", userGroupNodes.Count));
                        // No assignment row means the current user is outside the locking group,
                        // so the item counts as locked.
                        if (userGroupNodes.Count == 0)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        string userIDColumn = QueryManager.Instance.dbmsManager.formatColumnName("UserID");
                        string userID = locksNodes[i].SelectSingleNode(userIDColumn).InnerText;
                        if (!string.IsNullOrEmpty(userID))
                        {
                            // A lock held by any other user, compared by exact string match with
                            // GetCurrentLoginUser(true), makes the item locked; a lock held by the
                            // current user does not.
                            if(userID != repository.GetCurrentLoginUser(true))
                                return true;
                        }
                    }

                }

            }

            return false;
        }

        /// <summary>
        /// Walks up through ParentID until it reaches a controlled package: status 1, 3, 4 or 7
        /// there gives true, any other status on a controlled package gives false without looking
        /// further. Reaching a package with ParentID 0 also gives false.
        /// </summary>
        private bool processPackage_VC(Repository repository, Package package)
        {
            Package packCurrent;
            // The status is compared through its string form, so each test matches the numeric
            // value as text.
            if (package.VersionControlGetStatus().ToString() == "0" || package.IsControlled == false)
            {
                if (package.ParentID > 0)
                {
                    packCurrent = repository.GetPackageByID(package.ParentID);
                    if (processPackage_VC(repository, packCurrent))
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (package.VersionControlGetStatus().ToString() == "1" ||
                    package.VersionControlGetStatus().ToString() == "3" ||
                    package.VersionControlGetStatus().ToString() == "4" ||
                    package.VersionControlGetStatus().ToString() == "7")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Find if at least one branch package as a lock.
        /// Check diagrams according to the security parameter.
        /// 
        /// The method will stop processing when it find a lock.
        /// </summary>
        /// <param name="checkContent">check elements in the package</param>
        public LockedTypes FindPackageLock(Repository repository, Package package, bool checkContent, bool processBranch)
        {
            if (repository.IsSecurityEnabled) //security enabled
            {
                string branchIDs = "";
                if (processBranch)
                {
                    //1 - get the list of package branch ID
                    branchIDs = QueryManager.Instance.getPackageBranchIDs(repository, package.PackageGUID);
                    // The package's own ID is appended last, giving for example "14,15,9" for
                    // branch packages 14 and 15 of package 9, or just "9" when processBranch is
                    // false or the branch query returns nothing.
                    if (!string.IsNullOrEmpty(branchIDs)) { branchIDs += ","; }
                }
                branchIDs += package.PackageID.ToString();
                sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn("FindPackageLock list = " + branchIDs + " ");
                //
                //2 - get the list of element ID, diagram ID, connector ID for the corresponding package branch ID list						
                //
                List<int> list = new List<int>();

                //Build a list of IDs to check security locks

                //Elements
                if (checkContent)
                {
                    // The package's own element goes into the same Element batch as every element
                    // of the branch.
                    list.Add(package.Element.ElementID);
                    string strXML = QueryManager.Instance.getElementsInBranch(repository, branchIDs);

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(strXML);

                    string nodeName = QueryManager.Instance.dbmsManager.formatColumnName("//Object_ID");
                    XmlNodeList idNodes = xmlDoc.SelectNodes(nodeName);
                    if (idNodes.Count > 0)
                    {
                        for (int i = 0; i < idNodes.Count; i++)
                        {
                            int tmpID;
                            // A value that does not parse still adds 0 to the batch.
                            int.TryParse(idNodes[i].InnerText, out tmpID);
                            list.Add(tmpID);
                        }
                    }
                    if (CheckSecurityLock(repository, list, EAType.Element))
                    {
                        return LockedTypes.Security_Element;
                    }
                    // The list is reused for the diagram batch, so it is emptied here.
                    list.Clear();
                }

                //2- Check Diagrams lock
                string strDiagramXML = QueryManager.Instance.getDiagramsInBranch(repository, branchIDs);

                XmlDocument xmlDiagramDoc = new XmlDocument();
                xmlDiagramDoc.LoadXml(strDiagramXML);
                XmlNodeList idDiagramNodes = xmlDiagramDoc.SelectNodes(QueryManager.Instance.dbmsManager.formatColumnName("//Diagram_ID"));
                if (idDiagramNodes.Count > 0)
                {
                    for (int i = 0; i < idDiagramNodes.Count; i++)
                    {
                        int tmpID;
                        int.TryParse(idDiagramNodes[i].InnerText, out tmpID);
                        list.Add(tmpID);
                    }
                }
                if (CheckSecurityLock(repository, list, EAType.Diagram))
                {
                    return LockedTypes.Security_Diagram;
                }

            }
            // Version control is consulted even with security enabled, but only after no security
            // lock was found; with security off it is the only test.
            if (processPackage_VC(repository, package))
            {
                return LockedTypes.VC_Package;
            }
            return LockedTypes.NoLock;
        }


        /// <summary>
        /// Check a package lock
        /// </summary>
        public bool isPackageLocked(Repository repository, Package package, EALockTypes lockType, bool checkDiagrams, bool checkElements)
        {
            //Check security
            if (lockType == EALockTypes.Security && repository.IsSecurityEnabled) //security enabled
            {
                // Package + element selected from browser
                //1 - get the list of package branch ID
                string branchIDs = QueryManager.Instance.getPackageBranchIDs(repository, package.PackageGUID);
                // Same comma-separated ID list as in FindPackageLock, but the branch is always
                // included here.
                if (!string.IsNullOrEmpty(branchIDs)) { branchIDs += ","; }
                branchIDs += package.PackageID.ToString();
                //
                //2 - get the list of element ID, diagram ID, connector ID for the corresponding package branch ID list						
                //
                List<int> list = new List<int>();

                // The package is first checked on its own, with the Package target type, before
                // any branch content.
                list.Add(package.Element.ElementID);
                if (CheckSecurityLock(repository, list, EAType.Package))
                {
                    return true;
                }
                list.Clear();

                //Check elements lock
                if (checkElements)
                {
                    string strXML = QueryManager.Instance.getElementsInBranch(repository, branchIDs);

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(strXML);
                    XmlNodeList idNodes = xmlDoc.SelectNodes(QueryManager.Instance.dbmsManager.formatColumnName("//Object_ID"));
                    if (idNodes.Count > 0)
                    {
                        for (int i = 0; i < idNodes.Count; i++)
                        {
                            int tmpID;
                            int.TryParse(idNodes[i].InnerText, out tmpID);
                            list.Add(tmpID);
                        }
                    }
                    // The branch element batch is submitted with the EAType.Package target type.
                    if (CheckSecurityLock(repository, list, EAType.Package))
                    {
                        return true;
                    }
                    list.Clear();
                }

                //2- Check Diagrams lock
                if (checkDiagrams)
                {
                    string strDiagramXML = QueryManager.Instance.getDiagramsInBranch(repository, branchIDs);

                    XmlDocument xmlDiagramDoc = new XmlDocument();
                    xmlDiagramDoc.LoadXml(strDiagramXML);
                    XmlNodeList idDiagramNodes = xmlDiagramDoc.SelectNodes(QueryManager.Instance.dbmsManager.formatColumnName("//Diagram_ID"));
                    if (idDiagramNodes.Count > 0)
                    {
                        for (int i = 0; i < idDiagramNodes.Count; i++)
                        {
                            int tmpID;
                            int.TryParse(idDiagramNodes[i].InnerText, out tmpID);
                            list.Add(tmpID);
                        }
                    }
                    if (CheckSecurityLock(repository, list, EAType.Diagram))
                    {
                        return true;
                    }
                }

            }

            //Check VC - Only Browser selection
            if (lockType == EALockTypes.VersionControl && processPackage_VC(repository, package))
            {
                return true;
            }
            // Version control is consulted only for a VersionControl request and security only for
            // a Security request, so neither falls back on the other.
            return false;
        }

        /// <summary>
        /// Checks the diagram itself, then, if asked, all elements placed on it as one Element
        /// batch; a diagram with no objects yields an empty batch, which CheckSecurityLock answers
        /// with false.
        /// </summary>
        public bool isDiagramSecurityLocked(Repository repository, Diagram diagram, bool checkObjects)
        {
            //Check security
            if (repository.IsSecurityEnabled)
            {
                List<int> list = new List<int>();
                list.Add(diagram.DiagramID);
                if (CheckSecurityLock(repository, list, EAType.Diagram))
                {
                    return true;
                }
                list.Clear();
                if (checkObjects)
                {
                    if (diagram.DiagramObjects.Count > 0)
                    {
                        foreach (object obj in diagram.DiagramObjects)
                        {
                            DiagramObject diagObj = (DiagramObject)obj;
                            list.Add(diagObj.ElementID);
                        }
                    }
                    if (CheckSecurityLock(repository, list, EAType.Element))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// The element and, when checkElements is set, its direct child elements form one batch;
        /// the element's own diagrams form a second. Only the Elements and Diagrams collections are
        /// read, so deeper descendants are not included.
        /// </summary>
        public bool isElementSecurityLocked(Repository repository, Element elt, bool checkDiagrams, bool checkElements)
        {
            //Check security
            if (repository.IsSecurityEnabled)
            {
                List<int> list = new List<int>();
                list.Add(elt.ElementID);
                if (checkElements)
                {
                    if (elt.Elements.Count > 0)
                    {
                        foreach (object obj in elt.Elements)
                        {
                            Element element = (Element)obj;
                            list.Add(element.ElementID);
                        }
                    }
                }
                if (CheckSecurityLock(repository, list, EAType.Element))
                {
                    return true;
                }
                list.Clear();
                if (checkDiagrams)
                {
                    if (elt.Diagrams.Count > 0)
                    {
                        foreach (object obj in elt.Diagrams)
                        {
                            Diagram diag = (Diagram)obj;
                            list.Add(diag.DiagramID);
                        }
                    }
                    if (CheckSecurityLock(repository, list, EAType.Diagram))
                    {
                        return true;
                    }
                }
            }

            return false;
        }




    }
}
