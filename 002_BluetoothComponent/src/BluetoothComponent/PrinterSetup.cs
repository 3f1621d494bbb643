/*
 * A Windows Forms view for picking a Bluetooth printer. It shows the current default device
 * address, takes a printer address from a barcode scan or a discover request, and offers a test
 * request. The form does little work itself: it raises DiscoverDevice, TestDevice,
 * RequestedPairing and ViewClosing for outside handlers, which push results back through
 * DefaultDevice, Device or BarcodeData. Load takes the shared barcode reader, subscribes to its
 * reads and records its enable state; Closing unsubscribes and restores that state, so the two
 * must run as a pair. Setters that may be called from other threads are marshalled onto the UI
 * thread with Invoke.
 */
using System;
using System.Windows.Forms;
using Intermec.DataCollection;
using Intermec.Components;
using Intermec.Components.Printing;

namespace BluetoothComponent
{
    public partial class PrinterSetup : Form, IPrinterSetupView, IModal, ICanRequestPairing, IDisposable
    {
        #region Class Variables
        /// <summary>
        /// Stays null when the shared scanner could not be obtained in Load, so every use of it
        /// checks for null first.
        /// </summary>
        private BarcodeReader barcodeReader;
        /// <summary>
        /// Address shown in txtBTAddress on load and again after each discover request.
        /// </summary>
        private string defaultDevice = String.Empty;
        /// <summary>
        /// Last scanned data or assigned device; handlers read it back through Device or
        /// BarcodeData.
        /// </summary>
        private string dataScanned = String.Empty;
        private string language = String.Empty;
        /// <summary>
        /// Scanner enable state from before this form forced it on; Closing restores it.
        /// </summary>
        private bool initialScannerEnableValue;
        /// <summary>
        /// True from Load until Closing; Dispose uses it to choose between a blocking Invoke and a
        /// queued BeginInvoke.
        /// </summary>
        private bool isOpen = false;
        #endregion

        #region Constructor
        public PrinterSetup()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it replaces the designer's texts and
            // images on controls that only exist once that call has created them.
            InitializeControls();
        }
        #endregion

        #region Methods

        private void InitializeControls()
        {
            // Initialize the form
            this.BackColor = Intermec.Components.UI.Default.BackColor;
            this.ForeColor = Intermec.Components.UI.Default.ForeColor;
            // The resource title overrides the designer's fixed "Printer Setup" text.
            this.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString(
                "PrinterSetupForm_Title");

            // Initializing the discover image
            imageButtonDiscover.BackColor = this.BackColor;
            // Icon resources are cast to byte[], so a resource stored as any other type throws
            // InvalidCastException here.
            imageButtonDiscover.SetAlphaIconImage((byte[])FeaturesDemoComponents.ResourceHelper.GetResourceObject("BT_Discovery_normal"));
            imageButtonDiscover.SetAlphaSelectedIconImage((byte[])FeaturesDemoComponents.ResourceHelper.GetResourceObject("BT_Discovery_selected"));
            imageButtonDiscover.Button_Up = FeaturesDemoComponents.ResourceHelper.GetResourceImage("button_normal_42x42");
            imageButtonDiscover.Button_Down = FeaturesDemoComponents.ResourceHelper.GetResourceImage("button_selected_42x42");

            // Initialize the image
            imageButtonTest.BackColor = this.BackColor;
            imageButtonTest.SetAlphaIconImage((byte[])FeaturesDemoComponents.ResourceHelper.GetResourceObject("BT_Test_normal"));
            imageButtonTest.SetAlphaSelectedIconImage((byte[])FeaturesDemoComponents.ResourceHelper.GetResourceObject("BT_Test_selected"));
            // Only the test button gets a disabled-state icon.
            imageButtonTest.SetAlphaDisabledIconImage((byte[])FeaturesDemoComponents.ResourceHelper.GetResourceObject("BT_Test_greyed"));
            imageButtonTest.Button_Up = FeaturesDemoComponents.ResourceHelper.GetResourceImage("button_normal_42x42");
            imageButtonTest.Button_Down = FeaturesDemoComponents.ResourceHelper.GetResourceImage("button_selected_42x42");

            // Initialize the labels
            lblInstructions.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("PrinterSetupForm_Label_ScanInstructions");
            lblBTDefault.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("PrinterSetupForm_Label_BTDefault");

            // Initialize the menu items
            menuItemOptions.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("PrinterSetupForm_MenuItem_Options");
            menuItemExit.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("PrinterSetupForm_MenuItem_Exit");

            // Initialize the color of the controls
            lblBTDefault.BackColor = this.BackColor;
            lblBTDefault.ForeColor = this.ForeColor;
            lblInstructions.BackColor = this.BackColor;
            lblInstructions.ForeColor = this.ForeColor;
            txtBTAddress.BackColor = System.Drawing.Color.White;

        }

