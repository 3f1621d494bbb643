/*
 * Delegate types for the form's events: scanned barcode data, and the file name of a completed or
 * saved capture.
 */
using System.Windows.Forms;

using Intermec.Components;
using Intermec.Components.UI;
using Intermec.DataCollection;

namespace SignatureCaptureComponent
{
    public delegate void BarcodeDelegate(BarcodeReadEventArgs e);
    public delegate void CaptureCompleteDelegate(string fileName);
    public delegate void SaveCaptureDelegate(string fileName);
}
