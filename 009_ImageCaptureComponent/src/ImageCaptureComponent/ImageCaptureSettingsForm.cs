/*
 * Shows a modal dialog where the user views and edits an imager's snapshot conditioning (edge
 * enhancement, lighting correction, noise reduction, subsampling, rotation) and where captured
 * images are stored. The caller assigns ImagerObject and then opens the form through
 * IModal.ShowDialog. The Load handler copies the current values from
 * ImagerObject.SnapShotConditioning, Settings and ImageCaptureSettings into the controls, and
 * removes the conditioning tab when the imager reports no conditioning support. Closing compares
 * the controls with those stored values and, when something changed and the result is OK,
 * validates the storage fields and writes everything back. Combo box positions map to enum values,
 * so the item order built in InitializeControls must match every switch and if-chain below.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Intermec.Components.UI;
using Intermec.DataCollection;
using ImageConditioning = Intermec.DataCollection.ImageConditioning;
using FeaturesDemoComponents;
using Intermec.Components;

namespace ImageCaptureComponent
{   
	/// <summary>
	/// Satisfies IImageCaptureSettingsView through the ImagerObject property and IModal through the
	/// explicit ShowDialog at the end of the class.
	/// </summary>
	public class ImageCaptureSettingsForm : Form, IImageCaptureSettingsView, IModal
	{
		/// <summary>
		/// Added to comboBoxFileFormat as BMP first and then JPG, so index 0 is BMP and index 1 is
		/// JPEG. The branch without conditioning support finds them with IndexOf instead of relying
		/// on that order.
		/// </summary>
		private const string JPG = "JPEG";
		private const string BMP = "BMP";
		
		// Member variables
		private Imager imager;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItemOptions;
		private System.Windows.Forms.MenuItem menuItemDiscardAndExit;
		private System.Windows.Forms.MenuItem menuItemSaveAndExit;
		private System.Windows.Forms.TabControl tabControlSettings;
		private System.Windows.Forms.TabPage tabPageConditioning;
		private System.Windows.Forms.TabPage tabPageStorage;
		private System.Windows.Forms.TextBox textBoxImageFileName;
		private System.Windows.Forms.TextBox textBoxImageLocation;
		private System.Windows.Forms.Label labelImageFileName;
		private System.Windows.Forms.Label labelImageLocation;
		private System.Windows.Forms.Label labelNoiseFiltering;
		private System.Windows.Forms.NumericUpDown numericUpDownNoiseFiltering;
		private System.Windows.Forms.Label labelCompressionQuality;
		private System.Windows.Forms.NumericUpDown numericUpDownCompressionQuality;
		private System.Windows.Forms.ComboBox comboBoxFileFormat;
		private System.Windows.Forms.Label labelFileFormat;
		private System.Windows.Forms.ComboBox comboBoxEdgeEnhancement;
		private System.Windows.Forms.Label labelEdgeEnhancement;
		private System.Windows.Forms.ComboBox comboBoxLightingCorrection;
		private System.Windows.Forms.Label labelLightingCorrection;
		private System.Windows.Forms.Label labelRotation;
		private System.Windows.Forms.DomainUpDown domainUpDownRotation;
		private System.Windows.Forms.Label labelSubsampling;
		private System.Windows.Forms.ComboBox comboBoxSubsampling;
		
		#region Class Constructors

		/// <summary>
		/// InitializeComponent must run first, because InitializeControls sets texts and adds items
		/// on the controls that it creates.
		/// </summary>
		public ImageCaptureSettingsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//
			//	Initialize controls
			//
			InitializeControls();
		}
		#endregion

		/// <summary>
		/// Replaces the designer texts with resource strings and fills the option lists. The order
		/// of the Items.Add calls here fixes the index-to-enum mapping used by Load,
		/// SettingsChanged and Closing, so adding or reordering items means changing all of them.
		/// </summary>
		private void InitializeControls()
		{
			// Overrides the MediumBlue set by the designer. The tab pages and labels copy these
			// colours below, replacing the designer's hard-coded White and Black.
			this.BackColor = Intermec.Components.UI.Default.BackColor;
			this.ForeColor = Intermec.Components.UI.Default.ForeColor;
			
			this.Text					= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_Title");
			menuItemOptions.Text		= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_MenuItem_Options");
			menuItemDiscardAndExit.Text = ResourceHelper.GetResourceString("ImageCaptureSettingsForm_MenuItem_DiscardAndExit");
			menuItemSaveAndExit.Text	= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_MenuItem_SaveAndExit");
			
			//Conditioning
			tabPageConditioning.Text							= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_TabPage_Conditioning");
			labelEdgeEnhancement.Text							= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_Label_EdgeEnhancement");
			// Positions 0 to 3 stand for Disabled, EdgeEnhanceLow, EdgeEnhanceMedium and
			// EdgeEnhanceHigh.
			comboBoxEdgeEnhancement.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_EdgeEnhancementNone"));
			comboBoxEdgeEnhancement.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_EdgeEnhancementLow"));
			comboBoxEdgeEnhancement.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_EdgeEnhancementMedium"));
			comboBoxEdgeEnhancement.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_EdgeEnhancementHigh"));
			labelLightingCorrection.Text						= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_Label_LightingCorrection");
			comboBoxLightingCorrection.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_LightingCorrectionNone"));
			comboBoxLightingCorrection.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_LightingCorrectionEnabled"));
			labelNoiseFiltering.Text							= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_Label_NoiseFiltering");
			labelSubsampling.Text  								= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_Label_Subsampling");
			// Position n stands for keeping one pixel of n+1. For example, index 2 maps to
			// SKIP_TWO_OF_THREE and index 7 to SKIP_SEVEN_OF_EIGHT.
			comboBoxSubsampling.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_SubsamplingNone"));
			comboBoxSubsampling.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_SubsamplingOneOfTwo"));
			comboBoxSubsampling.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_SubsamplingOneOfThree"));
			comboBoxSubsampling.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_SubsamplingOneOfFour"));
			comboBoxSubsampling.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_SubsamplingOneOfFive"));
			comboBoxSubsampling.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_SubsamplingOneOfSix"));
			comboBoxSubsampling.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_SubsamplingOneOfSeven"));
			comboBoxSubsampling.Items.Add(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_ComboBox_SubsamplingOneOfEight"));
			labelRotation.Text 									= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_Label_Rotation");
			// The rotation list runs downward, so index 0 is 270 degrees and index 3 is 0 degrees.
			// Load inverts this, setting NO_ROTATION to index 3. Index 0 chosen here stays in
			// place only when Load finds no conditioning support.
			domainUpDownRotation.Items.Add("270 º");
			domainUpDownRotation.Items.Add("180 º");
			domainUpDownRotation.Items.Add("90 º");
			domainUpDownRotation.Items.Add("0 º");
			domainUpDownRotation.SelectedIndex = 0;
			
			//Storage
			tabPageStorage.Text 			= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_TagPage_Storage");
			labelImageLocation.Text 		= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_Label_ImageLocation");
			labelImageFileName.Text 		= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_Label_ImageFileName");
			labelFileFormat.Text			= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_Label_FileFormat");
			// BMP must stay at index 0, because comboBoxFileFormat_SelectedIndexChanged and the
			// conditioning save path treat index 0 as BMP and any other index as JPEG.
			comboBoxFileFormat.Items.Add(BMP);
			comboBoxFileFormat.Items.Add(JPG);
			labelCompressionQuality.Text	= ResourceHelper.GetResourceString("ImageCaptureSettingsForm_Label_CompressionQuality");
			
			tabPageConditioning.BackColor = this.BackColor;
			tabPageStorage.BackColor = this.BackColor;
			
			labelEdgeEnhancement.ForeColor = this.ForeColor;
			labelLightingCorrection.ForeColor = this.ForeColor;
			labelNoiseFiltering.ForeColor = this.ForeColor;
			labelSubsampling.ForeColor = this.ForeColor;
			labelRotation.ForeColor = this.ForeColor;
			labelImageLocation.ForeColor = this.ForeColor;
			labelImageFileName.ForeColor = this.ForeColor;
			labelFileFormat.ForeColor = this.ForeColor;
			labelCompressionQuality.ForeColor = this.ForeColor;
		}

		/// <summary>
		/// Returns true at the first control whose selection differs from the stored value;
		/// otherwise it returns false. Each test fires only when the selected index matches one of
		/// its cases, so an index of -1 (nothing selected) counts as unchanged. The conditioning
		/// checks run only while the tab is still present, and Load removes it when conditioning is
		/// unavailable.
		/// </summary>
		private bool SettingsChanged()
		{
			//first check if imager have support for image conditioning
			if(tabControlSettings.TabPages.Contains(tabPageConditioning))
			{
				//check conditioning values
				if((comboBoxEdgeEnhancement.SelectedIndex == 0 && ImagerObject.SnapShotConditioning.TextEnhancement != ImageConditioning.TextEnhancementValue.Disabled) ||
					(comboBoxEdgeEnhancement.SelectedIndex == 1 && ImagerObject.SnapShotConditioning.TextEnhancement != ImageConditioning.TextEnhancementValue.EdgeEnhanceLow) ||
					(comboBoxEdgeEnhancement.SelectedIndex == 2 && ImagerObject.SnapShotConditioning.TextEnhancement != ImageConditioning.TextEnhancementValue.EdgeEnhanceMedium) ||
					(comboBoxEdgeEnhancement.SelectedIndex == 3 && ImagerObject.SnapShotConditioning.TextEnhancement != ImageConditioning.TextEnhancementValue.EdgeEnhanceHigh))
				{
					return true;
				}

				if((comboBoxLightingCorrection.SelectedIndex == 0 && ImagerObject.SnapShotConditioning.ImageLightingCorrection != ImageConditioning.ImageLightingCorrectionValue.Disabled) ||
					(comboBoxLightingCorrection.SelectedIndex == 1 && ImagerObject.SnapShotConditioning.ImageLightingCorrection != ImageConditioning.ImageLightingCorrectionValue.Enabled))
				{
					return true;
				}

				if((comboBoxSubsampling.SelectedIndex == 0 && ImagerObject.SnapShotConditioning.Subsampling != ImageConditioning.SubsamplingValue.ALL_PIXELS)		||
					(comboBoxSubsampling.SelectedIndex == 1 	&& ImagerObject.SnapShotConditioning.Subsampling != ImageConditioning.SubsamplingValue.SKIP_EVERY_OTHER)  	||
					(comboBoxSubsampling.SelectedIndex == 2		&& ImagerObject.SnapShotConditioning.Subsampling != ImageConditioning.SubsamplingValue.SKIP_TWO_OF_THREE) 	||
					(comboBoxSubsampling.SelectedIndex == 3		&& ImagerObject.SnapShotConditioning.Subsampling != ImageConditioning.SubsamplingValue.SKIP_THREE_OF_FOUR)	||
					(comboBoxSubsampling.SelectedIndex == 4		&& ImagerObject.SnapShotConditioning.Subsampling != ImageConditioning.SubsamplingValue.SKIP_FOUR_OF_FIVE) 	||
					(comboBoxSubsampling.SelectedIndex == 5		&& ImagerObject.SnapShotConditioning.Subsampling != ImageConditioning.SubsamplingValue.SKIP_FIVE_OF_SIX) 	||
					(comboBoxSubsampling.SelectedIndex == 6		&& ImagerObject.SnapShotConditioning.Subsampling != ImageConditioning.SubsamplingValue.SKIP_SIX_OF_SEVEN) 	||
					(comboBoxSubsampling.SelectedIndex == 7		&& ImagerObject.SnapShotConditioning.Subsampling != ImageConditioning.SubsamplingValue.SKIP_SEVEN_OF_EIGHT))
				{
					return true;
				}

				if((domainUpDownRotation.SelectedIndex == 0 && ImagerObject.SnapShotConditioning.ImageRotation != ImageConditioning.ImageRotationValue.ROTATION_270_DEGREES) ||
					(domainUpDownRotation.SelectedIndex == 1 && ImagerObject.SnapShotConditioning.ImageRotation != ImageConditioning.ImageRotationValue.ROTATION_180_DEGREES) ||
					(domainUpDownRotation.SelectedIndex == 2 && ImagerObject.SnapShotConditioning.ImageRotation != ImageConditioning.ImageRotationValue.ROTATION_90_DEGREES) ||
					(domainUpDownRotation.SelectedIndex == 3 && ImagerObject.SnapShotConditioning.ImageRotation != ImageConditioning.ImageRotationValue.NO_ROTATION))
				{
					return true;
				}

				// The decimal Value is truncated to int before comparing. The designer limits this
				// control to 0..9.
				if(ImagerObject.SnapShotConditioning.NoiseReduction != (int)numericUpDownNoiseFiltering.Value)
				{
					return true;
				}
			}		//end 'if(tabControlSettings.TabPages.Contains(tabPageConditioning))'
			
			//then check storage properties
			if(ImagerObject.ImageConditioningAvailable)
			{
				if((comboBoxFileFormat.SelectedIndex == 0 && ImagerObject.SnapShotConditioning.OutputCompression != ImageConditioning.OutputCompressionValue.BMP) ||
					(comboBoxFileFormat.SelectedIndex == 1 && ImagerObject.SnapShotConditioning.OutputCompression != ImageConditioning.OutputCompressionValue.JPEG))
				{
					return true;
				}

				// String != is an ordinal, case-sensitive comparison, so changing only the letter
				// case of a path counts as a change.
				if(Settings.Directory != textBoxImageLocation.Text ||
					Settings.FileName != textBoxImageFileName.Text ||
					ImagerObject.SnapShotConditioning.OutputCompressionQuality != (int)numericUpDownCompressionQuality.Value)
				{
					return true;
				}
			}
			else
			{
				if((comboBoxFileFormat.SelectedIndex == 0 && ImageCaptureSettings.FileFormat != ImageConditioning.OutputCompressionValue.BMP) ||
					(comboBoxFileFormat.SelectedIndex == 1 && ImageCaptureSettings.FileFormat != ImageConditioning.OutputCompressionValue.JPEG))
				{
					return true;
				}

				if(Settings.Directory != textBoxImageLocation.Text ||
					Settings.FileName != textBoxImageFileName.Text)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Validity here means only that constructing a FileInfo does not throw, for example on an
		/// empty string. Whether the directory exists is not checked. On failure the user picks:
		/// Yes restores the stored values for the bad fields and returns true, while No shows a
		/// second message, switches to the storage tab, focuses a bad field and returns false.
		/// </summary>
		private bool FileNameAndPathAreValid() 
		{
			bool nameIsValid = true;
			bool pathIsValid = true;

			//check if target path is valid
			try
			{
				FileInfo file = new FileInfo(textBoxImageLocation.Text);
				pathIsValid = true;
			}
			catch
			{
				pathIsValid = false;
			}

			//check if file name is valid
			try
			{
				// The name is tested with ".bmp" appended, whatever format is selected.
				FileInfo file = new FileInfo(textBoxImageFileName.Text + ".bmp");
				nameIsValid = true;
			}
			catch
			{
				nameIsValid = false;
			}

			//fix problems
			if(!nameIsValid || !pathIsValid)
			{
				// Yes here means revert the invalid fields to their stored values; No means go
				// back and edit them.
				DialogResult msgBoxResult = MessageBox.Show(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_MessageBox_InvalidFileName"), ResourceHelper.GetResourceString("ImageCaptureSettingsForm_MessageBox_Error"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if(msgBoxResult == DialogResult.No) 
				{
					MessageBox.Show(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_MessageBox_MustEnterValidFileName"));
					//select storage tab
					tabControlSettings.SelectedIndex = tabControlSettings.TabPages.IndexOf(tabPageStorage);
					
					// When both fields are invalid, only the file name box gets focus.
					if(!nameIsValid)
					{
						textBoxImageFileName.Focus();
						textBoxImageFileName.SelectAll();
						return false;
					}
					else if(!pathIsValid)
					{
						textBoxImageLocation.Focus();
						textBoxImageLocation.SelectAll();
						return false;
					}
				}
				else 
				{
					// The restored values are not re-validated, so the method returns true even if
					// those stored values would fail the same test.
					if(!nameIsValid)
					{
						textBoxImageFileName.Text = Settings.FileName;
						nameIsValid = true;
					}

					if(!pathIsValid)
					{
						textBoxImageLocation.Text = Settings.Directory;
						pathIsValid = true;
					}
				}
			}

			if(nameIsValid && pathIsValid)
			{
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Fills the controls from the stored values and then applies the permission flags. Enum
		/// values that have no case leave a combo box at its previous selection, which is none (-1)
		/// unless set earlier.
		/// </summary>
		private void ImageCaptureSettingsForm_Load(object sender, System.EventArgs e)
		{
			//initialize conditioning values
			if(ImagerObject.ImageConditioningAvailable)
			{
				//edge enhancement
				switch(ImagerObject.SnapShotConditioning.TextEnhancement)
				{
					case ImageConditioning.TextEnhancementValue.Disabled:
						comboBoxEdgeEnhancement.SelectedIndex = 0;
						break;
					case ImageConditioning.TextEnhancementValue.EdgeEnhanceLow:
						comboBoxEdgeEnhancement.SelectedIndex = 1;
						break;
					case ImageConditioning.TextEnhancementValue.EdgeEnhanceMedium:
						comboBoxEdgeEnhancement.SelectedIndex = 2;
						break;
					case ImageConditioning.TextEnhancementValue.EdgeEnhanceHigh:
						comboBoxEdgeEnhancement.SelectedIndex = 3;
						break;
				}

				//lighting correction
				switch(ImagerObject.SnapShotConditioning.ImageLightingCorrection)
				{
					case ImageConditioning.ImageLightingCorrectionValue.Disabled:
						comboBoxLightingCorrection.SelectedIndex = 0;
						break;
					case ImageConditioning.ImageLightingCorrectionValue.Enabled:
						comboBoxLightingCorrection.SelectedIndex = 1;
						break;
				}

				//noise filtering
				numericUpDownNoiseFiltering.Value = (decimal)ImagerObject.SnapShotConditioning.NoiseReduction;

				//subsampling
				switch(ImagerObject.SnapShotConditioning.Subsampling)
				{
					case ImageConditioning.SubsamplingValue.ALL_PIXELS:
						comboBoxSubsampling.SelectedIndex = 0;
						break;
					case ImageConditioning.SubsamplingValue.SKIP_EVERY_OTHER:
						comboBoxSubsampling.SelectedIndex = 1;
						break;
					case ImageConditioning.SubsamplingValue.SKIP_TWO_OF_THREE:
						comboBoxSubsampling.SelectedIndex = 2;
						break;
					case ImageConditioning.SubsamplingValue.SKIP_THREE_OF_FOUR:
						comboBoxSubsampling.SelectedIndex = 3;
						break;
					case ImageConditioning.SubsamplingValue.SKIP_FOUR_OF_FIVE:
						comboBoxSubsampling.SelectedIndex = 4;
						break;
					case ImageConditioning.SubsamplingValue.SKIP_FIVE_OF_SIX:
						comboBoxSubsampling.SelectedIndex = 5;
						break;
					case ImageConditioning.SubsamplingValue.SKIP_SIX_OF_SEVEN:
						comboBoxSubsampling.SelectedIndex = 6;
						break;
					case ImageConditioning.SubsamplingValue.SKIP_SEVEN_OF_EIGHT:
						comboBoxSubsampling.SelectedIndex = 7;
						break;
				}

				//rotation
				switch(ImagerObject.SnapShotConditioning.ImageRotation)
				{
					case ImageConditioning.ImageRotationValue.NO_ROTATION:
						domainUpDownRotation.SelectedIndex = 3;
						break;
					case ImageConditioning.ImageRotationValue.ROTATION_90_DEGREES:
						domainUpDownRotation.SelectedIndex = 2;
						break;
					case ImageConditioning.ImageRotationValue.ROTATION_180_DEGREES:
						domainUpDownRotation.SelectedIndex = 1;
						break;
					case ImageConditioning.ImageRotationValue.ROTATION_270_DEGREES:
						domainUpDownRotation.SelectedIndex = 0;
						break;
				}

				//storage
				textBoxImageLocation.Text = Settings.Directory;
				textBoxImageFileName.Text = Settings.FileName;
				
				//set file format
				switch(ImagerObject.SnapShotConditioning.OutputCompression)
				{
					case ImageConditioning.OutputCompressionValue.BMP:
						comboBoxFileFormat.SelectedIndex = 0;
						break;
					case ImageConditioning.OutputCompressionValue.JPEG:
						comboBoxFileFormat.SelectedIndex = 1;
						break;
				}

				//set jpeg quality
				numericUpDownCompressionQuality.Value = (decimal)ImagerObject.SnapShotConditioning.OutputCompressionQuality;
				
				//enable/disable jpeg quality control based on file format
				if(ImagerObject.SnapShotConditioning.OutputCompression == ImageConditioning.OutputCompressionValue.BMP)
				{
					numericUpDownCompressionQuality.Enabled = false;
				}
				else
				{
					numericUpDownCompressionQuality.Enabled = true;
				}
			}
			else		//no image conditioning support, show default file format option
			{
				textBoxImageLocation.Text = Settings.Directory;
				textBoxImageFileName.Text = Settings.FileName;
				// Looked up with IndexOf, so this branch does not depend on the position of the
				// items.
				comboBoxFileFormat.SelectedIndex = ImageCaptureSettings.FileFormat == ImageConditioning.OutputCompressionValue.JPEG? comboBoxFileFormat.Items.IndexOf(JPG) : comboBoxFileFormat.Items.IndexOf(BMP);
				// Without conditioning support, quality is neither shown, compared nor saved.
				labelCompressionQuality.Hide();
				numericUpDownCompressionQuality.Hide();
				// IndexOf returns -1 once the page is gone, and this check keeps RemoveAt from
				// receiving -1. Removing the tab is also what makes SettingsChanged skip the
				// conditioning comparisons.
				if(tabControlSettings.TabPages.IndexOf(tabPageConditioning) >= 0)
				{
					tabControlSettings.TabPages.RemoveAt(tabControlSettings.TabPages.IndexOf(tabPageConditioning));
				}
			}

			//disable restricted controls
			//conditioning
			if(!ImageCaptureSettings.AllowConditioningChanges || !ImageCaptureSettings.AllowEdgeEnhancementChanges)
			{
				comboBoxEdgeEnhancement.Enabled = false;
			}

			if(!ImageCaptureSettings.AllowConditioningChanges || !ImageCaptureSettings.AllowLightingCorrectionChanges)
			{
				comboBoxLightingCorrection.Enabled = false;
			}

			if(!ImageCaptureSettings.AllowConditioningChanges || !ImageCaptureSettings.AllowNoiseReductionChanges)
			{
				numericUpDownNoiseFiltering.Enabled = false;
			}

			if(!ImageCaptureSettings.AllowConditioningChanges || !ImageCaptureSettings.AllowSubsamplingChanges)
			{
				comboBoxSubsampling.Enabled = false;
			}

			if(!ImageCaptureSettings.AllowConditioningChanges || !ImageCaptureSettings.AllowRotationChanges)
			{
				domainUpDownRotation.Enabled = false;
			}

			//storage
			if(!ImageCaptureSettings.AllowStorageChanges || !ImageCaptureSettings.AllowImageLocationChanges)
			{
				textBoxImageLocation.Enabled = false;
			}

			if(!ImageCaptureSettings.AllowStorageChanges || !ImageCaptureSettings.AllowImageFileNameChanges)
			{
				textBoxImageFileName.Enabled = false;
			}

			if(!ImageCaptureSettings.AllowStorageChanges || !ImageCaptureSettings.AllowFileFormatChanges)
			{
				comboBoxFileFormat.Enabled = false;
			}

			// Runs after the format-based enabling above, so a denied permission wins even when
			// JPEG is selected.
			if(!ImageCaptureSettings.AllowStorageChanges || !ImageCaptureSettings.AllowCompressionQualityChanges)
			{
				numericUpDownCompressionQuality.Enabled = false;
			}
		}

		/// <summary>
		/// The outcome depends on DialogResult. Cancel (from Escape) asks whether to save, and Yes
		/// turns it into OK. OK validates and saves. Abort, or No at the prompt, closes without
		/// saving. When SettingsChanged is false nothing is validated or saved, whatever the
		/// result.
		/// </summary>
		private void ImageCaptureSettingsForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//If settings changed but user forgot to save changes, ask him if he forgot to save changes.
			//If user decides to save, save changes.
			//If setting haven't changed, don't care and don't do anything
			if(SettingsChanged())
			{
				if(this.DialogResult == DialogResult.Cancel)
				{
					DialogResult msgBoxResult = MessageBox.Show(ResourceHelper.GetResourceString("ImageCaptureSettingsForm_MessageBox_SaveChanges"), ResourceHelper.GetResourceString("ImageCaptureSettingsForm_MessageBox_Confirmation"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
					if(msgBoxResult == DialogResult.Yes)
					{
						this.DialogResult = DialogResult.OK;
					}
				}
				
				if(this.DialogResult == DialogResult.OK)
				{
					//first check if file name and path are valid
					if(!FileNameAndPathAreValid())
					{
						// Keeps the form open for correction after the user declined to revert
						// invalid storage fields.
						e.Cancel = true;
						return;
					}

					//first check if imager support image conditioning, then save either full settings set or only store related settings
					if(ImagerObject.ImageConditioningAvailable)
					{
						//save imager conditioning settings here
						if(comboBoxEdgeEnhancement.SelectedIndex == 0)
						{
							ImagerObject.SnapShotConditioning.TextEnhancement = ImageConditioning.TextEnhancementValue.Disabled;
						}
						else if(comboBoxEdgeEnhancement.SelectedIndex == 1)
						{
							ImagerObject.SnapShotConditioning.TextEnhancement = ImageConditioning.TextEnhancementValue.EdgeEnhanceLow;
						}
						else if(comboBoxEdgeEnhancement.SelectedIndex == 2)
						{
							ImagerObject.SnapShotConditioning.TextEnhancement = ImageConditioning.TextEnhancementValue.EdgeEnhanceMedium;
						}
						else
						{
							ImagerObject.SnapShotConditioning.TextEnhancement = ImageConditioning.TextEnhancementValue.EdgeEnhanceHigh;
						}

						if(comboBoxLightingCorrection.SelectedIndex == 0)
						{
							ImagerObject.SnapShotConditioning.ImageLightingCorrection = ImageConditioning.ImageLightingCorrectionValue.Disabled;
						}
						else
						{
							ImagerObject.SnapShotConditioning.ImageLightingCorrection = ImageConditioning.ImageLightingCorrectionValue.Enabled;
						}

						ImagerObject.SnapShotConditioning.NoiseReduction = (int)numericUpDownNoiseFiltering.Value;
						if(comboBoxSubsampling.SelectedIndex == 0)
						{
							ImagerObject.SnapShotConditioning.Subsampling = ImageConditioning.SubsamplingValue.ALL_PIXELS;
						}
						else if(comboBoxSubsampling.SelectedIndex == 1)
						{
							ImagerObject.SnapShotConditioning.Subsampling = ImageConditioning.SubsamplingValue.SKIP_EVERY_OTHER;
						}
						else if(comboBoxSubsampling.SelectedIndex == 2)
						{
							ImagerObject.SnapShotConditioning.Subsampling = ImageConditioning.SubsamplingValue.SKIP_TWO_OF_THREE;
						}
						else if(comboBoxSubsampling.SelectedIndex == 3)
						{
							ImagerObject.SnapShotConditioning.Subsampling = ImageConditioning.SubsamplingValue.SKIP_THREE_OF_FOUR;
						}
						else if(comboBoxSubsampling.SelectedIndex == 4)
						{
							ImagerObject.SnapShotConditioning.Subsampling = ImageConditioning.SubsamplingValue.SKIP_FOUR_OF_FIVE;
						}
						else if(comboBoxSubsampling.SelectedIndex == 5)
						{
							ImagerObject.SnapShotConditioning.Subsampling = ImageConditioning.SubsamplingValue.SKIP_FIVE_OF_SIX;
						}
						else if(comboBoxSubsampling.SelectedIndex == 6)
						{
							ImagerObject.SnapShotConditioning.Subsampling = ImageConditioning.SubsamplingValue.SKIP_SIX_OF_SEVEN;
						}
						else
						{
							ImagerObject.SnapShotConditioning.Subsampling = ImageConditioning.SubsamplingValue.SKIP_SEVEN_OF_EIGHT;
						}

						if(domainUpDownRotation.SelectedIndex == 0)
						{
							ImagerObject.SnapShotConditioning.ImageRotation = ImageConditioning.ImageRotationValue.ROTATION_270_DEGREES;
						}
						else if(domainUpDownRotation.SelectedIndex == 1)
						{
							ImagerObject.SnapShotConditioning.ImageRotation = ImageConditioning.ImageRotationValue.ROTATION_180_DEGREES;
						}
						else if(domainUpDownRotation.SelectedIndex == 2)
						{
							ImagerObject.SnapShotConditioning.ImageRotation = ImageConditioning.ImageRotationValue.ROTATION_90_DEGREES;
						}
						else
						{
							ImagerObject.SnapShotConditioning.ImageRotation = ImageConditioning.ImageRotationValue.NO_ROTATION;
						}

						// Directory and file name go to Settings on both branches. Only the format
						// and quality destination differ between the two.
						Settings.Directory = textBoxImageLocation.Text;
						Settings.FileName = textBoxImageFileName.Text;
						if(comboBoxFileFormat.SelectedIndex == 0)
						{
							ImagerObject.SnapShotConditioning.OutputCompression = ImageConditioning.OutputCompressionValue.BMP;
						}
						else
						{
							ImagerObject.SnapShotConditioning.OutputCompression = ImageConditioning.OutputCompressionValue.JPEG;
						}
						ImagerObject.SnapShotConditioning.OutputCompressionQuality = (int)numericUpDownCompressionQuality.Value;
					}
					else
					{
						Settings.Directory = textBoxImageLocation.Text;
						Settings.FileName = textBoxImageFileName.Text;
						// Only the JPG position stores JPEG; any other selection, including none,
						// stores BMP.
						if(comboBoxFileFormat.SelectedIndex == comboBoxFileFormat.Items.IndexOf(JPG))
						{
							ImageCaptureSettings.FileFormat = ImageConditioning.OutputCompressionValue.JPEG;
						}
						else
						{
							ImageCaptureSettings.FileFormat = ImageConditioning.OutputCompressionValue.BMP;
						}
					}	
				}
			}	//end 'if(SettingsChanged())'
		}

		/// <summary>
		/// The designer sets KeyPreview to true, so the form sees Escape before the focused control
		/// does. Assigning DialogResult on a modal form closes it and raises Closing with Cancel.
		/// </summary>
		private void ImageCaptureSettingsForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Escape:
				{
					e.Handled = true;
					this.DialogResult = DialogResult.Cancel;
					break;
				}
			}
		}

		/// <summary>
		/// Abort matches neither Cancel nor OK in the Closing handler, so it skips both the save
		/// prompt and saving.
		/// </summary>
		private void menuItemDiscardAndExit_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Abort;
		}

		/// <summary>
		/// OK makes the Closing handler validate and save whenever SettingsChanged reports a
		/// difference.
		/// </summary>
		private void menuItemSaveAndExit_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Acts only when both storage and quality changes are allowed; otherwise the control keeps
		/// the state Load gave it. Index 0 is BMP, for which quality does not apply.
		/// </summary>
		private void comboBoxFileFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(ImageCaptureSettings.AllowStorageChanges && ImageCaptureSettings.AllowCompressionQualityChanges)
			{
				if(comboBoxFileFormat.SelectedIndex == 0)
				{
					numericUpDownCompressionQuality.Enabled = false;
				}
				else
				{
					numericUpDownCompressionQuality.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Attached to the rotation control and to both numeric up-downs. Swallowing Delete,
		/// together with the KeyPress filter below, leaves the arrows as the only way to change
		/// their values.
		/// </summary>
		private void genericUpDown_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Marks every printable character and backspace as handled. Other control characters pass
		/// the first test, which is why the clipboard codes need the second one.
		/// </summary>
		private void genericUpDown_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(!Char.IsControl(e.KeyChar) || e.KeyChar.Equals('\b'))	//not control or backspace
			{
				e.Handled = true;
			}

			// '\x16' and '\x18' are the control characters produced by Ctrl+V and Ctrl+X. Blocking
			// them stops pasted or cut text from changing the value.
			if(e.KeyChar.Equals('\x16') ||			//ctrl+v
				e.KeyChar.Equals('\x18'))			//ctrl+x
			{
				e.Handled = true;
			}
		}

		#region implementation of IImageCaptureSettingsView

		/// <summary>
		/// Must be assigned before the form loads, because Load, SettingsChanged and Closing
		/// dereference it without a null check.
		/// </summary>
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
		#endregion

		#region Dispose
		/// <summary>
		/// Disposes the components container when it exists and then lets the base Form release its
		/// own resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Creates and lays out the controls and wires the event handlers. Its texts are replaced
		/// by InitializeControls and Load. The noise up-down is limited to a maximum of 9, and the
		/// compression quality up-down steps by 5 within its default 0..100 range.
		/// </summary>
		private void InitializeComponent() {
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemOptions = new System.Windows.Forms.MenuItem();
			this.menuItemDiscardAndExit = new System.Windows.Forms.MenuItem();
			this.menuItemSaveAndExit = new System.Windows.Forms.MenuItem();
			this.tabControlSettings = new System.Windows.Forms.TabControl();
			this.tabPageConditioning = new System.Windows.Forms.TabPage();
			this.comboBoxSubsampling = new System.Windows.Forms.ComboBox();
			this.labelSubsampling = new System.Windows.Forms.Label();
			this.domainUpDownRotation = new System.Windows.Forms.DomainUpDown();
			this.labelRotation = new System.Windows.Forms.Label();
			this.comboBoxLightingCorrection = new System.Windows.Forms.ComboBox();
			this.labelLightingCorrection = new System.Windows.Forms.Label();
			this.comboBoxEdgeEnhancement = new System.Windows.Forms.ComboBox();
			this.labelEdgeEnhancement = new System.Windows.Forms.Label();
			this.labelNoiseFiltering = new System.Windows.Forms.Label();
			this.numericUpDownNoiseFiltering = new System.Windows.Forms.NumericUpDown();
			this.tabPageStorage = new System.Windows.Forms.TabPage();
			this.labelCompressionQuality = new System.Windows.Forms.Label();
			this.numericUpDownCompressionQuality = new System.Windows.Forms.NumericUpDown();
			this.comboBoxFileFormat = new System.Windows.Forms.ComboBox();
			this.labelFileFormat = new System.Windows.Forms.Label();
			this.textBoxImageFileName = new System.Windows.Forms.TextBox();
			this.textBoxImageLocation = new System.Windows.Forms.TextBox();
			this.labelImageFileName = new System.Windows.Forms.Label();
			this.labelImageLocation = new System.Windows.Forms.Label();
			this.tabControlSettings.SuspendLayout();
			this.tabPageConditioning.SuspendLayout();
			this.tabPageStorage.SuspendLayout();
			this.SuspendLayout();
			
			// mainMenu1
			this.mainMenu1.MenuItems.Add(this.menuItemOptions);
			
			// menuItemOptions
			this.menuItemOptions.MenuItems.Add(this.menuItemDiscardAndExit);
			this.menuItemOptions.MenuItems.Add(this.menuItemSaveAndExit);
			this.menuItemOptions.Text = "Options";
			
			// menuItemDiscardAndExit
			this.menuItemDiscardAndExit.Text = "Discard Changes and Exit";
			this.menuItemDiscardAndExit.Click += new System.EventHandler(this.menuItemDiscardAndExit_Click);
			
			// menuItemSaveAndExit
			this.menuItemSaveAndExit.Text = "Save Changes and Exit";
			this.menuItemSaveAndExit.Click += new System.EventHandler(this.menuItemSaveAndExit_Click);
			
			// tabControlSettings
			this.tabControlSettings.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.tabControlSettings.Controls.Add(this.tabPageConditioning);
			this.tabControlSettings.Controls.Add(this.tabPageStorage);
			this.tabControlSettings.Dock = System.Windows.Forms.DockStyle.None;
			this.tabControlSettings.Location = new System.Drawing.Point(0, 0);
			this.tabControlSettings.Name = "tabControlSettings";
			this.tabControlSettings.SelectedIndex = 0;
			this.tabControlSettings.Size = new System.Drawing.Size(240, 268);
			this.tabControlSettings.TabIndex = 0;
			
			// tabPageConditioning
			this.tabPageConditioning.AutoScroll = true;
			this.tabPageConditioning.BackColor = System.Drawing.Color.White;
			this.tabPageConditioning.Controls.Add(this.comboBoxSubsampling);
			this.tabPageConditioning.Controls.Add(this.labelSubsampling);
			this.tabPageConditioning.Controls.Add(this.domainUpDownRotation);
			this.tabPageConditioning.Controls.Add(this.labelRotation);
			this.tabPageConditioning.Controls.Add(this.comboBoxLightingCorrection);
			this.tabPageConditioning.Controls.Add(this.labelLightingCorrection);
			this.tabPageConditioning.Controls.Add(this.comboBoxEdgeEnhancement);
			this.tabPageConditioning.Controls.Add(this.labelEdgeEnhancement);
			this.tabPageConditioning.Controls.Add(this.labelNoiseFiltering);
			this.tabPageConditioning.Controls.Add(this.numericUpDownNoiseFiltering);
			this.tabPageConditioning.Location = new System.Drawing.Point(0, 0);
			this.tabPageConditioning.Name = "tabPageConditioning";
			this.tabPageConditioning.Size = new System.Drawing.Size(240, 245);
			this.tabPageConditioning.Text = "Conditioning";
			
			// comboBoxSubsampling
			this.comboBoxSubsampling.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.comboBoxSubsampling.Location = new System.Drawing.Point(153, 89);
			this.comboBoxSubsampling.Name = "comboBoxSubsampling";
			this.comboBoxSubsampling.Size = new System.Drawing.Size(84, 22);
			this.comboBoxSubsampling.TabIndex = 3;
			
			// labelSubsampling
			this.labelSubsampling.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelSubsampling.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelSubsampling.ForeColor = System.Drawing.Color.Black;
			this.labelSubsampling.Location = new System.Drawing.Point(5, 92);
			this.labelSubsampling.Name = "labelSubsampling";
			this.labelSubsampling.Size = new System.Drawing.Size(142, 22);
			this.labelSubsampling.Text = "Subsampling";
			
			// domainUpDownRotation
			this.domainUpDownRotation.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.domainUpDownRotation.Location = new System.Drawing.Point(153, 116);
			this.domainUpDownRotation.Name = "domainUpDownRotation";
			this.domainUpDownRotation.Size = new System.Drawing.Size(84, 22);
			this.domainUpDownRotation.TabIndex = 4;
			this.domainUpDownRotation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.genericUpDown_KeyPress);
			this.domainUpDownRotation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.genericUpDown_KeyDown);
			
			// labelRotation
			this.labelRotation.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelRotation.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelRotation.ForeColor = System.Drawing.Color.Black;
			this.labelRotation.Location = new System.Drawing.Point(5, 119);
			this.labelRotation.Name = "labelRotation";
			this.labelRotation.Size = new System.Drawing.Size(142, 22);
			this.labelRotation.Text = "Rotation";
			
			// comboBoxLightingCorrection
			this.comboBoxLightingCorrection.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.comboBoxLightingCorrection.Location = new System.Drawing.Point(153, 34);
			this.comboBoxLightingCorrection.Name = "comboBoxLightingCorrection";
			this.comboBoxLightingCorrection.Size = new System.Drawing.Size(84, 22);
			this.comboBoxLightingCorrection.TabIndex = 1;
			
			// labelLightingCorrection
			this.labelLightingCorrection.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelLightingCorrection.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelLightingCorrection.ForeColor = System.Drawing.Color.Black;
			this.labelLightingCorrection.Location = new System.Drawing.Point(5, 37);
			this.labelLightingCorrection.Name = "labelLightingCorrection";
			this.labelLightingCorrection.Size = new System.Drawing.Size(142, 22);
			this.labelLightingCorrection.Text = "Lighting Correction";
			
			// comboBoxEdgeEnhancement
			this.comboBoxEdgeEnhancement.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.comboBoxEdgeEnhancement.Location = new System.Drawing.Point(153, 5);
			this.comboBoxEdgeEnhancement.Name = "comboBoxEdgeEnhancement";
			this.comboBoxEdgeEnhancement.Size = new System.Drawing.Size(84, 22);
			this.comboBoxEdgeEnhancement.TabIndex = 0;
			
			// labelEdgeEnhancement
			this.labelEdgeEnhancement.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelEdgeEnhancement.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelEdgeEnhancement.ForeColor = System.Drawing.Color.Black;
			this.labelEdgeEnhancement.Location = new System.Drawing.Point(5, 8);
			this.labelEdgeEnhancement.Name = "labelEdgeEnhancement";
			this.labelEdgeEnhancement.Size = new System.Drawing.Size(142, 22);
			this.labelEdgeEnhancement.Text = "Edge Enhancement";
			
			// labelNoiseFiltering
			this.labelNoiseFiltering.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelNoiseFiltering.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelNoiseFiltering.ForeColor = System.Drawing.Color.Black;
			this.labelNoiseFiltering.Location = new System.Drawing.Point(5, 63);
			this.labelNoiseFiltering.Name = "labelNoiseFiltering";
			this.labelNoiseFiltering.Size = new System.Drawing.Size(142, 20);
			this.labelNoiseFiltering.Text = "Noise Reduction";
			
			// numericUpDownNoiseFiltering
			this.numericUpDownNoiseFiltering.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.numericUpDownNoiseFiltering.Location = new System.Drawing.Point(153, 61);
			this.numericUpDownNoiseFiltering.Maximum = new System.Decimal(new int[] {
			                                                         	9,
			                                                         	0,
			                                                         	0,
			                                                         	0});
			this.numericUpDownNoiseFiltering.Name = "numericUpDownNoiseFiltering";
			this.numericUpDownNoiseFiltering.Size = new System.Drawing.Size(84, 22);
			this.numericUpDownNoiseFiltering.TabIndex = 2;
			this.numericUpDownNoiseFiltering.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.genericUpDown_KeyPress);
			this.numericUpDownNoiseFiltering.KeyDown += new System.Windows.Forms.KeyEventHandler(this.genericUpDown_KeyDown);
			
			// tabPageStorage
			this.tabPageStorage.AutoScroll = true;
			this.tabPageStorage.BackColor = System.Drawing.Color.White;
			this.tabPageStorage.Controls.Add(this.labelCompressionQuality);
			this.tabPageStorage.Controls.Add(this.numericUpDownCompressionQuality);
			this.tabPageStorage.Controls.Add(this.comboBoxFileFormat);
			this.tabPageStorage.Controls.Add(this.labelFileFormat);
			this.tabPageStorage.Controls.Add(this.textBoxImageFileName);
			this.tabPageStorage.Controls.Add(this.textBoxImageLocation);
			this.tabPageStorage.Controls.Add(this.labelImageFileName);
			this.tabPageStorage.Controls.Add(this.labelImageLocation);
			this.tabPageStorage.Location = new System.Drawing.Point(0, 0);
			this.tabPageStorage.Name = "tabPageStorage";
			this.tabPageStorage.Size = new System.Drawing.Size(232, 242);
			this.tabPageStorage.Text = "Storage";
			
			// labelCompressionQuality
			this.labelCompressionQuality.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelCompressionQuality.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelCompressionQuality.ForeColor = System.Drawing.Color.Black;
			this.labelCompressionQuality.Location = new System.Drawing.Point(3, 121);
			this.labelCompressionQuality.Name = "labelCompressionQuality";
			this.labelCompressionQuality.Size = new System.Drawing.Size(140, 22);
			this.labelCompressionQuality.Text = "Compression Quality";
			
			// numericUpDownCompressionQuality
			this.numericUpDownCompressionQuality.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.numericUpDownCompressionQuality.Increment = new System.Decimal(new int[] {
			                                                              	5,
			                                                              	0,
			                                                              	0,
			                                                              	0});
			this.numericUpDownCompressionQuality.Location = new System.Drawing.Point(149, 119);
			this.numericUpDownCompressionQuality.Name = "numericUpDownCompressionQuality";
			this.numericUpDownCompressionQuality.Size = new System.Drawing.Size(80, 22);
			this.numericUpDownCompressionQuality.TabIndex = 3;
			this.numericUpDownCompressionQuality.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.genericUpDown_KeyPress);
			this.numericUpDownCompressionQuality.KeyDown += new System.Windows.Forms.KeyEventHandler(this.genericUpDown_KeyDown);
			
			// comboBoxFileFormat
			this.comboBoxFileFormat.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.comboBoxFileFormat.Location = new System.Drawing.Point(149, 91);
			this.comboBoxFileFormat.Name = "comboBoxFileFormat";
			this.comboBoxFileFormat.Size = new System.Drawing.Size(80, 22);
			this.comboBoxFileFormat.TabIndex = 2;
			this.comboBoxFileFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxFileFormat_SelectedIndexChanged);
			
			// labelFileFormat
			this.labelFileFormat.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelFileFormat.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelFileFormat.ForeColor = System.Drawing.Color.Black;
			this.labelFileFormat.Location = new System.Drawing.Point(3, 93);
			this.labelFileFormat.Name = "labelFileFormat";
			this.labelFileFormat.Size = new System.Drawing.Size(140, 22);
			this.labelFileFormat.Text = "File Format";
			
			// textBoxImageFileName
			this.textBoxImageFileName.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.textBoxImageFileName.Location = new System.Drawing.Point(4, 64);
			this.textBoxImageFileName.MaxLength = 200;
			this.textBoxImageFileName.Name = "textBoxImageFileName";
			this.textBoxImageFileName.Size = new System.Drawing.Size(225, 21);
			this.textBoxImageFileName.TabIndex = 1;
			this.textBoxImageFileName.Text = "Image_$(num)";
			
			// textBoxImageLocation
			this.textBoxImageLocation.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.textBoxImageLocation.Location = new System.Drawing.Point(3, 22);
			this.textBoxImageLocation.Name = "textBoxImageLocation";
			this.textBoxImageLocation.Size = new System.Drawing.Size(225, 21);
			this.textBoxImageLocation.TabIndex = 0;
			this.textBoxImageLocation.Text = "\\My Documents\\ImageCapture";
			
			// labelImageFileName
			this.labelImageFileName.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelImageFileName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelImageFileName.ForeColor = System.Drawing.Color.Black;
			this.labelImageFileName.Location = new System.Drawing.Point(3, 48);
			this.labelImageFileName.Name = "labelImageFileName";
			this.labelImageFileName.Size = new System.Drawing.Size(226, 20);
			this.labelImageFileName.Text = "Image File Name";
			
			// labelImageLocation
			this.labelImageLocation.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelImageLocation.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelImageLocation.ForeColor = System.Drawing.Color.Black;
			this.labelImageLocation.Location = new System.Drawing.Point(3, 5);
			this.labelImageLocation.Name = "labelImageLocation";
			this.labelImageLocation.Size = new System.Drawing.Size(226, 20);
			this.labelImageLocation.Text = "Image Location";
			
			// ImageCaptureSettingsForm
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.MediumBlue;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.tabControlSettings);
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "ImageCaptureSettingsForm";
			this.Text = "Settings";
			this.Load += new System.EventHandler(this.ImageCaptureSettingsForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ImageCaptureSettingsForm_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ImageCaptureSettingsForm_KeyDown);
			this.tabControlSettings.ResumeLayout(false);
			this.tabPageConditioning.ResumeLayout(false);
			this.tabPageStorage.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Explicit IModal implementation that forwards to Form.ShowDialog. A caller holding only
		/// the interface still receives the DialogResult set by the menu and key handlers.
		/// </summary>
		System.Windows.Forms.DialogResult IModal.ShowDialog()
		{
			return this.ShowDialog();
		}
	}
}
