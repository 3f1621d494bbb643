using System;
using System.Windows.Forms;
using Intermec.Components.UI;

namespace BatchFileTransferComponent
{
    static class Program
    {
        /// <summary>
        /// Little test and sample harness to show how
        /// to run this component in it's basic flavour
        /// </summary>
        [MTAThread]
        static void Main()
        {
            BatchFileTransferContoller component = new BatchFileTransferContoller();
            // A null argument list leaves every default in place and goes straight to the dialog.
            component.Start(null);
        }
    }

}
