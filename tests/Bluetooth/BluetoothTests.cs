using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using BluetoothComponent;
using Intermec.Components;
using Microsoft.Win32;
using Xunit;

namespace FeaturesDemo.Tests.Bluetooth
{
    /// <summary>
    /// The controller with its real setup, discovery and passkey forms over the Bluetooth radio
    /// stand-in (two printers and a headset in range), each run with its own pswdm0c.xml. Every
    /// message box is answered OK from a timer on the test's thread, as the user would, and its
    /// text kept.
    /// </summary>
    public class BluetoothTests : IDisposable
    {
        const string Office = "PB31 Office";
        const string Dock = "PB50 Dock";
        const string OfficeAddress = "0010C6123456";
        const string DockAddress = "0010C6ABCDEF";

        readonly string folder = Path.Combine(Path.GetTempPath(), "bt" + Guid.NewGuid().ToString("N"));
        readonly string xml;
        readonly string radio = Environment.GetEnvironmentVariable("BLUETOOTH_DEVICES_FILE");
        readonly string scanner = Environment.GetEnvironmentVariable("SCANNER_BARCODES_FILE");
        readonly List<string> messages = new List<string>();
        readonly System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 };

        public BluetoothTests()
        {
            Directory.CreateDirectory(folder);
            xml = Path.Combine(folder, "pswdm0c.xml");
            File.WriteAllText(xml, "<Bluetooth />");
            string inRange = Path.Combine(folder, "radio.txt");
            File.WriteAllLines(inRange, new[] { "Printer," + OfficeAddress + "," + Office + ",1234",
                "Printer," + DockAddress + "," + Dock + ",5555", "Headset,001122334455,Headset,0000" });
            Environment.SetEnvironmentVariable("BLUETOOTH_DEVICES_FILE", inRange);
            Environment.SetEnvironmentVariable("SCANNER_BARCODES_FILE", null);

            answer.Tick += delegate
            {
                foreach (Form box in FormsOpen.Now().Where(f => f.GetType().Name == "MessageBoxForm"
                    && f.Visible && f.DialogResult == DialogResult.None).ToList())
                {
                    lock (messages)
                    {
                        messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    }
                    box.DialogResult = DialogResult.OK;
                    box.Close();
                }
            };
        }

        public void Dispose()
        {
            answer.Dispose();
            // The Bluetooth stack names the default printer here
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Intermec\Network\Bluetooth\Wireless Printing", false);
            Environment.SetEnvironmentVariable("BLUETOOTH_DEVICES_FILE", radio);
            Environment.SetEnvironmentVariable("SCANNER_BARCODES_FILE", scanner);
            Directory.Delete(folder, true);
        }

        #region Helpers

        static string Resource(string name)
        {
            return ObjectStore.GetString("BT Printer Discovery", name);
        }

        /// <summary>
        /// A private field of the form or of a form it derives from.
        /// </summary>
        static T Field<T>(object form, string name)
        {
            FieldInfo field = null;
            for (Type type = form.GetType(); field == null; type = type.BaseType)
            {
                field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            }
            return (T)field.GetValue(form);
        }

        static T On<T>(Control form, Func<T> read)
        {
            return (T)form.Invoke(read);
        }

        /// <summary>
        /// Clicks the button on its form's thread without waiting, as a click may open a dialog.
        /// </summary>
        static void Click(Control button)
        {
            button.BeginInvoke(new Action(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(button, new object[] { EventArgs.Empty })));
        }

        static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        int Messages
        {
            get { lock (messages) { return messages.Count; } }
        }

        /// <summary>
        /// The default printer that pswdm0c.xml holds.
        /// </summary>
        static string Default(string file)
        {
            XmlDocument document = new XmlDocument();
            document.Load(file);
            return ((XmlElement)document.DocumentElement.SelectSingleNode("Default[@Type='Printer']")).GetAttribute("Name");
        }

