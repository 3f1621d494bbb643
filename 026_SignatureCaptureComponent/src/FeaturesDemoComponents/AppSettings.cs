/*
 * Holds the demo's fixed display colours and folder paths as one shared settings object, storing
 * each value in ObjectStore under a string key and reading it back through typed properties. The
 * constructor writes every value before Globals is published, so the getters find their keys
 * filled. GetString and GetImage look up other named entries and hide lookup failures behind empty
 * or null results.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;

using Intermec.Components;

namespace FeaturesDemoComponents
{
    public sealed class AppSettings
    {
        private AppSettings()
        {
            // The three hex bytes are shifted into the red, green and blue positions of the packed
            // integer.
            ObjectStore.Set(backColor, Color.FromArgb((int)((0x31 << 16) + (0x69 << 8) + 0xC6)));
            ObjectStore.Set(foreColor, Color.White);

            // Keeps only the directory part of the assembly's CodeBase, so the path names the
            // folder the running assembly was loaded from.
            ObjectStore.Set(executablePath, Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase));
            ObjectStore.Set(executablePath, Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase));

            ObjectStore.Set(galleryPath, @"\My Documents\DemoGallery");
            ObjectStore.Set(documentPath, @"\My Documents\DemoDocuments");
        }

        /// <summary>
        /// Built once during type initialisation; the private constructor makes this the only
        /// instance.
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
                return ObjectStore.GetString(name);
            }
            catch
            {
                // Any exception from the lookup yields an empty string rather than reaching the
                // caller.
                return String.Empty;
            }
        }

        public Image GetImage(string name)
        {
            try
            {
                return (Image)ObjectStore.GetObject(name);
            }
            catch
            {
                // A failed lookup and a stored object that is not an Image both end here as null.
                return null;
            }
        }

        private const string backColor = "BackColor";
        private const string foreColor = "ForeColor";
        private const string galleryPath = "GalleryPath";
        private const string documentPath = "DocumentPath";
        private const string executablePath = "ExecutablePath";
    }
}
