/*
 * A Windows Mobile form that arms and disarms an alarm in one of three modes: manually by tapping
 * a lock icon, after a chosen delay, or between two times of day. One Timer drives the delayed and
 * scheduled modes by setting IsLocked on each tick. The IsLocked setter swaps the icon and raises
 * DesiredModeChanged when the form goes from unlocked to locked. Outside code reports motion
 * through ReactToMotion, or leaving the orientation through IsInDesiredMode; both lead to React,
 * which alarms only while locked. InitializeComponent must run before InitializeControls, because
 * the latter fills in the controls the former creates.
 */
using System;
using System.Windows.Forms;
using Intermec.Components;
using Intermec.Components.UI;
using FeaturesDemoComponents;
using Microsoft.WindowsMobile.Samples.Location;

namespace SensorComponent.AntiTheft
{
	public class AntiTheftForm : FormWithDefaultMenu, IMotionAwareView, IOrientationModeAwareView, IDisposableView, IModal, IRequestAbout
	{

        #region Strings (localized)
        /// <summary>
        /// Localized delay labels. SetDelayStartTime finds the delay by comparing the combo box
        /// text with these strings, so the five must differ from each other.
        /// </summary>
        private string FiveSeconds = String.Empty;
        private string TenSeconds = String.Empty;
        private string ThirtySeconds = String.Empty;
        private string OneMinute = String.Empty;
        private string TenMinutes = String.Empty;

        private string noGPS_Warning = String.Empty;
        /// <summary>
        /// Used as a format string: {0} receives the formatted coordinates and {1} the fix time.
        /// </summary>
        private string GPS_Warning = String.Empty;
        #endregion Strings (localized)

        /// <summary>
        /// The trackbar's share of the sensitivity, at 0.01 per step; the Sensitivity getter adds
        /// the outside baseline to it.
        /// </summary>
        private double sensitivity = 0.0;
        private double baselineSensitivity = 0.0;

        /// <summary>
        /// Set from outside through LastKnownPosition and may be null; React then shows the no-GPS
        /// warning.
        /// </summary>
        private GpsPosition position = null;

        private AppSounds alarmSound = null;

        /// <summary>
        /// Shared by the delayed and scheduled modes; each mode sets its own interval before the
        /// timer is enabled.
        /// </summary>
        private Timer clock = new Timer();

        private bool locked = false;
        private int lastResetTick = Environment.TickCount;
        /// <summary>
        /// Set while React plays the alarm and shows its message, so a call that arrives in that
        /// window returns without acting.
        /// </summary>
        private bool reacting = false;
        private AppSounds silence = new AppSounds(new byte[] { });

        /// <summary>
        /// Set when the pointer drifts to the icon's edge during a press; MouseUp then keeps the
        /// current state.
        /// </summary>
        private bool cancelChange = false;
        private bool inDesiredOrientation = true;

        /// <summary>
        /// Starts at MinValue so the first React passes its ten-second check.
        /// </summary>
        private DateTime lastAlarm = DateTime.MinValue;

        /// <summary>
        /// In delayed mode, the moment to lock. In scheduled mode, the arm time, of which only the
        /// time of day is compared.
        /// </summary>
        private DateTime delayLockTime = DateTime.MaxValue;
        private DateTime delayUnlockTime = DateTime.MaxValue;

        private AlphaImage lockedImage;
        private AlphaImage lockedPressedImage;
        private AlphaImage unlockedImage;
        private AlphaImage unlockedPressedImage;

        /// <summary>
        /// Ensures the default schedule (arm in 5 minutes, disarm in 8 hours) is written only the
        /// first time scheduled mode opens; later visits keep the chosen times.
        /// </summary>
        private bool scheduleSet = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lblSetAlarm;
        private System.Windows.Forms.Panel pnlDivider1;
        private System.Windows.Forms.Panel pnlDivider2;
        private System.Windows.Forms.Panel pnlDivider3;
        private System.Windows.Forms.Panel pnlDivider4;
        private System.Windows.Forms.RadioButton rbManual;
        private System.Windows.Forms.RadioButton rbDelayed;
        private System.Windows.Forms.RadioButton rbScheduled;
        private System.Windows.Forms.ComboBox cmbDelay;
        private System.Windows.Forms.Label lblLow;
        private System.Windows.Forms.Label lblHigh;
        private System.Windows.Forms.TrackBar tbSensitivity;
        private System.Windows.Forms.Label lblArm;
        private System.Windows.Forms.Label lblDisarm;
        private System.Windows.Forms.Label lblMotionDetection;
        private Intermec.Components.UI.AlphaPictureBox pbLockIcon;
        private System.Windows.Forms.DateTimePicker timeArm;
        private System.Windows.Forms.DateTimePicker timeDisarm;


