using System;

using Intermec.Components;
using System.Drawing;
using System.Reflection;
using System.Drawing.Imaging;
using System.Windows.Forms;


namespace FeaturesDemoComponents
{   
    #region Resource Helper

    public class ResourceHelper
    {
        protected static string componentName = string.Empty;

        private static bool? highResScreen = null;

        public static bool HighResScreen
        {
            get
            {
                // The screen is measured once and cached for the life of the process; later size
                // or orientation changes are not picked up.
                if (highResScreen == null)
                {
                    Rectangle screenBounds = Screen.PrimaryScreen.Bounds;
                    // Scale is the shorter screen side over 240 pixels, so a 480x640 screen gives
                    // 480 / 240 = 2.0 and a 240x320 screen gives exactly 1.0.
                    scale = Math.Min(screenBounds.Width, Screen.PrimaryScreen.Bounds.Height) / 240.0F;
                    // Only a scale strictly above 1.0 counts as high resolution; a 240-pixel short
                    // side gets unscaled images.
                    highResScreen = scale > 1.0F;
                }

                return (bool)highResScreen;
            }
        }

        private static float scale = 1.0F;

        public static float ScreenScale
        {
            get
            {
                // Reading HighResScreen computes scale on first use; without it this could return
                // the 1.0 initial value.
                bool check = HighResScreen;  //call just to make sure the screen is checked
                return scale;
            }
        }

        public static string ComponentName
        {
            get
            {
                if (string.IsNullOrEmpty(componentName))
                {
                    Type[] types = Assembly.GetExecutingAssembly().GetTypes();
                    // Stops at the first assembly type that implements IComponent and yields a
                    // non-empty name; types are created with their parameterless constructor, so
                    // one without it throws here.
                    for (int i = 0; i < types.Length && string.IsNullOrEmpty(componentName); i++)
                    {
                        if (ReflectionHelper.ImplementsInterface(types[i], typeof(IComponent)))
                        {
                            IComponent component = (IComponent)Activator.CreateInstance(types[i]);
                            componentName = component.Name;
                        }
                    }
                }

                return (componentName);
            }
          
            set
            {
                componentName = value;
            }

        }

        /// <summary>
        /// Simplified version of ObjectStore.GetString(). Gets a string with the specific key and element name specified.
        /// </summary>
        /// <param name="mappingName">Element name of the string that is defined in the manifest.</param>
        /// <returns>String with the specified key and element name.</returns>
        public static string GetResourceString(string mappingName)
        {
            // Uses the field directly, not ComponentName, so the reflection lookup never runs
            // here; the name must already be set or resolved elsewhere.
            return (ObjectStore.GetString(componentName, mappingName));
        }

        /// <summary>
        /// Simplified version of ObjectStore.GetObject(). Gets an image with the specific key and element name specified.
        /// </summary>
        /// <param name="mappingName">Element name of the image as defined in the manifest.</param>
        /// <returns>Image with the specified key and element name.</returns>
        public static System.Drawing.Image GetResourceImage(string mappingName)
        {
            if (HighResScreen)
            {
                // The image from the store is disposed by Scale and a new bitmap returned, so
                // callers own the result and must not expect the stored object back.
                return (Scale((Image)ObjectStore.GetObject(componentName, mappingName), scale));
            }
            else
            {
                return ((Image)ObjectStore.GetObject(componentName, mappingName));
            }
        }

        public static Object GetResourceObject(string mappingName)
        {
            return (ObjectStore.GetObject(componentName, mappingName));
        }

        /// <summary>
        /// Scales the image based on the scale factor.
        /// </summary>
        private static Image Scale(Image img, float scale)
        {
            if (img != null)
            {
                // Sizes are truncated, e.g. a 15x15 image at scale 1.5 becomes 22x22.
                Bitmap bmp = new Bitmap((int)(img.Width * scale), (int)(img.Height * scale));
                Graphics g = Graphics.FromImage(bmp);
                ImageAttributes ia = new ImageAttributes();
                // Fuchsia is the transparency key: the bitmap is first filled with it and fuchsia
                // source pixels are skipped, so transparent areas stay keyed after scaling.
                ia.SetColorKey(Color.Fuchsia, Color.Fuchsia);
                g.Clear(Color.Fuchsia);
                g.DrawImage(img, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, ia);
                g.Dispose();
                img.Dispose();
                return bmp;
            }
            // A missing resource stays null instead of throwing.
            return null;
        }

    }
    #endregion
}
