/*
 * Gathers feature names as string constants so callers compare against one shared spelling; the
 * nested Sensors struct holds the names of the sensor sub-demos.
 */
namespace FeaturesDemoComponents
{
    /// <summary>
    /// These are feature names used in the Verdex config file
    /// </summary>
    public struct WellKnownFeatures
    {
        public const string About = "About";
        public const string Abuse = "Abuse";
        public const string BatchFileTransfer = "Batch File Transfer";
        public const string Camera = "Camera";
        /// <summary>
        /// The constant name and its value differ: the string is Document Imaging.
        /// </summary>
        public const string DocumentCapture = "Document Imaging";
        public const string ImageCapture = "Image Capture";
        public const string SignatureCapture = "Signature Capture";
        public const string BarcodeScanning = "Barcode Scanning";
        public const string PrintSample = "Print Sample";
        public const string Gallery = "Gallery";
        public const string GPS = "GPS";
        public const string Compass = "Compass";
        /// <summary>
        /// The value is BT Printer Discovery, not Bluetooth; compare by the constant, not by its
        /// name.
        /// </summary>
        public const string Bluetooth = "BT Printer Discovery";
        public const string Verdex = "Verdex";
        public const string LocationServices = "Location Services";
        public const string FeaturesDemo = "Features Demo";
        /// <summary>
        /// Distinct from Verdex: the strings differ only in case, so an ordinal comparison treats
        /// them as different features.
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
