/*
 * Adapts a repository connector for the add-in: it reads from the connector's extended style
 * string which attributes the connector is linked to, and it hands diagram lookups to a
 * FindInDiagrams instance.
 */
using EA;
using sytazo.app.findindiagram;
using System;
using System.Collections.Generic;
using System.Linq;

namespace sytazo.app
{
    class SytaZoConnector : IConnector
    {
        #region Link to element features
        public System.Collections.Generic.List<Tuple<EA.Attribute, bool>> GetLinkedToElementFeatureDetails(Repository repository, EA.Connector c)
        {
            System.Collections.Generic.List<System.Tuple<EA.Attribute, bool>> returnElementIDList = new System.Collections.Generic.List<Tuple<EA.Attribute, bool>>();
            // Style entries are separated by semicolons; LFSP marks a link at the source end and
            // LFEP one at the target end, so the bool in each tuple is true only for LFSP entries.
            if (c.StyleEx.Contains("LFSP={") || c.StyleEx.Contains("LFEP={"))
            {
                string[] arr = c.StyleEx.Split(new char[] { ';' });
                foreach (string tmpPart in arr)
                {
                    if (tmpPart.Contains("LFSP=") || tmpPart.Contains("LFEP="))
                    {
                        bool isAtSource = false;
                        if (tmpPart.Contains("LFSP="))
                            isAtSource = true;

                        // Removing the keys and every R and L leaves the braced GUID; neither
                        // letter can occur among hexadecimal GUID digits.
                        string AttGUID = tmpPart.Replace("LFSP=", "").Replace("LFEP=", "").Replace("R", "").Replace("L", "");
                        // If the repository cannot resolve a GUID, the exception is swallowed and
                        // that entry is left out. The returned list is empty when the style string
                        // has no link entries.
                        try
                        {
                            EA.Attribute att = repository.GetAttributeByGuid(AttGUID);
                            returnElementIDList.Add(new System.Tuple<EA.Attribute, bool>(att, isAtSource));
                        }
                        catch (Exception) { }
                    }
                }
            }
            return returnElementIDList;
        }
        #endregion

        public void PopulateLists(EA.Repository repo, EA.Connector connect, List<Tuple<int, int>> foundDiagramConnectorIDList_Link)
        {
            IFindInDiagrams fid = new FindInDiagrams();
            fid.PopulateLists(repo, connect, foundDiagramConnectorIDList_Link);
        }
    }
}
