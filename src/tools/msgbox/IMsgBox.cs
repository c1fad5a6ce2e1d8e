/*
 * Declares message box helpers; the yes/no prompt returns either a DialogResult or a bool.
 */
namespace sytazo.tools.msgbox
{
    internal interface IMsgBox
    {
        void showMsgBox(string msg);
        System.Windows.Forms.DialogResult showMsgBoxYesNo(string msg);
        bool bShowMsgBoxYesNo(string msg);
        void showMsgBoxCustomTitle(string msg, string title);
    }
}
