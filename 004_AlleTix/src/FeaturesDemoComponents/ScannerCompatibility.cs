/*
 * Reads and writes one scanner configuration setting by sending raw byte requests through a config
 * object, and only when HardwareInfo reports barcode scanning support; otherwise the getter
 * returns 0 and the setter does nothing. Each request creates and initializes a new config object,
 * copies the request into unmanaged memory, calls the device, and frees both buffers afterwards.
 * GetConfig turns any exception into 0, while SetConfig lets exceptions reach the caller, which is
 * why BarcodeScanner wraps the setter in a try block.
 */
using System;
using Intermec.Components;
using ITCBarCodeLib;
using System.Runtime.InteropServices;

namespace FeaturesDemoComponents
{
    public class ScannerCompatibility
    {
        /// <summary>
        /// Size in bytes of the unmanaged response buffer, and the capacity passed to each device
        /// call.
        /// </summary>
        private static int maxResponseSize = 256;        

        public static int ScannerEnabledState
        {
            get
            {
                if (HardwareInfo.SupportsBarcodeScanning)
                    return GetScannerEnable();

                return 0;
            }
            set
            {
                if (HardwareInfo.SupportsBarcodeScanning)
                    SetScannerEnable(value);
            }
        }

        public static void TurnScannerOff()
        {
            if (HardwareInfo.SupportsBarcodeScanning)
            {                
            }

        }


        private static int GetScannerEnable()
        {
            return GetConfig(new byte[] { 0x70, 0x41 }); //0x70 0x41 = "pA"
        }

        private static void SetScannerEnable(int state)
        {
            SetConfig(new byte[] { 0x70, 0x41, (byte)state }); //0x70 0x41 = "pA"
        }

        /// <summary>
        /// The response array is one byte longer than the request, so a 2-byte request gives a
        /// 3-byte array and the last byte, response[2], is returned as the setting. Any exception
        /// along the way returns 0.
        /// </summary>
        private static int GetConfig(byte[] request)
        {
            try
            {
                int responseSize = request.Length + 1;
                byte[] response = new byte[responseSize];
                IS9CConfig3 ISCspp = new ISCPPHClass();                
                ISCspp.Initialize("ANY@1", tagDeviceFlags.DEVICE_FLAG_BARCODE);

                IntPtr pRequest = Marshal.AllocHGlobal(request.Length);
                IntPtr pResponse = Marshal.AllocHGlobal(maxResponseSize);

                Marshal.Copy(request, 0, pRequest, request.Length);
                UInt32 pResponseSize = 0;
                // The device reports in pResponseSize how many bytes it wrote, and only that many
                // are copied back into the managed array.
                ISCspp.ISCPGetConfig(pRequest, (UInt32)request.Length, pResponse, (UInt32)maxResponseSize, ref pResponseSize);
                Marshal.Copy(pResponse, response, 0, (int)pResponseSize);

                Marshal.FreeHGlobal(pRequest);
                Marshal.FreeHGlobal(pResponse);

                return response[response.Length - 1];
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// The state travels as the third request byte after the cast to byte, so values above 255
        /// wrap, for example 256 becomes 0. Any response bytes are discarded.
        /// </summary>
        private static void SetConfig(byte[] request)
        {
            IS9CConfig3 ISCspp = new ISCPPHClass();
            ISCspp.Initialize("ANY@1", tagDeviceFlags.DEVICE_FLAG_BARCODE);            

            IntPtr pRequest = Marshal.AllocHGlobal(request.Length);
            IntPtr pResponse = Marshal.AllocHGlobal(maxResponseSize);

            Marshal.Copy(request, 0, pRequest, request.Length);
            UInt32 pResponseSize = 0;
            ISCspp.ISCPSetConfig(pRequest, (UInt32)request.Length, pResponse, (UInt32)maxResponseSize, ref pResponseSize);            

            Marshal.FreeHGlobal(pRequest);
            Marshal.FreeHGlobal(pResponse);
        }

        /// <summary>
        /// Follows the same allocate, copy, call and free steps as SetConfig, but sends the request
        /// through ISCPCommandConfig.
        /// </summary>
        private static void SetCommandConfig(byte[] request)
        {
            IS9CConfig3 ISCspp = new ISCPPHClass();
            ISCspp.Initialize("ANY@1", tagDeviceFlags.DEVICE_FLAG_BARCODE);

            IntPtr pRequest = Marshal.AllocHGlobal(request.Length);
            IntPtr pResponse = Marshal.AllocHGlobal(maxResponseSize);

            Marshal.Copy(request, 0, pRequest, request.Length);
            UInt32 pResponseSize = 0;
            ISCspp.ISCPCommandConfig(pRequest, (UInt32)request.Length, pResponse, (UInt32)maxResponseSize, ref pResponseSize);

            Marshal.FreeHGlobal(pRequest);
            Marshal.FreeHGlobal(pResponse);
        }
    }
}
