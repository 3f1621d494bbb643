/*
 * Holds the image capture component's settings as shared static state: imager conditioning values,
 * storage values (image folder, file name pattern, file format, compression quality) and read-only
 * flags that record whether each may be changed. LoadSettings first fills the conditioning,
 * preset, format and quality values from a temporary Imager's current snapshot conditioning and
 * preset. If the XML file exists, it then overrides them from that file. One forward-only
 * XmlTextReader walks the file, and LoadSettings hands it to GetConditioningSettings and
 * GetStorageSettings, which read until their own closing tag and parse element text through the
 * Get*Value helpers. Loaded values pass through the public setters, so clamping and path checks
 * apply to them too, and entries that are not recognised or cannot be parsed leave the current
 * value in place.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Intermec.DataCollection;
using Intermec.DataCollection.ImageConditioning;

namespace ImageCaptureComponent
{
    /// <summary>
    /// All members are static, so every caller in the process shares one set of values, and nothing
    /// in the class synchronises access to them.
    /// </summary>
    static public class ImageCaptureSettings
    {
        /// <summary>
        /// Each permission flag starts true and is reassigned only inside LoadSettings, from an
        /// allowChanges or allowGallery attribute. Callers can only read the flags, and none of the
        /// value setters in this class consults them.
        /// </summary>
        static private bool          allowSettings = true;
        static public  bool AllowSettings            { get { return allowSettings; }}

        static private bool          allowGallery = true;
        static public  bool AllowGallery             { get { return allowGallery; }}

        static private bool          allowConditioningChanges = true;
        static public  bool AllowConditioningChanges { get { return allowConditioningChanges; }}

        static private bool          allowEdgeEnhancementChanges = true;
        static public  bool AllowEdgeEnhancementChanges { get { return allowEdgeEnhancementChanges; }}

        static private bool          allowLightingCorrectionChanges = true;
        static public  bool AllowLightingCorrectionChanges { get { return allowLightingCorrectionChanges; }}

        static private bool          allowNoiseReductionChanges = true;
        static public  bool AllowNoiseReductionChanges { get { return allowNoiseReductionChanges; }}

        static private bool          allowSubsamplingChanges = true;
        static public  bool AllowSubsamplingChanges { get { return allowSubsamplingChanges; }}

        static private bool          allowRotationChanges = true;
        static public  bool AllowRotationChanges { get { return allowRotationChanges; }}

        static private bool          allowPresetModeChanges = true;
        static public  bool AllowPresetModeChanges { get { return allowPresetModeChanges; }}

        static private bool          allowStorageChanges = true;
        static public  bool AllowStorageChanges                 { get { return allowStorageChanges; }}

        static private bool          allowImageLocationChanges = true;
        static public  bool AllowImageLocationChanges           { get { return allowImageLocationChanges; }}

        static private bool          allowImageFileNameChanges = true;
        static public  bool AllowImageFileNameChanges           { get { return allowImageFileNameChanges; }}

        static private bool          allowFileFormatChanges = true;
        static public  bool AllowFileFormatChanges              { get { return allowFileFormatChanges; }}

        static private bool          allowCompressionQualityChanges = true;
        static public  bool AllowCompressionQualityChanges      { get { return allowCompressionQualityChanges; }}

        /// <summary>
        /// This default, like the lighting, noise, subsampling, rotation, preset, format and
        /// quality defaults below, holds only until LoadSettings copies the imager's current values
        /// over it.
        /// </summary>
        static private TextEnhancementValue edgeEnhancement = TextEnhancementValue.Medium;

        static public TextEnhancementValue EdgeEnhancement
        {
            get
            {
                return edgeEnhancement;
            }

            set
            {
                edgeEnhancement = value;
            }
        }

        static private ImageLightingCorrectionValue lightingCorrection = ImageLightingCorrectionValue.NONE;

        static public ImageLightingCorrectionValue LightingCorrection
        {
            get
            {
                return lightingCorrection;
            }

            set
            {
                lightingCorrection = value;
            }
        }

        static private int           noiseReduction = 2;

        static public int NoiseReduction
        {
            get
            {
                return noiseReduction;
            }

            // The value is stored first and then clamped into 0..9, so 12 becomes 9 and -3 becomes
            // 0. Values from the device and from the XML are clamped the same way.
            set
            {
                noiseReduction = value;

                if (noiseReduction < 0)
                    noiseReduction = 0;
                if (noiseReduction > 9)
                    noiseReduction = 9;
            }
        }

        static private SubsamplingValue subsampling = SubsamplingValue.NONE;

        static public SubsamplingValue Subsampling
        {
            get
            {
                return subsampling;
            }

            set
            {
                subsampling = value;
            }
        }
        
        static private ImageRotationValue rotation = ImageRotationValue.NONE;

        static public ImageRotationValue Rotation
        {
            get
            {
                return rotation;
            }

            set
            {
                rotation = value;
            }
        }

        static private Imager.PresetMode presetMode = Imager.PresetMode.Standard_Mode;

        static public Imager.PresetMode PresetMode
        {
            get
            {
                return presetMode;
            }

            set
            {
                presetMode = value;
            }
        }
        
        /// <summary>
        /// The location is kept with a trailing separator, because FileName's check and callers
        /// concatenate it directly with a file name.
        /// </summary>
        static private string        imageLocation = "\\My Documents\\ImageCapture\\";

        static public string ImageLocation
        {
            get
            {
                return imageLocation;
            }

            // The setter creates the folder before storing it, so a successful set means the
            // directory existed or was made. Any exception, such as from a null or invalid path or
            // a failed create, is swallowed and the previous location stays. For example, "\My
            // Documents\Pics" is created if absent and stored as "\My Documents\Pics\".
            set
            {
                try
                {
                    string path = value;
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    
                    // The separator is appended only after the directory step, and only when it is
                    // missing, so a path that already ends in one is not doubled.
                    if(!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        path = path + Path.DirectorySeparatorChar;
                    }
                    imageLocation = path;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The stored pattern keeps the $(num) placeholder. The two limits below are used only by
        /// the FileName setter, to check the longest name the pattern could expand to.
        /// </summary>
        private static string        imageName = "Image_$(num)";
        static private int           maximumImageNameLength = 200;
        static private string        maximumImageIndexNumber = "9999";

        static public string FileName
        {
            get
            {
                return imageName;
            }

            // The setter validates a trial name in which $(num) is replaced by "9999".
            // "Image_$(num)" becomes "Image_9999" (10 characters), which passes the 1..200 length
            // check and has a non-empty base name. ".jpg" is rejected because its name without
            // extension is empty. A null value throws in Replace and is caught, so the name stays
            // unchanged.
            set
            {
                try
                {
                    string fileName = value.Replace("$(num)", maximumImageIndexNumber);

                    if(fileName.Length <= maximumImageNameLength  && fileName.Length > 0 && Path.GetFileNameWithoutExtension(fileName).Length > 0)
                    {
                        // Constructing a FileInfo on the current location plus the trial name
                        // throws for invalid path characters or an over-long full path. The catch
                        // turns that into keeping the old name.
                        FileInfo tempImageFile = new FileInfo(imageLocation + fileName);
                        // The pattern is stored as given, with the placeholder intact, not the
                        // expanded trial name.
                        imageName = value;
                    }
                    else
                    {
                        //do not change the image name
                    }
                }
                catch
                {
                    //do not change the image name
                }
            }
        }
        

        static private OutputCompressionValue fileFormat = OutputCompressionValue.JPEG;

        static public OutputCompressionValue FileFormat
        {
            get
            {
                return fileFormat;
            }

            set
            {
                fileFormat = value;
            }
        }
        
        static private int           compressionQuality = 60;

        static public int CompressionQuality
        {
            get
            {
                return compressionQuality;
            }

            // The value is stored and then clamped into 0..100, so 150 becomes 100 and -5 becomes
            // 0.
            set
            {
                compressionQuality = value;

                if (compressionQuality < 0)
                    compressionQuality = 0;
                if (compressionQuality > 100)
                    compressionQuality = 100;
            }
        }

        /// <summary>
        /// Returns defaultValue when the attribute is absent or empty, or when bool.Parse rejects
        /// the text. bool.Parse accepts "true" and "false" in any letter case, so "yes" or "1"
        /// falls back to the default. Only an attribute is read, so the reader stays on its
        /// element.
        /// </summary>
        static private bool GetBoolAttributeValue(XmlTextReader reader, string attributeName, bool defaultValue)
        {
            bool result = defaultValue;

            try
            {
                string attributeValue = reader.GetAttribute(attributeName);

                if (attributeValue != null && attributeValue.Length > 0)
                {
                    result = bool.Parse(attributeValue);
                }
            }
            catch
            {
            }
            
            return result;
        }
        
        /// <summary>
        /// ReadElementString reads the element's text and moves the reader past its end tag. Empty
        /// text, text that int.Parse rejects (such as "5.5" or a number too large for int), or an
        /// element with child elements all yield defaultValue.
        /// </summary>
        static private int GetIntValue(XmlTextReader reader, int defaultValue)
        {
            int result = defaultValue;

            try
            {
                string value = reader.ReadElementString();

                if (value != null && value.Length > 0)
                {
                    result = int.Parse(value);
                }
            }
            catch
            {
            }
            
            return result;
        }
        
        /// <summary>
        /// With no default supplied, an empty or unreadable element yields a result that none of
        /// the callers' switch cases match, so the setting keeps its current value.
        /// </summary>
        static private string GetStringValue(XmlTextReader reader)
        {
            return GetStringValue(reader, "");
        }

        /// <summary>
        /// Returns non-empty element text exactly as read, with no trimming, and otherwise
        /// defaultValue. On success, the reader is left on the node after the element's end tag.
        /// </summary>
        static private string GetStringValue(XmlTextReader reader, string defaultValue)
        {
            string result = defaultValue;

            try
            {
                string value = reader.ReadElementString();

                if (value != null && value.Length > 0)
                {
                    result = value;
                }
            }
            catch
            {
            }
            
            return result;
        }

        /// <summary>
        /// The method is called with the reader on the Conditioning start tag. It scans forward,
        /// handles known setting elements by name at any depth, and returns at the Conditioning end
        /// tag. Unknown elements are passed over by the next Read. An empty &lt;Conditioning/&gt;
        /// produces no end-tag node, so scanning then continues to a later Conditioning end tag or
        /// to the end of the document.
        /// </summary>
        static private void GetConditioningSettings(XmlTextReader reader)
        {
            bool advanced = false;
            // The short-circuit skips Read when the previous pass already left the reader on an
            // element.
            while(advanced || reader.Read())
            {
                advanced = false;
                bool consumed = false;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    consumed = true;
                    switch (reader.Name)
                    {
                        default:
                            consumed = false;
                            break;

                        case "edgeEnhancement":
                            // Each case reads allowChanges before GetStringValue, because reading
                            // the element text moves the reader off the start tag and away from
                            // its attributes.
                            allowEdgeEnhancementChanges = GetBoolAttributeValue(reader, "allowChanges", true);
                            string edgeEnhancementValue = GetStringValue(reader);
                            // Matching is exact and case-sensitive, so any other text, such as
                            // "low", leaves EdgeEnhancement unchanged.
                            switch(edgeEnhancementValue)
                            {
                                case "Low":
                                    EdgeEnhancement = TextEnhancementValue.Low;
                                    break;
                                case "Medium":
                                    EdgeEnhancement = TextEnhancementValue.Medium;
                                    break;
                                case "High":
                                    EdgeEnhancement = TextEnhancementValue.High;
                                    break;
                                case "None":
                                    EdgeEnhancement = TextEnhancementValue.None;
                                    break;
                            }
                            break;

                        case "lightingCorrection":
                            allowLightingCorrectionChanges = GetBoolAttributeValue(reader, "allowChanges", true);
                            string lightingCorrectionValue = GetStringValue(reader);
                            // "Enabled" selects AUTO. Any text other than "Enabled" or "None"
                            // leaves the device-derived value.
                            switch(lightingCorrectionValue)
                            {
                                case "Enabled":
                                    LightingCorrection = ImageLightingCorrectionValue.AUTO;
                                    break;

                                case "None":
                                    LightingCorrection = ImageLightingCorrectionValue.NONE;
                                    break;
                            }
                            break;

                        case "noiseReduction":
                            allowNoiseReductionChanges = GetBoolAttributeValue(reader, "allowChanges", true);
                            // The current value is the fallback, so an empty or non-numeric
                            // element keeps it. A number such as 15 is clamped to 9 by the setter.
                            NoiseReduction = GetIntValue(reader, NoiseReduction);
                            break;

                        case "subsampling":
                            allowSubsamplingChanges = GetBoolAttributeValue(reader, "allowChanges", true);
                            string subsamplingValue = GetStringValue(reader);
                            // Ratio text of the form "1:N" maps to S1toN for N from 2 to 8. Spaced
                            // forms such as "1 : 2" match no case.
                            switch(subsamplingValue)
                            {
                                case "1:2":
                                    Subsampling = SubsamplingValue.S1to2;
                                    break;
                                case "1:3":
                                    Subsampling = SubsamplingValue.S1to3;
                                    break;
                                case "1:4":
                                    Subsampling = SubsamplingValue.S1to4;
                                    break;
                                case "1:5":
                                    Subsampling = SubsamplingValue.S1to5;
                                    break;
                                case "1:6":
                                    Subsampling = SubsamplingValue.S1to6;
                                    break;
                                case "1:7":
                                    Subsampling = SubsamplingValue.S1to7;
                                    break;
                                case "1:8":
                                    Subsampling = SubsamplingValue.S1to8;
                                    break;
                                case "None":
                                    Subsampling = SubsamplingValue.NONE;
                                    break;
                            }
                            break;

                        case "imageRotation":
                            allowRotationChanges = GetBoolAttributeValue(reader, "allowChanges", true);
                            string rotationValue = GetStringValue(reader);
                            switch(rotationValue)
                            {
                                case "90":
                                    Rotation = ImageRotationValue.CW_90;
                                    break;
                                case "180":
                                    Rotation = ImageRotationValue.RT_180;
                                    break;
                                // "270" maps to CCW_90, since 270 degrees clockwise equals 90
                                // counter-clockwise. Other angles, such as "45", change nothing.
                                case "270":
                                    Rotation = ImageRotationValue.CCW_90;
                                    break;
                                case "None":
                                    Rotation = ImageRotationValue.NONE;
                                    break;
                            }
                            break;

                        case "presetMode":
                            allowPresetModeChanges = GetBoolAttributeValue(reader, "allowChanges", true);
                            string presetModeValue = GetStringValue(reader);
                            // Only this value is trimmed, so " Standard " still matches. Three
                            // spellings select the bright environment mode.
                            switch(presetModeValue.Trim())
                            {
                                case "1D":
                                    PresetMode = Imager.PresetMode.Barcode_1D_Mode;
                                    break;

                                case "Standard":
                                    PresetMode = Imager.PresetMode.Standard_Mode;
                                    break;

                                case "Reflective":
                                    PresetMode = Imager.PresetMode.Reflective_Mode;
                                    break;

                                case "Bright Env.":
                                case "Bright Env":
                                case "Bright Environment":
                                    PresetMode = Imager.PresetMode.Bright_Environment_Mode;
                                    break;

                                case "Custom":
                                    // Custom is stored as the numeric value 255 cast to
                                    // Imager.PresetMode, not as a named member.
                                    PresetMode = (Imager.PresetMode)255;
                                    break;                            
                            }
                            break;
                    }
                }
                
                // A consumed element leaves the reader on the following node, which may itself be
                // the next setting element; it is then handled on the next pass without a read.
                advanced = consumed && reader.NodeType == XmlNodeType.Element;

                // The test runs on the node the reader now sits on. When ReadElementString lands
                // directly on the Conditioning end tag, the method returns without another Read.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Conditioning")
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Uses the same scanning pattern as GetConditioningSettings, bounded by the Storage end
        /// tag.
        /// </summary>
        static private void GetStorageSettings(XmlTextReader reader)
        {
            bool advanced = false;
            while(advanced || reader.Read())
            {
                advanced = false;
                bool consumed = false;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    consumed = true;
                    switch (reader.Name)
                    {
                        default:
                            consumed = false;
                            break;

                        case "imageLocation":
                            // A missing or unparsable allowChanges defaults to false for the
                            // location and file name, while every other element defaults to true.
                            allowImageLocationChanges = GetBoolAttributeValue(reader, "allowChanges", false);
                            // An empty element falls back to a default folder written without a
                            // trailing separator. The ImageLocation setter adds one and creates
                            // the folder, and if that throws, the previous location stays.
                            ImageLocation = GetStringValue(reader, @"\My Documents\ImageCapture");
                            break;

                        case "fileName":
                            allowImageFileNameChanges = GetBoolAttributeValue(reader, "allowChanges", false);
                            // The loaded name goes through the FileName setter's checks against
                            // the location set so far, so an invalid name leaves the earlier one.
                            FileName = GetStringValue(reader, @"Image_$(num)");
                            break;

                        case "fileFormat":
                            allowFileFormatChanges = GetBoolAttributeValue(reader, "allowChanges", true);
                            string fileFormatValue = GetStringValue(reader);
                            // Only "BMP" and "JPEG" are recognised, and any other text keeps the
                            // device-derived format.
                            switch(fileFormatValue)
                            {
                                case "BMP":
                                    FileFormat = OutputCompressionValue.BMP;
                                    break;
                                case "JPEG":
                                    FileFormat = OutputCompressionValue.JPEG;
                                    break;
                            }
                            break;
                        
                        case "compressionQuality":
                            allowCompressionQualityChanges = GetBoolAttributeValue(reader, "allowChanges", true);
                            // The current quality is the fallback, and the setter clamps a loaded
                            // number into 0..100.
                            CompressionQuality = GetIntValue(reader, CompressionQuality);
                            break;
                    }
                }
                
                advanced = consumed && reader.NodeType == XmlNodeType.Element;

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Storage")
                {
                    return;
                }
            }
        }
        
        /// <summary>
        /// Everything runs inside one try with an empty catch. If the Imager cannot be created or
        /// read, the file is never parsed. If the XML is malformed, settings applied before the bad
        /// node remain. Image location and file name are not taken from the device, so without the
        /// file they keep their field values.
        /// </summary>
        static public void LoadSettings(string configPathAndFileName)
        {
            XmlTextReader reader = null;
            
            try
            {
                // The device values are copied into the properties and the Imager is disposed
                // straight away; only the copied values are kept.
                Imager CameraDevice = new Imager();
                FileFormat = CameraDevice.SnapShotConditioning.OutputCompression;
                CompressionQuality =  CameraDevice.SnapShotConditioning.OutputCompressionQuality;
                EdgeEnhancement = CameraDevice.SnapShotConditioning.TextEnhancement;
                NoiseReduction =  CameraDevice.SnapShotConditioning.NoiseReduction;
                Subsampling = CameraDevice.SnapShotConditioning.Subsampling;
                Rotation = CameraDevice.SnapShotConditioning.ImageRotation;
                LightingCorrection = CameraDevice.SnapShotConditioning.ImageLightingCorrection;
                PresetMode = CameraDevice.Preset;
                CameraDevice.Dispose();
                CameraDevice = null;
                
                // A missing file is not an error: the device values simply stand.
                if(File.Exists(configPathAndFileName))
                {
                    reader = new XmlTextReader(configPathAndFileName);
                    // With no resolver, the reader does not fetch external DTDs or entities that
                    // the file references.
                    reader.XmlResolver = null;
                
                    while(reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if(reader.Name == "Settings")
                            {
                                // Both attributes are read while the reader is still on the
                                // Settings start tag. An absent attribute leaves its flag true.
                                allowSettings = GetBoolAttributeValue(reader, "allowChanges", true);
                                allowGallery = GetBoolAttributeValue(reader, "allowGallery", true);
                                // This inner loop runs to the end of the document without stopping
                                // at the Settings end tag. Conditioning or Storage elements
                                // anywhere after the Settings start tag are therefore handled, and
                                // the outer loop then finds Read returning false.
                                while(reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.Element)
                                    {
                                        switch (reader.Name)
                                        {
                                            case "Conditioning":
                                                // The section's allowChanges is read before the
                                                // helper moves the reader off the start tag.
                                                allowConditioningChanges = GetBoolAttributeValue(reader, "allowChanges", true);
                                                GetConditioningSettings(reader);
                                                break;
                    
                                            case "Storage":
                                                allowStorageChanges = GetBoolAttributeValue(reader, "allowChanges", true);
                                                GetStorageSettings(reader);
                                                break;
                                        }
                                    }   
                                }     
                            }
                            
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // The reader is closed on every path, including after a swallowed exception, and
                // only if it was opened.
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }
    }
}
