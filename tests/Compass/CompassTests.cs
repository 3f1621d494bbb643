using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CompassComponent;
using Intermec.Components;
using Xunit;

namespace FeaturesDemo.Tests.Compass
{
    public class CompassTests
    {
        /// <summary>
        /// Points the sensor stand-in at a file of these readings.
        /// </summary>
        public static void SensorFile(params string[] readings)
        {
            string file = Path.Combine(Path.GetTempPath(), "sensor-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(file, readings);
            Environment.SetEnvironmentVariable("ITC_SENSOR_FILE", file);
        }

        static string Text(Control form, string name)
        {
            return form.Controls.Find(name, true)[0].Text;
        }

        /// <summary>
        /// Starts the controller with its real form; onTick runs every 50 ms on the form's thread
        /// until the form is closed, which happens after at most closeAfter milliseconds.
        /// </summary>
        static void Run(CompassController controller, int closeAfter, Action<CompassForm> onTick)
        {
            CompassForm form = new CompassForm();
            controller.View = form;
            Stopwatch watch = Stopwatch.StartNew();
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    onTick(form);
                    if (watch.ElapsedMilliseconds > closeAfter)
                    {
                        form.Close();
                    }
                };
                timer.Start();
                controller.Start(null);
            }
        }

        [Fact]
        public void TheCompassWindowShowsTheHeadingAsTheDeviceTurns()
        {
            SensorFile("0 compass 0 40", "600 compass 45 40", "1200 compass 90 41", "0 orientation 5 -3 2");
            List<string> headings = new List<string>();
            string orientation = null;
            using (CompassController controller = new CompassController())
            {
                Run(controller, 1800, delegate(CompassForm form)
                {
                    string heading = Text(form, "labelHeadingValue") + "/" + Text(form, "labelFieldStrengthValue");
                    if (headings.Count == 0 || headings[headings.Count - 1] != heading)
                    {
                        headings.Add(heading);
                    }
                    orientation = Text(form, "labelRollValue") + " " + Text(form, "labelPitchValue") + " " + Text(form, "labelYawValue");
                });
            }
            Assert.Equal(new[] { "0.0/40", "45.0/40", "90.0/41" }, headings);
            Assert.Equal("-3.0 5.0 2.0", orientation);
        }

        [Fact]
        public void TheCalibrationToolIsOfferedOnlyOnTheDeviceTypeTheCodeNames()
        {
            FieldInfo deviceType = typeof(HardwareInfo).GetField("deviceType", BindingFlags.NonPublic | BindingFlags.Static);
            object thisDevice = deviceType.GetValue(null);
            bool offered = false;
            deviceType.SetValue(null, HardwareInfo.HandheldDeviceType.IntermecCN50);
            try
            {
                using (CompassController controller = new CompassController())
                {
                    Assert.Equal(Path.Combine(ReflectionHelper.GetCurrentDirectory(false), @"Tools\CN50Calibration.exe"), controller.ExternalCalibrationAppPath);
                    Run(controller, 200, delegate(CompassForm form) { offered = form.Menu.MenuItems[1].Enabled; });
                }
            }
            finally
            {
                deviceType.SetValue(null, thisDevice);
            }
            Assert.True(offered);
            using (CompassController controller = new CompassController())
            {
                Assert.Equal(string.Empty, controller.ExternalCalibrationAppPath);
            }
        }

        [Fact]
        public void TheCompassStartsByItsNameAsTheMainProgramAndTheSensorListStartIt()
        {
            bool shown = false;
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    foreach (Form form in FormsOpen.Now())
                    {
                        if (form is CompassForm)
                        {
                            shown = true;
                            form.Close();
                            return;
                        }
                    }
                };
                timer.Start();
                Assert.True(ReflectionHelper.ComponentExists("Compass"));
                ReflectionHelper.RunComponent("Compass", null);
            }
            Assert.True(shown);
        }
    }
}
