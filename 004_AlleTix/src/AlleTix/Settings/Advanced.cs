/*
 * Holds a brightness value (starting at 0) and a color-mode brightness threshold (starting at
 * Dynamic) behind plain get/set properties that accept any value.
 */
using Intermec.DataCollection;
using FeaturesDemoComponents;

namespace AlleTix.Settings
{
    public class Advanced
    {
        private Intermec.DataCollection.ImageConditioning.ColorModeBrightnessThresholdValue brightnessThreshold = Intermec.DataCollection.ImageConditioning.ColorModeBrightnessThresholdValue.Dynamic;
        private int brightness = 0;

        public int Brightness
        {
            get { return brightness; }
            set { brightness = value; }
        }
        public Intermec.DataCollection.ImageConditioning.ColorModeBrightnessThresholdValue ColorModeBrightnessThreshold
        {
            get { return brightnessThreshold; }
            set { brightnessThreshold = value; }
        }
    }
}
