/*
 * Creates a GPSController and starts it only when the hardware reports GPS support and the
 * controller reports itself supported. Otherwise it shows a not-supported message. The controller
 * is disposed in either case.
 */
namespace GPSComponent
{
    using FeaturesDemoComponents;
    using Intermec.Components;
    using System;
    using System.Windows.Forms;

    static class Program
    {
        [MTAThread]
        static void Main()
        {
            GPSController ctrl = new GPSController();

            if (HardwareInfo.SupportsGPS && ctrl.Supported)
            {
                ctrl.Start(null);
            }
            else
            {
                MessageBox.Show(ObjectStore.GetString("GPS", "Gps_MessageBox_HardwareNotSupported"));
            }

            ctrl.Dispose();
            ctrl = null;
        }
    }
}
