/*
 * Gives the app one shared access point to a GPS receiver and writes a position fix beside a
 * captured file. The Settings property creates the single instance on first use. Its constructor
 * stores a display format in Intermec.Components.ObjectStore and, when the hardware supports GPS
 * and no device is stored yet, a new Gps object there too. GpsDevice and GPSDisplayFormat read
 * back from that store. SaveGPSinfo turns a valid fix into one comma-separated line in a .gps
 * file.
 */
using System;
using Intermec;
using Microsoft.WindowsMobile.Samples.Location;
using System.IO;

namespace FeaturesDemoComponents
{
    public class GPSSystem
    {
        /// <summary>
        /// Created lazily by Settings; the constructor is private, so that property is the only way
        /// to get an instance.
        /// </summary>
        static GPSSystem settings;

        const string gpsDevice = "GpsDevice";
        const string gpsFormat = "GpsFormat";

        private GPSSystem()
        {
            Intermec.Components.ObjectStore.Set(gpsFormat, GpsStringFormat.DecimalMinutes);
            if (Intermec.Components.HardwareInfo.SupportsGPS && GpsDevice == null)
            {
                Intermec.Components.ObjectStore.Set(gpsDevice, new Gps());
            }
        }

        public static GPSSystem Settings
        {
            get
            {
                if (settings == null)
                    settings = new GPSSystem();
                return settings;
            }
        }

        public GpsStringFormat GPSDisplayFormat
        {
            get { return (GpsStringFormat)Intermec.Components.ObjectStore.Get(gpsFormat); }
            set { Intermec.Components.ObjectStore.Set(gpsFormat, value); }
        }

        public Gps GpsDevice
        {
            get { return (Gps)Intermec.Components.ObjectStore.Get(gpsDevice); }
        }


        /// <summary>
        /// Returns null when no GPS device is stored.
        /// </summary>
        public static GpsPosition Position
        {
            get
            {
                GpsPosition retVal = null;
                Gps gpsDevice = Settings.GpsDevice;
                if (gpsDevice != null)
                {
                    // The device's prior open state is kept so that it is closed again only if it
                    // was closed before this read; a caller that had it open keeps it open.
                    bool openState = gpsDevice.Opened;
                    gpsDevice.Open();
                    retVal = gpsDevice.GetPosition();
                    if(!openState)
                        gpsDevice.Close();
                }
                return retVal;
            }
        }
        public static bool SaveGPSinfo(string associatedFile)
        {

            GpsPosition position = Position;
            return SaveGPSinfo(position, associatedFile);
        }

        public static bool SaveGPSinfo(GpsPosition position, string associatedFile)
        {
            string gpsfile = null, gpsmessage = null;

            // Only a fix with valid latitude and longitude and a fix type of Gps or DGps is
            // written; every other case returns false without creating a file.
            if (position != null && position.LatitudeValid == true && position.LongitudeValid == true)
            {
                if (position.FixType == FixType.Gps ||
                    position.FixType == FixType.DGps)
                {
                    // For an associated file \Docs\img1.jpg the output is \Docs\img1.gps in the
                    // same folder.
                    gpsfile = System.IO.Path.GetFileNameWithoutExtension(associatedFile) + ".gps";
                    gpsfile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(associatedFile), gpsfile);

                    try
                    {
                        using (StreamWriter file = File.CreateText(gpsfile))
                        {
                            gpsmessage = string.Empty;

                            DateTime t = position.Time;
                            // Time is written as hhmmss followed by unpadded milliseconds (7 ms
                            // gives ".7"), then the date as ddmmyy using Year % 100.
                            gpsmessage += String.Format("{0:D2}{1:D2}{2:D2}.{3},", t.Hour, t.Minute, t.Second, t.Millisecond);
                            gpsmessage += String.Format("{0:D2}{1:D2}{2:D2},", t.Day, t.Month, t.Year % 100);

                            switch (position.FixType)
                            {
                                case FixType.Gps:
                                    // Fix quality codes: 2 for Gps and 3 for DGps, the only two
                                    // types that reach this point.
                                    gpsmessage += "2,";
                                    break;
                                case FixType.DGps:
                                    gpsmessage += "3,";
                                    break;
                            }

                            // A new position built from latitude and longitude alone is formatted
                            // in degrees, minutes and seconds with symbols.
                            GpsPosition newposition = new GpsPosition(position.Latitude, position.Longitude);
                            gpsmessage = gpsmessage + newposition.ToString(GpsStringFormat.DegreesMinutesSecondsWithSymbols) + ",";

                            gpsmessage = gpsmessage + position.SatelliteCount + ","
                                + position.SeaLevelAltitude + ",M,"
                                + position.SatellitesInViewCount + "," + position.HorizontalDilutionOfPrecision;

                            file.WriteLine(gpsmessage);
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return false;
        }
    }
}
