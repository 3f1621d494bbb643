/*
 * Keeps one on/off flag per capture setting, plus flags for the General, Conditioning, Storage,
 * Advanced and All groups, and converts them to and from a flat dictionary keyed by readable
 * names. The constructor sets a per-component name and then calls Load, so the field initializers
 * act only as defaults that loaded values may replace. GetValues and SetValues override the base
 * Settings class and use the same key constants, so a dictionary produced by one can be read by
 * the other.
 */
using System;
using System.Collections.Generic;
using AlleTix.Settings;
using Intermec;
using System.IO;

namespace AlleTix.Settings
{
    /// <summary>
    /// Lists colour modes, with None as the first member and therefore the enum's default value of
    /// zero.
    /// </summary>
    public enum ColorModeEx
    {
        None,
        Monochrome_Normal,
        Monochrome_Enhanced_TIFF_Quality,
        Grayscale,
        Color
    }

    /// <summary>
    /// One public boolean per capture setting or settings group, identified through the base class
    /// by a component name ending in "Allow Changes".
    /// </summary>
    public class AllowChanges: Intermec.Components.Settings
    {

        /// <summary>
        /// Each constant is the dictionary key for one flag and is used by both GetValues and
        /// SetValues, so renaming one changes the key in both directions, and a dictionary built
        /// with the old text no longer matches.
        /// </summary>
        private const string mappingNameMovementCheck                  = "Movement Check";
        private const string mappingNameImageRatioCheck                = "Image Ratio Check";
        private const string mappingNameFileFormat                     = "File Format";
        private const string mappingNameImageFormat                    = "Image Format";
        private const string mappingNameRotation                       = "Rotation";
        private const string mappingNameCompressionQuality             = "Compression Quality";
        private const string mappingNameGoodReadAction                 = "Good Read Action";
        private const string mappingNameEnableLocation                 = "Enable Location Recording";
        private const string mappingNameFocus                          = "Focus";
        private const string mappingNameTorch                          = "Torch";
        private const string mappingNameFlash                          = "Flash";
        private const string mappingNameEnableContrastEnhancement      = "Enable Contrast Enhancement";
        private const string mappingNameEnableTextEnhancement          = "Enable Text Enhancement";
        private const string mappingNameEnablePerspectiveCorrection    = "Enable Perspective Correction";
        private const string mappingNameEnableAntivignetting           = "Enable Lighting Correction";
        private const string mappingNameNoiseFilteringValue            = "Noise Filtering Level";
        private const string mappingNameCapturedDocumentLocation       = "Captured Document Location";
        private const string mappingNameFileNameTemplate               = "File Name Template";
        private const string mappingNameSnapshotFileNameTemplate       = "Snapshot File Name Template";
        private const string mappingNameMemoryLimit                    = "Memory Limit";
        private const string mappingNameBrightness                     = "Brightness";
        private const string mappingNameBrightnessThreshold            = "Brightness Threshold";
        private const string mappingNameTriggerMode                    = "Trigger Mode";
        private const string mappingNameToggleViewfinder               = "Toggle Viewfinder";
        /// <summary>
        /// Keys for the group flags, which sit in the same flat dictionary as the individual
        /// settings.
        /// </summary>
        private const string mappingNameGeneral                        = "General";
        private const string mappingNameConditioning                   = "Conditioning";
        private const string mappingNameStorage                        = "Storage";
        private const string mappingNameAdvanced                       = "Advanced";
        private const string mappingNameAll                            = "All";

        /// <summary>
        /// Appended to the caller's component name to form this object's ComponentName.
        /// </summary>
        private const string allowChangesSettingsName           = "Allow Changes";

