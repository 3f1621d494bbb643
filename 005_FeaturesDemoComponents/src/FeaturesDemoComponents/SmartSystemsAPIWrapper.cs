/*
 * Reads and writes device configuration values through SSAPI. Each setting is an XML template with
 * a single {0} placeholder; Get and Set fill the placeholder and call SSAPI.Get or SSAPI.Set with
 * a timeout of 1000. Get extracts the field text from the response by cutting at the placeholder's
 * offset in the template and at the next '<'. Exists probes a template with an empty value. The
 * document capture path property uses the first of several alternative templates that exists, and
 * the gallery path falls back to a fixed default.
 */
using System;
using System.Text;
using Intermec.DataCollection;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// This class wrappes all calls to SSAPI (Smart Systems API)
    /// </summary>
    public class SmartSystemsAPIWrapper
    {
        /// <summary>
        /// Get depends on the SSAPI response having exactly this text before {0}, because the value
        /// is cut out at that character offset.
        /// </summary>
        private const string imagerDocumentCapturePathXML = "<Subsystem Name=\"Data Collection\"><Group Name=\"Scanners\" Instance=\"0\"><Group Name=\"Imager Settings\"><Group Name=\"File Properties\"><Field Name=\"Image File Location\">{0}</Field> </Group></Group></Group></Subsystem>";
        /// <summary>
        /// Differs from the previous template only in the Scanners Instance attribute.
        /// </summary>
        private const string cameraDocumentCapturePathXML = "<Subsystem Name=\"Data Collection\"><Group Name=\"Scanners\" Instance=\"18\"><Group Name=\"Imager Settings\"><Group Name=\"File Properties\"><Field Name=\"Image File Location\">{0}</Field> </Group></Group></Group></Subsystem>";
        /// <summary>
        /// Same as the first imager template except that the field sits under the "Document
        /// Imaging" group instead of "File Properties".
        /// </summary>
        private const string CN50ImagerDocumentCapturePathXML = "<Subsystem Name=\"Data Collection\"><Group Name=\"Scanners\" Instance=\"0\"><Group Name=\"Imager Settings\"><Group Name=\"Document Imaging\"><Field Name=\"Image File Location\">{0}</Field> </Group></Group></Group></Subsystem>";
        private const string XML_ScanTrigger = "<Subsystem Name=\"Device Settings\"><Group Name=\"Keypad\"><Group Name=\"Scan Button Remapping\"><Field Name=\"0\">{0}</Field></Group></Group></Subsystem>";

        private const string galleryPathXML = "<Subsystem Name=\"Mobile Components\"><Group Name=\"Gallery\"><Field Name=\"Gallery Path\">{0}</Field> </Group></Subsystem>";
        /// <summary>
        /// Returned by GalleryPath when the gallery field does not exist.
        /// </summary>
        private const string defaultGalleryPath = @"\My Documents\DemoGallery";

        public static string DocumentCapture_SavePath
        {
            get
            {
                // Probes in the order camera, imager, then the CN50 template. The last one is read
                // without a probe, so the result is null if its Get fails.
                if (SmartSystemsAPIWrapper.Exists(SmartSystemsAPIWrapper.cameraDocumentCapturePathXML))
                    return SmartSystemsAPIWrapper.Get(SmartSystemsAPIWrapper.cameraDocumentCapturePathXML, string.Empty);
                else if (SmartSystemsAPIWrapper.Exists(SmartSystemsAPIWrapper.imagerDocumentCapturePathXML))
                    return SmartSystemsAPIWrapper.Get(SmartSystemsAPIWrapper.imagerDocumentCapturePathXML, string.Empty);
                else
                    return SmartSystemsAPIWrapper.Get(SmartSystemsAPIWrapper.CN50ImagerDocumentCapturePathXML, string.Empty);
            }
            set
            {
                // Uses the same probe order as the getter, so a write lands in the field that the
                // getter reads back.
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
                // An empty value, null, or the "N" marker gives Scan. Any other value is parsed as
                // an integer and cast, e.g. "3" gives DocumentCapture, while text that is not a
                // number makes int.Parse throw.
                return !string.IsNullOrEmpty(str) && !str.CompareTo(NotAvailable).Equals(0) ? (DocumentCapture.ButtonActionType)int.Parse(str) : DocumentCapture.ButtonActionType.Scan;
            }
            set
            {
                // The enum is written as its integer value.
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
                if (SmartSystemsAPIWrapper.Exists(galleryPathXML))
                    return SmartSystemsAPIWrapper.Get(SmartSystemsAPIWrapper.galleryPathXML, string.Empty);
                return defaultGalleryPath;
            }
            set { SmartSystemsAPIWrapper.Set(SmartSystemsAPIWrapper.galleryPathXML, value); }
        }

        #region LocationServices
        /// <summary>
        /// Value treated as "not available" by ScanButtonAction.
        /// </summary>
        private const string NotAvailable = "N";
        private const string XML_EnableLocationServices = "<Subsystem Name=\"Location Services\"><Group Name=\"Server\"><Field Name=\"Enable Server\">{0}</Field></Group></Subsystem>";

        public static bool LocationServicesInstalled
        {
            get
            {
                // Counts as installed when the field reads as a non-empty string; a failed SSAPI
                // call yields null and so counts as not installed.
                return !string.IsNullOrEmpty(SmartSystemsAPIWrapper.Get(XML_EnableLocationServices, string.Empty));
            }
        }

        public static bool LocationServicesEnabled
        {
            get
            {
                bool retVal = false;
                try
                {
                    // Null, empty or non-numeric text makes int.Parse throw, which the catch maps
                    // to false. "1" gives true and any other number gives false.
                    int val = int.Parse(SmartSystemsAPIWrapper.Get(XML_EnableLocationServices, string.Empty));
                    retVal = (val == 1);
                }
                catch { retVal = false; }
                return retVal;
            }
            // Stored as 1 for true and 0 for false.
            set { SmartSystemsAPIWrapper.Set(XML_EnableLocationServices, value ? 1 : 0); }
        }
        #endregion // LocationServices
        /// <summary>
        /// Gets the specified XML Tag as a string
        /// </summary>
        /// <param name="xml">xml tag to fetch</param>
        /// <param name="args">parameters to include in the xml tag</param>
        /// <returns>string inside the xml tags</returns>
        private static string Get(string xml, params object[] args)
        {
            string retVal = null;
            // Callers pass string.Empty, so the request carries an empty field for SSAPI to fill.
            string strTag = string.Format(xml, args);
            // The buffer capacity is twice the request length; the size is passed by reference to
            // SSAPI.Get.
            int nSize = strTag.Length * 2;
            StringBuilder sbValue = new StringBuilder(nSize);

            uint hr = SSAPI.Get(strTag, sbValue, ref nSize, 1000);

            if (hr.Equals((uint)SSAPI.COMConstants.S_OK))
            {
                // The offset of '{' in the unformatted template is where the value starts in the
                // response, since the text before it is identical.
                int nOffset = xml.IndexOf('{');
                retVal = sbValue.ToString();

                // Truncate the actual formed tag from the beginning
                if (nOffset >= 0 && xml.IndexOf('}') >= 0)
                {
                    // Worked example: for a template ending in `<Field Name="0">{0}</Field>...`
                    // and a response ending in `<Field Name="0">2</Field>...`, this substring
                    // starts at "2</Field>...", and the next cut keeps "2".
                    retVal = retVal.Substring(nOffset);

                    // Truncate the XML End tag
                    retVal = retVal.Substring(0, retVal.IndexOf('<'));
                }
            }

            // Null when SSAPI does not return S_OK. For a template without braces, the whole
            // response is returned.
            return retVal;
        }

        /// <summary>
        /// 	Sets to the specified XML Tag the string 
        /// </summary>
        /// <param name="xml">xml tag to set to</param>
        /// <param name="args">parameters to include in the xml tag</param>
        private static void Set(string xml, params object[] args)
        {
            // The SSAPI result code is not checked, so a failed write is not reported.
            string strTag = string.Format(xml, args);
            int nSize = strTag.Length * 2;
            StringBuilder sbValue = new StringBuilder(nSize);

            // Set the value
            SSAPI.Set(strTag, sbValue, ref nSize, 1000);
        }

        private static bool Exists(string xml)
        {
            // string.Format ignores the extra empty arguments. The setting exists exactly when
            // SSAPI.Get returns S_OK for the request.
            string strTag = string.Format(xml, string.Empty, string.Empty, string.Empty);
            int nSize = strTag.Length * 2;
            StringBuilder sbValue = new StringBuilder(nSize);

            uint hr = SSAPI.Get(strTag, sbValue, ref nSize, 1000);
            if (hr.Equals((uint)SSAPI.COMConstants.S_OK))
                return true;
            return false;
        }
    }
}
