// Stand-in for the device's imager (Intermec.DataCollection.Imager).
// A snapshot is the next image file (by name: .bmp, .gif, .jpg, .jpeg, .png, .tif, .tiff) in the
// folder that the environment variable IMAGER_IMAGES_DIR names, starting over after the last one.
// SnapShot writes it to the path it is given (making its folder) as the snapshot conditioning
// says: turned by ImageRotation (clockwise), shrunk by Subsampling (one pixel of each N) and
// stored as OutputCompression (BMP, or JPEG at OutputCompressionQuality). Without the folder, or
// with no image in it, a snapshot writes nothing.
// The conditioning belongs to the device: every imager shares it and it is kept in the registry,
// HKLM\Software\Intermec\Imager\SnapShot (and \Image for the preview), one value per setting.
namespace Intermec.DataCollection
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using Microsoft.Win32;
    using Intermec.DataCollection.ImageConditioning;

    public class Imager : IDisposable
    {
        public enum PresetMode
        {
            Barcode_1D_Mode,
            Standard_Mode,
            Reflective_Mode,
            Bright_Environment_Mode,
        }

        public enum AimerFlashingMode
        {
            AlwaysOff = 0,
            AlwaysOn = 1,
        }

        /// <summary>
        /// One set of conditioning values, read from and written to the registry.
        /// </summary>
        public class Conditioning
        {
            private readonly string keyName;

            internal Conditioning(string name)
            {
                keyName = @"Software\Intermec\Imager\" + name;
            }

            public int Brightness
            {
                get { return Get("Brightness", 0); }
                set { Put("Brightness", value); }
            }

            public ColorModeValue ColorMode
            {
                get { return (ColorModeValue)Get("ColorMode", 0); }
                set { Put("ColorMode", (int)value); }
            }

            public ContrastEnhancementValue ContrastEnhancement
            {
                get { return (ContrastEnhancementValue)Get("ContrastEnhancement", 0); }
                set { Put("ContrastEnhancement", (int)value); }
            }

            public ImageLightingCorrectionValue ImageLightingCorrection
            {
                get { return (ImageLightingCorrectionValue)Get("ImageLightingCorrection", 0); }
                set { Put("ImageLightingCorrection", (int)value); }
            }

            public ImageRotationValue ImageRotation
            {
                get { return (ImageRotationValue)Get("ImageRotation", 0); }
                set { Put("ImageRotation", (int)value); }
            }

            public int NoiseReduction
            {
                get { return Get("NoiseReduction", 0); }
                set { Put("NoiseReduction", value); }
            }

            public OutputCompressionValue OutputCompression
            {
                get { return (OutputCompressionValue)Get("OutputCompression", (int)OutputCompressionValue.JPEG); }
                set { Put("OutputCompression", (int)value); }
            }

            public int OutputCompressionQuality
            {
                get { return Get("OutputCompressionQuality", 100); }
                set { Put("OutputCompressionQuality", value); }
            }

            public SubsamplingValue Subsampling
            {
                get { return (SubsamplingValue)Get("Subsampling", 0); }
                set { Put("Subsampling", (int)value); }
            }

            public TextEnhancementValue TextEnhancement
            {
                get { return (TextEnhancementValue)Get("TextEnhancement", 0); }
                set { Put("TextEnhancement", (int)value); }
            }

            private int Get(string name, int defaultValue)
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
                {
                    return key == null ? defaultValue : Convert.ToInt32(key.GetValue(name, defaultValue));
                }
            }

            private void Put(string name, int value)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyName))
                {
                    key.SetValue(name, value);
                }
            }
        }

        private const string imagesVariable = "IMAGER_IMAGES_DIR";
        private static readonly string[] imageExtensions = { ".bmp", ".gif", ".jpg", ".jpeg", ".png", ".tif", ".tiff" };
        private static readonly RotateFlipType[] rotations =
            { RotateFlipType.RotateNoneFlipNone, RotateFlipType.Rotate90FlipNone, RotateFlipType.Rotate180FlipNone, RotateFlipType.Rotate270FlipNone };
        private static readonly object lockObj = new object();
        private static int nextImage;

        private readonly Conditioning snapShotConditioning = new Conditioning("SnapShot");
        private readonly Conditioning imageConditioning = new Conditioning("Image");
        private PresetMode preset = PresetMode.Standard_Mode;
        private AimerFlashingMode aimerFlashing = AimerFlashingMode.AlwaysOff;
        private bool enhanceContrast;
        private bool illumOn;
        private bool aimerOn;

        public bool ImageConditioningAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// The conditioning of the snapshots.
        /// </summary>
        public Conditioning SnapShotConditioning
        {
            get { return snapShotConditioning; }
        }

        /// <summary>
        /// The conditioning of the preview.
        /// </summary>
        public Conditioning ImageConditioning
        {
            get { return imageConditioning; }
        }

        public PresetMode Preset
        {
            get { return preset; }
            set { preset = value; }
        }

        public bool EnhanceContrast
        {
            get { return enhanceContrast; }
            set { enhanceContrast = value; }
        }

        public bool SetIllumOn
        {
            get { return illumOn; }
            set { illumOn = value; }
        }

        public bool SetAimerOn
        {
            get { return aimerOn; }
            set { aimerOn = value; }
        }

        public AimerFlashingMode AimerFlashing
        {
            get { return aimerFlashing; }
            set { aimerFlashing = value; }
        }

        /// <summary>
        /// Takes the next image and writes it to fileName as the snapshot conditioning says.
        /// </summary>
        public void SnapShot(string fileName)
        {
            string folder = Environment.GetEnvironmentVariable(imagesVariable);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return;
            }

            List<string> images = new List<string>();
            foreach (string file in Directory.GetFiles(folder))
            {
                if (Array.IndexOf(imageExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
                {
                    images.Add(file);
                }
            }
            if (images.Count == 0)
            {
                return;
            }
            images.Sort(StringComparer.Ordinal);

            string source;
            lock (lockObj)
            {
                source = images[nextImage++ % images.Count];
            }

            using (Bitmap image = new Bitmap(source))
            {
                image.RotateFlip(rotations[(int)snapShotConditioning.ImageRotation]);
                int step = (int)snapShotConditioning.Subsampling + 1;
                using (Bitmap taken = new Bitmap(image, Math.Max(1, image.Width / step), Math.Max(1, image.Height / step)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
                    using (FileStream stream = File.Create(fileName))
                    {
                        if (snapShotConditioning.OutputCompression == OutputCompressionValue.BMP)
                        {
                            taken.Save(stream, ImageFormat.Bmp);
                        }
                        else
                        {
                            EncoderParameters parameters = new EncoderParameters(1);
                            parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)snapShotConditioning.OutputCompressionQuality);
                            taken.Save(stream, JpegEncoder(), parameters);
                        }
                    }
                }
            }
        }

        private static ImageCodecInfo JpegEncoder()
        {
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
                if (codec.FormatID == ImageFormat.Jpeg.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        public void Dispose()
        {
        }
    }
}
