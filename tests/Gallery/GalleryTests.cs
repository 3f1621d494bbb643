using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FeaturesDemoComponents;
using Intermec.Components;
using Intermec.Components.Gallery;
using Intermec.Components.UI;
using Xunit;
using GalleryComponent = Intermec.Components.Gallery.Gallery;

namespace FeaturesDemo.Tests.Gallery
{
    /// <summary>
    /// The gallery opened by name, as the parts open it, with its real GalleryForm on a folder of
    /// pictures that each test makes; the user's taps, presses and keys go to the controls' own
    /// handlers, as WinForms sends them.
    /// </summary>
    public class GalleryTests : IDisposable
    {
        const string GpsText = "54.2095,-97.5 3D 2024-07-03 14:05:09";
        readonly string folder = Path.Combine(Path.GetTempPath(), "Gallery-" + Guid.NewGuid().ToString("N"));
        readonly string currentDirectory = Environment.CurrentDirectory;

        public GalleryTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = currentDirectory;
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Pictures of one colour each; the second has a .gps file beside it.
        /// </summary>
        string[] Pictures(int count)
        {
            Color[] colours = { Color.Red, Color.Lime, Color.Blue };
            for (int i = 0; i < count; i++)
            {
                using (Bitmap bmp = new Bitmap(480, 360))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(colours[i]);
                    bmp.Save(Path.Combine(folder, "picture" + i + ".jpg"), ImageFormat.Jpeg);
                }
            }
            if (count > 1)
            {
                File.WriteAllText(Path.Combine(folder, "picture1.gps"), GpsText + "\r\n");
            }
            // The order the gallery finds them in.
            return Directory.GetFiles(folder).Where(SupportedImageFormats.IsSupported).Select(Path.GetFileName).ToArray();
        }

        /// <summary>
        /// Runs start on this thread while drive works the gallery's form from another once it
        /// shows; the forms are closed afterwards and a failure in drive is thrown here.
        /// </summary>
        static void Run(Action start, Action<GalleryForm> drive)
        {
            Exception failure = null;
            earlier = FormsOpen.Now();
            Thread driver = new Thread(delegate()
            {
                GalleryForm form = null;
                try
                {
                    Assert.True(WaitFor(() => (form = Open<GalleryForm>()) != null));
                    drive(form);
                }
                catch (Exception e) { failure = e; }
                foreach (Form open in FormsOpen.Now().Where(f => f.Visible && !earlier.Contains(f)).ToArray())
                {
                    open.BeginInvoke(new Action(() => open.DialogResult = DialogResult.Cancel));
                }
            });
            driver.IsBackground = true;
            driver.Start();
            start();
            driver.Join();
            if (failure != null)
            {
                throw new Exception("The gallery's driver failed", failure);
            }
        }

        /// <summary>
        /// The forms open before the run: another test's, left behind, may have no thread that answers.
        /// </summary>
        static Form[] earlier = new Form[0];

        /// <summary>
        /// The form shown by the run, read without Invoke.
        /// </summary>
        static T Open<T>(Func<T, bool> which = null) where T : Form
        {
            return FormsOpen.Now().OfType<T>().FirstOrDefault(f => f.Visible && !f.IsDisposed && !earlier.Contains(f) && (which == null || which(f)));
        }

        static T On<T>(Control control, Func<T> get)
        {
            return (T)control.Invoke(get);
        }

        static void Do(Control control, Action action)
        {
            control.Invoke(action);
        }

