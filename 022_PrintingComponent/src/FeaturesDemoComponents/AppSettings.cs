using System;
using System.IO;
using System.Reflection;
using Intermec.Components;

using System.Drawing;


namespace FeaturesDemoComponents
{
    /// <summary>
    /// This sealed class holds the state of our Features Demo Component's Settings.  The Features 
    /// Demo component uses this class to hold settings for the entire application, and for launching
    /// and controlling the other demo components.
    /// 
    /// This class has a private constructor and thereby can only be instantiated once.
    /// </summary>
    public sealed class AppSettings
    {
        #region Constants
        //String constants to store the key names in our ObjectStore ...
        private const string backColor = "BackColor";
        private const string foreColor = "ForeColor";
        private const string galleryPath = "GalleryPath";
        private const string documentPath = "DocumentPath";
        private const string executablePath = "ExecutablePath";
        #endregion

        //Static readonly instance of this Singleton Class, since AppSettings class can only be instantiated once
        public static readonly AppSettings Globals = new AppSettings();


        /// <summary>
        /// Private constructor. Objects cannot be created outside the class, assures a single 
        /// instance of this class
        /// </summary>
        private AppSettings()
        {
            // Only the low 24 bits are set, so alpha is 0 and the colour is fully transparent.
            ObjectStore.Set(backColor, Color.FromArgb(0x3169C6));
            ObjectStore.Set(foreColor, Color.White);

            // This value is overwritten a few lines below.
            ObjectStore.Set(executablePath, Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase));
            string execPath = Assembly.GetExecutingAssembly().GetName().CodeBase;
            execPath = new Uri(execPath).LocalPath;
            execPath = Path.GetDirectoryName(execPath);
            ObjectStore.Set(executablePath, execPath);

            // Both folders sit beside the executable, for example "<exec>\DemoGallery".
            ObjectStore.Set(galleryPath, Path.Combine((string)ObjectStore.Get(executablePath), "DemoGallery"));
            ObjectStore.Set(documentPath, Path.Combine((string)ObjectStore.Get(executablePath), "DemoDocuments"));
        }

        /// <summary>
        /// Gets background color
        /// </summary>
        public System.Drawing.Color BackColor
        {
            get { return (System.Drawing.Color)ObjectStore.Get(backColor); }
        }

        /// <summary>
        /// Gets foreground color
        /// </summary>
        public System.Drawing.Color ForeColor
        {
            get { return (System.Drawing.Color)ObjectStore.Get(foreColor); }
        }

        /// <summary>
        /// Gets the executable path
        /// </summary>
        public String ExecutablePath
        {
            get { return (String)ObjectStore.Get(executablePath); }
        }

        /// <summary>
        /// Gets the gallery path
        /// </summary>
        public String GalleryPath
        {
            get { return (String)ObjectStore.Get(galleryPath); }
        }

        /// <summary>
        /// Gets the document path
        /// </summary>
        public String DocumentPath
        {
            get { return (String)ObjectStore.Get(documentPath); }
        }

        /// <summary>
        /// Returns an empty string when the store throws, such as for a missing name.
        /// </summary>
        public String GetString(String name)
        {
            try
            {
                return ObjectStore.GetString(name);
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns null when the store throws or the object is not an Image.
        /// </summary>
        public System.Drawing.Image GetImage(String name)
        {
            try
            {
                return (System.Drawing.Image)(ObjectStore.GetObject(name));
            }
            catch
            {
                return null;
            }
        }
    }
}
