using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Intermec.Components;
using Intermec.Components.UI;

namespace InkCaptureComponent
{
   /// <summary>
   /// Class for the signature area
   /// </summary>
   public class InkCaptureArea : AlphaControl
   {
       Image backgroundImage = null;
       List<LineData> lines = new List<LineData>();
       float penWidth = 2f;
       Color penColor = Color.Black;
       bool mouseIsDown = false;

       /// <summary>
       /// Gets the image of the signature capture area
       /// </summary>
       public Image Image
       {
           get { return GetSignatureImage(); }
       }
       /// <summary>
       /// Gets and sets the background image
       /// </summary>
       public Image BackgroundImage
       {
           get { return backgroundImage; }
           set { backgroundImage = value; }
       }
       /// <summary>
       /// Gets and sets the width of the signature pen
       /// </summary>
       public float PenWidth
       {
           get { return penWidth; }
           set 
           { 
               penWidth = value; 
               // Starting a new line keeps earlier strokes at their old width.
               NewLine();
           }
       }
       /// <summary>
       /// Gets and sets the color of the signature pen
       /// </summary>
       public Color PenColor
       {
           get { return penColor; }
           set
           {
               penColor = value;
               NewLine();

               // CurrentLine is the line just added by NewLine, so this sets the same colour
               // again.
               CurrentLine.Color = value;
           }
       }

       /// <summary>
       /// Gets if any data has been entered on the control
       /// </summary>
       public bool Touched
       {
           get { return lines.Exists(delegate(LineData l) { return l.Points.Count > 0; }); }
       }

       /// <summary>
       /// Gets the current line we are working with
       /// </summary>
       protected LineData CurrentLine
       {
           get 
           {
               // Reading CurrentLine on an empty list adds an empty line, so the getter can change
               // Touched.
               if (lines.Count == 0)
               {
                   lines.Add(new LineData());
               }
               return lines[lines.Count - 1];
           }
       }

       /// <summary>
       /// Gets the Signature Image
       /// </summary>
       /// <returns></returns>
       private Image GetSignatureImage()
       {
           // A new bitmap is built on every call; the caller owns and must dispose it.
           Bitmap fakeBackground = new Bitmap(Width, Height);
           Graphics g = Graphics.FromImage(fakeBackground);
           g.Clear(this.BackColor);
           if (BackgroundImage != null)
           {
               // Figure out the size of the image to draw, larger images get clipped instead of scaled down
               Size newSize = Size;
               // Backgrounds larger than the control are clipped to its size, e.g. 320x400 on a
               // 240x300 control gives 240x300.
               newSize = new Size(Math.Min(Width, BackgroundImage.Width), Math.Min(Height, BackgroundImage.Height));
               if (BackgroundImage.Width != newSize.Width || BackgroundImage.Height != newSize.Height)
               {
                   Bitmap newBackground = new Bitmap(newSize.Width, newSize.Height);
                   Graphics newG = Graphics.FromImage(newBackground);
                   newG.DrawImage(BackgroundImage, new Rectangle(0, 0, newSize.Width, newSize.Height),
                       new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height), GraphicsUnit.Pixel);
                   newG.Dispose();
                   // The oversized background is replaced by the clipped copy and disposed, so the
                   // original image object must not be reused.
                   BackgroundImage.Dispose();
                   BackgroundImage = newBackground;
               }
               g.DrawImage(BackgroundImage, 0, 0);
           }
           if (lines.Count > 0)
           {
               Pen p = new Pen(PenColor);
               for (int i = 0; i < lines.Count; i++)
               {
                   // Lines with fewer than two points are skipped because DrawLines needs at least
                   // two points.
                   if (lines[i].Points.Count > 1)
                   {

                       p.Color = lines[i].Color;
                       p.Width = lines[i].Width;
                       g.DrawLines(p, lines[i].Points.ToArray());
                   }
               }
           }
           g.Dispose();
           g = null;
           return fakeBackground;
       }

       /// <summary>
       /// Gets a new line placeholder
       /// </summary>
       private void NewLine()
       {
           lines.Add(new LineData());
           CurrentLine.Color = PenColor;
           CurrentLine.Width = PenWidth;
       }

       /// <summary>
       /// Events raised on normal paint events
       /// </summary>
       /// <param name="e"></param>
       protected override void OnPaintBackground(PaintEventArgs e)
       {
       }
       /// <summary>
       /// Events raised when the control paints
       /// </summary>
       /// <param name="e"></param>
       protected override void OnPaint(PaintEventArgs e)
       {
           // The whole surface is drawn here and OnPaintBackground is left empty, which avoids
           // flicker from a separate background erase.
           Draw(e.Graphics, new Point());  
           base.OnPaint(e);
       }

       /// <summary>
       /// Draws the control
       /// </summary>
       /// <param name="graphics"></param>
       /// <param name="offset"></param>
       public override void Draw(Graphics graphics, Point offset)
       {
           // Do full custom paint
           if (!DesignMode)
           {
               Image img = GetSignatureImage();
               graphics.DrawImage(img, 0, 0);
               img.Dispose();
               img = null;
               // Paint any child controls on the panel
               DrawAlphaChildern(graphics);

           }
           else
           {
               graphics.Clear(BackColor);
           }
       }
       /// <summary>
       /// Events raised on mouse move event
       /// </summary>
       /// <param name="e"></param>
       protected override void OnMouseMove(MouseEventArgs e)
       {
           if (Enabled && mouseIsDown)
           {
               // Points are only added between mouse down and up, each press starting its own
               // line.
               CurrentLine.Points.Add(new Point(e.X, e.Y));
               this.Invalidate();
           }
           base.OnMouseMove(e);
       }
       /// <summary>
       /// Events raised on mouse down event
       /// </summary>
       /// <param name="e"></param>
       protected override void OnMouseDown(MouseEventArgs e)
       {
           NewLine();
           mouseIsDown = true;
           base.OnMouseDown(e);
       }
       /// <summary>
       /// Events raised on mouse up event
       /// </summary>
       /// <param name="e"></param>
       protected override void OnMouseUp(MouseEventArgs e)
       {
           mouseIsDown = false;
           base.OnMouseUp(e);
       }

       /// <summary>
       /// Clear the signature area
       /// </summary>
       public void Clear()
       {
           lines.Clear();
           this.Invalidate();
       }

       /// <summary>
       /// Un-do the last point
       /// </summary>
       public void Undo()
       {
           // An empty trailing line, such as one created by a pen change, is dropped first so undo
           // removes the last drawn stroke.
           if (CurrentLine.Points.Count == 0)
           {
               lines.RemoveAt(lines.Count - 1);
           }
           if (lines.Count > 0)
           {
               lines.RemoveAt(lines.Count - 1);
               this.Invalidate();
           }
       }
   
    }
    /// <summary>
    /// One stroke: its points plus the width and colour it was drawn with.
    /// </summary>
    public class LineData
    {
        private List<Point> points = new List<Point>();
        private float width = 1f;
        private Color color = Color.Black;
        /// <summary>
        /// Gets and sets the list of points
        /// </summary>
        public List<Point> Points
        {
            get { return points; }
            set { points = value; }
        }

        /// <summary>
        /// Gets and sets the width of the line
        /// </summary>
        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// Gets and sets the color of the lines
        /// </summary>
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }
    }
}
