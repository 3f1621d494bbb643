using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace Intermec.Components.UI
{
    /// <summary>
    /// A transparent PictureBox
    /// </summary>
    public class TransparentPictureBox : PictureBox
    {
        /// <summary>
        /// Gets or sets the transparency color key.
        /// </summary>
        /// <value>The color key.</value>
        public Color ColorKey { get { return colorKey; } set { colorKey = value; } }
        /// <summary>
        /// Pixels of exactly this colour are left undrawn, letting the background colour show
        /// through.
        /// </summary>
        private Color colorKey = Color.Fuchsia;

        /// <summary>
        /// Traps the OnPaintBackground message to do nothing.  Because we will be double buffering and wanting
        /// to use DrawImage to paint the background, we don't want the normal painting behavior of the DK.
        /// </summary>
        /// <param name="e">Paint Event Args.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Traps the OnPaint event for double buffering and transparency support.
        /// </summary>
        /// <param name="e">Paint Event Args.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // Drawing into an off-screen buffer first and copying it once avoids flicker; a
                // zero width or height throws, which the empty catch swallows so nothing is
                // painted.
                Bitmap buffer = new Bitmap(this.Width, this.Height);
                if(buffer != null)
                {
                    Graphics g = Graphics.FromImage(buffer);
                    if(g != null)
                    {
                        g.Clear(this.BackColor);
                        if(this.Image != null)
                        {
                            // Normal mode draws at the top-left at the image's own size, clipped
                            // by the control.
                            Rectangle destination = new Rectangle(0, 0, this.Image.Width, this.Image.Height);
                            // Set up the destination properly if it needs to stretch.
                            if(this.SizeMode == PictureBoxSizeMode.StretchImage)
                            {
                                destination = new Rectangle(0, 0, this.Width, this.Height);
                            }
                            else if(this.SizeMode == PictureBoxSizeMode.CenterImage)
                            {
                                // Centres the image; for a 100-wide control and a 60-wide image, x
                                // is 50 - 30 = 20.
                                int x = ((this.Width / 2) - (this.Image.Width / 2));
                                int y = ((this.Height / 2) - (this.Image.Height / 2));
                                destination = new Rectangle(x, y, this.Image.Width, this.Image.Height);
                            }
                            // Image processing
                            ImageAttributes imageAttributes = new ImageAttributes();
                            // Same low and high key makes a single transparent colour.
                            imageAttributes.SetColorKey(this.colorKey, this.colorKey);
                            
                            g.DrawImage(this.Image, destination, 0, 0, this.Image.Width, this.Image.Height, GraphicsUnit.Pixel, imageAttributes);
                        }
                        e.Graphics.DrawImage(buffer, 0, 0);

                        g.Dispose();
                    }
                    buffer.Dispose();
                }
            }
            catch
            {
            }
        }
    }
}
