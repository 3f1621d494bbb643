using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Intermec.Components;
using Intermec.Components.Printing;
using Intermec.DataCollection;
using FeaturesDemo.Tests.Bluetooth;
using MagStripeComponent;
using Microsoft.Win32;
using Xunit;

namespace FeaturesDemo.Tests.MagstripeReader
{
    /// <summary>
    /// Magstripe Reader as Program.Main joins it: the Controller with its MagStripeView over the
    /// attached reader's stand-in (a swipes file) and the SmartSystems stand-in (a settings file);
    /// the printer's reader over TCP and through the Bluetooth serial port to the stand-in printer,
    /// and through the self-test's FakePrinter.
    /// </summary>
    public class MagstripeReaderTests : IDisposable
    {
        const string SettingsVariable = "SMARTSYSTEMS_SETTINGS";
        const string AttachedSetting = "Data Collection/Magnetic Stripe Reader/Enable Magnetic Stripe Reader";
        const string Card = "%B4111111111111111^DOE/JOHN^2507101?|;4111111111111111=2507101?|";
        const string License = "%CASACRAMENTO^DOE$JOHN$^123 MAIN ST$^?|;6360141234567=250719800101=?|+2095814      C               M072      HAZ?";
        const string NotACard = "THIS IS NOT A CARD||";
        const string WirelessPrinting = @"Software\Intermec\Network\Bluetooth\Wireless Printing";

        readonly string folder = Path.Combine(Path.GetTempPath(), "Magstripe" + Guid.NewGuid().ToString("N"));
        string settings;

        public MagstripeReaderTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(SettingsVariable, null);
            Environment.SetEnvironmentVariable(MagneticStripe.SwipesFileVariable, null);
            Environment.SetEnvironmentVariable("NETWORK_PRINTER_SWIPES", null);
            Registry.LocalMachine.DeleteSubKeyTree(WirelessPrinting, false);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A device with an attached reader (enabled or not) whose swipes are the lines given.
        /// </summary>
        void Device(bool attachedEnabled, params string[] swipes)
        {
            settings = Path.Combine(folder, "settings.txt");
            File.WriteAllText(settings, AttachedSetting + "=" + (attachedEnabled ? 1 : 0) + "\n");
            Environment.SetEnvironmentVariable(SettingsVariable, settings);
            string file = Path.Combine(folder, "swipes.txt");
            File.WriteAllLines(file, swipes);
            Environment.SetEnvironmentVariable(MagneticStripe.SwipesFileVariable, file);
        }

        static string Resource(string name)
        {
            return ObjectStore.GetString("Magstripe Reader", name);
        }

        static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        static T On<T>(Control form, Func<T> get)
        {
            return (T)form.Invoke(get);
        }

        static string Text(Form form, string name)
        {
            return On(form, () => form.Controls.Find(name, true)[0].Text);
        }

        /// <summary>
        /// The panel of the view's mode is the one in front.
        /// </summary>
        static bool Shows(Form form, string panel)
        {
            return On(form, () => form.Controls.GetChildIndex(form.Controls[panel]) == 0);
        }

        static MenuItem Swipe(Form form) { return form.Menu.MenuItems[1]; }
        static MenuItem Attached(Form form) { return form.Menu.MenuItems[0].MenuItems[0]; }

        static void Click(Form form, MenuItem item)
        {
            form.BeginInvoke(new Action(item.PerformClick));
        }

        /// <summary>
        /// Swipes once the view lets the user swipe.
        /// </summary>
        static void SwipeCard(Form form)
        {
            Assert.True(WaitFor(() => On(form, () => Swipe(form).Enabled)));
            Click(form, Swipe(form));
        }

