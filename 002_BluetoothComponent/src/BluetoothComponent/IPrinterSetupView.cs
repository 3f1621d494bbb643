using System;
using Intermec.Components;
using System.ComponentModel;

namespace BluetoothComponent
{
    /// <summary>
    /// Printer setup screen showing the default device and language and raising discover and test
    /// requests.
    /// </summary>
    public interface IPrinterSetupView : IModal, ICanRequestPairing, IDisposable
    {
        string BarcodeData { get; set; }
        /// <summary>
        /// Gets or sets the default device
        /// </summary>
        string DefaultDevice { get; set; }
        /// <summary>
        /// Gets or sets the printer language
        /// </summary>
        string Language { get; set; }
        /// <summary>
        /// Setter methods alongside the DefaultDevice and Language properties.
        /// </summary>
        void SetDefaultDevice(string device);
        void SetLanguage(string language);

        /// <summary>
        /// Discover a new device
        /// </summary>
        event EventHandler DiscoverDevice;
        /// <summary>
        /// Test the current device
        /// </summary>
        event EventHandler TestDevice;
        /// <summary>
        /// Cancelable, so a handler can keep the view open.
        /// </summary>
        event CancelEventHandler ViewClosing;
    }
}
