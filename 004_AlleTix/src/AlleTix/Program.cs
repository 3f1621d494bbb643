using System;
using System.Windows.Forms;
using FeaturesDemoComponents;
using Intermec.Components;
using Intermec.DataCollection;

namespace AlleTix
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Handles cleanup when application closes.
            Reboot.CleanUpOnNewThread();

            // dordaVan requires hardware that will support Document Capture.
            if (HardwareInfo.SupportsDocumentCapture)
            {
                // Used for transferring file image required parameters.
                ApplicationConfiguration.FileTransferSettings.DestinationPath = @"C:\Share\DORDAVAN";
                // Existing files at the destination are replaced without prompting.
                ApplicationConfiguration.FileTransferSettings.OverWriteDestinationFiles = true;

                // Start UI controller using the default configuration.
                DORDAVANController controller = new DORDAVANController();
                controller.ShowExitConfirmation = true;
                controller.UseDefaultSettings = true;
                // Runs the UI until it exits; the controller is disposed only after Start returns.
                controller.Start(null);
                controller.Dispose();
            }
            else
            {
                // Shown instead of starting the UI, using a localized message from the object
                // store.
                MessageBox.Show(ObjectStore.GetString("Document Imaging", "DocumentCapture_MessageBox_HardwareNotSupported"));
            }
        }
    }
}