		/// <summary>
		/// The timer is only configured here; the mode handlers enable it.
		/// </summary>
		public AntiTheftForm()
		{
			InitializeComponent();
            InitializeControls();

            clock.Interval = 800;
            clock.Tick += new EventHandler(clock_Tick);
		}
        

        /// <summary>
        /// The setter raises DesiredModeChanged only on a change from unlocked to locked; setting
        /// true again while locked does not raise it. Any pressed image is replaced by the plain
        /// image of the new state.
        /// </summary>
        private bool IsLocked
        {
            get
            {
                return locked;
            }
            set
            {
                if (!locked)
                {
                    if (value && (DesiredModeChanged != null))
                    {
                        DesiredModeChanged();
                    }
                }

                locked = value;

                if (locked && (pbLockIcon.AlphaImage != lockedImage))
                {
                    pbLockIcon.AlphaImage = lockedImage;
                }
                else if (!locked && (pbLockIcon.AlphaImage != unlockedImage))
                {
                    pbLockIcon.AlphaImage = unlockedImage;
                }
            }
        }

        /// <summary>
        /// Applies the default colours, reads every localized string, image and sound after setting
        /// ResourceHelper.ComponentName, and fills the delay list.
        /// </summary>
        private void InitializeControls()
        {
            ForeColor = Default.ForeColor;
            BackColor = Default.BackColor;

            lblSetAlarm.ForeColor = ForeColor;
            lblHigh.ForeColor = ForeColor;
            lblLow.ForeColor = ForeColor;
            lblArm.ForeColor = ForeColor;
            lblDisarm.ForeColor = ForeColor;
            lblMotionDetection.ForeColor = ForeColor;
            rbDelayed.ForeColor = ForeColor;
            rbManual.ForeColor = ForeColor;
            rbScheduled.ForeColor = ForeColor;

            this.pnlDivider1.BackColor = this.ForeColor;
            this.pnlDivider2.BackColor = this.ForeColor;
            this.pnlDivider3.BackColor = this.ForeColor;
            this.pnlDivider4.BackColor = this.ForeColor;


            // Localize text
            ResourceHelper.ComponentName = "Sensor";

            this.Text = ResourceHelper.GetResourceString("Antitheft_Title");
            this.Name = this.Text;

            lblSetAlarm.Text = ResourceHelper.GetResourceString("Antitheft_SetAlarm");
            lblHigh.Text = ResourceHelper.GetResourceString("Antitheft_HighSensitivity");
            lblLow.Text = ResourceHelper.GetResourceString("Antitheft_LowSensitivity");
            lblArm.Text = ResourceHelper.GetResourceString("Antitheft_Arm");
            lblDisarm.Text = ResourceHelper.GetResourceString("Antitheft_Disarm");
            lblMotionDetection.Text = ResourceHelper.GetResourceString("Antitheft_MotionDetection");

            rbDelayed.Text = ResourceHelper.GetResourceString("Antitheft_Radio_Delayed");
            rbManual.Text = ResourceHelper.GetResourceString("Antitheft_Radio_Manual");
            rbScheduled.Text = ResourceHelper.GetResourceString("Antitheft_Radio_Scheduled");

            FiveSeconds = ResourceHelper.GetResourceString("Antitheft_5Seconds");
            TenSeconds = ResourceHelper.GetResourceString("Antitheft_10Seconds");
            ThirtySeconds = ResourceHelper.GetResourceString("Antitheft_30Seconds");
            OneMinute = ResourceHelper.GetResourceString("Antitheft_1Minute");
            TenMinutes = ResourceHelper.GetResourceString("Antitheft_10Minutes");

            noGPS_Warning = ResourceHelper.GetResourceString("Antitheft_Warning_NoGPS");
            GPS_Warning = ResourceHelper.GetResourceString("Antitheft_Warning_GPS");

            // Pictures
            lockedImage = new AlphaImage(ResourceHelper.GetResourceObject("Antitheft_LockImage"));
            lockedPressedImage = new AlphaImage(ResourceHelper.GetResourceObject("Antitheft_LockPressedImage"));
            unlockedImage = new AlphaImage(ResourceHelper.GetResourceObject("Antitheft_UnlockImage"));
            unlockedPressedImage = new AlphaImage(ResourceHelper.GetResourceObject("Antitheft_UnlockPressedImage"));

            pbLockIcon.AlphaImage = unlockedImage;
            pbLockIcon.SizeMode = PictureBoxSizeMode.StretchImage;

            // Sounds
            this.alarmSound = new AppSounds((byte[])ResourceHelper.GetResourceObject("AlarmSound"));

            // Timer options
            cmbDelay.Items.Add(FiveSeconds);
            cmbDelay.Items.Add(TenSeconds);
            cmbDelay.Items.Add(ThirtySeconds);
            cmbDelay.Items.Add(OneMinute);
            cmbDelay.Items.Add(TenMinutes);

            // Selects the five-second entry. The resulting SelectedIndexChanged does nothing,
            // because the designer leaves manual mode checked.
            cmbDelay.SelectedIndex = 0;

            this.SetupMenu();            
        }