        /// <summary>
        /// The scanner is turned off while the synchronous DiscoverDevice handlers run, so a scan
        /// cannot start a pairing mid-discovery. Afterwards the box shows defaultDevice, so any
        /// default a handler sets through DefaultDevice during the event is what appears.
        /// </summary>
        private void imageButtonDiscover_Click(object sender, EventArgs e)
        {
            if (barcodeReader != null)
            {
                barcodeReader.ScannerEnable = false;
            }
            if (DiscoverDevice != null)
            {
                DiscoverDevice(this, e);
            }
            if (barcodeReader != null)
            {
                barcodeReader.ScannerEnable = true;
            }
            txtBTAddress.Text = defaultDevice;
        }

        private void imageButtonTest_Click(object sender, EventArgs e)
        {
 
            // Testing needs an address in the box; an empty box gets a warning message instead of
            // raising TestDevice.
            if (txtBTAddress.Text.Length > 0)
            {
                // The wait cursor covers the synchronous TestDevice handlers and is reset once
                // they return.
                Cursor.Current = Cursors.WaitCursor;
                if (TestDevice != null)
                {
                    TestDevice(this, e);
                }
                Cursor.Current = Cursors.Default;
            }
            else
            {
                MessageBox.Show(
                    FeaturesDemoComponents.ResourceHelper.GetResourceString("PrinterSetupForm_MessageBox_NoPrinter"),
                    FeaturesDemoComponents.ResourceHelper.GetResourceString("PrinterSetupForm_MessageBox_Error"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);
            }
        }

        private void PrinterSetup_Load(object sender, EventArgs e)
        {
            // The default is shown before the scanner is set up, so it appears even if scanner
            // setup fails.
            txtBTAddress.Text = defaultDevice;
            try
            {
                barcodeReader = FeaturesDemoComponents.BarcodeScanner.GetInstance();
                barcodeReader.BarcodeRead += barcodeReader_BarcodeRead;
                // The prior state is recorded before the scanner is forced on, so Closing can put
                // it back.
                initialScannerEnableValue = barcodeReader.ScannerEnable;
                barcodeReader.ScannerEnable = true;
            }
            catch
            {
                // Any failure unhooks the handler and drops the reader, leaving the form usable
                // without scanning.
                if (barcodeReader != null)
                {
                    barcodeReader.BarcodeRead -= barcodeReader_BarcodeRead;
                }
                barcodeReader = null;
            }
            // Set even when the scanner could not be obtained.
            isOpen = true;
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown with ShowDialog closes it, which raises Closing
            // and its cleanup.
            this.DialogResult = DialogResult.OK;
        }

        private void barcodeReader_BarcodeRead(object sender, BarcodeReadEventArgs bre)
        {
            // The reader raises BarcodeRead off the UI thread, so the handler re-enters itself
            // through Invoke. The IsDisposed check keeps it from invoking onto a form that is
            // already gone; a scan that reaches a disposed form is dropped.
            if (IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired && !IsDisposed)
            {
                Invoke(new BarcodeReadEventHandler(barcodeReader_BarcodeRead), 
                    new object[] { sender, bre });
            }
            else
            {
                // Scans are ignored when nothing subscribes to RequestedPairing. The data is
                // stored before the event so the handler can read it through Device. The scanner
                // and the box are disabled while the handler runs, so a second scan cannot reach
                // it before it returns.
                if (RequestedPairing != null)
                {
                    barcodeReader.ScannerEnable = false;
                    txtBTAddress.Enabled = false;
                    dataScanned = bre.strDataBuffer;
                    RequestedPairing(this);
                    txtBTAddress.Enabled = true;
                    barcodeReader.ScannerEnable = true;
                }
            }
        }

        /// <summary>
        /// Values that are not strings, null included, are ignored without error.
        /// </summary>
        public void ThreadSafeSetDefaultDevice(object device)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run the setter.
                Invoke(new Set(ThreadSafeSetDefaultDevice), new object[] { device });
            }
            else
            {
                if (device is String)
                {
                    this.defaultDevice = (String)device;
                    this.txtBTAddress.Text = this.defaultDevice;
                }
            }
        }

        public void ThreadSafeSetLanguage(object language)
        {
            if (this.InvokeRequired)
            {
                Invoke(new Set(ThreadSafeSetLanguage), new object[] { language });
            }
            else
            {
                if (language is String)
                {
                    this.language = (String)language;
                    // The test button is hidden for "XSIM" or an empty language and shown for any
                    // other string.
                    if (this.language.Equals("XSIM") || this.language.Equals(String.Empty))
                    {
                        this.imageButtonTest.Visible = false;
                    }
                    else
                    {
                        this.imageButtonTest.Visible = true;
                    }
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Signals the form is attempting to close
        /// </summary>
        private void PrinterSetup_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Turn things back on
            if (barcodeReader != null)
            {
                // The reader is shared, so the handler is removed before the state is restored;
                // otherwise scans would still reach this form after it closes.
                barcodeReader.BarcodeRead -= barcodeReader_BarcodeRead;
                barcodeReader.ScannerEnable = initialScannerEnableValue;
            }

            // pass along the event arguments
            if (ViewClosing != null)
            {
                // Handlers get the same CancelEventArgs, so setting e.Cancel in a handler keeps
                // the form open.
                ViewClosing(this, e);
            }
            isOpen = false;
        }

        /// <summary>
        /// Event raised when the user wants to discover the printer to communicate with.
        /// </summary>
        public event EventHandler DiscoverDevice;

        /// <summary>
        /// Event raised when the user wants to test the printer.
        /// </summary>
        public event EventHandler TestDevice;

        /// <summary>
        /// Event sent when the view is closing
        /// </summary>
        public event System.ComponentModel.CancelEventHandler ViewClosing;

        #endregion

        #region Properties

        /// <summary>
        /// The default device for the form.
        /// </summary>
        public String DefaultDevice { get { return defaultDevice; } set { SetDefaultDevice(value); } }

        /// <summary>
        /// The barcode that has been scanned by the user.
        /// </summary>
        public String BarcodeData { get { return dataScanned; } set { if (dataScanned != null) { dataScanned = value; txtBTAddress.Text = dataScanned; } } }

        /// <summary>
        /// The language to be used on the form.
        /// </summary>
        public String Language { get { return language; } set { SetLanguage(value); } }
        #endregion

        #region IView Members

        /// <summary>
        /// Routed through the thread-safe setter so it can be called from any thread.
        /// </summary>
        public void SetDefaultDevice(String device)
        {
            ThreadSafeSetDefaultDevice(device);
        }

        public void SetLanguage(String language)
        {
            ThreadSafeSetLanguage(language);
        }
        #endregion

        #region IPrinterSetupView Members


        /// <summary>
        /// Like BarcodeData, assigning updates both the stored value and the address box.
        /// </summary>
        public string Device
        {
            get { return dataScanned; }
            set
            {
                if (dataScanned != null)
                {
                    dataScanned = value;
                    txtBTAddress.Text = dataScanned;
                }
            }
        }

        /// <summary>
        /// When the user has scanned the barcode for the printer, it requests a pairing.
        /// </summary>
        public event RequestPairing RequestedPairing;

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Hides Form.Dispose with new, and the class lists IDisposable again, so calls through a
        /// PrinterSetup or IDisposable reference reach this method. From another thread, an open
        /// form is disposed on the UI thread and the caller waits; a closed one gets the disposal
        /// queued and the caller returns at once. An already-disposed form is left alone.
        /// </summary>
        public new void Dispose()
        {
            if (InvokeRequired)
            {
                if (!IsDisposed)
                {
                    if (isOpen)
                    {
                        Invoke(new Action(() => base.Dispose()));
                    }
                    else
                    {
                        BeginInvoke(new Action(() => base.Dispose()));
                    }    
                }   
            }
            else
            {
                base.Dispose();
            }
        }
        #endregion

        #region IModal Members

        /// <summary>
        /// The explicit interface member forwards to Form.ShowDialog, which shows the form modally
        /// and returns its DialogResult.
        /// </summary>
        DialogResult IModal.ShowDialog()
        {
            return ShowDialog();
        }

        #endregion

        #region ICanRequestPairing Members

        /// <summary>
        /// Shows the form modelessly through Form.Show, so the caller keeps running.
        /// </summary>
        void ICanRequestPairing.Show()
        {
            base.Show();
        }

        #endregion
    }
}
