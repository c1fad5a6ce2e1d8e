// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
using System;
using System.Globalization;

namespace eatests.settings
{
    /// <summary>
    /// One add-in setting of a test step: its group, name and raw value (bValue, iValue or sValue, as its type says)
    /// </summary>
    internal class AddinSettings
    {
        private readonly string _rawValue;

        public AddinSettings(string groupName, string name, string rawValue)
        {
            GroupName = groupName;
            Name = name;
            _rawValue = rawValue ?? "";
        }

        public string GroupName { get; }
        public string Name { get; }

        public T Value<T>()
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)_rawValue;
            }
            return (T)Convert.ChangeType(_rawValue.Trim(), typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
