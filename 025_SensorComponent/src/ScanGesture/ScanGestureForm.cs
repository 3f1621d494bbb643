/*
 * Shows the most recently scanned barcode and keeps lists of accepted and rejected barcodes. A
 * reader is handed in through BarcodeScanner, whose BarcodeRead event writes each scan into the
 * read-only text box. ActivateScanner then turns the reader on, so it must follow BarcodeScanner
 * or it does nothing. AcceptBarcode and RejectBarcode move the text box contents to the top of one
 * list and clear the box, and either may be called from any thread.
 */
using System;
using System.Windows.Forms;

using Intermec.Components;
using Intermec.Components.UI;
using Intermec.DataCollection;

using FeaturesDemoComponents;

namespace SensorComponent.ScanGesture {
        public partial class ScanGestureForm : FormWithDefaultMenu, IScanGestureView, IDisposableView, IModal {

                BarcodeReader scanner;

                public ScanGestureForm() {
                        InitializeComponent();
                        InitializedControls();
                }

                private void InitializedControls() {
                        // general form and control initialization
                        BackColor = Default.BackColor;
                        ForeColor = Default.ForeColor;

                        lblScanned.ForeColor = ForeColor;
                        lblRejected.ForeColor = ForeColor;
                        lblAccepted.ForeColor = ForeColor;
                        pnlDivider.BackColor = ForeColor;

                        ResourceHelper.ComponentName = "Sensor";

                        Text = ResourceHelper.GetResourceString("ScanGesture_Title");
                        lblAccepted.Text = ResourceHelper.GetResourceString("ScanGesture_Label_Accepted");
                        lblRejected.Text = ResourceHelper.GetResourceString("ScanGesture_Label_Rejected");
                        lblScanned.Text = ResourceHelper.GetResourceString("ScanGesture_Label_Scanned");

                        SetupMenu();
                }

                /// <summary>
                /// Swapping readers turns the old one off and detaches the handler before attaching
                /// to the new one, which stays off until ActivateScanner. Assigning null only
                /// detaches; assigning the same reader again leaves it attached but switched off.
                /// </summary>
                public Intermec.DataCollection.BarcodeReader BarcodeScanner {
                        get {
                                return scanner;
                        }
                        set {
                                if (scanner != null) {
                                        scanner.ScannerOn = false;
                                        scanner.BarcodeRead -= new BarcodeReadEventHandler(scanner_BarcodeRead);
                                }
                                scanner = value;
                                if (scanner != null) {
                                        scanner.BarcodeRead += new BarcodeReadEventHandler(scanner_BarcodeRead);
                                }
                        }
                }

                public void ActivateScanner() {
                        if (scanner != null) {
                                scanner.ScannerOn = true;
                        }
                }

                /// <summary>
                /// An empty text box does nothing, so accepting twice without a new scan adds the
                /// barcode once; the newest entry goes to index 0. Invoke is used only off the UI
                /// thread.
                /// </summary>
                public void AcceptBarcode() {
                        System.Action ai = () => {
                                if (!string.IsNullOrEmpty(txtBarcode.Text)) {
                                        lbAccepted.Items.Insert(0, txtBarcode.Text);
                                        txtBarcode.Text = string.Empty;
                                }
                        };

                        if (InvokeRequired) {
                                Invoke(ai);
                        } else {
                                ai();
                        }
                }

                /// <summary>
                /// Same as AcceptBarcode but into the rejected list.
                /// </summary>
                public void RejectBarcode() {
                        System.Action ai = () => {
                                if (!string.IsNullOrEmpty(txtBarcode.Text)) {
                                        lbRejected.Items.Insert(0, txtBarcode.Text);
                                        txtBarcode.Text = string.Empty;
                                }
                        };

                        if (InvokeRequired) {
                                Invoke(ai);
                        } else {
                                ai();
                        }
                }

                /// <summary>
                /// Off the UI thread the handler re-invokes itself with the same arguments, and
                /// that call takes the else branch. Each read overwrites the box, so a barcode
                /// neither accepted nor rejected is replaced by the next one.
                /// </summary>
                private void scanner_BarcodeRead(object sender, BarcodeReadEventArgs bre) {
                        if (InvokeRequired) {
                                Invoke(new BarcodeReadEventHandler(scanner_BarcodeRead), new object[] { sender, bre });
                        } else {
                                txtBarcode.Text = bre.strDataBuffer;
                        }
                }

                #region IDisposableView
                void IDisposableView.Show() {
                        Show();
                }

                void IDisposableView.Hide() {
                        Hide();
                }
                #endregion IDisposableView

                #region IModal
                DialogResult IModal.ShowDialog() {
                        return ShowDialog();
                }
                #endregion IModal
        }
}
