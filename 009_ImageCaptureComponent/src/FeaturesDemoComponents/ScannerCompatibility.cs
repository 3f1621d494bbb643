/*
 * Reads and writes one scanner configuration setting through the ITCBarCodeLib configuration
 * interface. When HardwareInfo reports no barcode scanning, reads return 0 and writes are skipped.
 * Each call creates and initializes its own IS9CConfig3 object, copies the request bytes into
 * unmanaged memory, and supplies a response buffer of maxResponseSize bytes, freeing both buffers
 * afterward. A write sends the read request with the new state appended as a third byte. Read
 * failures become 0, while write failures reach the caller.
 */
using System;
using Intermec;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    public class ScannerCompatibility
    {
        /// <summary>
        /// Size in bytes of the unmanaged response buffer passed on every call.
        /// </summary>
        private static int maxResponseSize = 256;

        public static int ScannerEnabledState
        {
            get
            {
                // Hardware without barcode scanning reads as 0.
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
                    SetScannerEnable(value);
            }
        }

        public static void TurnScannerOff()
        {
            bool supported = HardwareInfo.SupportsBarcodeScanning;
        }


        /// <summary>
        /// Sends the two-byte request and returns the byte that GetConfig picks from the reply.
        /// </summary>
        private static int GetScannerEnable()
        {
            byte[] request = { 0x70, 0x41 };
            return GetConfig(request);
        }

        private static void SetScannerEnable(int state)
        {
            // The cast keeps only the low 8 bits of state, so 256 would be sent as 0.
            byte[] request = { 0x70, 0x41, (byte)state };
            SetConfig(request);
        }

        private static int GetConfig(byte[] request)
        {
            try
            {
                // For the two-byte request values holds 3 bytes, and the reply is copied in from
                // index 0 before the last slot is returned. A 3-byte reply yields its third byte,
                // a 2-byte reply yields 0, and a reply over 3 bytes makes the copy throw so the
                // catch returns 0.
                int len = request.Length + 1;
                byte[] values = new byte[len];
                ITCBarCodeLib.IS9CConfig3 m_ISCP = (ITCBarCodeLib.IS9CConfig3)new ITCBarCodeLib.ISCPPHClass();
                // Initialization is repeated on a fresh object on every call; no connection is
                // kept between calls.
                m_ISCP.Initialize("ANY@1", ITCBarCodeLib.tagDeviceFlags.REPLACE_EXISTING | ITCBarCodeLib.tagDeviceFlags.CONNECT_ON_INIT);

                IntPtr out_buf = System.Runtime.InteropServices.Marshal.AllocHGlobal(request.Length);
                IntPtr in_buf = System.Runtime.InteropServices.Marshal.AllocHGlobal(maxResponseSize);
                System.Runtime.InteropServices.Marshal.Copy(request, 0, out_buf, request.Length);
                uint bytesWritten = 0;

                m_ISCP.ISCPGetConfig(out_buf, (uint)request.Length, in_buf, (uint)maxResponseSize, ref bytesWritten);
                System.Runtime.InteropServices.Marshal.Copy(in_buf, values, 0, (int)bytesWritten);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(out_buf);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(in_buf);
                return values[values.Length - 1];
            }
            catch
            { // device may not have an enable/disable scan experience
                return 0;
            }
        }

        /// <summary>
        /// Unlike GetConfig, this has no catch, so exceptions go through ScannerEnabledState's
        /// setter to its caller.
        /// </summary>
        private static void SetConfig(byte[] request)
        {
            ITCBarCodeLib.IS9CConfig3 m_ISCP = (ITCBarCodeLib.IS9CConfig3)new ITCBarCodeLib.ISCPPHClass();
            m_ISCP.Initialize("ANY@1", ITCBarCodeLib.tagDeviceFlags.REPLACE_EXISTING | ITCBarCodeLib.tagDeviceFlags.CONNECT_ON_INIT);

            // Establish scanner state using arguments
            IntPtr out_buf = System.Runtime.InteropServices.Marshal.AllocHGlobal(request.Length);
            IntPtr in_buf = System.Runtime.InteropServices.Marshal.AllocHGlobal(maxResponseSize);
            System.Runtime.InteropServices.Marshal.Copy(request, 0, out_buf, request.Length);
            uint bytesWritten = 0;
            // The reply buffer is filled but never read.
            m_ISCP.ISCPSetConfig(out_buf, (uint)request.Length, in_buf, (uint)maxResponseSize, ref bytesWritten);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(out_buf);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(in_buf);
        }

        /// <summary>
        /// Handles buffers like SetConfig but sends the request through ISCPCommandConfig; the
        /// reply is discarded and exceptions propagate.
        /// </summary>
        private static void SetCommandConfig(byte[] request)
        {
            ITCBarCodeLib.IS9CConfig3 m_ISCP = (ITCBarCodeLib.IS9CConfig3)new ITCBarCodeLib.ISCPPHClass();
            m_ISCP.Initialize("ANY@1", ITCBarCodeLib.tagDeviceFlags.REPLACE_EXISTING | ITCBarCodeLib.tagDeviceFlags.CONNECT_ON_INIT);

            // Set scanner state using 9f command extension
            IntPtr out_buf = System.Runtime.InteropServices.Marshal.AllocHGlobal(request.Length);
            IntPtr in_buf = System.Runtime.InteropServices.Marshal.AllocHGlobal(maxResponseSize);
            System.Runtime.InteropServices.Marshal.Copy(request, 0, out_buf, request.Length);
            uint bytesWritten = 0;
            m_ISCP.ISCPCommandConfig(out_buf, (uint)request.Length, in_buf, (uint)maxResponseSize, ref bytesWritten);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(out_buf);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(in_buf);
        }
    }
}
