/*
 * Shows a control's context menu only when the platform's tap-and-hold recognizer reports a
 * context-menu gesture. The constructor finds the native window handle that holds mouse capture
 * for the control. If the control does not already have capture, it takes capture briefly, reads
 * the handle and hands capture back to the previous holder. Show passes that handle and the press
 * point to SHRecognizeGesture. AbortClick then tells the caller whether a menu was shown, so it
 * can skip its normal click handling.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

namespace Intermec.Components.UI
{
    /// <summary>
    /// This class will add context menu support to a WindowsCE control.
    /// </summary>
    public class ContextMenuSupport
    {
        /// <summary>
        /// Mirrors the native gesture-info structure passed by reference to SHRecognizeGesture; the
        /// field order must stay as is, and cbSize must hold the marshalled size of the whole
        /// struct.
        /// </summary>
        private struct SHRGINFO
        {
            public int cbSize;
            public IntPtr hwndClient;
            public Point ptDown;
            public int dwFlags;
        }

        [DllImport("coredll.dll", EntryPoint = "GetCapture")]
        private static extern IntPtr GetCapture();
        [DllImport("coredll.dll", EntryPoint = "SetCapture")]
        private static extern IntPtr SetCapture(IntPtr hWnd);
        [DllImport("aygshell.dll", EntryPoint = "SHRecognizeGesture")]
        private static extern int SHRecognizeGesture(ref SHRGINFO info);

        /// <summary>
        /// Flag asking the recognizer to return its result code to the caller; that code is then
        /// compared with GN_CONTEXTMENU.
        /// </summary>
        private const int SHRG_RETURNCMD = 0x00000001;
        private const int GN_CONTEXTMENU = 1000;

        /// <summary>
        /// Set by every call to a Show overload; it stays false until the first call.
        /// </summary>
        private bool abortClick;
        private Control callingControl;

        public bool AbortClick
        {
            get
            {
                return this.abortClick;
            }
        }

        /// <summary>
        /// Window handle given to the gesture recognizer; filled once in the constructor and never
        /// refreshed.
        /// </summary>
        private IntPtr handle = IntPtr.Zero;

        public ContextMenuSupport(Control control)
        {
            this.callingControl = control;

            // When the control already holds capture, GetCapture returns its handle directly and
            // nothing needs restoring.
            if (control.Capture)
            {
                this.handle = GetCapture();
            }
            else
            {
                // The current capture holder is remembered so it can be handed back after the
                // control's own handle has been read.
                IntPtr origHandle = GetCapture();

                control.Capture = true;

                this.handle = GetCapture();

                control.Capture = false;

                ContextMenuSupport.SetCapture(origHandle);
            }
        }

        public void Show(int x, int y)
        {
            if (this.callingControl != null)
            {
                this.Show(new Point(x, y), this.callingControl.ContextMenu);
            }
        }

        public void Show(Point location)
        {
            if (this.callingControl != null)
            {
                this.Show(location, this.callingControl.ContextMenu);
            }
        }

        public void Show(Point location, ContextMenu menu)
        {
            // A null control, a null menu or a disposed control resets AbortClick to false, so a
            // stale true from an earlier call is never kept.
            if (this.callingControl != null && menu != null && !this.callingControl.IsDisposed)
            {
                SHRGINFO info = new SHRGINFO();

                info.cbSize = Marshal.SizeOf(info);
                info.ptDown = location;
                info.dwFlags = SHRG_RETURNCMD;
                info.hwndClient = this.handle;

                // The press point and the captured handle tell the recognizer where the hold
                // started and which window to track.
                int status = SHRecognizeGesture(ref info);

                // Only a recognised context-menu gesture shows the menu, at the press point
                // relative to the control; any other status clears AbortClick.
                if (status == GN_CONTEXTMENU)
                {
                    this.abortClick = true;
                    menu.Show(this.callingControl, location);
                }
                else
                {
                    this.abortClick = false;
                }
            }
            else
            {
                this.abortClick = false;
            }
        }
    }
}
