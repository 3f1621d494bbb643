/*
 * Reads and writes device configuration through the SmartSystems SSAPI by sending XML request
 * templates, most of which carry a single {0} placeholder for the field value. Get formats a
 * template with an empty value, calls SSAPI.Get and cuts the field text out of the response by
 * position, Set formats it with the new value and calls SSAPI.Set, and Exists reports only whether
 * a Get succeeded. The public properties turn that text into bools, ints or enums, and most of
 * them treat "N", empty or null text as a setting that is not present. Scanner availability
 * differs: one wildcard query returns every scanner port, and TypeEnabled scans that text for
 * group names and Instance attributes to set ScannerType flags.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Intermec.DataCollection;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Every member is static and keeps no state, so each property access sends a new SSAPI request
    /// and nothing is cached between reads.
    /// </summary>
    public class SmartSystemsAPIWrapper
    {
        /// <summary>
        /// Bit flags that specify scanner types enabled
        /// </summary>
        [FlagsAttribute]
        public enum ScannerType
        {
            /// <summary>
            /// None is what getAllScanners returns when its query fails or no listed instance is
            /// enabled; the other values are single bits so they can be ORed, e.g. Internal |
            /// BlueTooth = 5.
            /// </summary>
            None = 0,
            Internal = 1,
            Tethered = 2,
            BlueTooth = 4,
            USB = 8
        }

        /// <summary>
        /// Each scan finds the next end tag after a group-name hit, and the single character just
        /// before it is read as that field's value.
        /// </summary>
        const String endField = "</Field>";
        const String scanners = "\"Scanners\"";
        const String btScanners = "\"Bluetooth Scanners\"";
        const String usbScanners = "\"USB Scanners\"";
        /// <summary>
        /// ReadInstance looks for this prefix and reads the instance number from the text after it
        /// up to the next quote.
        /// </summary>
        const String instance = "Instance=\"";

        /// <summary>
        /// Only groups whose Instance attribute appears in this list make TypeEnabled report the
        /// internal scanner as enabled.
        /// </summary>
        static readonly List<int> internalScannerInstances = new List<int> { 0, 1 };
        /// <summary>
        /// The "Scanners" group is split by instance number alone: 2 and 3 count as tethered, and
        /// these are also the instances the COM_1 and COM_2 templates address.
        /// </summary>
        static readonly List<int> tetheredScannerInstances = new List<int> { 2, 3, };
        static readonly List<int> blueToothScannerInstances =
            new List<int> { 4, 5, 6, 7, 8, 9, 10 };
        /// <summary>
        /// USB instances within the "USB Scanners" group, which getAllScannersXML also requests.
        /// </summary>
        static readonly List<int> usbScannerInstances =
            new List<int> { 12, 13, 14, 15, 16, 17 };

        /// <summary>
        /// XML used to read all available scan port instance values
        /// </summary>
        const String getAllScannersXML =
            "<Subsystem Name=\"Data Collection\">" +
            "<Group Name=\"Scanners\" Instance=\"*\">" +
            "<Field Name=\"Enable scanner port\"></Field>" +
            "</Group>\r\n" +
            "<Group Name=\"Bluetooth Scanners\" Instance=\"*\">" +
            "<Field Name=\"Enable scanner port\"></Field>" +
            "</Group>\r\n" +
            "<Group Name=\"USB Scanners\" Instance=\"*\">" +
            "<Field Name=\"Enable scanner port\"></Field>" +
            "</Group>\r\n" +
            "</Subsystem>";

        /// <summary>
        /// Each read runs the full wildcard query again, and the result may combine several flags.
        /// </summary>
        static public ScannerType AvailableScanners
        {
            get
            {
                return getAllScanners();
            }
        }

        /// <summary>
        /// XML used to set COM_1 port as enabled
        /// 
        /// Parameters:
        /// 0 - status of enabled
        /// </summary>
        const String COM_1_ScannerPortEnabled =
            "<Subsystem Name=\"Data Collection\">" +
            "<Group Name=\"Scanners\" Instance=\"2\">" +
            "<Field Name=\"Enable scanner port\">{0}</Field>" +
            "</Group>\r\n" +
            "</Subsystem>";
        /// <summary>
        /// XML used to set COM_2 port as enabled
        /// 
        /// Parameters:
        /// 0 - status of enabled
        /// </summary>
        const String COM_2_ScannerPortEnabled =
            "<Subsystem Name=\"Data Collection\">" +
            "<Group Name=\"Scanners\" Instance=\"3\">" +
            "<Field Name=\"Enable scanner port\">{0}</Field>" +
            "</Group>\r\n" +
            "</Subsystem>";

        /// <summary>
        /// Getters compare the extracted field text with this value and treat a match like empty
        /// text, falling back to a default.
        /// </summary>
        const String NotAvailable = "N";

        /// <summary>
        /// Internal scanner availability
        /// </summary>
        static public bool COM_1_ScannerEnabled
        {
            get
            {
                try
                {
                    // Get returns the text between the field tags, and only exactly "1" counts as
                    // enabled, so "0", "N", empty or a null result from a failed call all give
                    // false.
                    return (Get(COM_1_ScannerPortEnabled, string.Empty) == "1");
                }
                catch (Exception ex) { Intermec.Components.DebugLog.Write(ex); return false; }
            }
        }
        /// <summary>
        /// Scanner machine internal availability
        /// </summary>
        static public bool COM_2_ScannerEnabled
        {
            get
            {
                try
                {
                    // Same check as COM_1 but for instance 3.
                    return (Get(COM_2_ScannerPortEnabled, string.Empty) == "1");
                }
                catch (Exception ex) { Intermec.Components.DebugLog.Write(ex); return false; }
            }
        }

        /// <summary>
        /// A single wildcard request reads the "Enable scanner port" field of every instance in the
        /// three groups, and then each flag's instance list is tested against the same response
        /// text.
        /// </summary>
        private static ScannerType getAllScanners()
        {
            ScannerType available = ScannerType.None;
            // The template contains no braces, so Format returns it unchanged.
            string xml = string.Format(getAllScannersXML, string.Empty);
            // The buffer size is fixed rather than derived from the request, because the wildcard
            // response holds an entry for every instance; SSAPI.Get receives it by ref.
            int bufferSize = 5120;
            StringBuilder data = new StringBuilder(bufferSize);
            uint res = SSAPI.Get(xml, data, ref bufferSize, TimeoutMs);
            // Any status other than SS_OK leaves the result as None.
            if (res == SS_OK)
            {
                String xmlRet = data.ToString();

                // The "Scanners" group is searched twice with different instance lists, so
                // internal and tethered ports are told apart only by instance number.
                if (TypeEnabled(xmlRet, scanners, internalScannerInstances))
                {
                    available |= ScannerType.Internal;
                }
                if (TypeEnabled(xmlRet, scanners, tetheredScannerInstances))
                {
                    available |= ScannerType.Tethered;
                }

                if (TypeEnabled(xmlRet, btScanners, blueToothScannerInstances))
                {
                    available |= ScannerType.BlueTooth;
                }

                if (TypeEnabled(xmlRet, usbScanners, usbScannerInstances))
                {
                    available |= ScannerType.USB;
                }
            }

            return available;
        }

        /// <summary>
        /// Walks every occurrence of typeName in xml, reads the Instance attribute of that group
        /// and the next end tag, and stops at the first instance in the list whose value character
        /// is '1'. It returns false for null or empty inputs and when no occurrence matches.
        /// </summary>
        private static bool TypeEnabled(string xml, string typeName, List<int> instanceIndexes)
        {
            if (!string.IsNullOrEmpty(xml) && !string.IsNullOrEmpty(typeName))
            {
                bool foundEnabled = false;
                // Because the names carry their quotes, a search for "Scanners" does not stop
                // inside "Bluetooth Scanners" or "USB Scanners", where a space, not a quote, comes
                // before that word.
                int start = xml.IndexOf(typeName);
                while (!foundEnabled && start > 0)
                {
                    //search for the </Field> tag to find the end of the field data
                    int fieldEnd = xml.IndexOf(endField, start);
                    // Trace: for Name="Scanners" Instance="2"> ... >1</Field>, ReadInstance gives
                    // 2, fieldEnd points at the end tag, and the character before it is '1', so
                    // the tethered list (2, 3) matches.
                    int instanceIndex = ReadInstance(xml, start);

                    //if this is a valid scanner, find its availability
                    // the availablity character wil be directly beside the end tag.
                    if (fieldEnd >= 0 && instanceIndexes.Contains(instanceIndex))
                    {
                        // Only one character is inspected, so a value of "0" or "N" fails here and
                        // the loop moves on to the next group of the same name.
                        if (xml[fieldEnd - 1] == '1')
                        {
                            foundEnabled = true;
                        }
                    }

                    //check if there are other any other scanner data available
                    if (xml.Length > start)
                        start = xml.IndexOf(typeName, start + 1);
                }

                return foundEnabled;
            }
            return false;
        }


        /// <summary>
        /// Returns the integer in Instance="..." only when that attribute comes before the first
        /// '&gt;' after index, that is, inside the same Group tag; otherwise it returns -1.
        /// </summary>
        private static int ReadInstance(string xml, int index)
        {
            int retVal = -1;
            if (!string.IsNullOrEmpty(xml) && index < xml.Length)
            {
                // (Group Name="Scanners" instance=1)
                int instanceLabel = xml.IndexOf(instance, index);
                int endGroup = xml.IndexOf('>', index);
                // This comparison keeps the attribute of a later group from being read when the
                // current tag has none.
                if (instanceLabel < endGroup)
                {
                    int instanceEnd = xml.IndexOf('"', instanceLabel + instance.Length);
                    // Trace: for Instance="12">, the text between the prefix and the next quote is
                    // "12", which parses to 12, one of the USB instances.
                    string instanceTxt = xml.Substring(instanceLabel + instance.Length, instanceEnd - (instanceLabel + instance.Length));
                    try
                    {
                        // Non-numeric text leaves -1, which none of the instance lists contains,
                        // so that group never counts as enabled.
                        retVal = int.Parse(instanceTxt);
                    }
                    catch
                    {
                    }
                }
            }
            return retVal;
        }

        #region Location Services

        /// <summary>
        /// XML used to determine if Location Services is installed
        /// </summary>
        const String XML_EnableLocationServices =
              "<Subsystem Name=\"Location Services\">" +
                  "<Group Name=\"Server\">" +
                     "<Field Name=\"Enable Server\">{0}</Field>" +
                  "</Group>" +
              "</Subsystem>";

        /// <summary>
        /// A failed call returns null, so this reads false; any returned text, including "0",
        /// counts as installed.
        /// </summary>
        static public bool LocationServicesInstalled
        {
            get
            {
                return !string.IsNullOrEmpty(Get(XML_EnableLocationServices, string.Empty));
            }
        }

        static public bool LocationServicesEnabled
        {
            get
            {
                bool status = false;
                try
                {
                    // Parse throws on null, "N" or other non-numeric text, and the catch turns all
                    // of those into false; only 1 counts as enabled.
                    int stateInt = Int32.Parse(Get(XML_EnableLocationServices, string.Empty));
                    status = (stateInt == 1);
                }
                catch
                {
                    status = false;
                }
                return status;
            }

            set
            {
                // Writes 1 or 0 into the "Enable Server" field.
                Set(XML_EnableLocationServices, value ? 1 : 0);
            }
        }

        #endregion

        #region Document Capture

        // XML requests for discovery of PDA device capabilities
        private const string imagerDocumentCaptureEnabledXML = "<Subsystem Name=\"Data Collection\"><Group Name=\"Scanners\" Instance=\"0\"><Group Name=\"Imager Settings\"><Group Name=\"Document Imaging\"><Field Name=\"Enable Document Imaging\">{0}</Field> </Group></Group></Group></Subsystem>";
        /// <summary>
        /// Same nested groups as the imager template, but it addresses scanner instance 18 instead
        /// of instance 0.
        /// </summary>
        private const string cameraDocumentCaptureEnabledXML = "<Subsystem Name=\"Data Collection\"><Group Name=\"Scanners\" Instance=\"18\"><Group Name=\"Imager Settings\"><Group Name=\"Document Imaging\"><Field Name=\"Enable Document Imaging\">{0}</Field> </Group></Group></Group></Subsystem>";
        private const string imagerDocumentCapturePathXML = "<Subsystem Name=\"Data Collection\"><Group Name=\"Scanners\" Instance=\"0\"><Group Name=\"Imager Settings\"><Group Name=\"File Properties\"><Field Name=\"Image File Location\">{0}</Field> </Group></Group></Group></Subsystem>";
        private const string cameraDocumentCapturePathXML = "<Subsystem Name=\"Data Collection\"><Group Name=\"Scanners\" Instance=\"18\"><Group Name=\"Imager Settings\"><Group Name=\"File Properties\"><Field Name=\"Image File Location\">{0}</Field> </Group></Group></Group></Subsystem>";
        /// <summary>
        /// Same field as imagerDocumentCapturePathXML but placed under the "Document Imaging"
        /// group; DocumentCapture_SavePath uses it only when both other path templates fail.
        /// </summary>
        private const string CN50ImagerDocumentCapturePathXML = "<Subsystem Name=\"Data Collection\"><Group Name=\"Scanners\" Instance=\"0\"><Group Name=\"Imager Settings\"><Group Name=\"Document Imaging\"><Field Name=\"Image File Location\">{0}</Field> </Group></Group></Group></Subsystem>";
        /// <summary>
        /// ScanButtonAction reads and writes this field as the integer value of a ButtonActionType.
        /// </summary>
        private const string XML_ScanTrigger = "<Subsystem Name=\"Device Settings\"><Group Name=\"Keypad\"><Group Name=\"Scan Button Remapping\"><Field Name=\"0\">{0}</Field></Group></Group></Subsystem>";
        private const string galleryPathXML = "<Subsystem Name=\"Mobile Components\"><Group Name=\"Gallery\"><Field Name=\"Gallery Path\">{0}</Field> </Group></Subsystem>";
        /// <summary>
        /// Returned by GalleryPath only when the gallery setting cannot be read; it is never
        /// written to the device here.
        /// </summary>
        private const string defaultGalleryPath = @"\My Documents\DemoGallery";

        /// <summary>
        /// Returns the current value of the Imager_DocumentCaptureEnable setting
        /// </summary>
        public static DocumentCapture.EnableDocumentCaptureValue Imager_DocumentCaptureEnable
        {
            get 
            { 
                string value = Get(imagerDocumentCaptureEnabledXML, string.Empty);
                // Null, empty or "N" fall back to DoNotDecode; any other text is parsed and cast,
                // and int.Parse throws on non-numeric text.
                if (!string.IsNullOrEmpty(value) && value.CompareTo(NotAvailable) != 0)
                {
                    return (DocumentCapture.EnableDocumentCaptureValue)int.Parse(value);
                }
                return DocumentCapture.EnableDocumentCaptureValue.DoNotDecode;     
            }
            set 
            { 
                // Sends the enum's integer value as the field text.
                Set(imagerDocumentCaptureEnabledXML, (int)value); 
            }
        }

        /// <summary>
        /// Returns the current value of the Camera_DocumentCaptureEnable setting
        /// </summary>
        public static DocumentCapture.EnableDocumentCaptureValue Camera_DocumentCaptureEnable
        {
            get
            {
                string value = Get(cameraDocumentCaptureEnabledXML, string.Empty);
                if (!string.IsNullOrEmpty(value) && value.CompareTo(NotAvailable) != 0)
                {
                    return (DocumentCapture.EnableDocumentCaptureValue)int.Parse(value);
                }
                return DocumentCapture.EnableDocumentCaptureValue.DoNotDecode;
            }
            set
            {
                Set(cameraDocumentCaptureEnabledXML, (int)value);
            }
        }

        public static string DocumentCapture_SavePath
        {
            get
            {
                // Tries the camera path, then the imager path, then the CN50 layout. Exists checks
                // only the call status, so the first template the device accepts is the one that
                // is read.
                if (SmartSystemsAPIWrapper.Exists(SmartSystemsAPIWrapper.cameraDocumentCapturePathXML))
                    return SmartSystemsAPIWrapper.Get(SmartSystemsAPIWrapper.cameraDocumentCapturePathXML, string.Empty);
                else if (SmartSystemsAPIWrapper.Exists(SmartSystemsAPIWrapper.imagerDocumentCapturePathXML))
                    return SmartSystemsAPIWrapper.Get(SmartSystemsAPIWrapper.imagerDocumentCapturePathXML, string.Empty);
                else
                    return SmartSystemsAPIWrapper.Get(SmartSystemsAPIWrapper.CN50ImagerDocumentCapturePathXML, string.Empty);
            }
            set
            {
                // Uses the same probe order as the getter, so a value written here is read back
                // from the same setting.
                if (SmartSystemsAPIWrapper.Exists(SmartSystemsAPIWrapper.cameraDocumentCapturePathXML))
                    SmartSystemsAPIWrapper.Set(SmartSystemsAPIWrapper.cameraDocumentCapturePathXML, value);
                else if (SmartSystemsAPIWrapper.Exists(SmartSystemsAPIWrapper.imagerDocumentCapturePathXML))
                    SmartSystemsAPIWrapper.Set(SmartSystemsAPIWrapper.imagerDocumentCapturePathXML, value);
                else
                    SmartSystemsAPIWrapper.Set(SmartSystemsAPIWrapper.CN50ImagerDocumentCapturePathXML, value);
            }
        }

        public static DocumentCapture.ButtonActionType ScanButtonAction
        {
            get
            {
                string str = SmartSystemsAPIWrapper.Get(SmartSystemsAPIWrapper.XML_ScanTrigger, string.Empty);
                // Same fallback as the document-capture getters: null, empty or "N" give Scan, and
                // any other text is parsed and cast.
                return !string.IsNullOrEmpty(str) && !str.CompareTo(NotAvailable).Equals(0) ? (DocumentCapture.ButtonActionType)int.Parse(str) : DocumentCapture.ButtonActionType.Scan;
            }
            set
            {
                SmartSystemsAPIWrapper.Set(SmartSystemsAPIWrapper.XML_ScanTrigger, (int)value);
            }
        }

        /// <summary>
        /// Gets or sets the gallery path.
        /// </summary>
        /// <value>The gallery path.</value>
        public static string GalleryPath
        {
            get
            {
                // When the gallery setting cannot be read, the fixed default path is returned
                // instead of a null from Get.
                if (SmartSystemsAPIWrapper.Exists(galleryPathXML))
                    return SmartSystemsAPIWrapper.Get(SmartSystemsAPIWrapper.galleryPathXML, string.Empty);
                return defaultGalleryPath;
            }
            // Writes without an Exists check, unlike the getter.
            set { SmartSystemsAPIWrapper.Set(SmartSystemsAPIWrapper.galleryPathXML, value); }
        }

        #endregion

        #region Good Read

        private const string XML_GoodRead = "<Subsystem Name=\"Device Settings\"><Group Name=\"Good Read Settings\"><Group Name=\"Internal Scanner\"><Field Name=\"Beep or Vibrate\">{0}</Field></Group></Group></Subsystem>";

        /// <summary>
        /// Action performed upon a good read
        /// </summary>
        public static GoodReadAction OnGoodRead
        {
            get
            {                
                // There is no fallback here: null, empty or "N" make int.Parse throw, and the
                // exception reaches the caller.
                return (GoodReadAction)int.Parse(Get(XML_GoodRead, string.Empty));
            }
            set
            {
                Set(XML_GoodRead, (int)value);
            }
        }        

        #endregion

        #region Magnetic Stripe Reader

        const String XML_MagStripeReader =
              "<Subsystem Name=\"Data Collection\">" +
                  "<Group Name=\"Magnetic Stripe Reader\">" +
                     "<Field Name=\"Enable Magnetic Stripe Reader\">{0}</Field>" +
                  "</Group>" +
              "</Subsystem>";

        /// <summary>
        /// The device has an attached magnetic stripe reader
        /// </summary>
        static public bool MagStripeReader_Supported
        {
            get
            {
                string value = Get(XML_MagStripeReader, string.Empty);
                // Supported means any text other than "N" came back; whether the reader is
                // switched on is read separately by MagStripeReader_Enabled.
                return !string.IsNullOrEmpty(value) && value.CompareTo(NotAvailable) != 0;
            }
        }

        static public bool MagStripeReader_Enabled
        {
            get
            {
                // Only exactly "1" reads as enabled; a failed call gives null, which reads as
                // false.
                return Get(XML_MagStripeReader, string.Empty) == "1";
            }
            set
            {
                Set(XML_MagStripeReader, value ? 1 : 0);
            }
        }

        #endregion

        #region Imager

        const String XML_IlluminationLevel =
              "<Subsystem Name=\"Data Collection\">" +
                  "<Group Name=\"Scanners\" Instance=\"0\">" +
                     "<Group Name=\"Imager Settings\">" +
                        "<Field Name=\"Illumination Level\">{0}</Field>" +
                     "</Group>" +
                  "</Group>" +
              "</Subsystem>";

        /// <summary>
        /// Illumination level of the imager; 0 is off and also what an unavailable setting reads
        /// </summary>
        static public int IlluminationLevel
        {
            get
            {
                string value = Get(XML_IlluminationLevel, string.Empty);
                if (!string.IsNullOrEmpty(value) && value.CompareTo(NotAvailable) != 0)
                {
                    // Any text other than null, empty or "N" is parsed, and non-numeric text makes
                    // int.Parse throw.
                    return int.Parse(value);
                }
                return 0;
            }
            set
            {
                // The integer is written as given, with no range check.
                Set(XML_IlluminationLevel, value);
            }
        }

        const String XML_AimerMode =
              "<Subsystem Name=\"Data Collection\">" +
                  "<Group Name=\"Scanners\" Instance=\"0\">" +
                     "<Group Name=\"Imager Settings\">" +
                        "<Field Name=\"Aimer Flashing\">{0}</Field>" +
                     "</Group>" +
                  "</Group>" +
              "</Subsystem>";

        /// <summary>
        /// Aimer flashing mode of the imager; AlwaysOff is also what an unavailable setting reads
        /// </summary>
        static public Imager.AimerFlashingMode AimerMode
        {
            get
            {
                string value = Get(XML_AimerMode, string.Empty);
                if (!string.IsNullOrEmpty(value) && value.CompareTo(NotAvailable) != 0)
                {
                    // The parsed integer is cast without checking that it matches a defined
                    // AimerFlashingMode value.
                    return (Imager.AimerFlashingMode)int.Parse(value);
                }
                return Imager.AimerFlashingMode.AlwaysOff;
            }
            set
            {
                Set(XML_AimerMode, (int)value);
            }
        }

        #endregion

        #region WWAN

        const String XML_WWAN_Radio =
              "<Subsystem Name=\"Communications\">" +
                  "<Group Name=\"WWAN Radio\">" +
                     "<Field Name=\"Enable Radio\">{0}</Field>" +
                  "</Group>" +
              "</Subsystem>";

        /// <summary>
        /// The device has a WWAN radio
        /// </summary>
        static public bool WWAN_Available
        {
            get
            {
                string value = Get(XML_WWAN_Radio, string.Empty);
                // Same availability rule as the magnetic stripe reader: any text other than "N"
                // means the radio setting is present.
                return !string.IsNullOrEmpty(value) && value.CompareTo(NotAvailable) != 0;
            }
        }

        static public bool WWAN_Enabled
        {
            get
            {
                // Only exactly "1" reads as enabled.
                return Get(XML_WWAN_Radio, string.Empty) == "1";
            }
            set
            {
                Set(XML_WWAN_Radio, value ? 1 : 0);
            }
        }

        #endregion

        #region Common

        /// <summary>
        /// Timeout that will be used on smart systems calls for application chosen
        /// subsystems/groups/fields
        /// </summary>
        private const int TimeoutMs = 1000;

        /// <summary>
        /// Returns null when SSAPI reports anything other than SS_OK. Otherwise it returns the
        /// field text cut out by position: the offset of '{' in the template, up to the next '&lt;'
        /// in the response.
        /// </summary>
        static private string Get(string xml, params object[] args)
        {
            string retVal = null;

            // Format the Intermec SmartSystems xml for this request
            string data = string.Format(xml, args);

            // save room for resulting xmls
            int bufferSize = data.Length * 2;
            StringBuilder smartSystemsResponse = new StringBuilder(bufferSize);

            // Set up buffers for the SmartSystems call
            uint res = SSAPI.Get(data, smartSystemsResponse, ref bufferSize, TimeoutMs);

            if (res == SS_OK)
            {
                // find out where in the response we should grab the data from
                int dataTitlePos = xml.IndexOf('{');

                // Return the answer from SmartSystems
                retVal = smartSystemsResponse.ToString();

                // A template without braces returns the whole response text.
                if ((dataTitlePos >= 0) &&
                    (xml.IndexOf('}') >= 0))
                {
                    // Trace: for the template <A>{0}</A>, '{' is at offset 3; a response <A>42</A>
                    // becomes "42</A>" here and "42" after the next cut.
                    retVal = retVal.Substring(dataTitlePos);
                    retVal = retVal.Substring(0, retVal.IndexOf('<'));
                }
            }

            return retVal;
        }

        /// <summary>
        /// Formats the template with the new value and sends it. The returned status and the
        /// response buffer are not inspected, so a rejected write is not reported to the caller.
        /// </summary>
        static private void Set(string xml, params object[] args)
        {
            string data = string.Format(xml, args);

            // save room for resulting xmls
            int bufferSize = data.Length * 2;
            StringBuilder respDataBuffer = new StringBuilder(bufferSize);

            SSAPI.Set(data, respDataBuffer, ref bufferSize, TimeoutMs);
        }

        // SmartSystems response type (value returned from Get or Set)
        private const uint SS_OK = 0;

        /// <summary>
        /// Returns true whenever SSAPI.Get reports SS_OK, whatever the response contains. The
        /// templates use only {0}, so Format ignores the two extra empty arguments.
        /// </summary>
        static private bool Exists(string xml)
        {
            // Format the Intermec SmartSystems xml for this request
            string data = string.Format(xml, string.Empty, string.Empty, string.Empty);

            // save room for resulting xmls
            int bufferSize = data.Length * 2;
            StringBuilder smartSystemsResponse = new StringBuilder(bufferSize);

            // Set up buffers for the SmartSystems call
            uint res = SSAPI.Get(data, smartSystemsResponse, ref bufferSize, TimeoutMs);
            if (res == SS_OK)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
