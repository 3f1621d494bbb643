using System;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using Intermec.Components.UI.AdvancedGraphics;

namespace Intermec.Components.UI
{
    /// <summary>
    /// A control that displays images in a grid pattern, or if the given amount of images 
    /// exceeds the rows*columns, in rectangles of that amount of rows*columns.
    /// Supports panning on a Touch enabled device and thread initialising and loading for image displaying.
    /// </summary>
    public class SelectThumbnail : AlphaControl, IMultiImageDisplay
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Intermec.Components.UI.SelectThumbnail"/> class.
        /// </summary>
        public SelectThumbnail()
        {
            // The gap between cells scales with the screen, for example 2 becomes 4 at scale 2.
            margin *= (int) Info.ScreenScale;
            popUpMenu = new ContextMenuSupport(this);
        }

        #region Properties
        #region Private Generics

        private List<Image> images = new List<Image>();
        private List<String> imageFiles = new List<string>();
        private int margin = 2;
        private int rows = 4;
        private int columns = 3;
        private Bitmap fullBitmap;
        // The background draws that have not ended; the buffer they draw into is not disposed.
        private int drawingThreads;
        // Held by a background draw throughout, and by a paint while it copies the buffer: under
        // Mono the drawing library frees the buffer's surface that another thread still reads.
        private readonly object surfaceLock = new object();
        private Point bitmapOffset = new Point();
        private Point ptMouseDown = new Point();
        private int lastCenteredIndex = -1;
        private Orientation scrollDirection = Orientation.Vertical;
        private ContextMenuSupport popUpMenu;
        private bool drag = false;
        private bool maintainAspectRatio = false;
        private bool layoutSuspended = false;
        private bool layoutPending = false;

        private Point Offset
        {
            get
            {
                return bitmapOffset;
            }
            set
            {
                // The centre index is captured before the offset moves, so
                // CheckIfCenterImageChanged compares the old centre against the new one.
                lastCenteredIndex = IndexOfCenterImage;
                bitmapOffset = value;
                CheckIfCenterImageChanged();
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs when one of the shown images is clicked. You get the index in the
        /// added images array of the image.
        /// </summary>
        public event EventHandler<ImageSelectedEventArgs> ImageSelected;

        /// <summary>
        /// Occurs when the center image changes because the image was panned.
        /// </summary>
        public event EventHandler<ImageSelectedEventArgs> CenterImageChanged;

        /// <summary>
        /// Occurs when the thread has started drawing.
        /// </summary>
        public event EventHandler StartedDrawing;

        /// <summary>
        /// Occurs when the thread has finished drawing.
        /// </summary>
        public event EventHandler FinishedDrawing;

        #endregion
        #region Public Properties
        /// <summary>
        /// Gets or sets the amount of rows in a image rectangle.
        /// </summary>
        /// <value>The rows.</value>
        public int Rows
        {
            get
            {
                return rows;
            }
            set
            {
                // Rows and columns are used as divisors in the layout and hit tests, so zero or
                // negative values are rejected.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException();
                if (rows != value)
                {
                    rows = value;
                    this.InvalidateBitmap();
                }
            }
        }

        /// <summary>
        /// Gets or sets the amount of columns in the image rectangle.
        /// </summary>
        /// <value>The columns.</value>
        public int Columns
        {
            get
            {
                return columns;
            }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException();
                if (columns != value)
                {
                    columns = value;
                    this.InvalidateBitmap();
                }
            }

        }

        /// <summary>
        /// Gets or sets the context menu.
        /// </summary>
        /// <value>The context menu or null.</value>
        public override ContextMenu ContextMenu
        {
            get
            {
                return base.ContextMenu;
            }
            set
            {
                base.ContextMenu = value;
            }
        }

        /// <summary>
        /// Gets the last selected index.
        /// </summary>
        public int LastSelectedIndex
        {
            get
            {
                return HitTestScreenPoint(ptMouseDown);
            }
        }

        /// <summary>
        /// Gets the index of the center image.
        /// </summary>
        public int IndexOfCenterImage
        {
            get
            {
                if (Info.GesturesSupported)
                    return HitTest(new Point(this.Width / 2, this.Height / 2));
                else
                    return HitTest(new Point(this.Width / 2, this.Height / 2));
            }
        }


        /// <summary>
        /// Gets or sets The direction in which new items are added to the full image.
        /// </summary>
        /// <remarks>
        /// For Vertical, the new items are added below the items before and for 
        /// Horizontal the items are added to the right. The main off screen buffer will 
        /// vertically/horizontally extend when needed. When images in a direction are 
        /// exceed the view size of the control it will be possible to view using the 
        /// Drag gesture.
        /// </remarks>
        /// <value>The direction of the scrolling (maximum scrolling).</value>
        public Orientation ScrollDirection
        {
            get
            {
                return scrollDirection;
            }
            set
            {
                if (value != scrollDirection)
                {
                    scrollDirection = value;
                    this.InvalidateBitmap();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to automatically maintain aspect ratio of the images. Note that changing this cause a repaint.
        /// </summary>
        /// <value>If you want to maintain aspect ratio of the added images.</value>
        public bool MaintainAspectRatio
        {
            get
            {
                return maintainAspectRatio;
            }
            set
            {
                if (maintainAspectRatio != value)
                {
                    maintainAspectRatio = value;
                    this.InvalidateBitmap();
                }
            }
        }

        /// <summary>
        /// Gets or sets the image files.
        /// </summary>
        public string[] ImageFiles
        {
            get
            {
                return imageFiles.ToArray();
            }
            set
            {
                // The array is copied into a new list, so later changes to the caller's array do
                // not affect the control.
                imageFiles = new List<string>(value);
                InvalidateBitmap();
            }
        }

        /// <summary>
        /// Gets or sets the fore color.
        /// </summary>
        public new System.Drawing.Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                if (base.ForeColor != value)
                {
                    base.ForeColor = value;
                    this.InvalidateBitmap();
                }
            }
        }

        /// <summary>
        /// Gets or sets the back color.
        /// </summary>
        public new System.Drawing.Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                if (base.BackColor != value)
                {
                    base.BackColor = value;
                    this.InvalidateBitmap();
                }
            }
        }
        #endregion
        #endregion

