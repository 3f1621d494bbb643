/*
 * Provides one shared instance, Globals. Its constructor stores default colours and paths in
 * ObjectStore under fixed keys. The read-only properties read them back from ObjectStore and cast
 * them to their types. GetString and GetImage look up other named entries and turn any failure
 * into an empty string or null.
 */
using System.Text;
using System.Drawing;
using System.IO;
using Intermec.Components;
using System.Reflection;

namespace FeaturesDemoComponents
{
    public sealed class AppSettings
    {
        private const string backColor = "BackColor";
        private const string foreColor = "ForeColor";
        private const string galleryPath = "GalleryPath";
        private const string documentPath = "DocumentPath";
        private const string executablePath = "ExecutablePath";


        /// <summary>
        /// Private, so the only instance is Globals, built once when the class is first used.
        /// </summary>
        private AppSettings()
        {
            // Initialize default settings.
            ObjectStore.Set(AppSettings.backColor, Color.FromArgb(0x31 * 0x10000 + 0x69 * 256 + 0xC6));
            ObjectStore.Set(AppSettings.foreColor, Color.White);
            // The directory of the CodeBase of the assembly that contains this class, stored as
            // the executable path.
            string logoImagePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            ObjectStore.Set(executablePath, logoImagePath);
            logoImagePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            ObjectStore.Set(executablePath, logoImagePath);
            ObjectStore.Set(AppSettings.galleryPath, "\\My Documents\\DemoGallery");
            ObjectStore.Set(AppSettings.documentPath, "\\My Documents\\DemoDocuments");
        }

        public static readonly AppSettings Globals = new AppSettings();

        public Color BackColor
        {
            // The cast throws if the entry under this key is not a Color.
            get { return (Color)ObjectStore.Get(AppSettings.backColor); }
        }

        public Color ForeColor
        {
            get { return (Color)ObjectStore.Get(AppSettings.foreColor); }
        }

        public string ExecutablePath
        {
            get { return (string)ObjectStore.Get(executablePath); }
        }

        public string GalleryPath
        {
            get { return (string)ObjectStore.Get(galleryPath); }
        }

        public string DocumentPath
        {
            get { return (string)ObjectStore.Get(documentPath); }
        }

        public string GetString(string name)
        {
            try
            {
                string myString = ObjectStore.GetString(name);
                return myString;
            }
            catch
            {
                // Any failure in the lookup, such as a missing name, becomes an empty string
                // instead of an exception.
                return string.Empty;
            }
        }

        public Image GetImage(string name)
        {
            try
            {
                Image myImage = (Image)ObjectStore.GetObject(name);
                return myImage;
            }
            catch
            {
                return null;
            }
        }
    }
}
