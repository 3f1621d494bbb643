using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CN50Calibration;
using FeaturesDemo.Tests.Installers;
using Microsoft.Win32;
using Xunit;

namespace FeaturesDemo.Tests.CN50Calibration
{
    public class CalibrationTests
    {
        const string CompassKey = @"Software\Intermec\Compass";

        static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return condition();
        }

        static byte[] SavedCalibration()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CompassKey))
            {
                return key == null ? null : (byte[])key.GetValue("CalibrationData");
            }
        }

        [Fact]
        public void WithoutASensorTheToolExitsCleanly()
        {
            using (Process tool = MonoProcess.Start(Path.Combine(MonoProcess.Bin, "CN50Calibration.exe"), "", "ITC_SENSOR_FILE="))
            {
                string window = string.Empty;
                for (int i = 0; i < 240 && window.Length == 0; i++)
                {
                    Thread.Sleep(250);
                    window = XmlFixUpTests.Xdotool("search --onlyvisible --name \"^Compass Calibration$\"").Trim();
                }
                // Exit, the first item of the menu bar, as a user clicks it: again while the
                // window, still being drawn, does not take the click yet
                bool exited = false;
                for (int i = 0; i < 30 && !exited; i++)
                {
                    XmlFixUpTests.Xdotool("mousemove --window " + window.Split('\n')[0] + " 15 8 click 1");
                    exited = tool.WaitForExit(1000);
                }
                if (!exited)
                {
                    tool.Kill();
                }
                Assert.True(exited);
                // The half-made compass's finalizer does not throw at the exit
                Assert.Equal(0, tool.ExitCode);
            }
        }

        [Fact]
        public void TheToolCalibratesFromTheReadingsThenSavesResetsAndLoadsTheCalibration()
        {
            Compass.CompassTests.SensorFile("0 compass 0 40", "400 compass 45 40", "800 compass 90 40", "0 orientation 5 -3 0");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CompassKey))
            {
                key.DeleteValue("CalibrationData", false);
            }
            using (CalibrationForm form = new CalibrationForm())
            {
                form.Show();
                Menu.MenuItemCollection menu = form.Menu.MenuItems[1].MenuItems;
                Control x = form.Controls.Find("labelXValue", true)[0];
                menu[0].PerformClick();
                Assert.True(menu[0].Checked);

                Assert.True(WaitFor(delegate { return x.Text == "Calibrated"; }, 30000));
                Assert.Equal("90", form.Controls.Find("labelHeadingValue", true)[0].Text);
                Assert.Equal("Not calibrated", form.Controls.Find("labelYValue", true)[0].Text);

                menu[1].PerformClick();
                byte[] saved = SavedCalibration();
                Assert.Equal(27, saved.Length);

                menu[4].PerformClick();
                Assert.True(WaitFor(delegate { return x.Text == "Not calibrated"; }, 30000));

                menu[2].PerformClick();
                Assert.False(menu[0].Checked);
                menu[1].PerformClick();
                Assert.Equal(saved, SavedCalibration());
                form.Close();
            }
        }
    }
}
