namespace GPSComponent
{
    using System;
    using Microsoft.WindowsMobile.Samples.Location;
    using Intermec.Components;

    /// <summary>
    /// Defines interface for Settings view. 
    /// </summary>
    public interface IGPSSettingsView : IModal, IDisposable
    {
        /// <summary>
        /// Displayes position fields below
        /// </summary>
        GpsPosition CurrentPosition { get; set; }
    }
}
