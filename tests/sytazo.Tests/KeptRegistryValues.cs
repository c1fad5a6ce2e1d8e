/*
 * Saves the add-in's registry values under the current user, clears them so each test starts with
 * them unset, and restores them on Dispose. The constructor records each existing value together
 * with its kind. Set writes or deletes one value during a test. Dispose writes the recorded values
 * back and deletes any value that did not exist before.
 */
using System;
using Microsoft.Win32;

namespace sytazo.Tests
{
    /// <summary>
    /// The user's registry values that Main reads (Logtype, RunInternalTests, DonateLink, DebugMenu): unset while a test sets them, put back afterwards.
    /// </summary>
    internal sealed class KeptRegistryValues : IDisposable
    {
        private const string AddinKey = "Software\\Sparx Systems\\EAAddins64\\sytazo";
        private static readonly string[] Names = { "Logtype", "RunInternalTests", "DonateLink", "DebugMenu" };
        /// <summary>
        /// There is one slot per name, in the same order as Names. A null slot marks a value that
        /// did not exist, so Dispose deletes that value instead of restoring it.
        /// </summary>
        private readonly Tuple<object, RegistryValueKind>[] _kept = new Tuple<object, RegistryValueKind>[Names.Length];

        public KeptRegistryValues()
        {
            // CreateSubKey opens the key and creates it if it is missing, so this works even when
            // the key was never written.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AddinKey))
            {
                for (int i = 0; i < Names.Length; i++)
                {
                    object value = key.GetValue(Names[i]);
                    if (value != null)
                        _kept[i] = Tuple.Create(value, key.GetValueKind(Names[i]));
                    // Because throwOnMissingValue is false, a value that is already absent passes
                    // without an exception.
                    key.DeleteValue(Names[i], false);
                }
            }
        }

        public static void Set(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AddinKey))
            {
                // A null value removes the entry, which is how a test returns a setting to its
                // unset state.
                if (value == null)
                    key.DeleteValue(name, false);
                else
                    key.SetValue(name, value);
            }
        }

        public void Dispose()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AddinKey))
            {
                for (int i = 0; i < Names.Length; i++)
                {
                    // Restoring writes the recorded kind along with the value, so a non-string
                    // value keeps its registry type.
                    if (_kept[i] == null)
                        key.DeleteValue(Names[i], false);
                    else
                        key.SetValue(Names[i], _kept[i].Item1, _kept[i].Item2);
                }
            }
        }
    }
}
