using System;

namespace SensorComponent.ScanGesture
{
    /// <summary>
    /// A GestureWatcher that compares only the axes it is told to watch, so a gesture that tilts
    /// the device about one axis matches whatever the other axis reads. A moment after the first
    /// has to come within its TimeIndex (plus the tolerance) of the previous one; 0 sets no limit.
    /// </summary>
    public class LimitedAxisGestureWatcher : GestureWatcher
    {
        private bool watchX;
        private bool watchY;
        private bool watchZ;
        private int currentMoment = -1;
        private int lastChange;

        public LimitedAxisGestureWatcher(Moment[] scheduledWaypoints, Action effect, IModel source,
            bool watchX, bool watchY, bool watchZ)
            : base(scheduledWaypoints, effect, source)
        {
            this.watchX = watchX;
            this.watchY = watchY;
            this.watchZ = watchZ;
            // A tilt by hand is held less exactly than a pose, so each watched axis may be 0.3 g off.
            this.tolerance = 0.3;
        }

        protected override void model_NewReading(double G_Force_X, double G_Force_Y, double G_Force_Z)
        {
            Moment checkingFor = moments[currentMoment + 1];

            if (currentMoment != -1 && checkingFor.TimeIndex > 0 &&
                Environment.TickCount - lastChange > checkingFor.TimeIndex * (1 + tolerance))
            {
                // Too late: the gesture starts again from its first moment.
                currentMoment = -1;
            }
            else if ((!watchX || Math.Abs(checkingFor.X - G_Force_X) < tolerance) &&
                (!watchY || Math.Abs(checkingFor.Y - G_Force_Y) < tolerance) &&
                (!watchZ || Math.Abs(checkingFor.Z - G_Force_Z) < tolerance))
            {
                currentMoment++;
                lastChange = Environment.TickCount;
                if (currentMoment == moments.Count - 1)
                {
                    currentMoment = -1;
                    reaction();
                }
            }
        }
    }
}