        #region Private Functions

        #region Images

        /// <summary>
        /// Gets the full size of the bitmap which all the images are on.
        /// </summary>
        /// <returns>Size of the buffer.</returns>
        private Size GetFullBitmapSize()
        {
            // Once the buffer exists its real size wins over the computed one. ValidatePosition
            // and the paint code therefore agree with what was actually drawn.
            if (fullBitmap != null)
                return fullBitmap.Size;
            else if (images.Count > rows * columns)
            {
                int height, full;
                if (ScrollDirection == Orientation.Vertical)
                {
                    // Vertical layout: one cell row per `columns` images, rounded up. With Height
                    // 320, rows 4 and columns 3, a cell is 80 high. Thirteen images need 5 rows,
                    // so the buffer is 400 + margin 2 = 402 high.
                    height = (int)((double)this.Height / (double)rows);
                    full = (int)((double)images.Count / (double)columns);
                    if (images.Count % columns != 0)
                        full++;
                    height *= full;
                    height += margin;
                    return new Size(this.Width, height);
                }
                else
                {
                    // Horizontal layout: whole pages of `Columns * Rows` cells side by side. With
                    // Width 240 and a 3x4 grid, a cell is 80 wide. Thirteen images need 2 pages,
                    // so the buffer is 80 * 3 * 2 + 2 = 482 wide.
                    int width = (int)((double)this.Width / (double)columns);
                    int amountNeeded = (images.Count / (Columns * Rows));
                    if (images.Count % (Columns * Rows) != 0)
                        amountNeeded++;
                    width *= Columns * amountNeeded;
                    width += margin;
                    return new Size(width, this.Height);
                }
            }
            else
                return new Size(this.Width, this.Height);
        }

