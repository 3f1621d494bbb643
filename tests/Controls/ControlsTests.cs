using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Intermec.Components.UI;
using Xunit;

namespace FeaturesDemo.Tests.Controls
{
    /// <summary>
    /// 016's controls on a shown form, loading real image files through the imaging stand-in
    /// (ole32 + imaging). Presses go to the controls' own mouse handlers, as WinForms sends them.
    /// </summary>
    public class ControlsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "Controls" + Guid.NewGuid());
        private readonly Form form = new Form();

        public ControlsTests()
        {
            Directory.CreateDirectory(folder);
            form.ClientSize = new Size(240, 320);
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A picture whose left, middle and right thirds are blue, green and red.
        /// </summary>
        private string MakeImage(string name, int width, int height, ImageFormat format)
        {
            string path = Path.Combine(folder, name);
            using (Bitmap bmp = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.FillRectangle(Brushes.Blue, 0, 0, width / 3, height);
                g.FillRectangle(Brushes.Lime, width / 3, 0, width / 3, height);
                g.FillRectangle(Brushes.Red, 2 * width / 3, 0, width - 2 * width / 3, height);
                bmp.Save(path, format);
            }
            return path;
        }

        private static MouseEventArgs At(int x, int y)
        {
            return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
        }

        class Viewer : ImageViewer
        {
            public void Drag(Point from, Point to)
            {
                OnMouseDown(At(from.X, from.Y));
                OnMouseMove(At(to.X, to.Y));
                OnMouseUp(At(to.X, to.Y));
            }

            public Color Middle()
            {
                using (Bitmap shown = new Bitmap(Width, Height))
                {
                    DrawToBitmap(shown, ClientRectangle);
                    return shown.GetPixel(Width / 2, Height / 2);
                }
            }
        }

        [Fact]
        public void ImageViewerZoomsAndPansARealImage()
        {
            Viewer viewer = new Viewer();
            viewer.Size = new Size(240, 320);
            form.Controls.Add(viewer);
            form.Show();
            int zoomChanges = 0;
            viewer.CanZoomChanged += delegate { zoomChanges++; };

            // Smaller than any screen, so it loads at its own size.
            Assert.True(viewer.LoadImage(MakeImage("wide.jpg", 480, 240, ImageFormat.Jpeg)));
            Assert.Equal(new Size(480, 240), viewer.ViewImage.Size);
            Assert.Equal(0.5, viewer.ZoomLevel, 7);   // the whole width fits: 240 / 480
            Assert.False(viewer.CanZoomOut);
            Assert.False(viewer.CanDrag);

            viewer.ZoomIn();
            viewer.ZoomIn();
            Assert.Equal(1.0, viewer.ZoomLevel, 7);
            Assert.True(viewer.CanDrag);
            Assert.True(zoomChanges >= 2);
            // Zoomed in on the middle; dragging the picture right shows its left third, dragging
            // it left shows its right third.
            Assert.Equal(Color.Lime.ToArgb(), viewer.Middle().ToArgb(), new ColorNear());
            viewer.Drag(new Point(20, 160), new Point(230, 160));
            Assert.Equal(Color.Blue.ToArgb(), viewer.Middle().ToArgb(), new ColorNear());
            for (int i = 0; i < 2; i++)
            {
                viewer.Drag(new Point(230, 160), new Point(10, 160));
            }
            Assert.Equal(Color.Red.ToArgb(), viewer.Middle().ToArgb(), new ColorNear());

            viewer.ZoomToFit();
            Assert.Equal(0.5, viewer.ZoomLevel, 7);
        }

        class Thumbnails : SelectThumbnail
        {
            public void Tap(int x, int y)
            {
                OnMouseDown(At(x, y));
                OnMouseUp(At(x, y));
                OnClick(At(x, y));
            }
        }

        [Fact]
        public void SelectThumbnailRaisesImageSelectedForTheTappedThumbnail()
        {
            Thumbnails thumbnails = new Thumbnails();
            thumbnails.Size = new Size(240, 320);   // 3 columns x 4 rows of 80 x 80
            form.Controls.Add(thumbnails);
            form.Show();
            Image[] images = new Image[5];
            for (int i = 0; i < images.Length; i++)
            {
                images[i] = new Bitmap(MakeImage("photo" + i + ".png", 64, 48, ImageFormat.Png));
            }
            thumbnails.AddImages(images);
            thumbnails.Draw();
            ImageSelectedEventArgs selected = null;
            thumbnails.ImageSelected += delegate(object sender, ImageSelectedEventArgs e) { selected = e; };

            thumbnails.Tap(120, 120);   // second row, middle column
            Assert.Equal(4, selected.Index);
            Assert.Same(images[4], selected.Image);

            selected = null;
            thumbnails.Tap(200, 280);   // an empty cell
            Assert.Null(selected);
        }

        [Fact]
        public void AThumbnailFileThatFailsToLoadKeepsItsCellAndTheNextIsDrawnInItsOwn()
        {
            SelectThumbnail thumbnails = new SelectThumbnail();
            thumbnails.Size = new Size(240, 320);   // 3 columns x 4 rows of 80 x 80
            form.Controls.Add(thumbnails);
            form.Show();
            string broken = Path.Combine(folder, "broken.png");
            File.WriteAllText(broken, "not a picture");
            thumbnails.ImageFiles = new[] { broken, MakeImage("photo.png", 60, 60, ImageFormat.Png) };
            thumbnails.Draw();

            // The files are drawn on a thread of the control's, which reads the control through
            // this thread's messages.
            System.Reflection.FieldInfo drawing = typeof(SelectThumbnail).GetField("drawingThreads", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            DateTime deadline = DateTime.Now.AddSeconds(30);
            while ((int)drawing.GetValue(thumbnails) > 0 && DateTime.Now < deadline)
            {
                Application.DoEvents();
            }
            Bitmap drawn = (Bitmap)typeof(SelectThumbnail).GetField("fullBitmap", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(thumbnails);
            Assert.Equal(Color.Lime.ToArgb(), drawn.GetPixel(120, 40).ToArgb(), new ColorNear());   // the second cell's middle
        }

        /// <summary>
        /// Colours compared per channel within a JPEG's error.
        /// </summary>
        class ColorNear : System.Collections.Generic.IEqualityComparer<int>
        {
            public bool Equals(int a, int b)
            {
                for (int shift = 0; shift < 24; shift += 8)
                {
                    if (Math.Abs(((a >> shift) & 0xFF) - ((b >> shift) & 0xFF)) > 40)
                    {
                        return false;
                    }
                }
                return true;
            }

            public int GetHashCode(int value)
            {
                return 0;
            }
        }
    }
}
