using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;

using Microsoft.Win32;

namespace AlleTix
{
	//
	// Class settings
	//
	[Serializable]
	public class DocumentCaptureSettings : IXmlSerializable
	{

		// Private data members.
		
		// These represent the setting groupings.
		private Settings.General                    general;
		private Settings.Conditioning               conditioning;
		private Settings.Storage                    storage;
		private Settings.Advanced                   advanced;
		private Settings.AllowChanges               allowChanges;
		
		private bool                                allowGallery = true;
        
		private static Intermec.DataCollection.DocumentCapture.ButtonActionType
                                                    triggerAction = Intermec.DataCollection.DocumentCapture.ButtonActionType.DisplayImage;
		private static bool                         supportsEnableLocation = true;
		private static bool                         supportsSnapshot = true;
		private static String                       defaultDocumentPath = "\\My Documents\\MDI\\";

        private static readonly Version             minColorImageDCEVersion = new Version(1, 6, 0, 155);
        private static readonly Version             minAutoTorchDCEVersion = new Version(1, 7, 0, 312);

        private static Version                      dceDriverVersion = null;

		// Properties
		public Settings.General General { get { return general; } }
		public Settings.Conditioning Conditioning { get { return conditioning; } }
		public Settings.Storage Storage { get { return storage; } }
		public Settings.Advanced Advanced { get { return advanced; } }
		public Settings.AllowChanges AllowEdit { get { return allowChanges; } 
            set { allowChanges = value; } }

		public bool AllowGallery { get { return allowGallery; } set { allowGallery = value; } }
		
		public static string DefaultDocumentPath { get { return defaultDocumentPath; } }
        /// <summary>
        /// Camera support is stored as the trigger action, not as a separate flag: true selects
        /// DisplayImage and false selects SingleImage, so setting TriggerAction also changes this
        /// value.
        /// </summary>
        public static bool CameraSupported
        {
            get
            {
                return triggerAction == Intermec.DataCollection.DocumentCapture.ButtonActionType.DisplayImage;
            }
            set
            {
                if (value)
                {
                    triggerAction = Intermec.DataCollection.DocumentCapture.ButtonActionType.DisplayImage;
                }
                else
                {
                    triggerAction = Intermec.DataCollection.DocumentCapture.ButtonActionType.SingleImage;
                }
            }
        }

        public static Version DCEDriversVersion
        {
            get
            {
                // The registry is read once and the result is cached for the life of the process,
                // including the 0.0 fallback.
                if (dceDriverVersion == null)
                {
                    RegistryKey k = Registry.LocalMachine.OpenSubKey(@"Software\Intermec\Version");
                    Object vO = null;
                    try
                    {
                        // If the key is missing, k is null and this throws; the catch leaves vO
                        // null, so the version becomes 0.0 and both version-gated features report
                        // unsupported.
                        vO = k.GetValue("DCEDrivers");
                        k.Close();
                        k = null;
                    }
                    catch { }
                    
                    if (vO is string)
                    {
                        // A string that Version cannot parse throws here, outside the try, and the
                        // exception reaches the caller.
                        dceDriverVersion = new Version((string)vO);
                    }
                    else
                    {
                        dceDriverVersion = new Version(0, 0);
                    }
                }

                return dceDriverVersion;
            }
        }
        public static bool SupportsColorImages
        {
            get
            {
                return CameraSupported && (DCEDriversVersion >= minColorImageDCEVersion);
            }
        }
        public static bool SupportAutoTorch
        {
            get
            {
                return (CameraSupported && (DCEDriversVersion >= minAutoTorchDCEVersion));
            }
        }

        public static Intermec.DataCollection.DocumentCapture.ButtonActionType TriggerAction
        {
            get { return triggerAction; }
            set { triggerAction = value; }
        }
        public static bool SupportsRecordingLocation
        {
            get { return supportsEnableLocation; }
        }
        public static bool SupportsSnapshot
		{
			get { return supportsSnapshot; }
		}

        private static bool supportsMacro = false;
        public static bool MacroFocusMode_Supported
        {
            get { return supportsMacro; }
        }

        private static bool supportsExtended = false;
        public static bool ExtendedFocusMode_Supported
        {
            get { return supportsExtended; }
        }

        //
        // Default constructor.
        //
        public DocumentCaptureSettings()
        {
            // These are the same group objects the copy constructor builds; the General,
            // Conditioning and AllowChanges groups are all given the same "Document Imaging"
            // argument.
            general        = new Settings.General("Document Imaging");
            conditioning   = new Settings.Conditioning("Document Imaging");
            storage        = new Settings.Storage();
            advanced       = new Settings.Advanced();
            allowChanges   = new Settings.AllowChanges("Document Imaging");
			
			// The CapturedDocumentLocation needs to be initialized with the default captured document path
			// as the default notification in the settings dialog is based on what the value of the
			// CapturedDocumentLocation is to determine whether the limited help applies.  If the app's
			// gallery path is empty/missing, the default document save destination will be used.
			Storage.CapturedDocumentLocation = DefaultDocumentPath;
        }

        //
        // Constructor that copies the settings from the documentCapture object.
        //
        public DocumentCaptureSettings(Intermec.DataCollection.DocumentCapture documentCapture) 
        {
            general         = new Settings.General("Document Imaging");
            conditioning    = new Settings.Conditioning("Document Imaging");
            storage         = new Settings.Storage();
            advanced        = new Settings.Advanced();
            allowChanges    = new Settings.AllowChanges("Document Imaging");
            
            // A null capture object is ignored by CopySettings, so this instance keeps the freshly
            // constructed defaults, with CapturedDocumentLocation left as constructed rather than
            // set to the default path.
            CopySettings(documentCapture);
        }

