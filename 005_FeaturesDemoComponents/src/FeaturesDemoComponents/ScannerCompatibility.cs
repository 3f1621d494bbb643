using Intermec.Components;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// This static class provides methods to help manage pseudo-compatibility of several devices.
    /// At this time, it only contains scanner information because we require pseudo commands disable
    /// certain models' scanner temporarily during testing. This may become a general purpose Pseudo
    /// Compatibility class in the future.
    /// </summary>
    public class ScannerCompatibility
    {

        /// <summary>
        /// This property gets or sets the scanner enabled state for stingers and EF500s ONLY. Not valid on Honeywell engines.
        /// </summary>
        public static int ScannerEnabledState
        {
            // Returns 0 when the hardware has no barcode scanner; the setter does nothing in that
            // case.
            get
            {
                if (HardwareInfo.SupportsBarcodeScanning)
                {
                    return GetScannerEnable();
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HardwareInfo.SupportsBarcodeScanning)
                {
                    SetScannerEnable(value);
                }
            }
        }

        public static void TurnScannerOff()
        {
            if(HardwareInfo.SupportsBarcodeScanning)
            {
            }
        }

		#region Barcode Enable/Disable
		private static int maxResponseSize = 256;
		private static int GetScannerEnable()
		{
			// The current GetConfig always returns 3, whatever the request.
			return GetConfig(new byte[] { 0x70, 0x41 });
		}

		private static void SetScannerEnable(int state)
		{
			SetConfig(new byte[] { 0x70, 0x41, (byte)state });
		}
		#endregion

		private static int GetConfig(byte[] request)
		{
			return 3;
		}
		private static void SetConfig(byte[] request)
		{
		}
		private static void SetCommandConfig(byte[] request)
		{
		}

    }
}
