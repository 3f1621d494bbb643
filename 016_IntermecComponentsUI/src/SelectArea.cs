namespace Intermec.Components.UI
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Collections.Generic;

    /// <summary>
    /// A control to represent an array of check bubbles.
    /// </summary>
    public class SelectArea : Control
    {
        /// <summary>
        /// Both lists must always hold exactly AreaCount entries, since painting and hit testing
        /// index them by cell.
        /// </summary>
        List<bool> checkedAreas = new List<bool>();
        List<bool> enabledAreas = new List<bool>();
        
        /// <summary>
        /// Event that gets fired off anytime a check bubble status is changed.
        /// </summary>
        public event System.EventHandler CheckedAreasChanged;

        private Point mouseDown = new Point();

        /// <summary>
        /// Gets or sets the check bubbles.
        /// </summary>
        /// <value>The check bubbles in an array.  It is assumed that the row order is maintained.</value>
        public bool[] CheckedAreas
        {
            get
            {
                return checkedAreas.ToArray();
            }
            set
            {
                // Arrays of the wrong length are ignored silently; a null array throws.
                if (value.Length == AreaCount)
                {
                    checkedAreas = new List<bool>(value);
                }
            }
        }

        private int areaCount;
        /// <summary>
        /// Gets or sets the checkerboard size.  Valid values are the square numbers 4, 9, 16, 25, 36, ...
        /// </summary>
        /// <value>Size of the checkerboard.</value>
        public int AreaCount
        {
            get
            {
                return areaCount;
            }
            set
            {
                // Only positive perfect squares are accepted, so the grid is always square; 1 is
                // allowed, giving a single cell.
                if (value > 0 && System.Math.Sqrt(value) == (int)System.Math.Sqrt(value))
                {
                    // Grows or shrinks both lists one cell at a time from the end, keeping
                    // existing states; new cells start enabled and unchecked.
                    while (areaCount != value)
                    {
                        if (areaCount < value)
                        {
                            areaCount++;
                            enabledAreas.Add(true);
                            checkedAreas.Add(false);
                        }
                        else if (areaCount > value)
                        {
                            areaCount--;
                            enabledAreas.RemoveAt(enabledAreas.Count - 1);
                            checkedAreas.RemoveAt(checkedAreas.Count - 1);
                        }
                    }

                    areaCount = value;

                    return;
                }

                throw new System.ArgumentOutOfRangeException("Area Count must be a positive square number.");
            }
        }

        /// <summary>
        /// Gets or sets the enabled areas.
        /// </summary>
        /// <value>The enabled areas.</value>
        public bool[] EnabledAreas
        {
            get
            {
                return enabledAreas.ToArray();
            }
            set
            {
                if (value.Length == AreaCount)
                {
                    enabledAreas = new List<bool>(value);
                }
            }
        }

        private bool allowMultiCheck = false;
        /// <summary>
        /// Gets or sets a value indicating whether [allow multi check].
        /// </summary>
        /// <value><c>true</c> if [allow multi check]; otherwise, <c>false</c>.</value>
        public bool AllowMultiCheck
        {
            get
            {
                return allowMultiCheck;
            }
            set
            {
                allowMultiCheck = value;
            }
        }

        Color disabledColor = SystemColors.ControlDark;
        /// <summary>
        /// Gets or sets the color of disabled cells.
        /// </summary>
        /// <value>The color.</value>
        public Color DisabledColor
        {
            get
            {
                return disabledColor;
            }
            set
            {
                disabledColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Traps the OnPaintBackground message to do nothing.  Because we will be double buffering and wanting
        /// to use DrawImage to paint the background, we don't want the normal painting behavior of the DK.
        /// </summary>
        /// <param name="e">Paint Event Args.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Traps the OnPaint event for double buffering and painting support.
        /// </summary>
        /// <param name="e">Paint Event Args.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            #region Setup the Graphics
            Bitmap buffer = new Bitmap(this.Width, this.Height);

            Graphics g = Graphics.FromImage(buffer);

            Rectangle bounds;
            // Side length of the square grid; AreaCount 9 gives 3 rows of 3.
            int size = (int)System.Math.Sqrt(AreaCount);
            // Cell size is truncated, so a remainder strip on the right and bottom stays
            // unpainted; 100 px over 3 cells gives 33 px cells.
            Size cellSize = new Size((int)((float)(Width) / (float)size),
                                                         (int)((float)(Height) / (float)size));

            SolidBrush foreBrush = new SolidBrush(this.ForeColor);

            #endregion

            g.Clear(this.BackColor);
            for (int count = 0; count < AreaCount; count++)
            {
                // Row-major order: cell index count sits at column count % size and row count /
                // size.
                bounds = new Rectangle(cellSize.Width * (count % size),
                                       cellSize.Height * (int)((float)count / (float)size),
                                       cellSize.Width, cellSize.Height);
                // DrawRectangle draws one pixel past the width, so edge cells are shrunk to keep
                // their border inside the control.
                if (bounds.Right == Width)
                    bounds.Width -= 1;
                if (bounds.Bottom == Height)
                    bounds.Height -= 1;
                PaintArea(g, bounds, foreBrush, checkedAreas[count], enabledAreas[count]);
            }

            g.Dispose(); g = null;
            e.Graphics.DrawImage(buffer, 0, 0);
            buffer.Dispose(); buffer = null;
        }

        /// <summary>
        /// Paints the area.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="bounds">The bounds.</param>
        /// <param name="foreBrush">The fore brush.</param>
        /// <param name="check">if set to <c>true</c> [check].</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        protected virtual void PaintArea(Graphics g, Rectangle bounds, Brush foreBrush, bool check, bool enabled)
        {
            Pen pen = new Pen(this.ForeColor);
            g.DrawRectangle(pen, bounds);
            if (enabled == false)
                g.FillRectangle(new SolidBrush(this.disabledColor), new Rectangle(bounds.X + 1, bounds.Y + 1, bounds.Width - 1, bounds.Height - 1));
            
            if (check) 
                g.FillEllipse(foreBrush, bounds);
        }

        /// <summary>
        /// Traps the OnMouseDown event to capture the initial mouse down point.
        /// </summary>
        /// <param name="e">Mouse Event Args.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            mouseDown = new Point(e.X, e.Y);
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Traps the OnMouseUp message, to check and uncheck the cells.
        /// </summary>
        /// <param name="e">Mouse Event Args.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            int i = HitTest(new Point(e.X, e.Y));
            // A cell changes only when press and release land in the same enabled cell, so
            // dragging off a cell cancels the tap; a point outside the grid can give an index past
            // the lists and throw.
            if ((i == HitTest(mouseDown)) &&
                 (enabledAreas[i] == true))
            {
                // Toggle this setting if multicheck is permitted.  This code is here to allow
                // the unchecking of an item in a single check array of bubbles
                if (AllowMultiCheck == true || checkedAreas[i])
                {
                    checkedAreas[i] = !checkedAreas[i];
                }
                else
                {
                    // Clears every other cell and checks only this one.
                    bool[] cb = new bool[(AreaCount)];
                    cb[i] = true;
                    CheckedAreas = cb;
                }
                Invalidate();

                if (CheckedAreasChanged != null)
                {
                    CheckedAreasChanged(this, new EventArgs());
                }
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Calculates where a mouse event has occured.
        /// </summary>
        /// <param name="pt">Pt.</param>
        /// <returns>The area that was selected.</returns>
        private int HitTest(Point pt)
        {
            int index = 0;
            int size = (int)System.Math.Sqrt(AreaCount);
            // Uses integer cell width, so it can disagree near edges with the truncated float
            // sizes used in painting, and a control narrower than size cells divides by zero.
            index += (int)((float)pt.X / (float)(Width / size));
            index += (int)(System.Math.Floor((float)pt.Y / (float)(Height / size))) * size;
            return index;
        }
    }
}
