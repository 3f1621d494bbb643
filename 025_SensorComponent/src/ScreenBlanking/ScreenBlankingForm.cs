/*
 * Blanks the display according to the device's orientation. The user picks one of five modes, and
 * the form shows that mode's picture and instructions and publishes it as DesiredMode. Outside
 * code reports back through IsInDesiredMode, and UpdateBacklight then drives DisplayControl. In
 * Holster, Pocket, Level and Dock the display goes off while the device is in the mode; in Motion
 * it follows the report, switching off only after three seconds have passed since the last change.
 * While the About screen is open, blanking is suspended, and the last report is applied again
 * afterwards.
 */
using System;
using System.Windows.Forms;

using Intermec.Components;
using Intermec.Components.UI;
using FeaturesDemoComponents;


namespace SensorComponent.ScreenBlanking
{
	public class ScreenBlankingForm: Form, IScreenBlankingView, IOrientationModeAwareView, IDisposableView, IModal, IRequestAbout
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblSelect;
		private System.Windows.Forms.ComboBox cmbOrientation;
		private System.Windows.Forms.Label lblInstructions;
		private System.Windows.Forms.Label lblInstruction1;
		private Intermec.Components.UI.AlphaPictureBox pbStart;
		private System.Windows.Forms.Panel pnlDivider;
		private System.Windows.Forms.Label lblInstruction2;
		private System.Windows.Forms.MenuItem miMenu;
		private System.Windows.Forms.MenuItem miAbout;
		private System.Windows.Forms.MenuItem miExit;
		private System.Windows.Forms.MenuItem miEmpty;
		
