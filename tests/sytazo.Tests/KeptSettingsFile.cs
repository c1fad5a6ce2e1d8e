using System;
using System.IO;

namespace sytazo.Tests
{
    /// <summary>
    /// The user's add-in settings file (AddinSettings), kept aside while a test writes it and put back afterwards.
    /// </summary>
    internal sealed class KeptSettingsFile : IDisposable
    {
        public static readonly string Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "sytaZo", "sytazo_settings.xml");

        /// <summary>
        /// Read once, when the object is created; null when no file exists then.
        /// </summary>
        private readonly string _kept = File.Exists(Path) ? File.ReadAllText(Path) : null;

        public void Dispose()
        {
            // With no file at the start, the one the test wrote is deleted. File.Delete does not
            // throw when the file is missing.
            if (_kept == null)
                File.Delete(Path);
            else
                File.WriteAllText(Path, _kept);
        }
    }
}
