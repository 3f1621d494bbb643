using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace Intermec.Components.UI
{
    /// <summary>
    /// This control allows users to view an Image and zoom in/out. It is based off ImageViewer,
    /// with buttons to be used if navigation is required on devices that do not have mouse buttons
    /// and/or scroll wheel
    /// </summary>
    /// <seealso cref="ImageViewer"/>
    public class ImageViewerWithButtons : ImageViewer
    {
        /// <summary>
        /// Raised when a button on the control is pressed
        /// </summary>
        public event IndexedEventHandler ButtonClick;

        private List<ImageButton> buttonList = new List<ImageButton>();

        private Size buttonSize = new Size();

        private int zoomInIndex = -1;

        private int zoomOutIndex = -1;

        /// <summary>
        /// Create new ImageViewerWithButtons
        /// </summary>
        public ImageViewerWithButtons()
        {
            // Creates the five default buttons before the event is wired, so the handler never
            // sees an empty list.
            this.ButtonCount = 5;

            //zoom in and out buttons correct themselves if user zooms using mouse, etc.
            this.CanZoomChanged += new EventHandler(ImageViewerWithButtons_CanZoomChanged);
        }

        /// <summary>
        /// Gets or sets the current Image on all of the buttons for this control.
        /// </summary>
        public Image ButtonUpImage
        {
            // Reads from button 0 only, so it throws when ButtonCount is 0.
            get
            {
                return this.buttonList[0].Button_Up;
            }
            set
            {
                for (int x = 0; x < this.buttonList.Count; x++)
                {
                    this.buttonList[x].Button_Up = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the current Image on all of the buttons for this control.
        /// </summary>
        public Image ButtonDownImage
        {
            get
            {
                return this.buttonList[0].Button_Down;
            }
            set
            {
                for (int x = 0; x < this.buttonList.Count; x++)
                {
                    this.buttonList[x].Button_Down = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of this control.
        /// </summary>
        public Size Size
        {
            // This hides base.Size rather than overriding it, so button layout is only updated
            // when the property is set through this type.
            get
            {
                return base.Size;
            }
            set
            {
                if (base.Size != value)
                {
                    base.Size = value;
                    UpdateButtonPositions();
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the buttons (all buttons are the same size).
        /// </summary>
        public Size ButtonSize
        {
            get
            {
                return this.buttonSize;
            }
            set
            {
                if (value != this.buttonSize)
                {
                    this.buttonSize = value;

                    // On high-resolution screens the given size is multiplied by ScreenScale
                    // truncated to an int, so a scale of 1.5 leaves it unchanged.
                    if (Info.HighResScreen)
                    {
                        this.buttonSize.Width *= (int)Info.ScreenScale;
                        this.buttonSize.Height *= (int)Info.ScreenScale;
                    }

                    for (int x = 0; x < this.buttonList.Count; x++)
                    {
                        this.buttonList[x].Size = this.buttonSize;
                    }

                    UpdateButtonPositions();
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of buttons to be displayed below the image.
        /// </summary>
        public int ButtonCount
        {
            get
            {
                return this.buttonList.Count;
            }

            // Any change of count rebuilds every button, so images, visibility and enabled state
            // set on earlier buttons are lost.
            set
            {
                if (this.buttonList.Count != value)
                {
                    // remove / dispose existing buttons
                    for (int x = this.buttonList.Count - 1; x >= 0; x-- )
                    {
                        this.buttonList[x].Click -= new EventHandler(imgButton_Click);
                        base.Controls.Remove(this.buttonList[x]);
                        this.buttonList[x].Dispose();
                        this.buttonList.RemoveAt(x);
                    }

                    //create new buttons
                    for (int x = 0; x < value; x++)
                    {
                        ImageButton imgButton = new ImageButton();

                        // The new buttons stay hidden until the caller calls SetVisible, because
                        // UpdateButtonPositions only moves them and does not show them.
                        imgButton.Visible = false; // set to invisible, until we position it correctly.
                        imgButton.Size = this.buttonSize;
                        imgButton.Click += new EventHandler(imgButton_Click);
                        base.Controls.Add(imgButton);

                        this.buttonList.Add(imgButton);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets what button index will trigger zooming in.
        /// </summary>
        public int ZoomInButtonIndex
        {
            get
            {
                return zoomInIndex;
            }
            set
            {
                zoomInIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets what button index will trigger zooming out.
        /// </summary>
        public int ZoomOutButtonIndex
        {
            get
            {
                return zoomOutIndex;
            }
            set
            {
                zoomOutIndex = value;
            }
        }

        /// <summary>
        /// Sets the button image of a button to the specified byte data.
        /// </summary>
        /// <param name="index">Button index, 0 based</param>
        /// <param name="imgData">Button image data</param>
        public void SetAlphaButtonImage(int index, byte[] imgData)
        {
            this.buttonList[index].SetAlphaButtonImage(imgData);
        }

        /// <summary>
        /// Sets the button image of all the buttons to the specified byte data
        /// </summary>
        /// <param name="imgData">Image data</param>
        public void SetAlphaButtonImages(byte[] imgData)
        {
            for (int x = 0; x < this.buttonList.Count; x++)
            {
                this.buttonList[x].SetAlphaButtonImage(imgData);
            }
        }

        /// <summary>
        /// Sets the button selected image of a button to the specified byte data.
        /// </summary>
        /// <param name="index">Button index, 0 based</param>
        /// <param name="imgData">Button image data</param>
        public void SetAlphaButtonSelectedImage(int index, byte[] imgData)
        {
            this.buttonList[index].SetAlphaButtonSelectedImage(imgData);
        }

        /// <summary>
        /// Sets the button selected image of all the buttons to the specified byte data.
        /// </summary>
        /// <param name="imgData">Image data</param>
        public void SetAlphaButtonSelectedImages(byte[] imgData)
        {
            for (int x = 0; x < this.buttonList.Count; x++)
            {
                this.buttonList[x].SetAlphaButtonSelectedImage(imgData);
            }
        }

        /// <summary>
        /// Sets the icon image of a button to the specified byte data. If
        /// the image is large, consider using the overload taking an AlphaImage.
        /// </summary>
        /// <param name="index">Button index, 0 based</param>
        /// <param name="imgData">Icon image data</param>
        public void SetAlphaIconImage(int index, byte[] imgData)
        {
            this.buttonList[index].SetAlphaIconImage(imgData);
        }

        /// <summary>
        /// Sets the icon image of a button to the specified AlphaImage
        /// </summary>
        /// <param name="index">Button index, 0 based</param>
        /// <param name="img">AlphaImage for the icon</param>
        public void SetAlphaIconImage(int index, AlphaImage img)
        {
            // This assigns the AlphaImage directly, avoiding a decode of byte data for large
            // images.
            this.buttonList[index]._alphaIcon = img;
        }

        /// <summary>
        /// Sets the icon selected image of a button to the specified byte data. If
        /// the image is large, consider using the overload taking an AlphaImage.
        /// </summary>
        /// <param name="index">Button index, 0 based</param>
        /// <param name="imgData">Icon image data</param>
        public void SetAlphaSelectedIconImage(int index, byte[] imgData)
        {
            this.buttonList[index].SetAlphaSelectedIconImage(imgData);
        }

        /// <summary>
        /// Sets the icon selected of a button to the specified AlphaImage
        /// </summary>
        /// <param name="index">Button index, 0 based</param>
        /// <param name="image">AlphaImage for the icon</param>
        public void SetAlphaSelectedIconImage(int index, AlphaImage image)
        {
            this.buttonList[index]._alphaSelectedIcon = image;
        }

        /// <summary>
        /// Sets the icon disabled image of a button to the specified byte data.
        /// </summary>
        /// <param name="index">Button index, 0 based</param>
        /// <param name="imgData">Icon image data</param>
        public void SetAlphaDisabledIconImage(int index, byte[] imgData)
        {
            this.buttonList[index].SetAlphaDisabledIconImage(imgData);
        }

        /// <summary>
        /// Sets the visiblity of a button
        /// </summary>
        /// <param name="index">Button index, 0 based</param>
        /// <param name="value">Visible or not</param>
        public void SetVisible(int index, bool value)
        {
            this.buttonList[index].Visible = value;
        }

        /// <summary>
        /// Gets the visiblity of a button
        /// </summary>
        /// <param name="index">Button index, 0 based</param>
        /// <returns>Visiblity of the button</returns>
        public bool GetVisible(int index)
        {
            return this.buttonList[index].Visible;
        }

        /// <summary>
        /// Sets the enabled property of a button
        /// </summary>
        /// <param name="index">Button index, 0 based</param>
        /// <param name="value">Enabled or not</param>
        public void SetEnabled(int index, bool value)
        {
            this.buttonList[index].Enabled = value;
        }

        /// <summary>
        /// Gets the enabled property of a button
        /// </summary>
        /// <param name="index">Button index, 0 based</param>
        /// <returns>Enabled or not</returns>
        public bool GetEnabled(int index)
        {
            return this.buttonList[index].Enabled;
        }

        /// <summary>
        /// Raises the Resize event.
        /// </summary>
        /// <param name="e">Event data that is raised along with the Resize event.</param>
        /// <seealso cref="UpdateButtonPositions"/>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // BeginInvoke defers the layout until after the resize finishes.
            this.BeginInvoke(new ThreadStart(this.UpdateButtonPositions));
        }

        private void UpdateButtonPositions()
        {
            if (InvokeRequired)
            {
                Invoke(new ThreadStart(UpdateButtonPositions));
            }
            else
            {
                // Reads button 0, so at least one button must exist.
                Size buttonSize = this.buttonList[0].Size;

                // Buttons are spaced evenly, with count + 1 equal gaps. For example, a width of
                // 240 with 5 buttons of 32 gives a gap of (240 - 160) / 6 = 13.
                int leftMargin = (int)((Width - (buttonSize.Width * this.buttonList.Count)) / ((double)this.buttonList.Count + 1));

                // The bottom gap is 5 px scaled by ScreenScale, capped at the side gap.
                Point currPoint = new Point(leftMargin, this.Height - (int)Math.Min((Info.ScreenScale * 5), leftMargin) - buttonSize.Height);

                for (int x = 0; x < this.buttonList.Count; x++)
                {
                    this.buttonList[x].Location = currPoint;

                    currPoint.X += buttonSize.Width + leftMargin;
                }
            }
        }

        private void imgButton_Click(object sender, EventArgs e)
        {
            int btnIndex = this.buttonList.IndexOf((ImageButton)sender);

            // Zoom buttons act before ButtonClick is raised, so handlers already see the new zoom
            // level.
            if (btnIndex == this.ZoomInButtonIndex)
            {
                this.ZoomIn();
            }
            else if (btnIndex == this.ZoomOutButtonIndex)
            {
                this.ZoomOut();
            }

            if (this.ButtonClick != null)
            {
                this.ButtonClick(sender, new IndexedEventArgs(btnIndex));
            }
        }

        private void ImageViewerWithButtons_CanZoomChanged(object sender, EventArgs e)
        {
            // An index of -1 means no zoom button is assigned, so the enable state is left alone.
            if (this.ZoomInButtonIndex >= 0)
            {
                this.SetEnabled(this.ZoomInButtonIndex, this.CanZoomIn);
            }

            if (this.ZoomOutButtonIndex >= 0)
            {
                this.SetEnabled(this.ZoomOutButtonIndex, this.CanZoomOut);
            }
        }
    }
}
