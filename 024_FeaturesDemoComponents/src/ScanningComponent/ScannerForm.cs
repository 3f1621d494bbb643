using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using FeaturesDemoComponents;
using Intermec.DataCollection;
using Intermec.Components;
using Intermec.Components.UI;

namespace ScanningComponent
{
    /// <summary>
    /// Scan screen: shows the data and symbology of the last barcode read. Each read of the reader
    /// is passed on through BarcodeScanned on the form's thread; the owner sets BarcodeData and
    /// BarcodeSymbology from it.
    /// </summary>
    public class ScannerForm : Form, IScanView, IModal, IDisposable
    {
        #region Class Fields
        /// <summary>
        /// Barcode reader whose reads are shown
        /// </summary>
        private BarcodeReader scanner;
        /// <summary>
        /// Symbology of the last barcode shown
        /// </summary>
        private Symbology barcodeSymbology;
        /// <summary>
        /// Bool used to specify if the self-test hosts the form
        /// </summary>
        private bool testMode;
        #endregion

        #region IScanView Members

        public event System.Action RequestSettingsView;

        public event System.Action RequestPrint;

        public event BarcodeReadEventHandler BarcodeScanned;

        public string BarcodeData
        {
            get
            {
                return labelDataValue.Text;
            }
            set
            {
                labelDataValue.Text = value;
            }
        }

        public Symbology BarcodeSymbology
        {
            get
            {
                return barcodeSymbology;
            }
            set
            {
                barcodeSymbology = value;
                labelSymbologyValue.Text = value.ToString();
            }
        }

        public bool ShowSettingsButton
        {
            get { return menuItemSettings.Visible; }
            set { menuItemSettings.Visible = value; }
        }

        /// <summary>
        /// The form listens to the reads of this reader only; null stops the reads being shown.
        /// </summary>
        public BarcodeReader ScannerObject
        {
            get
            {
                return scanner;
            }
            set
            {
                if (scanner != null)
                {
                    scanner.BarcodeRead -= new BarcodeReadEventHandler(scanner_BarcodeRead);
                }

                scanner = value;

                if (scanner != null)
                {
                    scanner.BarcodeRead += new BarcodeReadEventHandler(scanner_BarcodeRead);
                }
            }
        }

        public bool TestMode
        {
            get { return testMode; }
            set { testMode = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ScannerForm()
        {
            InitializeComponent();
            InitializeControls();

            if (HardwareInfo.IsCE)
            {
                this.Icon = Utilities.GetAssemblyIcon();
            }
        }
        #endregion

        #region Controls Initializer
        /// <summary>
        /// Label text values initializer
        /// </summary>
        void InitializeControls()
        {
            this.BackColor = Default.BackColor;
            this.ForeColor = Default.ForeColor;

            this.Text = ResourceHelper.GetResourceString("ScannerForm_Title");
            labelData.Text = ResourceHelper.GetResourceString("ScannerForm_Label_Data");
            labelSymbology.Text = ResourceHelper.GetResourceString("ScannerForm_Label_Symbology");
            menuItemPrint.Text = ResourceHelper.GetResourceString("ScannerForm_MenuItem_Print");
            menuItemOptions.Text = ResourceHelper.GetResourceString("ScannerForm_MenuItem_Options");
            menuItemSettings.Text = ResourceHelper.GetResourceString("ScannerForm_MenuItem_Settings");
            menuItemExit.Text = ResourceHelper.GetResourceString("ScannerForm_MenuItem_Exit");

            foreach (Control control in this.Controls)
            {
                control.BackColor = this.BackColor;
                control.ForeColor = this.ForeColor;
            }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// The reader raises this on its own thread; the read is passed on from the form's thread.
        /// </summary>
        private void scanner_BarcodeRead(object sender, BarcodeReadEventArgs bre)
        {
            if (!IsDisposed)
            {
                if (InvokeRequired)
                {
                    Invoke(new BarcodeReadEventHandler(scanner_BarcodeRead), new object[] { sender, bre });
                    return;
                }

                if (BarcodeScanned != null)
                {
                    BarcodeScanned(sender, bre);
                }
            }
        }

        private void menuItemPrint_Click(object sender, EventArgs e)
        {
            if (RequestPrint != null)
            {
                RequestPrint();
            }
        }

        private void menuItemSettings_Click(object sender, EventArgs e)
        {
            if (RequestSettingsView != null)
            {
                RequestSettingsView();
            }
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ScannerObject = null;

                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemPrint;
        private System.Windows.Forms.MenuItem menuItemOptions;
        private System.Windows.Forms.MenuItem menuItemSettings;
        private System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.Label labelData;
        private System.Windows.Forms.Label labelDataValue;
        private System.Windows.Forms.Label labelSymbology;
        private System.Windows.Forms.Label labelSymbologyValue;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemPrint = new System.Windows.Forms.MenuItem();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemSettings = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.labelData = new System.Windows.Forms.Label();
            this.labelDataValue = new System.Windows.Forms.Label();
            this.labelSymbology = new System.Windows.Forms.Label();
            this.labelSymbologyValue = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemPrint);
            this.mainMenu1.MenuItems.Add(this.menuItemOptions);
            // 
            // menuItemPrint
            // 
            this.menuItemPrint.Text = "Print";
            this.menuItemPrint.Click += new System.EventHandler(this.menuItemPrint_Click);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.MenuItems.Add(this.menuItemSettings);
            this.menuItemOptions.MenuItems.Add(this.menuItemExit);
            this.menuItemOptions.Text = "Options";
            // 
            // menuItemSettings
            // 
            this.menuItemSettings.Text = "Settings";
            this.menuItemSettings.Click += new System.EventHandler(this.menuItemSettings_Click);
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "Exit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // labelData
            // 
            this.labelData.Location = new System.Drawing.Point(8, 12);
            this.labelData.Name = "labelData";
            this.labelData.Size = new System.Drawing.Size(224, 21);
            this.labelData.Text = "Data:";
            // 
            // labelDataValue
            // 
            this.labelDataValue.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelDataValue.Location = new System.Drawing.Point(8, 36);
            this.labelDataValue.Name = "labelDataValue";
            this.labelDataValue.Size = new System.Drawing.Size(224, 84);
            this.labelDataValue.Text = "---";
            // 
            // labelSymbology
            // 
            this.labelSymbology.Location = new System.Drawing.Point(8, 130);
            this.labelSymbology.Name = "labelSymbology";
            this.labelSymbology.Size = new System.Drawing.Size(224, 21);
            this.labelSymbology.Text = "Symbology:";
            // 
            // labelSymbologyValue
            // 
            this.labelSymbologyValue.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelSymbologyValue.Location = new System.Drawing.Point(8, 154);
            this.labelSymbologyValue.Name = "labelSymbologyValue";
            this.labelSymbologyValue.Size = new System.Drawing.Size(224, 21);
            this.labelSymbologyValue.Text = "---";
            // 
            // ScannerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelData);
            this.Controls.Add(this.labelDataValue);
            this.Controls.Add(this.labelSymbology);
            this.Controls.Add(this.labelSymbologyValue);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "ScannerForm";
            this.Text = "Barcode Scanning";
            this.ResumeLayout(false);

        }

        #endregion
        #region Implementation of IModal interface

        DialogResult Intermec.Components.IModal.ShowDialog()
        {
            return this.ShowDialog();
        }

        #endregion
    }
}
