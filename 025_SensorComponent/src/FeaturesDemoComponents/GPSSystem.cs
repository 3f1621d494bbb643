/*
 * Gives lazy, shared access to a GPS device and its display format, and writes a one-line position
 * record beside a related file. The first read of Settings runs the constructor, which stores the
 * format and, where the hardware supports GPS, a Gps instance in ObjectStore; GpsDevice and
 * Position then fetch that stored device. SaveGPSinfo takes a position, or reads one through
 * Position, and writes it to a .gps file.
 */
using System;
using Microsoft.WindowsMobile.Samples.Location;
using Intermec.Components;
using System.IO;

namespace FeaturesDemoComponents
{
    public class GPSSystem
    {
        #region  static members
        private const string gpsDevice = "GpsDevice";
        private const string gpsFormat = "GpsFormat";

        private static GPSSystem settings;
        #endregion

        #region private  members

        private GPSSystem()
        {
            ObjectStore.Set(gpsFormat, GpsStringFormat.Degrees);

            // Creates a Gps only when the hardware supports it and none is stored yet, so
            // GpsDevice stays null on devices without GPS.
            if (HardwareInfo.SupportsGPS && GpsDevice == null)
            {
                ObjectStore.Set(gpsDevice, new Gps());
            }
        }
        #endregion

        #region properties
        public static GPSSystem Settings
        {
            get
            {
                // Created on first access; later calls return the same instance.
                if (settings == null)
                {
                    settings = new GPSSystem();
                }
                return settings;
            }
        }

        public GpsStringFormat GPSDisplayFormat
        {
            get { return (GpsStringFormat)ObjectStore.Get(gpsFormat); }
            set { ObjectStore.Set(gpsFormat, value); }
        }

        public Gps GpsDevice
        {
            get { return (Gps)ObjectStore.Get(gpsDevice); }
        }

        public static GpsPosition Position
        {
            get
            {
                GpsPosition position = null;

                Gps gpsDevice = Settings.GpsDevice;

                if (gpsDevice != null)
                {
                    // Remembers whether the device was already open so the read leaves it as the
                    // caller found it; returns null when no device is stored.
                    bool isOpen = gpsDevice.Opened;

                    gpsDevice.Open();
                    position = gpsDevice.GetPosition();
                    if (!isOpen)
                    {
                        gpsDevice.Close();
                    }
                }

                return position;
            }
        }
        #endregion

        public static bool SaveGPSinfo(string associatedFile)
        {
            GpsPosition myPosition = Position;
            return SaveGPSinfo(myPosition, associatedFile);
        }

        public static bool SaveGPSinfo(GpsPosition position, string associatedFile)
        {
            // Only positions with valid latitude and longitude and a 2D or 3D floating fix are
            // written; anything else returns false without touching the disk.
            if ((position != null) && position.LatitudeValid && position.LongitudeValid)
            {
                if ((position.FixType == FixType.Floating2D) || (position.FixType == FixType.Floating3D))
                {
                    // The output sits beside the associated file with its extension replaced; e.g.
                    // \My Documents\pic.jpg gives \My Documents\pic.gps.
                    string fileName = Path.GetFileNameWithoutExtension(associatedFile) + ".gps";

                    fileName = Path.Combine(Path.GetDirectoryName(associatedFile), fileName);

                    try
                    {
                        using (StreamWriter gpsSWriter = File.CreateText(fileName))
                        {
                            string line = string.Empty;
                            DateTime gpsTime = position.Time;
                            // Time as hhmmss.ms with the millisecond unpadded, e.g. 14:05:09 and 5
                            // ms gives 140509.5; the next field is day, month and two-digit year,
                            // each padded to two digits.
                            line += string.Format("{0:D2}{1:D2}{2:D2}.{3},", gpsTime.Hour, gpsTime.Minute, gpsTime.Second, gpsTime.Millisecond);
                            line += string.Format("{0:D2}{1:D2}{2:D2},", gpsTime.Day, gpsTime.Month, (gpsTime.Year % 100));
                            switch (position.FixType)
                            {
                                case FixType.Floating2D:
                                    line += "2,";
                                    break;
                                case FixType.Floating3D:
                                    line += "3,";
                                    break;
                            }
                            GpsPosition validatePosition = new GpsPosition(position.Latitude, position.Longitude);
                            line = line + validatePosition.ToString(GpsStringFormat.NmeaDegrees) + ",";
                            // Invariant culture keeps the decimal separator a period, so the
                            // comma-separated fields stay unambiguous; the literal M follows the
                            // altitude.
                            line += position.SatelliteCount.ToString() + "," + position.SeaLevelAltitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",M," +
                                position.SatellitesInViewCount.ToString() + "," + position.HorizontalDilutionOfPrecision.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            gpsSWriter.WriteLine(line);
                        }
                        return true;
                    }
                    catch
                    {
                        // Any failure while creating or writing the file returns false instead of
                        // throwing.
                        return false;
                    }
                }
            }
            return false;
        }


    }
}
