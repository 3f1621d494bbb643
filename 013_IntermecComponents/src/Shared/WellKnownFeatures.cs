using Intermec.Components.Shared;

namespace Intermec.Components.Shared
{
    /// <summary>
    /// Contains a set of feature names that are used to identify features in the plug-ins.
    /// </summary>

    public struct WellKnownFeatures
    {
        /// <summary>
        /// These are display names that identify features across plug-ins, so changing a value
        /// breaks matching with plug-ins that still use the old name.
        /// </summary>
        public const string About = "About";
        public const string BatchFileTransfer = "Batch File Transfer";
        public const string Camera = "Camera";
        /// <summary>
        /// The constant names and their values differ here and below, so look up features by the
        /// constant, not by guessing the string.
        /// </summary>
        public const string DocumentCapture = "Document Imaging";
        public const string ImageCapture = "Image Capture";
        public const string SignatureCapture = "Signature Capture";
        public const string BarcodeScanning = "Scanning";
        public const string PrintSample = "Print Sample";
        public const string Gallery = "Gallery";
        public const string GPS = "GPS";
        public const string Compass = "Compass";
        public const string Bluetooth = "BT Printer Discovery";
    }
}
