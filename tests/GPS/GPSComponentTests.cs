using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FeaturesDemoComponents;
using GPSComponent;
using Intermec.Components;
using Intermec.Components.Test;
using Microsoft.WindowsMobile.Samples.Location;
using Xunit;

namespace FeaturesDemo.Tests.GPS
{
    public class GPSComponentTests : IDisposable
    {
        // The positions file is left to no other test (a part's GPS would have a fix)
        public void Dispose()
        {
            Environment.SetEnvironmentVariable(Gps.PositionsFileVariable, null);
            if (GPSSystem.Settings.GpsDevice.Opened)
            {
                GPSSystem.Settings.GpsDevice.Close();
            }
        }

        const string Fix1 = "2024-07-03T14:05:09,54.2095,-97.5,3D,230.5,7,1.2,3:40 7:35 12:28";
        const string Fix2 = "2024-07-03T14:05:10,54.21,-97.499,3D,231,6,1.3,3:41 7:33 12:27 15:20";
        const string Fix3 = "2024-07-03T14:05:11,54.2105,-97.498,2D,,5,1.4,3:42 7:30";

        static void PositionsFile(params string[] fixes)
        {
            string file = Path.Combine(Path.GetTempPath(), "gps-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(file, fixes);
            Environment.SetEnvironmentVariable(Gps.PositionsFileVariable, file);
            if (GPSSystem.Settings.GpsDevice.Opened)
            {
                GPSSystem.Settings.GpsDevice.Close();
            }
        }

        static MenuItem Connect(Form form) { return form.Menu.MenuItems[0]; }
        static MenuItem Option(Form form, int index) { return form.Menu.MenuItems[form.Menu.MenuItems.Count - 1].MenuItems[index]; }

        static void Click(Form form, MenuItem item)
        {
            form.BeginInvoke(new Action(item.PerformClick));
        }

        static string Text(Control form, string name)
        {
            return (string)form.Invoke(new Func<string>(() => name == null ? ((Form)form).Menu.MenuItems[0].Text : form.Controls[name].Text));
        }

        static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        /// <summary>
        /// Opens the controller's dialog on this thread while drive works its view from another;
        /// the dialogs are closed afterwards and a failure in drive is thrown here.
        /// </summary>
        static object Run(GPSController ctrl, Action<GpsForm> drive)
        {
            GpsForm form = new GpsForm();
            ctrl.View = form;
            Exception failure = null;
            form.Shown += delegate
            {
                Thread driver = new Thread(delegate()
                {
                    try { drive(form); }
                    catch (Exception e) { failure = e; }
                    try
                    {
                        form.BeginInvoke(new Action(delegate
                        {
                            foreach (Form open in new Form[] { ctrl.SatellitesView as Form, ctrl.SettingsView as Form })
                            {
                                if (open != null && open.Visible) open.DialogResult = DialogResult.Cancel;
                            }
                            form.DialogResult = DialogResult.OK;
                        }));
                    }
                    catch (InvalidOperationException) { } // the view has gone already
                });
                driver.IsBackground = true;
                driver.Start();
            };
            object result = ctrl.Start(null);
            if (failure != null)
            {
                throw new Exception("The view's driver failed", failure);
            }
            return result;
        }

        static Form Opened(Func<IModal> view)
        {
            // Its window is made once the controller holds it: Invoke needs the window.
            Assert.True(WaitFor(() => view() is Form && ((Form)view()).IsHandleCreated && (bool)((Form)view()).Invoke(new Func<bool>(() => ((Form)view()).Visible))));
            return (Form)view();
        }

        [Fact]
        public void ConnectShowsEachFixInTurnAndDisconnectStopsTheUpdates()
        {
            PositionsFile(Fix1, Fix2, Fix3);
            using (GPSController ctrl = new GPSController())
            {
                object connected = Run(ctrl, form =>
                {
                    Assert.Equal("Connect", Text(form, null));
                    Click(form, Connect(form));
                    Assert.True(WaitFor(() => Text(form, "labelLatitudeValue") == "54.2095"));
                    Assert.Equal("-97.5", Text(form, "labelLongitudeValue"));
                    Assert.Equal("230.5", Text(form, "labelAltitudeValue"));
                    Assert.Equal("3D", Text(form, "labelFixValue"));
                    Assert.Equal(new DateTime(2024, 7, 3, 14, 5, 9).ToString(), Text(form, "labelTimeValue"));
                    Assert.Equal("Disconnect", Text(form, null));
                    Assert.True(WaitFor(() => Text(form, "labelLatitudeValue") == "54.21"));

                    Click(form, Connect(form));
                    Assert.True(WaitFor(() => Text(form, "labelLatitudeValue") == "---"));
                    Thread.Sleep(1500);
                    Assert.Equal("---", Text(form, "labelLatitudeValue"));
                    Assert.Equal("Connect", Text(form, null));
                });
                Assert.Equal(false, connected);
                Assert.False(GPSSystem.Settings.GpsDevice.Opened);
            }
        }

        [Fact]
        public void SatellitesViewListsTheSatellitesWithTheirSignal()
        {
            PositionsFile(Fix1, Fix2);
            using (GPSController ctrl = new GPSController())
            {
                Run(ctrl, form =>
                {
                    Click(form, Connect(form));
                    Assert.True(WaitFor(() => Text(form, "labelLatitudeValue") == "54.2095"));
                    Click(form, Option(form, 0));
                    Form satellites = Opened(() => ctrl.SatellitesView);
                    ListView list = (ListView)satellites.Controls["listViewSatellites"];
                    Func<string> rows = () => (string)satellites.Invoke(new Func<string>(delegate
                    {
                        string text = string.Empty;
                        foreach (ListViewItem item in list.Items)
                            text += item.SubItems[0].Text + "/" + item.SubItems[1].Text + "/" + item.SubItems[2].Text + " ";
                        return text;
                    }));
                    // The list follows the fixes while it is open
                    Assert.True(WaitFor(() => rows() == "1/3/41 2/7/33 3/12/27 4/15/20 "), rows());
                    Assert.Equal("4", Text(satellites, "labelInViewValue"));
                    Assert.Equal("6", Text(satellites, "labelUsedValue"));
                    Click(satellites, satellites.Menu.MenuItems[0].MenuItems[0]);
                    Assert.True(WaitFor(() => !satellites.Visible));
                });
            }
        }

        [Fact]
        public void SettingsViewShowsThePositionInTheChosenFormat()
        {
            PositionsFile(Fix1);
            using (GPSController ctrl = new GPSController())
            {
                Run(ctrl, form =>
                {
                    Click(form, Connect(form));
                    Assert.True(WaitFor(() => Text(form, "labelLatitudeValue") == "54.2095"));
                    Click(form, Option(form, 1));
                    Form settings = Opened(() => ctrl.SettingsView);
                    Assert.Equal(new GpsPosition(54.2095, -97.5).ToString(GPSSystem.Settings.GPSDisplayFormat), Text(settings, "labelPositionValue"));

                    ComboBox formats = (ComboBox)settings.Controls["comboBoxFormat"];
                    settings.Invoke(new Action(() => formats.SelectedItem = GpsStringFormat.DegreesMinutes));
                    Assert.Equal("54° 12.5700' N   97° 30.0000' W", Text(settings, "labelPositionValue"));
                    Assert.Equal(GpsStringFormat.DegreesMinutes, GPSSystem.Settings.GPSDisplayFormat);
                });
            }
        }

        [Fact]
        public void TheReceiverStaysOnForTheMainProgramUntilDisconnected()
        {
            PositionsFile(Fix1);
            using (GPSController ctrl = new GPSController())
            {
                // The main program shows GPS On or Off after what Start returns
                object connected = Run(ctrl, form =>
                {
                    Click(form, Connect(form));
                    Assert.True(WaitFor(() => Text(form, "labelLatitudeValue") == "54.2095"));
                });
                Assert.Equal(true, connected);
            }
            Assert.True(GPSSystem.Settings.GpsDevice.Opened);
            Assert.Equal(54.2095, GPSSystem.Position.Latitude);

            using (GPSController ctrl = new GPSController())
            {
                object connected = Run(ctrl, form =>
                {
                    Assert.Equal("Disconnect", Text(form, null));
                    Assert.Equal("54.2095", Text(form, "labelLatitudeValue"));
                    Click(form, Connect(form));
                    Assert.True(WaitFor(() => Text(form, null) == "Connect"));
                });
                Assert.Equal(false, connected);
            }
            Assert.False(GPSSystem.Settings.GpsDevice.Opened);
        }

        [Fact]
        public void AFixWithoutAPositionShowsOnlyItsTime()
        {
            PositionsFile("2024-07-03T14:05:09,,,,,0,,3:40 7:35");
            using (GPSController ctrl = new GPSController())
            {
                Run(ctrl, form =>
                {
                    Click(form, Connect(form));
                    Assert.True(WaitFor(() => Text(form, "labelTimeValue") != "---"));
                    foreach (string name in new[] { "labelLatitudeValue", "labelLongitudeValue", "labelAltitudeValue", "labelFixValue" })
                    {
                        Assert.Equal("---", Text(form, name));
                    }
                    Click(form, Connect(form));
                });
            }
        }

        [Fact]
        public void TheMainProgramFindsTheComponentAndItsSelfTestPasses()
        {
            PositionsFile(Fix1);
            using (IComponent component = ReflectionHelper.CreateComponent("GPS"))
            {
                bool passed = false;
                string failures = null;
                ((ITest)component).TestComplete += delegate(ITest sender, bool result, string text) { passed = result; failures = text; };
                ((ITest)component).RunTest();
                Assert.True(passed, failures);
                Assert.Equal(string.Empty, failures);
            }
            Assert.False(GPSSystem.Settings.GpsDevice.Opened);
        }
    }
}
