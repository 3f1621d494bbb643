using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using CN50Calibration;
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

                Assert.True(WaitFor(delegate { return x.Text == "Calibrated"; }, 3000));
                Assert.Equal("90", form.Controls.Find("labelHeadingValue", true)[0].Text);
                Assert.Equal("Not calibrated", form.Controls.Find("labelYValue", true)[0].Text);

                menu[1].PerformClick();
                byte[] saved = SavedCalibration();
                Assert.Equal(27, saved.Length);

                menu[4].PerformClick();
                Assert.True(WaitFor(delegate { return x.Text == "Not calibrated"; }, 1000));

                menu[2].PerformClick();
                Assert.False(menu[0].Checked);
                menu[1].PerformClick();
                Assert.Equal(saved, SavedCalibration());
                form.Close();
            }
        }
    }
}
