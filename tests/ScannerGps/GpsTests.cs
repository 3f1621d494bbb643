using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using FeaturesDemoComponents;
using Microsoft.WindowsMobile.Samples.Location;
using Xunit;

namespace FeaturesDemo.Tests.ScannerGps
{
    public class GpsTests : IDisposable
    {
        // The positions file is left to no other test (a part's GPS would have a fix)
        public void Dispose()
        {
            Environment.SetEnvironmentVariable(Gps.PositionsFileVariable, null);
            if (GPSSystem.Settings.GpsDevice.Opened)
            {
                GPSSystem.Settings.GpsDevice.Close();
            }
        }

        static string PositionsFile(params string[] fixes)
        {
            string file = Path.Combine(Path.GetTempPath(), "positions-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(file, fixes);
            Environment.SetEnvironmentVariable(Gps.PositionsFileVariable, file);
            return file;
        }

        [Fact]
        public void GPSSystemReportsTheFixesOfAPositionFile()
        {
            PositionsFile("2024-07-03T14:05:09,54.2095,-97.5,3D,230.5,7,1.2,3:40 7:35",
                          "2024-07-03T14:05:10,54.2096,-97.4,3D,231,7,1.2,3:40 7:35",
                          "2024-07-03T14:05:11,54.2097,-97.3,2D,,4,2.5,");
            Gps gps = GPSSystem.Settings.GpsDevice;
            Assert.Equal(54.2095, GPSSystem.Position.Latitude);
            Assert.False(gps.Opened);

            List<GpsPosition> fixes = new List<GpsPosition>();
            ManualResetEvent last = new ManualResetEvent(false);
            LocationChangedEventHandler handler = delegate(object sender, LocationChangedEventArgs args)
            {
                lock (fixes)
                {
                    fixes.Add(args.Position);
                    if (fixes.Count == 3) last.Set();
                }
            };
            gps.LocationChanged += handler;
            gps.Open();
            Assert.True(last.WaitOne(10000));
            gps.LocationChanged -= handler;
            gps.Close();

            Assert.Equal(new[] { -97.5, -97.4, -97.3 }, fixes.ConvertAll(p => p.Longitude).ToArray());
            Assert.Equal(FixType.Gps3D, fixes[0].FixType);
            Assert.Equal(2, fixes[0].GetSatellitesInView().Length);
            Assert.False(fixes[2].SeaLevelAltitudeValid);
            Assert.Equal(new DateTime(2024, 7, 3, 14, 5, 11), fixes[2].Time);
        }

        [Fact]
        public void SaveGPSinfoWritesTheGpsLineBesideTheImage()
        {
            string image = Path.Combine(Path.GetTempPath(), "pic" + Guid.NewGuid().ToString("N") + ".jpg");
            string gpsFile = Path.ChangeExtension(image, ".gps");

            PositionsFile("2024-07-03T14:05:09.250,54.2095,-97.5,3D,230.5,7,1.2,3:40 7:35 12:28");
            Assert.True(GPSSystem.SaveGPSinfo(image));
            Assert.Equal("140509.250,030724,3,5412.5700,N,09730.0000,W,7,230.5,M,3,1.2", File.ReadAllText(gpsFile).Trim());
            File.Delete(gpsFile);

            // A position without a fix writes nothing.
            PositionsFile("2024-07-03T14:05:09.250,54.2095,-97.5,,230.5,0,,");
            Assert.False(GPSSystem.SaveGPSinfo(image));
            Assert.False(File.Exists(gpsFile));
        }
    }
}
