using System;
using System.Runtime.InteropServices;

namespace CN50Calibration
{
    /// <summary>
    /// P/Invoke declarations for the compass sensor (ITCSensor.dll) and the display settings
    /// (coredll.dll) that Compass uses.
    /// </summary>
    internal class SensorWrapper
    {
        private const string SensorDll = "ITCSensor.dll";

        public enum BOOL : int
        {
            FALSE = 0,
            TRUE = 1
        }

        public enum Profiles : int
        {
            SENSOR_PROFILE_COMPASS = 1
        }

        /// <summary>
        /// Sizes: the auto-calibrate mode is 4 bytes, the status 8 bytes, the calibration data 27
        /// bytes; a reset takes none.
        /// </summary>
        public enum Params : int
        {
            SENSOR_PARAM_MGNT_AUTO_CALIBRATE_MODE = 1,
            SENSOR_PARAM_MGNT_CALIBRATION_STATUS_EX = 2,
            SENSOR_PARAM_MGNT_CALIBRATION_DATA = 3,
            SENSOR_PARAM_MGNT_RESET_CALIBRATION = 4
        }

        /// <summary>
        /// One raw reading; every angle is 0-359.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct InternalCompassData
        {
            public Int32 direction;
            public Int32 intensity;
            public Int32 pitch;
            public Int32 roll;
            public Int32 yaw;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DEVMODE
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;
            public short dmOrientation;
            public short dmPaperSize;
            public short dmPaperLength;
            public short dmPaperWidth;
            public short dmScale;
            public short dmCopies;
            public short dmDefaultSource;
            public short dmPrintQuality;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmDisplayOrientation;
        }

        public const int DM_DISPLAYORIENTATION = 0x00800000;
        public const int CDS_TEST = 0x00000002;
        public const int DISP_CHANGE_SUCCESSFUL = 0;

        [DllImport(SensorDll)]
        public static extern IntPtr SensorOpen(Profiles profile);

        [DllImport(SensorDll)]
        public static extern BOOL SensorClose(IntPtr handle);

        [DllImport(SensorDll)]
        public static extern BOOL SensorRead(IntPtr handle, ref InternalCompassData data, int size, ref Int32 bytesRead);

        [DllImport(SensorDll)]
        public static extern BOOL SensorGetParam(IntPtr handle, Params param, byte[] buffer, int size, ref Int32 bytesRead);

        [DllImport(SensorDll)]
        public static extern BOOL SensorSetParam(IntPtr handle, Params param, byte[] buffer, int size, ref Int32 bytesWritten);

        [DllImport("coredll.dll")]
        public static extern int ChangeDisplaySettingsEx(string deviceName, ref DEVMODE devMode, IntPtr hwnd, int flags, IntPtr param);
    }
}
