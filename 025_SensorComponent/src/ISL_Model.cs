/*
 * Wraps the native accelerometer library through ordinal-bound P/Invoke calls and turns its
 * callbacks into a managed NewReading event. The constructor starts two background threads that
 * share Win32 event handles. The read thread registers or unregisters the native callback when
 * Enabled changes; the callback stores each sample in lastData and signals ISL_NewData, and the
 * send thread then raises NewReading with the axes scaled to g. Available decides once per process
 * whether the driver is usable, and Dispose disables, stops both threads and closes the handles.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Intermec.Components;
using System.IO;
using System.Runtime.CompilerServices;

namespace SensorComponent
{
    /// <summary>
    /// This class is used to access the Accelerometer.Provides convenience functions for accessing the sensor data and for 
    /// detecting when and motion occurs. This is the class that directly calls the dll methods.
    /// </summary>
    public class ISL_Model : IModel, IDisposable
    {
#region Constants
        private const string dllName = "IntermecSSL.dll";
        private const string ORDINAL_str_AccelerometerGetCapabilities = "#10";   //10
        private const string ORDINAL_str_AccelerometerGetData         = "#11";   //11
        private const string ORDINAL_str_AccelerometerRegisterHandler = "#12";   //12
        private const string ORDINAL_str_AccelerometerUnregisterHandler = "#13"; //13
        /// <summary>
        /// Divisor that turns raw axis values into multiples of g: a raw x of 9.8 reads as 1.0 and
        /// -4.9 as -0.5.
        /// </summary>
        private const double EarthGravity = 9.8;

        private const string versionPath = "HKEY_LOCAL_MACHINE\\Hardware\\DeviceMap\\Sensor";
        private const string versionValue = "DOPVersion";
        private static readonly Version supportedDriver_Version = new Version("1.60");
        private static readonly Version unsupportedDOP_Version = new Version("5.0.1.5");
        /// <summary>
        /// Caches the result of Available so the file, registry and driver checks run only on the
        /// first call.
        /// </summary>
        private static bool? available = null;
#endregion

#region Members
        private IntPtr ISL_NewData = PInvoke.CreateEvent(false, null);
        private IntPtr enabledChanged = PInvoke.CreateEvent(false, null);

        /// <summary>
        /// Created manual-reset, so one SetEvent wakes both worker threads and stays signalled for
        /// each of them.
        /// </summary>
        private IntPtr disposing = PInvoke.CreateEvent(IntPtr.Zero, true, false, null);
        private Thread readThread = null;
        private Thread sendThread = null;
        private ManualResetEvent readExited = new ManualResetEvent(false);
        private ManualResetEvent sendExited = new ManualResetEvent(false);
        private bool enabled = false;
        /// <summary>
        /// Written by the native callback and read by the G_Force properties and the send thread.
        /// </summary>
        AccelerometerData lastData;

        /// <summary>
        /// Passed to and from native code, so the order and types of its fields have to match what
        /// the driver writes.
        /// </summary>
        private struct AccelerometerData
        {
            public int t;
            public double x;
            public double y;
            public double z;
        }

        [DllImport(dllName, EntryPoint = ORDINAL_str_AccelerometerGetCapabilities)]
        private static extern UInt32 AccelerometerGetCapabilities(Byte[] capabilities);

        [DllImport(dllName, EntryPoint = ORDINAL_str_AccelerometerGetData)]
        private static extern UInt32 AccelerometerGetData(ref AccelerometerData data);

        private delegate void AccelerometerHandler(AccelerometerData data);

        [DllImport(dllName, EntryPoint = ORDINAL_str_AccelerometerRegisterHandler)]
        private static extern UInt32 AccelerometerRegisterHandler(int period, AccelerometerHandler handler);

        [DllImport(dllName, EntryPoint = ORDINAL_str_AccelerometerUnregisterHandler)]
        private static extern UInt32 AccelerometerUnregisterHandler();
#endregion

#region constructor/destructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public ISL_Model()
        {
            // Both threads are background threads, so they do not keep the process alive; no
            // native handler is registered until Enabled first becomes true.
            readThread = new Thread(new ThreadStart(ReadThreadMethod));
            readThread.IsBackground = true;
            readThread.Name = "ISL_Model ReadThreadMethod";
            readThread.Start();

            sendThread = new Thread(new ThreadStart(SendThreadMethod));
            sendThread.IsBackground = true;
            sendThread.Name = "ISL_Model SendThreadMethod";
            sendThread.Start();

            // Seeds lastData so the G_Force properties return a value before any callback arrives;
            // the return code is ignored.
            AccelerometerGetData(ref lastData);
        }
#endregion

#region Events
        /// <summary>
        /// Fires when a new sensor reading is present.
        /// </summary>
        public event AccelerometerReading NewReading;
#endregion

#region Properties
        /// <summary>
        /// Returns whether an accelerometer is present.
        /// </summary>
        public static bool Available
        {
            get
            {
                if (!available.HasValue)
                {
                    // The driver library must exist beside the application or in \Windows;
                    // otherwise Available is false without calling into it.
                    if (File.Exists(Path.Combine(ReflectionHelper.GetCurrentDirectory(false), dllName)) ||
                        File.Exists(Path.Combine("\\Windows", dllName)))
                    {
                        object dopVersion = Registry.GetValue(versionPath, versionValue, null);
                        // When the registry value is absent or is not exactly two bytes, the
                        // version gate is skipped and only the capability probe decides.
                        if (dopVersion != null && dopVersion is byte[] && ((byte[])dopVersion).Length == 2)
                        {
                            byte[] dopVersionBytes = (byte[])dopVersion;
                            int[] version = new int[4];
                            Version ver = unsupportedDOP_Version;
                            try
                            {
                                // Each byte's hex digits are read as decimal digits: byte 1 gives
                                // the first two fields and byte 0 the last two, so bytes {0x15,
                                // 0x50} yield 5.0.1.5. A byte such as 0x1A gives "1a", which
                                // int.Parse rejects, leaving ver at unsupportedDOP_Version.
                                version[0] = int.Parse(dopVersionBytes[1].ToString("x")) / 10;
                                version[1] = int.Parse(dopVersionBytes[1].ToString("x")) % 10;
                                version[2] = int.Parse(dopVersionBytes[0].ToString("x")) / 10;
                                version[3] = int.Parse(dopVersionBytes[0].ToString("x")) % 10;
                                ver = new Version(version[0],version[1],version[2],version[3]);
                            }
                            catch
                            {
                                DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_ERROR, "Failed to parse DOP version");
                            }

                            // The local copy's file version is used first, falling back to the
                            // copy in \Windows when the local lookup yields null.
                            Version fileVersion = NativeTools.GetFileVersion(Path.Combine(ReflectionHelper.GetCurrentDirectory(false), dllName));
                            if (fileVersion == null)
                            {
                                fileVersion = NativeTools.GetFileVersion(Path.Combine("\\Windows", dllName));
                            }
                            // Only a DOP version equal to unsupportedDOP_Version (or unparsable)
                            // combined with a driver older than 1.60 is refused; every other
                            // pairing goes on to the capability probe.
                            if (ver == unsupportedDOP_Version && fileVersion < supportedDriver_Version ) 
                            {
                                available = false;
                            }
                            else
                            {
                                available = IsAccelerometerAvailable();
                            }
                        }
                        else
                        {
                            available = IsAccelerometerAvailable();
                        }
                    }
                    else
                    {
                        available = false;
                    }
                }
                return available.Value;
            }
        }

        private static bool IsAccelerometerAvailable()
        {
            Byte[] bytes = new Byte[1];
            // A zero return code counts as present; the one-byte buffer's contents are not
            // examined.
            return AccelerometerGetCapabilities(bytes) == 0;
        }

        /// <summary>
        /// Gets the last reading on the X axis in units of earth gravity.
        /// </summary>
        public double G_Force_X
        {
            get
            {
                return lastData.x / EarthGravity;
            }
        }

        /// <summary>
        /// Gets the last reading on the Y axis in units of earth gravity.
        /// </summary>
        public double G_Force_Y
        {
            get
            {
                return lastData.y / EarthGravity;
            }
        }

        /// <summary>
        /// Gets the last reading on the Z axis in units of earth gravity.
        /// </summary>
        public double G_Force_Z
        {
            get
            {
                return lastData.z / EarthGravity;
            }
        }

        /// <summary>
        /// Gets and sets whether the accelerometer is monitoring its environment for new readings.
        /// <para>When new readings arrive, the NewReading event is fired.</para>
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // Assigning the current value does nothing, so the read thread is woken only by
                // real changes.
                if (enabled != value)
                {
                    enabled = value;
                    PInvoke.SetEvent(enabledChanged);
                    // Yields the rest of the time slice, giving the waiting read thread a chance
                    // to act on the change.
                    Thread.Sleep(0);
                }
            }
        }
#endregion

#region Methods
        private void ReadThreadMethod()
        {
            try
            {
                // Copies the sample into lastData and signals ISL_NewData; the send thread, not
                // this callback, raises NewReading. Keeping the delegate in this local for the
                // whole thread lifetime keeps it from being collected while the driver may still
                // call it.
                AccelerometerHandler handler = new AccelerometerHandler((AccelerometerData data) =>
                    {
                        AccelerometerData newData = new AccelerometerData();
                        newData.t = data.t;
                        newData.x = (double)data.x;
                        newData.y = (double)data.y;
                        newData.z = (double)data.z;
                        lastData = newData;
                        PInvoke.SetEvent(ISL_NewData);
                        return;
                    });

                var handles = new List<IntPtr> { disposing, enabledChanged };
                int disposingIndex = handles.IndexOf(disposing);
                int enabledChangedIndex = handles.IndexOf(enabledChanged);
                bool keepRunning = true;

                while (keepRunning)
                {
                    // On the one-second timeout the result matches neither index, so the loop just
                    // waits again; only disposing ends it.
                    int waitResult = PInvoke.WaitForMultipleObjects(handles, false, 1000);

                    if (waitResult == disposingIndex)
                    {
                        keepRunning = false;
                    }
                    else if (waitResult == enabledChangedIndex)
                    {
                        // Enabled is read at wake-up time, so the action follows its current value
                        // rather than the change that raised the signal.
                        if (Enabled)
                        {
                            // A failed registration is only logged; Enabled stays true but no
                            // readings arrive until it is toggled again.
                            if (AccelerometerRegisterHandler(2, handler) != 0)
                            {
                                DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_WARN, "ISL.Register handler failed");
                            }
                        }
                        else
                        {
                            AccelerometerUnregisterHandler();
                        }
                    }
                }
                AccelerometerUnregisterHandler();
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex);
            }
            // Set outside the try, so it is also set after a logged exception and Dispose does not
            // wait the full two seconds.
            readExited.Set();
        }

        /// <summary>
        /// Raises NewReading on this background thread, so subscribers that touch UI controls must
        /// marshal to the UI thread; signals arriving while disabled or with no subscribers are
        /// dropped.
        /// </summary>
        private void SendThreadMethod()
        {
            var handles = new List<IntPtr> { ISL_NewData, disposing };
            int disposingIndex = handles.IndexOf(disposing);
            int ISL_NewDataIndex = handles.IndexOf(ISL_NewData);
            int waitResult;
            bool keepRunning = true;

            while (keepRunning)
            {
                waitResult = PInvoke.WaitForMultipleObjects(handles, false, 1000);
                if (waitResult == disposingIndex)
                {
                    keepRunning = false;
                }
                else if (waitResult == ISL_NewDataIndex && Enabled && NewReading != null)
                {
                    // Reads lastData at raise time, which is the newest sample and not necessarily
                    // the one that set the signal.
                    NewReading(lastData.x / EarthGravity, lastData.y / EarthGravity, lastData.z / EarthGravity);
                }
            }
            sendExited.Set();
        }

        /// <summary>
        /// Cleans up.
        /// </summary>
        public void Dispose()
        {
            // Disabling first wakes the read thread to unregister, then disposing tells both
            // threads to leave their loops.
            Enabled = false;
            PInvoke.SetEvent(disposing);

            // Each wait is capped at two seconds; any thread still running afterwards is aborted
            // before the handles are closed.
            sendExited.WaitOne(2000, false);
            readExited.WaitOne(2000, false);

            if (readThread != null)
            {
                readThread.Abort();
                readThread = null;
            }

            if (sendThread != null)
            {
                sendThread.Abort();
                sendThread = null;
            }
            // Handles are closed only after the threads have been signalled, waited for and
            // aborted.
            PInvoke.CloseHandle(enabledChanged);
            PInvoke.CloseHandle(ISL_NewData);
            PInvoke.CloseHandle(disposing);
        }
#endregion  
    }
}
