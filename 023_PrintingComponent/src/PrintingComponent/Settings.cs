/*
 * Holds the printer IP address and TCP port for a named component as a settings subclass.
 * GetValues maps the two fields to fixed display keys, and SetValues reads those keys back and
 * ignores any others. The port defaults to -1 until a value is loaded.
 */
using System.IO; //Streams and such
using System.Collections.Generic;

namespace PrintingComponent
{
    public class Settings : Intermec.Components.Settings
    {
        private const string mappingIpAddress = "Printer IP Address";
        private const string mappingTCPport = "TCP Port";

        public string IP_Address { get { return ipAddress; } set { ipAddress = value; } }
        public int TCP_Port { get { return this.TCPport; } set { this.TCPport = value; } }

        private string ipAddress = string.Empty;
        /// <summary>
        /// -1 marks a port that was never set or loaded.
        /// </summary>
        private int TCPport = -1;

        public Settings(string componentName)
        {
            this.ComponentName = componentName;
        }

        public override Dictionary<string,object> GetValues()
        {
            Dictionary<string, object> Dictionary = new Dictionary<string, object>();
            Dictionary.Add(mappingIpAddress, ipAddress);
            Dictionary.Add(mappingTCPport, TCPport);
            return Dictionary;
        }

        public override void SetValues(Dictionary<string, object> values)
        {
            foreach(string Key in values.Keys)
            {
                if (Key == mappingIpAddress)
                {
                    // The cast throws if the stored value under this key is not a string.
                    ipAddress = (string)values[Key];
                }
                if (Key == mappingTCPport)
                {
                    // -1 is passed as the fallback, matching the field's initial value.
                    TCPport = TryParseInt(values[Key], -1);
                }
            }
        }
    }
}
