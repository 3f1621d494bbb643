namespace FeaturesDemoComponents
{
    using Microsoft.WindowsMobile.Samples.Location;
    using System;
    using System.IO;
    using Intermec.Components;

    /// <summary>
    /// A lazily created single instance over the ObjectStore entries that hold the GPS device and
    /// the display format.
    /// </summary>
    public class GPSSystem
    {
        /// <summary>
        /// Strings that we use to access the ObjectStroe
        /// </summary>
        private const string gpsDevice = "GpsDevice";
        /// <summary>
        /// Key for the shared display format.
        /// </summary>
        private const string gpsFormat = "GpsFormat";

        /// <summary>
        /// single instance method
        /// </summary>
        private static GPSSystem settings;

        /// <summary>
        /// default (private) constructor
        /// </summary>
        private GPSSystem()
        {
            // This will be the data format for GPS output
            ObjectStore.Set(gpsFormat, GpsStringFormat.Degrees);

            // Create an object store with a GpsDevice in it, but *only* if we have gps hardware.
            if (HardwareInfo.SupportsGPS && this.GpsDevice == null)
            {
                // A device is only stored when none exists, so the existing device object is kept.
                ObjectStore.Set(gpsDevice, new Gps());
            }
        }

        /// <summary>
        /// Retrieve settings object
        /// </summary>
        public static GPSSystem Settings
        {
            get
            {
                if (settings == null)
                {
                    // The constructor also resets the display format to Degrees.
                    settings = new GPSSystem();
                }
                return settings;
            }
        }

        /// <summary>
        /// Global format for GPS information
        /// </summary>
        public GpsStringFormat GPSDisplayFormat
        {
            get
            {
                // The constructor always stores this entry, so the cast finds a value.
                return ((GpsStringFormat)ObjectStore.Get(gpsFormat));
            }
            set
            {
                ObjectStore.Set(gpsFormat, value);
            }
        }

        /// <summary>
        /// Return the GPS Device
        /// </summary>
        public Gps GpsDevice
        {
            // This is null when the hardware has no GPS.
            get { return (Gps)ObjectStore.Get(gpsDevice); }
        }

        /// <summary>
        /// Return the current position information
        /// </summary>
        public static GpsPosition Position
        {
            get
            {
                GpsPosition position = null;
                Gps dev = GPSSystem.Settings.GpsDevice;

                if (dev != null)
                {
                    // The device is left in the open state it was found in. It is only closed if
                    // this call opened it.
                    bool opened = dev.Opened;
                    dev.Open();

                    position = dev.GetPosition();

                    if (!opened)
                    {
                        dev.Close();
                    }
                }

                // This is null when there is no device.
                return position;
            }
        }

        /// <summary>
        /// Create a 'GPS' companion file (assumes GPS Avare format)
        /// </summary>
        public static bool SaveGPSinfo(string associatedFile)
        {
            GpsPosition position = GPSSystem.Position;
            return SaveGPSinfo(position, associatedFile);
        }

        public static bool SaveGPSinfo(GpsPosition position, string associatedFile)
        {
            // A file is only written for a valid latitude and longitude with a GPS or differential
            // fix. Otherwise the method returns false and writes nothing.
            if (position != null && position.LatitudeValid && position.LongitudeValid)
            {
                if ((position.FixType == FixType.Gps) ||
                    (position.FixType == FixType.Differential))
                {
                    // Strip directory and associate file with GPS extension:
                    string filename = Path.GetFileNameWithoutExtension(associatedFile) + ".gps";

                    // Append associated file directory information:
                    filename = Path.Combine(Path.GetDirectoryName(associatedFile), filename);
                    try
                    {
                        // Create new file and associated text stream: 
                        using (StreamWriter output = File.CreateText(filename))
                        {
                            // Write our string
                            string info = string.Empty;
                            DateTime time = (DateTime)position.Time;

                            // Example: 14:05:09 plus 250 ms gives "140509.250,". Milliseconds are
                            // not padded, so 5 ms gives ".5".
                            info += string.Format("{0:D2}{1:D2}{2:D2}.{3},", time.Hour,
                                time.Minute, time.Second, time.Millisecond);

                            // The date is written as day, month and two-digit year (DDMMYY).
                            info += string.Format("{0:D2}{1:D2}{2:D2},", time.Day,
                                time.Month, time.Year % 100);

                            // Fix quality code: 2 for GPS and 3 for differential. The check above
                            // already limits the fix type to these two.
                            switch (position.FixType)
                            {
                                case FixType.Gps:
                                    info += "2,";
                                    break;
                                case FixType.Differential:
                                    info += "3,";
                                    break;
                                default:
                                    break;
                            }

                            // A position holding only latitude and longitude, so that the
                            // formatted text covers just those two. The format is named in full
                            // because a part may hold a GpsStringFormat of its own (009).
                            GpsPosition temp = new GpsPosition(position.Latitude, position.Longitude);

                            info += temp.ToString(Microsoft.WindowsMobile.Samples.Location.GpsStringFormat.DecimalMinutes) + ",";
                            // The altitude is followed by the literal unit M.
                            info += position.SatelliteCount.ToString() + "," + position.SeaLevelAltitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",M," +
                                position.SatellitesInViewCount.ToString() + "," + position.HorizontalDilutionOfPrecision.ToString(System.Globalization.CultureInfo.InvariantCulture);

                            output.WriteLine(info);
                        }

                        return (true);
                    }
                    catch
                    {
                        // Any failure while creating or writing the file is reported only as
                        // false.
                        return (false);
                    }
                }
            }

            return (false);
        }
    }
}
