/*
 * Persists the printer IP address and TCP port for a named component by mapping them to two fixed
 * keys in the GetValues and SetValues overrides of the base settings class.
 */
using System;
using System.Collections.Generic;

namespace PrintingComponent
{
    /// <summary>
    /// Persisted settings of the printing component: the printer's IP address and TCP port.
    /// </summary>
    public class Settings : Intermec.Components.Settings
    {
        private const string mappingIpAddress = "Printer IP Address";
        private const string mappingTCPport = "TCP Port";

        private string ipAddress = String.Empty;
        /// <summary>
        /// The value -1 marks a port that was never loaded, or whose stored value could not be
        /// parsed.
        /// </summary>
        private int TCPport = -1;

        public Settings(string componentName)
        {
            base.ComponentName = componentName;
        }

        public string IP_Address
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }

        public int TCP_Port
        {
            get { return TCPport; }
            set { TCPport = value; }
        }

        public override Dictionary<string, object> GetValues()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add(mappingIpAddress, ipAddress);
            values.Add(mappingTCPport, TCPport);
            return values;
        }

        public override void SetValues(Dictionary<string, object> values)
        {
            // Unknown keys are skipped, and a key absent from the dictionary leaves its field
            // unchanged.
            foreach (string key in values.Keys)
            {
                if (key == mappingIpAddress)
                {
                    ipAddress = (string)values[key];
                }
                else if (key == mappingTCPport)
                {
                    // The -1 fallback puts an unparseable stored port into the same unset state as
                    // the field's default.
                    TCPport = base.TryParseInt(values[key], -1);
                }
            }
        }
    }
}
