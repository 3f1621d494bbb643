/*
 * Gives shared access to screen scale, the current component's name and that component's resources
 * in ObjectStore. Screen scale is measured once, on first read of HighResScreen or ScreenScale,
 * and cached in static fields. ComponentName is set by a component's constructor, or else found by
 * reflection over the running assembly. The resource getters look up ObjectStore entries under
 * that name, and on high-resolution screens GetResourceImage enlarges images to match.
 */
using System;
using System.Text;
using Intermec.DataCollection;
using System.Reflection;
using Intermec.Components;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Helper class giving easy access to some common resources.
    /// </summary>
    public class ResourceHelper
    {
        /// <summary>
        /// Null until first measured, which makes the screen query run only once per process.
        /// </summary>
        private static bool? highResScreen = null;
        private static float scale = 1.0f;

        public static bool HighResScreen
        {
            get
            {
                if (!highResScreen.HasValue)
                {
                    System.Drawing.Rectangle screenRect = Screen.PrimaryScreen.Bounds;

                    // Scale is the shorter screen side divided by 240; for example, a 480x640
                    // screen gives 2.0 (high-res) and a 240x320 screen gives 1.0 (not high-res).
                    scale = Math.Min(screenRect.Width, Screen.PrimaryScreen.Bounds.Height) / 240f;
                    highResScreen = scale > 1f;
                }

                return highResScreen.Value;
            }
        }

        public static float ScreenScale
        {
            get
            {
                // Reading HighResScreen only forces the one-time measurement that fills scale; its
                // value is not needed here.
                bool ignoreValueOfHighResScreen = HighResScreen;
                return scale;
            }
        }

        #region Static methods
        protected static string componentName = string.Empty;

        public static string ComponentName
        {
            get
            {
                // Discovery stops at the first type implementing IComponent, since the loop ends
                // once a non-empty name is found. That type is instantiated with its parameterless
                // constructor just to read Name.
                if (string.IsNullOrEmpty(componentName))
                {
                    Type[] types = Assembly.GetExecutingAssembly().GetTypes();
                    for (int i = 0; i < types.Length && string.IsNullOrEmpty( componentName ); i++)
                    {
                        if (ReflectionHelper.ImplementsInterface( types[i], typeof(IComponent) ) )
                        {
                            IComponent component = (IComponent)( Activator.CreateInstance( types[i] ) );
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

        public static string GetResourceString( string mappingName )
        {
            // Uses the field rather than the property, so no reflection lookup runs here; the key
            // is whatever name has already been set or discovered.
            return ObjectStore.GetString( componentName, mappingName );
        }

        public static Image GetResourceImage( string mappingName )
        {           
            if (HighResScreen)
            {
                // The scaled copy replaces the stored image, and Scale disposes the image it was
                // given.
                return Scale((Image)ObjectStore.GetObject(componentName, mappingName), scale);
            }
            else
            {
                return (Image)ObjectStore.GetObject(componentName, mappingName);
            }
        }

        public static object GetResourceObject( string mappingName )
        {
            return ObjectStore.GetObject( componentName, mappingName );
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Scale the image passed in
        /// </summary>
        /// <param name="img">input image to scale</param>
        /// <param name="scale">scale value, eg 2.0 will cause the image to take 4 times the number of pixels (x2)</param>
        /// <returns></returns>
        static Image Scale(Image img, float scale)
        {
            if (img != null)
            {
                // Sizes are truncated to int; for example, a 16x16 image at scale 1.5 becomes
                // 24x24.
                Image scaled = new System.Drawing.Bitmap(
                        (int)(img.Width * scale),
                        (int)(img.Height * scale));
                Graphics graph = System.Drawing.Graphics.FromImage(scaled);

                System.Drawing.Imaging.ImageAttributes imgAttr = new System.Drawing.Imaging.ImageAttributes();
                // Fuchsia in the source is keyed out and the target is pre-filled with fuchsia, so
                // fuchsia areas stay fuchsia after resampling.
                imgAttr.SetColorKey(System.Drawing.Color.Fuchsia, System.Drawing.Color.Fuchsia);

                graph.Clear(System.Drawing.Color.Fuchsia);
                graph.DrawImage(
                    img,
                    new Rectangle(0, 0, scaled.Width, scaled.Height), 
                    0, 0,  img.Width, img.Height, GraphicsUnit.Pixel, imgAttr);

                graph.Dispose();                

                // The input image is disposed, so callers must use only the returned bitmap.
                img.Dispose();

                return scaled;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
