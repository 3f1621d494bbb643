/*
 * Shows a modal dialog with three tabs for editing a camera object's settings: flash, white
 * balance, timestamp, resolution, storage location, file format, and the caption and compass
 * imprint positions. The caller assigns CameraObject before the form is shown. The Load handler
 * then copies the camera's current values into the controls, turning device enum values into
 * localized strings that are kept in fields. On closing, SettingsChanged compares the controls
 * with the camera. If anything differs and the dialog result is OK, or the user turns it into OK,
 * the Validate subscribers are consulted and then the changed values are written back. The
 * localized string fields are shared by the combo boxes and by the paired Parse and ToString
 * helpers, which match entries by string equality.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Intermec.Components.Camera
{
    /// <summary>
    /// This class implements the camera settings form.  The form allows the user to
    /// manipulate the camera settings.
    /// </summary>
    public class CameraSettingsForm : Form, ICameraSettingsForm, IModal
    {
        private const string BMP = "BMP";
        private const string JPG = "JPG";

        /// <summary>
        /// Camera whose settings the form reads in Load and writes in Closing. It must be assigned
        /// before the form is shown, because both handlers and SettingsChanged dereference it
        /// without a null check.
        /// </summary>
        private Intermec.Multimedia.Camera _camera;

        /// <summary>
        /// Localized white balance names, filled once in InitializeControls. The same strings are
        /// added to cmbWhiteBalance and compared in ParseWhiteBalance and ToString(int), so each
        /// entry must translate to a distinct text; if two were equal, the branch tested first
        /// would always win.
        /// </summary>
        private string wbAuto;
        private string wbCandleLight;
        private string wbTungstenBulb;
        private string wbSunriseSunset;
        private string wbFluorescentLamps;
        private string wbDaylight;
        private string wbOvercast;
        private string wbShade;

        /// <summary>
        /// Localized timestamp location names. They serve both as combo entries and as lookup keys
        /// for ParseTimestampLocation and ToString(ImprintDateTimePosType).
        /// </summary>
        private string tsDisabled;
        private string tsLowerRight;
        private string tsUpperRight;
        private string tsLowerLeft;
        private string tsUpperLeft;

        /// <summary>
        /// Flash mode names. The text of the selected flash item is compared against these to
        /// decide which flash value is loaded, compared or stored.
        /// </summary>
        private string flashOn;
        private string flashOff;
        private string flashAuto;

        /// <summary>
        /// Resolution names, mapped to ImageResolutionType by ParseResolution and back again by
        /// ToString(ImageResolutionType).
        /// </summary>
        private string resHighest;
        private string resMedium;
        private string resLowest;

        /// <summary>
        /// Default constructor for CameraSettingsForm.
        /// </summary>
        public CameraSettingsForm()
        {
            // InitializeComponent creates the controls, so it has to run before
            // InitializeControls, which sets their text, fills the combo boxes and applies colors.
            InitializeComponent();
            InitializeControls();
        }

        /// <summary>
        /// The camera object is required to manipulate the camera
        /// settings.
        /// </summary>
        public Intermec.Multimedia.Camera CameraObject
        {
            get
            {
                return _camera;
            }
            set
            {
                _camera = value;
            }
        }

        /// <summary>
        /// Property reference to the image file name.
        /// </summary>
        public string ProposedFileName
        {
            // Reads and writes the text box directly, so it returns whatever the box holds whether
            // or not it was saved to the camera. A value assigned before the form is shown is
            // replaced in Load by the camera's current file name.
            get
            {
                return textBoxImageFileName.Text;
            }

            set
            {
                textBoxImageFileName.Text = value;
            }
        }

        /// <summary>
        /// Property reference to the image directory.
        /// </summary>
        public string ProposedDirectory
        {
            // Like ProposedFileName, this is backed by a text box and overwritten in Load. The
            // Closing handler replaces an empty directory with a single backslash before saving,
            // so this can read back as that backslash afterwards.
            get
            {
                return textBoxImageLocation.Text;
            }

            set
            {
                textBoxImageLocation.Text = value;
            }
        }

        /// <summary>
        /// Backing delegate for the Validate event. It stays null until a handler subscribes, and
        /// the Closing handler invokes it just before writing settings to the camera.
        /// </summary>
        private Get _validate;

        public event Get Validate
        {
            // Synchronized on an instance accessor locks the form while the handler is added, so a
            // concurrent subscribe and unsubscribe cannot lose a delegate while Combine builds the
            // new invocation list.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _validate = (Get)System.Delegate.Combine(_validate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Removing the last handler leaves the delegate null, which the Closing handler
                // treats as having no validation to run.
                _validate = (Get)System.Delegate.Remove(_validate, value);
            }
        }

        /// <summary>
        /// This method should be used to display the message box
        /// </summary>
        /// <param name="text">What is to be displayed</param>
        /// <param name="caption">Title of the message box</param>
        /// <param name="buttons">Buttons that should be displayed</param>
        /// <param name="defaultButton">Which button should have focus by default</param>
        /// <returns></returns>
        public DialogResult Message(string text, string caption,
                                    MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            // The icon follows the buttons: an OK-only box is treated as a notice and gets an
            // exclamation icon, and every other button set gets a question mark.
            MessageBoxIcon messageBoxIcon = MessageBoxIcon.Question;

            if (buttons == MessageBoxButtons.OK)
            {
                messageBoxIcon = MessageBoxIcon.Exclamation;
            }

            return MessageBox.Show(text, caption, buttons, messageBoxIcon, defaultButton);
        }

        /// <summary>
        /// This method should close connections and the form.
        /// </summary>
        public new void Close()
        {
            // When called from a thread other than the form's own, the close is posted to the UI
            // thread with BeginInvoke and this method returns before the form has closed. On the
            // UI thread it closes at once. Both paths end in the base Close, so the Closing
            // handler and its save logic still run.
            if (InvokeRequired)
            {
                BeginInvoke(new System.Action(() => base.Close()));
            }
            else
            {

                base.Close();

            }
            
        }

        /// <summary>
        /// Explicit IModal implementation. It blocks until the dialog ends, which happens when a
        /// menu item or the Escape key sets DialogResult, and then returns that result.
        /// </summary>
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
            // The title and menu captions come from resources and replace the texts the designer
            // assigned.
            Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Title");
            menuItemOptions.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_MenuItem_Options");
            menuItemDiscardAndExit.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_MenuItem_DiscardAndExit");
            menuItemSaveAndExit.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_MenuItem_SaveAndExit");

            // Each option text is fetched once and kept in a field. Later comparisons against a
            // combo's SelectedItem therefore use exactly the strings the combos hold.
            wbAuto = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_WhiteBalance_Auto");
            wbCandleLight = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_WhiteBalance_Candlelight");
            wbTungstenBulb = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_WhiteBalance_TungstenBulb");
            wbSunriseSunset = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_WhiteBalance_SunriseSunset");
            wbFluorescentLamps = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_WhiteBalance_FluorescentLamps");
            wbDaylight = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_WhiteBalance_Daylight");
            wbOvercast = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_WhiteBalance_Overcast");
            wbShade = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_WhiteBalance_Shade");

            tsDisabled = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_TimestampLocation_Disabled");
            tsLowerRight = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_TimestampLocation_LowerRight");
            tsLowerLeft = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_TimestampLocation_LowerLeft");
            tsUpperRight = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_TimestampLocation_UpperRight");
            tsUpperLeft = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_TimestampLocation_UpperLeft");

            flashAuto = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_Flash_Auto");
            flashOn = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_Flash_On");
            flashOff = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_Flash_Off");

            resHighest = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_Resolution_Highest");
            resMedium = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_Resolution_Medium");
            resLowest = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_Resolution_Lowest");

            // Tab 1 - General Settings
            tabPageGeneral.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_TabPage_General");
            lblFlash.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Label_Flash");
            lblWhiteBalance.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Label_WhiteBalance");
            cbMotionDetect.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CamerasettingsForm_CheckBox_MotionDetection");
            lblDateTimeImprint.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Label_DateTimeImprintLocation");

            // All lookups go by text rather than by index, so the order of these entries only
            // decides how they are displayed.
            cmbTimestampLocation.Items.Add(tsDisabled);
            cmbTimestampLocation.Items.Add(tsLowerRight);
            cmbTimestampLocation.Items.Add(tsLowerLeft);
            cmbTimestampLocation.Items.Add(tsUpperRight);
            cmbTimestampLocation.Items.Add(tsUpperLeft);

            cmbWhiteBalance.Items.Add(wbAuto);
            cmbWhiteBalance.Items.Add(wbCandleLight);
            cmbWhiteBalance.Items.Add(wbTungstenBulb);
            cmbWhiteBalance.Items.Add(wbSunriseSunset);
            cmbWhiteBalance.Items.Add(wbFluorescentLamps);
            cmbWhiteBalance.Items.Add(wbDaylight);
            cmbWhiteBalance.Items.Add(wbOvercast);
            cmbWhiteBalance.Items.Add(wbShade);

            cmbFlash.Items.Add(flashAuto);
            cmbFlash.Items.Add(flashOn);
            cmbFlash.Items.Add(flashOff);

            // Resolution entries are listed from lowest to highest, the reverse of the order in
            // which their fields were filled.
            cmbResolution.Items.Add(resLowest);
            cmbResolution.Items.Add(resMedium);
            cmbResolution.Items.Add(resHighest);

            // Tab 2 - Storage Settings
            tabPageStorage.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_TagPage_Storage");
            labelImageLocation.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Label_ImageLocation");
            labelImageFileName.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Label_ImageFileName");
            labelFileFormat.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Label_FileFormat");
            // The file format entries must stay in this order. Index 0 is treated as BMP and index
            // 1 as JPEG in Load, SettingsChanged, the Closing handler and
            // comboBoxFileFormat_SelectedIndexChanged.
            comboBoxFileFormat.Items.Add(Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_FileFormat_BMP"));
            comboBoxFileFormat.Items.Add(Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Combobox_FileFormat_JPG"));
            labelCompressionQuality.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Label_CompressionQuality");

            lblResolution.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Label_Resolution");

            // Tab 3 - Imprint Options
            lblCaption.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Label_Caption");
            lblCaptionPosition.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Label_CaptionPosition");
            lblCompassPosition.Text = Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_Label_CompassPosition");

            // One flag per cell of the nine-area caption selector. Indexes 3 and 5 are disabled
            // here, and ParseCaptionPosition never tests those two indexes either, so neither can
            // produce a caption position.
            selectCaptionPosition.EnabledAreas = new bool[9]
            {   true,                                                           // Left Top
                true,                                                           // Top
                true,                                                           // Right Top
                false,                                                          // Left Middle (not applicable)
                true,                                                           // Middle
                false,                                                          // Right Middle (not applicable)
                true,                                                           // Left Bottom
                true,                                                           // Bottom
                true                                                            // Right Bottom
            };

            // All four cells of the compass selector can be selected. ParseCompassPosition maps
            // indexes 0 to 3 to the four compass corners.
            selectCompassPosition.EnabledAreas = new bool[4]
            {   true,                                                           // Left Bottom
                true,                                                           // Left Top
                true,                                                           // Right Top
                true                                                            // Right Bottom
            };

            // The form takes its colors from UI.Default and pushes them onto the tab pages and
            // labels. This overrides designer colors such as the white general tab and the black
            // storage labels.
            this.BackColor = Intermec.Components.UI.Default.BackColor;
            this.ForeColor = Intermec.Components.UI.Default.ForeColor;
            tabPageGeneral.BackColor = this.BackColor;
            tabPageImprint.BackColor = this.BackColor;

            lblFlash.BackColor = this.BackColor;
            lblFlash.ForeColor = this.ForeColor;

            lblWhiteBalance.BackColor = this.BackColor;
            lblWhiteBalance.ForeColor = this.ForeColor;

            cbMotionDetect.BackColor = this.BackColor;
            cbMotionDetect.ForeColor = this.ForeColor;

            lblDateTimeImprint.BackColor = this.BackColor;
            lblDateTimeImprint.ForeColor = this.ForeColor;
            
            tabPageStorage.BackColor = this.BackColor;

            labelImageLocation.BackColor = this.BackColor;
            labelImageLocation.ForeColor = this.ForeColor;

            labelImageFileName.BackColor = this.BackColor;
            labelImageFileName.ForeColor = this.ForeColor;

            labelFileFormat.BackColor = this.BackColor;
            labelFileFormat.ForeColor = this.ForeColor;

            labelCompressionQuality.BackColor = this.BackColor;
            labelCompressionQuality.ForeColor = this.ForeColor;

            lblDateTimeImprint.BackColor = this.BackColor;
            lblDateTimeImprint.ForeColor = this.ForeColor;

            lblResolution.BackColor = this.BackColor;
            lblResolution.ForeColor = this.ForeColor;

            // On the imprint tab only the labels' text color is set. Their background is left as
            // the designer and platform give it.
            lblCaption.ForeColor = this.ForeColor;
            lblCaptionPosition.ForeColor = this.ForeColor;
            lblCompassPosition.ForeColor = this.ForeColor;
        }

        /// <summary>
        /// Indicates whether the settings on the form differ from the current camera settings.
        /// </summary>
        /// <returns>true if any setting on the form differs from the camera's setting.
        /// </returns>
        private bool SettingsChanged()
        {

            //
            // Tab 2, Storage
            //
            if ((comboBoxFileFormat.SelectedIndex == 0 && CameraObject.SnapshotFile.ImageFormatType != Intermec.Multimedia.Camera.ImageType.BMP) ||
                (comboBoxFileFormat.SelectedIndex == 1 && CameraObject.SnapshotFile.ImageFormatType != Intermec.Multimedia.Camera.ImageType.JPEG))
            {
                // SettingsChanged returns at the first difference, checking the storage tab first,
                // then the general tab, then the imprint tab. With no format selected (index -1),
                // neither condition holds, so the format alone never reports a change.
                return true;
            }

            // Quality is compared whatever format is selected. NumericUpDown.Value is a decimal,
            // and the int cast drops any fraction before the comparison.
            if (CameraObject.SnapshotFile.Directory != textBoxImageLocation.Text ||
                CameraObject.SnapshotFile.Filename != textBoxImageFileName.Text ||
                CameraObject.SnapshotFile.JPGQuality != (int)numericUpDownCompressionQuality.Value)
            {
                return true;
            }

            //
            // Tab1, General
            //

            // Flash
            if (CameraObject.Features.Flash.Available)
            {
                // "On" matches the camera only when CurrentValue equals MaxValue and Auto is off,
                // "Off" only at MinValue with Auto off, and "Auto" whenever Auto is on. For
                // example, a camera in auto mode whose value happens to equal MaxValue still
                // counts as changed when "On" is selected. The Available guard matters because
                // Load empties the flash combo when there is no flash.
                if ((cmbFlash.SelectedItem.ToString() == flashOn && (CameraObject.Features.Flash.CurrentValue != CameraObject.Features.Flash.MaxValue || CameraObject.Features.Flash.Auto)) ||
                    (cmbFlash.SelectedItem.ToString() == flashOff && (CameraObject.Features.Flash.CurrentValue != CameraObject.Features.Flash.MinValue || CameraObject.Features.Flash.Auto)) ||
                    (cmbFlash.SelectedItem.ToString() == flashAuto && !CameraObject.Features.Flash.Auto))
                {
                    return true;
                }
            }

            // White Balance
            if (CameraObject.Features.WhiteBalance.Available)
            {
                // The setting counts as changed when Auto is selected but the camera is not in
                // auto, or when the camera's CurrentValue differs from the preset for the selected
                // text. ParseWhiteBalance returns WBP_DAYLIGHT for any text it does not recognise,
                // including the Auto entry, so with Auto selected the second test compares against
                // the daylight preset.
                if ((!CameraObject.Features.WhiteBalance.Auto && cmbWhiteBalance.SelectedItem.ToString() == wbAuto) ||
                    (CameraObject.Features.WhiteBalance.CurrentValue != (int)ParseWhiteBalance(cmbWhiteBalance.SelectedItem.ToString())))
                {
                    return true;
                }
            }

            // The designer hides the motion detection checkbox, but Load still copies the camera's
            // state into it, and it is still compared and saved.
            if (CameraObject.MotionDetection.Enabled != cbMotionDetect.Checked)
            {
                return true;
            }

            // The null checks skip timestamp and resolution when nothing is selected, for example
            // when Load assigned a text that is not in the list and so left the selection empty.
            if (cmbTimestampLocation.SelectedItem != null)
            {
                if (CameraObject.ImprintDateTimePos != ParseTimestampLocation(cmbTimestampLocation.SelectedItem.ToString()))
                {
                    return true;
                }
            }

            // resolution
            if (cmbResolution.SelectedItem != null)
            {
                if (CameraObject.SnapshotFile.ImageResolution != ParseResolution(cmbResolution.SelectedItem.ToString()))
                {
                    return true;
                }
            }

            //
            // Tab 3, Imprint
            //
            if (CameraObject.ImprintCaptionString != textBoxCaption.Text ||
                CameraObject.ImprintCaptionPos != ParseCaptionPosition(selectCaptionPosition.CheckedAreas) ||
                CameraObject.ImprintCompassPos != ParseCompassPosition(selectCompassPosition.CheckedAreas))
            {
                // Caption and compass positions are compared as enum values after converting the
                // selectors' bool arrays. Two arrays that map to the same enum value are therefore
                // treated as equal.
                return true;
            }

            // Nothing changed
            return false;
        }

        /// <summary>
        /// Load general settings.
        /// </summary>
        private void LoadGeneralSettings()
        {
            // Flash
            if (CameraObject.Features.Flash.Available)
            {
                // Auto is offered only when the device supports it. Once it is removed, the flash
                // combo holds just the On and Off entries.
                if (!CameraObject.Features.Flash.SupportsAutoMode && cmbFlash.Items.Contains(flashAuto))
                {
                    cmbFlash.Items.Remove(flashAuto);
                }

                // Any CurrentValue other than MaxValue is shown as Off, not only MinValue. For
                // example, with Min 0, Max 2 and a current value of 1, "Off" is selected.
                if (CameraObject.Features.Flash.Auto)
                {
                    cmbFlash.SelectedItem = flashAuto;
                }
                else if (CameraObject.Features.Flash.CurrentValue == CameraObject.Features.Flash.MaxValue)
                {
                    cmbFlash.SelectedItem = flashOn;
                }
                else
                {
                    cmbFlash.SelectedItem = flashOff;
                }
            }
            else
            {
                // Without a flash, the combo is emptied and disabled. Its SelectedItem is then
                // null, and SettingsChanged and the Closing handler avoid reading it through the
                // same Available check.
                cmbFlash.Enabled = false;
                cmbFlash.Items.Clear();
            }

            // White Balance
            if (CameraObject.Features.WhiteBalance.Available)
            {
                cmbWhiteBalance.Enabled = true;

                // The Auto entry is dropped for devices that lack auto white balance, in the same
                // way as for flash. The Contains check keeps the Remove limited to the case where
                // the entry is still present.
                if (!CameraObject.Features.WhiteBalance.SupportsAutoMode && cmbWhiteBalance.Items.Contains(wbAuto))
                {
                    cmbWhiteBalance.Items.Remove(wbAuto);
                }

                if (CameraObject.Features.WhiteBalance.Auto)
                {
                    cmbWhiteBalance.SelectedItem = wbAuto;
                }
                else
                {
                    // A preset value with no matching name is shown as Candlelight, the fallback
                    // of ToString(int).
                    cmbWhiteBalance.SelectedItem = ToString(CameraObject.Features.WhiteBalance.CurrentValue);
                }
            }
            else
            {
                // Without white balance support the combo is disabled but keeps its entries. It
                // gets no selection, and the save and compare steps skip it through Available.
                cmbWhiteBalance.Enabled = false;
            }

            // resolution
            cmbResolution.SelectedItem = ToString(CameraObject.SnapshotFile.ImageResolution);

            // Timestamp location
            cmbTimestampLocation.SelectedItem = ToString(CameraObject.ImprintDateTimePos);

            // Checkbox motion detection
            cbMotionDetect.Checked = CameraObject.MotionDetection.Enabled;
        }

        /// <summary>
        /// Loads imprint settings.
        /// </summary>
        private void LoadImprintSettings()
        {
            // The caption text is copied as is. The two positions are converted to bool arrays so
            // the selector controls can show them as checked cells.
            textBoxCaption.Text = CameraObject.ImprintCaptionString;
            selectCaptionPosition.CheckedAreas = ParseCaptionPosition(CameraObject.ImprintCaptionPos);
            selectCompassPosition.CheckedAreas = ParseCompassPosition(CameraObject.ImprintCompassPos);

            // Without compass hardware, the compass selector and its label are hidden and the
            // camera's compass position is set to NotSet right away during Load. This write
            // happens even if the user later discards the dialog.
            if (!HardwareInfo.SupportsCompass)
            {
                selectCompassPosition.Visible = false;
                lblCompassPosition.Visible = false;
                CameraObject.ImprintCompassPos = Intermec.Multimedia.Camera.ImprintCompassPosType.NotSet;
            }
        }

        /// <summary>
        /// Parses the white balance preset name into a value that can be set in the camera 
        /// device.
        /// </summary>
        /// <param name="name">The name of the white balance preset.</param>
        /// <returns>A WhiteBalancePresets representing an enumerated value of the 
        /// preset.</returns>
        private Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets ParseWhiteBalance(string name)
        {
            // Daylight is the starting value, so the daylight entry, the Auto entry and any
            // unrecognised text all yield WBP_DAYLIGHT.
            Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets wb = Intermec.Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_DAYLIGHT;

            if (name == wbCandleLight)
            {
                wb = Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_CANDLELIGHT;
            }
            else if (name == wbDaylight)
            {
                wb = Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_DAYLIGHT;
            }
            else if (name == wbFluorescentLamps)
            {
                wb = Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_FLUORESCENTLAMPS;
            }
            else if (name == wbOvercast)
            {
                wb = Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_OVERCAST;
            }
            else if (name == wbShade)
            {
                wb = Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_SHADE;
            }
            else if (name == wbSunriseSunset)
            {
                wb = Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_SUNRISESUNSET;
            }
            else if (name == wbTungstenBulb)
            {
                wb = Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_TUNGSTENBULB;
            }

            return wb;
        }

        /// <summary>
        /// Parses the timestamp strings and returns an integer value that is used in
        /// the camera device.
        /// </summary>
        /// <param name="location">The name of the position.</param>
        /// <returns>A short value representing an enumerated value of the
        /// timestamp location.</returns>
        private Multimedia.Camera.ImprintDateTimePosType ParseTimestampLocation(string location)
        {
            // Both the disabled entry and any unrecognised text yield NotSet.
            // ToString(ImprintDateTimePosType) maps NotSet back to the disabled entry, so a round
            // trip through the combo keeps the value.
            if (location == tsDisabled)
            {
                return Multimedia.Camera.ImprintDateTimePosType.NotSet;
            }
            else if (location == tsLowerLeft)
            {
                return Multimedia.Camera.ImprintDateTimePosType.Bottom_Left;
            }
            else if (location == tsLowerRight)
            {
                return Multimedia.Camera.ImprintDateTimePosType.Bottom_Right;
            }
            else if (location == tsUpperLeft)
            {
                return Multimedia.Camera.ImprintDateTimePosType.Top_Left;
            }
            else if (location == tsUpperRight) 
            {
                return Multimedia.Camera.ImprintDateTimePosType.Top_Right;
            }
            else
            {
                return Multimedia.Camera.ImprintDateTimePosType.NotSet;
            }
        }

        /// <summary>
        /// Parses the resolution strings and returns an integer value that is used in
        /// the camera device.
        /// </summary>
        /// <param name="resolution">The name of the resolution</param>
        /// <returns>A short value representing an enumerated value of the
        /// resolution.</returns>
        private Multimedia.Camera.ImageResolutionType ParseResolution(string resolution)
        {
            // Everything other than the highest and medium names yields Lowest, including
            // unrecognised text. The reverse mapping likewise sends unrecognised values to the
            // lowest entry.
            if (resolution == resHighest)
            {
                return Multimedia.Camera.ImageResolutionType.Highest;
            }
            else if (resolution == resMedium)
            {
                return Multimedia.Camera.ImageResolutionType.Medium;
            }
            else
            {
                return Multimedia.Camera.ImageResolutionType.Lowest;
            }
        }

        /// <summary>
        /// Parses an integer that represents the position of a timestamp into
        /// a string.
        /// </summary>
        /// <param name="position">An ImprintDateTimePosType value representing the
        /// location of the timestamp.</param>
        /// <returns>A string representing the location of the timestamp.</returns>
        private string ToString(Multimedia.Camera.ImprintDateTimePosType position)
        {
            // Reverse of ParseTimestampLocation. For example, Top_Right gives tsUpperRight, which
            // parses back to Top_Right. Values with no named entry show as disabled.
            if (position == Multimedia.Camera.ImprintDateTimePosType.NotSet)
            {
                return tsDisabled;
            }
            else if (position == Multimedia.Camera.ImprintDateTimePosType.Bottom_Right)
            {
                return tsLowerRight;
            }
            else if (position == Multimedia.Camera.ImprintDateTimePosType.Bottom_Left)
            {
                return tsLowerLeft;
            }
            else if (position == Multimedia.Camera.ImprintDateTimePosType.Top_Right)
            {
                return tsUpperRight;
            }
            else if (position == Multimedia.Camera.ImprintDateTimePosType.Top_Left)
            {
                return tsUpperLeft;
            }
            else
            {
                return tsDisabled;
            }
        }

        /// <summary>
        /// Parses boolean values into the position of a timestamp.
        /// </summary>
        /// <param name="check">An array of booleans representing a position of a text
        /// caption. Each index of the array represents which checkbox in the
        /// SelectArea control is selected.  True indicates and index in the array
        /// corresponds to the selected area in the timestamp group control, 
        /// False otherwise.</param>
        /// <returns>An integer value representing the location of the text caption.
        /// </returns>
        private Multimedia.Camera.ImprintCaptionPosType ParseCaptionPosition(bool[] check)
        {
            // A null array yields NotSet, the same as an array with no checked cell.
            if (null != check)
            {
                // Indexes are tested in ascending order and the first true one wins, so an array
                // with both 1 and 7 set yields Bottom. Index 0 gives Bottom_Left, 1 Bottom, 2
                // Bottom_Right, 4 Left_Bottom, 6 Top_Left, 7 Top and 8 Top_Right. The Length tests
                // let a shorter array through without indexing past its end.
                if ((check.Length >= 1) && check[0])
                {
                    return Multimedia.Camera.ImprintCaptionPosType.Bottom_Left;
                }
                else if ((check.Length >= 2) && check[1])
                {
                    return Multimedia.Camera.ImprintCaptionPosType.Bottom;
                }
                else if ((check.Length >= 3) && check[2])
                {
                    return Multimedia.Camera.ImprintCaptionPosType.Bottom_Right;
                }
                else if ((check.Length >= 5) && check[4])
                {
                    return Multimedia.Camera.ImprintCaptionPosType.Left_Bottom;
                }
                else if ((check.Length >= 7) && check[6])
                {
                    return Multimedia.Camera.ImprintCaptionPosType.Top_Left;
                }
                else if ((check.Length >= 8) && check[7])
                {
                    return Multimedia.Camera.ImprintCaptionPosType.Top;
                }
                else if ((check.Length >= 9) && check[8])
                {
                    return Multimedia.Camera.ImprintCaptionPosType.Top_Right;
                }
                else
                {
                    return Multimedia.Camera.ImprintCaptionPosType.NotSet;
                }
            }
            else
            {
                return Multimedia.Camera.ImprintCaptionPosType.NotSet;
            }
        }

        /// <summary>
        /// Parses a caption position into values to be used to set the checkboxes in a 
        /// SelectArea control representing caption position.
        /// </summary>
        /// <param name="location">An integer</param>
        /// <returns>An array of booleans.  True indicates that an index in the
        /// array corresponds to the area in the SelectArea control representing caption
        /// position that should be selected.</returns>
        private bool[] ParseCaptionPosition(Multimedia.Camera.ImprintCaptionPosType location)
        {
            // Always returns nine entries with at most one true, at the same index that
            // ParseCaptionPosition(bool[]) reads back. For example, Top sets index 7 and converts
            // back to Top, while NotSet or any unmapped value leaves every entry false.
            bool[] check = new bool[9];

            if (location == Multimedia.Camera.ImprintCaptionPosType.Bottom_Left)
            {
                check[0] = true;
            }
            else if (location == Multimedia.Camera.ImprintCaptionPosType.Bottom)
            {
                check[1] = true;
            }
            else if (location == Multimedia.Camera.ImprintCaptionPosType.Bottom_Right)
            {
                check[2] = true;
            }
            else if (location == Multimedia.Camera.ImprintCaptionPosType.Left_Bottom)
            {
                check[4] = true;
            }
            else if (location == Multimedia.Camera.ImprintCaptionPosType.Top_Left)
            {
                check[6] = true;
            }
            else if (location == Multimedia.Camera.ImprintCaptionPosType.Top)
            {
                check[7] = true;
            }
            else if (location == Multimedia.Camera.ImprintCaptionPosType.Top_Right)
            {
                check[8] = true;
            }

            return check;
        }

        /// <summary>
        /// Parses boolean values into the position of a compass.
        /// </summary>
        /// <param name="check">An array of booleans.  True indicates that this index in the
        /// array corresponds to the area in the SelectArea control representing compass
        /// position that should be selected.</param>
        /// <returns>An integer value representing the location of the compass.
        /// 
        /// Mapping as for now:
        /// Right-Bottom = left top
        /// Right-Top = left bottom
        /// Left-Top = right bottom
        /// Left-Bottom = right top
        /// </returns>
        private Intermec.Multimedia.Camera.ImprintCompassPosType ParseCompassPosition(bool[] check)
        {
            if (null != check)
            {
                // Index 0 gives Right_Bottom, 1 Right_Top, 2 Left_Top and 3 Left_Bottom. The first
                // checked index wins, and null or no checked index yields NotSet.
                if ((check.Length >= 1) && check[0])
                {
                    return Multimedia.Camera.ImprintCompassPosType.Right_Bottom;
                }
                else if ((check.Length >= 2) && check[1])
                {
                    return Multimedia.Camera.ImprintCompassPosType.Right_Top;
                }
                else if ((check.Length >= 3) && check[2])
                {
                    return Multimedia.Camera.ImprintCompassPosType.Left_Top;
                }
                else if ((check.Length >= 4) && check[3])
                {
                    return Multimedia.Camera.ImprintCompassPosType.Left_Bottom;
                }
                else
                {
                    return Multimedia.Camera.ImprintCompassPosType.NotSet;
                }
            }
            else
            {
                return Multimedia.Camera.ImprintCompassPosType.NotSet;
            }
        }

        /// <summary>
        /// Parses a compass position into values to be used to set the checkboxes in a 
        /// SelectArea control representing compass position.
        /// </summary>
        /// <param name="location">An integer</param>
        /// <returns>An array of booleans.  True indicates that an index in the
        /// array corresponds to the area in the SelectArea control representing compass
        /// position that should be selected.</returns>
        private bool[] ParseCompassPosition(Multimedia.Camera.ImprintCompassPosType location)
        {
            // Reverse of ParseCompassPosition(bool[]) over four entries. NotSet leaves every entry
            // false, so the selector shows no checked cell.
            bool[] check = new bool[4];

            if (location == Multimedia.Camera.ImprintCompassPosType.Right_Bottom)
            {
                check[0] = true;
            }
            else if (location == Multimedia.Camera.ImprintCompassPosType.Right_Top)
            {
                check[1] = true;
            }
            else if (location == Multimedia.Camera.ImprintCompassPosType.Left_Top)
            {
                check[2] = true;
            }
            else if (location == Multimedia.Camera.ImprintCompassPosType.Left_Bottom)
            {
                check[3] = true;
            }

            return check;
        }

        /// <summary>
        /// Parses an integer that represents the white balance setting of the camera device
        /// into a string.
        /// </summary>
        /// <param name="wb">The current white balance setting from the camera device.
        /// </param>
        /// <returns>A string representation of the white balance setting to be displayed
        /// in the settings form.</returns>
        private string ToString(int wb)
        {
            // Takes the raw CurrentValue and compares it with each preset cast to int. A value
            // matching no preset falls back to Candlelight, whereas ParseWhiteBalance falls back
            // to Daylight.
            if (wb == (int)Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_CANDLELIGHT)
            {
                return wbCandleLight;
            }
            else if (wb == (int)Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_DAYLIGHT)
            {
                return wbDaylight;
            }
            else if (wb == (int)Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_FLUORESCENTLAMPS)
            {
                return wbFluorescentLamps;
            }
            else if (wb == (int)Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_OVERCAST)
            {
                return wbOvercast;
            }
            else if (wb == (int)Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_SHADE)
            {
                return wbShade;
            }
            else if (wb == (int)Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_SUNRISESUNSET)
            {
                return wbSunriseSunset;
            }
            else if (wb == (int)Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.WBP_TUNGSTENBULB)
            {
                return wbTungstenBulb;
            }
            else
            {
                return wbCandleLight;
            }
        }

        /// <summary>
        /// Parses an integer that represents the resolution setting of the camera device
        /// into a string.
        /// </summary>
        /// <param name="resolution">The current white resolution setting from the camera device.
        /// </param>
        /// <returns>A string representation of the resolution setting to be displayed
        /// in the settings form.</returns>
        private string ToString(Multimedia.Camera.ImageResolutionType resolution)
        {
            // Only Highest and Medium have their own names. Every other value, including Lowest,
            // is shown as the lowest entry.
            if (resolution == Multimedia.Camera.ImageResolutionType.Highest)
            {
                return resHighest;
            }
            else if (resolution == Multimedia.Camera.ImageResolutionType.Medium)
            {
                return resMedium;
            }
            else
            {
                return resLowest;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Handles the Load event on the CameraSettingsForm form.  Updates
        /// settings on the form.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void CameraSettingsForm_Load(object sender, EventArgs e)
        {
            // The storage fields are filled from the camera, overwriting the designer's default
            // directory and file name as well as anything set earlier through ProposedDirectory or
            // ProposedFileName.
            textBoxImageLocation.Text = CameraObject.SnapshotFile.Directory;

            textBoxImageFileName.Text = CameraObject.SnapshotFile.Filename;

            // Only BMP and JPEG select an entry. Any other format leaves the combo without a
            // selection, which SettingsChanged then never reports as a format change.
            switch (CameraObject.SnapshotFile.ImageFormatType)
            {
                case Multimedia.Camera.ImageType.BMP:
                    comboBoxFileFormat.SelectedIndex = 0;
                    break;

                case Multimedia.Camera.ImageType.JPEG:
                    comboBoxFileFormat.SelectedIndex = 1;
                    break;
            }

            // Assigning a value outside the control's Minimum to Maximum range makes NumericUpDown
            // throw ArgumentOutOfRangeException, so the camera's quality must lie within that
            // range.
            numericUpDownCompressionQuality.Value = CameraObject.SnapshotFile.JPGQuality;

            // The enabled state is set explicitly because assigning the current SelectedIndex
            // again raises no SelectedIndexChanged. Without this, the handler alone might never
            // run. Any format other than BMP leaves quality editable.
            if (CameraObject.SnapshotFile.ImageFormatType == Intermec.Multimedia.Camera.ImageType.BMP)
            {
                numericUpDownCompressionQuality.Enabled = false;
            }
            else
            {
                numericUpDownCompressionQuality.Enabled = true;
            }

            // The general and imprint settings load after storage. LoadImprintSettings may already
            // write NotSet to the camera's compass position at this point.
            LoadGeneralSettings();
            LoadImprintSettings();

            // Make the first tab topmost
            tabControlSettings.SelectedIndex = 0;
        }

        /// <summary>
        /// Handles the Closing event on the CameraSettingsForm form.  Updates
        /// settings if the values on the page have changed and saving changes
        /// is selected.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void CameraSettingsForm_Closing(object sender, CancelEventArgs e)
        {
            // When no setting differs, the close goes ahead with no prompt and no writes, whatever
            // the DialogResult is.
            if (SettingsChanged())
            {
                // A Cancel result, for example from the Escape key, asks whether to save. Yes
                // turns it into OK and falls into the save block, while No keeps Cancel and
                // nothing is written. Abort from the discard menu passes neither test and also
                // closes without saving.
                if (DialogResult == DialogResult.Cancel)
                {
                    DialogResult result = MessageBox.Show(Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_MessageBox_SaveChanges"),
                                                          Intermec.Components.Shared.ResourceHelper.GetResourceString("CameraSettingsForm_MessageBox_Confirmation"),
                                                          MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                    if (result == DialogResult.Yes)
                    {
                        DialogResult = DialogResult.OK;
                    }
                }

                if (DialogResult == DialogResult.OK)
                {
                    // Validation runs only on the save path, after any change from Cancel to OK.
                    // With several subscribers, the delegate call returns the last subscriber's
                    // result. Only a boxed false cancels the close; null or any other result lets
                    // saving continue.
                    if (_validate != null)
                    {
                        object response = _validate();

                        if (response is bool && !(bool)response)
                        {
                            e.Cancel = true;

                            return;
                        }
                    }

                    //
                    // Tab 2, Storage
                    //
                    if (CameraObject.SnapshotFile.Directory != textBoxImageLocation.Text ||
                        CameraObject.SnapshotFile.Filename != textBoxImageFileName.Text ||
                        (comboBoxFileFormat.SelectedIndex == 0 && CameraObject.SnapshotFile.ImageFormatType != Intermec.Multimedia.Camera.ImageType.BMP) ||
                        (comboBoxFileFormat.SelectedIndex == 1 && CameraObject.SnapshotFile.ImageFormatType != Intermec.Multimedia.Camera.ImageType.JPEG))
                    {
                        //
                        // This section of code is suppose to fix "mistakes" made in the directory text box.
                        //
                        // When the directory is empty this fix it to be the root directory of the device.
                        //
                        if (textBoxImageLocation.Text.Length == 0)
                        {
                            // An empty directory is replaced by a single backslash, and it is
                            // written back into the text box as well, so the box shows the value
                            // that was applied.
                            textBoxImageLocation.Text = "\\";
                        }
                        
                        // Directory, file name and format are written together whenever any of
                        // them differs. The directory goes through TrySetAndCreateDirectory, and
                        // the file name and format are assigned after it regardless.
                        CameraObject.SnapshotFile.TrySetAndCreateDirectory (textBoxImageLocation.Text);
                        CameraObject.SnapshotFile.Filename = textBoxImageFileName.Text;
                        // The format comes from the combo index plus one, so index 0 casts to
                        // value 1 and index 1 to value 2. This agrees with the BMP and JPEG checks
                        // above only while ImageType's numbering stays one above the combo
                        // indexes.
                        CameraObject.SnapshotFile.ImageFormatType = (Intermec.Multimedia.Camera.ImageType)(comboBoxFileFormat.SelectedIndex + 1);
                    }

                    // Quality
                    if (CameraObject.SnapshotFile.JPGQuality != (int)numericUpDownCompressionQuality.Value)
                    {
                        // Quality is written whenever it differs, even when BMP is selected and
                        // the spinner is disabled.
                        CameraObject.SnapshotFile.JPGQuality = (int)numericUpDownCompressionQuality.Value;
                    }

                    //
                    // Tab1, General
                    //

                    // Flash
                    if (CameraObject.Features.Flash.Available)
                    {
                        // "On" and "Off" set CurrentValue to MaxValue or MinValue and turn auto
                        // off. "Auto" only switches auto on when it is off and leaves CurrentValue
                        // as it is.
                        if (cmbFlash.SelectedItem.ToString() == flashOn)
                        {
                            CameraObject.Features.Flash.CurrentValue = CameraObject.Features.Flash.MaxValue;
                            CameraObject.Features.Flash.Auto = false;
                        }
                        else if (cmbFlash.SelectedItem.ToString() == flashOff)
                        {
                            CameraObject.Features.Flash.CurrentValue = CameraObject.Features.Flash.MinValue;
                            CameraObject.Features.Flash.Auto = false;
                        }
                        else if (cmbFlash.SelectedItem.ToString() == flashAuto && !CameraObject.Features.Flash.Auto)
                        {
                            CameraObject.Features.Flash.Auto = true;
                        }
                    }

                    // White Balance
                    if (CameraObject.Features.WhiteBalance.Available)
                    {
                        // Auto is switched on only when it is off. A named preset is written
                        // through PresetValue, compared directly against the parsed enum, whereas
                        // SettingsChanged compared CurrentValue as an int.
                        if (cmbWhiteBalance.SelectedItem.ToString() == wbAuto)
                        {
                            if (!CameraObject.Features.WhiteBalance.Auto)
                            {
                                CameraObject.Features.WhiteBalance.Auto = true;
                            }
                        }
                        else if (CameraObject.Features.WhiteBalance.PresetValue != ParseWhiteBalance(cmbWhiteBalance.SelectedItem.ToString()))
                        {
                            CameraObject.Features.WhiteBalance.PresetValue = ParseWhiteBalance(cmbWhiteBalance.SelectedItem.ToString());
                        }
                    }

                    // Motion detection is copied from the checkbox only when it differs, even
                    // though the checkbox is hidden.
                    if (CameraObject.MotionDetection.Enabled != cbMotionDetect.Checked)
                    {
                        CameraObject.MotionDetection.Enabled = cbMotionDetect.Checked;
                    }

                    // Timestamp and resolution are written whenever a selection exists, without
                    // first checking whether they changed.
                    if (cmbTimestampLocation.SelectedItem != null)
                    {
                        CameraObject.ImprintDateTimePos = ParseTimestampLocation(cmbTimestampLocation.SelectedItem.ToString());
                    }

                    if (cmbResolution.SelectedItem != null)
                    {
                        CameraObject.SnapshotFile.ImageResolution = ParseResolution(cmbResolution.SelectedItem.ToString());
                    }

                    //
                    // Tab 3, Imprint
                    //
                    if (CameraObject.ImprintCaptionString != textBoxCaption.Text)
                    {
                        // Caption text is written as typed, which the designer caps at 60
                        // characters.
                        CameraObject.ImprintCaptionString = textBoxCaption.Text;
                    }

                    // The caption position is parsed once for the comparison and again for the
                    // assignment. Both calls read the same selector state and so give the same
                    // value.
                    if (CameraObject.ImprintCaptionPos != ParseCaptionPosition(selectCaptionPosition.CheckedAreas))
                    {
                        CameraObject.ImprintCaptionPos = ParseCaptionPosition(selectCaptionPosition.CheckedAreas);
                    }

                    if (CameraObject.ImprintCompassPos != ParseCompassPosition(selectCompassPosition.CheckedAreas))
                    {
                        // The compass position comes from the selector even when it was hidden in
                        // Load for lack of compass hardware.
                        CameraObject.ImprintCompassPos = ParseCompassPosition(selectCompassPosition.CheckedAreas);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the KeyDown event on the CameraSettingsForm form.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void CameraSettingsForm_KeyDown(object sender, KeyEventArgs e)
        {
            // The designer turns on KeyPreview, so the form sees Escape before the focused control
            // does. Setting DialogResult ends the modal dialog, and the Closing handler then asks
            // about saving if anything changed.
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    e.Handled = true;
                    DialogResult = DialogResult.Cancel;
                    break;
            }
        }

        /// <summary>
        /// Handles the Click event on the menuItemDiscardAndExit menu.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void menuItemDiscardAndExit_Click(object sender, EventArgs e)
        {
            // Abort matches neither Cancel nor OK in the Closing handler, so the form closes
            // without a prompt and without saving.
            DialogResult = DialogResult.Abort;
        }

        /// <summary>
        /// Handles the Click event on the menuItemSaveAndExit menu.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void menuItemSaveAndExit_Click(object sender, EventArgs e)
        {
            // OK makes the Closing handler validate and then save every changed setting. If
            // Validate returns false, the form stays open.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event on comboBoxFileFormat.
        /// Method deactivates/activates the compression quality depending on the file format.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void comboBoxFileFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // BMP = 0, JPEG = 1
            if (comboBoxFileFormat.SelectedIndex == 0)
            {
                // Only index 0 (BMP) disables the quality spinner. Any other index, including -1
                // when nothing is selected, enables it.
                numericUpDownCompressionQuality.Enabled = false;
            }
            else
            {
                numericUpDownCompressionQuality.Enabled = true;
            }
        }

        /// <summary>
        /// Prevents the user from entering alphabetic values in the compression quality
        /// numeric updown box.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void genericUpDown_KeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key is swallowed in the quality spinner.
            if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Prevents the user from entering alphabetic values in the compression quality
        /// numeric updown box.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void genericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Every non-control character is swallowed, digits as well as letters, and so is the
            // control character 0x08. Other control characters pass through this test.
            if ((Char.IsControl(e.KeyChar) == false) || (e.KeyChar == 0x08))
            {
                e.Handled = true;
            }

            // Codes 22 and 24 lie in the control range that the first test lets through, so they
            // need their own check to be swallowed too.
            if (e.KeyChar == 22 || e.KeyChar == 24)
            {
                e.Handled = true;
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Stays null in the shown designer code, so Dispose skips it and disposes only through the
        /// base class.
        /// </summary>
        private IContainer components = null;
        private MainMenu mainMenu1;
        private MenuItem menuItemOptions;
        private MenuItem menuItemDiscardAndExit;
        private MenuItem menuItemSaveAndExit;
        private TabControl tabControlSettings;
        private TabPage tabPageGeneral;
        private TabPage tabPageStorage;
        private Label labelCompressionQuality;
        /// <summary>
        /// The designer sets its increment to 5 and hooks both key handlers to it. KeyDown drops
        /// Delete and KeyPress drops typed characters.
        /// </summary>
        private NumericUpDown numericUpDownCompressionQuality;
        private ComboBox comboBoxFileFormat;
        private Label labelFileFormat;
        private TextBox textBoxImageFileName;
        private TextBox textBoxImageLocation;
        private Label labelImageFileName;
        private Label labelImageLocation;
        private ComboBox cmbFlash;
        private Label lblFlash;
        private ComboBox cmbWhiteBalance;
        private Label lblWhiteBalance;
        /// <summary>
        /// The designer sets Visible to false, yet the checkbox's state is still loaded, compared
        /// and saved.
        /// </summary>
        private CheckBox cbMotionDetect;
        private ComboBox cmbTimestampLocation;
        private Label lblDateTimeImprint;
        private ComboBox cmbResolution;
        private Label lblResolution;
        private TabPage tabPageImprint;
        /// <summary>
        /// MaxLength 60 caps the caption that is written to ImprintCaptionString.
        /// </summary>
        private TextBox textBoxCaption;
        private Label lblCaption;
        private Label lblCaptionPosition;
        /// <summary>
        /// Nine-area selector for the caption position. InitializeControls disables cells 3 and 5.
        /// </summary>
        private Intermec.Components.UI.SelectArea selectCaptionPosition;
        private Label lblCompassPosition;
        /// <summary>
        /// Four-area selector for the compass position, hidden together with its label when the
        /// hardware has no compass.
        /// </summary>
        private Intermec.Components.UI.SelectArea selectCompassPosition;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are disposed, and only when called from Dispose rather than
            // from a finalizer. The base class then releases the form itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.menuItemOptions = new MenuItem();
            this.menuItemDiscardAndExit = new MenuItem();
            this.menuItemSaveAndExit = new MenuItem();
            this.tabControlSettings = new TabControl();
            this.tabPageGeneral = new TabPage();
            this.cmbResolution = new ComboBox();
            this.lblResolution = new Label();
            this.cmbTimestampLocation = new ComboBox();
            this.lblDateTimeImprint = new Label();
            this.cbMotionDetect = new CheckBox();
            this.cmbWhiteBalance = new ComboBox();
            this.lblWhiteBalance = new Label();
            this.cmbFlash = new ComboBox();
            this.lblFlash = new Label();
            this.tabPageImprint = new TabPage();
            this.lblCaptionPosition = new Label();
            this.textBoxCaption = new TextBox();
            this.lblCaption = new Label();
            this.selectCaptionPosition = new Intermec.Components.UI.SelectArea();
            this.tabPageStorage = new TabPage();
            this.labelCompressionQuality = new Label();
            this.numericUpDownCompressionQuality = new NumericUpDown();
            this.comboBoxFileFormat = new ComboBox();
            this.labelFileFormat = new Label();
            this.textBoxImageFileName = new TextBox();
            this.textBoxImageLocation = new TextBox();
            this.labelImageFileName = new Label();
            this.labelImageLocation = new Label();
            this.lblCompassPosition = new Label();
            this.selectCompassPosition = new Intermec.Components.UI.SelectArea();
            this.tabControlSettings.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.tabPageImprint.SuspendLayout();
            this.tabPageStorage.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOptions);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.MenuItems.Add(this.menuItemDiscardAndExit);
            this.menuItemOptions.MenuItems.Add(this.menuItemSaveAndExit);
            this.menuItemOptions.Text = "Options";
            // 
            // menuItemDiscardAndExit
            // 
            this.menuItemDiscardAndExit.Text = "Discard Changes and Exit";
            this.menuItemDiscardAndExit.Click += new EventHandler(this.menuItemDiscardAndExit_Click);
            // 
            // menuItemSaveAndExit
            // 
            this.menuItemSaveAndExit.Text = "Save Changes and Exit";
            this.menuItemSaveAndExit.Click += new EventHandler(this.menuItemSaveAndExit_Click);
            // 
            // tabControlSettings
            // 
            this.tabControlSettings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControlSettings.Controls.Add(this.tabPageGeneral);
            this.tabControlSettings.Controls.Add(this.tabPageImprint);
            this.tabControlSettings.Controls.Add(this.tabPageStorage);
            this.tabControlSettings.Dock = DockStyle.None;
            this.tabControlSettings.Location = new Point(0, 0);
            this.tabControlSettings.Name = "tabControlSettings";
            this.tabControlSettings.SelectedIndex = 0;
            this.tabControlSettings.Size = new Size(240, 268);
            this.tabControlSettings.TabIndex = 0;
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.AutoScroll = true;
            this.tabPageGeneral.BackColor = Color.White;
            this.tabPageGeneral.Controls.Add(this.cmbResolution);
            this.tabPageGeneral.Controls.Add(this.lblResolution);
            this.tabPageGeneral.Controls.Add(this.cmbTimestampLocation);
            this.tabPageGeneral.Controls.Add(this.lblDateTimeImprint);
            this.tabPageGeneral.Controls.Add(this.cbMotionDetect);
            this.tabPageGeneral.Controls.Add(this.cmbWhiteBalance);
            this.tabPageGeneral.Controls.Add(this.lblWhiteBalance);
            this.tabPageGeneral.Controls.Add(this.cmbFlash);
            this.tabPageGeneral.Controls.Add(this.lblFlash);
            this.tabPageGeneral.Location = new Point(0, 0);
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.Size = new Size(240, 245);
            this.tabPageGeneral.Text = "General";
            // 
            // cmbResolution
            // 
            this.cmbResolution.Anchor = AnchorStyles.Top;
            this.cmbResolution.Location = new Point(136, 88);
            this.cmbResolution.Name = "cmbResolution";
            this.cmbResolution.Size = new Size(100, 22);
            this.cmbResolution.TabIndex = 13;
            // 
            // lblResolution
            // 
            this.lblResolution.Anchor = AnchorStyles.Top;
            this.lblResolution.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblResolution.Location = new Point(3, 88);
            this.lblResolution.Name = "lblResolution";
            this.lblResolution.Size = new Size(110, 20);
            this.lblResolution.Text = "Resolution";
            // 
            // cmbTimestampLocation
            // 
            this.cmbTimestampLocation.Anchor = AnchorStyles.Top;
            this.cmbTimestampLocation.Location = new Point(136, 60);
            this.cmbTimestampLocation.Name = "cmbTimestampLocation";
            this.cmbTimestampLocation.Size = new Size(100, 22);
            this.cmbTimestampLocation.TabIndex = 8;
            // 
            // lblDateTimeImprint
            // 
            this.lblDateTimeImprint.Anchor = AnchorStyles.Top;
            this.lblDateTimeImprint.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblDateTimeImprint.Location = new Point(3, 60);
            this.lblDateTimeImprint.Name = "lblDateTimeImprint";
            this.lblDateTimeImprint.Size = new Size(134, 20);
            this.lblDateTimeImprint.Text = "Timestamp Location";
            // 
            // cbMotionDetect
            // 
            this.cbMotionDetect.Anchor = AnchorStyles.Top;
            this.cbMotionDetect.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.cbMotionDetect.Location = new Point(3, 116);
            this.cbMotionDetect.Name = "cbMotionDetect";
            this.cbMotionDetect.Size = new Size(134, 20);
            this.cbMotionDetect.TabIndex = 1;
            this.cbMotionDetect.Text = "Motion Detection";
            this.cbMotionDetect.Visible = false;
            // 
            // cmbWhiteBalance
            // 
            this.cmbWhiteBalance.Anchor = AnchorStyles.Top;
            this.cmbWhiteBalance.Location = new Point(136, 32);
            this.cmbWhiteBalance.Name = "cmbWhiteBalance";
            this.cmbWhiteBalance.Size = new Size(100, 22);
            this.cmbWhiteBalance.TabIndex = 4;
            // 
            // lblWhiteBalance
            // 
            this.lblWhiteBalance.Anchor = AnchorStyles.Top;
            this.lblWhiteBalance.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblWhiteBalance.Location = new Point(3, 32);
            this.lblWhiteBalance.Name = "lblWhiteBalance";
            this.lblWhiteBalance.Size = new Size(110, 20);
            this.lblWhiteBalance.Text = "White Balance";
            // 
            // cmbFlash
            // 
            this.cmbFlash.Anchor = AnchorStyles.Top;
            this.cmbFlash.Location = new Point(136, 4);
            this.cmbFlash.Name = "cmbFlash";
            this.cmbFlash.Size = new Size(100, 22);
            this.cmbFlash.TabIndex = 1;
            // 
            // lblFlash
            // 
            this.lblFlash.Anchor = AnchorStyles.Top;
            this.lblFlash.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblFlash.Location = new Point(3, 6);
            this.lblFlash.Name = "lblFlash";
            this.lblFlash.Size = new Size(67, 20);
            this.lblFlash.Text = "Flash";
            // 
            // tabPageImprint
            // 
            this.tabPageImprint.Controls.Add(this.lblCompassPosition);
            this.tabPageImprint.Controls.Add(this.selectCompassPosition);
            this.tabPageImprint.Controls.Add(this.lblCaptionPosition);
            this.tabPageImprint.Controls.Add(this.textBoxCaption);
            this.tabPageImprint.Controls.Add(this.lblCaption);
            this.tabPageImprint.Controls.Add(this.selectCaptionPosition);
            this.tabPageImprint.Location = new Point(0, 0);
            this.tabPageImprint.Name = "tabPageImprint";
            this.tabPageImprint.Size = new Size(240, 245);
            this.tabPageImprint.Text = "Imprint";
            // 
            // lblCaptionPosition
            // 
            this.lblCaptionPosition.Anchor = AnchorStyles.Top;
            this.lblCaptionPosition.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblCaptionPosition.Location = new Point(7, 59);
            this.lblCaptionPosition.Name = "lblCaptionPosition";
            this.lblCaptionPosition.Size = new Size(110, 20);
            this.lblCaptionPosition.Text = "Caption Position";
            // 
            // textBoxCaption
            // 
            this.textBoxCaption.Anchor = AnchorStyles.Top;
            this.textBoxCaption.Location = new Point(68, 5);
            this.textBoxCaption.Name = "textBoxCaption";
            this.textBoxCaption.Size = new Size(165, 21);
            this.textBoxCaption.TabIndex = 2;
            this.textBoxCaption.MaxLength = 60;
            // 
            // lblCaption
            // 
            this.lblCaption.Anchor = AnchorStyles.Top;
            this.lblCaption.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblCaption.Location = new Point(7, 5);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new Size(55, 20);
            this.lblCaption.Text = "Caption";
            // 
            // selectCaptionPosition
            // 
            this.selectCaptionPosition.Anchor = AnchorStyles.Top;
            this.selectCaptionPosition.AreaCount = 9;
            this.selectCaptionPosition.Location = new Point(154, 32);
            this.selectCaptionPosition.Name = "selectCaptionPosition";
            this.selectCaptionPosition.Size = new Size(80, 75);
            this.selectCaptionPosition.TabIndex = 4;
            // 
            // tabPageStorage
            // 
            this.tabPageStorage.AutoScroll = true;
            this.tabPageStorage.Controls.Add(this.labelCompressionQuality);
            this.tabPageStorage.Controls.Add(this.numericUpDownCompressionQuality);
            this.tabPageStorage.Controls.Add(this.comboBoxFileFormat);
            this.tabPageStorage.Controls.Add(this.labelFileFormat);
            this.tabPageStorage.Controls.Add(this.textBoxImageFileName);
            this.tabPageStorage.Controls.Add(this.textBoxImageLocation);
            this.tabPageStorage.Controls.Add(this.labelImageFileName);
            this.tabPageStorage.Controls.Add(this.labelImageLocation);
            this.tabPageStorage.Location = new Point(0, 0);
            this.tabPageStorage.Name = "tabPageStorage";
            this.tabPageStorage.Size = new Size(240, 245);
            this.tabPageStorage.Text = "Storage";
            // 
            // labelCompressionQuality
            // 
            this.labelCompressionQuality.Anchor = AnchorStyles.Top;
            this.labelCompressionQuality.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.labelCompressionQuality.ForeColor = Color.Black;
            this.labelCompressionQuality.Location = new Point(7, 121);
            this.labelCompressionQuality.Name = "labelCompressionQuality";
            this.labelCompressionQuality.Size = new Size(140, 22);
            this.labelCompressionQuality.Text = "Compression Quality";
            // 
            // numericUpDownCompressionQuality
            // 
            this.numericUpDownCompressionQuality.Anchor = AnchorStyles.Top;
            this.numericUpDownCompressionQuality.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            this.numericUpDownCompressionQuality.Location = new Point(153, 119);
            this.numericUpDownCompressionQuality.Name = "numericUpDownCompressionQuality";
            this.numericUpDownCompressionQuality.Size = new Size(80, 22);
            this.numericUpDownCompressionQuality.TabIndex = 3;
            this.numericUpDownCompressionQuality.KeyPress += new KeyPressEventHandler(this.genericUpDown_KeyPress);
            this.numericUpDownCompressionQuality.KeyDown += new KeyEventHandler(this.genericUpDown_KeyDown);
            // 
            // comboBoxFileFormat
            // 
            this.comboBoxFileFormat.Anchor = AnchorStyles.Top;
            this.comboBoxFileFormat.Location = new Point(153, 91);
            this.comboBoxFileFormat.Name = "comboBoxFileFormat";
            this.comboBoxFileFormat.Size = new Size(80, 22);
            this.comboBoxFileFormat.TabIndex = 2;
            this.comboBoxFileFormat.SelectedIndexChanged += new EventHandler(this.comboBoxFileFormat_SelectedIndexChanged);
            // 
            // labelFileFormat
            // 
            this.labelFileFormat.Anchor = AnchorStyles.Top;
            this.labelFileFormat.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.labelFileFormat.ForeColor = Color.Black;
            this.labelFileFormat.Location = new Point(7, 93);
            this.labelFileFormat.Name = "labelFileFormat";
            this.labelFileFormat.Size = new Size(140, 22);
            this.labelFileFormat.Text = "File Format";
            // 
            // textBoxImageFileName
            // 
            this.textBoxImageFileName.Anchor = AnchorStyles.Top;
            this.textBoxImageFileName.Location = new Point(8, 64);
            this.textBoxImageFileName.Name = "textBoxImageFileName";
            this.textBoxImageFileName.Size = new Size(225, 21);
            this.textBoxImageFileName.TabIndex = 1;
            this.textBoxImageFileName.Text = "Snapshot_$(num)";
            // 
            // textBoxImageLocation
            // 
            this.textBoxImageLocation.Anchor = AnchorStyles.Top;
            this.textBoxImageLocation.Location = new Point(7, 22);
            this.textBoxImageLocation.Name = "textBoxImageLocation";
            this.textBoxImageLocation.Size = new Size(225, 21);
            this.textBoxImageLocation.TabIndex = 0;
            this.textBoxImageLocation.Text = "\\My Documents\\Snapshots";
            // 
            // labelImageFileName
            // 
            this.labelImageFileName.Anchor = AnchorStyles.Top;
            this.labelImageFileName.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.labelImageFileName.ForeColor = Color.Black;
            this.labelImageFileName.Location = new Point(7, 48);
            this.labelImageFileName.Name = "labelImageFileName";
            this.labelImageFileName.Size = new Size(226, 20);
            this.labelImageFileName.Text = "Image File Name";
            // 
            // labelImageLocation
            // 
            this.labelImageLocation.Anchor = AnchorStyles.Top;
            this.labelImageLocation.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.labelImageLocation.ForeColor = Color.Black;
            this.labelImageLocation.Location = new Point(7, 5);
            this.labelImageLocation.Name = "labelImageLocation";
            this.labelImageLocation.Size = new Size(226, 20);
            this.labelImageLocation.Text = "Image Location";
            // 
            // lblCompassPosition
            // 
            this.lblCompassPosition.Anchor = AnchorStyles.Top;
            this.lblCompassPosition.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblCompassPosition.Location = new Point(7, 125);
            this.lblCompassPosition.Name = "lblCompassPosition";
            this.lblCompassPosition.Size = new Size(121, 20);
            this.lblCompassPosition.Text = "Compass Position";
            // 
            // selectCompassPosition
            // 
            this.selectCompassPosition.Anchor = AnchorStyles.Top;
            this.selectCompassPosition.AreaCount = 4;
            this.selectCompassPosition.Location = new Point(154, 113);
            this.selectCompassPosition.Name = "selectCompassPosition";
            this.selectCompassPosition.Size = new Size(80, 45);
            this.selectCompassPosition.TabIndex = 6;
            // 
            // CameraSettingsForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.tabControlSettings);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "CameraSettingsForm";
            this.Text = "Settings - Camera";
            this.Load += new EventHandler(this.CameraSettingsForm_Load);
            this.Closing += new CancelEventHandler(this.CameraSettingsForm_Closing);
            this.KeyDown += new KeyEventHandler(this.CameraSettingsForm_KeyDown);
            this.tabControlSettings.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageImprint.ResumeLayout(false);
            this.tabPageStorage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
