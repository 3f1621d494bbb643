using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Intermec.Components.Shared;
using Intermec.Components.UI;

namespace Intermec.Components.Camera
{
    /// <summary>
    /// This class implements the camera form. The viewfinder shows what the camera sees,
    /// Capture takes a snapshot, and the preview of the snapshot offers Save and Discard, the
    /// gallery and sending it to the server.
    /// </summary>
    public class CameraForm : Form, ICameraForm, IModal
    {
        private Intermec.Multimedia.Camera _camera;
        private bool showExitConfirmation;
        private string snapshotSoundFilePath;
        private bool testingMode;
        private string previewFile;

        public event EventHandler SettingsChangeRequest;
        public event EventHandler SaveImage;
        public event EventHandler GalleryRequest;
        public event EventHandler SendToServerRequest;
        public event Set DiscardImage;
        public event Set SnapshotTaken;

        /// <summary>
        /// Default constructor for CameraForm.
        /// </summary>
        public CameraForm()
        {
            InitializeComponent();
            InitializeControls();
        }

        /// <summary>
        /// The camera, opened on the viewfinder when it is first asked for. Setting null closes
        /// it.
        /// </summary>
        public Intermec.Multimedia.Camera CameraObject
        {
            get
            {
                if (_camera == null)
                {
                    _camera = new Intermec.Multimedia.Camera(pictureBoxViewFinder);
                    _camera.SnapshotEvent += new Intermec.Multimedia.Camera.SnapshotEventHandler(camera_SnapshotEvent);
                }
                return _camera;
            }
            set
            {
                if (_camera != null && _camera != value)
                {
                    _camera.Dispose();
                }
                _camera = value;
            }
        }

        public bool ShowGalleryButton
        {
            get { return menuItemGallery.Visible; }
            set
            {
                menuItemGallery.Visible = value;
                menuItemPreviewGallery.Visible = value;
            }
        }

        public bool ShowSendToServerButton
        {
            get { return menuItemSendToServer.Visible; }
            set { menuItemSendToServer.Visible = value; }
        }

        public bool ShowWaitIndicator
        {
            get { return Cursor.Current == Cursors.WaitCursor; }
            set { Cursor.Current = value ? Cursors.WaitCursor : Cursors.Default; }
        }

        public bool ShowExitConfirmation
        {
            get { return showExitConfirmation; }
            set { showExitConfirmation = value; }
        }

        public string SnapshotSoundFilePath
        {
            get { return snapshotSoundFilePath; }
            set { snapshotSoundFilePath = value; }
        }

        public bool TestingMode
        {
            get { return testingMode; }
            set { testingMode = value; }
        }

        /// <summary>
        /// Shows a copy of the snapshot, so the file stays free to be deleted, with the preview
        /// menu.
        /// </summary>
        public void ShowPreview(string imageFile)
        {
            using (FileStream stream = File.OpenRead(imageFile))
            using (Image image = Image.FromStream(stream))
            {
                pictureBoxPreview.Image = new Bitmap(image);
            }
            previewFile = imageFile;
            pictureBoxPreview.Visible = true;
            pictureBoxViewFinder.Visible = false;
            Menu = mainMenuPreview;
        }

        public void EndPreview()
        {
            if (pictureBoxPreview.Image != null)
            {
                pictureBoxPreview.Image.Dispose();
                pictureBoxPreview.Image = null;
            }
            previewFile = null;
            pictureBoxPreview.Visible = false;
            pictureBoxViewFinder.Visible = true;
            Menu = mainMenuCapture;
        }

