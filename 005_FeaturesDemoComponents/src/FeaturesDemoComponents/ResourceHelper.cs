/*
 * Static helpers for screen scaling and for resource lookups keyed by a component name.
 * HighResScreen works out the scale once, as the shorter screen side divided by 240, and caches
 * both the scale and the flag. ScreenScale reads HighResScreen first so the scale is filled in.
 * The lookup methods read the componentName field directly, so ComponentName must be set or read
 * first; MainController's constructor sets it.
 */
using System;
using System.Text;
using Intermec.Components;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace FeaturesDemoComponents
{
	public class ResourceHelper
	{
		private static bool? highResScreen = null;
		public static bool HighResScreen
		{
			get
			{
				if (!highResScreen.HasValue)
				{
					Rectangle r = Screen.PrimaryScreen.Bounds;
					// A 480×640 screen gives 480/240 = 2, which counts as high resolution; 240×320
					// gives 1, which does not.
					scale = (float)Math.Min(r.Width, Screen.PrimaryScreen.Bounds.Height) / 240F;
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
				// Read only for its side effect of computing scale.
				bool test = HighResScreen;
				return scale;
			}
		}

		protected static string componentName = String.Empty;
		public static string ComponentName
		{
			get
			{
				// When no name is set, it creates an instance of the first type that implements
				// IComponent and takes that instance's Name.
				if (string.IsNullOrEmpty(componentName))
				{
					Type[] tInFeatureComponent = Assembly.GetExecutingAssembly().GetTypes();
					for (int i = 0; i < tInFeatureComponent.Length && String.IsNullOrEmpty(componentName); i++)
					{
						if (ReflectionHelper.ImplementsInterface(tInFeatureComponent[i], typeof(IComponent)))
						{
							IComponent comp = (IComponent)Activator.CreateInstance(tInFeatureComponent[i]);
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

		public static string GetResourceString(string mappingName)
		{
			return ObjectStore.GetString(componentName, mappingName);
		}

		public static System.Drawing.Image GetResourceImage(string mappingName)
		{
			return (Image)ObjectStore.GetObject(componentName, mappingName);
		}

		public static object GetResourceObject(string mappingName)
		{
			return ObjectStore.GetObject(componentName, mappingName);
		}

		/// <summary>
		/// Draws the image into a bitmap scaled by the factor, with Fuchsia as the transparent
		/// colour key, so 16×16 at 1.5 becomes 24×24. The input image is disposed.
		/// </summary>
		private static Image Scale(Image img, float scale)
		{
			if (img != null)
			{
				Bitmap bmp = new Bitmap((int)(img.Width * scale), (int)(img.Height * scale));
				Graphics gfx = Graphics.FromImage(bmp);
				ImageAttributes att = new ImageAttributes();
				att.SetColorKey(Color.Fuchsia, Color.Fuchsia);
				gfx.Clear(Color.Fuchsia);
				gfx.DrawImage(img, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, att);
				gfx.Dispose();
				img.Dispose();
				return bmp;
			}
			return null;
		}
	}
}
