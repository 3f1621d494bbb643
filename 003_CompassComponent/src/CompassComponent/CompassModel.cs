/*
 * Wraps the native ITCSensor.dll sensor library. Initialize opens the sensors in one of two ways:
 * with a host control it builds an Intermec Sensor object that raises events, and without one it
 * calls ITCInitSensors for polling. The Compass and Orientation getters call the native library on
 * every read and throw SensorException on a nonzero status. Event subscriptions are forwarded to
 * the Sensor object. Dispose releases that object and then deinitialises the library.
 */
namespace CompassComponent
{
    using Intermec.Device;
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class CompassModel : ICompassModel, IDisposable
    {
        private const string GSL_DLL = "ITCSensor.dll";
        private const uint orientationSensor = 2;
        private const uint compassSensor = 1;
        private Intermec.Device.Sensor sensor;

        /// <summary>
        /// Subscriptions made while no Sensor object exists are silently dropped. In practice they
        /// work only after Initialize has been given a host.
        /// </summary>
        public event CompassEventHandler CompassUpdate
        {
            add
            {
                if (this.sensor != null)
                {
                    // The caller's delegate is passed straight through, so removal matches on
                    // delegate equality over the same target and method.
                    this.sensor.CompassEvent += value;
                }
            }
            remove
            {
                if (this.sensor != null)
                {
                    this.sensor.CompassEvent -= value;
                }
            }
        }

        public event OrientationEventHandler OrientationUpdate
        {
            add
            {
                if (this.sensor != null)
                {
                    this.sensor.OrientationEvent += value;
                }
            }
            remove
            {
                if (this.sensor != null)
                {
                    this.sensor.OrientationEvent -= value;
                }
            }
        }

        [DllImport(GSL_DLL)]
        private static extern void DeinitSensorFunctions();
        public void Dispose()
        {
            if (this.sensor != null)
            {
                this.sensor.Dispose();
                this.sensor = null;
            }
            // Runs even when no Sensor object was created or Initialize was never called.
            DeinitSensorFunctions();
        }

        [DllImport(GSL_DLL)]
        private static extern int ITCGetCompass(ref float Heading, ref int MagneticFieldStrength);
        [DllImport(GSL_DLL)]
        private static extern int ITCGetOrientation(ref float Pitch, ref float Roll, ref float Yaw);
        [DllImport(GSL_DLL)]
        private static extern int ITCInitSensors(uint SensorTypes, bool Async);
        /// <summary>
        /// Does nothing once a Sensor object exists. On the native path the field stays null, so
        /// repeated calls reach ITCInitSensors again. A nonzero status there is logged, not thrown,
        /// and later reads then throw from the getters.
        /// </summary>
        public void Initialize(Control host)
        {
            if (this.sensor == null)
            {
                if (host != null)
                {
                    this.sensor = new Intermec.Device.Sensor(host, Intermec.Device.Sensor.SensorsEnabled.OrientationAndCompass, true);
                }
                else
                {
                    int num = ITCInitSensors(3, false);
                    if (num != 0)
                    {
                        Intermec.Components.DebugLog.Write(Intermec.Components.DebugLog.LOGLEVEL.MUST, "Error opening sensors:" + num.ToString());
                    }
                }
            }
        }

        public Intermec.Device.Sensor.CompassData Compass
        {
            get
            {
                Intermec.Device.Sensor.CompassData data = new Intermec.Device.Sensor.CompassData();
                // The native call fills the new instance's fields through ref arguments. Status 0
                // means success, and any other code becomes the exception message.
                int num = ITCGetCompass(ref data.Heading, ref data.MagneticFieldStrength);
                if (num == 0)
                {
                    return data;
                }
                throw new SensorException("Error getting compass data " + num.ToString());
            }
        }

        public Intermec.Device.Sensor.OrientationData Orientation
        {
            get
            {
                Intermec.Device.Sensor.OrientationData data = new Intermec.Device.Sensor.OrientationData();
                // The native order is Pitch, Roll, Yaw, while the controller passes Roll, Pitch,
                // Yaw to OrientationArgs. The fields are matched by name, so neither order may be
                // changed alone.
                int num = ITCGetOrientation(ref data.Pitch, ref data.Roll, ref data.Yaw);
                if (num == 0)
                {
                    return data;
                }
                throw new SensorException("Error getting Orientation data " + num.ToString());
            }
        }
    }
}
