/*
 * Shows a DocumentCaptureSettings object across four tab pages, lets the user edit it, and writes
 * the edits back when the dialog closes. Assigning Settings calls DisplaySettings, which turns
 * each setting into a control index or item and then disables or removes controls according to the
 * AllowEdit permissions. The Closing handler uses SettingsChanged to compare the controls with
 * Settings. If the result is Cancel it asks whether to keep the changes; on OK it checks the
 * storage names with FileNameAndPathAreValid and then calls SaveSettings. The constructor has to
 * load the display strings and preset focus levels before InitializeControls fills the combo
 * boxes, because later lookups compare selections against those same strings. Restore Defaults
 * only redisplays a fresh settings object; nothing is stored until the form closes.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Intermec.DataCollection;
using ImageConditioning = Intermec.DataCollection.ImageConditioning;
using FeaturesDemoComponents;
using Microsoft.Win32;
using AlleTix.Settings;

namespace AlleTix
{
	/// <summary>
	/// A settings view that can also be shown modally: the explicit IModal.ShowDialog at the end of
	/// the class forwards to the form's own ShowDialog.
	/// </summary>
	public class DocumentCaptureSettingsForm : Form, IEMDISettingsView, Intermec.Components.IModal
	{
		/// <summary>
		/// These names are both the items of comboBoxFileFormat and the values that SelectedItem is
		/// compared against. Their order (BMP, JPG, TIF) must match indexes 0, 1 and 2 in
		/// SaveSettings and DisplaySettings.
		/// </summary>
		private const string BMP         = "BMP" ;
		private const string JPG         = "JPG" ;
		private const string TIF         = "TIF" ;

		/// <summary>
		/// Registry key under HKEY_LOCAL_MACHINE that TryLoadRegistryFocusSettings reads. The three
		/// value names below, when present as DWORDs, replace the preset manual focus levels that
		/// came from resources.
		/// </summary>
		private const string keyPath = "Software\\Intermec\\ADCPorts\\18";
		private const string regBusinessCard = "FixedFocus_BusinessCard";
		private const string regHalfPage = "FixedFocus_HalfPage";
		private const string regFullPage = "FixedFocus_FullPage";

		#region Form designer variables

		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu1;
		private MenuItem menuItemOptions;
		private MenuItem menuItemDiscardAndExit;
		private MenuItem menuItemSaveAndExit;
		private TabControl tabControlSettings;
		private TabPage tabPageGeneral;
		private TabPage tabPageConditioning;
		private TabPage tabPageStorage;

		private ComboBox comboBoxContrastEnhancement;
		private ComboBox comboBoxTextEnhancement;
		private CheckBox checkBoxPerspectiveCorrection;
		private CheckBox checkBoxAntivignetting;
		private Label labelNoiseFiltering;
		private NumericUpDown numericUpDownNoiseFiltering;
		private Label labelFocusCheck;
		private ComboBox comboBoxFocusCheck;
		private ComboBox comboBoxFileFormat;
		private Label labelFileFormat;
		private NumericUpDown numericUpDownImageRatio;
		private Label labelImageRatio;
		private NumericUpDown numericUpDownCompressionQuality;
		private Label labelCompressionQuality;
		private ComboBox comboBoxImageColorFormat;
		private Label labelImageColorFormat;
		private Label labelDocumentFolder;
		private TextBox textBoxFileNameTemplate;
		private TextBox textBoxDocumentLocation;
		private Label labelFileNameTemplate;
		private NumericUpDown numericUpDownMemoryLimit;
		private Label labelMemoryLimit;
		private MenuItem menuItemEasySettings;
		private Label labelRotation;
		private DomainUpDown domainUpDownRotation;

		private TabPage tabPageAdvanced;
		private CheckBox checkBoxEnableScanner;
		private Label labelContrastEnhancement;
		private Label labelTextEnhancement;
		private Label labelBrightness;
		private NumericUpDown numericUpDownBrightness;
		private ComboBox comboBoxBrightnessThreshold;
		private Label labelBrightnessThreshold;
		private NumericUpDown numericUpDownBMPCompression;
		private ComboBox cmbGoodCaptureIndicator;
		private Label lblGoodCaptureIndicator;
		private CheckBox cbGPS;
		private TextBox txtSnapshotFileName;
		private Label lblSnapshotFilename;
		private Label lblTorch;
		private ComboBox cmbFocusMode;
		private Label lblFocusMode;
		private CheckBox cbToggleViewfinder;
		private ComboBox cmbFlash;
		private Label lblFlash;
		private ComboBox cmbTorch;

		/// <summary>
		/// Backing field for Settings. It stays null until a caller assigns Settings, and
		/// SettingsChanged reports no change while it is null.
		/// </summary>
		private DocumentCaptureSettings docCapSettings;

		/// <summary>
		/// Localized display strings loaded in the constructor. The color combo box holds these
		/// strings, and the Get... helpers find a selection by comparing it with them, so each
		/// string must be set before InitializeControls runs. If two of them had the same text, the
		/// first matching branch would win.
		/// </summary>
		private string grayscale;
		private string monochrome;
		private string tiffEnhanced;
		private string color;

		/// <summary>
		/// Entries of the On Capture combo box, added in this order so that their indexes 0 to 3
		/// match GetGoodReadAction and GetGoodReadActionIndex.
		/// </summary>
		private string none;
		private string beep;
		private string twoBeeps;
		private string vibrate;

		/// <summary>
		/// Focus mode entries. Every preset (business card, half page, full page) is saved as
		/// Manual focus plus that preset's level.
		/// </summary>
		private string automatic;
		private string single;
		private string manual;
		private string macro;
		private string extended;
		private string businessCard;
		private string halfPage;
		private string fullPage;

		/// <summary>
		/// Torch and flash entries. They are matched by text rather than index, so removing the
		/// Auto entry does not shift the mapping.
		/// </summary>
		private string feature_On;
		private string feature_Off;
		private string feature_Auto;

		/// <summary>
		/// Preset manual focus levels; -1 means the preset is not set up. InitializeControls adds
		/// the entries as a chain: half page only if business card is present, and full page only
		/// if half page is. Example: business card 5, half page -1, full page 20 gives only the
		/// business card entry.
		/// </summary>
		private short businessCardLevel = -1;
		private short halfPageLevel = -1;
		private short fullPageLevel = -1;

		/// <summary>
		/// Lowest driver version for which ValidateColorFormatSelection offers Color with JPG on a
		/// camera device.
		/// </summary>
		private readonly Version minColorImageDCEVersion = new Version(1, 6, 0, 155);
		
		#endregion

		#region Constructors and destructors

		public DocumentCaptureSettingsForm()
		{
			// Creates every control first; all later steps set text or items on these instances.
			InitializeComponent();

			// Get display names
			grayscale = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_ImageFormatGrayscale");
			monochrome = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_ImageFormatMonochrome");
			tiffEnhanced = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_ImageFormatTIFEnhanced");
			color = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_ImageFormatColor");

			none = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_OnCapture_None");
			beep = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_OnCapture_Beep");
			twoBeeps = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_OnCapture_TwoBeeps");
			vibrate = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_OnCapture_Vibrate");

			automatic = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusMode_Automatic");
			single = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusMode_Single");
			manual = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusMode_Manual");
			macro = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusMode_Macro");
			extended = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusMode_Extended");
			businessCard = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusMode_BusinessCard");
			halfPage = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusMode_HalfPage");
			fullPage = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusMode_FullPage");

			feature_Auto = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_Feature_Automatic");
			feature_Off = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_Feature_Off");
			feature_On = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_Feature_On");

			// Resource text is parsed with -1 as the fallback, so an empty or non-numeric resource
			// leaves the preset not set up.
			businessCardLevel = TryParseShort(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusMode_BusinessCardLevel"), businessCardLevel);
			halfPageLevel = TryParseShort(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusMode_HalfPageLevel"), halfPageLevel);
			fullPageLevel = TryParseShort(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusMode_FullPageLevel"), fullPageLevel);

			// Runs after the resource parse, so a DWORD registry value wins over the resource
			// level for the same preset.
			TryLoadRegistryFocusSettings();

			// Must come last: it fills the combo boxes from the strings above and uses the three
			// levels to decide which presets to list.
			InitializeControls();
		}

		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container only on explicit disposal, not from the finalizer
			// path.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Form Designer code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemOptions = new System.Windows.Forms.MenuItem();
			this.menuItemDiscardAndExit = new System.Windows.Forms.MenuItem();
			this.menuItemSaveAndExit = new System.Windows.Forms.MenuItem();
			this.menuItemEasySettings = new System.Windows.Forms.MenuItem();
			this.tabControlSettings = new System.Windows.Forms.TabControl();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.cmbFlash = new System.Windows.Forms.ComboBox();
			this.lblFlash = new System.Windows.Forms.Label();
			this.cmbTorch = new System.Windows.Forms.ComboBox();
			this.cbToggleViewfinder = new System.Windows.Forms.CheckBox();
			this.cmbFocusMode = new System.Windows.Forms.ComboBox();
			this.lblFocusMode = new System.Windows.Forms.Label();
			this.lblTorch = new System.Windows.Forms.Label();
			this.cmbGoodCaptureIndicator = new System.Windows.Forms.ComboBox();
			this.lblGoodCaptureIndicator = new System.Windows.Forms.Label();
			this.cbGPS = new System.Windows.Forms.CheckBox();
			this.numericUpDownBMPCompression = new System.Windows.Forms.NumericUpDown();
			this.comboBoxImageColorFormat = new System.Windows.Forms.ComboBox();
			this.labelImageColorFormat = new System.Windows.Forms.Label();
			this.labelCompressionQuality = new System.Windows.Forms.Label();
			this.numericUpDownCompressionQuality = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownImageRatio = new System.Windows.Forms.NumericUpDown();
			this.labelImageRatio = new System.Windows.Forms.Label();
			this.comboBoxFileFormat = new System.Windows.Forms.ComboBox();
			this.labelFileFormat = new System.Windows.Forms.Label();
			this.comboBoxFocusCheck = new System.Windows.Forms.ComboBox();
			this.labelFocusCheck = new System.Windows.Forms.Label();
			this.tabPageConditioning = new System.Windows.Forms.TabPage();
			this.labelTextEnhancement = new System.Windows.Forms.Label();
			this.labelContrastEnhancement = new System.Windows.Forms.Label();
			this.labelRotation = new System.Windows.Forms.Label();
			this.labelNoiseFiltering = new System.Windows.Forms.Label();
			this.numericUpDownNoiseFiltering = new System.Windows.Forms.NumericUpDown();
			this.checkBoxAntivignetting = new System.Windows.Forms.CheckBox();
			this.checkBoxPerspectiveCorrection = new System.Windows.Forms.CheckBox();
			this.comboBoxTextEnhancement = new System.Windows.Forms.ComboBox();
			this.comboBoxContrastEnhancement = new System.Windows.Forms.ComboBox();
			this.domainUpDownRotation = new System.Windows.Forms.DomainUpDown();
			this.tabPageStorage = new System.Windows.Forms.TabPage();
			this.txtSnapshotFileName = new System.Windows.Forms.TextBox();
			this.lblSnapshotFilename = new System.Windows.Forms.Label();
			this.labelMemoryLimit = new System.Windows.Forms.Label();
			this.numericUpDownMemoryLimit = new System.Windows.Forms.NumericUpDown();
			this.textBoxFileNameTemplate = new System.Windows.Forms.TextBox();
			this.textBoxDocumentLocation = new System.Windows.Forms.TextBox();
			this.labelFileNameTemplate = new System.Windows.Forms.Label();
			this.labelDocumentFolder = new System.Windows.Forms.Label();
			this.tabPageAdvanced = new System.Windows.Forms.TabPage();
			this.comboBoxBrightnessThreshold = new System.Windows.Forms.ComboBox();
			this.labelBrightnessThreshold = new System.Windows.Forms.Label();
			this.labelBrightness = new System.Windows.Forms.Label();
			this.numericUpDownBrightness = new System.Windows.Forms.NumericUpDown();
			this.checkBoxEnableScanner = new System.Windows.Forms.CheckBox();
			this.tabControlSettings.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.tabPageConditioning.SuspendLayout();
			this.tabPageStorage.SuspendLayout();
			this.tabPageAdvanced.SuspendLayout();
			this.SuspendLayout();
			this.mainMenu1.MenuItems.Add(this.menuItemOptions);
			this.mainMenu1.MenuItems.Add(this.menuItemEasySettings);
			this.menuItemOptions.MenuItems.Add(this.menuItemDiscardAndExit);
			this.menuItemOptions.MenuItems.Add(this.menuItemSaveAndExit);
			this.menuItemOptions.Text = "Options";
			this.menuItemDiscardAndExit.Text = "Discard Changes and Exit";
			this.menuItemDiscardAndExit.Click += new System.EventHandler(this.menuItemDiscardAndExit_Click);
			this.menuItemSaveAndExit.Text = "Save Changes and Exit";
			this.menuItemSaveAndExit.Click += new System.EventHandler(this.menuItemSaveAndExit_Click);
			this.menuItemEasySettings.Text = "Restore Defaults";
			this.tabControlSettings.Controls.Add(this.tabPageGeneral);
			this.tabControlSettings.Controls.Add(this.tabPageConditioning);
			this.tabControlSettings.Controls.Add(this.tabPageStorage);
			this.tabControlSettings.Controls.Add(this.tabPageAdvanced);
			this.tabControlSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlSettings.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.tabControlSettings.Location = new System.Drawing.Point(0, 0);
			this.tabControlSettings.Name = "tabControlSettings";
			this.tabControlSettings.SelectedIndex = 0;
			this.tabControlSettings.Size = new System.Drawing.Size(240, 268);
			this.tabControlSettings.TabIndex = 0;
			this.tabPageGeneral.AutoScroll = true;
			this.tabPageGeneral.BackColor = System.Drawing.Color.White;
			this.tabPageGeneral.Controls.Add(this.cmbFlash);
			this.tabPageGeneral.Controls.Add(this.lblFlash);
			this.tabPageGeneral.Controls.Add(this.cmbTorch);
			this.tabPageGeneral.Controls.Add(this.cbToggleViewfinder);
			this.tabPageGeneral.Controls.Add(this.cmbFocusMode);
			this.tabPageGeneral.Controls.Add(this.lblFocusMode);
			this.tabPageGeneral.Controls.Add(this.lblTorch);
			this.tabPageGeneral.Controls.Add(this.cmbGoodCaptureIndicator);
			this.tabPageGeneral.Controls.Add(this.lblGoodCaptureIndicator);
			this.tabPageGeneral.Controls.Add(this.cbGPS);
			this.tabPageGeneral.Controls.Add(this.numericUpDownBMPCompression);
			this.tabPageGeneral.Controls.Add(this.comboBoxImageColorFormat);
			this.tabPageGeneral.Controls.Add(this.labelImageColorFormat);
			this.tabPageGeneral.Controls.Add(this.labelCompressionQuality);
			this.tabPageGeneral.Controls.Add(this.numericUpDownCompressionQuality);
			this.tabPageGeneral.Controls.Add(this.numericUpDownImageRatio);
			this.tabPageGeneral.Controls.Add(this.labelImageRatio);
			this.tabPageGeneral.Controls.Add(this.comboBoxFileFormat);
			this.tabPageGeneral.Controls.Add(this.labelFileFormat);
			this.tabPageGeneral.Controls.Add(this.comboBoxFocusCheck);
			this.tabPageGeneral.Controls.Add(this.labelFocusCheck);
			this.tabPageGeneral.Location = new System.Drawing.Point(0, 0);
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.Size = new System.Drawing.Size(240, 243);
			this.tabPageGeneral.Text = "General";
			this.cmbFlash.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.cmbFlash.Location = new System.Drawing.Point(115, 221);
			this.cmbFlash.Name = "cmbFlash";
			this.cmbFlash.Size = new System.Drawing.Size(80, 22);
			this.cmbFlash.TabIndex = 55;
			this.lblFlash.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lblFlash.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblFlash.Location = new System.Drawing.Point(-11, 221);
			this.lblFlash.Name = "lblFlash";
			this.lblFlash.Size = new System.Drawing.Size(106, 20);
			this.lblFlash.Text = "Flash _";
			this.cmbTorch.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.cmbTorch.Location = new System.Drawing.Point(115, 193);
			this.cmbTorch.Name = "cmbTorch";
			this.cmbTorch.Size = new System.Drawing.Size(80, 22);
			this.cmbTorch.TabIndex = 53;
			this.cbToggleViewfinder.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.cbToggleViewfinder.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.cbToggleViewfinder.Location = new System.Drawing.Point(-11, 278);
			this.cbToggleViewfinder.Name = "cbToggleViewfinder";
			this.cbToggleViewfinder.Size = new System.Drawing.Size(192, 20);
			this.cbToggleViewfinder.TabIndex = 44;
			this.cbToggleViewfinder.Text = "Toggle Viewfinder";
			this.cmbFocusMode.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.cmbFocusMode.Location = new System.Drawing.Point(86, 140);
			this.cmbFocusMode.Name = "cmbFocusMode";
			this.cmbFocusMode.Size = new System.Drawing.Size(109, 22);
			this.cmbFocusMode.TabIndex = 36;
			this.lblFocusMode.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lblFocusMode.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblFocusMode.ForeColor = System.Drawing.Color.Black;
			this.lblFocusMode.Location = new System.Drawing.Point(-11, 143);
			this.lblFocusMode.Name = "lblFocusMode";
			this.lblFocusMode.Size = new System.Drawing.Size(106, 22);
			this.lblFocusMode.Text = "Focus Mode";
			this.lblTorch.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lblTorch.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblTorch.Location = new System.Drawing.Point(-11, 193);
			this.lblTorch.Name = "lblTorch";
			this.lblTorch.Size = new System.Drawing.Size(106, 20);
			this.lblTorch.Text = "Torch _";
			this.cmbGoodCaptureIndicator.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.cmbGoodCaptureIndicator.ForeColor = System.Drawing.Color.Black;
			this.cmbGoodCaptureIndicator.Location = new System.Drawing.Point(86, 168);
			this.cmbGoodCaptureIndicator.Name = "cmbGoodCaptureIndicator";
			this.cmbGoodCaptureIndicator.Size = new System.Drawing.Size(109, 22);
			this.cmbGoodCaptureIndicator.TabIndex = 20;
			this.lblGoodCaptureIndicator.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lblGoodCaptureIndicator.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblGoodCaptureIndicator.ForeColor = System.Drawing.Color.Black;
			this.lblGoodCaptureIndicator.Location = new System.Drawing.Point(-11, 170);
			this.lblGoodCaptureIndicator.Name = "lblGoodCaptureIndicator";
			this.lblGoodCaptureIndicator.Size = new System.Drawing.Size(106, 20);
			this.lblGoodCaptureIndicator.Text = "On Capture";
			this.cbGPS.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.cbGPS.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.cbGPS.Location = new System.Drawing.Point(-11, 247);
			this.cbGPS.Name = "cbGPS";
			this.cbGPS.Size = new System.Drawing.Size(192, 20);
			this.cbGPS.TabIndex = 19;
			this.cbGPS.Text = "Record Location";
			this.numericUpDownBMPCompression.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.numericUpDownBMPCompression.Enabled = false;
			this.numericUpDownBMPCompression.Increment = new decimal(new int[] {
			5,
			0,
			0,
			0});
			this.numericUpDownBMPCompression.Location = new System.Drawing.Point(116, 86);
			this.numericUpDownBMPCompression.Name = "numericUpDownBMPCompression";
			this.numericUpDownBMPCompression.Size = new System.Drawing.Size(80, 22);
			this.numericUpDownBMPCompression.TabIndex = 10;
			this.comboBoxImageColorFormat.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.comboBoxImageColorFormat.Location = new System.Drawing.Point(86, 114);
			this.comboBoxImageColorFormat.Name = "comboBoxImageColorFormat";
			this.comboBoxImageColorFormat.Size = new System.Drawing.Size(109, 22);
			this.comboBoxImageColorFormat.TabIndex = 4;
			this.labelImageColorFormat.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelImageColorFormat.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelImageColorFormat.ForeColor = System.Drawing.Color.Black;
			this.labelImageColorFormat.Location = new System.Drawing.Point(-11, 117);
			this.labelImageColorFormat.Name = "labelImageColorFormat";
			this.labelImageColorFormat.Size = new System.Drawing.Size(106, 22);
			this.labelImageColorFormat.Text = "Color Mode";
			this.labelCompressionQuality.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelCompressionQuality.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelCompressionQuality.ForeColor = System.Drawing.Color.Black;
			this.labelCompressionQuality.Location = new System.Drawing.Point(-11, 89);
			this.labelCompressionQuality.Name = "labelCompressionQuality";
			this.labelCompressionQuality.Size = new System.Drawing.Size(133, 22);
			this.labelCompressionQuality.Text = "Compression Quality";
			this.numericUpDownCompressionQuality.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.numericUpDownCompressionQuality.Increment = new decimal(new int[] {
			5,
			0,
			0,
			0});
			this.numericUpDownCompressionQuality.Location = new System.Drawing.Point(116, 86);
			this.numericUpDownCompressionQuality.Name = "numericUpDownCompressionQuality";
			this.numericUpDownCompressionQuality.Size = new System.Drawing.Size(80, 22);
			this.numericUpDownCompressionQuality.TabIndex = 3;
			this.numericUpDownCompressionQuality.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ValidateNumericText);
			this.numericUpDownImageRatio.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.numericUpDownImageRatio.Increment = new decimal(new int[] {
			5,
			0,
			0,
			0});
			this.numericUpDownImageRatio.Location = new System.Drawing.Point(115, 30);
			this.numericUpDownImageRatio.Maximum = new decimal(new int[] {
			85,
			0,
			0,
			0});
			this.numericUpDownImageRatio.Minimum = new decimal(new int[] {
			10,
			0,
			0,
			0});
			this.numericUpDownImageRatio.Name = "numericUpDownImageRatio";
			this.numericUpDownImageRatio.Size = new System.Drawing.Size(80, 22);
			this.numericUpDownImageRatio.TabIndex = 1;
			this.numericUpDownImageRatio.Value = new decimal(new int[] {
			10,
			0,
			0,
			0});
			this.numericUpDownImageRatio.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.IgnoreKeypress);
			this.labelImageRatio.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelImageRatio.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelImageRatio.ForeColor = System.Drawing.Color.Black;
			this.labelImageRatio.Location = new System.Drawing.Point(-11, 32);
			this.labelImageRatio.Name = "labelImageRatio";
			this.labelImageRatio.Size = new System.Drawing.Size(106, 22);
			this.labelImageRatio.Text = "Image Ratio";
			this.comboBoxFileFormat.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.comboBoxFileFormat.Location = new System.Drawing.Point(115, 58);
			this.comboBoxFileFormat.Name = "comboBoxFileFormat";
			this.comboBoxFileFormat.Size = new System.Drawing.Size(80, 22);
			this.comboBoxFileFormat.TabIndex = 2;
			this.comboBoxFileFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxFileFormat_SelectedIndexChanged);
			this.labelFileFormat.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelFileFormat.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelFileFormat.ForeColor = System.Drawing.Color.Black;
			this.labelFileFormat.Location = new System.Drawing.Point(-11, 61);
			this.labelFileFormat.Name = "labelFileFormat";
			this.labelFileFormat.Size = new System.Drawing.Size(106, 22);
			this.labelFileFormat.Text = "File Format";
			this.comboBoxFocusCheck.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.comboBoxFocusCheck.Location = new System.Drawing.Point(115, 2);
			this.comboBoxFocusCheck.Name = "comboBoxFocusCheck";
			this.comboBoxFocusCheck.Size = new System.Drawing.Size(80, 22);
			this.comboBoxFocusCheck.TabIndex = 0;
			this.labelFocusCheck.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelFocusCheck.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelFocusCheck.ForeColor = System.Drawing.Color.Black;
			this.labelFocusCheck.Location = new System.Drawing.Point(-11, 4);
			this.labelFocusCheck.Name = "labelFocusCheck";
			this.labelFocusCheck.Size = new System.Drawing.Size(131, 22);
			this.labelFocusCheck.Text = "Focus Check";
			this.tabPageConditioning.AutoScroll = true;
			this.tabPageConditioning.BackColor = System.Drawing.Color.White;
			this.tabPageConditioning.Controls.Add(this.labelTextEnhancement);
			this.tabPageConditioning.Controls.Add(this.labelContrastEnhancement);
			this.tabPageConditioning.Controls.Add(this.labelRotation);
			this.tabPageConditioning.Controls.Add(this.labelNoiseFiltering);
			this.tabPageConditioning.Controls.Add(this.numericUpDownNoiseFiltering);
			this.tabPageConditioning.Controls.Add(this.checkBoxAntivignetting);
			this.tabPageConditioning.Controls.Add(this.checkBoxPerspectiveCorrection);
			this.tabPageConditioning.Controls.Add(this.comboBoxTextEnhancement);
			this.tabPageConditioning.Controls.Add(this.comboBoxContrastEnhancement);
			this.tabPageConditioning.Controls.Add(this.domainUpDownRotation);
			this.tabPageConditioning.Location = new System.Drawing.Point(0, 0);
			this.tabPageConditioning.Name = "tabPageConditioning";
			this.tabPageConditioning.Size = new System.Drawing.Size(232, 241);
			this.tabPageConditioning.Text = "Conditioning";
			this.labelTextEnhancement.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelTextEnhancement.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelTextEnhancement.ForeColor = System.Drawing.Color.Black;
			this.labelTextEnhancement.Location = new System.Drawing.Point(4, 36);
			this.labelTextEnhancement.Name = "labelTextEnhancement";
			this.labelTextEnhancement.Size = new System.Drawing.Size(133, 20);
			this.labelTextEnhancement.Text = "Text Enhancement";
			this.labelContrastEnhancement.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelContrastEnhancement.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelContrastEnhancement.ForeColor = System.Drawing.Color.Black;
			this.labelContrastEnhancement.Location = new System.Drawing.Point(4, 8);
			this.labelContrastEnhancement.Name = "labelContrastEnhancement";
			this.labelContrastEnhancement.Size = new System.Drawing.Size(115, 20);
			this.labelContrastEnhancement.Text = "Contrast";
			this.labelRotation.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelRotation.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelRotation.ForeColor = System.Drawing.Color.Black;
			this.labelRotation.Location = new System.Drawing.Point(4, 144);
			this.labelRotation.Name = "labelRotation";
			this.labelRotation.Size = new System.Drawing.Size(115, 20);
			this.labelRotation.Text = "Rotation";
			this.labelNoiseFiltering.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelNoiseFiltering.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelNoiseFiltering.ForeColor = System.Drawing.Color.Black;
			this.labelNoiseFiltering.Location = new System.Drawing.Point(4, 118);
			this.labelNoiseFiltering.Name = "labelNoiseFiltering";
			this.labelNoiseFiltering.Size = new System.Drawing.Size(115, 20);
			this.labelNoiseFiltering.Text = "Noise Reduction";
			this.numericUpDownNoiseFiltering.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.numericUpDownNoiseFiltering.Location = new System.Drawing.Point(146, 115);
			this.numericUpDownNoiseFiltering.Maximum = new decimal(new int[] {
			9,
			0,
			0,
			0});
			this.numericUpDownNoiseFiltering.Name = "numericUpDownNoiseFiltering";
			this.numericUpDownNoiseFiltering.Size = new System.Drawing.Size(80, 22);
			this.numericUpDownNoiseFiltering.TabIndex = 4;
			this.numericUpDownNoiseFiltering.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ValidateNumericText);
			this.checkBoxAntivignetting.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.checkBoxAntivignetting.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.checkBoxAntivignetting.ForeColor = System.Drawing.Color.Black;
			this.checkBoxAntivignetting.Location = new System.Drawing.Point(4, 89);
			this.checkBoxAntivignetting.Name = "checkBoxAntivignetting";
			this.checkBoxAntivignetting.Size = new System.Drawing.Size(226, 22);
			this.checkBoxAntivignetting.TabIndex = 3;
			this.checkBoxAntivignetting.Text = "Lighting Correction";
			this.checkBoxPerspectiveCorrection.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.checkBoxPerspectiveCorrection.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.checkBoxPerspectiveCorrection.ForeColor = System.Drawing.Color.Black;
			this.checkBoxPerspectiveCorrection.Location = new System.Drawing.Point(4, 62);
			this.checkBoxPerspectiveCorrection.Name = "checkBoxPerspectiveCorrection";
			this.checkBoxPerspectiveCorrection.Size = new System.Drawing.Size(226, 22);
			this.checkBoxPerspectiveCorrection.TabIndex = 2;
			this.checkBoxPerspectiveCorrection.Text = "Perspective Correction";
			this.comboBoxTextEnhancement.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.comboBoxTextEnhancement.ForeColor = System.Drawing.Color.Black;
			this.comboBoxTextEnhancement.Location = new System.Drawing.Point(143, 36);
			this.comboBoxTextEnhancement.Name = "comboBoxTextEnhancement";
			this.comboBoxTextEnhancement.Size = new System.Drawing.Size(83, 22);
			this.comboBoxTextEnhancement.TabIndex = 1;
			this.comboBoxContrastEnhancement.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.comboBoxContrastEnhancement.ForeColor = System.Drawing.Color.Black;
			this.comboBoxContrastEnhancement.Location = new System.Drawing.Point(143, 8);
			this.comboBoxContrastEnhancement.Name = "comboBoxContrastEnhancement";
			this.comboBoxContrastEnhancement.Size = new System.Drawing.Size(83, 22);
			this.comboBoxContrastEnhancement.TabIndex = 0;
			this.domainUpDownRotation.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.domainUpDownRotation.Location = new System.Drawing.Point(146, 143);
			this.domainUpDownRotation.Name = "domainUpDownRotation";
			this.domainUpDownRotation.Size = new System.Drawing.Size(80, 22);
			this.domainUpDownRotation.TabIndex = 11;
			this.domainUpDownRotation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.domainUpDownRotation_KeyPress);
			this.domainUpDownRotation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.domainUpDownRotation_KeyDown);
			this.tabPageStorage.AutoScroll = true;
			this.tabPageStorage.BackColor = System.Drawing.Color.White;
			this.tabPageStorage.Controls.Add(this.txtSnapshotFileName);
			this.tabPageStorage.Controls.Add(this.lblSnapshotFilename);
			this.tabPageStorage.Controls.Add(this.labelMemoryLimit);
			this.tabPageStorage.Controls.Add(this.numericUpDownMemoryLimit);
			this.tabPageStorage.Controls.Add(this.textBoxFileNameTemplate);
			this.tabPageStorage.Controls.Add(this.textBoxDocumentLocation);
			this.tabPageStorage.Controls.Add(this.labelFileNameTemplate);
			this.tabPageStorage.Controls.Add(this.labelDocumentFolder);
			this.tabPageStorage.Location = new System.Drawing.Point(0, 0);
			this.tabPageStorage.Name = "tabPageStorage";
			this.tabPageStorage.Size = new System.Drawing.Size(232, 241);
			this.tabPageStorage.Text = "Storage";
			this.txtSnapshotFileName.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.txtSnapshotFileName.Location = new System.Drawing.Point(5, 108);
			this.txtSnapshotFileName.Name = "txtSnapshotFileName";
			this.txtSnapshotFileName.Size = new System.Drawing.Size(225, 21);
			this.txtSnapshotFileName.TabIndex = 11;
			this.txtSnapshotFileName.Text = "snap_$(num)";
			this.lblSnapshotFilename.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lblSnapshotFilename.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblSnapshotFilename.ForeColor = System.Drawing.Color.Black;
			this.lblSnapshotFilename.Location = new System.Drawing.Point(4, 92);
			this.lblSnapshotFilename.Name = "lblSnapshotFilename";
			this.lblSnapshotFilename.Size = new System.Drawing.Size(226, 20);
			this.lblSnapshotFilename.Text = "Snapshot File Name";
			this.labelMemoryLimit.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelMemoryLimit.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelMemoryLimit.ForeColor = System.Drawing.Color.Black;
			this.labelMemoryLimit.Location = new System.Drawing.Point(5, 134);
			this.labelMemoryLimit.Name = "labelMemoryLimit";
			this.labelMemoryLimit.Size = new System.Drawing.Size(126, 20);
			this.labelMemoryLimit.Text = "Memory Limit (MB)";
			this.numericUpDownMemoryLimit.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.numericUpDownMemoryLimit.Location = new System.Drawing.Point(137, 132);
			this.numericUpDownMemoryLimit.Name = "numericUpDownMemoryLimit";
			this.numericUpDownMemoryLimit.Size = new System.Drawing.Size(92, 22);
			this.numericUpDownMemoryLimit.TabIndex = 7;
			this.numericUpDownMemoryLimit.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ValidateNumericText);
			this.textBoxFileNameTemplate.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.textBoxFileNameTemplate.Location = new System.Drawing.Point(5, 64);
			this.textBoxFileNameTemplate.Name = "textBoxFileNameTemplate";
			this.textBoxFileNameTemplate.Size = new System.Drawing.Size(225, 21);
			this.textBoxFileNameTemplate.TabIndex = 4;
			this.textBoxFileNameTemplate.Text = "doc_$(num)";
			this.textBoxDocumentLocation.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.textBoxDocumentLocation.Location = new System.Drawing.Point(4, 22);
			this.textBoxDocumentLocation.Name = "textBoxDocumentLocation";
			this.textBoxDocumentLocation.Size = new System.Drawing.Size(225, 21);
			this.textBoxDocumentLocation.TabIndex = 3;
			this.textBoxDocumentLocation.Text = "\\My Documents\\PDC";
			this.labelFileNameTemplate.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelFileNameTemplate.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelFileNameTemplate.ForeColor = System.Drawing.Color.Black;
			this.labelFileNameTemplate.Location = new System.Drawing.Point(4, 48);
			this.labelFileNameTemplate.Name = "labelFileNameTemplate";
			this.labelFileNameTemplate.Size = new System.Drawing.Size(226, 20);
			this.labelFileNameTemplate.Text = "Document File Name";
			this.labelDocumentFolder.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelDocumentFolder.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelDocumentFolder.ForeColor = System.Drawing.Color.Black;
			this.labelDocumentFolder.Location = new System.Drawing.Point(4, 5);
			this.labelDocumentFolder.Name = "labelDocumentFolder";
			this.labelDocumentFolder.Size = new System.Drawing.Size(226, 20);
			this.labelDocumentFolder.Text = "Image Location";
			this.tabPageAdvanced.AutoScroll = true;
			this.tabPageAdvanced.Controls.Add(this.comboBoxBrightnessThreshold);
			this.tabPageAdvanced.Controls.Add(this.labelBrightnessThreshold);
			this.tabPageAdvanced.Controls.Add(this.labelBrightness);
			this.tabPageAdvanced.Controls.Add(this.numericUpDownBrightness);
			this.tabPageAdvanced.Controls.Add(this.checkBoxEnableScanner);
			this.tabPageAdvanced.Location = new System.Drawing.Point(0, 0);
			this.tabPageAdvanced.Name = "tabPageAdvanced";
			this.tabPageAdvanced.Size = new System.Drawing.Size(232, 241);
			this.tabPageAdvanced.Text = "Advanced";
			this.comboBoxBrightnessThreshold.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.comboBoxBrightnessThreshold.ForeColor = System.Drawing.Color.Black;
			this.comboBoxBrightnessThreshold.Location = new System.Drawing.Point(141, 30);
			this.comboBoxBrightnessThreshold.Name = "comboBoxBrightnessThreshold";
			this.comboBoxBrightnessThreshold.Size = new System.Drawing.Size(92, 22);
			this.comboBoxBrightnessThreshold.TabIndex = 12;
			this.labelBrightnessThreshold.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelBrightnessThreshold.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelBrightnessThreshold.ForeColor = System.Drawing.Color.Black;
			this.labelBrightnessThreshold.Location = new System.Drawing.Point(3, 32);
			this.labelBrightnessThreshold.Name = "labelBrightnessThreshold";
			this.labelBrightnessThreshold.Size = new System.Drawing.Size(138, 20);
			this.labelBrightnessThreshold.Text = "Brightness Threshold";
			this.labelBrightness.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.labelBrightness.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelBrightness.ForeColor = System.Drawing.Color.Black;
			this.labelBrightness.Location = new System.Drawing.Point(3, 5);
			this.labelBrightness.Name = "labelBrightness";
			this.labelBrightness.Size = new System.Drawing.Size(126, 20);
			this.labelBrightness.Text = "Brightness";
			this.numericUpDownBrightness.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.numericUpDownBrightness.Increment = new decimal(new int[] {
			10,
			0,
			0,
			0});
			this.numericUpDownBrightness.Location = new System.Drawing.Point(141, 2);
			this.numericUpDownBrightness.Minimum = new decimal(new int[] {
			100,
			0,
			0,
			-2147483648});
			this.numericUpDownBrightness.Name = "numericUpDownBrightness";
			this.numericUpDownBrightness.Size = new System.Drawing.Size(92, 22);
			this.numericUpDownBrightness.TabIndex = 9;
			this.numericUpDownBrightness.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ValidateNumericText);
			this.checkBoxEnableScanner.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.checkBoxEnableScanner.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.checkBoxEnableScanner.ForeColor = System.Drawing.Color.Black;
			this.checkBoxEnableScanner.Location = new System.Drawing.Point(3, 58);
			this.checkBoxEnableScanner.Name = "checkBoxEnableScanner";
			this.checkBoxEnableScanner.Size = new System.Drawing.Size(230, 20);
			this.checkBoxEnableScanner.TabIndex = 0;
			this.checkBoxEnableScanner.Text = "Enable Scanner on Exit";
			this.checkBoxEnableScanner.Visible = false;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.tabControlSettings);
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "DocumentCaptureSettingsForm";
			this.Text = "Settings";
			this.Load += new System.EventHandler(this.DocumentCaptureSettingsForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DocumentCaptureSettingsForm_Closing);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DocumentCaptureSettingsForm_KeyUp);
			this.Deactivate += new System.EventHandler(this.DocumentCaptureSettingsForm_Deactivate);
			this.tabControlSettings.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.tabPageConditioning.ResumeLayout(false);
			this.tabPageStorage.ResumeLayout(false);
			this.tabPageAdvanced.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Compares every control with the matching field of Settings and returns true at the first
		/// difference. The groups follow the tabs, and each group is checked only when the group
		/// before it found nothing. With Settings null it returns false, so closing saves nothing.
		/// Combo box indexes are compared with the enums' integer values, so the item order in
		/// InitializeControls has to follow the enum order.
		/// </summary>
		private bool SettingsChanged()
		{
			bool changed = false;

			if (Settings != null)
			{
				// The On Capture choice is compared with SmartSystemsAPIWrapper.OnGoodRead, not
				// with Settings.General.GoodReadAction. Focus and trigger mode are delegated to
				// helpers because each combines a mode with extra state.
				changed |=
					comboBoxFocusCheck.SelectedIndex != (int)Settings.General.MovementCheck || 
					Settings.General.ImageAreaCaptureRatio != (int)numericUpDownImageRatio.Value || 
					comboBoxFileFormat.SelectedIndex != (int)Settings.General.OutputCompression ||
					Settings.General.OutputCompressionQuality != (int)numericUpDownCompressionQuality.Value || 
					Settings.General.ColorMode != this.GetSelectedColorModeEx()  ||
					SmartSystemsAPIWrapper.OnGoodRead != GetGoodReadAction(cmbGoodCaptureIndicator.SelectedIndex) ||
					HasFocusChanged() ||
					Settings.General.EnableLocation != cbGPS.Checked ||
					HasTriggerModeChanged() ||
					Settings.General.Torch != GetTorchMethod() ||
					Settings.General.Flash != GetFlashMethod();

				if (!changed)
				{
					// The check boxes become 1 or 0 so they can be compared with the integer value
					// of the Enable/Disable enums.
					changed |=
						(int)Settings.Conditioning.ContrastEnhancement != comboBoxContrastEnhancement.SelectedIndex ||
						(int)Settings.Conditioning.TextEnhancement != comboBoxTextEnhancement.SelectedIndex ||
						(int)Settings.Conditioning.PerspectiveCorrection != (checkBoxPerspectiveCorrection.Checked ? 1 : 0) ||
						(int)Settings.Conditioning.ImageLightingCorrection != (checkBoxAntivignetting.Checked ? 1 : 0) ||
						Settings.Conditioning.NoiseReduction != (int)numericUpDownNoiseFiltering.Value || 
						Settings.Conditioning.ImageRotation != GetRotationDegrees(this.domainUpDownRotation.SelectedIndex);

					if (!changed)
					{
						// The memory limit is compared as a double against the spinner's decimal
						// value.
						changed |=
							Settings.Storage.CapturedDocumentLocation != textBoxDocumentLocation.Text ||
							Settings.Storage.FileNameTemplate != textBoxFileNameTemplate.Text || 
							Settings.Storage.FolderMemoryLimit != (double)numericUpDownMemoryLimit.Value ||
							Settings.Storage.SnapshotFileNameTemplate != txtSnapshotFileName.Text;

						if (!changed)
						{
							// Brightness is cast to decimal so it matches the spinner value
							// exactly, including negative values down to -100.
							changed |=
								(decimal)Settings.Advanced.Brightness != numericUpDownBrightness.Value ||
								(int)Settings.Advanced.ColorModeBrightnessThreshold != comboBoxBrightnessThreshold.SelectedIndex;
						}
					}
				}
			}

			return changed;
		}

		/// <summary>
		/// The mode alone decides a change unless both sides are Manual. In that case the level of
		/// the chosen preset is compared with the saved level. Example: saved Manual at level 12,
		/// user picks a business card preset of level 5, so 5 differs from 12 and this is a change.
		/// Picking the plain manual entry returns the saved level, so it never counts as a change.
		/// </summary>
		private bool HasFocusChanged()
		{
			bool changed = false;

			DocumentCapture.FocusMethodType focusMode = GetFocusMode();

			if( Settings.General.FocusMode != focusMode )
			{
				changed = true;
			}
			else if( Settings.General.FocusMode == DocumentCapture.FocusMethodType.Manual )
			{
				// Check for a focus level change
				if( Settings.General.ManualFocusLevel != GetFocusLevel(focusMode, cmbFocusMode.SelectedIndex, Settings.General.ManualFocusLevel) )
				{
					changed = true;
				}
			}

			return changed;
		}

		/// <summary>
		/// A checked Toggle Viewfinder box stands for Trigger_Default and an unchecked box for
		/// Trigger_On. A change is reported only when the saved mode is one of these two and
		/// disagrees with the box; any other saved trigger mode never counts as changed.
		/// </summary>
		private bool HasTriggerModeChanged()
		{
			bool changed = false;

			if( (Settings.General.TriggerMode == DocumentCapture.TriggerPredefinedModeValue.Trigger_Default && !cbToggleViewfinder.Checked) ||
				 (Settings.General.TriggerMode == DocumentCapture.TriggerPredefinedModeValue.Trigger_On && cbToggleViewfinder.Checked) )
			{
				changed = true;
			}

			return changed;
		}

		/// <summary>
		/// Writes every control back into the Settings object, which the caller also holds. It
		/// needs Settings to be non-null and is called only from the Closing handler after the
		/// storage names have been checked.
		/// </summary>
		private void SaveSettings()
		{
			// save the general page settings
			switch (comboBoxFocusCheck.SelectedIndex)
			{
				// Index 0 means disabled and 1 means medium. Any other index, including -1 when
				// nothing is selected, falls to high sensitivity.
				case 0:
					Settings.General.MovementCheck = DocumentCapture.FocusCheckValue.Disable;
					break;
				case 1:
					Settings.General.MovementCheck = DocumentCapture.FocusCheckValue.Enable_Medium_Sensitivity;
					break;
				default:
					Settings.General.MovementCheck = DocumentCapture.FocusCheckValue.Enable_High_Sensitivity;
					break;
			}

			Settings.General.ImageAreaCaptureRatio = (int)numericUpDownImageRatio.Value;

			// Same pattern: 0 is BMP, 1 is JPEG, and anything else, including no selection, is
			// stored as TIFF G4.
			switch (comboBoxFileFormat.SelectedIndex)
			{
				case 0:
					Settings.General.OutputCompression = ImageConditioning.OutputCompressionValue.Format_BMP;
					break;
				case 1:
					Settings.General.OutputCompression = ImageConditioning.OutputCompressionValue.Format_JPEG;
					break;
				default:
					Settings.General.OutputCompression = ImageConditioning.OutputCompressionValue.Format_TIFF_G4;
					break;
			}

			Settings.General.OutputCompressionQuality = (int)numericUpDownCompressionQuality.Value;
			Settings.General.ColorMode = GetSelectedColorModeEx();
			// No selection (-1) is stored as Beep by GetGoodReadAction's default branch.
			Settings.General.GoodReadAction = GetGoodReadAction(cmbGoodCaptureIndicator.SelectedIndex);

			// On devices that cannot record location, the stored value stays as it was whatever
			// the hidden check box shows.
			if( DocumentCaptureSettings.SupportsRecordingLocation )
			{
				Settings.General.EnableLocation = cbGPS.Checked;
			}

			Settings.General.Torch = GetTorchMethod();
			Settings.General.Flash = GetFlashMethod();

			// FocusMode has to be stored before the level line, because GetFocusLevel returns a
			// preset level only when the mode it receives is Manual. Otherwise it keeps the
			// current ManualFocusLevel.
			Settings.General.FocusMode = GetFocusMode();
			Settings.General.ManualFocusLevel = GetFocusLevel(Settings.General.FocusMode, cmbFocusMode.SelectedIndex, Settings.General.ManualFocusLevel );

			// The inverse of HasTriggerModeChanged: checked maps to Trigger_Default and unchecked
			// to Trigger_On.
			if( this.cbToggleViewfinder.Checked )
			{
				Settings.General.TriggerMode = DocumentCapture.TriggerPredefinedModeValue.Trigger_Default;
			}
			else
			{
				Settings.General.TriggerMode = DocumentCapture.TriggerPredefinedModeValue.Trigger_On;
			}

			// save the conditioning page settings
			if (comboBoxContrastEnhancement.SelectedIndex > -1)
				Settings.Conditioning.ContrastEnhancement = (ImageConditioning.ContrastEnhancementValue)comboBoxContrastEnhancement.SelectedIndex;
			// The index is cast straight to the enum, so the order of the four text enhancement
			// items must follow the enum's values.
			Settings.Conditioning.TextEnhancement = (ImageConditioning.TextEnhancementValue)comboBoxTextEnhancement.SelectedIndex;
			Settings.Conditioning.PerspectiveCorrection = checkBoxPerspectiveCorrection.Checked ? DocumentCapture.PerspectiveCorrectionValue.Enable : DocumentCapture.PerspectiveCorrectionValue.Disable;
			Settings.Conditioning.ImageLightingCorrection = checkBoxAntivignetting.Checked ? ImageConditioning.ImageLightingCorrectionValue.Enable : ImageConditioning.ImageLightingCorrectionValue.Disable;
			Settings.Conditioning.NoiseReduction = (int)numericUpDownNoiseFiltering.Value;
			// Turns the reversed rotation list index back into the enum value with 3 - index.
			Settings.Conditioning.ImageRotation = GetRotationDegrees(this.domainUpDownRotation.SelectedIndex);

			// save the storage page settings
			Settings.Storage.CapturedDocumentLocation = textBoxDocumentLocation.Text;
			Settings.Storage.FileNameTemplate = textBoxFileNameTemplate.Text;

			// The snapshot template is kept unchanged on devices whose snapshot controls were
			// removed.
			if (DocumentCaptureSettings.SupportsSnapshot)
			{
				Settings.Storage.SnapshotFileNameTemplate = txtSnapshotFileName.Text;
			}

			Settings.Storage.FolderMemoryLimit = (int)numericUpDownMemoryLimit.Value;

			// save the advanced page settings
			Settings.Advanced.Brightness = (int)numericUpDownBrightness.Value;
			// Same direct index-to-enum cast as above; the five threshold items must follow the
			// enum order.
			Settings.Advanced.ColorModeBrightnessThreshold = (ImageConditioning.ColorModeBrightnessThresholdValue)comboBoxBrightnessThreshold.SelectedIndex;
		}

		//for every setting the user is not allowed to edit, keep the current value instead of the default
		private DocumentCaptureSettings SetGeneralTabDefaults( DocumentCaptureSettings defaults )
		{
			// Builds the restore-defaults result for the General tab. A setting keeps its current
			// value when either its own AllowEdit flag or the tab's flag is off. The good read
			// action comes from SmartSystemsAPIWrapper.OnGoodRead. ManualFocusLevel is not in this
			// list, so the default object's level is used even when FocusMode is locked.
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.MovementCheck) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General))
			{
				defaults.General.MovementCheck = Settings.General.MovementCheck;
			}
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.ImageRatioCheck) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General))
			{
				defaults.General.ImageAreaCaptureRatio = Settings.General.ImageAreaCaptureRatio;
			}
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.FileFormat) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General))
			{
				defaults.General.OutputCompression = Settings.General.OutputCompression;
			}
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.CompressionQuality) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General))
			{
				defaults.General.OutputCompressionQuality = Settings.General.OutputCompressionQuality;
			}
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.ImageFormat) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General))
			{
				defaults.General.ColorMode = Settings.General.ColorMode;
			}
			if ( (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.GoodReadAction) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General) )
			{
				defaults.General.GoodReadAction = SmartSystemsAPIWrapper.OnGoodRead;
			}
			if ( (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.EnableLocation) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General) )
			{
				defaults.General.EnableLocation = Settings.General.EnableLocation;
			}
			if ( (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.FocusMode) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General) )
			{
				defaults.General.FocusMode = Settings.General.FocusMode;
			}
			if ( (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Torch) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General) )
			{
				defaults.General.Torch = Settings.General.Torch;
			}
			if ( (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Flash) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General) )
			{
				defaults.General.Flash = Settings.General.Flash;
			}
			if ( (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.ToggleViewfinder) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General) )
			{
				defaults.General.TriggerMode = Settings.General.TriggerMode;
			}

			return defaults;
		}

		//for every setting the user is not allowed to edit, keep the current value instead of the default
		private DocumentCaptureSettings SetConditioningTabDefaults( DocumentCaptureSettings defaults )
		{
			// Conditioning settings follow the same rule: the value is kept if either its own flag
			// or the Conditioning tab flag forbids editing.
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.EnableContrastEnhancement) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Conditioning))
			{
				defaults.Conditioning.ContrastEnhancement = Settings.Conditioning.ContrastEnhancement;
			}
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.EnableTextEnhancement) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Conditioning))
			{
				defaults.Conditioning.TextEnhancement = Settings.Conditioning.TextEnhancement;
			}
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.EnablePerspectiveCorrection) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Conditioning))
			{
				defaults.Conditioning.PerspectiveCorrection = Settings.Conditioning.PerspectiveCorrection;
			}
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.EnableAntivignetting) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Conditioning))
			{
				defaults.Conditioning.ImageLightingCorrection = Settings.Conditioning.ImageLightingCorrection;
			}
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.NoiseFilteringValue) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Conditioning))
			{
				defaults.Conditioning.NoiseReduction = Settings.Conditioning.NoiseReduction;
			}
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Rotation) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Conditioning))
			{
				defaults.Conditioning.ImageRotation = Settings.Conditioning.ImageRotation;
			}

			return defaults;
		}

		//for every setting the user is not allowed to edit, keep the current value instead of the default
		private DocumentCaptureSettings SetStorageTabDefaults( DocumentCaptureSettings defaults )
		{
			// Storage settings are kept when their own flag or the Storage tab flag is off, so
			// locked paths and templates survive Restore Defaults.
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.CapturedDocumentLocation) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Storage))
			{
				defaults.Storage.CapturedDocumentLocation = Settings.Storage.CapturedDocumentLocation;
			}
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.FileNameTemplate) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Storage))
			{
				defaults.Storage.FileNameTemplate = Settings.Storage.FileNameTemplate;
			}
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.SnapshotFileNameTemplate) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Storage))
			{
				defaults.Storage.SnapshotFileNameTemplate = Settings.Storage.SnapshotFileNameTemplate;
			}
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.MemoryLimit) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Storage))
			{
				defaults.Storage.FolderMemoryLimit = Settings.Storage.FolderMemoryLimit;
			}

			return defaults;
		}

		//for every setting the user is not allowed to edit, keep the current value instead of the default
		private DocumentCaptureSettings SetAdvancedTabDefaults( DocumentCaptureSettings defaults )
		{
			// Brightness and its threshold are kept when their own flag or the Advanced tab flag
			// is off.
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Brightness) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Advanced))
			{
				defaults.Advanced.Brightness = Settings.Advanced.Brightness;
			}
			if ((!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.BrightnessThreshold) || (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Advanced))
			{
				defaults.Advanced.ColorModeBrightnessThreshold = Settings.Advanced.ColorModeBrightnessThreshold;
			}

			return defaults;
		}

		// check the entered file names and path by letting the configuration accept or reject them,
		// return false if any of them is rejected.
		private bool FileNameAndPathAreValid()
		{
			// Checks each entry by writing it into the application-wide configuration and reading
			// it back. If the setter rejects or changes the value, the read-back differs. The old
			// configuration value is written back right away, so the check leaves no change
			// behind. It returns false only when the user declines to save with the rejected
			// entries reverted.
			bool fileNamesValid = true;
			bool pathValid = true;
			bool snapValid = true;

			// save this just in case
			string tmpFileName = textBoxFileNameTemplate.Text;
			string tmpFilePath = textBoxDocumentLocation.Text;
			string tmpSnapString = txtSnapshotFileName.Text;
			// The original configuration values are saved here and restored after each probe.
			string oldFileName = ApplicationConfiguration.DocumentCaptureSettings.Storage.FileNameTemplate;
			string oldFilePath = ApplicationConfiguration.DocumentCaptureSettings.Storage.CapturedDocumentLocation;
			string oldSnapString = ApplicationConfiguration.DocumentCaptureSettings.Storage.SnapshotFileNameTemplate;

			// check the filename
			ApplicationConfiguration.DocumentCaptureSettings.Storage.FileNameTemplate = tmpFileName;
			fileNamesValid = ApplicationConfiguration.DocumentCaptureSettings.Storage.FileNameTemplate == tmpFileName;
			ApplicationConfiguration.DocumentCaptureSettings.Storage.FileNameTemplate = oldFileName;

			// check the path
			ApplicationConfiguration.DocumentCaptureSettings.Storage.CapturedDocumentLocation = tmpFilePath;
			// A path also passes when the setter stores it with a trailing backslash added.
			// Example: "\My Documents\PDC" read back as "\My Documents\PDC\" is accepted, which
			// matches DisplaySettings stripping that backslash for display.
			pathValid = ApplicationConfiguration.DocumentCaptureSettings.Storage.CapturedDocumentLocation == tmpFilePath ||
						ApplicationConfiguration.DocumentCaptureSettings.Storage.CapturedDocumentLocation == (tmpFilePath + "\\");
			ApplicationConfiguration.DocumentCaptureSettings.Storage.CapturedDocumentLocation = oldFilePath;

			// check the snapshot file
			ApplicationConfiguration.DocumentCaptureSettings.Storage.SnapshotFileNameTemplate = tmpSnapString;
			snapValid = ApplicationConfiguration.DocumentCaptureSettings.Storage.SnapshotFileNameTemplate == tmpSnapString;
			ApplicationConfiguration.DocumentCaptureSettings.Storage.SnapshotFileNameTemplate = oldSnapString;

			// A Yes/No prompt: Yes saves with the rejected fields reverted, No sends the user back
			// to fix them.
			if ((!fileNamesValid) || (!pathValid) || (!snapValid))
			{
				//bring up the warning message, asking if the user wants to save anyway.
				DialogResult result = MessageBox.Show(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_MessageBox_InvalidFileName"), ResourceHelper.GetResourceString("ImageCaptureSettingsForm_MessageBox_Confirmation"),
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button1);

				// if the user chooses no, then go back to the storage page and wait.
				if (result == DialogResult.No)
				{
					// On No, the Storage tab is shown and only the first invalid field, in the
					// order file name, path, snapshot, gets focus with its text selected.
					MessageBox.Show(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_MessageBox_MustEnterValidFileName"));
					tabControlSettings.SelectedIndex = tabControlSettings.TabPages.IndexOf(tabPageStorage);
					if (!fileNamesValid)
					{
						textBoxFileNameTemplate.Focus();
						textBoxFileNameTemplate.SelectAll();
					}
					else if (!pathValid)
					{
						textBoxDocumentLocation.Focus();
						textBoxDocumentLocation.SelectAll();
					}
					else if (!snapValid)
					{
						txtSnapshotFileName.Focus();
						txtSnapshotFileName.SelectAll();
					}
				}
				//otherwise, since the user agreed to save any way, then reset the filename and path to the saved settings
				else
				{
					if (!fileNamesValid)
					{
						// On Yes, the rejected text is replaced with the configuration value
						// restored above, so SaveSettings then writes the old value for that
						// field.
						textBoxFileNameTemplate.Text = ApplicationConfiguration.DocumentCaptureSettings.Storage.FileNameTemplate;
						fileNamesValid = true;
					}
					if (!pathValid)
					{
						textBoxDocumentLocation.Text = ApplicationConfiguration.DocumentCaptureSettings.Storage.CapturedDocumentLocation;
						pathValid = true;
					}
					if (!snapValid)
					{
						txtSnapshotFileName.Text = ApplicationConfiguration.DocumentCaptureSettings.Storage.SnapshotFileNameTemplate;
						snapValid = true;
					}
				}
			}

			// True here means the Closing handler may go on to SaveSettings.
			return (fileNamesValid && pathValid && snapValid);
		}

		/// <summary>
		/// Wraps the capture device in a temporary settings object only to fill the controls, then
		/// disposes it. Settings is not changed, so this overload does not set what SaveSettings
		/// writes to.
		/// </summary>
		public void DisplaySettings(Intermec.DataCollection.DocumentCapture docCap)
		{
			DocumentCaptureSettings settings = new DocumentCaptureSettings(docCap);
			DisplaySettings(settings);
			settings.Dispose();
			settings = null;
		}

		/// <summary>
		/// Fills every control from the given settings, then applies the edit permissions, and
		/// finally rebuilds the color list for the chosen file format. Restore Defaults calls it
		/// again with a different object, and it does not replace Settings.
		/// </summary>
		public void DisplaySettings(DocumentCaptureSettings settings)
		{
			// display the general page settings
			switch (settings.General.MovementCheck)
			{
				// A value outside these three cases leaves the previous selection in place.
				case DocumentCapture.FocusCheckValue.Disable:
					comboBoxFocusCheck.SelectedIndex = 0;
					break;
				case DocumentCapture.FocusCheckValue.Enable_Medium_Sensitivity:
					comboBoxFocusCheck.SelectedIndex = 1;
					break;
				case DocumentCapture.FocusCheckValue.Enable_High_Sensitivity:
					comboBoxFocusCheck.SelectedIndex = 2;
					break;
			}

			// NumericUpDown rejects values outside Minimum and Maximum (10 to 85 here) with an
			// exception. The empty catch leaves the spinner at its previous value; for example, a
			// stored ratio of 90 is not shown.
			try
			{
				numericUpDownImageRatio.Value = (decimal)settings.General.ImageAreaCaptureRatio;
			}
			catch { }

			switch (settings.General.OutputCompression)
			{
				case ImageConditioning.OutputCompressionValue.Format_BMP:
					comboBoxFileFormat.SelectedIndex = 0;
					break;
				case ImageConditioning.OutputCompressionValue.Format_JPEG:
					comboBoxFileFormat.SelectedIndex = 1;
					break;
				case ImageConditioning.OutputCompressionValue.Format_TIFF_G4:
					comboBoxFileFormat.SelectedIndex = 2;
					break;
			}

			numericUpDownCompressionQuality.Value = (decimal)settings.General.OutputCompressionQuality;

			// Setting SelectedItem here is provisional. ValidateColorFormatSelection rebuilds this
			// list at the end and restores the selection by its text when that entry is still
			// offered.
			switch (settings.General.ColorMode)
			{
				// A color mode of None is shown as Color when the device supports color images,
				// otherwise as Grayscale.
				case AlleTix.Settings.ColorModeEx.None:
					if (DocumentCaptureSettings.SupportsColorImages)
					{
						comboBoxImageColorFormat.SelectedItem = color;
					}
					else
					{
						comboBoxImageColorFormat.SelectedItem = grayscale;
					}
					break;
				case AlleTix.Settings.ColorModeEx.Grayscale:
					comboBoxImageColorFormat.SelectedItem = grayscale;
					break;
				case AlleTix.Settings.ColorModeEx.Monochrome_Normal:
					comboBoxImageColorFormat.SelectedItem = monochrome;
					break;
				case AlleTix.Settings.ColorModeEx.Monochrome_Enhanced_TIFF_Quality:
					comboBoxImageColorFormat.SelectedItem = tiffEnhanced;
					break;
				case AlleTix.Settings.ColorModeEx.Color:
					comboBoxImageColorFormat.SelectedItem = color;
					break;
			}

			// The helpers return -1 for a value with no entry, which leaves the combo box without
			// a selection.
			cmbGoodCaptureIndicator.SelectedIndex = GetGoodReadActionIndex(settings.General.GoodReadAction);
			cmbFocusMode.SelectedIndex = GetFocusModeIndex(settings.General.FocusMode, settings.General.ManualFocusLevel);
			cbGPS.Checked = settings.General.EnableLocation;
			cmbTorch.SelectedIndex = GetTorchIndex(settings.General.Torch);
			cmbFlash.SelectedIndex = GetFlashIndex(settings.General.Flash);
			cbToggleViewfinder.Checked = settings.General.TriggerMode == DocumentCapture.TriggerPredefinedModeValue.Trigger_Default;

			// display the conditioning page settings
			comboBoxContrastEnhancement.SelectedIndex = (int)settings.Conditioning.ContrastEnhancement;
			// Enum values are used directly as indexes, the reverse of the casts in SaveSettings.
			comboBoxTextEnhancement.SelectedIndex = (int)settings.Conditioning.TextEnhancement;
			checkBoxPerspectiveCorrection.Checked = settings.Conditioning.PerspectiveCorrection == DocumentCapture.PerspectiveCorrectionValue.Enable;
			checkBoxAntivignetting.Checked = settings.Conditioning.ImageLightingCorrection == ImageConditioning.ImageLightingCorrectionValue.Enable;

			try
			{
				numericUpDownNoiseFiltering.Value = (decimal)settings.Conditioning.NoiseReduction;
			}
			catch { }

			// Rotation uses the reversed index mapping of GetRotationIndex.
			domainUpDownRotation.SelectedIndex = GetRotationIndex(settings.Conditioning.ImageRotation);

			// display the storage page settings
			string location = settings.Storage.CapturedDocumentLocation;
			// A trailing backslash is removed only for display; FileNameAndPathAreValid still
			// accepts the path when the configuration adds it back.
			if (location.EndsWith("\\"))
			{
				location = location.Substring(0, location.Length - 1);
			}
			textBoxDocumentLocation.Text = location;
			textBoxFileNameTemplate.Text = settings.Storage.FileNameTemplate;
			txtSnapshotFileName.Text = settings.Storage.SnapshotFileNameTemplate;

			// An out-of-range memory limit is skipped the same way as the image ratio.
			try
			{
				numericUpDownMemoryLimit.Value = (decimal)settings.Storage.FolderMemoryLimit;
			}
			catch { }

			// display the advanced page settings
			try
			{
				// The brightness spinner accepts -100 up to its default maximum of 100; other
				// values are skipped.
				numericUpDownBrightness.Value = (decimal)settings.Advanced.Brightness;
			}
			catch { }

			comboBoxBrightnessThreshold.SelectedIndex = (int)settings.Advanced.ColorModeBrightnessThreshold;

			// apply the edit permissions
			if (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General)
			{
				// The whole tab is taken out of the tab control. Its controls still hold the
				// displayed values, and SaveSettings and SettingsChanged still read them.
				RemoveTabPage(tabPageGeneral);
			}
			else
			{
				// Within an editable tab, each control is enabled by its own AllowEdit flag.
				comboBoxFocusCheck.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.MovementCheck;
				numericUpDownImageRatio.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.ImageRatioCheck;
				comboBoxFileFormat.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.FileFormat;
				numericUpDownCompressionQuality.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.CompressionQuality;
				comboBoxImageColorFormat.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.ImageFormat;
				cmbGoodCaptureIndicator.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.GoodReadAction;
				cbGPS.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.EnableLocation;
				cmbTorch.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Torch;
				cmbFlash.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Flash;
				cmbFocusMode.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.FocusMode;
				cbToggleViewfinder.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.ToggleViewfinder;
			}

			if (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Conditioning)
			{
				RemoveTabPage(tabPageConditioning);
			}
			else
			{
				comboBoxContrastEnhancement.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.EnableContrastEnhancement;
				comboBoxTextEnhancement.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.EnableTextEnhancement;
				checkBoxPerspectiveCorrection.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.EnablePerspectiveCorrection;
				checkBoxAntivignetting.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.EnableAntivignetting;
				numericUpDownNoiseFiltering.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.NoiseFilteringValue;
				domainUpDownRotation.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Rotation;
			}

			if (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Storage)
			{
				RemoveTabPage(tabPageStorage);
			}
			else
			{
				textBoxDocumentLocation.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.CapturedDocumentLocation;
				textBoxFileNameTemplate.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.FileNameTemplate;
				txtSnapshotFileName.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.SnapshotFileNameTemplate;
				numericUpDownMemoryLimit.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.MemoryLimit;
			}

			if (!ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Advanced)
			{
				RemoveTabPage(tabPageAdvanced);
			}
			else
			{
				numericUpDownBrightness.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Brightness;
				comboBoxBrightnessThreshold.Enabled = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.BrightnessThreshold;
			}

			// Must run after the file format combo box is set, because the offered color modes
			// depend on it.
			ValidateColorFormatSelection();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The getter returns the same object that SaveSettings changes, so the caller sees the
		/// saved values after the dialog closes.
		/// </summary>
		public DocumentCaptureSettings Settings
		{
			get
			{
				return docCapSettings;
			}
			set
			{
				docCapSettings = value;
				// Assigning Settings fills the form at once; it does not load device values.
				DisplaySettings(this.Settings);
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Does nothing when the page is already gone, so DisplaySettings can run more than once,
		/// as Restore Defaults does, without an error.
		/// </summary>
		private void RemoveTabPage(TabPage page)
		{
			int index = tabControlSettings.TabPages.IndexOf(page);
			if (index >= 0)
			{
				tabControlSettings.TabPages.RemoveAt(index);
			}
		}

		/// <summary>
		/// Styles, localizes and fills every control, then removes the ones the device cannot use.
		/// The item orders set here are the indexes that the save, display and compare code depend
		/// on.
		/// </summary>
		private void InitializeControls()
		{
			// Style controls
			BackColor = Intermec.Components.UI.Default.BackColor;
			ForeColor = Intermec.Components.UI.Default.ForeColor;
			
			tabPageConditioning.BackColor = BackColor;
			tabPageGeneral.BackColor = BackColor;
			tabPageStorage.BackColor = BackColor;
			tabPageAdvanced.BackColor = BackColor;

			labelCompressionQuality.ForeColor = ForeColor;
			labelDocumentFolder.ForeColor = ForeColor;
			labelFileFormat.ForeColor = ForeColor;
			labelFileNameTemplate.ForeColor = ForeColor;
			labelFocusCheck.ForeColor = ForeColor;
			labelImageColorFormat.ForeColor = ForeColor;
			labelImageRatio.ForeColor = ForeColor;
			labelMemoryLimit.ForeColor = ForeColor;
			labelNoiseFiltering.ForeColor = ForeColor;
			labelRotation.ForeColor = ForeColor;

			checkBoxAntivignetting.ForeColor = ForeColor;
			labelContrastEnhancement.ForeColor = ForeColor;
			checkBoxPerspectiveCorrection.ForeColor = ForeColor;
			labelTextEnhancement.ForeColor = ForeColor;

			checkBoxEnableScanner.ForeColor = ForeColor;

			checkBoxEnableScanner.ForeColor = ForeColor;
			labelBrightness.ForeColor = ForeColor;
			labelBrightnessThreshold.ForeColor = ForeColor;
			lblGoodCaptureIndicator.ForeColor = ForeColor;
			cbGPS.ForeColor = ForeColor;
			lblTorch.ForeColor = ForeColor;
			lblFlash.ForeColor = ForeColor;
			lblSnapshotFilename.ForeColor = ForeColor;
			lblFocusMode.ForeColor = ForeColor;
			cbToggleViewfinder.ForeColor = ForeColor;

			this.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Title");

			menuItemOptions.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_MenuItem_Options");
			menuItemDiscardAndExit.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_MenuItem_DiscardAndExit");
			menuItemSaveAndExit.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_MenuItem_SaveAndExit");
			KeyPreview = true;

			// Internationalize the general page
			tabPageGeneral.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_TabPage_General");			
			labelFocusCheck.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_FocusCheck");
			// Items at indexes 0, 1 and 2 match the Disable, Medium and High cases in SaveSettings
			// and DisplaySettings.
			comboBoxFocusCheck.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusCheckDisabled"));
			comboBoxFocusCheck.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusCheckMedium"));
			comboBoxFocusCheck.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_FocusCheckHigh"));
			
			labelImageRatio.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_ImageRatio");

			labelFileFormat.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_FileFormat");
			// The list is cleared first, so the BMP, JPG and TIF constants are at indexes 0, 1 and
			// 2.
			comboBoxFileFormat.Items.Clear();
			comboBoxFileFormat.Items.Add(BMP);
			comboBoxFileFormat.Items.Add(JPG);
			comboBoxFileFormat.Items.Add(TIF);
			
			labelCompressionQuality.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_CompressionQuality");

			labelImageColorFormat.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_ImageColorFormat");
			// Only a starting list; ValidateColorFormatSelection replaces it for the chosen file
			// format.
			comboBoxImageColorFormat.Items.Clear();
			comboBoxImageColorFormat.Items.Add(grayscale);
			comboBoxImageColorFormat.Items.Add(monochrome);

			lblGoodCaptureIndicator.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_OnCapture");
			// Items must stay in the order None, Beep, TwoBeeps, Vibrate to match
			// GetGoodReadAction.
			cmbGoodCaptureIndicator.Items.Clear();
			cmbGoodCaptureIndicator.Items.Add(none);
			cmbGoodCaptureIndicator.Items.Add(beep);
			cmbGoodCaptureIndicator.Items.Add(twoBeeps);
			cmbGoodCaptureIndicator.Items.Add(vibrate);

			cbGPS.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_CheckBox_EnableLocation");

			lblTorch.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_Torch");
			// Torch and flash both list On, Off and Auto. Auto may be removed from torch further
			// down; flash keeps it.
			cmbTorch.Items.Add(feature_On);
			cmbTorch.Items.Add(feature_Off);
			cmbTorch.Items.Add(feature_Auto);

			lblFlash.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_Flash");
			cmbFlash.Items.Add(feature_On);
			cmbFlash.Items.Add(feature_Off);
			cmbFlash.Items.Add(feature_Auto);

			// The five base modes are always added here; macro and extended may be removed below
			// once device support is checked.
			cmbFocusMode.Items.Clear();
			cmbFocusMode.Items.Add(automatic);
			cmbFocusMode.Items.Add(single);
			cmbFocusMode.Items.Add(manual);
			cmbFocusMode.Items.Add(macro);
			cmbFocusMode.Items.Add(extended);
			// Each preset is added only when it and every preset before it have a level of 0 or
			// more.
			if( businessCardLevel >= 0 )
			{
				cmbFocusMode.Items.Add( businessCard );

				if( halfPageLevel >= 0 )
				{
					cmbFocusMode.Items.Add( halfPage );

					if( fullPageLevel >= 0 )
					{
						cmbFocusMode.Items.Add( fullPage );
					}
				}
			}

			lblFocusMode.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_FocusMode");
			cbToggleViewfinder.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_CheckBox_ToggleViewfinder");

			// Internationalize the conditioning page
			tabPageConditioning.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_TabPage_Conditioning");
			labelContrastEnhancement.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_CheckBox_ContrastEnhancement");
			comboBoxContrastEnhancement.Items.Clear();
			// Item order None, Photo, BlackText, WhiteText must follow ContrastEnhancementValue,
			// because indexes are cast to the enum.
			comboBoxContrastEnhancement.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_ContrastEnhancement_None"));
			comboBoxContrastEnhancement.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_ContrastEnhancement_Photo"));
			comboBoxContrastEnhancement.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_ContrastEnhancement_BlackText"));
			comboBoxContrastEnhancement.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_ContrastEnhancement_WhiteText"));
			labelTextEnhancement.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_CheckBox_TextEnhancement");
			comboBoxTextEnhancement.Items.Clear();
			// Item order None, Low, Medium, High must follow TextEnhancementValue for the same
			// reason.
			comboBoxTextEnhancement.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_TextEnhancement_None"));
			comboBoxTextEnhancement.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_TextEnhancement_Low"));
			comboBoxTextEnhancement.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_TextEnhancement_Medium"));
			comboBoxTextEnhancement.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_TextEnhancement_High"));
			checkBoxPerspectiveCorrection.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_CheckBox_PerspectiveCorrection");
			checkBoxAntivignetting.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_CheckBox_Antivignetting");
			labelNoiseFiltering.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_NoiseFiltering");
			labelRotation.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_Rotation");
			// Rotate counterclockwise to clock-wise mapping. Use 90 deg counter intstead of 270 in the list.
			domainUpDownRotation.Items.Clear();
			// The list is reversed compared with the enum: the item at index i stands for enum
			// value 3 - i. Example: index 0 holds the 270 entry and maps to value 3, and index 3
			// holds 0 degrees and maps to value 0.
			domainUpDownRotation.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_DomainUpDownRotation_270"));
			domainUpDownRotation.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_DomainUpDownRotation_180"));
			domainUpDownRotation.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_DomainUpDownRotation_90"));
			domainUpDownRotation.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_DomainUpDownRotation_0"));
			// Starts at the 0-degree entry until DisplaySettings picks the stored rotation.
			domainUpDownRotation.SelectedIndex = 3;

			// Internationalize the storage page
			tabPageStorage.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_TagPage_Storage");
			labelDocumentFolder.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_DocumentFolder");
			labelFileNameTemplate.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_FileNameTemplate");
			labelMemoryLimit.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_MemoryLimit");
			lblSnapshotFilename.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_SnapshotFileName");

			// Internationalize the advanced page
			tabPageAdvanced.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_TagPage_Advanced");
			checkBoxEnableScanner.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_CheckBox_EnableScannerOnExit");
			labelBrightness.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_Brightness");
			labelBrightnessThreshold.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_Label_BrightnessThreshold");
			comboBoxBrightnessThreshold.Items.Clear();
			// Five thresholds from very dark to very bright; their indexes are cast to
			// ColorModeBrightnessThresholdValue.
			comboBoxBrightnessThreshold.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_BrightnessThreshold_VeryDark"));
			comboBoxBrightnessThreshold.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_BrightnessThreshold_Dark"));
			comboBoxBrightnessThreshold.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_BrightnessThreshold_Normal"));
			comboBoxBrightnessThreshold.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_BrightnessThreshold_Bright"));
			comboBoxBrightnessThreshold.Items.Add(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_ComboBox_BrightnessThreshold_VeryBright"));

			// set up all the default menus
			bool easySettingsEnabled = true;
			if (easySettingsEnabled)
			{
				menuItemEasySettings.Text = ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_MenuItem_RestoreDefaults");
				menuItemEasySettings.MenuItems.Clear();
				menuItemEasySettings.Click += new EventHandler(RestoreDefaults_click);
			}

			// The location check box is removed only when recording location is unsupported and
			// location services are also not installed.
			if( !DocumentCaptureSettings.SupportsRecordingLocation &&
				 !SmartSystemsAPIWrapper.LocationServicesInstalled )
			{
				tabPageGeneral.Controls.Remove( cbGPS );
			}

			// Without a camera, focus, torch, flash and viewfinder controls leave the page. Their
			// helpers then read an empty selection: torch and flash fall back to Off, and focus to
			// Automatic.
			if( !DocumentCaptureSettings.CameraSupported )
			{
				// Remove the camera group
				tabPageGeneral.Controls.Remove( this.lblFocusMode );
				tabPageGeneral.Controls.Remove( this.cmbFocusMode );
				tabPageGeneral.Controls.Remove( this.lblTorch );
				tabPageGeneral.Controls.Remove( this.cmbTorch );
				tabPageGeneral.Controls.Remove( this.lblFlash );
				tabPageGeneral.Controls.Remove( this.cmbFlash );
				tabPageGeneral.Controls.Remove( this.cbToggleViewfinder );
			}
			else
			{
				// Without automatic torch support the Auto entry is removed. GetTorchIndex then
				// returns -1 for a stored Automatic torch.
				if( !DocumentCaptureSettings.SupportAutoTorch )
				{
					cmbTorch.Items.Remove( feature_Auto );
				}
			}

			// When snapshots are unsupported, the memory limit label and spinner move up to the
			// snapshot label's row, filling the gap.
			if( !DocumentCaptureSettings.SupportsSnapshot )
			{
				// Remove the Snapshot group
				tabPageStorage.Controls.Remove( this.txtSnapshotFileName );
				tabPageStorage.Controls.Remove( this.lblSnapshotFilename );

				// Move the Memory Limit controls
				labelMemoryLimit.Location = new Point( labelMemoryLimit.Location.X, lblSnapshotFilename.Location.Y );
				numericUpDownMemoryLimit.Location = new Point( numericUpDownMemoryLimit.Location.X, lblSnapshotFilename.Location.Y );
			}

			// Removing macro or extended shifts later items, but every focus lookup goes by text,
			// so the mapping stays right.
			if( !DocumentCaptureSettings.MacroFocusMode_Supported )
			{
				cmbFocusMode.Items.Remove( macro );
			}

			if( !DocumentCaptureSettings.ExtendedFocusMode_Supported )
			{
				cmbFocusMode.Items.Remove( extended );
			}

		}

		/// <summary>
		/// Turns the selected item into the capture library's color mode. Any item other than
		/// grayscale or TIFF enhanced, including color or no selection, gives monochrome normal.
		/// </summary>
		private ImageConditioning.ColorModeValue GetSelectedColorMode()
		{
			if (comboBoxImageColorFormat.SelectedItem == grayscale)
				return ImageConditioning.ColorModeValue.Colormode_Grayscale;
			else if (comboBoxImageColorFormat.SelectedItem == monochrome)
				return ImageConditioning.ColorModeValue.Colormode_Monochrome_Normal;
			else if (comboBoxImageColorFormat.SelectedItem == tiffEnhanced)
				return ImageConditioning.ColorModeValue.Colormode_Monochrome_Enhanced_TIFF_Quality;
			else
				return ImageConditioning.ColorModeValue.Colormode_Monochrome_Normal;
		}

		/// <summary>
		/// Turns the selection into the extended color mode that SaveSettings and SettingsChanged
		/// use. With nothing selected it returns Grayscale.
		/// </summary>
		private AlleTix.Settings.ColorModeEx GetSelectedColorModeEx()
		{
			if (comboBoxImageColorFormat.SelectedItem == grayscale)
				return AlleTix.Settings.ColorModeEx.Grayscale;
			else if (comboBoxImageColorFormat.SelectedItem == color)
				return AlleTix.Settings.ColorModeEx.Color;
			else if (comboBoxImageColorFormat.SelectedItem == monochrome)
				return AlleTix.Settings.ColorModeEx.Monochrome_Normal;
			else if (comboBoxImageColorFormat.SelectedItem == tiffEnhanced)
				return AlleTix.Settings.ColorModeEx.Monochrome_Enhanced_TIFF_Quality;
			else
				return AlleTix.Settings.ColorModeEx.Grayscale;
		}

		/// <summary>
		/// Lays out the General tab again after controls have been removed. Spinners and combo
		/// boxes are aligned to the right edge minus a scroll bar width; labels and check boxes go
		/// to the left margin. Each control then moves the next control on its side to one row
		/// spacing below it. All sizes scale with ScreenScale; for example, a scale of 2 gives a
		/// 16-pixel margin and 60-pixel rows.
		/// </summary>
		private void ArrangeGeneralControls()
		{
			int pageLeftMargin = (int)(8f * Intermec.Components.UI.Info.ScreenScale);
			int scrollBarWidth = (int)(new VScrollBar().Width * Intermec.Components.UI.Info.ScreenScale);
			int spaceBetweenLines = (int)(30f * Intermec.Components.UI.Info.ScreenScale);

			Control lastControl = null;

			// Only these exact runtime types count as right-aligned; everything else except scroll
			// bars is aligned to the left.
			List<Type> rightAlignedControlTypes = new List<Type>(new Type[] { typeof(ComboBox), typeof(NumericUpDown), typeof(DomainUpDown) });

			HorizontalAlignment alignment;

			List<Control> sortedControls = new List<Control>();

			for (int i = 0; i < tabPageGeneral.Controls.Count; i++)
			{
				sortedControls.Add(tabPageGeneral.Controls[i]);
			}
			// Sorting by height (check boxes last) makes the cascade below follow the visual order
			// from top to bottom.
			sortedControls.Sort(CompareControlHeights);
			
			for (int i = 0; i < sortedControls.Count; i++)
			{
				if (rightAlignedControlTypes.Contains(sortedControls[i].GetType()))
				{
					// The right edge is the page width minus the scroll bar width, so controls are
					// not hidden under the scroll bar.
					sortedControls[i].Location = new Point(tabPageGeneral.Width - scrollBarWidth - sortedControls[i].Width, sortedControls[i].Location.Y);
					alignment = HorizontalAlignment.Right;
				}
				else if (!(sortedControls[i] is ScrollBar))
				{
					sortedControls[i].Location = new Point(pageLeftMargin, sortedControls[i].Location.Y);
					alignment = HorizontalAlignment.Left;
				}
				else
				{
					alignment = HorizontalAlignment.Center;
				}

				if (alignment != HorizontalAlignment.Center)
				{
					// Finds the first later control on the same side. The loop stops as soon as
					// lastControl is set.
					for (int j = i + 1; j < sortedControls.Count && lastControl == null; j++)
					{
						if ((alignment == HorizontalAlignment.Right && rightAlignedControlTypes.Contains(sortedControls[j].GetType()))
							|| (alignment == HorizontalAlignment.Left && !rightAlignedControlTypes.Contains(sortedControls[j].GetType()) && sortedControls[j].GetType() != typeof(ScrollBar)))
						{
							lastControl = sortedControls[j];
						}
					}

					if (lastControl != null)
					{
						// The next control is placed relative to this one's new Y. Because the
						// list is handled in order, each move builds on the one before it and gaps
						// left by removed controls close up.
						lastControl.Location = new Point(lastControl.Location.X, sortedControls[i].Location.Y + spaceBetweenLines);
					}

					// Cleared so the search condition for the next control starts fresh.
					lastControl = null;
				}
			}
		}

		/// <summary>
		/// Sort order for ArrangeGeneralControls. Controls of the same type sort by Y. A check box
		/// sorts after any other type. Other mixed types sort by Y, and null sorts after any
		/// control.
		/// </summary>
		private int CompareControlHeights(Control a, Control b)
		{
			if (a != null && b != null)
			{
				if (a.GetType() == b.GetType())
				{
					return a.Location.Y.CompareTo(b.Location.Y);
				}
				else if (a is CheckBox)
				{
					return 1;
				}
				else if (b is CheckBox)
				{
					return -1;
				}
				else
				{
					return a.Location.Y.CompareTo(b.Location.Y);
				}
			}
			else if (a != null)
			{
				return -1;
			}
			else if (b != null)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Returns defaultValue for null, empty, non-numeric or out-of-range text. Example: "70000"
		/// overflows a short, so the default is kept.
		/// </summary>
		private short TryParseShort(string str, short defaultValue)
		{
			short result = defaultValue;
			try
			{
				if (!string.IsNullOrEmpty(str))
				{
					result = short.Parse(str);
				}
			}
			catch { }
			return result;
		}

		/// <summary>
		/// Reads the three preset levels from the registry. A missing key makes OpenSubKey return
		/// null; the following call then throws, the exception is caught, and every level keeps its
		/// current value. A value is used only when it exists and is a DWORD. The int-to-short cast
		/// wraps around, for example 70000 becomes 4464, and a negative value hides that preset and
		/// the ones after it.
		/// </summary>
		private void TryLoadRegistryFocusSettings()
		{
			RegistryKey key = null;
			try
			{
				key = Registry.LocalMachine.OpenSubKey( keyPath );

				List<string> valueNames = new List<string>( key.GetValueNames() );

				if( valueNames.Contains(regBusinessCard) )
				{
					if( key.GetValueKind( regBusinessCard ) == RegistryValueKind.DWord )
					{
						businessCardLevel = (short)((int)key.GetValue( regBusinessCard ));
					}
				}

				if( valueNames.Contains(regHalfPage) )
				{
					if( key.GetValueKind( regHalfPage ) == RegistryValueKind.DWord )
					{
						halfPageLevel = (short)((int)key.GetValue( regHalfPage ));
					}
				}

				if( valueNames.Contains(regFullPage) )
				{
					if( key.GetValueKind( regFullPage ) == RegistryValueKind.DWord )
					{
						fullPageLevel = (short)((int)key.GetValue( regFullPage ));
					}
				}
			}
			catch
			{
				if( key != null )
				{
					key.Close();
					key = null;
				}
			}
		}

		/// <summary>
		/// The list index is 3 minus the enum value; for example, enum value 0 gives index 3.
		/// GetRotationDegrees applies the same formula in reverse.
		/// </summary>
		private int GetRotationIndex(ImageConditioning.ImageRotationValue rotationDegrees)
		{
			// 90 deg counter = 90 degrees
			return 3 - (int)rotationDegrees;
		}

		/// <summary>
		/// Inverse of GetRotationIndex. An index of -1 would give enum value 4.
		/// </summary>
		private ImageConditioning.ImageRotationValue GetRotationDegrees(int rotationIndex)
		{
			// 90 deg counter = 90 degrees
			return (ImageConditioning.ImageRotationValue)(3 - rotationIndex);
		}

		/// <summary>
		/// Index of an action in the On Capture list. Any other action returns -1 and leaves the
		/// combo box without a selection.
		/// </summary>
		private int GetGoodReadActionIndex( GoodReadAction action )
		{
			if( action == GoodReadAction.None )
			{
				return 0;
			}
			else if( action == GoodReadAction.Beep )
			{
				return 1;
			}
			else if( action ==GoodReadAction.TwoBeeps )
			{
				return 2;
			}
			else if( action == GoodReadAction.Vibrate )
			{
				return 3;
			}
			return -1;
		}

		/// <summary>
		/// Index-to-action mapping for the On Capture list. An out-of-range index, including -1,
		/// gives Beep.
		/// </summary>
		private GoodReadAction GetGoodReadAction(int index)
		{
			switch( index )
			{
				case 0://GoodReadAction.None
					return GoodReadAction.None;
				case 1://GoodReadAction.Beep
					return GoodReadAction.Beep;
				case 2://GoodReadAction.TwoBeeps
					return GoodReadAction.TwoBeeps;
				case 3://GoodReadAction.Vibrate
					return GoodReadAction.Vibrate;
				default:
					return GoodReadAction.Beep;
			}
		}

		/// <summary>
		/// The five named types map to their entries by text and return -1 if that entry has been
		/// removed. Manual returns the plain manual entry here, so the level comparisons below are
		/// reached only for a type that none of these branches match.
		/// </summary>
		private int GetFocusModeIndex(DocumentCapture.FocusMethodType type, short level)
		{
			if( type == DocumentCapture.FocusMethodType.Automatic ) { return cmbFocusMode.Items.IndexOf(automatic); }
			else if( type == DocumentCapture.FocusMethodType.Single ) { return cmbFocusMode.Items.IndexOf(single); }
			else if( type == DocumentCapture.FocusMethodType.Macro ) { return cmbFocusMode.Items.IndexOf( macro ); }
			else if( type == DocumentCapture.FocusMethodType.Extended ) { return cmbFocusMode.Items.IndexOf(extended); }
			else if( type == DocumentCapture.FocusMethodType.Manual ) { return cmbFocusMode.Items.IndexOf( manual ); }

			if( level == this.businessCardLevel )
			{
				return cmbFocusMode.Items.IndexOf( businessCard );
			}
			else if( level == this.halfPageLevel )
			{
				return cmbFocusMode.Items.IndexOf( halfPage );
			}
			else if( level == this.fullPageLevel )
			{
				return cmbFocusMode.Items.IndexOf( fullPage );
			}

			// When no preset level matches, the first entry is selected.
			return 0; // Default to the first entry
		}

		/// <summary>
		/// Reads the selected entry's text. Every preset entry counts as Manual, and with no
		/// selection or unknown text the result is Automatic.
		/// </summary>
		private DocumentCapture.FocusMethodType GetFocusMode()
		{
			if( cmbFocusMode.SelectedIndex > -1 )
			{
				string mode = cmbFocusMode.Items[cmbFocusMode.SelectedIndex].ToString();

				if( mode == automatic ) { return DocumentCapture.FocusMethodType.Automatic; }
				else if( mode == single ) { return DocumentCapture.FocusMethodType.Single; }
				else if( mode == macro ) { return DocumentCapture.FocusMethodType.Macro; }
				else if( mode == extended ) { return DocumentCapture.FocusMethodType.Extended; }
				else if( mode == manual || mode == businessCard || mode == halfPage || mode == fullPage )
				{
					return DocumentCapture.FocusMethodType.Manual;
				}
			}
			return DocumentCapture.FocusMethodType.Automatic; // Default to Automatic
		}

		/// <summary>
		/// Preset entries are found by their strings, so this works after macro or extended have
		/// been removed. Outside Manual mode, or for other indices, defaultValue is returned.
		/// </summary>
		private short GetFocusLevel(DocumentCapture.FocusMethodType type, int index, short defaultValue)
		{
			if (type == DocumentCapture.FocusMethodType.Manual && index > -1)
			{
				// Example: with halfPageLevel 40, selecting the half page entry returns 40.
				// Selecting the plain manual entry falls through and returns the saved level.
				string mode = cmbFocusMode.Items[index].ToString();

				if( mode == businessCard ) { return this.businessCardLevel; }
				else if( mode == halfPage ) { return this.halfPageLevel; }
				else if( mode == fullPage ) { return this.fullPageLevel; }
			}
			return defaultValue;
		}

		/// <summary>
		/// Matches the selected text against the three feature strings. No selection or unknown
		/// text gives Off.
		/// </summary>
		private DocumentCapture.TorchMethodType GetTorchMethod()
		{
			string feature = cmbTorch.SelectedItem as string;
			if (feature != null)
			{
				if (string.Compare(feature, feature_Auto) == 0)
				{
					return DocumentCapture.TorchMethodType.Automatic;
				}
				else if (string.Compare(feature, feature_Off) == 0)
				{
					return DocumentCapture.TorchMethodType.Off;
				}
				else if (string.Compare(feature, feature_On) == 0)
				{
					return DocumentCapture.TorchMethodType.On;
				}
			}
			return DocumentCapture.TorchMethodType.Off; // Default to Off
		}

		/// <summary>
		/// Looks up the entry by text; the result is -1 when the entry is missing, for example
		/// Automatic after the Auto item was removed.
		/// </summary>
		private int GetTorchIndex( DocumentCapture.TorchMethodType type )
		{
			if (type == DocumentCapture.TorchMethodType.Automatic)
			{
				return cmbTorch.Items.IndexOf(feature_Auto);
			}
			else if (type == DocumentCapture.TorchMethodType.On)
			{
				return cmbTorch.Items.IndexOf(feature_On);
			}
			else if (type == DocumentCapture.TorchMethodType.Off)
			{
				return cmbTorch.Items.IndexOf(feature_Off);
			}
			return -1; // Not found
		}

		/// <summary>
		/// Same text matching as GetTorchMethod, with Off as the fallback.
		/// </summary>
		private DocumentCapture.FlashMethodType GetFlashMethod()
		{
			string feature = cmbFlash.SelectedItem as string;
			if (feature != null)
			{
				if (string.Compare(feature, feature_Auto) == 0)
				{
					return DocumentCapture.FlashMethodType.Automatic;
				}
				else if (string.Compare(feature, feature_Off) == 0)
				{
					return DocumentCapture.FlashMethodType.Off;
				}
				else if (string.Compare(feature, feature_On) == 0)
				{
					return DocumentCapture.FlashMethodType.On;
				}
			}
			return DocumentCapture.FlashMethodType.Off; // Default to Off
		}

		/// <summary>
		/// Same lookup as GetTorchIndex; cmbFlash always keeps its Auto entry, so all three types
		/// are found while the camera controls are present.
		/// </summary>
		private int GetFlashIndex(DocumentCapture.FlashMethodType type)
		{
			if (type == DocumentCapture.FlashMethodType.Automatic)
			{
				return cmbFlash.Items.IndexOf(feature_Auto);
			}
			else if (type == DocumentCapture.FlashMethodType.On)
			{
				return cmbFlash.Items.IndexOf(feature_On);
			}
			else if (type == DocumentCapture.FlashMethodType.Off)
			{
				return cmbFlash.Items.IndexOf(feature_Off);
			}
			return -1; // Not found
		}

		// add only in the allowed color format values
		private void ValidateColorFormatSelection()
		{
			// Read before Clear, which drops the selection.
			string prevSelected = comboBoxImageColorFormat.Text;

			comboBoxImageColorFormat.Items.Clear();

			if (comboBoxFileFormat.SelectedItem == BMP)
			{
				comboBoxImageColorFormat.Items.Add(grayscale);
				comboBoxImageColorFormat.Items.Add(monochrome);
				comboBoxImageColorFormat.SelectedIndex = 0;
			}
			else if(comboBoxFileFormat.SelectedItem == JPG)
			{
				if( DocumentCaptureSettings.CameraSupported )
				{
					// Color is listed first so that it becomes the default selection when the
					// driver is recent enough.
					if( DocumentCaptureSettings.DCEDriversVersion >= minColorImageDCEVersion )
					{
						comboBoxImageColorFormat.Items.Add(color);
						comboBoxImageColorFormat.Items.Add(grayscale);
					}
					else
					{
						comboBoxImageColorFormat.Items.Add(grayscale);
					}

					comboBoxImageColorFormat.Items.Add(monochrome);
					comboBoxImageColorFormat.SelectedIndex = 0;
				}
				else // Color images are always captured as grayscale
				{
					comboBoxImageColorFormat.Items.Add(grayscale);
					comboBoxImageColorFormat.Items.Add(monochrome);
					comboBoxImageColorFormat.SelectedIndex = 0;
				}
			}
			else if(comboBoxFileFormat.SelectedItem == TIF)
			{
				comboBoxImageColorFormat.Items.Add(monochrome);
				comboBoxImageColorFormat.Items.Add(tiffEnhanced);
				// TIF defaults to the second entry, TIFF enhanced, unless the earlier choice was
				// monochrome.
				comboBoxImageColorFormat.SelectedIndex = 1;
			}

			// Restore the color mode selection
			if (comboBoxImageColorFormat.Items.Contains(prevSelected))
			{
				// The text match restores the choice made before the rebuild, such as the one
				// DisplaySettings just made.
				comboBoxImageColorFormat.SelectedItem = prevSelected;
			}

			if (comboBoxFileFormat.SelectedItem != BMP)
			{
				// Here quality can be edited only when the All, General and CompressionQuality
				// flags are all on. This runs after DisplaySettings sets the spinner's Enabled
				// state, so it overrides it.
				numericUpDownCompressionQuality.Enabled =
					ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.All
					&& ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General
					&& ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.CompressionQuality;
				// Only one of the two spinners at the same position is on the page at a time; the
				// disabled BMP spinner stands in while BMP is chosen.
				this.tabPageGeneral.Controls.Remove(this.numericUpDownBMPCompression);
				this.tabPageGeneral.Controls.Add(this.numericUpDownCompressionQuality);
			}
			else
			{
				numericUpDownCompressionQuality.Enabled = false;
				this.tabPageGeneral.Controls.Add(this.numericUpDownBMPCompression);
				this.tabPageGeneral.Controls.Remove(this.numericUpDownCompressionQuality);
			}
		}

		#endregion

		#region Form Event Handlers

		/// <summary>
		/// Runs once the form is shown. It blanks the disabled BMP spinner's text, selects the
		/// first remaining tab, and lays out the General tab if it is still present.
		/// </summary>
		private void DocumentCaptureSettingsForm_Load(object sender, EventArgs e)
		{
			numericUpDownBMPCompression.Text = string.Empty; // Disable the spinner
			if (tabControlSettings.TabPages.Count > 0)
			{
				tabControlSettings.SelectedIndex = 0;
			}

			if (tabControlSettings.TabPages.Contains(tabPageGeneral))
			{
				if (tabPageGeneral.Controls.Count > 0)
				{
					this.ArrangeGeneralControls();

					// make sure the compression quality and bitmap compression are in compatable positions.
					if (comboBoxFileFormat.SelectedItem != BMP)
					{
						// ArrangeGeneralControls moved only the spinner on the page, so the one
						// off the page is given the same location; switching formats later then
						// keeps the spot.
						this.numericUpDownBMPCompression.Location = this.numericUpDownCompressionQuality.Location;
					}
					else
					{
						this.numericUpDownCompressionQuality.Location = this.numericUpDownBMPCompression.Location;
					}
				}
			}

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Saves only when something changed. A Cancel result with changes asks whether to keep
		/// them, and Yes turns it into OK. An OK result goes through the storage name check, and
		/// the form stays open if the user chooses to fix them. An Abort result never asks and
		/// never saves.
		/// </summary>
		private void DocumentCaptureSettingsForm_Closing(object sender, CancelEventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

			// With no changes, closing saves nothing, whatever the dialog result.
			if( this.SettingsChanged() )
			{
				// ask whether the changes should be kept
				if( DialogResult == DialogResult.Cancel )
				{
					// present the Yes/No dialog box to handle the requested changes
					DialogResult result = MessageBox.Show(ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_MessageBox_SaveChanges"),
						ResourceHelper.GetResourceString("DocumentCaptureSettingsForm_MessageBox_Confirmation"),
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button1);

					if ( DialogResult.Yes == result )
					{
						// Changing DialogResult here lets the OK branch below run in the same
						// handler call.
						DialogResult = DialogResult.OK;
					}
				}

				if( DialogResult == DialogResult.OK )
				{
					// check the filename and path before saving.
					if (!FileNameAndPathAreValid())
					{
						// Cancelling the close keeps the form open on the Storage tab so the user
						// can correct the field.
						e.Cancel = true;
						Cursor.Current = Cursors.Default;
						return;
					}
					else
					{
						SaveSettings();
					}
				}
			}

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// KeyPreview is on, so the form sees these keys before the focused control. Setting
		/// DialogResult on the modal form starts the Closing handler: Enter goes the save path and
		/// Escape goes the ask path.
		/// </summary>
		private void DocumentCaptureSettingsForm_KeyUp(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					e.Handled = true;
					DialogResult = DialogResult.OK;
					break;
				case Keys.Escape:
					e.Handled = true;
					DialogResult = DialogResult.Cancel;
					break;
			}
		}

		/// <summary>
		/// When the form loses activation without a result, Abort closes it without asking and
		/// without saving.
		/// </summary>
		private void DocumentCaptureSettingsForm_Deactivate(object sender, EventArgs e)
		{
			if( this.DialogResult == DialogResult.None )
			{
				this.DialogResult = DialogResult.Abort;
			}
		}

		/// <summary>
		/// Abort makes the Closing handler skip both the prompt and the save.
		/// </summary>
		private void menuItemDiscardAndExit_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Abort;
		}

		/// <summary>
		/// OK saves only when SettingsChanged finds a difference and the storage names pass the
		/// check.
		/// </summary>
		private void menuItemSaveAndExit_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		#endregion

		#region Control event handlers

		/// <summary>
		/// The allowed color modes and the quality spinner depend on the file format, so both are
		/// rebuilt on every format change.
		/// </summary>
		private void comboBoxFileFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			ValidateColorFormatSelection();
		}

		// handles clicking the "Restore Defaults" menu
		private void RestoreDefaults_click(object sender, EventArgs e)
		{
			// get the default settings
			DocumentCaptureSettings defaults = new DocumentCaptureSettings();
			// The fresh defaults object gets the application's edit permissions before the helpers
			// below decide which settings stay locked.
			defaults.AllowEdit = ApplicationConfiguration.DocumentCaptureSettings.AllowEdit;
			// Each helper writes the current value over the default for every locked setting, so
			// only editable settings return to their defaults.
			defaults = SetGeneralTabDefaults( defaults );
			defaults = SetConditioningTabDefaults( defaults );
			defaults = SetStorageTabDefaults( defaults );
			// The merged result is only displayed; it is compared and saved later through the
			// normal closing path.
			defaults = SetAdvancedTabDefaults( defaults );

			// restore the default settings
			DisplaySettings(defaults);
		}

		/// <summary>
		/// Only Up and Down reach the rotation control, so its value changes only by stepping
		/// through the list.
		/// </summary>
		private void domainUpDownRotation_KeyDown(object sender, KeyEventArgs e)
		{
			if(( e.KeyCode != Keys.Up )&&( e.KeyCode != Keys.Down))
			{
				e.Handled = true;
			}
		}

		private void domainUpDownRotation_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Blocks every printable character and also backspace, so nothing can be typed into
			// the rotation text.
			if( (char.IsControl(e.KeyChar) == false) || (e.KeyChar == '\x08') )
			{
				e.Handled = true;
			}
				// suppress cut and paste operations
			if( ((e.KeyChar)==22) || (e.KeyChar == 24) )
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Allows a digit only if appending it to the current value stays within Maximum. Example
		/// with noise filtering (maximum 9): value 0 and key '5' gives 5, which is allowed; value 5
		/// and key '3' gives 53, which is blocked. Letters are blocked; other characters pass
		/// through unchanged.
		/// </summary>
		private void ValidateNumericText(object sender, KeyPressEventArgs e)
		{
			if(( e.KeyChar >= '0' )&&( e.KeyChar <= '9' ))
			{
				if(sender is NumericUpDown)
				{
					NumericUpDown nud = (NumericUpDown)sender;
					try
					{
						// Parsing failures, such as a decimal overflow, also block the key.
						e.Handled = (nud.Maximum < decimal.Parse(nud.Value.ToString() + e.KeyChar));
					}
					catch
					{
						e.Handled = true;
					}
				}
			}
			else if( char.IsLetter( e.KeyChar ))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Blocks all typing, so the image ratio changes only through the arrows, in steps of 5
		/// within 10 to 85.
		/// </summary>
		private void IgnoreKeypress(object sender, KeyPressEventArgs e)
		{
			e.Handled = true;
		}

		#endregion

		/// <summary>
		/// Explicit IModal implementation; callers using the interface get the result of the form's
		/// modal ShowDialog.
		/// </summary>
		DialogResult Intermec.Components.IModal.ShowDialog()
		{
			return base.ShowDialog();
		}
	}
}
