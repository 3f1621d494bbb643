/*
 * Holds the feature names the demo uses as string constants, in a struct with no instance fields,
 * and nests a Sensors struct for the sensor sub-features.
 */
namespace FeaturesDemoComponents
{
    public struct WellKnownFeatures
    {
        public const string About = "About";
        public const string Abuse = "Abuse";
        public const string BatchFileTransfer = "Batch File Transfer";
        public const string Camera = "Camera";
        /// <summary>
        /// Some values differ from their identifiers, such as "Document Imaging" here and "BT
        /// Printer Discovery" for Bluetooth, so callers must use the constant and not the
        /// identifier text.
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
        /// Differs from Verdex only in case, so an ordinal comparison treats the two as different
        /// names.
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
