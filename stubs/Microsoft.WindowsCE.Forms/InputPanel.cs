// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the device's soft input panel (on-screen
// keyboard). This machine has none: the panel is never shown and its area is an empty strip at
// the bottom of the screen.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        /// <summary>
        /// Raised when the panel is shown or hidden (never, here).
        /// </summary>
        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return false; }
        }

        public Rectangle Bounds
        {
            get
            {
                Rectangle screen = Screen.PrimaryScreen.Bounds;
                return new Rectangle(screen.X, screen.Bottom, screen.Width, 0);
            }
        }
    }
}
