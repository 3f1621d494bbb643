using System;
using FeaturesDemoComponents;
using Intermec.Components;
using Intermec.DataCollection;

namespace ImageCaptureComponent
{
    /// <summary>
    /// Extension helpers that toggle the imager's light and aimer, falling back to the SmartSystems
    /// wrapper where the hardware has no direct toggle.
    /// </summary>
    public static class ImagerHelpers
    {
        /// <summary>
        /// Zero means "not yet captured"; once a nonzero level is read from the wrapper it is kept
        /// for all later calls.
        /// </summary>
        private static int defaultIllumLevel = 0;

        public static void SetIllumOn(this Imager me, bool value)
        {
            // With a null imager the wrapper path is taken even on hardware that supports the
            // toggle.
            if (HardwareInfo.SupportsIlluminationToggle && me != null)
            {
                me.SetIllumOn = value;
                return;
            }

            // This is an RFD40, so we need to take some special steps to handle this
            if (SmartSystemsAPIWrapper.IlluminationLevel != 0 && defaultIllumLevel == 0)
            {
                // we fetched the actual default, so store it away
                defaultIllumLevel = SmartSystemsAPIWrapper.IlluminationLevel;
            }

            if (value)
            {
                // Zero means no nonzero level has been read yet, so a fixed fallback is used; off
                // always writes zero and leaves the cached default untouched.
                if (defaultIllumLevel == 0)
                {
                    // Value specified in RFD40 current hardware development spec
                    defaultIllumLevel = 60; 
                }

                // Turn the illumination on
                try
                {
                    SmartSystemsAPIWrapper.IlluminationLevel = defaultIllumLevel;
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex.ToString());
                }
            }
            else
            {
                // Turn the illumination off
                try
                {
                    SmartSystemsAPIWrapper.IlluminationLevel = 0;
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex.ToString());
                }
            }
        }

        public static bool GetIllumOn(this Imager me)
        {
            // Figure out whether the light is on or not
            bool lightOn = false;

            if (HardwareInfo.SupportsIlluminationToggle && me != null)
            {
                // we are no RFD40
                lightOn = me.SetIllumOn;
            }
            else
            {
                // we are RFD40
                lightOn = (SmartSystemsAPIWrapper.IlluminationLevel) > 0;
            }

            return lightOn;
        }

        // RFD40 Default aimer flashing setting...
        private static int defaultAimerSetting = Convert.ToInt32(Imager.AimerFlashingMode.AlwaysOn);

        public static void SetAimerOn(this Imager me, bool value)
        {
            // Only values 0 or 1 are cached as the default; any higher mode read back is ignored
            // and the previous default kept.
            if (Convert.ToInt32(SmartSystemsAPIWrapper.AimerMode) <= 1)
            {
                // we fetched the actual default, so store it away
                defaultAimerSetting = Convert.ToInt32(SmartSystemsAPIWrapper.AimerMode);
            }
            
            try
            {
                if (me != null)
                {
                    // Both the imager and the wrapper are written so either path reflects the
                    // request; a failure on either is only logged.
                    me.SetAimerOn = value;
                }

                if (value)
                {
                    if (me != null)
                    {
                        me.AimerFlashing = Imager.AimerFlashingMode.AlwaysOn;
                    }

                    SmartSystemsAPIWrapper.AimerMode = Imager.AimerFlashingMode.AlwaysOn;
                }
            else
            {
                    if (me != null)
                    {
                me.AimerFlashing = Imager.AimerFlashingMode.AlwaysOff;
                    }
            
                    SmartSystemsAPIWrapper.AimerMode = Imager.AimerFlashingMode.AlwaysOff;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex.ToString());
            }
        }


        public static bool GetAimerOn(this Imager me)
        {
            // Reads the wrapper mode even when the imager exposes its own toggle, so any mode
            // other than AlwaysOff counts as on.
            return (SmartSystemsAPIWrapper.AimerMode != Imager.AimerFlashingMode.AlwaysOff);
        }
    }
}
