/*
 * Shows the QuickScan screen, where the user picks one of four orientation modes and the barcode
 * scanner is switched on or off as position reports arrive. Choosing a mode in the combo box swaps
 * the images and instruction text and sets DesiredMode, which notifies DesiredModeChanged
 * subscribers. Callers feed position through IsInDesiredMode and the scanner through
 * BarcodeScanner. Each position report and each barcode read goes through UpdateScanner, which
 * applies the rule for the current mode. While the About handler runs, the scanner is held off and
 * updates are ignored.
 */
using System;
using System.Windows.Forms;

namespace SensorComponent.QuickScan
{
    public partial class QuickScanForm : Form, IQuickScanView, IOrientationModeAwareView, IDisposableView, IRequestAbout
    {
        /// <summary>
        /// Each array holds the two instruction lines for one mode: index 0 goes to lblInstruction1
        /// and index 1 to lblInstruction2.
        /// </summary>
        private string[] holsterText = new string[2];
        private string[] pocketText = new string[2];
        private string[] levelText = new string[2];
        private string[] motionText = new string[2];
        private Intermec.Components.UI.AlphaImage normalScan, motionScan, holsterImage, pocketImage, levelImage, motionImage;
        private Intermec.DataCollection.BarcodeReader scanner;
        private OrientationMode desired;
        /// <summary>
        /// These localized mode names are both the combo box entries and the keys the selection
        /// handler compares against, so they must stay distinct or the earlier branch wins.
        /// </summary>
        private string holsterName = String.Empty;
        private string pocketName = String.Empty;
        private string levelName = String.Empty;
        private string motionName = String.Empty;
        private int lastChange; // TS for last scanner toggle.
        /// <summary>
        /// Null until the first position report;
        /// UpdateScanner does nothing while null.
        /// </summary>
        private bool?   lastInDesired = null;
        private int motionDelay_MS = 1000;  // time to wait before stopping a scan event in Motion mode.

        /// <summary>
        /// Set only while the About handler runs; while it is true, UpdateScanner leaves the
        /// scanner alone.
        /// </summary>
        private bool showingAboutScreen = false;
        /// <summary>
        /// Stays null until DisplayAboutButton is first set, and the getter reads null as false.
        /// </summary>
        private bool? aboutAvailable = null;

        private Action desiredModeChangedHandler;     // Handlers for when the desired mode changes.
        private Action requestAboutHandler;     // Handlers for when about is requested.
        /// <summary>
        /// Evaluated once when the form is built; when true, UpdateScanner switches the scanner off
        /// before applying the mode's state.
        /// </summary>
        private bool isCN50 = (Intermec.Components.HardwareInfo.DeviceType == 17);

        /// <summary>
        /// Maintains Standard QuickScan View.
        /// </summary>
        public QuickScanForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it overwrites the designer's placeholder
            // texts and needs the controls to exist.
            InitializeControls();
        }

        private void InitializeControls()
        {
            this.BackColor = Intermec.Components.UI.Default.BackColor;
            this.ForeColor = Intermec.Components.UI.Default.ForeColor;

            lblInstruction1.ForeColor = this.ForeColor;
            lblInstruction2.ForeColor = this.ForeColor;
            lblInstructions.ForeColor = this.ForeColor;
            lblSelect.ForeColor = this.ForeColor;
            pnlDivider.BackColor = this.ForeColor;

            FeaturesDemoComponents.ResourceHelper.ComponentName = "Sensor";
            this.normalScan = ResourceAssistant.GetAlphaImage("QuickScan_ScanningImage");
            this.motionScan = ResourceAssistant.GetAlphaImage("QuickScan_ScanningInMotionImage");
            this.holsterImage = ResourceAssistant.GetAlphaImage("QuickScan_HolsterImage");
            this.pocketImage = ResourceAssistant.GetAlphaImage("QuickScan_PocketImage");
            this.levelImage = ResourceAssistant.GetAlphaImage("QuickScan_LevelImage");
            this.motionImage = ResourceAssistant.GetAlphaImage("QuickScan_MotionImage");

            this.holsterText[0] = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Instructions_Holster1");
            this.holsterText[1] = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Instructions_Holster2");
            this.pocketText[0] = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Instructions_Pocket1");
            this.pocketText[1] = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Instructions_Pocket2");
            this.levelText[0] = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Instructions_Level1");
            this.levelText[1] = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Instructions_Level2");
            this.motionText[0] = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Instructions_Motion1");
            this.motionText[1] = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Instructions_Motion2");

            this.holsterName = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Mode_Holster");
            this.pocketName = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Mode_Pocket");
            this.levelName = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Mode_Level");
            this.motionName = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Mode_Motion");

            this.miMenu.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Menu_Menu");
            this.miAbout.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Menu_About");
            this.miExit.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Menu_Exit");

            this.lblInstructions.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Label_Instructions");
            this.lblSelect.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Label_Select");

            // The localized title replaces the designer's Name, so IRequestAbout.Name returns this
            // title.
            this.Text = this.Name = FeaturesDemoComponents.ResourceHelper.GetResourceString("QuickScan_Title");
            // Items are added in the same order as the branches in
            // cmbOrientation_SelectedIndexChanged: holster, pocket, level, motion.
            this.cmbOrientation.Items.Add(this.holsterName);
            this.cmbOrientation.Items.Add(this.pocketName);
            this.cmbOrientation.Items.Add(this.levelName);
            this.cmbOrientation.Items.Add(this.motionName);

            // Selecting the first item raises SelectedIndexChanged, which shows the holster images
            // and text and sets DesiredMode to Holster. No outside handler can be attached yet, so
            // nobody is notified here.
            this.cmbOrientation.SelectedIndex = 0;
        }

