// Stand-in for the scanner configuration COM library (ITCBarCodeLib: ISCPPHClass through
// IS9CConfig3) that reads and writes the scanner's configuration with ISCP byte requests.
// A request starts with the two bytes that name a setting ({ 0x70, 0x41 } is the scanner enable
// state); a set request carries the new value in the bytes after them. The scanner keeps what is
// set, for every user in the process, and a get request is answered with the two bytes and the
// kept value (the two bytes alone when nothing was set). Command requests change nothing and
// answer nothing.
namespace ITCBarCodeLib
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public enum tagDeviceFlags
    {
        DeviceFlags_CommandInterface = 1
    }

    public interface IS9CConfig3
    {
        void Initialize(string deviceName, tagDeviceFlags flags);
        void ISCPGetConfig(IntPtr request, uint requestSize, IntPtr response, uint responseSize, ref uint bytesReturned);
        void ISCPSetConfig(IntPtr request, uint requestSize, IntPtr response, uint responseSize, ref uint bytesReturned);
        void ISCPCommandConfig(IntPtr request, uint requestSize, IntPtr response, uint responseSize, ref uint bytesReturned);
    }

    public class ISCPPHClass : IS9CConfig3
    {
        private static readonly Dictionary<int, byte[]> settings = new Dictionary<int, byte[]>();

        public void Initialize(string deviceName, tagDeviceFlags flags)
        {
        }

        public void ISCPGetConfig(IntPtr request, uint requestSize, IntPtr response, uint responseSize, ref uint bytesReturned)
        {
            byte[] data = Read(request, requestSize);
            byte[] value;
            lock (settings)
            {
                if (!settings.TryGetValue(Key(data), out value))
                {
                    value = new byte[0];
                }
            }
            List<byte> answer = new List<byte>(new byte[] { data[0], data[1] });
            answer.AddRange(value);
            int count = Math.Min(answer.Count, (int)responseSize);
            Marshal.Copy(answer.ToArray(), 0, response, count);
            bytesReturned = (uint)count;
        }

        public void ISCPSetConfig(IntPtr request, uint requestSize, IntPtr response, uint responseSize, ref uint bytesReturned)
        {
            byte[] data = Read(request, requestSize);
            byte[] value = new byte[data.Length - 2];
            Array.Copy(data, 2, value, 0, value.Length);
            lock (settings)
            {
                settings[Key(data)] = value;
            }
            bytesReturned = 0;
        }

        public void ISCPCommandConfig(IntPtr request, uint requestSize, IntPtr response, uint responseSize, ref uint bytesReturned)
        {
            bytesReturned = 0;
        }

        private static byte[] Read(IntPtr request, uint requestSize)
        {
            if (requestSize < 2)
            {
                throw new ArgumentException("An ISCP request names its setting in two bytes");
            }
            byte[] data = new byte[requestSize];
            Marshal.Copy(request, data, 0, data.Length);
            return data;
        }

        private static int Key(byte[] data)
        {
            return (data[0] << 8) | data[1];
        }
    }
}
