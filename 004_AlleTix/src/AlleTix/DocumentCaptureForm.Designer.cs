using System;
using System.Drawing;
using System.Windows.Forms;
using Intermec.Components.UI;
using Intermec.DataCollection;
using FeaturesDemoComponents;

namespace AlleTix
{
    public partial class DocumentCaptureForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.menuItemGallery = new System.Windows.Forms.MenuItem();
            this.menuItemSettings = new System.Windows.Forms.MenuItem();
            this.menuItemFocusLock = new System.Windows.Forms.MenuItem();
            this.menuItemIndexSettings = new System.Windows.Forms.MenuItem();
            this.menuItemLocationServices = new System.Windows.Forms.MenuItem();
            this.miToServer = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator1 = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.menuItemFileTransfer = new System.Windows.Forms.MenuItem();
            this.labelReadyToScan = new System.Windows.Forms.Label();
            this.labelImageName = new Intermec.Components.UI.TransparentLabel();
            this.imageViewerSnapshot = new Intermec.Components.UI.ImageViewerWithButtons();
            this.pnlVideoPreviewArea = new System.Windows.Forms.Panel();
            this.tbFocus = new System.Windows.Forms.TrackBar();
            this.pbDocument = new Intermec.Components.UI.AlphaPictureBox();
            this.imageViewerSnapshot.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDocument)).BeginInit();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOptions);
            this.mainMenu1.MenuItems.Add(this.menuItemFileTransfer);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.MenuItems.Add(this.menuItemAbout);
            this.menuItemOptions.MenuItems.Add(this.menuItemGallery);
            this.menuItemOptions.MenuItems.Add(this.menuItemSettings);
            this.menuItemOptions.MenuItems.Add(this.menuItemFocusLock);
            this.menuItemOptions.MenuItems.Add(this.menuItemIndexSettings);
            this.menuItemOptions.MenuItems.Add(this.menuItemLocationServices);
            this.menuItemOptions.MenuItems.Add(this.miToServer);
            this.menuItemOptions.MenuItems.Add(this.menuItemSeparator1);
            this.menuItemOptions.MenuItems.Add(this.menuItemExit);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.Text = "Options";
            // 
            // menuItemAbout
            // 
            this.menuItemAbout.Text = "About";
            this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
            // 
            // menuItemGallery
            // 
            this.menuItemGallery.Text = "Gallery";
            this.menuItemGallery.Click += new System.EventHandler(this.menuItemGallery_Click);
            // 
            // menuItemSettings
            // 
            this.menuItemSettings.Text = "Settings";
            this.menuItemSettings.Click += new System.EventHandler(this.menuItemSettings_Click);
            // 
            // menuItemFocusLock
            // 
            this.menuItemFocusLock.Text = "Focus Lock";
            this.menuItemFocusLock.Click += new System.EventHandler(this.menuItemFocusLock_Click);
            // 
            // menuItemIndexSettings
            // 
            this.menuItemIndexSettings.Text = "Index Settings";
            this.menuItemIndexSettings.Click += new System.EventHandler(this.menuItemIndexSettings_Click);
            // 
            // menuItemLocationServices
            // 
            this.menuItemLocationServices.Text = "Location Services";
            this.menuItemLocationServices.Click += new System.EventHandler(this.menuItemLocationServices_Click);
            // 
            // miToServer
            // 
            this.miToServer.Text = "Send to Server";
            this.miToServer.Click += new System.EventHandler(this.miToServer_Click);
            // 
            // menuItemSeparator1
            // 
            this.menuItemSeparator1.Text = "-";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "Exit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // menuItemFileTransfer
            // 
            this.menuItemFileTransfer.Text = "File Transfer";
            this.menuItemFileTransfer.Click += new System.EventHandler(this.menuItemFileTransfer_Click);
            // 
            // labelReadyToScan
            // 
            this.labelReadyToScan.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // labelReadyToScan
            // 
            this.labelReadyToScan.BackColor = System.Drawing.Color.White;
            this.labelReadyToScan.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelReadyToScan.ForeColor = System.Drawing.Color.Black;
            this.labelReadyToScan.Location = new System.Drawing.Point(3, 8);
            this.labelReadyToScan.Name = "labelReadyToScan";
            this.labelReadyToScan.Size = new System.Drawing.Size(233, 252);
            // 
            // labelReadyToScan
            // 
            this.labelReadyToScan.Text = "1. Press scan button for preview\r\n2. Line up document as shown\r\n3. Please wait whi" +
                "le the image is being captured";
            // 
            // labelImageName
            // 
            this.labelImageName.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            // 
            // labelImageName
            // 
            this.labelImageName.BackColor = System.Drawing.Color.White;
            this.labelImageName.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.labelImageName.ForeColor = System.Drawing.Color.Black;
            this.labelImageName.Location = new System.Drawing.Point(3, 195);
            this.labelImageName.Name = "labelImageName";
            this.labelImageName.Size = new System.Drawing.Size(234, 25);
            this.labelImageName.TabIndex = 8;
            this.labelImageName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // imageViewerSnapshot
            // 
            this.imageViewerSnapshot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imageViewerSnapshot.Location = new System.Drawing.Point(0, 0);
            this.imageViewerSnapshot.Name = "imageViewerSnapshot";
            this.imageViewerSnapshot.Size = new System.Drawing.Size(240, 268);
            this.imageViewerSnapshot.TabIndex = 6;
            this.imageViewerSnapshot.Visible = false;
            this.imageViewerSnapshot.ButtonClick += new Intermec.Components.UI.IndexedEventHandler(this.imageViewerSnapshot_ButtonClick);
            // 
            // pnlVideoPreviewArea
            // 
            this.pnlVideoPreviewArea.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.pnlVideoPreviewArea.Location = new System.Drawing.Point(33, 0);
            this.pnlVideoPreviewArea.Name = "pnlVideoPreviewArea";
            this.pnlVideoPreviewArea.Size = new System.Drawing.Size(175, 239);
            this.pnlVideoPreviewArea.Visible = false;
            // 
            // tbFocus
            // 
            this.tbFocus.Enabled = false;
            this.tbFocus.Location = new System.Drawing.Point(0, 0);
            this.tbFocus.Maximum = 255;
            this.tbFocus.Name = "tbFocus";
            this.tbFocus.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.tbFocus.Size = new System.Drawing.Size(27, 189);
            this.tbFocus.TabIndex = 0;
            this.tbFocus.TickFrequency = 25;
            this.tbFocus.Visible = false;
            // 
            // pbDocument
            // 
            this.pbDocument.Location = new System.Drawing.Point(51, 88);
            this.pbDocument.Name = "pbDocument";
            this.pbDocument.Size = new System.Drawing.Size(139, 151);
            this.pbDocument.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // DocumentCaptureForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelImageName);
            this.Controls.Add(this.pbDocument);
            this.Controls.Add(this.labelReadyToScan);
            this.Controls.Add(this.imageViewerSnapshot);
            this.Controls.Add(this.pnlVideoPreviewArea);
            this.Controls.Add(this.tbFocus);
            this.ForeColor = System.Drawing.Color.Black;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "DocumentCaptureForm";
            this.Text = "Document Preview";
            this.Load += new System.EventHandler(this.DocumentCaptureForm_Load);
            this.Activated += new System.EventHandler(this.DocumentCaptureForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DocumentCaptureForm_Closing);
            this.Resize += new System.EventHandler(this.DocumentCaptureForm_Resize);
            this.imageViewerSnapshot.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbDocument)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label labelReadyToScan;
        private System.Windows.Forms.MenuItem menuItemOptions;
        private System.Windows.Forms.MenuItem menuItemAbout;
        private System.Windows.Forms.MenuItem menuItemGallery;
        private System.Windows.Forms.MenuItem menuItemSettings;
        private System.Windows.Forms.MenuItem menuItemSeparator1;
        private System.Windows.Forms.MenuItem menuItemExit;
        private Intermec.Components.UI.TransparentLabel labelImageName;
        private System.Windows.Forms.MenuItem menuItemIndexSettings;
        private System.Windows.Forms.MenuItem menuItemFileTransfer;
        private Intermec.Components.UI.ImageViewerWithButtons imageViewerSnapshot;
        private System.Windows.Forms.MenuItem miToServer;
        private System.Windows.Forms.Panel pnlVideoPreviewArea;
        private System.Windows.Forms.MenuItem menuItemLocationServices;
        private System.Windows.Forms.TrackBar tbFocus;
        private Intermec.Components.UI.AlphaPictureBox pbDocument;
        private System.Windows.Forms.MenuItem menuItemFocusLock;

        private void UpdateOptions()
        {
            menuItemOptions.MenuItems.Clear();

            if (ShowAboutButton)
            {
                menuItemOptions.MenuItems.Add(menuItemAbout);
            }
            if (ShowGalleryButton)
            {
                menuItemOptions.MenuItems.Add(menuItemGallery);
            }
            if (ShowSettingsButton)
            {
                menuItemOptions.MenuItems.Add(menuItemSettings);
            }
            if (ShowIndexSettingsButton)
            {
                menuItemOptions.MenuItems.Add(menuItemIndexSettings);
            }
            if (ShowSendToServerButton)
            {
                menuItemOptions.MenuItems.Add(miToServer);
            }
            if (ShowLocationServicesButton)
            {
                menuItemOptions.MenuItems.Add(menuItemLocationServices);
            }
            if (menuItemOptions.MenuItems.Count > 0)
            {
                menuItemOptions.MenuItems.Add(menuItemSeparator1);
            }
            menuItemOptions.MenuItems.Add(menuItemExit);
        }

        private void menuItemAbout_Click(object sender, EventArgs e)
        {
            if (RequestAboutView != null)
                RequestAboutView();
        }

        private void menuItemGallery_Click(object sender, EventArgs e)
        {
            if (RequestGalleryView != null)
                RequestGalleryView();
        }

        private void menuItemSettings_Click(object sender, EventArgs e)
        {
            if(DocumentCaptureSettings.CameraSupported && 
                DocumentImagingObject.FocusMethod != DocumentCapture.FocusMethodType.Manual)
            {
                lastFocusMethod = DocumentImagingObject.FocusMethod;
            }

            if (RequestSettingView != null)
                RequestSettingView();

            if (DocumentCaptureSettings.CameraSupported)
            {
                menuItemFocusLock.Checked = (DocumentImagingObject.FocusMethod == DocumentCapture.FocusMethodType.Manual);
            }
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            userPressedExit = true;
            Close();
            userPressedExit = false;
        }

        private void imageButtonDiscard_Click(object sender, EventArgs e)
        {
            DiscardDocument();
        }

        private void imageButtonFocusLock_Click(object sender, EventArgs e)
        {
            menuItemFocusLock_Click(sender, e);
        }

        private void imageButtonGallery_Click(object sender, EventArgs e)
        {
            if (RequestSaveImage != null)
                RequestSaveImage(this);

            if (RequestGalleryView != null)
                RequestGalleryView();

            EndDocumentSnapshot();
        }

        private void menuItemIndexSettings_Click(object sender, EventArgs e)
        {
            if (RequestIndexSettingsView != null)
                RequestIndexSettingsView(true);
        }

        private void menuItemFileTransfer_Click(object sender, EventArgs e)
        {
            if (RequestFileTransferView != null)
                RequestFileTransferView();
        }

        private void miToServer_Click(object sender, EventArgs e)
        {
            if (RequestSendToServer != null)
                RequestSendToServer(documentPathAndFileName);
        }


        private void DocumentCaptureForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (DocumentCaptureSettings.SupportsSnapshot &&
                    (e.KeyCode == Keys.Enter && enterKeyDown == true))
            {
                //Only capture if we allow snapshot on this EDI and there is no current snapshot in process
                if(waitingForSnapshot == false && RequestSnapshot != null)
                {
                    //Turn off the viewfinder to prevent it from flickering with double-red
                    DocumentImagingObject.HideViewFinder();

                    object requestResult = RequestSnapshot();

                    if (requestResult is Boolean)
                    {
                        if ((bool)requestResult == true)
                        {
                            //Play a sound
                            snapshotSound.Play();
                            waitingForSnapshot = true;
                        }
                    }
                }
            }

            if (e.KeyCode == Keys.Enter)
                enterKeyDown = false;
        }

        private void DocumentCaptureForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (DocumentImagingObject.isFocusConfigSupported)
            {
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
                {
                    if (e.KeyCode == Keys.Up)
                    {
                        IncreaseManualFocus();
                    }
                    else if(e.KeyCode == Keys.Down)
                    {
                        ReduceManualFocus();
                    }
                    ShowFocusSetting();
                    e.Handled = true;
                }
            }

            if (e.KeyCode == Keys.Enter)
                enterKeyDown = true;
        }

        private void VolumeKeyDown(object sender, KeyEventArgs e)
        {
            currentKeyDown = e.KeyCode;

            if (currentKeyDown == VolumeDownKey)
            {
                ReduceManualFocus();
                ShowFocusSetting();
            }
            else if (currentKeyDown == VolumeUpKey)
            {
                IncreaseManualFocus();
                ShowFocusSetting();
            }
            volumeButtonTimer.Enabled = true;
        }

        private void VolumeKeyUp(object sender, KeyEventArgs e)
        {
            currentKeyDown = 0;//clear the key value
            volumeButtonTimer.Enabled = false;
        }

        private void volumeButtonTimer_Tick(object sender, EventArgs e)
        {
            if (currentKeyDown == VolumeDownKey)
            {
                ReduceManualFocus();
                ShowFocusSetting();
            }
            else if (currentKeyDown == VolumeUpKey)
            {
                IncreaseManualFocus();
                ShowFocusSetting();
            }
        }
        private void menuItemLocationServices_Click(object sender, EventArgs e)
        {
            if (RequestLocationServicesView != null)
                RequestLocationServicesView();
        }

        private void menuItemFocusLock_Click(object sender, EventArgs e)
        {
            menuItemFocusLock.Checked = !menuItemFocusLock.Checked;

            if (DocumentImagingObject != null)
            {
                if (DocumentImagingObject.FocusMethod != DocumentCapture.FocusMethodType.Manual)
                {
                    lastFocusMethod = DocumentImagingObject.FocusMethod;
                    //If the user has selected the focus lock, and it isnt currently in focus lock, lock focus.
                    DocumentImagingObject.FocusMethod = DocumentCapture.FocusMethodType.Manual;
                    ApplicationConfiguration.DocumentCaptureSettings.General.FocusMode = DocumentCapture.FocusMethodType.Manual;
                }
                else
                {
                    DocumentImagingObject.FocusMethod = lastFocusMethod;
                    ApplicationConfiguration.DocumentCaptureSettings.General.FocusMode = lastFocusMethod;
                }
                ApplicationConfiguration.DocumentCaptureSettings.General.Save();
                UpdateView();
            }
        }

        private void imageViewerSnapshot_ButtonClick(object sender, IndexedEventArgs e)
        {
            switch ((Button)e.Index)
            {
                case Button.FocusLock:
                    imageButtonFocusLock_Click(sender, e);
                    break;
                case Button.Discard:
                    imageButtonDiscard_Click(sender, e);
                    break;
                case Button.Gallery:
                    imageButtonGallery_Click(sender, e);
                    break;
            }
        }
    }
}