        /// <summary>
        /// Creates the image, it is only actually created once each time a new image is added so that 
        /// it is not necessary to re draw all images.
        /// </summary>
        private void CreateImage()
        {
            // Drawing is skipped while layout is suspended, before the form is shown, or after
            // disposal. layoutPending records that work is owed, and ResumeLayout redraws
            // it.
            if (!layoutSuspended && this.TopLevelControl != null && this.TopLevelControl.Visible && !IsDisposed)
            {
                // Both events are raised on the calling thread. With files, FinishedDrawing fires
                // once ThreadedFileDraw returns, which can be before the background thread has
                // finished.
                if (StartedDrawing != null) StartedDrawing(this, new EventArgs());
                // The old buffer is released first so the new size is computed, not taken from the
                // stale bitmap in GetFullBitmapSize.
                if (fullBitmap != null)
                {
                    // A background draw may still draw into it; the collector frees it then.
                    if (drawingThreads == 0)
                        fullBitmap.Dispose();
                    fullBitmap = null;
                }
                if (imageFiles.Count > 0)
                    ThreadedFileDraw();
                else
                {
                    Size fullsize = GetFullBitmapSize();
                    // Keep the buffer at no more than 15 screens' worth of pixels. The oldest
                    // in-memory images are dropped from the front until it fits. The loop stops
                    // when no images are left or the size is zero, so it always ends.
                    while (((fullsize.Width * fullsize.Height) > (Screen.PrimaryScreen.Bounds.Width * Screen.PrimaryScreen.Bounds.Height * 15))
                        && fullsize.Width * fullsize.Height != 0)
                    {
                        if (images.Count <= 0)
                            break;
                        images.RemoveAt(0);
                        fullsize = GetFullBitmapSize();
                    }
                    fullBitmap = new Bitmap(fullsize.Width, fullsize.Height);
                    Graphics g = Graphics.FromImage(fullBitmap);
                    if (images.Count == 0) //draw empty control
                    {
                        g.Clear(this.BackColor);
                    }
                    else
                    {
                        g.Clear(this.ForeColor);
                        // Only when everything fits on one screen: the `Height % Rows` pixel strip
                        // left by integer cell heights is painted in the parent's colour, so it
                        // blends with the surroundings.
                        if (this.Height >= fullBitmap.Height && Parent != null && Parent.BackColor != BackColor)
                            g.FillRectangle(new SolidBrush(Parent.BackColor), new Rectangle(0, fullBitmap.Height - this.Height % Rows, fullBitmap.Width, this.Height % Rows));
                        // Each cell is an integer share of the control. toPaint is that cell inset
                        // by margin on the top and left, and by margin + 2 in size, which leaves
                        // the gaps that show ForeColor.
                        Size itemSize = new Size(this.Width / columns, this.Height / rows);
                        SolidBrush brush = new SolidBrush(this.BackColor);                        
                        Rectangle toPaint = new Rectangle(margin, margin, itemSize.Width - (margin + 2), itemSize.Height - (margin + 2));
                        int horizontalMovement = 0;
                        for (Int32 i = 0; i < images.Count; i++)
                        {
                            // Aspect mode paints the whole cell in BackColor first, so the bars
                            // around a letterboxed image are not ForeColor.
                            if (this.MaintainAspectRatio)
                            {
                                g.FillRectangle(brush, toPaint);
                                g.DrawImage(images[i], MaintainAspectResize(toPaint, images[i].Size), new Rectangle(0, 0, images[i].Width, images[i].Height), GraphicsUnit.Pixel);
                            }
                            else
                                g.DrawImage(images[i], toPaint, new Rectangle(0, 0, images[i].Width, images[i].Height), GraphicsUnit.Pixel);
                            // The position advances only between images, so after the loop toPaint
                            // still marks the last drawn cell for the fill code below.
                            if (i < images.Count - 1)
                            {
                                toPaint.Location = new Point(toPaint.X + itemSize.Width, toPaint.Y);
                                if (ScrollDirection == Orientation.Vertical)
                                {
                                    if (toPaint.Right > this.Width)
                                        toPaint.Location = new Point(margin, toPaint.Y + itemSize.Height);
                                }
                                else
                                {
                                    // The left edge of the current page. For i + 1 = 12 on a 3x4
                                    // grid, 240 wide, it is 1 * 240.
                                    horizontalMovement = (int)((double)(i + 1) / (double)(this.Columns * this.Rows)) * this.Width;
                                    if (toPaint.Right > this.Width + horizontalMovement)
                                        toPaint.Location = new Point(horizontalMovement + margin, toPaint.Y + itemSize.Height);
                                    // After a full page the next cell starts at the top-left of
                                    // the next page, overriding the row wrap above.
                                    if ((i + 1) % (this.Rows * this.Columns) == 0)
                                        toPaint.Location = new Point(horizontalMovement + margin, margin);
                                }
                            }
                        }
                        // Blanks the rest of a partial last row and everything below it to
                        // BackColor.
                        if (images.Count % this.Columns != 0)
                        {
                            Rectangle fillRemaining = new Rectangle(
                                                toPaint.Right + margin + 1,
                                                toPaint.Top - margin,
                                                fullBitmap.Width - (toPaint.Right + margin), fullBitmap.Height - (toPaint.Top - margin));
                            g.FillRectangle(new SolidBrush(this.BackColor), fillRemaining);
                        }
                        // Blanks the rows below the last one used when the images do not fill the
                        // screen's height.
                        if (toPaint.Bottom < this.Height)
                        {
                            Rectangle fillRemaining2 = new Rectangle(
                                                horizontalMovement,
                                                toPaint.Bottom + margin,
                                                fullBitmap.Width, fullBitmap.Height - (toPaint.Bottom + margin));
                            g.FillRectangle(new SolidBrush(this.BackColor), fillRemaining2);
                        }
                        g.Dispose();
                        g = null;
                    }
                }
                if (FinishedDrawing != null) FinishedDrawing(this, new EventArgs());
            }
            else
                this.layoutPending = true;
        }
        #region Threading

        private void ThreadedFileDraw()
        {
            DrawThumbnails();
            Interlocked.Increment(ref drawingThreads);
            new Thread(delegate() { try { lock (surfaceLock) DrawThumbnails(); } finally { Interlocked.Decrement(ref drawingThreads); } }) { IsBackground = true, Name = "Intermec.Components.UI.SelectThumbnail.DrawThumbnails" }.Start();
        }

