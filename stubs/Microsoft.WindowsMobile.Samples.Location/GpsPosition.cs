// Stand-in for the device's GPS position types (Microsoft.WindowsMobile.Samples.Location):
// one fix as the receiver (Gps.cs) reads it from a line of the GPS_POSITIONS_FILE file.
namespace Microsoft.WindowsMobile.Samples.Location
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// The kind of fix; the parts name the same two fixes by several names.
    /// </summary>
    public enum FixType
    {
        Unknown,
        Gps2D,
        Gps3D,
        Gps2Dimensional = Gps2D,
        Standard2D = Gps2D,
        Floating2D = Gps2D,
        Gps2D_FixGood = Gps2D,
        Gps = Gps2D,
        Gps3Dimensional = Gps3D,
        Standard3D = Gps3D,
        Floating3D = Gps3D,
        Differential = Gps3D,
        DGps = Gps3D
    }

    public enum FixQuality
    {
        Unknown,
        Gps,
        DGps
    }

    /// <summary>
    /// Text forms of a latitude and longitude; the parts name the same forms by several names.
    /// </summary>
    public enum GpsStringFormat
    {
        /// <summary>54.209500° N   97.500000° W</summary>
        Degrees,
        /// <summary>54° 12.5700' N   97° 30.0000' W</summary>
        DegreesMinutes,
        /// <summary>54° 12' 34" N   97° 30' 0" W</summary>
        DegreesMinutesSeconds,
        /// <summary>5412.5700,N,09730.0000,W</summary>
        NMEA,
        DecimalDegrees = Degrees,
        DegreesMinutesSecondsWithSymbols = DegreesMinutesSeconds,
        DecimalMinutes = NMEA,
        NmeaDegrees = NMEA,
        NmeaLat = NMEA,
        Datum = NMEA
    }

    public class Satellite
    {
        private int id;
        private int signalStrength;

        public Satellite(int id, int signalStrength)
        {
            this.id = id;
            this.signalStrength = signalStrength;
        }

        public int Id
        {
            get { return id; }
        }

        public int SignalStrength
        {
            get { return signalStrength; }
        }
    }

    public class GpsPosition
    {
        private double latitude;
        private double longitude;
        private bool latitudeValid;
        private bool longitudeValid;
        private DateTime time;
        private bool timeValid;
        private FixType fixType = FixType.Unknown;
        private FixQuality fixQuality = FixQuality.Unknown;
        private float seaLevelAltitude;
        private bool seaLevelAltitudeValid;
        private int satelliteCount;
        private bool satelliteCountValid;
        private float horizontalDilutionOfPrecision;
        private Satellite[] satellitesInView;

        private GpsPosition()
        {
        }

        public GpsPosition(double latitude, double longitude)
        {
            this.latitude = latitude;
            this.longitude = longitude;
            latitudeValid = true;
            longitudeValid = true;
        }

        /// <summary>
        /// One fix from a line of the positions file; an empty field is a value the fix lacks:
        /// time (UTC, yyyy-MM-ddTHH:mm:ss.fff), latitude, longitude (signed decimal degrees),
        /// fix (2D or 3D), sea-level altitude (m), satellites used, HDOP, satellites in view
        /// (id:signal pairs separated by spaces), e.g.
        /// 2024-07-03T14:05:09.250,54.2095,-97.5,3D,230.5,7,1.2,3:40 7:35 12:28
        /// </summary>
        public static GpsPosition Parse(string line)
        {
            string[] fields = line.Split(',');
            GpsPosition position = new GpsPosition();
            string field;
            if ((field = Field(fields, 0)) != null)
            {
                position.time = DateTime.Parse(field, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                position.timeValid = true;
            }
            if ((field = Field(fields, 1)) != null)
            {
                position.latitude = double.Parse(field, CultureInfo.InvariantCulture);
                position.latitudeValid = true;
            }
            if ((field = Field(fields, 2)) != null)
            {
                position.longitude = double.Parse(field, CultureInfo.InvariantCulture);
                position.longitudeValid = true;
            }
            if ((field = Field(fields, 3)) != null)
            {
                position.fixType = field.ToUpperInvariant() == "3D" ? FixType.Gps3D : FixType.Gps2D;
                position.fixQuality = FixQuality.Gps;
            }
            if ((field = Field(fields, 4)) != null)
            {
                position.seaLevelAltitude = float.Parse(field, CultureInfo.InvariantCulture);
                position.seaLevelAltitudeValid = true;
            }
            if ((field = Field(fields, 5)) != null)
            {
                position.satelliteCount = int.Parse(field, CultureInfo.InvariantCulture);
                position.satelliteCountValid = true;
            }
            if ((field = Field(fields, 6)) != null)
            {
                position.horizontalDilutionOfPrecision = float.Parse(field, CultureInfo.InvariantCulture);
            }
            if ((field = Field(fields, 7)) != null)
            {
                List<Satellite> satellites = new List<Satellite>();
                foreach (string pair in field.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] values = pair.Split(':');
                    satellites.Add(new Satellite(int.Parse(values[0], CultureInfo.InvariantCulture), int.Parse(values[1], CultureInfo.InvariantCulture)));
                }
                position.satellitesInView = satellites.ToArray();
            }
            return position;
        }

        private static string Field(string[] fields, int index)
        {
            return index < fields.Length && fields[index].Trim().Length > 0 ? fields[index].Trim() : null;
        }

        public double Latitude
        {
            get { return latitude; }
        }

        public double Longitude
        {
            get { return longitude; }
        }

        public bool LatitudeValid
        {
            get { return latitudeValid; }
        }

        public bool LongitudeValid
        {
            get { return longitudeValid; }
        }

        /// <summary>
        /// The UTC time of the fix.
        /// </summary>
        public DateTime Time
        {
            get { return time; }
        }

        public bool TimeValid
        {
            get { return timeValid; }
        }

        public FixType FixType
        {
            get { return fixType; }
        }

        public FixQuality FixQuality
        {
            get { return fixQuality; }
        }

        public float SeaLevelAltitude
        {
            get { return seaLevelAltitude; }
        }

        public bool SeaLevelAltitudeValid
        {
            get { return seaLevelAltitudeValid; }
        }

        /// <summary>
        /// The positions file holds no altitude above the ellipsoid.
        /// </summary>
        public bool EllipsoidAltitudeValid
        {
            get { return false; }
        }

        public int SatelliteCount
        {
            get { return satelliteCount; }
        }

        public bool SatelliteCountValid
        {
            get { return satelliteCountValid; }
        }

        public float HorizontalDilutionOfPrecision
        {
            get { return horizontalDilutionOfPrecision; }
        }

        public int SatellitesInViewCount
        {
            get { return satellitesInView == null ? 0 : satellitesInView.Length; }
        }

        public bool SatellitesInViewValid
        {
            get { return satellitesInView != null; }
        }

        public Satellite[] GetSatellitesInView()
        {
            return satellitesInView;
        }

        /// <summary>
        /// The latitude and longitude in the given form (see GpsStringFormat).
        /// </summary>
        public string ToString(GpsStringFormat format)
        {
            string latHemisphere = latitude < 0 ? "S" : "N";
            string lonHemisphere = longitude < 0 ? "W" : "E";
            double lat = Math.Abs(latitude);
            double lon = Math.Abs(longitude);
            int latDegrees = (int)lat;
            int lonDegrees = (int)lon;
            double latMinutes = (lat - latDegrees) * 60;
            double lonMinutes = (lon - lonDegrees) * 60;
            switch (format)
            {
                case GpsStringFormat.Degrees:
                    return string.Format(CultureInfo.InvariantCulture, "{0:F6}° {1}   {2:F6}° {3}", lat, latHemisphere, lon, lonHemisphere);
                case GpsStringFormat.DegreesMinutes:
                    return string.Format(CultureInfo.InvariantCulture, "{0}° {1:F4}' {2}   {3}° {4:F4}' {5}", latDegrees, latMinutes, latHemisphere, lonDegrees, lonMinutes, lonHemisphere);
                case GpsStringFormat.DegreesMinutesSeconds:
                    return string.Format(CultureInfo.InvariantCulture, "{0}° {1}' {2:F1}\" {3}   {4}° {5}' {6:F1}\" {7}",
                        latDegrees, (int)latMinutes, (latMinutes - (int)latMinutes) * 60, latHemisphere,
                        lonDegrees, (int)lonMinutes, (lonMinutes - (int)lonMinutes) * 60, lonHemisphere);
                default:
                    return string.Format(CultureInfo.InvariantCulture, "{0:0000.0000},{1},{2:00000.0000},{3}", latDegrees * 100 + latMinutes, latHemisphere, lonDegrees * 100 + lonMinutes, lonHemisphere);
            }
        }
    }
}
