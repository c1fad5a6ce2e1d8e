using EA;
using sytazo.tools.logger;
using sytazo.tools.strings;

namespace sytazo.tools.diagram
{
    /// <summary>
    /// Singleton pattern: selection of an object in a diagram and image assets linked to boundaries
    /// </summary>
    internal sealed class DiagramUtils : IDiagramUtils
    {
        /// <summary>
        /// Created once when the class initialises. The private constructor prevents other
        /// instances.
        /// </summary>
        private static readonly DiagramUtils instance = new DiagramUtils();

        private DiagramUtils()
        {
        }

        public static DiagramUtils Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Opens the diagram and selects the element (or the connector when isConnect) with the given ID
        /// </summary>
        public void selectObjectinDiagram(int selectedObjID, Diagram activeDiagram, Repository repo, bool isConnect = false)
        {
            repo.OpenDiagram(activeDiagram.DiagramID);
            // Deleting from the last index down keeps the remaining indexes valid. The index is
            // short because Delete takes a short.
            for (short i = (short)(activeDiagram.SelectedObjects.Count - 1); i >= 0; i--)
            {
                activeDiagram.SelectedObjects.Delete(i);
            }
            if (isConnect)
            {
                // The diagram is reloaded before the connector is selected. Update then saves the
                // selection.
                repo.ReloadDiagram(activeDiagram.DiagramID);
                activeDiagram.SelectedConnector = repo.GetConnectorByID(selectedObjID);
                activeDiagram.Update();
            }
            else if (repo.LibraryVersion > 1304)
            {
                activeDiagram.FindElementInDiagram(selectedObjID);
            }
            else
            {
                activeDiagram.SelectedObjects.AddNew(selectedObjID.ToString(), "");
            }
        }

        /// <summary>
        /// The image asset linked (DUID in the object style, OPTIONS_DUID=AIG=guid: in the diagram StyleEx) to the selected boundary; null when none
        /// </summary>
        public Element findImageAssetfromSelectedBoundaryObject(Repository repo, Diagram diag)
        {
            // Only the first selected object is examined, since the loop returns on its first
            // pass. An empty selection gives null.
            foreach (DiagramObject dobj in diag.SelectedObjects)
            {
                string duid = StringUtils.Instance.Between(dobj.Style, "DUID=", ";");
                string guid = StringUtils.Instance.Between(diag.StyleEx, "OPTIONS_" + duid + "=AIG=", ":");
                LoggerManager.Instance.DebugWriteLn("DiagramUtils boundary DUID " + duid + " - image asset guid " + guid);
                // An empty DUID or GUID returns null without a repository lookup.
                return duid.Length > 0 && guid.Length > 0 ? repo.GetElementByGuid(guid) : null;
            }
            return null;
        }
    }
}
