// Stand-in for the device's camera (Intermec.Multimedia.Camera, 013's Camera component).
// What the camera sees is the next image file by name (.bmp, .gif, .jpg, .jpeg, .png, .tif,
// .tiff; starting over after the last) of the folder that the environment variable
// CAMERA_IMAGES_DIR names. The viewfinder (a PictureBox) shows that frame; Snapshot takes it on a
// worker thread and raises SnapshotEvent: the frame scaled by the snapshot resolution (Highest the
// whole frame, Medium a half, Lowest a quarter), the caption and the date/time imprinted where
// their positions say, written as BMP or JPEG (at JPGQuality) to SnapshotFile's folder under its
// file name with its padding (INDEX: the number after the highest there, PrefixZero: the same in
// four digits, DATETIME: -yyyy-MM-dd-HH-mm-ss) and .BMP or .JPG. Without the folder, or with no
// image in it, a snapshot writes nothing and reports SNAPSHOT_FAILED.
// Flash, white balance (in kelvin), brightness and motion detection are kept as set.
namespace Intermec.Multimedia
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    public class Camera : IDisposable
    {
        public enum PictureBoxUpdateType
        {
            PictureBox_Timer,
        }

        public enum ImageType
        {
            BMP = 1,
            JPEG = 2,
        }

        public enum ImageResolutionType
        {
            Lowest = 0,
            Medium = 1,
            Highest = 2,
            Normal = Lowest,
            Fine = Medium,
            SuperFine = Highest,
        }

        public enum FilenamePaddingType
        {
            PrefixZero,
            INDEX,
            DATETIME,
        }

        public enum ImprintCaptionPosType
        {
            NotSet = 0,
            Top_Left,
            Top,
            Top_Right,
            MIDDLE_LEFT,
            MIDDLE_CENTER,
            MIDDLE_RIGHT,
            Bottom_Left,
            Bottom,
            Bottom_Right,
            NOT_SELECTED = NotSet,
            ImprintCaption_NONE = NotSet,
            BOTTOM_LEFT = Bottom_Left,
            BOTTOM_CENTER = Bottom,
            BOTTOM_RIGHT = Bottom_Right,
            // The middle cell of the settings form's grid
            Left_Bottom = MIDDLE_CENTER,
        }

        public enum ImprintDateTimePosType
        {
            NotSet = 0,
            Top_Left,
            Top_Right,
            MIDDLE_LEFT,
            MIDDLE_RIGHT,
            Bottom_Left,
            Bottom_Right,
            NOT_SELECTED = NotSet,
            ImprintDateTime_NONE = NotSet,
            BOTTOM_LEFT = Bottom_Left,
            BOTTOM_RIGHT = Bottom_Right,
        }

        public enum ImprintCompassPosType
        {
            NotSet = 0,
            Left_Top,
            Right_Top,
            Left_Bottom,
            Right_Bottom,
            ImprintCompass_NONE = NotSet,
        }

        /// <summary>
        /// A setting of the camera between MinValue and MaxValue, or automatic.
        /// </summary>
        public class Feature
        {
            private readonly int minValue;
            private readonly int maxValue;
            private int currentValue;
            private bool auto;

            internal Feature(int minValue, int maxValue, int currentValue)
            {
                this.minValue = minValue;
                this.maxValue = maxValue;
                this.currentValue = currentValue;
            }

            public bool Available
            {
                get { return true; }
            }

            public bool SupportsAutoMode
            {
                get { return true; }
            }

            public bool Auto
            {
                get { return auto; }
                set { auto = value; }
            }

            public int MinValue
            {
                get { return minValue; }
            }

            public int MaxValue
            {
                get { return maxValue; }
            }

            public int CurrentValue
            {
                get { return currentValue; }
                set { currentValue = Math.Max(minValue, Math.Min(maxValue, value)); }
            }

            public class FlashFeature : Feature
            {
                public enum FlashPresets
                {
                    OFF = 0,
                    ON = 1,
                }

                internal FlashFeature() : base(0, 1, 1) { }

                public FlashPresets PresetValue
                {
                    get { return (FlashPresets)CurrentValue; }
                    set { CurrentValue = (int)value; }
                }
            }

            /// <summary>
            /// The colour temperature in kelvin; each preset is a temperature.
            /// </summary>
            public class WhiteBalanceFeature : Feature
            {
                public enum WhiteBalancePresets
                {
                    WBP_CANDLELIGHT = 1900,
                    WBP_TUNGSTENBULB = 2800,
                    WBP_SUNRISESUNSET = 3200,
                    WBP_FLUORESCENTLAMPS = 4200,
                    WBP_DAYLIGHT = 5500,
                    WBP_OVERCAST = 6500,
                    WBP_SHADE = 7500,
                    TUNGSTEN_BULB = WBP_TUNGSTENBULB,
                }

                internal WhiteBalanceFeature() : base(1900, 7500, 5500) { }

                public WhiteBalancePresets PresetValue
                {
                    get { return (WhiteBalancePresets)CurrentValue; }
                    set { CurrentValue = (int)value; }
                }
            }
        }

        public class FeatureList
        {
            private readonly Feature.FlashFeature flash = new Feature.FlashFeature();
            private readonly Feature.WhiteBalanceFeature whiteBalance = new Feature.WhiteBalanceFeature();
            private readonly Feature brightness = new Feature(-3, 3, 0);

            public Feature.FlashFeature Flash
            {
                get { return flash; }
            }

            public Feature.WhiteBalanceFeature WhiteBalance
            {
                get { return whiteBalance; }
            }

            public Feature Brightness
            {
                get { return brightness; }
            }
        }

        public class MotionDetectionProperties
        {
            private bool enabled;

            public bool Enabled
            {
                get { return enabled; }
                set { enabled = value; }
            }
        }

        /// <summary>
        /// Where and how a snapshot is stored.
        /// </summary>
        public class FilenameProperties
        {
            private string directory = @"\My Documents\My Pictures";
            private string filename = "Image";
            private ImageType imageFormatType = ImageType.JPEG;
            private ImageResolutionType imageResolution = ImageResolutionType.Highest;
            private int jpgQuality = 90;
            private FilenamePaddingType filenamePadding = FilenamePaddingType.INDEX;

            public string Directory
            {
                get { return directory; }
                set { directory = value; }
            }

            public string Filename
            {
                get { return filename; }
                set { filename = value; }
            }

            public ImageType ImageFormatType
            {
                get { return imageFormatType; }
                set { imageFormatType = value; }
            }

            public ImageResolutionType ImageResolution
            {
                get { return imageResolution; }
                set { imageResolution = value; }
            }

            public int JPGQuality
            {
                get { return jpgQuality; }
                set { jpgQuality = value; }
            }

            public FilenamePaddingType FilenamePadding
            {
                get { return filenamePadding; }
                set { filenamePadding = value; }
            }

            /// <summary>
            /// The path of the next snapshot: the name, its padding and the format's extension.
            /// </summary>
            internal string NextPath()
            {
                string extension = imageFormatType == ImageType.BMP ? ".BMP" : ".JPG";
                string name = filename;
                if (filenamePadding == FilenamePaddingType.DATETIME)
                {
                    name += DateTime.Now.ToString("-yyyy-MM-dd-HH-mm-ss");
                }
                else
                {
                    int highest = 0;
                    foreach (string file in System.IO.Directory.GetFiles(directory, filename + "*" + extension))
                    {
                        int index;
                        if (int.TryParse(Path.GetFileNameWithoutExtension(file).Substring(filename.Length), out index))
                        {
                            highest = Math.Max(highest, index);
                        }
                    }
                    name += (highest + 1).ToString(filenamePadding == FilenamePaddingType.PrefixZero ? "D4" : "D");
                }
                return Path.Combine(directory, name + extension);
            }
        }

        private const string imagesVariable = "CAMERA_IMAGES_DIR";
        private static readonly string[] imageExtensions = { ".bmp", ".gif", ".jpg", ".jpeg", ".png", ".tif", ".tiff" };
        private static readonly object lockObj = new object();
        private static int nextFrame;

        private readonly PictureBox viewFinder;
        private readonly FilenameProperties snapshotFile = new FilenameProperties();
        private readonly FeatureList features = new FeatureList();
        private readonly MotionDetectionProperties motionDetection = new MotionDetectionProperties();
        private PictureBoxUpdateType pictureBoxUpdate = PictureBoxUpdateType.PictureBox_Timer;
        private ImprintCaptionPosType imprintCaptionPos = ImprintCaptionPosType.NotSet;
        private string imprintCaptionString = string.Empty;
        private ImprintCompassPosType imprintCompassPos = ImprintCompassPosType.NotSet;
        private ImprintDateTimePosType imprintDateTimePos = ImprintDateTimePosType.NotSet;

        public enum SnapshotStatus
        {
            SNAPSHOT_SUCCESS,
            SNAPSHOT_FAILED,
        }

        public class SnapshotArgs : EventArgs
        {
            private readonly SnapshotStatus status;
            private readonly string filename;

            public SnapshotArgs(SnapshotStatus status, string filename)
            {
                this.status = status;
                this.filename = filename;
            }

            public SnapshotStatus Status
            {
                get { return status; }
            }

            public string Filename
            {
                get { return filename; }
            }
        }

        public delegate void SnapshotEventHandler(object sender, SnapshotArgs snArgs);

        public event SnapshotEventHandler SnapshotEvent;

        /// <summary>
        /// Opens the camera; the viewfinder shows what it sees.
        /// </summary>
        public Camera(PictureBox viewFinder)
        {
            this.viewFinder = viewFinder;
            ShowFrame();
        }

        public FilenameProperties SnapshotFile
        {
            get { return snapshotFile; }
        }

        public FeatureList Features
        {
            get { return features; }
        }

        public MotionDetectionProperties MotionDetection
        {
            get { return motionDetection; }
        }

        public PictureBoxUpdateType PictureBoxUpdate
        {
            get { return pictureBoxUpdate; }
            set { pictureBoxUpdate = value; }
        }

        public ImprintCaptionPosType ImprintCaptionPos
        {
            get { return imprintCaptionPos; }
            set { imprintCaptionPos = value; }
        }

        public string ImprintCaptionString
        {
            get { return imprintCaptionString; }
            set { imprintCaptionString = value; }
        }

        public ImprintCompassPosType ImprintCompassPos
        {
            get { return imprintCompassPos; }
            set { imprintCompassPos = value; }
        }

        public ImprintDateTimePosType ImprintDateTimePos
        {
            get { return imprintDateTimePos; }
            set { imprintDateTimePos = value; }
        }

        /// <summary>
        /// Takes the frame the camera sees; SnapshotEvent tells how it went.
        /// </summary>
        public void Snapshot()
        {
            ThreadPool.QueueUserWorkItem(delegate { TakeSnapshot(); });
        }

        private void TakeSnapshot()
        {
            string fileName = string.Empty;
            SnapshotStatus status = SnapshotStatus.SNAPSHOT_FAILED;
            string frame = Frame(true);
            if (frame != null)
            {
                try
                {
                    fileName = Store(frame);
                    status = SnapshotStatus.SNAPSHOT_SUCCESS;
                }
                catch (IOException)
                {
                }
                ShowFrame();
            }

            if (SnapshotEvent != null)
            {
                SnapshotEvent(this, new SnapshotArgs(status, fileName));
            }
        }

        /// <summary>
        /// Writes the frame as the snapshot settings say; returns the file's path.
        /// </summary>
        private string Store(string frame)
        {
            lock (lockObj)
            {
                string fileName = snapshotFile.NextPath();
                int scale = 1 << (2 - (int)snapshotFile.ImageResolution);
                using (Bitmap image = new Bitmap(frame))
                using (Bitmap taken = new Bitmap(image, Math.Max(1, image.Width / scale), Math.Max(1, image.Height / scale)))
                using (FileStream stream = File.Create(fileName))
                {
                    using (Graphics graphics = Graphics.FromImage(taken))
                    {
                        Imprint(graphics, taken.Size, imprintCaptionString, (int)imprintCaptionPos);
                        Imprint(graphics, taken.Size, DateTime.Now.ToString(), DateTimeCell(imprintDateTimePos));
                    }
                    if (snapshotFile.ImageFormatType == ImageType.BMP)
                    {
                        taken.Save(stream, ImageFormat.Bmp);
                    }
                    else
                    {
                        EncoderParameters parameters = new EncoderParameters(1);
                        parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)snapshotFile.JPGQuality);
                        taken.Save(stream, JpegEncoder(), parameters);
                    }
                }
                return fileName;
            }
        }

        /// <summary>
        /// The cell (as the caption positions count them: 1 top left ... 9 bottom right) of a
        /// date/time position.
        /// </summary>
        private static int DateTimeCell(ImprintDateTimePosType position)
        {
            int[] cells = { 0, 1, 3, 4, 6, 7, 9 };
            return cells[(int)position];
        }

        /// <summary>
        /// Draws the text in a cell of a 3 x 3 grid over the image (0: not at all).
        /// </summary>
        private static void Imprint(Graphics graphics, Size size, string text, int cell)
        {
            if (cell <= 0 || string.IsNullOrEmpty(text))
            {
                return;
            }
            using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(6, size.Height / 20)))
            {
                SizeF textSize = graphics.MeasureString(text, font);
                int column = (cell - 1) % 3;
                int row = (cell - 1) / 3;
                float x = column * (size.Width - textSize.Width) / 2;
                float y = row * (size.Height - textSize.Height) / 2;
                graphics.DrawString(text, font, Brushes.Yellow, x, y);
            }
        }

        /// <summary>
        /// The image file the camera sees (taking it moves on to the next), or null.
        /// </summary>
        private static string Frame(bool take)
        {
            string folder = Environment.GetEnvironmentVariable(imagesVariable);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return null;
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
                return null;
            }
            images.Sort(StringComparer.Ordinal);

            lock (lockObj)
            {
                return images[(take ? nextFrame++ : nextFrame) % images.Count];
            }
        }

        /// <summary>
        /// Puts what the camera sees into the viewfinder.
        /// </summary>
        private void ShowFrame()
        {
            string frame = Frame(false);
            if (viewFinder == null || frame == null)
            {
                return;
            }
            Image image;
            using (Image file = Image.FromFile(frame))
            {
                image = new Bitmap(file);
            }
            MethodInvoker show = delegate
            {
                if (viewFinder.Image != null)
                {
                    viewFinder.Image.Dispose();
                }
                viewFinder.Image = image;
            };
            if (viewFinder.IsHandleCreated && viewFinder.InvokeRequired)
            {
                viewFinder.BeginInvoke(show);
            }
            else if (!viewFinder.InvokeRequired)
            {
                show();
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
            SnapshotEvent = null;
        }
    }
}
