/*
 * Keeps a bounded, first-in-first-out list of PointD samples and summarises it. Add drops the
 * oldest point once Count reaches QueueSize, and lowering QueueSize trims from the front, so after
 * Add index 0 holds the oldest point kept. The range, minimum, maximum and average properties
 * recompute from the current contents on every read.
 */
using System.Collections.Generic;
using Intermec.DataCollection;
using Intermec.Components;
using System;

namespace SensorComponent
{
    public class DataPoints : List<PointD>
    {
        /// <summary>
        /// Starts at 1, so a new instance keeps only the latest point until QueueSize is raised.
        /// </summary>
        private int _queueSize = 1;
    
        public int QueueSize
        {
            get { return _queueSize; }
            set
            {
                if (value >= 0)
                {
                    _queueSize = value;

                    // Trims the oldest points first; e.g. 5 points with QueueSize set to 3 removes
                    // the first two.
                    while (Count > _queueSize)
                    {
                        RemoveAt(0);
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("QueueSize must be 0 or greater");
                }
            }
        }
    
        /// <summary>
        /// Uses the first and last X rather than a scan, so it is a true range only when points
        /// arrive in X order; e.g. X values 2, 5, 9 give 7.
        /// </summary>
        public double XRange
        {
            get
            {
                if (Count > 1)
                {
                    PointD pointD = this[Count - 1];
                    return Math.Abs(pointD.X - this[0].X);
                }
                else
                {
                    return 0.0D;
                }
            }
        }

        public double YRange
        {
            get
            {
                if (Count > 1)
                {
                    return this.YMax - this.YMin;
                }
                else
                {
                    return 0.0D;
                }
            }
        }

        /// <summary>
        /// Reads index 0, so an empty list throws.
        /// </summary>
        public double XMin
        {
            get
            {
                return this[0].X;
            }
        }

        public double YMin
        {
            get
            {
                // Starts at double.MaxValue, which is returned unchanged when the list is empty.
                double curMin = double.MaxValue;
                for (int i = 0; i < Count; i++)
                {
                    PointD pointD = this[i];
                    if (pointD.Y < curMin)
                    {
                        curMin = this[i].Y;
                    }
                }

                return curMin;
            }
        }

        public double YMax
        {
            get
            {
                double curMax = double.MinValue;
                for (int i = 0; i < Count; i++)
                {
                    PointD pointD = this[i];
                    if (pointD.Y > curMax)
                    {
                        curMax = this[i].Y;
                    }
                }

                return curMax;
            }
        }

        public double YAverage
        {
            get
            {
                double total = 0.0D;
                for (int i = 0; i < Count; i++)
                {
                    total += this[i].Y;
                }
                // An empty list gives 0 / 0, which is NaN.
                return total / this.Count;
            }
        }


        /// <summary>
        /// Hides List.Add rather than overriding it, so calls made through a List&lt;PointD&gt;
        /// reference bypass the limit. With QueueSize 0 the point is not added.
        /// </summary>
        public new void Add(PointD p)
        {
            if (QueueSize == 0)
            {
                return;
            }
            // At capacity the oldest point is dropped before appending, keeping Count at
            // QueueSize.
            if (this.Count == QueueSize)
            {
                RemoveAt(0);
            }
            base.Add(p);
        }
    }
}
