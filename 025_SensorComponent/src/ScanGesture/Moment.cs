namespace SensorComponent.ScanGesture
{
    /// <summary>
    /// One point of a gesture or of a recorded playback: the g-force on each axis and a time in
    /// milliseconds.
    /// </summary>
    public class Moment
    {
        public Moment(double x, double y, double z, int timeIndex)
        {
            X = x;
            Y = y;
            Z = z;
            TimeIndex = timeIndex;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public double Z { get; private set; }

        /// <summary>
        /// For a gesture, the time allowed to reach this moment after the previous one (0: no
        /// limit); for a playback, the delay after the previous reading.
        /// </summary>
        public int TimeIndex { get; private set; }
    }
}
