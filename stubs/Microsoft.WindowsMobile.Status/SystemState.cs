// Stand-in for Microsoft.WindowsMobile.Status.SystemState, the device's state notifications.
// Only CameraPresent is asked for: the camera is present when the environment variable
// CAMERA_IMAGES_DIR names a folder (what the camera sees; see the Intermec.Multimedia stand-in).
using System;
using System.IO;

namespace Microsoft.WindowsMobile.Status
{
    public class SystemState
    {
        public static bool CameraPresent
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("CAMERA_IMAGES_DIR");
                return !string.IsNullOrEmpty(folder) && Directory.Exists(folder);
            }
        }
    }
}