        /// <summary>
        /// Starts the controller with the view on this thread while drive works the view from
        /// another; the view is closed afterwards and a failure in drive is thrown here. Returns
        /// what Start returns.
        /// </summary>
        static object Run<TView>(Controller ctrl, TView view, Action<TView> drive) where TView : Form, IMagStripeView
        {
            ctrl.View = view;
            Exception failure = null;
            view.Shown += delegate
            {
                Thread driver = new Thread(delegate()
                {
                    try { drive(view); }
                    catch (Exception e) { failure = e; }
                    try { view.BeginInvoke(new Action(() => view.DialogResult = DialogResult.OK)); }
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

        [Fact]
        public void EachSwipeOnTheAttachedReaderShowsItsParsedFields()
        {
            Device(true, Card, License, NotACard);
            using (Controller ctrl = new Controller())
            {
                Run(ctrl, new MagStripeView(), form =>
                {
                    Assert.True(WaitFor(() => Text(form, "lblReady") == Resource("AttachedReader_Instructions")));
                    Assert.True(On(form, () => Attached(form).Checked));

                    SwipeCard(form);
                    Assert.True(WaitFor(() => Shows(form, "pnlCreditCard")));
                    Assert.Equal("************1111", Text(form, "lblCCAccountData"));
                    Assert.Equal("Visa", Text(form, "lblCCIssuerData"));
                    Assert.Equal("07/25", Text(form, "lblCCExpirationData"));
                    Assert.Equal("DOE/JOHN", Text(form, "lblCCNameData"));

                    SwipeCard(form);
                    Assert.True(WaitFor(() => Shows(form, "pnlDriver")));
                    Assert.Equal("DOE JOHN", Text(form, "lblDriverNameData"));
                    Assert.Equal("1234567", Text(form, "lblDriverNumberData"));
                    Assert.Equal("07/01/2025", Text(form, "lblDriverExpiresData"));
                    Assert.Equal("M", Text(form, "lblDriverGenderData"));
                    Assert.Equal("123 MAIN ST\r\nSACRAMENTO, CA 95814", Text(form, "lblDriverAddressData"));

                    // A track that is neither card shows how many characters were read
                    SwipeCard(form);
                    Assert.True(WaitFor(() => Shows(form, "pnlFail")));
                    Assert.Equal(string.Format(Resource("Failure"), "THIS IS NOT A CARD".Length), Text(form, "lblFail"));
                });
            }
        }

        [Fact]
        public void TheToggleSwitchesBetweenTheAttachedReaderAndThePrintersReader()
        {
            Device(true, Card);
            using (Controller ctrl = new Controller())
            {
                Run(ctrl, new MagStripeView(), form =>
                {
                    Assert.True(WaitFor(() => On(form, () => Swipe(form).Enabled)));

                    // Off: the printer's reader, and this machine has no Bluetooth printer
                    Click(form, Attached(form));
                    // The panel shows before the toggle is set
                    Assert.True(WaitFor(() => Shows(form, "pnlNoReader") && On(form, () => Attached(form).Enabled && !Attached(form).Checked)));
                    Assert.False(On(form, () => Swipe(form).Enabled));
                    Assert.Contains(AttachedSetting + "=0", File.ReadAllText(settings));

                    Click(form, Attached(form));
                    Assert.True(WaitFor(() => Shows(form, "pnlReady") && On(form, () => Swipe(form).Enabled && Attached(form).Checked)));
                    Assert.Contains(AttachedSetting + "=1", File.ReadAllText(settings));
                    SwipeCard(form);
                    Assert.True(WaitFor(() => Shows(form, "pnlCreditCard")));
                });
            }
        }

        [Fact]
        public void StartReturnsTheFieldsOfTheLastCardRead()
        {
            Device(true, NotACard, License);
            using (Controller ctrl = new Controller())
            {
                object fields = Run(ctrl, new MagStripeView(), form =>
                {
                    SwipeCard(form);
                    Assert.True(WaitFor(() => Shows(form, "pnlFail")));
                    SwipeCard(form);
                    Assert.True(WaitFor(() => Shows(form, "pnlDriver")));
                });
                Dictionary<string, object> read = Assert.IsType<Dictionary<string, object>>(fields);
                Assert.Equal("DOE JOHN", read["Name"]);
                Assert.Equal("1234567", read["IdNumber"]);
                Assert.Equal(new DateTime(1980, 1, 1), read["BirthDate"]);
                Assert.Equal("95814", read["PostalCode"]);
                Assert.Equal(true, read["Valid"]);
            }
        }

        [Fact]
        public void TheDesktopViewShowsTheCardWithItsAccountMasked()
        {
            Device(true, Card);
            using (Controller ctrl = new Controller())
            {
                Run(ctrl, new Magstripe_FF_View(), form =>
                {
                    ToolStripItem swipe = On(form, () => ((MenuStrip)form.Controls["menuStrip1"]).Items[0]);
                    Assert.True(WaitFor(() => On(form, () => swipe.Enabled) && Text(form, "lblDescription") == Resource("AttachedReader_Instructions")));
                    form.BeginInvoke(new Action(swipe.PerformClick));
                    Assert.True(WaitFor(() => Text(form, "lblDescription").Contains("************1111")));
                    Assert.Equal("Name: DOE/JOHN\r\nIssuer: Visa\r\nExpires: 07/25\r\nAccount: ************1111", Text(form, "lblDescription"));
                });
            }
        }

        [Fact]
        public void ThePrintersReaderOverTcpReadsTheSwipesTheStandInPrinterSends()
        {
            string info = Path.Combine(folder, "printer.txt");
            File.WriteAllText(info, "ModelName=PW50\nCommandLanguage=ESCP\n");
            string swipes = Path.Combine(folder, "printer-swipes.txt");
            File.WriteAllLines(swipes, new[] {
                ";4111111111111111=2507101?+B4111111111111111^DOE/J^2507101?",
                "%2095814      C               M072      HAZ?;6360141234567=250719800101=?+CASACRAMENTO^DOE$JOHN$^123 MAIN ST$^?" });
            Environment.SetEnvironmentVariable("NETWORK_PRINTER_SWIPES", swipes);
            List<object> reads = new List<object>();
            AutoResetEvent read = new AutoResetEvent(false);
            using (NetworkPrinter.NetworkPrinter standIn = new NetworkPrinter.NetworkPrinter(info, Path.Combine(folder, "received.prn"), new IPEndPoint(IPAddress.Loopback, 0)))
            using (PrinterMagStripeReader reader = new PrinterMagStripeReader(new Printer(IPAddress.Loopback, standIn.Port)))
            {
                Assert.True(reader.Available);
                Assert.Equal(Resource("OtherPrinterReader_Instructions"), reader.Instructions);
                reader.MagStripeRead += delegate(object sender, EventArgs e) { reads.Add(sender); read.Set(); };

                reader.ReadCard();
                Assert.True(read.WaitOne(5000));
                CreditCardData card = Assert.IsType<CreditCardData>(reads[0]);
                Assert.Equal("4111111111111111", card.AccountNumber);
                Assert.Equal("DOE/J", card.Name);

                reader.ReadCard();
                Assert.True(read.WaitOne(5000));
                DriversLicenseData license = Assert.IsType<DriversLicenseData>(reads[1]);
                Assert.Equal("DOE JOHN", license.Name);
                Assert.Equal("1234567", license.IdNumber);
            }
        }

        [Fact]
        public void WithTheAttachedReaderOffSwipeReadsTheBluetoothPrintersReaderThroughItsSerialPort()
        {
            Device(false);
            string info = Path.Combine(folder, "printer.txt");
            File.WriteAllText(info, "ModelName=PW50\nCommandLanguage=ESCP\n");
            string swipes = Path.Combine(folder, "printer-swipes.txt");
            File.WriteAllText(swipes, string.Empty);
            Environment.SetEnvironmentVariable("NETWORK_PRINTER_SWIPES", swipes);
            // The Bluetooth stack's default printer, on the serial port
            Registry.LocalMachine.CreateSubKey(WirelessPrinting).SetValue("WPort", SerialPortLink.Port + ":");
            using (NetworkPrinter.NetworkPrinter standIn = new NetworkPrinter.NetworkPrinter(info, Path.Combine(folder, "received.prn"), new IPEndPoint(IPAddress.Loopback, 0)))
            using (new SerialPortLink(standIn.Port))
            using (Controller ctrl = new Controller())
            {
                Run(ctrl, new MagStripeView(), form =>
                {
                    Assert.True(WaitFor(() => Text(form, "lblReady") == Resource("OtherPrinterReader_Instructions")));

                    // A card swiped through the printer's reader, then Swipe
                    File.AppendAllText(swipes, ";4111111111111111=2507101?+B4111111111111111^DOE/J^2507101?\n");
                    Thread.Sleep(500);
                    SwipeCard(form);
                    Assert.True(WaitFor(() => Shows(form, "pnlCreditCard")));
                    Assert.Equal("************1111", Text(form, "lblCCAccountData"));
                    Assert.Equal("DOE/J", Text(form, "lblCCNameData"));
                });
            }
        }

        [Fact]
        public void TheMainProgramFindsTheComponentAndItsSelfTestReadsEveryPrinterType()
        {
            using (IComponent component = ReflectionHelper.CreateComponent("Magstripe Reader"))
            {
                Assert.True(component.Supported);
                Assert.IsType<Icon>(ObjectStore.GetObject(component.ResourceRoot, component.Name + "_Icon"));
                Controller ctrl = Assert.IsType<Controller>(component);
                bool passed = false;
                string failures = null;
                ctrl.TestComplete += delegate(Intermec.Components.Test.ITest sender, bool result, string text) { passed = result; failures = text; };
                ctrl.RunTest();
                Assert.True(passed, failures);
                Assert.Null(ctrl.View);
            }
            string log = Path.Combine(ReflectionHelper.GetCurrentDirectory(), "Mag Stripe Test.xml");
            Assert.True(File.Exists(log));
            File.Delete(log);
        }

        [Theory]
        // Track 1 (format B) gives account, name and expiry; track 2 alone gives account and expiry
        [InlineData("%/1/B4111111111111^DOE/J^2507101?", "4111111111111", "Visa", "DOE/J", "2025-07")]
        [InlineData(";/2/6011000000000004=2912101?", "6011000000000004", "Discover", "", "2029-12")]
        [InlineData("%/1/B378282246310005^SMITH/A^3001?", "378282246310005", "American Express", "SMITH/A", "2030-01")]
        [InlineData("%/1/B36000000000008^SMITH/A^3001?", "36000000000008", "Diner's Club", "SMITH/A", "2030-01")]
        [InlineData("%/1/B30500000000003^SMITH/A^3001?", "30500000000003", "Diner's Club", "SMITH/A", "2030-01")]
        [InlineData("%/1/B5555555555554444^SMITH/A^3001?", "5555555555554444", "MasterCard", "SMITH/A", "2030-01")]
        [InlineData("%/1/B1234567890^SMITH/A^3001?", "1234567890", "", "SMITH/A", "2030-01")]
        [InlineData("%/1/B4111111111111111^SMITH/A^?", "4111111111111111", "Visa", "SMITH/A", null)]
        // An expiry that is no month (a misread 13) is none
        [InlineData("%/1/B4111111111111111^SMITH/A^2513101?", "4111111111111111", "Visa", "SMITH/A", null)]
        // Not format B, or no track at all: no account, so not valid
        [InlineData("%/1/A4111111111111111^SMITH/A^3001?;/2/4111111111111111=3001?", "", "", "SMITH/A", "2030-01")]
        [InlineData("4111111111111111=3001", "", "", "", null)]
        public void ACreditCardIsParsedFromTrack1OrElseTrack2(string tracks, string account, string issuer, string name, string expires)
        {
            CreditCardData card = new CreditCardData(tracks);
            Assert.Equal(account, card.AccountNumber);
            Assert.Equal(issuer, card.Issuer);
            Assert.Equal(name, card.Name);
            Assert.Equal(expires, card.ExpirationDate == null ? null : card.ExpirationDate.Value.ToString("yyyy-MM"));
            Assert.Equal(account.Length > 0, card.Valid);
        }

        [Fact]
        public void ALicenseIsParsedFieldByFieldAndNeedsItsNameAndNumber()
        {
            // Track 3: two characters skipped, then postal code (11), class (2), restrictions (10),
            // endorsements (4), gender, height (3), three more skipped, hair and eye colour (3 each)
            DriversLicenseData license = new DriversLicenseData("%/1/CASACRAMENTO^DOE$JOHN$^123 MAIN ST$^?;/2/6360141234567=25071980010199?"
                + "+/3/20" + "95814      " + "C " + "B         " + "AT  " + "M" + "072" + "180" + "BLK" + "BRO" + "?");
            Assert.Equal("CA", license.State);
            Assert.Equal("SACRAMENTO", license.City);
            Assert.Equal("DOE JOHN", license.Name);
            Assert.Equal("123 MAIN ST", license.Address);
            // The number's last digits follow the birth date
            Assert.Equal("123456799", license.IdNumber);
            Assert.Equal(new DateTime(2025, 7, 1), license.ExpirationDate);
            Assert.Equal(new DateTime(1980, 1, 1), license.BirthDate);
            Assert.Equal("95814", license.PostalCode);
            Assert.Equal("C", license.Class);
            Assert.Equal("B", license.Restrictions);
            Assert.Equal("AT", license.Endorsements);
            Assert.Equal('M', license.Gender);
            Assert.Equal(72, license.HeighInInches);
            Assert.Equal("BLK", license.HairColor);
            Assert.Equal("BRO", license.EyeColor);
            Assert.True(license.Valid);

            // A height that is not a number reads as -1; dates that are not dates as none
            license = new DriversLicenseData(";/2/6360141234567=2513198013?+/3/20" + "95814      " + "C " + new string(' ', 14) + "M" + "XYZ" + "180" + "BLK" + "BRO" + "?");
            Assert.Equal(-1, license.HeighInInches);
            Assert.Null(license.ExpirationDate);
            Assert.Null(license.BirthDate);
            // No track 1: no name, so not valid
            Assert.False(license.Valid);
            Assert.False(new DriversLicenseData("%/1/CASACRAMENTO^DOE$JOHN$^123 MAIN ST$^?").Valid);

            // A blank gender is none
            license = new DriversLicenseData("%/1/CASACRAMENTO^DOE$JOHN$^123 MAIN ST$^?;/2/6360141234567=25071980010199?+/3/20" + "95814      " + "C " + new string(' ', 15) + "072" + "?");
            Assert.Null(license.Gender);
            Assert.Equal(72, license.HeighInInches);
            Assert.True(license.Valid);
        }
    }
}
