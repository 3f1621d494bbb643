namespace GPSComponent
{
    using FeaturesDemoComponents;
    using Intermec.Components;
    using Microsoft.WindowsMobile.Samples.Location;
    using System;
    using System.Windows.Forms;


    /// <summary>
    /// GPS Display Page
    /// </summary>
    public class GpsForm : System.Windows.Forms.Form, IGPSDisplayView
    {

        #region Private members

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Main menu
        /// </summary>
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemConnect;
        private System.Windows.Forms.MenuItem menuItemOptions;
        private System.Windows.Forms.MenuItem menuItemSatellites;
        private System.Windows.Forms.MenuItem menuItemSettings;
        private System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.Label labelLatitude;
        private System.Windows.Forms.Label labelLatitudeValue;
        private System.Windows.Forms.Label labelLongitude;
        private System.Windows.Forms.Label labelLongitudeValue;
        private System.Windows.Forms.Label labelAltitude;
        private System.Windows.Forms.Label labelAltitudeValue;
        private System.Windows.Forms.Label labelFix;
        private System.Windows.Forms.Label labelFixValue;
        private System.Windows.Forms.Label labelTime;
        private System.Windows.Forms.Label labelTimeValue;
        private GpsPosition position;
        private bool connected;

        #endregion

        #region Constructor

        public GpsForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            InitializeControls();
            UpdateForm();
        }

        #endregion

        #region IGPSDisplayView Members

        public bool ShowSettingsButton
        {
            get { return menuItemSettings.Visible; }
            set { menuItemSettings.Visible = value; }
        }

        public bool ShowSatelitesButton
        {
            get { return menuItemSatellites.Visible; }
            set { menuItemSatellites.Visible = value; }
        }

        /// <summary>
        /// The connect menu item reads Connect or Disconnect after this state. The setter may run
        /// on the driver's thread, because UpdateForm switches to the UI thread itself.
        /// </summary>
        public bool GPSConnected
        {
            get
            {
                return this.connected;
            }
            set
            {
                this.connected = value;
                UpdateForm();
            }
        }

        /// <summary>
        /// This method provides interaction with /IGPSDisplayView/.CurrentPosition property.
        /// </summary>
        public GpsPosition CurrentPosition
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
                UpdateForm();
            }
        }

        public event Action RequestSatellitesView;

        public event Action RequestSettingsView;

        public event Action RequestConnect;

        public event Action RequestDisconnect;

        #endregion

        #region Private Members

        /// <summary>
        /// Shows the connection state and the fields of the current position. It must run on the
        /// UI thread, and it re-invokes itself when it is not on it.
        /// </summary>
        private void UpdateForm()
        {
            // Avoid unnecessary calls when form is disposed
            if (!IsDisposed)
            {
                if (InvokeRequired)
                {
                    Invoke(new System.Action(this.UpdateForm));
                    return;
                }

                menuItemConnect.Text = ResourceHelper.GetResourceString(this.connected ? "GpsForm_MenuItem_Disconnect" : "GpsForm_MenuItem_Connect");

                // The "---" placeholders remain whenever the position is null or the matching
                // validity flag is false.
                labelLatitudeValue.Text = "---";
                labelLongitudeValue.Text = "---";
                labelAltitudeValue.Text = "---";
                labelFixValue.Text = "---";
                labelTimeValue.Text = "---";

                GpsPosition position = this.CurrentPosition;

                if (position != null)
                {
                    if (position.LatitudeValid)
                    {
                        labelLatitudeValue.Text = position.Latitude.ToString();
                    }
                    if (position.LongitudeValid)
                    {
                        labelLongitudeValue.Text = position.Longitude.ToString();
                    }
                    if (position.SeaLevelAltitudeValid)
                    {
                        labelAltitudeValue.Text = position.SeaLevelAltitude.ToString();
                    }
                    if (position.FixType != FixType.Unknown)
                    {
                        labelFixValue.Text = position.FixType == FixType.Gps3D ? "3D" : "2D";
                    }
                    if (position.TimeValid)
                    {
                        labelTimeValue.Text = position.Time.ToString();
                    }
                }
            }
        }

        #endregion

        #region Event Handlers

        private void menuItemConnect_Click(object sender, System.EventArgs e)
        {
            Action request = this.connected ? RequestDisconnect : RequestConnect;
            if (request != null)
            {
                request();
            }
        }

        private void menuItemSatellites_Click(object sender, System.EventArgs e)
        {
            if (RequestSatellitesView != null)
            {
                RequestSatellitesView();
            }
        }

        private void menuItemSettings_Click(object sender, System.EventArgs e)
        {
            if (RequestSettingsView != null)
            {
                RequestSettingsView();
            }
        }

        private void menuItemExit_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }
        #endregion

        #region IModal Members

        System.Windows.Forms.DialogResult Intermec.Components.IModal.ShowDialog()
        {
            return this.ShowDialog();
        }

        #endregion

        #region InitializeControls

        private void InitializeControls()
        {
            //Set Colors
            BackColor = Intermec.Components.UI.Default.BackColor;
            ForeColor = Intermec.Components.UI.Default.ForeColor;

            // Set Text
            Text = ResourceHelper.GetResourceString("GpsForm_Title");
            labelLatitude.Text = ResourceHelper.GetResourceString("GpsForm_Label_Latitude");
            labelLongitude.Text = ResourceHelper.GetResourceString("GpsForm_Label_Longitude");
            labelAltitude.Text = ResourceHelper.GetResourceString("GpsForm_Label_Altitude");
            labelFix.Text = ResourceHelper.GetResourceString("GpsForm_Label_Fix");
            labelTime.Text = ResourceHelper.GetResourceString("GpsForm_Label_Time");
            menuItemOptions.Text = ResourceHelper.GetResourceString("GpsForm_MenuItem_Options");
            menuItemSatellites.Text = ResourceHelper.GetResourceString("GpsForm_MenuItem_Satellites");
            menuItemSettings.Text = ResourceHelper.GetResourceString("GpsForm_MenuItem_Settings");
            menuItemExit.Text = ResourceHelper.GetResourceString("GpsForm_MenuItem_Exit");

            foreach (Control control in this.Controls)
            {
                control.BackColor = this.BackColor;
                control.ForeColor = this.ForeColor;
            }
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemConnect = new System.Windows.Forms.MenuItem();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemSatellites = new System.Windows.Forms.MenuItem();
            this.menuItemSettings = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.labelLatitude = new System.Windows.Forms.Label();
            this.labelLatitudeValue = new System.Windows.Forms.Label();
            this.labelLongitude = new System.Windows.Forms.Label();
            this.labelLongitudeValue = new System.Windows.Forms.Label();
            this.labelAltitude = new System.Windows.Forms.Label();
            this.labelAltitudeValue = new System.Windows.Forms.Label();
            this.labelFix = new System.Windows.Forms.Label();
            this.labelFixValue = new System.Windows.Forms.Label();
            this.labelTime = new System.Windows.Forms.Label();
            this.labelTimeValue = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemConnect);
            this.mainMenu1.MenuItems.Add(this.menuItemOptions);
            // 
            // menuItemConnect
            // 
            this.menuItemConnect.Text = "Connect";
            this.menuItemConnect.Click += new System.EventHandler(this.menuItemConnect_Click);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.MenuItems.Add(this.menuItemSatellites);
            this.menuItemOptions.MenuItems.Add(this.menuItemSettings);
            this.menuItemOptions.MenuItems.Add(this.menuItemExit);
            this.menuItemOptions.Text = "Options";
            // 
            // menuItemSatellites
            // 
            this.menuItemSatellites.Text = "Satellites";
            this.menuItemSatellites.Click += new System.EventHandler(this.menuItemSatellites_Click);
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
            // labelLatitude
            // 
            this.labelLatitude.Location = new System.Drawing.Point(8, 12);
            this.labelLatitude.Name = "labelLatitude";
            this.labelLatitude.Size = new System.Drawing.Size(80, 21);
            this.labelLatitude.Text = "Latitude:";
            // 
            // labelLatitudeValue
            // 
            this.labelLatitudeValue.Location = new System.Drawing.Point(94, 12);
            this.labelLatitudeValue.Name = "labelLatitudeValue";
            this.labelLatitudeValue.Size = new System.Drawing.Size(138, 21);
            this.labelLatitudeValue.Text = "---";
            // 
            // labelLongitude
            // 
            this.labelLongitude.Location = new System.Drawing.Point(8, 42);
            this.labelLongitude.Name = "labelLongitude";
            this.labelLongitude.Size = new System.Drawing.Size(80, 21);
            this.labelLongitude.Text = "Longitude:";
            // 
            // labelLongitudeValue
            // 
            this.labelLongitudeValue.Location = new System.Drawing.Point(94, 42);
            this.labelLongitudeValue.Name = "labelLongitudeValue";
            this.labelLongitudeValue.Size = new System.Drawing.Size(138, 21);
            this.labelLongitudeValue.Text = "---";
            // 
            // labelAltitude
            // 
            this.labelAltitude.Location = new System.Drawing.Point(8, 72);
            this.labelAltitude.Name = "labelAltitude";
            this.labelAltitude.Size = new System.Drawing.Size(80, 21);
            this.labelAltitude.Text = "Altitude:";
            // 
            // labelAltitudeValue
            // 
            this.labelAltitudeValue.Location = new System.Drawing.Point(94, 72);
            this.labelAltitudeValue.Name = "labelAltitudeValue";
            this.labelAltitudeValue.Size = new System.Drawing.Size(138, 21);
            this.labelAltitudeValue.Text = "---";
            // 
            // labelFix
            // 
            this.labelFix.Location = new System.Drawing.Point(8, 102);
            this.labelFix.Name = "labelFix";
            this.labelFix.Size = new System.Drawing.Size(80, 21);
            this.labelFix.Text = "Fix:";
            // 
            // labelFixValue
            // 
            this.labelFixValue.Location = new System.Drawing.Point(94, 102);
            this.labelFixValue.Name = "labelFixValue";
            this.labelFixValue.Size = new System.Drawing.Size(138, 21);
            this.labelFixValue.Text = "---";
            // 
            // labelTime
            // 
            this.labelTime.Location = new System.Drawing.Point(8, 132);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(80, 21);
            this.labelTime.Text = "Time:";
            // 
            // labelTimeValue
            // 
            this.labelTimeValue.Location = new System.Drawing.Point(94, 132);
            this.labelTimeValue.Name = "labelTimeValue";
            this.labelTimeValue.Size = new System.Drawing.Size(138, 21);
            this.labelTimeValue.Text = "---";
            // 
            // GpsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelTimeValue);
            this.Controls.Add(this.labelTime);
            this.Controls.Add(this.labelFixValue);
            this.Controls.Add(this.labelFix);
            this.Controls.Add(this.labelAltitudeValue);
            this.Controls.Add(this.labelAltitude);
            this.Controls.Add(this.labelLongitudeValue);
            this.Controls.Add(this.labelLongitude);
            this.Controls.Add(this.labelLatitudeValue);
            this.Controls.Add(this.labelLatitude);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "GpsForm";
            this.Text = "GPS";
            this.ResumeLayout(false);

        }
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
