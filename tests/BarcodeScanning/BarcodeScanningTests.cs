using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using FeaturesDemoComponents;
using Intermec.Components;
using Intermec.Components.Test;
using Intermec.DataCollection;
using Microsoft.Win32;
using ScanningComponent;
using Xunit;

namespace FeaturesDemo.Tests.BarcodeScanning
{
    /// <summary>
    /// Barcode Scanning as Program.Main joins it: ScannerControl with ScannerForm and
    /// ScannerSettingsForm, over the scanner stand-in (a barcodes file) and the SmartSystems
    /// stand-in (a settings file) that each test writes.
    /// </summary>
    public class BarcodeScanningTests : IDisposable
    {
        const string SettingsVariable = "SMARTSYSTEMS_SETTINGS";
        string barcodes;

        public void Dispose()
        {
            BarcodeScanner.GetInstance().symbology.QrCode.Enable = true;
            Environment.SetEnvironmentVariable(SettingsVariable, null);
            Environment.SetEnvironmentVariable(BarcodeReader.BarcodesFileVariable, null);
        }

        /// <summary>
        /// The SmartSystems settings of an enabled scanner of the group and instance given; with2D
        /// adds its 2D and postal symbologies as supported.
        /// </summary>
        static List<string> Scanner(string group, int instance, bool with2D)
        {
            List<string> lines = new List<string> { "Data Collection/" + group + "[" + instance + "]/Enable scanner port=1" };
            string[] fields = { "PDF417", "Micro PDF417", "Maxicode", "DataMatrix", "QR Code", "Postnet", "Planet", "BPO", "CanadaPost", "AustraliaPost", "JapanPost", "DutchPost", "SwedenPost", "Infomail", "Aztec" };
            foreach (string field in with2D ? fields : new string[0])
            {
                lines.Add("Data Collection/Scanners[" + instance + "]/Symbologies/" + field + "/Enable " + field + "=1");
            }
            return lines;
        }