        private void DrawThumbnails()
        {
            Size size;
            Color foreColor, backColor;
            GetSize sizeInvoker = delegate { return this.Size; };
            try
            {
                // This also runs on a background thread, so control properties are read through
                // Invoke on the UI thread.
                size = (Size)this.Invoke(sizeInvoker);
                GetColor fore = delegate { return this.ForeColor; };
                GetColor back = delegate { return this.BackColor; };
                foreColor = (Color)this.Invoke(fore);
                backColor = (Color)this.Invoke(back);
                for (int i = 0; i < imageFiles.Count; i++)
                {
                    string ext = Path.GetExtension(imageFiles[i]).ToUpper();
                    // An entry is removed only when its extension is not in SupportedImageFormats
                    // and the file exists. The i-- keeps the loop from skipping the entry that
                    // moves into this slot.
                    if (!SupportedImageFormats.Formats.Contains(ext) && File.Exists(imageFiles[i]))
                    {
                        imageFiles.Remove(imageFiles[i]);
                        i--;
                    }
                }
                Size fullsize;
                if (imageFiles.Count > rows * columns)
                {
                    int height, full;
                    if (ScrollDirection == Orientation.Vertical)
                    {
                        height = (int)((double)size.Height / (double)rows);
                        full = (int)((double)imageFiles.Count / (double)columns);
                        if (imageFiles.Count % columns != 0)
                            full++;
                        height *= full;
                        height += margin;
                        fullsize = new Size(size.Width, height);
                    }
                    else
                    {
                        int width = (int)((double)size.Width / (double)columns);
                        int amountNeeded = (imageFiles.Count / (Columns * Rows));
                        if (imageFiles.Count % (Columns * Rows) != 0)
                            amountNeeded++;
                        width *= Columns * amountNeeded;
                        width += margin;
                        fullsize = new Size(width, size.Height);
                    }
                }
                else
                    fullsize = new Size(size.Width, size.Height);
                // An existing buffer is drawn over, not cleared. The background is cleared only
                // for a freshly created bitmap.
                bool redrawBG = false;
                if (this.fullBitmap == null)
                {
                    fullBitmap = new Bitmap(fullsize.Width, fullsize.Height);
                    redrawBG = true;
                }
                Bitmap buffer = fullBitmap;
                Graphics g = Graphics.FromImage(buffer);
                if (imageFiles.Count == 0) //draw empty control
                {
                    if (redrawBG)
                        g.Clear(backColor);
                }
                else
                {
                    if (redrawBG)
                        g.Clear(foreColor);
                    if (size.Height >= buffer.Height) // fix cropped images
                    {
                        GetControl parent = delegate { return this.Parent; };
                        if ((Control)this.Invoke(parent) != null)
                        {
                            GetColor parBack = delegate { return this.Parent.BackColor; };
                            if ((Color)this.Invoke(parBack) != backColor)
                                g.FillRectangle(new SolidBrush((Color)this.Invoke(new GetColor(delegate { return this.Parent.BackColor; }))),
                                    new Rectangle(0, buffer.Height - size.Height % Rows, buffer.Width, size.Height % Rows));
                        }
                    }
                    Size itemSize = new Size(size.Width / columns, size.Height / rows);
                    SolidBrush brush = new SolidBrush(backColor);
                    Rectangle toPaint = new Rectangle(margin, margin, itemSize.Width - (margin + 2), itemSize.Height - (margin + 2));
                    int horizontalMovement = 0;
                    Image img = null;
                    for (int i = 0; i < imageFiles.Count && !IsDisposed; i++)
                    {
                            try
                            {
                                // Files are decoded and drawn only off the UI thread. On the UI
                                // thread each cell gets just a BackColor placeholder, so the
                                // calling thread is not blocked by file loading.
                                if (InvokeRequired)
                                {
                                    // Loads the file scaled to the cell's inner size, so a large
                                    // photo never has to be held at full resolution.
                                    img = Tools.LoadLargeBitmap(imageFiles[i], toPaint.Width, toPaint.Height,0, MaintainAspectRatio);
                                    if (this.MaintainAspectRatio)
                                    {
                                        g.FillRectangle(brush, toPaint);
                                        Rectangle newLoc = MaintainAspectResize(toPaint, img.Size);
                                        g.DrawImage(img, newLoc, new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                                    }
                                    else
                                        g.DrawImage(img, toPaint, new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                                    // Repaints every `Rows` images so thumbnails appear
                                    // progressively while the thread works.
                                    if (i > 0 && i % this.Rows == 0)
                                        Invalidate();
                                }
                                else
                                    g.FillRectangle(brush, toPaint);

                            }
                            catch (ThreadAbortException e)
                            {
                                throw e;
                            }
                            catch { }
                            finally
                            {
                                // Each loaded thumbnail is freed right after it is drawn, so at
                                // most one decoded file is held at a time.
                                if (img != null)
                                {
                                    img.Dispose();
                                    img = null;
                                }
                                // The next cell is taken even when this file failed to load, so
                                // each thumbnail stays in the cell its index hit-tests to.
                                if (i < imageFiles.Count - 1)
                                {
                                    toPaint.Location = new Point(toPaint.X + itemSize.Width, toPaint.Y);
                                    if (ScrollDirection == Orientation.Vertical)
                                    {
                                        if (toPaint.Right > size.Width)
                                            toPaint.Location = new Point(margin, toPaint.Y + itemSize.Height);
                                    }
                                    else
                                    {
                                        // Same page arithmetic as the in-memory drawing, so
                                        // HitTest and ReverseHitTest apply to file-based grids
                                        // too.
                                        horizontalMovement = (int)((double)(i + 1) / (double)(this.Columns * this.Rows)) * size.Width;
                                        if (toPaint.Right > size.Width + horizontalMovement)
                                            toPaint.Location = new Point(horizontalMovement + margin, toPaint.Y + itemSize.Height);
                                        if ((i + 1) % (this.Rows * this.Columns) == 0)
                                            toPaint.Location = new Point(horizontalMovement + margin, margin);
                                    }
                                }
                            }
                    }
                    Invalidate();
                    if (imageFiles.Count % this.Columns != 0)
                    {
                        Rectangle fillRemaining = new Rectangle(
                                            toPaint.Right + margin + 1,
                                            toPaint.Top - margin,
                                            buffer.Width - (toPaint.Right + margin),
                                            buffer.Height - (toPaint.Top - margin));
                        g.FillRectangle(new SolidBrush(backColor), fillRemaining);
                    }
                    if (toPaint.Bottom < size.Height)
                    {
                        Rectangle fillRemaining2 = new Rectangle(
                                            horizontalMovement,
                                            toPaint.Bottom + margin,
                                            buffer.Width, buffer.Height - (toPaint.Bottom + margin));
                        g.FillRectangle(new SolidBrush(backColor), fillRemaining2);
                    }
                }
                g.Dispose();
                g = null;
                GC.KeepAlive(buffer);
            }
            catch (ThreadAbortException) { }
            catch (ObjectDisposedException) { }
        }
        #endregion
        #endregion

        #region Not used for gesture
        /// <summary>
        /// Hit test used to find the index in the added image list for the 
        /// image being clicked on.
        /// </summary>
        /// <param name="pt">The pt.</param>
        /// <returns>the index hit</returns>
        private Int32 HitTest(Point pt)
        {
            Int32 i = -1;
            // ValidatePosition keeps the offset at zero or below, so its absolute value shifts the
            // client point into buffer coordinates.
            pt = new Point(pt.X + Math.Abs(Offset.X), pt.Y + Math.Abs(Offset.Y));
            if (ScrollDirection == Orientation.Vertical)
            {
                // Example: cells 80x80, margin 2, point (100, 170) with no offset gives column 98
                // / 80 = 1 and row 168 / 80 = 2, so index 2 * 3 + 1 = 7.
                i = (pt.X - margin) / (this.Width / Columns);
                i += (int)((double)(pt.Y - margin) / (double)(this.Height / Rows)) * Columns;
            }
            else
            {
                // Horizontal layout: every full control width of buffer is one page of `Columns *
                // Rows` indexes. The column within a page comes from the remainder.
                i = ((pt.X - margin) / this.Width) * (this.Columns * this.Rows);
                i += ((pt.X - margin) % this.Width) / (this.Width / this.Columns);
                i += (int)((double)(pt.Y - margin) / (double)(this.Height / Rows)) * Columns;
            }
            return i;
        }

        /// <summary>
        /// ReverseHitTest is used to find the rectangle from the index saved in the images.
        /// </summary>
        /// <param name="index">Image index.</param>
        /// <returns>The Rectangle in which the image is showed.</returns>
        private Rectangle ReverseHitTest(int index)
        {
            Point offset = Offset;
            Rectangle rect = new Rectangle();
            // Cell size uses integer division, so up to `Columns - 1` and `Rows - 1` pixels are
            // left unused at the right and bottom.
            rect.Size = new Size(this.Width / this.Columns, this.Height / this.Rows);
            if (ScrollDirection == Orientation.Vertical)
            {
                rect.X = (rect.Width * (index % Columns));
                rect.Y = (rect.Height * (index / Columns));
            }
            else
            {
                // Inverse of the horizontal HitTest. Index 13 on a 3x4 grid, 240 wide, gives X =
                // 80 * 1 + 1 * 240 = 320 and Y = 80 * (1 / 3) = 0.
                rect.X = rect.Width * (index % Columns) + (index / (Columns * Rows)) * this.Width;
                rect.Y = rect.Height * ((index % (Columns * Rows)) / Columns);
            }

            return rect;
        }

        /// <summary>
        /// HitTest on a point in the screens coordinate space.
        /// </summary>
        /// <param name="pt">A System.Drawing.Point that represents the screen location to test.</param>
        /// <returns>The index of the image on the screen.</returns>
        private Int32 HitTestScreenPoint(Point pt)
        {
            return HitTest(this.PointToClient(pt));
        }
        #endregion

        #region Gesture part 

        /// <summary>
        /// Validates the position and, move the view on the fullBitmap back to the point where images exists,
        /// At both top/left and bottom/right.
        /// </summary>
        private void ValidatePosition()
        {
            // Goes through the Offset setter, so a clamp that moves the centre image can raise
            // CenterImageChanged.
            Offset = ValidatePosition(Offset);
        }

        /// <summary>
        /// Validates the position and, move the view on the fullBitmap back to the point where images exists,
        /// At both top/left and bottom/right.
        /// </summary>
        private Point ValidatePosition(Point input)
        {
            // Clamps the offset so the view never shows space before the first cell or past the
            // end of the buffer.
            if (ScrollDirection == Orientation.Vertical)
            {
                input.X = 0;
                input.Y = Math.Min(0, input.Y);
                // Example: buffer 402 high, control 320, Y = -100. Then -100 + 402 = 302 < 320, so
                // Y becomes -100 - (302 - 320) = -82, which is -(402 - 320).
                if (input.Y + GetFullBitmapSize().Height < this.Height)
                    input.Y = input.Y - ((input.Y + GetFullBitmapSize().Height) - this.Height);
            }
            else
            {
                input.Y = 0;
                input.X = Math.Min(0, input.X);
                if (input.X + GetFullBitmapSize().Width < this.Width)
                    input.X = input.X - ((input.X + GetFullBitmapSize().Width) - this.Width);
            }
            return input;
        }

        /// <summary>
        /// Invalidates the bitmap. 
        /// </summary>
        private void InvalidateBitmap()
        {

            // While layout is suspended the buffer is kept, and the rebuild is recorded as
            // pending.
            if (!layoutSuspended)
            {
                if (fullBitmap != null)
                {
                    // A background draw may still draw into it; the collector frees it then.
                    if (drawingThreads == 0)
                        fullBitmap.Dispose();
                    fullBitmap = null;
                }
                Invalidate();

            }
            else
                layoutPending = true;
        }

        /// <summary>
        /// Makes the rect fit in the target rect with aspects maintained. Fitting is done in the middle.
        /// </summary>
        /// <param name="target">The target rectangle.</param>
        /// <param name="size">The size to be fitted in the target.</param>
        /// <returns>Rectangle with same aspects as the target, if the rect already had. It will just be returned un-modified.</returns>
        private Rectangle MaintainAspectResize(Rectangle target, Size size)
        {
            // When aspect ratios already match, the target is returned unchanged.
            if ((float)target.Width / (float)target.Height == (float)size.Width / (float)size.Height)
                return target;

            Size targetSize = target.Size;
            // The image is relatively taller than the target, so it fills the height and is
            // centred horizontally.
            if ((float)size.Width / (float)size.Height < (float)target.Width / (float)target.Height)
            {
                target.Width = (int)(((float)targetSize.Height / (float)size.Height) * size.Width);
                target.X += (targetSize.Width - target.Width) / 2;
            }
            else
            {
                target.Height = (int)(((float)targetSize.Width / (float)size.Width) * size.Height);
                target.Y += (targetSize.Height - target.Height) / 2;

            }
            return target;
        }

        /// <summary>
        /// OnPaint covers the whole client area from the buffer, so erasing first would only add
        /// flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //Do not draw background.
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The buffer is built lazily on the first paint after an invalidation. The offset is
            // then re-clamped because the buffer size may have changed.
            if (fullBitmap == null)
            {
                CreateImage();
                ValidatePosition();
            }
            // Nothing is drawn before the form is shown (CreateImage skips it); the desktop paints
            // a control of a form never shown when it is invalidated.
            if (fullBitmap == null)
                return;
            // While a background draw holds the buffer the paint comes again.
            if (!Monitor.TryEnter(surfaceLock, 50))
            {
                Invalidate();
                return;
            }
            try
            {
                if (!HasAlphaChildern)
                    e.Graphics.DrawImage(fullBitmap, 0, 0, new Rectangle(-bitmapOffset.X, -bitmapOffset.Y, this.Width, this.Height), GraphicsUnit.Pixel);
                else
                {
                    // With alpha children the frame is composed in an off-screen bitmap first, so
                    // children are blended over the thumbnails before one blit to the screen.
                    Bitmap b = new Bitmap(Width, Height);
                    Graphics g = Graphics.FromImage(b);
                    g.DrawImage(fullBitmap, 0, 0, new Rectangle(-bitmapOffset.X, -bitmapOffset.Y, this.Width, this.Height), GraphicsUnit.Pixel);
                    DrawAlphaChildern(g);
                    e.Graphics.DrawImage(b, 0, 0);
                    g.Dispose();
                    g = null;
                    b.Dispose();
                    b = null;
                }
            }
            finally
            {
                Monitor.Exit(surfaceLock);
            }
        }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            Int32 index = HitTest(new Point(e.X, e.Y));
            lastCenteredIndex = IndexOfCenterImage;
            // Stored in screen coordinates so later moves can be compared even after the content
            // has panned under the finger.
            ptMouseDown = this.PointToScreen(new Point(e.X, e.Y));
            drag = false;
            // The context menu opens only over an index that has an in-memory image.
            if (images.Count > index && ContextMenu != null)
                popUpMenu.Show(new Point(e.X, e.Y));
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point ptMouseForm = this.PointToScreen(new Point(e.X, e.Y));
            // Pans by the finger's movement since the last event. The second assignment clamps the
            // result to the buffer.
            Offset = new Point(Offset.X + ptMouseForm.X - ptMouseDown.X, Offset.Y + ptMouseForm.Y - ptMouseDown.Y);
            Offset = ValidatePosition(Offset);
            Invalidate();

            Point ptLast = this.PointToScreen(new Point(e.X, e.Y));
            // A move of more than 4 pixels on either axis between events counts as a drag, which
            // suppresses the click on release.
            if (!popUpMenu.AbortClick)
                if (Math.Abs(ptLast.Y - ptMouseDown.Y) > 4 || Math.Abs(ptLast.X - ptMouseDown.X) > 4)
                    drag = true;
            // ptMouseDown is updated to the latest point, so on release it holds where the finger
            // was last, and LastSelectedIndex hit-tests that point.
            ptMouseDown = this.PointToScreen(new Point(e.X, e.Y));
            base.OnMouseMove(e);
            CheckIfCenterImageChanged();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            CheckIfCenterImageChanged();
        }

