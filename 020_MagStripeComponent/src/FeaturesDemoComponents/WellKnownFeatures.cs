/*
 * Holds display-name strings for demo features as compile-time constants, with sensor names
 * grouped in a nested struct.
 */
namespace FeaturesDemoComponents
{
    /// <summary>
    /// The struct has only const members, so no instance is needed. Const values are copied into
    /// referencing code at compile time, so changing one means rebuilding its callers.
    /// </summary>
    public struct WellKnownFeatures
    {
        public const string About = "About";
        public const string Abuse = "Abuse";
        public const string BatchFileTransfer = "Batch File Transfer";
        public const string Camera = "Camera";
        /// <summary>
        /// The value differs from the member name here, as it also does for Bluetooth and
        /// MagStripe. A string comparison sees the value, not the name.
        /// </summary>
        public const string DocumentCapture = "Document Imaging";
        public const string ImageCapture = "Image Capture";
        public const string SignatureCapture = "Signature Capture";
        public const string BarcodeScanning = "Barcode Scanning";
        public const string PrintSample = "Print Sample";
        public const string Gallery = "Gallery";
        public const string GPS = "GPS";
        public const string Compass = "Compass";
        public const string Bluetooth = "BT Printer Discovery";
        public const string Verdex = "Verdex";
        public const string LocationServices = "Location Services";
        public const string FeaturesDemo = "Features Demo";
        /// <summary>
        /// This differs from Verdex only in letter case, so the two are distinct only under
        /// case-sensitive comparison.
        /// </summary>
        public const string VERDEX = "VERDEX";
        public const string InkCapture = "Ink Capture";
        public const string MagStripe = "Magstripe Reader";
        public const string Sensor = "Sensor";

        public struct Sensors
        {
            public const string AntiTheft = "Anti-Theft";
            public const string Inactivity = "Inactivity";
            public const string Pedometer = "Pedometer";
            public const string QuickScan = "Quick Scan";
            public const string ScanGesture = "Scan Gesture";
            public const string ScreenBlanking = "Screen Blanking";
        }
    }
}