        /// <summary>
        /// Turns the scanner on or off, depending upon the current settings for
        /// what constitues an acceptable state.
        /// </summary>
        private void UpdateScanner()
        {
            // Does nothing before the first position report, without a scanner, or while About is
            // shown; in those cases the scanner keeps whatever state it had.
            if (!showingAboutScreen && scanner != null && lastInDesired.HasValue)
            {
                // Every update first switches the scanner off here. The branch below then sets the
                // final state, except the Motion wait case, which assigns nothing, so the scanner
                // stays off.
                if (isCN50) scanner.ScannerOn = false;

                // In Level mode the scanner is on exactly while the device is in the desired
                // position.
                if (DesiredMode == OrientationMode.Level)
                {
                    // In level mode, we have to respond to every scan.
                    scanner.ScannerOn = lastInDesired.Value;
                }
                else if (DesiredMode == OrientationMode.Motion)
                {
                    // In motion mode, the "moving" AND "not-moving" states both cause scans to happen.
                    // However, if the objet is moving, then we want the scans to end a while after the object stops moving. 
                    if (lastChange + this.motionDelay_MS < Environment.TickCount || lastInDesired.Value)
                    {
                        // Reached when the device is moving or when more than motionDelay_MS has
                        // passed since lastChange. For example, with lastChange 10000 and a delay
                        // of 1000, a still report at tick 10600 leaves the scanner on, and a later
                        // call at 11200 turns it off.
                        scanner.ScannerOn = lastInDesired.Value;
                        // Restamped on every applied update, including each moving report, so the
                        // delay counts from the latest one rather than from the first.
                        lastChange = Environment.TickCount;
                    }
                    else
                    {
                        // don't turn it off yet! the state stays, so that a later read turns it off once the delay has passed.
                    }
                }
                else
                {
                    // Pocket or Holster mode turns scanner off when device is in desired position.
                    scanner.ScannerOn = !lastInDesired.Value;
                }
            }
        }

