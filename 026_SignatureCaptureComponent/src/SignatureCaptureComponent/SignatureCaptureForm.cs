using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FeaturesDemoComponents;
using Intermec.Components;
using Intermec.Components.UI;
using Intermec.DataCollection;

namespace SignatureCaptureComponent
{
    public partial class SignatureCaptureForm : Form, ISignatureCaptureForm, IModal, IGetUserResponse, IWaitIndicator, IDisposable
    {
        #region Events
        public event EventHandler DiscardCapture;
        public event EventHandler RequestSendToServer;
        public event SaveCaptureDelegate SaveCapture;
        public event CaptureCompleteDelegate CaptureComplete;
        public event BarcodeDelegate Barcode;
        #endregion

        #region Member Variables
        private BarcodeReader barcodeReader = null;
        private SignatureCapture2 signatureCapture = null;
        private Timer clock = new Timer();
        private int messageInterval = 3500;
        private bool imageSnapshotActive = false;
        private bool showExitConfirmation = false;
        private bool testMode = false;
        private bool isOpen = false;
        #endregion

        #region Constructor
        public SignatureCaptureForm()
        {
            InitializeComponent();
            InitializeControls();
        }
        #endregion

        #region Initialization Methods
        private void InitializeControls()
        {
            // Set control property defaults
            BackColor = Intermec.Components.UI.Default.BackColor;
            ForeColor = Intermec.Components.UI.Default.ForeColor;
            Text = ResourceHelper.GetResourceString("SignatureCaptureForm_Title");
            labelCaptureInstructions.Text = ResourceHelper.GetResourceString("SignatureCaptureForm_Label_CaptureInstructions");
            menuItemOptions.Text = ResourceHelper.GetResourceString("SignatureCaptureForm_MenuItem_Options");
            menuItemExit.Text = ResourceHelper.GetResourceString("SignatureCaptureForm_MenuItem_Exit");
            miSendToServer.Text = ResourceHelper.GetResourceString("SignatureCaptureForm_MenuItem_SendToServer");
            imageViewer.BackColor = this.BackColor;
            labelCaptureInstructions.BackColor = this.BackColor;
            labelCaptureInstructions.ForeColor = this.ForeColor;
            labelImageName.BackColor = this.BackColor;
            labelImageName.ForeColor = this.ForeColor;
            labelGuidance.BackColor = this.BackColor;
            labelGuidance.ForeColor = this.ForeColor;

            // Set up buttons
            imageViewer.ButtonSize = new Size(42, 42);

            // Set up which buttons have other functions
            imageViewer.ZoomInButtonIndex = (int)Buttons.ZoomIn;
            imageViewer.ZoomOutButtonIndex = (int)Buttons.ZoomOut;

            // Assign image to buttons
            imageViewer.SetAlphaButtonImages((byte[])ResourceHelper.GetResourceObject("Alpha_button_normal"));
            imageViewer.SetAlphaButtonSelectedImages((byte[])ResourceHelper.GetResourceObject("Alpha_button_selected"));

            // Set icon image
            imageViewer.SetAlphaIconImage((int)Buttons.Discard, (byte[])ResourceHelper.GetResourceObject("aDiscard"));
            imageViewer.SetAlphaIconImage((int)Buttons.ZoomOut, (byte[])ResourceHelper.GetResourceObject("aZoom_out_normal"));
            imageViewer.SetAlphaIconImage((int)Buttons.ZoomIn, (byte[])ResourceHelper.GetResourceObject("aZoom_in_normal"));
            imageViewer.SetAlphaIconImage((int)Buttons.Save, (byte[])ResourceHelper.GetResourceObject("aAccept"));

            // Set pressed icon
            imageViewer.SetAlphaSelectedIconImage((int)Buttons.Discard, (byte[])ResourceHelper.GetResourceObject("aDiscard_selected"));
            imageViewer.SetAlphaSelectedIconImage((int)Buttons.ZoomOut, (byte[])ResourceHelper.GetResourceObject("aZoom_out_selected"));
            imageViewer.SetAlphaSelectedIconImage((int)Buttons.ZoomIn, (byte[])ResourceHelper.GetResourceObject("aZoom_in_selected"));
            imageViewer.SetAlphaSelectedIconImage((int)Buttons.Save, (byte[])ResourceHelper.GetResourceObject("aAccept_selected"));

            // Set disabled buttons
            imageViewer.SetAlphaDisabledIconImage((int)Buttons.ZoomOut, (byte[])ResourceHelper.GetResourceObject("aZoom_out_greyed"));
            imageViewer.SetAlphaDisabledIconImage((int)Buttons.ZoomIn, (byte[])ResourceHelper.GetResourceObject("aZoom_in_greyed"));

            // Set button visibility
            imageViewer.SetVisible(0, false);
            imageViewer.SetVisible((int)Buttons.Discard, true);
            imageViewer.SetVisible((int)Buttons.ZoomOut, true);
            imageViewer.SetVisible((int)Buttons.ZoomIn, true);
            imageViewer.SetVisible((int)Buttons.Save, true);
        }