        /// <summary>
        /// Alarms only when locked, not already reacting, and more than ten seconds after the
        /// previous alarm's message was closed. lastAlarm is stamped after MessageBox.Show returns.
        /// </summary>
        private void React()
        {
            if (locked && (alarmSound != null) && (!reacting) && (lastAlarm.AddSeconds(10) < DateTime.Now))
            {
                reacting = true;
                alarmSound.Play();

                // Show warning and position
                if ((position != null) && (position.FixType != FixType.Unknown) && (position.LatitudeValid) && (position.LongitudeValid) && (position.TimeValid))
                {
                    MessageBox.Show(string.Format(GPS_Warning, String.Format("{0:0.0000}°, {1:0.0000}°", position.Longitude, position.Latitude), position.Time));
                }
                else
                {
                    MessageBox.Show(noGPS_Warning);
                }

                this.silence.Play();

                reacting = false;

                lastAlarm = DateTime.Now;
            }
        }

        private void SetDelayStartTime()
        {
            TimeSpan dur = new TimeSpan();

            if (cmbDelay.Text == FiveSeconds)
            {
                dur = new TimeSpan(0, 0, 5);
            }
            else if (cmbDelay.Text == TenSeconds)
            {
                dur = new TimeSpan(0, 0, 10);
            }
            else if (cmbDelay.Text == ThirtySeconds)
            {
                dur = new TimeSpan(0, 0, 30);
            }
            else if (cmbDelay.Text == OneMinute)
            {
                dur = new TimeSpan(0, 1, 0);
            }
            else if (cmbDelay.Text == TenMinutes)
            {
                dur = new TimeSpan(0, 10, 0);
            }

            // An unmatched combo box text leaves dur at zero, so the lock time becomes now and the
            // next tick locks.
            delayLockTime = DateTime.Now.Add(dur);

            UpdateClockInterval();
        }

        private void UpdateClockInterval()
        {
            // Waits half of the remaining time, but never less than 250 ms. With 10 s left the
            // ticks come about 5000, 2500 and 1250 ms apart, down to the 250 ms floor. A deadline
            // already past also gives 250.
            clock.Interval = Math.Max(250, (int)(((TimeSpan)(delayLockTime - DateTime.Now)).TotalMilliseconds / 2));
        }

        /// <summary>
        /// Runs from both pickers' ValueChanged in any mode and always enables the one-second
        /// clock; ticks act only in delayed or scheduled mode.
        /// </summary>
        private void ReadSchedule()
        {
            delayLockTime = timeArm.Value;
            delayUnlockTime = timeDisarm.Value;
            
            clock.Enabled = true;
            clock.Interval = 1000;
        }




