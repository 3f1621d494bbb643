/*
 * Value and event types shared by Compass and its reader thread. CompassData holds one processed
 * sample, and the enums select orientation and heading correction. The two args classes carry
 * samples and calibration status to handlers of CompassEvent and CalibrationEvent.
 */
using System;

namespace CN50Calibration
{
    public struct CompassData
    {
        public Int32 direction; // 0-359
        public Int32 intensity;
        public Int32 roll;
        public Int32 pitch;
        public Int32 yaw;
    } // CompassData

    /// <summary>
    /// Values are the raw display-driver orientation codes that GetOsOrientaion casts directly, so
    /// 270 degrees is 4 rather than 3.
    /// </summary>
    public enum DisplayOrientation : int
    {
        DMDO_0 = 0, // Normal portrait
        DMDO_90 = 1, // Landscape
        DMDO_180 = 2, // Portrait - flip portrait
        DMDO_270 = 4, // Lanscape flip-landscape
    }

    /// <summary>
    /// Camera makes ReadCompass subtract the screen rotation from the heading; None leaves the
    /// heading as read.
    /// </summary>
    public enum ApplicationCorrectionType : int
    {
        None = 0,
        Camera = 1
    }

    /// <summary>
    /// Wind directions, defined here for calculating wind direction.
    /// </summary>
    internal enum WindStreken : byte
    {
        North = 0,
        NorthEast = 1,
        East = 2,
        SouthEast = 3,
        South = 4,
        SouthWest = 5,
        West = 6,
        NorthWest = 7
    }

    /// <summary>
    /// Compass passes itself as sender to both handler types and calls them on the UI thread.
    /// </summary>
    public delegate void CalibrationEventHandler(object sender, CalibrationArgs Args);
    public delegate void CompassEventHandler(object sender, CompassArgs Args);

    /// <summary>
    /// Which axes are calibrated, and which got better since the last status.
    /// </summary>
    public class CalibrationArgs : EventArgs
    {
        public Boolean XCalibrated;
        public Boolean YCalibrated;
        public Boolean ZCalibrated;
        public Boolean XBetter;
        public Boolean YBetter;
        public Boolean ZBetter;

        public CalibrationArgs(Boolean XCalibrated, Boolean YCalibrated, Boolean ZCalibrated,
            Boolean XBetter, Boolean YBetter, Boolean ZBetter)
        {
            this.XCalibrated = XCalibrated;
            this.YCalibrated = YCalibrated;
            this.ZCalibrated = ZCalibrated;
            this.XBetter = XBetter;
            this.YBetter = YBetter;
            this.ZBetter = ZBetter;
        }
    } // CalibrationArgs

    public class CompassArgs : EventArgs
    {
        /// <summary>
        /// Holds a copy of the sample, since CompassData is a struct, so a handler cannot change
        /// the reader thread's buffer.
        /// </summary>
        public CompassData Data;

        public CompassArgs(CompassData Data)
        {
            this.Data = Data;
        }
    } // CompassArgs
} // namepace
