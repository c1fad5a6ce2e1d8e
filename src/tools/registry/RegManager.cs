using System;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using sytazo.common;



namespace sytazo.tools.registry
{
    /// <summary>
    /// Singleton pattern => only one instance of the class is accessible at a single point in time
    /// Static member variables belong to the type instead of a specific instance.
    /// so only one instance of a static class exists in any one AppDomain.(by default)
    /// </summary>
    public sealed class RegManager : IRegManager
    {
        private static readonly RegManager instance;



        /// <summary>
        /// private constructor see singleton pattern
        /// </summary>
        private RegManager()
        {
        }


        /// <summary>
        /// static constructor see singleton pattern
        /// </summary>
        static RegManager()
        {
            instance = new RegManager();
        }
		

        /// <summary>
        /// singleton property see singleton pattern
        /// </summary>
        public static RegManager Instance
        {
            get
            {
                return instance;
            }
        }
		
		
		
		/// <summary>
		/// Reads only under HKEY_CURRENT_USER and only REG_SZ values. Any other type, a missing
		/// key, a missing value or an exception returns an empty string, so callers cannot tell an
		/// absent value from a failed read.
		/// </summary>
		public string getValue(string Path, string Key, RegType reg_type)
		{
			string result="";
			try
			{
				// OpenSubKey opens the key read-only and returns null when the path does not
				// exist.
				RegistryKey RegKey = Registry.CurrentUser.OpenSubKey(Path);
				if (RegKey != null)
				{
					if (reg_type == RegType.REG_SZ)
					{
						object value = RegKey.GetValue(Key);
						if (value != null)
						{
							result = value.ToString();
						}
					}
					RegKey.Close();
				}
			}
			catch (Exception ex)
			{
				string.Concat(ex.Message, "\n", ex.StackTrace);
			}
			
			return result;
		}
    }
}
