/*
 * Turns accelerometer readings into three gesture events. The constructor builds one
 * LimitedAxisGestureWatcher per gesture, each watching the same model for its own Moment sequence
 * and calling back a private Fire method that raises ScannerOnGesture, AcceptGesture or
 * RejectGesture. Dispose clears subscribers before disposing the watchers.
 */
using System;
using System.Runtime.CompilerServices;

namespace SensorComponent.ScanGesture
{
    public class ScanGestureInterpreter : IDisposable
    {
        private static readonly Moment[] scannerOn = new Moment[] { new Moment(-.6, 0, -.7, 0), new Moment(0, 0, -1, 1000) };
        /// <summary>
        /// Accept and reject share their first moment and differ only in the sign of the second
        /// value of their second moment.
        /// </summary>
        private static readonly Moment[] acceptScan =  new Moment[] { new Moment(0, 0, -1, 1000), new Moment(0, .5, -.5, 0) };
        private static readonly Moment[] rejectScan = new Moment[] { new Moment(0, 0, -1, 1000), new Moment(0, -.5, -.5, 0) };

        private LimitedAxisGestureWatcher scannerGesture;
        private LimitedAxisGestureWatcher acceptGesture;
        private LimitedAxisGestureWatcher rejectGesture;

        public ScanGestureInterpreter(IModel model)
        {
            
            // The scanner watcher gets a different flag combination from accept and reject, which
            // share theirs.
            scannerGesture = new LimitedAxisGestureWatcher(scannerOn,
                FireScannerEvent, model, true, false, true);

            acceptGesture = new LimitedAxisGestureWatcher(ScanGestureInterpreter.acceptScan,
                FireAcceptEvent, model, false, true, true);

            rejectGesture = new LimitedAxisGestureWatcher(ScanGestureInterpreter.rejectScan,
                FireRejectEvent, model, false, true, true);

        }

        public event Action ScannerOnGesture;

        public event Action AcceptGesture;

        public event Action RejectGesture;

        /// <summary>
        /// Each Fire method checks for null because an event with no subscribers is null.
        /// </summary>
        private void FireScannerEvent()
        {
            if (ScannerOnGesture != null)
            {
                ScannerOnGesture();
            }
        }

        private void FireAcceptEvent()
        {
            if (AcceptGesture != null)
            {
                AcceptGesture();
            }
        }

        private void FireRejectEvent()
        {
            if (RejectGesture != null)
            {
                RejectGesture();
            }
        }


        public void Dispose()
        {
            // Subscribers are dropped first, so a watcher callback arriving during teardown raises
            // nothing; the null checks below make a second Dispose harmless.
            ScannerOnGesture = null;
            AcceptGesture = null;
            RejectGesture = null;
            
            if (acceptGesture != null)
            {
                acceptGesture.Dispose();
                acceptGesture = null;
            }

            if (rejectGesture != null)
            {
                rejectGesture.Dispose();
                rejectGesture = null;
            }

            if (scannerGesture != null)
            {
                scannerGesture.Dispose();
                scannerGesture = null;
            }

            
        }
    }
}
