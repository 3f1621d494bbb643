/*
 * Looks up localized strings, images and objects in the ObjectStore under a component name, and
 * scales images for screens whose short side is larger than 240 pixels. The screen scale and the
 * component name are each worked out once and cached in static fields. Lookups read the
 * componentName field directly, so the ComponentName property must be read or set first for them
 * to use a name found by reflection.
 */
using System;
using System.Drawing;
using Intermec.Components;
using System.Reflection;

namespace FeaturesDemoComponents
{
    public class ResourceHelper
    {
        private static float scale = 1;
        protected static string componentName = String.Empty;
        private static bool? highResScreen = null;
        public static bool HighResScreen
        {
            get
            {
                if (highResScreen == null)
                {
                    Rectangle r = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                    // Scale is the shorter screen side divided by 240. For example, a 480x640
                    // screen gives 2 and counts as high resolution, while 240x320 gives 1 and does
                    // not.
                    scale = Math.Min(r.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height) / 240F;
                    highResScreen = scale > 1;
                }
                return highResScreen.Value;
            }
        }
        public static float ScreenScale
        {
            get
            {
                // Reading HighResScreen ensures scale has been computed before it is returned.
                var trash = HighResScreen;
                return scale;
            }
        }

        public static string ComponentName
        {
            get
            {
                if (String.IsNullOrEmpty(componentName))
                {
                    // Creates each type in this assembly that implements IComponent, using its
                    // parameterless constructor, and takes its Name. The loop continues while the
                    // name is still empty, so a type with an empty Name is passed over for the
                    // next match.
                    Type[] controllers = Assembly.GetExecutingAssembly().GetTypes();
                    for (int index = 0; index < controllers.Length && String.IsNullOrEmpty(componentName); index++)
                    {
                        if (ReflectionHelper.ImplementsInterface(controllers[index], typeof(IComponent)))
                        {
                            IComponent component = (IComponent)Activator.CreateInstance(controllers[index]);
                            componentName = component.Name;
                        }
                    }
                }
                return componentName;
            }
            set { componentName = value; }
        }

        public static string GetResourceString(string mappingName)
        {
            return ObjectStore.GetString(componentName, mappingName);
        }

        public static Image GetResourceImage(string mappingName)
        {
            if (HighResScreen)
                return Scale((Image)ObjectStore.GetObject(componentName, mappingName), scale);
            else
                return (Image)ObjectStore.GetObject(componentName, mappingName);
        }

        public static object GetResourceObject(string mappingName)
        {
            return ObjectStore.GetObject(componentName, mappingName);
        }

        /// <summary>
        /// Fills a new bitmap of the scaled size with fuchsia and draws the source into it with
        /// fuchsia keyed out. The source image is then disposed, so callers must not reuse it.
        /// Example: a 16x16 image at scale 2 becomes 32x32. A null image gives null.
        /// </summary>
        private static Image Scale(Image img, float scale)
        {
            if (img != null)
            {
                Bitmap destImage = new Bitmap((int)(img.Width * scale), (int)(img.Height * scale));
                Graphics graph = Graphics.FromImage(destImage);
                var transparency = new System.Drawing.Imaging.ImageAttributes();
                transparency.SetColorKey(Color.Fuchsia, Color.Fuchsia);
                graph.Clear(Color.Fuchsia);
                graph.DrawImage(img, new Rectangle(0, 0, destImage.Width, destImage.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, transparency);
                graph.Dispose();
                img.Dispose();
                return destImage;
            }
            return null;
        }
    }
}
