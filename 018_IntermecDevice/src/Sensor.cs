/*
 * Wraps a native sensor library for compass, orientation and acceleration readings, offering both
 * polled properties and pushed events. Every constructor goes through SensorInit, which
 * initializes the library and enables the requested sensors. In asynchronous mode it also starts
 * an EventProcessor thread; that thread reads each native record and routes it through
 * OwnerCtrl.Invoke to the fire methods here, which raise the public events on the control's
 * thread. The polled properties call the library directly and throw SensorException on any nonzero
 * result. Dispose stops that thread before deinitializing the library, and SensorData mirrors the
 * record that the library fills.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

/// <summary>
/// Handler signature for AccelerationEvent; the fire methods below pass the raising Sensor as
/// sender.
/// </summary>
public delegate void AccelerationEventHandler(object sender, Intermec.Device.Sensor.AccelerationArgs AccelerationArgs);
public delegate void CompassEventHandler(object sender, Intermec.Device.Sensor.CompassArgs CompassArgs);
public delegate void OrientationEventHandler(object sender, Intermec.Device.Sensor.OrientationArgs OrientationArgs);

namespace Intermec.Device {
    ////////////////////////////////////////////////////////////////////////////////
    // Sensor Interface.
    ////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// This class implements the Intermec Sensor API. Please read
    /// ITCSensor.h and SF.NETAPIReference.pdf for more information.
    /// </summary>
    public class Sensor : System.IDisposable {

        /// <summary>
        /// Type codes for each sensor. The loop in SensorInit walks codes 1 through 4 with
        /// LastSensor as its exclusive bound, and EventProcessor matches SensorData.NET_Type
        /// against these values.
        /// </summary>
        internal enum Sensors {
            Compass = 1,
            Orientation = 2,
            Accelerometer = 3,
            Pedometer = 4,
            LastSensor = 5
        }

        /// <summary>
        /// Bit flags chosen by callers. SensorInit tests bits 1, 2, 4 and 8 against sensor codes 1
        /// to 4, so a sensor's bit is 1 shifted left by its code minus one. AllEnabled sets every
        /// bit, so it also enables code 4, which has no named flag.
        /// </summary>
        [FlagsAttribute]
        public enum SensorsEnabled : uint {
            /// <summary>
            /// None of the sensors enabled is a possible value
            /// </summary>
            NoneEnabled = 0,
            /// <summary>
            /// Enable the compass
            /// </summary>
            CompassEnabled = 0x00000001,
            /// <summary>
            /// Enable the orientation
            /// </summary>
            OrientationEnabled = 0x00000002,
            /// <summary>
            /// Enable the accelerometer
            /// </summary>
            AccelerometerEnabled = 0x00000004,
            /// <summary>
            /// The names other callers use: the accelerometer, and the compass with the orientation
            /// </summary>
            Accelerometer = AccelerometerEnabled,
            /// <summary>
            /// Value 3, the two lowest bits, so SensorInit enables codes 1 and 2 and passes 0 for
            /// codes 3 and 4.
            /// </summary>
            OrientationAndCompass = CompassEnabled | OrientationEnabled,
            /// <summary>
            /// Enable everything
            /// </summary>
            AllEnabled = 0xFFFFFFFF,
        };

        /// <summary>
        /// Sent to the library as its int value: 0 for None and 1 for Camera.
        /// </summary>
        public enum SensorApplicationCorrectionType {
            None = 0,
            Camera,
        }

        /// <summary>
        /// Backing delegates for the public events. The fire methods read them, and only the
        /// synchronized accessors below change them.
        /// </summary>
        private event CompassEventHandler _compassEvent;
        private event OrientationEventHandler _orientationEvent;
        private event AccelerationEventHandler _accelerationEvent;

        public event CompassEventHandler CompassEvent {
            // Synchronized takes a lock on this instance, so adds and removes made from different
            // threads run one at a time.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                _compassEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                _compassEvent -= value;
            }
        }

        public event OrientationEventHandler OrientationEvent {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                _orientationEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                _orientationEvent -= value;
            }
        }

        public event AccelerationEventHandler AccelerationEvent {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                _accelerationEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                _accelerationEvent -= value;
            }
        }

        /// <summary>
        /// Set by the first Dispose(bool) call, so DeinitSensorFunctions runs at most once across
        /// Dispose and the finalizer.
        /// </summary>
        bool IsDisposed;

        /// <summary>
        /// Disposes the Sensor instance.
        /// </summary>
        public void Dispose() {
            // The event thread is stopped first so that its calls into the library end before
            // DeinitSensorFunctions runs below. MyEvents is null in synchronous mode.
            if (!this.IsDisposed && MyEvents != null) {
                MyEvents.stop();
            }
            Dispose(true);
            // The library is already released, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing is not consulted; both paths deinitialize the library, guarded only by
        /// IsDisposed.
        /// </summary>
        protected void Dispose(bool Disposing) {
            if (!this.IsDisposed) {
                // Dispose unmanaged resources associated with the object.
                GSLwrapper.DeinitSensorFunctions();
            }
            IsDisposed = true;
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization. It
        /// stops the event thread and releases the library as Dispose does.
        /// </summary>
        ~Sensor() {
            if (MyEvents != null) {
                MyEvents.stop();
            }
            Dispose(false);
        }

        /// <summary>
        /// Control whose thread receives asynchronous events. EventProcessor calls Invoke on it,
        /// which blocks the processing thread until the handlers on that thread return. It is null
        /// when the single-argument constructor is used.
        /// </summary>
        internal Control OwnerCtrl;
        /// <summary>
        /// Set only in asynchronous mode; each wraps the matching fire method so that it can be
        /// passed to Control.Invoke.
        /// </summary>
        internal fireCompassEvent MyCompassDelegateFire;
        internal fireOrientationEvent MyOrientationDelegateFire;
        internal fireAccelerationEvent MyAccelerationDelegateFire;

        internal delegate void fireCompassEvent(object sender, CompassArgs args);
        internal delegate void fireOrientationEvent(object sender, OrientationArgs args);
        internal delegate void fireAccelerationEvent(object sender, AccelerationArgs args);
        /// <summary>
        /// Background thread that reads native notifications; it is created only in asynchronous
        /// mode.
        /// </summary>
        internal EventProcessor MyEvents;

        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed on another
        /// thread between the check and the call cannot leave a null to invoke. The sender argument
        /// is ignored and this instance is passed instead.
        /// </summary>
        internal void fireAsyncCompassEvent(object sender, CompassArgs Args) {
            CompassEventHandler handler = _compassEvent;
            if (handler == null) return;
            handler(this, Args);
        }

        internal void fireAsyncOrientationEvent(object sender, OrientationArgs Args) {
            OrientationEventHandler handler = _orientationEvent;
            if (handler == null) return;
            handler(this, Args);
        }

        internal void fireAsyncAccelerationEvent(object sender, AccelerationArgs Args) {
            AccelerationEventHandler handler = _accelerationEvent;
            if (handler == null) return;
            handler(this, Args);
        }

        /// <summary>
        /// Shared by all three constructors. Asynchronous mode needs a control because
        /// EventProcessor delivers events through its Invoke; the check comes before any native
        /// call, so nothing needs undoing when it throws.
        /// </summary>
        internal void SensorInit(System.Windows.Forms.Control CallingForm, SensorsEnabled EnabledSensors, bool EnableAsynchronous) {
            if (EnableAsynchronous && (CallingForm == null)) {
                throw new SensorException("CallingForm can't be null in ASyncronous mode");
            }

            uint CurrentSensorEnabled;

            // Passes 1 for asynchronous mode and 0 otherwise. Any result other than GSL_NO_ERROR
            // throws with the enum name in the message, before any field is set.
            GSLwrapper.retvals retval = GSLwrapper.InitSensorFunctions((EnableAsynchronous) ? 1 : 0);

            if (retval != GSLwrapper.retvals.GSL_NO_ERROR) {
                throw new SensorException("Sensor Exception " + retval);
            }
            this.OwnerCtrl = CallingForm;
            if (EnableAsynchronous) {
                MyCompassDelegateFire = new fireCompassEvent(fireAsyncCompassEvent);
                MyOrientationDelegateFire = new fireOrientationEvent(fireAsyncOrientationEvent);
                MyAccelerationDelegateFire = new fireAccelerationEvent(fireAsyncAccelerationEvent);
            }

            // start processing on enabled sensors
            CurrentSensorEnabled = 0x00000001;
            // Walks codes 1 to 4 while the mask doubles through 1, 2, 4 and 8, and passes the
            // masked bit itself as the enable value. With OrientationAndCompass (3) the calls are
            // (1,1), (2,2), (3,0) and (4,0); with NoneEnabled every sensor gets 0.
            for (uint i = (uint)Sensors.Compass; i < (uint)Sensors.LastSensor; i++) {
                GSLwrapper.EnableSensor(i, ((uint)EnabledSensors & CurrentSensorEnabled));
                CurrentSensorEnabled <<= 1;
            }

            // Started last, after the delegates and sensors are in place, because the thread can
            // fire events as soon as it runs.
            if (EnableAsynchronous) {
                MyEvents = new EventProcessor(this);
                MyEvents.start();
            }

        }

        /// <summary>
        /// Create a new Sensor instance passing in a form, the sensors to enable and a boolean to ask for an a synchronous initialization or a syncronous one.
        /// </summary>
        /// <param name="CallingForm">A valid form in wich controls this instance will be implemented in synchronous mode, if you don't plan to use asynchronous mode then just pass "null" here.</param>
        /// <param name="EnabledSensors">Which sensors you want to enable.</param>
        /// <param name="EnableAsynchronous">Asyncronous(true) or Syncronous(false) execution</param>
        /// <exception cref="SensorException">A sensor exception will be thrown if we are unable to get the sensor running</exception>
        public Sensor(System.Windows.Forms.Control CallingForm, SensorsEnabled EnabledSensors, bool EnableAsynchronous) {
            // When EnableAsynchronous is false, CallingForm may be null. A non-null form is
            // stored, but no thread or delegates are created.
            SensorInit(CallingForm, EnabledSensors, EnableAsynchronous);
        }

        /// <summary>
        /// Create a new Sensor instance passing in a form and the sensors to enable. Receives notification via asynchronous events
        /// </summary>
        /// <param name="CallingForm">The calling form</param>
        /// <param name="EnabledSensors">Which sensors you want to enable.</param>
        /// <exception cref="SensorException">A sensor exception will be thrown if we are unable to get the sensor running</exception>
        public Sensor(System.Windows.Forms.Control CallingForm, SensorsEnabled EnabledSensors) {
            // Always asynchronous, so a null CallingForm throws SensorException.
            SensorInit(CallingForm, EnabledSensors, true);
        }

        /// <summary>
        /// Create a new Sensor instance passing in the sensors to enable. Note goes to "SyncMode"
        /// </summary>
        /// <param name="EnabledSensors">Which sensors you want to enable.</param>
        /// <exception cref="SensorException">A sensor exception will be thrown if we are unable to get the sensor running</exception>
        public Sensor(SensorsEnabled EnabledSensors) {
            // Synchronous mode: readings come only from the polled properties below.
            SensorInit(null, EnabledSensors, false);
        }

        /// <summary>
        /// Returns compass status, such as heading and magnetic field strength
        /// </summary>
        public CompassData Compass {
            get {
                float Heading = 0.0F;
                int mf = 0;
                // Queries the library on each access, independently of the event thread, and
                // throws on any nonzero result.
                GSLwrapper.retvals retval = GSLwrapper.ITCGetCompass(ref Heading, ref mf);
                if (retval == GSLwrapper.retvals.GSL_NO_ERROR) {
                    return new CompassData(Heading, mf);
                } else {
                    throw new SensorException("Error getting Compass data " + retval);
                }
            }
        }

        /// <summary>
        /// Returns orientation status, such as pitch, roll, and yaw
        /// </summary>
        public OrientationData Orientation {
            get {
                float p = 0.0F;
                float r = 0.0F;
                float y = 0.0F;
                // The import takes pitch, roll and yaw in that order, while OrientationData takes
                // roll, pitch and yaw. The locals are therefore reordered, so p lands in Pitch and
                // r in Roll.
                GSLwrapper.retvals retval = GSLwrapper.ITCGetOrientation(ref p, ref r, ref y);
                if (retval == GSLwrapper.retvals.GSL_NO_ERROR) {
                    return new OrientationData(r, p, y);
                } else {
                    throw new SensorException("Error getting Orientation data " + retval);
                }
            }
        }

        /// <summary>
        /// Returns acceleration status as causes by g-force on the x, y, and z axis'
        /// </summary>
        public AccelerationData Acceleration {
            get {
                float x = 0.0F;
                float y = 0.0F;
                float z = 0.0F;
                GSLwrapper.retvals retval = GSLwrapper.ITCGetAcceleration(ref x, ref y, ref z);
                if (retval == GSLwrapper.retvals.GSL_NO_ERROR) {
                    return new AccelerationData(x, y, z);
                } else {
                    throw new SensorException("Error getting Acceleration data " + retval);
                }
            }
        }

        /// <summary>
        /// The getter reads through a ref out-parameter into a local that starts at 0. The setter
        /// passes the value straight to the library with no range check.
        /// </summary>
        public float HeadingMinimumNotifyDelta {
            get {
                float nv = 0.0F;
                GSLwrapper.ITCGetHeadingMinimumNotifyDeltaInternalCSharp(ref nv);
                return nv;
            }
            set {
                GSLwrapper.ITCSetHeadingMinimumNotifyDelta(value);
            }
        }

        public float OrientationMinimumNotifyDelta {
            get {
                float nv = 0.0F;
                GSLwrapper.ITCGetOrientationMinimumNotifyDeltaInternalCSharp(ref nv);
                return nv;
            }
            set {
                GSLwrapper.ITCSetOrientationMinimumNotifyDelta(value);
            }
        }

        public float AccelerationMinimumNotifyDelta {
            get {
                float nv = 0.0F;
                GSLwrapper.ITCGetAccelerationMinimumNotifyDeltaInternalCSharp(ref nv);
                return nv;
            }
            set {
                GSLwrapper.ITCSetAccelerationMinimumNotifyDelta(value);
            }
        }

        /// <summary>
        /// Read and written through the library on every access; nothing is cached here.
        /// </summary>
        public uint SensorDataUpdateInterval {
            get {
                return GSLwrapper.ITCGetSensorDataUpdateInterval();
            }
            set {
                GSLwrapper.ITCSetSensorDataUpdateInterval(value);
            }
        }

        /// <summary>
        /// Cached copy: the getter returns the last value set here, not one read from the library,
        /// and stays None until the setter runs. The library is told only when the setter runs.
        /// </summary>
        SensorApplicationCorrectionType _SensorApplicationCorrection;
        public SensorApplicationCorrectionType SensorApplicationCorrection {
            get {
                return _SensorApplicationCorrection;
            }
            set {
                _SensorApplicationCorrection = value;
                GSLwrapper.ITCSetSensorApplicationCorrection((int)_SensorApplicationCorrection);
            }
        }

        #region capabilities
        /// <summary>
        /// Builds one GenericCapability per sensor code. Each one queries the library in its
        /// constructor, so a new Capability records availability and enabled state at that moment.
        /// </summary>
        public class Capability {

            /// <summary>
            /// These IDs are the sensor codes 1 to 4 used by Sensors, not the bit flags of
            /// SensorsEnabled. For example, the accelerometer is 3 here but 4 as a flag.
            /// </summary>
            private const uint F_COMPASS = 1;
            private const uint F_ORIENTATION = 2;
            private const uint F_ACCELEROMETER = 3;
            private const uint F_PEDOMETER = 4;

            public GenericCapability Compass;
            public GenericCapability Orientation;
            public GenericCapability Accelerometer;
            public GenericCapability Pedometermeter;
            
            public Capability() {
                Compass = new GenericCapability(F_COMPASS);
                Orientation = new GenericCapability(F_ORIENTATION);
                Accelerometer = new GenericCapability(F_ACCELEROMETER);
                Pedometermeter = new GenericCapability(F_PEDOMETER);
            }
            ~Capability() {
            }
        }

        public class GenericCapability {
            private uint _CapabilityID;
            private bool _Available;
            private bool _Enabled;

            internal GenericCapability(uint CapabilityID) {
                _CapabilityID = CapabilityID;
                int Available = 0;
                int Enabled = 0;
                // Any positive value counts as true; zero or a negative value counts as false.
                GSLwrapper.GetCapability(CapabilityID, ref Available, ref Enabled);
                if (Available > 0) {
                    _Available = true;
                } else {
                    _Available = false;
                }
                if (Enabled > 0) {
                    _Enabled = true;
                } else {
                    _Enabled = false;
                }
            }

            public virtual bool Enable {
                get {
                    return _Enabled;
                }
                // Calls the library only when the value changes, sending 1 or 0. The cached flag
                // is not re-read, so a change made through SensorInit or another Capability
                // instance is not reflected here.
                set {
                    uint Enabled = 0;

                    if (value != _Enabled) {
                        if (value) {
                            Enabled = 1;
                        }
                        GSLwrapper.EnableSensor(_CapabilityID, Enabled);
                        _Enabled = value;
                    }

                }
            }
            public virtual bool Available {
                get {
                    return _Available;
                }
            }

            ~GenericCapability() {
            }
        }

        #endregion // Capabilities

        #region Data Structures

        /// <summary>
        /// Snapshot returned by the Compass property; it is filled once per read and not updated
        /// afterwards.
        /// </summary>
        public struct CompassData {
            public float Heading;
            public int MagneticFieldStrength;
            internal CompassData(float h, int mfs) {
                Heading = h;
                MagneticFieldStrength = mfs;
            }
        }

        public struct AccelerationData {
            public float GForceX;
            public float GForceY;
            public float GForceZ;
            internal AccelerationData(float X, float Y, float Z) {
                GForceX = X;
                GForceY = Y;
                GForceZ = Z;
            }
        }

        public struct OrientationData {
            public float Roll;
            public float Pitch;
            public float Yaw;
            internal OrientationData(float R, float P, float Y) {
                Roll = R;
                Pitch = P;
                Yaw = Y;
            }
        }

        #endregion // Data Structures

        #region asyncrounous classes

        /// <summary>
        /// Event payload built by EventProcessor from one native record. TickCount is copied from
        /// that record.
        /// </summary>
        public class CompassArgs : EventArgs {
            public int TickCount;
            public float Heading;
            public int MagneticFieldStrength;

            /// <summary>
            /// Kept alongside MagneticFieldStrength; the constructor sets both to the same value.
            /// </summary>
            [Obsolete("\"MagnetingFieldStrength\" has been deprecated. Please use \"MagneticFieldStrength\"")]
            public int MagnetingFieldStrength;

            public CompassArgs(int TickCount, float Heading, int MagneticFieldStrength) {
                this.TickCount = TickCount;
                this.Heading = Heading;
                this.MagnetingFieldStrength = MagneticFieldStrength;
                this.MagneticFieldStrength = MagneticFieldStrength;
            }
            ~CompassArgs() {
            }
        }

        /// <summary>
        /// Event payload whose fields are copied from the NET_Roll, NET_Pitch and NET_Yaw fields of
        /// one native record.
        /// </summary>
        public class OrientationArgs : EventArgs {
            public int TickCount;
            public float Roll;
            public float Pitch;
            public float Yaw;
            public OrientationArgs(int TickCount, float Roll, float Pitch, float Yaw) {
                this.TickCount = TickCount;
                this.Roll = Roll;
                this.Pitch = Pitch;
                this.Yaw = Yaw;
            }

            ~OrientationArgs() {
            }
        }

        public class AccelerationArgs : EventArgs {
            public int TickCount;
            public float GForceX;
            public float GForceY;
            public float GForceZ;
            public AccelerationArgs(int TickCount, float GForceX, float GForceY, float GForceZ) {
                this.TickCount = TickCount;
                this.GForceX = GForceX;
                this.GForceY = GForceY;
                this.GForceZ = GForceZ;
            }

            ~AccelerationArgs() {
            }
        }

        #endregion
    }

    /// <summary>
    /// P/Invoke declarations for the native library, which is loaded by name on the first call to
    /// any of them.
    /// </summary>
    internal class GSLwrapper {

        /// <summary>
        /// Zero means success and every listed error is negative. SensorException messages append
        /// the member name, or the bare number when the value is not listed here.
        /// </summary>
        public enum retvals : int {
            GSL_NO_ERROR = 0,
            GSL_COULD_NOT_START_SENSOR_THREAD = -1,
            GSL_COULD_NOT_RESUME_THREAD = -2,
            GSL_COULD_NOT_CREATE_EVENT = -3,
            GSL_OUT_OF_MEMORY = -4,
            GSL_INTERNAL_ERROR = -5,
            GSL_BUFFER_FULL = -6,
            GSL_NO_DATA = -7,
            GSL_ALREADY_RUNNING = -8,
            GSL_ERROR_OPENING_SENSOR = -9,
            GSL_READ_ERROR = -10,
            GSL_SENSOR_NOT_ENABLED = -11,
            GSL_SENSOR_NOT_INITIALIZED = -25
        };

        internal const string GSL_DLL = @"ITCSensor.dll";

        [DllImport(GSL_DLL)]
        internal static extern retvals InitSensorFunctions(int Async);

        [DllImport(GSL_DLL)]
        internal static extern void DeinitSensorFunctions();

        /// <summary>
        /// EventProcessor calls this at the top of each loop pass and ends its loop when the result
        /// is 0.
        /// </summary>
        [DllImport(GSL_DLL)]
        internal static extern int WaitForEventData();

        /// <summary>
        /// Called after GetSensorData to acknowledge each record, and also by EventProcessor.stop
        /// before it joins the thread. A result of 0 ends the processing loop.
        /// </summary>
        [DllImport(GSL_DLL)]
        internal static extern int NotifyDataReceived();

        /// <summary>
        /// Fills the caller's SensorData; EventProcessor reuses one instance across loop passes.
        /// </summary>
        [DllImport(GSL_DLL)]
        internal static extern void GetSensorData(ref SensorData Data);

        [DllImport(GSL_DLL)]
        internal static extern void ITCSetHeadingMinimumNotifyDelta(float newValue);
        [DllImport(GSL_DLL)]
        internal static extern float ITCGetHeadingMinimumNotifyDelta();
        [DllImport(GSL_DLL)]
        internal static extern void ITCGetHeadingMinimumNotifyDeltaInternalCSharp(ref float value);

        [DllImport(GSL_DLL)]
        internal static extern void ITCSetOrientationMinimumNotifyDelta(float newValue);
        [DllImport(GSL_DLL)]
        internal static extern float ITCGetOrientationMinimumNotifyDelta();
        [DllImport(GSL_DLL)]
        internal static extern void ITCGetOrientationMinimumNotifyDeltaInternalCSharp(ref float value);

        [DllImport(GSL_DLL)]
        internal static extern void ITCSetAccelerationMinimumNotifyDelta(float newValue);
        [DllImport(GSL_DLL)]
        internal static extern float ITCGetAccelerationMinimumNotifyDelta();
        [DllImport(GSL_DLL)]
        internal static extern void ITCGetAccelerationMinimumNotifyDeltaInternalCSharp(ref float value);

        [DllImport(GSL_DLL)]
        internal static extern uint ITCGetSensorDataUpdateInterval();
        [DllImport(GSL_DLL)]
        internal static extern void ITCSetSensorDataUpdateInterval(uint newValue);

        [DllImport(GSL_DLL)]
        internal static extern void GetCapability(uint CapID, ref int Available, ref int Enabled);

        [DllImport(GSL_DLL)]
        internal static extern void EnableSensor(uint CapID, uint Enabled);

        [DllImport(GSL_DLL)]
        internal static extern retvals ITCGetCompass(ref float Heading, ref int MagneticFieldStrength);

        /// <summary>
        /// The parameter order here is pitch, roll, yaw, which the Orientation property reorders
        /// for OrientationData.
        /// </summary>
        [DllImport(GSL_DLL)]
        internal static extern retvals ITCGetOrientation(ref float Pitch, ref float Roll, ref float Yaw);

        [DllImport(GSL_DLL)]
        internal static extern retvals ITCGetAcceleration(ref float GForceX, ref float GForceY, ref float GForceZ);

        [DllImport(GSL_DLL)]
        internal static extern void ITCSetSensorApplicationCorrection(int ADC);
    }

    /// <summary>
    /// Filled by the library through GetSensorData, so the field order and types must match the
    /// native record; reordering or adding fields changes the layout. NET_Type holds a Sensors
    /// code, which decides which of the other fields EventProcessor reads.
    /// </summary>
    internal struct SensorData {
        internal int NET_Type;
        internal int NET_TickCount;
        internal float NET_Heading;
        internal int NET_MagneticFieldStrength;
        internal float NET_Roll;
        internal float NET_Pitch;
        internal float NET_Yaw;
        internal float NET_GForceX;
        internal float NET_GForceY;
        internal float NET_GForceZ;
    }

}