        /// <summary>
        /// Returns false when documentCapture is null or when any device setter throws; settings
        /// applied before the throw remain on the device.
        /// </summary>
        public bool ApplySettings(Intermec.DataCollection.DocumentCapture documentCapture, IndexSettings indexSettings)
        {
            bool bRes = false;

            if (documentCapture != null)
            {
                string fileNameTemplate = storage.FileNameTemplate;
                string snapshotFileNameTemplate = storage.SnapshotFileNameTemplate;

                if (indexSettings != null)
                {
                    // Macros are expanded into local copies only, so the stored templates keep
                    // their $(fieldN) placeholders and can be re-expanded with new index values on
                    // the next apply.
                    fileNameTemplate = GetFileNameTemplate(fileNameTemplate, indexSettings);
                    snapshotFileNameTemplate = GetFileNameTemplate(snapshotFileNameTemplate, indexSettings);
                }
                
                try
                {
                    documentCapture.FocusCheck              = General.MovementCheck;
                    documentCapture.ImageAreaCaptureRatio   = General.ImageAreaCaptureRatio;
                    documentCapture.OutputCompression       = General.OutputCompression;
                    documentCapture.SetColorModeEx(General.ColorMode);
                    documentCapture.OutputCompressionQuality = General.OutputCompressionQuality;

                    documentCapture.SetEnableLocation(General.EnableLocation);

                    // Focus, torch and flash are applied only in camera mode, that is when the
                    // trigger action is DisplayImage.
                    if (CameraSupported)
                    {
                        documentCapture.FocusMethod             = General.FocusMode;
                        documentCapture.ManualFocusSetting      = General.ManualFocusLevel;
                        // Auto torch is downgraded to Off when the driver is too old for it, and
                        // the downgrade is written back into General, so a later save or dialog
                        // shows Off rather than Auto.
                        if ((General.Torch == Intermec.DataCollection.DocumentCapture.TorchMethodType.Auto) && (!SupportAutoTorch))
                        {
                            General.Torch = Intermec.DataCollection.DocumentCapture.TorchMethodType.Off;
                        }

                        documentCapture.TorchMethod             = General.Torch;
                        documentCapture.FlashMethod             = General.Flash;
                    }

                    // The good-read action is a process-wide wrapper setting and not part of the
                    // capture object, so applying it affects every user of the wrapper.
                    FeaturesDemoComponents.SmartSystemsAPIWrapper.OnGoodRead = General.GoodReadAction;

                    documentCapture.SetTriggerPredefindedMode(General.TriggerMode);

                    documentCapture.ContrastEnhancement             = Conditioning.ContrastEnhancement;
                    documentCapture.TextEnhancement                 = Conditioning.TextEnhancement;
                    documentCapture.PerspectiveCorrection           = Conditioning.PerspectiveCorrection;
                    documentCapture.ImageLightingCorrection         = Conditioning.ImageLightingCorrection;
                    documentCapture.NoiseReduction                  = Conditioning.NoiseReduction;
                    documentCapture.ImageRotation                   = Conditioning.ImageRotation;

                    // Snapshot options are pushed only when the device reports snapshot support;
                    // otherwise the snapshot template below is the only snapshot value sent.
                    if (documentCapture.SupportsSnapshot())
                    {
                        documentCapture.SnapShotContrastEnhancement     = Conditioning.ContrastEnhancement;
                        documentCapture.SnapShotTextEnhancement         = Conditioning.TextEnhancement;
                        documentCapture.SnapShotImageLightingCorrection = Conditioning.ImageLightingCorrection;
                        documentCapture.SnapShotNoiseReduction          = Conditioning.NoiseReduction;
                        // ImageRotation is set a second time here with the same value.
                        documentCapture.ImageRotation                   = Conditioning.ImageRotation;

                        documentCapture.SetSnapshotColorModeEx(General.ColorMode);
                        documentCapture.SnapShotOutputCompression       = General.OutputCompression;
                        documentCapture.SnapShotOutputCompressionQuality = General.OutputCompressionQuality;
                    }

                    documentCapture.CapturedDocumentLocation    = Storage.CapturedDocumentLocation;
                    documentCapture.FileNameTemplate            = fileNameTemplate;
                    documentCapture.FolderMemoryLimit           = Storage.FolderMemoryLimit;
                    documentCapture.SetSnapshotFileNameTemplate (snapshotFileNameTemplate);
                    
                    documentCapture.ColorModeBrightnessThreshold    = Advanced.ColorModeBrightnessThreshold;
                    documentCapture.Brightness                      = Advanced.Brightness;

                    bRes = true;
                }
                catch (Exception ex)
                {
                    // This should never happen because the code doing the value setting is protecting
                    // for out of range values.
                    Intermec.Components.DebugLog.Write(Intermec.Components.DebugLog.LOGLEVEL.LOG_ERROR, ex.ToString());
                    bRes = false;
                }
            }
            
            return bRes;
        }

