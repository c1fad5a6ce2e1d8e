/*
 * Writes each debug message as one timestamped line to a per-session file under the user's roaming
 * application data folder. It flushes after every line so the file is current at any moment, and
 * write and close failures are swallowed.
 */
using System;

namespace sytazo.tools.logger
{
    class FileLogger : Logger
    {
        private string _defaultLogFile = "sytazo_log";
        private const string FILE_SUFFIX = ".log";
        private string _logFile;

        private System.IO.StreamWriter _streamWriter;

        public FileLogger()
        {
            // The creation time to the second is part of the name, so each new logger opens a new
            // file unless two are built in the same second.
            _logFile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\AppData\\Roaming\\sytaZo\\" + 
                    _defaultLogFile + "_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + FILE_SUFFIX;

            // StreamWriter creates the file or overwrites an existing one, and it throws if the
            // folder does not exist.
            _streamWriter = new System.IO.StreamWriter(_logFile);
        }

        public override void Init(EA.Repository repo)
        {
        }

        public override string Type {
            get { return "FileLogger"; }
        }

        public override void Dispose()
        {
            if (_streamWriter != null)
            {
                try
                {
                    _streamWriter.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Both write methods produce a complete line, so DebugWrite never leaves a line open.
        /// </summary>
        public override void DebugWrite(String message)
        {
            DebugWriteLn(message);
        }

        public override void DebugWriteLn(String message)
        {
            try
            {
                _streamWriter.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
                _streamWriter.Flush();
            }
            catch (Exception)
            {
            }
        }
    }
}
