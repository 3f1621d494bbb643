/*
 * Contract for a signature capture form: it combines the modal, user-response and wait-indicator
 * interfaces with disposal, exposes capture and scanner settings plus display switches, and
 * reports results through events rather than return values.
 */
using System;
using System.Windows.Forms;

using Intermec.Components;
using Intermec.Components.UI;
using Intermec.DataCollection;

namespace SignatureCaptureComponent
{
    public interface ISignatureCaptureForm : IModal, IGetUserResponse, IWaitIndicator, IDisposable
    {

        /// <summary>
        /// Takes the full path and file name the snapshot image is to be written to.
        /// </summary>
        void BeginSignatureSnapshot(string imagePathAndFileName);
        void EndSignatureSnapshot();

        void Close();

        SignatureCapture2 SignatureCaptureSettings
        {
            get;
            set;
        }

        BarcodeReader BarcodeScannerSettings
        {
            get;
            set;
        }

        bool ShowExitConfirmation
        {
            get;
            set;
        }

        bool ShowSendToServer
        {
            get;
            set;
        }

        bool TestMode
        {
            get;
            set;
        }

        event EventHandler DiscardCapture;

        event SaveCaptureDelegate SaveCapture;
        event CaptureCompleteDelegate CaptureComplete;
        event BarcodeDelegate Barcode;
        event EventHandler RequestSendToServer;
    }
}
