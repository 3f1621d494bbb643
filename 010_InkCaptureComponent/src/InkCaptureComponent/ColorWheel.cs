using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace InkCaptureComponent
{
   /// <summary>
   /// Custom color wheel
   /// </summary>
   public class ColorWheel : Control
   {
       /// <summary>
       /// centerPercent sizes the inner hole and currentPercent the swatch showing the chosen
       /// colour, both as fractions of the shorter side.
       /// </summary>
       private float centerPercent = .33f;
       private float currentPercent = .15f;
       private int sections = 20;

       private Bitmap wheelImage = null;

       private Color color = Color.Beige;

       private Point offset;
       public event EventHandler ColorSelected;

       /// <summary>
       /// Gets and Sets the Color from the wheel
       /// </summary>
       public Color Color
       {
           get { return this.color; }
           set
           {
               this.color = value;
           }
       }

       /// <summary>
       /// Gets and Sets the background color of the wheel
       /// </summary>
       public new Color BackColor
       {
           get { return base.BackColor; }
           set
           {
               if (value != base.BackColor)
               {
                   base.BackColor = value;
                   ResetWheel();
               }
           }
       }

       /// <summary>
       /// Draws the color wheel on the graphics
       /// </summary>
       /// <param name="graphics"></param>
       /// <param name="offset"></param>
       public void Draw(Graphics graphics, Point offset)
       {
           // A changed offset invalidates the cached wheel, because the wheel is drawn at the
           // offset position.
           if (this.offset.X != offset.X || this.offset.Y != offset.Y)
           {
               this.offset = offset;
               ResetWheel();
           }
           int minSize = Math.Min(Width, Height);
           Size currSize = new Size((int)(minSize * currentPercent), (int)(minSize * currentPercent));
           Point p = new Point(offset.X + Width / 2, offset.Y + Height / 2);

           Bitmap buffer = null;
           Graphics g = graphics;

           // Drawing into a buffer first and copying once avoids flicker on screen.
           buffer = new Bitmap(Width, Height);
           g = Graphics.FromImage(buffer);
           g.Clear(this.BackColor);

           g.DrawImage(GetWheel(), 0, 0);
           // The centre swatch is a full ellipse in the current colour, drawn over the cached
           // wheel.
           g.FillPolygon(new SolidBrush(Color), GetPoints(p, currSize, null, 0, 360).ToArray());
           graphics.DrawImage(buffer, 0, 0);
           g.Dispose();
           g = null;

           buffer.Dispose();
           buffer = null;
       }

       struct WheelSection
       {
           public List<Point> Points;
           public Color Color;
       }

       /// <summary>
       /// Gets the color on the wheel at the given point
       /// </summary>
       /// <param name="p"></param>
       /// <param name="lastColor"></param>
       /// <returns></returns>
       public Color GetColor(Point p, Color lastColor)
       {
           int minSize = Math.Min(Width, Height);
           Point center = new Point(Width / 2, Height / 2);
           // The distance is truncated to whole pixels before the ring and hole tests.
           int distance = (int)Math.Sqrt(Math.Pow(p.X - center.X, 2) + Math.Pow(p.Y - center.Y, 2));
           int innerRadius = (int)(minSize * centerPercent / 2f);
           // The outer test uses the full shorter side, not the radius, so points outside the
           // drawn ring also pick a hue.
           if (distance <= minSize && distance >= innerRadius)
           {
               // Atan of the slope only covers -90 to 90 degrees, so the side of the centre adds
               // or subtracts 90 to give a full turn.
               float slope = (float)(center.Y - p.Y) / (float)(center.X - p.X);
               int angle = (int)(Math.Atan(slope) * 180 / Math.PI);
               if (p.X > center.X)
               {
                   angle += 90;
               }
               else
               {
                   angle -= 90;
               }
               lastColor = GetColor(angle, 1f);
           }
           else if (distance <= innerRadius)
           {
               // Inside the hole the top half picks white and the bottom half black, matching the
               // two halves drawn there.
               if (p.Y <= center.Y)
               {
                   lastColor = Color.White;
               }
               else
               {
                   lastColor = Color.Black;
               }
           }
           // Points that hit nothing return lastColor, so the selection stays unchanged.
           return lastColor;
       }

       /// <summary>
       /// Events raised when the control resizes
       /// </summary>
       /// <param name="e"></param>
       protected override void OnResize(EventArgs e)
       {
           ResetWheel();
           base.OnResize(e);
       }
       /// <summary>
       /// Events raised on mouse move event
       /// </summary>
       /// <param name="e"></param>
       protected override void OnMouseMove(MouseEventArgs e)
       {
           // Tracking runs on every move, so the colour follows the pen while dragging.
           this.Color = GetColor(new Point(e.X, e.Y), Color);
           Invalidate();
           base.OnMouseMove(e);
       }
       /// <summary>
       /// Events raised on mouse up event
       /// </summary>
       /// <param name="e"></param>
       protected override void OnMouseUp(MouseEventArgs e)
       {
           base.OnMouseUp(e);
           // ColorSelected fires only on release, after the colour has settled.
           if (ColorSelected != null)
           {
               ColorSelected(this, new EventArgs());
           }
       }
       /// <summary>
       /// Handles the event when the control wants to paint the background
       /// </summary>
       /// <param name="e"></param>
       protected override void OnPaintBackground(PaintEventArgs e)
       {
       }
       /// <summary>
       /// Handles the paint event for the control
       /// </summary>
       /// <param name="e"></param>
       protected override void OnPaint(PaintEventArgs e)
       {
           Draw(e.Graphics, new Point());
       }

       /// <summary>
       /// Resets the color wheel
       /// </summary>
       private void ResetWheel()
       {
           if (wheelImage != null)
           {
               wheelImage.Dispose();
               wheelImage = null;
           }
       }

       /// <summary>
       /// Gets the color wheel image for the given size
       /// </summary>
       /// <returns></returns>
       private Bitmap GetWheel()
       {
           if (wheelImage == null)
           {
               // The bitmap is enlarged by the offset because the wheel centre is shifted by it.
               wheelImage = new Bitmap(Width + offset.X, Height + offset.Y);
               Graphics g = Graphics.FromImage(wheelImage);
               g.Clear(BackColor);

               int minSize = Math.Min(Width, Height);

               Size origSize = new Size((int)(minSize * centerPercent), (int)(minSize * centerPercent));
               Size currSize = new Size((int)(minSize * currentPercent), (int)(minSize * currentPercent));
               Point p = new Point(offset.X + Width / 2, offset.Y + Height / 2);

               SolidBrush brush = new SolidBrush(Color.White);
               WheelSection[] sec = new WheelSection[sections];
               for (int i = 0; i < sections; i++)
               {
                   // Each of 20 sections spans about 18 degrees; 361 is used so the last section
                   // reaches 361 and closes the ring, e.g. section 19 covers 342 to 361.
                   sec[i].Points = GetPoints(p, Size, origSize, (i * 361) / sections, ((i + 1) * 361) / sections);
                   sec[i].Color = GetColor((i * 361) / sections, 1f);

                   brush.Color = sec[i].Color;
                   g.FillPolygon(brush, sec[i].Points.ToArray());
               }

               WheelSection current = new WheelSection();
               // Angle 90 to 270 is the lower half after the 90-degree shift in GetPoints, filled
               // black to match GetColor.
               current.Points = GetPoints(p, origSize, currSize, 90, 270);
               brush.Color = Color.Black;
               g.FillPolygon(brush, current.Points.ToArray());
               brush.Color = Color.White;
               g.FillPolygon(brush, GetPoints(p, origSize, currSize, -90, 90).ToArray());

               g.Dispose();
               g = null;
           }
           return wheelImage;
       }

       /// <summary>
       /// Gets the color for the given angle
       /// </summary>
       /// <param name="angle"></param>
       /// <param name="radius"></param>
       /// <returns></returns>
       private static Color GetColor(int angle, float radius)
       {
           const int step = 60;


           int red = 0;
           int green = 0;
           int blue = 0;


           while (angle < 0) angle += 360;
           while (angle > 360) angle -= 360;
           // The hue is split into 60-degree bands starting at 30 degrees, e.g. 60 gives red 255
           // and blue 127.
           if (angle > 30 && angle <= 30 + step)
           {
               red = 255;
               green = 0;
               blue = (int)(255 * (1 - (angle - 30) / 60f));
           }
           else if (angle > 30 + step && angle <= 30 + 2 * step)
           {
               red = 255;
               green = (int)(255 * (0 + ((angle - 90) / 60f)));
               blue = 0;
           }
           else if (angle > 30 + 2 * step && angle <= 30 + 3 * step)
           {
               red = (int)(255 * (1 - (angle - 150) / 60f));
               green = 255;
               blue = 0;
           }
           else if (angle > 30 + 3 * step && angle <= 30 + 4 * step)
           {
               red = 0;
               green = 255;
               blue = (int)(255 * (0 + (angle - 210) / 60f));
           }
           else if (angle > 30 + 4 * step && angle <= 30 + 5 * step)
           {
               red = 0;
               green = (int)(255 * (1 - (angle - 270) / 60f));
               blue = 255;
           }
           else if (angle > 30 + 5 * step)
           {
               red = (int)(255 * (0 + ((angle - 330) / 60f)));
               green = 0;
               blue = 255;
           }
           else
           {
               // Angles 0 to 30 continue the last band, e.g. 0 gives red 127 and blue 255.
               red = (int)(255 * (0 + ((angle + 30) / 60f)));
               green = 0;
               blue = 255;
           }


           return Color.FromArgb(red, green, blue);

       }

       /// <summary>
       /// Gets a circle section facing vertical up between the given points
       /// </summary>
       /// <param name="center"></param>
       /// <param name="outerSize"></param>
       /// <param name="innerSize"></param>
       /// <param name="startAngle"></param>
       /// <param name="stopAngle"></param>
       /// <returns></returns>
       private static List<Point> GetPoints(Point center, Size outerSize, Size? innerSize, int startAngle, int stopAngle)
       {
           // Subtracting 90 makes angle 0 point straight up, since screen y grows downward.
           startAngle -= 90;
           stopAngle -= 90;
           List<Point> points = new List<Point>();
           // One point per whole degree, inclusive at both ends, so a 0 to 360 span gives 361
           // outer points.
           for (int i = startAngle; i <= stopAngle; i++)
           {
               points.Add(GetEllipsePoint(center.X, center.Y, outerSize.Width, outerSize.Height, i));
           }
           // If this is a circle section, get inner points
           if (innerSize != null)
           {
               // Inner points are walked backwards so outer and inner edges form one closed ring
               // outline.
               for (int i = stopAngle; i >= startAngle; i--)
               {
                   points.Add(GetEllipsePoint(center.X, center.Y, innerSize.Value.Width, innerSize.Value.Height, i));
               }
           }
           if (points.Count > 0)
           {
               // The first point is repeated so the polygon closes explicitly.
               points.Add(points[0]);
           }

           return points;
       }

       /// <summary>
       /// Gets a point on an ellipse with the given angle
       /// </summary>
       /// <param name="x"></param>
       /// <param name="y"></param>
       /// <param name="width"></param>
       /// <param name="height"></param>
       /// <param name="angleFromVerticalUp"></param>
       /// <returns></returns>
       private static Point GetEllipsePoint(int x, int y, int width, int height, int angleFromVerticalUp)
       {
           // Width and height are halved with integer division, so odd sizes lose half a pixel.
           return new Point(
               (int)(x + (width / 2) * Math.Cos(RadiansFromDegrees(angleFromVerticalUp))),
               (int)(y + (height / 2) * Math.Sin(RadiansFromDegrees(angleFromVerticalUp))));
       }

       /// <summary>
       /// Converts degrees to radians
       /// </summary>
       /// <param name="degrees"></param>
       /// <returns></returns>
       private static double RadiansFromDegrees(double degrees)
       {
           return degrees * Math.PI / 180;
       }
   }
}
