extern alias SignatureCapture;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Intermec.Components;
using Intermec.Components.UI;
using Intermec.DataCollection;
using Microsoft.WindowsMobile.Samples.Location;
using FeaturesDemo.Tests.SendToServer;
using NetworkIOServer;
using SignatureCapture::SignatureCaptureComponent;
using Xunit;
using AppSettings = SignatureCapture::FeaturesDemoComponents.AppSettings;
using GPSSystem = SignatureCapture::FeaturesDemoComponents.GPSSystem;

namespace FeaturesDemo.Tests.SignatureCapture
{
    /// <summary>
    /// The controller with its real SignatureCaptureForm, worked from another thread once the form
    /// shows, as a user does: barcodes are scanned by appending them to the scanner's file, the
    /// signature imager takes its captures from a folder the test makes, and the gallery is a
    /// folder of the test's own.
    /// </summary>
    public class SignatureCaptureTests : IDisposable
    {
        const string Name = "Signature Capture";
        readonly string root = Path.Combine(Path.GetTempPath(), "sigcap" + Guid.NewGuid().ToString("N"));
        readonly string gallery;
        readonly string images;
        readonly string barcodes;
        readonly string previousGallery = AppSettings.Globals.GalleryPath;

        public SignatureCaptureTests()
        {
            gallery = Path.Combine(root, "gallery");
            images = Path.Combine(root, "imager");
            barcodes = Path.Combine(root, "barcodes.txt");
            Directory.CreateDirectory(images);
            using (Bitmap signature = new Bitmap(120, 40))
            {
                signature.Save(Path.Combine(images, "a.png"), ImageFormat.Png);
            }
            File.WriteAllText(barcodes, string.Empty);
            File.WriteAllText(Path.Combine(root, "fixes.txt"), "2024-07-03T14:05:09.250,54.2095,-97.5,3D,230.5,7,1.2,3:40 7:35");
            Environment.SetEnvironmentVariable(BarcodeReader.BarcodesFileVariable, barcodes);
            Environment.SetEnvironmentVariable(SignatureCapture2.ImagesDirVariable, images);
            Environment.SetEnvironmentVariable(Gps.PositionsFileVariable, Path.Combine(root, "fixes.txt"));
            ObjectStore.Set("GalleryPath", gallery);
        }

        public void Dispose()
        {
            ObjectStore.Set("GalleryPath", previousGallery);
            Environment.SetEnvironmentVariable(BarcodeReader.BarcodesFileVariable, null);
            Environment.SetEnvironmentVariable(SignatureCapture2.ImagesDirVariable, null);
            Environment.SetEnvironmentVariable(Gps.PositionsFileVariable, null);
            Environment.SetEnvironmentVariable("NETWORKIO_SERVER", null);
            if (GPSSystem.Settings.GpsDevice.Opened)
            {
                GPSSystem.Settings.GpsDevice.Close();
            }
            Directory.Delete(root, true);
        }

        #region Helpers

        /// <summary>
        /// Starts the controller on this thread with a new form; once the form shows, script works
        /// it from another thread, and then it is exited. A failure in script is thrown here.
        /// </summary>
        static void Run(SignatureCaptureController controller, Action<SignatureCaptureForm> script)
        {
            SignatureCaptureForm view = new SignatureCaptureForm();
            Exception failure = null;
            Thread driver = null;
            controller.View = view;
            view.Shown += delegate
            {
                driver = new Thread(delegate()
                {
                    try { script(view); }
                    catch (Exception e) { failure = e; }
                    if (failure != null)
                    {
                        Message(DialogResult.OK);
                        view.Invoke(new MethodInvoker(view.EndSignatureSnapshot));
                    }
                    try
                    {
                        // A message box of the scanner's thread gives the form back only as it goes
                        WaitFor(() => On(view, () => view.Enabled));
                        view.BeginInvoke(new MethodInvoker(view.Close));
                    }
                    catch (InvalidOperationException) { } // exited by the script
                });
                driver.IsBackground = true;
                driver.Start();
            };
            controller.Start(null);
            // A script that outlived its form would answer the message boxes of the tests after it
            if (driver != null && !driver.Join(15000))
            {
                driver.Abort();
                failure = failure ?? new TimeoutException("The script outlived the form");
            }
            controller.Dispose();
            if (failure != null)
            {
                throw new Exception("The driver of the form failed", failure);
            }
        }

