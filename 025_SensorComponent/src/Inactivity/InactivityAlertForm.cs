/*
 * Counts down a chosen alarm period and, when it runs out, plays a sound and shows a warning, with
 * the last GPS fix if one is valid. Each call to ReactToMotion restarts the countdown, so the
 * alarm fires only after a full period with no motion. A 300 ms timer redraws the countdown, and
 * the sensitivity bar reports its value through SensitivityChanged.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsMobile.Samples.Location;
using System.ComponentModel;
using Intermec.Components;
using Intermec.Components.UI;


namespace SensorComponent.Inactivity
{
	public class InactivityAlertForm : FormWithDefaultMenu, IMotionAwareView, IDisposableView, IModal
	{
		private double sensitivity;
		private double baselineSensitivity;
		private bool displayingWarning;

		private string disabled = string.Empty;
		private string FiveSeconds = string.Empty;
		private string TenSeconds = string.Empty;
		private string ThirtySeconds = string.Empty;
		private string OneMinute = string.Empty;
		private string TenMinutes = string.Empty;
		private string noGPS_Warning = string.Empty;
		private string GPS_Warning = string.Empty;

		public double Sensitivity
		{
			// The reported value is the baseline plus the trackbar's share. For example, a
			// baseline of 0.5 with the bar at 5 gives 0.55.
			get { return sensitivity + baselineSensitivity; }
			set
			{
				baselineSensitivity = value;
				sensitivity = 0.0;
				// Setting the bar to 2 raises tbSensitivity_ValueChanged only if the bar was
				// elsewhere. In that case sensitivity becomes 0.02 and listeners are notified.
				// Invoke lets this setter run from a thread other than the form's.
				this.Invoke(new Action(() => { tbSensitivity.Value = 2; }));
			}
		}

		private GpsPosition position;
		public GpsPosition LastKnownPosition
		{
			get { return position; }
			set { position = value; }
		}

		private AppSounds alarmSound;

		private Timer clock = new Timer();
		private int lastResetTick = Environment.TickCount;

		public InactivityAlertForm()
		{
			InitializeComponent();
			InitializeControls();
			clock.Interval = 300;
			clock.Tick += clock_Tick;
		}

		private void InitializeControls()
		{
			BackColor = Intermec.Components.UI.Default.BackColor;
			ForeColor = Intermec.Components.UI.Default.ForeColor;
			lblCountdown.BackColor = ForeColor;
			lblCountdown.ForeColor = BackColor;
			pnlDivider.BackColor = ForeColor;
			lblHigh.ForeColor = ForeColor;
			lblLow.ForeColor = ForeColor;
			lblMotionDetection.ForeColor = ForeColor;
			lblTimer.ForeColor = ForeColor;

			FeaturesDemoComponents.ResourceHelper.ComponentName = "Sensor";

			this.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("Inactivity_Title");
			this.Name = this.Text;

			lblHigh.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("Inactivity_High");
			lblLow.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("Inactivity_Low");
			lblMotionDetection.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("Inactivity_MotionDetection");
			lblTimer.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("Inactivity_SetAlarm");

			disabled = FeaturesDemoComponents.ResourceHelper.GetResourceString("Inactivity_Alarm_Disabled");
			FiveSeconds = FeaturesDemoComponents.ResourceHelper.GetResourceString("Inactivity_Alarm_5Seconds");
			TenSeconds = FeaturesDemoComponents.ResourceHelper.GetResourceString("Inactivity_Alarm_10Seconds");
			ThirtySeconds = FeaturesDemoComponents.ResourceHelper.GetResourceString("Inactivity_Alarm_30Seconds");
			OneMinute = FeaturesDemoComponents.ResourceHelper.GetResourceString("Inactivity_Alarm_1Minute");
			TenMinutes = FeaturesDemoComponents.ResourceHelper.GetResourceString("Inactivity_Alarm_10Minutes");

			noGPS_Warning = FeaturesDemoComponents.ResourceHelper.GetResourceString("Inactivity_Warning_NoGPS");
			GPS_Warning = FeaturesDemoComponents.ResourceHelper.GetResourceString("Inactivity_Warning_GPS");


			alarmSound = new AppSounds((byte[])FeaturesDemoComponents.ResourceHelper.GetResourceObject("AlarmSound"));

			this.cmbTimer.Items.Add(disabled);
			this.cmbTimer.Items.Add(FiveSeconds);
			this.cmbTimer.Items.Add(TenSeconds);
			this.cmbTimer.Items.Add(ThirtySeconds);
			this.cmbTimer.Items.Add(OneMinute);
			this.cmbTimer.Items.Add(TenMinutes);

			this.cmbTimer.SelectedIndex = 0;

			SetupMenu();
		}

		private int GetAlarmTimeInMS()
		{
			// Returns -1 when nothing or the disabled entry (index 0) is chosen. Indexes 1 to 5
			// follow the order in which InitializeControls adds the items.
			int alarmTimeInMS = -1;

			if (cmbTimer.SelectedIndex > 0)
			{
				switch (cmbTimer.SelectedIndex)
				{
					case 1:
						alarmTimeInMS = 5000;
						break;
					case 2:
						alarmTimeInMS = 10000;
						break;
					case 3:
						alarmTimeInMS = 30000;
						break;
					case 4:
						alarmTimeInMS = 60000;
						break;
					case 5:
						alarmTimeInMS = 600000;
						break;
				}
			}

			return alarmTimeInMS;
		}

		private void UpdateClock()
		{
			if (!displayingWarning)
			{
				int alarmTimeInMS = GetAlarmTimeInMS();
				TimeSpan remaining = new TimeSpan();

				if (alarmTimeInMS > 0)
				{
                   // For example, a 10000 ms alarm 3500 ms after the last reset leaves 6500 ms,
                   // shown as 00:06. When overdue, Math.Max keeps the negative parts at 00:00.
                   int elapsedMS=Environment.TickCount - lastResetTick;
                   remaining = new TimeSpan(0, 0, 0, 0, alarmTimeInMS - elapsedMS);
				}
				lblCountdown.Text = string.Format("{0:00}:{1:00}", Math.Max(0, remaining.Minutes), Math.Max(0, remaining.Seconds));
				// When no alarm is set, remaining stays zero, so this branch also stops the timer
				// without a warning.
				if (remaining.TotalSeconds <= 0.0)
				{
					clock.Enabled = false;
					if (alarmTimeInMS > 0)
					{
						// This flag makes UpdateClock do nothing while the message box is open, so
						// a timer tick or ReactToMotion cannot raise a second warning. Afterwards
						// the countdown restarts from the full period.
						displayingWarning = true;
						if (alarmSound != null)
						{
							alarmSound.Play();
						}
						if (position != null && position.FixQuality != FixQuality.Unknown && position.LatitudeValid && position.LongitudeValid && position.TimeValid)
						{
							MessageBox.Show(string.Format(GPS_Warning, cmbTimer.SelectedItem,
								string.Format("{0:0.0000}°, {1:0.0000}°", position.Longitude, position.Latitude), position.Time));
						}
						else
						{
							MessageBox.Show(string.Format(noGPS_Warning, cmbTimer.SelectedItem));
						}
						ResetCountdown();
						displayingWarning = false;
						clock.Enabled = true;
					}
				}
			}
		}

		private void ResetCountdown()
		{
			lastResetTick = Environment.TickCount;
		}

		public event Action<double> SensitivityChanged;

		private void tbSensitivity_ValueChanged(object sender, EventArgs e)
		{
			// The bar runs from -1 to 8, so this part ranges from -0.01 to 0.08.
			sensitivity = 0.01 * tbSensitivity.Value;
			Action<double> handler = SensitivityChanged;
			if (handler != null)
			{
				handler.Invoke(Sensitivity);
			}
		}

		private void cmbTimer_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The timer is switched on for any choice. For the disabled entry, UpdateClock
			// switches it off again at once because no time remains.
			clock.Enabled = cmbTimer.SelectedIndex >= 0;
			ResetCountdown();
			UpdateClock();
		}

		private void clock_Tick(object sender, EventArgs e)
		{
			UpdateClock();
		}

		private void InactivityAlertForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			clock.Enabled = false;
			// Going back to the disabled entry leaves no alarm pending after the form closes.
			this.cmbTimer.SelectedIndex = 0;
		}

		protected override void AboutClicked(object sender, EventArgs args)
		{
			clock.Enabled = false;
			// The alarm is paused while the base class handles the click. Putting back the saved
			// choice raises SelectedIndexChanged, which restarts the countdown from the full
			// period.
			int alarmSelection = this.cmbTimer.SelectedIndex;
			this.cmbTimer.SelectedIndex = 0;
			base.AboutClicked(sender, args);
			this.cmbTimer.SelectedIndex = alarmSelection;
			clock.Enabled = true;
		}

		protected override void InstructionsClicked(object sender, EventArgs args)
		{
			clock.Enabled = false;
			int alarmSelection = this.cmbTimer.SelectedIndex;
			this.cmbTimer.SelectedIndex = 0;
			base.InstructionsClicked(sender, args);
			this.cmbTimer.SelectedIndex = alarmSelection;
			clock.Enabled = true;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Intermec.Components.UI.Utilities.MaximizeFontSize(lblCountdown, false);
		}

		public void ReactToMotion()
		{
			// The reset happens on the calling thread, and the redraw is passed to the form's
			// thread through Invoke.
			ResetCountdown();
			this.Invoke(new Action(UpdateClock));
		}

		#region Auto-generated code

		private MainMenu mainMenu1;
		private Label lblLow;
		private Label lblHigh;
		private TrackBar tbSensitivity;
		private Panel pnlDivider;
		private ComboBox cmbTimer;
		private Label lblTimer;
		private Label lblCountdown;
		private Label lblMotionDetection;
		private IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblLow = new System.Windows.Forms.Label();
			this.lblHigh = new System.Windows.Forms.Label();
			this.tbSensitivity = new System.Windows.Forms.TrackBar();
			this.pnlDivider = new System.Windows.Forms.Panel();
			this.cmbTimer = new System.Windows.Forms.ComboBox();
			this.lblTimer = new System.Windows.Forms.Label();
			this.lblCountdown = new System.Windows.Forms.Label();
			this.lblMotionDetection = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblLow
			// 
			this.lblLow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblLow.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.lblLow.Location = new System.Drawing.Point(173, 186);
			this.lblLow.Name = "lblLow";
			this.lblLow.Size = new System.Drawing.Size(40, 20);
			this.lblLow.Text = "low";
			this.lblLow.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblHigh
			// 
			this.lblHigh.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.lblHigh.Location = new System.Drawing.Point(24, 185);
			this.lblHigh.Name = "lblHigh";
			this.lblHigh.Size = new System.Drawing.Size(40, 20);
			this.lblHigh.Text = "high";
			// 
			// tbSensitivity
			// 
			this.tbSensitivity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tbSensitivity.LargeChange = 2;
			this.tbSensitivity.Location = new System.Drawing.Point(21, 161);
			this.tbSensitivity.Maximum = 8;
			this.tbSensitivity.Minimum = -1;
			this.tbSensitivity.Name = "tbSensitivity";
			this.tbSensitivity.Size = new System.Drawing.Size(198, 21);
			this.tbSensitivity.TabIndex = 13;
			this.tbSensitivity.Value = 2;
			this.tbSensitivity.ValueChanged += new System.EventHandler(this.tbSensitivity_ValueChanged);
			// 
			// pnlDivider
			// 
			this.pnlDivider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlDivider.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pnlDivider.Location = new System.Drawing.Point(0, 134);
			this.pnlDivider.Name = "pnlDivider";
			this.pnlDivider.Size = new System.Drawing.Size(240, 1);
			// 
			// cmbTimer
			// 
			this.cmbTimer.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.cmbTimer.Location = new System.Drawing.Point(107, 7);
			this.cmbTimer.Name = "cmbTimer";
			this.cmbTimer.Size = new System.Drawing.Size(97, 25);
			this.cmbTimer.TabIndex = 10;
			this.cmbTimer.SelectedIndexChanged += new System.EventHandler(this.cmbTimer_SelectedIndexChanged);
			// 
			// lblTimer
			// 
			this.lblTimer.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.lblTimer.Location = new System.Drawing.Point(36, 9);
			this.lblTimer.Name = "lblTimer";
			this.lblTimer.Size = new System.Drawing.Size(65, 20);
			this.lblTimer.Text = "Timer";
			this.lblTimer.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblCountdown
			// 
			this.lblCountdown.Location = new System.Drawing.Point(20, 35);
			this.lblCountdown.Name = "lblCountdown";
			this.lblCountdown.Size = new System.Drawing.Size(200, 75);
			this.lblCountdown.Text = "00:00";
			this.lblCountdown.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblMotionDetection
			// 
			this.lblMotionDetection.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.lblMotionDetection.Location = new System.Drawing.Point(26, 138);
			this.lblMotionDetection.Name = "lblMotionDetection";
			this.lblMotionDetection.Size = new System.Drawing.Size(189, 20);
			this.lblMotionDetection.Text = "motion detection";
			this.lblMotionDetection.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// InactivityAlertForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lblMotionDetection);
			this.Controls.Add(this.lblCountdown);
			this.Controls.Add(this.lblTimer);
			this.Controls.Add(this.cmbTimer);
			this.Controls.Add(this.pnlDivider);
			this.Controls.Add(this.lblLow);
			this.Controls.Add(this.lblHigh);
			this.Controls.Add(this.tbSensitivity);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "InactivityAlertForm";
			this.Text = "InactivityAlertForm";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.InactivityAlertForm_Closing);
			this.ResumeLayout(false);
		}
		#endregion

		#region IDisposableView Members

		void IDisposableView.Show()
		{
			base.Show();
		}

		void IDisposableView.Hide()
		{
			base.Hide();
		}

		#endregion

		#region IModal Members

		DialogResult IModal.ShowDialog()
		{
			return base.ShowDialog();
		}

		#endregion
	}
}
