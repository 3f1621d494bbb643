namespace GPSComponent
{
    using System;
    using Microsoft.WindowsMobile.Samples.Location;
    using Intermec.Components;

    /// <summary>
    /// Defines interface for GPS DISPLAY view. This interface defines
    /// methods/properties/events a view must support in order to communicate with thew /GPSController/,
    /// which handles all the activities in the main GPS DISPLAY page.
    /// </summary>
    public interface IGPSDisplayView : IModal, IDisposable
    {
        /// <summary>
        /// Controls if Settings button is displayed on the main page
        /// </summary>
        bool ShowSettingsButton { get; set; }

        /// <summary>
        /// Controls if Satelites button is displayed on the main page
        /// </summary>
        bool ShowSatelitesButton { get; set; }

        /// <summary>
        /// Controls Connect button. This property might be called when GPS state changes.
        /// </summary>
        bool GPSConnected { get; set; }

        /// <summary>
        ///  Displayes /Position/ fields in case properties is SET.
        ///  Before setting properties controllers must initialize 
        ///  /Position/ with valid information. 
        /// </summary>
        GpsPosition CurrentPosition { get; set; }

        /// <summary>
        /// View raised this event when user clicks on Show Satellites button
        /// </summary>
        event Action RequestSatellitesView;

        /// <summary>
        /// View raised this event when user clicks on Options button
        /// </summary>
        event Action RequestSettingsView;

        /// <summary>
        /// This event should be raised when user clicks on connect button
        /// </summary>
        event Action RequestConnect;

        /// <summary>
        /// This event should be raised when user clicks on Disconnect button
        /// </summary>
        event Action RequestDisconnect;
    }
}
