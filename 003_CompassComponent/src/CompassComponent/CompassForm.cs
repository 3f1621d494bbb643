namespace CompassComponent
{
    using FeaturesDemoComponents;
    using Intermec.Components;
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;

    /// <summary>
    /// Compass page: heading, field strength, roll, pitch and yaw, and the calibration tool where
    /// the controller offers one.
    /// </summary>
    public class CompassForm : System.Windows.Forms.Form, ICompassView
    {

        #region Private members

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.MenuItem menuItemCalibrate;
        private System.Windows.Forms.Label labelHeading;
        private System.Windows.Forms.Label labelHeadingValue;
        private System.Windows.Forms.Label labelFieldStrength;
        private System.Windows.Forms.Label labelFieldStrengthValue;
        private System.Windows.Forms.Label labelRoll;
        private System.Windows.Forms.Label labelRollValue;
        private System.Windows.Forms.Label labelPitch;
        private System.Windows.Forms.Label labelPitchValue;
        private System.Windows.Forms.Label labelYaw;
        private System.Windows.Forms.Label labelYawValue;
        private string externalCalibrationAppPath = string.Empty;

        #endregion

        #region Constructor

        public CompassForm()
        {
            InitializeComponent();
            InitializeControls();
        }

        #endregion

        #region ICompassView Members

        /// <summary>
        /// Called from the controller's timer thread; the labels are set on the UI thread.
        /// </summary>
        public void UpdateCompass(Intermec.Device.Sensor.CompassArgs data)
        {
            if (!IsDisposed)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new Action<Intermec.Device.Sensor.CompassArgs>(this.UpdateCompass), data);
                    return;
                }
                labelHeadingValue.Text = data.Heading.ToString("0.0");
                labelFieldStrengthValue.Text = data.MagneticFieldStrength.ToString();
            }
        }

        public void UpdateOrientation(Intermec.Device.Sensor.OrientationArgs data)
        {
            if (!IsDisposed)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new Action<Intermec.Device.Sensor.OrientationArgs>(this.UpdateOrientation), data);
                    return;
                }
                labelRollValue.Text = data.Roll.ToString("0.0");
                labelPitchValue.Text = data.Pitch.ToString("0.0");
                labelYawValue.Text = data.Yaw.ToString("0.0");
            }
        }

        /// <summary>
        /// The calibration menu item is offered only when there is a tool to start.
        /// </summary>
        public string ExternalCalibrationAppPath
        {
            get
            {
                return this.externalCalibrationAppPath;
            }
            set
            {
                this.externalCalibrationAppPath = value;
                menuItemCalibrate.Enabled = !string.IsNullOrEmpty(value);
            }
        }

        #endregion

        #region Event Handlers

        private void menuItemCalibrate_Click(object sender, System.EventArgs e)
        {
            try
            {
                Process.Start(this.ExternalCalibrationAppPath, string.Empty);
            }
            catch (Exception exception)
            {
                DebugLog.Write(exception);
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
            // Set Text
            Text = ResourceHelper.GetResourceString("CompassForm_Title");
            labelHeading.Text = ResourceHelper.GetResourceString("CompassForm_Label_Heading");
            labelFieldStrength.Text = ResourceHelper.GetResourceString("CompassForm_Label_FieldStrength");
            labelRoll.Text = ResourceHelper.GetResourceString("CompassForm_Label_Roll");
            labelPitch.Text = ResourceHelper.GetResourceString("CompassForm_Label_Pitch");
            labelYaw.Text = ResourceHelper.GetResourceString("CompassForm_Label_Yaw");
            menuItemExit.Text = ResourceHelper.GetResourceString("CompassForm_MenuItem_Exit");
            menuItemCalibrate.Text = ResourceHelper.GetResourceString("CompassForm_MenuItem_Calibrate");
            menuItemCalibrate.Enabled = false;
        }

        #endregion

        #region InitializeComponent

        private System.Windows.Forms.Label AddLabel(string name, int left, int top, int width)
        {
            System.Windows.Forms.Label label = new System.Windows.Forms.Label();
            label.Location = new System.Drawing.Point(left, top);
            label.Name = name;
            label.Size = new System.Drawing.Size(width, 20);
            this.Controls.Add(label);
            return label;
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.menuItemCalibrate = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemExit);
            this.mainMenu1.MenuItems.Add(this.menuItemCalibrate);
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "Exit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // menuItemCalibrate
            // 
            this.menuItemCalibrate.Text = "Calibrate";
            this.menuItemCalibrate.Click += new System.EventHandler(this.menuItemCalibrate_Click);
            // 
            // labels
            // 
            this.labelHeading = AddLabel("labelHeading", 8, 12, 120);
            this.labelHeadingValue = AddLabel("labelHeadingValue", 136, 12, 96);
            this.labelFieldStrength = AddLabel("labelFieldStrength", 8, 40, 120);
            this.labelFieldStrengthValue = AddLabel("labelFieldStrengthValue", 136, 40, 96);
            this.labelRoll = AddLabel("labelRoll", 8, 68, 120);
            this.labelRollValue = AddLabel("labelRollValue", 136, 68, 96);
            this.labelPitch = AddLabel("labelPitch", 8, 96, 120);
            this.labelPitchValue = AddLabel("labelPitchValue", 136, 96, 96);
            this.labelYaw = AddLabel("labelYaw", 8, 124, 120);
            this.labelYawValue = AddLabel("labelYawValue", 136, 124, 96);
            // 
            // CompassForm
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Menu = this.mainMenu1;
            this.Name = "CompassForm";
            this.Text = "Compass";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
