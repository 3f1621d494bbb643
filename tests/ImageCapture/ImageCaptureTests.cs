extern alias ImageCapture;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using FeaturesDemoComponents;
using ImageCapture::ImageCaptureComponent;
using Intermec.Components;
using Intermec.DataCollection;
using Intermec.DataCollection.ImageConditioning;
using Microsoft.WindowsMobile.Samples.Location;
using Xunit;
using Settings = ImageCapture::ImageCaptureComponent.Settings;

namespace FeaturesDemo.Tests.ImageCapture
{
    /// <summary>
    /// The controller with its real capture and settings views, driven from their Shown events the
    /// way a user clicks them; the imager takes the two images the test puts in its folder. The
    /// stored directory, file name and output format are put back afterwards.
    /// </summary>
    public class ImageCaptureTests : IDisposable
    {
        const string Name = "Image Capture";
        const string Fix = "2024-07-03T14:05:09.250,54.2095,-97.5,{0},230.5,7,1.2,3:40 7:35";

        readonly string root = Path.Combine(Path.GetTempPath(), "imagecapture" + Guid.NewGuid().ToString("N"));
        readonly string pictures;
        readonly string previousDirectory;
        readonly string previousFileName;
        readonly OutputCompressionValue previousCompression = new Imager().SnapShotConditioning.OutputCompression;

        public ImageCaptureTests()
        {
            string images = Path.Combine(root, "imager");
            pictures = Path.Combine(root, "pictures");
            Directory.CreateDirectory(images);
            using (Bitmap first = new Bitmap(40, 30))
            using (Bitmap second = new Bitmap(30, 40))
            {
                first.Save(Path.Combine(images, "a.png"), ImageFormat.Png);
                second.Save(Path.Combine(images, "b.jpg"), ImageFormat.Jpeg);
            }
            Environment.SetEnvironmentVariable("IMAGER_IMAGES_DIR", images);
            Environment.SetEnvironmentVariable("SMARTSYSTEMS_SETTINGS", null);
            Positions("3D");

            Settings.LoadSettings(Name);
            previousDirectory = Settings.Directory;
            previousFileName = Settings.FileName;
            Settings.Directory = pictures;
            Settings.FileName = "Image_";
            Settings.SaveSettings(Name);
        }

        public void Dispose()
        {
            Settings.Directory = previousDirectory;
            Settings.FileName = previousFileName;
            Settings.SaveSettings(Name);
            new Imager().SnapShotConditioning.OutputCompression = previousCompression;
            Environment.SetEnvironmentVariable("IMAGER_IMAGES_DIR", null);
            Environment.SetEnvironmentVariable(Gps.PositionsFileVariable, null);
            if (GPSSystem.Settings.GpsDevice.Opened)
            {
                GPSSystem.Settings.GpsDevice.Close();
            }
            Directory.Delete(root, true);
        }

        #region Helpers

        /// <summary>
        /// A positions file with one fix of the given type ("" for none).
        /// </summary>
        void Positions(string fixType)
        {
            string file = Path.Combine(root, "fixes.txt");
            File.WriteAllText(file, string.Format(Fix, fixType));
            Environment.SetEnvironmentVariable(Gps.PositionsFileVariable, file);
            if (GPSSystem.Settings.GpsDevice.Opened)
            {
                GPSSystem.Settings.GpsDevice.Close();
            }
        }