        void Scan(string barcode)
        {
            File.AppendAllText(barcodes, barcode + Environment.NewLine);
        }

        static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        static T On<T>(Control control, Func<T> get)
        {
            return (T)control.Invoke(get);
        }

        static T Field<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static bool Reviewing(SignatureCaptureForm view)
        {
            return On(view, () => Field<ImageViewerWithButtons>(view, "imageViewer").Visible);
        }

        /// <summary>
        /// Scans a barcode and waits for its capture to show.
        /// </summary>
        string Capture(SignatureCaptureForm view, string barcode)
        {
            Scan(barcode);
            Assert.True(WaitFor(() => Reviewing(view)));
            return On(view, () => Field<TransparentLabel>(view, "labelImageName").Text);
        }

        /// <summary>
        /// Presses and releases a button of the viewer: 1 Discard, 2 Zoom out, 3 Zoom in, 4 Save.
        /// </summary>
        static void Press(SignatureCaptureForm view, int button)
        {
            view.Invoke(new MethodInvoker(delegate
            {
                ImageButton b = Field<ImageViewerWithButtons>(view, "imageViewer").Controls.OfType<ImageButton>().ToArray()[button];
                foreach (string method in new[] { "OnMouseDown", "OnMouseUp" })
                {
                    typeof(AlphaControl).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(b, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                }
            }));
        }

        static void Key(SignatureCaptureForm view, Keys key)
        {
            view.Invoke(new MethodInvoker(delegate
            {
                Assert.False((bool)typeof(SignatureCaptureForm).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { key }));
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { new KeyEventArgs(key) });
            }));
        }

        static void Click(SignatureCaptureForm view, string item)
        {
            view.BeginInvoke(new MethodInvoker(Field<MenuItem>(view, item).PerformClick));
        }

