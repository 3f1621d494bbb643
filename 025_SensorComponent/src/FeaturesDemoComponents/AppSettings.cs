/*
 * Holds application-wide colours and folder paths in a single shared instance. The private
 * constructor stores each default in ObjectStore under a string key, and the read-only properties
 * fetch and cast them back by the same key. GetString and GetImage look up other names and turn
 * any failure into an empty string or null.
 */
using System.Text;
using Intermec.Components;
using System.IO;
using System.Drawing;
using System.Reflection;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// AppSettings valid only after application initialize complete.
    /// </summary>
    public sealed class AppSettings
    {
        /// <summary>
        /// Created once when the class is initialized; the private constructor allows no other
        /// instance.
        /// </summary>
        public static readonly AppSettings Globals = new AppSettings();

        private const string backColor = "BackColor";
        private const string foreColor = "ForeColor";
        private const string galleryPath = "GalleryPath";
        private const string documentPath = "DocumentPath";
        private const string executablePath = "ExecutablePath";

        #region ctor
        private AppSettings()
        {
            ObjectStore.Set(backColor, Color.FromArgb(0x3169C6));
            ObjectStore.Set(foreColor, Color.White);

            // Directory part of the running assembly's CodeBase.
            ObjectStore.Set(executablePath, Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase));
            ObjectStore.Set(executablePath, Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase));
            ObjectStore.Set(galleryPath, @"\My Documents\DemoGallery");
            ObjectStore.Set(documentPath, @"\My Documents\DemoDocuments");
        }
        #endregion

        #region properties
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
        #endregion

        public string GetString(string name)
        {
            // Any exception from the lookup yields string.Empty, so callers cannot tell a failed
            // lookup from an empty value.
            try
            {
                return ObjectStore.GetString(name);
            }
            catch
            {
                return string.Empty;
            }
        }

        public Image GetImage(string name)
        {
            // Any exception, including a failed cast to Image, yields null.
            try
            {
                return (Image)ObjectStore.GetObject(name);
            }
            catch
            {
                return null;
            }
        }

    }
}
