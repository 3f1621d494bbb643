using System;
using System.Text;
using System.Reflection;
using System.Windows.Forms;

using Intermec.Components;
using Intermec.Components.Shared;

using System.Drawing;
using System.Drawing.Imaging;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Helper tool to make querying for any resources in this application easier. 
    /// Automatically and lazy instatiates after the first call to any of its 
    /// methods.
    /// </summary>
    public class ResourceHelper
    {
		private static bool? highResScreen = null;
		static protected string componentName = string.Empty;

		static float scale = 1.0f;

		public static bool HighResScreen
		{
			get
			{
				if (highResScreen == null)
				{
					// The scale is the shorter screen side divided by 240. For example, a 480x640
					// screen gives a scale of 2.0 and counts as high resolution.
					Rectangle r = Screen.PrimaryScreen.Bounds;
					scale = ((r.Width < Screen.PrimaryScreen.Bounds.Height) ?
						r.Width : Screen.PrimaryScreen.Bounds.Height) / 240.0f;

					highResScreen = (scale > 1.0f);
				}

				return highResScreen.Value;
			}
		}

		/// <summary>
		/// Gets a scaling value for image resources
		/// </summary>
		public static float ScreenScale
		{
			get
			{
				// Reading HighResScreen is what computes scale on first use. Without this read,
				// the scale would stay at 1.0.
				bool x = HighResScreen;
				return ResourceHelper.scale;
			}
		}

		/// <summary>
		///  Gets or sets the name of the component that resources are loaded for
		/// </summary>
		public static string ComponentName
		{
			// When no name has been set, this creates the first IComponent type found in the
			// assembly and uses its Name. That type's constructor must therefore take no
			// parameters.
			get
			{
				if (string.IsNullOrEmpty(componentName))
				{
					Type[] types = Assembly.GetExecutingAssembly().GetTypes();
					for (int i = 0; (i < types.Length) && string.IsNullOrEmpty(componentName); i++)
					{
						if (ReflectionHelper.ImplementsInterface(types[i], typeof(IComponent)))
						{
							IComponent component = (IComponent)Activator.CreateInstance(types[i]);

							componentName = component.Name;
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


		/// <summary>
		/// Returns the localized resource string specified by mapping name.
		/// </summary>
		/// <param name="mappingName">Resource name as found in "ComponentName.i18n" file.</param>
		/// <returns>The localized resource image as string.</returns>
		public static string GetResourceString(string mappingName)
		{
			// This reads the field directly, so the fallback lookup in ComponentName never runs
			// here. The name must be set beforehand.
			return (string)ObjectStore.GetString(componentName, mappingName);
		}


		/// <summary>
		/// Returns the localized resource image specified by mapping name
		/// </summary>
		/// <param name="mappingName">Resource name as found in "ComponentName.i18n" file.</param>
		/// <returns>The localized resource image.</returns>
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


		/// <summary>
		/// Returns the localized resource image specified by mapping name.
		/// </summary>
		/// <param name="mappingName">Resource name as found in "ComponentName.i18n" file.</param>
		/// <returns>The localized resource image as an object.</returns>
		public static object GetResourceObject(string mappingName)
		{
			return (object)ObjectStore.GetObject(componentName, mappingName);
		}


		/// <summary>
		/// Scales an image by the given factor.
		/// </summary>
		static Image Scale(Image img, float scale)
		{
			if (img != null)
			{
				// Background material to be transparent
				Bitmap bm = new Bitmap((int)(img.Width * scale), (int)(img.Height * scale));
				Graphics g = Graphics.FromImage(bm);
                // Let the magenta be the transparency color
                ImageAttributes ia = new ImageAttributes();
                ia.SetColorKey(Color.Fuchsia, Color.Fuchsia);
                g.Clear(Color.Fuchsia);
                g.DrawImage(img, new Rectangle(0, 0, bm.Width, bm.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, ia);

				g.Dispose();
				// The source image is disposed, so callers must not hold on to it or reuse it.
				img.Dispose();
				return bm;
			}
			return null;
		}

	}
}
