using System;
using System.IO;
using sytazo.tools.logger;

namespace sytazo.tools.file
{
    /// <summary>
    /// Reads a whole text file given by its folder, name and extension ('\' in the folder is the path separator)
    /// </summary>
    internal class FileManager : IFileManager
    {
        private readonly string _fullPath;

        public FileManager(string path, string fileName, string fileExtension)
        {
            // For example, ("a\b", "x", "txt") gives a/b/x.txt where '/' is the separator.
            _fullPath = Path.Combine(path.Replace('\\', Path.DirectorySeparatorChar), fileName + "." + fileExtension);
        }

        /// <summary>
        /// Any read failure is logged and returns "", so a missing file looks the same as an empty
        /// one.
        /// </summary>
        public string readContent()
        {
            try
            {
                return File.ReadAllText(_fullPath);
            }
            catch (Exception ex)
            {
                LoggerManager.Instance.DebugWriteLn("FileManager.readContent cannot read " + _fullPath + ": " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Nothing is kept open between reads, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
