// Stand-in for the device's Bluetooth radio and its device configuration
// (Intermec.Communication.Bluetooth.DeviceUtility).
// The configuration (the devices the handheld knows, their passkeys and bonds, and the default and
// active device of each type and subtype) is the XML file given to Initialize; changes are kept in
// memory until SaveChanges writes the file back:
//   <Bluetooth>
//     <Device Type="Printer" Subtype="" Name="PB31 Office" Passkey="1234" Bonded="true" />
//     <Default Type="Printer" Subtype="" Name="PB31 Office" />
//     <Active Type="Printer" Subtype="" Name="PB31 Office" />
//   </Bluetooth>
// The devices in range come only from the file that the environment variable
// BLUETOOTH_DEVICES_FILE names, one a line as "<type>,<address>,<name>,<passkey>"
// (e.g. "Printer,0010C6123456,PB31 Office,1234"; an empty passkey is one the device takes when
// none is given), a printer with its virtual serial port as a fifth field
// ("Printer,0010C6123456,PB31 Office,1234,COM6"). Each discovery and each bond reads the file
// again. A device in range answers to its name or its address. Without the file no device is in
// range. When a printer in range becomes the default, the stack names it for wireless printing
// in HKLM\Software\Intermec\Network\Bluetooth\Wireless Printing: RemoteDeviceAddress its
// address, WPort its virtual serial port ("COM6:"; none: no WPort).
namespace Intermec.Communication.Bluetooth
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using Microsoft.Win32;

    public class DeviceUtilityException : Exception
    {
        private int errorCode;

        public DeviceUtilityException(string message, int errorCode)
            : base(message)
        {
            this.errorCode = errorCode;
        }

        /// <summary>
        /// The socket error of the failed connection: 10061 the device refused the passkey,
        /// 10060 the device did not answer.
        /// </summary>
        public int ErrorCode
        {
            get { return errorCode; }
        }
    }

    public class DeviceUtility
    {
        public enum PropertyName
        {
            Passkey
        }

        private const int ConnectionRefused = 10061;
        private const int TimedOut = 10060;
        private const string WirelessPrinting = @"Software\Intermec\Network\Bluetooth\Wireless Printing";

        private XmlDocument configuration;
        private string fileName;
        private List<string> discovered = new List<string>();

        public void Initialize(string fileName)
        {
            configuration = new XmlDocument();
            configuration.Load(fileName);
            this.fileName = fileName;
        }

        public string GetDefaultDevice(string type, string subtype)
        {
            XmlElement entry = Find("Default", type, subtype, null);
            return (entry == null) ? string.Empty : entry.GetAttribute("Name");
        }

        public void SetDefaultDevice(string type, string subtype, string name)
        {
            Set("Default", type, subtype, name);
            foreach (string[] device in DevicesInRange())
            {
                if (type == "Printer" && device[0] == type && (device[1] == name || device[2] == name))
                {
                    RegistryKey printing = Registry.LocalMachine.CreateSubKey(WirelessPrinting);
                    printing.SetValue("RemoteDeviceAddress", device[1]);
                    if (device.Length > 4)
                    {
                        printing.SetValue("WPort", device[4] + ":");
                    }
                    else
                    {
                        printing.DeleteValue("WPort", false);
                    }
                    printing.Close();
                }
            }
        }

        public void SetActiveDevice(string type, string subtype, string name)
        {
            Set("Active", type, subtype, name);
        }

        public void AddDevice(string type, string subtype, string name)
        {
            if (Find("Device", type, subtype, name) == null)
            {
                Add("Device", type, subtype, name);
            }
        }

        public void RemoveDevice(string type, string subtype, string name)
        {
            XmlElement device;
            while ((device = Find("Device", type, subtype, name)) != null)
            {
                configuration.DocumentElement.RemoveChild(device);
            }
        }

        /// <summary>
        /// The names of the known devices of the type and subtype (null: any).
        /// </summary>
        public string[] GetDevices(string type, string subtype)
        {
            List<string> names = new List<string>();
            foreach (XmlElement device in configuration.DocumentElement.GetElementsByTagName("Device"))
            {
                if (Matches(device, type, subtype, null))
                {
                    names.Add(device.GetAttribute("Name"));
                }
            }
            return names.ToArray();
        }

        public void SetDeviceProperty(string name, PropertyName property, string value)
        {
            foreach (XmlElement device in configuration.DocumentElement.GetElementsByTagName("Device"))
            {
                if (Matches(device, null, null, name))
                {
                    device.SetAttribute(property.ToString(), value);
                }
            }
        }

        public bool IsBondWithDeviceNeeded(string name)
        {
            XmlElement device = Find("Device", null, null, name);
            return (device == null) || (device.GetAttribute("Bonded") != "true");
        }

        /// <summary>
        /// Bonds when the device is in range and takes the passkey set for it.
        /// </summary>
        public void BondWithDevice(string name)
        {
            string[] inRange = null;
            foreach (string[] device in DevicesInRange())
            {
                if (device[1] == name || device[2] == name)
                {
                    inRange = device;
                }
            }
            if (inRange == null)
            {
                throw new DeviceUtilityException(name + " does not answer", TimedOut);
            }
            XmlElement known = Find("Device", null, null, name);
            if (known == null || known.GetAttribute("Passkey") != inRange[3])
            {
                throw new DeviceUtilityException(name + " refused the passkey", ConnectionRefused);
            }
            known.SetAttribute("Bonded", "true");
        }

        /// <summary>
        /// Searches for the devices of the type in range; their names are then the discovered
        /// devices.
        /// </summary>
        public void DiscoverDevices(string type, string subtype)
        {
            discovered.Clear();
            foreach (string[] device in DevicesInRange())
            {
                if (device[0] == type)
                {
                    discovered.Add(device[2]);
                }
            }
        }

        public string[] GetDiscoveredDevices()
        {
            return discovered.ToArray();
        }

        public void SaveChanges()
        {
            configuration.Save(fileName);
        }

        public void Close()
        {
            configuration = null;
            discovered.Clear();
        }

        /// <summary>
        /// The lines of the radio's file with their four fields (five: a printer's serial port).
        /// </summary>
        private static List<string[]> DevicesInRange()
        {
            List<string[]> devices = new List<string[]>();
            string file = Environment.GetEnvironmentVariable("BLUETOOTH_DEVICES_FILE");
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] fields = line.Split(',');
                    if (fields.Length == 4 || fields.Length == 5)
                    {
                        devices.Add(fields);
                    }
                }
            }
            return devices;
        }

        private static bool Matches(XmlElement entry, string type, string subtype, string name)
        {
            return (type == null || entry.GetAttribute("Type") == type)
                && (subtype == null || entry.GetAttribute("Subtype") == subtype)
                && (name == null || entry.GetAttribute("Name") == name);
        }

        private XmlElement Find(string entryName, string type, string subtype, string name)
        {
            foreach (XmlElement entry in configuration.DocumentElement.GetElementsByTagName(entryName))
            {
                if (Matches(entry, type, subtype, name))
                {
                    return entry;
                }
            }
            return null;
        }

        private void Add(string entryName, string type, string subtype, string name)
        {
            XmlElement entry = configuration.CreateElement(entryName);
            entry.SetAttribute("Type", type);
            entry.SetAttribute("Subtype", subtype);
            entry.SetAttribute("Name", name);
            configuration.DocumentElement.AppendChild(entry);
        }

        /// <summary>
        /// Makes the named device the one entry of its kind for the type and subtype.
        /// </summary>
        private void Set(string entryName, string type, string subtype, string name)
        {
            XmlElement entry = Find(entryName, type, subtype, null);
            if (entry != null)
            {
                configuration.DocumentElement.RemoveChild(entry);
            }
            Add(entryName, type, subtype, name);
        }
    }
}
