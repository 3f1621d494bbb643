/*
 * Shows a dialog that mirrors the on/off state of a barcode reader's symbologies in checkboxes on
 * three tabs (1D, 2D, postal), lets the user edit them, and writes back only the flags that
 * changed. When the form loads, a background thread reads every Enable flag into a set of cached
 * bool fields and then marshals onto the UI thread to copy them into the checkboxes. While a read
 * or write runs, a progress bar and wait label cover the tabs. The hidden tab control is the busy
 * signal that keeps the form from closing. The cached fields are shared state: SettingsChanged
 * compares the checkboxes against them, and SaveSymbologyInfo updates them as it writes.
 * ScannerObject and Show2D_Symbologies must be set before the form is shown, because reading
 * starts from the Load event.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using FeaturesDemoComponents;
using Intermec.DataCollection;
using System.Threading;
using Intermec.Components;
using Intermec.Components.UI;

namespace ScanningComponent
{
    /// <summary>
    /// Listing IDisposable again makes interface calls to Dispose resolve to this class's public
    /// Dispose, which aborts the loading thread before the base cleanup. A call to Dispose through
    /// a Form-typed reference still reaches the inherited Component.Dispose, because that method is
    /// not virtual.
    /// </summary>
    public class ScannerSettingsForm : Form, ISettingsView, IModal, IDisposable
    {
        #region Class Fields
        /// <summary>
        /// Barcode reader to use to configure symbologies
        /// </summary>
        private BarcodeReader scanner;
        /// <summary>
        /// Thread used to load symbology info from the scanner
        /// </summary>
        Thread loadingThread;
        /// <summary>
        /// Bool used to specify if we already started reading scanner settings
        /// </summary>
        bool startedReading;
        /// <summary>
        /// Bool used to specify if to display the 2D Symbologies or not
        /// </summary>
        bool show2D_Symbologies = true;
        /// <summary>
        /// Bool used to store enable Codabar value
        /// </summary>
        bool enableCodabar;
        /// <summary>
        /// Bool used to store enable Code 39 value
        /// </summary>
        bool enableCode39;
        /// <summary>
        /// Bool used to store enable Code 93 value
        /// </summary>
        bool enableCode93;
        /// <summary>
        /// Bool used to store enable Code 128 value
        /// </summary>
        bool enableCode128;
        /// <summary>
        /// Bool used to store enable UPC A value
        /// </summary>
        bool enableUPCA;
        /// <summary>
        /// Bool used to store enable UPC E value
        /// </summary>
        bool enableUPCE;
        /// <summary>
        /// Bool used to store enable EAN 8 value
        /// </summary>
        bool enableEAN8;
        /// <summary>
        /// Bool used to store enable EAN 13 value
        /// </summary>
        bool enableEAN13;
        /// <summary>
        /// Bool used to store enable Standard 2 of 5 value
        /// </summary>
        bool enableStandard2Of5;
        /// <summary>
        /// Bool used to store enable Interleaved 2 of 5 value
        /// </summary>
        bool enableInterleaved2Of5;
        /// <summary>
        /// Bool used to store enable QR Code value
        /// </summary>
        bool enableQRCode;
        /// <summary>
        /// Bool used to store enable Data Matrix value
        /// </summary>
        bool enableDataMatrix;
        /// <summary>
        /// Bool used to store enable PDF 417 value
        /// </summary>
        bool enablePDF417;
        /// <summary>
        /// Bool used to store enable Maxicode value
        /// </summary>
        bool enableMaxicode;
        /// <summary>
        /// Bool used to store enable Micro PDF 417 value
        /// </summary>
        bool enableMicroPDF417;
        /// <summary>
        /// Bool used to store enable Aztec value
        /// </summary>
        bool enableAztec;
        /// <summary>
        /// Bool used to store enable Postnet value
        /// </summary>
        bool enablePostnet;
        /// <summary>
        /// Bool used to store enable Planet value
        /// </summary>
        bool enablePlanet;
        /// <summary>
        /// Bool used to store enable BPO value
        /// </summary>
        bool enableBPO;
        /// <summary>
        /// Bool used to store enable CanadaPost value
        /// </summary>
        bool enableCanadaPost;
        /// <summary>
        /// Bool used to store enable AustraliaPost value
        /// </summary>
        bool enableAustraliaPost;
        /// <summary>
        /// Bool used to store enable JapanPost value
        /// </summary>
        bool enableJapanPost;
        /// <summary>
        /// Bool used to store enable DutchPost value
        /// </summary>
        bool enableDutchPost;
        /// <summary>
        /// Bool used to store enable SwedenPost value
        /// </summary>
        bool enableSwedenPost;
        /// <summary>
        /// Bool used to store enable Infomail value
        /// </summary>
        bool enableInfomail;
        #endregion

        #region ISettingsView Members
        /// <summary>
        /// Property to specify the Barcode reader object to use
        /// </summary>
        public Intermec.DataCollection.BarcodeReader ScannerObject
        {
            // The reader is stored with no checks. While it is null, GetSymbologyInfo and
            // SaveSymbologyInfo do nothing with the hardware, so it has to be assigned before Load
            // for the dialog to show real values.
            set
            {
                scanner = value;

            }
            get
            {
                // This getter is read from the loading thread as well as the UI thread. It only
                // returns the stored reference.
                return scanner;

            }
        }

        /// <summary>
        /// Property to specify if to show 2D Symbologies
        /// </summary>
        public bool Show2D_Symbologies
        {
            set
            {
                // The flag is stored before the tab pages change. This is the value that
                // GetSymbologyInfo and SaveSymbologyInfo test to decide whether to touch the 2D
                // and postal symbologies, so the postal tab follows this flag as well.
                show2D_Symbologies = value;

                // The pages are rebuilt only when one of them is missing. That keeps repeated sets
                // to true from disturbing the tab strip or the selected tab.
                if (show2D_Symbologies == true)
                    if (!tabControlSymbologies.TabPages.Contains(tabPage2D) || !tabControlSymbologies.TabPages.Contains(tabPagePostal))
                    {
                        // Clearing and re-adding all three pages restores the fixed order 1D, 2D,
                        // Postal, whichever one was removed earlier. The page objects survive
                        // removal because the form's fields still hold them.
                        tabControlSymbologies.TabPages.Clear();
                        tabControlSymbologies.TabPages.Add(tabPage1D);
                        tabControlSymbologies.TabPages.Add(tabPage2D);
                        tabControlSymbologies.TabPages.Add(tabPagePostal);
                    }

                if (show2D_Symbologies == false)
                {
                    // The Contains guard matters because IndexOf returns -1 for a missing page,
                    // and RemoveAt(-1) would throw. Setting false twice is therefore harmless.
                    if (tabControlSymbologies.TabPages.Contains(tabPage2D))
                        tabControlSymbologies.TabPages.RemoveAt(tabControlSymbologies.TabPages.IndexOf(tabPage2D));

                    // The postal page is removed together with the 2D page, so turning this flag
                    // off leaves only the 1D tab.
                    if (tabControlSymbologies.TabPages.Contains(tabPagePostal))
                        tabControlSymbologies.TabPages.RemoveAt(tabControlSymbologies.TabPages.IndexOf(tabPagePostal));
                }
            }
            // This is read on the loading thread in GetSymbologyInfo. Only the bool is returned,
            // and no control is touched.
            get
            {
                return show2D_Symbologies;
            }
        }

        /// <summary>
        /// Method to start reading scanner settings values
        /// </summary>
        public void StartReadingScannerSettings()
        {
            //If it is not started already
            if (startedReading == false)
            {
                // The flag is raised before the thread starts, so a second call, such as Load
                // after an explicit call, does not start a second reader. GetSymbologyInfo lowers
                // it again only when no reader was set, which allows a retry after ScannerObject
                // is assigned.
                startedReading = true;
                // The reference is kept so that the Closing handler and Dispose can abort a read
                // that is still running.
                loadingThread = new Thread(new ThreadStart(GetSymbologyInfo));
                // As a background thread, it does not keep the process alive if the application
                // exits while a slow read is in progress.
                loadingThread.IsBackground = true;
                loadingThread.Start();
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ScannerSettingsForm()
        {
            // InitializeComponent has to run first, because InitializeControls sets text and
            // colors on the controls it creates.
            InitializeComponent();
            InitializeControls();

            // This runs only on Windows CE. The form becomes a fixed tool window without a
            // maximize box and is centered on the primary screen. For example, a 480-pixel-wide
            // screen and a 240-pixel-wide form give X = (480 - 240) / 2 = 120.
            if (HardwareInfo.IsCE)
            {
                this.Icon = Utilities.GetAssemblyIcon();

                this.MaximizeBox = false;
                this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                this.Location = new Point(
                                          (Screen.PrimaryScreen.Bounds.Width - this.Width) / 2,
                                          (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2
                                         );                
            }
        }
        #endregion

        #region Controls Initializer
        /// <summary>
        /// Label text values initializer
        /// </summary>
        void InitializeControls()
        {
            // The form takes the shared default colors first, because every control below copies
            // this.BackColor and this.ForeColor rather than reading the defaults again.
            this.BackColor = Default.BackColor;
            this.ForeColor = Default.ForeColor;

            // The designer's English captions are replaced by resource strings keyed by control,
            // so the tab, menu and checkbox texts follow the resource lookup.
            this.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_Title");
            menuItemOptions.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_MenuItem_Options");
            menuItemDiscardAndExit.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_MenuItem_DiscardAndExit");
            menuItemSaveAndExit.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_MenuItem_SaveAndExit");
            labelWait.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_Label_Wait");

            tabPage1D.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_Tab_1DSymbologies");
            checkBoxCodabar.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_Codabar");
            checkBoxCode39.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_Code39");
            checkBoxCode93.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_Code93");
            checkBoxCode128.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_Code128");
            checkBoxUPCA.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_UPCA");
            checkBoxUPCE.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_UPCE");
            checkBoxEAN8.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_EAN8");
            checkBoxEAN13.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_EAN13");
            checkBoxStandard2Of5.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_Standard2Of5");
            checkBoxInterleaved2Of5.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_Interleaved2Of5");

            tabPage2D.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_Tab_2DSymbologies");
            checkBoxQRCode.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_QRCode");
            checkBoxDataMatrix.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_DataMatrix");
            checkBoxPDF417.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_PDF417");
            checkBoxMaxicode.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_Maxicode");
            checkBoxMicroPDF417.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_MicroPDF417");
            checkBoxAztec.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_Aztec");

            tabPagePostal.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_Tab_PostalSymbologies");
            checkBoxPostnet.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_Postnet");
            checkBoxPlanet.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_Planet");
            checkBoxBPO.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_BPO");
            checkBoxCanadaPost.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_CanadaPost");
            checkBoxAustraliaPost.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_AustraliaPost");
            checkBoxJapanPost.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_JapanPost");
            checkBoxDutchPost.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_DutchPost");
            checkBoxSwedenPost.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_SwedenPost");
            checkBoxInfomail.Text = ResourceHelper.GetResourceString("ScannerSettingsForm_CheckBox_Infomail");

            //Set colors to controls based on default values
            tabPage1D.BackColor = this.BackColor;
            checkBoxCodabar.BackColor = this.BackColor;
            checkBoxCodabar.ForeColor = this.ForeColor;
            checkBoxCode39.BackColor = this.BackColor;
            checkBoxCode39.ForeColor = this.ForeColor;
            checkBoxCode93.BackColor = this.BackColor;
            checkBoxCode93.ForeColor = this.ForeColor;
            checkBoxCode128.BackColor = this.BackColor;
            checkBoxCode128.ForeColor = this.ForeColor;
            checkBoxUPCA.BackColor = this.BackColor;
            checkBoxUPCA.ForeColor = this.ForeColor;
            checkBoxUPCE.BackColor = this.BackColor;
            checkBoxUPCE.ForeColor = this.ForeColor;
            checkBoxEAN8.BackColor = this.BackColor;
            checkBoxEAN8.ForeColor = this.ForeColor;
            checkBoxEAN13.BackColor = this.BackColor;
            checkBoxEAN13.ForeColor = this.ForeColor;
            checkBoxStandard2Of5.BackColor = this.BackColor;
            checkBoxStandard2Of5.ForeColor = this.ForeColor;
            checkBoxInterleaved2Of5.BackColor = this.BackColor;
            checkBoxInterleaved2Of5.ForeColor = this.ForeColor;
                        
            tabPage2D.BackColor = this.BackColor;
            checkBoxQRCode.BackColor = this.BackColor;
            checkBoxQRCode.ForeColor = this.ForeColor;
            checkBoxDataMatrix.BackColor = this.BackColor;
            checkBoxDataMatrix.ForeColor = this.ForeColor;
            checkBoxPDF417.BackColor = this.BackColor;
            checkBoxPDF417.ForeColor = this.ForeColor;
            checkBoxMaxicode.BackColor = this.BackColor;
            checkBoxMaxicode.ForeColor = this.ForeColor;
            checkBoxMicroPDF417.BackColor = this.BackColor;
            checkBoxMicroPDF417.ForeColor = this.ForeColor;
            checkBoxAztec.BackColor = this.BackColor;
            checkBoxAztec.ForeColor = this.ForeColor;

            tabPagePostal.BackColor = this.BackColor;
            checkBoxPostnet.BackColor = this.BackColor;
            checkBoxPostnet.ForeColor = this.ForeColor;
            checkBoxPlanet.BackColor = this.BackColor;
            checkBoxPlanet.ForeColor = this.ForeColor;
            checkBoxBPO.BackColor = this.BackColor;
            checkBoxBPO.ForeColor = this.ForeColor;
            checkBoxCanadaPost.BackColor = this.BackColor;
            checkBoxCanadaPost.ForeColor = this.ForeColor;
            checkBoxAustraliaPost.BackColor = this.BackColor;
            checkBoxAustraliaPost.ForeColor = this.ForeColor;
            checkBoxJapanPost.BackColor = this.BackColor;
            checkBoxJapanPost.ForeColor = this.ForeColor;
            checkBoxDutchPost.BackColor = this.BackColor;
            checkBoxDutchPost.ForeColor = this.ForeColor;
            checkBoxSwedenPost.BackColor = this.BackColor;
            checkBoxSwedenPost.ForeColor = this.ForeColor;
            checkBoxInfomail.BackColor = this.BackColor;
            checkBoxInfomail.ForeColor = this.ForeColor;

            // The wait label gets the same colors, so the busy overlay matches the form while it
            // covers the tabs.
            labelWait.ForeColor = this.ForeColor;
            labelWait.BackColor = this.BackColor;
        }
        #endregion

        #region Scanner Settings Functions
        /// <summary>
        /// Updates the symbologies values in the Barcode reader object
        /// </summary>
        void SaveSymbologyInfo()
        {
            // With no reader set, nothing is written and the progress overlay never appears. The
            // close then goes ahead without saving.
            if (ScannerObject != null)
            {
                // This is called from the Closing handler on the UI thread, so it runs directly.
                // It hides the tabs, disables the menu and repaints before the reader is written
                // to.
                ResetAndDisplayProgressBar();
                
                // Each block writes to the reader only when the checkbox differs from the cached
                // value, and it updates the cache first, so the cache keeps matching the reader.
                // For example, if Codabar was read as true and the box is now unchecked, the cache
                // becomes false and Codabar.Enable is set to false. Unchanged symbologies cost no
                // call at all.
                if (enableCodabar != checkBoxCodabar.Checked)
                {
                    enableCodabar = checkBoxCodabar.Checked;
                    ScannerObject.symbology.Codabar.Enable = enableCodabar;
                }

                // There are five progress steps in a full save, reaching 50 of the maximum 60.
                // With 2D off, only the two 1D steps run, which reaches 20.
                IncreaseProgressBar();

                if (enableCode128 != checkBoxCode128.Checked)
                {
                    enableCode128 = checkBoxCode128.Checked;
                    ScannerObject.symbology.Code128.Enable = enableCode128;
                }
                if (enableCode39 != checkBoxCode39.Checked)
                {
                    enableCode39 = checkBoxCode39.Checked;
                    ScannerObject.symbology.Code39.Enable = enableCode39;
                }
                if (enableCode93 != checkBoxCode93.Checked)
                {
                    enableCode93 = checkBoxCode93.Checked;
                    ScannerObject.symbology.Code93.Enable = enableCode93;
                }
                if (enableEAN13 != checkBoxEAN13.Checked)
                {
                    enableEAN13 = checkBoxEAN13.Checked;
                    ScannerObject.symbology.UPCEan.EnableEan13 = enableEAN13;
                }
                if (enableEAN8 != checkBoxEAN8.Checked)
                {
                    enableEAN8 = checkBoxEAN8.Checked;
                    ScannerObject.symbology.UPCEan.EnableEan8 = enableEAN8;
                }
                IncreaseProgressBar();
                if (enableInterleaved2Of5 != checkBoxInterleaved2Of5.Checked)
                {
                    enableInterleaved2Of5 = checkBoxInterleaved2Of5.Checked;
                    ScannerObject.symbology.Interleaved2Of5.Enable = enableInterleaved2Of5;
                }
                if (enableStandard2Of5 != checkBoxStandard2Of5.Checked)
                {
                    enableStandard2Of5 = checkBoxStandard2Of5.Checked;
                    ScannerObject.symbology.Code2Of5.Enable = enableStandard2Of5;
                }
                if (enableUPCA != checkBoxUPCA.Checked)
                {
                    enableUPCA = checkBoxUPCA.Checked;
                    ScannerObject.symbology.UPCEan.EnableUPCA = enableUPCA;
                }
                if (enableUPCE != checkBoxUPCE.Checked)
                {
                    enableUPCE = checkBoxUPCE.Checked;
                    ScannerObject.symbology.UPCEan.EnableUPCE = enableUPCE;
                }

                // This one block covers both the 2D and the postal symbologies, matching the
                // setter that hides both tabs together. When it is skipped, the hidden checkboxes
                // still equal their cached values, so nothing is lost.
                if (this.Show2D_Symbologies)
                {
                    if (enableAztec != checkBoxAztec.Checked)
                    {
                        enableAztec = checkBoxAztec.Checked;
                        ScannerObject.symbology.Aztec.Enable = enableAztec;
                    }
                    if (enableDataMatrix != checkBoxDataMatrix.Checked)
                    {
                        enableDataMatrix = checkBoxDataMatrix.Checked;
                        ScannerObject.symbology.Datamatrix.Enable = enableDataMatrix;
                    }
                    IncreaseProgressBar();
                    if (enableMaxicode != checkBoxMaxicode.Checked)
                    {
                        enableMaxicode = checkBoxMaxicode.Checked;
                        ScannerObject.symbology.Maxicode.Enable = enableMaxicode;
                    }
                    if (enableMicroPDF417 != checkBoxMicroPDF417.Checked)
                    {
                        enableMicroPDF417 = checkBoxMicroPDF417.Checked;
                        ScannerObject.symbology.MicroPDF417.Enable = enableMicroPDF417;
                    }
                    if (enablePDF417 != checkBoxPDF417.Checked)
                    {
                        enablePDF417 = checkBoxPDF417.Checked;
                        ScannerObject.symbology.Pdf417.Enable = enablePDF417;
                    }
                    if (enableQRCode != checkBoxQRCode.Checked)
                    {
                        enableQRCode = checkBoxQRCode.Checked;
                        ScannerObject.symbology.QrCode.Enable = enableQRCode;
                    }
                    if (enableAustraliaPost != checkBoxAustraliaPost.Checked)
                    {
                        enableAustraliaPost = checkBoxAustraliaPost.Checked;
                        ScannerObject.symbology.AustraliaPost.Enable = enableAustraliaPost;
                    }
                    if (enableBPO != checkBoxBPO.Checked)
                    {
                        enableBPO = checkBoxBPO.Checked;
                        ScannerObject.symbology.Bpo.Enable = enableBPO;
                    }
                    IncreaseProgressBar();
                    if (enableCanadaPost != checkBoxCanadaPost.Checked)
                    {
                        enableCanadaPost = checkBoxCanadaPost.Checked;
                        ScannerObject.symbology.CanadaPost.Enable = enableCanadaPost;
                    }
                    if (enableDutchPost != checkBoxDutchPost.Checked)
                    {
                        enableDutchPost = checkBoxDutchPost.Checked;
                        ScannerObject.symbology.DutchPost.Enable = enableDutchPost;
                    }
                    if (enableInfomail != checkBoxInfomail.Checked)
                    {
                        enableInfomail = checkBoxInfomail.Checked;
                        ScannerObject.symbology.Infomail.Enable = enableInfomail;
                    }
                    if (enableJapanPost != checkBoxJapanPost.Checked)
                    {
                        enableJapanPost = checkBoxJapanPost.Checked;
                        ScannerObject.symbology.JapanPost.Enable = enableJapanPost;
                    }
                    if (enablePlanet != checkBoxPlanet.Checked)
                    {
                        enablePlanet = checkBoxPlanet.Checked;
                        ScannerObject.symbology.Planet.Enable = enablePlanet;
                    }
                    IncreaseProgressBar();
                    if (enablePostnet != checkBoxPostnet.Checked)
                    {
                        enablePostnet = checkBoxPostnet.Checked;
                        ScannerObject.symbology.Postnet.Enable = enablePostnet;
                    }
                    if (enableSwedenPost != checkBoxSwedenPost.Checked)
                    {
                        enableSwedenPost = checkBoxSwedenPost.Checked;
                        ScannerObject.symbology.SwedenPost.Enable = enableSwedenPost;
                    }
                }
                // Showing the tabs again also ends the busy state that the Closing handler checks.
                HideProgressBar();
                
            }
        }

        /// <summary>
        /// Gets the symbologies values from the Barcode reader object
        /// </summary>
        void GetSymbologyInfo()
        {
            // The catch exists for the ThreadAbortException raised when Closing or Dispose aborts
            // this thread in the middle of a read. Any other exception is not caught here.
            try
            {
                // With no reader, the started flag is cleared so a later
                // StartReadingScannerSettings can try again. The checkboxes keep whatever values
                // they had.
                if (ScannerObject != null)
                {
                    // This uses a synchronous Invoke from the loading thread, so the overlay is up
                    // and the menu is disabled before any reader property is queried.
                    ResetAndDisplayProgressBar();


                    // Values go into the cache first. The checkboxes are set only once, later, so
                    // the UI never holds a half-read mix. Progress steps are spread between groups
                    // of reads.
                    enableCodabar = ScannerObject.symbology.Codabar.Enable;
                    IncreaseProgressBar();
                    enableCode128 = ScannerObject.symbology.Code128.Enable;
                    enableCode39 = ScannerObject.symbology.Code39.Enable;
                    enableCode93 = ScannerObject.symbology.Code93.Enable;
                    enableEAN13 = ScannerObject.symbology.UPCEan.EnableEan13;
                    enableEAN8 = ScannerObject.symbology.UPCEan.EnableEan8;
                    IncreaseProgressBar();
                    enableInterleaved2Of5 = ScannerObject.symbology.Interleaved2Of5.Enable;
                    enableStandard2Of5 = ScannerObject.symbology.Code2Of5.Enable;
                    enableUPCA = ScannerObject.symbology.UPCEan.EnableUPCA;
                    enableUPCE = ScannerObject.symbology.UPCEan.EnableUPCE;
                    // When 2D is off, these fields keep their previous values, which are false
                    // unless an earlier read set them. DisplaySymbologyInfo then copies those
                    // values into the hidden boxes.
                    if (this.Show2D_Symbologies)
                    {
                        enableAztec = ScannerObject.symbology.Aztec.Enable;
                        enableDataMatrix = ScannerObject.symbology.Datamatrix.Enable;
                        IncreaseProgressBar();
                        enableMaxicode = ScannerObject.symbology.Maxicode.Enable;
                        enableMicroPDF417 = ScannerObject.symbology.MicroPDF417.Enable;
                        enablePDF417 = ScannerObject.symbology.Pdf417.Enable;
                        enableQRCode = ScannerObject.symbology.QrCode.Enable;
                        enableAustraliaPost = ScannerObject.symbology.AustraliaPost.Enable;
                        enableBPO = ScannerObject.symbology.Bpo.Enable;
                        IncreaseProgressBar();
                        enableCanadaPost = ScannerObject.symbology.CanadaPost.Enable;
                        enableDutchPost = ScannerObject.symbology.DutchPost.Enable;
                        enableInfomail = ScannerObject.symbology.Infomail.Enable;
                        enableJapanPost = ScannerObject.symbology.JapanPost.Enable;
                        enablePlanet = ScannerObject.symbology.Planet.Enable;
                        IncreaseProgressBar();
                        enablePostnet = ScannerObject.symbology.Postnet.Enable;
                        enableSwedenPost = ScannerObject.symbology.SwedenPost.Enable;
                    }

                    // This runs only after every needed value is cached, so the checkboxes and the
                    // cache agree, and SettingsChanged returns false until the user edits
                    // something.
                    DisplaySymbologyInfo();
                    // With 2D on, this sixth step reaches 60, the maximum. Without 2D it is the
                    // third step, which reaches 30.
                    IncreaseProgressBar();

                    HideProgressBar();
                }
                else
                    startedReading = false;
            }
            catch (ThreadAbortException)
            {

            }
        }

        #endregion

        #region ProgressBar UI Functions

        /// <summary>
        /// Used to handle the UI cross threaded call 
        /// to Increase the progress bar
        /// </summary>
        void IncreaseProgressBar()
        {
            // This can be called from the loading thread, where it posts itself to the UI thread
            // without waiting for it to run.
            if (this.InvokeRequired)
            {
                // BeginInvoke is used here, not Invoke, so the read does not stall on each
                // repaint. The Sleep(0) that follows yields the rest of the time slice, so the UI
                // thread can process the queued step.
                this.BeginInvoke(new System.Action(IncreaseProgressBar));
                Thread.Sleep(0); 
            }
            else
            {
                // The guard keeps Value within 0..Maximum, because assigning more than Maximum
                // makes ProgressBar throw. With Maximum 60, a value of 50 moves to 60, and a
                // further call leaves it at 60.
                if (progressBarWorking.Value <= progressBarWorking.Maximum - 10)
                {
                    progressBarWorking.Value += 10;
                    progressBarWorking.Refresh();
                }
            }
        }

        /// <summary>
        /// Used to handle the UI cross threaded call 
        /// to Reset and Makes Visible the progress bar
        /// </summary>
        void ResetAndDisplayProgressBar()
        {
            // Invoke, unlike BeginInvoke, waits until the overlay is in place, so the caller's
            // work starts only after the tabs are hidden.
            if (this.InvokeRequired)
            {
                this.Invoke(new System.Action(ResetAndDisplayProgressBar));
            }
            else
            {
                // The value resets to zero each time, so a save after the initial read starts its
                // bar from empty.
                progressBarWorking.Value = 0;
                progressBarWorking.BringToFront();                
                labelWait.BringToFront();
                // Hiding the tab control is also the busy flag. The Closing handler cancels any
                // close while it is not visible.
                tabControlSymbologies.Hide();
                // Disabling the Options menu blocks Save and Discard while values are being read
                // or written.
                menuItemOptions.Enabled = false;
                // A forced repaint makes the overlay appear at once, even when the caller is about
                // to block the UI thread with a save.
                this.Refresh();
            }
        }

        /// <summary>
        /// Used to handle the UI cross threaded call 
        /// to Hide the progress bar
        /// </summary>
        void HideProgressBar()
        {
            // The synchronous Invoke means the tabs are visible again before GetSymbologyInfo
            // returns. Progress steps posted earlier with BeginInvoke are queued ahead of this
            // call.
            if (this.InvokeRequired)
            {
                this.Invoke(new System.Action(HideProgressBar));
            }
            else
            {
                // The bar and label go behind the tab control, which fills the form, so they are
                // covered rather than removed.
                progressBarWorking.SendToBack();                
                labelWait.SendToBack();
                tabControlSymbologies.Show();
                menuItemOptions.Enabled = true;
            }
        }

        #endregion

        #region Display Settings Functions

        /// <summary>
        /// Displays the symbology values into the form checkboxes
        /// </summary>
        void DisplaySymbologyInfo()
        {
            // The UI-thread branch copies all 25 cached values into their checkboxes, including
            // those on removed tabs. The Closing handler also calls it directly to throw away the
            // user's edits.
            if (this.InvokeRequired)
            {
                this.Invoke(new System.Action(DisplaySymbologyInfo));
            }
            else
            {

                checkBoxCodabar.Checked = enableCodabar;
                checkBoxCode39.Checked = enableCode39;
                checkBoxCode93.Checked = enableCode93;
                checkBoxCode128.Checked = enableCode128;
                checkBoxUPCA.Checked = enableUPCA;
                checkBoxUPCE.Checked = enableUPCE;
                checkBoxEAN8.Checked = enableEAN8;
                checkBoxEAN13.Checked = enableEAN13;
                checkBoxStandard2Of5.Checked = enableStandard2Of5;
                checkBoxInterleaved2Of5.Checked = enableInterleaved2Of5;

                checkBoxQRCode.Checked = enableQRCode;
                checkBoxDataMatrix.Checked = enableDataMatrix;
                checkBoxPDF417.Checked = enablePDF417;
                checkBoxMaxicode.Checked = enableMaxicode;
                checkBoxMicroPDF417.Checked = enableMicroPDF417;
                checkBoxAztec.Checked = enableAztec;

                checkBoxPostnet.Checked = enablePostnet;
                checkBoxPlanet.Checked = enablePlanet;
                checkBoxBPO.Checked = enableBPO;
                checkBoxCanadaPost.Checked = enableCanadaPost;
                checkBoxAustraliaPost.Checked = enableAustraliaPost;
                checkBoxJapanPost.Checked = enableJapanPost;
                checkBoxDutchPost.Checked = enableDutchPost;
                checkBoxSwedenPost.Checked = enableSwedenPost;
                checkBoxInfomail.Checked = enableInfomail;
            }
        }

        /// <summary>
        /// Determines if the user has modified the form settings values
        /// </summary>
        bool SettingsChanged()
        {
            // The checkboxes are compared with the cached reader values, returning true at the
            // first difference. All 25 pairs are checked even when the 2D and postal tabs are
            // hidden, since those boxes still mirror the cache.
            if (checkBoxCodabar.Checked != enableCodabar
                || checkBoxCode39.Checked != enableCode39
                || checkBoxCode93.Checked != enableCode93
                || checkBoxCode128.Checked != enableCode128
                || checkBoxUPCA.Checked != enableUPCA
                || checkBoxUPCE.Checked != enableUPCE
                || checkBoxEAN8.Checked != enableEAN8
                || checkBoxEAN13.Checked != enableEAN13
                || checkBoxStandard2Of5.Checked != enableStandard2Of5
                || checkBoxInterleaved2Of5.Checked != enableInterleaved2Of5)
                return true;

            if (checkBoxQRCode.Checked != enableQRCode
                || checkBoxDataMatrix.Checked != enableDataMatrix
                || checkBoxPDF417.Checked != enablePDF417
                || checkBoxMaxicode.Checked != enableMaxicode
                || checkBoxMicroPDF417.Checked != enableMicroPDF417
                || checkBoxAztec.Checked != enableAztec)
                return true;

            if (checkBoxPostnet.Checked != enablePostnet
                || checkBoxPlanet.Checked != enablePlanet
                || checkBoxBPO.Checked != enableBPO
                || checkBoxCanadaPost.Checked != enableCanadaPost
                || checkBoxAustraliaPost.Checked != enableAustraliaPost
                || checkBoxJapanPost.Checked != enableJapanPost
                || checkBoxDutchPost.Checked != enableDutchPost
                || checkBoxSwedenPost.Checked != enableSwedenPost
                || checkBoxInfomail.Checked != enableInfomail)
                return true;

            return false;
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Reading is deferred to Load, so a ScannerObject or Show2D_Symbologies value set between
        /// construction and showing is in effect when reading starts.
        /// </summary>
        private void ScannerSettingsForm_Load(object sender, EventArgs e)
        {

            StartReadingScannerSettings();
        }

        /// <summary>
        /// The order of the checks matters. A Cancel result can be turned into OK by the prompt
        /// before the save test, and only one of the save and discard branches can apply to a given
        /// result. With no changes, none of the branches run and the close goes ahead.
        /// </summary>
        private void ScannerSettingsForm_Closing(object sender, CancelEventArgs e)
        {
            //If the barcode reader is scanning for new values, the form
            //shouldn't close yet
            if (!tabControlSymbologies.Visible)
            {
                // Cancelling keeps the form open while a read or save has the overlay up. The user
                // has to close again once the tabs return.
                e.Cancel = true;
                return;
            }

            //Determine if the user modified a settings value
            //and take corresponding action, new settings or discard changes
            if (this.SettingsChanged() == true)
            {
                //If the user closed the form with the close button
                if (this.DialogResult == DialogResult.Cancel)
                {
                    //Ask User if to save changes
                    DialogResult r = MessageBox.Show(ResourceHelper.GetResourceString("ScannerSettingsForm_MessageBox_SaveChanges"),
                     ResourceHelper.GetResourceString("ScannerSettingsForm_MessageBox_Confirmation"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                    // A Yes answer turns the result into OK, so the save branch below runs during
                    // this same close. For example, if Code 39 is unchecked and Escape is pressed,
                    // Yes leads to SaveSymbologyInfo writing only Code39.Enable = false. A No
                    // answer resets the checkboxes and the form closes with Cancel.
                    if (r == DialogResult.Yes)
                        this.DialogResult = DialogResult.OK;
                    else
                        DisplaySymbologyInfo();

                }
                if (this.DialogResult == DialogResult.OK)
                {
                    //Update New Settings
                    Cursor.Current = Cursors.WaitCursor;
                    // The save runs on the UI thread inside the Closing event, so the form stays
                    // open until every changed flag has been written.
                    SaveSymbologyInfo();
                    Cursor.Current = Cursors.Default;
                }
                //Discard Changes and close
                if (this.DialogResult == DialogResult.Abort)
                {
                    // Any reader still running is aborted first, so two reads cannot write the
                    // cache and the checkboxes at once.
                    if (loadingThread != null)
                    {
                        loadingThread.Abort();
                        loadingThread = null;
                    }

                    // The new read replaces the cached values and checkboxes with what the reader
                    // currently holds, which drops the unsaved edits. The close itself is not
                    // cancelled here. It reads on this thread, as the save does: once the form
                    // has closed, a reading thread could no longer reach its window.
                    GetSymbologyInfo();
                }
            }
            
        }

        /// <summary>
        /// KeyPreview is set on the form, so this sees the key before the focused checkbox does.
        /// </summary>
        private void ScannerSettingsForm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Setting Cancel on a modal form closes it, and the close then passes through the
                // Closing handler's prompt for unsaved changes.
                case Keys.Escape:
                    e.Handled = true;
                    this.DialogResult = DialogResult.Cancel;
                    break;
            }
        }

        /// <summary>
        /// Setting Abort closes the modal form, and the Closing handler then discards edits by
        /// reading the reader again.
        /// </summary>
        private void menuItemDiscardAndExit_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Abort;
        }

        /// <summary>
        /// Setting OK closes the modal form, and the Closing handler saves only if some checkbox
        /// differs from the cache.
        /// </summary>
        private void menuItemSaveAndExit_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Used to dispose of any class fields
        /// that may need it
        /// </summary>
        public void Dispose()
        {
            // The thread is aborted before base.Dispose, which calls Dispose(true) on this form,
            // so a running read cannot touch controls that are being disposed.
            if (loadingThread != null)
            {
                loadingThread.Abort();
                loadingThread = null;
            }
            base.Dispose();
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here. The reader object is assigned from
            // outside and is not disposed by this form.
            if (disposing)
            {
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

        /// <summary>
        /// The main menu holds the single Options item, which carries the Discard and Save
        /// commands.
        /// </summary>
        private System.Windows.Forms.MainMenu mainMenu1;
        /// <summary>
        /// Docked Fill over the whole client area, it covers the progress bar and label whenever it
        /// is in front. Its Visible state is the busy signal.
        /// </summary>
        private System.Windows.Forms.TabControl tabControlSymbologies;
        /// <summary>
        /// The three tab pages stay referenced by these fields even while detached, so
        /// Show2D_Symbologies can add them back.
        /// </summary>
        private System.Windows.Forms.TabPage tabPage1D;
        private System.Windows.Forms.TabPage tabPage2D;
        private System.Windows.Forms.TabPage tabPagePostal;
        /// <summary>
        /// Each checkbox is paired with one enable field. The two are compared in SettingsChanged
        /// and synchronized by DisplaySymbologyInfo and SaveSymbologyInfo.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxCodabar;
        private System.Windows.Forms.CheckBox checkBoxCode39;
        private System.Windows.Forms.CheckBox checkBoxCode93;
        private System.Windows.Forms.CheckBox checkBoxCode128;
        private System.Windows.Forms.CheckBox checkBoxUPCA;
        private System.Windows.Forms.CheckBox checkBoxUPCE;
        private System.Windows.Forms.CheckBox checkBoxEAN8;
        private System.Windows.Forms.CheckBox checkBoxEAN13;
        private System.Windows.Forms.CheckBox checkBoxStandard2Of5;
        private System.Windows.Forms.CheckBox checkBoxInterleaved2Of5;
        private System.Windows.Forms.CheckBox checkBoxQRCode;
        private System.Windows.Forms.CheckBox checkBoxDataMatrix;
        private System.Windows.Forms.CheckBox checkBoxPDF417;
        private System.Windows.Forms.CheckBox checkBoxMaxicode;
        private System.Windows.Forms.CheckBox checkBoxMicroPDF417;
        private System.Windows.Forms.CheckBox checkBoxAztec;
        private System.Windows.Forms.CheckBox checkBoxPostnet;
        private System.Windows.Forms.CheckBox checkBoxPlanet;
        private System.Windows.Forms.CheckBox checkBoxBPO;
        private System.Windows.Forms.CheckBox checkBoxCanadaPost;
        private System.Windows.Forms.CheckBox checkBoxAustraliaPost;
        private System.Windows.Forms.CheckBox checkBoxJapanPost;
        private System.Windows.Forms.CheckBox checkBoxDutchPost;
        private System.Windows.Forms.CheckBox checkBoxSwedenPost;
        private System.Windows.Forms.CheckBox checkBoxInfomail;
        private System.Windows.Forms.MenuItem menuItemOptions;
        private System.Windows.Forms.MenuItem menuItemDiscardAndExit;
        private System.Windows.Forms.MenuItem menuItemSaveAndExit;
        /// <summary>
        /// Maximum is 60 in InitializeComponent, so six steps of 10 fill the bar. That matches a
        /// full read with the 2D symbologies shown.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBarWorking;
        /// <summary>
        /// The wait label sits above the progress bar and is moved in front of or behind the tabs
        /// together with it.
        /// </summary>
        private System.Windows.Forms.Label labelWait;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemDiscardAndExit = new System.Windows.Forms.MenuItem();
            this.menuItemSaveAndExit = new System.Windows.Forms.MenuItem();
            this.tabControlSymbologies = new System.Windows.Forms.TabControl();
            this.tabPage1D = new System.Windows.Forms.TabPage();
            this.checkBoxCodabar = new System.Windows.Forms.CheckBox();
            this.checkBoxCode39 = new System.Windows.Forms.CheckBox();
            this.checkBoxCode93 = new System.Windows.Forms.CheckBox();
            this.checkBoxCode128 = new System.Windows.Forms.CheckBox();
            this.checkBoxUPCA = new System.Windows.Forms.CheckBox();
            this.checkBoxUPCE = new System.Windows.Forms.CheckBox();
            this.checkBoxEAN8 = new System.Windows.Forms.CheckBox();
            this.checkBoxEAN13 = new System.Windows.Forms.CheckBox();
            this.checkBoxStandard2Of5 = new System.Windows.Forms.CheckBox();
            this.checkBoxInterleaved2Of5 = new System.Windows.Forms.CheckBox();
            this.tabPage2D = new System.Windows.Forms.TabPage();
            this.checkBoxAztec = new System.Windows.Forms.CheckBox();
            this.checkBoxMicroPDF417 = new System.Windows.Forms.CheckBox();
            this.checkBoxMaxicode = new System.Windows.Forms.CheckBox();
            this.checkBoxDataMatrix = new System.Windows.Forms.CheckBox();
            this.checkBoxPDF417 = new System.Windows.Forms.CheckBox();
            this.checkBoxQRCode = new System.Windows.Forms.CheckBox();
            this.tabPagePostal = new System.Windows.Forms.TabPage();
            this.checkBoxInfomail = new System.Windows.Forms.CheckBox();
            this.checkBoxSwedenPost = new System.Windows.Forms.CheckBox();
            this.checkBoxJapanPost = new System.Windows.Forms.CheckBox();
            this.checkBoxDutchPost = new System.Windows.Forms.CheckBox();
            this.checkBoxAustraliaPost = new System.Windows.Forms.CheckBox();
            this.checkBoxCanadaPost = new System.Windows.Forms.CheckBox();
            this.checkBoxPlanet = new System.Windows.Forms.CheckBox();
            this.checkBoxBPO = new System.Windows.Forms.CheckBox();
            this.checkBoxPostnet = new System.Windows.Forms.CheckBox();
            this.progressBarWorking = new System.Windows.Forms.ProgressBar();
            this.labelWait = new System.Windows.Forms.Label();
            this.tabControlSymbologies.SuspendLayout();
            this.tabPage1D.SuspendLayout();
            this.tabPage2D.SuspendLayout();
            this.tabPagePostal.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOptions);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.MenuItems.Add(this.menuItemDiscardAndExit);
            this.menuItemOptions.MenuItems.Add(this.menuItemSaveAndExit);
            this.menuItemOptions.Text = "Options";
            // 
            // menuItemDiscardAndExit
            // 
            this.menuItemDiscardAndExit.Text = "Discard Changes and Exit";
            this.menuItemDiscardAndExit.Click += new System.EventHandler(this.menuItemDiscardAndExit_Click);
            // 
            // menuItemSaveAndExit
            // 
            this.menuItemSaveAndExit.Text = "Save Changes and Exit";
            this.menuItemSaveAndExit.Click += new System.EventHandler(this.menuItemSaveAndExit_Click);
            // 
            // tabControlSymbologies
            // 
            this.tabControlSymbologies.Controls.Add(this.tabPage1D);
            this.tabControlSymbologies.Controls.Add(this.tabPage2D);
            this.tabControlSymbologies.Controls.Add(this.tabPagePostal);
            this.tabControlSymbologies.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlSymbologies.Location = new System.Drawing.Point(0, 0);
            this.tabControlSymbologies.Name = "tabControlSymbologies";
            this.tabControlSymbologies.SelectedIndex = 0;
            this.tabControlSymbologies.Size = new System.Drawing.Size(240, 268);
            this.tabControlSymbologies.TabIndex = 18;
            // 
            // tabPage1D
            // 
            this.tabPage1D.Controls.Add(this.checkBoxCodabar);
            this.tabPage1D.Controls.Add(this.checkBoxCode39);
            this.tabPage1D.Controls.Add(this.checkBoxCode93);
            this.tabPage1D.Controls.Add(this.checkBoxCode128);
            this.tabPage1D.Controls.Add(this.checkBoxUPCA);
            this.tabPage1D.Controls.Add(this.checkBoxUPCE);
            this.tabPage1D.Controls.Add(this.checkBoxEAN8);
            this.tabPage1D.Controls.Add(this.checkBoxEAN13);
            this.tabPage1D.Controls.Add(this.checkBoxStandard2Of5);
            this.tabPage1D.Controls.Add(this.checkBoxInterleaved2Of5);
            this.tabPage1D.Location = new System.Drawing.Point(0, 0);
            this.tabPage1D.Name = "tabPage1D";
            this.tabPage1D.Size = new System.Drawing.Size(240, 245);
            this.tabPage1D.Text = "1D";
            // 
            // checkBoxCodabar
            // 
            this.checkBoxCodabar.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxCodabar.Location = new System.Drawing.Point(8, 7);
            this.checkBoxCodabar.Name = "checkBoxCodabar";
            this.checkBoxCodabar.Size = new System.Drawing.Size(110, 22);
            this.checkBoxCodabar.TabIndex = 0;
            this.checkBoxCodabar.Text = "Codabar";
            // 
            // checkBoxCode39
            // 
            this.checkBoxCode39.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxCode39.Location = new System.Drawing.Point(124, 7);
            this.checkBoxCode39.Name = "checkBoxCode39";
            this.checkBoxCode39.Size = new System.Drawing.Size(110, 22);
            this.checkBoxCode39.TabIndex = 1;
            this.checkBoxCode39.Text = "Code 39";
            // 
            // checkBoxCode93
            // 
            this.checkBoxCode93.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxCode93.Location = new System.Drawing.Point(8, 35);
            this.checkBoxCode93.Name = "checkBoxCode93";
            this.checkBoxCode93.Size = new System.Drawing.Size(110, 22);
            this.checkBoxCode93.TabIndex = 2;
            this.checkBoxCode93.Text = "Code 93";
            // 
            // checkBoxCode128
            // 
            this.checkBoxCode128.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxCode128.Location = new System.Drawing.Point(124, 35);
            this.checkBoxCode128.Name = "checkBoxCode128";
            this.checkBoxCode128.Size = new System.Drawing.Size(110, 22);
            this.checkBoxCode128.TabIndex = 3;
            this.checkBoxCode128.Text = "Code 128";
            // 
            // checkBoxUPCA
            // 
            this.checkBoxUPCA.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxUPCA.Location = new System.Drawing.Point(8, 63);
            this.checkBoxUPCA.Name = "checkBoxUPCA";
            this.checkBoxUPCA.Size = new System.Drawing.Size(110, 22);
            this.checkBoxUPCA.TabIndex = 4;
            this.checkBoxUPCA.Text = "UPC A";
            // 
            // checkBoxUPCE
            // 
            this.checkBoxUPCE.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxUPCE.Location = new System.Drawing.Point(124, 63);
            this.checkBoxUPCE.Name = "checkBoxUPCE";
            this.checkBoxUPCE.Size = new System.Drawing.Size(110, 22);
            this.checkBoxUPCE.TabIndex = 5;
            this.checkBoxUPCE.Text = "UPC E";
            // 
            // checkBoxEAN8
            // 
            this.checkBoxEAN8.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxEAN8.Location = new System.Drawing.Point(8, 91);
            this.checkBoxEAN8.Name = "checkBoxEAN8";
            this.checkBoxEAN8.Size = new System.Drawing.Size(110, 22);
            this.checkBoxEAN8.TabIndex = 6;
            this.checkBoxEAN8.Text = "EAN 8";
            // 
            // checkBoxEAN13
            // 
            this.checkBoxEAN13.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxEAN13.Location = new System.Drawing.Point(124, 91);
            this.checkBoxEAN13.Name = "checkBoxEAN13";
            this.checkBoxEAN13.Size = new System.Drawing.Size(110, 22);
            this.checkBoxEAN13.TabIndex = 7;
            this.checkBoxEAN13.Text = "EAN 13";
            // 
            // checkBoxStandard2Of5
            // 
            this.checkBoxStandard2Of5.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxStandard2Of5.Location = new System.Drawing.Point(8, 119);
            this.checkBoxStandard2Of5.Name = "checkBoxStandard2Of5";
            this.checkBoxStandard2Of5.Size = new System.Drawing.Size(226, 22);
            this.checkBoxStandard2Of5.TabIndex = 8;
            this.checkBoxStandard2Of5.Text = "Standard 2 of 5";
            // 
            // checkBoxInterleaved2Of5
            // 
            this.checkBoxInterleaved2Of5.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxInterleaved2Of5.Location = new System.Drawing.Point(8, 144);
            this.checkBoxInterleaved2Of5.Name = "checkBoxInterleaved2Of5";
            this.checkBoxInterleaved2Of5.Size = new System.Drawing.Size(226, 22);
            this.checkBoxInterleaved2Of5.TabIndex = 9;
            this.checkBoxInterleaved2Of5.Text = "Interleaved 2 of 5";
            // 
            // tabPage2D
            // 
            this.tabPage2D.Controls.Add(this.checkBoxAztec);
            this.tabPage2D.Controls.Add(this.checkBoxMicroPDF417);
            this.tabPage2D.Controls.Add(this.checkBoxMaxicode);
            this.tabPage2D.Controls.Add(this.checkBoxDataMatrix);
            this.tabPage2D.Controls.Add(this.checkBoxPDF417);
            this.tabPage2D.Controls.Add(this.checkBoxQRCode);
            this.tabPage2D.Location = new System.Drawing.Point(0, 0);
            this.tabPage2D.Name = "tabPage2D";
            this.tabPage2D.Size = new System.Drawing.Size(232, 242);
            this.tabPage2D.Text = "2D";
            // 
            // checkBoxAztec
            // 
            this.checkBoxAztec.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxAztec.Location = new System.Drawing.Point(120, 63);
            this.checkBoxAztec.Name = "checkBoxAztec";
            this.checkBoxAztec.Size = new System.Drawing.Size(110, 22);
            this.checkBoxAztec.TabIndex = 5;
            this.checkBoxAztec.Text = "Aztec";
            // 
            // checkBoxMicroPDF417
            // 
            this.checkBoxMicroPDF417.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxMicroPDF417.Location = new System.Drawing.Point(4, 63);
            this.checkBoxMicroPDF417.Name = "checkBoxMicroPDF417";
            this.checkBoxMicroPDF417.Size = new System.Drawing.Size(110, 22);
            this.checkBoxMicroPDF417.TabIndex = 4;
            this.checkBoxMicroPDF417.Text = "Micro PDF417";
            // 
            // checkBoxMaxicode
            // 
            this.checkBoxMaxicode.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxMaxicode.Location = new System.Drawing.Point(120, 35);
            this.checkBoxMaxicode.Name = "checkBoxMaxicode";
            this.checkBoxMaxicode.Size = new System.Drawing.Size(110, 22);
            this.checkBoxMaxicode.TabIndex = 3;
            this.checkBoxMaxicode.Text = "Maxicode";
            // 
            // checkBoxDataMatrix
            // 
            this.checkBoxDataMatrix.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxDataMatrix.Location = new System.Drawing.Point(120, 7);
            this.checkBoxDataMatrix.Name = "checkBoxDataMatrix";
            this.checkBoxDataMatrix.Size = new System.Drawing.Size(110, 22);
            this.checkBoxDataMatrix.TabIndex = 1;
            this.checkBoxDataMatrix.Text = "Data Matrix";
            // 
            // checkBoxPDF417
            // 
            this.checkBoxPDF417.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxPDF417.Location = new System.Drawing.Point(4, 35);
            this.checkBoxPDF417.Name = "checkBoxPDF417";
            this.checkBoxPDF417.Size = new System.Drawing.Size(110, 22);
            this.checkBoxPDF417.TabIndex = 2;
            this.checkBoxPDF417.Text = "PDF417";
            // 
            // checkBoxQRCode
            // 
            this.checkBoxQRCode.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxQRCode.Location = new System.Drawing.Point(4, 7);
            this.checkBoxQRCode.Name = "checkBoxQRCode";
            this.checkBoxQRCode.Size = new System.Drawing.Size(110, 22);
            this.checkBoxQRCode.TabIndex = 0;
            this.checkBoxQRCode.Text = "QR Code";
            // 
            // tabPagePostal
            // 
            this.tabPagePostal.Controls.Add(this.checkBoxInfomail);
            this.tabPagePostal.Controls.Add(this.checkBoxSwedenPost);
            this.tabPagePostal.Controls.Add(this.checkBoxJapanPost);
            this.tabPagePostal.Controls.Add(this.checkBoxDutchPost);
            this.tabPagePostal.Controls.Add(this.checkBoxAustraliaPost);
            this.tabPagePostal.Controls.Add(this.checkBoxCanadaPost);
            this.tabPagePostal.Controls.Add(this.checkBoxPlanet);
            this.tabPagePostal.Controls.Add(this.checkBoxBPO);
            this.tabPagePostal.Controls.Add(this.checkBoxPostnet);
            this.tabPagePostal.Location = new System.Drawing.Point(0, 0);
            this.tabPagePostal.Name = "tabPagePostal";
            this.tabPagePostal.Size = new System.Drawing.Size(232, 242);
            this.tabPagePostal.Text = "Postal";
            // 
            // checkBoxInfomail
            // 
            this.checkBoxInfomail.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxInfomail.Location = new System.Drawing.Point(4, 119);
            this.checkBoxInfomail.Name = "checkBoxInfomail";
            this.checkBoxInfomail.Size = new System.Drawing.Size(110, 22);
            this.checkBoxInfomail.TabIndex = 8;
            this.checkBoxInfomail.Text = "Infomail";
            // 
            // checkBoxSwedenPost
            // 
            this.checkBoxSwedenPost.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxSwedenPost.Location = new System.Drawing.Point(120, 91);
            this.checkBoxSwedenPost.Name = "checkBoxSwedenPost";
            this.checkBoxSwedenPost.Size = new System.Drawing.Size(110, 22);
            this.checkBoxSwedenPost.TabIndex = 7;
            this.checkBoxSwedenPost.Text = "SwedenPost";
            // 
            // checkBoxJapanPost
            // 
            this.checkBoxJapanPost.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxJapanPost.Location = new System.Drawing.Point(120, 63);
            this.checkBoxJapanPost.Name = "checkBoxJapanPost";
            this.checkBoxJapanPost.Size = new System.Drawing.Size(110, 22);
            this.checkBoxJapanPost.TabIndex = 5;
            this.checkBoxJapanPost.Text = "JapanPost";
            // 
            // checkBoxDutchPost
            // 
            this.checkBoxDutchPost.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxDutchPost.Location = new System.Drawing.Point(4, 91);
            this.checkBoxDutchPost.Name = "checkBoxDutchPost";
            this.checkBoxDutchPost.Size = new System.Drawing.Size(110, 22);
            this.checkBoxDutchPost.TabIndex = 6;
            this.checkBoxDutchPost.Text = "DutchPost";
            // 
            // checkBoxAustraliaPost
            // 
            this.checkBoxAustraliaPost.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxAustraliaPost.Location = new System.Drawing.Point(4, 63);
            this.checkBoxAustraliaPost.Name = "checkBoxAustraliaPost";
            this.checkBoxAustraliaPost.Size = new System.Drawing.Size(110, 22);
            this.checkBoxAustraliaPost.TabIndex = 4;
            this.checkBoxAustraliaPost.Text = "AustraliaPost";
            // 
            // checkBoxCanadaPost
            // 
            this.checkBoxCanadaPost.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxCanadaPost.Location = new System.Drawing.Point(120, 35);
            this.checkBoxCanadaPost.Name = "checkBoxCanadaPost";
            this.checkBoxCanadaPost.Size = new System.Drawing.Size(110, 22);
            this.checkBoxCanadaPost.TabIndex = 3;
            this.checkBoxCanadaPost.Text = "CanadaPost";
            // 
            // checkBoxPlanet
            // 
            this.checkBoxPlanet.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxPlanet.Location = new System.Drawing.Point(120, 7);
            this.checkBoxPlanet.Name = "checkBoxPlanet";
            this.checkBoxPlanet.Size = new System.Drawing.Size(110, 22);
            this.checkBoxPlanet.TabIndex = 1;
            this.checkBoxPlanet.Text = "Planet";
            // 
            // checkBoxBPO
            // 
            this.checkBoxBPO.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxBPO.Location = new System.Drawing.Point(4, 35);
            this.checkBoxBPO.Name = "checkBoxBPO";
            this.checkBoxBPO.Size = new System.Drawing.Size(110, 22);
            this.checkBoxBPO.TabIndex = 2;
            this.checkBoxBPO.Text = "BPO";
            // 
            // checkBoxPostnet
            // 
            this.checkBoxPostnet.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkBoxPostnet.Location = new System.Drawing.Point(4, 7);
            this.checkBoxPostnet.Name = "checkBoxPostnet";
            this.checkBoxPostnet.Size = new System.Drawing.Size(110, 22);
            this.checkBoxPostnet.TabIndex = 0;
            this.checkBoxPostnet.Text = "Postnet";
            // 
            // progressBarWorking
            // 
            this.progressBarWorking.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.progressBarWorking.Location = new System.Drawing.Point(60, 60);
            this.progressBarWorking.Maximum = 60;
            this.progressBarWorking.Name = "progressBarWorking";
            this.progressBarWorking.Size = new System.Drawing.Size(120, 30);
            // 
            // labelWait
            // 
            this.labelWait.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelWait.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelWait.Location = new System.Drawing.Point(28, 13);
            this.labelWait.Name = "labelWait";
            this.labelWait.Size = new System.Drawing.Size(185, 45);
            this.labelWait.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ScannerSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.tabControlSymbologies);
            this.Controls.Add(this.progressBarWorking);
            this.Controls.Add(this.labelWait);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "ScannerSettingsForm";
            this.Text = "Settings - Scanning";
            this.Load += new System.EventHandler(this.ScannerSettingsForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ScannerSettingsForm_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ScannerSettingsForm_KeyDown);
            this.tabControlSymbologies.ResumeLayout(false);
            this.tabPage1D.ResumeLayout(false);
            this.tabPage2D.ResumeLayout(false);
            this.tabPagePostal.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        #region Implementation of IModal interface

        /// <summary>
        /// This explicit implementation forwards to Form.ShowDialog. Inside it, the simple call
        /// resolves to the inherited public method rather than to this member, so it does not
        /// recurse.
        /// </summary>
        DialogResult Intermec.Components.IModal.ShowDialog()
        {
            return this.ShowDialog();
        }

        #endregion



    }
}
