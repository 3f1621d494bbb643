/*
 * Wraps an optional GPS receiver and writes position sidecar files next to captured files.
 * Settings lazily builds one GPSSystem, whose constructor sets decimal degrees as the display
 * format and stores a Gps object in ObjectStore only when the hardware supports GPS and none is
 * stored yet. Position borrows that device for a single read, and SaveGPSinfo turns a good fix
 * into one comma-separated text line.
 */
using System;
using System.IO;

using Microsoft.WindowsMobile.Samples.Location;

using Intermec.Components;

namespace FeaturesDemoComponents
{
    public class GPSSystem
    {
        private GPSSystem()
        {
            ObjectStore.Set(gpsFormat, GpsStringFormat.DecimalDegrees);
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
                Gps gps = Settings.GpsDevice;
                if (gps != null)
                {
                    // Remembering the prior state lets the device be closed again only when this
                    // read opened it, leaving a caller's open session untouched.
                    bool opened = gps.Opened;
                    gps.Open();
                    position = gps.GetPosition();
                    if (!opened)
                    {
                        gps.Close();
                    }
                }
                // Null when the hardware has no GPS; otherwise whatever GetPosition returned.
                return position;
            }
        }

        public static bool SaveGPSinfo(string associatedFile)
        {
            GpsPosition position = GPSSystem.Position;
            return GPSSystem.SaveGPSinfo(position, associatedFile);
        }


        public static bool SaveGPSinfo(GpsPosition position, string associatedFile)
        {
            // Returns false without writing when there is no position, either coordinate is
            // invalid, or the fix is neither 2D-good nor 3D.
            if ((position != null) && position.LatitudeValid && position.LongitudeValid)
            {
                if ((position.FixType == FixType.Gps2D_FixGood) || (position.FixType == FixType.Gps3D))
                {
                    // For "\My Documents\DemoGallery\img1.jpg" this gives "img1.gps", combined
                    // back into "\My Documents\DemoGallery\img1.gps"; CreateText overwrites an
                    // existing file of that name.
                    string gpsFile = Path.GetFileNameWithoutExtension(associatedFile) + ".gps";
                    gpsFile = Path.Combine(Path.GetDirectoryName(associatedFile), gpsFile);
                    try
                    {
                        using (StreamWriter writer = File.CreateText(gpsFile))
                        {
                            string recordTLV = string.Empty;
                            DateTime time = position.Time;
                            // Time as hhmmss.fraction: 9:05:07 with 42 ms gives "090507.42,",
                            // since the milliseconds are not zero-padded.
                            recordTLV = recordTLV + string.Format("{0:D2}{1:D2}{2:D2}.{3},", new object[] { time.Hour, time.Minute, time.Second, time.Millisecond });
                            // Date as ddmmyy, with the year cut to two digits by the modulo.
                            recordTLV = recordTLV + string.Format("{0:D2}{1:D2}{2:D2},", new object[] { time.Day, time.Month, time.Year % 100 });
                            switch (position.FixType)
                            {
                                case FixType.Gps2D_FixGood:
                                    recordTLV = recordTLV + "2,";
                                    break;

                                case FixType.Gps3D:
                                    recordTLV = recordTLV + "3,";
                                    break;
                            }
                            // A new position built from just latitude and longitude supplies the
                            // degrees-minutes text.
                            GpsPosition position2 = new GpsPosition(position.Latitude, position.Longitude);
                            recordTLV = recordTLV + position2.ToString(GpsStringFormat.DegreesMinutes) + ",";
                            // Altitude and dilution use the invariant culture so their decimal
                            // separator is always a point, never a comma that would split a field.
                            recordTLV = recordTLV + position.SatelliteCount.ToString() + "," +
                                                    position.SeaLevelAltitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + "M," + 
                                                    position.SatellitesInViewCount.ToString() + "," +
                                                    position.HorizontalDilutionOfPrecision.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            writer.WriteLine(recordTLV);
                        }
                        return true;
                    }
                    catch
                    {
                        // Any exception while creating or writing the file is reported only as
                        // false.
                        return false;
                    }
                }
            }
            return false;
        }

        private const string gpsDevice = "GpsDevice";
        private const string gpsFormat = "GpsFormat";
        private static GPSSystem settings;
    }
}
