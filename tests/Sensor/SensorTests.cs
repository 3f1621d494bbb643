using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Intermec.Components;
using Intermec.DataCollection;
using SensorComponent;
using SensorComponent.AntiTheft;
using SensorComponent.Inactivity;
using SensorComponent.Pedometer;
using SensorComponent.QuickScan;
using SensorComponent.ScanGesture;
using SensorComponent.ScreenBlanking;
using Xunit;

namespace FeaturesDemo.Tests.Sensor
{
    /// <summary>
    /// The sensor demos through their controller, with their real forms and models over the sensor
    /// stand-ins. A line "&lt;ms&gt; acceleration x y z" of the sensor file reaches the demos as
    /// (y, -x, -z): "0 0 1" is the device lying level, "0 -1 0" upside down (holstered).
    /// </summary>
    public class SensorTests
    {
        const string Level = "0 0 1";
        const string Holster = "0 -1 0";

        static string TempFile(params string[] lines)
        {
            string file = Path.Combine(Path.GetTempPath(), "sensor-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(file, lines);
            return file;
        }

        /// <summary>
        /// Points the sensor stand-ins at a file of acceleration readings: pairs of milliseconds
        /// and "x y z".
        /// </summary>
        static void Readings(params object[] timesAndReadings)
        {
            List<string> lines = new List<string>();
            for (int i = 0; i < timesAndReadings.Length; i += 2)
            {
                lines.Add(timesAndReadings[i] + " acceleration " + timesAndReadings[i + 1]);
            }
            Environment.SetEnvironmentVariable("ITC_SENSOR_FILE", TempFile(lines.ToArray()));
        }

        /// <summary>
        /// A walk: each stride of 400 ms, its total g 1.3, 1.0, 0.7, 1.0, from the given time.
        /// </summary>
        static IEnumerable<object> Strides(int from, int count)
        {
            for (int i = 0; i < count; i++)
            {
                foreach (object o in new object[] { from + i * 400, "0 0 1.3", from + i * 400 + 100, Level, from + i * 400 + 200, "0 0 0.7", from + i * 400 + 300, Level })
                {
                    yield return o;
                }
            }
        }

        static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// The text of a message box that shows, which is then closed as its OK does; null when
        /// none shows.
        /// </summary>
        static string Message()
        {
            Form box = FormsOpen.Now().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && !f.IsDisposed && f.Tag == null);
            if (box == null)
            {
                return null;
            }
            box.Tag = "answered";
            box.BeginInvoke(new MethodInvoker(box.Close));
            return (string)Field(box, "msgbox_text");
        }

        /// <summary>
        /// Leaves every dialog still open, when a test has gone wrong.
        /// </summary>
        static void CloseAll()
        {
            foreach (Form form in FormsOpen.Now().Where(f => f.Visible && f.Modal).ToArray())
            {
                form.BeginInvoke(new MethodInvoker(form.Close));
            }
        }

        /// <summary>
        /// Starts the component by name on this thread, as the main program and the selection list
        /// do, and works its forms from a timer: the instructions are started as their Start does,
        /// then step(screen, ms) runs every 50 ms, ms counted from when the demo's screen got its
        /// window (its readings start just before), until it returns false; the screen is then left
        /// as its Exit does, and the selection list as its Back does. A failure in step is thrown here.
        /// </summary>
        static void Run<T>(string name, Func<T, long, bool> step) where T : Form
        {
            T screen = null;
            Stopwatch watch = new Stopwatch();
            Exception failure = null;
            bool done = false;
            // The window is watched for from another thread: the screen's own thread may be busy
            // laying it out for a while after its readings have started.
            System.Threading.Thread windowWatch = new System.Threading.Thread(delegate()
            {
                while (!done && !watch.IsRunning)
                {
                    if (FormsOpen.Now().Any(f => f is T && f.Visible && f.IsHandleCreated))
                    {
                        watch.Start();
                    }
                    System.Threading.Thread.Sleep(5);
                }
            });
            windowWatch.IsBackground = true;
            windowWatch.Start();
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                Stopwatch total = Stopwatch.StartNew();
                timer.Tick += delegate
                {
                    if (total.ElapsedMilliseconds > 25000)
                    {
                        CloseAll();
                    }
                    foreach (Form form in FormsOpen.Now())
                    {
                        if (form is BaseInstructionsForm && form.Visible && form.Modal)
                        {
                            form.Menu.MenuItems[0].PerformClick();
                        }
                        else if (screen == null && form is T && form.Visible)
                        {
                            screen = (T)form;
                            watch.Start();
                        }
                        else if (done && form is SelectionForm && form.Visible)
                        {
                            form.DialogResult = DialogResult.OK;
                        }
                    }
                    if (screen != null && !done)
                    {
                        try
                        {
                            done = !step(screen, watch.ElapsedMilliseconds) || watch.ElapsedMilliseconds > 18000;
                        }
                        catch (Exception ex)
                        {
                            failure = ex;
                            done = true;
                        }
                        if (done)
                        {
                            Message();
                            screen.DialogResult = DialogResult.OK;
                        }
                    }
                };
                timer.Start();
                ReflectionHelper.RunComponent(name, null);
            }
            // The window watch ends too, should the screen not have shown
            done = true;
            Assert.True(screen != null, name + " showed its screen");
            if (failure != null)
            {
                throw failure;
            }
        }

