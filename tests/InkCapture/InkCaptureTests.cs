using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using InkCaptureComponent;
using Intermec.Components;
using Xunit;

namespace FeaturesDemo.Tests.InkCapture
{
    /// <summary>
    /// The controller with its real capture and save views, driven from their Shown events the
    /// way a user clicks them. The stored settings are put back afterwards.
    /// </summary>
    public class InkCaptureTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "ink" + Guid.NewGuid().ToString("N"));
        readonly InkCaptureComponent.Settings previous = new InkCaptureComponent.Settings("Ink Capture");

        public InkCaptureTests()
        {
            previous.Load();
        }

        public void Dispose()
        {
            previous.Save();
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }

        #region Helpers

        /// <summary>
        /// Starts the controller with a new capture view, runs the script once the view shows and
        /// then exits it; an error in the script fails the test after the view has closed.
        /// </summary>
        static void Run(Controller controller, Action<Capture_FF_View> script)
        {
            Capture_FF_View view = new Capture_FF_View();
            Exception error = null;
            controller.View = view;
            view.Shown += delegate
            {
                try { script(view); }
                catch (Exception e) { error = e; }
                Click(view, "exitToolStripMenuItem");
            };
            controller.Start();
            controller.Dispose();
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// Gives the controller a save view that fills in the fields and clicks Save (format null:
        /// Cancel); answer, when set, is the reply to the overwrite question.
        /// </summary>
        static void SaveAs(Controller controller, Capture_FF_View view, string dir, ImageFormat format, DialogResult? answer = null)
        {
            Save_FF_View save = new Save_FF_View();
            if (controller.SaveView != null)
            {
                controller.SaveView.Dispose();
            }
            controller.SaveView = save;
            save.Shown += delegate
            {
                if (format == null)
                {
                    Click(save, "cancelToolStripMenuItem");
                    return;
                }
                save.Directory = dir;
                save.FileName = "Ink";
                save.Format = format;
                if (answer.HasValue)
                {
                    Answer(answer.Value);
                }
                Click(save, "saveToolStripMenuItem");
            };
            Click(view, "saveAsToolStripMenuItem");
        }

        /// <summary>
        /// Answers the next message box from a timer, as the user would.
        /// </summary>
        static void Answer(DialogResult answer)
        {
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                Form box = FormsOpen.Now().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box != null)
                {
                    timer.Dispose();
                    box.DialogResult = answer;
                    box.Close();
                }
            };
            timer.Start();
        }

        static void Click(Form form, string item)
        {
            Item(form.MainMenuStrip.Items, item).PerformClick();
        }

        static ToolStripItem Item(ToolStripItemCollection items, string name)
        {
            ToolStripItem found = null;
            foreach (ToolStripItem item in items)
            {
                if (found == null && item.Name == name)
                {
                    found = item;
                }
                else if (found == null && item is ToolStripMenuItem)
                {
                    found = Item(((ToolStripMenuItem)item).DropDownItems, name);
                }
            }
            return found;
        }

        static T Find<T>(Form form)
        {
            return form.Controls.OfType<T>().First();
        }

        static void Mouse(Control control, string handler, int x, int y)
        {
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        /// <summary>
        /// Draws a line from left to right at height y.
        /// </summary>
        static void Stroke(Capture_FF_View view, int y)
        {
            InkCaptureArea area = Find<InkCaptureArea>(view);
            Mouse(area, "OnMouseDown", 10, y);
            for (int x = 10; x <= 150; x += 20)
            {
                Mouse(area, "OnMouseMove", x, y);
            }
            Mouse(area, "OnMouseUp", 150, y);
        }

        static Color Pixel(Image image, int x, int y)
        {
            using (image)
            {
                return ((Bitmap)image).GetPixel(x, y);
            }
        }

        static Color PixelOfFile(string path, int x, int y)
        {
            return Pixel(new Bitmap(path), x, y);
        }

        #endregion

        [Fact]
        public void StrokesTakeThePickedColourAndSizeAndUndoAndClearTakeThemAway()
        {
            Color picked = Color.Empty;
            Run(new Controller(), view =>
            {
                Stroke(view, 40);

                Click(view, "selectColorToolStripMenuItem");
                ColorWheel wheel = Find<ColorWheel>(view);
                Mouse(wheel, "OnMouseMove", wheel.Width - 10, wheel.Height / 2);
                Mouse(wheel, "OnMouseUp", wheel.Width - 10, wheel.Height / 2);
                picked = wheel.Color;
                Assert.False(wheel.Visible);
                Stroke(view, 80);
                Assert.Equal(Color.Black.ToArgb(), Pixel(view.ModifiedImage, 100, 40).ToArgb());
                Assert.Equal(picked.ToArgb(), Pixel(view.ModifiedImage, 100, 80).ToArgb());

                Click(view, "undoToolStripMenuItem");
                Assert.Equal(Color.White.ToArgb(), Pixel(view.ModifiedImage, 100, 80).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), Pixel(view.ModifiedImage, 100, 40).ToArgb());

                // Extra large is eight times the small pen, at least 8 pixels wide
                Click(view, "xLargeToolStripMenuItem");
                Stroke(view, 120);
                Assert.Equal(picked.ToArgb(), Pixel(view.ModifiedImage, 100, 123).ToArgb());

                Click(view, "clearToolStripMenuItem");
                Assert.Equal(Color.White.ToArgb(), Pixel(view.ModifiedImage, 100, 40).ToArgb());
                Assert.Equal(Color.White.ToArgb(), Pixel(view.ModifiedImage, 100, 120).ToArgb());
            });
            Assert.NotEqual(Color.Black.ToArgb(), picked.ToArgb());
        }

        [Fact]
        public void SaveAsWritesTheDrawingInTheChosenFormatIntoANewDirectory()
        {
            string dir = Path.Combine(root, "new");
            Controller controller = new Controller();
            Run(controller, view =>
            {
                Stroke(view, 40);
                SaveAs(controller, view, dir, ImageFormat.Png);
                SaveAs(controller, view, dir, ImageFormat.Jpeg);
            });

            Assert.Equal(new[] { "Ink.jpg", "Ink.png" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal(ImageFormat.Png.Guid, new Bitmap(Path.Combine(dir, "Ink.png")).RawFormat.Guid);
            Assert.Equal(ImageFormat.Jpeg.Guid, new Bitmap(Path.Combine(dir, "Ink.jpg")).RawFormat.Guid);
            Assert.Equal(Color.Black.ToArgb(), PixelOfFile(Path.Combine(dir, "Ink.png"), 100, 40).ToArgb());
            Assert.True(PixelOfFile(Path.Combine(dir, "Ink.jpg"), 100, 40).GetBrightness() < 0.3);
            Assert.True(PixelOfFile(Path.Combine(dir, "Ink.jpg"), 100, 60).GetBrightness() > 0.7);
        }

        [Fact]
        public void AnExistingFileIsOverwrittenOnlyWhenTheUserAgrees()
        {
            Controller controller = new Controller();
            Run(controller, view =>
            {
                Stroke(view, 40);
                SaveAs(controller, view, root, ImageFormat.Png);
                Click(view, "clearToolStripMenuItem");
                // No: the blank drawing goes to the next free name
                SaveAs(controller, view, root, ImageFormat.Png, DialogResult.No);
                // Yes: the blank drawing replaces Ink.png
                SaveAs(controller, view, root, ImageFormat.Png, DialogResult.Yes);
            });

            Assert.Equal(new[] { "Ink.png", "Ink1.png" }, Directory.GetFiles(root).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal(Color.White.ToArgb(), PixelOfFile(Path.Combine(root, "Ink.png"), 100, 40).ToArgb());
            Assert.Equal(Color.White.ToArgb(), PixelOfFile(Path.Combine(root, "Ink1.png"), 100, 40).ToArgb());
        }

        [Fact]
        public void TheSaveViewShowsTheLastSettingsUntilDefaultsAreAskedFor()
        {
            Controller first = new Controller();
            Run(first, view => SaveAs(first, view, root, ImageFormat.Gif));

            Controller second = new Controller();
            Run(second, view =>
            {
                SaveAs(second, view, null, null);
                Assert.Equal(root, second.SaveView.Directory);
                Assert.Equal(ImageFormat.Gif, second.SaveView.Format);
                Assert.Equal("Ink", second.SaveView.FileName);
            });

            Controller third = new Controller();
            third.UseDefaultSettings = true;
            Run(third, view =>
            {
                SaveAs(third, view, null, null);
                Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), third.SaveView.Directory);
                Assert.Equal(ImageFormat.Jpeg, third.SaveView.Format);
            });
        }

        [Fact]
        public void TheMainProgramFindsTheComponentBesideItWithItsIcon()
        {
            string exe = Path.Combine(ReflectionHelper.GetCurrentDirectory(false), "InkCaptureComponent.exe");
            Intermec.Components.TypeInfo type = ReflectionHelper.GetTypes(new[] { exe }, typeof(IComponent)).Single();
            using (IComponent component = (IComponent)ReflectionHelper.CreateInstance(type))
            {
                Assert.Equal("Ink Capture", component.Name);
                Assert.True(component.Supported);
                Assert.IsType<Icon>(ObjectStore.GetObject(component.ResourceRoot, component.Name + "_Icon"));
            }
        }

        [Fact]
        public void TheSelfTestFindsEveryElementOfTheViews()
        {
            Controller controller = new Controller();
            bool? success = null;
            controller.TestComplete += (sender, ok, message) => success = ok;
            controller.RunTest();

            // The capture view has closed and gone on the test's own thread before RunTest returns,
            // as the main program disposes the component then
            Assert.True(((Form)controller.View).IsDisposed);
            controller.Dispose();
            Assert.True(success);
            Assert.False(controller.TestRunning);
            string log = Path.Combine(ReflectionHelper.GetCurrentDirectory(), "Ink Capture Test.xml");
            Assert.True(File.Exists(log));
            File.Delete(log);
        }
    }
}
