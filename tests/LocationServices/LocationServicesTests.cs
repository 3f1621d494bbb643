using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Intermec.Components;
using Intermec.LocationService.Consumer;
using LocationServicesComponent;
using Xunit;

namespace FeaturesDemo.Tests.LocationServices
{
    public class LocationServicesTests
    {
        static readonly string BinDir = Path.GetDirectoryName(new Uri(typeof(LocationServicesController).Assembly.CodeBase).LocalPath);

        static string TempFile(params string[] lines)
        {
            string file = Path.Combine(Path.GetTempPath(), "ls-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(file, lines);
            return file;
        }

        /// <summary>
        /// The SmartSystems setting of the location service (1 on, 0 off) and the service's positions.
        /// </summary>
        static void Service(string enabled, params string[] positions)
        {
            Environment.SetEnvironmentVariable("SMARTSYSTEMS_SETTINGS", TempFile("Location Services/Server/Enable Server=" + enabled));
            Environment.SetEnvironmentVariable(LocationReceiver.PositionsFileVariable, TempFile(positions));
        }

        static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        static Form Find(Func<Form, bool> match)
        {
            Form found = null;
            WaitFor(() => (found = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => f.IsHandleCreated && match(f))) != null);
            Assert.NotNull(found);
            return found;
        }

        static string Text(Form form, string name)
        {
            return (string)form.Invoke(new Func<string>(() => form.Controls[name].Text));
        }

        static WorldMap Map(Form form)
        {
            return (WorldMap)form.Controls["worldMap1"];
        }

        /// <summary>
        /// Starts the controller on this thread while drive works the view it shows from another;
        /// the view is closed afterwards and a failure in drive is thrown here.
        /// </summary>
        static void Run(Action start, Func<Form, bool> view, Action<Form> drive)
        {
            Exception failure = null;
            Thread driver = new Thread(delegate()
            {
                Form form = null;
                try { form = Find(view); drive(form); }
                catch (Exception e) { failure = e; }
                foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                {
                    open.BeginInvoke(new MethodInvoker(open.Close));
                }
            });
            driver.IsBackground = true;
            driver.Start();
            start();
            driver.Join(5000);
            if (failure != null)
            {
                throw new Exception("The view's driver failed", failure);
            }
        }

        static void Run(LocationServicesController ctrl, object parameter, Action<Form> drive)
        {
            Run(() => ctrl.Start(parameter), f => f is LocationView && f.Visible, drive);
        }

        [Fact]
        public void ReplayMovesTheDotAndTheNumbersForEachLine()
        {
            Service("1");
            string file = TempFile("// three positions", "0.3,44.97,-93.26,250,GPS", "0.3,40.71,-74.00", "//", "0.3,34.05,-118.24,90,AccessPoint");
            using (LocationServicesController ctrl = new LocationServicesController())
            {
                Run(ctrl, file, form =>
                {
                    Assert.True(WaitFor(() => Text(form, "lblLatitudeData") == "44.97"));
                    Assert.Equal("-93.26", Text(form, "lblLongitudeData"));
                    Assert.Equal("250", Text(form, "lblAltitudeData"));
                    Assert.Equal("GPS", Text(form, "lblSourceData"));
                    Assert.Equal("Medium", Text(form, "lblAccuracyData"));
                    Assert.Equal(44.97, Map(form).Latitude);
                    Assert.True(WaitFor(() => Text(form, "lblLatitudeData") == "40.71"));
                    Assert.Equal(-74.00, Map(form).Longitude);
                    Assert.Equal("250", Text(form, "lblAltitudeData"));
                    Assert.Equal("GPS", Text(form, "lblSourceData"));
                    Assert.True(WaitFor(() => Text(form, "lblLatitudeData") == "34.05"));
                    Assert.Equal(-118.24, Map(form).Longitude);
                    Assert.Equal("90", Text(form, "lblAltitudeData"));
                    Assert.Equal("Access Point", Text(form, "lblSourceData"));
                    Assert.Equal("High", Text(form, "lblAccuracyData"));
                });
            }
        }

        [Fact]
        public void LiveViewFollowsTheServicePositions()
        {
            Service("1", "44.9778,-93.2650,256,High,AccessPoint", "# a comment", "40.7128,-74.0060,10,Medium,GPS");
            using (LocationServicesController ctrl = new LocationServicesController())
            {
                Run(ctrl, null, form =>
                {
                    Assert.Equal("44.9778", Text(form, "lblLatitudeData"));
                    Assert.Equal("Access Point", Text(form, "lblSourceData"));
                    Assert.Equal("High", Text(form, "lblAccuracyData"));
                    Assert.True(WaitFor(() => Text(form, "lblLatitudeData") == "40.7128"));
                    Assert.Equal("-74.006", Text(form, "lblLongitudeData"));
                    Assert.Equal("10", Text(form, "lblAltitudeData"));
                    Assert.Equal("GPS", Text(form, "lblSourceData"));
                    Assert.Equal(40.7128, Map(form).Latitude);
                });
            }
        }

