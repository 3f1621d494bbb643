using System;
using System.Net;
using System.Net.Sockets;

namespace Intermec.Components.Printing
{
    /// <summary>
    /// The address of a Bluetooth printer for an RFCOMM socket: the device address as 12 hex
    /// digits (separators allowed) and the serial port service.
    /// </summary>
    public class BluetoothEndPoint : EndPoint
    {
        private const int AF_BTH = 32;
        // Serial port profile service class
        private static readonly Guid serialPortService = new Guid("00001101-0000-1000-8000-00805F9B34FB");

        private string address = string.Empty;

        public string Address
        {
            get { return this.address; }
            set { this.address = value; }
        }

        public override AddressFamily AddressFamily
        {
            get { return (AddressFamily)AF_BTH; }
        }

        /// <summary>
        /// SOCKADDR_BTH: family, 8-byte device address, service class id and port (0: any).
        /// </summary>
        public override SocketAddress Serialize()
        {
            SocketAddress socketAddress = new SocketAddress(this.AddressFamily, 30);
            ulong device = Convert.ToUInt64(this.address.Replace(":", "").Replace("-", "").Replace(".", ""), 16);
            for (int i = 0; i < 8; i++)
            {
                socketAddress[2 + i] = (byte)(device >> (8 * i));
            }
            byte[] service = serialPortService.ToByteArray();
            for (int i = 0; i < service.Length; i++)
            {
                socketAddress[10 + i] = service[i];
            }
            return socketAddress;
        }
    }
}
