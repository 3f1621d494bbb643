using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace FeaturesDemo.Tests.SendToServer
{
    /// <summary>
    /// The parts send to a loopback address on their own thread and to any other in the
    /// background; the tests of the background send use this machine's own other address.
    /// </summary>
    static class ThisMachine
    {
        public static IPAddress OtherThanLoopback()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(i => i.GetIPProperties().UnicastAddresses).Select(a => a.Address)
                .First(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
        }
    }
}
