/*
 * Runs the ink capture component on its own: builds the controller, starts it only if supported,
 * then always disposes it.
 */
using System;
using InkCaptureComponent;
using Intermec.Components.UI;

namespace InkCaptureComponent
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            Controller controller = new Controller();
            if (controller.Supported)
            {
                // Blocks until the capture view's dialog closes.
                controller.Start();
            }
            controller.Dispose();
            controller = null;
        }        
    }
}
