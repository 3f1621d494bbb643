using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.ComponentModel;
using Intermec.Components.UI;
using Intermec.Components;


namespace FeaturesDemoComponents
{

    /// <summary>
    /// This class represents a TransparentScreen that is full screen with a transparent background.
    /// </summary>
    public class TransparentScreen : Form
    {
        #region Private Constants
        /// <summary>
        /// Raster operation code passed to BitBlt so the source pixels are copied unchanged onto
        /// the destination.
        /// </summary>
        private const int SRCCOPY = 0x00CC0020;
        #endregion

        #region Private DLL Imports
        [DllImport("coredll", EntryPoint = "GetDC")]
        static extern IntPtr GetDCCE(IntPtr hWnd);
        [DllImport("coredll.dll", EntryPoint = "ReleaseDC")]
        static extern int ReleaseDCCE(IntPtr hWnd, IntPtr hDC);
        [DllImport("coredll.dll", EntryPoint = "BitBlt")]
        static extern int BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, UInt32 dwRop);
        #endregion

        #region Private Fields
        
        /// <summary>
        /// This is the screen shot that will be used in the background
        /// </summary>
        private Bitmap backGround;
        /// <summary>
        /// This is the thread used to move the draw object from corner to corner of the screen
        /// </summary>
        private Thread drawThread;
        /// <summary>
        /// This tells when to continue with the move thread.
        /// </summary>
        private bool open;
        /// <summary>
        /// This is the bounds of the form
        /// </summary>
        private Rectangle bounds;
        /// <summary>
        /// This is the font that will be used when the draw object is a string.
        /// </summary>
        private Font thisFont;
        /// <summary>
        /// This is the current position of the draw object, moved by the offset in the thread
        /// </summary>
        private Point corner = new Point();
        /// <summary>
        /// This is the offset that is added to the corner in each step of the thread.
        /// </summary>
        private Point offset = new Point(5, 5);
        /// <summary>
        /// This is the brush to draw the string in if it is a string.
        /// </summary>
        private SolidBrush brush = new SolidBrush(Color.Black);
        /// <summary>
        /// The object being drawn. Must be a string, Image or AlphaImage
        /// </summary>
        private object drawObject;
        #endregion

        #region Constructors
        /// <summary>
        /// This creates a new TransparentScreen.
        /// </summary>
        public TransparentScreen()
        {
            // The snapshot is taken before this form is shown, so it holds the screen underneath
            // rather than this form.
            this.backGround = GetScreenShot();
            this.MinimizeBox = false;
            this.ControlBox = false;
            this.WindowState = FormWindowState.Maximized;
            this.Menu = null;
            this.KeyPreview = true;
            if (HardwareInfo.IsCE)
            {
                // On CE the maximized form is made taller by the menu height so it covers the area
                // the menu bar would use.
                this.Height += SystemInformation.MenuHeight;
                BringToFront();
            }
            
        }
        #endregion

