/*
 * Declares two message-writing variants plus Dispose.
 */
namespace sytazo.tools.logger
{
    internal interface ILogger
    {
        void Dispose();
        void DebugWrite(string message);
        void DebugWriteLn(string message);
    }
}
