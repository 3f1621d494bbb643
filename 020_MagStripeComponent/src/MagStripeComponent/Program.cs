using System;
using System.Windows.Forms;

namespace MagStripeComponent
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // The controller is disposed even on an unsupported device, and Start runs only when
            // Supported reports true.
            Controller testController = new Controller();

            //Ensure it is on a supported device
            if (testController.Supported)
            {
                testController.Start(null);
            }

            testController.Dispose();
            testController = null;
        }
    }
}
