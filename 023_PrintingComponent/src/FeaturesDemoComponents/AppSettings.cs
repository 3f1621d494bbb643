/*
 * Exposes app-wide colors and folder paths through the single Globals instance. Its private
 * constructor writes default values into the shared ObjectStore under fixed keys, and each
 * property reads its key back and casts it to the expected type. GetString and GetImage look up
 * any name and return an empty string or null when the lookup or cast throws.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

using Intermec.Components;

namespace FeaturesDemoComponents
{
    public sealed class AppSettings
    {
        const string backColor = "BackColor";
        const string foreColor = "ForeColor";
        const string galleryPath = "GalleryPath";
        const string documentPath = "DocumentPath";
        const string executablePath = "ExecutablePath";

        private AppSettings()
        {
            ObjectStore.Set(backColor, Color.FromArgb(0x3169C6));
            ObjectStore.Set(foreColor, Color.White);

            // Stores the folder of the running assembly, taken from its CodeBase.
            ObjectStore.Set(executablePath, Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase));

            ObjectStore.Set(executablePath, Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase));
            ObjectStore.Set(galleryPath, @"\My Documents\DemoGallery");
            ObjectStore.Set(documentPath, @"\My Documents\DemoDocuments");
        }

        /// <summary>
        /// Built once when the type is first used, so the defaults are in the store before any
        /// property can read them.
        /// </summary>
        public static readonly AppSettings Globals = new AppSettings();

        public Color BackColor
        {
            get { return (Color)ObjectStore.Get(backColor); }
        }

        public Color ForeColor
        {
            get { return (Color)ObjectStore.Get(foreColor); }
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
                // Any exception from the lookup is swallowed, so a missing name reads as an empty
                // string.
                return ObjectStore.GetString(name);
            }
            catch
            {
                return string.Empty;
            }
        }

        public Image GetImage(string name)
        {
            try
            {
                // Any failure, including a stored value that is not an Image, gives null instead
                // of an exception.
                return (Image)ObjectStore.GetObject(name);
            }
            catch
            {
                return null;
            }
        }
    }
}
