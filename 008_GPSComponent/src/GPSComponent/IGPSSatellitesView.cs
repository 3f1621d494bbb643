namespace GPSComponent
{
    using System;
    using Microsoft.WindowsMobile.Samples.Location;
    using Intermec.Components;

    /// <summary>
    /// Defines interface for Satellites view. 
    /// </summary>
    public interface IGPSSatellitesView : IModal, IDisposable
    {
        /// <summary>
        /// Displayes /Position/ fields in case properties is SET.
        ///  Before setting, properties controllers must initialize 
        ///  /Position/ with valid information. 
        /// </summary>
        GpsPosition CurrentPosition { get; set; }
    }
}
