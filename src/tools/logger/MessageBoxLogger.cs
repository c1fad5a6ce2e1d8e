/*
 * Shows each debug message in a message box through the shared MsgBox instance. Both write methods
 * behave the same, and the repository, Init and Dispose are ignored.
 */
using sytazo.tools.msgbox;
namespace sytazo.tools.logger
{
    class MessageBoxLogger : Logger
    {
        public MessageBoxLogger(EA.Repository repo)
        {
        }

        public override void Init(EA.Repository repo)
        {
        }

        public override string Type {
            get { return "MessageBoxLogger"; }
        }

        public override void Dispose()
        {
        }

        public override void DebugWrite(string message)
        {
            MsgBox.Instance.showMsgBox(message);
        }

        public override void DebugWriteLn(string message)
        {
            DebugWrite(message);
        }
    }
}
