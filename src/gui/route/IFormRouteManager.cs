/*
 * Declares form-opening entry points: one per EA item kind, plus one by item name. The diagram
 * overload also takes two flags that control lock searches on diagram elements and on the parent
 * package.
 */
using EA;
using System.Windows.Forms;
using sytazo.common;

namespace sytazo.gui.route
{
    internal interface IFormRouteManager
    {
        void OpenForm(Repository repository, Element elt, SytaZoFeaturesMenu menu);
        void OpenForm(Repository repository, Package pkg, SytaZoFeaturesMenu menu);
        void OpenForm(Repository repository, Connector connector, SytaZoFeaturesMenu menu);
        void OpenForm(Repository repository, Diagram diagram, SytaZoFeaturesMenu menu, bool findLocksonDiagramElements, bool findLocksonParentPackage);
        void OpenForm(Repository repository, string itemName);
    }
}
