/*
 * Modal dialog in which the user enters a printer's IP address and TCP port. Callers reach it
 * through IWiFiSettingsForm and IModal and read IPAddress and TCP_Port after ShowDialog returns.
 * The Save and Discard menu items set DialogResult to OK or Cancel, which closes the modal form.
 * While the form is open it borrows the shared barcode scanner: Load records the scanner's enable
 * state and its Code39 setting, turns both on and routes scans into the IP text box. Closing
 * restores both settings and unhooks the handler. If the scanner cannot be acquired, the form
 * works without scanning.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Intermec.Components;
using FeaturesDemoComponents;
using Intermec.DataCollection;

namespace PrintingComponent
{
    public class WiFiSettingsForm : Form, IWiFiSettingsForm, IModal
    {
        #region IModal Interface Implementation

        /// <summary>
        /// These explicit members forward to the Form base, so interface callers get the normal
        /// DialogResult, Closing and ShowDialog behaviour.
        /// </summary>
        DialogResult IWiFiSettingsForm.DialogResult
        {
            get { return base.DialogResult; }
            set { base.DialogResult = value; }
        }

        event System.ComponentModel.CancelEventHandler IWiFiSettingsForm.Closing
        {
            add { base.Closing += value; }
            remove { base.Closing -= value; }
        }

        DialogResult IModal.ShowDialog()
        {
            return base.ShowDialog();
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// Returns the raw text box content without validation. A scanned barcode overwrites it.
        /// </summary>
        public string IPAddress
        {
            get { return txtIPAddress.Text; }
            set { txtIPAddress.Text = value; }
        }

        /// <summary>
        /// The designer limits the port control to 1 through 65535 with 9100 as the default.
        /// NumericUpDown throws ArgumentOutOfRangeException when assigned a value outside that
        /// range.
        /// </summary>
        public int TCP_Port
        {
            get { return (int)nudTCPport.Value; }
            set { nudTCPport.Value = (decimal)value; }
        }

        #endregion

        #region Public Methods

        public WiFiSettingsForm()
        {
            // Must run before InitializeControls, which sets properties on the controls created
            // here.
            InitializeComponent();

            InitializeControls();
        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_components != null)
                {
                    _components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion
        
        #region Form Designer Generated Code

        private System.ComponentModel.IContainer _components;


        private MainMenu mainMenu1;

        private Label lblDirections;
        private TextBox txtIPAddress;
        private NumericUpDown nudTCPport;
        private Label lblTCP;
        private Label lblIPAddress;

        private MenuItem miMenu;
        private MenuItem miSaveChanges;
        private MenuItem miDiscard;
        private Panel pnlScreen;

        /// <summary>
        /// Stays null when acquisition or configuration fails in Load. The Closing handler checks
        /// this before touching the scanner.
        /// </summary>
        private Intermec.DataCollection.BarcodeReader _scanner = null;
        /// <summary>
        /// Both saved values are restored in the Closing handler, so the scanner returns to its
        /// state from before the form opened.
        /// </summary>
        private bool _lastCode39Enable;
        private bool _initialScannerEnableValue;


        #endregion

        #region Message Box Methods

        public void ShowMessageBox(string text)
        {
            // Both message boxes use the same "error" title resource.
            MessageBox.Show(text, ResourceHelper.GetResourceString("PrintingWifiForm_MessageBox_Error"));
        }

        public DialogResult MessageBoxYesNo(string text)
        {
            // The first button, Yes, is the default.
            return MessageBox.Show(text
                , ResourceHelper.GetResourceString("PrintingWifiForm_MessageBox_Error")
                , MessageBoxButtons.YesNo
                , MessageBoxIcon.Question
                , MessageBoxDefaultButton.Button1);
        }

        #endregion

        #region Cursor Methods

        public void ShowWaitCursor()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        public void HideWaitCursor()
        {
            Cursor.Current = Cursors.Default;
        }

        #endregion

        #region Initialization Methods

        /// <summary>
        /// Replaces the designer's literal texts and colours with theme colours and localized
        /// resource strings.
        /// </summary>
        private void InitializeControls()
        {
            BackColor = Intermec.Components.UI.Default.BackColor;
            ForeColor = Intermec.Components.UI.Default.ForeColor;
            
            lblDirections.ForeColor = ForeColor;
            lblIPAddress.ForeColor = ForeColor;
            lblTCP.ForeColor = ForeColor;

            pnlScreen.BackColor = BackColor;
           
            this.Text = ResourceHelper.GetResourceString("PrintingWifiForm_Title");

            lblDirections.Text = ResourceHelper.GetResourceString("PrintingWifiForm_Label_Directions");
            
            lblIPAddress.Text = ResourceHelper.GetResourceString("PrintingWifiForm_Label_IPAddress");
            lblTCP.Text = ResourceHelper.GetResourceString("PrintingWifiForm_Label_TCPPort");

            miMenu.Text = ResourceHelper.GetResourceString("PrintingWifiForm_Button_Menu");
            miDiscard.Text = ResourceHelper.GetResourceString("PrintingWifiForm_Button_Discard");
            miSaveChanges.Text = ResourceHelper.GetResourceString("PrintingWifiForm_Button_Save");

            // Only on CE devices is the form centred. For example, a 240x320 screen with a 240x268
            // form puts it at (0, 26).
            if (Intermec.Components.HardwareInfo.IsCE)
            {
                Icon = Intermec.Components.UI.Utilities.GetAssemblyIcon();
                // Center the form on the sceen (this should work even if the form size changes)
                Location = new Point(
                    ((Screen.PrimaryScreen.Bounds.Width - Width) / 2),
                    ((Screen.PrimaryScreen.Bounds.Height - Height) / 2));
            }
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miMenu = new System.Windows.Forms.MenuItem();
            this.miSaveChanges = new System.Windows.Forms.MenuItem();
            this.miDiscard = new System.Windows.Forms.MenuItem();
            this.lblDirections = new System.Windows.Forms.Label();
            this.txtIPAddress = new System.Windows.Forms.TextBox();
            this.nudTCPport = new System.Windows.Forms.NumericUpDown();
            this.lblTCP = new System.Windows.Forms.Label();
            this.lblIPAddress = new System.Windows.Forms.Label();
            this.pnlScreen = new System.Windows.Forms.Panel();
            this.pnlScreen.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miMenu);
            // 
            // miMenu
            // 
            this.miMenu.MenuItems.Add(this.miSaveChanges);
            this.miMenu.MenuItems.Add(this.miDiscard);
            this.miMenu.Text = "Menu";
            // 
            // miSaveChanges
            // 
            this.miSaveChanges.Text = "Save";
            this.miSaveChanges.Click += new System.EventHandler(this.miSave_Click);
            // 
            // miDiscard
            // 
            this.miDiscard.Text = "Discard";
            this.miDiscard.Click += new System.EventHandler(this.miDiscard_Click);
            // 
            // lblDirections
            // 
            this.lblDirections.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDirections.Location = new System.Drawing.Point(0, 0);
            this.lblDirections.Name = "lblDirections";
            this.lblDirections.Size = new System.Drawing.Size(240, 60);
            this.lblDirections.Text = "Directions";
            this.lblDirections.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtIPAddress
            // 
            this.txtIPAddress.Location = new System.Drawing.Point(117, 63);
            this.txtIPAddress.Name = "txtIPAddress";
            this.txtIPAddress.Size = new System.Drawing.Size(120, 21);
            this.txtIPAddress.TabIndex = 1;
            this.txtIPAddress.Text = "0.0.0.0";
            // 
            // nudTCPport
            // 
            this.nudTCPport.Location = new System.Drawing.Point(117, 99);
            this.nudTCPport.Maximum = new decimal(new int[] {
                                                                65535,
                                                                0,
                                                                0,
                                                                0});
            this.nudTCPport.Minimum = new decimal(new int[] {
                                                               1,
                                                               0,
                                                               0,
                                                               0});
            this.nudTCPport.Name = "nudTCPport";
            this.nudTCPport.Size = new System.Drawing.Size(120, 22);
            this.nudTCPport.TabIndex = 2;
            this.nudTCPport.Value = new decimal(new int[] {
                                                              9100,
                                                              0,
                                                              0,
                                                              0});
            // 
            // lblTCP
            // 
            this.lblTCP.Location = new System.Drawing.Point(0, 101);
            this.lblTCP.Name = "lblTCP";
            this.lblTCP.Size = new System.Drawing.Size(100, 20);
            this.lblTCP.Text = "TCP Port";
            // 
            // lblIPAddress
            // 
            this.lblIPAddress.Location = new System.Drawing.Point(0, 63);
            this.lblIPAddress.Name = "lblIPAddress";
            this.lblIPAddress.Size = new System.Drawing.Size(100, 20);
            this.lblIPAddress.Text = "IP Address";
            // 
            // pnlScreen
            // 
            this.pnlScreen.Controls.Add(this.lblIPAddress);
            this.pnlScreen.Controls.Add(this.lblTCP);
            this.pnlScreen.Controls.Add(this.nudTCPport);
            this.pnlScreen.Controls.Add(this.txtIPAddress);
            this.pnlScreen.Controls.Add(this.lblDirections);
            this.pnlScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlScreen.Location = new System.Drawing.Point(0, 0);
            this.pnlScreen.Name = "pnlScreen";
            this.pnlScreen.Size = new System.Drawing.Size(240, 268);
            // 
            // WiFiSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.pnlScreen);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Name = "WiFiSettingsForm";
            this.Text = "WiFi Settings";
            this.Load += new System.EventHandler(this.WiFiSettingsForm_Load);
            this.pnlScreen.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Private Methods

        private void miSave_Click(object sender, EventArgs e)
        {
            // On a form shown modally, setting DialogResult closes it and raises Closing.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void miDiscard_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void WiFiSettingsForm_Load(object sender, EventArgs e)
        {
            // The Closing handler is attached here, so scanner restoration is tied to the same
            // form instance that took the scanner.
            this.Closing += new System.ComponentModel.CancelEventHandler(WiFiSettingsForm_Closing);

            // Any exception while getting or configuring the scanner leaves the form usable, just
            // without scan input.
            try
            {
                _scanner = BarcodeScanner.GetInstance();
                _scanner.BarcodeRead += new BarcodeReadEventHandler(scanner_BarcodeRead);

                _initialScannerEnableValue = _scanner.ScannerEnable;

                _scanner.ScannerEnable = true;

                // The previous Code39 setting is saved before it is forced on, so Closing can put
                // it back.
                _lastCode39Enable = _scanner.symbology.Code39.Enable;

                _scanner.symbology.Code39.Enable = true;
             }
            catch
            {
                _scanner = null;
            }
        }

        private void WiFiSettingsForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // When a handler subscribed earlier cancels the close, the form stays open and keeps
            // using the scanner, so nothing is restored yet.
            if (e.Cancel == false)
            {
                if (_scanner != null)
                {
                    _scanner.symbology.Code39.Enable = _lastCode39Enable;
                    
                    _scanner.ScannerEnable = _initialScannerEnableValue;

                    // A new delegate instance still removes the handler, because delegate equality
                    // compares target and method.
                    _scanner.BarcodeRead -= new BarcodeReadEventHandler(scanner_BarcodeRead);
                }
            }
        }

        void scanner_BarcodeRead(object sender, BarcodeReadEventArgs bre)
        {
            // The scanner event may arrive on another thread. Invoke re-runs this method on the UI
            // thread, and the return prevents a second, cross-thread update.
            if (this.InvokeRequired)
            {
                this.Invoke(new BarcodeReadEventHandler(scanner_BarcodeRead), new object[] { sender, bre });

                return;
            }

            // Each scan replaces the whole address text instead of appending to it.
            txtIPAddress.Text = bre.strDataBuffer;
        }

        #endregion
    }
}
