using System;
using Intermec.Components;
using System.Drawing;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Little utility class which allows us 
    /// to seamlessly pickup whatever resources we need
    /// we just need to make sure we return our component name as we 
    /// to fulfill this role
    /// </summary>
    public class ResourceHelper
    {
        #region Static Fields

        protected static string componentName = string.Empty;

        #endregion

        #region Private Fields

        /// <summary>
        /// Create a cache for the detectiono of high resolution screens,
        /// so that we only get it once per component
        /// </summary>
        private static bool? highResScreen = null;

        /// <summary>
        /// Scale for the screen, depends on value of highResScreen...1 (240x240) or 2 (480x480)
        /// </summary>
        private static float scale = 1f;

        #endregion

        #region Public Properties
        /// <summary>
        /// We determine if the screen we are running on is hi-resolution or not
        /// we then produce a response as to choose what size of images or icons 
        /// we wish to use
        /// 
        /// Size 240 x 240 are considered low res
        /// Size 480 x 480 are considered hig-res 
        /// </summary>
        public static bool HighResScreen
        {
            get
            {
                if(!highResScreen.HasValue)
                {
                    System.Drawing.Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                    // The scale is the shorter screen side divided by 240. For example, a 480x640
                    // screen gives 2 and a 240x320 screen gives 1. Only a scale above 1 counts as
                    // high resolution.
                    scale = System.Math.Min(bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height) / 240F;
                    // Since we've been asked for this, create a cache for the detectiono of high res screens,
                    // so that we only get it once per component
                    highResScreen = scale > 1F;
                }

                // The result is cached in static fields, so a change of screen after the first
                // call is not picked up.
                return ((bool)(highResScreen));
            }
        }

        /// <summary>
        /// Property which indicates the current scale
        /// of the screen...
        /// </summary>
        public static float ScreenScale
        {
            get
            {
                // Ensures the scale has been calculated
                bool resolution = HighResScreen;
                return scale;
            }
        }

        /// <summary>
        /// Name of the component...useful for testing information
        /// that the component exists etc...
        /// </summary>
        public static string ComponentName
        {
            // When no name has been set, this creates an instance of the first IComponent type
            // found in the assembly and caches that instance's Name. Those types therefore need a
            // public parameterless constructor.
            get
            {
                // If our componment name is empty, find it
                if (string.IsNullOrEmpty(componentName))
                {
                    // Get all the types in our assembley
                    System.Type[] types = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();

                    // For all the types, we would like to find, one which implements
                    // Component Manager Compatibility, top level wizard type dude
                    for (int i = 0; i < types.Length && string.IsNullOrEmpty(componentName); i++)
                    {
                        if (ReflectionHelper.ImplementsInterface(types[i], typeof(IComponent)))
                        {
                            IComponent component = (IComponent)System.Activator.CreateInstance(types[i]);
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

        #endregion

        #region Resource stuff

        public static string GetResourceString(string mappingName)
        {
            // This reads the field directly rather than ComponentName, so the lazy lookup never
            // runs here. The name must already have been assigned.
            return ObjectStore.GetString(componentName, mappingName);
        }

        public static Image GetResourceImage(string mappingName)
        {
            if(HighResScreen)
            {
                // The image the store returns is disposed inside Scale, so the caller receives a
                // new bitmap and owns it.
                return Scale((Image)(ObjectStore.GetObject(componentName, mappingName)), scale);
            }
            else
            {
                return (Image)(ObjectStore.GetObject(componentName, mappingName));
            }
        }

        public static object GetResourceObject(string mappingName)
        {
            return ObjectStore.GetObject(componentName, mappingName);
        }

        /// <summary>
        /// Allows us to scale the images we load from resource
        /// </summary>
        /// <param name="img">image we wish to scale</param>
        /// <param name="scale">how much wish we to scale the image by</param>
        /// <returns>a new image object</returns>
        /// <remarks>
        /// CAUTION: Do NOT use this for images that are not bpp or have lost their colour
        ///          masks, as this will not look good, you have been warned...
        /// </remarks>
        private static Image Scale(Image img, float scale)
        {
            if(null != img)
            {
                // Create the image to draw to for the scaling
                Bitmap bmpNew = new Bitmap((int)(img.Width * scale), (int)(img.Height * scale));		
                // Generate a graphics handle for it...				
                Graphics gfx = Graphics.FromImage(bmpNew);
                // Use fuchsia as the transparent colour
                System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes();
                // Setting the colour key to Fuchsia at both ends of the range means only exact
                // fuchsia pixels are drawn as transparent. The new bitmap is first cleared to
                // fuchsia so that the same colour also fills any uncovered area.
                ia.SetColorKey(System.Drawing.Color.Fuchsia, System.Drawing.Color.Fuchsia);
                gfx.Clear(System.Drawing.Color.Fuchsia);
                // Draw the image onto the buffer (bmpNew)
                gfx.DrawImage(img, new Rectangle(0, 0, bmpNew.Width, bmpNew.Height), 
                    0, 0, img.Width, img.Height, System.Drawing.GraphicsUnit.Pixel, ia);
                // Free the graphics handle
                gfx.Dispose();
                // Free the data from the previous image before we lose the reference to it
                img.Dispose();
                // return the image we've just made
                return bmpNew;
            }
            return null;
        }

        #endregion
    }

}
