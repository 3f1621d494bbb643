namespace Intermec.Components
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;

    /// <summary>
    /// A class to represent Settings, we should be able
    /// to force automatically saving and loading of settings
    /// classes for ease of use
    /// </summary>
    public abstract class Settings
    {
        private string componentName = string.Empty;
        private string NewLine = Environment.NewLine;
        /// <summary>
        /// Where Registry Keys are stored.
        /// </summary>
        private const string rootPath = "Software\\Intermec\\Mobile Components";

        /// <summary>
		/// Returns an instance of the Dictionary<string, object>
		/// class containing the Settings object's Keys and Values.
		/// </summary>
        public abstract Dictionary<string, object> GetValues();

        /// <summary>
		/// Overloaded to provide a Dictionary<string, object>
		/// containing the 'Name Space' Key and all of the Settings
		/// object's Key Names and associated Key Values.
		/// <para />Save and Load methods will call this instance method.
		/// </summary>
        public abstract void SetValues(Dictionary<string, object> values);

        /// <summary>
        /// Saves the Settings in object to Registry
        /// </summary>
        public void Save()
        {
            // Key opening and writing happen inside try so that the handle is closed even when
            // SaveValues throws on an unsupported type.
            RegistryKey key = null;
            // Runs before any registry access, so an empty name never creates a key directly under
            // the root path.
            this.ValidateName();
            try
            {
                key = this.GetKey();
                this.SaveValues(key, this.GetValues());
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                    key = null;
                }
            }
        }
		
		/// <summary>
		/// Loads the Settings from Registry to the GetValues Dictionary
		/// </summary>
        public void Load()
        {
            this.ValidateName();
            RegistryKey key = this.GetKey();
            // GetKey uses CreateSubKey, so Load creates an empty key for a component that has
            // never been saved and then passes it an empty dictionary.
            if (key != null)
            {
                Dictionary<string, object> values = this.LoadValues(key);
                key.Close();
                key = null;
                this.SetValues(values);
            }
        }

        /// <summary>
        /// Used to Get whatever the name of the derived Settings object
        /// </summary>
        public string ComponentName
        {
            get { return componentName;}
            protected set
            {
                componentName = value;
            }
        }

        /// <summary>
        /// Validates that there is some length to member variable containing
        /// the component's 'Name Space'.
        /// <para/>Throws ArgumentException if not
        /// </summary>
        private void ValidateName()
        {
            if (string.IsNullOrEmpty(this.ComponentName))
            {
                throw new ArgumentException("ComponentName must not be null or empty");
            }
        }

        /// <summary>
        /// Gets or Creates root path within the registry
        /// </summary>
        /// <returns>A handle to the Registry EF subKey</returns>
        private RegistryKey GetKey()
        {
            // Under HKEY_LOCAL_MACHINE, so writing needs rights to that hive. The intermediate
            // root key is never closed here.
            RegistryKey key = Registry.LocalMachine.CreateSubKey(rootPath);
            return key.CreateSubKey(this.ComponentName);
        }

        /// <summary>
        /// Nested dictionaries become subkeys, booleans become the characters '1' or '0', and null
        /// values are skipped, so a null never removes an existing value.
        /// </summary>
        private void SaveValues(RegistryKey key, Dictionary<string, object> values)
        {
            object obj = null;
            RegistryKey k;

            foreach (string name in values.Keys)
            {
                obj = values[name];

                if (obj != null)
                {
                    if (obj is Dictionary<string, object>)
                    {
                        k = key.CreateSubKey(name);
                        this.SaveValues(k, (Dictionary<string, object>)obj);
                        if (k != null)
                        {
                            k.Close();
                            k = null;
                        }
                    }
                    else if (obj is Boolean)
                    {
                        // store booleans as char
                        if ((Boolean)obj)
                        {
                            // Stored as a char; TryParseBool takes "1" and "0" as well as "True"
                            // and "False".
                            key.SetValue(name, '1');
                        }
                        else
                        {
                            key.SetValue(name, '0');
                        }
                    }
                    else
                    {
                        try
                        {
                            key.SetValue(name, obj);
                        }
                        catch (ArgumentException)
                        {
                            // Rethrown with the value's type name so the caller can see which
                            // setting failed; the original exception is dropped.
                            throw new ArgumentException(obj.GetType().ToString() + " is not supported");
                        }
                    }
                }
            }
        }

        private Dictionary<string, object> LoadValues(RegistryKey key)
        {
            // Registry names are case-insensitive, and Mono's registry hands subkey names back in
            // lower case.
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // Subkeys load as nested dictionaries, matching how SaveValues writes them. A value
            // with the same name as a subkey makes Add throw.
            if (key.SubKeyCount > 0)
            {
                string[] subkeys = key.GetSubKeyNames();
                foreach (string subkey in subkeys)
                {
                    // The opened subkey handle is not closed here.
                    Dictionary<string, object> objSub = this.LoadValues(key.OpenSubKey(subkey));
                    values.Add(subkey, objSub);
                }
            }

            if (key.ValueCount > 0)
            {
                string[] valueNames = key.GetValueNames();
                foreach (string name in valueNames)
                {
                    values.Add(name, key.GetValue(name));
                }
            }

            return values;
        }

        /// <summary>
        /// Treats a value whose ToString() is empty the same as null.
        /// </summary>
        private bool IsEmpty(object value)
        {
            return value == null || string.IsNullOrEmpty(value.ToString());
        }

        /// <summary>
        /// Try and parse a string value into a specific Enum type.
        /// </summary>
        /// <param name="value">The value to be parsed, if it is null returns defaultValue</param>
        /// <param name="enumType">The type of Enum you wish to parse</param>
        /// <param name="defaultValue">The value to be returned if there was a problem parsing</param>
        /// <returns></returns>
        protected object TryParseEnum(object value, Type enumType, object defaultValue)
        {
            if (!IsEmpty(value))
            {
                try
                {
                    // A value already of the enum type is returned as is; anything else must be a
                    // string, otherwise the cast throws and defaultValue is returned.
                    if (value.GetType() == enumType)
                    {
                        return value;
                    }
                    else
                    {
                        return Enum.Parse(enumType, (string)value, true);
                    }
                }
                catch (Exception ex)
                {
                    if (value != null && enumType != null)
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.LogWarnings, "Failed to parse [" + value.ToString() + "] to " + enumType.ToString() + NewLine + ex.ToString());
                    }
                    else if (enumType == null && value != null)
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.LogWarnings, "Failed to parse [" + value.ToString() + "]. enumType can't be null." + NewLine + ex.ToString());
                    }
                }
            }
            else
            {
                DebugLog.Write(DebugLog.LOGLEVEL.LogWarnings, "Intermec.Components.Settings.TryParseEnum(): Can't parse null.");
            }
            return defaultValue;
        }

        /// <summary>
        /// Try and parse a string value to a System.Boolean type
        /// </summary>
        /// <param name="value">The string value that is to be parsed</param>
        /// <param name="defaultValue">The value to be returned if there was a problem parsing</param>
        /// <returns></returns>
        protected bool TryParseBool(object value, bool defaultValue)
        {
            if (!IsEmpty(value))
            {
                try
                {
                    // Takes "0" and "1" strings or ints first, which covers how Save writes
                    // booleans; anything else goes to Boolean.Parse.
                    if ((value is string && (value as string) == "0")
                        || (value is int && ((int)value) == 0))
                    {
                        defaultValue = false;
                    }
                    else if ((value is string && (value as string) == "1")
                        || (value is int && ((int)value) == 1))
                    {
                        defaultValue = true;
                    }
                    else
                    {
                        defaultValue = Boolean.Parse(value.ToString());
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.LogWarnings, "Failed to parse [" + value.ToString() + "] to Boolean" + NewLine + ex.ToString());
                }
            }
            else
            {
                DebugLog.Write(DebugLog.LOGLEVEL.LogWarnings, "Intermec.Components.Settings.TryParseBool(): Can't parse null." + NewLine);
            }
            return defaultValue;
        }

        /// <summary>
        /// Try and parse a string value to a System.Int32 type
        /// </summary>
        /// <param name="value">The string value that is to be parsed</param>
        /// <param name="defaultValue">The value to be returned if there was a problem parsing</param>
        /// <returns></returns>
        protected int TryParseInt(object value, int defaultValue)
        {
            if (!IsEmpty(value))
            {
                try
                {
                    defaultValue = int.Parse(value.ToString());
                }
                catch (Exception ex)
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.LogWarnings, "Failed to parse [" + value.ToString() + "] to Integer" + NewLine + ex.ToString());
                }
            }
            else
            {
                DebugLog.Write(DebugLog.LOGLEVEL.LogWarnings, "Intermec.Components.Settings.TryParseInt(): Can't parse null." + NewLine);
            }
            return defaultValue;
        }
    }
}
