/*
 * Draws a bordered bar with an optional small picture at the left and text vertically centred
 * after it. All of this happens in Draw at a given offset, so the bar can render into a Graphics
 * it shares with other content. The picture is either a plain Image or an AlphaImage icon: setting
 * either one to non-null clears the other. The class also exposes static drawing helpers.
 * FillRoundedRectangle paints a filled rounded rectangle through native GDI calls on the Graphics'
 * device context. RoundCorners and GetEllipsePoint build a closed outline polygon with arcs along
 * the top.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Intermec.Components.UI
{
    public class StatusBar : AlphaControl
    {
        private Color borderColor = Color.White;
        private float borderWidth = 1f;
        /// <summary>
        /// The margin scales with screen density: 2 pixels at scale 1, 4 at scale 2, truncated to
        /// an int.
        /// </summary>
        private int margin = (int)(2 * Info.ScreenScale);

        [DllImport("coredll.dll", EntryPoint = "CreatePen")]
        static extern IntPtr CreatePen(int fnPenStyle, int nWidth, uint crColor);

        [DllImport("coredll.dll", EntryPoint = "SetBrushOrgEx")]
        static extern int SetBrushOrgEx(IntPtr hdc, int nXOrg, int nYOrg, ref Point lppt);

        [DllImport("coredll.dll", EntryPoint = "CreateSolidBrush")]
        static extern IntPtr CreateSolidBrush(uint color);

        [DllImport("coredll.dll", EntryPoint = "SelectObject")]
        static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobject);

        [DllImport("coredll.dll", EntryPoint = "DeleteObject")]
        static extern bool DeleteObject(IntPtr hgdiobject);

        [DllImport("coredll.dll", EntryPoint = "RoundRect")]
        static extern bool RoundRect(
          IntPtr hdc,
          int nLeftRect,
          int nTopRect,
          int nRightRect,
          int nBottomRect,
          int nWidth,
          int nHeight
        );

        /// <summary>
        /// Native pen styles; FillRoundedRectangle uses only these two.
        /// </summary>
        private const int PS_SOLID = 0x00000000;
        private const int PS_DASH = 0x00000001;

        /// <summary>
        /// At most one of icon and image is non-null after a property assignment; Draw prefers
        /// image when both are present.
        /// </summary>
        private AlphaImage icon;
        private Image image;

        /// <summary>
        /// Gets or sets the icon for this control (must be small.  Defaults to 16x16).
        /// </summary>
        public AlphaImage Icon
        {
            get { return icon; }
            set
            {
                if (value != null)
                {
                    image = null;
                }

                icon = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the image for this control (must be small.  Defaults to 16x16).
        /// </summary>
        public Image Image
        {
            get { return image; }
            set
            {
                if (value != null)
                {
                    icon = null;
                }

                image = value;
                this.Invalidate();
            }
        }

        public float BorderWidth
        {
            get
            {
                return this.borderWidth;
            }
            set
            {
                this.borderWidth = value;
                this.Invalidate();
            }
        }

        public Color BorderColor
        {
            get
            {
                return this.borderColor;
            }
            set
            {
                this.borderColor = value;
                this.Invalidate();
            }
        }

        public int Margin
        {
            get
            {
                return this.margin;
            }
            set
            {
                this.margin = value;
                this.Invalidate();
            }
        }

        public override void Draw(Graphics graphics, Point offset)
        {
            Rectangle bounds = new Rectangle(offset.X, offset.Y, Width, Height);

            Pen border = new Pen(this.BorderColor, this.BorderWidth);

            Size ellipseSize = new Size(10, 10);

            // Clear fills the entire Graphics surface (within its clip) with BackColor, not just
            // this control's bounds.
            graphics.Clear(this.BackColor);

            Point iconLocation = new Point(offset.X + this.margin, offset.Y + this.margin);

            // Width - 1 and Height - 1 keep the right and bottom edges of the outline inside the
            // control, since DrawRectangle covers one extra pixel on each of those sides.
            graphics.DrawRectangle(border, new Rectangle(offset.X, offset.Y, Width - 1, Height - 1));

            if (this.Image != null || this.Icon != null)
            {
                // The picture is a square whose side is the shorter control side minus both
                // margins. In a 240x24 bar with margin 2 it is 20x20 at (2, 2).
                int maxHeight = Math.Min(Width, Height);

                Rectangle imageBounds = new Rectangle(iconLocation.X, iconLocation.Y, maxHeight - (2 * this.margin), maxHeight - (2 * this.margin));

                if (this.Image != null)
                {
                    graphics.DrawImage(this.Image, imageBounds, new Rectangle(0, 0, Image.Width, Image.Height), GraphicsUnit.Pixel);
                }
                else
                {
                    this.Icon.Draw(graphics, imageBounds);
                }

                // Text then starts one margin after the picture: 2 + 20 + 2 = 24 in the example
                // above.
                iconLocation.X += imageBounds.Width + this.margin;
            }

            if (!String.IsNullOrEmpty(this.Text))
            {
                // The vertical position is half the leftover height after measuring the text in
                // the current font.
                int textVertCenter = (this.Height - (int)graphics.MeasureString(this.Text, this.Font).Height) / 2;

                SolidBrush brush = new SolidBrush(this.ForeColor);

                graphics.DrawString(this.Text, this.Font, brush, iconLocation.X, textVertCenter);
            }

            DrawAlphaChildern(graphics);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
			// The background is drawn in Draw, so do nothing here.
        }

        private static Point[] RoundCorners(Rectangle bounds)
        {
            // The default curve size is 1% of the shorter side, capped at 5 and truncated. A
            // 100x30 rectangle gets 0, while 1000x800 gets 5.
            return RoundCorners(bounds, (int)Math.Min(5f, 0.01f * Math.Min(bounds.Width, bounds.Height)));
        }

        private static Point[] RoundCorners(Rectangle bounds, int curveSize)
        {
            // Angle step in radians between sampled arc points.
            const double interval = 0.02;

            List<Point> vertices = new List<Point>();

            Point center = new Point(bounds.Left + curveSize, bounds.Y + curveSize);

            double startAngle = -1 * Math.PI;
            double endAngle = -1 * (Math.PI / 2);

            vertices.Add(GetEllipsePoint(center, curveSize, curveSize, startAngle, true));

            for (double end = startAngle; end <= endAngle; end += interval)
            {
                Point point = GetEllipsePoint(center, curveSize, curveSize, end, true);

                // Consecutive points that round to the same pixel are skipped, so the polygon has
                // no repeated vertices.
                if (vertices[vertices.Count - 1] != point)
                {
                    vertices.Add(point);
                }
            }

            center = new Point(bounds.Right - curveSize, bounds.Y + curveSize);

            startAngle = -1 * (Math.PI / 2);
            endAngle = 0 * (Math.PI / 2);

            for (double end = startAngle; end <= endAngle; end += interval)
            {
                Point point = GetEllipsePoint(center, curveSize, curveSize, end, false);

                if (vertices[vertices.Count - 1] != point)
                {
                    vertices.Add(point);
                }
            }

            // After the arcs, the outline runs straight to the bottom-right and bottom-left
            // corners, then repeats the first point to close the shape.
            vertices.Add(new Point(bounds.Right, bounds.Bottom));
            vertices.Add(new Point(bounds.Left, bounds.Bottom));
            vertices.Add(vertices[0]);

            return vertices.ToArray();
        }

        private static Point GetEllipsePoint(Point center, double width, double height, double angleFromStraightRightInRadians, bool leftSide)
        {
            // Samples an ellipse whose axes are half the given width and height, at an angle
            // measured from straight right with y growing downward. For the left side, the result
            // is mirrored across the centre's vertical line.
            Point p = new Point(
                (int)(center.X + width / 2 * Math.Cos(angleFromStraightRightInRadians)),
                (int)(center.Y + height / 2 * Math.Sin(angleFromStraightRightInRadians))
                );

            if (leftSide)
            {
                p.X = center.X - (p.X - center.X);
            }

            return p;
        }

        public static void FillRoundedRectangle(Graphics graphics, Pen border, Color color, Rectangle rectangle, Size ellipseSize)
        {
            Point lplpPoint = new Point();

            IntPtr hdc = graphics.GetHdc();

            // Any dash style other than Solid is drawn with the plain dash style.
            int nPenStyle = ((border.DashStyle == DashStyle.Solid) ? PS_SOLID : PS_DASH);

            // The pen width is truncated to whole pixels, so 1.5 becomes 1.
            IntPtr pen = StatusBar.CreatePen(nPenStyle, (int)border.Width, GetColorRef(border.Color));

            IntPtr color_brush = StatusBar.CreateSolidBrush(GetColorRef(color));

            IntPtr oldPen = IntPtr.Zero;
            IntPtr oldBrush = IntPtr.Zero;

            try
            {
                // The brush origin is aligned to the rectangle's top-left corner; the previous
                // origin lands in lplpPoint and is restored in the finally block.
                StatusBar.SetBrushOrgEx(hdc, rectangle.Left, rectangle.Top, ref lplpPoint);
                oldPen = StatusBar.SelectObject(hdc, pen);
                oldBrush = StatusBar.SelectObject(hdc, color_brush);

                // ellipseSize gives the width and height of the ellipse used to round each corner.
                StatusBar.RoundRect(hdc, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom, ellipseSize.Width, ellipseSize.Height);
            }
            finally
            {
                // The finally block restores the brush origin and the previously selected objects,
                // deletes both GDI objects and releases the HDC, even if RoundRect throws.
                StatusBar.SetBrushOrgEx(hdc, lplpPoint.X, lplpPoint.Y, ref lplpPoint);
                // The earlier pen and brush are reselected before DeleteObject, since GDI objects
                // should not be deleted while selected into a device context.
                if (oldPen != IntPtr.Zero)
                {
                    StatusBar.SelectObject(hdc, oldPen);
                }
                if (oldBrush != IntPtr.Zero)
                {
                    StatusBar.SelectObject(hdc, oldBrush);
                }
                StatusBar.DeleteObject(pen);
                StatusBar.DeleteObject(color_brush);

                graphics.ReleaseHdc(hdc);
            }
        }

        private static uint GetColorRef(System.Drawing.Color value)
        {
            // Packs the colour as 0x00BBGGRR and drops alpha; pure red (255, 0, 0) becomes
            // 0x000000FF.
            return ((uint)value.B << 16) | ((uint)value.G << 8) | value.R;
        }
    }
}
