/*
 * Gathers the display names of demo features as string constants in one struct, so callers share a
 * single spelling, with sensor-demo sub-features kept in a nested struct.
 */
namespace FeaturesDemoComponents
{
  public struct WellKnownFeatures
  {
    public const string About = "About";
    public const string Abuse = "Abuse";
    public const string BatchFileTransfer = "Batch File Transfer";
    public const string Camera = "Camera";

    #region Document Imaging

    /// <summary>
    /// The constant is named DocumentCapture, but its value is "Document Imaging", the same as the
    /// region label.
    /// </summary>
    public const string DocumentCapture = "Document Imaging";

    #endregion

    public const string ImageCapture = "Image Capture";
    public const string SignatureCapture = "Signature Capture";
    public const string BarcodeScanning = "Barcode Scanning";
    public const string PrintSample = "Print Sample";
    public const string Gallery = "Gallery";
    public const string GPS = "GPS";
    public const string Compass = "Compass";
    /// <summary>
    /// The constant is named Bluetooth, but its value names printer discovery.
    /// </summary>
    public const string Bluetooth = "BT Printer Discovery";
    public const string Verdex = "Verdex";
    public const string LocationServices = "Location Services";

    #region Features Demo 1.0

    public const string FeaturesDemo = "Features Demo";
    
    #endregion

    /// <summary>
    /// This differs from Verdex only in letter case, so an ordinal comparison treats the two as
    /// distinct names.
    /// </summary>
    public const string VERDEX = "VERDEX";

    #region Ink Capture Demo

    public const string InkCapture = "Ink Capture";

    #endregion

    public const string MagStripe = "Magstripe Reader";

    #region Sensor Demo
    
    public const string Sensor = "Sensor";
    /// <summary>
    /// Sensor sub-feature names are reached as WellKnownFeatures.Sensors members, apart from the
    /// top-level feature names.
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

    #endregion
  }

}
