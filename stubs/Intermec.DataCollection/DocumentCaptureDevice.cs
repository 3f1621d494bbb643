// Stand-in for the device's document imager (Intermec.DataCollection.DocumentCapture; 004), with
// its event arguments, handler delegates and exceptions. The enums ButtonActionType and
// EnableDocumentCaptureValue stand in 005's DocumentCapture.cs (the other part of this class). The
// documents come from the folder that the environment variable IMAGER_IMAGES_DIR names (the imager
// that Imager.cs stands in for): each image file there (.bmp, .gif, .jpg, .jpeg, .png, .tif,
// .tiff), by name, is one document put under the imager and is captured once in the process, one a
// second while document capture and the trigger are enabled; a file added later is captured then. A
// snapshot is the next image file by name, starting over after the last (the trigger then leaves
// it). Each capture is written into CapturedDocumentLocation, named by its template ($(num): the
// next file number) and stored as the output compression says (BMP, JPEG at its quality, TIFF), in
// gray unless the colour mode is colour, turned by ImageRotation; the events come on the thread
// that created the object. A folder at its FolderMemoryLimit (MB; 0: none) rejects a capture
// (ExceedStorageLimit); one above 80% of it after a capture gives a LimitStorageWarning. Without
// the folder nothing is captured. The settings and file numbers belong to the device and are kept
// in the registry, HKLM\Software\Intermec\DocumentCapture. The camera ("Camera") has a focus; it is
// present only when CAMERA_IMAGES_DIR names a folder (the camera's, Intermec.Multimedia), which
// then stands in for IMAGER_IMAGES_DIR.
namespace Intermec.DataCollection
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using Microsoft.Win32;
    using Intermec.DataCollection.ImageConditioning;

    public delegate void DocumentCaptureEventHandler(object sender, DocumentCaptureEventArgs e);
    public delegate void SnapshotEventHandler(object sender, DocumentSnapshotCaptureEventArgs e);
    public delegate void DocumentCaptureGuidanceEventHandler(object sender, GuidanceEventArgs e);
    public delegate void DocumentCaptureErrorEventHandler(object sender, ErrorEventArgs e);

    public class DocumentCaptureEventArgs : EventArgs
    {
        private readonly bool inProcess;
        private readonly string file;

        public DocumentCaptureEventArgs(bool inProcess, string file)
        {
            this.inProcess = inProcess;
            this.file = file;
        }

        /// <summary>
        /// True while the document is being processed (no file yet).
        /// </summary>
        public bool DocCapInProcess { get { return inProcess; } }
        public string DocCapFile { get { return file; } }
    }

    public class DocumentSnapshotCaptureEventArgs : EventArgs
    {
        private readonly string file;

        public DocumentSnapshotCaptureEventArgs(string file)
        {
            this.file = file;
        }

        public string SnapshotFile { get { return file; } }
    }

    public class GuidanceEventArgs : EventArgs
    {
        public bool ImagerFar;
        public bool FocusCheckFailure;
        public bool ImagerSharp;
        public bool InternalError;
    }

    public class ErrorEventArgs : EventArgs
    {
        private readonly bool captureClosed, captureError, fileSaveError, limitStorageWarning, exceedStorageLimit;
        private readonly string errorMessage;

        public ErrorEventArgs(bool captureClosed, bool captureError, bool fileSaveError, bool limitStorageWarning,
            bool exceedStorageLimit, bool snapshotError, bool settingError, string errorMessage)
        {
            this.captureClosed = captureClosed;
            this.captureError = captureError;
            this.fileSaveError = fileSaveError;
            this.limitStorageWarning = limitStorageWarning;
            this.exceedStorageLimit = exceedStorageLimit;
            this.errorMessage = errorMessage;
        }

        public bool CaptureClosed { get { return captureClosed; } }
        public bool CaptureError { get { return captureError; } }
        public bool FileSaveError { get { return fileSaveError; } }
        public bool LimitStorageWarning { get { return limitStorageWarning; } }
        public bool ExceedStorageLimit { get { return exceedStorageLimit; } }
        public string ErrorMessage { get { return errorMessage; } }
    }

    public class ImagerException : Exception
    {
        public ImagerException(string message) : base(message) { }
    }

    public class DocumentCaptureException : Exception
    {
        private readonly int result;

        public DocumentCaptureException(int hResult, string message) : base(message)
        {
            result = hResult;
        }

        /// <summary>
        /// -3 unsupported, -4 in use, -5 disabled by policy, -6 other.
        /// </summary>
        public int hResult { get { return result; } }
    }

    public class DocumentCaptureFirmwareSupportException : DocumentCaptureException
    {
        public DocumentCaptureFirmwareSupportException(string message) : base(-3, message) { }
    }

    public partial class DocumentCapture : IDisposable
    {
        public enum ButtonID { Left, Right, E }

        public enum FocusMethodType
        {
            NotAvailable = -1,
            Automatic = 0, Auto = Automatic, AutoFocus = Automatic, CONTINUOUS = Automatic,
            Single = 1,
            Manual = 2, Locked = Manual,
            Macro = 3,
            Extended = 4,
        }

        public enum FlashMethodType { NotAvailable = -1, Off = 0, OFF = Off, On = 1, Automatic = 2, One_Time_Flash = 3 }

        public enum TorchMethodType { NotAvailable = -1, Off = 0, On = 1, ALWAYS_ON = On, TorchOn = On, Automatic = 2, Auto = Automatic }

        public enum FocusCheckValue
        {
            Disable = 0, Off = Disable,
            Enable_Medium_Sensitivity = 1, Medium = Enable_Medium_Sensitivity,
            Enable_High_Sensitivity = 2, High = Enable_High_Sensitivity,
            PreCheckImage = 3,
        }

        public enum TriggerPredefinedModeValue { Do_Not_Use_Predefined_Mode = 0, Manual = Do_Not_Use_Predefined_Mode, Trigger_Default = 1, Trigger_On = 2 }

        public enum TriggerEnableValue { Trigger_Disabled = 0, Trigger_Enabled = 1 }

        public enum PerspectiveCorrectionValue { Disable = 0, Enable = 1, Auto = 2 }

        private const string imagesVariable = "IMAGER_IMAGES_DIR";
        private const string cameraVariable = "CAMERA_IMAGES_DIR";
        private const string keyName = @"Software\Intermec\DocumentCapture";
        private static readonly string[] imageExtensions = { ".bmp", ".gif", ".jpg", ".jpeg", ".png", ".tif", ".tiff" };
        private static readonly RotateFlipType[] rotations =
            { RotateFlipType.RotateNoneFlipNone, RotateFlipType.Rotate90FlipNone, RotateFlipType.Rotate180FlipNone, RotateFlipType.Rotate270FlipNone };

        private readonly string folder;
        private readonly bool camera;
        // The documents the device has captured: each is captured once, whichever object opened it
        private static readonly List<string> captured = new List<string>();
        private readonly System.Windows.Forms.Timer trigger = new System.Windows.Forms.Timer();
        private int nextSnapshot;
        private bool snapshotPending;
        private Dictionary<ButtonID, ButtonActionType> buttons = new Dictionary<ButtonID, ButtonActionType>();
        private int[] viewFinder = { 0, 0, 240, 320 };

        public event DocumentCaptureEventHandler Capture;
        public event SnapshotEventHandler SnapshotCapture;
        public event DocumentCaptureGuidanceEventHandler Guidance;
        public event DocumentCaptureErrorEventHandler Error;

        /// <summary>
        /// Opens the imager.
        /// </summary>
        public DocumentCapture() : this(null) { }

        /// <summary>
        /// Opens the device named ("Camera": the camera).
        /// </summary>
        public DocumentCapture(string device)
        {
            camera = device == "Camera";
            folder = Environment.GetEnvironmentVariable(camera ? cameraVariable : imagesVariable);
            if (camera && (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)))
                throw new DocumentCaptureException(-3, "No camera");
            trigger.Interval = 1000;
            trigger.Tick += new EventHandler(trigger_Tick);
            trigger.Enabled = true;
        }

        #region Properties
        // The settings belong to the device: every open shares them and they are kept in the registry.
        public string CapturedDocumentLocation { get { return (string)Get("CapturedDocumentLocation", @"\My Documents\MDI\"); } set { Put("CapturedDocumentLocation", value); } }
        public string FileNameTemplate { get { return (string)Get("FileNameTemplate", "doc_$(num)"); } set { Put("FileNameTemplate", value); } }
        public string SnapShotFileNameTemplate { get { return (string)Get("SnapShotFileNameTemplate", "snap_$(num)"); } set { Put("SnapShotFileNameTemplate", value); } }
        public int FolderMemoryLimit { get { return Convert.ToInt32(Get("FolderMemoryLimit", 13)); } set { Put("FolderMemoryLimit", value); } }
        public ColorModeValue ColorMode { get { return (ColorModeValue)Convert.ToInt32(Get("ColorMode", (int)ColorModeValue.Colormode_Grayscale)); } set { Put("ColorMode", (int)value); } }
        public ColorModeValue SnapShotColorMode { get { return (ColorModeValue)Convert.ToInt32(Get("SnapShotColorMode", (int)ColorModeValue.Colormode_Grayscale)); } set { Put("SnapShotColorMode", (int)value); } }
        public OutputCompressionValue OutputCompression { get { return (OutputCompressionValue)Convert.ToInt32(Get("OutputCompression", (int)OutputCompressionValue.JPEG)); } set { Put("OutputCompression", (int)value); } }
        public OutputCompressionValue SnapShotOutputCompression { get { return (OutputCompressionValue)Convert.ToInt32(Get("SnapShotOutputCompression", (int)OutputCompressionValue.JPEG)); } set { Put("SnapShotOutputCompression", (int)value); } }
        public int OutputCompressionQuality { get { return Convert.ToInt32(Get("OutputCompressionQuality", 60)); } set { Put("OutputCompressionQuality", value); } }
        public int SnapShotOutputCompressionQuality { get { return Convert.ToInt32(Get("SnapShotOutputCompressionQuality", 60)); } set { Put("SnapShotOutputCompressionQuality", value); } }
        public ColorConversionValue DocumentColorConversion { get { return (ColorConversionValue)Convert.ToInt32(Get("DocumentColorConversion", 0)); } set { Put("DocumentColorConversion", (int)value); } }
        public ColorConversionValue SnapShotColorConversion { get { return (ColorConversionValue)Convert.ToInt32(Get("SnapShotColorConversion", 0)); } set { Put("SnapShotColorConversion", (int)value); } }
        public ContrastEnhancementValue ContrastEnhancement { get { return (ContrastEnhancementValue)Convert.ToInt32(Get("ContrastEnhancement", 0)); } set { Put("ContrastEnhancement", (int)value); } }
        public ContrastEnhancementValue SnapShotContrastEnhancement { get { return (ContrastEnhancementValue)Convert.ToInt32(Get("SnapShotContrastEnhancement", 0)); } set { Put("SnapShotContrastEnhancement", (int)value); } }
        public TextEnhancementValue TextEnhancement { get { return (TextEnhancementValue)Convert.ToInt32(Get("TextEnhancement", 0)); } set { Put("TextEnhancement", (int)value); } }
        public TextEnhancementValue SnapShotTextEnhancement { get { return (TextEnhancementValue)Convert.ToInt32(Get("SnapShotTextEnhancement", 0)); } set { Put("SnapShotTextEnhancement", (int)value); } }
        public ImageLightingCorrectionValue ImageLightingCorrection { get { return (ImageLightingCorrectionValue)Convert.ToInt32(Get("ImageLightingCorrection", 0)); } set { Put("ImageLightingCorrection", (int)value); } }
        public ImageLightingCorrectionValue SnapShotImageLightingCorrection { get { return (ImageLightingCorrectionValue)Convert.ToInt32(Get("SnapShotImageLightingCorrection", 0)); } set { Put("SnapShotImageLightingCorrection", (int)value); } }
        public int NoiseReduction { get { return Convert.ToInt32(Get("NoiseReduction", 0)); } set { Put("NoiseReduction", value); } }
        public int SnapShotNoiseReduction { get { return Convert.ToInt32(Get("SnapShotNoiseReduction", 0)); } set { Put("SnapShotNoiseReduction", value); } }
        public ImageRotationValue ImageRotation { get { return (ImageRotationValue)Convert.ToInt32(Get("ImageRotation", 0)); } set { Put("ImageRotation", (int)value); } }
        public PerspectiveCorrectionValue PerspectiveCorrection { get { return (PerspectiveCorrectionValue)Convert.ToInt32(Get("PerspectiveCorrection", 0)); } set { Put("PerspectiveCorrection", (int)value); } }
        public ColorModeBrightnessThresholdValue ColorModeBrightnessThreshold { get { return (ColorModeBrightnessThresholdValue)Convert.ToInt32(Get("ColorModeBrightnessThreshold", 0)); } set { Put("ColorModeBrightnessThreshold", (int)value); } }
        public int Brightness { get { return Convert.ToInt32(Get("Brightness", 0)); } set { Put("Brightness", value); } }
        public EnableDocumentCaptureValue EnableDocumentCapture;
        public bool EnableLocation { get { return Convert.ToBoolean(Get("EnableLocation", false)); } set { Put("EnableLocation", value.ToString()); } }
        public TriggerEnableValue TriggerEnable;
        public TriggerPredefinedModeValue TriggerPredefinedMode { get { return (TriggerPredefinedModeValue)Convert.ToInt32(Get("TriggerPredefinedMode", 0)); } set { Put("TriggerPredefinedMode", (int)value); } }
        public FocusCheckValue FocusCheck { get { return (FocusCheckValue)Convert.ToInt32(Get("FocusCheck", 0)); } set { Put("FocusCheck", (int)value); } }
        public int ImageAreaCaptureRatio { get { return Convert.ToInt32(Get("ImageAreaCaptureRatio", 80)); } set { Put("ImageAreaCaptureRatio", value); } }
        public FlashMethodType FlashMethod { get { return (FlashMethodType)Convert.ToInt32(Get("FlashMethod", 0)); } set { Put("FlashMethod", (int)value); } }
        public TorchMethodType TorchMethod { get { return (TorchMethodType)Convert.ToInt32(Get("TorchMethod", 0)); } set { Put("TorchMethod", (int)value); } }
        public bool ViewFinderEnable;
        public short ManualFocusSetting { get { return Convert.ToInt16(Get("ManualFocusSetting", 128)); } set { Put("ManualFocusSetting", (int)value); } }
        public short MinimumFocusValue { get { return 0; } }
        public short MaximumFocusValue { get { return 255; } }
        public short FocusIncrementValue { get { return 1; } }

        public FocusMethodType FocusMethod
        {
            get { return camera ? (FocusMethodType)Convert.ToInt32(Get("FocusMethod", 0)) : FocusMethodType.NotAvailable; }
            set { if (camera) Put("FocusMethod", (int)value); }
        }

        public bool isFocusConfigSupported { get { return camera; } }
        public bool isMacroFocusSupported { get { return camera; } }
        public bool isExtendedFocusSupported { get { return camera; } }

        public int NextFileNumber { get { return Convert.ToInt32(Get("NextFileNumber", 1)); } set { Put("NextFileNumber", value); } }
        public int SnapShotNextFileNumber { get { return Convert.ToInt32(Get("SnapShotNextFileNumber", 1)); } set { Put("SnapShotNextFileNumber", value); } }
        #endregion

        #region Methods
        /// <summary>
        /// Asks for a snapshot; SnapshotCapture brings it.
        /// </summary>
        public void SnapShot()
        {
            snapshotPending = true;
            trigger.Interval = 100;
        }

        public void GetButtonAction(ButtonID button, ref ButtonActionType action)
        {
            if (buttons.ContainsKey(button))
                action = buttons[button];
        }

        public void SetButtonAction(ButtonID button, ButtonActionType action)
        {
            buttons[button] = action;
        }

        public void SetViewFinderCoordinates(int left, int top, int right, int bottom)
        {
            viewFinder = new int[] { left, top, right, bottom };
        }

        public string GetViewFinderCoordinates()
        {
            return string.Join(",", Array.ConvertAll(viewFinder, delegate(int i) { return i.ToString(); }));
        }

        /// <summary>
        /// Status commands go to the imager's viewfinder; here there is none to show.
        /// </summary>
        public void WriteStatusCommand(byte[] command, int length)
        {
        }

        public void Dispose()
        {
            trigger.Enabled = false;
            trigger.Dispose();
        }
        #endregion

        private void trigger_Tick(object sender, EventArgs e)
        {
            trigger.Interval = 1000;
            List<string> images = Images();
            if (snapshotPending)
            {
                snapshotPending = false;
                if (images.Count > 0)
                {
                    // The document under the imager has been taken: the trigger leaves it.
                    captured.Add(images[nextSnapshot % images.Count]);
                    string file = Take(images[nextSnapshot++ % images.Count], SnapShotFileNameTemplate, "SnapShotNextFileNumber",
                        SnapShotOutputCompression, SnapShotOutputCompressionQuality, SnapShotColorMode, SnapShotColorConversion);
                    if (file != null && SnapshotCapture != null)
                        SnapshotCapture(this, new DocumentSnapshotCaptureEventArgs(file));
                }
                return;
            }
            if (EnableDocumentCapture != EnableDocumentCaptureValue.ENABLE || TriggerEnable != TriggerEnableValue.Trigger_Enabled)
                return;
            foreach (string image in images)
            {
                if (captured.Contains(image))
                    continue;
                captured.Add(image);
                if (Capture != null)
                    Capture(this, new DocumentCaptureEventArgs(true, null));
                string file = Take(image, FileNameTemplate, "NextFileNumber", OutputCompression, OutputCompressionQuality, ColorMode, DocumentColorConversion);
                if (file != null && Capture != null)
                    Capture(this, new DocumentCaptureEventArgs(false, file));
                return;
            }
        }

        private List<string> Images()
        {
            List<string> images = new List<string>();
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                foreach (string file in Directory.GetFiles(folder))
                    if (Array.IndexOf(imageExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
                        images.Add(file);
            images.Sort(StringComparer.Ordinal);
            return images;
        }

        /// <summary>
        /// Writes the image into the capture folder; null when it was rejected.
        /// </summary>
        private string Take(string source, string template, string counter, OutputCompressionValue format, int quality,
            ColorModeValue colorMode, ColorConversionValue conversion)
        {
            if (FolderMemoryLimit > 0 && FolderSize() >= FolderMemoryLimit * 1048576L)
            {
                RaiseError(new ErrorEventArgs(false, false, false, false, true, false, false, string.Empty));
                return null;
            }
            int number = Convert.ToInt32(Get(counter, 1));
            string extension = format == OutputCompressionValue.BMP ? ".bmp" : format == OutputCompressionValue.TIFF ? ".tiff" : ".jpg";
            string file = CapturedDocumentLocation + template.Replace("$(num)", number.ToString()) + extension;
            try
            {
                Directory.CreateDirectory(CapturedDocumentLocation);
                using (Bitmap image = new Bitmap(source))
                {
                    image.RotateFlip(rotations[(int)ImageRotation]);
                    using (Bitmap taken = (colorMode == ColorModeValue.Color_Color && conversion != ColorConversionValue.Color_Conversion_Grayscale) ? new Bitmap(image) : Gray(image))
                    using (FileStream stream = File.Create(file))
                    {
                        if (format == OutputCompressionValue.JPEG)
                        {
                            EncoderParameters parameters = new EncoderParameters(1);
                            parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                            taken.Save(stream, Codec(ImageFormat.Jpeg), parameters);
                        }
                        else
                            taken.Save(stream, format == OutputCompressionValue.BMP ? ImageFormat.Bmp : ImageFormat.Tiff);
                    }
                }
            }
            catch (Exception ex)
            {
                RaiseError(new ErrorEventArgs(false, false, true, false, false, false, false, ex.Message));
                return null;
            }
            Put(counter, number + 1);
            if (FolderMemoryLimit > 0 && FolderSize() > FolderMemoryLimit * 1048576L * 8 / 10)
                RaiseError(new ErrorEventArgs(false, false, false, true, false, false, false, string.Empty));
            return file;
        }

        private long FolderSize()
        {
            long size = 0;
            if (Directory.Exists(CapturedDocumentLocation))
                foreach (string f in Directory.GetFiles(CapturedDocumentLocation))
                    size += new FileInfo(f).Length;
            return size;
        }

        private void RaiseError(ErrorEventArgs args)
        {
            if (Error != null)
                Error(this, args);
        }

        private static Bitmap Gray(Bitmap image)
        {
            Bitmap gray = new Bitmap(image.Width, image.Height);
            ImageAttributes attributes = new ImageAttributes();
            float[] l = { 0.30f, 0.59f, 0.11f, 0, 0 };
            attributes.SetColorMatrix(new ColorMatrix(new float[][] { l, l, l, new float[] { 0, 0, 0, 1, 0 }, new float[] { 0, 0, 0, 0, 1 } }));
            using (Graphics g = Graphics.FromImage(gray))
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            return gray;
        }

        private static ImageCodecInfo Codec(ImageFormat format)
        {
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
                if (codec.FormatID == format.Guid)
                    return codec;
            return null;
        }

        private static object Get(string name, object defaultValue)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
                return key == null ? defaultValue : key.GetValue(name, defaultValue);
        }

        private static void Put(string name, object value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyName))
                key.SetValue(name, value);
        }
    }
}
