using System;
using System.Text;

using Intermec.DataCollection;
using Intermec.DataCollection.DocumentCapture;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Reads and writes device settings through SSAPI using XML requests whose {0} placeholder
    /// carries the value.
    /// </summary>
    public class SmartSystemsAPIWrapper
    {
        // XML requests for discovery of PDA device capabilities
        private const string imagerDocumentCaptureEnabledXML = "<Subsystem Name=\"Data Collection\"><Group Name=\"Scanners\" Instance=\"0\"><Group Name=\"Imager Settings\"><Group Name=\"Document Imaging\"><Field Name=\"Enable Document Imaging\">{0}</Field> </Group></Group></Group></Subsystem>";
        private const string cameraDocumentCaptureEnabledXML = "<Subsystem Name=\"Data Collection\"><Group Name=\"Scanners\" Instance=\"18\"><Group Name=\"Imager Settings\"><Group Name=\"Document Imaging\"><Field Name=\"Enable Document Imaging\">{0}</Field> </Group></Group></Group></Subsystem>";
        private const string XML_ScanTrigger = "<Subsystem Name=\"Device Settings\"><Group Name=\"Keypad\"><Group Name=\"Scan Button Remapping\"><Field Name=\"0\">{0}</Field></Group></Group></Subsystem>";
        private const string XML_GoodRead = "<Subsystem Name=\"Device Settings\"><Group Name=\"Good Read Settings\"><Group Name=\"Internal Scanner\"><Field Name=\"Beep or Vibrate\">{0}</Field></Group></Group></Subsystem>";
        private const string NotAvailable = "N";
        private const string XML_EnableLocationServices = "<Subsystem Name=\"Location Services\"><Group Name=\"Server\"><Field Name=\"Enable Server\">{0}</Field></Group></Subsystem>";

        /// <summary>
        /// Returns the current value of the Imager_DocumentCaptureEnable setting
        /// </summary>
        public static EnableDocumentCaptureValue Imager_DocumentCaptureEnable
        {
            get 
            { 
                // Passing an empty string into the placeholder makes the request a query for the
                // current value.
                string value = Get(imagerDocumentCaptureEnabledXML, string.Empty);
                // "N" from the service means the setting is not available on this device, so the
                // default is returned instead of parsing.
                if (!string.IsNullOrEmpty(value) && value.CompareTo(NotAvailable) != 0)
                {
                    // A non-numeric reply makes int.Parse throw out of this getter.
                    return (EnableDocumentCaptureValue)int.Parse(value);
                }
                return EnableDocumentCaptureValue.DoNotDecode;     
            }
            set 
            { 
                Set(imagerDocumentCaptureEnabledXML, (int)value); 
            }
        }

        /// <summary>
        /// Returns the current value of the Camera_DocumentCaptureEnable setting
        /// </summary>
        public static EnableDocumentCaptureValue Camera_DocumentCaptureEnable
        {
            get
            {
                string value = Get(cameraDocumentCaptureEnabledXML, string.Empty);
                if (!string.IsNullOrEmpty(value) && value.CompareTo(NotAvailable) != 0)
                {
                    return (EnableDocumentCaptureValue)int.Parse(value);
                }
                return EnableDocumentCaptureValue.DoNotDecode;
            }
            set
            {
                Set(cameraDocumentCaptureEnabledXML, (int)value);
            }
        }

        ///<summary>
        ///The current setting of the Scan Trigger
        ///</summary>
        public static ButtonActionType ScanButtonAction
        {
            get
            {                
                String value = Get(XML_ScanTrigger, string.Empty);
                if ( !string.IsNullOrEmpty(value) && value.CompareTo(NotAvailable) != 0)
                {
                    return (ButtonActionType)int.Parse(value);
                }
                return ButtonActionType.StopScansWhenReleased; //CN4 default value is Stop Scans When Release
            }
            set
            {
                Set(XML_ScanTrigger, (int)value);
            }
        }

        /// <summary>
        /// Action performed upon a good read
        /// </summary>
        public static GoodReadAction OnGoodRead
        {
            get
            {                
                // Unlike the other getters there is no empty or "N" check, so a missing setting
                // makes int.Parse throw.
                GoodReadAction value = (GoodReadAction)int.Parse(Get(XML_GoodRead, string.Empty));                
                return value;
            }
            set
            {
                Set(XML_GoodRead, (int)value);
            }
        }        
     
        ///<summary>
        ///Returns whether the location services is installed
        ///</summary>
        public static bool LocationServicesInstalled
        {
            get
            {
                string value = Get(XML_EnableLocationServices, string.Empty);
                // Any non-empty reply, including "N", counts as installed; a failed request gives
                // null, so false.
                return !string.IsNullOrEmpty(value);                
            }
        }
 
        /// <summary>
        /// Enable/Disable Location services
        /// </summary>
        public static bool LocationServicesEnabled
        {
            get
            {
                bool enabled = false;                
                // A null or non-numeric reply lands in the catch and reads as disabled; only a
                // reply of 1 means enabled.
                try
                {
                    string value = Get(XML_EnableLocationServices, string.Empty);                
                    int result = int.Parse(value);
                    enabled = (result == 1);
                }
                catch
                {
                    enabled = false;
                }
                return enabled;
            }
            set
            {                
                Set(XML_EnableLocationServices, value ? 1 : 0);
            }
        }
        
 
        /// <summary>
        /// Invokes the Smart Systems API, specifying a path to retrieve information about
        /// </summary>
        /// <param name="xml">String that correlates with a request for a specific
        /// setting in the Smart Systems configuration database</param>
        /// <param name="args">Variable number of arguments for substitution
        /// </param>
        /// <returns>A string value containing the results of the request</returns>
        private static string Get(string xml,params object[] args)
        {
            // Stays null when the request fails, so callers see null rather than an empty string.
            string retXmlString = null;
            string xmlParameters = string.Format(xml, args);
            // The initial buffer is twice the request length in characters; SSAPI receives the
            // size by reference.
            int requiredMemSize = (int)(xmlParameters.Length * 2);
            StringBuilder retVal = new StringBuilder(requiredMemSize);

            // The last argument is passed as 1000 to every SSAPI call here.
            uint nResult = SSAPI.Get(xmlParameters, retVal, ref requiredMemSize, 1000);
            if (nResult == 0)
            {
                // Found the Subsystem\Group\Field; now extract the value.
                int index = xml.IndexOf('{');  // Find the position in the XML request where value is substituted
                retXmlString = retVal.ToString();                
                if (index >= 0 && xml.IndexOf('}')>=0)
                {
                    // Strip the prefix from "<xx...</xx>" and "</xx>yy...ZZZ",
                    // leaving only the value specified by the request
                    retXmlString = retXmlString.Substring(index);
                    // Cuts the value at the next tag; for the imager template the reply
                    // "...Document Imaging\">1</Field>..." yields "1".
                    retXmlString = retXmlString.Substring(0, retXmlString.IndexOf('<'));
                }
            }
            return retXmlString;
        }

        private static void Set(string xml, params object[] args)
        {
            string smartSystemsAPIParameterString = string.Format(xml, args);
            int requiredMemSize = (smartSystemsAPIParameterString.Length * 2);
            StringBuilder xmlString = new StringBuilder(requiredMemSize);
            
            // The result code and reply are ignored, so a failed write is not reported.
            SSAPI.Set(smartSystemsAPIParameterString, xmlString, ref requiredMemSize, 1000); 
        }

        /// <summary>
        /// Determines whether or not a certain setting is available on
        /// a specific PDA.
        /// </summary>
        /// <param name="xml">String that correlates with a request for a specific
        /// setting in the Smart Systems configuration database
        /// </param>
        /// <returns>Set to true if exists, else false</returns>
        private static bool Exists(string xml)
        {
            // Fills up to three placeholders with empty strings, making the request a pure
            // existence query.
            String smartSystemsAPIParameterString = string.Format(xml, string.Empty, string.Empty, string.Empty);
            int requiredMemSize = (smartSystemsAPIParameterString.Length * 2);
            StringBuilder xmlString = new StringBuilder(requiredMemSize);

            if (SSAPI.Get(smartSystemsAPIParameterString, xmlString, ref requiredMemSize, 1000) == 0)
            {
                // The Subsystem\Group\Field exists; return true
                return true;
            }
            return false;
        }        
    }
}
