using FeaturesDemoComponents;
using Intermec.Components;
using Intermec.DataCollection;
using System;
using System.Windows.Forms;

namespace SensorComponent.ScanGesture
{
    /// <summary>
    /// Test view with no UI and no scanner. Each method only raises its matching event,
    /// synchronously on the caller's thread.
    /// </summary>
    public class ScanGestureTestView : IScanGestureView, IDisposableView
    {
        #region  IScanGestureView Members

        #region Events

        public event Action ScannerActivated;
        public event Action BarcodeAccepted;
        public event Action BarcodeRejected;

        #endregion

        #region Properties

        /// <summary>
        /// Always returns null, and a value set here is discarded.
        /// </summary>
        public BarcodeReader BarcodeScanner
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        #endregion

        #region Methods

        public void ActivateScanner()
        {
            // Code in here handles any UI elements you have that indicate the scanner is activated
            // (something that indicates to the user that the scanner is on/activated)
            if (ScannerActivated != null) ScannerActivated();
        }

        public void AcceptBarcode()
        {
            // Code in here handles any UI elements you have that indicate an accepted barcode
            // (beep, blinking light, green bar on form, ...)
            if (BarcodeAccepted != null) BarcodeAccepted();
        }

        public void RejectBarcode()
        {
            // Code in here handles any UI elements you have that indicate a rejected barcode
            // (beep, vibrate, display text that shows that is was rejected, ...)
            if (BarcodeRejected != null) BarcodeRejected();
        }

        #endregion

        #endregion

        #region View Members

        public void Show()
        {
        }

        public void Hide()
        {
        }

        /// <summary>
        /// Clearing the handlers means the methods raise nothing after Dispose.
        /// </summary>
        public void Dispose()
        {
            ScannerActivated = null;
            BarcodeAccepted = null;
            BarcodeRejected = null;
        }

        /// <summary>
        /// Returns None at once without showing anything.
        /// </summary>
        public DialogResult ShowDialog()
        {
            return DialogResult.None;
        }

        #endregion
    }
}
