using System;

using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Reflection;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Since this component is on another domain, it doesn't have access to the Intermec.Components component's store.
    /// All IComponents in the component store take the name returned by IComponent::Name, and this helper
    /// only works for them. So we have to copy their implementation, that is we must implement the same GetString and Get()
    /// in order for this to work
    /// </summary>
    public class ResourceHelper
    {

        protected static string componentName = String.Empty;
        /// <summary>
        /// Null until first read; the first read also sets scale.
        /// </summary>
        static bool? highResScreen = null;
       static float scale = 1f;

       public static bool HighResScreen
       {
           get
           {
               if(highResScreen == null)
               {
                   Rectangle dim = Screen.PrimaryScreen.Bounds;
                   // The scale is the shorter screen side over 240. A 480x640 screen gives 2.0, so
                   // images are drawn twice as large.
                   scale = Math.Min(dim.Width, Screen.PrimaryScreen.Bounds.Height) / 240f;
                   highResScreen = (scale > 1);
               }
               return highResScreen.Value;
           }
       }

       /// <summary>
       /// Higher than 1, means that we have to scale up some resources
       /// </summary>
       public static float ScreenScale
       {
           get
           {
               bool res = HighResScreen; //Force lazy evaluation
               return scale;
           }
       }

        public static string ComponentName
        {
            get
            {
                // Only used when nothing set a name. It creates the first IComponent type in this
                // assembly and takes its Name.
                if (string.IsNullOrEmpty(componentName))
                {
                    //Find out what component name to use
                    Type[] types = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();

                    for (int i = 0; i < types.Length && string.IsNullOrEmpty(componentName); i++)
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

        public static string GetResourceString(string mappingName)
        {
            // The lookups read the field directly, not the ComponentName property, so
            // ComponentName must be set first.
            return ObjectStore.GetString(componentName, mappingName);
        }

        public static Image GetResourceImage(string mappingName)
        {
            if (HighResScreen)
            {
                return Scale((Image)ObjectStore.GetObject(componentName, mappingName), scale);
            }
            else
            {
                return (Image)ObjectStore.GetObject(componentName, mappingName);
            }
        }

        public static object GetResourceObject(string mappingName)
        {
            return ObjectStore.GetObject(componentName, mappingName);
        }


        private static Image Scale(Image img, float scale)
        {
            if (img != null)
            {
                // Fuchsia works as the transparent color: the new bitmap is filled with it, and it
                // is keyed out when drawing. The source image is disposed, so the caller owns only
                // the result.
                Bitmap sizedImg = new Bitmap((int)(img.Width * scale), (int)(img.Height * scale));
                Graphics g = Graphics.FromImage(sizedImg);
                ImageAttributes attr = new ImageAttributes();
                attr.SetColorKey(Color.Fuchsia, Color.Fuchsia);
                g.Clear(Color.Fuchsia);
                g.DrawImage(img, new Rectangle(0, 0, sizedImg.Width, sizedImg.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attr);
                g.Dispose();
                img.Dispose();
                return sizedImg;
            }
            return null;
        }
    }
}
