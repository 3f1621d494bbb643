/*
 * Loads localized strings, images and objects from the ObjectStore under one component name, and
 * scales images up for screens larger than the 240-pixel baseline. The component name is found
 * once by reflection over the executing assembly, or it can be set directly. The screen scale is
 * computed lazily on the first read of HighResScreen, and both ScreenScale and GetResourceImage
 * rely on that read. Scaled images replace the stored ones, and the stored image is disposed.
 */
using System;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    public class ResourceHelper
    {
        // Protected strings.
        protected static string componentName = string.Empty;
        // Private bool.
        private static bool? highResScreen = null;
        // Private scale.
        private static float scale = 1.0f;

        /// <summary>
        /// Scale is the shorter screen side over 240. For example, 480x640 gives 2.0, which is high
        /// resolution, and 240x320 gives 1.0, which is not.
        /// </summary>
        public static bool HighResScreen
        {
            get
            {
                if (!highResScreen.HasValue)
                {
                    Rectangle rect = Screen.PrimaryScreen.Bounds;
                    scale = (float)Math.Min(rect.Width, Screen.PrimaryScreen.Bounds.Height) / 240.0f;
                    highResScreen = scale > 1;
                }

                return highResScreen.Value;
            }
        }

        public static float ScreenScale
        {
            get
            {
                // Reading the property is what computes scale on first use; without it, scale
                // could still be its initial 1.0.
                bool HighResScreen = ResourceHelper.HighResScreen;
                return scale;
            }
        }

        public static string ComponentName
        {
            get
            {
                // An empty name triggers a search that creates the first IComponent type found
                // through its parameterless constructor and takes its Name. The loop also stops
                // once a non-empty name is set.
                if (String.IsNullOrEmpty(componentName))
                {
                    Type[] types = Assembly.GetExecutingAssembly().GetTypes();

                    for (int i = 0; ((i < types.Length) && (String.IsNullOrEmpty(componentName))); i++)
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
            set
            {
                componentName = value;
            }
        }

        public static string GetResourceString(string mappingName)
        {
            // Reads the field rather than the property, so no reflection search runs here.
            return ObjectStore.GetString(componentName, mappingName);
        }

        public static Image GetResourceImage(string mappingName)
        {
            // HighResScreen is read first, so scale is already computed when it is passed to
            // Scale.
            if (HighResScreen)
            {
                return (Image)Scale((Image)ObjectStore.GetObject(componentName, mappingName), scale);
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

        /// <summary>
        /// Scales the imag, this is used to scale graphical components for high res displays.
        /// </summary>
        /// <param name="img">The image to be scaled.</param>
        /// <param name="scale">The scale factor.</param>
        /// <returns>Returns the scaled image.</returns>
        private static Image Scale(Image img, float scale)
        {
            // Null input gives null. Otherwise a 32x32 image at scale 2.0 becomes 64x64 (sizes
            // truncate to int). The source image is disposed, so the caller owns only the returned
            // bitmap.
            if (img != null)
            {
                // Create new image using scale factor.
                Bitmap resizedImage = new Bitmap((int)(img.Width * scale), (int)(img.Height * scale));
                // Create new graphics using the resized image.
                Graphics g = Graphics.FromImage(resizedImage);
                // Image attributes, used to clear the image.
                ImageAttributes attrib = new ImageAttributes();
                // Set the transparent color key.
                attrib.SetColorKey(Color.Fuchsia, Color.Fuchsia);
                // Clear the graphic.
                g.Clear(Color.Fuchsia);
                // Draw the image.
                g.DrawImage(img, new Rectangle(0, 0, resizedImage.Width, resizedImage.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attrib);
                // Dispose graphic.
                g.Dispose();
                // Dispose image.
                img.Dispose();
                // Return new scaled image.
                return resizedImage;
            }
            else
            {
                return null;
            }
        }
    }
}
