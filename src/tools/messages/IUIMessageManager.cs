/*
 * Declares text builders for notification and confirmation prompts, overloaded for package,
 * diagram and element, with each one tagged by its feature menu. The package-tree confirmation
 * also takes a package count for its message.
 */
using EA;
using System.Windows.Forms;
using sytazo.common;

namespace sytazo.tools.messages
{
    interface IUIMessageManager
    {
        string getNotificationMessage(Package pkg, SytaZoFeaturesMenu menuTitle);
        string getNotificationMessage(Diagram diag, SytaZoFeaturesMenu menuTitle);
        string getNotificationMessage(Element elt, SytaZoFeaturesMenu menuTitle);
        string getNotificationMessagePkgTree(SytaZoFeaturesMenu menuTitle);
        string getConfirmationMessage(Package pkg, SytaZoFeaturesMenu menuTitle);
        string getConfirmationMessage(Diagram diag, SytaZoFeaturesMenu menuTitle);
        string getConfirmationMessage(Element elt,  SytaZoFeaturesMenu menuTitle);
        string getConfirmationMessagePkgTree(int countpkg, SytaZoFeaturesMenu menuTitle);
    }
}
