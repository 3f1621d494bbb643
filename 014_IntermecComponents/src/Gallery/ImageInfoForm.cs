/*
 * Shows one image's file name, creation date and GPS position in a small dialog. The constructor
 * builds the designer controls, then applies localized text and colors, and on Windows CE centers
 * the form and moves the controls down. The caller sets Info before showing the form, and the Load
 * handler fills the value labels from it once. Escape sets the result to Cancel and the exit menu
 * item sets it to OK, which ends a modal ShowDialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Intermec.Components;
using Intermec.Components.UI;


namespace Intermec.Components.Gallery
{
	public class ImageInfoForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// May still be null when Load runs, in which case placeholder texts are shown instead.
		/// </summary>
		ImageInfo info;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItemOptions;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.Label labelFileName;
		private System.Windows.Forms.Label labelCreationDate;
		private System.Windows.Forms.Label labelGpsPosition;
		private System.Windows.Forms.Label labelFileNameValue;
		private System.Windows.Forms.Label labelCreationDateValue;
		private System.Windows.Forms.Label labelGpsPositionValue;
		private System.ComponentModel.IContainer components = null;
		
		public ImageInfoForm()
		{
			InitializeComponent();

			// Must run after InitializeComponent, because that is where the labels and menu items
			// it sets are created.
			InitializeControls();

			#region Initialize CE specfici view settings
			if ( HardwareInfo.IsCE )
			{
				//Buttons
				MaximizeBox = false;
				//Location
				Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height)/2);
				Icon = UI.Utilities.GetAssemblyIcon();
				for (int i=0; i<Controls.Count; i++)
				{
					// Each control moves down by the menu height; for example, labelFileName at Y
					// 5 ends at Y 31 if the menu height is 26.
					Controls[i].Location = new Point(Controls[i].Location.X, Controls[i].Location.Y + SystemInformation.MenuHeight);
				}
			}
			#endregion
		}

		/// <summary>
		/// Only read in Load, so it must be set before the form is shown; later changes are not
		/// displayed.
		/// </summary>
		public ImageInfo Info 
		{
			set { this.info = value; }
		}

		private void InitializeControls()
		{
			BackColor = UI.Default.BackColor;
			ForeColor = UI.Default.ForeColor;

			Text = Shared.ResourceHelper.GetResourceString ("ImageInfoForm_Title");
			labelFileName.Text = Shared.ResourceHelper.GetResourceString ("ImageInfoForm_Label_FileName");
			labelCreationDate.Text = Shared.ResourceHelper.GetResourceString ("ImageInfoForm_Label_CreationDate");
			labelGpsPosition.Text = Shared.ResourceHelper.GetResourceString ("ImageInfoForm_Label_GPSPosition");
			menuItemOptions.Text = Shared.ResourceHelper.GetResourceString ("ImageInfoForm_MenuItem_Options");
			menuItemExit.Text = Shared.ResourceHelper.GetResourceString ("ImageInfoForm_MenuItem_Exit");

			// Each label copies the form colors assigned just above.
			labelFileName.BackColor = BackColor;
			labelFileName.ForeColor = ForeColor;
			labelFileNameValue.BackColor = BackColor;
			labelFileNameValue.ForeColor = ForeColor;
			labelCreationDate.BackColor = BackColor;
			labelCreationDate.ForeColor = ForeColor;
			labelCreationDateValue.BackColor = BackColor;
			labelCreationDateValue.ForeColor = ForeColor;
			labelGpsPosition.BackColor = BackColor;
			labelGpsPosition.ForeColor = ForeColor;
			labelGpsPositionValue.BackColor = BackColor;
			labelGpsPositionValue.ForeColor = ForeColor;
		}
		private void ImageInfoForm_Load(object sender, System.EventArgs e)
		{
			if (info != null)
			{
				labelFileNameValue.Text = info.Name;
				// "G" gives the culture's short date plus long time.
				labelCreationDateValue.Text = info.CreationDate.ToString("G");

				// An empty string shows the localized no-GPS text instead of a blank label.
				if (info.GpsInfo != String.Empty)
					labelGpsPositionValue.Text = info.GpsInfo;
				else
					labelGpsPositionValue.Text = Shared.ResourceHelper.GetResourceString ("ImageInfoForm_Label_NoGPSInfo");

			}
			else
			{
				labelFileNameValue.Text = Shared.ResourceHelper.GetResourceString ("ImageInfoForm_Label_Unknown");
				labelCreationDateValue.Text = "???";
				labelGpsPositionValue.Text = Shared.ResourceHelper.GetResourceString ("ImageInfoForm_Label_NoGPSInfo");
			}
		}

		private void ImageInfoForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch ( e.KeyCode )
			{

				case System.Windows.Forms.Keys.Escape:
					// KeyPreview lets the form see Escape before the focused control, and Handled
					// stops further processing of the key.
					e.Handled = true;
					DialogResult = DialogResult.Cancel;
					break;
			}
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
				if (components != null)
					components.Dispose();
			base.Dispose(disposing);
		}







		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemOptions = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.labelFileName = new System.Windows.Forms.Label();
			this.labelCreationDate = new System.Windows.Forms.Label();
			this.labelGpsPosition = new System.Windows.Forms.Label();
			this.labelFileNameValue = new System.Windows.Forms.Label();
			this.labelCreationDateValue = new System.Windows.Forms.Label();
			this.labelGpsPositionValue = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemOptions);
			// 
			// menuItemOptions
			// 
			this.menuItemOptions.MenuItems.Add(this.menuItemExit);
			this.menuItemOptions.Text = "Options";
			
			// 
			// menuItemExit
			// 
			this.menuItemExit.Text = "Return to Gallery";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// labelFileName
			// 
			this.labelFileName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelFileName.Location = new System.Drawing.Point(7, 5);
			this.labelFileName.Name = "labelFileName";
			this.labelFileName.Size = new System.Drawing.Size(226, 20);
			this.labelFileName.Text = "File Name";
			// 
			// labelCreationDate
			// 
			this.labelCreationDate.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelCreationDate.Location = new System.Drawing.Point(7, 45);
			this.labelCreationDate.Name = "labelCreationDate";
			this.labelCreationDate.Size = new System.Drawing.Size(226, 20);
			this.labelCreationDate.Text = "Creation Date";
			// 
			// labelGpsPosition
			// 
			this.labelGpsPosition.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelGpsPosition.Location = new System.Drawing.Point(7, 85);
			this.labelGpsPosition.Name = "labelGpsPosition";
			this.labelGpsPosition.Size = new System.Drawing.Size(226, 20);
			this.labelGpsPosition.Text = "GPS Position";
			// 
			// labelFileNameValue
			// 
			this.labelFileNameValue.Location = new System.Drawing.Point(7, 25);
			this.labelFileNameValue.Name = "labelFileNameValue";
			this.labelFileNameValue.Size = new System.Drawing.Size(226, 20);
			// 
			// labelCreationDateValue
			// 
			this.labelCreationDateValue.Location = new System.Drawing.Point(7, 65);
			this.labelCreationDateValue.Name = "labelCreationDateValue";
			this.labelCreationDateValue.Size = new System.Drawing.Size(226, 20);
			// 
			// labelGpsPositionValue
			// 
			this.labelGpsPositionValue.Location = new System.Drawing.Point(7, 105);
			this.labelGpsPositionValue.Name = "labelGpsPositionValue";
			this.labelGpsPositionValue.Size = new System.Drawing.Size(226, 20);
			// 
			// ImageInfoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.labelGpsPositionValue);
			this.Controls.Add(this.labelCreationDateValue);
			this.Controls.Add(this.labelFileNameValue);
			this.Controls.Add(this.labelGpsPosition);
			this.Controls.Add(this.labelCreationDate);
			this.Controls.Add(this.labelFileName);
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "ImageInfoForm";
			this.Text = "Image Info";
			this.Load += new System.EventHandler(this.ImageInfoForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ImageInfoForm_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
