namespace GPSComponent
{
    using FeaturesDemoComponents;
    using Intermec.Components;
    using Microsoft.WindowsMobile.Samples.Location;
    using System;
    using System.Windows.Forms;


    /// <summary>
    /// Settings Page: the format GPS positions are shown in (GPSSystem.GPSDisplayFormat), with
    /// the current position below in that format.
    /// </summary>
    public class GpsSettingsForm : System.Windows.Forms.Form, IGPSSettingsView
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
        private System.Windows.Forms.MenuItem menuItemOptions;
        private System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.Label labelFormat;
        private System.Windows.Forms.ComboBox comboBoxFormat;
        private System.Windows.Forms.Label labelPosition;
        private System.Windows.Forms.Label labelPositionValue;
        private GpsPosition position;

        #endregion

        #region Constructor

        public GpsSettingsForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            InitializeControls();
        }

        #endregion

        #region IGPSSettingsView Members

        /// <summary>
        /// This method provides interaction with /IGPSSettingsView/.CurrentPosition property.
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

        #endregion

        #region Private Members

        /// <summary>
        /// Shows the current position in the chosen format. It must run on the UI thread, and it
        /// re-invokes itself when it is not on it.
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

                labelPositionValue.Text = "---";

                GpsPosition position = this.CurrentPosition;

                if (position != null && position.LatitudeValid && position.LongitudeValid)
                {
                    labelPositionValue.Text = new GpsPosition(position.Latitude, position.Longitude).ToString(GPSSystem.Settings.GPSDisplayFormat);
                }
            }
        }

        #endregion

        #region Event Handlers

        private void comboBoxFormat_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            GPSSystem.Settings.GPSDisplayFormat = (GpsStringFormat)comboBoxFormat.SelectedItem;
            UpdateForm();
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
            Text = ResourceHelper.GetResourceString("GpsSettingsForm_Title");
            labelFormat.Text = ResourceHelper.GetResourceString("GpsSettingsForm_Label_Format");
            labelPosition.Text = ResourceHelper.GetResourceString("GpsSettingsForm_Label_Position");
            menuItemOptions.Text = ResourceHelper.GetResourceString("GpsSettingsForm_MenuItem_Options");
            menuItemExit.Text = ResourceHelper.GetResourceString("GpsSettingsForm_MenuItem_Exit");

            labelFormat.BackColor = this.BackColor;
            labelFormat.ForeColor = this.ForeColor;
            labelPosition.BackColor = this.BackColor;
            labelPosition.ForeColor = this.ForeColor;
            labelPositionValue.BackColor = this.BackColor;
            labelPositionValue.ForeColor = this.ForeColor;

            // The list holds every format once (several names share a value); the one in use is
            // selected.
            foreach (GpsStringFormat format in Enum.GetValues(typeof(GpsStringFormat)))
            {
                if (!comboBoxFormat.Items.Contains(format))
                {
                    comboBoxFormat.Items.Add(format);
                }
            }
            comboBoxFormat.SelectedItem = GPSSystem.Settings.GPSDisplayFormat;
            comboBoxFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxFormat_SelectedIndexChanged);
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
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.labelFormat = new System.Windows.Forms.Label();
            this.comboBoxFormat = new System.Windows.Forms.ComboBox();
            this.labelPosition = new System.Windows.Forms.Label();
            this.labelPositionValue = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOptions);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.MenuItems.Add(this.menuItemExit);
            this.menuItemOptions.Text = "Options";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "Return to GPS";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // labelFormat
            // 
            this.labelFormat.Location = new System.Drawing.Point(8, 12);
            this.labelFormat.Name = "labelFormat";
            this.labelFormat.Size = new System.Drawing.Size(224, 21);
            this.labelFormat.Text = "Position format:";
            // 
            // comboBoxFormat
            // 
            this.comboBoxFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFormat.Location = new System.Drawing.Point(8, 36);
            this.comboBoxFormat.Name = "comboBoxFormat";
            this.comboBoxFormat.Size = new System.Drawing.Size(224, 22);
            this.comboBoxFormat.TabIndex = 0;
            // 
            // labelPosition
            // 
            this.labelPosition.Location = new System.Drawing.Point(8, 72);
            this.labelPosition.Name = "labelPosition";
            this.labelPosition.Size = new System.Drawing.Size(224, 21);
            this.labelPosition.Text = "Position:";
            // 
            // labelPositionValue
            // 
            this.labelPositionValue.Location = new System.Drawing.Point(8, 96);
            this.labelPositionValue.Name = "labelPositionValue";
            this.labelPositionValue.Size = new System.Drawing.Size(224, 42);
            this.labelPositionValue.Text = "---";
            // 
            // GpsSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelPositionValue);
            this.Controls.Add(this.labelPosition);
            this.Controls.Add(this.comboBoxFormat);
            this.Controls.Add(this.labelFormat);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "GpsSettingsForm";
            this.Text = "GPS Settings";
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
