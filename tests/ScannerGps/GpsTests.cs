using System;
using System.IO;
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
        public void GPSSystemReportsThePositionOfAPositionFile()
        {
            PositionsFile("2024-07-03T14:05:09,54.2095,-97.5,3D,230.5,7,1.2,3:40 7:35");
            Assert.Equal(54.2095, GPSSystem.Position.Latitude);
            Assert.False(GPSSystem.Settings.GpsDevice.Opened);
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
