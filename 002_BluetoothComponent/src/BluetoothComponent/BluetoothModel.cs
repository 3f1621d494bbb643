/*
 * Wraps a DeviceUtility to find, pair with and manage Bluetooth devices of one type and subtype,
 * and uses a Printer to report on and test the chosen device. Initialize must run first. It
 * searches a fixed list of folders for the XML settings file, builds the DeviceUtility from it,
 * and reads the default device and printer language. SelectDevice sends each attempt through
 * TrySelectDevice, which returns the caught exception or null, and HandleResult turns that outcome
 * into a PairingResult. Failures during initialization are reported through the Error event as
 * resource strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Intermec.Communication.Bluetooth;
using Intermec.Components;
using Intermec.Components.Printing;
using FeaturesDemoComponents;

#region BluetoothModel

namespace BluetoothComponent
{
    public class BluetoothModel : IBluetoothModel
    {
        #region Private methods/handlers

        /// <summary>
        /// Raises Error with the given data; with no subscribers the call does nothing.
        /// </summary>
        private void OnError(object data)
        {
            if (Error != null)
            {
                Error(data);
            }
        }

        /// <summary>
        /// Raises PasskeyRequired with empty event args, only when a handler is attached.
        /// </summary>
        private void OnPasskeyRequired()
        {
            if (PasskeyRequired != null)
            {
                PasskeyRequired(this, new EventArgs());
            }
        }

        /// <summary>
        /// Adds the device, bonds with it when needed, then makes it both default and active and
        /// saves. Returns null on success or the caught DeviceUtilityException, so callers can
        /// retry without handling exceptions. Exceptions of other types are not caught here.
        /// </summary>
        private object TrySelectDevice(string DeviceName, string Passkey)
        {
            object result = null;

            try
            {
                blueTooth.AddDevice(deviceType, deviceSubtype, DeviceName);
                if (blueTooth.IsBondWithDeviceNeeded(DeviceName))
                {
                    // A null passkey skips writing the property, so bonding goes ahead without
                    // setting a passkey first.
                    if (Passkey != null)
                    {
                        blueTooth.SetDeviceProperty(DeviceName, DeviceUtility.PropertyName.Passkey, Passkey);
                        blueTooth.SaveChanges();
                    }
                    blueTooth.BondWithDevice(DeviceName);
                }
                blueTooth.SetDefaultDevice(deviceType, deviceSubtype, DeviceName);
                // defaultDevice takes the raw name here, before SetActiveDevice, so it keeps that
                // name even if a later step throws.
                defaultDevice = DeviceName;
                blueTooth.SetActiveDevice(deviceType, deviceSubtype, DeviceName);
                blueTooth.SaveChanges();
            }
            catch (DeviceUtilityException e)
            {
                result = e;
            }
            return result;
        }

        /// <summary>
        /// Maps TrySelectDevice's outcome. Each of two known error codes gets its own result, any
        /// other DeviceUtilityException is logged and reported as NotFound, and anything else
        /// counts as success.
        /// </summary>
        private PairingResult HandleResult(object result)
        {
            if (result != null && result is DeviceUtilityException)
            {
                if (((DeviceUtilityException)result).ErrorCode == 0x0000274D)
                {
                    return PairingResult.BadPasskey;
                }
                else if (((DeviceUtilityException)result).ErrorCode == 0x00000964)
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.ALERT, "ITC BT error code 2404 during pairing.");
                    return PairingResult.UnknownError;
                }
                else
                {
                    DebugLog.Write(result.ToString());
                    return PairingResult.NotFound;
                }
            }
            else
            {
                // On success a new Printer is built, so Language and DefaultDevice are read again
                // after the selection instead of keeping the values from Initialize.
                printer = new Printer();
                language = printer.LanguageString;
                defaultDevice = GetDeviceString(printer, defaultDevice);
            }
            return PairingResult.Successful;
        }

        /// <summary>
        /// Builds the display string. It starts from defaultString and replaces it with the last
        /// known device (of any type, since both filters are null) whose name contains it; the
        /// printer's name and address then override that. Example: Name "Desk" and Address "AA"
        /// give "Desk (AA)"; Name "Desk" alone gives "Desk"; Address "AA" alone gives "(AA)"; both
        /// empty keep the device-list match.
        /// </summary>
        private string GetDeviceString(Printer printer, string defaultString)
        {
            string result = defaultString;
            string[] devices = blueTooth.GetDevices(null, null);
            for (int i = 0; i < devices.Length; i++)
            {
                if (devices[i].Contains(defaultString))
                {
                    result = devices[i];
                }
            }

            if (printer != null)
            {
                if (!String.IsNullOrEmpty(printer.Name) && !String.IsNullOrEmpty(printer.Address))
                {
                    result = String.Format("{0} ({1})", printer.Name, printer.Address);
                }
                else if (!String.IsNullOrEmpty(printer.Name) || !String.IsNullOrEmpty(printer.Address))
                {
                    if (!String.IsNullOrEmpty(printer.Name))
                    {
                        result = printer.Name;
                    }
                    else
                    {
                        result = String.Format("({0})", printer.Address);
                    }
                }
            }
            return result;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Cached by GetDevices and returned by Devices; stays null until GetDevices runs with a
        /// created utility.
        /// </summary>
        private string[] devices = null;
        private string defaultDevice = string.Empty;
        private string language = string.Empty;
        /// <summary>
        /// deviceType and deviceSubtype filter every DeviceUtility call here except the one in
        /// GetDeviceString; Initialize(object[]) can replace them along with xmlFileName.
        /// </summary>
        private string deviceType = "Printer";
        private string deviceSubtype = string.Empty;
        private string xmlFileName = "pswdm0c.xml";
        /// <summary>
        /// Searched in this order by Initialize: the executable's folder, a bare relative file
        /// name, then \Windows. The first folder holding the file wins.
        /// </summary>
        private string[] pathsToCheck = new string[] { ReflectionHelper.GetCurrentDirectory(false), string.Empty, @"\Windows" };
        /// <summary>
        /// Tried in this order by SelectDevice(string) until one pairing attempt returns no error.
        /// </summary>
        private string[] defaultPasskeys = new string[] { String.Empty, "1234", "0" };
        private DeviceUtility blueTooth;
        private Printer printer;
        #endregion

        #region IBluetoothModel Members

        /// <summary>
        /// Initialize the Bluetooth model.  If the DeviceUtility object is successfully created
        /// by using the PSWDM0C.xml file, the default device is retrieved.
        /// </summary>
        public bool Initialize()
        {
            bool isInitialized = false;
            string fullPath = string.Empty;

            // The loop stops at the first existing file that initializes. An exception there
            // returns false at once, without trying later folders.
            for (int index = 0; index < pathsToCheck.Length && !isInitialized; index++)
            {
                fullPath = Path.Combine(pathsToCheck[index], xmlFileName);
                FileInfo fileInfo = new FileInfo(fullPath);

                try
                {
                    if (fileInfo.Exists)
                    {
                        //Clear the file's read-only attribute
                        if ((fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            // Clears only the read-only bit and leaves the other attributes as
                            // they were.
                            fileInfo.Attributes = fileInfo.Attributes & (~FileAttributes.ReadOnly);
                        }
                        Cursor.Current = Cursors.WaitCursor;

                        blueTooth = new DeviceUtility();
                        blueTooth.Initialize(fullPath);
                        defaultDevice = blueTooth.GetDefaultDevice(deviceType, deviceSubtype);

                        printer = new Printer();
                        defaultDevice = GetDeviceString(printer, defaultDevice);
                        language = printer.LanguageString;
                        Cursor.Current = Cursors.Default;
                        isInitialized = true;
                    }
                }
                catch
                {
                    // The wait cursor is reset here as well, because the exception skips the reset
                    // in the try block.
                    Cursor.Current = Cursors.Default;
                    OnError(ResourceHelper.GetResourceString("BTSetup_MessageBox_InitializationError"));
                    return false;
                }
            }

            // Reached when none of the folders held the file.
            if (!isInitialized)
            {
                OnError(ResourceHelper.GetResourceString("BTSetup_MessageBox_InitializationFileMissing"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initialize with an array of objects to control more properties of the component.
        /// </summary>
        /// <param name="parameters">Expected paramter order:
        /// 1) the name of the xml file used for initialization
        /// 2) the device type
        /// 3) the device subtype
        /// </param>
        public bool Initialize(object[] parameters)
        {
            // Each present element overrides one field before the normal search, and missing
            // trailing elements keep the current values. Each present element must be non-null,
            // because ToString is called on it.
            if (parameters != null)
            {
                if (parameters.Length > 0)
                {
                    xmlFileName = parameters[0].ToString();
                }
                if (parameters.Length > 1)
                {
                    deviceType = parameters[1].ToString();
                }
                if (parameters.Length > 2)
                {
                    deviceSubtype = parameters[2].ToString();
                }
            }

            return Initialize();
        }

        public string DefaultDevice
        {
            get { return defaultDevice; }
        }

        public string[] Devices
        {
            get { return devices; }
        }

        public string Language
        {
            get { return language; }
        }

        /// <summary>
        /// Sends a fixed set of test commands chosen by the language read from the printer; any
        /// other language sends nothing. Needs printer to have been set by a successful Initialize
        /// or SelectDevice.
        /// </summary>
        public void TestDevice()
        {
            switch (language)
            {
                case "ESCP":
                    printer.Execute("\u001BEZ{TP}{LP}");
                    break;
                case "FP":
                    printer.Execute("SETUP \"PRINT DEFS,TESTPRINT,SETUP INFO\n"
                                   + "SETUP \"PRINT DEFS,TESTPRINT,HARDWARE INFO\n"
                                   + "SETUP \"PRINT DEFS,TESTPRINT,BLUETOOTH INFO\n"
                                   + @"SETUP ""PRINT DEFS,TESTPRINT,CHESS");
                    break;
                case "IPL":
                    string[] commands = new string[3];
                    commands[0] = "<STX><ESC>T;h<ETX>";
                    commands[1] = "<STX><ESC>T;s<ETX>";
                    commands[2] = "<STX><ESC>R<ETX>";
                    printer.Execute(commands);
                    break;

            }
        }

        public PairingResult SelectDevice(string DeviceName)
        {
            //Default to bad passkey so we can loop through all defaults before failing.
            object result = new object();
            // Stops at the first passkey that gives null. If every attempt fails, result holds the
            // exception from the last passkey tried, and that exception decides the reported
            // PairingResult.
            for (int index = 0; index < defaultPasskeys.Length && result != null; index++)
            {
                result = TrySelectDevice(DeviceName, defaultPasskeys[index]);
            }
            return HandleResult(result);
        }

        public PairingResult SelectDevice(string DeviceName, string Passkey)
        {
            object result = TrySelectDevice(DeviceName, Passkey);
            return HandleResult(result);
        }

        /// <summary>
        /// Runs discovery for the configured type and subtype, then adds each discovered device to
        /// the utility's list. Does nothing if the utility was never created.
        /// </summary>
        public void SearchDevices()
        {
            if (blueTooth != null)
            {
                blueTooth.DiscoverDevices(deviceType, deviceSubtype);
                string[] discoveredDevices = blueTooth.GetDiscoveredDevices();
                if (discoveredDevices.Length > 0)
                {
                    foreach (string device in discoveredDevices)
                    {
                        blueTooth.AddDevice(deviceType, deviceSubtype, device);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the devices cache as a side effect; returns null when the utility was never
        /// created.
        /// </summary>
        public string[] GetDevices()
        {
            if (blueTooth != null)
            {
                this.devices = blueTooth.GetDevices(deviceType, deviceSubtype);
                return devices;
            }
            return null;
        }

        public void RemoveDevice(string DeviceName)
        {
            string[] devices = GetDevices();
            if ((devices != null) && (devices.Length > 0))
            {
                // The device is removed only on an exact, case-sensitive name match in the
                // refreshed list.
                List<string> currentDevices = new List<string>(devices);
                if (currentDevices.Contains(DeviceName))
                {
                    blueTooth.RemoveDevice(deviceType, deviceSubtype, DeviceName);
                }
            }
        }

        /// <summary>
        /// Requires a successful Initialize, because blueTooth is used directly here.
        /// </summary>
        public void RemoveAllDevices()
        {
            string[] currentDevices = blueTooth.GetDevices(deviceType, deviceSubtype);
            foreach (string device in currentDevices)
            {
                blueTooth.RemoveDevice(deviceType, deviceSubtype, device);
            }
        }

        /// <summary>
        /// Also requires a successful Initialize, for the same reason.
        /// </summary>
        public void Close()
        {
            blueTooth.Close();
        }

        /// <summary>
        /// This event is fired when there is an error with the Bluetooth component.
        /// </summary>
        public event Set Error;

        /// <summary>
        /// This event is fired when a passkey is required for pairing with a device.
        /// </summary>
        public event EventHandler PasskeyRequired;
        #endregion

        #region IDiposable Members

        /// <summary>
        /// Dispose of any used resources.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
#endregion