        static void Settings(List<string> lines)
        {
            string file = Path.Combine(Path.GetTempPath(), "smartsystems-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(file, lines.ToArray());
            Environment.SetEnvironmentVariable(SettingsVariable, file);
        }

        /// <summary>
        /// Scans the barcodes ("symbology,data"): a new barcodes file, or the lines added to it.
        /// </summary>
        void Scan(params string[] lines)
        {
            if (barcodes == null)
            {
                barcodes = Path.Combine(Path.GetTempPath(), "barcodes-" + Guid.NewGuid().ToString("N") + ".txt");
                File.WriteAllText(barcodes, string.Empty);
                Environment.SetEnvironmentVariable(BarcodeReader.BarcodesFileVariable, barcodes);
            }
            File.AppendAllText(barcodes, string.Join("\n", lines) + "\n");
        }

        static string Text(Control form, string name)
        {
            return (string)form.Invoke(new Func<string>(() => form.Controls.Find(name, true)[0].Text));
        }

        static bool WaitFor(Func<bool> condition, int times = 100)
        {
            for (int i = 0; i < times && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        /// <summary>
        /// Starts the controller with its scan view on this thread while drive works the view
        /// from another; the dialogs are closed afterwards and a failure in drive is thrown here.
        /// The data of every read the view passes on is returned.
        /// </summary>
        static List<string> Run(ScannerControl ctrl, Action<ScannerForm> drive)
        {
            ScannerForm form = new ScannerForm();
            List<string> reads = new List<string>();
            ctrl.View = form;
            form.BarcodeScanned += delegate(object sender, BarcodeReadEventArgs bre) { lock (reads) reads.Add(bre.strDataBuffer); };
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
                            Form settings = ctrl.SettingsView as Form;
                            if (settings != null && settings.Visible) settings.DialogResult = DialogResult.Abort;
                            form.DialogResult = DialogResult.OK;
                        }));
                    }
                    catch (InvalidOperationException) { } // the view has gone already
                });
                driver.IsBackground = true;
                driver.Start();
            };
            ctrl.Start();
            if (failure != null)
            {
                throw new Exception("The view's driver failed", failure);
            }
            return reads;
        }

        /// <summary>
        /// Opens the settings from the scan view and waits until they show the reader's values.
        /// </summary>
        static Form OpenSettings(ScannerControl ctrl, ScannerForm form)
        {
            form.BeginInvoke(new Action(form.Menu.MenuItems[1].MenuItems[0].PerformClick));
            Form settings = null;
            Assert.True(WaitFor(() => (settings = ctrl.SettingsView as Form) != null
                && settings.Visible && settings.Controls["tabControlSymbologies"].Visible));
            return settings;
        }

        static bool Checked(Form settings, string name)
        {
            return (bool)settings.Invoke(new Func<bool>(() => ((CheckBox)settings.Controls.Find(name, true)[0]).Checked));
        }

        /// <summary>
        /// Toggles the check box, then closes the settings with the menu item (0 discard, 1 save).
        /// </summary>
        static void ToggleAndClose(Form settings, string name, int menuItem)
        {
            settings.Invoke(new Action(() => ((CheckBox)settings.Controls.Find(name, true)[0]).Checked ^= true));
            settings.BeginInvoke(new Action(settings.Menu.MenuItems[0].MenuItems[menuItem].PerformClick));
            Assert.True(WaitFor(() => !settings.Visible));
        }

        [Fact]
        public void EachScanShowsItsDataAndSymbology()
        {
            Settings(Scanner("Scanners", 0, true));
            using (ScannerControl ctrl = new ScannerControl())
            {
                List<string> reads = Run(ctrl, form =>
                {
                    Scan("Code128,ABC-128");
                    Assert.True(WaitFor(() => Text(form, "labelDataValue") == "ABC-128"));
                    Assert.Equal("Code128", Text(form, "labelSymbologyValue"));
                    Scan("QrCode,https://localhost/qr");
                    Assert.True(WaitFor(() => Text(form, "labelDataValue") == "https://localhost/qr"));
                    Assert.Equal("QRCode", Text(form, "labelSymbologyValue"));
                });
                Assert.Equal(new[] { "ABC-128", "https://localhost/qr" }, reads.ToArray());
            }
        }

        [Fact]
        public void TheSmartSystemsSettingsChooseTheScanner()
        {
            List<string> comPorts = Scanner("Scanners", 3, false);
            comPorts.Add("Data Collection/Scanners[2]/Enable scanner port=0");
            var cases = new[]
            {
                new { Settings = Scanner("Bluetooth Scanners", 4, false), Device = "BTScanners", TwoD = false },
                new { Settings = comPorts, Device = "ExtScanner", TwoD = false },
                new { Settings = Scanner("Scanners", 0, true), Device = "default", TwoD = true },
                new { Settings = new List<string>(), Device = (string)null, TwoD = false },
            };
            foreach (var c in cases)
            {
                Settings(c.Settings);
                using (ScannerControl ctrl = new ScannerControl())
                {
                    Run(ctrl, form => { });
                    Assert.Equal(c.Device, ctrl.View.ScannerObject == null ? null : ctrl.View.ScannerObject.DeviceName);
                    Assert.Equal(c.TwoD, ctrl.SettingsView.Show2D_Symbologies);
                }
            }
        }

        [Fact]
        public void ASymbologyTurnedOffAndSavedIsNoLongerRead()
        {
            Settings(Scanner("Scanners", 0, true));
            using (ScannerControl ctrl = new ScannerControl())
            {
                List<string> reads = Run(ctrl, form =>
                {
                    Form settings = OpenSettings(ctrl, form);
                    Assert.True(Checked(settings, "checkBoxQRCode"));
                    ToggleAndClose(settings, "checkBoxQRCode", 1);
                    Assert.False(ctrl.View.ScannerObject.symbology.QrCode.Enable);

                    Scan("QrCode,QR-OFF", "Code128,C128");
                    Assert.True(WaitFor(() => Text(form, "labelDataValue") == "C128"));
                });
                Assert.Equal(new[] { "C128" }, reads.ToArray());
            }
        }

        [Fact]
        public void DiscardingAChangeKeepsTheSettingsTheScannerHolds()
        {
            Settings(Scanner("Scanners", 0, true));
            BarcodeScanner.GetInstance().symbology.QrCode.Enable = false;
            using (ScannerControl ctrl = new ScannerControl())
            {
                List<string> reads = Run(ctrl, form =>
                {
                    Form settings = OpenSettings(ctrl, form);
                    Assert.False(Checked(settings, "checkBoxQRCode"));
                    ToggleAndClose(settings, "checkBoxQRCode", 0);
                    Assert.False(ctrl.View.ScannerObject.symbology.QrCode.Enable);

                    Scan("QrCode,QR-OFF", "Code128,C128");
                    Assert.True(WaitFor(() => Text(form, "labelDataValue") == "C128"));
                    Assert.False(Checked(OpenSettings(ctrl, form), "checkBoxQRCode"));
                });
                Assert.Equal(new[] { "C128" }, reads.ToArray());
            }
        }

        [Fact]
        public void PrintSendsTheLastScanToThePrinter()
        {
            const string printSample = @"HKEY_LOCAL_MACHINE\Software\Intermec\Mobile Components\Print Sample";
            object savedAddress = Registry.GetValue(printSample, "Printer IP Address", null);
            object savedPort = Registry.GetValue(printSample, "TCP Port", null);
            string info = Path.Combine(Path.GetTempPath(), "printer-" + Guid.NewGuid().ToString("N") + ".txt");
            string printed = Path.ChangeExtension(info, ".prn");
            File.WriteAllText(info, "ModelName=PB31\nCommandLanguage=ESCP\nPrinterName=Office printer\nBluetoothMACAddress=0010C6123456\n");
            Settings(Scanner("Scanners", 0, false));
            try
            {
                using (NetworkPrinter.NetworkPrinter printer = new NetworkPrinter.NetworkPrinter(info, printed, new IPEndPoint(IPAddress.Loopback, 0)))
                using (ScannerControl ctrl = new ScannerControl())
                {
                    Registry.SetValue(printSample, "Printer IP Address", "127.0.0.1");
                    Registry.SetValue(printSample, "TCP Port", printer.Port);
                    Run(ctrl, form =>
                    {
                        Scan("Code128,FIRST", "Code128,LAST-128");
                        Assert.True(WaitFor(() => Text(form, "labelDataValue") == "LAST-128"));
                        form.BeginInvoke(new Action(form.Menu.MenuItems[0].PerformClick));
                        Assert.True(WaitFor(() => File.Exists(printed) && File.ReadAllText(printed) == "LAST-128\r\n", 300));

                        Form printing = null;
                        Assert.True(WaitFor(() => (printing = (Form)form.Invoke(new Func<Form>(() => Application.OpenForms["Printer_FF_Form"]))) != null));
                        printing.BeginInvoke(new Action(printing.Close));
                        Assert.True(WaitFor(() => !printing.Visible));
                    });
                }
            }
            finally
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Intermec\Mobile Components\Print Sample"))
                {
                    key.DeleteValue("Printer IP Address", false);
                    key.DeleteValue("TCP Port", false);
                    if (savedAddress != null) key.SetValue("Printer IP Address", savedAddress);
                    if (savedPort != null) key.SetValue("TCP Port", savedPort);
                }
            }
        }

        [Fact]
        public void TheMainProgramFindsTheComponentAndItsSelfTestPasses()
        {
            Settings(Scanner("Scanners", 0, true));
            using (IComponent component = ReflectionHelper.CreateComponent("Barcode Scanning"))
            {
                ScannerControl ctrl = (ScannerControl)component;
                bool passed = false;
                string failures = null;
                ctrl.TestComplete += delegate(ITest sender, bool result, string text) { passed = result; failures = text; };
                ctrl.RunTest();
                Assert.True(passed, failures);
                Assert.Equal(string.Empty, failures);

                // The self-test leaves the view open; it closes as the user closes it.
                Form view = (Form)ctrl.View;
                view.Invoke(new Action(() => view.DialogResult = DialogResult.OK));
                Assert.True(WaitFor(() => !view.Visible));
            }
        }
    }
}