        /// <summary>
        /// Initial values used until Load or SetValues assigns others: twenty flags start true and
        /// nine start false (FileFormat, ImageFormat, CompressionQuality, CapturedDocumentLocation,
        /// FileNameTemplate, SnapshotFileNameTemplate, MemoryLimit, Brightness,
        /// BrightnessThreshold).
        /// </summary>
        public bool MovementCheck                   = true;
        public bool ImageRatioCheck                 = true;
        public bool FileFormat                      = false;
        public bool ImageFormat                     = false;
        public bool Rotation                        = true;
        public bool CompressionQuality              = false;
        public bool GoodReadAction                  = true;
        public bool EnableLocation                  = true;
        public bool FocusMode                       = true;
        public bool Torch                           = true;
        public bool Flash                           = true;
        public bool EnableContrastEnhancement       = true;
        public bool EnableTextEnhancement           = true;
        public bool EnablePerspectiveCorrection     = true;
        public bool EnableAntivignetting            = true;
        public bool NoiseFilteringValue             = true;
        public bool CapturedDocumentLocation        = false;
        public bool FileNameTemplate                = false;
        public bool SnapshotFileNameTemplate        = false;
        public bool MemoryLimit                     = false;
        public bool Brightness                      = false;
        public bool BrightnessThreshold             = false;
        public bool TriggerMode                     = true;
        public bool ToggleViewfinder                = true;
        /// <summary>
        /// Group flags; nothing in this class ties them to the individual flags, so setting General
        /// to false leaves MovementCheck and the others unchanged here.
        /// </summary>
        public bool General                         = true;
        public bool Conditioning                    = true;
        public bool Storage                         = true;
        public bool Advanced                        = true;
        public bool All                             = true;

        public AllowChanges(string componentName)
        {
            // With componentName "Document Imaging" and a backslash separator, this gives
            // "Document Imaging\Allow Changes"; it is set before Load runs, so Load sees the final
            // name.
            this.ComponentName = componentName + Path.DirectorySeparatorChar + allowChangesSettingsName;
            // Field initializers have already run at this point, so any values Load assigns
            // replace the defaults above rather than being overwritten by them.
            this.Load();
        }

        /// <summary>
        /// Returns a new dictionary with all 29 flags as boxed bools keyed by the mapping names; it
        /// is a snapshot, so changing the dictionary does not change the fields.
        /// </summary>
        public override Dictionary<string, object> GetValues()
        {
            Dictionary<string, object>  theDictionary = new Dictionary<string, object>();

            theDictionary.Add(mappingNameMovementCheck,                 this.MovementCheck);
            theDictionary.Add(mappingNameImageRatioCheck,               this.ImageRatioCheck);
            theDictionary.Add(mappingNameFileFormat,                    this.FileFormat);
            theDictionary.Add(mappingNameImageFormat   ,                this.ImageFormat);
            theDictionary.Add(mappingNameRotation,                      this.Rotation);
            theDictionary.Add(mappingNameCompressionQuality,            this.CompressionQuality);
            theDictionary.Add(mappingNameGoodReadAction,                this.GoodReadAction);
            theDictionary.Add(mappingNameEnableLocation,                this.EnableLocation);
            // The FocusMode field is stored under the key "Focus", so field and key names do not
            // always match.
            theDictionary.Add(mappingNameFocus,                         this.FocusMode);
            theDictionary.Add(mappingNameTorch,                         this.Torch);
            theDictionary.Add(mappingNameFlash,                         this.Flash);
            theDictionary.Add(mappingNameEnableContrastEnhancement,     this.EnableContrastEnhancement);
            theDictionary.Add(mappingNameEnableTextEnhancement,         this.EnableTextEnhancement);
            theDictionary.Add(mappingNameEnablePerspectiveCorrection,   this.EnablePerspectiveCorrection);
            // EnableAntivignetting is keyed as "Enable Lighting Correction".
            theDictionary.Add(mappingNameEnableAntivignetting,          this.EnableAntivignetting);
            theDictionary.Add(mappingNameNoiseFilteringValue,           this.NoiseFilteringValue);
            theDictionary.Add(mappingNameCapturedDocumentLocation,      this.CapturedDocumentLocation);
            theDictionary.Add(mappingNameFileNameTemplate,              this.FileNameTemplate);
            theDictionary.Add(mappingNameSnapshotFileNameTemplate,      this.SnapshotFileNameTemplate);
            // Dictionary.Add throws on a repeated key, so a new flag needs a constant that differs
            // from every other one.
            theDictionary.Add(mappingNameMemoryLimit,                    this.MemoryLimit);
            theDictionary.Add(mappingNameBrightness,                    this.Brightness);
            theDictionary.Add(mappingNameBrightnessThreshold,           this.BrightnessThreshold);
            theDictionary.Add(mappingNameTriggerMode,                   this.TriggerMode);
            theDictionary.Add(mappingNameToggleViewfinder,              this.ToggleViewfinder);
            theDictionary.Add(mappingNameGeneral,                       this.General);
            theDictionary.Add(mappingNameConditioning,                  this.Conditioning);
            theDictionary.Add(mappingNameStorage,                       this.Storage);
            theDictionary.Add(mappingNameAdvanced,                      this.Advanced);
            theDictionary.Add(mappingNameAll,                           this.All);

            return theDictionary;
        }

