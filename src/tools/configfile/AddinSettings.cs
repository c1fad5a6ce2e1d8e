/*
 * Keeps three per-user switches of the add-in in an XML file under the user's application data
 * folder. They are read once when an instance is built and written back only by SaveSettings. The
 * properties only read and change the in-memory values, so a change that is never saved is lost.
 * Each instance holds its own copy, so two instances can disagree until one saves and the other is
 * rebuilt.
 */
using System;
using System.IO;
using sytazo.tools.serializer;

namespace sytazo.tools.configfile
{
    /// <summary>
    /// The add-in's own settings (not the model's): kept per user in an XML file under the application data folder
    /// </summary>
    internal class AddinSettings
    {
        private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "sytaZo");
        private static readonly string FileName = Path.Combine(Folder, "sytazo_settings.xml");

        private readonly AddinSettingsValues _values;

        public AddinSettings()
        {
            try
            {
                _values = (AddinSettingsValues)new XMLSerializer().DeserializeFromStream(File.ReadAllText(FileName), typeof(AddinSettingsValues));
            }
            catch (Exception)
            {
                // Any failure to read or deserialize falls back silently to the defaults, with
                // every switch on; a first run without a file is one such case.
                _values = new AddinSettingsValues();
            }
        }

        public bool IsHotKeyEnabled
        {
            get { return _values.IsHotKeyEnabled; }
            set { _values.IsHotKeyEnabled = value; }
        }

        public bool IsSysMLEnabled
        {
            get { return _values.IsSysMLEnabled; }
            set { _values.IsSysMLEnabled = value; }
        }

        public bool IsFindInAllDiagramsFullPathEnabled
        {
            get { return _values.IsFindInAllDiagramsFullPathEnabled; }
            set { _values.IsFindInAllDiagramsFullPathEnabled = value; }
        }

        public void SaveSettings()
        {
            // The folder may not exist before the first save; CreateDirectory does nothing if it
            // already does, and the write then replaces the whole file.
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FileName, new XMLSerializer().Serialize<AddinSettingsValues>(_values));
        }
    }

    /// <summary>
    /// The values of AddinSettings as they are stored (all on by default)
    /// </summary>
    public class AddinSettingsValues
    {
        public bool IsHotKeyEnabled { get; set; } = true;
        public bool IsSysMLEnabled { get; set; } = true;
        public bool IsFindInAllDiagramsFullPathEnabled { get; set; } = true;
    }
}
