/*
 * Entry point: starts the Bluetooth controller only when it reports support, then disposes it
 * afterwards.
 */
using System;

namespace BluetoothComponent
{
    static class Program
    {
        [MTAThread]
        static void Main()
        {
            BluetoothController controller = new BluetoothController();
            if (controller.Supported)
            {
                controller.Start(null);
            }
            controller.Dispose();
            controller = null;
        }
    }
}
