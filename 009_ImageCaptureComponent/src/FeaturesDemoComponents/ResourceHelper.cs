/*
 * Looks up strings, images and objects in ObjectStore under this assembly's component name, and
 * scales images up on screens whose shorter side is over 240 pixels. Unless a name is set
 * beforehand, the name is found by reflection: the first type in the executing assembly that
 * implements IComponent is instantiated and its Name is read. Screen scale is computed on first
 * use of HighResScreen or ScreenScale and then cached in static fields.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using Intermec.Components;
using System.Drawing;

namespace FeaturesDemoComponents
{
    public class ResourceHelper
    {
        #region private members

		/// <summary>
		/// An empty value means not yet resolved; the ComponentName getter fills it on its first
		/// read.
		/// </summary>
		protected static string componentName = string.Empty;

        /// <summary>
        /// Null until HighResScreen first runs, and scale stays 1.0 until then, which is why
        /// ScreenScale reads HighResScreen before returning scale.
        /// </summary>
        private static bool? highResScreen = null;
        private static float scale = 1.0f;

        #endregion

        #region ScreenCapabilities

        public static bool HighResScreen
        {
            get
            {
                if (highResScreen == null)
                {
                    // Scale is the shorter screen side divided by 240: a 480x640 screen gives 2.0
                    // and counts as high-res, while 240x320 gives 1.0 and does not.
                    System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;

                    //get the scale compared to 240x320
                    scale = (float)(Math.Min(rect.Width, rect.Height)) / 240f;

                    highResScreen = (scale > 1f);
                }

                return (bool)highResScreen;
            }
        }

        public static float ScreenScale
        {
            get
            {
                // Read only so that scale is computed on first use.
                bool temp = HighResScreen;
                return scale;
            }
        }
        #endregion

        public static string ComponentName
        {
            get
            {
                if (string.IsNullOrEmpty(componentName))
                {
                    //find the first type implementing IComponent and take its name
                    Type[] types = Assembly.GetExecutingAssembly().GetTypes();
                    // The loop stops once a name is found, and an IComponent whose Name is empty
                    // lets the search go on. If nothing matches, componentName stays empty and the
                    // whole search runs again on the next read.
                    for (int i = 0; i < types.Length && string.IsNullOrEmpty(ResourceHelper.componentName); i++)
                    {
                        if (ReflectionHelper.ImplementsInterface(types[i], typeof(IComponent)))
                        {
                            // Needs a public parameterless constructor; the instance is created
                            // only to read its Name.
                            IComponent c = (IComponent)Activator.CreateInstance(types[i]);
                            ResourceHelper.componentName = c.Name;
                        }
                    }
                }
                return ResourceHelper.componentName;
            }
            set
            {
                ResourceHelper.componentName = value;
            }
        }

        #region dynamic resource helper methods
        public static string GetResourceString(string mappingName)
        {
            return ObjectStore.GetString(ComponentName, mappingName);
        }

        public static Image GetResourceImage(string mappingName)
        {
            // On high-res screens the fetched image goes through Scale, which disposes the image
            // it receives and returns a new bitmap.
            if (HighResScreen)
                return Scale((Image)ObjectStore.GetObject(ComponentName, mappingName), scale);
            else
                return (Image)ObjectStore.GetObject(ComponentName, mappingName);
        }

        public static object GetResourceObject(string mappingName)
        {
            return ObjectStore.GetObject(ComponentName, mappingName);
        }

        private static Image Scale(Image img, float scale)
        {
            if (img != null)
            {
                // The target size is truncated: a 16x16 image at scale 1.5 becomes 24x24, and at
                // 1.33 it becomes 21x21.
                Bitmap bitmap = new Bitmap((int)(img.Width * scale), (int)(img.Height * scale));
                Graphics g = Graphics.FromImage(bitmap);
                System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
                // The background is filled with fuchsia and fuchsia source pixels are skipped
                // while drawing, so keyed areas stay fuchsia in the result and still work as the
                // transparency color.
                attributes.SetColorKey(Color.Fuchsia, Color.Fuchsia);
                g.Clear(Color.Fuchsia);
                g.DrawImage(img,//image
                    new Rectangle(0, 0, bitmap.Width, bitmap.Height),//target rectangle
                    0,//source x
                    0,//source y
                    img.Width,//source width
                    img.Height,//source height
                    GraphicsUnit.Pixel,//GraphicsUnit
                    attributes);
                g.Dispose();
                img.Dispose();
                return bitmap;
            }
            else
                return null;

        }

        #endregion

    }
}
