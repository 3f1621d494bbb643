/*
 * Holds image-conditioning and document-capture choices behind plain get/set properties that do no
 * range checks. The defaults are dynamic contrast, normal text enhancement, automatic perspective
 * and lighting correction, and noise filtering 2. The constructor may then change two of these.
 */
using FeaturesDemoComponents;
using Intermec.DataCollection;

namespace AlleTix.Settings
{
    public class Conditioning
    {
        private Intermec.DataCollection.ImageConditioning.ContrastEnhancementValue contrastEnhancement = Intermec.DataCollection.ImageConditioning.ContrastEnhancementValue.Dynamic;
        private Intermec.DataCollection.ImageConditioning.TextEnhancementValue textEnhancement = Intermec.DataCollection.ImageConditioning.TextEnhancementValue.Normal;
        private Intermec.DataCollection.DocumentCapture.PerspectiveCorrectionValue enablePerspectiveCorrection = Intermec.DataCollection.DocumentCapture.PerspectiveCorrectionValue.Auto;
        private Intermec.DataCollection.ImageConditioning.ImageLightingCorrectionValue enableLightingCorrection = Intermec.DataCollection.ImageConditioning.ImageLightingCorrectionValue.Auto;
        /// <summary>
        /// Stays 2 unless the constructor finds camera support.
        /// </summary>
        private int noiseFilteringValue = 2;
        /// <summary>
        /// No initializer, so rotation starts at the enum's zero value.
        /// </summary>
        private Intermec.DataCollection.ImageConditioning.ImageRotationValue rotation;

        public Intermec.DataCollection.ImageConditioning.ContrastEnhancementValue ContrastEnhancement
        {
            get { return contrastEnhancement; }
            set { contrastEnhancement = value; }
        }
        public Intermec.DataCollection.ImageConditioning.TextEnhancementValue TextEnhancement
        {
            get { return textEnhancement; }
            set { textEnhancement = value; }
        }
        public Intermec.DataCollection.DocumentCapture.PerspectiveCorrectionValue PerspectiveCorrection
        {
            get { return enablePerspectiveCorrection; }
            set { enablePerspectiveCorrection = value; }
        }
        public Intermec.DataCollection.ImageConditioning.ImageLightingCorrectionValue ImageLightingCorrection
        {
            get { return enableLightingCorrection; }
            set { enableLightingCorrection = value; }
        }
        public int NoiseReduction
        {
            get { return noiseFilteringValue; }
            set { noiseFilteringValue = value; }
        }
        public Intermec.DataCollection.ImageConditioning.ImageRotationValue ImageRotation
        {
            get { return rotation; }
            set { rotation = value; }
        }
        /// <summary>
        /// Field initializers run before this body. When DocumentCaptureSettings.CameraSupported is
        /// true, lighting correction becomes Disable and noise filtering 0, replacing the Auto and
        /// 2 defaults.
        /// </summary>
        public Conditioning(string componentName)
        {
            if (DocumentCaptureSettings.CameraSupported)
            {
                enableLightingCorrection = Intermec.DataCollection.ImageConditioning.ImageLightingCorrectionValue.Disable;
                noiseFilteringValue = 0;
            }
        }
    }
}
