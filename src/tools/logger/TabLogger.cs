/*
 * Writes timestamped debug messages to an output tab in the repository window and keeps that tab
 * visible. TabNotification writes messages without timestamps to a separate tab.
 */
using System;

namespace sytazo.tools.logger
{
    class TabLogger : Logger
    {
        private string _tabName = "sytazo_debug";
        private EA.Repository _repo;

        /// <summary>
        /// Repeats the Init steps for the default tab, so writes work without a separate Init call.
        /// </summary>
        public TabLogger(EA.Repository repo) {
            _repo = repo;
            _repo.CreateOutputTab(_tabName);
            _repo.EnsureOutputVisible(_tabName);
        }

        public TabLogger(EA.Repository repo, string tabName)
        {
            _tabName = tabName;
            Init(repo);
        }

        public override void Init(EA.Repository repo) {
            _repo = repo;
            _repo.CreateOutputTab(_tabName);
            _repo.EnsureOutputVisible(_tabName);
        }

        public override string Type {
            get { return "TabLogger"; }
        }

        public override void Dispose()
        {
        }

        public override void DebugWrite(String message)
        {
            _repo.WriteOutput(_tabName, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message, 0);
        }

        public override void DebugWriteLn(String message)
        {
            DebugWrite(message);
            // The line end is sent as its own WriteOutput call, after the timestamped text.
            _repo.WriteOutput(_tabName, Environment.NewLine, 0);
        }
    }

    class TabNotification
    {
        private string _tabName = "sytazo";
        private EA.Repository _repo;

        public TabNotification(EA.Repository repo)
        {
            _repo = repo;
            _repo.CreateOutputTab(_tabName);
            _repo.EnsureOutputVisible(_tabName);
        }

        public void Write(String message)
        {
           // No timestamp is added here, unlike in TabLogger.
           _repo.WriteOutput(_tabName, message, 0);
        }
    }
}
