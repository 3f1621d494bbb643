/*
 * Picture box that remembers where the current press began and hands that point and its menu to a
 * ContextMenuSupport helper on each press; a click goes on only while the helper's AbortClick is
 * false.
 */
using System.Windows.Forms;
using System;
using System.Drawing;

namespace Intermec.Components.UI
{
    class GesturePictureBox : PictureBox
    {
        private ContextMenuSupport contextMenu;
        public GesturePictureBox()
        {
            contextMenu = new ContextMenuSupport(this);
        }
        /// <summary>
        /// (-1,-1) means no press is in progress; OnMouseUp puts it back.
        /// </summary>
        private Point lastMouseDown = new Point(-1, -1);
        public Point CurrentMouseDown
        {
            get { return lastMouseDown; }
        }
        private ContextMenu cMenu;
        /// <summary>
        /// Hides Control.ContextMenu: the menu is kept in a field for the helper, not set on the
        /// base control.
        /// </summary>
        public new ContextMenu ContextMenu
        {
            get
            {
                return cMenu;
            }
            set
            {
                cMenu = value;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            lastMouseDown = new Point(e.X, e.Y);
            contextMenu.Show(lastMouseDown, ContextMenu);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            lastMouseDown = new Point(-1, -1);
            base.OnMouseUp(e);
        }

        protected override void OnClick(EventArgs e)
        {
            if (!contextMenu.AbortClick)
                base.OnClick(e);
        }
    }
}
