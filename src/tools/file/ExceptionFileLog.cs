using System;
using System.IO;
using System.Linq;

namespace sytazo.tools.file
{
    /// <summary>
    /// Adds an exception (message, source, stack, data, type and time) to the log file named after the second it happened, under the user's sytaZo folder
    /// </summary>
    internal class ExceptionFileLog
    {
        /// <summary>
        /// The constructor itself writes the log. File names change only once per second, so
        /// exceptions in the same second are appended to one file.
        /// </summary>
        public ExceptionFileLog(Exception ex)
        {
            // Any failure while logging is swallowed, so it never hides the exception being
            // reported.
            try
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "sytaZo");
                // Does nothing if the folder already exists.
                Directory.CreateDirectory(folder);
                string file = Path.Combine(folder, "sytazo_exception_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".log");
                File.AppendAllText(file, $"Time: {DateTime.Now:yyyy-MM-dd HH:mm:ss}{Environment.NewLine}" +
                    $"Type: {ex.GetType().FullName}{Environment.NewLine}" +
                    $"Exception: {ex.Message}{Environment.NewLine}" +
                    $"Source: {ex.Source}{Environment.NewLine}" +
                    $"Stack: {ex.StackTrace}{Environment.NewLine}" +
                    $"Data: {string.Join(", ", ex.Data.Keys.Cast<object>().Select(k => k + "=" + ex.Data[k]))}{Environment.NewLine}");
            }
            catch (Exception)
            {
            }
        }
    }
}
