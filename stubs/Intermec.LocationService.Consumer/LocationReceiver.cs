// Stand-in for the device's location service (Intermec.LocationService.Consumer.LocationReceiver).
// The service delivers only the positions in the file that the environment variable
// LOCATION_SERVICE_FILE names, one position a line:
//   latitude,longitude,altitude,accuracy,provider   e.g. 44.9778,-93.2650,256,High,AccessPoint
// (accuracy Lowest, Low, Medium, High, Highest; provider None, GPS, Bluetooth, LocationTag,
// AccessPoint; '#' starts a comment). A line "shutdown" is the service shutting down.
// The first position is the current location at once; then one line a second goes out through
// LocationNotify (or LocationServerShutdown), on the thread of the control given to the receiver.
// Without the file the service delivers nothing and the current location holds no position.
namespace Intermec.LocationService.Consumer
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    public delegate void LocationNotifyEventHandler(object sender, LocationData ld);
    public delegate void LocationServerShutdownHandler(object sender, EventArgs e);

    public class LocationData
    {
        public enum AccuracyTypeValues
        {
            Lowest,
            Low,
            Medium,
            High,
            Highest
        }

        public enum ProviderTypeValues
        {
            None,
            GPS,
            Bluetooth,
            LocationTag,
            AccessPoint
        }

        private bool hasPosition;
        private float altitude;
        private double latitude;
        private double longitude;
        private AccuracyTypeValues accuracyType;
        private ProviderTypeValues providerType;

        public LocationData()
        {
        }

        /// <summary>
        /// A position from one line of the positions file.
        /// </summary>
        public static LocationData Parse(string line)
        {
            string[] fields = line.Split(',');
            LocationData data = new LocationData();
            data.latitude = double.Parse(fields[0].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            data.longitude = double.Parse(fields[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            data.altitude = float.Parse(fields[2].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            data.accuracyType = (AccuracyTypeValues)Enum.Parse(typeof(AccuracyTypeValues), fields[3].Trim(), true);
            data.providerType = (ProviderTypeValues)Enum.Parse(typeof(ProviderTypeValues), fields[4].Trim(), true);
            data.hasPosition = true;
            return data;
        }

        public float Altitude
        {
            get { Check(); return altitude; }
        }

        public double Latitude
        {
            get { Check(); return latitude; }
        }

        public double Longitude
        {
            get { Check(); return longitude; }
        }

        public AccuracyTypeValues AccuracyType
        {
            get { Check(); return accuracyType; }
        }

        public ProviderTypeValues ProviderType
        {
            get { Check(); return providerType; }
        }

        /// <summary>
        /// A location the service has no position for throws on every value.
        /// </summary>
        private void Check()
        {
            if (!hasPosition)
            {
                throw new InvalidOperationException("No position");
            }
        }
    }

    public class LocationReceiver : IDisposable
    {
        /// <summary>
        /// Names the file the service reads its positions from.
        /// </summary>
        public const string PositionsFileVariable = "LOCATION_SERVICE_FILE";
        private const string shutdownLine = "shutdown";
        private const int notifyInterval = 1000;

        private readonly object sync = new object();
        private Control control;
        private LocationData currentLocation = new LocationData();
        private volatile bool disposed;

        public event LocationNotifyEventHandler LocationNotify;
        public event LocationServerShutdownHandler LocationServerShutdown;

        public LocationReceiver(Control control)
        {
            this.control = control;
            string[] lines = ReadLines();
            if (lines.Length > 0 && lines[0] != shutdownLine)
            {
                currentLocation = LocationData.Parse(lines[0]);
            }
            Thread service = new Thread(delegate() { Deliver(lines); });
            service.IsBackground = true;
            service.Start();
        }

        public LocationData CurrentLocation
        {
            get
            {
                lock (sync)
                {
                    return currentLocation;
                }
            }
        }

        public void Dispose()
        {
            disposed = true;
        }

        private static string[] ReadLines()
        {
            string file = Environment.GetEnvironmentVariable(PositionsFileVariable);
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return new string[0];
            }
            string[] lines = Array.FindAll(File.ReadAllLines(file), delegate(string line) { return line.Trim().Length > 0 && !line.StartsWith("#"); });
            return Array.ConvertAll(lines, delegate(string line) { return line.Trim(); });
        }

        private void Deliver(string[] lines)
        {
            for (int i = 1; i < lines.Length && !disposed; i++)
            {
                Thread.Sleep(notifyInterval);
                if (disposed)
                {
                    return;
                }
                if (lines[i] == shutdownLine)
                {
                    OnUIThread(delegate()
                    {
                        LocationServerShutdownHandler handler = LocationServerShutdown;
                        if (handler != null)
                        {
                            handler(this, EventArgs.Empty);
                        }
                    });
                }
                else
                {
                    LocationData data = LocationData.Parse(lines[i]);
                    lock (sync)
                    {
                        currentLocation = data;
                    }
                    OnUIThread(delegate()
                    {
                        LocationNotifyEventHandler handler = LocationNotify;
                        if (handler != null)
                        {
                            handler(this, data);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Runs a notification on the control's thread once it has a window; without a control
        /// (or before its window exists) on the service's thread.
        /// </summary>
        private void OnUIThread(MethodInvoker notify)
        {
            Control target = control;
            if (target != null && target.IsHandleCreated && !target.IsDisposed)
            {
                try
                {
                    target.BeginInvoke(notify);
                }
                catch (InvalidOperationException)
                {
                }
            }
            else
            {
                notify();
            }
        }
    }
}
