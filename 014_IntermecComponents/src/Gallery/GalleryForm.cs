/*
 * Keeps a list of image entries in step with a thumbnail grid (selectThumbnail) and shows either
 * that grid or a single-image viewer with five buttons (imageViewer). The form does not step
 * between images itself. Next/Prev buttons, horizontal swipes and arrow keys raise
 * MoveForward/MoveBackward, and Discard and "Delete All" raise Delete. A subscriber such as
 * Gallery then sets CurrentIndex, CanMoveForward and CanMoveBackward, and calls Remove.
 * currentIndex is the shared state: thumbnail events write it directly, and the CurrentImageInfo
 * setter recomputes it. ShowThumbnails tracks which control is in front and drives the enabled
 * state of the menu items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Intermec.Components.UI;

namespace Intermec.Components.Gallery
{
    /// <summary>
    /// A form that displays and gives navigation options for the controls
    /// it contains.
    /// </summary>
    public partial class GalleryForm : Form, IGalleryForm, IModal, IDisposable
    {
        #region Enums

        /// <summary>
        /// These values are the viewer's button indexes, used for icons, visibility, enabling and
        /// dispatch in imageViewer_ButtonClick. ZoomIn and ZoomOut are also handed to the viewer as
        /// ZoomInButtonIndex and ZoomOutButtonIndex, so the viewer and this form agree on which
        /// buttons zoom.
        /// </summary>
        private enum Buttons
        {
            Prev = 0,
            Discard = 1,
            ZoomOut = 2,
            ZoomIn = 3,
            Next = 4
        }

        #endregion


        #region Private Members

        /// <summary>
        /// Add appends to this list and to selectThumbnail in the same order, so indexes reported
        /// by thumbnail events are used directly as indexes into this list.
        /// </summary>
        private List<ImageInfo> imageInfoList;
        /// <summary>
        /// -1 means no current image; the CurrentImageInfo getter returns null for it or for any
        /// index past the end.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// Grid size applied each time the thumbnails come to the front, replacing the designer's 1
        /// by 1.
        /// </summary>
        private int defaultColumns;
        private int defaultRows;
        /// <summary>
        /// Backing flag for ShowThumbnails. It starts false so that the ShowThumbnails = true in
        /// InitializeControls takes the switch-to-grid branch.
        /// </summary>
        private bool thumbnailsInFront = false;
        /// <summary>
        /// Only reported by the getter; whether the item is in the Options menu is what decides if
        /// it is shown.
        /// </summary>
        private bool allowSendToServer;

        /// <summary>
        /// Written by MouseDown and read by MouseUp to measure a swipe.
        /// </summary>
        private Point mouseDownPoint;
        /// <summary>
        /// True once the full file has been loaded for zooming. It is reset whenever the current
        /// image changes, so the next ZoomIn press reloads.
        /// </summary>
        private bool zoomableImageLoaded = false;
        /// <summary>
        /// True between OnLoad and OnClosed; Dispose uses it to choose between Invoke and
        /// BeginInvoke.
        /// </summary>
        private bool isOpen = false;

        #endregion


        #region Events

        public event EventHandler MoveForward;
        public event EventHandler MoveBackward;
        /// <summary>
        /// Raised with the ImageInfo to delete and false, or with null and true to delete every
        /// image.
        /// </summary>
        public event DeleteDelegate Delete;
        public event EventHandler RequestSendToServer;

        #endregion


        #region Form Specific

        /// <summary>
        /// Main constructor that initializes the visual components of the control
        /// and any variables.
        /// </summary>
        public GalleryForm()
        {
            imageInfoList 	= new List<ImageInfo>();
            // Starts with no current image, matching an empty list.
            currentIndex  	= -1;
            defaultColumns 	= 3;
            defaultRows 	= 4;

            this.mouseDownPoint = default(Point);

            // InitializeComponent must run first, because InitializeControls uses the controls it
            // creates.
            InitializeComponent();
            InitializeControls();

            if (HardwareInfo.IsCE)
            {
                this.MaximizeBox = false;

                // Centers the form on the primary screen; for example, a 480 pixel wide screen and
                // a 240 pixel wide form give x = (480 - 240) / 2 = 120.
                this.Location = new Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
                this.Icon = Utilities.GetAssemblyIcon();
            }
        }


        private void InitializeControls()
        {
            this.BackColor = Default.BackColor;
            this.ForeColor = Default.ForeColor;

            // Resource strings replace the designer's texts, so the visible captions come from
            // ResourceHelper.
            this.Text 						= Shared.ResourceHelper.GetResourceString("GalleryForm_Title");
            menuItemOptions.Text 			= Shared.ResourceHelper.GetResourceString("GalleryForm_MenuItem_Options");
            menuItemImageInfo.Text 			= Shared.ResourceHelper.GetResourceString("GalleryForm_MenuItem_ImageInfo");
            menuItemSendToServer.Text       = Shared.ResourceHelper.GetResourceString("GalleryForm_MenuItem_SendToServer");
            menuItemDeleteAllFiles.Text 	= Shared.ResourceHelper.GetResourceString("GalleryForm_MenuItem_DeleteAllFiles");
            menuItemExit.Text 				= Shared.ResourceHelper.GetResourceString("GalleryForm_MenuItem_Exit");
            menuItemThumbnails.Text			= Shared.ResourceHelper.GetResourceString("GalleryForm_MenuItem_Thumbnails");
            lblNoImages.Text				= Shared.ResourceHelper.GetResourceString("GalleryForm_Error_NoImages");
            lblNoImages.ForeColor			= this.ForeColor;

            imageViewer.BackColor           = this.BackColor;
            selectThumbnail.BackColor       = this.BackColor;
            // Because thumbnailsInFront is still false, this hides the name label, clears the
            // viewer, sets the 3 by 4 grid and brings it to the front. Its CheckForNoImages call
            // then puts "no images" in front, since the list is still empty here.
            this.ShowThumbnails             = true;

            labelImageName.BackColor        = this.BackColor;
            labelImageName.ForeColor        = this.ForeColor;

            // The button icons come as byte arrays from resources, with a normal, selected and
            // greyed version for each of the five buttons.
            this.imageViewer.ButtonSize = new Size(42, 42);
            this.imageViewer.ZoomInButtonIndex = (int)Buttons.ZoomIn;
            this.imageViewer.ZoomOutButtonIndex = (int)Buttons.ZoomOut;

            //Set the button images
            this.imageViewer.SetAlphaButtonImages((byte[])Shared.ResourceHelper.GetResourceObject("aButton"));
            this.imageViewer.SetAlphaButtonSelectedImages((byte[])Shared.ResourceHelper.GetResourceObject("aButton_selected"));

            this.imageViewer.SetAlphaIconImage((int)Buttons.Prev, (byte[])Shared.ResourceHelper.GetResourceObject("aPrev"));
            this.imageViewer.SetAlphaIconImage((int)Buttons.Discard, (byte[])Shared.ResourceHelper.GetResourceObject("aDelete"));
            this.imageViewer.SetAlphaIconImage((int)Buttons.ZoomOut, (byte[])Shared.ResourceHelper.GetResourceObject("aZoomOut"));
            this.imageViewer.SetAlphaIconImage((int)Buttons.ZoomIn, (byte[])Shared.ResourceHelper.GetResourceObject("aZoomIn"));
            this.imageViewer.SetAlphaIconImage((int)Buttons.Next, (byte[])Shared.ResourceHelper.GetResourceObject("aNext"));

            this.imageViewer.SetAlphaSelectedIconImage((int)Buttons.Prev, (byte[])Shared.ResourceHelper.GetResourceObject("aPrev_selected"));
            this.imageViewer.SetAlphaSelectedIconImage((int)Buttons.Discard, (byte[])Shared.ResourceHelper.GetResourceObject("aDelete_selected"));
            this.imageViewer.SetAlphaSelectedIconImage((int)Buttons.ZoomOut, (byte[])Shared.ResourceHelper.GetResourceObject("aZoomOut_selected"));
            this.imageViewer.SetAlphaSelectedIconImage((int)Buttons.ZoomIn, (byte[])Shared.ResourceHelper.GetResourceObject("aZoomIn_selected"));
            this.imageViewer.SetAlphaSelectedIconImage((int)Buttons.Next, (byte[])Shared.ResourceHelper.GetResourceObject("aNext_selected"));

            this.imageViewer.SetAlphaDisabledIconImage((int)Buttons.Prev, (byte[])Shared.ResourceHelper.GetResourceObject("aPrev_greyed"));
            this.imageViewer.SetAlphaDisabledIconImage((int)Buttons.Discard, (byte[])Shared.ResourceHelper.GetResourceObject("aDelete_greyed"));
            this.imageViewer.SetAlphaDisabledIconImage((int)Buttons.ZoomOut, (byte[])Shared.ResourceHelper.GetResourceObject("aZoomOut_greyed"));
            this.imageViewer.SetAlphaDisabledIconImage((int)Buttons.ZoomIn, (byte[])Shared.ResourceHelper.GetResourceObject("aZoomIn_greyed"));
            this.imageViewer.SetAlphaDisabledIconImage((int)Buttons.Next, (byte[])Shared.ResourceHelper.GetResourceObject("aNext_greyed"));

            this.imageViewer.SetVisible((int)Buttons.Prev, true);
            this.imageViewer.SetVisible((int)Buttons.Discard, true);
            this.imageViewer.SetVisible((int)Buttons.ZoomOut, true);
            this.imageViewer.SetVisible((int)Buttons.ZoomIn, true);
            this.imageViewer.SetVisible((int)Buttons.Next, true);

            //Hide the send to server button from the options menu item
            this.menuItemOptions.MenuItems.Remove(this.menuItemSendToServer);

            // Subscribed here rather than in the designer; together these give the swipe
            // navigation.
            imageViewer.MouseDown += new MouseEventHandler(imageViewer_MouseDown);
            imageViewer.MouseUp += new MouseEventHandler(imageViewer_MouseUp);
        }


        /// <summary>
        /// Checks for zero images and draws a message if that is the case;
        /// </summary>
        private void CheckForNoImages()
        {
            // Only handles the empty case; Add sends the label back again once an image arrives.
            if (imageInfoList.Count == 0)
            {
                this.imageViewer.SendToBack();
                this.lblNoImages.BringToFront();

                this.menuItemThumbnails.Enabled = false;
            }
        }


        /// <summary>
        /// Swipe handling, skipped while the viewer can still zoom out. The finger must travel more
        /// than a third of the width and cross the middle. With width 240 the threshold is 80: down
        /// at 200 and up at 100 gives delta 100, starting right of 120 and ending left of it, so it
        /// moves forward.
        /// </summary>
        private void imageViewer_MouseUp(object sender, MouseEventArgs e)
        {
            //Only perform the switching between images when we are not zoomed in, it is just confusing otherwise.
            if (!imageViewer.CanZoomOut)
            {
                Point mouseUpPoint = new Point(e.X, e.Y);
                Int32 deltaX = Math.Abs(mouseUpPoint.X - mouseDownPoint.X);

                if (deltaX > imageViewer.Width / 3)
                {
                    if (mouseDownPoint.X < imageViewer.Width / 2 && mouseUpPoint.X > imageViewer.Width / 2)
                    {
                        this.OnMoveBackward();
                    }
                    else if (mouseDownPoint.X > imageViewer.Width / 2 && mouseUpPoint.X < imageViewer.Width / 2)
                    {
                        this.OnMoveForward();
                    }
                }
            }
        }


        private void imageViewer_MouseDown(object sender, MouseEventArgs e)
        {
            mouseDownPoint = new Point(e.X, e.Y);
        }


        private void GalleryForm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // On a modal form, setting DialogResult closes it and ShowDialog returns Cancel.
                case Keys.Escape:
                    //allows to exit with [ Esc ] button from emulator
                    e.Handled = true;

                    DialogResult = DialogResult.Cancel;
                    break;

                // Up and Down zoom; Left and Right raise the same events as the Prev and Next
                // buttons.
                case Keys.Down:
                    e.Handled = true;
                    this.imageViewer.ZoomOut();
                    break;

                case Keys.Left:
                    e.Handled = true;
                    this.OnMoveBackward();
                    break;

                case Keys.Up:
                    e.Handled = true;
                    this.imageViewer.ZoomIn();
                    break;

                case Keys.Right:
                    e.Handled = true;
                    this.OnMoveForward();
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// The arrow keys go to GalleryForm_KeyDown, as on the device, instead of moving the focus
        /// between the controls.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Returning false stops base dialog handling from moving the focus, so KeyPreview lets
            // GalleryForm_KeyDown see the arrow keys.
            if (keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down)
            {
                return false;
            }

            return base.ProcessDialogKey(keyData);
        }

        #endregion


        #region Form Event Handling

        private void menuItemImageInfo_Click(object sender, EventArgs e)
        {
            // Only shown when a current image exists; the info form is disposed right after its
            // modal loop ends.
            if (this.CurrentImageInfo != null)
            {
                ImageInfoForm form 	= new ImageInfoForm();
                form.Info 			= this.CurrentImageInfo;
                form.ShowDialog();
                form.Dispose();
            }
        }

        private void menuItemDeleteAllFiles_Click(object sender, EventArgs e)
        {
            // Button2 makes "No" the default, so an accidental confirm keeps the files.
            DialogResult result = MessageBox.Show(Shared.ResourceHelper.GetResourceString("GalleryForm_MessageBox_DeleteImagesConfirmation"), Shared.ResourceHelper.GetResourceString("GalleryForm_MessageBox_Confirmation"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

            if (result == DialogResult.Yes)
            {
                Cursor.Current = Cursors.WaitCursor;

                // Null sender with true asks the subscriber to delete all images. Gallery deletes
                // each file and calls Remove for each, which empties the list and shows the "no
                // images" label.
                Delete(null, true);

                Cursor.Current = Cursors.Default;
            }
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            // Closing with OK, unlike Escape which closes with Cancel.
            this.DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Updates the text for the picturebox that contains the image name.
        /// </summary>
        /// <param name="name"></param>
        private void UpdateImageNameText(string name)
        {
            labelImageName.Text = name;

            // Used only to measure the text and disposed at the end of the method.
            Graphics g = this.CreateGraphics();

            //Increase the size of the text if the string is small and reduce if the string is large
            labelImageName.Font = new Font(labelImageName.Font.Name, 10f, FontStyle.Bold);

            // A name wider than the label minus 5 pixels drops to 8 point regular; with the
            // designer's 234 pixel label the limit is 229 pixels of 10 point bold text.
            if (g.MeasureString(labelImageName.Text, labelImageName.Font).Width > labelImageName.Width - 5)
            {
                labelImageName.Font = new Font(labelImageName.Font.Name, 8f, FontStyle.Regular);
            }

            g.Dispose();
        }


        private void selectThumbnail_CenterImageChanged(object sender, ImageSelectedEventArgs e)
        {
            // Ignored while the single-image view is in front and for indexes outside the list, so
            // a stale grid event cannot move currentIndex out of range.
            if (e.Index >= 0 && e.Index < imageInfoList.Count && this.ShowThumbnails)
            {
                //Update the mage name text on the label.
                this.UpdateImageNameText(imageInfoList[e.Index].Name);

                //Set the current index.
                this.currentIndex = e.Index;
            }
        }

        /// <summary>
        /// Setting currentIndex before leaving the grid makes the ShowThumbnails setter load and
        /// show exactly the picked image.
        /// </summary>
        private void selectThumbnail_ImageSelected(object sender, ImageSelectedEventArgs e)
        {
            if (this.ShowThumbnails)
            {
                //Set the new current index
                this.currentIndex = e.Index;
                this.zoomableImageLoaded = false;

                //Show the new image and picture box containing the image name.
                this.ShowThumbnails = false;
            }
        }

        private void menuItemThumbnails_Click(object sender, EventArgs e)
        {
            // The centered index is read before the switch and passed back to Focus after the grid
            // is rebuilt with the default rows and columns.
            int currentIndex = this.selectThumbnail.IndexOfCenterImage;

            this.ShowThumbnails = true;

            this.selectThumbnail.Focus(currentIndex);
        }


        /// <summary>
        /// Start and finish of thumbnail drawing drive the wait cursor through ShowWaitIndicator.
        /// </summary>
        private void selectThumbnail_FinishedDrawing(object sender, EventArgs e)
        {
            this.ShowWaitIndicator = false;
        }


        private void selectThumbnail_StartedDrawing(object sender, EventArgs e)
        {
            this.ShowWaitIndicator = true;
        }


        private void menuItemSendToServer_Click(object sender, EventArgs e)
        {
            if (RequestSendToServer != null)
            {
                // Forwards the menu item as sender; Gallery re-raises the event with itself as
                // sender.
                RequestSendToServer(sender, e);
            }
        }

        #endregion


        #region Image Viewer Event Handling

        private void imageViewer_ButtonClick(object sender, IndexedEventArgs e)
        {
            switch (e.Index)
            {
                #region Discard

                // Passes the image at CurrentIndex, so CurrentIndex must be a valid index here.
                // The handler removes it and moves the view; CheckForNoImages afterwards brings up
                // the empty label if that was the last image.
                case (int)Buttons.Discard:
                    if (this.Delete != null)
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        //Delete should check the current index and move image/thumbnailing
                        this.Delete(this.imageInfoList[this.CurrentIndex], false);

                        CheckForNoImages();

                        Cursor.Current = Cursors.Default;
                    }
                    break;

                #endregion

                #region Next

                case (int)Buttons.Next:
                    this.OnMoveForward();
                    break;

                #endregion

                #region Previous

                case (int)Buttons.Prev:
                    this.OnMoveBackward();
                    break;

                #endregion

                #region ZoomIn

                case (int)Buttons.ZoomIn:
                    // The first press on an image loads the full file from disk and zooms once.
                    // Later presses do nothing in this case, because the flag stays true until the
                    // current image changes.
                    if (!this.zoomableImageLoaded)
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        //load a zoomable image
                        this.imageViewer.LoadImage(this.CurrentImageInfo.FullName);
                        this.zoomableImageLoaded = true;

                        //zoom in
                        this.imageViewer.ZoomIn();

                        Cursor.Current = Cursors.Default;
                    }
                    break;

                #endregion

                #region ZoomOut

                case (int)Buttons.ZoomOut:
                    break;

                #endregion

                #region Default

                default:
                    break;

                #endregion
            }
        }

        #endregion


        #region IGalleryForm Members

        public ImageInfo CurrentImageInfo
        {
            get
            {
                // Any index outside 0 to Count - 1, including -1, yields null instead of an
                // exception.
                if (this.currentIndex >= this.imageInfoList.Count || this.currentIndex < 0)
                {
                    return null;
                }

                return this.imageInfoList[this.currentIndex];
            }

            // The index is recomputed with IndexOf, so a value not in the list gives -1. While the
            // grid is in front and the viewer holds no image, only the thumbnail focus and the
            // name change; the full image is loaded otherwise. Null switches to the single view,
            // shows the no-images text and clears the viewer.
            set
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    zoomableImageLoaded = false;

                    if (value != null)
                    {
                        this.currentIndex = this.imageInfoList.IndexOf(value);

                        this.selectThumbnail.Focus(this.currentIndex);

                        UpdateImageNameText(value.Name);

                        if ((imageViewer.ViewImage != null) || (!ShowThumbnails))
                        {
                            SetViewerImage(value.GetImage());
                        }
                    }
                    else
                    {
                        this.ShowThumbnails = false;
                        this.UpdateImageNameText(Shared.ResourceHelper.GetResourceString("GalleryForm_Error_NoImages"));
                        this.SetViewerImage(null);
                    }
                }
                catch
                {
                    //To prevent image viewer exceptions from flooding user
                }

                // Delete All needs any image; Image Info and Send need an image and the single
                // view.
                menuItemDeleteAllFiles.Enabled = value != null;
                menuItemImageInfo.Enabled = value != null && !ShowThumbnails;
                menuItemSendToServer.Enabled = value != null && !ShowThumbnails;

                //Enable the discard button state based on whether or not there are images in the gallery
                this.imageViewer.SetEnabled((int)Buttons.Discard, value != null);

                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Mirrors the Next button's enabled state; Gallery sets it after each step from index + 1
        /// &lt; Count.
        /// </summary>
        public bool CanMoveForward
        {
            get
            {
                return imageViewer.GetEnabled((int)Buttons.Next);
            }

            set
            {
                imageViewer.SetEnabled((int)Buttons.Next, value);
            }
        }

        /// <summary>
        /// Mirrors the Prev button's enabled state.
        /// </summary>
        public bool CanMoveBackward
        {
            get
            {
                return imageViewer.GetEnabled((int)Buttons.Prev);
            }

            set
            {
                imageViewer.SetEnabled((int)Buttons.Prev, value);
            }
        }

        public double MaxZoom
        {
            get
            {
                return imageViewer.MaximumZoomLevel;
            }

            set
            {
                imageViewer.MaximumZoomLevel = value;
            }
        }

        /// <summary>
        /// Adds or removes the Thumbnails item from the main menu; setting the state it is already
        /// in changes nothing.
        /// </summary>
        public bool ThumbnailsButton
        {
            get
            {
                return this.mainMenu1.MenuItems.Contains(menuItemThumbnails);
            }

            set
            {
                if (value && !ThumbnailsButton)
                {
                    this.mainMenu1.MenuItems.Add(menuItemThumbnails);
                }
                else if (!value && ThumbnailsButton)
                {
                    this.mainMenu1.MenuItems.Remove(menuItemThumbnails);
                }
            }
        }

        /// <summary>
        /// Acts only on a real change of state; CheckForNoImages runs in every case, so an empty
        /// list always ends with the "no images" label in front.
        /// </summary>
        public bool ShowThumbnails
        {
            get
            {
                return this.thumbnailsInFront;
            }

            set
            {
                if (!value && this.ShowThumbnails)
                {
                    // The single view enables these only when there are images to show.
                    this.menuItemThumbnails.Enabled = this.imageInfoList.Count > 0;
                    this.menuItemImageInfo.Enabled = this.imageInfoList.Count > 0;
                    this.menuItemSendToServer.Enabled = this.imageInfoList.Count > 0;

                    this.labelImageName.Visible = true;

                    if (this.CurrentImageInfo != null)
                    {
                        this.UpdateImageNameText(this.CurrentImageInfo.Name);

                        Cursor.Current = Cursors.WaitCursor;
                        // A new Image is fetched from the entry each time the viewer comes to the
                        // front; SetViewerImage disposes the previous one.
                        this.SetViewerImage(this.CurrentImageInfo.GetImage());
                        Cursor.Current = Cursors.Default;
                    }

                    this.imageViewer.BringToFront();

                    //Keep track of what is in front
                    this.thumbnailsInFront = false;
                }
                else if (value && !this.ShowThumbnails)
                {
                    // In grid mode these items act on a single image, so they are disabled.
                    this.menuItemThumbnails.Enabled = false;
                    this.menuItemImageInfo.Enabled = false;
                    this.menuItemSendToServer.Enabled = false;

                    this.labelImageName.Visible = false;

                    //Get rid of the image broken or otherwise
                    SetViewerImage(null);

                    //Updates the thumbnail for the scrolling direction and others before bringing it to the front
                    selectThumbnail.ScrollDirection = Orientation.Vertical;
                    selectThumbnail.Columns = defaultColumns;
                    selectThumbnail.Rows = defaultRows;

                    //Bring it to the front
                    this.selectThumbnail.BringToFront();

                    //Keep track of what is in front
                    this.thumbnailsInFront = true;
                }

                CheckForNoImages();
            }
        }

        /// <summary>
        /// The value must be a valid index, or the list indexer throws. The assignment then goes
        /// through CurrentImageInfo, which resets currentIndex by IndexOf. If the same ImageInfo
        /// were at 0 and 3, setting 3 would leave currentIndex at 0.
        /// </summary>
        public int CurrentIndex
        {
            get
            {
                return this.currentIndex;
            }

            set
            {
                this.zoomableImageLoaded = false;
                this.currentIndex = value;

                this.CurrentImageInfo = imageInfoList[this.currentIndex];
            }
        }

        /// <summary>
        /// The getter reads the global cursor, so any code that sets a wait cursor makes it true.
        /// </summary>
        public bool ShowWaitIndicator
        {
            get
            {
                return Cursor.Current == Cursors.WaitCursor;
            }

            set
            {
                this.UpdateWaitCursor(value);
            }
        }

        /// <summary>
        /// MenuItems.Add only appends, so to put Send first the menu is copied, cleared and
        /// rebuilt. Options holding Info, Delete All, separator and Exit becomes Send, Info, Delete
        /// All, separator, Exit.
        /// </summary>
        public bool ShowSendToServerButton
        {
            get
            {
                return this.allowSendToServer;
            }
            set
            {
                if (!value && this.menuItemOptions.MenuItems.Contains(this.menuItemSendToServer))
                {
                    //Remove the send to server item.
                    this.menuItemOptions.MenuItems.Remove(this.menuItemSendToServer);
                }
                else if (value && !this.menuItemOptions.MenuItems.Contains(this.menuItemSendToServer))
                {
                    //Copy all menu items
                    List<MenuItem> items = new List<MenuItem>(this.menuItemOptions.MenuItems.Count);
                    for (int c = 0; c < this.menuItemOptions.MenuItems.Count; c++)
                    {
                        items.Add(this.menuItemOptions.MenuItems[c]);
                    }

                    //Clear the menu items
                    this.menuItemOptions.MenuItems.Clear();

                    //Add the send to server item as the first item
                    this.menuItemOptions.MenuItems.Add(this.menuItemSendToServer);

                    //Re-add the remaining items
                    for (int c = 0; c < items.Count; c++)
                    {
                        this.menuItemOptions.MenuItems.Add(items[c]);
                    }
                }

                this.allowSendToServer = value;
            }
        }

        #endregion


        #region IImageGallery Members

        /// <summary>
        /// Adds a new image info to the list that is displayed in the gallery.
        /// </summary>
        /// <param name="info"></param>
        public void Add(ImageInfo info)
        {
            // List and grid are appended together to keep indexes aligned.
            imageInfoList.Add(info);

            //Initial size of the control, will be resized when the drawing fires
            if (info.Size == Size.Empty)
            {
                // An entry with no size takes the viewer's size for now.
                info.Size = this.imageViewer.Size;
            }

            this.selectThumbnail.AddImage(info.FullName);

            // Any added image hides the "no images" label.
            lblNoImages.SendToBack();
        }


        /// <summary>
        /// Removes an image from the list.
        /// </summary>
        public void Remove(ImageInfo info)
        {
            // The grid is asked to drop the entry both by its Image and by its path before the
            // empty check runs.
            imageInfoList.Remove(info);
            this.selectThumbnail.RemoveImage(info.Image);
            this.selectThumbnail.RemoveImage(info.FullName);

            CheckForNoImages();
        }

        /// <summary>
        /// The grid is told to start drawing before the modal loop begins; base.ShowDialog returns
        /// only when the form closes.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            //Kicks the control to start demand loading
            this.selectThumbnail.Draw();

            return base.ShowDialog();

        }

        /// <summary>
        /// Called when the 'move forward' event should be invoked
        /// </summary>
        protected virtual void OnMoveForward()
        {
            // Raised only when someone is subscribed; without a subscriber, Next, Prev, swipes and
            // arrows do nothing.
            if (this.MoveForward != null)
            {
                this.MoveForward(this, new EventArgs());
            }
        }

        /// <summary>
        /// Called when the 'move backward' event should be invoked
        /// </summary>
        protected virtual void OnMoveBackward()
        {
            if (this.MoveBackward != null)
            {
                this.MoveBackward(this, new EventArgs());
            }
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.isOpen = true;
        }


        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            this.isOpen = false;
        }

        /// <summary>
        /// Disposes the form
        /// </summary>
        public new void Dispose()
        {
            // From another thread the dispose runs on the form's thread. It uses Invoke, which
            // waits, while the form is open, and BeginInvoke, which only queues, otherwise. A form
            // already disposed is left alone on that path.
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                {
                    if (this.isOpen)
                    {
                        this.Invoke(new Action(() => { base.Dispose();}));
                    }
                    else
                    {
                        this.BeginInvoke(new Action(() => { base.Dispose(); }));
                    }
                }
            }
            else
            {
                base.Dispose();
            }
        }

        #endregion


        #region Utility

        /// <summary>
        /// Lets UpdateWaitCursor hand itself to Invoke with its bool argument.
        /// </summary>
        private delegate void SetBool(bool value);
        /// <summary>
        /// Called from any thread; it re-enters itself on the UI thread, and Thread.Sleep(0) yields
        /// the time slice after the wait cursor is set.
        /// </summary>
        private void UpdateWaitCursor(bool value)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetBool(UpdateWaitCursor), value);
                return;
            }

            if (value)
            {
                Cursor.Current = Cursors.WaitCursor;
                System.Threading.Thread.Sleep(0);
            }
            else
            {
                Cursor.Current = Cursors.Default;
            }
        }


        /// <summary>
        /// The previous image is disposed before the new one is assigned, so an Image passed here
        /// belongs to the viewer from then on and must not be used elsewhere.
        /// </summary>
        private void SetViewerImage(Image img)
        {
            if (imageViewer.ViewImage != null)
            {
                imageViewer.ViewImage.Dispose();
                imageViewer.ViewImage = null;
            }

            this.imageViewer.ViewImage = img;
        }


        /// <summary>
        /// Same disposal rule, but the viewer loads the new image from the file path itself.
        /// </summary>
        private void SetViewerImagePath(string filePath)
        {
            if (imageViewer.ViewImage != null)
            {
                imageViewer.ViewImage.Dispose();
                imageViewer.ViewImage = null;
            }

            this.imageViewer.LoadImage(filePath);
        }

        #endregion
    }
}
