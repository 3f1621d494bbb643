/*
 * Declares contracts for a scan screen and a settings screen. Both are modal and disposable and
 * carry a BarcodeReader through ScannerObject. The scan view raises parameterless events so its
 * host can open settings or print.
 */
using Intermec.DataCollection;
using FeaturesDemoComponents;

namespace ScanningComponent
{
    public interface IScanView : Intermec.Components.IModal, System.IDisposable
    {
        event System.Action RequestSettingsView;
        event System.Action RequestPrint;
        string BarcodeData { get; set; }
        Symbology BarcodeSymbology { get; set; }
        bool ShowSettingsButton { get; set; }
        BarcodeReader ScannerObject { get; set; }
        bool TestMode { get; set; }
        event Intermec.DataCollection.BarcodeReadEventHandler BarcodeScanned;
    }
    public interface ISettingsView : Intermec.Components.IModal, System.IDisposable
    {
        Intermec.DataCollection.BarcodeReader ScannerObject { get; set; }
        bool Show2D_Symbologies { get; set; }
        void StartReadingScannerSettings();
    }
}
