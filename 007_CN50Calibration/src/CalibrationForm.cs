using System;
using System.Windows.Forms;

namespace CN50Calibration
{
    /// <summary>
    /// The calibration tool's page: heading, pitch and roll, which axes are calibrated, and the
    /// menu that turns auto-calibration on and off and saves, loads, reads and resets the
    /// calibration.
    /// </summary>
    public class CalibrationForm : System.Windows.Forms.Form
    {
        #region Private members

        private Compass compass;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.MenuItem menuItemMenu;
        private System.Windows.Forms.MenuItem menuItemAutoCalibrate;
        private System.Windows.Forms.MenuItem menuItemSave;
        private System.Windows.Forms.MenuItem menuItemLoad;
        private System.Windows.Forms.MenuItem menuItemRead;
        private System.Windows.Forms.MenuItem menuItemReset;
        private System.Windows.Forms.Label labelHeadingValue;
        private System.Windows.Forms.Label labelPitchValue;
        private System.Windows.Forms.Label labelRollValue;
        private System.Windows.Forms.Label labelXValue;
        private System.Windows.Forms.Label labelYValue;
        private System.Windows.Forms.Label labelZValue;
        private System.Windows.Forms.Label labelStatus;

        #endregion

        public CalibrationForm()
        {
            InitializeComponent();
        }

        #region Event Handlers

        /// <summary>
        /// The compass is opened once the form has a window, because its poller invokes on it.
        /// </summary>
        private void CalibrationForm_Load(object sender, EventArgs e)
        {
            try
            {
                compass = new Compass(this);
                compass.CompassEvent += new CompassEventHandler(compass_CompassEvent);
                compass.CalibrationEvent += new CalibrationEventHandler(compass_CalibrationEvent);
                menuItemAutoCalibrate.Checked = compass.AutoCalibrate;
            }
            catch (Exception exception)
            {
                labelStatus.Text = exception.Message;
                menuItemMenu.Enabled = false;
            }
        }

        private void CalibrationForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (compass != null)
            {
                compass.MyReader.stop();
            }
        }

        private void compass_CompassEvent(object sender, CompassArgs Args)
        {
            labelHeadingValue.Text = Args.Data.direction.ToString();
            labelPitchValue.Text = Args.Data.pitch.ToString();
            labelRollValue.Text = Args.Data.roll.ToString();
        }

        private void compass_CalibrationEvent(object sender, CalibrationArgs Args)
        {
            labelXValue.Text = Args.XCalibrated ? "Calibrated" : "Not calibrated";
            labelYValue.Text = Args.YCalibrated ? "Calibrated" : "Not calibrated";
            labelZValue.Text = Args.ZCalibrated ? "Calibrated" : "Not calibrated";
        }

        /// <summary>
        /// Runs one calibration action and shows what came of it.
        /// </summary>
        private void Run(Action action, string done)
        {
            try
            {
                action();
                labelStatus.Text = done;
            }
            catch (Exception exception)
            {
                labelStatus.Text = exception.Message;
            }
            menuItemAutoCalibrate.Checked = compass.CalibrationMode;
        }

        private void menuItemAutoCalibrate_Click(object sender, EventArgs e)
        {
            Run(delegate { compass.AutoCalibrate = !menuItemAutoCalibrate.Checked; },
                menuItemAutoCalibrate.Checked ? "Auto calibration off" : "Auto calibration on");
        }

        private void menuItemSave_Click(object sender, EventArgs e)
        {
            Run(compass.SaveCalibration, "Calibration saved");
        }

        private void menuItemLoad_Click(object sender, EventArgs e)
        {
            Run(compass.LoadCalibration, "Calibration loaded");
        }

        private void menuItemRead_Click(object sender, EventArgs e)
        {
            Run(compass.ReadCalibration, "Calibration read");
        }

        private void menuItemReset_Click(object sender, EventArgs e)
        {
            Run(compass.ResetCalibration, "Calibration reset");
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region InitializeComponent

        private System.Windows.Forms.Label AddLabel(string name, string text, int left, int top, int width)
        {
            System.Windows.Forms.Label label = new System.Windows.Forms.Label();
            label.Location = new System.Drawing.Point(left, top);
            label.Name = name;
            label.Size = new System.Drawing.Size(width, 20);
            label.Text = text;
            this.Controls.Add(label);
            return label;
        }

        private System.Windows.Forms.MenuItem AddMenuItem(Menu parent, string text, EventHandler click)
        {
            System.Windows.Forms.MenuItem item = new System.Windows.Forms.MenuItem();
            item.Text = text;
            item.Click += click;
            parent.MenuItems.Add(item);
            return item;
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.menuItemExit = AddMenuItem(this.mainMenu1, "Exit", new EventHandler(this.menuItemExit_Click));
            this.menuItemMenu = AddMenuItem(this.mainMenu1, "Menu", null);
            this.menuItemAutoCalibrate = AddMenuItem(this.menuItemMenu, "Auto Calibrate", new EventHandler(this.menuItemAutoCalibrate_Click));
            this.menuItemSave = AddMenuItem(this.menuItemMenu, "Save Calibration", new EventHandler(this.menuItemSave_Click));
            this.menuItemLoad = AddMenuItem(this.menuItemMenu, "Load Calibration", new EventHandler(this.menuItemLoad_Click));
            this.menuItemRead = AddMenuItem(this.menuItemMenu, "Read Calibration", new EventHandler(this.menuItemRead_Click));
            this.menuItemReset = AddMenuItem(this.menuItemMenu, "Reset Calibration", new EventHandler(this.menuItemReset_Click));
            // 
            // labels
            // 
            AddLabel("labelHeading", "Heading:", 8, 12, 100);
            this.labelHeadingValue = AddLabel("labelHeadingValue", "", 116, 12, 116);
            AddLabel("labelPitch", "Pitch:", 8, 40, 100);
            this.labelPitchValue = AddLabel("labelPitchValue", "", 116, 40, 116);
            AddLabel("labelRoll", "Roll:", 8, 68, 100);
            this.labelRollValue = AddLabel("labelRollValue", "", 116, 68, 116);
            AddLabel("labelX", "X:", 8, 104, 100);
            this.labelXValue = AddLabel("labelXValue", "", 116, 104, 116);
            AddLabel("labelY", "Y:", 8, 132, 100);
            this.labelYValue = AddLabel("labelYValue", "", 116, 132, 116);
            AddLabel("labelZ", "Z:", 8, 160, 100);
            this.labelZValue = AddLabel("labelZValue", "", 116, 160, 116);
            this.labelStatus = AddLabel("labelStatus", "", 8, 196, 224);
            // 
            // CalibrationForm
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Menu = this.mainMenu1;
            this.Name = "CalibrationForm";
            this.Text = "Compass Calibration";
            this.Load += new System.EventHandler(this.CalibrationForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CalibrationForm_Closing);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