		#region Constructor and Destructor
		public ScreenBlankingForm()
		{
			// InitializeControls reads and fills the designer's controls, so it must run after
			// InitializeComponent.
			InitializeComponent();
			InitializeControls();
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miMenu = new System.Windows.Forms.MenuItem();
			this.miAbout = new System.Windows.Forms.MenuItem();
			this.miExit = new System.Windows.Forms.MenuItem();
			this.lblSelect = new System.Windows.Forms.Label();
			this.cmbOrientation = new System.Windows.Forms.ComboBox();
			this.lblInstructions = new System.Windows.Forms.Label();
			this.lblInstruction1 = new System.Windows.Forms.Label();
			this.pbStart = new Intermec.Components.UI.AlphaPictureBox();
			this.pnlDivider = new System.Windows.Forms.Panel();
			this.lblInstruction2 = new System.Windows.Forms.Label();
			this.miEmpty = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.pbStart)).BeginInit();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.miEmpty);
			this.mainMenu1.MenuItems.Add(this.miMenu);
			// 
			// miMenu
			// 
			this.miMenu.MenuItems.Add(this.miAbout);
			this.miMenu.MenuItems.Add(this.miExit);
			this.miMenu.Text = "menu";
			// 
			// miAbout
			// 
			this.miAbout.Text = "about";
			this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
			// 
			// miExit
			// 
			this.miExit.Text = "exit";
			this.miExit.Click += new System.EventHandler(this.miExit_Click);
			// 
			// lblSelect
			// 
			this.lblSelect.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.lblSelect.Location = new System.Drawing.Point(3, 3);
			this.lblSelect.Name = "lblSelect";
			this.lblSelect.Size = new System.Drawing.Size(82, 20);
			this.lblSelect.Text = "select";
			this.lblSelect.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cmbOrientation
			// 
			this.cmbOrientation.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.cmbOrientation.Location = new System.Drawing.Point(91, 3);
			this.cmbOrientation.Name = "cmbOrientation";
			this.cmbOrientation.Size = new System.Drawing.Size(146, 25);
			this.cmbOrientation.TabIndex = 1;
			this.cmbOrientation.SelectedIndexChanged += new System.EventHandler(this.cmbOrientation_SelectedIndexChanged);
			// 
			// lblInstructions
			// 
			this.lblInstructions.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.lblInstructions.Location = new System.Drawing.Point(3, 40);
			this.lblInstructions.Name = "lblInstructions";
			this.lblInstructions.Size = new System.Drawing.Size(88, 20);
			this.lblInstructions.Text = "instructions";
			// 
			// lblInstruction1
			// 
            this.lblInstruction1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.lblInstruction1.Location = new System.Drawing.Point(3, 68);
			this.lblInstruction1.Name = "lblInstruction1";
			this.lblInstruction1.Size = new System.Drawing.Size(127, 75);
			this.lblInstruction1.Text = "First";
			// 
			// pbStart
			// 
			this.pbStart.Location = new System.Drawing.Point(142, 52);
			this.pbStart.Name = "pbStart";
			this.pbStart.Size = new System.Drawing.Size(95, 95);
			this.pbStart.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// pnlDivider
			// 
			this.pnlDivider.Location = new System.Drawing.Point(0, 159);
			this.pnlDivider.Name = "pnlDivider";
			this.pnlDivider.Size = new System.Drawing.Size(240, 1);
			// 
			// lblInstruction2
			// 
            this.lblInstruction2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.lblInstruction2.Location = new System.Drawing.Point(3, 186);
			this.lblInstruction2.Name = "lblInstruction2";
			this.lblInstruction2.Size = new System.Drawing.Size(200, 75);
			this.lblInstruction2.Text = "Second";
			// 
			// miEmpty
			// 
			this.miEmpty.Text = " ";
			// 
			// ScreenBlankingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lblInstruction2);
			this.Controls.Add(this.pbStart);
			this.Controls.Add(this.pnlDivider);
			this.Controls.Add(this.lblInstruction1);
			this.Controls.Add(this.lblInstructions);
			this.Controls.Add(this.cmbOrientation);
			this.Controls.Add(this.lblSelect);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "ScreenBlankingForm";
			this.Text = "QuickScanForm";
			((System.ComponentModel.ISupportInitialize)(this.pbStart)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

        #region Custom Form Code
        private string holsterName = string.Empty;
        /// <summary>
        /// Each mode has two instruction strings: index 0 goes to the upper label beside the
        /// picture, index 1 to the lower label below the divider.
        /// </summary>
        private string[] holsterText = new string[2];
        private string pocketName = string.Empty;
        private string[] pocketText = new string[2];
        private string levelName = string.Empty;
        private string[] levelText = new string[2];
        private string motionName = string.Empty;
        private string[] motionText = new string[2];
        private string dockName = string.Empty;
        private string[] dockText = new string[2];

        private AlphaImage holsterImage;
        private AlphaImage pocketImage;
        private AlphaImage levelImage;
        private AlphaImage motionImage;
        private AlphaImage dockImage;

        /// <summary>
        /// Stays null until assigned from outside; while it is null, reports are stored but nothing
        /// reaches the display.
        /// </summary>
        private IBlankScreen displayControl;
        private OrientationMode desired;
        /// <summary>
        /// Latest in-mode report. Null means there has been none since the mode changed, or a
        /// Motion turn-off was held back, so the next report is applied even if it repeats the last
        /// one.
        /// </summary>
        private bool? lastInDesired = null;
        /// <summary>
        /// Environment.TickCount in milliseconds when the mode was chosen or when the display was
        /// last switched in Motion mode.
        /// </summary>
        private int lastChange;
        /// <summary>
        /// How long Motion mode waits after the last change before turning the display off.
        /// </summary>
        private int motionDelay_MS = 3000;
        /// <summary>
        /// True while the About handlers run; UpdateBacklight leaves the display alone during that
        /// time.
        /// </summary>
        private bool showingAboutScreen;

        private bool? aboutAvailable = null;

        private void InitializeControls()
        {
            this.BackColor = Default.BackColor;
            this.ForeColor = Default.ForeColor;
            lblInstruction1.ForeColor = this.ForeColor;
            lblInstruction2.ForeColor = this.ForeColor;
            lblInstructions.ForeColor = this.ForeColor;
            lblSelect.ForeColor = this.ForeColor;
            pnlDivider.BackColor = this.ForeColor;


            // ResourceHelper lookups resolve against this component name, so it is set before any
            // of them.
            ResourceHelper.ComponentName = "Sensor";
            holsterImage = ResourceAssistant.GetAlphaImage("ScreenBlanking_HolsterImage");
            pocketImage = ResourceAssistant.GetAlphaImage("ScreenBlanking_PocketImage");
            levelImage = ResourceAssistant.GetAlphaImage("ScreenBlanking_LevelImage");
            motionImage = ResourceAssistant.GetAlphaImage("ScreenBlanking_MotionImage");
            dockImage = ResourceAssistant.GetAlphaImage("ScreenBlanking_DockImage");

            holsterText[0] = ResourceHelper.GetResourceString("ScreenBlanking_Instructions_Holster1");
            holsterText[1] = ResourceHelper.GetResourceString("ScreenBlanking_Instructions_Holster2");
            pocketText[0] = ResourceHelper.GetResourceString("ScreenBlanking_Instructions_Pocket1");
            pocketText[1] = ResourceHelper.GetResourceString("ScreenBlanking_Instructions_Pocket2");
            levelText[0] = ResourceHelper.GetResourceString("ScreenBlanking_Instructions_Level1");
            levelText[1] = ResourceHelper.GetResourceString("ScreenBlanking_Instructions_Level2");
            motionText[0] = ResourceHelper.GetResourceString("ScreenBlanking_Instructions_Motion1");
            motionText[1] = ResourceHelper.GetResourceString("ScreenBlanking_Instructions_Motion2");
            dockText[0] = ResourceHelper.GetResourceString("ScreenBlanking_Instructions_Dock1");
            dockText[1] = ResourceHelper.GetResourceString("ScreenBlanking_Instructions_Dock2");

            
            holsterName = ResourceHelper.GetResourceString("ScreenBlanking_Mode_Holster");
            pocketName = ResourceHelper.GetResourceString("ScreenBlanking_Mode_Pocket");
            levelName = ResourceHelper.GetResourceString("ScreenBlanking_Mode_Level");
            motionName = ResourceHelper.GetResourceString("ScreenBlanking_Mode_Motion");
            dockName = ResourceHelper.GetResourceString("ScreenBlanking_Mode_Dock");

            miMenu.Text = ResourceHelper.GetResourceString("ScreenBlanking_Menu_Menu");
            miAbout.Text = ResourceHelper.GetResourceString("ScreenBlanking_Menu_About");
            miExit.Text = ResourceHelper.GetResourceString("ScreenBlanking_Menu_Exit");
            
            lblInstructions.Text = ResourceHelper.GetResourceString("ScreenBlanking_Label_Instructions");
            lblSelect.Text = ResourceHelper.GetResourceString("ScreenBlanking_Label_Select");

            this.Text = ResourceHelper.GetResourceString("ScreenBlanking_Title");
            // Name becomes the localized title, which IRequestAbout.Name returns.
            this.Name = this.Text;

            cmbOrientation.Items.Add(holsterName);
            cmbOrientation.Items.Add(pocketName);
            cmbOrientation.Items.Add(levelName);
            cmbOrientation.Items.Add(motionName);
            cmbOrientation.Items.Add(dockName);
            // Selecting the first item raises SelectedIndexChanged, so the form opens showing the
            // Holster picture and text.
            cmbOrientation.SelectedIndex = 0;
        }
            
        private void UpdateBacklight()
        {
            // Nothing happens until a report exists, a display is attached and About is closed.
            if (!showingAboutScreen && (DisplayControl != null) && lastInDesired.HasValue)
                if (DesiredMode == OrientationMode.Motion)
                {
                    // Turning on is immediate; turning off waits for the delay. Example: the mode
                    // is chosen at tick 10000 and a false report comes at 11000, so 13000 < 11000
                    // fails, the report is dropped to null and the display is left as it was. A
                    // repeated false at 14000 passes, the display goes off and lastChange becomes
                    // 14000.
                    if (((lastChange + motionDelay_MS) < Environment.TickCount) || lastInDesired.Value)
                    {
                        DisplayControl.ShowDisplay = lastInDesired.Value;
                        lastChange = Environment.TickCount;
                    }
                    else
                        lastInDesired = null;
                }
                else
                    DisplayControl.ShowDisplay = !lastInDesired.Value;
        }

        private void cmbOrientation_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Items are matched by their displayed text against the localized names, so two names
            // resolving to the same string would always pick the earlier branch.
            if (string.Compare(cmbOrientation.SelectedItem.ToString(), holsterName) == 0)
            {
                pbStart.AlphaImage = holsterImage;
                lblInstruction1.Text = holsterText[0];
                lblInstruction2.Text = holsterText[1];
                DesiredMode = OrientationMode.Holster;
            }
            else if (string.Compare(cmbOrientation.SelectedItem.ToString(), pocketName) == 0)
            {
                pbStart.AlphaImage = pocketImage;
                lblInstruction1.Text = pocketText[0];
                lblInstruction2.Text = pocketText[1];
                DesiredMode = OrientationMode.Pocket;
            }
            else if (string.Compare(cmbOrientation.SelectedItem.ToString(), levelName) == 0)
            {
                pbStart.AlphaImage = levelImage;
                lblInstruction1.Text = levelText[0];
                lblInstruction2.Text = levelText[1];
                DesiredMode = OrientationMode.Level;
            }
            else if (string.Compare(cmbOrientation.SelectedItem.ToString(), motionName) == 0)
            {
                pbStart.AlphaImage = motionImage;
                lblInstruction1.Text = motionText[0];
                lblInstruction2.Text = motionText[1];
                DesiredMode = OrientationMode.Motion;
            }
            else if (string.Compare(cmbOrientation.SelectedItem.ToString(), dockName) == 0)
            {
                pbStart.AlphaImage = dockImage;
                lblInstruction1.Text = dockText[0];
                lblInstruction2.Text = dockText[1];
                DesiredMode = OrientationMode.Dock;
            }
        }

        private void miAbout_Click(object sender, EventArgs e)
        {            
            if (aboutClicked != null)
            {
                // The flag stops reports arriving during About from changing the display, which is
                // forced on first. After the handlers return, the stored report is applied.
                showingAboutScreen = true;
                if (DisplayControl != null)
                    DisplayControl.ShowDisplay = true;
                aboutClicked();
                showingAboutScreen = false;
                UpdateBacklight();
            }
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it runs modally.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Clears any wait cursor each time the form is activated.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            Cursor.Current = Cursors.Default;
            base.OnActivated(e);
        }

        #region IOrientationModeAwareView Members

        public OrientationMode DesiredMode
        {
            get
            {
                return desired;
            }
            set
            {
                // Assigning the current mode again does nothing and raises no event.
                if (desired != value)
                {
                    desired = value;          
                    // The last report told of the old mode: the next one is applied afresh, and
                    // Motion counts its still time from now
                    lastInDesired = null;
                    lastChange = Environment.TickCount;
                    // Subscribers are notified after the state is reset, so they read the new
                    // mode.
                    if (desiredModeChanged != null)    
                        desiredModeChanged();
                }
            }
        }
                      
        public bool IsInDesiredMode
        {
            get
            {
                // Reads false both when the device is out of the mode and when no report has come
                // yet.
                return (lastInDesired.HasValue && lastInDesired.Value);
            }
            set
            {
                // A value is applied when it differs or when nothing is stored, so a repeat after
                // a held-back Motion turn-off is tried again.
                if ((lastInDesired != value) || !lastInDesired.HasValue)
                {
                    lastInDesired = value;
                    UpdateBacklight();
                }
            }
        }
        
        private event Action desiredModeChanged;
        public event Action DesiredModeChanged
        {
            add
            {
                desiredModeChanged += value;
            }
            remove
            {
                desiredModeChanged -= value;
            }
        }
        #endregion

        #region IRequestAbout Members
        private event Action aboutClicked;

        public event Action RequestAbout
        {
            add
            {
                aboutClicked += value;
            }
            remove
            {
                aboutClicked -= value;
            }
        }

        public bool DisplayAboutButton
        {
            get
            {
                return (aboutAvailable.HasValue && aboutAvailable.Value);
            }
            set
            {
                aboutAvailable = value;
                // Clearing and re-adding keeps About ahead of Exit in the submenu; turning it off
                // removes only About.
                if (value && !miMenu.MenuItems.Contains(miAbout))
                {
                    miMenu.MenuItems.Clear();
                    miMenu.MenuItems.Add(miAbout);
                    miMenu.MenuItems.Add(miExit);
                }
                else if (!value && (miMenu.MenuItems.Contains(miAbout)))
                    miMenu.MenuItems.Remove(miAbout);
            }
        }
        #endregion
              
        #region IScreenBlankingView Members
        ///<summary>Exposes the functionality of interacting directly with the display</summary>
        public IBlankScreen DisplayControl
        {
            get
            {
                return displayControl;
            }
            // Assigning a display does not apply the stored report; the display changes on the
            // next report or when About closes.
            set
            {
                displayControl = value;
            }
        }
        #endregion
        #endregion

        #region IDisposableView Members

        /// <summary>
        /// These explicit interface members forward to the form's own Show, Hide and ShowDialog.
        /// </summary>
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
            return this.ShowDialog();
        }

        #endregion

        #region IRequestAbout Members

        string IRequestAbout.Name
        {
            get { return this.Name; }
        }

        #endregion
        
    }
}