        /// <summary>
        /// The text of the message box that shows, answered with the given button; null when none
        /// shows within the time given (20 s unless said).
        /// </summary>
        static string Message(DialogResult answer, int milliseconds = 20000)
        {
            Form box = null;
            for (int i = 0; i < milliseconds / 50 && box == null; i++)
            {
                box = FormsOpen.Now().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible && f.IsHandleCreated && f.Tag == null);
                Thread.Sleep(50);
            }
            if (box == null)
            {
                return null;
            }
            string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            box.Tag = "answered";
            box.BeginInvoke(new MethodInvoker(() => box.DialogResult = answer));
            return text;
        }

        static string Resource(string name)
        {
            return ObjectStore.GetString(Name, name);
        }

        string InGallery(string name)
        {
            return Path.Combine(gallery, name);
        }

        #endregion

        [Fact]
        public void StartSetsUpTheScannerAndScenariosAndExitAsksThenPutsThemBack()
        {
            BarcodeReader scanner = new BarcodeReader();
            SignatureCapture2 imager = new SignatureCapture2();
            scanner.symbology.QrCode.Enable = false;
            scanner.symbology.Code128.Enable = false;
            imager.Scenario3.Mode = scenario.ModeType.Disable;
            imager.Scenario3.BarcodeMask = "OLD*";
            imager.Scenario3.Apply();
            SignatureCaptureController controller = new SignatureCaptureController { ShowExitConfirmation = true };
            string[] asked = new string[2];

            Run(controller, view =>
            {
                Assert.True(scanner.symbology.QrCode.Enable && scanner.symbology.Pdf417.Enable && scanner.symbology.Code128.Enable);
                Assert.True(new[] { imager.Scenario1, imager.Scenario2, imager.Scenario3, imager.Scenario4 }.All(s => s.Mode == scenario.ModeType.Enable));
                Assert.Equal(scenario.BarcodeIdentifierType.Code128, imager.Scenario3.BarcodeIdentifier);
                Assert.Equal("SIG*", imager.Scenario3.BarcodeMask);
                Assert.Equal(10, imager.Scenario4.BarcodeLength);

                Click(view, "menuItemExit");
                asked[0] = Message(DialogResult.No);
                // The box gives the form back as it goes, and the refused close is over once the
                // form's result is back to None (a click before then finds the close under way)
                Assert.True(WaitFor(() => On(view, () => view.Visible && view.Enabled && view.DialogResult == DialogResult.None)));
                Click(view, "menuItemExit");
                asked[1] = Message(DialogResult.Yes);
            });

            Assert.Equal(new[] { Resource("SignatureCaptureForm_MessageBox_ExitConfirmation"), Resource("SignatureCaptureForm_MessageBox_ExitConfirmation") }, asked);
            Assert.False(scanner.symbology.QrCode.Enable);
            Assert.False(scanner.symbology.Code128.Enable);
            Assert.Equal(scenario.ModeType.Disable, imager.Scenario3.Mode);
            Assert.Equal("OLD*", imager.Scenario3.BarcodeMask);
            scanner.symbology.QrCode.Enable = true;
            scanner.symbology.Code128.Enable = true;
            imager.Dispose();
        }

        [Fact]
        public void AMatchingBarcodeCapturesTheSignatureWhichSaveKeepsAfterTheHighestThereWithItsGpsLine()
        {
            Directory.CreateDirectory(gallery);
            File.WriteAllText(InGallery("SIG0004.jpg"), string.Empty);

            Run(new SignatureCaptureController(), view =>
            {
                Assert.Equal("SIG0005.jpg", Capture(view, "Code128,SIG12345"));
                Assert.False(On(view, () => Field<Label>(view, "labelCaptureInstructions").Visible));
                Press(view, 4);
                Assert.False(Reviewing(view));
            });

            using (Image saved = Image.FromFile(InGallery("SIG0005.jpg")))
            {
                Assert.Equal(new Size(120, 40), saved.Size);
            }
            Assert.Equal(new[] { "140509.250,030724,3,5412.5700,N,09730.0000,W,7,230.5,M,2,1.2" }, File.ReadAllLines(InGallery("SIG0005.gps")));
        }

        [Fact]
        public void TheImagersMoveHintShowsForThreeAndAHalfSeconds()
        {
            File.WriteAllText(Path.Combine(images, "b.txt"), "closer");
            File.Delete(Path.Combine(images, "a.png"));

            Run(new SignatureCaptureController(), view =>
            {
                TransparentLabel guidance = Field<TransparentLabel>(view, "labelGuidance");
                Scan("Code128,SIG1");
                Assert.True(WaitFor(() => On(view, () => guidance.Visible)));
                Assert.Equal(Resource("SignatureCaptureForm_Guidance_MoveCloser"), On(view, () => guidance.Text));
                Thread.Sleep(2500);
                Assert.True(On(view, () => guidance.Visible));
                Assert.True(WaitFor(() => !On(view, () => guidance.Visible)));
            });
        }

        [Fact]
        public void ReviewZoomsByButtonAndKeyDiscardLeavesNoFileAndExitDuringReviewSaves()
        {
            Run(new SignatureCaptureController(), view =>
            {
                ImageViewerWithButtons viewer = Field<ImageViewerWithButtons>(view, "imageViewer");
                Assert.Equal("SIG0001.jpg", Capture(view, "Code128,SIG1"));
                double fit = On(view, () => viewer.ZoomLevel);
                Press(view, 3);
                double zoomed = On(view, () => viewer.ZoomLevel);
                Assert.True(zoomed > fit);
                Key(view, Keys.Up);
                Assert.True(On(view, () => viewer.ZoomLevel) > zoomed);
                Key(view, Keys.Down);
                Assert.Equal(zoomed, On(view, () => viewer.ZoomLevel));
                Press(view, 2);
                Assert.True(On(view, () => viewer.ZoomLevel) < zoomed);

                Press(view, 1);
                Assert.False(Reviewing(view));
                Assert.False(File.Exists(InGallery("SIG0001.jpg")));

                Assert.Equal("SIG0001.jpg", Capture(view, "Code128,SIG2"));
                Click(view, "menuItemExit");
                Assert.True(WaitFor(() => !Reviewing(view)));
                Assert.True(WaitFor(() => On(view, () => view.Visible)));
            });

            Assert.Equal(new[] { "SIG0001.gps", "SIG0001.jpg" }, Directory.GetFiles(gallery).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
        }

        [Fact]
        public void OnlyABarcodeOfAScenariosTypeLengthAndMaskGoesWithoutTheWarning()
        {
            Environment.SetEnvironmentVariable(SignatureCapture2.ImagesDirVariable, null);
            string[] scans = { "Code39,ABC", "Code39,ABCDEFGHIJ", "Code128,XSIG9", "Code128,ABC", "QrCode,A15213384", "QrCode,15213383", "Pdf417,SIG1" };
            string[] warnings = new string[scans.Length];

            Run(new SignatureCaptureController(), view =>
            {
                for (int i = 0; i < scans.Length; i++)
                {
                    Scan(scans[i]);
                    // A barcode that goes shows nothing: 2 s are given to a warning
                    warnings[i] = Message(DialogResult.OK, 2000);
                }
            });

            string warning = Resource("SignatureCaptureForm_MessageBox_InvalidBarcodeError");
            Assert.Equal(new[] { warning, null, null, warning, null, warning, warning }, warnings);
        }

        [Fact]
        public void SendToServerSendsTheCaptureUnderReview()
        {
            string received = Path.Combine(root, "received");
            using (Server server = new Server(received, new IPEndPoint(IPAddress.Loopback, 0)))
            {
                Environment.SetEnvironmentVariable("NETWORKIO_SERVER", "127.0.0.1:" + server.Port);

                Run(new SignatureCaptureController(), view =>
                {
                    Assert.True(view.ShowSendToServer);
                    Capture(view, "Code128,SIG1");
                    Click(view, "miSendToServer");
                    Assert.True(WaitFor(() => File.Exists(Path.Combine(received, "SIG0001.jpg"))));
                    Press(view, 4);
                    Assert.Equal("SIG0002.jpg", Capture(view, "Code128,SIG2"));
                    Press(view, 1);
                });
            }

            Assert.Equal(File.ReadAllBytes(InGallery("SIG0001.jpg")), File.ReadAllBytes(Path.Combine(received, "SIG0001.jpg")));
        }

        [Fact]
        public void SendToAnotherAddressWithTheServerDownShowsTheFailure()
        {
            // This machine's own address other than loopback: the controller sends in the background
            IPAddress address = ThisMachine.OtherThanLoopback();
            string received = Path.Combine(root, "received");
            Server server = new Server(received, new IPEndPoint(address, 0));
            int port = server.Port;
            server.Dispose();
            Environment.SetEnvironmentVariable("NETWORKIO_SERVER", address + ":" + port);
            string failure = null;

            Run(new SignatureCaptureController(), view =>
            {
                Capture(view, "Code128,SIG1");
                Click(view, "miSendToServer");
                failure = Message(DialogResult.OK);
                // The message box of the send's thread gives the form back as it goes
                Assert.True(WaitFor(() => On(view, () => view.Enabled)));
                Press(view, 1);
            });

            Assert.StartsWith(typeof(SocketException).FullName, failure);
            Assert.Empty(Directory.GetFiles(received));
        }

        [Fact]
        public void TheMainProgramFindsTheComponentBesideItWithItsIcon()
        {
            string exe = Path.Combine(ReflectionHelper.GetCurrentDirectory(false), "SignatureCaptureComponent.exe");
            Intermec.Components.TypeInfo type = ReflectionHelper.GetTypes(new[] { exe }, typeof(IComponent)).Single();
            using (IComponent component = (IComponent)ReflectionHelper.CreateInstance(type))
            {
                Assert.Equal(Name, component.Name);
                Assert.True(component.Supported);
                Assert.IsType<Icon>(ObjectStore.GetObject(component.ResourceRoot, component.Name + "_Icon"));
            }
        }

        [Fact]
        public void TheSelfTestFindsTheFormsElementsAndTheCaptureSetUp()
        {
            // The controller first: it names the resources the form reads
            SignatureCaptureController controller = new SignatureCaptureController();
            SignatureCaptureForm view = new SignatureCaptureForm();
            ManualResetEvent shown = new ManualResetEvent(false);
            view.Shown += delegate { shown.Set(); };
            controller.View = view;
            bool? success = null;
            controller.TestComplete += (sender, ok, message) => success = ok;

            controller.RunTest();

            // The form may show only after the self-test has closed it; once closed, its thread may
            // have ended, so nothing waits on it
            Assert.True(shown.WaitOne(10000));
            try { view.BeginInvoke(new MethodInvoker(() => { if (view.Visible) { view.Close(); } })); }
            catch (InvalidOperationException) { } // closed by the self-test
            Assert.True(WaitFor(() => !view.Visible));
            Assert.True(success);
            Assert.False(controller.TestRunning);
            string log = Path.Combine(ReflectionHelper.GetCurrentDirectory(), "Signature Capture Test.xml");
            Assert.Contains("failures=\"0\"", File.ReadAllText(log));
            File.Delete(log);
            controller.Dispose();
        }
    }
}