        /// <summary>
        /// Starts the controller with a new capture view, runs the script once the view shows and
        /// then exits it; an error in the script fails the test after the view has closed.
        /// </summary>
        static void Run(ImageCaptureController controller, Action<ImageCaptureForm> script)
        {
            ImageCaptureForm view = new ImageCaptureForm();
            Exception error = null;
            controller.View = view;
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
        /// Capture, then Save or Discard on the preview.
        /// </summary>
        static void Snapshot(ImageCaptureForm view, string answer)
        {
            Click(view, "menuItemCapture");
            Assert.Same(Field<MainMenu>(view, "mainMenuPreview"), view.Menu);
            Click(view, answer);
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

        #endregion

        [Fact]
        public void SnapshotsAreSavedInTurnAndADiscardedOneLeavesNoFile()
        {
            ImageCaptureController controller = new ImageCaptureController();
            Run(controller, view =>
            {
                Snapshot(view, "menuItemSave");
                Click(view, "menuItemCapture");
                Assert.True(File.Exists(Picture("Image_0002.jpg")));
                Click(view, "menuItemDiscard");
                Assert.False(File.Exists(Picture("Image_0002.jpg")));
                Snapshot(view, "menuItemSave");
                Assert.Same(Field<MainMenu>(view, "mainMenuCapture"), view.Menu);
            });

            Assert.Equal(ImageFormat.Jpeg, FormatOf(Picture("Image_0001.jpg")));
            Assert.Equal(ImageFormat.Jpeg, FormatOf(Picture("Image_0002.jpg")));
            Assert.Equal(new[] { "Image_0001.gps", "Image_0001.jpg", "Image_0002.gps", "Image_0002.jpg" },
                Directory.GetFiles(pictures).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
        }

        [Fact]
        public void NumberingGoesOnAfterTheHighestImageThere()
        {
            Directory.CreateDirectory(pictures);
            File.WriteAllText(Picture("Image_0007.bmp"), string.Empty);
            File.WriteAllText(Picture("Image_0003.gps"), string.Empty);

            Run(new ImageCaptureController(), view => Snapshot(view, "menuItemSave"));

            Assert.True(File.Exists(Picture("Image_0008.jpg")));
        }

        [Theory]
        [InlineData("3D", "140509.250,030724,3,5412.5700,N,09730.0000,W,7,230.5,M,2,1.2")]
        [InlineData("", null)]
        public void OnlyAFixWritesAGpsLineBesideTheImage(string fixType, string line)
        {
            Positions(fixType);

            Run(new ImageCaptureController(), view => Snapshot(view, "menuItemSave"));

            Assert.True(File.Exists(Picture("Image_0001.jpg")));
            if (line == null)
            {
                Assert.False(File.Exists(Picture("Image_0001.gps")));
            }
            else
            {
                Assert.Equal(new[] { line }, File.ReadAllLines(Picture("Image_0001.gps")));
            }
        }

        [Fact]
        public void ChangedSettingsNameTheNextImageAndAreBackOnTheNextStart()
        {
            ImageCaptureController first = new ImageCaptureController();
            ImageCaptureSettingsForm settings = new ImageCaptureSettingsForm();
            first.SettingsView = settings;
            settings.Shown += delegate
            {
                Field<TabControl>(settings, "tabControlSettings").SelectedIndex = 1;
                Field<ComboBox>(settings, "comboBoxFileFormat").SelectedIndex = 0;
                Field<TextBox>(settings, "textBoxImageFileName").Text = "Pic_";
                Click(settings, "menuItemSaveAndExit");
            };
            Run(first, view =>
            {
                Click(view, "menuItemSettings");
                Snapshot(view, "menuItemSave");
            });
            Assert.Equal(ImageFormat.Bmp, FormatOf(Picture("Pic_0001.bmp")));

            // A new process starts with the built-in names
            Settings.FileName = "Image_";
            Settings.Directory = @"\My Documents\ImageCapture";
            Run(new ImageCaptureController { UseDefaultSettings = false }, view => Snapshot(view, "menuItemSave"));

            Assert.Equal(ImageFormat.Bmp, FormatOf(Picture("Pic_0002.bmp")));
        }

        [Fact]
        public void LightAndAimerTurnOnAndOff()
        {
            Run(new ImageCaptureController(), view =>
            {
                Click(view, "menuItemLight");
                Assert.True(ImagerHelpers.GetIllumOn(view.ImagerObject));
                Click(view, "menuItemAimer");
                Assert.True(ImagerHelpers.GetAimerOn(view.ImagerObject));
                Assert.Equal(Imager.AimerFlashingMode.AlwaysOn, view.ImagerObject.AimerFlashing);

                Click(view, "menuItemLight");
                Click(view, "menuItemAimer");
                Assert.False(ImagerHelpers.GetIllumOn(view.ImagerObject));
                Assert.False(ImagerHelpers.GetAimerOn(view.ImagerObject));
            });
        }

        [Fact]
        public void GalleryAndAboutOpenByNameFromTheView()
        {
            string[] opened = new string[2];
            Run(new ImageCaptureController(), view =>
            {
                Snapshot(view, "menuItemSave");
                Assert.True(Field<MenuItem>(view, "menuItemGallery").Visible);
                Assert.True(Field<MenuItem>(view, "menuItemAbout").Visible);
                int i = 0;
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += delegate
                {
                    Form shown = FormsOpen.Now().LastOrDefault(f => f != view && f.Visible);
                    if (shown != null)
                    {
                        opened[i++] = shown.GetType().Name;
                        shown.Close();
                    }
                };
                timer.Start();
                Click(view, "menuItemGallery");
                Click(view, "menuItemAbout");
                timer.Dispose();
            });

            Assert.Equal(new[] { "GalleryForm", "MessageBoxForm" }, opened);
        }

        [Fact]
        public void TheMainProgramFindsTheComponentBesideItWithItsIcon()
        {
            string exe = Path.Combine(ReflectionHelper.GetCurrentDirectory(false), "ImageCaptureComponent.exe");
            Intermec.Components.TypeInfo type = ReflectionHelper.GetTypes(new[] { exe }, typeof(IComponent)).Single();
            using (IComponent component = (IComponent)ReflectionHelper.CreateInstance(type))
            {
                Assert.Equal(Name, component.Name);
                Assert.True(component.Supported);
                Assert.IsType<Icon>(ObjectStore.GetObject(component.ResourceRoot, component.Name + "_Icon"));
            }
        }

        [Fact]
        public void TheSelfTestCapturesWithEachConditioningAndFindsEveryElementOfTheViews()
        {
            ImageCaptureController controller = new ImageCaptureController();
            bool? success = null;
            controller.TestComplete += (sender, ok, message) => success = ok;
            controller.RunTest();

            // The capture view stays open on the test's own thread until it is exited
            Form view = (Form)controller.View;
            for (int i = 0; i < 100 && !view.IsHandleCreated; i++)
            {
                Thread.Sleep(50);
            }
            view.Invoke(new MethodInvoker(view.Close));
            Assert.True(success);
            Assert.False(controller.TestRunning);
            string log = Path.Combine(ReflectionHelper.GetCurrentDirectory(), "Image Capture Test.xml");
            // 27 results, 23 of them captures, none failed
            Assert.Contains("<testsuites tests=\"27\" failures=\"0\"", File.ReadAllText(log));
            File.Delete(log);
        }
    }
}
