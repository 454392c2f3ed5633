using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;

namespace ValdaRix.Config
{
    /// <summary>
    /// The viewer's option values by name, loaded once per process from every value under the
    /// registry key HKEY_CURRENT_USER\Software\ValdaRix and its subkeys.
    /// </summary>
    public class OptionsDictionary : Dictionary<string, object>
    {
        private const string RootKeyName = @"Software\ValdaRix";
        private static object _ClassLock = typeof(OptionsDictionary);
        private static OptionsDictionary _OptionsDictionary = null;

        private OptionsDictionary()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RootKeyName))
            {
                if (key != null)
                {
                    Load(key);
                }
            }
        }

        /// <summary>
        /// Built on the first call, under a lock, so concurrent first calls build only one.
        /// </summary>
        public static OptionsDictionary GetSingleton()
        {
            lock (_ClassLock)
            {
                if (_OptionsDictionary == null)
                {
                    _OptionsDictionary = new OptionsDictionary();
                }
                return _OptionsDictionary;
            }
        }

        /// <summary>
        /// Adds the key's values, then those of its subkeys; a later value of the same name wins.
        /// </summary>
        private void Load(RegistryKey key)
        {
            foreach (string name in key.GetValueNames())
            {
                this[name] = key.GetValue(name);
            }
            foreach (string subKeyName in key.GetSubKeyNames())
            {
                using (RegistryKey subKey = key.OpenSubKey(subKeyName))
                {
                    Load(subKey);
                }
            }
        }

        /// <summary>
        /// The getters throw KeyNotFoundException for a name that isn't there, and a conversion
        /// exception for a value of another kind.
        /// </summary>
        public string GetString(string OptionName)
        {
            return Convert.ToString(this[OptionName], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the "TRUE" or "FALSE" text stored by Util.SetRegBool, in any case.
        /// </summary>
        public bool GetBool(string OptionName)
        {
            return Convert.ToBoolean(this[OptionName], CultureInfo.InvariantCulture);
        }

        public int GetInt32(string OptionName)
        {
            return Convert.ToInt32(this[OptionName], CultureInfo.InvariantCulture);
        }

        public string[] GetStringArray(string OptionName)
        {
            return (string[])this[OptionName];
        }

        public byte[] GetByteArray(string OptionName)
        {
            return (byte[])this[OptionName];
        }

        /// <summary>
        /// Writes the option's value under the full key name, such as
        /// HKEY_CURRENT_USER\Software\ValdaRix\Viewer, creating the key where needed. A key of
        /// the current user is flushed at once, since Mono's file registry otherwise writes it
        /// only when the process ends.
        /// </summary>
        public void SaveSingleOption(string FullRegKey, string OptionName)
        {
            Registry.SetValue(FullRegKey, OptionName, this[OptionName]);
            string hiveName = FullRegKey.Split('\\')[0];
            if (hiveName == Registry.CurrentUser.Name)
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(FullRegKey.Substring(hiveName.Length + 1)))
                {
                    key.Flush();
                }
            }
        }
    }
}
