using System;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Intermec.Components.UI;
using Microsoft.Win32;

namespace Intermec.Components.Shared
{
	public class ResourceHelper
	{
		protected static string componentName = string.Empty;
		private static bool? highResScreen = null;
		private static float scale = 1;

		/// <summary>
		/// Computed once on first read and cached; the same pass also sets scale, so scale is valid
		/// only after this getter has run.
		/// </summary>
		public static bool HighResScreen 
		{
			get 
			{
				if (highResScreen == null) 
				{
					Rectangle bounds =Screen.PrimaryScreen.Bounds;
					
					if (bounds.Width > 240) {
						highResScreen = true;
					} else {
						highResScreen = false;
					}

					// Scale is relative to a 240-pixel-wide base screen, e.g. a 480-pixel-wide
					// screen gives 2.0.
					scale = Screen.PrimaryScreen.Bounds.Width/240.0f;
				}

				return (bool)highResScreen;
			}
		}

		public static float ScreenScale 
		{
			get 
			{
				// Read only to make sure scale has been computed before it is returned.
				bool res = HighResScreen;
				return scale;
			}
		}

		/// <summary>
		/// Returns the name of the component if the IComponent interface
		/// is implemented
		/// </summary>
		public static string ComponentName
		{
			get
			{
				// The name is looked up lazily and the search stops at the first component whose
				// name is not empty.
				if ( componentName == null || componentName.Length == 0 )
				{
					// Find the all the types in this assembly
					Type [] types = Assembly.GetExecutingAssembly().GetTypes();
					// Look for types that implement IComponent
					for ( int i = 0; i < types.Length && (componentName == null || componentName.Length == 0 ); i++ )
					{
						if ( ReflectionHelper.ImplementsInterface( types[ i ], typeof( IComponent ) ) )
						{
							// Create an instance of the object and get its name
							IComponent comp = (IComponent)Activator.CreateInstance( types[ i ] );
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
		/// Gets the resource string for the specified resource name
		/// </summary>
		/// <param name="mappingName">Resource requested</param>
		/// <returns>The string for the name</returns>
		public static string GetResourceString ( string mappingName )
		{
			// Uses the cached field directly, so strings resolve against whatever componentName
			// holds at the time of the call.
			return ObjectStore.GetString( componentName, mappingName );
		}

		/// <summary>
		/// Gets the image for the current name
		/// </summary>
		/// <param name="mappingName">Resource Name</param>
		/// <returns>An instance of an Image</returns>
		public static Image GetResourceImage ( string mappingName )
		{
			if (HighResScreen) {
				return Scale( (Image)ObjectStore.GetObject( componentName, mappingName ), scale);
			} else {
				return (Image)ObjectStore.GetObject( componentName, mappingName );
			}
		}

		/// <summary>
		/// Gets the resource object for the current name
		/// </summary>
		/// <param name="mappingName">Resource Name</param>
		/// <returns>An instance of an Object</returns>
		public static object GetResourceObject ( string mappingName )
		{
			return ObjectStore.GetObject( componentName, mappingName );
		}

		/// <summary>
		/// Takes ownership of img: the source is disposed and a new bitmap is returned; a null
		/// image yields null.
		/// </summary>
		private static Image Scale( Image img, float scale ) 
		{
			if (img != null) 
			{
				Bitmap scaleImage = new Bitmap((int)(img.Width*scale), (int)(img.Height*scale));
				Graphics g = Graphics.FromImage( scaleImage );
				ImageAttributes attrib = new ImageAttributes();
				// Fuchsia serves as the transparent colour: the canvas is cleared to it and the
				// colour key keeps those pixels out of the drawing.
				attrib.SetColorKey(Color.Fuchsia, Color.Fuchsia);
				g.Clear( Color.Fuchsia );
				g.DrawImage( img, new Rectangle( 0, 0, scaleImage.Width, scaleImage.Height ), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attrib );
				g.Dispose();
				img.Dispose();
                return scaleImage;
            }

			return null;
		}
	}
}
