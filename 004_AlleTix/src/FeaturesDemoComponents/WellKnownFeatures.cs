using Intermec.Components.UI;

namespace FeaturesDemoComponents
{
	/// <summary>
	/// WellKnowFeatures
	/// </summary>
	public struct WellKnownFeatures
	{
		/// <summary>
		/// "About"
		/// </summary>
		public const string About = "About";
		/// <summary>
		/// "Abuse"
		/// </summary>
		public const string Abuse = "Abuse";
		/// <summary>
		/// "Batch File Transfer"
		/// </summary>
		public const string BatchFileTransfer = "Batch File Transfer";
		/// <summary>
		/// "Camera"
		/// </summary>
		public const string Camera = "Camera";
		/// <summary>
		/// "Document Imaging"
		/// </summary>
		public const string DocumentCapture =  "Document Imaging";
		/// <summary>
		/// "Image Capture"
		/// </summary>
		public const string ImageCapture =  "Image Capture";
		/// <summary>
		/// "Signature Capture"
		/// </summary>
		public const string SignatureCapture =  "Signature Capture";
		/// <summary>
		/// "Barcode Scanning"
		/// </summary>
		public const string BarcodeScanning = "Barcode Scanning";
		/// <summary>
		/// "Print Sample"
		/// </summary>
		public const string PrintSample = "Print Sample";
		/// <summary>
		/// "Gallery"
		/// </summary>
		public const string Gallery = "Gallery";
		/// <summary>
		/// "GPS"
		/// </summary>
		public const string GPS = "GPS";
		/// <summary>
        /// "Compass"
		/// </summary>
		public const string Compass = "Compass";
		/// <summary>
		/// "BT Printer Discovery"
		/// </summary>
		public const string Bluetooth = "BT Printer Discovery";
		/// <summary>
		/// "Verdex"
		/// </summary>
		public const string Verdex = "Verdex";
		/// <summary>
		/// "Location Services"
		/// </summary>
		public const string LocationServices = "Location Services";
		/// <summary>
		/// "Features Demo"
		/// </summary>
		public const string FeaturesDemo = "Features Demo";
		/// <summary>
		/// "VERDEX"
		/// </summary>
		public const string VERDEX = "VERDEX";
		/// <summary>
		/// "Ink Capture"
		/// </summary>
		public const string InkCapture = "Ink Capture";
        /// <summary>
        /// "Magstripe Reader"
        /// </summary>
        public const string MagStripe = "Magstripe Reader";
		/// <summary>
		/// "Sensor"
		/// </summary>
		public const string Sensor = "Sensor";

		/// <summary>
		/// Sensor
		/// </summary>
		public struct Sensors
		{
			/// <summary>
			/// "Anti-Theft"
			/// </summary>
			public const string AntiTheft = "Anti-Theft";
			/// <summary>
			/// "Inactivity"
			/// </summary>
			public const string Inactivity = "Inactivity";
			/// <summary>
			/// "Pedometer"
			/// </summary>
			public const string Pedometer = "Pedometer";
			/// <summary>
			/// "Quick Scan"
			/// </summary>
			public const string QuickScan = "Quick Scan";
			/// <summary>
			/// "Scan Gesture"
			/// </summary>
			public const string ScanGesture = "Scan Gesture";
			/// <summary>
			/// "Screen Blanking"
			/// </summary>
			public const string ScreenBlanking = "Screen Blanking";
		}
	}
}
