/*
 * Runs the printing controller as a standalone program. The controller is started with a null
 * argument only when it reports itself supported, and it is disposed either way.
 */
using System;
using System.Windows.Forms;
using FeaturesDemoComponents;

namespace PrintingComponent
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            PrintingController controller = new PrintingController();
            if (controller.Supported)
            {
                controller.Start(null);
            }
            controller.Dispose();
            controller = null;
        }
    }
}
