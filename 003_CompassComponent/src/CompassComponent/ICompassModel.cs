/*
 * Contract the controller depends on: Initialize opens the sensors, the properties return current
 * readings, and the events carry pushed updates.
 */
namespace CompassComponent
{
    using Intermec.Device;
    using System;
    using System.Windows.Forms;

    public interface ICompassModel : IDisposable
    {
        void Initialize(Control host);

        event CompassEventHandler CompassUpdate;

        event OrientationEventHandler OrientationUpdate;

        Intermec.Device.Sensor.CompassData Compass { get; }

        Intermec.Device.Sensor.OrientationData Orientation { get; }
    }
}