        /// <summary>
        /// Starts the controller with a new setup view on this thread while drive works the forms
        /// from another; the setup view is exited afterwards and a failure in drive thrown here.
        /// </summary>
        void Run(BluetoothController controller, string file, Action<PrinterSetup> drive)
        {
            answer.Start();
            PrinterSetup view = new PrinterSetup();
            controller.PrintView = view;
            Exception failure = null;
            view.Shown += delegate
            {
                Thread driver = new Thread(delegate()
                {
                    try { drive(view); }
                    catch (Exception e) { failure = e; }
                    try
                    {
                        view.BeginInvoke(new Action(delegate
                        {
                            foreach (Form open in FormsOpen.Now().Where(f => f != view && f.Modal).ToList())
                            {
                                open.DialogResult = DialogResult.Cancel;
                            }
                            Field<MenuItem>(view, "menuItemExit").PerformClick();
                        }));
                    }
                    catch (InvalidOperationException) { } // the view has gone already
                });
                driver.IsBackground = true;
                driver.Start();
            };
            controller.Start(file);
            controller.Dispose();
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        #endregion

        [Fact]
        public void TheSetupScreenShowsTheDefaultPrinterOfTheConfiguration()
        {
            File.WriteAllText(xml, "<Bluetooth><Device Type=\"Printer\" Subtype=\"\" Name=\"" + Office + "\" Passkey=\"1234\" Bonded=\"true\" />"
                + "<Default Type=\"Printer\" Subtype=\"\" Name=\"" + Office + "\" /></Bluetooth>");
            string shown = null;
            Run(new BluetoothController(), xml, view => shown = On(view, () => Field<TextBox>(view, "txtBTAddress").Text));
            Assert.Equal(Office, shown);
        }

        [Fact]
        public void WithoutTheConfigurationFileTheUserIsToldAndNoScreenShows()
        {
            BluetoothController controller = new BluetoothController();
            PrinterSetup view = new PrinterSetup();
            controller.PrintView = view;
            answer.Start();
            controller.Start(Path.Combine(folder, "missing.xml"));
            Assert.False(view.IsHandleCreated);
            Assert.Equal(new[] { Resource("BTSetup_MessageBox_InitializationFileMissing") }, messages);
            controller.Dispose();
        }

        [Fact]
        public void DiscoveryListsThePrintersInRangeAndThePickedOneBecomesTheDefault()
        {
            BluetoothController controller = new BluetoothController();
            BTDiscovery discovery = new BTDiscovery();
            controller.BTView = discovery;
            string[] listed = null;
            string shown = null;
            Run(controller, xml, view =>
            {
                Click(Field<Control>(view, "imageButtonDiscover"));
                ListBox list = Field<ListBox>(discovery, "lstDevices");
                Control select = Field<Control>(discovery, "imageButtonSelect");
                Assert.True(WaitFor(() => discovery.IsHandleCreated && On(discovery, () => list.Items.Count == 2 && select.Enabled)));
                listed = On(discovery, () => list.Items.Cast<object>().Select(item => item.ToString()).ToArray());

                On(discovery, () => discovery.Device = Office);
                Click(select);
                Assert.True(WaitFor(() => !On(view, () => discovery.Visible) && Messages == 1));
                shown = On(view, () => Field<TextBox>(view, "txtBTAddress").Text);
            });
            Assert.Equal(new[] { Office, Dock }, listed);
            Assert.Equal(new[] { Resource("MessageBox_PairingSuccess") }, messages);
            Assert.Equal(Office, shown);
            Assert.Equal(Office, Default(xml));
        }

        [Fact]
        public void ScanningAPrintersAddressPairsWithAListedPasskeyElseAsksUntilTheRightOne()
        {
            string barcodes = Path.Combine(folder, "barcodes.txt");
            File.WriteAllLines(barcodes, new[] { "Code128," + OfficeAddress, "Code128," + DockAddress });
            BluetoothController controller = new BluetoothController();
            EnterPassKeyForm passkey = new EnterPassKeyForm();
            controller.EnterPassKeyView = passkey;
            List<string> shown = new List<string>();
            List<string> prompted = new List<string>();
            Run(controller, xml, view =>
            {
                // The printers' barcodes are scanned once the screen is up
                Environment.SetEnvironmentVariable("SCANNER_BARCODES_FILE", barcodes);

                // The office printer takes 1234, one the program tries by itself
                Assert.True(WaitFor(() => Messages == 1));
                shown.Add(On(view, () => Field<TextBox>(view, "txtBTAddress").Text));

                // The dock printer's 5555 is not: the user is asked, a wrong one is refused and asked again
                foreach (string entered in new[] { "1111", "5555" })
                {
                    Assert.True(WaitFor(() => On(view, () => passkey.Visible)));
                    prompted.Add(On(view, () => passkey.Passkey));
                    passkey.BeginInvoke(new Action(delegate
                    {
                        passkey.Passkey = entered;
                        Field<MenuItem>(passkey, "miOK").PerformClick();
                    }));
                    Assert.True(WaitFor(() => Messages == prompted.Count + 1));
                }
                shown.Add(On(view, () => Field<TextBox>(view, "txtBTAddress").Text));
            });
            Assert.Equal(new[] { Resource("MessageBox_PairingSuccess"), Resource("MessageBox_BadPasskey"), Resource("MessageBox_PairingSuccess") }, messages);
            Assert.Equal(new[] { "", "" }, prompted);
            Assert.Equal(new[] { OfficeAddress, DockAddress }, shown);
            Assert.Equal(DockAddress, Default(xml));
        }

        [Fact]
        public void TestPrintsTheSelfTestPageOnThePickedPrinterThroughItsBluetoothSerialPort()
        {
            string info = Path.Combine(folder, "printer.txt");
            File.WriteAllText(info, "ModelName=PB31\nCommandLanguage=ESCP\nPrinterName=" + Office + "\nBluetoothMACAddress=" + OfficeAddress + "\n");
            File.WriteAllText(Environment.GetEnvironmentVariable("BLUETOOTH_DEVICES_FILE"), "Printer," + OfficeAddress + "," + Office + ",1234," + SerialPortLink.Port + "\n");
            string printed = Path.Combine(folder, "printed.prn");
            BluetoothController controller = new BluetoothController();
            BTDiscovery discovery = new BTDiscovery();
            controller.BTView = discovery;
            using (NetworkPrinter.NetworkPrinter printer = new NetworkPrinter.NetworkPrinter(info, printed, new IPEndPoint(IPAddress.Loopback, 0)))
            using (new SerialPortLink(printer.Port))
            {
                Run(controller, xml, view =>
                {
                    Click(Field<Control>(view, "imageButtonDiscover"));
                    Control select = Field<Control>(discovery, "imageButtonSelect");
                    Assert.True(WaitFor(() => discovery.IsHandleCreated && On(discovery, () => select.Enabled)));
                    On(discovery, () => discovery.Device = Office);
                    Click(select);

                    // The printer's language is known: Test shows
                    Control test = Field<Control>(view, "imageButtonTest");
                    Assert.True(WaitFor(() => Messages == 1 && On(view, () => test.Visible)));
                    Click(test);
                    Assert.True(WaitFor(() => File.Exists(printed) && File.ReadAllText(printed).StartsWith("\u001BEZ{TP}{LP}\r\n")));
                });
            }
            Assert.Equal(new[] { Resource("MessageBox_PairingSuccess") }, messages);
        }

        [Fact]
        public void TestingThePrinterAsksForOneFirst()
        {
            Run(new BluetoothController(), xml, view =>
            {
                Click(Field<Control>(view, "imageButtonTest"));
                Assert.True(WaitFor(() => Messages == 1));
            });
            Assert.Equal(new[] { Resource("PrinterSetupForm_MessageBox_NoPrinter") }, messages);
        }

        [Fact]
        public void TheMainProgramFindsTheComponentBesideItWithItsIcon()
        {
            string exe = Path.Combine(ReflectionHelper.GetCurrentDirectory(false), "BluetoothComponent.exe");
            Intermec.Components.TypeInfo type = ReflectionHelper.GetTypes(new[] { exe }, typeof(IComponent)).Single();
            using (IComponent component = (IComponent)ReflectionHelper.CreateInstance(type))
            {
                Assert.Equal("BT Printer Discovery", component.Name);
                Assert.True(component.Supported);
                Assert.IsType<System.Drawing.Icon>(ObjectStore.GetObject(component.ResourceRoot, component.Name + "_Icon"));
            }
        }

        [Fact]
        public void TheSelfTestDiscoversAndPairsWithTheFirstPrinterInRange()
        {
            // The self-test uses the pswdm0c.xml beside the program, as shipped; it is put back afterwards
            string shipped = Path.Combine(ReflectionHelper.GetCurrentDirectory(false), "pswdm0c.xml");
            string kept = File.ReadAllText(shipped);
            try
            {
                File.WriteAllText(shipped, "<Bluetooth />");
                BluetoothController controller = new BluetoothController();
                string failure = null;
                controller.TestComplete += (sender, ok, message) => failure = message;
                controller.RunTest();

                // The setup screen stays open on the test's own thread until it is exited
                Form view = (Form)controller.PrintView;
                Assert.True(WaitFor(() => view.IsHandleCreated));
                view.Invoke(new MethodInvoker(() => view.DialogResult = DialogResult.OK));
                Assert.Equal(string.Empty, failure);
                Assert.False(controller.TestRunning);
                Assert.Equal(Office, Default(shipped));
                string log = Path.Combine(ReflectionHelper.GetCurrentDirectory(), "Bluetooth Test.xml");
                Assert.True(File.Exists(log));
                File.Delete(log);
            }
            finally
            {
                File.WriteAllText(shipped, kept);
            }
        }
    }

    /// <summary>
    /// The handheld's Bluetooth serial port COM9, which a program opens in its current folder: a
    /// pseudo-terminal that socat links to the stand-in printer, as the README starts it. Disposing
    /// ends socat and removes the link.
    /// </summary>
    public sealed class SerialPortLink : IDisposable
    {
        public const string Port = "COM9";
        readonly string link = Path.Combine(Environment.CurrentDirectory, Port);
        readonly Process socat;

        public SerialPortLink(int printerPort)
        {
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + link + " tcp:127.0.0.1:" + printerPort) { UseShellExecute = false });
            for (int i = 0; i < 100 && !File.Exists(link); i++)
            {
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            socat.Kill();
            socat.WaitForExit();
            socat.Dispose();
            File.Delete(link);
        }
    }
}
