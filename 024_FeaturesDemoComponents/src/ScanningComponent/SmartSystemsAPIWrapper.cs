/*
 * Asks the device configuration service, through SSAPI.Get, whether a given scanner instance
 * supports 2D symbologies. An XML query for the enable fields of the 2D and postal symbologies is
 * filled in with the scanner's instance number. The response is treated as unsupported if it
 * contains the not-supported marker. Each property read sends a new query; nothing is cached.
 */
using System;
using System.Text;
using FeaturesDemoComponents;

namespace ScanningComponent
{
	public class SmartSystemsAPIWrapper
	{
        /// <summary>
        /// The values are placed in the query's Instance attribute; no member uses 1.
        /// </summary>
        private enum ScannerInstance
        {
            Internal = 0,
            COM1_Tethered = 2,
            COM2_Tethered = 3,
            Bluetooth = 4
        }

        /// <summary>
        /// If this marker appears anywhere in the response, the whole scanner counts as lacking 2D
        /// support.
        /// </summary>
        const string notSupportedIndicator = ">N<";

        /// <summary>
        /// The {0} placeholder takes the scanner instance number; each Field element is left empty
        /// for the service to fill in.
        /// </summary>
        const string query = "<Subsystem Name=\"Data Collection\">"
                                + "<Group Name=\"Scanners\" Instance=\"{0}\">"
                                    + "<Group Name=\"Symbologies\">"
                                        + "<Group Name=\"PDF417\">"
                                            + "<Field Name=\"Enable PDF417\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"Micro PDF417\">"
                                            + "<Field Name=\"Enable Micro PDF417\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"Maxicode\">"
                                            + "<Field Name=\"Enable Maxicode\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"DataMatrix\">"
                                            + "<Field Name=\"Enable DataMatrix\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"QR Code\">"
                                            + "<Field Name=\"Enable QR Code\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"Postnet\">"
                                            + "<Field Name=\"Enable Postnet\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"Planet\">"
                                            + "<Field Name=\"Enable Planet\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"BPO\">"
                                            + "<Field Name=\"Enable BPO\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"CanadaPost\">"
                                            + "<Field Name=\"Enable CanadaPost\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"AustraliaPost\">"
                                            + "<Field Name=\"Enable AustraliaPost\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"JapanPost\">"
                                            + "<Field Name=\"Enable JapanPost\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"DutchPost\">"
                                            + "<Field Name=\"Enable DutchPost\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"SwedenPost\">"
                                            + "<Field Name=\"Enable SwedenPost\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"Infomail\">"
                                            + "<Field Name=\"Enable Infomail\"></Field>"
                                        + "</Group>"
                                        + "<Group Name=\"Aztec\">"
                                            + "<Field Name=\"Enable Aztec\"></Field>"
                                        + "</Group>"
                                    + "</Group>"
                                + "</Group>"
                            + "</Subsystem>";
		#region Properties
		public static bool Internal_Scanner_Supports_2D_Barcodes
		{
			get
			{
                return Supports2D(ScannerInstance.Internal);
			}
		}

        public static bool COM1_Scanner_Supports_2D_Barcodes
        {
            get
            {
                return Supports2D(ScannerInstance.COM1_Tethered);
            }
        }

        public static bool COM2_Scanner_Supports_2D_Barcodes
        {
            get
            {
                return Supports2D(ScannerInstance.COM2_Tethered);
            }
        }

        public static bool Bluetooth_Scanner_Supports_2D_Barcodes
        {
            get
            {
                return Supports2D(ScannerInstance.Bluetooth);
            }
        }
        #endregion

        private static bool Supports2D(ScannerInstance instance)
        {
            // Stays false when the call fails, so an error reads as "no 2D support".
            bool retVal = false;
            uint ret;

            // The response buffer starts at twice the length of the unformatted template.
            int dataLength = query.Length * 2;

            StringBuilder resp = new StringBuilder(
                dataLength);
            
            // Waits up to 1000 for a reply; a return value of 0 means success.
            ret = SSAPI.Get(
                string.Format(query, (int)instance),
                resp,
                ref dataLength,
                1000);

            if (ret == 0)
            {
                // For example, a reply in which any one field carries the marker gives false, even
                // if other fields are supported.
                retVal = resp.ToString().IndexOf(notSupportedIndicator) < 0;
            }

            return retVal;
        }

        private static bool Supported(string symbology)
        {
            // The same name is used as both the group and the enable argument.
            return Supported(symbology, symbology);
        }

        private static bool Supported(string symbology, string symbologyEnable)
		{
			bool retVal = false;

            // The template has only the {0} placeholder, so the symbology fills the Instance
            // attribute and symbologyEnable does not appear in the query.
            string CURRENT_QUERY = string.Format(query, symbology, symbologyEnable);
            uint ret;

            int dataLength = CURRENT_QUERY.Length * 2;

            StringBuilder resp = new StringBuilder(
                dataLength);

            ret = SSAPI.Get(
                CURRENT_QUERY,
                resp,
                ref dataLength,
                1000);

            if (ret == 0)
            {
                // The success and marker rule is the same as in Supports2D.
                retVal = resp.ToString().IndexOf(notSupportedIndicator) < 0;
            }

            return retVal;
		}
	}
}
