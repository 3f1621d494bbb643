extern alias CameraComponent;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using CameraComponent::Intermec.Components.Camera;
using Intermec.Components;
using Intermec.Components.UI;
using Microsoft.Win32;
using Microsoft.WindowsMobile.Samples.Location;
using FeaturesDemo.Tests.SendToServer;
using NetworkIOServer;
using Xunit;
using Settings = CameraComponent::Intermec.Components.Camera.Settings;

namespace FeaturesDemo.Tests.Camera
{
    /// <summary>
    /// The controller with its real camera and settings forms, clicked from the form's Shown
    /// event; the camera sees the image the test puts in its folder. The camera's stored settings
    /// are put back afterwards.
    /// </summary>
    public class CameraTests : IDisposable
    {
        const string SettingsKey = @"Software\Intermec\Mobile Components\Camera";

        readonly string root = Path.Combine(Path.GetTempPath(), "camera" + Guid.NewGuid().ToString("N"));
        readonly string pictures;
        readonly Dictionary<string, object> previous = new Dictionary<string, object>();

        public CameraTests()
        {
            string frames = Path.Combine(root, "frames");
            pictures = Path.Combine(root, "pictures");
            Directory.CreateDirectory(frames);
            using (Bitmap frame = new Bitmap(40, 30))
            {
                frame.Save(Path.Combine(frames, "a.png"), ImageFormat.Png);
            }
            Environment.SetEnvironmentVariable("CAMERA_IMAGES_DIR", frames);
            File.WriteAllText(Path.Combine(root, "fixes.txt"), "2024-07-03T14:05:09.250,54.2095,-97.5,3D,230.5,7,1.2,3:40 7:35");
            Environment.SetEnvironmentVariable(Gps.PositionsFileVariable, Path.Combine(root, "fixes.txt"));

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SettingsKey))
            {
                foreach (string name in key.GetValueNames())
                {
                    previous[name] = key.GetValue(name);
                }
            }
            Settings.Name = "Camera";
            Settings.LoadSettings();
            Settings.Directory = pictures;
            Settings.Filename = "CAM";
            Settings.FileFormat = Intermec.Multimedia.Camera.ImageType.BMP;
            Settings.FilenamePadding = Intermec.Multimedia.Camera.FilenamePaddingType.PrefixZero;
            Settings.SaveSettings();
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(SettingsKey, false);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SettingsKey))
            {
                foreach (KeyValuePair<string, object> value in previous)
                {
                    key.SetValue(value.Key, value.Value);
                }
            }
            Environment.SetEnvironmentVariable("CAMERA_IMAGES_DIR", null);
            Environment.SetEnvironmentVariable(Gps.PositionsFileVariable, null);
            Directory.Delete(root, true);
        }

        #region Helpers

        /// <summary>
        /// Starts the controller with a new camera form, runs the script once the form shows and
        /// then exits it; an error in the script fails the test after the form has closed.
        /// </summary>
        static void Run(CameraController controller, Action<CameraForm> script)
        {
            CameraForm view = new CameraForm();
            Exception error = null;
            controller.CameraView = view;
            view.Shown += delegate
            {
                try { script(view); }
                catch (Exception e) { error = e; }
                view.Close();
            };
            controller.Start();
            controller.Dispose();
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        static T Field<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static void Click(Form form, string item)
        {
            Field<MenuItem>(form, item).PerformClick();
        }

        /// <summary>
        /// Lets the form's thread work until the condition holds (10 s at most).
        /// </summary>
        static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 500 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>
        /// Capture, then wait for the preview of the photo and the .gps line beside it.
        /// </summary>
        void Snapshot(CameraForm view, string photo)
        {
            Click(view, "menuItemCapture");
            Assert.True(WaitFor(() => view.Menu == Field<MainMenu>(view, "mainMenuPreview")));
            Assert.True(WaitFor(() => File.Exists(Picture(Path.ChangeExtension(photo, ".gps")))));
            Assert.True(File.Exists(Picture(photo)));
        }

        string Picture(string name)
        {
            return Path.Combine(pictures, name);
        }

        static ImageFormat FormatOf(string file)
        {
            using (Image image = Image.FromStream(new MemoryStream(File.ReadAllBytes(file))))
            {
                return new ImageFormat(image.RawFormat.Guid);
            }
        }

        /// <summary>
        /// Keeps the messages the controller shows.
        /// </summary>
        class Messages : IGetUserResponse
        {
            public readonly List<string> Shown = new List<string>();

            public DialogResult Show(string text)
            {
                lock (Shown) { Shown.Add(text); }
                return DialogResult.OK;
            }

            public DialogResult Show(string text, string caption)
            {
                return Show(text);
            }

            public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
            {
                return Show(text);
            }
        }

        #endregion

        [Fact]
        public void APhotoLandsAsCamWithItsIndexAndTheGpsLineOfTheFix()
        {
            Run(new CameraController(), view =>
            {
                Snapshot(view, "CAM0001.BMP");
                Click(view, "menuItemSave");
                Assert.Same(Field<MainMenu>(view, "mainMenuCapture"), view.Menu);
                Snapshot(view, "CAM0002.BMP");
            });

            Assert.Equal(ImageFormat.Bmp, FormatOf(Picture("CAM0002.BMP")));
            Assert.Equal(new[] { "140509.250,030724,3,5412.5700,N,09730.0000,W,7,230.5,M,2,1.2" },
                File.ReadAllLines(Picture("CAM0001.gps")));
        }

        [Fact]
        public void DiscardRemovesThePhotoAndItsGpsFile()
        {
            Run(new CameraController(), view =>
            {
                Snapshot(view, "CAM0001.BMP");
                Click(view, "menuItemDiscard");
                Assert.Same(Field<MainMenu>(view, "mainMenuCapture"), view.Menu);
            });

            Assert.Empty(Directory.GetFiles(pictures));
        }

        [Fact]
        public void AChangedSettingIsAppliedToTheCameraAndSurvivesARestart()
        {
            CameraController first = new CameraController();
            CameraSettingsForm settings = new CameraSettingsForm();
            first.SettingsView = settings;
            settings.Shown += delegate
            {
                Field<ComboBox>(settings, "comboBoxFileFormat").SelectedIndex = 1;
                Field<TextBox>(settings, "textBoxImageFileName").Text = "Pic";
                Click(settings, "menuItemSaveAndExit");
            };
            Run(first, view =>
            {
                Click(view, "menuItemSettings");
                Assert.Equal("Pic", view.CameraObject.SnapshotFile.Filename);
                Snapshot(view, "Pic0001.JPG");
            });

            // A new process starts with the built-in name
            Settings.Filename = "CAM";
            Run(new CameraController(), view => Snapshot(view, "Pic0002.JPG"));

            Assert.Equal(ImageFormat.Jpeg, FormatOf(Picture("Pic0002.JPG")));
        }

        [Fact]
        public void TheGalleryOpensOnThePhotoAndSendToServerLandsItsBytes()
        {
            string received = Path.Combine(root, "received");
            using (Server server = new Server(received, new IPEndPoint(IPAddress.Loopback, 0)))
            {
                Environment.SetEnvironmentVariable("NETWORKIO_SERVER", "127.0.0.1:" + server.Port);
                string opened = null;
                try
                {
                    Run(new CameraController(), view =>
                    {
                        Snapshot(view, "CAM0001.BMP");
                        Assert.True(Field<MenuItem>(view, "menuItemSendToServer").Visible);
                        Click(view, "menuItemSendToServer");

                        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                        timer.Tick += delegate
                        {
                            Form shown = FormsOpen.Now().LastOrDefault(f => f != view && f.Visible);
                            if (shown != null)
                            {
                                opened = shown.GetType().Name;
                                shown.Close();
                            }
                        };
                        timer.Start();
                        Click(view, "menuItemPreviewGallery");
                        timer.Dispose();
                    });
                }
                finally
                {
                    Environment.SetEnvironmentVariable("NETWORKIO_SERVER", null);
                }
                Assert.Equal("GalleryForm", opened);
            }

            Assert.Equal(File.ReadAllBytes(Picture("CAM0001.BMP")), File.ReadAllBytes(Path.Combine(received, "CAM0001.BMP")));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SendToAnotherAddressTellsWhetherThePhotoWasSent(bool serverUp)
        {
            // This machine's own address other than loopback: the controller sends in the background
            IPAddress address = ThisMachine.OtherThanLoopback();
            string received = Path.Combine(root, "received");
            Server server = new Server(received, new IPEndPoint(address, 0));
            int port = server.Port;
            if (!serverUp)
            {
                server.Dispose();
            }
            Environment.SetEnvironmentVariable("NETWORKIO_SERVER", address + ":" + port);
            Messages messages = new Messages();
            try
            {
                Run(new CameraController { PopUp = messages }, view =>
                {
                    Snapshot(view, "CAM0001.BMP");
                    Click(view, "menuItemSendToServer");
                    Assert.True(WaitFor(() => { lock (messages.Shown) { return messages.Shown.Count > 0; } }));
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("NETWORKIO_SERVER", null);
                server.Dispose();
            }

            string message = Assert.Single(messages.Shown);
            Assert.Equal(serverUp, message.StartsWith("CAM0001.BMP was sent to " + address + ":" + port));
            Assert.Equal(serverUp, File.Exists(Path.Combine(received, "CAM0001.BMP")));
        }

        [Fact]
        public void TheHostedProgramStopsOnTheMailboxsShutdown()
        {
            CameraController controller = new CameraController();
            CameraMailBox mailbox = new CameraMailBox(controller.Name);
            try
            {
                controller.Hosted = true;
                controller.RunAsynchronously(null);
                // The program takes the Hosted flag as it starts its view
                Assert.True(SpinWait.SpinUntil(() => !mailbox.Hosted, 15000));
                Thread.Sleep(2000);
                Assert.True(controller.Running);

                Stopwatch watch = Stopwatch.StartNew();
                controller.Kill();
                Assert.False(controller.Running);
                Assert.InRange(watch.ElapsedMilliseconds, 0, 4000);
            }
            finally
            {
                mailbox.Dispose();
                controller.Dispose();
            }
        }

        [Fact]
        public void TheSelfTestCapturesWithEachSettingAndFindsEveryElementOfTheForms()
        {
            CameraController controller = new CameraController();
            bool? success = null;
            controller.TestComplete += (sender, ok, message) => success = ok;
            controller.RunTest();
            Form view = (Form)controller.CameraView;
            Assert.True(SpinWait.SpinUntil(() => !view.Visible, 5000));
            controller.Dispose();

            Assert.True(success);
            Assert.False(controller.TestRunning);
            string log = Path.Combine(ReflectionHelper.GetCurrentDirectory(), "Camera Test.xml");
            Assert.Contains("failures=\"0\"", File.ReadAllText(log));
            File.Delete(log);
        }
    }
}
