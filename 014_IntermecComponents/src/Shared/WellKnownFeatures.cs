namespace Intermec.Components.Shared
{
    /// <summary>
    /// A set of well known features. Features are optional sets 
    /// of functionality that are expected to be included in the 
    /// builds.
    /// </summary>
    /// <remarks>
    /// Not every feature will be available for the different sets.
    /// The following features are currently well known
    /// - DocumentCapture
    /// - ImageCapture
    /// - SignatureCapture
    /// </remarks>
    public struct WellKnownFeatures
    {
        /// <summary>
        /// The about dialog - the splash screen for the current 
        /// configuration
        /// </summary>
        public const string About = "About";

        /// <summary>
        /// Support for batch file transfer configuration
        /// </summary>
        public const string BatchFileTransfer = "Batch File Transfer";

        /// <summary>
        /// Support for using the camera
        /// </summary>
        public const string Camera = "Camera";

        /// <summary>
        /// Support for basic document imaging
        /// </summary>
        public const string DocumentCapture = "Document Imaging";

        /// <summary>
        /// Support for image capture
        /// </summary>
        public const string ImageCapture = "Image Capture";

        /// <summary>
        /// Sypport for signature capture
        /// </summary>
        public const string SignatureCapture = "Signature Capture";

        /// <summary>
        /// Support for barcode scanning
        /// </summary>
        public const string BarcodeScanning = "Scanning";

        /// <summary>
        /// Support for printing
        /// </summary>
        public const string PrintSample = "Print Sample";

        /// <summary>
        /// Support for the gallery
        /// </summary>
        /// <remarks>
        /// The gallery components for the gallery sample
        ///    - Intermec.Components.Gallery.GalleryControl
        ///    - Intermec.Components.Gallery.ThumbnailsModel
        ///    - Intermec.Components.Gallery.ThumbnailsForm
        /// </remarks>
        public const string Gallery = "Gallery";
        
        /// <summary>
        /// Support for the GPS
        /// </summary>
        public const string GPS = "GPS";

        /// <summary>
        /// Support for the compass
        /// </summary>
        public const string Compass = "Compass";

        /// <summary>
        /// Support for the Bluetooth printers
        /// </summary>
        public const string Bluetooth = "BT Printer Discovery";
        
    }
}
