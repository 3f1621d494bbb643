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
            for (int i = 0; i < 600 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        static Form Find(Func<Form, bool> match)
        {
            Form found = null;
            WaitFor(() => (found = FormsOpen.Now().FirstOrDefault(f => f.IsHandleCreated && match(f))) != null);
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
                foreach (Form open in FormsOpen.Now())
                {
                    // A form left disabled under its own dialog would not close.
                    open.BeginInvoke(new MethodInvoker(delegate { open.Enabled = true; open.Close(); }));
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
            Environment.SetEnvironmentVariable("WIFI_ACCESS_POINTS_FILE", TempFile("# ms BSSID RSSI", "0 00-1A-2B-3C-4D-5E -45", "5000 00-1A-2B-3C-4D-5F -70"));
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
                        // Review draws the first access point's dot where it was recorded.
                        Color dot = (Color)form.Invoke(new Func<Color>(delegate
                        {
                            using (Bitmap shot = new Bitmap(map.Width, map.Height))
                            {
                                map.DrawToBitmap(shot, new Rectangle(0, 0, map.Width, map.Height));
                                return shot.GetPixel(60, 41);
                            }
                        }));
                        Assert.True(dot.G > 200 && dot.R < 100, dot.ToString());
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

        [Fact]
        public void CommentsAreSkippedAndAShortLineShowsNothingButKeepsItsDelay()
        {
            Service("1");
            string file = TempFile("// replayed positions", "0.1,1,2,3,GPS", "//0.1,50,60,70,Bluetooth", "2,9", "0.1,3,4");
            using (LocationServicesController ctrl = new LocationServicesController())
            {
                Run(ctrl, file, form =>
                {
                    Assert.True(WaitFor(() => Text(form, "lblLatitudeData") == "1"));
                    System.Diagnostics.Stopwatch held = System.Diagnostics.Stopwatch.StartNew();
                    Assert.True(WaitFor(() => Text(form, "lblLatitudeData") == "3"));
                    Assert.True(held.ElapsedMilliseconds >= 1000, held.ElapsedMilliseconds + " ms");
                    Assert.Equal("4", Text(form, "lblLongitudeData"));
                    Assert.Equal("3", Text(form, "lblAltitudeData"));
                    Assert.Equal("GPS", Text(form, "lblSourceData"));
                });
            }
        }

        /// <summary>
        /// The warm boot's shortcuts in \Windows\StartUp that start the program again as Location Services.
        /// </summary>
        static string[] WarmBootShortcuts()
        {
            string startUp = "/Windows/StartUp";
            return Directory.Exists(startUp) ? Directory.GetFiles(startUp, "*.lnk").Where(f => File.ReadAllText(f).EndsWith("\"Location Services\"")).ToArray() : new string[0];
        }

        /// <summary>
        /// Answers the message box and returns its text (Mono's message box keeps it in a field).
        /// </summary>
        static string Answer(Form box, DialogResult answer)
        {
            box.BeginInvoke(new MethodInvoker(delegate { box.DialogResult = answer; box.Close(); }));
            return (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        }

        [Theory]
        [InlineData(DialogResult.Yes, "44.9778", "1")]
        [InlineData(DialogResult.No, "------", "0")]
        public void WithTheServiceOffTheUserIsAskedToEnableItAndWarmBoot(DialogResult answer, string latitude, string enabled)
        {
            Service("0", "44.9778,-93.2650,256,High,AccessPoint", "40.7128,-74.0060,10,Medium,GPS");
            string settings = Environment.GetEnvironmentVariable("SMARTSYSTEMS_SETTINGS");
            Array.ForEach(WarmBootShortcuts(), File.Delete);
            string question = null;
            using (LocationServicesController ctrl = new LocationServicesController())
            {
                Run(() => ctrl.Start(null), f => f.GetType().Name == "MessageBoxForm" && f.Visible, box =>
                {
                    question = Answer(box, answer);
                    Form form = Find(f => f is LocationView && f.Visible);
                    Assert.True(WaitFor(() => (bool)form.Invoke(new Func<bool>(() => form.Modal && form.Enabled))), "the view can be used");
                    Assert.Equal(latitude, Text(form, "lblLatitudeData"));
                });
            }
            Assert.Equal(ObjectStore.GetString("Location Services", "LocationServices_MessageBox_LSNotRunning"), question);
            Assert.Contains("Enable Server=" + enabled, File.ReadAllText(settings));
            string[] shortcuts = WarmBootShortcuts();
            Array.ForEach(shortcuts, File.Delete);
            Assert.Equal(answer == DialogResult.Yes ? 1 : 0, shortcuts.Length);
        }

        [Fact]
        public void WhenTheServiceShutsDownAWarmBootIsOffered()
        {
            Service("1", "44.9778,-93.2650,256,High,AccessPoint", "shutdown");
            Array.ForEach(WarmBootShortcuts(), File.Delete);
            string question = null;
            using (LocationServicesController ctrl = new LocationServicesController())
            {
                Run(() => ctrl.Start(null), f => f.GetType().Name == "MessageBoxForm" && f.Visible, box => question = Answer(box, DialogResult.Yes));
            }
            Assert.Equal(ObjectStore.GetString("Location Services", "LocationServices_MessageBox_DemoPeriodOver"), question);
            string[] shortcuts = WarmBootShortcuts();
            Array.ForEach(shortcuts, File.Delete);
            Assert.Single(shortcuts);
        }

        [Fact]
        public void TheProgramReplaysTheFileItIsGiven()
        {
            Service("1");
            string file = TempFile("0.1,12.5,-8.25,40,Bluetooth");
            Run(() => typeof(LocationServicesController).Assembly.EntryPoint.Invoke(null, new object[] { new string[] { file } }),
                f => f is LocationView && f.Visible, form =>
                {
                    Assert.True(WaitFor(() => Text(form, "lblLatitudeData") == "12.5"));
                    Assert.Equal("Bluetooth", Text(form, "lblSourceData"));
                });
        }

        [Fact]
        public void StartedByNameAsDocumentImagingDoesItShowsTheServicePosition()
        {
            Service("1", "44.9778,-93.2650,256,High,AccessPoint");
            // The first look-up by name creates every component beside the program once.
            Assert.True(ReflectionHelper.ComponentExists("Location Services"));
            Run(() => ReflectionHelper.RunComponent("Location Services", (object[])null), f => f.GetType().Name == "LocationView" && f.Visible, form =>
            {
                Assert.Equal("44.9778", Text(form, "lblLatitudeData"));
            });
        }

        [Fact]
        public void TheMainProgramFindsTheComponentBesideItWithItsIcon()
        {
            Service("1");
            string exe = Path.Combine(ReflectionHelper.GetCurrentDirectory(false), "LocationServicesComponent.exe");
            Intermec.Components.TypeInfo type = ReflectionHelper.GetTypes(new[] { exe }, typeof(IComponent)).Single();
            using (IComponent component = (IComponent)ReflectionHelper.CreateInstance(type))
            {
                Assert.Equal("Location Services", component.Name);
                Assert.True(component.Supported);
                Assert.IsType<Icon>(ObjectStore.GetObject(component.ResourceRoot, component.Name + "_Icon"));
            }
        }

        [Fact]
        public void TheSelfTestShowsTheViewAndReceivesAPosition()
        {
            Service("1", "44.9778,-93.2650,256,High,AccessPoint", "40.7128,-74.0060,10,Medium,GPS");
            LocationServicesController controller = new LocationServicesController();
            string failure = null;
            controller.TestComplete += (sender, ok, message) => failure = ok ? string.Empty : message;
            controller.RunTest();

            // The view stays open on the self-test's thread until it is exited
            Form view = (Form)controller.View;
            Assert.True(WaitFor(() => view.IsHandleCreated));
            view.Invoke(new MethodInvoker(view.Close));
            Assert.Equal(string.Empty, failure);
            Assert.False(controller.TestRunning);
            string log = Path.Combine(ReflectionHelper.GetCurrentDirectory(), "Location Services Test.xml");
            Assert.Contains("failures=\"0\"", File.ReadAllText(log));
            File.Delete(log);
        }
    }
}
