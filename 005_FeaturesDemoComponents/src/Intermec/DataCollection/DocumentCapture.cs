// Part of the stand-in for the device's data collection library (stubs/Intermec.DataCollection):
// the enums of DocumentCapture (partial: its other members stand in that folder).
namespace Intermec.DataCollection
{
    public partial class DocumentCapture
    {
        public enum ButtonActionType : int
        {
            /// <summary>
            /// The value ScanButtonAction returns when the setting is empty or unavailable.
            /// </summary>
            Scan = 0,
            Capture,
            Trigger,
            DocumentCapture,
            DisplayImage,
            SingleImage,
            StopScansWhenReleased,
        }; 

        public enum EnableDocumentCaptureValue : int
        {
            DISABLE = 0,
            ENABLE,
            DoNotDecode,
        };
    }
}
