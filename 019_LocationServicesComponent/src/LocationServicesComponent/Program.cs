using System;
using System.Windows.Forms;
using FeaturesDemoComponents;

namespace LocationServicesComponent
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main(params string[] args)
        {
            // Must run before any interop call, so it stays first.
            Reboot.CleanUpOnNewThread();     // This has to be above all interop routines.

            LocationServicesController controller = new LocationServicesController();
            // Start runs only when the location service is present; otherwise the user gets a
            // message and the program exits.
            if (controller.Supported)
            {
                controller.Start(args);
            }
            else
            {
                MessageBox.Show(ResourceHelper.GetResourceString("LocationServices_MessageBox_NotInstalled"));
            }
        }
    }
}