        /// <summary>
        /// Applies only the keys present in values, in whatever order the dictionary yields them;
        /// keys not listed leave their fields unchanged, and keys that match no constant are
        /// skipped.
        /// </summary>
        public override void SetValues(Dictionary<string, object> values)
        {
            // Enumerating Keys on a null dictionary throws NullReferenceException, so values must
            // not be null.
            foreach (string key in values.Keys)
            {
                // A switch on strings compares ordinally and case-sensitively, so "movement check"
                // matches no case.
                switch(key)
                {
                    // Every case passes true as TryParseBool's second argument, whatever the
                    // field's initial value; flags such as FileFormat start false yet receive this
                    // same argument.
                    case mappingNameMovementCheck:
                        this.MovementCheck = TryParseBool(values[key], true);
                        break;
                    case mappingNameImageRatioCheck:
                        this.ImageRatioCheck = TryParseBool(values[key], true);
                        break;
                    case mappingNameFileFormat:
                        this.FileFormat = TryParseBool(values[key], true);
                        break;
                    case mappingNameImageFormat:
                        this.ImageFormat = TryParseBool(values[key], true);
                        break;
                    case mappingNameRotation:
                        this.Rotation = TryParseBool(values[key], true);
                        break;
                    case mappingNameCompressionQuality:
                            this.CompressionQuality = TryParseBool(values[key], true);
                        break;
                    case mappingNameGoodReadAction:
                        this.GoodReadAction = TryParseBool(values[key], true);
                        break;
                    case mappingNameEnableLocation:
                        this.EnableLocation = TryParseBool(values[key], true);
                        break;
                    // Keys that differ from field names, such as "Focus" and "Enable Lighting
                    // Correction", map to FocusMode and EnableAntivignetting here, just as in
                    // GetValues.
                    case mappingNameFocus:
                        this.FocusMode = TryParseBool(values[key], true);
                        break;
                    case mappingNameTorch:
                        this.Torch = TryParseBool(values[key], true);
                        break;
                    case mappingNameFlash:
                        this.Flash = TryParseBool(values[key], true);
                        break;
                    case mappingNameEnableContrastEnhancement:
                        this.EnableContrastEnhancement = TryParseBool(values[key], true);
                        break;
                    case mappingNameEnableTextEnhancement:
                        this.EnableTextEnhancement = TryParseBool(values[key], true);
                        break;
                    case mappingNameEnablePerspectiveCorrection:
                        this.EnablePerspectiveCorrection = TryParseBool(values[key], true);
                        break;
                    case mappingNameEnableAntivignetting:
                        this.EnableAntivignetting = TryParseBool(values[key], true);
                        break;
                    case mappingNameNoiseFilteringValue:
                        this.NoiseFilteringValue = TryParseBool(values[key], true);
                        break;
                    case mappingNameCapturedDocumentLocation:
                        this.CapturedDocumentLocation = TryParseBool(values[key], true);
                        break;
                    case mappingNameFileNameTemplate:
                        this.FileNameTemplate = TryParseBool(values[key], true);
                        break;
                    case mappingNameSnapshotFileNameTemplate:
                        this.SnapshotFileNameTemplate = TryParseBool(values[key], true);
                        break;
                    case mappingNameMemoryLimit:
                        this.MemoryLimit = TryParseBool(values[key], true);
                        break;
                    case mappingNameBrightness:
                        this.Brightness = TryParseBool(values[key], true);
                        break;
                    case mappingNameBrightnessThreshold:
                        this.BrightnessThreshold = TryParseBool(values[key], true);
                        break;
                    case mappingNameTriggerMode:
                        this.TriggerMode = TryParseBool(values[key], true);
                        break;
                    case mappingNameToggleViewfinder:
                        this.ToggleViewfinder = TryParseBool(values[key], true);
                        break;
                    case mappingNameGeneral:
                        this.General = TryParseBool(values[key], true);
                        break;
                    case mappingNameConditioning:
                        this.Conditioning = TryParseBool(values[key], true);
                        break;
                    case mappingNameStorage:
                        this.Storage = TryParseBool(values[key], true);
                        break;
                    case mappingNameAdvanced:
                        this.Advanced = TryParseBool(values[key], true);
                        break;
                    // Setting All here changes only the All field; no case cascades to other
                    // flags.
                    case mappingNameAll:
                        this.All = TryParseBool(values[key], true);
                        break;
                  }
            }
        }
    }
}
