/*
 * Entry point: creates a PrintingController, starts it with a null argument only if it reports
 * Supported, and disposes it either way.
 */
using System;
using System.Windows.Forms;

namespace PrintingComponent
{
    static class Program
    {
        [MTAThread]
        static void Main()
        {
            PrintingController printingController = new PrintingController();

            if (printingController.Supported)
            {
                printingController.Start(null);
            }

            printingController.Dispose();
            printingController = null;
        }
    }
}
