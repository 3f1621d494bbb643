/*
 * Polls an accelerometer on a background thread and reports readings to subscribers of NewReading,
 * and also exposes the current values through properties. The constructor creates the sensor and
 * starts the polling loop, and Dispose stops the loop through the shared shutDown flag. Readings
 * are delivered only while Enabled is true, the sensor exists and NewReading has subscribers. A
 * reading is raised when any axis changes or when too long has passed since the last one. Both the
 * properties and the event remap the device axes the same way: X comes from the device Y, Y is the
 * negated device X, and Z is the negated device Z.
 */
using System;
using System.IO;
using System.Threading;
using Intermec.Components;
using Intermec.Device;

namespace SensorComponent
{
    public class IDL_Model : IModel
    {
        #region Variables
        
        /// <summary>
        /// Available needs both libraries together, either in the application directory or under
        /// the Windows root.
        /// </summary>
        private const string sil_dll        = "SIL.dll";
        private const string ITCsensor_dll  = "ITCSensor.dll";
        private const string windowsRoot    = @"\Windows";
        
        private Intermec.Device.Sensor sensor;
        
        /// <summary>
        /// Starts false, so no readings are raised until a caller sets Enabled to true.
        /// </summary>
        private bool enabled;
        private bool shutDown;
        private Thread readThread;
        private AutoResetEvent readThreadExited = new AutoResetEvent(false);
        
        /// <summary>
        /// Holds the tick of the last raised reading. For example, after a send at 5000 with
        /// maxInterval 1000, an unchanged reading is forced out once TickCount passes 6000.
        /// </summary>
        private int lastSendTickCount = 0;
        private int maxInterval = 1000;
        private int waitInterval = 100;
        /// <summary>
        /// Starts as the default struct, so the first poll raises a reading unless every axis reads
        /// exactly zero.
        /// </summary>
        private Sensor.AccelerationData lastSentData;

        #endregion

        #region Events

        public event AccelerometerReading NewReading;

        #endregion

        #region Properties
        
        public static bool Available
        {
            get
            {
                bool validDevice = false;
                if (HardwareInfo.SupportsAccelerometer)
                {
                    if ((File.Exists(System.IO.Path.Combine(ReflectionHelper.GetCurrentDirectory(), IDL_Model.sil_dll)) &&
                        File.Exists(System.IO.Path.Combine(ReflectionHelper.GetCurrentDirectory(), IDL_Model.ITCsensor_dll))) ||
                        (File.Exists(System.IO.Path.Combine(IDL_Model.windowsRoot, IDL_Model.sil_dll)) &&
                        File.Exists(System.IO.Path.Combine(IDL_Model.windowsRoot, IDL_Model.ITCsensor_dll))))
                    {
                        validDevice = true;
                    }
                }

                return validDevice;
            }
        }

        public double G_Force_X
        {
            get 
            {
                if (sensor != null)
                    return sensor.Acceleration.GForceY;
                    
                return 0;
            }
        }
        
        public double G_Force_Y
        {
            get 
            {
                if (sensor != null)
                    return - sensor.Acceleration.GForceX;
                    
                return 0;
            }
        }
        
        public double G_Force_Z
        {
            get 
            {
                if (sensor != null)
                    return - sensor.Acceleration.GForceZ;
                    
                return 0;
            }
        }
        
        /// <summary>
        /// The getter also checks the sensor, so it reports false after a failed construction or
        /// after Dispose, whatever value was last set.
        /// </summary>
        public bool Enabled
        {
            get { return (sensor != null) && enabled; }
            set { enabled = value; }
        }
        
        #endregion

        #region Constructor/Destructor
        
        public IDL_Model()
        {
            // Any failure here is only logged, so the object can exist with a null sensor or no
            // running thread. The properties then return 0 and Enabled reads false.
            try
            {
                sensor = new Sensor(Intermec.Device.Sensor.SensorsEnabled.Accelerometer);
                readThread = new Thread(new ThreadStart(ReadThreadMethod));
                readThread.IsBackground = true;
                // NewReading handlers run on this thread, not on a UI thread.
                readThread.Priority = ThreadPriority.Highest;
                readThread.Name = "SensorComponent.IDL_Model.ReadThreadMethod";
                readThread.Start();
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex);
            }
        }
        
        public void Dispose()
        {
            shutDown = true;
            // Waits up to twice the poll sleep (200 ms) for the loop to finish its current pass.
            // The thread is aborted afterwards either way.
            readThreadExited.WaitOne(waitInterval * 2, false);

            if (readThread != null)
            {
                readThread.Abort();
                readThread = null;
            }
            
            // The sensor is disposed only after the thread has been stopped, so the loop cannot
            // read it mid-teardown.
            if (sensor != null)
            {
                sensor.Dispose();
                sensor = null;
            }
        }
        #endregion
        
        #region Private Methods
        
        private void ReadThreadMethod()
        {
            Sensor.AccelerationData currentData;
            bool dataSent = false;
            
            while (!shutDown)
            {
                dataSent = false;
                if (sensor != null)
                {
                    currentData = sensor.Acceleration;
                    
                    if (Enabled && NewReading != null)
                    {
                        // are new values from the sensor?
                        // or has enough time elapsed to the deliver a reading anyway?
                        if ((currentData.GForceX != lastSentData.GForceX) ||
                            (currentData.GForceY != lastSentData.GForceY) ||
                            (currentData.GForceZ != lastSentData.GForceZ) ||
                            (lastSendTickCount + maxInterval < Environment.TickCount))
                        {
                            NewReading(currentData.GForceY, - currentData.GForceX, - currentData.GForceZ);
                            lastSentData = currentData;
                            lastSendTickCount = Environment.TickCount;
                            dataSent = true;
                        }
                    }
                }

                // After a send the loop polls again at once. It sleeps only when nothing was sent.
                if (!dataSent)
                {
                    Thread.Sleep(waitInterval);
                }
            }

            // let Dispose() know we're done
            readThreadExited.Set();
        }
        #endregion
    }
}
