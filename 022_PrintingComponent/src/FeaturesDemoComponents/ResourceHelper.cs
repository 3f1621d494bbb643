/*
 * Supplies a screen scale factor and looks up strings, images and objects in ObjectStore under a
 * component name. The scale is computed once from the primary screen and cached in static fields.
 * The component name is either set by a caller or found lazily by creating the first IComponent
 * type in the executing assembly.
 */
using System;
using System.Text;
using Intermec.Components;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace FeaturesDemoComponents
{
    public class ResourceHelper
    {
        protected static string componentName = string.Empty;
        private static bool? highResScreen = null;
        static float scale = 1;

        /// <summary>
        /// Sets scale to the shorter screen side divided by 240 and caches the result. For example,
        /// a 480 x 640 screen gives 480 / 240 = 2 and counts as high resolution, while 240 x 320
        /// gives exactly 1 and does not.
        /// </summary>
        public static bool HighResScreen
        {
            get
            {
                if (highResScreen == null)
                {
                    Rectangle screenSize = Screen.PrimaryScreen.Bounds;
                    scale = Math.Min(screenSize.Width, Screen.PrimaryScreen.Bounds.Height) / 240f;
                    highResScreen = scale > 1;
                }
                return highResScreen.Value;
            }
        }
        public static float ScreenScale
        {
            get
            {
                // Reading HighResScreen only ensures the cached scale has been computed; without
                // it, scale would still hold its initial 1.
                bool result = HighResScreen;
                return scale;
            }
        }
        public static string ComponentName
        {
            get
            {
                if (string.IsNullOrEmpty(componentName))
                {
                    Type[] t = Assembly.GetExecutingAssembly().GetTypes();
                    for (int i = 0; (i < t.Length) && (string.IsNullOrEmpty(componentName)); i++)
                    {
                        if (ReflectionHelper.ImplementsInterface(t[i], typeof(IComponent)))
                        {
                            IComponent comp = (IComponent)Activator.CreateInstance(t[i]);
                            componentName = comp.Name;
                        }
                    }
                }
                return componentName;
            }
            set
            {
                componentName = value;
            }
        }

        /// <summary>
        /// These lookups read the componentName field directly, so they use a real name only after
        /// ComponentName has been set or read.
        /// </summary>
        public static string GetResourceString(string mappingName)
        {
            return ObjectStore.GetString(componentName, mappingName);
        }
        public static Image GetResourceImage(string mappingName)
        {

            return (Image)ObjectStore.GetObject(componentName, mappingName);
        }
        public static object GetResourceObject(string mappingName)
        {

            return ObjectStore.GetObject(componentName, mappingName);
        }
        /// <summary>
        /// Returns a resized copy, for example 16 x 16 at 1.5 becomes 24 x 24, with Fuchsia pixels
        /// keyed out as transparent. The input image is disposed, so callers must use only the
        /// returned bitmap.
        /// </summary>
        private static Image Scale(Image img, float scale)
        {
            if (img != null)
            {
                Bitmap newImg = new Bitmap((int)(img.Width * scale), (int)(img.Height * scale));
                using (Graphics g = Graphics.FromImage(newImg))
                {
                    ImageAttributes imageAttributes = new ImageAttributes();
                    imageAttributes.SetColorKey(Color.Fuchsia, Color.Fuchsia);
                    g.Clear(Color.Fuchsia);
                    g.DrawImage(img, new Rectangle(0, 0, newImg.Width, newImg.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imageAttributes);
                }

                img.Dispose();
                return newImg;
            }


            return null;
        }
    }
}
