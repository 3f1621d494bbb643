/*
 * Shows either an ordinary Image or an AlphaImage, and setting one clears the other and repaints.
 * When an alpha image is set and the parent implements IAlphaControl, the default background fill
 * is skipped. Draw picks the target rectangle from SizeMode, and an offset lets a parent draw this
 * control into the parent's own Graphics. DrawAlphaChildern walks nested IAlphaControl children
 * recursively, shifting the Graphics origin for each level.
 */
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;

namespace Intermec.Components.UI
{
    public class AlphaPictureBox : PictureBox, IAlphaControl, ISupportInitialize
    {
        /// <summary>
        /// Holds the alpha image and is null whenever a plain Image is in use, which makes Draw
        /// fall back to base PictureBox painting.
        /// </summary>
        AlphaImage image;

        public new Image Image
        {
            get { return base.Image; }
            set
            {
                image = null;
                base.Image = value;
                base.Invalidate();
            }
        }

        public AlphaImage AlphaImage
        {
            get { return image; }
            set
            {
                // Clearing the base image keeps the two images from both being painted.
                base.Image = null;
                image = value;
                base.Invalidate();
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The default background is painted unless an alpha image is set and the parent
            // implements IAlphaControl.
            if (this.AlphaImage == null || this.AlphaImage == null ||
                Parent == null || (!(Parent is IAlphaControl)))
                base.OnPaintBackground(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e.Graphics, new Point());
        }

        /// <summary>
        /// DrawAlphaChildern passes each child's Location as the offset, so the child paints at its
        /// place in the parent's Graphics.
        /// </summary>
        public void Draw(Graphics graphics, Point offset)
        {
            if (this.AlphaImage == null)
            {
                base.OnPaint(new PaintEventArgs(graphics,
                    new Rectangle(offset.X, offset.Y, Width, Height)));
                return;
            }

            if (this.AlphaImage != null)
            {
                Rectangle rect;

                switch (SizeMode)
                {
                    case PictureBoxSizeMode.CenterImage:
                        // Example: Width 100 and image width 60 give (100-60)/2.0 = 20, so the
                        // image starts at offset.X+20; an image wider than the control gives a
                        // negative shift.
                        rect = new Rectangle((int)offset.X + (int)((Width-this.AlphaImage.Width)/2.0),
                            (int)offset.Y + (int)((Height-this.AlphaImage.Height)/2.0),
                            this.AlphaImage.Width, this.AlphaImage.Height);
                        break;
                    case PictureBoxSizeMode.StretchImage:
                        rect = new Rectangle((int)offset.X, (int)offset.Y, (int)Width, (int)Height);
                        break;
                    // Normal and any unlisted mode draw at the image's own size from the offset's
                    // top-left corner.
                    case PictureBoxSizeMode.Normal:
                    default:
                        rect = new Rectangle((int)offset.X, (int)offset.Y, this.AlphaImage.Width, this.AlphaImage.Height);
                        break;
                }

                this.AlphaImage.Draw(graphics, rect);
            }
        }

        public void DrawAlphaChildern(Graphics graphics)
        {
            // Each visible alpha child is drawn at its Location, then the origin moves there so
            // grandchildren land relative to it; a child at (10,20) with a grandchild at (5,5)
            // puts the grandchild at (15,25), and the reverse translation restores the origin for
            // the next sibling.
            for (int x = 0; x < this.Controls.Count; x++)
            {
                if (Controls[x] is IAlphaControl && ((IAlphaControl)Controls[x]).Visible)
                {
                    ((IAlphaControl)Controls[x]).Draw(graphics, Controls[x].Location);
                    graphics.TranslateTransform(Controls[x].Location.X, Controls[x].Location.Y);
                    ((IAlphaControl)Controls[x]).DrawAlphaChildern(graphics);
                    graphics.TranslateTransform(-Controls[x].Location.X, -Controls[x].Location.Y);
                }
            }
        }

        #region ISupportInitialize Members

        public void BeginInit() { }

        public void EndInit() { }

        #endregion

        /// <summary>
        /// Explicit interface members forward straight to the Control base.
        /// </summary>
        Control IAlphaControl.Parent
        {
            get { return base.Parent; }
            set { base.Parent = value; }
        }

        bool IAlphaControl.Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }
    }
}
