using System;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// GPS Coordinate structure with ability to print in different formats
    /// Public properties of Lattitude, Longitude and default format 
    /// to format sting
    /// </summary>
    public class GpsCoordinates
    {
        #region Private fields

        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        private double latitude;
        private double longitude;

        /// <summary>
        /// Left at the enum's zero value by the first two constructors, and ToString() uses it.
        /// </summary>
        private GpsStringFormat format;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public GpsCoordinates()
        {
            this.latitude = 0;
            this.longitude = 0;
        }

        /// <summary>
        /// Constructor which accepts coordinates
        /// </summary>
        /// <param name="latitude">Gps latitude</param>
        /// <param name="longitude">Gps longitude</param>
        public GpsCoordinates(double latitude, double longitude)
        {
            this.latitude = latitude;
            this.longitude = longitude;
        }

        /// <summary>
        /// Constructor which accepts coordinates and default string format
        /// </summary>
        /// <param name="latitude">Gps latitude</param>
        /// <param name="longitude">Gps longitude</param>
        /// <param name="format">Default string format</param>
        public GpsCoordinates(double latitude, double longitude, GpsStringFormat format)
        {
            this.latitude = latitude;
            this.longitude = longitude;
            this.format = format;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the latitude
        /// </summary>
        public double Latitude
        {
            get { return latitude; }
        }

        /// <summary>
        /// Gets the longitude
        /// </summary>
        public double Longitude
        {
            get { return longitude; }
        }

        /// <summary>
        /// Gets and sets string Format
        /// </summary>
        public GpsStringFormat DefaultFormat
        {
            get { return format; }
            set { format = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns GPS coordinates in the default format.
        /// </summary>
        /// <returns>Formatted coordinates.</returns>
        public override string ToString()
        {
            return this.FormatGpsCoordinates(format);
        }

        /// <summary>
        /// Returns the GPS coordinates in the specified format
        /// </summary>
        /// <param name="format">Format options:
        /// n = NMEA = Node,PositionNS,PositionEW
        /// d = SignedDegress = 54.1234° -97.6543°
        /// m = SignedDegreesMinutes = 54° 12.3456' -97° 43.589'
        /// s = SignedDegreesMinutesSeconds = 54° 12' 34" -97° 32' 20"
        /// D = Degress = 34.1234° N, 97.6543° W
        /// M = DegreesMinutes = 34° 12.3456 N 97° 43.589' W
        /// S = DegreesMinutesSeconds = 34° 12' 34", 97° 32' 20" W
        /// </param>
        /// <returns>Formatted coordinates.</returns>
        public string ToString(string format)
        {
            // Codes are case-sensitive. Lower case gives signed numbers and upper case gives
            // hemisphere letters. Null or any other string throws FormatException.
            switch (format)
            {
                // Single letter format codes
                case "d":
                    return FormatGpsCoordinates(GpsStringFormat.SignedDegrees);
                case "m":
                    return FormatGpsCoordinates(GpsStringFormat.SignedDegreesMinutes);
                case "s":
                    return FormatGpsCoordinates(GpsStringFormat.SignedDegreesMinutesSeconds);
                case "n":
                    return FormatGpsCoordinates(GpsStringFormat.NMEA);
                case "D":
                    return FormatGpsCoordinates(GpsStringFormat.Degrees);
                case "M":
                    return FormatGpsCoordinates(GpsStringFormat.DegreesMinutes);
                case "S":
                    return FormatGpsCoordinates(GpsStringFormat.DegreesMinutesSeconds);

                default:
                    // Invalid format string
                    throw new FormatException(string.Format("Invalid format string: '{0}'.", format));
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Formats the GPS coordinates as a string
        /// </summary>
        /// <param name="format">Output format</param>
        /// <returns>Formatted coordinates.</returns>
        private string FormatGpsCoordinates(GpsStringFormat format)
        {
            // Returned unchanged when the format is not one of the handled enum values.
            string coordString = string.Empty;

            // Hemisphere indicators for the unsigned formats
            string latHemisphere = latitude < 0 ? "S" : "N";
            // Zero counts as N and E.
            string lonHemisphere = longitude < 0 ? "W" : "E";

            switch (format)
            {
                case GpsStringFormat.SignedDegrees:
                    // Every format separates latitude and longitude with three spaces. Decimal
                    // separators follow the current culture.
                    coordString = String.Format("{0:F6}°   {1:F6}°", latitude, longitude);
                    break;

                case GpsStringFormat.SignedDegreesMinutes:
                    {
                        // The cast truncates toward zero, so the sign is printed from the coordinate and
                        // the minutes come from the magnitude. For example, -97.5 gives -97° 30.0000'.
                        int latDegrees = (int)latitude;
                        int lonDegrees = (int)longitude;
                        double latMinutes = (Math.Abs(latitude) - Math.Abs(latDegrees)) * 60;
                        double lonMinutes = (Math.Abs(longitude) - Math.Abs(lonDegrees)) * 60;

                        coordString = string.Format("{0}° {1:F4}'   {2}° {3:F4}'", (latitude < 0 ? "-" : "") + Math.Abs(latDegrees), latMinutes, (longitude < 0 ? "-" : "") + Math.Abs(lonDegrees), lonMinutes);
                    }
                    break;

                case GpsStringFormat.SignedDegreesMinutesSeconds:
                    {
                        int latDegrees = (int)latitude;
                        int lonDegrees = (int)longitude;
                        double latMinutes = (Math.Abs(latitude) - Math.Abs(latDegrees)) * 60;
                        double lonMinutes = (Math.Abs(longitude) - Math.Abs(lonDegrees)) * 60;
                        // Seconds are rounded to the nearest whole number by adding 0.5 before
                        // truncating. For example, 54.2095 gives 12.57 minutes, then 34.2 seconds,
                        // printed as 54° 12' 34".
                        double latSeconds = (latMinutes - (int)latMinutes) * 60;
                        double lonSeconds = (lonMinutes - (int)lonMinutes) * 60;

                        coordString = string.Format("{0}° {1}' {2}\"   {3}° {4}' {5}\"", (latitude < 0 ? "-" : "") + Math.Abs(latDegrees), (int)latMinutes, (int)(latSeconds + 0.5), (longitude < 0 ? "-" : "") + Math.Abs(lonDegrees), (int)lonMinutes, (int)(lonSeconds + 0.5));
                    }
                    break;

                case GpsStringFormat.Degrees:
                    coordString = string.Format("{0:F6}° {1}   {2:F6}° {3}", Math.Abs(latitude), latHemisphere, Math.Abs(longitude), lonHemisphere);
                    break;

                case GpsStringFormat.DegreesMinutes:
                    {
                        // Taking Abs after the cast gives the same value as casting after Abs, so
                        // the unsigned formats always show positive degrees.
                        int latDegrees = Math.Abs((int)latitude);
                        int lonDegrees = Math.Abs((int)longitude);
                        double latMinutes = (Math.Abs(latitude) - latDegrees) * 60;
                        double lonMinutes = (Math.Abs(longitude) - lonDegrees) * 60;

                        coordString = string.Format("{0}° {1:F4}' {2}   {3}° {4:F4}' {5}", latDegrees, latMinutes, latHemisphere, lonDegrees, lonMinutes, lonHemisphere);
                    }
                    break;

                case GpsStringFormat.DegreesMinutesSeconds:
                    {
                        int latDegrees = (int)Math.Abs(latitude);
                        int lonDegrees = (int)Math.Abs(longitude);
                        double latMinutes = (Math.Abs(latitude) - latDegrees) * 60;
                        double lonMinutes = (Math.Abs(longitude) - lonDegrees) * 60;
                        double latSeconds = (latMinutes - (int)latMinutes) * 60;
                        double lonSeconds = (lonMinutes - (int)lonMinutes) * 60;

                        coordString = string.Format("{0}° {1}' {2}\" {3}   {4}° {5}' {6}\" {7}", latDegrees, (int)latMinutes, (int)(latSeconds + 0.5), latHemisphere, lonDegrees, (int)lonMinutes, (int)(lonSeconds + 0.5), lonHemisphere);
                    }
                    break;

                case GpsStringFormat.NMEA:
                    {
                        int latDegrees = Math.Abs((int)latitude);
                        int lonDegrees = Math.Abs((int)longitude);
                        double latMinutes = (Math.Abs(latitude) - latDegrees) * 60;
                        double lonMinutes = (Math.Abs(longitude) - lonDegrees) * 60;

                        // NMEA packs degrees and minutes as ddmm.mmmm, with five integer digits
                        // for longitude. For example, 54.2095 gives 5412.5700,N and -97.5 gives
                        // 09730.0000,W.
                        coordString = string.Format("{0:0000.0000},{1},{2:00000.0000},{3}", latDegrees * 100.0 + latMinutes, latHemisphere, lonDegrees * 100.0 + lonMinutes, lonHemisphere);
                    }
                    break;

                default:
                    break;
            }

            return coordString;
        }

        #endregion
    }
}
