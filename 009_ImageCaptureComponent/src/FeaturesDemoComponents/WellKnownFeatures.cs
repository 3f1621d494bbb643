/*
 * Holds string IDs for the demo's features as constants, so callers compare and look up features
 * by a shared value instead of retyping literals. The values are display-style names with spaces
 * and may differ from the member name: DocumentCapture is "Document Imaging" and Bluetooth is "BT
 * Printer Discovery". Sensor-related IDs sit in the nested Sensors struct.
 */
using System.Windows.Forms;
using System.ComponentModel;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// A structure that presents string IDs of public components available in the Features Demo Component.
    /// </summary>
    public struct WellKnownFeatures
    {
        public const string About = "About";
        public const string Abuse = "Abuse";
        public const string BatchFileTransfer = "Batch File Transfer";
        public const string Camera = "Camera";
        public const string DocumentCapture = "Document Imaging";
        /// <summary>
        /// Same value as the Image Capture controller's component name.
        /// </summary>
        public const string ImageCapture = "Image Capture";
        public const string SignatureCapture = "Signature Capture";
        public const string BarcodeScanning = "Barcode Scanning";
        public const string PrintSample = "Print Sample";
        public const string Gallery = "Gallery";
        public const string GPS = "GPS";
        public const string Compass = "Compass";
        public const string Bluetooth = "BT Printer Discovery";
        /// <summary>
        /// Verdex and VERDEX are separate constants whose values differ only in letter case, so a
        /// case-sensitive comparison treats them as two different IDs.
        /// </summary>
        public const string Verdex = "Verdex";
        public const string LocationServices = "Location Services";
        public const string FeaturesDemo = "Features Demo";
        public const string VERDEX = "VERDEX";
        public const string InkCapture = "Ink Capture";
        public const string MagStripe = "Magstripe Reader";
        public const string Sensor = "Sensor";

        /// <summary>
        /// Nested so sensor IDs are reached as WellKnownFeatures.Sensors.Pedometer and the like,
        /// apart from the top-level feature IDs.
        /// </summary>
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
