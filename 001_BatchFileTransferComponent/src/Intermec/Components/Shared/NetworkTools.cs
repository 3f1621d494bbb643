using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using System.Net.Sockets;

namespace Intermec.Components.Shared
{
    public class NetworkTools
    {

        #region P2P

        // Wraps the WinAPI Icmp Ping functions which allow you to query devices on a network for their status,
        // thus providing you with a connected status (or not...)


        // SendEcho response data
        private struct Echo_Reply
        {
            // Holds the IP address of the remote machine
            public int Address;
            // Status of this operation, if != 0, the other values will be zero to indicate also a failure 
            public int Status;
            public int RoundTripTime;

            public Int16 DataSize;
            public Int16 Reserved;
            // Payload for the data packet...
            public IntPtr DataPtr;
            public Options Options;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=250)]
            public string Data;
        }



        // Options for the echo request
        private struct Options
        {
            // Time to live of the packet around the network...
            public byte TimeToLive;
            public byte Tos;
            public byte Flags;
            public byte OptionsSize;
            public IntPtr OptionsData;
        }

        // Releases the handle created by IcmpCreateFile
        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern bool IcmpCloseHandle(IntPtr handle);
        // Creates a handle on which echo requests can be issued
        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern IntPtr IcmpCreateFile();
        // Method which returns the number of device replies it got (1 for single IP addr query)
        [DllImport("iphlpapi.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern int IcmpSendEcho(IntPtr handle, int destinationAddress, string requestData,
        short requestSize, ref Options requestOptions, ref Echo_Reply reply, int replySize, int timeOut);

        
        /// <summary>
        /// Pings the IP address for a response
        /// </summary>
        /// <param name="ipAddress">String in dotted.quad format</param>
        /// <returns>
        /// true if the device responds, false if it does not
        /// </returns>
        public static bool Ping(string ipAddress)
        {
            IPAddress address = null;
            try
            {
                address = IPAddress.Parse(ipAddress);
            }
            catch
            {
                ipAddress = null;
            }

            // An unparsable string leaves address null, so the method returns false without
            // pinging. It makes a single attempt with a 30 ms timeout.
            return address != null && (Ping(address, 1) > 0);
        }

        /// <summary>
        /// Pings the IP address for a response, number of times defined in the attempt parameter
        /// </summary>
        /// <param name="ipAddress">The ipAddress that you wish to ping</param>
        /// <param name="attempts">The number of attempts to ping the device</param>
        /// <returns>The number of replies received</returns>
        public static int Ping(IPAddress ipAddress, int attempts)
        {
            return Ping(ipAddress, attempts, 30).Count;
        }

        /*
         * returns a list of roundtripTimes of all the replies received
         * 
         * timeOut = time to wait for reply before giving up and returning nowt 
         */
        public static List<int> Ping(IPAddress ipAddress, int attempts, int timeOut)
        {
            
            IntPtr pingHandle;
            int address;
            string data;
            Echo_Reply reply;
            int status = 0;
            Options option = new Options();
       
            List<int> roundTripTimes = new List<int>();

            if(ipAddress != null && timeOut > 0 && attempts > 0)
            {
                if(ipAddress.AddressFamily == AddressFamily.InterNetwork)
                {
                    pingHandle = IcmpCreateFile();
                    // The address bytes are in network order, and BitConverter reinterprets them
                    // in machine byte order, which is the layout IcmpSendEcho expects for the
                    // address.
                    address = BitConverter.ToInt32(ipAddress.GetAddressBytes(), 0);
                    // Hardly cool, but no other app names start with this string...
                    data = "Fabrikam";
                    // Lets the ping prog know how long to keep sending packets back
                    // as a passalong to check if something is active or not...
                    option.TimeToLive = 255;

                    for (int i = 0; i < attempts; i++)
                    {
                        reply = new Echo_Reply();
                        // The echo is sent as ANSI text, so its byte length equals data.Length for
                        // this ASCII payload. Each attempt uses a fresh reply struct so that a
                        // failed call leaves no old values behind.
                        status = IcmpSendEcho(pingHandle, address, data, (Int16)data.Length, ref option, ref reply, Marshal.SizeOf(reply), timeOut);
                        // If we get a response to the ping, record how long it been waiting for
                        if (status > 0)
                        {
                            roundTripTimes.Add(reply.RoundTripTime);
                        }
                        // Othwerwise, we are a failed ping...
                    }

                    // Release the handle...
                    IcmpCloseHandle(pingHandle);
                }
                else
                {
                    throw new NotSupportedException("This method only supports IPv4");
                }
            }

            return roundTripTimes;
        }

        #endregion

        /// <summary>
        /// Determines network availability by checking each adapter and its
        /// gateway to make sure it isn't one of the loopback adapters
        /// </summary>
        public bool NetworkAvailable
        {
            get
            {
                bool networkAvailable = false;  // initially assume no network available...

                try
                {
                    // Get IP Addresses, iterate through each of them
                    IPHostEntry entry = Dns.GetHostEntry(Dns.GetHostName());

                    if(entry.AddressList.Length > 0)
                    {
                        // The loop stops at the first address whose text differs from 127.0.0.1.
                        // So any non-loopback address, IPv6 ones included, counts as the network
                        // being available.
                        for(int addrs = 0 ; addrs < entry.AddressList.Length && !networkAvailable ; addrs++)
                        {
                            // Check for a loopback adapter first (faster)
                            networkAvailable =  entry.AddressList[addrs].ToString() != IPAddress.Loopback.ToString();
                        }
                    }
                }
                catch
                {
                    networkAvailable = false;
                }

                return networkAvailable;
            }
        }
    }
}