		//
        // Copy the settings from the given document capture object to the 'this' settings object.
        //
		public void CopySettings(Intermec.DataCollection.DocumentCapture documentCapture)
		{
			if(documentCapture != null)
			{
				General.MovementCheck               = documentCapture.FocusCheck;
                General.ImageAreaCaptureRatio       = documentCapture.ImageAreaCaptureRatio;
                General.OutputCompression           = documentCapture.OutputCompression;

                General.ColorMode                   = documentCapture.GetColorModeEx();
                General.OutputCompressionQuality    = documentCapture.OutputCompressionQuality;
                General.EnableLocation              = documentCapture.GetEnableLocation();

                General.GoodReadAction              = FeaturesDemoComponents.SmartSystemsAPIWrapper.OnGoodRead;
                General.TriggerMode                 = documentCapture.GetTriggerPredefinedMode();

                // Focus settings are copied only when the device supports focus configuration, so
                // an unsupported device leaves the defaults from the constructor in place.
                if (documentCapture.isFocusConfigSupported)
                {
                    General.FocusMode                   = documentCapture.FocusMethod;
                    General.ManualFocusLevel            = documentCapture.ManualFocusSetting;
                }
                if (CameraSupported)
                {
                    General.Torch                       = documentCapture.TorchMethod;
                    General.Flash                       = documentCapture.FlashMethod;
                }

                Conditioning.ContrastEnhancement            = documentCapture.ContrastEnhancement;
                Conditioning.TextEnhancement                = documentCapture.TextEnhancement;
                Conditioning.PerspectiveCorrection          = documentCapture.PerspectiveCorrection;
                Conditioning.ImageLightingCorrection        = documentCapture.ImageLightingCorrection;
                Conditioning.NoiseReduction                 = documentCapture.NoiseReduction;
                Conditioning.ImageRotation                  = documentCapture.ImageRotation;

                Storage.CapturedDocumentLocation            = documentCapture.CapturedDocumentLocation;
                Storage.FileNameTemplate                    = documentCapture.FileNameTemplate;
                Storage.FolderMemoryLimit                   = documentCapture.FolderMemoryLimit;
                Storage.SnapshotFileNameTemplate            = documentCapture.GetSnapshotFileNameTemplate();

                Advanced.Brightness                         = documentCapture.Brightness;
                Advanced.ColorModeBrightnessThreshold       = documentCapture.ColorModeBrightnessThreshold;

                // These statics are shared by every instance and reflect the last device copied
                // from; the Supports* properties return their initial values until a copy has
                // happened.
                supportsEnableLocation                      = documentCapture.SupportsRecordLocation();
                supportsSnapshot                            = documentCapture.SupportsSnapshot();

                supportsMacro                               = documentCapture.isMacroFocusSupported;
                supportsExtended                            = documentCapture.isExtendedFocusSupported;
                
                // Set the snapshot filename field value to the image filename template.  Some of the newer devices with the updated
                // DCE libraries with loading default values fail to have Storage.SnapshotFileNameTemplate set to the snapshot
                // file name setting.
                if (!supportsSnapshot) Storage.SnapshotFileNameTemplate = documentCapture.GetSnapshotFileNameTemplate(); 
            }
		}

        #region IXMLSerializable Members

        public XmlSchema GetSchema()
        {
            return (null);
        }

        public void ReadXml(XmlReader xmlReader)
        {
            try
            {
                // Reading starts only when the reader is positioned on a Settings element; any
                // other position leaves every setting unchanged, and parse errors are swallowed,
                // leaving whatever was read before the error.
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Settings")
                {
                    GetSettings(xmlReader);
                }
            }
            catch { }
        }

