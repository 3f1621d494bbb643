/*
 * Reads single GPS fixes and writes them to sidecar files next to captured images, sharing one GPS
 * setup across the program. The private constructor runs once through the lazily created Settings
 * instance. It stores a default display format and, on hardware that reports GPS support, a Gps
 * device in ObjectStore; the instance properties read both back from there. Position reaches that
 * device through Settings. SaveGPSinfo takes either Position or a fix the caller passes in, and
 * writes one comma-separated line only when the fix has valid coordinates and is 2D or 3D.
 */
using System;
using Microsoft.WindowsMobile.Samples.Location;
using Intermec.Components;
using System.IO;

namespace FeaturesDemoComponents
{
    public class GPSSystem
    {
        /// <summary>
        /// ObjectStore keys under which the device and the display format are kept, so any code
        /// reading those keys sees the same objects.
        /// </summary>
        private const string gpsDevice = "GpsDevice";
        private const string gpsFormat = "GpsFormat";

        /// <summary>
        /// Lazily created single instance; only the Settings getter assigns it.
        /// </summary>
        private static GPSSystem settings;

        private GPSSystem()
        {
            // Each new instance resets the display format to DegreesMinutesSeconds, so a format
            // chosen earlier is replaced if the constructor runs again.
            ObjectStore.Set(gpsFormat, GpsStringFormat.DegreesMinutesSeconds);
            // A Gps is created only when none is stored yet, so an existing device in ObjectStore
            // is reused instead of replaced.
            if (HardwareInfo.SupportsGPS && GpsDevice == null)
            {
                ObjectStore.Set(gpsDevice, new Gps());
            }
        }

        public static GPSSystem Settings
        {
            get
            {
                if (settings == null)
                {
                    settings = new GPSSystem();
                }
                return settings;
            }
        }

        public GpsStringFormat GPSDisplayFormat
        {
            // The cast relies on the constructor having stored a GpsStringFormat under this key,
            // which reading Settings first ensures.
            get { return (GpsStringFormat)ObjectStore.Get(gpsFormat); }
            set { ObjectStore.Set(gpsFormat, value); }
        }

        public Gps GpsDevice
        {
            get
            {
                // Null when the hardware lacks GPS support and nothing else stored a device.
                return (Gps)ObjectStore.Get(gpsDevice);
            }
        }

        /// <summary>
        /// Gets the current position
        /// </summary>
        public static GpsPosition Position
        {
            get
            {
                // Stays null when there is no device, so callers must check for null.
                GpsPosition position = null;

                Gps gpsHardware = Settings.GpsDevice;
                if (gpsHardware != null)
                {
                    // The open state is recorded first so that a session the caller already opened
                    // is left open after this read.
                    bool alreadyOpen = gpsHardware.Opened;

                    gpsHardware.Open();
                    position = gpsHardware.GetPosition();
                    
                    if (!alreadyOpen)
                    {
                        // The device is closed only if this getter opened it.
                        gpsHardware.Close();
                    }
                }

                return position;
            }
        }

        public static bool SaveGPSinfo(string associatedFile)
        {
            // Reads a fresh fix through Position, which opens and closes the device as needed.
            GpsPosition position = Position;
            return SaveGPSinfo(position, associatedFile);
        }

        public static bool SaveGPSinfo(GpsPosition position, string associatedFile)
        {
            // A null position or one without valid latitude and longitude yields false and writes
            // no file.
            if (position != null && position.LatitudeValid && position.LongitudeValid)
            {
                // If we cannot fix the position, then we don't save the information
                if (position.FixType == FixType.Gps2D ||
                    position.FixType == FixType.Gps3D)
                {
                    // GPS info is stored as sidecar files (filename without extension + ".gps")
                    string gpsFileName = Path.GetFileNameWithoutExtension(associatedFile) + ".gps";
                    // Example: "\My Documents\Image0003.jpg" gives the sidecar "\My
                    // Documents\Image0003.gps"; an existing sidecar is overwritten by CreateText.
                    gpsFileName = Path.Combine(Path.GetDirectoryName(associatedFile), gpsFileName);
                    try
                    {
                        using (StreamWriter gpsWriter = File.CreateText(gpsFileName))
                        {
                            string rmc = string.Empty;

                            DateTime dateTime = position.Time;
                            // Time as hhmmss plus milliseconds, e.g. 14:05:09.250 gives
                            // "140509.250,".
                            rmc += String.Format("{0:D2}{1:D2}{2:D2}.{3},",
                                dateTime.Hour, dateTime.Minute, dateTime.Second,
                                dateTime.Millisecond);

                            // Date as ddmmyy; Year % 100 keeps the last two digits and D2 pads
                            // them.
                            rmc += String.Format("{0:D2}{1:D2}{2:D2},",
                                    dateTime.Day, dateTime.Month, dateTime.Year % 100);

                            switch (position.FixType)
                            {
                                case FixType.Gps2D:
                                    rmc += "2,";
                                    break;
                                case FixType.Gps3D:
                                    rmc += "3,";
                                    break;
                            }

                            // The library's GpsStringFormat is named in full because this
                            // namespace declares its own enum with the same name.
                            GpsPosition loc = new GpsPosition(position.Latitude, position.Longitude);
                            rmc += loc.ToString(Microsoft.WindowsMobile.Samples.Location.GpsStringFormat.NMEA) + ",";

                            // InvariantCulture keeps the decimal point a dot on any device locale,
                            // so commas only ever separate fields.
                            rmc += position.SatelliteCount.ToString() + "," +
                                position.SeaLevelAltitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",M," +
                                position.SatellitesInViewCount.ToString() + "," +
                                position.HorizontalDilutionOfPrecision.ToString(System.Globalization.CultureInfo.InvariantCulture);

                            gpsWriter.WriteLine(rmc);
                        }
                        return true;
                    }
                    catch
                    {
                        // Any failure while creating or writing the file is reported only as
                        // false.
                        return false;
                    }
                }
            }
            return false;
        }
    }
}