        static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        static void Call(Control control, string method, object args)
        {
            Do(control, () => control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { args.GetType() }, null).Invoke(control, new[] { args }));
        }

        static MouseEventArgs At(int x, int y)
        {
            return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
        }

        static SelectThumbnail Thumbnails(GalleryForm form) { return (SelectThumbnail)form.Controls["selectThumbnail"]; }

        static ImageViewerWithButtons Viewer(GalleryForm form) { return (ImageViewerWithButtons)form.Controls["imageViewer"]; }

        static string Shown(GalleryForm form)
        {
            return On(form, () => Viewer(form).ViewImage != null ? Viewer(form).Controls["labelImageName"].Text : null);
        }

        static bool InFront(GalleryForm form, string name)
        {
            return On(form, () => form.Controls.GetChildIndex(form.Controls[name]) == 0);
        }

        static void Tap(GalleryForm form, int column, int row)
        {
            SelectThumbnail thumbnails = Thumbnails(form);
            Point p = On(form, () => new Point(thumbnails.Width / 3 * column + 20, thumbnails.Height / 4 * row + 20));
            Call(thumbnails, "OnMouseDown", At(p.X, p.Y));
            Call(thumbnails, "OnMouseUp", At(p.X, p.Y));
            Call(thumbnails, "OnClick", EventArgs.Empty);
        }

        /// <summary>
        /// Presses and releases the viewer's button: 0 Prev, 1 Delete, 2 ZoomOut, 3 ZoomIn, 4 Next.
        /// </summary>
        static void Press(GalleryForm form, int button)
        {
            ImageButton b = On(form, () => Viewer(form).Controls.OfType<ImageButton>().ToArray()[button]);
            Call(b, "OnMouseDown", At(5, 5));
            Call(b, "OnMouseUp", At(5, 5));
        }

        static void Swipe(GalleryForm form, int fromX, int toX)
        {
            Call(Viewer(form), "OnMouseDown", At(fromX, 100));
            Call(Viewer(form), "OnMouseUp", At(toX, 100));
        }

        static void Key(GalleryForm form, Keys key)
        {
            Assert.False(On(form, () => (bool)typeof(GalleryForm).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { key })));
            Call(form, "OnKeyDown", new KeyEventArgs(key));
        }

        static MenuItem Option(GalleryForm form, string text)
        {
            return On(form, () => form.Menu.MenuItems[0].MenuItems.Cast<MenuItem>().First(m => m.Text == text));
        }

        static void Click(Form form, MenuItem item)
        {
            form.BeginInvoke(new Action(item.PerformClick));
        }

        [Fact]
        public void OpenedByNameOnAFolderItShowsItsPicturesAsThumbnailsThenTheOneTapped()
        {
            string[] names = Pictures(3);
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a picture");
            Assert.True(ReflectionHelper.ComponentExists("Gallery"));

            Run(() => ReflectionHelper.RunComponent("Gallery", folder), form =>
            {
                Assert.Equal("Gallery", On(form, () => form.Text));
                Assert.True(InFront(form, "selectThumbnail"));
                Assert.Equal(names.Select(n => Path.Combine(folder, n)), On(form, () => Thumbnails(form).ImageFiles));

                Tap(form, 1, 0);
                Assert.True(InFront(form, "imageViewer"));
                Assert.Equal(names[1], Shown(form));

                Do(form, () => form.Menu.MenuItems[1].PerformClick());
                Assert.True(InFront(form, "selectThumbnail"));
            });
        }

        [Fact]
        public void NextAndPreviousByButtonArrowKeyAndSwipeAndZoom()
        {
            string[] names = Pictures(3);
            Run(() => ReflectionHelper.RunComponent("Gallery", folder), form =>
            {
                Tap(form, 1, 0);
                Press(form, 4);
                Assert.Equal(names[2], Shown(form));
                Assert.False(On(form, () => form.CanMoveForward));
                Press(form, 4);
                Assert.Equal(names[2], Shown(form));
                Press(form, 0);
                Assert.Equal(names[1], Shown(form));

                Key(form, Keys.Left);
                Assert.Equal(names[0], Shown(form));
                Assert.False(On(form, () => form.CanMoveBackward));
                Key(form, Keys.Right);
                Assert.Equal(names[1], Shown(form));

                int width = On(form, () => Viewer(form).Width);
                Swipe(form, width - 10, 10);
                Assert.Equal(names[2], Shown(form));
                Swipe(form, 10, width - 10);
                Assert.Equal(names[1], Shown(form));
                Swipe(form, width / 2 + 5, width - 5);   // does not cross the middle
                Assert.Equal(names[1], Shown(form));

                Assert.False(On(form, () => Viewer(form).CanZoomOut));
                Press(form, 3);   // loads the whole picture and zooms in
                Assert.Equal(new Size(480, 360), On(form, () => Viewer(form).ViewImage.Size));
                Assert.True(On(form, () => Viewer(form).CanZoomOut));
                Swipe(form, width - 10, 10);   // zoomed in, a swipe does not step
                Assert.Equal(names[1], Shown(form));
                Key(form, Keys.Down);
                Assert.False(On(form, () => Viewer(form).CanZoomOut));

                // Another picture picked from the thumbnails is loaded whole when zoomed in too
                Click(form, On(form, () => form.Menu.MenuItems[1]));
                Assert.True(WaitFor(() => InFront(form, "selectThumbnail")));
                Tap(form, 0, 0);
                Assert.Equal(names[0], Shown(form));
                Press(form, 3);
                Assert.Equal(new Size(480, 360), On(form, () => Viewer(form).ViewImage.Size));
            });
        }

        [Fact]
        public void DeleteRemovesTheFileAndShowsTheNextUntilNoneIsLeft()
        {
            string[] names = Pictures(2);
            Run(() => ReflectionHelper.RunComponent("Gallery", folder), form =>
            {
                Tap(form, 0, 0);
                Press(form, 1);
                Assert.False(File.Exists(Path.Combine(folder, names[0])));
                Assert.Equal(names[1], Shown(form));
                Assert.Equal(new[] { Path.Combine(folder, names[1]) }, On(form, () => Thumbnails(form).ImageFiles));

                Press(form, 1);
                Assert.False(File.Exists(Path.Combine(folder, names[1])));
                Assert.True(InFront(form, "lblNoImages"));
                Assert.Null(On(form, () => form.CurrentImageInfo));
                Assert.False(On(form, () => Viewer(form).GetEnabled(1)));
            });
        }

        [Fact]
        public void DeleteAllConfirmedRemovesEveryFileAndShowsNoImages()
        {
            Pictures(3);
            Run(() => ReflectionHelper.RunComponent("Gallery", folder), form =>
            {
                Click(form, Option(form, "Delete All Images"));
                Form box = null;
                Assert.True(WaitFor(() => (box = Open<Form>(f => f.GetType().Name == "MessageBoxForm")) != null));
                Do(box, () => box.Controls.OfType<Button>().First(b => b.Text == "Yes").PerformClick());

                Assert.True(WaitFor(() => !Directory.GetFiles(folder, "*.jpg").Any()));
                Assert.True(WaitFor(() => InFront(form, "lblNoImages")));
                Assert.Empty(On(form, () => Thumbnails(form).ImageFiles));
                Assert.True(File.Exists(Path.Combine(folder, "picture1.gps")));
            });
        }

        [Fact]
        public void AnEmptyFolderShowsNoImages()
        {
            Run(() => ReflectionHelper.RunComponent("Gallery", folder), form =>
            {
                Assert.True(InFront(form, "lblNoImages"));
                Assert.Equal("No Images Found", On(form, () => form.Controls["lblNoImages"].Text));
                Assert.False(On(form, () => form.Menu.MenuItems[1].Enabled));
            });
        }

        [Fact]
        public void ImageInfoShowsTheNameDateAndTheGpsTextBesideThePicture()
        {
            string[] names = Pictures(3);
            string withGps = Path.Combine(folder, "picture1.jpg");
            Run(() => ReflectionHelper.RunComponent("Gallery", folder), form =>
            {
                Tap(form, Array.IndexOf(names, "picture1.jpg"), 0);
                Click(form, Option(form, "View Image Info"));
                ImageInfoForm info = null;
                Assert.True(WaitFor(() => (info = Open<ImageInfoForm>()) != null));
                Assert.Equal("picture1.jpg", On(info, () => info.Controls["labelFileNameValue"].Text));
                Assert.Equal(File.GetCreationTime(withGps).ToString("G"), On(info, () => info.Controls["labelCreationDateValue"].Text));
                Assert.Equal(GpsText, On(info, () => info.Controls["labelGpsPositionValue"].Text));
                Do(info, () => info.DialogResult = DialogResult.OK);
                Assert.True(WaitFor(() => Open<ImageInfoForm>() == null));

                Key(form, names[0] == "picture1.jpg" ? Keys.Right : Keys.Left);
                Click(form, Option(form, "View Image Info"));
                Assert.True(WaitFor(() => (info = Open<ImageInfoForm>()) != null));
                Assert.Equal("No GPS information", On(info, () => info.Controls["labelGpsPositionValue"].Text));
            });
        }

        [Fact]
        public void SendToServerRaisesTheEventForTheCallerToHandle()
        {
            Pictures(1);
            object sender = null;
            using (IComponent gallery = ReflectionHelper.CreateComponent("Gallery"))
            {
                ((GalleryComponent)gallery).RequestSendToServer += (s, e) => sender = s;
                ((GalleryComponent)gallery).ShowSendToServerButton = true;
                Run(() => gallery.Start(folder), form =>
                {
                    Tap(form, 0, 0);
                    Do(form, () => Option(form, "Send to Server").PerformClick());
                });
                Assert.Same(gallery, sender);
            }
        }

        [Fact]
        public void TheMainProgramListsTheGallery()
        {
            // The program's own folder: a copy elsewhere would load a second Gallery assembly.
            string dir = Path.GetDirectoryName(typeof(GalleryComponent).Assembly.Location);
            string current = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            try
            {
                Type featuresInfo = typeof(MainController).Assembly.GetType("FeaturesDemoComponents.Shared_Classes.FeaturesInfo");
                featuresInfo.GetField("features", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                featuresInfo.GetField("path", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);

                System.Collections.IDictionary features = (System.Collections.IDictionary)featuresInfo.GetMethod("GetFeatureInfo").Invoke(null, new object[] { typeof(MainController), null });
                Assert.Contains("Gallery", features.Keys.Cast<string>());
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }
    }
}
