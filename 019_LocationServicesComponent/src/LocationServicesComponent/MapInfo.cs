/*
 * Describes one map: a bitmap, the coordinates of its corners, a border polygon and an optional
 * altitude band, and answers whether a position lies on it. The path constructor reads a four-line
 * file in order. The first line is an image path relative to the map file's folder, and the next
 * three lines go to ParseDimensions, ParseCoordinates and ParseAltitude. Contains relies on
 * ParseCoordinates having closed the polygon by repeating its first vertex.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.IO;

namespace LocationServicesComponent
{
    public class MapInfo
    {
        string name = string.Empty;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private List<PointF> border = new List<PointF>();
        private Image image=null;
        public Image Image
        {
            get { return image; }
            set { image = value; }
        }
        private PointF minImageCoordinates = new PointF();
        public PointF MaxImageCoordinates
        {
            get { return maxImageCoordinates; }
            set { maxImageCoordinates = value; }
        }
        public PointF MinImageCoordinates
        {
            get { return minImageCoordinates; }
            set { minImageCoordinates = value; }
        }
        private PointF maxImageCoordinates = new PointF();

        private int? minAltitude = null;
        public int? MinAltitude
        {
            get { return minAltitude; }
            set { minAltitude = value; }
        }
        private int? maxAltitude = null;
        public int? MaxAltitude
        {
            get { return maxAltitude; }
            set { maxAltitude = value; }
        }

        internal MapInfo()
        {

        }

        /// <summary>
        /// A missing file throws. Any error while reading or parsing is only logged, which leaves
        /// the object filled up to the step that failed, with the name already set.
        /// </summary>
        public MapInfo(string path)
        {
            if (File.Exists(path))
            {
                StreamReader sr = null;
                try
                {
                    name = System.IO.Path.GetFileNameWithoutExtension(path);
                    sr = new StreamReader(path);
                    string imagePath = sr.ReadLine();
                    this.Image = new Bitmap(Path.Combine(Path.GetDirectoryName(path), imagePath));
                    ParseDimensions(sr.ReadLine());
                    ParseCoordinates(sr.ReadLine());
                    ParseAltitude(sr.ReadLine());
                }
                catch (Exception e)
                {
                    Intermec.Components.DebugLog.Write(Intermec.Components.DebugLog.LOGLEVEL.DLERR, e.ToString());
                }
                finally
                {
                    if (sr != null)
                    {
                        sr.Close();
                        sr.Dispose();
                        sr = null;
                    }
                }
            }
            else
            {
                throw new FileNotFoundException();
            }
        }

        public bool Contains(PointF queryPoint)
        {
            return Contains(queryPoint, null);
        }
        /// <summary>
        /// Uses the Point in polygon algorithm to see if the point is contained within the polygon
        /// </summary>
        /// <param name="queryPoint"></param>
        /// <param name="altitude"></param>
        /// <returns></returns>
        public bool Contains(PointF queryPoint, int? altitude)
        {
            // The altitude filter applies only when a query altitude and both bounds are set; the
            // band includes both ends.
            if (altitude != null && MaxAltitude != null && MinAltitude != null)
            {
                if (MaxAltitude.Value < altitude.Value
                    || MinAltitude.Value > altitude.Value)
                {
                    return false;
                }
            }
            PointF[] polygon = border.ToArray();
            int intersectionCount = 0;
            bool returnValue = false;
            // Fewer than three entries, such as an empty border, give false.
            if (polygon != null
                && polygon.Length > 2)
            {
                PointF start = polygon[0], end = new PointF(); ;
                for (int i = 1; i < polygon.Length; i++)
                {
                    end = polygon[i % polygon.Length];
                    // Counts where the edges cross a ray running right from the query point; the
                    // point is inside when the count is odd. The lower endpoint of an edge is
                    // excluded and the upper one included, so a vertex shared by two edges is
                    // counted once. Horizontal edges are skipped, which also keeps the division
                    // below from hitting zero. For the square (0,0),(10,0),(10,10),(0,10) and the
                    // point (5,5), only the edge at x=10 counts, giving 1, so the point is inside;
                    // for (15,5) the count is 0.
                    if (queryPoint.Y > Math.Min(start.Y, end.Y) && queryPoint.Y <= Math.Max(start.Y, end.Y) && queryPoint.X <= Math.Max(start.X, end.X) && start.Y != end.Y)
                    {
                        // x-intersection of the line with the horizontal
                        double xIntersection = (queryPoint.Y - start.Y) * (end.X - start.X) / (end.Y - start.Y) + start.X;

                        // If start and end X position are the same then X has to be the xIntersection (because of the above bounds). Or queryPoint is left of XIntersection.
                        if (start.X == end.X || queryPoint.X <= xIntersection)
                        {
                            intersectionCount += 1;
                        }
                    }
                    start = end;
                }
                returnValue = !(intersectionCount % 2 == 0);
            }
            return returnValue;
        }

        public void ParseCoordinates(string coordinates)
        {
            border.Clear();
            coordinates = coordinates.Replace("(",string.Empty).Replace(")",string.Empty);
            string[] values = coordinates.Split(',');
            // After the parentheses are stripped, values are taken in pairs; an odd trailing value
            // is ignored.
            for (int i = 0; i < values.Length - 1; i += 2)
            {
                border.Add(new Position(float.Parse(values[i]), float.Parse(values[i + 1])));
            }
            // Repeating the first vertex closes the polygon, so Contains also checks the last
            // edge.
            if(border.Count >1)
                border.Add(border[0]);
        }

        public void ParseDimensions(string dimesions)
        {
            dimesions = dimesions.Replace("(",string.Empty).Replace(")",string.Empty);
            string[] items = dimesions.Split(',');
            // Only exactly four numbers are applied, read as the max corner and then the min
            // corner; any other count leaves both corners unchanged.
            if (items.Length == 4)
            {
                this.MaxImageCoordinates = new Position(float.Parse(items[0]),
                                                        float.Parse(items[1]));
                this.MinImageCoordinates = new Position(float.Parse(items[2]),
                                                        float.Parse(items[3]));
            }
        }

        public void ParseAltitude(string altitudes)
        {
            if (! string.IsNullOrEmpty(altitudes))
            {
                string[] items = altitudes.Split(',');
                // The two values may come in either order, so 10,-5 gives min -5 and max 10. A
                // count other than two leaves the earlier bounds in place, while an empty or null
                // line clears them.
                if (items.Length == 2)
                {
                    int altOne = int.Parse(items[0]);
                    int altTwo = int.Parse(items[1]);
                    minAltitude = Math.Min(altOne, altTwo);
                    maxAltitude = Math.Max(altOne, altTwo);
                }
            }
            else
            {
                minAltitude = null;
                maxAltitude = null;
            }

        } 
    }
}
