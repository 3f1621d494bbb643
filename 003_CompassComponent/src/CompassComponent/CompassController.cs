/*
 * Runs the compass feature as a modal component. Start creates a view and a model if they do not
 * exist yet and shows the view with one reading. It then starts a thread-pool timer that polls the
 * model every 250 ms and pushes heading and orientation into the view while the dialog is open.
 * The constructor uses the device type to decide between recording the bundled calibration tool's
 * path for the view and deleting that tool from disk. Dispose releases the timer, then the model,
 * then the view, and nulls each field; the polling callback checks those fields.
 */
namespace CompassComponent
{
    using FeaturesDemoComponents;
    using Intermec.Components;
    using System;
    using System.IO;
    using System.Threading;

    public class CompassController : IComponent, IDisposable
    {
        /// <summary>
        /// Also returned by Name, and through Name by ResourceRoot.
        /// </summary>
        private const string componentName = "Compass";
        private const string CN50CalibrationAppName = @"Tools\CN50Calibration.exe";
        /// <summary>
        /// Stays empty unless the device type is 0x11. Start copies it onto the view.
        /// </summary>
        private string externalCalibrationAppPath = string.Empty;
        private ICompassView view;
        private ICompassModel model;
        private Timer updateTimer;

        public CompassController()
        {
            ResourceHelper.ComponentName = componentName;
            // On device type 0x11 the path is recorded without checking that the file exists.
            if (HardwareInfo.DeviceType == 0x11)
            {
                this.ExternalCalibrationAppPath = Path.Combine(ReflectionHelper.GetCurrentDirectory(false), CN50CalibrationAppName);
            }
            else
            {
                // On every other device type the tool is deleted if present. FileInfo.Delete
                // throws on a read-only file, so that attribute is cleared first. An IO failure
                // here escapes the constructor, because there is no catch.
                string path = Path.Combine(ReflectionHelper.GetCurrentDirectory(false), CN50CalibrationAppName);
                if (File.Exists(path))
                {
                    FileInfo info = new FileInfo(path);
                    if ((info.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        info.Attributes &= ~FileAttributes.ReadOnly;
                    }
                    info.Delete();
                }
            }
        }

        /// <summary>
        /// A second call does nothing, because each field is nulled after it is disposed.
        /// </summary>
        public void Dispose()
        {
            if (this.updateTimer != null)
            {
                this.updateTimer.Dispose();
                this.updateTimer = null;
            }
            if (this.Model != null)
            {
                this.Model.Dispose();
                this.Model = null;
            }
            if (this.View != null)
            {
                this.View.Dispose();
                this.View = null;
            }
        }

        private void Model_CompassUpdate(object sender, Intermec.Device.Sensor.CompassArgs CompassArgs)
        {
            this.View.UpdateCompass(CompassArgs);
        }

        private void Model_OrientationUpdate(object sender, Intermec.Device.Sensor.OrientationArgs OrientationArgs)
        {
            this.View.UpdateOrientation(OrientationArgs);
        }

        /// <summary>
        /// Returns null and does nothing when the hardware reports no compass. The parameters are
        /// ignored, and an existing view or model is reused. ShowDialog blocks until the dialog
        /// closes.
        /// </summary>
        public object Start(params object[] parameters)
        {
            if (HardwareInfo.SupportsCompass)
            {
                if (this.View == null)
                {
                    this.View = new CompassForm();
                }
                if (this.Model == null)
                {
                    this.Model = new CompassModel();
                }
                try
                {
                    // For CompassModel, a null host takes the native ITCInitSensors path and
                    // creates no event-raising Sensor object, so the view gets updates only from
                    // the timer.
                    this.Model.Initialize(null);
                    this.View.UpdateCompass(new Intermec.Device.Sensor.CompassArgs(0, this.Model.Compass.Heading, this.Model.Compass.MagneticFieldStrength));
                }
                catch (Exception exception)
                {
                    // A failed first read is only logged, and the timer still starts.
                    DebugLog.Write(exception);
                }
                // The first tick comes after 500 ms, then one every 250 ms. The callback runs on a
                // thread-pool thread, so the view's update methods are called off the UI thread.
                this.updateTimer = new Timer(new TimerCallback(this.UpdateSensors), null, 500, 250);
                this.View.ExternalCalibrationAppPath = this.ExternalCalibrationAppPath;
                this.View.ShowDialog();
            }
            return null;
        }

        /// <summary>
        /// Checks View and Model on every tick because Dispose nulls them. A read error, such as
        /// CompassModel's SensorException, is logged at MUST level on each failing tick.
        /// </summary>
        private void UpdateSensors(object unused)
        {
            try
            {
                if ((this.View != null) && (this.Model != null))
                {
                    this.View.UpdateCompass(new Intermec.Device.Sensor.CompassArgs(0, this.Model.Compass.Heading, this.Model.Compass.MagneticFieldStrength));
                    this.View.UpdateOrientation(new Intermec.Device.Sensor.OrientationArgs(0, this.Model.Orientation.Roll, this.Model.Orientation.Pitch, this.Model.Orientation.Yaw));
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception exception)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.MUST, exception.ToString());
            }
        }

        public string ExternalCalibrationAppPath
        {
            get
            {
                return this.externalCalibrationAppPath;
            }
            set
            {
                this.externalCalibrationAppPath = value;
            }
        }

        public string Name
        {
            get
            {
                return componentName;
            }
        }

        public string ResourceRoot
        {
            get
            {
                return this.Name;
            }
        }

        public bool Supported
        {
            get
            {
                return HardwareInfo.SupportsCompass;
            }
        }

        public ICompassView View
        {
            get
            {
                return this.view;
            }
            set
            {
                this.view = value;
            }
        }

        public ICompassModel Model
        {
            get
            {
                return this.model;
            }
            set
            {
                this.model = value;
            }
        }
    }
}
