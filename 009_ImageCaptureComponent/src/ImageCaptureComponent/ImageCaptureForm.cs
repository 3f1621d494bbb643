using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Intermec.Components.UI;
using Intermec.DataCollection;
using FeaturesDemoComponents;
using Intermec.Components;

namespace ImageCaptureComponent
{
	/// <summary>
	/// The capture view: Capture takes a snapshot with the imager into ImagePath, the preview then
	/// offers Save and Discard. The Options menu opens the settings, the gallery and About, and
	/// turns the imager's light and aimer on and off.
	/// </summary>
	public class ImageCaptureForm : Form, IImageCaptureView, IModal
	{
		// Member variables
		private Imager imager;
		private string imagePath;
		private bool showExitConfirmation;
		private bool useHighCompression;
		private bool testMode;
		private System.Windows.Forms.MainMenu mainMenuCapture;
		private System.Windows.Forms.MenuItem menuItemCapture;
		private System.Windows.Forms.MenuItem menuItemOptions;
		private System.Windows.Forms.MenuItem menuItemSettings;
		private System.Windows.Forms.MenuItem menuItemGallery;
		private System.Windows.Forms.MenuItem menuItemLight;
		private System.Windows.Forms.MenuItem menuItemAimer;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MainMenu mainMenuPreview;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemDiscard;
		private System.Windows.Forms.PictureBox pictureBoxImage;

		public event Action SettingsChangeRequest;
		public event Action RequestAboutScreen;
		public event Action RequestGalleryScreen;
		public event Action SaveImage;
		public event Set DiscardImage;
		public event Set SnapshotTaken;

		#region Class Constructors

		public ImageCaptureForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//
			//	Initialize controls
			//
			InitializeControls();

			imager = new Imager();
		}
		#endregion

		/// <summary>
		/// Replaces the designer's fixed English text and colours with localized strings and the
		/// shared UI colours.
		/// </summary>
		private void InitializeControls()
		{
			this.BackColor = Intermec.Components.UI.Default.BackColor;
			this.ForeColor = Intermec.Components.UI.Default.ForeColor;

			this.Text				= ResourceHelper.GetResourceString("ImageCaptureForm_Title");
			menuItemCapture.Text	= ResourceHelper.GetResourceString("ImageCaptureForm_MenuItem_Capture");
			menuItemOptions.Text	= ResourceHelper.GetResourceString("ImageCaptureForm_MenuItem_Options");
			menuItemSettings.Text	= ResourceHelper.GetResourceString("ImageCaptureForm_MenuItem_Settings");
			menuItemGallery.Text	= ResourceHelper.GetResourceString("ImageCaptureForm_MenuItem_Gallery");
			menuItemLight.Text		= ResourceHelper.GetResourceString("ImageCaptureForm_MenuItem_Light");
			menuItemAimer.Text		= ResourceHelper.GetResourceString("ImageCaptureForm_MenuItem_Aimer");
			menuItemAbout.Text		= ResourceHelper.GetResourceString("ImageCaptureForm_MenuItem_About");
			menuItemExit.Text		= ResourceHelper.GetResourceString("ImageCaptureForm_MenuItem_Exit");
			menuItemSave.Text		= ResourceHelper.GetResourceString("ImageCaptureForm_MenuItem_Save");
			menuItemDiscard.Text	= ResourceHelper.GetResourceString("ImageCaptureForm_MenuItem_Discard");

			pictureBoxImage.BackColor = this.BackColor;
		}

		/// <summary>
		/// The light and aimer items show what the imager reports.
		/// </summary>
		private void menuItemOptions_Popup(object sender, System.EventArgs e)
		{
			menuItemLight.Checked = ImagerHelpers.GetIllumOn(imager);
			menuItemAimer.Checked = ImagerHelpers.GetAimerOn(imager);
		}

		/// <summary>
		/// In test mode the image already at ImagePath is used; otherwise the imager takes it.
		/// Nothing is shown when no image came.
		/// </summary>
		private void menuItemCapture_Click(object sender, System.EventArgs e)
		{
			if(!TestMode)
			{
				imager.SnapShot(ImagePath);
			}

			if(File.Exists(ImagePath) && SnapshotTaken != null)
			{
				SnapshotTaken(ImagePath);
			}
		}

		private void menuItemSave_Click(object sender, System.EventArgs e)
		{
			if(SaveImage != null)
			{
				SaveImage();
			}
		}

		private void menuItemDiscard_Click(object sender, System.EventArgs e)
		{
			if(DiscardImage != null)
			{
				DiscardImage(ImagePath);
			}
		}

		private void menuItemSettings_Click(object sender, System.EventArgs e)
		{
			if(SettingsChangeRequest != null)
			{
				SettingsChangeRequest();
			}
		}

		private void menuItemGallery_Click(object sender, System.EventArgs e)
		{
			if(RequestGalleryScreen != null)
			{
				RequestGalleryScreen();
			}
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			if(RequestAboutScreen != null)
			{
				RequestAboutScreen();
			}
		}

		private void menuItemLight_Click(object sender, System.EventArgs e)
		{
			ImagerHelpers.SetIllumOn(imager, !ImagerHelpers.GetIllumOn(imager));
		}

