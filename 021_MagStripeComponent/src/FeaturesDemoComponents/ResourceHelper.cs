using System.Drawing;
using Intermec.Components;
using System.Reflection;
using System.Windows.Forms;
using System;
using System.Drawing.Imaging;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Gets embedded resources from assemblies built using the ComponentResourceGenerator
    /// use whatever Resource Access object you want
    /// </summary>
    public class ResourceHelper
    {
        /// <summary>
        /// The resource getters below read this field directly, not the ComponentName property, so
        /// ComponentName must be set or read before calling them.
        /// </summary>
        protected static string componentName  = string.Empty;
        private static bool? highResScreen = null;
 
        /// <summary>
        /// Stays 1 until HighResScreen has been read once.
        /// </summary>
        private static float scale = 1f;

        /// <summary>
        /// Gets if the app is currently being run on a high resolution screen (VGA)
        /// </summary>
        public static bool HighResScreen
        {
            get
            {
                if (!highResScreen.HasValue)
                {
                    Rectangle bounds = Screen.PrimaryScreen.Bounds;
                    // Scale is the shorter screen side divided by 240. For example, a 480x640
                    // screen gives 2.0. Anything above 1 counts as high resolution.
                    scale = Math.Min(bounds.Width, Screen.PrimaryScreen.Bounds.Height) / 240f;
                    if (scale > 1f)
                        highResScreen = true;
                    else
                        highResScreen = false;

                }

                return highResScreen.Value;
            }
        }

        public static float ScreenScale
        {
            get
            {
                // Reading HighResScreen computes scale on first use.
                bool highRes = HighResScreen;
                return scale;
            }
        }

        /// <summary>
        /// Gets and sets the current component name
        /// </summary>
        public static string ComponentName
        {

            get
            {
                if (string.IsNullOrEmpty(componentName))
                {
                    // Instantiates the first IComponent type in this assembly only to read its
                    // name. Such a type needs a public parameterless constructor for
                    // Activator.CreateInstance to succeed.
                    Type[] types = Assembly.GetExecutingAssembly().GetTypes();
                    for (int i = 0; i < types.Length && string.IsNullOrEmpty(componentName); ++i)
                    {
                        if (ReflectionHelper.ImplementsInterface(types[i], typeof(IComponent)))
                        {
                            IComponent component = (IComponent)Activator.CreateInstance(types[i]);
                            componentName = component.Name;
                        }
                    }
                }
                return componentName;
            }
            set { componentName = value; }
        }
        
        /// <summary>
        /// For getting strings based out of the resx file embedded in the dll
        /// </summary>
        /// <param name="mappingName">The name or value of the string we want</param>
        /// <returns>The value of the string</returns>
        public static string GetResourceString(string mappingName)
        {
            return ObjectStore.GetString(componentName, mappingName);
        }

        /// <summary>
        /// For getting an image from the embedded resx file for the dll
        /// </summary>
        /// <param name="mappingName">The name of the Image we want</param>
        /// <returns>A Image object out of the internal resx</returns>
        public static System.Drawing.Image GetResourceImage(string mappingName)
        {
            // On high-resolution screens the fetched image is replaced by an enlarged copy, and
            // the fetched one is disposed.
            if (HighResScreen)
                return Scale(ObjectStore.GetObject(componentName, mappingName) as System.Drawing.Image, scale);
            else
                return ObjectStore.GetObject(componentName, mappingName) as System.Drawing.Image;
        }

        /// <summary>
        /// For getting an object based on its name (In context to the internal resx file)
        /// </summary>
        /// <param name="mappingName">The name (mapping name) of the resource we want from within the embedded resx file</param>
        /// <returns>An object from the resx file upcasted to an object so you'll have to cast it later.</returns>
        public static object GetResourceObject(string mappingName)
        {
            return ObjectStore.GetObject(componentName, mappingName);
        }

        /// <summary>
        /// Returns a new bitmap and disposes the input; null gives null. Size truncates, so 17 px
        /// at scale 1.5 gives 25. Fuchsia is both the fill and the color key, so the result stays
        /// fuchsia wherever the source was fuchsia.
        /// </summary>
        private static Image Scale(Image img, float scale)
        {
            if (img != null)
            {
                Bitmap resultingBitmap = new Bitmap((int)(img.Width * scale), (int)(img.Height * scale));
                Graphics gx = Graphics.FromImage(resultingBitmap);
                ImageAttributes imgAtt = new ImageAttributes();
                imgAtt.SetColorKey(Color.Fuchsia, Color.Fuchsia);
                gx.Clear(Color.Fuchsia);
                gx.DrawImage(img, new Rectangle(0, 0, resultingBitmap.Width, resultingBitmap.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imgAtt);
                gx.Dispose();
                img.Dispose();
                img = null;
                return resultingBitmap;
            }
            else
                return null;
        }


    }
}
