using System;
using System.Windows.Forms;
using Intermec.Components;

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
            // Start runs only when supported, and the controller is disposed either way.
            Controller c = new Controller();
            if (c.Supported)
                c.Start(null);

            c.Dispose();
            c = null;
        }
    }
}
