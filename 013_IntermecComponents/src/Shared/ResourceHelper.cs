/*
 * Looks up strings, images and other objects in ObjectStore under a component name, which is found
 * by reflection when not already set. Screen width is compared once against a 240-pixel base. On
 * wider screens, images are enlarged by the width ratio before they are returned. All state is
 * static and filled lazily, so the first read of HighResScreen or ScreenScale fixes the scale for
 * the rest of the process.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Intermec.Components.Shared;

namespace Intermec.Components.Shared {
    public class ResourceHelper {
        protected static string componentName = string.Empty;
        private static bool? highResScreen = null;
        /// <summary>
        /// This stays 1.0 until HighResScreen is first read, so read it directly only after that.
        /// </summary>
        private static float scale = 1.0f;

        public static bool HighResScreen {
            get {
                if (!highResScreen.HasValue) {
                    Rectangle rect = Screen.PrimaryScreen.Bounds;
                    // For example, a 480-pixel-wide screen gives true and a scale of 2.0, while a
                    // 240-pixel-wide screen gives false and a scale of 1.0.
                    highResScreen = rect.Width > 240;
                    scale = Screen.PrimaryScreen.Bounds.Width / 240f;
                }
                return highResScreen.Value;
            }
        }

        public static float ScreenScale {
            get {
                var temp = HighResScreen; // doing this to call code that sets the scale factor at least once
                return scale;
            }
        }

        public static string ComponentName {
            get {
                if (string.IsNullOrEmpty(componentName)) {
                    Type[] types = Assembly.GetExecutingAssembly().GetTypes();
                    // Stops at the first type that implements IComponent and has a non-empty Name.
                    // Creating the instance needs a parameterless constructor.
                    for (int i = 0; i < types.Length && string.IsNullOrEmpty(componentName); i++) {
                        if (ReflectionHelper.ImplementsInterface(types[i], typeof(IComponent))) {
                            IComponent component = (IComponent)Activator.CreateInstance(types[i]);
                            componentName = component.Name;
                        }
                    }
                }
                return componentName;
            }
            set { componentName = value; }
        }

        public static string GetResourceString(string mappingName) {
            // Uses the field rather than ComponentName, so no reflection search happens unless
            // ComponentName was read or set first.
            return ObjectStore.GetString(componentName, mappingName);
        }

        public static Image GetResourceImage(string mappingName) {
            if (HighResScreen) {
                return Scale((Image)ObjectStore.GetObject(componentName, mappingName), scale);
            } else {
                return (Image)ObjectStore.GetObject(componentName, mappingName);
            }
        }

        public static object GetResourceObject(string mappingName) {
            return ObjectStore.GetObject(componentName, mappingName);
        }


        private static Image Scale(Image img, float scale)
        {
            if ( img != null )
            {
                // Casting truncates toward zero: a 16x16 image becomes 24x24 at scale 1.5, and
                // 21x21 at scale 1.33.
                int scaledWidth  = (int)(img.Width * scale);
                int scaledHeight = (int)(img.Height * scale);

                Bitmap output = new Bitmap(scaledWidth, scaledHeight);
                Graphics g = Graphics.FromImage(output);
                ImageAttributes attr = new ImageAttributes();
                // Fuchsia both fills the background and serves as the color key, so fuchsia source
                // pixels are skipped and the enlarged image keeps fuchsia in those spots.
                attr.SetColorKey(Color.Fuchsia, Color.Fuchsia);

                g.Clear(Color.Fuchsia);
                g.DrawImage(img, new Rectangle(0, 0, output.Width, output.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attr);

                g.Dispose();
                // The input image is disposed here, so callers get only the new bitmap.
                img.Dispose();

                return output;
            }
            return null;
        }
    }
}
