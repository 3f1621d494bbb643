using System;
using System.Threading;
using System.Windows.Forms;

namespace Intermec.Device {
    internal class EventProcessor {
        public Thread myThread;
        private Sensor owner;
        /// <summary>
        /// The constructor sets this to false; Run sets it to true when the thread starts.
        /// </summary>
        private bool isRunning = true;

        public EventProcessor(Sensor owner) {
            this.owner = owner;
            this.isRunning = false;
        }


        public void start() {
            if (myThread == null) {
                myThread = new Thread(new ThreadStart(Run));
                myThread.Name = "EventProcessor";
                // As a background thread it does not keep the process alive if Dispose is never
                // called.
                myThread.IsBackground = true;
                myThread.Start();
            }
        }

        /// <summary>
        /// NotifyDataReceived is called to wake a thread blocked in WaitForEventData so that Join
        /// can return.
        /// </summary>
        public void stop() {
            this.isRunning = false;
            if (myThread != null) {
                GSLwrapper.NotifyDataReceived();
                if (owner.OwnerCtrl != null && owner.OwnerCtrl.IsHandleCreated && !owner.OwnerCtrl.InvokeRequired) {
                    // On the UI thread, keep processing messages so a pending Invoke can complete.
                    // Inside a handler it cannot; the thread then leaves its loop once that
                    // Invoke returns, so the wait is bounded.
                    for (int i = 0; i < 100 && !myThread.Join(10); i++) {
                        Application.DoEvents();
                    }
                } else {
                    myThread.Join();
                }
            }
        }

        private void handleError() {
            this.isRunning = false;
        }

        public void Run() {
            this.isRunning = true;
            SensorData s = new SensorData();
            while (this.isRunning) {
                // Wait for an event data notification
                int Result = GSLwrapper.WaitForEventData();
                // A return of zero ends the loop permanently, and no event is raised for it.
                if (Result == 0) { // Failure
                    this.isRunning = false;
                } else {
                    // Get the sensor and the data from what the library saved.
                    GSLwrapper.GetSensorData(ref s);
                    // Notify the library that we received the data
                    Result = GSLwrapper.NotifyDataReceived();
                    if (Result == 0) { // Failure
                        this.isRunning = false;
                    } else {
                        // This is checked again after the native calls so that data arriving
                        // during stop is dropped rather than dispatched.
                        if (this.isRunning) {
                            switch (s.NET_Type) {
                                case (int)Sensor.Sensors.Compass: {
                                        Sensor.CompassArgs ca = new Sensor.CompassArgs(s.NET_TickCount, s.NET_Heading, s.NET_MagneticFieldStrength);
                                        if (owner.OwnerCtrl != null) {
                                            // Invoke is synchronous, so this thread waits until
                                            // the UI thread has run the handlers; stop therefore
                                            // processes messages while waiting on the UI thread.
                                            owner.OwnerCtrl.Invoke(owner.MyCompassDelegateFire, new Object[] { owner, ca });
                                        } else {
                                            owner.fireAsyncCompassEvent(owner, ca);
                                        }
                                        break;
                                    }
                                case (int)Sensor.Sensors.Orientation: {
                                        Sensor.OrientationArgs oa = new Sensor.OrientationArgs(s.NET_TickCount, s.NET_Roll, s.NET_Pitch, s.NET_Yaw);
                                        if (owner.OwnerCtrl != null) {
                                            owner.OwnerCtrl.Invoke(owner.MyOrientationDelegateFire, new Object[] { owner, oa });
                                        } else {
                                            owner.fireAsyncOrientationEvent(owner, oa);
                                        }
                                        break;
                                    }
                                case (int)Sensor.Sensors.Accelerometer: {
                                        Sensor.AccelerationArgs ua = new Sensor.AccelerationArgs(s.NET_TickCount, s.NET_GForceX, s.NET_GForceY, s.NET_GForceZ);
                                        if (owner.OwnerCtrl != null) {
                                            owner.OwnerCtrl.Invoke(owner.MyAccelerationDelegateFire, new Object[] { owner, ua });
                                        } else {
                                            owner.fireAsyncAccelerationEvent(owner, ua);
                                        }
                                        break;
                                    }
                                // Pedometer and unknown types are ignored.
                                default:
                                    break;
                            }
                        } // isRunning
                    } // Datanotify
                } // WaitForEvent
            } // while
        } // run
    } // event processor

}
