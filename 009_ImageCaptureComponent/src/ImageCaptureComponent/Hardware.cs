namespace ImageCaptureComponent
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Reads the assembled hardware configuration from nvFlash through the kernel I/O control call.
    /// </summary>
    public class Hardware
    {
        /// <summary>
        /// Control code for low level hardware driver call, KernelIoControl doesn't allow read and write data in same call, 
        /// so this control code is used for read only twice calls to driver and writing parameters data from driver
        /// </summary>
        private const int IOCTL_HAL_ITC_READ_PARM = 0x10122C4;

        /// <summary>
        /// NvFlash constant for the parameter that can be read to varify the assembled hardware configuration
        /// </summary>
        private const byte ITC_NVPARM_INTERMEC_DATACOLLECTION_HW = 26;

        /// <summary>
        /// Device configuration mask - used to extract the configuration portion of the parm read from NvFlash
        /// </summary>
        private const byte ITC_DEVID_MASK= 0x7F;

        /// <summary>
        /// Array index for ITC_NVPARM_INTERMEC_DATACOLLECTION_HW which indicates the EX25 (long range) imager
        /// </summary>
        private const byte ITC_DEVID_INTERMEC_EX25 = 0x10;
      
        /// <summary>
        /// The input buffer is the two-byte id/classId record, and its size is taken from
        /// Marshal.SizeOf.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        static extern Boolean KernelIoControl
        (
            int dwIoControlCode,
            ITCParms lpInBuf,
            int nInBufSize,
            byte[] lpOutBuf,
            int nOutBufSize,
            ref int lpBytesReturned
        );

        #region Public methods

        /// <summary>
        /// Checks if device contains 6215 EX25(long range) imager
        /// </summary>
        /// <returns>False, devices contains EV15 imager, True, device contains EX25 long range imager</returns>
        public static bool ImagerRequiresHighCompression()
        {
            // Starts false, so a failed driver call or any exception reports that no EX25 is
            // present.
            bool imagerIsEX25 = false;
            try
            {
                // One byte is enough because only the low 7 bits of the first byte are compared.
                // For example, 0x90 & 0x7F = 0x10 gives EX25, so the high bit never affects the
                // result.
                byte[] outBuffer = new byte[1];
                int bytesReturned = 0;

                ITCParms parms = new ITCParms();
                parms.id = ITC_NVPARM_INTERMEC_DATACOLLECTION_HW;
                parms.classId = 0;

                //call into low level hardware driver kernel to read from nvFlash
                if (KernelIoControl(IOCTL_HAL_ITC_READ_PARM, parms, Marshal.SizeOf(parms), outBuffer, outBuffer.Length, ref bytesReturned) == true)
                {
                    //look at the driver read value that indicates EX25 is present
                    imagerIsEX25 = ((outBuffer[0] & ITC_DEVID_MASK) == ITC_DEVID_INTERMEC_EX25);
                }
            }
            catch
            {
                // just eat the exceptions, the imager is not EX25
                imagerIsEX25 = false;
            }

            return imagerIsEX25;
        }

        #endregion

        /// <summary>
        /// Class defines parameters for read from and write to driver of nvFlash
        /// </summary>
        private class ITCParms
        {
            /// <summary>
            /// ID of nvFlash parameter to read or write
            /// </summary>
            public byte id;

            /// <summary>
            /// Class ID of nvFlash id, indicates how many bytes to read and in return array
            /// </summary>
            public byte classId;
        }
    }
}