        public void WriteXml(XmlWriter writer)
        {
            String nodeValue = String.Empty;
            
            // The Settings tag (top level).
            writer.WriteStartElement("Settings"); //  <Settings>
            // The allowGallery attribute read in GetSettings is not written here, so after a save
            // and reload AllowGallery falls back to its default of true.
            writer.WriteAttributeString("allowChanges", allowChanges.All.ToString());

            // General section.
            writer.WriteStartElement("General"); //    <General>
            writer.WriteAttributeString("allowChanges", allowChanges.General.ToString());

            WriteSetting(writer, "focusCheck", General.MovementCheck.ToString(), allowChanges.MovementCheck);
            WriteSetting(writer, "imageRatio", General.ImageAreaCaptureRatio.ToString(), allowChanges.ImageRatioCheck);
            WriteSetting(writer, "fileFormat", General.OutputCompression.ToString(), allowChanges.FileFormat);
            WriteSetting(writer, "compressionQuality", General.OutputCompressionQuality.ToString(), allowChanges.CompressionQuality);

            // These color modes are written under the names the reader compares ("None" is read back
            // as Grayscale); other color modes use their enum names.
            if (General.ColorMode == Settings.ColorModeEx.Monochrome_Enhanced_TIFF_Quality)
            {
                WriteSetting(writer, "colorConversion", "Monochrome Enhanced TIFF", allowChanges.ImageFormat);
            }
            else if (General.ColorMode == Settings.ColorModeEx.Monochrome_Normal)
            {
                WriteSetting(writer, "colorConversion", "Monochrome", allowChanges.ImageFormat);
            }
            else if (General.ColorMode == Settings.ColorModeEx.Grayscale)
            {
                WriteSetting(writer, "colorConversion", "None", allowChanges.ImageFormat);
            }
            else
            {
                WriteSetting(writer, "colorConversion", General.ColorMode.ToString(), allowChanges.ImageFormat);
            }
            WriteSetting(writer, "onCapture", General.GoodReadAction.ToString(), allowChanges.GoodReadAction);
            WriteSetting(writer, "recordLocation", General.EnableLocation.ToString(), allowChanges.EnableLocation);
            WriteSetting(writer, "triggerMode", General.TriggerMode.ToString(), allowChanges.TriggerMode);

            writer.WriteEndElement();         //     </General>

            // Conditioning section.
            writer.WriteStartElement("Conditioning");       //     <Conditioning>
            writer.WriteAttributeString("allowChanges", allowChanges.Conditioning.ToString());

            // The contrast value is written as display text ("White Text on Black", "Black Text on
            // White", "Photo") that the reader's compares accept.
            if (Conditioning.ContrastEnhancement == Intermec.DataCollection.ImageConditioning.ContrastEnhancementValue.WhiteTextOnBlack)
            {
                nodeValue = "White Text on Black";
            }
            else if (Conditioning.ContrastEnhancement == Intermec.DataCollection.ImageConditioning.ContrastEnhancementValue.contrastEnhancement)
            {
                nodeValue = "Photo";
            }
            else if (Conditioning.ContrastEnhancement == Intermec.DataCollection.ImageConditioning.ContrastEnhancementValue.BlackTextOnWhite)
            {
                nodeValue = "Black Text on White";
            }
            else // None
            {
                nodeValue = "None";
            }
            WriteSetting(writer, "contrastEnhancement", nodeValue, allowChanges.EnableContrastEnhancement);
            WriteSetting(writer, "textEnhancement", Conditioning.TextEnhancement.ToString(), allowChanges.EnableTextEnhancement);
            // Both corrections are written as the bools the reader parses (Auto as True).
            WriteSetting(writer, "perspectiveCorrection", (Conditioning.PerspectiveCorrection != Intermec.DataCollection.DocumentCapture.PerspectiveCorrectionValue.Disable).ToString(), allowChanges.EnablePerspectiveCorrection);
            WriteSetting(writer, "lightingCorrection", (Conditioning.ImageLightingCorrection != Intermec.DataCollection.ImageConditioning.ImageLightingCorrectionValue.Disable).ToString(), allowChanges.EnableAntivignetting);
            WriteSetting(writer, "noiseReduction", Conditioning.NoiseReduction.ToString(), allowChanges.NoiseFilteringValue);
            // The rotation is written in degrees, the form the reader compares.
            if (Conditioning.ImageRotation == Intermec.DataCollection.ImageConditioning.ImageRotationValue.Rotate90)
            {
                nodeValue = "90";
            }
            else if (Conditioning.ImageRotation == Intermec.DataCollection.ImageConditioning.ImageRotationValue.Rotate180)
            {
                nodeValue = "180";
            }
            else if (Conditioning.ImageRotation == Intermec.DataCollection.ImageConditioning.ImageRotationValue.Rotate270)
            {
                nodeValue = "270";
            }
            else // None
            {
                nodeValue = "0";
            }
            WriteSetting(writer, "imageRotation", nodeValue, allowChanges.Rotation);

            writer.WriteEndElement();                       //     </Conditioning>

            // Storage section.
            writer.WriteStartElement("Storage");      //     <Storage>
            writer.WriteAttributeString("allowChanges", allowChanges.Storage.ToString());

            WriteSetting(writer, "folderMemoryLimit", Storage.FolderMemoryLimit.ToString(), allowChanges.MemoryLimit);
            WriteSetting(writer, "capturedDocumentLocation", Storage.CapturedDocumentLocation, allowChanges.CapturedDocumentLocation);
            WriteSetting(writer, "fileNameTemplate", Storage.FileNameTemplate, allowChanges.FileNameTemplate);
            WriteSetting(writer, "snapshotFileNameTemplate", Storage.SnapshotFileNameTemplate, allowChanges.SnapshotFileNameTemplate);

            writer.WriteEndElement();         //     </Storage>

            // Advanced section.
            writer.WriteStartElement("Advanced");     //     <Advanced>
            writer.WriteAttributeString("allowChanges", allowChanges.Advanced.ToString());
            
            // An empty element is always written here and the reader ignores it, so its presence
            // does not depend on any setting.
            writer.WriteStartElement("enableBarcodeDecodingOnExit");     // The Dordavan simple demo app expected this to be here.
            writer.WriteEndElement();

            WriteSetting(writer, "brightness", Advanced.Brightness.ToString(), allowChanges.Brightness);

            // VeryBright and VeryDark are written with a space so they match the reader's "Very
            // Bright" and "Very Dark" compares; the other values are written through ToString.
            if (Advanced.ColorModeBrightnessThreshold == Intermec.DataCollection.ImageConditioning.ColorModeBrightnessThresholdValue.VeryBright)
            {
                WriteSetting(writer, "brightnessThreshold", "Very Bright", allowChanges.BrightnessThreshold);
            }
            else if (Advanced.ColorModeBrightnessThreshold == Intermec.DataCollection.ImageConditioning.ColorModeBrightnessThresholdValue.VeryDark)
            {
                WriteSetting(writer, "brightnessThreshold", "Very Dark", allowChanges.BrightnessThreshold);
            }
            else
            {
                WriteSetting(writer, "brightnessThreshold", Advanced.ColorModeBrightnessThreshold.ToString(), allowChanges.BrightnessThreshold);                    
            }

            writer.WriteEndElement();         //     </Advanced>

            writer.WriteEndElement();   // </Settings>
        }

        /// <summary>
        /// Every leaf setting is written as an element with an allowChanges attribute and a text
        /// value; this is the same shape GetSetting reads back.
        /// </summary>
        private void WriteSetting(XmlWriter writer, string nodeName, string value, bool allowChanges)
        {
            writer.WriteStartElement(nodeName);
            writer.WriteAttributeString("allowChanges", allowChanges.ToString());
            writer.WriteString(value);
            writer.WriteEndElement();
        }

        public void Dispose() { }

        #endregion

        #region Private members