        /// <summary>
        /// The scanner is created once. If creation fails, the field stays null and the form shows
        /// the initialization warning. BarcodeScannerSettings retries creation on its next read.
        /// </summary>
        private void InitializeScanner()
        {
            if (barcodeReader == null)
            {
                try
                {
                    barcodeReader = BarcodeScanner.GetInstance();
                    barcodeReader.BarcodeRead += new BarcodeReadEventHandler(barcodeReader_BarcodeRead);

                    // The scanner is toggled off in BeginSignatureSnapshot and back on in
                    // EndSignatureSnapshot, so scans only reach Barcode outside review.
                    barcodeReader.ScannerEnable = true;

                    // Thread the read event. This is a less intrusive approach (and is recommended)
                    barcodeReader.ThreadedRead(true);
                }
                catch
                {                    
                    if (!TestMode)
                    {
                        MessageBox.Show(ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_ScannerError"),
                            ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_Error"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                    barcodeReader = null;
                }
            }
        }

        /// <summary>
        /// This is the same lazy pattern as the scanner. A null result means creation failed, and a
        /// later SignatureCaptureSettings read tries again.
        /// </summary>
        private void InitializeSignatureCapture()
        {
            if (signatureCapture == null)
            {
                try
                {
                    signatureCapture = new SignatureCapture2();

                    // Add capture event handler
                    signatureCapture.Capture += new Sigcap2CaptureEventHandler(signatureCapture_Capture);
                    signatureCapture.Direction += new Sigcap2DirectionEventHandler(signatureCapture_Direction);
                    
                    if (TestMode)
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.LOG_LEVEL_4, "Sig Cap object created");
                    }
                }
                catch (Exception ex)
                {
                    // Logged at level 0 regardless of test mode, so failures are recorded even
                    // when the dialog is suppressed.
                    DebugLog.Write(DebugLog.LOGLEVEL.LOG_LEVEL_0, ex.ToString());

                    if (!TestMode)
                    {
                        MessageBox.Show(ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_SignatureError"),
                            ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_Error "),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }

                    signatureCapture = null;
                }
            }
        }
        #endregion

        #region Event Handlers
        // Form load
        private void SignatureCaptureForm_Load(object sender, EventArgs e)
        {
            // Load runs both initializations first, so the warning label can reflect either
            // failure.
            Cursor.Current = Cursors.WaitCursor;

            InitializeScanner();
            InitializeSignatureCapture();

            // If either scanner or signature capture failed to initialize show configuration warning
            if (barcodeReader == null || signatureCapture == null)
            {
                labelCaptureInstructions.Text = ResourceHelper.GetResourceString("SignatureCaptureForm_Label_InitializationError");
            }

            labelImageName.Visible = false;

            // The viewer made its window before the form's (its resize asks for its handle); a
            // hidden one is never put into the form's window on the desktop (Mono), so it is added
            // again, in its place, now that the form's window exists.
            Controls.Remove(imageViewer);
            Controls.Add(imageViewer);
            Controls.SetChildIndex(imageViewer, 0);

            clock.Tick += new EventHandler(clock_Tick);
            clock.Interval = messageInterval;
            // The timer stays disabled until a Direction event needs a hint hidden.
            clock.Enabled = false;

            // Marks the form as open, which makes Dispose from another thread block until disposal
            // completes.
            isOpen = true;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Invoke is synchronous, so the capture thread waits until CaptureComplete subscribers on
        /// the UI thread return.
        /// </summary>
        private void signatureCapture_Capture(object sender, CaptureEventArgs args)
        {
            // Must invoke since we are on a non-UI (Capture event) thread 
            if (InvokeRequired)
            {
                Invoke(new Sigcap2CaptureEventHandler(signatureCapture_Capture), new object[] { sender, args });
            }
            else
            {
                // Once the Capture event has occurred no further direction
                // help is needed.
                labelGuidance.Visible = false;

                // fire CaptureComplete of subscriber is not null
                if (CaptureComplete != null)
                    CaptureComplete(args.Filename);
            }
        }

        /// <summary>
        /// Runs on a capture thread and is re-entered on the UI thread. Only one hint is shown per
        /// event, checked in this order: back, closer, down, up, left, right. If no flag is set,
        /// the previous text is shown again.
        /// </summary>
        private void signatureCapture_Direction(object sender, DirectionEventArgs DirectionEventArgs)
        {
            // Must invoke since we are on a non-UI (Direction event) thread 
            if (InvokeRequired)
            {
                Invoke(new Sigcap2DirectionEventHandler(signatureCapture_Direction), new object[] { sender, DirectionEventArgs });
            }
            else
            {
                // We do not want to show direction guidance if we are in the middle of saving a signature.
                if (!imageViewer.Visible)
                {
                    // we will only pay attention to one direction at a time
                    // for the purpose of this sample a vertical direction will 
                    // take precedence
                    if (DirectionEventArgs.MoveBackward)
                        labelGuidance.Text = ResourceHelper.GetResourceString("SignatureCaptureForm_Guidance_MoveBack");
                    else if (DirectionEventArgs.MoveForward)
                        labelGuidance.Text = ResourceHelper.GetResourceString("SignatureCaptureForm_Guidance_MoveCloser");
                    else if (DirectionEventArgs.MoveDown)
                        labelGuidance.Text = ResourceHelper.GetResourceString("SignatureCaptureForm_Guidance_MoveDown");
                    else if (DirectionEventArgs.MoveUp)
                        labelGuidance.Text = ResourceHelper.GetResourceString("SignatureCaptureForm_Guidance_MoveUp");
                    else if (DirectionEventArgs.MoveLeft)
                        labelGuidance.Text = ResourceHelper.GetResourceString("SignatureCaptureForm_Guidance_MoveLeft");
                    else if (DirectionEventArgs.MoveRight)
                        labelGuidance.Text = ResourceHelper.GetResourceString("SignatureCaptureForm_Guidance_MoveRight");

                    labelGuidance.Visible = true;
                    labelGuidance.BringToFront();

                    // The hint is hidden by clock_Tick after messageInterval, which is 3500 ms.
                    clock.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Stops after a single tick, so each shown hint is hidden once and is not re-hidden
        /// repeatedly.
        /// </summary>
        private void clock_Tick(object sender, EventArgs e)
        {
            clock.Enabled = false;
            labelGuidance.Visible = false;
            labelGuidance.SendToBack();
        }

        /// <summary>
        /// No UI thread marshalling happens here. Reads are threaded (ThreadedRead), so subscribers
        /// must invoke before touching controls.
        /// </summary>
        private void barcodeReader_BarcodeRead(object sender, BarcodeReadEventArgs bre)
        {
            // Check for subscriber (fire sent data event)
            if (Barcode != null)
                Barcode(bre);
        }

        /// <summary>
        /// Closing has two modes. While a snapshot is under review, a close request (back button,
        /// Exit, Escape) is turned into a save request and the close is cancelled, so the form
        /// stays up. Otherwise the form really closes, after an optional confirmation.
        /// </summary>
        private void SignatureCaptureForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (imageSnapshotActive)
            {
                Cursor.Current = Cursors.WaitCursor;

                // Signal that user would like to save capture (image does not get discarded)
                if (SaveCapture != null)
                    SaveCapture(null);

                // Cancelling keeps the form open; the subscriber is expected to finish the save
                // and call EndSignatureSnapshot.
                e.Cancel = true;
                Cursor.Current = Cursors.Default;
            }
            else
            {
                // Confirm exit?
                if (ShowExitConfirmation && !TestMode)
                {
                    // Button2 makes "No" the default, so an accidental confirm keeps the form
                    // open. In test mode this dialog is never shown and the close always proceeds.
                    if (MessageBox.Show(ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_ExitConfirmation"),
                        ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_Confirmation"),
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2) == DialogResult.No)
                    {
                        e.Cancel = true;
                        // Returning here leaves the scanner, signature capture and timer
                        // untouched, so the still-open form keeps working.
                        return;
                    }
                }

                // Dispose of controls
                // Barcode reader
                if (barcodeReader != null)
                {
                    // Handlers are detached before the reference is dropped so a late scan cannot
                    // call into a closing form.
                    barcodeReader.BarcodeRead -= new BarcodeReadEventHandler(barcodeReader_BarcodeRead);
                    barcodeReader = null;
                }

                // Signature Capture
                if (signatureCapture != null)
                {
                    // Both handlers are removed before Dispose, so no Capture or Direction
                    // callback arrives while the object is being torn down.
                    signatureCapture.Capture -= new Sigcap2CaptureEventHandler(signatureCapture_Capture);
                    signatureCapture.Direction -= new Sigcap2DirectionEventHandler(signatureCapture_Direction);
                    signatureCapture.Dispose();
                    signatureCapture = null;

                    if (TestMode)
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.LOG_LEVEL_4, "Sig Cap object disposed");
                    }
                }

                // If user exits out of the signature capture form via "back" button (Pocket PC) or alt-F4 then we want to 
                // reset the form state variables.
                if (clock != null)
                {
                    // The timer is unhooked and disposed here. Load subscribes to clock.Tick
                    // again, so Load must not run after this point on the same instance.
                    clock.Tick -= new EventHandler(clock_Tick);
                    clock.Enabled = false;
                    clock.Dispose();
                    clock = null;
                }

                // Cleared so that a later Dispose from another thread uses BeginInvoke rather than
                // a blocking Invoke.
                isOpen = false;
            }
        }

        /// <summary>
        /// Simple form key press event. Although not necessary as a hot key, users typcally expect
        /// to be able to use the two nav keys for zoom in/out in lieu of the buttons. Note that
        /// we are using the form KeyPreview event but not true for all implementations. For more
        /// complex implementations you can add just to the appropriate UI control.
        /// </summary>
        private void SignatureCaptureForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in the designer, so the form sees these keys before the focused
            // control. Marking them handled stops the control from acting on them as well.
            switch (e.KeyCode)
            {
                case Keys.Down:
                    e.Handled = true;
                    imageViewer.ZoomOut();
                    break;

                case Keys.Up:
                    e.Handled = true;
                    imageViewer.ZoomIn();
                    break;

                case Keys.Escape:
                    e.Handled = true;
                    // Setting DialogResult on a modal form closes it, which goes through the
                    // Closing handler and its save or confirmation logic.
                    DialogResult = DialogResult.Cancel;
                    break;
            }
        }

        /// <summary>
        /// Up and Down go to SignatureCaptureForm_KeyDown, as on the device, instead of moving the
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

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            // Under Mono setting DialogResult already raises Closing; a close cancelled there (a
            // capture under review is saved instead) leaves it None and the form up
            if (DialogResult != DialogResult.None)
                Close();
        }

        private void miSendToServer_Click(object sender, EventArgs e)
        {
            // Signal that user would like to send to server (signature capture is keeping track
            // of the signatures currently in the folder)
            if (RequestSendToServer != null)
                RequestSendToServer(this, e);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Takes an object so it matches the Set delegate used by Invoke. Values that are not bool
        /// are ignored.
        /// </summary>
        private void SetWaitCursor(object value)
        {
            if (value is bool)
            {
                // Invoke if needed,
                if (InvokeRequired)
                {
                    Invoke(new Set(SetWaitCursor), new object[] { value });
                }
                else
                {
                    if ((bool)value == true)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                    }
                    else
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
            }
        }
        #endregion

        #region ViewImage Events
        /// <summary>
        /// Only Discard and Save are handled here. ZoomIn and ZoomOut are handled by the viewer
        /// itself through the indices set in InitializeControls.
        /// </summary>
        private void imageViewer_ButtonClick(object sender, IndexedEventArgs e)
        {
            switch (e.Index)
            {
                case (int)Buttons.Discard:
                    // Fire event if there is a subscriber
                    if (DiscardCapture != null)
                        DiscardCapture(sender, e);
                    break;

                case (int)Buttons.Save:
                    // Signal that user would like to save capture (image gets discarded)
                    if (SaveCapture != null)
                        SaveCapture(null);
                    break;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Reference to signature capture component to allow for settings to be exposed
        /// to consumers
        /// </summary>
        public SignatureCapture2 SignatureCaptureSettings
        {
            // Reading this property creates the component on demand. The result is null if
            // creation fails.
            get
            {
                if (signatureCapture == null)
                {
                    InitializeSignatureCapture();
                }

                return signatureCapture;
            }

            set
            {
                // The previous component is unhooked and disposed before the new value replaces
                // it.
                if (signatureCapture != null)
                {
                    signatureCapture.Capture -= new Sigcap2CaptureEventHandler(signatureCapture_Capture);
                    signatureCapture.Direction -= new Sigcap2DirectionEventHandler(signatureCapture_Direction);
                    signatureCapture.Dispose();
                    signatureCapture = null;

                    if (TestMode)
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.LOG_LEVEL_4, "Sig Cap object disposed");
                    }
                }

                signatureCapture = value;
            }
        }

        /// <summary>
        /// Reference to barcode scanner component to allow for settings to be exposed
        /// to consumers
        /// </summary>
        public BarcodeReader BarcodeScannerSettings
        {
            get
            {
                if (barcodeReader == null)
                {
                    InitializeScanner();
                }

                return barcodeReader;
            }

            set
            {
                if (barcodeReader != null)
                {
                    barcodeReader.BarcodeRead -= new BarcodeReadEventHandler(barcodeReader_BarcodeRead);
                    barcodeReader = null;
                }

                barcodeReader = value;
            }
        }

        public bool ShowExitConfirmation
        {
            get
            {
                return showExitConfirmation;
            }

            set
            {
                showExitConfirmation = value;
            }
        }

        public bool ShowSendToServer
        {
            get
            {
                return menuItemOptions.MenuItems.Contains(miSendToServer);
            }

            set
            {
                // Acts only on a real change, so the menu item is never added twice or removed
                // when it is absent.
                if (value == true && ShowSendToServer == false)
                {
                    // Store current menu items
                    List<MenuItem> mis = new List<MenuItem>();

                    // The existing items are copied, cleared and re-added so Send To Server ends
                    // up first in the Options menu.
                    for (int i = 0; i < menuItemOptions.MenuItems.Count; i++)
                    {
                        mis.Add(menuItemOptions.MenuItems[i]);
                    }

                    // Clear current menu items
                    menuItemOptions.MenuItems.Clear();

                    // Add context menu for Send To Server
                    menuItemOptions.MenuItems.Add(miSendToServer);

                    // Re add ciritical menu items
                    for (int i = 0; i < mis.Count; i++)
                    {
                        menuItemOptions.MenuItems.Add(mis[i]);
                    }
                }
                else if (value == false && ShowSendToServer == true)
                {
                    menuItemOptions.MenuItems.Remove(miSendToServer);
                }
            }
        }

        public bool TestMode
        {
            get
            {
                return testMode;
            }

            set
            {
                testMode = value;
            }
        }
        #endregion

        #region ISignatureCaptureForm
        /// <summary>
        /// Switches the form into review mode. The scanner is paused, the instructions are hidden,
        /// and the image is loaded and fitted. imageSnapshotActive then turns a close request into
        /// a save request.
        /// </summary>
        public void BeginSignatureSnapshot(string imagePathAndFileName)
        {
            Cursor.Current = Cursors.WaitCursor;

            imageSnapshotActive = true;

            // Disable barcode reader
            if (barcodeReader != null)
            {
                barcodeReader.ScannerEnable = false;
            }

            // Clear review area and take away instructions
            labelCaptureInstructions.Visible = false;

            // Load captured image onto imager viewer
            try
            {
                imageViewer.LoadImage(imagePathAndFileName);
                imageViewer.ZoomToFit();
            }
            catch
            {
                if (!TestMode)
                {
                    MessageBox.Show(ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_InvalidImageError"),
                        ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_Error"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                // On a load failure the viewer is still shown, empty, so the user can still
                // discard or save.
                imageViewer.ViewImage = null;
            }

            imageViewer.Visible = true;			

            // Get the image name
            labelImageName.Text = System.IO.Path.GetFileName(imagePathAndFileName);

            // Check to see if file name will fit in label if it will not  do not make bold
            labelImageName.Visible = true;

            // Bold 10 pt is tried first; if the name is wider than the label less a 5 px margin,
            // it falls back to regular 8 pt. For example, with the 240 px designer width, any text
            // measuring over 235 px switches to the smaller font.
            Graphics g = CreateGraphics();
            labelImageName.Font = new Font(labelImageName.Font.Name, 10, FontStyle.Bold);

            if (g.MeasureString(labelImageName.Text, labelImageName.Font).Width > labelImageName.Width - 5)
                labelImageName.Font = new Font(labelImageName.Font.Name, 8, FontStyle.Regular);
            g.Dispose();

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Reverses BeginSignatureSnapshot. The loaded bitmap is disposed before the reference is
        /// cleared so the image file's memory is released, then scanning resumes.
        /// </summary>
        public void EndSignatureSnapshot()
        {
            Cursor.Current = Cursors.WaitCursor;
            labelImageName.Text = string.Empty;
            labelImageName.Visible = false;

            imageViewer.Visible = false;
            if (imageViewer.ViewImage != null)
            {
                imageViewer.ViewImage.Dispose();
            }
            imageViewer.ViewImage = null;

            labelCaptureInstructions.Visible = true;

            // Enable barcode reader
            if (barcodeReader != null)
            {
                barcodeReader.ScannerEnable = true;
            }

            // Cleared last so that a close request arriving mid-reset still counts as a save.
            imageSnapshotActive = false;
            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Thread-aware replacement for Form.Dispose. Off the UI thread it marshals itself back and
        /// does nothing if the form is already disposed. While the form is open it uses Invoke, so
        /// the caller blocks until disposal finishes. Once the form has closed it uses BeginInvoke,
        /// which queues the disposal and returns without waiting.
        /// </summary>
        public new void Dispose()
        {
            // Under Mono InvokeRequired stays true once the handle is gone (the form's thread has
            // closed it), and there is then no thread to invoke on.
            if (InvokeRequired == true && IsHandleCreated)
            {
                if (IsDisposed == false)
                {
                    if (isOpen == true)
                    {
                        Invoke((Action)(() => 
                        {
                            Dispose();
                        }));        
                    }
                    else
                    {
                        BeginInvoke((Action)(() =>
                        {
                            Dispose();                   
                        }));    
                    }
                }
            }
            else
            {
                // Only reached on the UI thread, where the base Form disposal is safe to run
                // directly.
                base.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Hides Form.Close so callers on worker threads, such as capture or scan event code, can
        /// close the form. The call is marshalled synchronously to the UI thread.
        /// </summary>
        public new void Close()
        {
            if (InvokeRequired == true)
            {
                Invoke((Action)(() =>
                {
                    base.Close();
                }));
            }
            else
            {
                base.Close();
            }
        }

        #region IGetUserResponse Members

        public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // In test mode no dialog is shown and OK is returned, so automated runs never block on
            // user input.
            return (!TestMode) ? MessageBox.Show(text, caption, buttons, icon, defaultButton) : DialogResult.OK;
        }

        public DialogResult Show(string text, string caption)
        {
            return (!TestMode) ? MessageBox.Show(text, caption) : DialogResult.OK;
        }

        public DialogResult Show(string text)
        {
            return (!TestMode) ? MessageBox.Show(text) : DialogResult.OK;
        }

        #endregion

        #region IWaitIndicator Members

        public bool ShowWaitIndicator
        {
            set
            {   
                SetWaitCursor(value);
            }

            get
            {
                // This reports the cursor that is currently shown, not a flag stored by the
                // setter.
                return (Cursor.Current == Cursors.WaitCursor) ? true : false;
            }
        }

        #endregion

        #region IModal Members

        /// <summary>
        /// Explicit interface implementation that forwards to the Form's own modal ShowDialog.
        /// </summary>
        DialogResult Intermec.Components.IModal.ShowDialog()
        {
            return ShowDialog();
        }

        #endregion
    }
}
