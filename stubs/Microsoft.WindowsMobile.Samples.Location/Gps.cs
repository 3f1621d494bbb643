// Stand-in for the device's GPS receiver (Microsoft.WindowsMobile.Samples.Location.Gps).
// The receiver delivers only the fixes in the file that the environment variable
// GPS_POSITIONS_FILE names, one fix a line (see GpsPosition.Parse); without the file it
// delivers nothing. Each Open reads the file again and delivers its fixes from the first,
// one a second, each through LocationChanged.
namespace Microsoft.WindowsMobile.Samples.Location
{
    using System;
    using System.IO;
    using System.Threading;

    public delegate void LocationChangedEventHandler(object sender, LocationChangedEventArgs args);
    public delegate void DeviceStateChangedEventHandler(object sender, DeviceStateChangedEventArgs args);

    public enum GpsServiceState
    {
        Off,
        On
    }

    public class GpsDeviceState
    {
        private GpsServiceState state;

        public GpsDeviceState(GpsServiceState state)
        {
            this.state = state;
        }

        public GpsServiceState DeviceState
        {
            get { return state; }
        }
    }

    public class LocationChangedEventArgs : EventArgs
    {
        private GpsPosition position;

        public LocationChangedEventArgs(GpsPosition position)
        {
            this.position = position;
        }

        public GpsPosition Position
        {
            get { return position; }
        }
    }

    public class DeviceStateChangedEventArgs : EventArgs
    {
        private GpsDeviceState deviceState;

        public DeviceStateChangedEventArgs(GpsDeviceState deviceState)
        {
            this.deviceState = deviceState;
        }

        public GpsDeviceState DeviceState
        {
            get { return deviceState; }
        }
    }

    public class Gps
    {
        /// <summary>
        /// Names the file the receiver reads its fixes from.
        /// </summary>
        public const string PositionsFileVariable = "GPS_POSITIONS_FILE";
        private const int fixInterval = 1000;

        private readonly object sync = new object();
        private GpsPosition position;
        private volatile bool opened;
        private int delivery;

        public event LocationChangedEventHandler LocationChanged;
        public event DeviceStateChangedEventHandler DeviceStateChanged;

        public bool Opened
        {
            get { return opened; }
        }

        /// <summary>
        /// Reads the fixes file again and starts delivering its fixes; the first one is the
        /// position at once.
        /// </summary>
        public void Open()
        {
            lock (sync)
            {
                if (opened)
                {
                    return;
                }
                string[] lines = ReadFixes();
                position = lines.Length > 0 ? GpsPosition.Parse(lines[0]) : null;
                opened = true;
                int current = ++delivery;
                Thread receiver = new Thread(delegate() { Deliver(lines, current); });
                receiver.IsBackground = true;
                receiver.Start();
            }
        }

        /// <summary>
        /// Stops the delivery; the receiver thread ends at its next fix.
        /// </summary>
        public void Close()
        {
            lock (sync)
            {
                if (!opened)
                {
                    return;
                }
                opened = false;
                Monitor.PulseAll(sync);
            }
            OnDeviceStateChanged(GpsServiceState.Off);
        }

        /// <summary>
        /// The last fix delivered since Open, or null when none was.
        /// </summary>
        public GpsPosition GetPosition()
        {
            lock (sync)
            {
                return position;
            }
        }

        public GpsDeviceState GetDeviceState()
        {
            return new GpsDeviceState(opened ? GpsServiceState.On : GpsServiceState.Off);
        }

        private static string[] ReadFixes()
        {
            string file = Environment.GetEnvironmentVariable(PositionsFileVariable);
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return new string[0];
            }
            return Array.FindAll(File.ReadAllLines(file), delegate(string line) { return line.Trim().Length > 0 && !line.StartsWith("#"); });
        }

        /// <summary>
        /// Delivers the fixes until the device is closed or opened again.
        /// </summary>
        private void Deliver(string[] lines, int current)
        {
            if (!Delivering(current))
            {
                return;
            }
            OnDeviceStateChanged(GpsServiceState.On);
            for (int i = 0; i < lines.Length; i++)
            {
                GpsPosition fix = GpsPosition.Parse(lines[i]);
                lock (sync)
                {
                    if (!Delivering(current))
                    {
                        return;
                    }
                    position = fix;
                }
                LocationChangedEventHandler handler = LocationChanged;
                if (handler != null)
                {
                    handler(this, new LocationChangedEventArgs(fix));
                }
                lock (sync)
                {
                    if (Delivering(current) && i < lines.Length - 1)
                    {
                        Monitor.Wait(sync, fixInterval);
                    }
                }
            }
        }

        private bool Delivering(int current)
        {
            return opened && current == delivery;
        }

        private void OnDeviceStateChanged(GpsServiceState state)
        {
            DeviceStateChangedEventHandler handler = DeviceStateChanged;
            if (handler != null)
            {
                handler(this, new DeviceStateChangedEventArgs(new GpsDeviceState(state)));
            }
        }
    }
}
