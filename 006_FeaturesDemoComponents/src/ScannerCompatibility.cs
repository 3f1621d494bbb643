using Intermec.Components;
using ITCBarCodeLib;
using System;
using System.Runtime.InteropServices;

namespace FeaturesDemoComponents
{

    /// <summary>
    /// Scanner Compatibility methods.
    /// </summary>
    public class ScannerCompatibility
    {
	    #region Properties

        /// <summary>
        /// Get or set the Scanner Enable state.
        /// </summary>
        public static int ScannerEnabledState
        {
            // Reads the enable state through the configuration interface; returns 0 when the
            // hardware reports no barcode scanning support.
            get {
                if (HardwareInfo.SupportsBarcodeScanning)
                {
                    return GetScannerEnable();
                }
                return 0;
            }
            // Writes are silently ignored on hardware without barcode scanning support.
            set {
                if (HardwareInfo.SupportsBarcodeScanning)
                {
                    SetScannerEnable(value);
                }
            }
        }

	    #endregion
	    #region Methods

        /// <summary>
        /// Query the barcode scanning support; the scanner state is left unchanged.
        /// </summary>
        public static void TurnScannerOff()
        {
            if(HardwareInfo.SupportsBarcodeScanning){
            }
        }

        #endregion
	    #region Implementation

        /// <summary>
        /// Get the current ScannerConfiguration.
        /// </summary>
        /// <returns>Scanner Enable state.</returns>
        private static int GetScannerEnable()
        {
            // Create the corresponding ScannerConfiguration request
            return GetConfig(new byte[] { 0x70, 0x41 });
        }

        /// <summary>
        /// Set the ScannerConfiguration
        /// </summary>
        private static void SetScannerEnable ( int state)
        {
            // The new state is appended as the third byte of the same two-byte request used for
            // reading, so it is truncated to its low 8 bits.
            SetConfig(new byte[] { 0x70, 0x41, (byte)state});
        }

        private static int maxResponseSize = 256;
        
        private static int GetConfig(byte[] request)
        {
            try
            {
                // The response buffer is sized one byte longer than the request, and its last byte
                // is returned as the value, e.g. a 2-byte request gives a 3-byte buffer whose
                // index 2 holds the state.
                int responseSize = request.Length + 1;
                byte[] response = new byte[responseSize];

                // Create a ISC COM object and init it
                IS9CConfig3 isc = new ISCPPHClass();
                isc.Initialize("ANY@1", tagDeviceFlags.DeviceFlags_CommandInterface);

                // Memory allocation and set values
                IntPtr iRequest = Marshal.AllocHGlobal(request.Length);
                IntPtr iResponse = Marshal.AllocHGlobal(255);

                Marshal.Copy(request, 0, iRequest, request.Length);
                uint nBytesReturned = 0;

                // Call COM method
                isc.ISCPGetConfig(iRequest, (uint)request.Length, iResponse, (uint)maxResponseSize, ref nBytesReturned);
                // Copies as many bytes as the call reports; more than responseSize bytes throws,
                // which the catch turns into a result of 0.
                Marshal.Copy(iResponse, response, 0, (int)nBytesReturned);

                // Free allocated memory
                Marshal.FreeHGlobal(iRequest);
                Marshal.FreeHGlobal(iResponse);

                // If fewer bytes came back than the buffer holds, the last byte is still 0 from
                // allocation.
                return (int)response[response.Length - 1];
            }
            catch
            {
                // Any failure, including COM creation or initialization, reads as state 0.
                return 0;
            }
        }
    
        /// <summary>
        /// Unlike GetConfig, failures here propagate to the caller.
        /// </summary>
        private static void SetConfig( byte[] request )
        {
            // Create a ISC COM object and init it
            IS9CConfig3 isc = new ISCPPHClass();
            isc.Initialize("ANY@1", tagDeviceFlags.DeviceFlags_CommandInterface);

            // Memory allocation and set values
            IntPtr iRequest = Marshal.AllocHGlobal(request.Length);
            IntPtr iResponse = Marshal.AllocHGlobal(maxResponseSize);

            Marshal.Copy(request, 0, iRequest, request.Length);
            uint nBytesReturned = 0;

            // Call COM method
            isc.ISCPSetConfig(iRequest, (uint)request.Length, iResponse, (uint)maxResponseSize, ref nBytesReturned);

            // Free allocated memory
            Marshal.FreeHGlobal(iRequest);
            Marshal.FreeHGlobal(iResponse);
        }     

        private static void SetCommandConfig(byte[] request)
        {
            // Create a ISC COM object and init it
            IS9CConfig3 isc = new ISCPPHClass();
            isc.Initialize("ANY@1", tagDeviceFlags.DeviceFlags_CommandInterface);

            // Memory allocation and set values
            IntPtr iRequest = Marshal.AllocHGlobal(request.Length);
            IntPtr iResponse = Marshal.AllocHGlobal(maxResponseSize);

            Marshal.Copy(request, 0, iRequest, request.Length);
            uint nBytesReturned = 0;

            // Call COM method
            isc.ISCPCommandConfig(iRequest, (uint)request.Length, iResponse, (uint)maxResponseSize, ref nBytesReturned);

            // Free allocated memory
            Marshal.FreeHGlobal(iRequest);
            Marshal.FreeHGlobal(iResponse);
        }
    
        #endregion
    }
}
