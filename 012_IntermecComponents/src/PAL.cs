namespace Intermec.Components
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The device's platform abstraction layer (platform.dll): what the hardware offers. Each
    /// call throws DllNotFoundException where the platform has no such DLL.
    /// </summary>
    public static class PAL
    {
        private const string PlatformDll = "platform.dll";

        [DllImport(PlatformDll)]
        public static extern bool SupportsWifi();

        [DllImport(PlatformDll)]
        public static extern bool SupportsInternalScanner();

        [DllImport(PlatformDll)]
        public static extern bool SupportsBluetooth();

        [DllImport(PlatformDll)]
        public static extern bool SupportsImageCapture();

        [DllImport(PlatformDll)]
        public static extern bool SupportsImageIlluminationCtrl();

        [DllImport(PlatformDll)]
        public static extern bool SupportsSignatureCapture();

        [DllImport(PlatformDll)]
        public static extern bool SupportsDORDAVAN();

        [DllImport(PlatformDll)]
        public static extern bool SupportsAccelerometer();

        [DllImport(PlatformDll)]
        public static extern bool SupportsGPS();

        [DllImport(PlatformDll)]
        public static extern bool SupportsCamera();

        [DllImport(PlatformDll)]
        public static extern bool SupportsCompass();
    }
}
