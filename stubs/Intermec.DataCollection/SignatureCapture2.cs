// Stand-in for the device's signature imager (Intermec.DataCollection.SignatureCapture2, scenario).
// The imager looks at every barcode the scanner decodes (BarcodeReader). A barcode that matches an
// applied scenario (mode Enable, its barcode identifier, its length unless 0, its mask with '*'
// for any characters) takes the next entry, by name, of the folder that the environment variable
// SIGNATURE_IMAGES_DIR names, starting over after the last one:
// - an image file (.bmp, .gif, .jpg, .jpeg, .png, .tif, .tiff) is the signature captured: it is
//   written as the scenario's output format (JPEG at its quality setting) to the scenario's file
//   name with its padding (DigitAppend: the first free number, DigitLeadingZeroes: four digits)
//   and raised through Capture with that file name;
// - a .txt file holds the direction hints the imager gives instead (the signature is not in
//   view): one word a line, "back", "closer", "up", "down", "left" or "right", each raised
//   through Direction.
// Without the folder, or with nothing in it, the imager captures nothing.
// The light goal and the four scenarios belong to the device: every imager shares them.
namespace Intermec.DataCollection
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Text.RegularExpressions;

    public class CaptureEventArgs : EventArgs
    {
        private string filename;

        public CaptureEventArgs(string filename)
        {
            this.filename = filename;
        }

        /// <summary>
        /// The file the signature was written to.
        /// </summary>
        public string Filename
        {
            get { return filename; }
        }
    }

    public class DirectionEventArgs : EventArgs
    {
        public bool MoveBackward;
        public bool MoveForward;
        public bool MoveUp;
        public bool MoveDown;
        public bool MoveLeft;
        public bool MoveRight;
    }

    public delegate void Sigcap2CaptureEventHandler(object sender, CaptureEventArgs args);
    public delegate void Sigcap2DirectionEventHandler(object sender, DirectionEventArgs args);

    /// <summary>
    /// One capture scenario. Its values take effect on the device when Apply is called.
    /// </summary>
    public class scenario
    {
        public enum ModeType
        {
            Disable,
            Enable,
        }

        /// <summary>
        /// The barcode types, numbered as the scanner's reads report them (SymbologyDetail).
        /// </summary>
        public enum BarcodeIdentifierType
        {
            Code39 = 0x0D,
            Code128 = 0x17,
            QrCode = 0x29,
        }

        public enum FilePaddingType
        {
            DigitAppend = 1,
            DigitLeadingZeroes = 2,
        }

        public enum ProjectiveMappingResolutionType
        {
            OneOver640x480,
            OneOver1024x768,
        }

        public enum EnableDisable
        {
            Enable = 1,
        }

        public enum FocusType
        {
            Enable = 1,
        }

        [Flags]
        public enum AutomaticCorrectionType
        {
            None = 0,
            Contrast = 1,
            AutoLevel = 2,
        }

        public enum FileOutputFormatType
        {
            JPEG,
        }

        public enum CaptionPositionType
        {
        }

        public enum DateTimePositionType
        {
        }

        public enum OutputFormatMode
        {
        }

        private scenario applied;

        public int AreaHeight;
        public int AreaWidth;
        public AutomaticCorrectionType AutomaticCorrection;
        public int BarcodeHeight;
        public BarcodeIdentifierType BarcodeIdentifier;
        public int BarcodeLength;
        public string BarcodeMask;
        public int BarcodeWidth;
        public CaptionPositionType CaptionPosition;
        public string CaptionString;
        public EnableDisable ContrastEnhancement;
        public DateTimePositionType DateTimePosition;
        public string Filename;
        public FileOutputFormatType FileOutputFormat;
        public FilePaddingType FilePadding;
        public byte Filtering;
        public bool FlipPicture;
        public FocusType FocusCheck;
        public int HorizontalOffset;
        public int ICBrightness;
        public int ImageRatioCheck;
        public bool MirrorPicture;
        public ModeType Mode;
        public OutputFormatMode OutputFormat;
        public ProjectiveMappingResolutionType ProjectiveMappingResolution;
        public byte QualitySetting = 100;
        public EnableDisable Sharpening;
        public int VerticalOffset;

        /// <summary>
        /// Hands the scenario's values to the device.
        /// </summary>
        public void Apply()
        {
            lock (this)
            {
                applied = (scenario)MemberwiseClone();
            }
        }

        /// <summary>
        /// The values the device uses, or null before the first Apply.
        /// </summary>
        internal scenario Applied
        {
            get { lock (this) { return applied; } }
        }

        internal bool Matches(string data, int symbologyDetail)
        {
            return Mode == ModeType.Enable &&
                (int)BarcodeIdentifier == symbologyDetail &&
                (BarcodeLength == 0 || BarcodeLength == data.Length) &&
                (string.IsNullOrEmpty(BarcodeMask) ||
                 Regex.IsMatch(data, "^" + Regex.Escape(BarcodeMask).Replace(@"\*", ".*") + "$"));
        }

        /// <summary>
        /// The file a capture is written to: the file name, its padding and the format's extension.
        /// </summary>
        internal string CaptureFile()
        {
            string extension = ".jpg";
            if (FilePadding == FilePaddingType.DigitAppend || FilePadding == FilePaddingType.DigitLeadingZeroes)
            {
                for (int i = 1; ; i++)
                {
                    string name = Filename + (FilePadding == FilePaddingType.DigitAppend ? i.ToString() : i.ToString("0000")) + extension;
                    if (!File.Exists(name))
                    {
                        return name;
                    }
                }
            }
            return Filename + extension;
        }
    }

    public class SignatureCapture2 : IDisposable
    {
        public const string ImagesDirVariable = "SIGNATURE_IMAGES_DIR";
        private static readonly string[] imageExtensions = { ".bmp", ".gif", ".jpg", ".jpeg", ".png", ".tif", ".tiff" };

        // The device's settings and the imagers that watch the scanner.
        private static readonly object device = new object();
        private static readonly scenario[] scenarios = { new scenario(), new scenario(), new scenario(), new scenario() };
        private static readonly List<SignatureCapture2> imagers = new List<SignatureCapture2>();
        private static int lightGoal = 128;
        private static int nextEntry;

        public event Sigcap2CaptureEventHandler Capture;
        public event Sigcap2DirectionEventHandler Direction;

        public SignatureCapture2()
        {
            lock (device)
            {
                imagers.Add(this);
            }
        }

        public int LightGoal
        {
            get { return lightGoal; }
            set { lightGoal = value; }
        }

        public scenario Scenario1
        {
            get { return scenarios[0]; }
        }

        public scenario Scenario2
        {
            get { return scenarios[1]; }
        }

        public scenario Scenario3
        {
            get { return scenarios[2]; }
        }

        public scenario Scenario4
        {
            get { return scenarios[3]; }
        }

        public bool SupportSigCapImageConditioning
        {
            get { return true; }
        }

        public void Dispose()
        {
            lock (device)
            {
                imagers.Remove(this);
            }
        }

        /// <summary>
        /// Called by the scanner for each barcode it decodes.
        /// </summary>
        internal static void Decoded(string data, int symbologyDetail)
        {
            scenario match = null;
            foreach (scenario s in scenarios)
            {
                scenario a = s.Applied;
                if (match == null && a != null && a.Matches(data, symbologyDetail))
                {
                    match = a;
                }
            }
            SignatureCapture2[] watching;
            string entry;
            lock (device)
            {
                watching = imagers.ToArray();
                entry = match != null && watching.Length > 0 ? NextEntry() : null;
            }
            if (entry == null)
            {
                return;
            }
            if (Path.GetExtension(entry).ToLowerInvariant() == ".txt")
            {
                foreach (string line in File.ReadAllLines(entry))
                {
                    DirectionEventArgs args = Hint(line.Trim().ToLowerInvariant());
                    foreach (SignatureCapture2 imager in watching)
                    {
                        Sigcap2DirectionEventHandler handler = imager.Direction;
                        if (args != null && handler != null)
                        {
                            handler(imager, args);
                        }
                    }
                }
                return;
            }
            string file = match.CaptureFile();
            string folder = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            using (Bitmap image = new Bitmap(entry))
            {
                EncoderParameters quality = new EncoderParameters(1);
                quality.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)match.QualitySetting);
                using (FileStream stream = File.Create(file))
                {
                    image.Save(stream, Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid), quality);
                }
            }
            foreach (SignatureCapture2 imager in watching)
            {
                Sigcap2CaptureEventHandler handler = imager.Capture;
                if (handler != null)
                {
                    handler(imager, new CaptureEventArgs(file));
                }
            }
        }

        /// <summary>
        /// The next image or hints file of the images folder, or null.
        /// </summary>
        private static string NextEntry()
        {
            string dir = Environment.GetEnvironmentVariable(ImagesDirVariable);
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                return null;
            }
            List<string> entries = new List<string>();
            foreach (string file in Directory.GetFiles(dir))
            {
                string extension = Path.GetExtension(file).ToLowerInvariant();
                if (extension == ".txt" || Array.IndexOf(imageExtensions, extension) >= 0)
                {
                    entries.Add(file);
                }
            }
            if (entries.Count == 0)
            {
                return null;
            }
            entries.Sort(StringComparer.Ordinal);
            nextEntry %= entries.Count;
            return entries[nextEntry++];
        }

        private static DirectionEventArgs Hint(string word)
        {
            DirectionEventArgs args = new DirectionEventArgs();
            switch (word)
            {
                case "back": args.MoveBackward = true; break;
                case "closer": args.MoveForward = true; break;
                case "up": args.MoveUp = true; break;
                case "down": args.MoveDown = true; break;
                case "left": args.MoveLeft = true; break;
                case "right": args.MoveRight = true; break;
                default: return null;
            }
            return args;
        }
    }
}
