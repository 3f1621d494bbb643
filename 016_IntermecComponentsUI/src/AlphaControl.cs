/*
 * Lets controls nest and paint as one surface. A control whose parent is also an IAlphaControl
 * hides its own window, and that parent paints it by walking its children in DrawAlphaChildern
 * with the Graphics shifted to each child's Location. Because such children have no visible
 * window, visibility is kept in a private flag and repaints are asked of the parent. The parent
 * also hit-tests mouse events and forwards them with child-relative coordinates. The parentIsAlpha
 * flag, set in OnParentChanged, picks the path each member takes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Intermec.Components.UI
{
    public class AlphaControl : Control, IAlphaControl
    {
        public AlphaControl()
            : base()
        {
        }
        #region New methods

        /// <summary>
        /// Shifts the origin by offset so Paint handlers, which draw at their own (0,0), land at
        /// offset; the reverse shift afterwards restores the caller's transform for its next child.
        /// </summary>
        public virtual void Draw(Graphics graphics, Point offset)
        {
            graphics.TranslateTransform(offset.X, offset.Y);
            base.OnPaint(new PaintEventArgs(graphics, this.ClientRectangle));
            graphics.TranslateTransform(-offset.X, -offset.Y);
        }

        /// <summary>
        /// Each child is drawn at its Location, and its own children are drawn with the origin
        /// moved by that Location, so nesting adds up: a child at (10,20) holding a grandchild at
        /// (5,5) puts the grandchild at (15,25) here.
        /// </summary>
        public virtual void DrawAlphaChildern(Graphics graphics)
        {
            for (int i = 0; i < this.Controls.Count; i++)
            {
                if (this.Controls[i] is IAlphaControl && ((IAlphaControl)this.Controls[i]).Visible)
                {
                    ((IAlphaControl)this.Controls[i]).Draw(graphics, this.Controls[i].Location);
                    graphics.TranslateTransform(this.Controls[i].Location.X, this.Controls[i].Location.Y);
                    ((IAlphaControl)this.Controls[i]).DrawAlphaChildern(graphics);
                    graphics.TranslateTransform(-this.Controls[i].Location.X, -this.Controls[i].Location.Y);
                }
            }
        }

        #endregion

        #region New properties
        /// <summary>
        /// Inside an alpha parent the window is hidden, so this flag stands in for visibility, and
        /// a change makes the parent redraw this control's area; otherwise it is the real
        /// Control.Visible.
        /// </summary>
        public new bool Visible
        {
            get
            {
                if (parentIsAlpha)
                    return this.visible;
                else
                    return base.Visible;
            }
            set
            {
                if (parentIsAlpha)
                {
                    if (value != this.visible)
                        Invalidate();
                    this.visible = value;
                }
                else
                    base.Visible = value;
            }
        }
        private bool visible = true;

        /// <summary>
        /// Plain flag; the parent's OnMouseUp clears it on every direct AlphaControl child.
        /// </summary>
        public bool PressedDown
        {
            get
            {
                return _pressed;
            }
            set
            {
                _pressed = value;
            }
        }
        private bool _pressed = false;
        #endregion

        private bool parentIsAlpha = false;

        #region Override methods

        /// <summary>
        /// Inside an alpha parent nothing is painted here; the parent draws this control through
        /// DrawAlphaChildern.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!ParentIsAlphaControl)
                Draw(e.Graphics, new Point(0, 0));
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (!ParentIsAlphaControl)
                base.OnPaintBackground(e);
        }

        /// <summary>
        /// Hides Control.Invalidate() within this class: a hidden window cannot repaint itself, so
        /// the parent is asked to, over Bounds, which are in the parent's coordinates.
        /// </summary>
        protected void Invalidate()
        {
            if (ParentIsAlphaControl)
            {
                this.Parent.Invalidate(this.Bounds);
            }
            else
            {
                base.Invalidate();
            }
        }

        protected override void OnParentChanged(System.EventArgs e)
        {
            base.OnParentChanged(e);
            // Hide() hides the real window while the private visible flag stays true, so the
            // control shows only as the parent paints it.
            this.parentIsAlpha = this.Parent != null && this.Parent is IAlphaControl;
            if (parentIsAlpha)
                this.Hide();
        }

        #endregion

        protected virtual bool ParentIsAlphaControl
        {
            get
            {
                return this.parentIsAlpha;
            }
        }

        protected virtual bool HasAlphaChildern
        {
            get
            {
                bool found = false;
                // The empty loop tests each child in its increment step and stops once one is
                // found or the list ends; with no children it returns false.
                for (int i = 0; i < this.Controls.Count && !found; found = (this.Controls[i] is IAlphaControl), i++) ;
                return found;
            }
        }

        #region Handle mouse events for child alphacontrols


        /// <summary>
        /// The first visible, enabled AlphaControl child under the point gets the press, shifted
        /// into its own coordinates with clicks set to 1; if none is hit, this control handles it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            AlphaControl c = GetAlphaControlAtPoint(new Point(e.X, e.Y));
            if (c != null)
            {
                c.OnMouseDown(new MouseEventArgs(e.Button, 1, e.X - c.Location.X, e.Y - c.Location.Y, 0));
            }
            else
            {
                base.OnMouseDown(e);
            }
        }

        protected void CallOnMouseDown(MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            AlphaControl c = GetAlphaControlAtPoint(new Point(e.X, e.Y));
            if (c != null)
            {
                c.OnMouseUp(new MouseEventArgs(e.Button, 1, e.X - c.Location.X, e.Y - c.Location.Y, 0));
            }
            else
            {
                base.OnMouseUp(e);
            }
            // Pressed state is cleared on all direct AlphaControl children after every release,
            // not only on the one released over.
            foreach (Control control in this.Controls)
            {
                if (control is AlphaControl)
                    ((AlphaControl)control).PressedDown = false;
            }
        }

        protected void CallOnMouseUp(MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        private AlphaControl lastMouseMoveControl;
        /// <summary>
        /// The child under the pointer last time gets this move even if the pointer has left it;
        /// the child now under the pointer gets it too unless it is that same child.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.lastMouseMoveControl != null)
            {
                this.lastMouseMoveControl.OnMouseMove(new MouseEventArgs(e.Button, e.Clicks, e.X - this.lastMouseMoveControl.Location.X, e.Y - this.lastMouseMoveControl.Location.Y, e.Delta));
            }
            AlphaControl c = GetAlphaControlAtPoint(new Point(e.X, e.Y));
            if (c != null)
            {
                if (c != this.lastMouseMoveControl)// To prevent messages being sent to the same control twice
                {
                    c.OnMouseMove(new MouseEventArgs(e.Button, e.Clicks, e.X - c.Location.X, e.Y - c.Location.Y, e.Delta));
                }
            }
            this.lastMouseMoveControl = c;
        }

        /// <summary>
        /// Children are tried in Controls order and the first hit wins; a point is inside when,
        /// shifted by the child's Location, it lies in the child's ClientRectangle. Returns null
        /// when none match.
        /// </summary>
        private AlphaControl GetAlphaControlAtPoint(Point p)
        {
            AlphaControl control = null;
            for (int i = 0; i < this.Controls.Count && control == null; i++)
            {
                if (this.Controls[i] is AlphaControl)
                {
                    Rectangle rect = this.Controls[i].ClientRectangle;
                    if (rect.Contains(new Point(p.X - this.Controls[i].Location.X, p.Y - this.Controls[i].Location.Y))
                        && ((IAlphaControl)this.Controls[i]).Visible && this.Controls[i].Enabled)
                    {
                        control = (AlphaControl)this.Controls[i];
                    }
                }
            }
            return control;
        }

        #endregion

        #region IAlphaControl Members

        System.Windows.Forms.Control IAlphaControl.Parent
        {
            get
            {
                return base.Parent;
            }
            set
            {
                base.Parent = value;
            }
        }

        #endregion
    }
}