        /// <summary>
        /// This thread moves the draw object from the corner by the offset in a separate thread.
        /// </summary>
        private void DrawThreadMethod()
        {
            // Drawing goes straight to the desktop DC, not to this form, so each frame paints over
            // the whole screen.
            IntPtr hdcMain = GetDCCE(IntPtr.Zero); //Get the DC of the Desktop
            Graphics graphMain = Graphics.FromHdc(hdcMain); //Open the Graphics of the DC of the Desktop
            // Draw size defaults to the form bounds if the object is none of string, Image or
            // AlphaImage.
            Size drawSize = this.bounds.Size;
            if (this.drawObject is string)
            {
                SizeF s = graphMain.MeasureString((string)this.drawObject, this.thisFont);
                drawSize = new Size((int)s.Width,(int)s.Height);
            }
            else if (this.drawObject is Image)
            {
                drawSize = ((Image)this.drawObject).Size;
            }
            else if (this.drawObject is AlphaImage)
            {
                drawSize = ((AlphaImage)this.drawObject).Size;
            }

            // The loop ends when the overlay is closed or the moving point leaves the bounds, so
            // the object crosses the screen once.
            while (open && bounds.Contains(corner))
            {
                try
                {
                    // A fresh bitmap each frame lets the snapshot and the object be composed off
                    // screen and copied in one step, which avoids flicker.
                    Bitmap drawBitmap = new Bitmap(bounds.Width, bounds.Height);
                    Graphics drawGraph = Graphics.FromImage(drawBitmap);
                    drawGraph.DrawImage(this.backGround, 0, 0);   //Draw the background to this graphic on the back to make the screen blank

                    if (this.drawObject is string)
                    {
                        drawGraph.DrawString((string)this.drawObject, this.thisFont, this.brush, this.corner.X, this.corner.Y);
                    }
                    else if (this.drawObject is Image)
                    {
                        // Images are centred on the moving point, while strings are drawn with
                        // their top left corner at it.
                        drawGraph.DrawImage((Image)this.drawObject, this.corner.X - (drawSize.Width / 2), this.corner.Y - (drawSize.Height / 2));
                    }
                    else if (this.drawObject is AlphaImage)
                    {
                        ((AlphaImage)this.drawObject).Draw(drawGraph, new Point(this.corner.X - (drawSize.Width / 2), this.corner.Y - (drawSize.Height / 2)));
                    }

                    graphMain.DrawImage(drawBitmap, 0, 0); //When done drawing onto the bitmap, draw the bitmap onto the DC (from top left corner, 0,0)

                    drawGraph.Dispose();  //Speedy cleanup
                    drawGraph = null;
                    drawBitmap.Dispose(); //Speedy cleanup
                    drawBitmap = null;

                    if (HardwareInfo.IsCE)
                    {
                        // CE steps slower, about 10 frames a second, against about 100 on the
                        // desktop.
                        Thread.Sleep(100);
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                    // With an offset of (3, 4) and a 100 ms sleep, the point moves 30 by 40 pixels
                    // each second.
                    this.corner = new Point(this.corner.X + this.offset.X, this.corner.Y + this.offset.Y);
                }
                catch
                {
                    this.open = false;
                }
            }
            ReleaseDCCE(IntPtr.Zero, hdcMain); //When done drawing, let go of the DC of the Desktop
            // Open is still true only when the object left the screen by itself; a key, a tap or a
            // failure has already cleared it.
            if (this.open)
            {
                // Close must run on the UI thread, so it is marshalled through Invoke.
                this.Invoke(new ThreadStart(delegate() { Close(); }));
            }
        }

        /// <summary>
        /// This launches a TransparentScreen with a given display object
        /// </summary>
        public static void Launch(object display)
        {
            if (display != null)
            {
                // Seeding with the tick count picks one of four start corners at random.
                Random r = new Random(Environment.TickCount);
                int divisor = 4;
                int cornerOffsetX = 3;
                int cornerOffsetY = 4;
                int quadrant = r.Next();
                TransparentScreen screen = new TransparentScreen();
                screen.Font = new Font(screen.Font.Name, 12.0f, FontStyle.Bold);
                // Each corner gets an offset that points toward the opposite corner, so the motion
                // always heads inward.
                if ((quadrant % divisor) == 0)
                {
                    screen.corner = new Point(0, 0);
                    screen.offset = new Point(cornerOffsetX, cornerOffsetY);
                }
                else if ((quadrant % divisor) == 1)
                {
                    // Start points use width or height minus one so they lie inside the bounds;
                    // otherwise Contains would fail and the loop would never run.
                    screen.corner = new Point(0, Screen.PrimaryScreen.Bounds.Height - 1);
                    screen.offset = new Point(cornerOffsetX, -(cornerOffsetY));
                }
                else if ((quadrant % divisor) == 2)
                {
                    screen.corner = new Point(Screen.PrimaryScreen.Bounds.Width - 1, Screen.PrimaryScreen.Bounds.Height - 1);
                    screen.offset = new Point(-(cornerOffsetX), -(cornerOffsetY));
                }
                else if ((quadrant % divisor) == 3)
                {
                    screen.corner = new Point(Screen.PrimaryScreen.Bounds.Width - 1, 0);
                    screen.offset = new Point(-(cornerOffsetX), cornerOffsetY);
                }
                screen.brush = new SolidBrush(Default.ForeColor);
                screen.drawObject = display;
                // ShowDialog blocks the caller until the overlay closes.
                screen.ShowDialog();
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Clearing open first lets the draw thread stop and skip its own Close.
            this.open = false;
            this.Close();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.open = false;
            this.Close();

        }

        /// <summary>
        /// Adds a new thread to move and draw the draw object in a separate thread.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Bounds and font are copied here for the draw thread, once the maximized size is
            // known.
            this.bounds = this.Bounds;
            this.thisFont = this.Font;
            this.open = true;
            this.drawThread = new Thread(new ThreadStart(DrawThreadMethod));
            this.drawThread.IsBackground = true;
            this.drawThread.Name = "TransparentScreen.DrawThreadMethod";
            // A background thread will not keep the process alive if the form is gone.
            this.drawThread.Start();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The background is disposed while the draw thread may still be running; the thread's
            // catch handles this.
            this.open = false;
            if (this.backGround != null)
            {
                this.backGround.Dispose();
                this.backGround = null;
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// Takes a screen shot of the current screen with an HDC.
        /// </summary>
        public static Bitmap GetScreenShot()
        {
            Bitmap screen = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            Graphics memGraphics = Graphics.FromImage(screen);
            IntPtr dc = GetDCCE(IntPtr.Zero);
            // GetHdc is never paired with ReleaseHdc here before memGraphics is disposed.
            BitBlt(memGraphics.GetHdc(), 0, 0, screen.Width, screen.Height, dc, 0, 0, SRCCOPY);
            ReleaseDCCE(IntPtr.Zero, dc);
            memGraphics.Dispose();
            memGraphics = null;
            return screen;
        }
    }
}
