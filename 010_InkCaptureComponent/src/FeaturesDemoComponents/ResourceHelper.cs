using System;
using System.Text;
using Intermec.Components;
using System.Reflection;
using System.Drawing.Imaging;
using System.Drawing;
using System.Windows.Forms;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Resource Helpers
    /// </summary>
    public class ResourceHelper
    {
        /// <summary>
        /// Gets the current screen mode
        /// </summary>
        public static bool HighResScreen
        {
            get
            {
                if (!highResScreen.HasValue)
                {
                    Rectangle rect = Screen.PrimaryScreen.Bounds;
                    // The scale is the shorter screen side over 240, e.g. a 480x640 screen gives
                    // 480/240 = 2 and counts as high resolution.
                    scale = (rect.Width > Screen.PrimaryScreen.Bounds.Height ? Screen.PrimaryScreen.Bounds.Height : rect.Width) / 240f;
                    highResScreen = (scale > 1);
                }

                return highResScreen.Value;
            }
        }

        /// <summary>
        /// Gets the current scale
        /// </summary>
        public static float ScreenScale
        {
            // Reading HighResScreen first makes sure scale has been computed before it is
            // returned.
            get { if (highResScreen == null) highResScreen = HighResScreen; return scale; }
        }

        /// <summary>
        /// The component name to use for resources
        /// </summary>
        protected static string componentName = string.Empty;
        private static bool? highResScreen = null;
        private static float scale = 1f;

        /// <summary>
        /// Gets or sets the component name to use for resources, if it hasn't been set, it will attempt
        /// to get the component name from the first component found in the assembly
        /// </summary>
        public static string ComponentName
        {
            get
            {
                if (string.IsNullOrEmpty(componentName))
                {
                    // Find name of component
                    Type[] types = Assembly.GetExecutingAssembly().GetTypes();
                    // The first type implementing IComponent is instantiated, so that type needs a
                    // parameterless constructor.
                    for (int i = 0; i < types.Length && string.IsNullOrEmpty(componentName); i++)
                    {
                        if (ReflectionHelper.ImplementsInterface(types[i], typeof(IComponent)))
                        {
                            IComponent c = (IComponent)Activator.CreateInstance(types[i]);
                            componentName = c.Name;
                        }
                    }
                }
                return componentName;
            }
            set { componentName = value; }
        }


        /// <summary>
        /// Get string resource
        /// </summary>
        /// <param name="mappingName">The mapping name of the resource</param>
        /// <returns></returns>
        public static string GetResourceString(string mappingName)
        {
            // The field is read directly, not ComponentName, so no lookup by reflection happens
            // here.
            return ObjectStore.GetString(componentName, mappingName);
        }
        /// <summary>
        /// Gets Image Resource
        /// </summary>
        /// <param name="mappingName">The mapping name of the resource</param>
        /// <returns></returns>
        public static Image GetResourceImage(string mappingName)
        {
            return (Image)ObjectStore.GetObject(componentName, mappingName);
        }
        /// <summary>
        /// Gets Object Resource
        /// </summary>
        /// <param name="mappingName">The mapping name of the resource</param>
        /// <returns></returns>
        public static object GetResourceObject(string mappingName)
        {
            return ObjectStore.GetObject(componentName, mappingName);
        }

        static Image Scale(Image img, float scale)
        {
            if (img != null)
            {
                // The scaled size truncates, e.g. a 15-pixel image at scale 1.5 becomes 22 pixels.
                Bitmap newBmp = new Bitmap((int)(img.Width * scale), (int)(img.Height * scale));
                Graphics g = Graphics.FromImage(newBmp);
                ImageAttributes imgattr = new ImageAttributes();
                // Fuchsia is both the fill and the colour key, so the source's fuchsia pixels and
                // unpainted areas stay transparent-keyed.
                imgattr.SetColorKey(Color.Fuchsia, Color.Fuchsia);
                g.Clear(Color.Fuchsia);
                g.DrawImage(img, new Rectangle(0, 0, newBmp.Width, newBmp.Height), 0, 0, img.Width, img.Height,
                    GraphicsUnit.Pixel, imgattr);
                g.Dispose();
                // The input image is disposed, so callers must not use it after scaling.
                img.Dispose();
                return newBmp;
            }
            return null;
        }

    }
}
