/*
 * Sends test output unchanged to its own repository output tab, without timestamps; DebugWriteLn
 * only appends a newline. It also offers TestLoggerManager, a second process-wide holder like
 * LoggerManager that additionally reports whether a logger was ever set.
 */
using System;

namespace sytazo.tools.logger
{
    class TestLogger : Logger
    {
        private string _tabName = "sytazo_auto_tests";
        private EA.Repository _repo;

        public TestLogger(EA.Repository repo)
        {
            _repo = repo;
            _repo.CreateOutputTab(_tabName);
            _repo.EnsureOutputVisible(_tabName);
        }

        /// <summary>
        /// Unlike the constructor, Init only creates the tab and does not make it visible.
        /// </summary>
        public override void Init(EA.Repository repo)
        {
            _repo = repo;
            _repo.CreateOutputTab(_tabName);
        }

        public override string Type {
            get { return "TestLogger"; }
        }

        public override void Dispose()
        {
        }

        public override void DebugWrite(String message)
        {
            _repo.WriteOutput(_tabName, message, 0);
        }

        public override void DebugWriteLn(String message)
        {
            DebugWrite(message + Environment.NewLine);
        }
    }

    public sealed class TestLoggerManager
    {
        private Logger _logger;
        private static readonly TestLoggerManager instance;
        /// <summary>
        /// Turns true on the first SetLogger call and stays true whatever id was given, since an
        /// unknown id still yields a NoneLogger.
        /// </summary>
        private Boolean _bExists = false;

        static TestLoggerManager()
        {
            instance = new TestLoggerManager();
        }

        private TestLoggerManager()
        {
        }

        public static TestLoggerManager Instance
        {
            get
            {
                return instance;
            }
        }
        public void SetLogger(String id, EA.Repository repo)
        {
            _bExists = true;
            _logger = LoggerFactory.Get(id, repo);
        }

        /// <summary>
        /// Callers can test this before using the forwarding members, which throw while no logger
        /// is set.
        /// </summary>
        public Boolean Exists
        {
            get { return _bExists; }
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

    }
}
