/*
 * Display side of the compass: modal through IModal, fed readings by the controller, and given the
 * calibration tool path before it is shown.
 */
namespace CompassComponent
{
    using Intermec.Components;
    using System;

    public interface ICompassView : IModal, IDisposable
    {
        void UpdateCompass(Intermec.Device.Sensor.CompassArgs data);
        void UpdateOrientation(Intermec.Device.Sensor.OrientationArgs data);
        string ExternalCalibrationAppPath { get; set; }
    }
}