        [Fact]
        public void TheDotLandsOnTheMapThatHoldsThePosition()
        {
            Service("1");
            string maps = Path.Combine(BinDir, "Maps");
            Directory.CreateDirectory(maps);
            string mapFile = Path.Combine(maps, "TestFloor.map");
            using (Bitmap floor = new Bitmap(20, 10))
            {
                floor.Save(Path.Combine(maps, "TestFloor.png"), ImageFormat.Png);
            }
            // A square floor of one degree with an altitude range, inside the USA map.
            File.WriteAllLines(mapFile, new string[] { "TestFloor.png", "(41,-89),(40,-90)", "(41,-90),(41,-89),(40,-89),(40,-90)", "0,100" });
            string file = TempFile("0.3,40.5,-89.5,50", "0.3,40.5,-89.5,500", "0.3,-33.87,151.21", "0.3,40.5,-89.5,50");
            try
            {
                using (LocationServicesController ctrl = new LocationServicesController())
                {
                    Run(ctrl, file, form =>
                    {
                        WorldMap map = Map(form);
                        Func<double> top = () => (double)form.Invoke(new Func<double>(() => map.ImageMaximumLatitude));
                        Assert.True(WaitFor(() => Text(form, "lblAltitudeData") == "50"));
                        Assert.Equal(41.0, top());
                        Assert.Equal(-90.0, map.ImageMinimumLongitude);
                        Assert.Equal(20, map.MapImage.Width);
                        // Above the floor's altitudes: the USA map.
                        Assert.True(WaitFor(() => Text(form, "lblAltitudeData") == "500"));
                        Assert.Equal(49.38, top(), 3);
                        // Outside every map: the world map.
                        Assert.True(WaitFor(() => Text(form, "lblLatitudeData") == "-33.87"));
                        Assert.Equal(81.45, top(), 3);
                        Assert.Equal(180.0, map.ImageMaximumLongitude);
                        Assert.True(WaitFor(() => Text(form, "lblLatitudeData") == "40.5"));
                        Assert.Equal(41.0, top());
                    });
                }
            }
            finally
            {
                Directory.Delete(maps, true);
            }
        }

        static void Mouse(Control control, string method, int x, int y)
        {
            control.Invoke(new MethodInvoker(() => typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) })));
        }

        [Fact]
        public void CartographerRecordsTheAccessPointsAtTheTappedPointsAndSavesThem()
        {
            string maps = Path.Combine(BinDir, "Maps");
            string saved = Path.Combine(BinDir, "wifiData.xml");
            Directory.CreateDirectory(maps);
            using (Bitmap floor = new Bitmap(24, 16))
            {
                floor.Save(Path.Combine(maps, "Floor1.png"), ImageFormat.Png);
            }
            File.WriteAllLines(Path.Combine(maps, "Floor1.map"), new string[] { "Floor1.png", "(10,10),(0,0)", "(10,0),(10,10),(0,10),(0,0)" });
            Environment.SetEnvironmentVariable("WIFI_ACCESS_POINTS_FILE", TempFile("# ms BSSID RSSI", "0 00-1A-2B-3C-4D-5E -45", "1500 00-1A-2B-3C-4D-5F -70"));
            try
            {
                using (LocationServicesController ctrl = new LocationServicesController())
                {
                    Run(() => ctrl.Start(LocationServicesController.Cartographer), f => f is CartographerView && f.Visible, form =>
                    {
                        ComboBox macs = (ComboBox)form.Controls["cmbMAC"];
                        Control map = form.Controls["worldMap1"];
                        Assert.True(WaitFor(() => Text(form, "lblMAC") == "00-1A-2B-3C-4D-5E"));
                        Mouse(map, "OnMouseMove", 60, 41);
                        Mouse(map, "OnMouseUp", 60, 41);
                        Assert.True(WaitFor(() => Text(form, "lblMAC") == "00-1A-2B-3C-4D-5F"), Text(form, "lblMAC"));
                        Mouse(map, "OnMouseMove", 180, 123);
                        Mouse(map, "OnMouseUp", 180, 123);
                        Assert.Equal(2, (int)form.Invoke(new Func<int>(() => macs.Items.Count)));
                        form.Invoke(new MethodInvoker(() => ((CheckBox)form.Controls["cbReview"]).CheckState = CheckState.Checked));
                        Assert.True((bool)form.Invoke(new Func<bool>(() => macs.Visible)), "review lists the access points");
                    });
                }
                WifiDataList points = WifiDataList.Load("wifiData.xml");
                Assert.Equal(2, points.Count);
                Assert.Equal("Floor1", points[0].MapName);
                Assert.Equal("00-1A-2B-3C-4D-5E", points[0].MacAddress);
                Assert.Equal(-45, points[0].Points.Single().Strength);
                Assert.Equal(7.5, points[0].Points[0].Latitude, 1);
                Assert.Equal(2.5, points[0].Points[0].Longitude, 1);
                Assert.Equal("00-1A-2B-3C-4D-5F", points[1].MacAddress);
                Assert.Equal(-70, points[1].Points.Single().Strength);
                Assert.Equal(2.5, points[1].Points[0].Latitude, 1);
                Assert.Equal(7.5, points[1].Points[0].Longitude, 1);
            }
            finally
            {
                Directory.Delete(maps, true);
                File.Delete(saved);
            }
        }
    }
}