        //
        // Read the <Settings> and all sub-elements.
        //
        private void GetSettings(XmlReader xmlReader)
        {
            // Handle the Settings tag.
            allowChanges.All = GetAllowChangesAttributeValue(xmlReader);
            // The allowGallery attribute is optional and defaults to true when absent or
            // unparsable.
            AllowGallery = GetBoolAttributeValue(xmlReader, "allowGallery", true);
                
            // The loop ends at </Settings>; unknown sections are skipped node by node.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "General")
                    {
                        GetGeneralSettings(xmlReader);
                    }
                    else if (xmlReader.Name == "Conditioning")
                    {
                        GetConditioningSettings(xmlReader);
                    }
                    else if (xmlReader.Name == "Storage")
                    {
                        GetStorageSettings(xmlReader);
                    }
                    else if (xmlReader.Name == "Advanced")
                    {
                        GetAdvancedSettings(xmlReader);
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (xmlReader.Name == "Settings")
                    {
                        break;
                    }
                }
            }
		}

                        
        //
        // Handle the general settings.
        //
        private void GetGeneralSettings(XmlReader xmlReader)
        {
            // Get the value of the allowChange for the General collection.
            allowChanges.General = GetAllowChangesAttributeValue(xmlReader);

            // Every section reader stops at its own end tag, so it must be entered while the
            // reader is on that section's start element.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "focusCheck")
                    {
                        // Read the allowChange value for the focusCheck setting.
                        allowChanges.MovementCheck = GetAllowChangesAttributeValue(xmlReader);

                        // Get the setting value.  This was an enum, so need to do a number of string compares.
                        try
                        {
                            // This reads the element's text node directly; an empty or
                            // self-closing element leaves the value unchanged.
                            xmlReader.Read();

                            if (xmlReader.NodeType == XmlNodeType.Text && xmlReader.Value != null && xmlReader.Value.Length > 0)
                            {
                                if (String.Compare(xmlReader.Value, "OFF", true) == 0)
                                {
                                    General.MovementCheck = Intermec.DataCollection.DocumentCapture.FocusCheckValue.Off;
                                }
                                else if (String.Compare(xmlReader.Value, "MEDIUM", true) == 0)
                                {
                                    General.MovementCheck = Intermec.DataCollection.DocumentCapture.FocusCheckValue.Medium;
                                }
                                else if (String.Compare(xmlReader.Value, "HIGH", true) == 0)
                                {
                                    General.MovementCheck = Intermec.DataCollection.DocumentCapture.FocusCheckValue.High;
                                }
                            }
                        }
                        catch { }
                    }
                    else if (xmlReader.Name == "imageRatio")
                    {
                        Setting setting = GetSetting(xmlReader, typeof(int));
                        
                        allowChanges.ImageRatioCheck = setting.AllowChange;
                        if (!setting.NoValue)
                        {
                            General.ImageAreaCaptureRatio = (int)setting.SettingValue;
                        }
                    }
                    else if (xmlReader.Name == "fileFormat")
                    {
                        // Read the allowChange value for the capture output file format setting.
                        Setting setting = GetSetting(xmlReader, typeof(System.String));
                        
                        allowChanges.FileFormat = setting.AllowChange;

                        // Use a number of string compares to determine the value to set.
                        try
                        {
                            if (!setting.NoValue)
                            {
                                // The format names are accepted case-insensitively, with both the
                                // short and long forms; other text leaves the value as it is.
                                if ((String.Compare(setting.SettingValue.ToString(), "BMP", true) == 0) || (String.Compare(setting.SettingValue.ToString(), "BITMAP", true) == 0))
                                {
                                    General.OutputCompression = Intermec.DataCollection.ImageConditioning.OutputCompressionValue.Bitmap;
                                }
                                else if ((String.Compare(setting.SettingValue.ToString(), "JPEG", true) == 0) || (String.Compare(setting.SettingValue.ToString(), "JPG", true) == 0))
                                {
                                    General.OutputCompression = Intermec.DataCollection.ImageConditioning.OutputCompressionValue.JPEG;
                                }
                                else if ((String.Compare(setting.SettingValue.ToString(), "TIF", true) == 0) || (String.Compare(setting.SettingValue.ToString(), "TIFF", true) == 0))
                                {
                                    General.OutputCompression = Intermec.DataCollection.ImageConditioning.OutputCompressionValue.TIFF;
                                }
                            }
                        }
                        catch { }

                    }
                    else if (xmlReader.Name == "compressionQuality")
                    {
                        Setting setting = GetSetting(xmlReader, typeof(int));
                        
                        allowChanges.CompressionQuality = setting.AllowChange;

                        if (!setting.NoValue)
                        {
                            General.OutputCompressionQuality = (int)setting.SettingValue;
                        }
                    }
                    else if (xmlReader.Name == "colorConversion")
                    {
                        // Read the allowChange value for the color conversion setting.
                        allowChanges.ImageFormat = GetAllowChangesAttributeValue(xmlReader);

                        // Read the data from the color conversion tag.
						// This was an enum, so need to do a number of string compares to make assignment.
                        try
                        {
                            xmlReader.Read();

                            if (xmlReader.NodeType == XmlNodeType.Text && xmlReader.Value != null &&
                                xmlReader.Value.Length > 0)
                            {
                                // "None" maps to Grayscale here; any color mode name the reader
                                // does not list leaves General.ColorMode unchanged.
                                if (String.Compare(xmlReader.Value, "None", true) == 0)
                                {
                                    General.ColorMode = AlleTix.Settings.ColorModeEx.Grayscale;
                                }
                                else if (String.Compare(xmlReader.Value, "Monochrome", true) == 0)
                                {
                                    General.ColorMode = AlleTix.Settings.ColorModeEx.Monochrome_Normal;
                                }
                                else if (String.Compare(xmlReader.Value, "Monochrome Enhanced TIFF", true) == 0)
                                {
                                    General.ColorMode = AlleTix.Settings.ColorModeEx.Monochrome_Enhanced_TIFF_Quality;
                                }
                            }
                        }
                        catch { }
                    }
                    else if (xmlReader.Name == "onCapture")
                    {
                        // Read the allowChange value for the onGoodRead setting.
                        Setting setting = GetSetting(xmlReader, typeof(System.String));
                        allowChanges.GoodReadAction = setting.AllowChange;

						// Based on the value, set the setting to the proper value.
                        if (!setting.NoValue)
                        {
                            // This compares xmlReader.Value, the text node GetSetting left the
                            // reader on, rather than setting.SettingValue; for a text value the
                            // two hold the same string.
                            if (String.Compare(xmlReader.Value, "None", true) == 0)
                            {
                                General.GoodReadAction = FeaturesDemoComponents.GoodReadAction.None;
                            }
                            else if (String.Compare(xmlReader.Value, "Beep", true) == 0)
                            {
                                General.GoodReadAction = FeaturesDemoComponents.GoodReadAction.Beep;
                            }
                            else if (String.Compare(xmlReader.Value, "Vibrate", true) == 0)
                            {
                                General.GoodReadAction = FeaturesDemoComponents.GoodReadAction.Vibrate;
                            }
                        }
                    }
                    else if (xmlReader.Name == "recordLocation")
                    {
						// Read the allowChange value for the enable location setting.
                        Setting setting = GetSetting(xmlReader, typeof(System.Boolean));
                        allowChanges.EnableLocation = setting.AllowChange;

                        if (!setting.NoValue)
                        {
                            General.EnableLocation = (bool)setting.SettingValue;
                        }
                    }
                    else if (xmlReader.Name == "triggerMode")
                    {
                        Setting setting = GetSetting(xmlReader, typeof(System.String));
                        allowChanges.TriggerMode = setting.AllowChange;

                        // The enum name that WriteXml writes; other text leaves the mode as it is.
                        try
                        {
                            if (!setting.NoValue)
                            {
                                General.TriggerMode = (Intermec.DataCollection.DocumentCapture.TriggerPredefinedModeValue)Enum.Parse(typeof(Intermec.DataCollection.DocumentCapture.TriggerPredefinedModeValue), (string)setting.SettingValue, true);
                            }
                        }
                        catch { }
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (xmlReader.Name == "General")
                    {
                        break;
                    }
                }
            }
        }

        //
        // Handle conditioning settings.
        //
        private void GetConditioningSettings(XmlReader xmlReader)
        {
            // Get the value of the allowChange attribute for the Conditioning collection.
            allowChanges.Conditioning = GetAllowChangesAttributeValue(xmlReader);

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "contrastEnhancement")
                    {
                        Setting setting = GetSetting(xmlReader, typeof(System.String));
                        allowChanges.EnableContrastEnhancement = setting.AllowChange;

                        // Get the data for the setting.  This was an enum, so use a number of string compares to
                        // make assignment.
						try
                        {
                            if (!setting.NoValue)
                            {
                                if (String.Compare(setting.SettingValue.ToString(), "None", true) == 0)
                                {
                                    Conditioning.ContrastEnhancement = Intermec.DataCollection.ImageConditioning.ContrastEnhancementValue.None;
                                }
                                else if (String.Compare(setting.SettingValue.ToString(), "Photo", true) == 0)
                                {
                                    // Note that "Photo" is the name used by WM (the DCE API calls it contrastEnhancement).
                                    Conditioning.ContrastEnhancement = Intermec.DataCollection.ImageConditioning.ContrastEnhancementValue.contrastEnhancement;
                                }
                                else if (String.Compare(setting.SettingValue.ToString(), "Black Text", true) == 0 || String.Compare(setting.SettingValue.ToString(), "Black Text on White", true) == 0)
                                {
                                    Conditioning.ContrastEnhancement = Intermec.DataCollection.ImageConditioning.ContrastEnhancementValue.BlackTextOnWhite;
                                }
                                else if (String.Compare(setting.SettingValue.ToString(), "White Text", true) == 0 || String.Compare(setting.SettingValue.ToString(), "White Text on Black", true) == 0)
                                {
                                    Conditioning.ContrastEnhancement = Intermec.DataCollection.ImageConditioning.ContrastEnhancementValue.WhiteTextOnBlack;
                                }
                            }
                        }
                        catch { }
                    }
                    else if (xmlReader.Name == "textEnhancement")
                    {
                        Setting setting = GetSetting(xmlReader, typeof(System.String));
                        allowChanges.EnableTextEnhancement = setting.AllowChange;

						// Get the data for the setting.  This is an enum, so use a number of string compares to
                        // determine the value.
                        try
                        {
                            if (!setting.NoValue)
                            {
                                if (String.Compare(setting.SettingValue.ToString(), "None", true) == 0)
                                {
                                    Conditioning.TextEnhancement = Intermec.DataCollection.ImageConditioning.TextEnhancementValue.None;
                                }
                                else if (String.Compare(setting.SettingValue.ToString(), "Low", true) == 0)
                                {
                                    Conditioning.TextEnhancement = Intermec.DataCollection.ImageConditioning.TextEnhancementValue.Low;
                                }
                                else if (String.Compare(setting.SettingValue.ToString(), "Medium", true) == 0)
                                {
                                    Conditioning.TextEnhancement = Intermec.DataCollection.ImageConditioning.TextEnhancementValue.Medium;
                                }
                                else if (String.Compare(setting.SettingValue.ToString(), "High", true) == 0)
                                {
                                    Conditioning.TextEnhancement = Intermec.DataCollection.ImageConditioning.TextEnhancementValue.High;
                                }

                            }
                        }
                        catch { }
                    }
                    else if (xmlReader.Name == "perspectiveCorrection")
                    {
                        // Read the allowChange value for the Perspective Correction setting.
                        Setting setting = GetSetting(xmlReader, typeof(System.Boolean));
                        allowChanges.EnablePerspectiveCorrection = setting.AllowChange;

                        // Set the setting based on the data.
                        if (!setting.NoValue)
                        {
                            Conditioning.PerspectiveCorrection = (bool)setting.SettingValue ? Intermec.DataCollection.DocumentCapture.PerspectiveCorrectionValue.Enable : Intermec.DataCollection.DocumentCapture.PerspectiveCorrectionValue.Disable;
                        }
                    }
                    else if (xmlReader.Name == "lightingCorrection")
                    {
                        Setting setting = GetSetting(xmlReader, typeof(System.Boolean));
                        allowChanges.EnableAntivignetting = setting.AllowChange;

                        if (!setting.NoValue)
                        {
                            Conditioning.ImageLightingCorrection = (bool)setting.SettingValue ? Intermec.DataCollection.ImageConditioning.ImageLightingCorrectionValue.Enable : Intermec.DataCollection.ImageConditioning.ImageLightingCorrectionValue.Disable;
                        }
                    }
                    else if (xmlReader.Name == "noiseReduction")
                    {
                        // Read the allowChange value for the Noise Reduction setting.
                        Setting setting = GetSetting(xmlReader, typeof(int));
                        allowChanges.NoiseFilteringValue = setting.AllowChange;

                        // Set the setting based on the data.  This is an int, so the assignment is pretty straight forward.
                        if (!setting.NoValue)
                        {
                            Conditioning.NoiseReduction = (int)setting.SettingValue;
                        }
                    }
                    else if (xmlReader.Name == "imageRotation")
                    {
                        // Read the allowChanges value for the Rotation setting.
                        Setting setting = GetSetting(xmlReader, typeof(System.String));
                        allowChanges.Rotation = setting.AllowChange;

                        // This isn't an enum like it typically is, but a number of string compares still to determine the value to assign.
                        if (!setting.NoValue)
                        {
                            // "0", "90", "180" and "270" and their "%"-suffixed forms are compared
                            // case-sensitively; any other text leaves the rotation unchanged.
                            if ((String.Compare(setting.SettingValue.ToString(), "0") == 0) || (String.Compare(setting.SettingValue.ToString(), "None", true) == 0) || (String.Compare(setting.SettingValue.ToString(), "0%") == 0))
                            {
                                Conditioning.ImageRotation = Intermec.DataCollection.ImageConditioning.ImageRotationValue.RotateNone;
                            }
                            else if ((String.Compare(setting.SettingValue.ToString(), "90") == 0) || (String.Compare(setting.SettingValue.ToString(), "90%") == 0))
                            {
                                Conditioning.ImageRotation = Intermec.DataCollection.ImageConditioning.ImageRotationValue.Rotate90;
                            }
                            else if ((String.Compare(setting.SettingValue.ToString(), "180") == 0) || (String.Compare(setting.SettingValue.ToString(), "180%") == 0))
                            {
                                Conditioning.ImageRotation = Intermec.DataCollection.ImageConditioning.ImageRotationValue.Rotate180;
                            }
                            else if ((String.Compare(setting.SettingValue.ToString(), "270") == 0) || (String.Compare(setting.SettingValue.ToString(), "270%") == 0))
                            {
                                Conditioning.ImageRotation = Intermec.DataCollection.ImageConditioning.ImageRotationValue.Rotate270;
                            }
                        }
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (xmlReader.Name == "Conditioning")
                    {
                        break;
                    }
                }
            }
        }

        //
        // Handle the storage settings.
        //
        private void GetStorageSettings(XmlReader xmlReader)
        {
            // Read the allowChanges value for the Storage collection.
            allowChanges.Storage = GetAllowChangesAttributeValue(xmlReader);

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "folderMemoryLimit")
                    {
                        // Read the allowChanges value for the MemoryLimit setting.
                        Setting setting = GetSetting(xmlReader, typeof(int));
                        allowChanges.MemoryLimit = setting.AllowChange;

                        // Read the setting value.  This was an int.
                        if (!setting.NoValue)
                        {
                            Storage.FolderMemoryLimit = (int)setting.SettingValue;
                        }
                    }
                    else if (xmlReader.Name == "capturedDocumentLocation")
                    {
						// Read the allowChanges value for the CapturedDocumentLocation (a.k.a. Save/Discard Image Path) setting.
                        Setting setting = GetSetting(xmlReader, typeof(System.String));
                        allowChanges.CapturedDocumentLocation = setting.AllowChange;

						// Get the settings value.
                        if (!setting.NoValue)
                        {
                            Storage.CapturedDocumentLocation = (string)setting.SettingValue;
                        }
                    }
                    else if (xmlReader.Name == "fileNameTemplate")
                    {
						// Read the allowChanges value for the FileNameTemplate (A.K.A. Image Filename) setting.
                        Setting setting =  GetSetting(xmlReader, typeof(System.String));
                        allowChanges.FileNameTemplate = setting.AllowChange;

						// Get the settings value.
                        if (!setting.NoValue)
                        {
                            Storage.FileNameTemplate = (string)setting.SettingValue;
                        }
                    }
                    else if (xmlReader.Name == "snapshotFileNameTemplate")
                    {
						// Read the allowChanges value for the SnapshotFileNameTemplate (A.k.A. Prefix) setting.
                        Setting setting = GetSetting(xmlReader, typeof(System.String));
                        allowChanges.SnapshotFileNameTemplate = setting.AllowChange;

						// Get the settings value.
                        if (!setting.NoValue)
                        {
                            Storage.SnapshotFileNameTemplate = (string)setting.SettingValue;
                        }

                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (xmlReader.Name == "Storage")
                    {
                        break;
                    }
                }
            }
        }

        //
        // Handle the advanced settings.
        //
        private void GetAdvancedSettings(XmlReader xmlReader)
        {
            // Read the allowChanges value for the Advanced collection.
            allowChanges.Advanced = GetAllowChangesAttributeValue(xmlReader);

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "brightness")
                    {
						// Read the allowChanges value for the Brightness setting.
                        Setting setting = GetSetting(xmlReader, typeof(int));
                        allowChanges.Brightness = setting.AllowChange;

                        // Get the setting value.
                        if (!setting.NoValue)
                        {
                            Advanced.Brightness = (int)setting.SettingValue;
                        }
                    }
                    else if (xmlReader.Name == "brightnessThreshold")
                    {
						// Read the allowChanges value for the Brightness Threshold setting.
                        Setting setting = GetSetting(xmlReader, typeof(System.String));
                        allowChanges.BrightnessThreshold = setting.AllowChange;

						// Get the value for the setting.  This is an enum, so use a number of string compares to make
                        // the assignment.
                        try
                        {
                            if (!setting.NoValue)
                            {
                                if (String.Compare(setting.SettingValue.ToString(), "Very Dark", true) == 0)
                                {
                                    Advanced.ColorModeBrightnessThreshold = Intermec.DataCollection.ImageConditioning.ColorModeBrightnessThresholdValue.VeryDark;
                                }
                                else if (String.Compare(setting.SettingValue.ToString(), "Dark", true) == 0)
                                {
                                    Advanced.ColorModeBrightnessThreshold = Intermec.DataCollection.ImageConditioning.ColorModeBrightnessThresholdValue.Dark;
                                }
                                else if (String.Compare(setting.SettingValue.ToString(), "Normal", true) == 0)
                                {
                                    Advanced.ColorModeBrightnessThreshold = Intermec.DataCollection.ImageConditioning.ColorModeBrightnessThresholdValue.Normal;
                                }
                                else if (String.Compare(setting.SettingValue.ToString(), "Bright", true) == 0)
                                {
                                    Advanced.ColorModeBrightnessThreshold = Intermec.DataCollection.ImageConditioning.ColorModeBrightnessThresholdValue.Bright;
                                }
                                else if (String.Compare(setting.SettingValue.ToString(), "Very Bright", true) == 0)
                                {
                                    Advanced.ColorModeBrightnessThreshold = Intermec.DataCollection.ImageConditioning.ColorModeBrightnessThresholdValue.VeryBright;
                                }
                            }
                        }
                        catch { }
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (xmlReader.Name == "Advanced")
                    {
                        break;
                    }
                }
            }
        }

        //
        // Function to read the value of an allowChanges attribute attached to an element -
        // this will be the Settings tag or one of the sections like General, Advanced, etc.
        bool GetAllowChangesAttributeValue(XmlReader xmlReader)
        {
            return GetBoolAttributeValue(xmlReader, "allowChanges", true);
        }

        bool GetBoolAttributeValue(XmlReader xmlReader, string attributeName, bool defaultValue)
        {
            try
            {
                string strValue = xmlReader.GetAttribute(attributeName);

                if (strValue != null && strValue.Length > 0)
                {
                    // A value that Boolean.Parse rejects throws into the catch and the default is
                    // returned, so only "True" or "False" (any case, surrounding spaces allowed)
                    // change the result.
                    defaultValue = Boolean.Parse(strValue);
                }
            }
            catch { }

            return defaultValue;
        }

        // Read the allowChanges and value from an element that is not the root Settings element or section (General, Advanced, etc.).
        Setting GetSetting(XmlReader xmlReader, Type type)
        {
            Setting setting;
            setting = default(Setting);
            setting.NoValue = true;
            setting.AllowChange = true;

            // Read the value for the allowChange attribute.
            try
            {
                // A missing or unparsable attribute leaves AllowChange at true, so settings are
                // editable unless the XML explicitly says False.
                setting.AllowChange = Boolean.Parse(xmlReader.GetAttribute("allowChanges"));
            }
            catch { }

            // Get the data for the setting.
            try
            {
                string element = String.Empty;
                bool dataEntryEmpty = true;

                // This moves the reader onto the element's content; for a self-closing element it
                // moves past the element, so NoValue stays true and the caller's outer loop
                // continues from the next node.
                xmlReader.Read();
                if (xmlReader.NodeType == XmlNodeType.Text)
                {
                    element = xmlReader.Value;
                    dataEntryEmpty = (element == null || element.Length == 0);

                    if (type == typeof(int))
                    {
                        setting.SettingValue = 0;
                        if (!dataEntryEmpty)
                        {
                            // A malformed number throws here, the catch swallows it, and NoValue
                            // stays true, so the caller keeps its current value instead of taking
                            // 0.
                            setting.SettingValue = Int32.Parse(element);
                        }
                    }
                    else if (type == typeof(bool))
                    {
                        setting.SettingValue = false;
                        if (!dataEntryEmpty)
                        {
                            setting.SettingValue = Boolean.Parse(element);
                        }
                    }
                    else
                    {
                        setting.SettingValue = xmlReader.Value;
                    }

                    // Only a string value can be null here, because the int and bool branches
                    // always assign a boxed value; an empty int or bool element therefore yields 0
                    // or false with NoValue false.
                    setting.NoValue = (setting.SettingValue == null);
                }
            }
            catch { }

            return setting;
        }
				
		//
		// This is a filename template filter for application level macros.
		//
		private string GetFileNameTemplate(string templateWithApplicationLevelMacros, IndexSettings indexSettings)
		{
			// The macros are expanded in order from field1 to field5; each named field replaces
			// every occurrence of its placeholder with its value or first default.
			string fileNameResult = templateWithApplicationLevelMacros;
			
			if(fileNameResult.IndexOf("$(field1)") >= 0)
			{
				// A field marked Empty blanks the whole file name, not just its macro, so any
				// later field check runs on an empty string and the template result stays empty.
				fileNameResult = indexSettings.field1.Empty?string.Empty:fileNameResult.Replace("$(field1)", indexSettings.field1.ValueOrFirstDefault);
			}
			if(fileNameResult.IndexOf("$(field2)") >= 0)
			{
				fileNameResult = indexSettings.field2.Empty?string.Empty:fileNameResult.Replace("$(field2)", indexSettings.field2.ValueOrFirstDefault);
			}
			if(fileNameResult.IndexOf("$(field3)") >= 0)
			{
				fileNameResult = indexSettings.field3.Empty?string.Empty:fileNameResult.Replace("$(field3)", indexSettings.field3.ValueOrFirstDefault);
			}
			if(fileNameResult.IndexOf("$(field4)") >= 0)
			{
				fileNameResult = indexSettings.field4.Empty?string.Empty:fileNameResult.Replace("$(field4)", indexSettings.field4.ValueOrFirstDefault);
			}
			if(fileNameResult.IndexOf("$(field5)") >= 0)
			{
				fileNameResult = indexSettings.field5.Empty?string.Empty:fileNameResult.Replace("$(field5)", indexSettings.field5.ValueOrFirstDefault);
			}
			
			return fileNameResult;
		}

        //
        // Validate that the apps saved gallery path is valid.  If it is, use it as the default save destination for captured documents.
        //
        private void ValidateDefaultStoragePath()
        {
            // An empty or missing gallery path keeps the built-in default, which is shared by all
            // instances because it is static.
            if (!String.IsNullOrEmpty(FeaturesDemoComponents.AppSettings.Globals.GalleryPath))
            {
                defaultDocumentPath = FeaturesDemoComponents.AppSettings.Globals.GalleryPath;
            }

        }
		
        #endregion
    }
}