        /// <summary>
        /// Maps the chosen text back to a mode by comparing it with the localized names; text
        /// matching none of them changes nothing. Each branch sets the images and text before
        /// DesiredMode, so the screen is already updated when DesiredModeChanged fires.
        /// </summary>
        private void cmbOrientation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (String.Compare(this.cmbOrientation.SelectedItem.ToString(),holsterName) == 0)
            {
                this.pbScan.AlphaImage = this.normalScan;
                this.pbStart.AlphaImage = this.holsterImage;
                this.lblInstruction1.Text = this.holsterText[0];
                this.lblInstruction2.Text = this.holsterText[1];
                DesiredMode = OrientationMode.Holster;
            }
            else if (String.Compare(this.cmbOrientation.SelectedItem.ToString(),pocketName) == 0)
            {
                this.pbScan.AlphaImage = this.normalScan;
                this.pbStart.AlphaImage = this.pocketImage;
                this.lblInstruction1.Text = this.pocketText[0];
                this.lblInstruction2.Text = this.pocketText[1];
                DesiredMode = OrientationMode.Pocket;
            }
            else if (String.Compare(this.cmbOrientation.SelectedItem.ToString(),this.levelName) == 0)
            {
                this.pbScan.AlphaImage = this.normalScan;
                this.pbStart.AlphaImage = this.levelImage;
                this.lblInstruction1.Text = this.levelText[0];
                this.lblInstruction2.Text = this.levelText[1];
                DesiredMode = OrientationMode.Level;
            }
            else if (String.Compare(this.cmbOrientation.SelectedItem.ToString(),this.motionName) == 0)
            {
                // Only Motion uses the motion scanning image; the other three modes share
                // normalScan.
                this.pbScan.AlphaImage = this.motionScan;
                this.pbStart.AlphaImage = this.motionImage;
                this.lblInstruction1.Text = this.motionText[0];
                this.lblInstruction2.Text = this.motionText[1];
                DesiredMode = OrientationMode.Motion;
            }
        }

        private void miAbout_Click(object sender, EventArgs e)
        {
            // Show the about window.

            if (this.requestAboutHandler != null)
            {
                // Nothing happens when no one handles RequestAbout. The flag blocks UpdateScanner,
                // so reads or position reports arriving while the handler runs cannot turn the
                // scanner back on.
                showingAboutScreen = true;
                if (scanner != null)
                    scanner.ScannerOn = false;

                this.requestAboutHandler();

                // Cleared only after the handler returns; UpdateScanner then restores the state
                // from the last position report.
                showingAboutScreen = false;
                UpdateScanner();
            }
            
        }
        private void miExit_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it was shown with ShowDialog and returns
            // OK to the caller.
            this.DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// Each read re-evaluates the scanner. This is how a pending Motion-mode turn-off takes
        /// effect once the delay has passed.
        /// </summary>
        private void scanner_BarcodeRead(object sender, Intermec.DataCollection.BarcodeReadEventArgs bre)
        {
            UpdateScanner();
        }

        protected override void OnActivated(EventArgs e)
        {
            // Resets the cursor when the form comes to the front, clearing any wait cursor.
            Cursor.Current = Cursors.Default;
            base.OnActivated(e);
        }
        
        //implementations for interfaces
        #region interface implementation
        public Intermec.DataCollection.BarcodeReader BarcodeScanner
        {
            set
            {
                // The old scanner is switched off and unhooked before being replaced, so it no
                // longer drives this form. The new one keeps its current ScannerOn state until the
                // next update.
                if (scanner != null)
                {
                    scanner.ScannerOn = false;
                    scanner.BarcodeRead -= new Intermec.DataCollection.BarcodeReadEventHandler(scanner_BarcodeRead);
                }
                scanner = value;
                if (scanner != null)
                {
                    scanner.BarcodeRead += new Intermec.DataCollection.BarcodeReadEventHandler(scanner_BarcodeRead);                    
                }
            }
            get { return scanner; }
        }
        public OrientationMode DesiredMode
        {
            get { return this.desired; }
            set
            {
                // Assigning the current mode again raises no event.
                if (desired != value)
                {
                    this.desired = value;
                    if (this.desiredModeChangedHandler != null) this.desiredModeChangedHandler();                    
                }                
            }
        }
        public bool IsInDesiredMode
        {
            set
            {
                // Stored before UpdateScanner, which reads it.
                lastInDesired = value;
                UpdateScanner();
            }
            get
            {
                // Reads as false until the first report arrives.
                return lastInDesired.HasValue && lastInDesired.Value;
            }
        }
        public event Action DesiredModeChanged
        {
            add { this.desiredModeChangedHandler += value; }
            remove { this.desiredModeChangedHandler -= value; }
        }
        /// <summary>
        /// Event raised when the model requests the About page to display.
        /// </summary>
        public event Action RequestAbout
        {
            add { this.requestAboutHandler += value; }
            remove { this.requestAboutHandler -= value; }
        }
        /// <summary>
        /// Property to display the Menu item About when possible and not when not to.
        /// </summary>
        public bool DisplayAboutButton
        {
            set
            {
                aboutAvailable = value;
                // Enabling rebuilds the submenu as About, then Exit, so About stays first.
                // Disabling removes only About and leaves Exit.
                if (value && !miMenu.MenuItems.Contains(this.miAbout))
                {
                    miMenu.MenuItems.Clear();
                    miMenu.MenuItems.Add(miAbout);
                    miMenu.MenuItems.Add(miExit);
                }
                else if (!value && miMenu.MenuItems.Contains(this.miAbout))
                {
                    miMenu.MenuItems.Remove(this.miAbout);
                }
            }
            get { return aboutAvailable != null && (bool)aboutAvailable; }
        }
        string IRequestAbout.Name
        {
            get
            {
                return base.Name;
            }
        }
        #endregion
        #region IDisposableView Members
        void IDisposableView.Show()
        {
            this.Show();
        }
        void IDisposableView.Hide()
        {
            this.Hide();
        }
        #endregion
        #region IModal Members
        DialogResult Intermec.Components.IModal.ShowDialog()
        {
            // Runs the form modally until miExit_Click sets OK or the form is closed.
            return this.ShowDialog();
        }
        #endregion
    }
}
