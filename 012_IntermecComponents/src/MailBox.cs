#region Using Directives

using System;
using Microsoft.Win32;
using System.Collections.Generic;

#endregion

namespace Intermec.Components
{
    /// <summary>
    /// Class to be used when sending pieces of data between components
    /// </summary>
    public class MailBox : IDisposable
    {
        #region Fields

        RegistryWatch regWatch;
        /// <summary>
        /// All mailboxes live under HKEY_LOCAL_MACHINE, one subkey per component name. Any process
        /// that uses the same name shares the same box.
        /// </summary>
        const string regRootPath = @"Software\Intermec\Mobile Components\Component Mailboxes";

        string componentName = string.Empty;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of this component.
        /// </summary>
        /// <value>The name of the component.</value>
        public string ComponentName
        {
            get { return this.componentName; }
            protected set { this.componentName = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name"></param>
        public MailBox(string name)
        {
            this.ComponentName = name;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Event which fires when the mailbox key state has changed.  Best to
        /// open only one mailbox connection in an instance so there are not
        /// multiple instances which are responding to the event.
        /// </summary>
        public event Action ContentsChanged
        {
            add
            {
                // Only setup the watch if someone wants the event
                if (regWatch == null)
                {
                    RegistryKey key = GetKey();
                    // Passing the full key name lets RegistryWatch pick the root from its prefix.
                    regWatch = new RegistryWatch(key.Name, false);
                    key.Close();
                }

                if (regWatch != null)
                {
                    regWatch.RegistryKeyChanged += value;
                }
            }
            remove
            {
                if (regWatch != null)
                {
                    regWatch.RegistryKeyChanged -= value;
                }
            }
        }

        /// <summary>
        /// Generic method for sending a message.
        /// </summary>
        /// <param name="name">Name of the message.</param>
        /// <param name="value">Value of the message.</param>
        public void SendMessage(string name, object value)
        {
            // A null value is ignored rather than written or deleted.
            if (value != null)
            {
                RegistryKey regKey = this.GetKey();

                if (value is string)
                {
                    regKey.SetValue(name, value, RegistryValueKind.String);
                }
                else if (value is byte[])
                {
                    regKey.SetValue(name, value, RegistryValueKind.Binary);
                }
                else
                {
                    // Any other type is stored with the registry's default kind for that type,
                    // e.g. an int as DWord.
                    regKey.SetValue(name, value);      
                }
                
                regKey.Close();
            }
        }

        /// <summary>
        /// Clears the a specified message from the key
        /// </summary>
        /// <param name="name"></param>
        public void DeleteMessage(string name)
        {
            RegistryKey key = GetKey();
            // Deleting a name that is not present throws from the registry API.
            key.DeleteValue(name);
            key.Close();
        }

        /// <summary>
        /// Test if a specified message is residing in the mailbox.  If it is then
        /// the value of that message is returned; otherwise null is returned.
        /// </summary>
        /// <param name="name">Name of message being searched.</param>
        /// <returns>Value of the message or null.</returns>
        public object LookForMessage(string name)
        {
            object returnValue = null;
            RegistryKey key = GetKey();
            // GetKey creates the key when it is missing, so this check only guards against a null
            // from CreateSubKey.
            if (key != null)
            {
                returnValue = key.GetValue(name);
                key.Close();
            }
            return returnValue;
        }

        /// <summary>
        /// Looks in the mailbox for new messages.
        /// </summary>
        /// <returns>A dictionary of the messages.</returns>
        public Dictionary<string, object> CheckMail()
        {
            Dictionary<string, object> list = new Dictionary<string, object>();

            RegistryKey key = this.GetKey();
            if (key != null)
            {
                string[] valueNames = key.GetValueNames();
                for(int i = 0; i < valueNames.Length; i++)
                {
                    // Values are cast by their stored kind, so callers get int, long, string or
                    // byte[]. Any other kind is returned as object.
                    switch (key.GetValueKind(valueNames[i]))
                    {
                        case RegistryValueKind.DWord:
                            list.Add(valueNames[i], ((int?)key.GetValue(valueNames[i])));
                            break;
                        case RegistryValueKind.QWord:
                            list.Add(valueNames[i], ((long?)key.GetValue(valueNames[i])));
                            break;
                        case RegistryValueKind.ExpandString:
                        case RegistryValueKind.String:
                            list.Add(valueNames[i], ((string)key.GetValue(valueNames[i])));
                            break;
                        case RegistryValueKind.Binary:
                            list.Add(valueNames[i], ((byte[])key.GetValue(valueNames[i])));
                            break;
                        default:
                            list.Add(valueNames[i], key.GetValue(valueNames[i]));
                            break;
                    }
                }

                key.Close();
            }
            return list;
        }

        /// <summary>
        /// Looks in the mailbox for new messages, removes the messages
        /// </summary>
        /// <returns>A dictionary of the messages.</returns>
        public Dictionary<string, object> CheckAndEmptyMail()
        {
            // Reading and clearing use separate key handles and are not atomic. A message written
            // between them under a name already read may be deleted without its new value being returned.
            Dictionary<string, object> list = CheckMail();
            RegistryKey key = this.GetKey();
            if (key != null)
            {
                // If any new items came in 
                // after we iterated through this list above, they will not be removed
                // from the registry.  They will be picked up by the next iteration.
                foreach (string valueName in list.Keys)
                {
                    key.DeleteValue(valueName, false);
                }

                key.Close();
            }
            return list;
        }

        private Microsoft.Win32.RegistryKey GetKey()
        {
            RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(regRootPath);
            // The component name becomes a subkey. An empty name resolves to the root mailbox key
            // itself.
            return regKey.CreateSubKey(this.ComponentName);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Implement IDisposable
        /// </summary>
        public void Dispose()
        {
            if (regWatch != null)
            {
                regWatch.Dispose();
                regWatch = null;
            }
        }

        #endregion
    }
}
