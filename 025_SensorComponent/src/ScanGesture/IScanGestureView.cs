/*
 * Holds a BarcodeReader; callers activate scanning, then accept or reject the barcode.
 */
using Intermec.DataCollection;

namespace SensorComponent.ScanGesture
{
    public interface IScanGestureView
    {
        BarcodeReader BarcodeScanner { set; get; }

        void ActivateScanner();

        void AcceptBarcode();

        void RejectBarcode();
    }
}
