/*
 * Watches accelerometer readings from a model and fires an action when they pass through a fixed
 * sequence of target moments in order. The constructor subscribes to NewReading. A reading
 * advances the sequence when it matches the next moment on all three axes within the tolerance
 * and, after the first match, arrives within that moment's time window. Reaching the last moment
 * resets the sequence and runs the action. Dispose unsubscribes and drops the references.
 */
using System;
using System.Collections.Generic;

namespace SensorComponent.ScanGesture
{
    public class GestureWatcher : IDisposable
    {
        protected List<Moment> moments = new List<Moment>();
        protected Action reaction;
        protected double tolerance = 0.1;
        private int currentMoment = -1;
        private int lastChange;
        protected IModel momentSource;
        private long total;
        private int count;

        public GestureWatcher(IEnumerable<Moment> scheduledWaypoints, Action effect, IModel source)
        {
            // If any argument is null, nothing is stored or subscribed, so no readings ever
            // arrive.
            if ((source != null) && (scheduledWaypoints != null) && (effect != null))
            {
                this.reaction = effect;
                this.moments.AddRange(scheduledWaypoints);
                this.momentSource = source;
                this.momentSource.NewReading += new AccelerometerReading(this.model_NewReading);
            }
        }

        protected virtual void model_NewReading(double G_Force_X, double G_Force_Y, double G_Force_Z)
        {
            int start = System.Environment.TickCount;

            Moment checkingFor = moments[currentMoment + 1];
            if (currentMoment == -1)
                lastChange = 0;

            int durationMS = 0;
            int timePassed = System.Environment.TickCount - lastChange;

            // The window is the moment's TimeIndex stretched by the tolerance: a TimeIndex of 500
            // with tolerance 0.1 gives 550 ms since the previous match.
            if (currentMoment != -1)
                durationMS = (int)(checkingFor.TimeIndex * (1 + tolerance));

            // correct time?
            if (currentMoment == -1 || timePassed < durationMS)
            {
                if (Math.Abs(checkingFor.X - G_Force_X) < tolerance && Math.Abs(checkingFor.Y - G_Force_Y) < tolerance &&
                            Math.Abs(checkingFor.Z - G_Force_Z) < tolerance)
                {
                    currentMoment++;
                    lastChange = System.Environment.TickCount;
                    if (currentMoment == moments.Count - 1)
                    {
                        currentMoment = -1;
                        reaction();
                        
                    }
                }
            }            
            else // wrong time
            {
                // A late reading only restarts the sequence; it is not itself tested as a first
                // moment.
                currentMoment = -1;
            }




            int end = System.Environment.TickCount;

            // Keeps a running average of handler time in milliseconds and writes it to the
            // console.
            total += end - start;
            count++;
            double averageMs = total / count;

            Console.Write(averageMs);
        }

        public void Dispose()
        {
            if (this.momentSource != null)
            {
                this.momentSource.NewReading -= new AccelerometerReading(this.model_NewReading);
                this.momentSource = null;
            }
            if (this.moments != null)
                this.moments = null;
            if (this.reaction != null)
                this.reaction = null;

        }
    }
}
