/*
 * Discards every message because all members are empty, so choosing this logger turns debug output
 * off while callers keep using the same methods.
 */
namespace sytazo.tools.logger
{
    class NoneLogger : Logger
    {
        public NoneLogger(EA.Repository repo)
        {
        }

        public override void Init(EA.Repository repo)
        {
        }

        public override string Type {
            get { return "NoneLogger"; }
        }

        public override void Dispose()
        {
        }

        public override void DebugWrite(string message)
        {
        }

        public override void DebugWriteLn(string message)
        {
        }
    }
}
