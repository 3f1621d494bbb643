using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Intermec.Components;
using Intermec.Components.Printing;
using Intermec.Components.Test;
using Intermec.Components.UI;
using Intermec.DataCollection;
using Microsoft.Win32;
using PrintingComponent;
using Xunit;

namespace FeaturesDemo.Tests.PrintSample
{
    /// <summary>
    /// The Print Sample controller with its real forms, against the stand-in network printer on
    /// loopback; the printer's saved address (HKLM\Software\Intermec\Mobile Components\Print
    /// Sample) is put back afterwards.
    /// </summary>
    public class PrintSampleTests : IDisposable
    {
        const string SettingsKey = @"Software\Intermec\Mobile Components\Print Sample";
        const string EscP = "ModelName=PB31\nCommandLanguage=ESCP\nPrinterName=Office printer\nBluetoothMACAddress=0010C6123456\n";
        const string Fingerprint = "ModelName=PM4i\nCommandLanguage=Fingerprint\nPrinterName=Van printer\nBluetoothMACAddress=0010C6654321\n";

        readonly string folder = Path.Combine(Path.GetTempPath(), "PrintSample" + Guid.NewGuid().ToString("N"));
        readonly object savedAddress = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + SettingsKey, "Printer IP Address", null);
        readonly object savedPort = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + SettingsKey, "TCP Port", null);

        public PrintSampleTests()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable(BarcodeReader.BarcodesFileVariable, null);
        }

        public void Dispose()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SettingsKey))
            {
                foreach (string name in key.GetValueNames())
                {
                    key.DeleteValue(name);
                }
                if (savedAddress != null) key.SetValue("Printer IP Address", savedAddress);
                if (savedPort != null) key.SetValue("TCP Port", savedPort);
            }
            Directory.Delete(folder, true);
        }

        #region Helpers

        NetworkPrinter.NetworkPrinter StartPrinter(string name, string info)
        {
            File.WriteAllText(Path.Combine(folder, name + ".txt"), info);
            return new NetworkPrinter.NetworkPrinter(Path.Combine(folder, name + ".txt"), Received(name), new IPEndPoint(IPAddress.Loopback, 0));
        }

        string Received(string name)
        {
            return Path.Combine(folder, name + ".prn");
        }

        static void SaveAddress(string address, int port)
        {
            PrintingComponent.Settings settings = new PrintingComponent.Settings("Print Sample");
            settings.IP_Address = address;
            settings.TCP_Port = port;
            settings.Save();
        }

        static string Document(string name)
        {
            return File.ReadAllText(Path.Combine(FeaturesDemoComponents.AppSettings.Globals.DocumentPath, name), Encoding.GetEncoding(28591));
        }

        static bool WaitFor(Func<bool> condition, int seconds = 15)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        /// <summary>
        /// What the printer has received so far once it has (at least) the text expected.
        /// </summary>
        string WaitForReceived(string name, string expected)
        {
            string file = Received(name);
            WaitFor(() => File.Exists(file) && File.ReadAllText(file, Encoding.GetEncoding(28591)).Length >= expected.Length);
            return File.Exists(file) ? File.ReadAllText(file, Encoding.GetEncoding(28591)) : string.Empty;
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        static string Text(Form form, string name)
        {
            return (string)form.Invoke(new Func<string>(() => Find<Control>(form, name).Text));
        }

        static void OnForm(Form form, Action action)
        {
            form.Invoke(action);
        }

        static Form[] OpenForms(Form form)
        {
            return (Form[])form.Invoke(new Func<Form[]>(() => FormsOpen.Now().Where(f => f.Visible).ToArray()));
        }

        /// <summary>
        /// Chooses language, printhead width and document in the form and presses Print.
        /// </summary>
        static void Print(Form form, string language, string width, string document)
        {
            OnForm(form, delegate
            {
                ComboBox languages = Find<ComboBox>(form, "comboBoxLanguage");
                ComboBox widths = Find<ComboBox>(form, "comboBoxPrintheadWidth");
                languages.SelectedIndex = languages.Items.IndexOf(language);
                widths.SelectedIndex = widths.Items.IndexOf(width);
                ComboBox documents = Find<ComboBox>(form, "comboBoxDocuments");
                documents.SelectedIndex = documents.Items.IndexOf(document);
            });
            // Not waited for: an error message would hold the click until it is closed.
            form.BeginInvoke(new MethodInvoker(Find<Button>(form, "buttonPrint").PerformClick));
        }

        /// <summary>
        /// Starts the controller with the real form (its dialog on this thread) while drive works
        /// the form from another thread; afterwards every form left open is closed and a failure
        /// in drive is thrown here.
        /// </summary>
        static void Run(PrintingController controller, Action<Printer_FF_Form> drive)
        {
            Printer_FF_Form form = new Printer_FF_Form();
            controller.View = form;
            Exception failure = null;
            Thread driver = new Thread(delegate()
            {
                try
                {
                    Assert.True(WaitFor(() => form.IsHandleCreated && form.Visible), "the form shows");
                    drive(form);
                }
                catch (Exception e)
                {
                    failure = e;
                }
                Close(form);
            });
            driver.IsBackground = true;
            driver.Start();
            controller.Start();
            driver.Join();
            controller.Dispose();
            if (failure != null)
            {
                throw new Exception("driving the form failed", failure);
            }
        }

        /// <summary>
        /// Closes the dialogs and message boxes over the form, then the form.
        /// </summary>
        static void Close(Form form)
        {
            for (int i = 0; i < 20 && OpenForms(form).Length > 1; i++)
            {
                foreach (Form open in OpenForms(form).Where(f => f != form))
                {
                    open.BeginInvoke(new MethodInvoker(open.Close));
                }
                Thread.Sleep(300);
            }
            form.BeginInvoke(new MethodInvoker(form.Close));
        }

        /// <summary>
        /// The message box shown over the form and the dialog, or null.
        /// </summary>
        static Form MessageBoxOver(Form form)
        {
            return OpenForms(form).FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
        }

        /// <summary>
        /// The text of the message box shown over the form (Mono's message box keeps it in a field),
        /// after closing the box.
        /// </summary>
        static string CloseMessageBox(Form form)
        {
            Form box = null;
            Assert.True(WaitFor(() => (box = MessageBoxOver(form)) != null), "a message shows");
            string text = (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
            box.BeginInvoke(new MethodInvoker(box.Close));
            Assert.True(WaitFor(() => MessageBoxOver(form) == null), "the message closes");
            return text;
        }

        static WiFiSettingsForm OpenWiFiSettings(Printer_FF_Form form)
        {
            form.BeginInvoke(new MethodInvoker(form.MainMenuStrip.Items[1].PerformClick));
            WiFiSettingsForm wifi = null;
            Assert.True(WaitFor(() => (wifi = OpenForms(form).OfType<WiFiSettingsForm>().FirstOrDefault()) != null), "Wi-Fi settings show");
            return wifi;
        }

        static void SaveWiFiSettings(Form wifi, string address)
        {
            wifi.BeginInvoke(new MethodInvoker(delegate
            {
                ((IWiFiSettingsForm)wifi).IPAddress = address;
                wifi.Menu.MenuItems[0].MenuItems[0].PerformClick();
            }));
        }

        #endregion

        [Fact]
        public void FindsTheSavedNetworkPrinterAndPrintsTheChosenDocumentWhole()
        {
            using (NetworkPrinter.NetworkPrinter printer = StartPrinter("escp", EscP))
            {
                SaveAddress("127.0.0.1", printer.Port);
                string name = null, address = null, model = null, language = null, width = null;
                string expected = Document("ESCP_3_Sample_Label.prn") + "\r\n";

                Run(new PrintingController(), delegate(Printer_FF_Form form)
                {
                    Assert.True(WaitFor(() => Text(form, "labelModel") == "PB31"), "the printer shows: " + Text(form, "labelModel"));
                    name = Text(form, "labelName");
                    address = Text(form, "labelAddress");
                    model = Text(form, "labelModel");
                    language = Text(form, "comboBoxLanguage");
                    width = Text(form, "comboBoxPrintheadWidth");
                    Print(form, "ESCP", "3 inch", "Sample Label");
                });

                Assert.Equal(new[] { "Office printer", "0010C6123456", "PB31", "ESCP", "3 inch" }, new[] { name, address, model, language, width });
                Assert.Equal(expected, WaitForReceived("escp", expected));
            }
        }

        [Theory]
        [InlineData("CONTINUOUS", true)]
        [InlineData("LABEL (w GAPS)", false)]
        public void FeedsPaperAfterADocumentOnlyWhenThePrinterDoesNotFeedByItself(string media, bool feeds)
        {
            using (NetworkPrinter.NetworkPrinter printer = StartPrinter("fp", Fingerprint + "MediaType=" + media + "\n"))
            {
                SaveAddress("127.0.0.1", printer.Port);
                const string feed = "DIR1\nPP 100,100\nPT \" \"\nPF\n";
                // Unanswered, the feed command is sent once more without waiting for a reply.
                string expected = Document("FP_4_Sample_Label.prn") + "\r\n" + (feeds ? feed + feed + "\r\n" : string.Empty);

                Run(new PrintingController(), delegate(Printer_FF_Form form)
                {
                    Assert.True(WaitFor(() => Text(form, "labelModel") == "PM4i"), "the printer shows: " + Text(form, "labelModel"));
                    Print(form, "FP", "4 inch", "Sample Label");
                    WaitForReceived("fp", expected);
                });

                Assert.Equal(expected, WaitForReceived("fp", expected));
            }
        }

        [Fact]
        public void WiFiSettingsKeepOnlyAnAddressThatAnswersAndItIsUsedAfterARestart()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SettingsKey))
            {
                key.DeleteValue("Printer IP Address", false);
                key.DeleteValue("TCP Port", false);
            }
            using (NetworkPrinter.NetworkPrinter printer = StartPrinter("escp", EscP))
            {
                string invalid = null, scanned = null, model = null;
                Run(new PrintingController(), delegate(Printer_FF_Form form)
                {
                    WiFiSettingsForm wifi = OpenWiFiSettings(form);
                    SaveWiFiSettings(wifi, "300.1.2.3");
                    invalid = CloseMessageBox(form);
                    Thread.Sleep(500);
                    Assert.True(wifi.Visible, "the dialog stays");
                    wifi.BeginInvoke(new MethodInvoker(wifi.Close));
                    Assert.True(WaitFor(() => !wifi.Visible));
                    Assert.Null(Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + SettingsKey, "Printer IP Address", null));

                    // The address comes from a Code39 barcode.
                    string barcodes = Path.Combine(folder, "barcodes.txt");
                    File.WriteAllText(barcodes, "Code39,127.0.0.1\n");
                    Environment.SetEnvironmentVariable(BarcodeReader.BarcodesFileVariable, barcodes);
                    wifi = OpenWiFiSettings(form);
                    Assert.True(WaitFor(() => (string)wifi.Invoke(new Func<string>(() => ((IWiFiSettingsForm)wifi).IPAddress)) == "127.0.0.1"), "the scan fills the address");
                    scanned = "127.0.0.1";
                    wifi.BeginInvoke(new MethodInvoker(delegate
                    {
                        ((IWiFiSettingsForm)wifi).TCP_Port = printer.Port;
                        wifi.Menu.MenuItems[0].MenuItems[0].PerformClick();
                    }));
                    Assert.True(WaitFor(() => Text(form, "labelModel") == "PB31"), "the printer shows");
                });
                Environment.SetEnvironmentVariable(BarcodeReader.BarcodesFileVariable, null);

                Run(new PrintingController(), delegate(Printer_FF_Form form)
                {
                    WaitFor(() => Text(form, "labelModel") == "PB31");
                    model = Text(form, "labelModel");
                });

                Assert.Equal("The IP address is not valid", invalid);
                Assert.Equal("127.0.0.1", scanned);
                Assert.Equal("127.0.0.1", Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + SettingsKey, "Printer IP Address", null));
                Assert.Equal(printer.Port, Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + SettingsKey, "TCP Port", null));
                Assert.Equal("PB31", model);
            }
        }

        [Fact]
        public void PrintsToThePrinterSelectedAmongSeveral()
        {
            using (NetworkPrinter.NetworkPrinter first = StartPrinter("escp", EscP))
            using (NetworkPrinter.NetworkPrinter second = StartPrinter("fp", Fingerprint))
            {
                SaveAddress("127.0.0.1", first.Port);
                string listed = null, model = null;
                string expected = Document("FP_4_Sample_Label.prn") + "\r\n";

                Run(new PrintingController(), delegate(Printer_FF_Form form)
                {
                    Assert.True(WaitFor(() => Text(form, "labelModel") == "PB31"), "the saved printer shows");
                    ISelectPrinterForm select = form;
                    select.AvailablePrinters = new[] { form.Printer, new Printer(IPAddress.Loopback, second.Port) };
                    OnForm(form, delegate
                    {
                        ListBox printers = Find<ListBox>(form, "lbAvailablePrinters");
                        listed = string.Join("|", printers.Items.Cast<object>());
                        printers.SelectedIndex = 1;
                    });
                    model = Text(form, "labelModel");
                    Assert.Same(select.AvailablePrinters[1], select.SelectedPrinter);
                    Print(form, "FP", "4 inch", "Sample Label");
                });

                // A network printer that is not ESC/P is named after its model and address.
                Assert.Equal("Office printer (PB31)|PM4i-127.0.0.1 (PM4i)", listed);
                Assert.Equal("PM4i", model);
                Assert.Equal(expected, WaitForReceived("fp", expected));
                Assert.False(File.Exists(Received("escp")));
            }
        }

        [Fact]
        public void StartedByNameItPrintsTheTextHandedIn()
        {
            using (NetworkPrinter.NetworkPrinter printer = StartPrinter("escp", EscP))
            {
                SaveAddress("127.0.0.1", printer.Port);
                Thread closer = new Thread(delegate()
                {
                    WaitForReceived("escp", "ABC-123\r\n");
                    Printer_FF_Form form = null;
                    WaitFor(() => (form = FormsOpen.Now().OfType<Printer_FF_Form>().FirstOrDefault()) != null);
                    Close(form);
                });
                closer.IsBackground = true;
                closer.Start();

                ReflectionHelper.RunComponent("Print Sample", "ABC-123");
                closer.Join();

                Assert.Equal("ABC-123\r\n", WaitForReceived("escp", "ABC-123\r\n"));
            }
        }

        [Fact]
        public void SelfTestChecksTheFormsAndReadsTheMockPrinters()
        {
            // The mock printers listen on the saved port: one that is free.
            System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            free.Start();
            SaveAddress(string.Empty, ((IPEndPoint)free.LocalEndpoint).Port);
            free.Stop();
            PrintingController controller = (PrintingController)ReflectionHelper.CreateComponent("Print Sample");
            string failures = null;
            controller.TestComplete += delegate(ITest sender, bool result, string text) { failures = text; };

            controller.RunTest();
            Form form = (Form)controller.View;
            Close(form);
            WaitFor(() => !form.Visible);
            controller.Dispose();

            XmlDocument log = new XmlDocument();
            log.Load(Path.Combine(ReflectionHelper.GetCurrentDirectory(), "Printing Test.xml"));
            Assert.Equal("11", log.SelectSingleNode("/testsuites/@tests").Value);
            Assert.Equal("0", log.SelectSingleNode("/testsuites/@failures").Value);
            Assert.Equal(string.Empty, failures);
        }
    }
}
