/*
 * Contract for a modal device-discovery view that lists devices, locks or unlocks user input, and
 * raises search requests.
 */
using System;

namespace BluetoothComponent
{
    public interface IBTDiscoveryForm : Intermec.Components.IModal, ICanRequestPairing, IDisposable
    {
        string[] Devices { set; }
        void UpdateDeviceList();
        void PreventUserAction();
        void AllowUserAction();
        event EventHandler SearchDevices;
    }
}
