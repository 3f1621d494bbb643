using Intermec.Components;
using System;

namespace BluetoothComponent
{
    /// <summary>
    /// SelectDevice returns Successful only when no utility exception occurred.
    /// </summary>
    public enum PairingResult
    {
        Successful, BadPasskey, NotFound, UnknownError
    }

    /// <summary>
    /// Everything but Initialize expects a successful Initialize first.
    /// </summary>
    public interface IBluetoothModel : IDisposable
    {
        /// <summary>
        /// Gets the list of devices currently known to the system
        /// </summary>
        string[] Devices { get; }

        /// <summary>
        /// Gets the default device
        /// </summary>
        string DefaultDevice { get; }

        /// <summary>
        /// Gets the language of the default device
        /// </summary>
        string Language { get; }

        /// <summary>
        /// Initializes the Model
        /// </summary>
        /// <returns>True is successful</returns>
        bool Initialize();

        /// <summary>
        /// Initializes the Model
        /// </summary>
        /// <returns>True is successful</returns>
        bool Initialize(object[] parameters);

        /// <summary>
        /// Starts a device discovery process
        /// </summary>
        void SearchDevices();

        /// <summary>
        /// Gets the list of devices currently known to the system
        /// </summary>
        /// <returns>A list of device names.</returns>
        string[] GetDevices();

        /// <summary>
        /// Attempts to select, bond, and setup the device for use by the writer and reader.  First attempts to 
        /// pair with no passkey, then attempts to pair with "1234", then "0"
        /// </summary>
        /// <param name="DeviceName">The name of the device</param>
        /// <returns>PairingResult with the status of pairing.</returns>
        PairingResult SelectDevice(string DeviceName);

        /// <summary>
        /// Attempts to select, bond, and setup the device for use by the writer and reader.
        /// </summary>
        /// <param name="DeviceName">The name of the device</param>
        /// <returns>PairingResult with the status of pairing.</returns>
        PairingResult SelectDevice(string DeviceName, string Passkey);

        /// <summary>
        /// Tests the device by printing a small ticket
        /// </summary>
        void TestDevice();

        /// <summary>
        /// Removes a single device from the device list.
        /// </summary>
        /// <param name="DeviceName">The name of the device</param>
        void RemoveDevice(string DeviceName);

        /// <summary>
        /// Removes all devices and associated bonds from the device list.
        /// </summary>
        void RemoveAllDevices();

        /// <summary>
        /// Closes the Bluetooth device utility.
        /// </summary>
        void Close();

        /// <summary>
        /// Fires when there has been an error in the Bluetooth component
        /// </summary>
        event Set Error;
    }
}
