namespace SensorComponent
{
    /// <summary>
    /// A point with double coordinates, e.g. a reading (Y) at a tick count (X).
    /// </summary>
    public struct PointD
    {
        public double X;
        public double Y;

        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
