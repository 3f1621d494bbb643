using System;
using System.Threading;

namespace CN50Calibration
{
    /// <summary>
    /// Background poller that pushes compass and calibration changes to the owner control through
    /// Control.Invoke.
    /// </summary>
    class CalibrationProc
    {
        public Thread myThread;
        private Boolean isRunning = true;
        private Compass owner;
        public CalibrationProc(Compass owner)
        {
            this.owner = owner;
            // Starts false so that a stop() called before Run has begun is overwritten when Run
            // sets the flag to true.
            isRunning = false;
        }
        /// <summary>
        /// Creates the thread only once; later calls do nothing, even after stop().
        /// </summary>
        public void start()
        {
            if (myThread == null)
            {
                myThread = new Thread(new ThreadStart(Run));
                myThread.Name = "EventProcessor";
                // VERY VERY IMPORTANT      otherwise the complete app hangs
                // when exiting - unstopped background threads prevent the 
                // application from exiting
                myThread.IsBackground = true;
                myThread.Start();
            }
        } // start

        public void stop()
        {
            isRunning = false;
        } // stop

        private void handleError()
        {
            isRunning = false;
        } // handleError

        public void Run()
        {
            CompassData aPolledData = new CompassData();
            Boolean XCal = false;
            Boolean YCal = false;
            Boolean ZCal = false;
            Boolean xBetter = false;
            Boolean yBetter = false;
            Boolean zBetter = false;
            // - read all source data and distribute user events before reading the same source again.
            // - work in a loop but wait a fixed time/interval before restarting the loop
            // -- read enabled interfaces and trigger user events accordingly

            isRunning = true;

            while (isRunning)
            {
                if (isRunning) // stop action could be received here
                {
                    // if calibration mode then
                    // a) read the calibration values
                    // b) read the compass values
                    // c) fire relevent events
                    try
                    {
                        if (owner.CalibrationMode)
                        {
                            // All six flags must be cleared first, because ReadCalibrationStatus only
                            // sets the axis flags to true.
                            xBetter = yBetter = zBetter = XCal = YCal = ZCal = false;
                            if (owner.ReadCalibrationStatus(ref XCal, ref YCal, ref ZCal,
                                ref xBetter, ref yBetter, ref zBetter))
                            {
                                CalibrationArgs tmpArgs = new CalibrationArgs(XCal, YCal, ZCal,
                                    xBetter, yBetter, zBetter);
                                // Invoke blocks until the UI thread handles the event, so a busy form
                                // stalls this loop; a closed form ends it.
                                owner.OwnerCtrl.Invoke(owner.MyCalibrationDelegateFire,
                                    new object[] { owner, tmpArgs });
                            }
                        }

                        // regardless of whether or not we are doing calibration monitoring the compass still needs reading
                        if (owner.ReadCompass(ref aPolledData))
                        {
                            CompassArgs compData = new CompassArgs(aPolledData);
                            owner.OwnerCtrl.Invoke(owner.MyCompassDelegateFire,
                                new object[] { owner, compData });
                        }
                    }
                    catch (InvalidOperationException) { handleError(); } // a closed form; ObjectDisposedException is one too

                    // Waits 20 ms per loop, which gives at most about 50 polls per second.
                    Thread.Sleep(20);
                }
            } // while (isRunning)
            // die
        } // Run
    } // class CalibrationProc
} // namespace
