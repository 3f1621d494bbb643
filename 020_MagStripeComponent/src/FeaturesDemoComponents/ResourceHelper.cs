using System;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Intermec.Components;

namespace FeaturesDemoComponents
{
	/// <summary>
	/// Static helpers for the screen scale and for resource lookups made under one shared component
	/// name.
	/// </summary>
	public class ResourceHelper
	{
		private static bool? highResScreen = null;
        public static bool HighResScreen
        {
            get
            {
                // Worked out once, on first use, and shared with ScreenScale. For example, a
                // 480x640 screen gives 480 / 240 = 2.0, which is high res; a 240x320 screen gives
                // 1.0, which is not.
                if (!highResScreen.HasValue) //we don't already know if high res or not
                {
                    //get the bounds
                    Rectangle bounds = Screen.PrimaryScreen.Bounds;
                    //Old library is 320x240, so it takes the value of the width/height that is the smaller of the 2 and divides it by 240
                    scale = (float)Math.Min(bounds.Width, Screen.PrimaryScreen.Bounds.Height) / 240f;
                    //If the scale is larger than 1, it's a high res screen
                    //if it is less than or equal to 1, it's a low res screen
                    highResScreen = scale > 1;
                }
                return highResScreen.Value;
            }
        }
		private static float scale = 1;
        public static float ScreenScale
        {
            get
            {
                // Reading HighResScreen makes sure scale has been worked out; without it, scale
                // keeps its default of 1.
                bool highRes = HighResScreen; //Force the scale to be set
                return scale;
            }
        }

		/// <summary>
		/// Gets and sets the name of this component. Setting should only be performed
		/// by the core.
		/// </summary>
        protected static string componentName = string.Empty;

        public static string ComponentName
        {
            get
            {
                // Creates the first type in this assembly that implements IComponent and caches
                // its Name. If no such type is found, the search runs again on the next read.
                if (string.IsNullOrEmpty(componentName))
                {
                    Type[] theClasses = Assembly.GetExecutingAssembly().GetTypes();

                    for (int theClass = 0; theClass < theClasses.Length && string.IsNullOrEmpty(componentName); theClass++)
                    {
                        if (theClasses[theClass].ImplementsInterface(typeof(IComponent)))
                        {
                            IComponent component = (IComponent)Activator.CreateInstance(theClasses[theClass]);
                            componentName = component.Name;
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

        public static string GetResourceString(string mappingName)
        {
            // Uses the field as it stands, without the discovery done in ComponentName, so
            // ComponentName must be set or read before any lookup.
            return ObjectStore.GetString(componentName, mappingName);
        }

        public static Image GetResourceImage(string mappingName)
        {
            return ObjectStore.GetObject(componentName, mappingName) as Image;
        }
        public static object GetResourceObject(string mappingName)
        {
            return ObjectStore.GetObject(componentName, mappingName);
        }


		/// <summary>
		/// Disposes the source image, so the caller must not use it afterwards. A null image gives
		/// null. Fuchsia source pixels are skipped and the background is filled with fuchsia, so
		/// fuchsia still marks transparency after scaling. A 16x16 image at 1.5 becomes 24x24;
		/// fractional sizes are truncated.
		/// </summary>
		static private Image Scale(Image img, float scale)
		{
			if (img != null)
			{
				Bitmap scaled = new Bitmap((int)(img.Width * scale), (int)(img.Height * scale) );
				Graphics scaleGraphic = Graphics.FromImage(scaled);
				
				ImageAttributes attributes = new ImageAttributes();
				attributes.SetColorKey(Color.Fuchsia, Color.Fuchsia);

				scaleGraphic.Clear(Color.Fuchsia);

				scaleGraphic.DrawImage(img, 
					new Rectangle(0,0,scaled.Width,scaled.Height),
					0, 0, img.Width, img.Height,
					GraphicsUnit.Pixel, attributes);
				scaleGraphic.Dispose();

				img.Dispose();

				return scaled;
			}
			return null;
		}
	}
}