        /// <summary>
        /// CheckedChanged fires for the button being cleared and for the one being checked, so this
        /// runs twice per switch. Each run hides the mode controls, disarms and stops the clock
        /// before setting up the checked mode.
        /// </summary>
        private void rbMode_CheckedChanged(object sender, EventArgs e)
        {
            lblArm.Visible = false;
            lblDisarm.Visible = false;
            cmbDelay.Visible = false;
            timeArm.Visible = false;
            timeDisarm.Visible = false;

            IsLocked = false;
            clock.Enabled = false;

            if (rbDelayed.Checked)
            {
                cmbDelay.Visible = true;
                SetDelayStartTime();                
                clock.Enabled = true;
            }
            else if (rbScheduled.Checked)
            {
                lblArm.Visible = true;
                lblDisarm.Visible = true;

                // Set up scheduler
                Action begin = () =>
                {
                    timeArm.Visible = true;
                    timeDisarm.Visible = true;

                    if (!scheduleSet)
                    {
                        timeArm.Value = DateTime.Now.AddMinutes(5);
                        timeDisarm.Value = DateTime.Now.AddHours(8);
                        scheduleSet = true;
                        clock.Enabled = true;
                    }

                    ReadSchedule();
                };

                BeginInvoke(begin);                
            }
        }

        private void clock_Tick(object sender, EventArgs e)
        {
            // Locks once the delay has passed and stops the timer. Until then each tick recomputes
            // the interval to close in on the deadline.
            if (rbDelayed.Checked)
            {
                if (delayLockTime <= DateTime.Now)
                {
                    IsLocked = true;
                    clock.Enabled = false;
                }
                else
                {
                    UpdateClockInterval();
                }
            }
            else if (rbScheduled.Checked)
            {
                // Scheduled mode compares times of day only, so the pickers' dates are ignored.
                // Disarmed when arm is not after disarm and now is at or before the arm time, or
                // past the disarm time when arm is before disarm. When arm is after disarm the window
                // spans midnight, and it is disarmed only after the disarm time up to the arm time.
                // Example: arm 22:00, disarm 06:00, now 03:00 gives armed.
                if (((delayLockTime.TimeOfDay <= delayUnlockTime.TimeOfDay) && (DateTime.Now.TimeOfDay <= delayLockTime.TimeOfDay))
                    || ((delayLockTime.TimeOfDay < delayUnlockTime.TimeOfDay) && (DateTime.Now.TimeOfDay > delayUnlockTime.TimeOfDay))
                    || ((delayLockTime.TimeOfDay > delayUnlockTime.TimeOfDay) && (DateTime.Now.TimeOfDay > delayUnlockTime.TimeOfDay) && (DateTime.Now.TimeOfDay <= delayLockTime.TimeOfDay)))
                {
                    IsLocked = false;
                }
                else
                {
                    IsLocked = true;
                }                

            }
        }

        /// <summary>
        /// Pressed images appear only in manual mode; the other modes ignore taps.
        /// </summary>
        private void pbLockIcon_MouseDown(object sender, MouseEventArgs e)
        {
            if (rbManual.Checked)
            {
                if (IsLocked)
                {
                    pbLockIcon.AlphaImage = lockedPressedImage;
                }
                else
                {
                    pbLockIcon.AlphaImage = unlockedPressedImage;
                }
            }
        }

        /// <summary>
        /// Toggles only if the press was not cancelled by moving to the edge. The flag is cleared
        /// in every mode so it cannot affect the next press.
        /// </summary>
        private void pbLockIcon_MouseUp(object sender, MouseEventArgs e)
        {
            if (rbManual.Checked)
            {
                if (!cancelChange)
                {
                    IsLocked = !IsLocked;
                }
            }

            cancelChange = false;
        }

        private void pbLockIcon_MouseMove(object sender, MouseEventArgs e)
        {
            if (rbManual.Checked)
            {
                // Treats a 5-pixel border as leaving the icon. For the 35x43 designer size, the
                // pointer must stay within x 5..30 and y 5..38 for the release to count.
                if ((e.X < 5) || (e.X > pbLockIcon.Width - 5) || (e.Y < 5) || (e.Y > pbLockIcon.Height - 5))
                {
                    cancelChange = true;

                    if (IsLocked)
                    {
                        if (pbLockIcon.AlphaImage != lockedImage)
                        {
                            pbLockIcon.AlphaImage = lockedImage;
                        }
                    }
                    else if (pbLockIcon.AlphaImage != unlockedImage)
                    {
                        pbLockIcon.AlphaImage = unlockedImage;
                    }
                }
            }
        }

