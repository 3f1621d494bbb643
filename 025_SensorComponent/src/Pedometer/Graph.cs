using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SensorComponent.Pedometer
{
    /// <summary>
    /// A horizontal line across the graph at a screen row.
    /// </summary>
    public class LineInfo
    {
        public Color Color { get; set; }

        public float PenSize { get; set; }

        /// <summary>
        /// The row in the graph's client area, as GetScreenValueFromData gives it.
        /// </summary>
        public int Level { get; set; }
    }

    /// <summary>
    /// Draws its points as a line from left to right (X, oldest first) scaled between the lowest
    /// and highest Y, and its lines across at their levels.
    /// </summary>
    public class Graph : Panel
    {
        private DataPoints points = new DataPoints();
        private List<LineInfo> lines = new List<LineInfo>();

        public DataPoints Points
        {
            get { return points; }
        }

        public List<LineInfo> Lines
        {
            get { return lines; }
        }

        /// <summary>
        /// The row at which a value of the points' scale is drawn; with no range, the middle row.
        /// </summary>
        public int GetScreenValueFromData(double value)
        {
            return GetRow(value, points.YMin, points.YMax);
        }

        private int GetRow(double value, double yMin, double yMax)
        {
            if (yMax <= yMin)
            {
                return ClientSize.Height / 2;
            }
            return (int)((yMax - value) / (yMax - yMin) * (ClientSize.Height - 1));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The readings arrive on the sensor's thread, so the graph draws a copy of them; when
            // one comes in during the copy, this paint is skipped (the form's clock paints again).
            PointD[] data;
            try
            {
                data = points.ToArray();
            }
            catch (ArgumentException)
            {
                return;
            }
            if (data.Length > 1 && data[data.Length - 1].X > data[0].X)
            {
                double yMin = double.MaxValue;
                double yMax = double.MinValue;
                foreach (PointD p in data)
                {
                    yMin = Math.Min(yMin, p.Y);
                    yMax = Math.Max(yMax, p.Y);
                }
                double xMin = data[0].X;
                double xRange = data[data.Length - 1].X - xMin;
                Point[] screen = new Point[data.Length];
                for (int i = 0; i < data.Length; i++)
                {
                    screen[i] = new Point(
                        (int)((data[i].X - xMin) / xRange * (ClientSize.Width - 1)),
                        GetRow(data[i].Y, yMin, yMax));
                }
                using (Pen pen = new Pen(ForeColor))
                {
                    e.Graphics.DrawLines(pen, screen);
                }
            }

            foreach (LineInfo line in lines.ToArray())
            {
                using (Pen pen = new Pen(line.Color, line.PenSize))
                {
                    e.Graphics.DrawLine(pen, 0, line.Level, ClientSize.Width, line.Level);
                }
            }
        }
    }
}
