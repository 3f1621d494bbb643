using System;

using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

namespace Intermec.Components.UI
{
    /// <summary>
    /// Information Bucket Class
    /// </summary>
    public class Info
    {
        static bool? gesturesSupported;
        static bool? highResScreen;
        static float scale;
        static readonly SizeF QVGA = new SizeF(240, 320);

        /// <summary>
        /// Checks the version from the OS.  If greater/equal to 5.2.23090 returns true
        /// </summary>
        public static bool GesturesSupported
        {
            get
            {   
                // The result is computed once per process and cached, so the OS version is read
                // only on the first call.
                if (!gesturesSupported.HasValue)
                {
                    Version sysVersion = new Version(System.Environment.OSVersion.Version.ToString());
                    Version gestureVersion = new Version("5.2.23090");
                    gesturesSupported = sysVersion >= gestureVersion;
                }

                return gesturesSupported.Value;
            }
        }

        /// <summary>
        /// Checks the DPI settings on the screen
        /// </summary>
        public static bool HighResScreen
        {
            get
            {
                // Cached after the first call; a throwaway control is created only to obtain a
                // Graphics for reading DpiX, and both are disposed at once.
                if (!highResScreen.HasValue)
                {
                    using (var dummy = new Control())
                    using (var graphics = dummy.CreateGraphics())
                        // 96dpi is the classic dpi of the VGA screen
                        highResScreen = graphics.DpiX > 96;
                }

                return highResScreen.Value;
            }
        }

        /// <summary>
        /// Calculates how much we need to scale the QVGA images and symbolics to adjust for
        /// a different screen size that has been forced
        /// </summary>
        public static float ScreenScale
        {
            get
            {
                // Zero means not yet computed, so the scale is worked out on first use and cached
                // from then on.
                if (scale == 0)
                {
                    Size screenSize = Screen.PrimaryScreen.Bounds.Size;

                    // If the screen is rotated, flip the height and width
                    if (screenSize.Width > screenSize.Height)
                        screenSize = new Size(screenSize.Height, screenSize.Width);

                    // Work out the scale
                    scale = Math.Min(screenSize.Width / QVGA.Width, screenSize.Height /QVGA.Height);
                }
                return scale;
            }
        }
        /// <summary>
        /// Checks if we are running at Design time or not
        /// </summary>
        public static bool DesignTime
        {
            get
            {
                // The version of mscorlib on device has a different public key to the desktop one.
                // We can check that to determine whether we are running at design time
                Assembly mscorlib = typeof(int).Assembly;
                // A match means the device runtime is loaded, so anything else is treated as
                // design time.
                const string deviceKey = "969DB8053D3322AC";
                if (mscorlib.FullName.Contains(deviceKey))
                    return false;
                else
                    return true;
            }
        }
    }
}