        [Fact]
        public void TheListOffersTheDemosAndTheCompassAndOpensTheChosenOneAfterItsInstructions()
        {
            Readings(0, Level);
            string[] offered = null;
            bool instructions = false;
            string[] toOpen = { "Inactivity", "Compass" };
            string waitingFor = null;
            List<string> opened = new List<string>();
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                Stopwatch total = Stopwatch.StartNew();
                timer.Tick += delegate
                {
                    if (total.ElapsedMilliseconds > 15000)
                    {
                        CloseAll();
                    }
                    foreach (Form form in FormsOpen.Now())
                    {
                        if (form is SelectionForm && form.Visible && form.Modal && waitingFor == null)
                        {
                            ListView list = Find<ListView>(form, "lvDemos");
                            offered = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                            if (opened.Count == toOpen.Length)
                            {
                                form.DialogResult = DialogResult.OK;
                                continue;
                            }
                            waitingFor = toOpen[opened.Count];
                            list.SelectedItems.Clear();
                            list.Items.Cast<ListViewItem>().First(i => (string)i.Tag == waitingFor).Selected = true;
                            // Tapped: the demo runs once this tick is over
                            MethodInfo activate = form.GetType().GetMethod("lvDemos_ItemActivate", BindingFlags.NonPublic | BindingFlags.Instance);
                            form.BeginInvoke(new MethodInvoker(() => activate.Invoke(form, new object[] { list, EventArgs.Empty })));
                        }
                        else if (form is InactivityInstructionsForm && form.Visible && form.Modal)
                        {
                            instructions = true;
                            form.Menu.MenuItems[0].PerformClick();
                        }
                        else if (waitingFor != null && (form is InactivityAlertForm || form.GetType().Name == "CompassForm") && form.Visible)
                        {
                            opened.Add(form.GetType().Name);
                            waitingFor = null;
                            form.Close();
                        }
                    }
                };
                timer.Start();
                ReflectionHelper.RunComponent("Sensor", null);
            }
            Assert.Equal(new[] { "Pedometer", "Inactivity", "Anti-Theft", "Scan Gesture", "Quick Scan", "Screen Blanking", "Compass" }, offered);
            Assert.True(instructions);
            Assert.Equal(new[] { "InactivityAlertForm", "CompassForm" }, opened);
        }

        [Fact]
        public void ArmedByTheLockTheAlarmSoundsOnAShakeWithTheLastGpsPosition()
        {
            Readings(0, Level, 3500, "0.5 0.3 1.2", 3600, "-0.4 0.2 0.8", 3700, Level);
            Environment.SetEnvironmentVariable("GPS_POSITIONS_FILE", TempFile(Enumerable.Repeat("2024-07-03T14:05:09,54.2095,-97.5,3D,230.5,7,1.2,3:40", 6).ToArray()));
            FeaturesDemoComponents.GPSSystem.Settings.GpsDevice.Open();
            string early = null, alarm = null;
            try
            {
                Run<AntiTheftForm>("Anti-Theft", delegate(AntiTheftForm form, long ms)
                {
                    if (ms < 2400)
                    {
                        early = early ?? Message();
                    }
                    if (ms > 1000 && Field(form, "locked").Equals(false))
                    {
                        // The lock icon, tapped
                        Control lockIcon = Find<Control>(form, "pbLockIcon");
                        MouseEventArgs tap = new MouseEventArgs(MouseButtons.Left, 1, 15, 20, 0);
                        typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lockIcon, new object[] { tap });
                        typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lockIcon, new object[] { tap });
                    }
                    alarm = alarm ?? Message();
                    return alarm == null && ms < 6000;
                });
            }
            finally
            {
                FeaturesDemoComponents.GPSSystem.Settings.GpsDevice.Close();
                Environment.SetEnvironmentVariable("GPS_POSITIONS_FILE", null);
            }
            Assert.Null(early);
            Assert.Equal("Theft alarm! The device was moved. Last known position: -97.5000°, 54.2095° at " + new DateTime(2024, 7, 3, 14, 5, 9) + ".", alarm);
        }

        [Fact]
        public void DelayedTheAlarmIsArmedOnlyOnceTheDelayIsOver()
        {
            Readings(0, Level, 2000, "0.5 0.3 1.2", 2100, Level, 7500, "0.5 0.3 1.2", 7600, Level);
            string beforeArmed = null, alarm = null;
            Run<AntiTheftForm>("Anti-Theft", delegate(AntiTheftForm form, long ms)
            {
                // Delayed by the first choice, 5 seconds
                Find<RadioButton>(form, "rbDelayed").Checked = true;
                if (ms < 6400)
                {
                    beforeArmed = beforeArmed ?? Message();
                }
                else
                {
                    alarm = alarm ?? Message();
                }
                return alarm == null && ms < 9500;
            });
            Assert.Null(beforeArmed);
            Assert.Equal("Theft alarm! The device was moved.", alarm);
        }

        [Fact]
        public void ScheduledTheAlarmIsArmedBetweenTheArmAndDisarmTimes()
        {
            Readings(0, Level);
            bool inside = false, outside = true, overnight = false;
            Run<AntiTheftForm>("Anti-Theft", delegate(AntiTheftForm form, long ms)
            {
                RadioButton scheduled = Find<RadioButton>(form, "rbScheduled");
                DateTimePicker arm = Find<DateTimePicker>(form, "timeArm");
                DateTimePicker disarm = Find<DateTimePicker>(form, "timeDisarm");
                if (!scheduled.Checked)
                {
                    scheduled.Checked = true;
                }
                else if (ms > 300 && ms < 2000 && arm.Value > DateTime.Now)
                {
                    arm.Value = DateTime.Now.AddMinutes(-1);
                    disarm.Value = DateTime.Now.AddHours(1);
                }
                else if (ms >= 2000 && arm.Value < DateTime.Now)
                {
                    inside = (bool)Field(form, "locked");
                    arm.Value = DateTime.Now.AddHours(1);
                    disarm.Value = DateTime.Now.AddHours(2);
                }
                else if (ms > 3500 && ms < 5000 && arm.Value < disarm.Value)
                {
                    outside = (bool)Field(form, "locked");
                    // Armed from later today until earlier tomorrow, so now too
                    arm.Value = DateTime.Now.AddHours(2);
                    disarm.Value = DateTime.Now.AddHours(1);
                }
                else if (ms > 5000)
                {
                    overnight = (bool)Field(form, "locked");
                    return !overnight && ms < 15000;
                }
                return true;
            });
            Assert.True(inside);
            Assert.False(outside);
            Assert.True(overnight);
        }

        [Fact]
        public void InactivityAlarmsAfterTheSetTimeWithoutMotionAndMotionStartsItAgain()
        {
            Readings(0, Level, 2000, "0.3 0 1", 2100, Level);
            string early = null, alarm = null;
            long alarmAt = 0;
            Run<InactivityAlertForm>("Inactivity", delegate(InactivityAlertForm form, long ms)
            {
                ComboBox timer = Find<ComboBox>(form, "cmbTimer");
                if (timer.SelectedIndex == 0)
                {
                    timer.SelectedIndex = 1;
                }
                if (ms < 6400)
                {
                    early = early ?? Message();
                }
                else if ((alarm = Message()) != null)
                {
                    alarmAt = ms;
                }
                return alarm == null && ms < 9000;
            });
            Assert.Null(early);
            Assert.Equal("Inactivity alarm! The device has not moved for 5 seconds.", alarm);
        }

        [Fact]
        public void ThePedometerCountsTenStepsForTenStridesOnceSet()
        {
            List<object> walk = new List<object> { 0, Level };
            walk.AddRange(Strides(1000, 3));
            walk.AddRange(new object[] { 2200, Level });
            walk.AddRange(Strides(3600, 10));
            walk.AddRange(new object[] { 7600, Level });
            Readings(walk.ToArray());
            string beforeSet = null, afterCalibrationWalk = null, afterWalk = null;
            bool set = false;
            Run<PedometerForm>("Pedometer", delegate(PedometerForm form, long ms)
            {
                Label count = Find<Label>(form, "lblCount");
                if (ms > 1800 && !set)
                {
                    beforeSet = count.Text;
                    set = true;
                    // Set
                    form.Menu.MenuItems[0].PerformClick();
                }
                if (ms > 3000 && afterCalibrationWalk == null)
                {
                    afterCalibrationWalk = count.Text;
                }
                afterWalk = count.Text;
                return ms < 8400;
            });
            Assert.Equal("0", beforeSet);
            Assert.Equal(10, int.Parse(afterWalk) - int.Parse(afterCalibrationWalk));
        }

        [Fact]
        public void SetTakesTheStepLevelFromTheLast20ReadingsOnly()
        {
            // Four levels of 100 ms each over and over: 20 readings (400 ms) hold them all.
            List<object> readings = new List<object>();
            for (int ms = 0; ms < 4000; ms += 400)
            {
                readings.AddRange(new object[] { ms, "0 0 1.6", ms + 100, "0 0 1.2", ms + 200, "0 0 0.8", ms + 300, "0 0 0.4" });
            }
            Readings(readings.ToArray());
            double tooEarly = -1, level = -1;
            Run<PedometerForm>("Pedometer", delegate(PedometerForm form, long ms)
            {
                if (tooEarly < 0)
                {
                    // Set before 20 readings have come
                    form.Menu.MenuItems[0].PerformClick();
                    tooEarly = form.StepLevel;
                }
                else if (ms > 1000)
                {
                    form.Menu.MenuItems[0].PerformClick();
                    level = form.StepLevel;
                    return false;
                }
                return true;
            });
            Assert.Equal(0, tooEarly);
            // The three highest average 1.6, the three lowest 0.4: 10% down from 1.6 towards 0.4
            Assert.Equal(1.48, level, 6);
        }

        /// <summary>
        /// The states the scanner took while step ran; the first is its state when the demo
        /// showed.
        /// </summary>
        static List<bool> ScannerStates<T>(string name, Func<T, long, bool> step) where T : Form
        {
            List<bool> states = new List<bool>();
            Run<T>(name, delegate(T form, long ms)
            {
                bool on = FeaturesDemoComponents.BarcodeScanner.GetInstance().ScannerOn;
                if (states.Count == 0 || states[states.Count - 1] != on)
                {
                    states.Add(on);
                }
                return step(form, ms);
            });
            return states;
        }

        [Fact]
        public void QuickScanTurnsTheScannerOffInTheHolsterAndOnWhileMovingInMotionMode()
        {
            Readings(0, Level, 1500, Holster, 4000, Level,
                7500, "0.3 0 1", 7600, "0 0.3 1", 7700, "0.3 0 1", 7800, "0 0.3 1", 7900, Level);
            long offAfterMotion = 0;
            List<bool> states = ScannerStates<QuickScanForm>("Quick Scan", delegate(QuickScanForm form, long ms)
            {
                if (ms > 6500)
                {
                    // Motion mode
                    Find<ComboBox>(form, "cmbOrientation").SelectedIndex = 3;
                }
                if (ms > 7900 && offAfterMotion == 0 && !FeaturesDemoComponents.BarcodeScanner.GetInstance().ScannerOn)
                {
                    offAfterMotion = ms;
                }
                return ms < 10000;
            });
            // Out of the holster on, in it off, out on; in Motion mode off while still, on while
            // moving, off again a second after
            Assert.Equal(new[] { true, false, true, false, true, false }, states.SkipWhile(on => !on).ToArray());
            Assert.InRange(offAfterMotion, 8800, 10000);
        }

        [Fact]
        public void TheScanGesturesTurnTheScannerOnAndAcceptOrRejectTheScannedBarcode()
        {
            string tilt = "0 -0.6 0.7", right = "-0.5 0 0.5", left = "0.5 0 0.5";
            Readings(0, Level, 1000, tilt, 1300, Level, 3500, right, 3800, Level, 6000, left, 6300, Level);
            string barcodes = TempFile();
            Environment.SetEnvironmentVariable("SCANNER_BARCODES_FILE", barcodes);
            bool scannerOnAtStart = true, scannerOn = false;
            string[] accepted = null, rejected = null;
            Run<ScanGestureForm>("Scan Gesture", delegate(ScanGestureForm form, long ms)
            {
                bool on = FeaturesDemoComponents.BarcodeScanner.GetInstance().ScannerOn;
                if (ms < 900)
                {
                    scannerOnAtStart = on;
                }
                else if (on && !scannerOn)
                {
                    scannerOn = true;
                    File.AppendAllText(barcodes, "Code39,FIRST\n");
                }
                if (ms > 4200 && File.ReadAllLines(barcodes).Length == 1)
                {
                    File.AppendAllText(barcodes, "Code39,SECOND\n");
                }
                accepted = Find<ListBox>(form, "lbAccepted").Items.Cast<string>().ToArray();
                rejected = Find<ListBox>(form, "lbRejected").Items.Cast<string>().ToArray();
                return ms < 7000;
            });
            // Later tests' scanners read no barcodes of this one
            Environment.SetEnvironmentVariable("SCANNER_BARCODES_FILE", null);
            Assert.False(scannerOnAtStart);
            Assert.True(scannerOn);
            Assert.Equal(new[] { "FIRST" }, accepted);
            Assert.Equal(new[] { "SECOND" }, rejected);
        }

        /// <summary>
        /// The states the backlight took while step ran.
        /// </summary>
        static List<Backlight.BacklightState> BacklightStates(Func<ScreenBlankingForm, long, bool> step)
        {
            List<Backlight.BacklightState> states = new List<Backlight.BacklightState>();
            Run<ScreenBlankingForm>("Screen Blanking", delegate(ScreenBlankingForm form, long ms)
            {
                Backlight.BacklightState state = Backlight.GetState();
                if (states.Count == 0 || states[states.Count - 1] != state)
                {
                    states.Add(state);
                }
                return step(form, ms);
            });
            return states;
        }

        [Fact]
        public void ScreenBlankingSwitchesTheBacklightOffInTheHolsterAndAfterThreeStillSecondsInMotionMode()
        {
            Readings(0, Level, 1500, Holster, 4000, Level, 6500, "0.3 0 1", 6600, "0 0.3 1", 6700, Level);
            long offAfterMotion = 0;
            List<Backlight.BacklightState> states = BacklightStates(delegate(ScreenBlankingForm form, long ms)
            {
                if (ms > 5500)
                {
                    // Motion mode
                    Find<ComboBox>(form, "cmbOrientation").SelectedIndex = 3;
                }
                if (ms > 6700 && offAfterMotion == 0 && Backlight.GetState() == Backlight.BacklightState.Off)
                {
                    offAfterMotion = ms;
                }
                return ms < 11000;
            });
            // In the holster off, out of it on; in Motion mode on while moving, off 3 s after
            Assert.Equal(new[] { Backlight.BacklightState.Full, Backlight.BacklightState.Off, Backlight.BacklightState.Full,
                Backlight.BacklightState.Off }, states.SkipWhile(state => state != Backlight.BacklightState.Full).ToArray());
            Assert.InRange(offAfterMotion, 9600, 11000);
        }

        [Fact]
        public void AModeChosenIsAppliedToTheDeviceAsItLies()
        {
            // Lying still: Motion switches the backlight off 3 s after it is chosen, then Dock (not
            // docked) on again at once
            Readings(0, Level);
            long docked = 0;
            List<Backlight.BacklightState> states = BacklightStates(delegate(ScreenBlankingForm form, long ms)
            {
                ComboBox mode = Find<ComboBox>(form, "cmbOrientation");
                if (mode.SelectedIndex == 0)
                {
                    mode.SelectedIndex = 3;
                }
                else if (docked == 0 && Backlight.GetState() == Backlight.BacklightState.Off)
                {
                    mode.SelectedIndex = 4;
                    docked = ms;
                }
                return docked == 0 ? ms < 6000 : ms < docked + 1000;
            });
            Assert.Equal(new[] { Backlight.BacklightState.Full, Backlight.BacklightState.Off, Backlight.BacklightState.Full },
                states.SkipWhile(state => state != Backlight.BacklightState.Full).ToArray());
        }

        [Fact]
        public void AnOrientationTakesEffectOnlyWhenNoneOfTheLastReadingsDisagree()
        {
            // Readings that change a little every 100 ms, so each of them reaches the demo
            List<object> readings = new List<object>();
            for (int ms = 0; ms < 6000; ms += 100)
            {
                bool holstered = ms == 1500 || ms == 1600 || (ms >= 3000 && ms != 4500 && ms != 4600);
                readings.Add(ms);
                readings.Add(holstered ? (ms % 200 == 0 ? Holster : "0.01 -1 0") : (ms % 200 == 0 ? Level : "0.01 0 1"));
            }
            Readings(readings.ToArray());
            List<Backlight.BacklightState> states = BacklightStates((form, ms) => ms < 6000);
            // Two holstered readings among level ones leave the backlight on, two level ones among
            // holstered ones leave it off
            Assert.Equal(new[] { Backlight.BacklightState.Full, Backlight.BacklightState.Off }, states.SkipWhile(state => state != Backlight.BacklightState.Full).ToArray());
        }

        [Fact]
        public void SensorAndEachDemoAreComponentsWithTheirIconsThatStartByName()
        {
            Readings(0, Level);
            foreach (string name in new[] { "Sensor", "Anti-Theft", "Inactivity", "Pedometer", "Quick Scan", "Scan Gesture", "Screen Blanking" })
            {
                Assert.True(ReflectionHelper.ComponentExists(name), name);
                using (IComponent component = ReflectionHelper.CreateComponent(name))
                {
                    Assert.True(component.Supported, name);
                    Assert.IsType<System.Drawing.Icon>(ObjectStore.GetObject(component.ResourceRoot, name + "_Icon"));
                }
            }
            // By name a demo opens on its own screen, without the list or instructions
            bool straight = false;
            Run<QuickScanForm>("Quick Scan", delegate(QuickScanForm form, long ms)
            {
                straight = !FormsOpen.Now().Any(f => (f is SelectionForm || f is BaseInstructionsForm) && f.Visible);
                return false;
            });
            Assert.True(straight);
        }

        [Fact]
        public void SensorComponentExeStartsOnItsList()
        {
            Readings(0, Level);
            ProcessStartInfo info = new ProcessStartInfo("mono", "SensorComponent.exe");
            info.WorkingDirectory = ReflectionHelper.GetCurrentDirectory(false);
            info.UseShellExecute = false;
            bool shown = false;
            using (Process program = Process.Start(info))
            {
                try
                {
                    for (int i = 0; i < 75 && !shown; i++)
                    {
                        System.Threading.Thread.Sleep(200);
                        ProcessStartInfo search = new ProcessStartInfo("xdotool", "search --onlyvisible --name \"^Sensor$\"");
                        search.UseShellExecute = false;
                        search.RedirectStandardOutput = true;
                        using (Process xdotool = Process.Start(search))
                        {
                            shown = xdotool.StandardOutput.ReadToEnd().Trim().Length > 0;
                            xdotool.WaitForExit();
                        }
                    }
                }
                finally
                {
                    program.Kill();
                }
            }
            Assert.True(shown);
        }

        [Fact]
        public void TheSelfTestPasses()
        {
            // Still: the sensors' own check wants the readings steady.
            Readings(0, Level);
            bool passed = false;
            string message = null;
            using (Controller controller = new Controller())
            {
                controller.TestComplete += delegate(Intermec.Components.Test.ITest sender, bool success, string text)
                {
                    passed = success;
                    message = text;
                };
                controller.RunTest();
            }
            Assert.True(passed, message);
        }
    }
}
