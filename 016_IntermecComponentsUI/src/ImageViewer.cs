using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Intermec.Components.UI.AdvancedGraphics;

namespace Intermec.Components.UI
{
    /// <summary>
    /// This control allows users to view an Image.
    /// </summary>
    public class ImageViewer : AlphaControl
    {
        /// <summary>
        /// Zoom values are compared after rounding to 7 decimals, so accumulated floating error
        /// from repeated increments does not flip the comparisons.
        /// </summary>
        const int ZOOM_PRECISION = 7;
        const double default_maxZoom = 3;

        // Images
        private Size largestSource = new Size();
        private Size smallestSource = new Size();
        private Rectangle source = new Rectangle();
        private Rectangle destination = new Rectangle();
        private Image image;

        // Buffers
        private Bitmap renderArea;
        private Graphics renderGraphics;

        // Zooming
        private double minZoom = 1;
        private double zoom = 1;
        private double maxZoom = default_maxZoom;
        private double zoomIncrement = .25;

        private Point lastMousePosition = new Point();
        private bool mouseDown = false;

        /// <summary>
        /// Raised when the current zoom level may have changed.
        /// </summary>
        public event EventHandler CanZoomChanged;

        /// <summary>
        /// Determines if the current image may be zoomed in.
        /// </summary>
        public bool CanZoomIn
        {
            get
            {
                bool retVal = false;

                // Zoom in is only reported as possible if a full increment stays strictly below
                // the maximum.
                if (this.ViewImage != null && Math.Round(this.ZoomLevel + this.ZoomIncrement, ZOOM_PRECISION) < Math.Round(this.maxZoom, ZOOM_PRECISION))
                {
                    retVal = true;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Determines if the current image may be zoomed out.
        /// </summary>
        public bool CanZoomOut
        {
            get
            {
                bool retVal = false;

                if (this.ViewImage != null && Math.Round(this.ZoomLevel, ZOOM_PRECISION) > Math.Round(this.minZoom, ZOOM_PRECISION))
                {
                    retVal = true;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Determines if the current image may be moved (or panned).
        /// </summary>
        public bool CanDrag
        {
            get
            {
                bool retVal = false;

                if(this.ViewImage != null)
                {
                    retVal = this.ZoomLevel > this.minZoom;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Specifies the maximum zoom level for this control.
        /// </summary>
        public double MaximumZoomLevel
        {
            get
            {
                return this.maxZoom;
            }
            set
            {
                // The maximum may not go below the minimum. The current zoom is clamped down if it
                // now exceeds the maximum.
                if (Math.Round(value, ZOOM_PRECISION) < Math.Round(this.minZoom, ZOOM_PRECISION))
                {
                    throw new ArgumentOutOfRangeException();
                }
                else
                {
                    this.maxZoom = value;
                    this.CalculateMinSource();

                    if (Math.Round(this.ZoomLevel, ZOOM_PRECISION) > Math.Round(this.maxZoom, ZOOM_PRECISION))
                    {
                        this.ZoomLevel = this.maxZoom;
                    }
                }
            }
        }

        /// <summary>
        /// Specifies the minimum zoom level for this control.
        /// </summary>
        public double MinimumZoomLevel
        {
            get
            {
                return this.minZoom;
            }
            set
            {
                if (Math.Round(value, ZOOM_PRECISION) > Math.Round(this.maxZoom, ZOOM_PRECISION))
                {
                    throw new ArgumentOutOfRangeException();
                }
                else
                {
                    this.minZoom = value;

                    if (Math.Round(this.ZoomLevel, ZOOM_PRECISION) < Math.Round(this.minZoom, ZOOM_PRECISION))
                    {
                        this.ZoomLevel = this.minZoom;
                    }
                }
            }
        }

        /// <summary>
        /// Specifies by how much the image will be zoomed in or out when calling ZoomIn or ZoomOut.
        /// </summary>
        public double ZoomIncrement
        {
            get
            {
                return this.zoomIncrement;
            }
            set
            {
                // The increment must be positive; zero or a negative value would stall ZoomIn and
                // ZoomOut.
                if (Math.Round(value, ZOOM_PRECISION) <= Math.Round(0.0, ZOOM_PRECISION))
                {
                    throw new ArgumentOutOfRangeException();
                }
                else
                {
                    this.zoomIncrement = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the image for the viewer.
        /// </summary>
        public Image ViewImage
        {
            get { return image; }
            set 
            {
                // Resets zoom to 0 and the maximum to its default so the recalculation starts
                // fresh. The event is then always raised.
                this.image = value;

                this.zoom = 0;
                this.maxZoom = default_maxZoom;

                this.CalculateZoomLevels();

                if (CanZoomChanged != null)
                {
                    CanZoomChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Gets or sets the current zoom level of the image.
        /// </summary>
        public double ZoomLevel
        {
            get { return zoom; }
            set 
            {
                // Captures CanZoomIn and CanZoomOut before the change so the event fires only when
                // one of them actually flips.
                bool eventState = this.CanZoomIn;
                bool eventState2 = this.CanZoomOut;

                this.UpdateZoom(value);

                if (CanZoomChanged != null)
                {
                    if (eventState != this.CanZoomIn ||
                        eventState2 != this.CanZoomOut)
                    {
                        CanZoomChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Increments the ZoomLevel based on the value of the ZoomIncrement property.
        /// </summary>
        /// <seealso cref="ZoomLevel"/>
        /// <seealso cref="ZoomIncrement"/>
        public void ZoomIn()
        {
            if (this.CanZoomIn)
            {
                this.ZoomLevel += this.zoomIncrement;
            }
        }

        /// <summary>
        /// Decrements the ZoomLevel based on the value of the ZoomIncrement property.
        /// </summary>
        /// <seealso cref="ZoomLevel"/>
        /// <seealso cref="ZoomIncrement"/>
        public void ZoomOut()
        {
            if (this.CanZoomOut)
            {
                this.ZoomLevel -= this.zoomIncrement;
            }
        }

        /// <summary>
        /// Adjusts the zoom to show the entire image.
        /// </summary>
        public void ZoomToFit()
        {
            this.ZoomLevel = CalculateMinZoom();
        }

        /// <summary>
        /// This will load an image into the viewer using LoadLargeBitmap.  
        /// The property 'MaximumZoomLevel' will be used as the 
        /// "maximum resolution allowed" (prior to zooming).
        /// </summary>
        public bool LoadImage(string path)
        {
            bool result = false;

            // MaximumZoomLevel is truncated to an int before being passed as the load limit.
            Image img = Tools.LoadLargeBitmap(path, (int)this.MaximumZoomLevel);

            if (img != null)
            {
                // The image this replaces is released; the new one is the viewer's until replaced.
                if (this.image != null)
                {
                    this.image.Dispose();
                }
                this.ViewImage = img;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Order matters here: minZoom must be set before maxZoom is checked, and largestSource
        /// before smallestSource, because Calculate reads both.
        /// </summary>
        private void CalculateZoomLevels()
        {
            this.minZoom = CalculateMinZoom();

            // If the range would leave no room for even one step, the maximum is widened to 8
            // increments above the minimum. For example, a minimum of 1 with an increment of 0.25
            // gives a maximum of 3.
            if (this.minZoom + this.zoomIncrement >= this.maxZoom)
            {
                this.maxZoom = this.minZoom + this.zoomIncrement * 8;
            }

            if (this.ViewImage != null)
            {
                this.largestSource = new Size(this.ViewImage.Width, this.ViewImage.Height);
            }
            else
            {
                // With no image, largestSource falls back to the control size.
                this.largestSource = base.Size;
            }

            this.source.Size = this.largestSource;
            this.smallestSource = this.Calculate(this.maxZoom);

            this.ZoomLevel = this.minZoom;
        }

        /// <summary>
        /// This will determine the smallest zoom level that it requires to show the whole image.
        /// </summary>
        private double CalculateMinZoom()
        {
            // The fit zoom is the reciprocal of the worse axis ratio. For example, a 640x480 image
            // in a 320x320 control gives ratios of 2 and 1.5, so the zoom is 0.5.
            if (this.ViewImage != null)
            {
                double vertRatio = (double)this.ViewImage.Height / this.Height;
                double horzRatio = (double)this.ViewImage.Width / this.Width;

                double newMinZoom = 1 / Math.Max(vertRatio, horzRatio);

                if (this.ViewImage.Width > Width || this.ViewImage.Height > Height)
                {
                    // Prevent minZoom from being more than 100%
                    if (Math.Round(newMinZoom, ZOOM_PRECISION) >= Math.Round(1.0, ZOOM_PRECISION))
                    {
                        newMinZoom = 1;
                    }
                }

                return newMinZoom;
            }

            // With no image, 0 is returned.
            return 0;
        }

        private void CalculateMinSource()
        {
            this.smallestSource = this.Calculate(this.maxZoom);
        }

        /// <summary>
        /// Clamps the source size between smallestSource and largestSource, then keeps the source
        /// rectangle inside the image.
        /// </summary>
        private void ValidateSource()
        {
            if (this.ViewImage != null)
            {
                this.source.Width = Math.Max(this.smallestSource.Width, Math.Min(this.largestSource.Width, this.source.Width));
                this.source.Height = Math.Max(this.smallestSource.Height, Math.Min(this.largestSource.Height, this.source.Height));
                this.source.X = Math.Max(0, Math.Min(this.source.X, this.ViewImage.Width - this.source.Width));
                this.source.Y = Math.Max(0, Math.Min(this.source.Y, this.ViewImage.Height - this.source.Height));
            }
        }

        /// <summary>
        /// Source size shrinks in inverse proportion to zoom. For example, at twice minZoom the
        /// source is half of largestSource.
        /// </summary>
        private Size Calculate(double level)
        {
            return new Size(
                    (int)(this.largestSource.Width * (this.minZoom / level)),
                    (int)(this.largestSource.Height * (this.minZoom / level))
                );
        }

        private void UpdateZoom(double newLevel)
        {
            if (this.ViewImage != null)
            {
                newLevel = Math.Min(this.maxZoom, Math.Max(this.minZoom, newLevel));

                if (Math.Round(newLevel, ZOOM_PRECISION) != Math.Round(this.zoom, ZOOM_PRECISION))
                {
                    Size newSource = Calculate(newLevel);

                    destination.Size = new Size(
                       Math.Min((int)(this.ViewImage.Width * newLevel), base.Width),
                       Math.Min((int)(this.ViewImage.Height * newLevel), base.Height)
                       );

                    // When the scaled image is narrower than the control, it is centred and shown
                    // at full image width.
                    if (destination.Width < base.Width)
                    {
                        destination.X = (base.Width - destination.Width) / 2;
                        newSource.Width = this.ViewImage.Width;
                    }
                    else
                    {
                        destination.X = 0;
                    }

                    if (destination.Height < base.Height)
                    {
                        destination.Y = (base.Height - destination.Height) / 2;
                        newSource.Height = this.ViewImage.Height;
                    }
                    else
                    {
                        destination.Y = 0;
                    }

                    // When the image fills both axes, the source aspect ratio is matched to the
                    // control so the image is not stretched.
                    if (destination.Width >= base.Width && destination.Height >= base.Height)
                    {
                        destination.Location = new Point();

                        if (this.ViewImage.Width > this.ViewImage.Height)
                        {
                            newSource.Height = (int)((double)newSource.Width / base.Width * base.Height);
                        }
                        else
                        {
                            newSource.Width = (int)((double)newSource.Height / base.Height * base.Width);
                        }
                    }

                    // Shifts the source by half the size change so zooming stays centred on the
                    // current view.
                    Point delta = new Point((int)((source.Width - newSource.Width) / 2d), (int)((source.Height - newSource.Height) / 2d));

                    source.Size = newSource;
                    source.X += delta.X;
                    source.Y += delta.Y;

                    ValidateSource();

                    zoom = newLevel;

                    this.Invalidate();
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Do nothing, we will do this ourselves in OnPaint
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // DOUBLE BUFFER

            // make sure we don't have a null render area
            if (this.renderArea == null)
            {
                // The back buffer is created lazily at the current size; OnResize discards it so
                // the next paint rebuilds it.
                this.renderArea = new Bitmap(Width, Height);
            }

            // make sure that we have a graphics item to draw on our render area
            if (this.renderGraphics == null)
            {
                this.renderGraphics = Graphics.FromImage(this.renderArea);
            }

            // draw the back color
            if (destination.Width < Width || destination.Height < Height)
            {
                this.renderGraphics.Clear(BackColor);
            }

            // draw the image
            if (this.ViewImage != null)
            {
                this.renderGraphics.DrawImage(this.ViewImage, destination, source, GraphicsUnit.Pixel);
            }

            DrawAlphaChildern(this.renderGraphics);

            // copy to screen
            e.Graphics.DrawImage(this.renderArea, 0, 0);
        }

        /// <summary>
        /// Raises the Resize event.
        /// </summary>
        /// <param name="e">Event data that is raised along with the Resize event.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            
            // free old resources
            if (this.renderArea != null)
            {
                this.renderArea.Dispose();
                this.renderArea = null;
            }

            if (this.renderGraphics != null)
            {
                this.renderGraphics.Dispose();
                this.renderGraphics = null;
            }

            // Recalculation is marshalled onto the control's thread, and only once a handle
            // exists.
            if (this.Handle != IntPtr.Zero)
            {
                this.Invoke(new ThreadStart(
                delegate()
                {
                    this.CalculateZoomLevels();
                }));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            Point p = new Point(e.X, e.Y);

            // Leaving the client area ends the drag, just as a mouse-up would.
            if (!this.ClientRectangle.Contains(p))
            {
                this.OnMouseUp(e);
                return;
            }

            if (this.mouseDown && this.ZoomLevel != this.minZoom)
            {
                Point previousPosition = source.Location;

                // Screen drag is converted into source pixels, and the direction is inverted so
                // the image follows the finger.
                source.X += (int)((lastMousePosition.X - p.X) / (double)Width * source.Width);
                source.Y += (int)((lastMousePosition.Y - p.Y) / (double)Height * source.Height);

                this.lastMousePosition = p;
                
                this.ValidateSource();

                if (source.Location != previousPosition)
                {
                    this.Invalidate();
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            this.mouseDown = true;

            this.lastMousePosition = new Point(e.X, e.Y);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            
            this.mouseDown = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.ViewImage != null)
                {
                    // Setting ViewImage to null runs the reset path and raises CanZoomChanged
                    // before the handlers are cleared below.
                    this.ViewImage = null;
                }

                if (this.renderArea != null)
                {
                    this.renderArea.Dispose();
                    this.renderArea = null;
                }

                if (this.renderGraphics != null)
                {
                    this.renderGraphics.Dispose();
                    this.renderGraphics = null;
                }

                // Subscribers are released so they do not keep the control alive.
                this.CanZoomChanged = null;
            }

            base.Dispose(disposing);
        }
    }
}