        public void DisplayErrorMessage(string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new System.Action(() => DisplayErrorMessage(message)));
                return;
            }
            MessageBox.Show(message, ResourceHelper.GetResourceString("CameraForm_MessageBox_Error"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// This method should close the camera and the form.
        /// </summary>
        public new void Close()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new System.Action(() => base.Close()));
            }
            else
            {
                base.Close();
            }
        }

        DialogResult IModal.ShowDialog()
        {
            return base.ShowDialog();
        }

        #region Private Members

        /// <summary>
        /// Initializes Windows controls on the window.
        /// </summary>
        private void InitializeControls()
        {
            Text = ResourceHelper.GetResourceString("CameraForm_Title");
            menuItemCapture.Text = ResourceHelper.GetResourceString("CameraForm_MenuItem_Capture");
            menuItemOptions.Text = ResourceHelper.GetResourceString("CameraForm_MenuItem_Options");
            menuItemSettings.Text = ResourceHelper.GetResourceString("CameraForm_MenuItem_Settings");
            menuItemGallery.Text = ResourceHelper.GetResourceString("CameraForm_MenuItem_Gallery");
            menuItemExit.Text = ResourceHelper.GetResourceString("CameraForm_MenuItem_Exit");
            menuItemSave.Text = ResourceHelper.GetResourceString("CameraForm_MenuItem_Save");
            menuItemPreviewOptions.Text = ResourceHelper.GetResourceString("CameraForm_MenuItem_Options");
            menuItemDiscard.Text = ResourceHelper.GetResourceString("CameraForm_MenuItem_Discard");
            menuItemPreviewGallery.Text = ResourceHelper.GetResourceString("CameraForm_MenuItem_Gallery");
            menuItemSendToServer.Text = ResourceHelper.GetResourceString("CameraForm_MenuItem_SendToServer");

            this.BackColor = Intermec.Components.UI.Default.BackColor;
            this.ForeColor = Intermec.Components.UI.Default.ForeColor;
            pictureBoxViewFinder.BackColor = this.BackColor;
            pictureBoxPreview.BackColor = this.BackColor;
        }

        #endregion

        #region Events

        /// <summary>
        /// The camera has stored a snapshot (on its own thread): a taken one is handed on from
        /// the form's thread.
        /// </summary>
        private void camera_SnapshotEvent(object sender, Intermec.Multimedia.Camera.SnapshotArgs snArgs)
        {
            if (snArgs.Status == Intermec.Multimedia.Camera.SnapshotStatus.SNAPSHOT_SUCCESS)
            {
                BeginInvoke(new System.Action(() =>
                {
                    if (SnapshotTaken != null)
                    {
                        SnapshotTaken(snArgs.Filename);
                    }
                }));
            }
            else if (!TestingMode)
            {
                DisplayErrorMessage(ResourceHelper.GetResourceString("CameraForm_MessageBox_SnapshotError"));
            }
        }

        private void menuItemCapture_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(SnapshotSoundFilePath) && !TestingMode)
            {
                new AppSounds(SnapshotSoundFilePath).Play();
            }
            CameraObject.Snapshot();
        }

        private void menuItemSettings_Click(object sender, EventArgs e)
        {
            if (SettingsChangeRequest != null)
            {
                SettingsChangeRequest(this, EventArgs.Empty);
            }
        }

        private void menuItemGallery_Click(object sender, EventArgs e)
        {
            if (GalleryRequest != null)
            {
                GalleryRequest(this, EventArgs.Empty);
            }
        }

        private void menuItemSave_Click(object sender, EventArgs e)
        {
            if (SaveImage != null)
            {
                SaveImage(this, EventArgs.Empty);
            }
        }

        private void menuItemDiscard_Click(object sender, EventArgs e)
        {
            if (DiscardImage != null)
            {
                DiscardImage(previewFile);
            }
        }

        private void menuItemSendToServer_Click(object sender, EventArgs e)
        {
            if (SendToServerRequest != null)
            {
                SendToServerRequest(this, EventArgs.Empty);
            }
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// With ShowExitConfirmation, No keeps the form open.
        /// </summary>
        private void CameraForm_Closing(object sender, CancelEventArgs e)
        {
            if (ShowExitConfirmation)
            {
                DialogResult result = MessageBox.Show(ResourceHelper.GetResourceString("CameraForm_MessageBox_ExitConfirmation"),
                                                      ResourceHelper.GetResourceString("CameraForm_MessageBox_Confirmation"),
                                                      MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CameraObject = null;
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private MainMenu mainMenuCapture;
        private MenuItem menuItemCapture;
        private MenuItem menuItemOptions;
        private MenuItem menuItemSettings;
        private MenuItem menuItemGallery;
        private MenuItem menuItemExit;
        private MainMenu mainMenuPreview;
        private MenuItem menuItemSave;
        private MenuItem menuItemPreviewOptions;
        private MenuItem menuItemDiscard;
        private MenuItem menuItemPreviewGallery;
        private MenuItem menuItemSendToServer;
        private PictureBox pictureBoxViewFinder;
        private PictureBox pictureBoxPreview;

        private void InitializeComponent()
        {
            this.mainMenuCapture = new MainMenu();
            this.menuItemCapture = new MenuItem();
            this.menuItemOptions = new MenuItem();
            this.menuItemSettings = new MenuItem();
            this.menuItemGallery = new MenuItem();
            this.menuItemExit = new MenuItem();
            this.mainMenuPreview = new MainMenu();
            this.menuItemSave = new MenuItem();
            this.menuItemPreviewOptions = new MenuItem();
            this.menuItemDiscard = new MenuItem();
            this.menuItemPreviewGallery = new MenuItem();
            this.menuItemSendToServer = new MenuItem();
            this.pictureBoxViewFinder = new PictureBox();
            this.pictureBoxPreview = new PictureBox();
            this.SuspendLayout();
            // 
            // mainMenuCapture
            // 
            this.mainMenuCapture.MenuItems.Add(this.menuItemCapture);
            this.mainMenuCapture.MenuItems.Add(this.menuItemOptions);
            this.menuItemCapture.Text = "Capture";
            this.menuItemCapture.Click += new EventHandler(this.menuItemCapture_Click);
            this.menuItemOptions.MenuItems.Add(this.menuItemSettings);
            this.menuItemOptions.MenuItems.Add(this.menuItemGallery);
            this.menuItemOptions.MenuItems.Add(this.menuItemExit);
            this.menuItemOptions.Text = "Options";
            this.menuItemSettings.Text = "Settings";
            this.menuItemSettings.Click += new EventHandler(this.menuItemSettings_Click);
            this.menuItemGallery.Text = "Gallery";
            this.menuItemGallery.Click += new EventHandler(this.menuItemGallery_Click);
            this.menuItemExit.Text = "Exit";
            this.menuItemExit.Click += new EventHandler(this.menuItemExit_Click);
            // 
            // mainMenuPreview
            // 
            this.mainMenuPreview.MenuItems.Add(this.menuItemSave);
            this.mainMenuPreview.MenuItems.Add(this.menuItemPreviewOptions);
            this.menuItemSave.Text = "Save";
            this.menuItemSave.Click += new EventHandler(this.menuItemSave_Click);
            this.menuItemPreviewOptions.MenuItems.Add(this.menuItemDiscard);
            this.menuItemPreviewOptions.MenuItems.Add(this.menuItemPreviewGallery);
            this.menuItemPreviewOptions.MenuItems.Add(this.menuItemSendToServer);
            this.menuItemPreviewOptions.Text = "Options";
            this.menuItemDiscard.Text = "Discard";
            this.menuItemDiscard.Click += new EventHandler(this.menuItemDiscard_Click);
            this.menuItemPreviewGallery.Text = "Gallery";
            this.menuItemPreviewGallery.Click += new EventHandler(this.menuItemGallery_Click);
            this.menuItemSendToServer.Text = "Send to Server";
            this.menuItemSendToServer.Click += new EventHandler(this.menuItemSendToServer_Click);
            // 
            // pictureBoxViewFinder
            // 
            this.pictureBoxViewFinder.Dock = DockStyle.Fill;
            this.pictureBoxViewFinder.Location = new Point(0, 0);
            this.pictureBoxViewFinder.Name = "pictureBoxViewFinder";
            this.pictureBoxViewFinder.Size = new Size(240, 268);
            this.pictureBoxViewFinder.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // pictureBoxPreview
            // 
            this.pictureBoxPreview.Dock = DockStyle.Fill;
            this.pictureBoxPreview.Location = new Point(0, 0);
            this.pictureBoxPreview.Name = "pictureBoxPreview";
            this.pictureBoxPreview.Size = new Size(240, 268);
            this.pictureBoxPreview.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBoxPreview.Visible = false;
            // 
            // CameraForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.pictureBoxViewFinder);
            this.Controls.Add(this.pictureBoxPreview);
            this.Menu = this.mainMenuCapture;
            this.MinimizeBox = false;
            this.Name = "CameraForm";
            this.Text = "Camera";
            this.Closing += new CancelEventHandler(this.CameraForm_Closing);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
