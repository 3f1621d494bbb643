/*
 * An orientation-aware view that also exposes a settable BarcodeReader for scanning.
 */
using Intermec.Components;
using Intermec.DataCollection;

namespace SensorComponent.QuickScan
{
    public interface IQuickScanView : IOrientationModeAwareView, IDisposableView, IModal
    {
        BarcodeReader BarcodeScanner
        {
            set;
            get;
        }
    }
}
