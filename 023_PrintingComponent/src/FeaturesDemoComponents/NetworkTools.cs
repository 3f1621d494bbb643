/*
 * Sends ICMP echo requests to IPv4 hosts through the native Windows IP helper library and reports
 * whether they answer and how fast. The three Ping overloads chain together: the string form
 * parses the address and asks for one attempt, the attempt-count form adds a 30 millisecond
 * timeout and counts the replies, and the full form does the native work. That work opens an ICMP
 * handle, sends one echo per attempt, keeps the round-trip time of each answered echo and closes
 * the handle. NetworkAvailable is separate: it resolves the device's own host name and checks for
 * any address other than loopback.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace FeaturesDemoComponents
{
    public class NetworkTools
    {
        #region Pinvoke structs

        /// <summary>
        /// Mirrors the native IP option block passed by reference to IcmpSendEcho. Only TimeToLive
        /// is set, so the other fields stay zero.
        /// </summary>
        private struct Options
        {
            public Byte TimeToLive;
            public Byte Tos;
            public Byte Flags;
            public Byte OptionsSize;
            public IntPtr OptionsData;
        }

        // 28+ bytes 
        private struct Echo_Reply
        {
            /// <summary>
            /// Field order and sizes must match the native echo reply layout, because the native
            /// call writes straight into this struct.
            /// </summary>
            public Int32 Address;
            public Int32 Status;
            public Int32 RoundTripTime;
            public Int16 DataSize;
            public Int16 Reserved;
            public IntPtr DataPtr;
            public Options Options;
            /// <summary>
            /// The fixed 250-character inline buffer leaves room for the echoed payload. Its size
            /// is part of Marshal.SizeOf(reply), which is passed as the reply buffer size.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 250)]
            public string Data;
        }

        #endregion

        #region Pinvoke methods

        [System.Runtime.InteropServices.DllImport("iphlpapi.dll")]
        static extern IntPtr IcmpCreateFile();

        [System.Runtime.InteropServices.DllImport("iphlpapi.dll")]
        static extern Int32 IcmpSendEcho(
            IntPtr handle,
            Int32 destinationAddress,
            string requestData,
            Int16 requestSize,
            ref Options requestOptions,
            ref Echo_Reply reply,
            Int32 replySize,
            Int32 timeOut);

        [System.Runtime.InteropServices.DllImport("iphlpapi.dll")]
        static extern bool IcmpCloseHandle(IntPtr handle);

        #endregion

        #region Public methods

        /// <summary>
        /// Returns false instead of throwing when the text does not parse as an address. A parsed
        /// IPv6 address still reaches the IPv4-only overload and throws NotSupportedException.
        /// </summary>
        public static bool Ping(string ipAddress)
        {
            System.Net.IPAddress ip = null;

            try
            {
                ip = System.Net.IPAddress.Parse(ipAddress);
            }
            catch
            {
                // invalid IP address
                ipAddress = null;
            }

            return ((ip != null) && (Ping(ip, 1) > 0));

        }

        /// <summary>
        /// Result ranges from 0 to attempts: the number of echoes answered within 30 ms each.
        /// </summary>
        public static int Ping(System.Net.IPAddress ipAddress, int attempts)
        {
            return (Ping(ipAddress, attempts, 30).Count);
        }

        /// <summary>
        /// A null address or a non-positive timeout or attempt count returns an empty list without
        /// any network traffic.
        /// </summary>
        public static List<int> Ping(System.Net.IPAddress ipAddress, int attempts, int timeOut)
        {
            IntPtr handle;

            Int32 address;
            string data;
            Echo_Reply reply;
            Int32 result = 0;

            Options options = new Options();
            
            List<int> roundTripTimes = new List<int>();

            if (ipAddress != null &&
               timeOut > 0 &&
               attempts > 0)
            {
                if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                {
                    handle = IcmpCreateFile();

                    address = BitConverter.ToInt32(ipAddress.GetAddressBytes(), 0);

                    // This text is the echo payload, and its character count is passed as the
                    // request size.
                    data = "Intermec";

                    // 255 is the largest hop count a byte allows.
                    options.TimeToLive = 255;

                    for (int attempt = 0; attempt < attempts; attempt++)
                    {
                        // A fresh reply for each attempt means a failed attempt cannot leave an
                        // earlier round-trip time behind.
                        reply = new Echo_Reply();

                        result = IcmpSendEcho(handle, address, data, (short)data.Length, ref options, ref reply, System.Runtime.InteropServices.Marshal.SizeOf(reply), timeOut);
                        // IcmpSendEcho returns the number of replies received. Zero means no
                        // answer in time, and that attempt adds nothing to the list.
                        if (result > 0)
                        {
                            roundTripTimes.Add(reply.RoundTripTime);
                        }
                    }

                    IcmpCloseHandle(handle);
                }
                else
                {
                    throw new System.NotSupportedException("This method only supports IPv4");
                }
            }

            return(roundTripTimes);
        }


        #endregion

        #region Network Properties

        /// <summary>
        /// Stops at the first address whose text differs from 127.0.0.1. Any exception during host
        /// name lookup makes the property false.
        /// </summary>
        public bool NetworkAvailable
        {
            get
            {
                var ipAssigned = false; /* we assume no ip is assigned */

                try
                {
                    System.Net.IPHostEntry he = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());

                    /* we got a aphost name so we try to find the ip address(es) */
                    if (he.AddressList.Length > 0)
                    {
                        for (var i = 0; (i < he.AddressList.Length) && (!ipAssigned); i++)
                        {

                            /* server always return 127.0.0.1 even if no ip is assigned */
                            ipAssigned = ((he.AddressList[i]).ToString() != (IPAddress.Loopback).ToString());
                        }
                    }
                }
                catch
                {
                    return false;
                }
                /* return true if a ip address is assigned otherwise false */
                return (ipAssigned);
            }
        }
        #endregion
    }
}
