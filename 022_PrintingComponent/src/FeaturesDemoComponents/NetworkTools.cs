using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace FeaturesDemoComponents
{
    public class NetworkTools
    {
        #region DLL Structures
        /// <summary>
        /// This structure contains the response vaules of the ping.
        /// </summary>
        private struct Echo_Reply
        {
#pragma warning disable 0649

            /// <summary>
            /// The Internet Protocol version 4 address.
            /// </summary>
            public int Address;
            /// <summary>
            /// The ping status code.
            /// </summary>
            public int Status;
            /// <summary>
            /// Amount of time that it took to do a round trip to the device in milliseconds.
            /// </summary>
            public int RoundTripTime;
            /// <summary>
            /// The size of the data that was sent.
            /// </summary>
            public short DataSize;
            /// <summary>
            /// Unused.
            /// </summary>
            public short Reserved;
            /// <summary>
            /// Pointer to the response data.
            /// </summary>
            public IntPtr DataPtr;
            /// <summary>
            /// The ping options used.
            /// </summary>
            public Options Options;
            /// <summary>
            /// The data response.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
            public string Data;

#pragma warning restore 0649
        }


        /// <summary>
        /// Ping options.
        /// </summary>
        private struct Options
        {
#pragma warning disable 0649
            /// <summary>
            /// Number of hops allowed before returning.
            /// </summary>
            public byte TimeToLive;
            /// <summary>
            /// Type of sevice: not supported.
            /// </summary>
            public byte Tos;
            /// <summary>
            /// ICMP flags: not supported.
            /// </summary>
            public byte Flags;
            /// <summary>
            /// Size of ICMP request data.
            /// </summary>
            public byte OptionsSize;
            /// <summary>
            /// Pointer to a buffer containing the request data.
            /// </summary>
            public IntPtr OptionsData;

#pragma warning restore 0649
        }
        #endregion
        #region Methods
        /// <summary>
        /// Releases the specified ICMP handle.
        /// </summary>
        /// <param name="handle">The ICMP handle to release.</param>
        /// <returns>False, if close fails, this call is buggy this returns 1 on success.</returns>
        /// <remarks>Note that for some reason this dll wants to return a 1 for passing and a -1 for failing which apparently the framework wont let us return that so we just convert the bool to an int in the framework.</remarks>
        [DllImport("iphlpapi.dll")]
        extern private static bool IcmpCloseHandle(IntPtr handle);

        /// <summary>
        /// Creates a file object that can be used to submit ICMP requests.
        /// </summary>
        /// <returns>An open handle that can be passed to subsequent ICMP functions. If the call fails, the return value is IntPtr.Zero.</returns>
        [DllImport("iphlpapi.dll")]
        extern static private IntPtr IcmpCreateFile();

        /// <summary>
        /// Sends an ICMP echo request and returns any replies.
        /// </summary>
        /// <param name="handle">A handle returned from a previous call to IcmpCreateFile.</param>
        /// <param name="destinationAddress">The destination IP address for the echo request.</param>
        /// <param name="requestData">A buffer containing the data to send in the request.</param>
        /// <param name="requestSize">Number of bytes in the RequestData buffer.</param>
        /// <param name="requestOptions">IP header options for the request: not supported.</param>
        /// <param name="reply">A buffer to hold any replies to the request.</param>
        /// <param name="replySize">Size, in bytes, of the reply buffer.</param>
        /// <param name="timeOut">Time, in milliseconds, to wait for replies.</param>
        /// <returns>The number of replies received and the Echo_Reply structure.</returns>
        [DllImport("iphlpapi.dll")]
        extern private static int IcmpSendEcho(IntPtr handle, Int32 destinationAddress, string requestData, Int16 requestSize, ref Options requestOptions, ref Echo_Reply reply, int replySize, int timeOut);

        #endregion
        /// <summary>
        /// Pings the specified IP address one time with a defualt timeout.
        /// </summary>
        /// <param name="ipAddress">The IP address to Ping</param>
        /// <returns>True if the ping succeeded at least once, false if all attempts failed or the address is invalid.</returns>
        public static bool Ping(string ipAddress)
        {
            IPAddress tempIP = null;
            try
            {
                // An unparsable address leaves tempIP null, so the method returns false without
                // sending any ping.
                tempIP = IPAddress.Parse(ipAddress);
            }
            catch { ipAddress = null; }

            return (tempIP != null) && (Ping(tempIP, 1) > 0);
        }

        /// <summary>
        /// Pings the specified IP address the specified number of times with a defualt timeout.
        /// </summary>
        /// <param name="ipAddress">The IP address to Ping</param>
        /// <param name="attempts">The number of attempts to make</param>
        /// <returns>The number of succeesful attempts.</returns>
        public static int Ping(IPAddress ipAddress, int attempts)
        {
            // Thirty milliseconds is the per-attempt timeout. Only the number of replies is
            // returned; the round-trip times are dropped.
            return Ping(ipAddress, attempts, 30).Count;
        }

        /// <summary>
        /// Pings the specified IP address 
        /// </summary>
        /// <param name="ipAddress">The IP address to ping.</param>
        /// <param name="attempts">The number of times we should attempt to ping the address.</param>
        /// <param name="timeOut">The timeout in milliseconds for each attempt.</param>
        /// <returns>The roundtrip times for all the successful ping attempts.</returns>
        public static List<int> Ping(IPAddress ipAddress, int attempts, int timeOut)
        {
            IntPtr handle;
            Int32 address;
            string data;
            Echo_Reply reply;
            int replySize;
            Options options = new Options();
            List<int> results;
            options = new Options();
            results = new List<int>();

            //Make sure we have a valid ipaddress or we will just leave
            if ((ipAddress != null) && (timeOut > 0) && (attempts > 0))
            {
                //we actually only support IPv4 addresses so ensure that we have that or fail
                if (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    //This gives up a handle we can use for pinging but causese resource leaks if we don't kill the handle later with Icmp_CloseHandle.
                    handle = IcmpCreateFile();

                    //convert the ipaddress to an int32
                    address = BitConverter.ToInt32(ipAddress.GetAddressBytes(), 0);
                    //setup a data request
                    data = "Samplify";

                    // The TTL is set to the byte maximum so that hop count never limits reaching
                    // the printer.
                    options.TimeToLive = 255;

                    //Send the ping requests X amount of times
                    for (int i = 0; i < attempts; i++)
                    {
                        //setup the reply structure and get it ready for recieving.
                        reply = new Echo_Reply();
                        // The reply buffer size passed to IcmpSendEcho is the marshalled size of
                        // Echo_Reply, including its 250-character inline data field.
                        replySize = Marshal.SizeOf(reply);

                        //perform the ping.
                        replySize = IcmpSendEcho(handle, address, data, (Int16)data.Length, ref options, ref reply, replySize, timeOut);

                        //if we got a success then the counter goes up and the roundtrip time gets set.
                        if (replySize > 0) { results.Add(reply.RoundTripTime); }
                    }

                    //close off the resource that we have open.
                    IcmpCloseHandle(handle);
                }
                else
                    {  throw new NotSupportedException("This method only supports IPv4"); }
            }
            // An IPv4 address gives one entry per answered attempt. The list can be empty even
            // when the host exists but is slow.
            return results;          
        }


        /// <summary>
        /// Gets a value indicating whether a now work connection is available for use.
        /// </summary>
        public bool NetworkAvailable
        { 
            get
            {
                bool result = false;

                try
                {
                    // The network counts as available if any local address differs from the IPv4
                    // loopback. Any failure in the DNS lookup is treated as no network.
                    IPHostEntry host = System.Net.Dns.GetHostEntry(Dns.GetHostName());
                    if (host.AddressList.Length > 0)
                    {
                        for (int i = 0; i < host.AddressList.Length && !result; i++)
                        {
                            result = (host.AddressList[i].ToString() != IPAddress.Loopback.ToString());
                        }
                    }
                }
                catch
                {
                    result = false;
                }

                return result;
            }
        }
    }
    
}
