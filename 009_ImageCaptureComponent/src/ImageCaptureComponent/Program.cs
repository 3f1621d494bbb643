/*
 * Creates an image-capture controller; when the device supports it, enables exit confirmation and
 * starts it, otherwise shows a not-supported message fetched from ObjectStore.
 */
using System;
using System.Windows.Forms;
using Intermec.Components;

namespace ImageCaptureComponent
{
    static class Program
    {
        [MTAThread]
        static void Main()
        {
            ImageCaptureController sc = new ImageCaptureController();
            // Start is reached only when Supported is true.
            if (sc.Supported)
            {
                sc.ShowExitConfirmation = true;
                sc.Start(null);
            }
            else
            {
                MessageBox.Show(ObjectStore.GetString("Image Capture", "ImageCapture_MessageBox_HardwareNotSupported"));
            }
        }
    }
}
