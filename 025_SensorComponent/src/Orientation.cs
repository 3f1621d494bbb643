/*
 * Holds a three-axis G-force reading; both overloads check whether another reading matches it on
 * every axis within a tolerance.
 */
using System;

namespace SensorComponent
{
    public class Orientation
    {
        private double x;
        private double y;
        private double z;

        public Orientation(double G_Force_X, double G_Force_Y, double G_Force_Z)
        {
            x = G_Force_X;
            y = G_Force_Y;
            z = G_Force_Z;
        }

        public bool WithinTolerance(Orientation a, double tolerance)
        {
            return (WithinTolerance(a.x, a.y, a.z, tolerance));
        }

        public bool WithinTolerance(double G_Force_X, double G_Force_Y, double G_Force_Z, double tolerance)
        {
            // Comparison is strict, so a difference equal to the tolerance fails and a zero or
            // negative tolerance always returns false.
            return Math.Abs(x - G_Force_X) < tolerance &&
                Math.Abs(y - G_Force_Y) < tolerance &&
                Math.Abs(z - G_Force_Z) < tolerance;
        }
    }
}
