using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace Intermec.Components
{
    internal class PwrCtlApi
    {
        #region Fields

        // The name of the power control API dll
        private const string DLL_PATH = @"C:\Windows\System32\";
        private const string API_DLL = "PwrCtlApi.dll";

        // Constants
        private const string READ_DATA_API = "McuEepromReadData";
        /// <summary>
        /// The buffer is 132 bytes. The config string is read from bytes 13 to 44 (32 bytes), and
        /// trailing NUL padding is stripped.
        /// </summary>
        private const int arraySize = 132;
        private const int configStringIndex = 13;
        private const int configStringMaxLength = 32;

        #endregion

        #region Private Methods

        /// <summary>
        /// Method to read the EEPROM data into the given buffer
        /// </summary>
        /// <param name="pEepromData"></param>
        /// <returns></returns>
        [DllImport(API_DLL, EntryPoint = READ_DATA_API)]
        static extern int EepromReadData(IntPtr pEepromData);

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Method to read the config string stored in EEPROM
        /// for specific devices
        /// </summary>
        public static string ReadConfigString()
        {
            string readString = string.Empty;
            IntPtr pEepromData = IntPtr.Zero;
            int returnValue = 0;

            // When the power-control DLL is not present on the device, an empty string is returned
            // rather than an error.
            if (File.Exists(DLL_PATH + API_DLL))
            {
                pEepromData = Marshal.AllocHGlobal(arraySize);
                byte[] byteArray = new byte[arraySize];

                // Only the first byte is sent in to the read call; the rest of the buffer is
                // filled by the DLL.
                byteArray[0] = 0x01;

                Marshal.Copy(byteArray, 0, pEepromData, 1);

                returnValue = EepromReadData(pEepromData);

                // Zero is treated as success. Any other code is logged, and the result stays
                // empty.
                if (returnValue == 0)
                {
                    // Copy the buffer for reading the results
                    Marshal.Copy(pEepromData, byteArray, 0, arraySize);

                    readString = System.Text.Encoding.ASCII.GetString(byteArray, configStringIndex, configStringMaxLength).Replace("\0", string.Empty);
                }
                else
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.LogDebug, "PwrCtlApi.EepromReadData returned " + returnValue.ToString());
                }

                // The buffer is not freed if the native call throws.
                Marshal.FreeHGlobal(pEepromData);
            }

            return readString;
        }
        #endregion
    }
}
