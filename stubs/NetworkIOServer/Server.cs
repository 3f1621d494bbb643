// Stand-in for the server that receives what the NetworkIO component
// ("Intermec.Components.NetworkIO") sends: listens on this machine and writes each file it
// receives into a folder (a file of the same name is overwritten).
//   mono NetworkIOServer.exe <folder>
// It listens on NETWORKIO_SERVER ("address:port"), 127.0.0.1:8110 when that is not set.
// On the wire: the file name (BinaryWriter string), its length (Int64) and its bytes; the
// answer is the number of bytes written (Int64).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace NetworkIOServer
{
    public class Server : IDisposable
    {
        private readonly TcpListener listener;
        private readonly string folder;

        public Server(string folder, IPEndPoint endPoint)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
            listener = new TcpListener(endPoint);
            listener.Start();
            Thread accept = new Thread(Accept);
            accept.IsBackground = true;
            accept.Start();
        }

        /// <summary>
        /// The port it listens on (the one given, or the one the OS chose for port 0).
        /// </summary>
        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public static void Main(string[] args)
        {
            string server = Environment.GetEnvironmentVariable("NETWORKIO_SERVER");
            if (string.IsNullOrEmpty(server))
            {
                server = "127.0.0.1:8110";
            }
            int colon = server.LastIndexOf(':');
            IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(server.Substring(0, colon)), int.Parse(server.Substring(colon + 1)));
            string folder = args.Length > 0 ? args[0] : "Received";
            using (new Server(folder, endPoint))
            {
                Console.WriteLine("Writing what {0} receives into {1}", endPoint, Path.GetFullPath(folder));
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        try
                        {
                            Receive(client.GetStream());
                        }
                        catch (IOException ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
            }
            catch (SocketException)
            {
                // the listener was stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Receive(NetworkStream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            string name = Path.GetFileName(reader.ReadString());
            long length = reader.ReadInt64();
            long written = 0;
            byte[] buffer = new byte[8192];
            using (FileStream file = File.Create(Path.Combine(folder, name)))
            {
                while (written < length)
                {
                    int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, length - written));
                    if (read == 0)
                    {
                        break;
                    }
                    file.Write(buffer, 0, read);
                    written += read;
                }
            }
            new BinaryWriter(stream).Write(written);
            Console.WriteLine("{0} ({1} bytes)", name, written);
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