        private void tbSensitivity_ValueChanged(object sender, EventArgs e)
        {
            // With the default TrackBar range of 0..10 this gives 0 to 0.1. The designer's Value
            // of 4 gives 0.04. Subscribers receive the combined Sensitivity, not this share alone.
            sensitivity = 0.01 * tbSensitivity.Value;

            if (SensitivityChanged != null)
            {
                SensitivityChanged(Sensitivity);
            }
        }

        /// <summary>
        /// Picking a new delay disarms and restarts the countdown from now.
        /// </summary>
        private void cmbDelay_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rbDelayed.Checked)
            {
                IsLocked = false;
                SetDelayStartTime();
                clock.Enabled = true;
            }
        }

        private void timeArm_ValueChanged(object sender, EventArgs e)
        {
            ReadSchedule();
        }

        private void timeDisarm_ValueChanged(object sender, EventArgs e)
        {
            ReadSchedule();
        }



		#region IMotionAwareView Members

		public void ReactToMotion()
		{
            React();
		}

		/// <summary>
		/// The getter returns baseline plus trackbar share. The setter stores the baseline, clears
		/// the share and uses Invoke to set the trackbar to 2 on the form's thread. If the value
		/// changes, ValueChanged sets the share to 0.02 and raises SensitivityChanged. If it was
		/// already 2, no event fires and the share stays at 0.
		/// </summary>
		public double Sensitivity
		{
			get
			{
				return sensitivity + baselineSensitivity;
			}
			set
			{
                baselineSensitivity = value;
                sensitivity = 0.0;

                Invoke(new Action(() => { tbSensitivity.Value = 2; }));
			}
		}

		#endregion

        #region IMotionAwareView Members


        /// <summary>
        /// Stored only for React to read when it builds the warning.
        /// </summary>
        public GpsPosition LastKnownPosition
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }

        #endregion

        #region IMotionAwareView Members

        public event Action<double> SensitivityChanged;

        #endregion

        #region IOrientationModeAwareView Members


        /// <summary>
        /// Always reports Custom; assigned values are ignored.
        /// </summary>
        public OrientationMode DesiredMode
        {
            get
            {
                return OrientationMode.Custom;
            }
            set
            {
            }
        }

        /// <summary>
        /// Setting false calls React, which still alarms only when the form is locked.
        /// </summary>
        public bool IsInDesiredMode
        {
            get
            {
                return inDesiredOrientation;
            }
            set
            {
                inDesiredOrientation = value;

                if (!inDesiredOrientation)
                {
                    React();
                }
            }
        }

        #endregion

        #region IOrientationModeAwareView Members


        /// <summary>
        /// Raised by the IsLocked setter when the form becomes armed.
        /// </summary>
        public event Action DesiredModeChanged;

        #endregion

        /// <summary>
        /// Disposes the designer container. The images and sounds created in InitializeControls are
        /// not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout for a 240x268 client area. It starts with manual mode checked, the
        /// trackbar at 4, and the delay and schedule controls hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lblSetAlarm = new System.Windows.Forms.Label();
            this.pnlDivider1 = new System.Windows.Forms.Panel();
            this.pnlDivider2 = new System.Windows.Forms.Panel();
            this.pnlDivider3 = new System.Windows.Forms.Panel();
            this.pnlDivider4 = new System.Windows.Forms.Panel();
            this.rbManual = new System.Windows.Forms.RadioButton();
            this.rbDelayed = new System.Windows.Forms.RadioButton();
            this.rbScheduled = new System.Windows.Forms.RadioButton();
            this.cmbDelay = new System.Windows.Forms.ComboBox();
            this.lblLow = new System.Windows.Forms.Label();
            this.lblHigh = new System.Windows.Forms.Label();
            this.tbSensitivity = new System.Windows.Forms.TrackBar();
            this.lblArm = new System.Windows.Forms.Label();
            this.lblDisarm = new System.Windows.Forms.Label();
            this.lblMotionDetection = new System.Windows.Forms.Label();
            this.pbLockIcon = new Intermec.Components.UI.AlphaPictureBox();
            this.timeArm = new System.Windows.Forms.DateTimePicker();
            this.timeDisarm = new System.Windows.Forms.DateTimePicker();
            ((System.ComponentModel.ISupportInitialize)(this.pbLockIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSetAlarm
            // 
            this.lblSetAlarm.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblSetAlarm.Location = new System.Drawing.Point(3, 5);
            this.lblSetAlarm.Name = "lblSetAlarm";
            this.lblSetAlarm.Size = new System.Drawing.Size(100, 20);
            this.lblSetAlarm.Text = "set alarm";
            // 
            // pnlDivider1
            // 
            this.pnlDivider1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDivider1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlDivider1.Location = new System.Drawing.Point(0, 28);
            this.pnlDivider1.Name = "pnlDivider1";
            this.pnlDivider1.Size = new System.Drawing.Size(240, 1);
            // 
            // pnlDivider2
            // 
            this.pnlDivider2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDivider2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlDivider2.Location = new System.Drawing.Point(0, 72);
            this.pnlDivider2.Name = "pnlDivider2";
            this.pnlDivider2.Size = new System.Drawing.Size(240, 1);
            // 
            // pnlDivider3
            // 
            this.pnlDivider3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDivider3.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlDivider3.Location = new System.Drawing.Point(0, 122);
            this.pnlDivider3.Name = "pnlDivider3";
            this.pnlDivider3.Size = new System.Drawing.Size(240, 1);
            // 
            // pnlDivider4
            // 
            this.pnlDivider4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDivider4.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlDivider4.Location = new System.Drawing.Point(0, 194);
            this.pnlDivider4.Name = "pnlDivider4";
            this.pnlDivider4.Size = new System.Drawing.Size(240, 1);
            // 
            // rbManual
            // 
            this.rbManual.Checked = true;
            this.rbManual.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.rbManual.Location = new System.Drawing.Point(3, 39);
            this.rbManual.Name = "rbManual";
            this.rbManual.Size = new System.Drawing.Size(119, 20);
            this.rbManual.TabIndex = 0;
            this.rbManual.Text = "manual";
            this.rbManual.CheckedChanged += new System.EventHandler(this.rbMode_CheckedChanged);
            // 
            // rbDelayed
            // 
            this.rbDelayed.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.rbDelayed.Location = new System.Drawing.Point(3, 85);
            this.rbDelayed.Name = "rbDelayed";
            this.rbDelayed.Size = new System.Drawing.Size(119, 20);
            this.rbDelayed.TabIndex = 5;
            this.rbDelayed.TabStop = false;
            this.rbDelayed.Text = "delayed";
            this.rbDelayed.CheckedChanged += new System.EventHandler(this.rbMode_CheckedChanged);
            // 
            // rbScheduled
            // 
            this.rbScheduled.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.rbScheduled.Location = new System.Drawing.Point(3, 145);
            this.rbScheduled.Name = "rbScheduled";
            this.rbScheduled.Size = new System.Drawing.Size(127, 27);
            this.rbScheduled.TabIndex = 6;
            this.rbScheduled.TabStop = false;
            this.rbScheduled.Text = "scheduled";
            this.rbScheduled.CheckedChanged += new System.EventHandler(this.rbMode_CheckedChanged);
            // 
            // cmbDelay
            // 
            this.cmbDelay.Location = new System.Drawing.Point(128, 85);
            this.cmbDelay.Name = "cmbDelay";
            this.cmbDelay.Size = new System.Drawing.Size(109, 22);
            this.cmbDelay.TabIndex = 7;
            this.cmbDelay.Visible = false;
            this.cmbDelay.SelectedIndexChanged += new System.EventHandler(this.cmbDelay_SelectedIndexChanged);
            // 
            // lblLow
            // 
            this.lblLow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLow.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblLow.Location = new System.Drawing.Point(136, 248);
            this.lblLow.Name = "lblLow";
            this.lblLow.Size = new System.Drawing.Size(40, 20);
            this.lblLow.Text = "low";
            this.lblLow.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblHigh
            // 
            this.lblHigh.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblHigh.Location = new System.Drawing.Point(52, 247);
            this.lblHigh.Name = "lblHigh";
            this.lblHigh.Size = new System.Drawing.Size(40, 20);
            this.lblHigh.Text = "high";
            // 
            // tbSensitivity
            // 
            this.tbSensitivity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSensitivity.Location = new System.Drawing.Point(49, 223);
            this.tbSensitivity.Name = "tbSensitivity";
            this.tbSensitivity.Size = new System.Drawing.Size(136, 21);
            this.tbSensitivity.TabIndex = 24;
            this.tbSensitivity.Value = 4;
            this.tbSensitivity.ValueChanged += new System.EventHandler(this.tbSensitivity_ValueChanged);
            // 
            // lblArm
            // 
            this.lblArm.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblArm.Location = new System.Drawing.Point(78, 125);
            this.lblArm.Name = "lblArm";
            this.lblArm.Size = new System.Drawing.Size(52, 20);
            this.lblArm.Text = "arm";
            this.lblArm.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblArm.Visible = false;
            // 
            // lblDisarm
            // 
            this.lblDisarm.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblDisarm.Location = new System.Drawing.Point(78, 170);
            this.lblDisarm.Name = "lblDisarm";
            this.lblDisarm.Size = new System.Drawing.Size(52, 20);
            this.lblDisarm.Text = "disarm";
            this.lblDisarm.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblDisarm.Visible = false;
            // 
            // lblMotionDetection
            // 
            this.lblMotionDetection.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblMotionDetection.Location = new System.Drawing.Point(56, 198);
            this.lblMotionDetection.Name = "lblMotionDetection";
            this.lblMotionDetection.Size = new System.Drawing.Size(128, 20);
            this.lblMotionDetection.Text = "motion detection";
            this.lblMotionDetection.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pbLockIcon
            // 
            this.pbLockIcon.Location = new System.Drawing.Point(169, 29);
            this.pbLockIcon.Name = "pbLockIcon";
            this.pbLockIcon.Size = new System.Drawing.Size(35, 43);
            this.pbLockIcon.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbLockIcon_MouseMove);
            this.pbLockIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbLockIcon_MouseDown);
            this.pbLockIcon.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbLockIcon_MouseUp);
            // 
            // timeArm
            // 
            this.timeArm.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.timeArm.Location = new System.Drawing.Point(136, 124);
            this.timeArm.Name = "timeArm";
            this.timeArm.ShowUpDown = true;
            this.timeArm.Size = new System.Drawing.Size(101, 22);
            this.timeArm.TabIndex = 30;
            this.timeArm.Visible = false;
            this.timeArm.ValueChanged += new System.EventHandler(this.timeArm_ValueChanged);
            // 
            // timeDisarm
            // 
            this.timeDisarm.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.timeDisarm.Location = new System.Drawing.Point(136, 170);
            this.timeDisarm.Name = "timeDisarm";
            this.timeDisarm.ShowUpDown = true;
            this.timeDisarm.Size = new System.Drawing.Size(101, 22);
            this.timeDisarm.TabIndex = 31;
            this.timeDisarm.Visible = false;
            this.timeDisarm.ValueChanged += new System.EventHandler(this.timeDisarm_ValueChanged);
            // 
            // AntiTheftForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.timeDisarm);
            this.Controls.Add(this.timeArm);
            this.Controls.Add(this.pbLockIcon);
            this.Controls.Add(this.lblMotionDetection);
            this.Controls.Add(this.lblDisarm);
            this.Controls.Add(this.lblArm);
            this.Controls.Add(this.lblLow);
            this.Controls.Add(this.lblHigh);
            this.Controls.Add(this.tbSensitivity);
            this.Controls.Add(this.cmbDelay);
            this.Controls.Add(this.rbScheduled);
            this.Controls.Add(this.rbDelayed);
            this.Controls.Add(this.pnlDivider4);
            this.Controls.Add(this.pnlDivider3);
            this.Controls.Add(this.pnlDivider2);
            this.Controls.Add(this.pnlDivider1);
            this.Controls.Add(this.lblSetAlarm);
            this.Controls.Add(this.rbManual);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "AntiTheftForm";
            this.Text = "AntiTheftForm";
            ((System.ComponentModel.ISupportInitialize)(this.pbLockIcon)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
