/*
 * Defines the logging contract and a process-wide LoggerManager that forwards every call to
 * whichever Logger the factory built for the last SetLogger id. SetLogger must run before any
 * other manager member, because until then _logger is null and each forwarding call throws a
 * NullReferenceException.
 */
using System;
using System.Linq;
namespace sytazo.tools.logger
{
    abstract class Logger
    {
        public abstract String Type { get; }
        public abstract void Init(EA.Repository repo);
        public abstract void Dispose();
        abstract public void DebugWrite(String message);
        abstract public void DebugWriteLn(String message);
    }

    public sealed class LoggerManager
    {
        private Logger _logger;
        /// <summary>
        /// Created once in the static constructor, so every caller of Instance shares the same
        /// manager and the same current logger.
        /// </summary>
        private static readonly LoggerManager instance;

        static LoggerManager()
        {
            instance = new LoggerManager();
        }

        private LoggerManager()
        {
        }

        public static LoggerManager Instance {
            get {
                return instance;
            }
        }
        public void SetLogger(String id, EA.Repository repo)
        {
            _logger = LoggerFactory.Get(id, repo);
        }
        public String Type
        {
            get { return _logger.Type; }
        }
        public void Init(EA.Repository repo)
        {
            _logger.Init(repo);
        }

        public void Dispose()
        {
            _logger.Dispose();
        }

        public void DebugWrite(String message)
        {
            _logger.DebugWrite(message);
        }

        public void DebugWriteLn(String message)
        {
            _logger.DebugWriteLn(message);
        }

        public void WriteException(Exception ex)
        {
            // Packs the exception into one log entry of four lines. Data pairs are joined as
            // key=value: keys a and b with values 1 and 2 give "Data: a=1, b=2", and empty Data
            // gives "Data: ".
            _logger.DebugWriteLn($"Exception: {ex.Message}{Environment.NewLine}"+
                $"Source: {ex.Source}{Environment.NewLine}"+
                $"Stack: {ex.StackTrace}{Environment.NewLine}"+
                $"Data: {string.Join(", ", ex.Data.Keys.Cast<object>().Select(k => k + "=" + ex.Data[k]))}");
        }
    }
}