		private void menuItemAimer_Click(object sender, System.EventArgs e)
		{
			ImagerHelpers.SetAimerOn(imager, !ImagerHelpers.GetAimerOn(imager));
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// With ShowExitConfirmation, No keeps the view open.
		/// </summary>
		private void ImageCaptureForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(ShowExitConfirmation)
			{
				DialogResult msgBoxResult = MessageBox.Show(ResourceHelper.GetResourceString("ImageCaptureForm_MessageBox_ExitConfirmation"), ResourceHelper.GetResourceString("ImageCaptureForm_MessageBox_Confirmation"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if(msgBoxResult == DialogResult.No)
				{
					e.Cancel = true;
				}
			}
		}

		#region implementation of IImageCaptureView

		public Imager ImagerObject
		{
			get
			{
				return imager;
			}
			set
			{
				imager = value;
			}
		}

		public string ImagePath
		{
			get { return imagePath; }
			set { imagePath = value; }
		}

		public bool ShowAboutButton
		{
			get { return menuItemAbout.Visible; }
			set { menuItemAbout.Visible = value; }
		}

		public bool ShowGalleryButton
		{
			get { return menuItemGallery.Visible; }
			set { menuItemGallery.Visible = value; }
		}

		public bool ShowSettingsButton
		{
			get { return menuItemSettings.Visible; }
			set { menuItemSettings.Visible = value; }
		}

		public bool ShowExitConfirmation
		{
			get { return showExitConfirmation; }
			set { showExitConfirmation = value; }
		}

		public bool UseHighCompression
		{
			get { return useHighCompression; }
			set { useHighCompression = value; }
		}

		public bool TestMode
		{
			get { return testMode; }
			set { testMode = value; }
		}

		public void ShowErrorMessage(string message)
		{
			MessageBox.Show(message, ResourceHelper.GetResourceString("ImageCaptureForm_MessageBox_Error"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Shows a copy of the image, so the file stays free to be deleted, with Save and Discard.
		/// </summary>
		public void ShowPreview(string imageFile)
		{
			using(FileStream stream = File.OpenRead(imageFile))
			using(Image image = Image.FromStream(stream))
			{
				pictureBoxImage.Image = new Bitmap(image);
			}
			this.Menu = mainMenuPreview;
		}

		public void EndPreview()
		{
			if(pictureBoxImage.Image != null)
			{
				pictureBoxImage.Image.Dispose();
				pictureBoxImage.Image = null;
			}
			this.Menu = mainMenuCapture;
		}
		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (imager != null)
				{
					imager.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent() {
			this.mainMenuCapture = new System.Windows.Forms.MainMenu();
			this.menuItemCapture = new System.Windows.Forms.MenuItem();
			this.menuItemOptions = new System.Windows.Forms.MenuItem();
			this.menuItemSettings = new System.Windows.Forms.MenuItem();
			this.menuItemGallery = new System.Windows.Forms.MenuItem();
			this.menuItemLight = new System.Windows.Forms.MenuItem();
			this.menuItemAimer = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.mainMenuPreview = new System.Windows.Forms.MainMenu();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemDiscard = new System.Windows.Forms.MenuItem();
			this.pictureBoxImage = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			
			// mainMenuCapture
			this.mainMenuCapture.MenuItems.Add(this.menuItemCapture);
			this.mainMenuCapture.MenuItems.Add(this.menuItemOptions);
			
			// menuItemCapture
			this.menuItemCapture.Text = "Capture";
			this.menuItemCapture.Click += new System.EventHandler(this.menuItemCapture_Click);
			
			// menuItemOptions
			this.menuItemOptions.MenuItems.Add(this.menuItemSettings);
			this.menuItemOptions.MenuItems.Add(this.menuItemGallery);
			this.menuItemOptions.MenuItems.Add(this.menuItemLight);
			this.menuItemOptions.MenuItems.Add(this.menuItemAimer);
			this.menuItemOptions.MenuItems.Add(this.menuItemAbout);
			this.menuItemOptions.MenuItems.Add(this.menuItemExit);
			this.menuItemOptions.Text = "Options";
			this.menuItemOptions.Popup += new System.EventHandler(this.menuItemOptions_Popup);
			
			// menuItemSettings
			this.menuItemSettings.Text = "Settings";
			this.menuItemSettings.Click += new System.EventHandler(this.menuItemSettings_Click);
			
			// menuItemGallery
			this.menuItemGallery.Text = "Gallery";
			this.menuItemGallery.Click += new System.EventHandler(this.menuItemGallery_Click);
			
			// menuItemLight
			this.menuItemLight.Text = "Light";
			this.menuItemLight.Click += new System.EventHandler(this.menuItemLight_Click);
			
			// menuItemAimer
			this.menuItemAimer.Text = "Aimer";
			this.menuItemAimer.Click += new System.EventHandler(this.menuItemAimer_Click);
			
			// menuItemAbout
			this.menuItemAbout.Text = "About";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			
			// menuItemExit
			this.menuItemExit.Text = "Exit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			
			// mainMenuPreview
			this.mainMenuPreview.MenuItems.Add(this.menuItemSave);
			this.mainMenuPreview.MenuItems.Add(this.menuItemDiscard);
			
			// menuItemSave
			this.menuItemSave.Text = "Save";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			
			// menuItemDiscard
			this.menuItemDiscard.Text = "Discard";
			this.menuItemDiscard.Click += new System.EventHandler(this.menuItemDiscard_Click);
			
			// pictureBoxImage
			this.pictureBoxImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxImage.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxImage.Name = "pictureBoxImage";
			this.pictureBoxImage.Size = new System.Drawing.Size(240, 268);
			this.pictureBoxImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			
			// ImageCaptureForm
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.MediumBlue;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.pictureBoxImage);
			this.Menu = this.mainMenuCapture;
			this.MinimizeBox = false;
			this.Name = "ImageCaptureForm";
			this.Text = "Image Capture";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ImageCaptureForm_Closing);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// An explicit interface implementation so callers holding an IModal can open the dialog
		/// without knowing the Form type.
		/// </summary>
		System.Windows.Forms.DialogResult IModal.ShowDialog()
		{
			return this.ShowDialog();
		}
	}
}
