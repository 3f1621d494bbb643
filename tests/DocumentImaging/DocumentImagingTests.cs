extern alias DocumentImaging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using DocumentImaging::AlleTix;
using Intermec.Components;
using Intermec.Components.UI;
using Intermec.DataCollection;
using Microsoft.Win32;
using FeaturesDemo.Tests.SendToServer;
using NetworkIOServer;
using Xunit;

namespace FeaturesDemo.Tests.DocumentImaging
{
    /// <summary>
    /// The controller with its real capture, index and settings forms, driven step by step from a
    /// timer on the form's thread; the imager captures the images the test puts in its folder.
    /// No test writes the licence key, so each run starts behind the no-licence warning. The
    /// imager's stored settings are put back afterwards.
    /// </summary>
    public class DocumentImagingTests : IDisposable
    {
        const string DeviceKey = @"Software\Intermec\DocumentCapture";

        readonly string root = Path.Combine(Path.GetTempPath(), "docimaging" + Guid.NewGuid().ToString("N"));
        readonly string images;
        readonly string captures;
        readonly Dictionary<string, object> previous = new Dictionary<string, object>();

        public DocumentImagingTests()
        {
            images = Path.Combine(root, "imager");
            captures = Path.Combine(root, "captures") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(images);
            Environment.SetEnvironmentVariable("IMAGER_IMAGES_DIR", images);
            Environment.SetEnvironmentVariable("CAMERA_IMAGES_DIR", null);
            File.WriteAllText(Path.Combine(root, "settings.txt"), "Device Settings/Good Read Settings/Internal Scanner/Beep or Vibrate=1\n");
            Environment.SetEnvironmentVariable("SMARTSYSTEMS_SETTINGS", Path.Combine(root, "settings.txt"));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(DeviceKey))
            {
                foreach (string name in key.GetValueNames())
                {
                    previous[name] = key.GetValue(name);
                    key.DeleteValue(name);
                }
            }
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(DeviceKey, false);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(DeviceKey))
            {
                foreach (KeyValuePair<string, object> value in previous)
                {
                    key.SetValue(value.Key, value.Value);
                }
            }
            Environment.SetEnvironmentVariable("IMAGER_IMAGES_DIR", null);
            Environment.SetEnvironmentVariable("SMARTSYSTEMS_SETTINGS", null);
            Directory.Delete(root, true);
        }

        #region Helpers

        /// <summary>
        /// A configuration beside the test: the transfer's destination, the capture folder and
        /// template, and the index fields (a required text field and a number), asked for before
        /// the first capture when required.
        /// </summary>
        string Config(string access, string template = "doc_$(num)")
        {
            string file = Path.Combine(root, "config.xml");
            File.WriteAllText(file,
                "<DocumentCapture><FileTransfer><destinationFilePath>\\Share</destinationFilePath></FileTransfer><Settings allowChanges=\"True\"><Storage><capturedDocumentLocation>" + captures +
                "</capturedDocumentLocation><fileNameTemplate>" + template + "</fileNameTemplate></Storage></Settings>" +
                "<FileIndexInformation allowIndexInformationChanges=\"" + access + "\" includeTextFile=\"True\">" +
                "<field1 entryRequired=\"True\" minLength=\"1\" maxLength=\"20\" fieldType=\"AN\"><displayName>Customer</displayName></field1>" +
                "<field2 entryRequired=\"False\" minLength=\"0\" maxLength=\"10\" fieldType=\"NUM\"><displayName>Invoice</displayName></field2>" +
                "</FileIndexInformation></DocumentCapture>");
            return file;
        }

        /// <summary>
        /// Starts the controller (the view made by it) and runs the steps on its form's thread, the
        /// next step once the previous one answers true; the view closes after the last step. The
        /// first steps always wait for the no-licence warning and close it.
        /// </summary>
        static void Run(DORDAVANController controller, params Func<DocumentCaptureForm, bool>[] steps)
        {
            DocumentCaptureForm view = new DocumentCaptureForm();
            controller.View = view;
            earlier = FormsOpen.Now();
            steps = new Func<DocumentCaptureForm, bool>[]
            {
                v => CloseMessage(v, Resource("DocumentCaptureForm_MessageBox_NoLicense")),
                v => OtherForms(v).Length == 0,
            }.Concat(steps).ToArray();
            int step = 0;
            Exception failure = null;
            DateTime deadline = DateTime.Now.AddSeconds(60);
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                timer.Enabled = false;
                try
                {
                    while (step < steps.Length && failure == null && DateTime.Now < deadline && steps[step](view))
                    {
                        step++;
                    }
                    if (step == steps.Length || failure != null || DateTime.Now >= deadline)
                    {
                        // Cancels whatever is open over the view, then exits it, on each tick until it
                        // has closed.
                        foreach (Form box in OtherForms(view))
                        {
                            box.BeginInvoke(new MethodInvoker(delegate { box.DialogResult = DialogResult.Cancel; box.Close(); }));
                        }
                        if (OtherForms(view).Length == 0)
                        {
                            // Mono leaves the view disabled once a message box has shown over a
                            // dialog over it, and a disabled window does not close.
                            view.Enabled = true;
                            Handler(view, "menuItemExit_Click", EventArgs.Empty);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure while closing is kept too: the next tick closes again.
                    failure = failure ?? ex;
                }
                timer.Enabled = !view.IsDisposed;
            };
            timer.Enabled = true;
            controller.ShowExitConfirmation = false;
            controller.Start(null);
            timer.Dispose();
            controller.Dispose();
            if (failure != null)
            {
                throw new Exception("step " + step, failure);
            }
            Assert.True(step == steps.Length, "stopped at step " + step);
        }

        /// <summary>
        /// The window is activated as the device's window manager does when it shows (a bare X
        /// server has none to do it).
        /// </summary>
        static bool Activate(Form view)
        {
            view.BeginInvoke(new MethodInvoker(delegate
            {
                typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { EventArgs.Empty });
            }));
            return true;
        }

        static string Resource(string name)
        {
            return ObjectStore.GetString("Document Imaging", name);
        }

        /// <summary>
        /// The forms that earlier tests left open: not the view's, and not closed by it.
        /// </summary>
        static Form[] earlier = new Form[0];

        static Form[] OtherForms(Form view)
        {
            return FormsOpen.Now().Where(f => f != view && !earlier.Contains(f) && f.Visible && f.IsHandleCreated).ToArray();
        }

        /// <summary>
        /// Closes the message box that shows the text; false until it shows.
        /// </summary>
        static bool CloseMessage(Form view, string text)
        {
            foreach (Form box in OtherForms(view))
            {
                if (box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Any(f => text.Equals(f.GetValue(box))))
                {
                    box.BeginInvoke(new MethodInvoker(box.Close));
                    return true;
                }
            }
            return false;
        }

        static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Clicks the menu item after the current step, as a modal form it opens blocks.
        /// </summary>
        static bool Click(Form form, string item)
        {
            form.BeginInvoke(new MethodInvoker(Field<MenuItem>(form, item).PerformClick));
            return true;
        }

        static bool Put(string folder, string name)
        {
            using (Bitmap image = new Bitmap(40, 30))
            {
                image.Save(Path.Combine(folder, name), ImageFormat.Png);
            }
            return true;
        }

        /// <summary>
        /// True once the preview shows the file.
        /// </summary>
        static bool Previewing(DocumentCaptureForm view, string file)
        {
            return Field<Control>(view, "imageViewerSnapshot").Visible && file.Equals(Field<string>(view, "documentPathAndFileName"));
        }

        /// <summary>
        /// True once the screen shows the (black) capture in the middle of the preview rather
        /// than the form behind it.
        /// </summary>
        static bool Shown(DocumentCaptureForm view)
        {
            Control viewer = Field<Control>(view, "imageViewerSnapshot");
            using (Bitmap pixel = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(pixel))
            {
                graphics.CopyFromScreen(viewer.PointToScreen(new Point(viewer.Width / 2, viewer.Height / 2)), Point.Empty, new Size(1, 1));
                return pixel.GetPixel(0, 0).GetBrightness() < 0.5;
            }
        }

        static IndexingSettingsForm IndexForm(Form view)
        {
            return OtherForms(view).OfType<IndexingSettingsForm>().FirstOrDefault();
        }

        /// <summary>
        /// Types the customer into the index form and saves it.
        /// </summary>
        static bool EnterIndex(Form view, string customer)
        {
            IndexingSettingsForm form = IndexForm(view);
            if (form == null)
            {
                return false;
            }
            Field<Control>(form, "_field1").Text = customer;
            Field<Control>(form, "_field2").Text = "42";
            return Click(form, "menuItemSave");
        }

        /// <summary>
        /// Calls one of the form's own handlers, as its control would.
        /// </summary>
        static bool Handler(Form form, string name, EventArgs args)
        {
            form.BeginInvoke(new MethodInvoker(delegate
            {
                form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, args });
            }));
            return true;
        }

        /// <summary>
        /// Presses and releases the key as the message loop hands it to the window with the focus:
        /// the form's key processing first (ProcessCmdKey, ProcessDialogKey), then the window,
        /// unless that processing took the key.
        /// </summary>
        static bool Press(Form form, Keys key)
        {
            form.BeginInvoke(new MethodInvoker(delegate
            {
                Control focused = form.ActiveControl ?? form;
                foreach (int message in new[] { 0x100, 0x101 })
                {
                    Message m = Message.Create(focused.Handle, message, (IntPtr)key, IntPtr.Zero);
                    if (!focused.PreProcessMessage(ref m))
                    {
                        typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(focused, new object[] { m });
                    }
                }
            }));
            return true;
        }

        /// <summary>
        /// Presses and releases the viewer's button (0 Focus Lock, 1 Discard, 2 Zoom out, 3 Zoom
        /// in, 4 Gallery) with the mouse at its middle: the viewer hands the press to the button there.
        /// </summary>
        static bool Tap(DocumentCaptureForm view, int button)
        {
            view.BeginInvoke(new MethodInvoker(delegate
            {
                Control viewer = Field<Control>(view, "imageViewerSnapshot");
                Control b = viewer.Controls.OfType<ImageButton>().ToArray()[button];
                MouseEventArgs at = new MouseEventArgs(MouseButtons.Left, 1, b.Left + b.Width / 2, b.Top + b.Height / 2, 0);
                foreach (string method in new[] { "OnMouseDown", "OnMouseUp" })
                {
                    typeof(AlphaControl).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewer, new object[] { at });
                }
            }));
            return true;
        }

        static bool Offered(Form view, string item)
        {
            MenuItem options = Field<MenuItem>(view, "menuItemOptions");
            MenuItem wanted = Field<MenuItem>(view, item);
            return options.MenuItems.Contains(wanted) || view.Menu.MenuItems.Contains(wanted);
        }

        string Captured(string name)
        {
            return captures + name;
        }

        #endregion

        [Fact]
        public void TwoCapturesLandAsNumberedDocumentsWithTheirIndexFiles()
        {
            DORDAVANController controller = new DORDAVANController { XmlSettingsFilePath = Config("Required") };
            Run(controller,
                Activate,
                v => EnterIndex(v, "ACME"),
                v => IndexForm(v) == null && Put(images, "a.png"),
                v => Previewing(v, Captured("doc_1.jpg")) && Shown(v) && Put(images, "b.png"),
                v => Previewing(v, Captured("doc_2.jpg")));

            Assert.Equal(new[] { "doc_1.jpg", "doc_1.txt", "doc_2.jpg", "doc_2.txt" },
                Directory.GetFiles(captures).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            Assert.Equal(new[] { "\"Customer\",\"ACME\"", "\"Invoice\",\"42\"" }, File.ReadAllLines(Captured("doc_2.txt")));
            Assert.Equal(ImageFormat.Jpeg.Guid, Image.FromStream(new MemoryStream(File.ReadAllBytes(Captured("doc_1.jpg")))).RawFormat.Guid);
        }

        [Fact]
        public void ARequiredEmptyIndexFieldIsRefused()
        {
            Run(new DORDAVANController { XmlSettingsFilePath = Config("Required") },
                Activate,
                v => EnterIndex(v, string.Empty),
                v => CloseMessage(v, Resource("IndexSettingsForm_MessageBox_InvalidEntry")),
                v => IndexForm(v) != null && EnterIndex(v, "ACME"),
                v => IndexForm(v) == null);
        }

        [Fact]
        public void AFixedLengthFieldAndAFieldWrittenEmptyAreReadAsTheyStand()
        {
            string file = Path.Combine(root, "fields.xml");
            File.WriteAllText(file, "<DocumentCapture><FileIndexInformation allowIndexInformationChanges=\"Required\" includeTextFile=\"True\">" +
                "<field1 entryRequired=\"True\" minLength=\"5\" maxLength=\"5\" fieldType=\"NUM\"><displayName>Zip</displayName></field1>" +
                "<field2 />" +
                "<field3 entryRequired=\"False\" minLength=\"0\" maxLength=\"10\" fieldType=\"AN\"><displayName>Invoice</displayName></field3>" +
                "</FileIndexInformation></DocumentCapture>");
            IndexSettings before = ApplicationConfiguration.FileIndexInformation;
            ApplicationConfiguration.FileIndexInformation = new IndexSettings("Document Imaging");
            try
            {
                ApplicationConfiguration.ReadConfiguration(file);
                IndexSettings read = ApplicationConfiguration.FileIndexInformation;
                Assert.False(read.field1.Empty);
                Assert.True(read.field2.Empty);
                Assert.Equal("Invoice", read.field3.DisplayName);
            }
            finally
            {
                ApplicationConfiguration.FileIndexInformation = before;
            }
        }

        [Fact]
        public void ExportedSettingsAreReadBackAsTheyStand()
        {
            string file = Path.Combine(root, "exported.xml");
            DocumentCaptureSettings before = ApplicationConfiguration.DocumentCaptureSettings;
            DocumentCaptureSettings settings = new DocumentCaptureSettings();
            settings.General.ColorMode = DocumentImaging::AlleTix.Settings.ColorModeEx.Grayscale;
            settings.General.TriggerMode = DocumentCapture.TriggerPredefinedModeValue.Trigger_On;
            settings.Conditioning.ContrastEnhancement = Intermec.DataCollection.ImageConditioning.ContrastEnhancementValue.contrastEnhancement;
            settings.Conditioning.PerspectiveCorrection = DocumentCapture.PerspectiveCorrectionValue.Disable;
            settings.Conditioning.ImageLightingCorrection = Intermec.DataCollection.ImageConditioning.ImageLightingCorrectionValue.Disable;
            settings.Conditioning.ImageRotation = Intermec.DataCollection.ImageConditioning.ImageRotationValue.Rotate180;
            ApplicationConfiguration.DocumentCaptureSettings = settings;
            try
            {
                ApplicationConfiguration.Export(file);
                ApplicationConfiguration.DocumentCaptureSettings = new DocumentCaptureSettings();
                ApplicationConfiguration.ReadConfiguration(file);
                DocumentCaptureSettings read = ApplicationConfiguration.DocumentCaptureSettings;
                Assert.Equal(DocumentImaging::AlleTix.Settings.ColorModeEx.Grayscale, read.General.ColorMode);
                Assert.Equal(DocumentCapture.TriggerPredefinedModeValue.Trigger_On, read.General.TriggerMode);
                Assert.Equal(Intermec.DataCollection.ImageConditioning.ContrastEnhancementValue.contrastEnhancement, read.Conditioning.ContrastEnhancement);
                Assert.Equal(DocumentCapture.PerspectiveCorrectionValue.Disable, read.Conditioning.PerspectiveCorrection);
                Assert.Equal(Intermec.DataCollection.ImageConditioning.ImageLightingCorrectionValue.Disable, read.Conditioning.ImageLightingCorrection);
                Assert.Equal(Intermec.DataCollection.ImageConditioning.ImageRotationValue.Rotate180, read.Conditioning.ImageRotation);
            }
            finally
            {
                ApplicationConfiguration.DocumentCaptureSettings = before;
            }
        }

        [Fact]
        public void FieldValuesFillTheTemplate()
        {
            Run(new DORDAVANController { XmlSettingsFilePath = Config("Required", "$(field1)_$(num)") },
                Activate,
                v => EnterIndex(v, "ACME"),
                v => IndexForm(v) == null && Put(images, "a.png"),
                v => Previewing(v, Captured("ACME_1.jpg")));
        }

        [Fact]
        public void ADiscardRemovesTheCaptureAndItsIndexFileAndStepsTheNumberBack()
        {
            bool gone = false;
            Run(new DORDAVANController { XmlSettingsFilePath = Config("Optional") },
                v => Put(images, "a.png"),
                v => Previewing(v, Captured("doc_1.jpg")) && File.Exists(Captured("doc_1.txt")) && Tap(v, 1),
                v => !Field<Control>(v, "imageViewerSnapshot").Visible,
                v => { gone = !File.Exists(Captured("doc_1.jpg")) && !File.Exists(Captured("doc_1.txt")); return Put(images, "b.png"); },
                v => Previewing(v, Captured("doc_1.jpg")));
            Assert.True(gone);
        }

        [Fact]
        public void TheViewClosedAfterItsControllerIsDisposedDuringAPreviewDoesNotCallTheController()
        {
            DORDAVANController controller = new DORDAVANController { XmlSettingsFilePath = Config("Optional") };
            bool disposed = false;
            Exception closing = null;
            // On a thread of its own: the dialog's loop that the exception leaves stays unfinished
            // on it.
            System.Threading.Thread ui = new System.Threading.Thread(() => closing = Record.Exception(() => Run(controller,
                v => Put(images, "a.png"),
                v => Previewing(v, Captured("doc_1.jpg")),
                v =>
                {
                    // The main program disposes the controller from its own thread while the
                    // self-test's view is still up; Mono raises the view's Closing as its dialog ends.
                    System.Threading.Tasks.Task.Run(new Action(controller.Dispose)).Wait();
                    return disposed = true;
                })));
            ui.Start();
            ui.Join();
            Assert.True(disposed);
            // What the disposed view then does on its own is Mono's doing: the preview's label has
            // lost its parent with the disposal.
            Assert.NotEqual(typeof(DORDAVANController), closing == null ? null : closing.TargetSite.DeclaringType);
        }

        [Fact]
        public void EnterTakesASnapshotNamedFromItsTemplate()
        {
            Run(new DORDAVANController { XmlSettingsFilePath = Config("Optional") },
                Activate,
                v => Press(v, Keys.Enter),
                v => !Field<DocumentCapture>(v, "documentCapture").GetTriggerEnable() && Put(images, "a.png"),
                v => Previewing(v, Captured("snap_1.jpg")));
            Assert.False(File.Exists(Captured("doc_1.jpg")));
        }

        [Fact]
        public void TheSettingsFormAppliesAFileFormatThatSurvivesARestart()
        {
            string config = Config("Disabled");
            Run(new DORDAVANController { XmlSettingsFilePath = config },
                v => Click(v, "menuItemSettings"),
                v =>
                {
                    DocumentCaptureSettingsForm form = OtherForms(v).OfType<DocumentCaptureSettingsForm>().FirstOrDefault();
                    if (form == null)
                    {
                        return false;
                    }
                    Field<ComboBox>(form, "comboBoxFileFormat").SelectedIndex = 0;
                    return Click(form, "menuItemSaveAndExit");
                },
                v => OtherForms(v).Length == 0);

            Run(new DORDAVANController { XmlSettingsFilePath = config },
                v => Put(images, "a.png"),
                v => Previewing(v, Captured("doc_1.bmp")));
        }

        [Fact]
        public void FileTransferOpensBatchFileTransferOnTheCaptureFolder()
        {
            string[] listed = null;
            Run(new DORDAVANController { XmlSettingsFilePath = Config("Disabled") },
                v => Put(images, "a.png"),
                v => Previewing(v, Captured("doc_1.jpg")) && Offered(v, "menuItemFileTransfer") && Click(v, "menuItemFileTransfer"),
                v =>
                {
                    Form transfer = OtherForms(v).FirstOrDefault(f => f.GetType().Name == "FileTransferForm");
                    if (transfer == null)
                    {
                        return false;
                    }
                    listed = ((ListView)transfer.Controls["listViewFiles"]).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    transfer.BeginInvoke(new MethodInvoker(transfer.Close));
                    return true;
                },
                v => OtherForms(v).Length == 0);
            Assert.Equal(new[] { "doc_1.jpg" }, listed);
        }

        /// <summary>
        /// Runs the controller with the send-to-server stand-in on loopback, which keeps what it
        /// receives in the folder.
        /// </summary>
        static void RunWithTheServer(string received, DORDAVANController controller, params Func<DocumentCaptureForm, bool>[] steps)
        {
            using (Server server = new Server(received, new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
            {
                Environment.SetEnvironmentVariable("NETWORKIO_SERVER", "127.0.0.1:" + server.Port);
                try
                {
                    Run(controller, steps);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("NETWORKIO_SERVER", null);
                }
            }
        }

        [Fact]
        public void SendToServerLandsTheCaptureOnTheServer()
        {
            string received = Path.Combine(root, "received");
            RunWithTheServer(received, new DORDAVANController { XmlSettingsFilePath = Config("Disabled") },
                v => Put(images, "a.png"),
                v => Previewing(v, Captured("doc_1.jpg")) && Offered(v, "miToServer") && Click(v, "miToServer"),
                v => File.Exists(Path.Combine(received, "doc_1.jpg")));
            Assert.Equal(File.ReadAllBytes(Captured("doc_1.jpg")), File.ReadAllBytes(Path.Combine(received, "doc_1.jpg")));
        }

        [Fact]
        public void AfterASendTheNextDocumentIsOneCaptureNamedWithTheFieldValues()
        {
            string received = Path.Combine(root, "received");
            RunWithTheServer(received, new DORDAVANController { XmlSettingsFilePath = Config("Required", "$(field1)_$(num)") },
                Activate,
                v => EnterIndex(v, "ACME"),
                v => IndexForm(v) == null && Put(images, "a.png"),
                v => Previewing(v, Captured("ACME_1.jpg")) && Click(v, "miToServer"),
                v => File.Exists(Path.Combine(received, "ACME_1.jpg")) && Put(images, "b.png"),
                v => Previewing(v, Captured("ACME_2.jpg")));
            Assert.Equal(new[] { "ACME_1.jpg", "ACME_1.txt", "ACME_2.jpg", "ACME_2.txt" },
                Directory.GetFiles(captures).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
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
            Form failure = null;
            try
            {
                Run(new DORDAVANController { XmlSettingsFilePath = Config("Disabled") },
                    v => Put(images, "a.png"),
                    v => Previewing(v, Captured("doc_1.jpg")) && Click(v, "miToServer"),
                    v => (failure = OtherForms(v).FirstOrDefault(f => f.Text == Resource("DocumentCaptureForm_MessageBox_Warning"))) != null,
                    v => CloseMessage(v, failure.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Select(f => f.GetValue(failure)).OfType<string>().First(t => t.StartsWith(typeof(SocketException).FullName))));
            }
            finally
            {
                Environment.SetEnvironmentVariable("NETWORKIO_SERVER", null);
            }
            Assert.False(File.Exists(Path.Combine(received, "doc_1.jpg")));
        }

        [Fact]
        public void TheSelfTestPasses()
        {
            // A page large enough that three captures fill the self-test's 5 MB folder limit.
            using (Bitmap page = new Bitmap(1000, 700))
            {
                page.Save(Path.Combine(images, "page.bmp"), ImageFormat.Bmp);
            }
            DORDAVANController controller = new DORDAVANController { XmlSettingsFilePath = Config("Disabled") };
            bool passed = false;
            controller.TestComplete += (sender, result, info) => passed = result;

            controller.RunTest();
            Form view = (Form)controller.View;
            Handler(view, "menuItemExit_Click", EventArgs.Empty);
            // The view closes on the self-test's own thread, which releases the imager as it ends.
            for (int i = 0; i < 100 && view.Visible; i++)
            {
                System.Threading.Thread.Sleep(100);
            }

            Assert.True(passed);
        }

        /// <summary>
        /// Runs the controller on the camera: its folder (the imager's), and the driver version the
        /// controller reads when it opens.
        /// </summary>
        void RunOnTheCamera(params Func<DocumentCaptureForm, bool>[] steps)
        {
            const string VersionKey = @"Software\Intermec\Version";
            bool versionKept = Registry.LocalMachine.OpenSubKey(VersionKey) != null;
            Environment.SetEnvironmentVariable("CAMERA_IMAGES_DIR", images);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(VersionKey))
            {
                if (key.GetValue("DCEDrivers") == null)
                {
                    key.SetValue("DCEDrivers", "1.06.00.0175");
                }
            }
            try
            {
                Run(new DORDAVANController { XmlSettingsFilePath = Config("Disabled") }, steps);
            }
            finally
            {
                Environment.SetEnvironmentVariable("CAMERA_IMAGES_DIR", null);
                if (!versionKept)
                {
                    Registry.LocalMachine.DeleteSubKeyTree(VersionKey, false);
                }
            }
        }

        [Fact]
        public void UpAndDownStepTheCamerasManualFocus()
        {
            DocumentCapture camera = null;
            short level = 0;
            RunOnTheCamera(
                Activate,
                v =>
                {
                    camera = Field<DocumentCapture>(v, "documentCapture");
                    level = camera.ManualFocusSetting;
                    return camera.FocusMethod != DocumentCapture.FocusMethodType.Manual && Press(v, Keys.Up);
                },
                v => camera.FocusMethod == DocumentCapture.FocusMethodType.Manual && camera.ManualFocusSetting == level + 5 && Press(v, Keys.Down),
                v => camera.ManualFocusSetting == level);
        }

        [Fact]
        public void FocusLockSwitchesTheCamerasManualFocusOnAndOff()
        {
            DocumentCapture camera = null;
            RunOnTheCamera(
                v =>
                {
                    camera = Field<DocumentCapture>(v, "documentCapture");
                    return camera.FocusMethod != DocumentCapture.FocusMethodType.Manual && Click(v, "menuItemFocusLock");
                },
                v => camera.FocusMethod == DocumentCapture.FocusMethodType.Manual && Put(images, "a.png"),
                v => Previewing(v, Captured("doc_1.jpg")) && Tap(v, 0),
                v => camera.FocusMethod != DocumentCapture.FocusMethodType.Manual && Tap(v, 0),
                v => camera.FocusMethod == DocumentCapture.FocusMethodType.Manual);
        }

        [Fact]
        public void WithoutTheLicenceKeyTheAppIsUnlicensed()
        {
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"Software\Intermec\Dataserver"));
            Assert.False(LicensingCheck.IsLicensed);
            Assert.Equal(0, LicensingCheck.DemoLicenseDaysRemaining);
        }
    }
}
