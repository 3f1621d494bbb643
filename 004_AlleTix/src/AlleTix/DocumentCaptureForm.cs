/*
 * Drives the document capture screen: it wires a DocumentCapture object's capture, snapshot,
 * guidance and error events to the form, shows guidance and status text in labelImageName, and
 * raises Request* events so a host can open other views, save, discard or send images. A captured
 * file reaches the screen through ShowPreview, which loads it into imageViewerSnapshot with
 * BeginDocumentSnapshot. EndDocumentSnapshot, reached from HidePreview, the gallery button,
 * guidance and closing, returns the form to its instructions. Manual focus is stepped by the
 * Up/Down keys or by F6/F7 hooked through LowLevelKeyboard, with a trackbar shown briefly after
 * each step. Keyboard handlers are attached on activation and detached on deactivation, and the
 * Show*Button properties rebuild the Options menu through UpdateOptions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Intermec.Components;
using Intermec.Components.UI;
using Intermec.DataCollection;
using FeaturesDemoComponents;

namespace AlleTix
{
    /// <summary>
    /// This class is a Windows Form that acts the user interface to control settings and update with the
    /// snapshot, gallery image, discard and zoom buttons.  It will open various screens depending on
    /// the installed components.
    /// </summary>
    public partial class DocumentCaptureForm : Form, IEMDIView
    {
        /// <summary>
        /// Scales the capture object's FocusIncrementValue into adjustedFocusIncrement in
        /// SetupVideoPreview; with an increment of 2, each key step moves focus by 10.
        /// </summary>
        private const int focusIncrementMultiplier = 5;
        /// <summary>
        /// Chooses, in SetupVideoPreview and on resize, between a viewfinder covering the whole
        /// primary screen and one fitted to pnlVideoPreviewArea.
        /// </summary>
        private bool allowFullScreenViewFinder = true;
        /// <summary>
        /// Trigger state saved when AllowCapture goes false and written back when it goes true
        /// again.
        /// </summary>
        private bool savedTriggerEnable = true;
        /// <summary>
        /// Focus step used by IncreaseManualFocus and ReduceManualFocus; it stays 1 until
        /// SetupVideoPreview sets it.
        /// </summary>
        private short adjustedFocusIncrement = 1;
        /// <summary>
        /// Milliseconds that both messageTimeout and focusDisplayTimeout wait before hiding the
        /// guidance text or the focus bar.
        /// </summary>
        private const int displayTimeout = 4000;
        /// <summary>
        /// Key codes registered with LowLevelKeyboard when UsingCamera is set true and compared in
        /// VolumeKeyDown and volumeButtonTimer_Tick: F6 raises focus, F7 lowers it.
        /// </summary>
        private const Keys VolumeUpKey = Keys.F6;
        private const Keys VolumeDownKey = Keys.F7;

        private DocumentCapture documentCapture;
        /// <summary>
        /// Path of the image in the preview; set by ShowPreview, cleared by EndDocumentSnapshot,
        /// and passed to RequestDiscardImage and RequestSendToServer, so both get nothing useful
        /// once the preview is closed.
        /// </summary>
        private string documentPathAndFileName;
        /// <summary>
        /// Set once the required index settings view has been requested, so Activated asks for it
        /// only the first time.
        /// </summary>
        private bool fileIndexSettingsSet;
        /// <summary>
        /// Backing fields for the Show*Button properties; UpdateOptions reads them through those
        /// properties.
        /// </summary>
        private bool allowAbout;
        private bool allowGallery;
        private bool allowSettings;
        private bool allowIndexSettings;
        private bool allowSendToServer;
        private bool allowLocationServices;
        private bool showExitConfirmation;
        private bool testMode;
        /// <summary>
        /// True only while the Exit menu item's Close call runs, letting
        /// DocumentCaptureForm_Closing close the form even with a preview open.
        /// </summary>
        private bool userPressedExit;
        /// <summary>
        /// Inverse of AllowCapture; it starts false, so capture is allowed.
        /// </summary>
        private bool disableCapture;
        private AppSounds snapshotSound;
        private AlphaImage focusLockedImg;
        private AlphaImage focusLockedSelectedImg;
        private AlphaImage focusUnlockedImg;
        private AlphaImage focusUnlockedSelectedImg;
        private System.Windows.Forms.Timer messageTimeout;
        private System.Windows.Forms.Timer focusDisplayTimeout;
        private Point originalMessageLocation;
        /// <summary>
        /// Set by KeyDown and cleared by KeyUp for Enter, so a release of Enter whose press this
        /// form did not see starts no snapshot.
        /// </summary>
        private bool enterKeyDown;
        /// <summary>
        /// True from a successful RequestSnapshot until the snapshot or error event arrives, or
        /// until AllowCapture is set true; while it is set, Enter requests no further snapshot.
        /// </summary>
        private bool waitingForSnapshot;
        /// <summary>
        /// Volume key being held, repeated by volumeButtonTimer until VolumeKeyUp sets it to 0.
        /// </summary>
        private Keys currentKeyDown;
        private System.Windows.Forms.Timer volumeButtonTimer;
        /// <summary>
        /// Focus method to return to when focus lock is turned off; Auto until a non-manual method
        /// is recorded by the focus lock or settings handlers.
        /// </summary>
        private DocumentCapture.FocusMethodType lastFocusMethod = DocumentCapture.FocusMethodType.Auto;

        /// <summary>
        /// Member order gives the button indices of imageViewerSnapshot: FocusLock 0, Discard 1,
        /// ZoomOut 2, ZoomIn 3, Gallery 4. The ButtonClick handler casts the index back to this
        /// type.
        /// </summary>
        private enum Button{FocusLock, Discard, ZoomOut, ZoomIn, Gallery}

        #region Events
        /// <summary>
        /// Each request event is raised only when it has a subscriber; with none, the handler that
        /// would raise it skips that step.
        /// </summary>
        public event Action RequestAboutView;
        public event Action RequestGalleryView;
        public event Action RequestSettingView;
        public event Set RequestIndexSettingsView;
        public event Set RequestSendToServer;
        public event Action RequestFileTransferView;
        public event Action RequestUpdateFileTransferButton;
        public event Action RequestLocationServicesView;
        public event Set RequestDiscardImage;
        public event Set RequestSaveImage;
        public event Get RequestSnapshot;
        /// <summary>
        /// Re-raised from the DocumentCapture handlers below with the sender and arguments they
        /// received.
        /// </summary>
        public event DocumentCaptureEventHandler DocumentImagingCapture;
        public event SnapshotEventHandler SnapshotCapture;
        public event DocumentCaptureErrorEventHandler DocumentImagingError;
        #endregion

        #region Public Properties
        /// <summary>
        /// Each Show* setter rebuilds the Options menu only when the value changes. UpdateOptions
        /// adds the separator only when some item precedes Exit, which always comes last.
        /// </summary>
        public bool ShowAboutButton
        {
            get { return allowAbout; }
            set
            {
                if (allowAbout != value)
                {
                    allowAbout = value;
                    UpdateOptions();
                }
            }
        }

        public bool ShowGalleryButton
        {
            get { return allowGallery; }
            set
            {
                if (allowGallery != value)
                {
                    allowGallery = value;
                    UpdateOptions();
                }
                // Runs even when the value is unchanged, keeping the viewer's gallery button in
                // step with the menu.
                imageViewerSnapshot.SetVisible((int)Button.Gallery, value);
            }
        }

        public bool ShowSettingsButton
        {
            get { return allowSettings; }
            set
            {
                if (allowSettings != value)
                {
                    allowSettings = value;
                    UpdateOptions();
                }
            }
        }

        public bool ShowIndexSettingsButton
        {
            get { return allowIndexSettings; }
            set
            {
                if (allowIndexSettings != value)
                {
                    allowIndexSettings = value;
                    UpdateOptions();
                }
            }
        }

        public bool ShowSendToServerButton
        {
            get { return allowSendToServer; }
            set
            {
                if (allowSendToServer != value)
                {
                    allowSendToServer = value;
                    UpdateOptions();
                }
            }
        }

        public bool ShowTransferButton
        {
            // No field backs this: the state is whether the top-level menu currently holds the
            // File Transfer item, so the item is never added or removed twice.
            get { return mainMenu1.MenuItems.Contains(menuItemFileTransfer); }
            set
            {
                if (value && !ShowTransferButton)
                {
                    mainMenu1.MenuItems.Add(menuItemFileTransfer);
                }
                else if (!value && ShowTransferButton)
                {
                    mainMenu1.MenuItems.Remove(menuItemFileTransfer);
                }
            }
        }

        public bool ShowLocationServicesButton
        {
            get { return allowLocationServices; }
            set
            {
                if (allowLocationServices != value)
                {
                    allowLocationServices = value;
                    UpdateOptions();
                }
            }
        }

        public DocumentCapture DocumentImagingObject
        {
            get { return documentCapture; }
            set
            {
                // Detaching from the previous object first stops its events from reaching this
                // form, and re-assigning the same object does not attach the handlers twice.
                // Removal with new delegates works because delegates compare equal by target and
                // method.
                if (documentCapture != null)
                {
                    documentCapture.Capture -= new DocumentCaptureEventHandler(documentCapture_Capture);
                    documentCapture.SnapshotCapture -= new SnapshotEventHandler(documentCapture_SnapshotCapture);
                    documentCapture.Guidance -= new DocumentCaptureGuidanceEventHandler(documentCapture_Guidance);
                    documentCapture.Error -= new DocumentCaptureErrorEventHandler(documentCapture_Error);
                }

                documentCapture = value;

                if (documentCapture != null)
                {
                    documentCapture.Capture += new DocumentCaptureEventHandler(documentCapture_Capture);
                    documentCapture.SnapshotCapture += new SnapshotEventHandler(documentCapture_SnapshotCapture);
                    documentCapture.Guidance += new DocumentCaptureGuidanceEventHandler(documentCapture_Guidance);
                    documentCapture.Error += new DocumentCaptureErrorEventHandler(documentCapture_Error);
                }
            }
        }

        public bool ShowExitConfirmation
        {
            get { return showExitConfirmation; }
            set { showExitConfirmation = value; }
        }

        public bool UsingCamera
        {
            // Reads the static camera setting, not what the setter was given; the setter only
            // reconfigures the screen.
            get
            {
                return DocumentCaptureSettings.CameraSupported;
            }
            set
            {
                imageViewerSnapshot.SetVisible((int)Button.FocusLock, value);

                if (value)
                {
                    labelReadyToScan.Text = ResourceHelper.GetResourceString(
                        "DocumentCaptureForm_Label_CameraInstructions");
                    // The status label sits under the video panel with a camera and under the
                    // document picture otherwise, matching EndDocumentSnapshot.
                    labelImageName.Location = new Point(labelImageName.Location.X, pnlVideoPreviewArea.Bottom);
                    // The F6/F7 hooks are registered here but started only by
                    // LowLevelKeyboard.Init in DocumentCaptureForm_Activated, and stopped again on
                    // deactivation.
                    LowLevelKeyboard.Add(VolumeUpKey, true);
                    LowLevelKeyboard.Add(VolumeDownKey, true);
                    LowLevelKeyboard.DeInit();
                    LowLevelKeyboard.KeyDown += new KeyEventHandler(VolumeKeyDown);
                    LowLevelKeyboard.KeyUp += new KeyEventHandler(VolumeKeyUp);
                }
                else
                {
                    labelReadyToScan.Text = ResourceHelper.GetResourceString(
                            "DocumentCaptureForm_Label_ScanInstructions");

                    labelImageName.Location = new Point(labelImageName.Location.X, pbDocument.Bottom);
                    LowLevelKeyboard.Clear();
                }
                UpdateOptions();
            }
        }

        public bool AllowCapture
        {
            get { return !disableCapture; }
            set
            {
                // Acts only on changes. False after true saves the trigger state and disables the
                // trigger; true after false restores it. Setting false twice therefore keeps the
                // first saved value. Example: with the trigger on, AllowCapture=false saves true
                // and turns it off, and AllowCapture=true turns it back on.
                if (value && disableCapture)
                {
                    // Clears a pending snapshot so the next Enter can request one.
                    waitingForSnapshot = false;
                    if (DocumentImagingObject != null)
                    {
                        DocumentImagingObject.SetTriggerEnable(savedTriggerEnable);
                    }
                }
                else if (disableCapture == false && value == false && DocumentImagingObject != null)
                {
                    savedTriggerEnable = DocumentImagingObject.GetTriggerEnable();
                    DocumentImagingObject.SetTriggerEnable(false);
                    if (DocumentCaptureSettings.CameraSupported)
                    {
                        DocumentImagingObject.HideViewFinder();
                    }
                }
                disableCapture = !value;
            }
        }

        public bool AllowFullScreenViewFinder
        {
            get
            {
                return allowFullScreenViewFinder;
            }
            set
            {
                allowFullScreenViewFinder = value;
            }
        }

        public bool TestMode
        {
            get { return testMode; }
            set { testMode = value; }
        }
        #endregion

        #region Constructors
        public DocumentCaptureForm()
        {
            // KeyPreview lets the form see keys before its controls. UpdateOptions rebuilds the
            // designer's Options menu from the Show* properties, which all start false, leaving
            // only Exit and no separator.
            InitializeComponent();
            InitializeControls();
            UpdateOptions();
            KeyPreview = true;
        }
        #endregion

        #region Public Methods
        public void ShowWaitIndicator()
        {
            if (InvokeRequired)
            {
                // Marshals to the UI thread and waits there; the cursor is set only on that
                // thread.
                Invoke(new System.Threading.ThreadStart(ShowWaitIndicator));
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            // Gives up the rest of the thread's time slice before work resumes.
            System.Threading.Thread.Sleep(0);
        }

        public void HideWaitIndicator()
        {
            if (InvokeRequired)
            {
                Invoke(new System.Threading.ThreadStart(HideWaitIndicator));
                return;
            }

            Cursor.Current = Cursors.Default;
        }

        public void ShowPreview(string filePath)
        {
            // Unlike HidePreview, this does not marshal, so it runs BeginDocumentSnapshot on the
            // caller's thread.
            documentPathAndFileName = filePath;
            BeginDocumentSnapshot();
        }

        public void HidePreview()
        {
            if (InvokeRequired)
            {
                Invoke(new System.Threading.ThreadStart(HidePreview));
                return;
            }

            EndDocumentSnapshot();
        }

        public void ShowErrorMessage(string message)
        {
            if (!TestMode)
            {
                MessageBox.Show(message,
                    ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_Error"),
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }
        public void ShowWarningMessage(string message)
        {
            if (!TestMode)
            {
                MessageBox.Show(message,
                    ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_Warning"),
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Button2 makes No the default. Unlike the error and warning messages, this is shown in
        /// TestMode too.
        /// </summary>
        public bool AskYesNoQuestion(string message)
        {
            return (MessageBox.Show(message, string.Empty, MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes);
        }

        public void UpdateView()
        {
            // Runs only with a camera and a capture object. The menu check and the focus lock icon
            // then both follow FocusMethod, with Manual shown as locked.
            if (DocumentImagingObject != null && UsingCamera)
            {
                if (DocumentImagingObject.FocusMethod == DocumentCapture.FocusMethodType.Manual)
                {
                    menuItemFocusLock.Checked = true;
                    imageViewerSnapshot.SetAlphaIconImage((int)Button.FocusLock, focusLockedImg);
                    imageViewerSnapshot.SetAlphaSelectedIconImage((int)Button.FocusLock, focusLockedSelectedImg);
                }
                else
                {
                    menuItemFocusLock.Checked = false;
                    imageViewerSnapshot.SetAlphaIconImage((int)Button.FocusLock, focusUnlockedImg);
                    imageViewerSnapshot.SetAlphaSelectedIconImage((int)Button.FocusLock, focusUnlockedSelectedImg);
                }
            }
        }
        
        public void SetupVideoPreview()
        {
            // The viewfinder is placed and enabled only when the primary screen is at least as
            // large as the video panel; otherwise it is left as it was.
            if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width >=
                this.pnlVideoPreviewArea.Width)
            {
                if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height >=
                    this.pnlVideoPreviewArea.Height)
                {
                    if (AllowFullScreenViewFinder)
                    {
                        DocumentImagingObject.SetViewFinderCoordinates(0,0,
                            System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width,
                            System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
                    }
                    else
                    {
                        // Screen coordinates as left, top, right, bottom: the form's Y position is
                        // added to the panel's top and bottom, but its X is not. With the designer
                        // panel at 33, 0 sized 175×239 and a form at Y 26, this passes 33, 26,
                        // 208, 265.
                        DocumentImagingObject.SetViewFinderCoordinates(pnlVideoPreviewArea.Left,
                                                           pnlVideoPreviewArea.Top + this.Location.Y,
                                                           pnlVideoPreviewArea.Right,
                                                           pnlVideoPreviewArea.Bottom + this.Location.Y);
                    }
                    DocumentImagingObject.ViewFinderEnable = true;
                 }
            }

            // These steps run whatever the screen size, and they need DocumentImagingObject to be
            // set.
            labelImageName.Location = new Point(labelImageName.Location.X, pnlVideoPreviewArea.Bottom);
            // Example: a FocusIncrementValue of 2 gives a step of 10.
            adjustedFocusIncrement = (short)(DocumentImagingObject.FocusIncrementValue * focusIncrementMultiplier);
            // TrackBar.Value throws when outside the designer range 0 to 255, so the capture
            // object's focus setting must lie within it.
            tbFocus.Value = (int)DocumentImagingObject.ManualFocusSetting;
        }

        public void Dispose()
        {
            // From another thread, disposal is posted to the UI thread with BeginInvoke and this
            // returns at once; it is skipped if the form is already disposed.
            if (InvokeRequired)
            {
                if (!IsDisposed)
                {
                    Action act = delegate                                          
                                     {
                                         base.Dispose(); 
                                     };
                    BeginInvoke(act);
                }
            }
            else
            {
                base.Dispose();
            }
        }

        #endregion

        #region Private Methods
        private void InitializeControls()
        {
            // Both timers fire once per start, because their Tick handlers disable them again.
            messageTimeout = new System.Windows.Forms.Timer();
            messageTimeout.Interval = displayTimeout;
            messageTimeout.Tick += new EventHandler(messageTimeout_Tick);
            focusDisplayTimeout = new System.Windows.Forms.Timer();
            focusDisplayTimeout.Interval = displayTimeout;
            focusDisplayTimeout.Tick += new EventHandler(focusDisplayTimeout_Tick);

            snapshotSound = AppSounds.SnapShot;

            // Focus lock icons are kept in fields because UpdateView swaps them as the focus
            // method changes.
            focusLockedImg = new AlphaImage(ResourceHelper.GetResourceObject("DocumentCaptureForm_FocusLocked"));
            focusLockedSelectedImg = new AlphaImage(ResourceHelper.GetResourceObject("DocumentCaptureForm_FocusLockedSelected"));
            focusUnlockedImg = new AlphaImage(ResourceHelper.GetResourceObject("DocumentCaptureForm_FocusUnlocked"));
            focusUnlockedSelectedImg = new AlphaImage(ResourceHelper.GetResourceObject("DocumentCaptureForm_FocusUnlockedSelected"));

            // One viewer button for each member of Button, in its order.
            imageViewerSnapshot.ButtonCount = Enum.GetValues(typeof(Button)).Length;
            imageViewerSnapshot.ButtonSize = new Size(42, 42);
            imageViewerSnapshot.ZoomInButtonIndex = (int)Button.ZoomIn;
            imageViewerSnapshot.ZoomOutButtonIndex = (int)Button.ZoomOut;
            // Starts as unlocked; UpdateView switches the icon once the focus method is known.
            imageViewerSnapshot.SetAlphaIconImage((int)Button.FocusLock, focusUnlockedImg);
            imageViewerSnapshot.SetAlphaIconImage((int)Button.Discard, (byte[])ResourceHelper.GetResourceObject("DocumentCaptureForm_Discard"));
            imageViewerSnapshot.SetAlphaIconImage((int)Button.ZoomOut, (byte[])ResourceHelper.GetResourceObject("DocumentCaptureForm_ZoomOut"));
            imageViewerSnapshot.SetAlphaIconImage((int)Button.ZoomIn, (byte[])ResourceHelper.GetResourceObject("DocumentCaptureForm_ZoomIn"));
            imageViewerSnapshot.SetAlphaIconImage((int)Button.Gallery, (byte[])ResourceHelper.GetResourceObject("DocumentCaptureForm_Gallery"));
            // Visibility of FocusLock and Gallery is left to the UsingCamera and ShowGalleryButton
            // setters.
            imageViewerSnapshot.SetVisible((int)Button.Discard, true);
            imageViewerSnapshot.SetVisible((int)Button.ZoomOut, true);
            imageViewerSnapshot.SetVisible((int)Button.ZoomIn, true);

            // Remembered so BeginDocumentSnapshot can put the saved-as text back at the designer
            // position (Y 195) after EndDocumentSnapshot or UsingCamera moved it.
            originalMessageLocation = labelImageName.Location;
        }

        private void BeginDocumentSnapshot()
        {
            Cursor.Current = Cursors.WaitCursor;

            labelReadyToScan.Visible = false;

            bool isImageLoaded = false;

            //Try 3 Times to load the file.  Fail if the image is invalid.
            for (int i = 0; (isImageLoaded == false) && (i < 3); i++)
            {
                try
                {
                    // The viewer is shown before loading, so a failed attempt is undone only by
                    // EndDocumentSnapshot on the third try.
                    imageViewerSnapshot.Visible = true;
                    imageViewerSnapshot.BringToFront();

                    imageViewerSnapshot.LoadImage(documentPathAndFileName);
                    imageViewerSnapshot.ZoomToFit();
                    isImageLoaded = true;
                }
                
                catch (System.Exception ex)
                {
                    string exString = "Trying to load image " + documentPathAndFileName +
                        " failed on try #" + (i + 1);
                    DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_ERROR, exString);
                    DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_ERROR, ex.ToString());

                    // On the third failure (i is 2), the preview is closed, the error is shown
                    // unless in TestMode, and nothing below runs. Earlier failures wait 500 ms and
                    // retry.
                    if (i == 2)
                    {
                        EndDocumentSnapshot();

                        if (!TestMode)
                        {
                            MessageBox.Show(ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_InvalidImageFile"),
                                ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_Error"));
                        }
                        return;
                    }
                    System.Threading.Thread.Sleep(500);
                }
            }

            // Moves the label into the viewer so it draws over the image; EndDocumentSnapshot adds
            // it back to the form.
            imageViewerSnapshot.Controls.Add(labelImageName);

            string captureOutput = ResourceHelper.GetResourceString("DocumentCaptureForm_Label_SavedAs") + " "
                + Path.GetFileName(documentPathAndFileName);

            labelImageName.Font = new Font(labelImageName.Font.Name, 10, FontStyle.Regular);
            Graphics graphics = this.CreateGraphics();
            SizeF stringSize = graphics.MeasureString(captureOutput, labelImageName.Font);

            // Drops from 10 to 8 points when the text is wider than the label minus 5 pixels,
            // which is 229 with the designer width of 234. The 8-point text is not measured again.
            if (stringSize.Width > (labelImageName.Width - 5))
            {
                labelImageName.Font = new Font(labelImageName.Font.Name, 8, FontStyle.Regular);
            }
            graphics.Dispose();
            labelImageName.Text = captureOutput;

            labelImageName.Location = new Point(labelImageName.Location.X, originalMessageLocation.Y);

            labelImageName.Visible = true;

            // Lets the host refresh its file transfer button now that a file is shown.
            UpdateSendFileOption();

            Cursor.Current = Cursors.Default;
        }

        private void EndDocumentSnapshot()
        {
            Cursor.Current = Cursors.WaitCursor;

            // Restores the designer font, bold at 10 points, which BeginDocumentSnapshot replaced
            // with regular.
            labelImageName.Font = new Font(labelImageName.Font.Name, 10, FontStyle.Bold);
            labelImageName.Text = string.Empty;

            labelImageName.Visible = false;

            if (UsingCamera)
            {
                labelImageName.Location = new Point(labelImageName.Location.X, pnlVideoPreviewArea.Bottom);
            }
            else
            {
                labelImageName.Location = new Point(labelImageName.Location.X, pbDocument.Bottom);
            }

            imageViewerSnapshot.Visible = false;

            imageViewerSnapshot.SendToBack();

            // The loaded image is disposed here rather than left to the collector.
            if (imageViewerSnapshot.ViewImage != null)
            {
                imageViewerSnapshot.ViewImage.Dispose();
                imageViewerSnapshot.ViewImage = null;
            }

            labelReadyToScan.Visible = true;

            // Clearing the path turns Discard and Send to Server into no-ops until the next
            // ShowPreview.
            documentPathAndFileName = null;

            UpdateSendFileOption();

            this.Controls.Add(labelImageName);

            Cursor.Current = Cursors.Default;
        }

        private void DiscardDocument()
        {
            // Skips null or empty paths; it does not hide the preview itself.
            if (documentPathAndFileName != null && documentPathAndFileName != string.Empty
                && RequestDiscardImage != null)
            {
                RequestDiscardImage(documentPathAndFileName);
            }
        }

        private void UpdateSendFileOption()
        {
            if (RequestUpdateFileTransferButton != null)
                RequestUpdateFileTransferButton();
        }

        private void ShowFocusSetting()
        {
            if (InvokeRequired)
            {
                Invoke(new System.Threading.ThreadStart(ShowFocusSetting));
                return;
            }

            tbFocus.Visible = true;
            tbFocus.BringToFront();
            // Shows the value after the step and leaves hiding the bar to focusDisplayTimeout_Tick
            // once displayTimeout has passed.
            tbFocus.Value = (int)DocumentImagingObject.ManualFocusSetting;
            focusDisplayTimeout.Interval = displayTimeout;
            focusDisplayTimeout.Enabled = true;
        }

        private void ReduceManualFocus()
        {
            // Any step switches to manual focus first, so pressing a focus key leaves autofocus.
            if (DocumentImagingObject.FocusMethod != DocumentCapture.FocusMethodType.Manual)
            {
                DocumentImagingObject.FocusMethod = DocumentCapture.FocusMethodType.Manual;
            }

            // Steps only when a whole step fits above the minimum. With a minimum of 0, a step of
            // 10 and a setting of 8, nothing changes, so the setting never goes below the minimum.
            if (DocumentImagingObject.ManualFocusSetting >= 
                DocumentImagingObject.MinimumFocusValue + adjustedFocusIncrement)
            {
                DocumentImagingObject.ManualFocusSetting -= adjustedFocusIncrement; 
            }
        }

        private void IncreaseManualFocus()
        {
            if (DocumentImagingObject.FocusMethod != DocumentCapture.FocusMethodType.Manual)
            {
                DocumentImagingObject.FocusMethod = DocumentCapture.FocusMethodType.Manual;
            }

            // Mirrors the lower bound: with a maximum of 255 and a step of 10, 250 stays 250 and
            // 245 becomes 255.
            if (DocumentImagingObject.ManualFocusSetting <= 
                DocumentImagingObject.MaximumFocusValue - adjustedFocusIncrement)
            {
                DocumentImagingObject.ManualFocusSetting += adjustedFocusIncrement;
            }
        }
        
        #endregion

        private void messageTimeout_Tick(object sender, EventArgs e)
        {
            // Hides and clears the guidance or status text after displayTimeout; disabling the
            // timer makes it fire once.
            labelImageName.Visible = false;
            labelImageName.Text = string.Empty;
            messageTimeout.Enabled = false;
        }

        private void DocumentCaptureGuidance(object sender, GuidanceEventArgs args)
        {
            // Guidance from the imager closes an open preview, so the message is seen with the
            // live view.
            if (imageViewerSnapshot.Visible)
            {
                EndDocumentSnapshot();
            }

            // Stopping the timer before starting it again gives each message its own full display
            // time.
            messageTimeout.Enabled = false;
            labelImageName.Visible = true;

            // The first set flag wins, in this order. If none is set, the previous text is shown
            // again for displayTimeout.
            if (args.ImagerFar)
            {
                labelImageName.Text = ResourceHelper.GetResourceString(
                    "DocumentCaptureForm_GuidanceMessage_MoveCloser");
            }
            else if (args.FocusCheckFailure)
            {
                labelImageName.Text = ResourceHelper.GetResourceString(
                    "DocumentCaptureForm_GuidanceMessage_FocusFailure");
            }
            else if (args.ImagerSharp)
            {
                labelImageName.Text = ResourceHelper.GetResourceString(
                    "DocumentCaptureForm_GuidanceMessage_ImagerSharp");
            }
            else if (args.InternalError)
            {
                labelImageName.Text = ResourceHelper.GetResourceString(
                    "DocumentCaptureForm_GuidanceMessage_InternalError");
            }
            labelImageName.BringToFront();
            messageTimeout.Enabled = true;
        }

        private void DocumentCaptureForm_Load(object sender, EventArgs e)
        {
            //check if the object is null
            if (DocumentImagingObject == null)
            {
                // Without a capture object, the form says scanning is not possible, disables
                // Settings and closes; the rest of Load still runs.
                labelReadyToScan.Text = ResourceHelper.GetResourceString(
                    "DocumentCaptureForm_Label_ScanNotPossible");
                menuItemSettings.Enabled = false;
                Close();
            }

            volumeButtonTimer = new System.Windows.Forms.Timer();
            // Repeats a held F6/F7 step about every 33 ms, roughly 30 steps a second, after
            // VolumeKeyDown's first step.
            volumeButtonTimer.Interval = 33;
            volumeButtonTimer.Tick += new System.EventHandler(volumeButtonTimer_Tick);
            volumeButtonTimer.Enabled = false;

            // The viewer made its window before the form's (its resize asks for its handle); a
            // hidden one is never put into the form's window on the desktop (Mono), so it is added
            // again, at the back where EndDocumentSnapshot leaves it, now that the form's window exists.
            Controls.Remove(imageViewerSnapshot);
            Controls.Add(imageViewerSnapshot);

            UpdateSendFileOption();
        }

        private void DocumentCaptureForm_Activated(object sender, EventArgs e)
        {
            // Handlers are attached on every activation and removed in OnDeactivate, so each one
            // is attached only once at a time.
            KeyPreview = true;
            this.KeyDown += new KeyEventHandler(DocumentCaptureForm_KeyDown);
            this.KeyUp += new KeyEventHandler(DocumentCaptureForm_KeyUp);

            if (UsingCamera)
            {
                // Starts the F6/F7 hook registered by UsingCamera; OnDeactivate stops it.
                LowLevelKeyboard.Init();
            }
            UpdateSendFileOption();

            if (ApplicationConfiguration.FileIndexInformation != null)
            {
                // A required index setup is requested once per form, passing false where the menu
                // item passes true. Disabled removes the menu item, which a later UpdateOptions
                // call adds back if ShowIndexSettingsButton is true.
                if(ApplicationConfiguration.FileIndexInformation.allowIndexInformationChanges == AllowIndexInformationChanges.Required && !fileIndexSettingsSet)
                {
                    if(RequestIndexSettingsView != null)
                    {
                        fileIndexSettingsSet = true;
                        RequestIndexSettingsView(false);
                    }
                }
                else if(ApplicationConfiguration.FileIndexInformation.allowIndexInformationChanges == AllowIndexInformationChanges.Disabled)
                {
                    menuItemOptions.MenuItems.Remove(menuItemIndexSettings);
                }
            }
        }

        protected override void OnDeactivate(EventArgs e)
        {
            //Turn off the keyboard events before trying to close the form
            base.OnDeactivate(e);

            //Uninit the form immediately before closing - this prevents the form from
            //being active and capturing doc at the same time.
            KeyPreview = false;
            this.KeyDown -= new KeyEventHandler(DocumentCaptureForm_KeyDown);
            this.KeyUp -= new KeyEventHandler(DocumentCaptureForm_KeyUp);

            if (UsingCamera)
            {
                LowLevelKeyboard.DeInit();
                // Hides the camera viewfinder while another window is active.
                if (DocumentImagingObject != null)
                {
                    DocumentImagingObject.HideViewFinder();
                }
            }

        }

        /// <summary>
        /// Up and Down go to DocumentCaptureForm_KeyDown, as on the device, instead of moving the
        /// focus between the controls.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Up || keyData == Keys.Down)
            {
                return false;
            }

            return base.ProcessDialogKey(keyData);
        }

        private void DocumentCaptureForm_Closing(object sender, CancelEventArgs e)
        {
            //if the preview is showing, get input and return
            if (imageViewerSnapshot.Visible)
            {
                // With a preview open, closing first hands the image to RequestSaveImage, or just
                // ends the preview if nothing listens.
                if (RequestSaveImage != null)
                    RequestSaveImage(this);
                else
                    EndDocumentSnapshot();

                // Only the Exit menu item sets userPressedExit. Any other close leaves the form
                // open once the preview has been handled.
                if (!userPressedExit)
                {
                    e.Cancel = true;
                    return;
                }
            }

            Cursor.Current = Cursors.WaitCursor;

            // Confirmation appears only when it is enabled, outside TestMode and with a capture
            // object; answering No cancels the close and resets the cursor.
            if (ShowExitConfirmation && TestMode == false)
            {
                if (DocumentImagingObject != null)
                {
                    if (MessageBox.Show(ResourceHelper.GetResourceString(
                        "DocumentCaptureForm_MessageBox_ExitConfirmation"),
                        ResourceHelper.GetResourceString(
                        "DocumentCaptureForm_MessageBox_Confirmation"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                        == DialogResult.No)
                    {
                        e.Cancel = true;
                        Cursor.Current = Cursors.Default;
                        return;
                    }
                }
            }
            Cursor.Current = Cursors.Default;
        }


        private void documentCapture_Capture(object sender, DocumentCaptureEventArgs e)
        {
            messageTimeout.Enabled = false;
            // Stopping the message timer keeps the processing text from being hidden during
            // capture. Refresh paints it at once instead of at the next idle paint.
            if (e.DocCapInProcess)
            {
                labelImageName.Visible = true;
                labelImageName.Text = ResourceHelper.GetResourceString(
                    "DocumentCaptureForm_GuidanceMessage_ProcessingImage");
                
                labelImageName.BringToFront();
                labelImageName.Refresh();
            }

            if (DocumentImagingCapture != null)
                DocumentImagingCapture(sender, e);
        }

        private void documentCapture_SnapshotCapture(object sender, DocumentSnapshotCaptureEventArgs e)
        {
            messageTimeout.Enabled = false;
            // The snapshot has arrived, so the next Enter may request another.
            waitingForSnapshot = false;
            if (SnapshotCapture != null)
                SnapshotCapture(sender, e);
        }

        private void documentCapture_Guidance(object sender, GuidanceEventArgs e)
        {
            // Invoke runs the handler on the UI thread and blocks the raising thread until it
            // finishes.
            Invoke(new DocumentCaptureGuidanceEventHandler(DocumentCaptureGuidance), new object[] { sender, e });
        }

        private void documentCapture_Error(object sender, Intermec.DataCollection.ErrorEventArgs e)
        {
            waitingForSnapshot = false;
            // Subscribers to DocumentImagingError run on the UI thread through Invoke; with none,
            // only waitingForSnapshot is cleared.
            if (DocumentImagingError != null)
                Invoke(new DocumentCaptureErrorEventHandler(DocumentImagingError), new object[] { sender, e });
        }

        private void DocumentCaptureForm_Resize(object sender, EventArgs e)
        {
            if (DocumentImagingObject != null)
            {
                if(DocumentCaptureSettings.CameraSupported)
                {
                    // Coordinates are recalculated only while the viewfinder is on, using the same
                    // two layouts as SetupVideoPreview. Any exception is logged and not raised
                    // from the resize.
                    if(DocumentImagingObject.ViewFinderEnable)
                    {
                        try
                        {
                            if (!AllowFullScreenViewFinder)
                            {
                            DocumentImagingObject.SetViewFinderCoordinates(
                                pnlVideoPreviewArea.Left,
                                pnlVideoPreviewArea.Top + this.Location.Y,
                                pnlVideoPreviewArea.Right,
                                pnlVideoPreviewArea.Bottom + this.Location.Y);
                            }
                            else
                            {
                                DocumentImagingObject.SetViewFinderCoordinates(0, 0,
                                    System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width,
                                    System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
                            }
                        }
                        catch (Exception ex)
                        {
                            DebugLog.Write(ex.ToString());
                        }
                    }
                }
            }
        }

        private void focusDisplayTimeout_Tick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                // Invoke with the same sender and arguments re-enters this method on the UI
                // thread.
                Invoke(new System.EventHandler(focusDisplayTimeout_Tick), new object[] { sender, e });
                return;
            }
            
            // Hides the focus bar after displayTimeout; disabling the timer makes it fire once per
            // display.
            tbFocus.Visible = false;
            tbFocus.SendToBack();
            focusDisplayTimeout.Enabled = false;
        }
    }
}