        protected override void OnClick(EventArgs e)
        {
            // A tap that did not drag selects the image under the finger. With the context menu
            // aborting the click, only the base click is raised.
            if (!popUpMenu.AbortClick && !drag)
            {
                Int32 clickdown = HitTestScreenPoint(ptMouseDown);
                OnImageSelected(clickdown);
            }
            else if (!drag)
                base.OnClick(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The grid depends on the control size, so the buffer is rebuilt. The previously
            // centred image is then re-centred.
            this.InvalidateBitmap();
            //Do not let CenterImageChanged get called.
            EventHandler<ImageSelectedEventArgs> oldCenter = CenterImageChanged;
            // The handler is detached during the refocus, so a resize alone never raises
            // CenterImageChanged.
            CenterImageChanged = null;
            Focus(lastCenteredIndex);
            CenterImageChanged = oldCenter;
        }

        /// <summary>
        /// Called when [image clicked].
        /// </summary>
        /// <param name="index">The index.</param>
        protected virtual void OnImageSelected(Int32 index)
        {
            // In-memory images take precedence. Beyond them, a file-based index is reported with a
            // null image.
            if (ImageSelected != null)
                if (images.Count > index)
                    ImageSelected(this, new ImageSelectedEventArgs(this.images[index], index));
                else if (imageFiles.Count > index)
                    ImageSelected(this, new ImageSelectedEventArgs(null, index));

        }

        /// <summary>
        /// Called when [center image change].
        /// </summary>
        private void CheckIfCenterImageChanged()
        {
            if (CenterImageChanged != null && lastCenteredIndex != IndexOfCenterImage)
                OnCenterImageChanged();
        }

        protected virtual void OnCenterImageChanged()
        {
            int newIndex = IndexOfCenterImage;
            lastCenteredIndex = newIndex;
            // The event is raised only for indexes within the in-memory images. lastCenteredIndex
            // is updated either way.
            if (images.Count > newIndex && CenterImageChanged != null)
                CenterImageChanged(this, new ImageSelectedEventArgs(images[newIndex], newIndex));
        }
        #endregion
        #endregion

        #region Public Functions

        /// <summary>
        /// Forces the control to create the image. If a image with the index do not exists an empty image with correct size will be created.
        /// </summary>
        public void Draw()
        {
            if (fullBitmap == null)
                CreateImage();
        }

        /// <summary>
        /// Temporarily suspends the layout logic for the control.
        /// </summary>
        public new void SuspendLayout()
        {
            // The flag blocks rebuilds in InvalidateBitmap and CreateImage until layout resumes.
            layoutSuspended = true;
            base.SuspendLayout();
            
        }

        /// <summary>
        /// Resumes usual layout logic, optionally forcing an immediate layout of pending layout requests.
        /// </summary>
        public new void ResumeLayout()
        {
            if (Info.DesignTime)
            {
                base.ResumeLayout();
                return;
            }
            layoutSuspended = false;
            // Work skipped by CreateImage while suspended is done now, as ResumeLayout(bool) does.
            if (layoutPending)
            {
                layoutPending = false;
                CreateImage();
            }
            base.ResumeLayout();
			CheckIfCenterImageChanged();
        }


        /// <summary>
        /// Resumes usual layout logic, optionally forcing an immediate layout of pending layout requests.
        /// </summary>
        /// <param name="performLayout">true to execute pending layout requests; otherwise, false.</param>
        public new void ResumeLayout(bool performLayout)
        {
            if (Info.DesignTime)
            {
                base.ResumeLayout(performLayout);
                return;
            }
            layoutSuspended = false;
            // Work skipped by CreateImage while suspended is done now, before the base layout
            // runs.
            if (layoutPending)
            {
                layoutPending = false;
                CreateImage();
            }
            base.ResumeLayout(performLayout);
            CheckIfCenterImageChanged();
        }

        /// <summary>
        /// Manually invalidates (Invoke Safe).
        /// </summary>
        public new void Invalidate()
        {
            // Invalidate may be called from the drawing thread, so the call is marshalled onto the
            // UI thread.
            if (InvokeRequired)
            {
                this.Invoke(new ThreadStart(Invalidate));
                return;
            }
            base.Invalidate();
        }

        /// <summary>
        /// Disposes the control and clears the added images.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> disposes of the control.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the buffer is freed here. The added images are not disposed by this method.
            if (fullBitmap != null)
            {
                if (drawingThreads == 0)
                    fullBitmap.Dispose();
                fullBitmap = null;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region IMultiImageDisplay Members

        /// <summary>
        /// Gets all of the added images.
        /// </summary>
        public Image[] Images
        {
            get { return images.ToArray(); }
        }

        /// <summary>
        /// Gets the amount of images added.
        /// </summary>
        public int Count
        {
            get { return images.Count; }
        }

        /// <summary>
        /// Adds the given image
        /// </summary>
        /// <param name="img">The image to add.</param>
        public void AddImage(Image img)
        {
            // Adding marks the buffer stale. The redraw happens on the next paint, not here.
            images.Add(img);
            InvalidateBitmap();
        }


        /// <summary>
        /// Adds the image from the file corresponding to the given path.
        /// </summary>
        /// <param name="path">The path to the image.</param>
        public void AddImage(string path)
        {
            imageFiles.Add(path);
            InvalidateBitmap();
        }

        /// <summary>
        /// Adds the given images.
        /// </summary>
        /// <param name="images">The images to add.</param>
        public void AddImages(IEnumerable<Image> images)
        {
            this.images.AddRange(images);
            InvalidateBitmap();
        }

        /// <summary>
        /// Removes the specified image.
        /// </summary>
        /// <param name="img">The image to remove.</param>
        public void RemoveImage(Image img)
        {
            images.Remove(img);
            InvalidateBitmap();
        }

        /// <summary>
        /// Removes the image corresponding to the given path
        /// </summary>
        /// <param name="path">The path.</param>
        public void RemoveImage(string path)
        {
            imageFiles.Remove(path);
            InvalidateBitmap();
        }

        /// <summary>
        /// Removes the specified images.
        /// </summary>
        /// <param name="images">The images to remove.</param>
        public void RemoveImages(IEnumerable<Image> images)
        {
            foreach (Image img in images)
                this.images.Remove(img);
            InvalidateBitmap();
        }

        /// <summary>
        /// Clears.
        /// </summary>
        public void Clear()
        {
            images.Clear();
            imageFiles.Clear();
            InvalidateBitmap();
        }

        /// <summary>
        /// Focuses at the image.
        /// </summary>
        /// <param name="img">The image to focus on.</param>
        public void Focus(Image img)
        {
            Focus(images.IndexOf(img));
        }

        /// <summary>
        /// Focuses at the specified index.
        /// </summary>
        /// <param name="index">The index of the image in the added images array.</param>
        public void Focus(int index)
        {
            // Out-of-range and negative indexes, including -1 from IndexOf, are ignored.
            if (index < images.Count || index < imageFiles.Count)
            {
                if (index >= 0)
                {
                    Point newOffset = Offset;
                    lastCenteredIndex = IndexOfCenterImage;
                    Rectangle newLoc = ReverseHitTest(index);
                    // Centres the cell. An 80x80 cell at Y 160 in a 320-high control gives Y
                    // offset -160 + 120 = -40, before clamping.
                    newOffset.X = -newLoc.X + (this.Width - newLoc.Width) / 2;
                    newOffset.Y = -newLoc.Y + (this.Height - newLoc.Height) / 2;
                    // The offset is assigned only when it actually changes, so the setter does not
                    // re-check the centre needlessly.
                    if (Offset != ValidatePosition(newOffset))
                        Offset = ValidatePosition(newOffset);
                    Invalidate();
                    CheckIfCenterImageChanged();
                }
            }

        }

        #endregion

        #region Invoke 

        private delegate Size GetSize();
        private Size GetSizeInvokeSafe()
        {
            return Size;
        }

        private delegate Color GetColor();
        private Color GetForeColorInvokeSafe()
        {
            return ForeColor;
        }

        private Color GetBackColorInvokeSafe()
        {
            return BackColor;
        }

        private delegate Control GetControl();
        private Control GetParentInvokeSafe()
        {
            return Parent;
        }

        private Color GetParentBackColorInvokeSafe()
        {
            return Parent.BackColor;
        }

        private Color GetParentBackColor2InvokeSafe()
        {
            return Parent.BackColor;
        }

        #endregion
    }
}
