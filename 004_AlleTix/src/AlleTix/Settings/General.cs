/*
 * Holds the document-capture settings (motion check, capture ratio, output format and quality,
 * good-read action, trigger, focus, torch and flash) under a "General" component name. Only focus
 * mode, torch and flash take part in the dictionary exchange through GetValues and SetValues. The
 * other properties are not placed in that dictionary and change only through their accessors.
 */
using System.Collections.Generic;
using System.IO;
using Intermec.Components;
using static Intermec.DataCollection.DocumentCapture;
using Intermec.DataCollection.ImageConditioning;

namespace AlleTix.Settings
{
    public class General : Intermec.Components.Settings
    {
        /// <summary>
        /// Starting values. The constructor may lower imageRatioCheck, and SetValues may replace
        /// focusMode and torch.
        /// </summary>
        FocusCheckValue movementCheck = FocusCheckValue.PreCheckImage;
        int imageRatioCheck = 80;
        OutputCompressionValue fileFormat = OutputCompressionValue.JPEG;
        int compressionQuality = 60;
        FeaturesDemoComponents.GoodReadAction goodReadAction = FeaturesDemoComponents.GoodReadAction.Beep;
        TriggerPredefinedModeValue triggerMode = TriggerPredefinedModeValue.Manual;
        FocusMethodType focusMode = FocusMethodType.Automatic;
        TorchMethodType torch = TorchMethodType.TorchOn;
        short manualFocusLevel = 65;

        private const string mappingNameFocusMode = "Focus Mode";
        private const string mappingNameTorch = "Torch";
        private const string mappingNameFlash = "Flash";

        public FocusCheckValue MovementCheck
        {
            get { return movementCheck; }
            set { movementCheck = value; }
        }

        public int ImageAreaCaptureRatio
        {
            get { return imageRatioCheck; }
            set { imageRatioCheck = value; }
        }

        public OutputCompressionValue OutputCompression
        {
            get { return fileFormat; }
            set { fileFormat = value; }
        }

        public ColorModeEx ColorMode
        {
            get { return imageFormat; }
            set { imageFormat = value; }
        }

        public int OutputCompressionQuality
        {
            get { return compressionQuality; }
            set { compressionQuality = value; }
        }

        public FeaturesDemoComponents.GoodReadAction GoodReadAction
        {
            get { return goodReadAction; }
            set { goodReadAction = value; }
        }

        public bool EnableLocation
        {
            get { return enableLocationCapture; }
            set { enableLocationCapture = value; }
        }

        private const string generalSettingsName = "General";

        /// <summary>
        /// Names the settings under the owning component, e.g. "Imager\General". It also lowers the
        /// image area capture ratio from 80 to 50 when DocumentCaptureSettings reports camera
        /// support.
        /// </summary>
        public General(string componentName)
        {
            ComponentName = componentName + Path.DirectorySeparatorChar + generalSettingsName;
            if (DocumentCaptureSettings.CameraSupported)
            {
                imageRatioCheck = 50;
            }
        }

        public FocusMethodType FocusMode
        {
            get { return focusMode; }
            set { focusMode = value; }
        }

        public TorchMethodType Torch
        {
            get { return torch; }
            set { torch = value; }
        }
        public TriggerPredefinedModeValue TriggerMode
        {
            get { return triggerMode; }
            set { triggerMode = value; }
        }

        public short ManualFocusLevel
        {
            get { return manualFocusLevel; }
            set { manualFocusLevel = value; }
        }

        /// <summary>
        /// These have no initializers, so imageFormat and flash start at their enums' zero value
        /// until they are set.
        /// </summary>
        private ColorModeEx imageFormat;
        private bool enableLocationCapture = false;
        private FlashMethodType flash;
        public FlashMethodType Flash
        {
            get { return flash; }
            set { flash = value; }
        }

        /// <summary>
        /// Returns three boxed enums keyed by display name. SetValues must use the same key strings
        /// to read them back.
        /// </summary>
        public override Dictionary<string, object> GetValues()
        {
            Dictionary<string, object> diconary = new Dictionary<string, object>();
            diconary.Add(mappingNameFocusMode, FocusMode);
            diconary.Add(mappingNameTorch, Torch);
            diconary.Add(mappingNameFlash, Flash);
            return diconary;
        }

        /// <summary>
        /// Unknown keys are ignored. The fallbacks passed to TryParseEnum differ from the field
        /// defaults: torch falls back to NotAvailable although a new instance starts at TorchOn,
        /// and flash falls back to NotAvailable.
        /// </summary>
        public override void SetValues(Dictionary<string, object> values)
        {
            foreach (string key in values.Keys)
            {
                if (key == mappingNameFocusMode)
                {
                    FocusMode = (FocusMethodType)TryParseEnum(values[key], typeof(FocusMethodType), FocusMethodType.Automatic);
                }
                else if (key == mappingNameTorch)
                {
                    Torch = (TorchMethodType)TryParseEnum(values[key], typeof(TorchMethodType), TorchMethodType.NotAvailable);
                }
                else if (key == mappingNameFlash)
                {
                    Flash = (FlashMethodType)TryParseEnum(values[key], typeof(FlashMethodType), FlashMethodType.NotAvailable);
                }
            }
        }
    }
}
