namespace Intermec.Components
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    /// <summary>
    /// The "Intermec.Components.NetworkIO" component that the parts' NetworkIO wrapper creates by
    /// name: sends a file, or an image, over TCP to IPAddress:TCPPort within MillisecondTimeout.
    /// On the wire: the file name (BinaryWriter string), its length (Int64) and its bytes; the
    /// server answers with the number of bytes it wrote (Int64).
    /// The server's address is the setting NETWORKIO_SERVER ("address:port"), this machine
    /// (127.0.0.1:8110) when it is not set.
    /// </summary>
    public class NetworkIOComponent : IComponent, IComponentAsync
    {
        #region Fields
        private const string serverVariable = "NETWORKIO_SERVER";
        private const int defaultPort = 8110;
        private AsyncState currentState = new AsyncState(BasicState.NotRunning, null);
        private TcpClient client;
        #endregion

        public NetworkIOComponent()
        {
            this.IPAddress = System.Net.IPAddress.Loopback;
            this.TCPPort = defaultPort;
            this.MillisecondTimeout = 10000;
            string server = Environment.GetEnvironmentVariable(serverVariable);
            if (!string.IsNullOrEmpty(server))
            {
                int colon = server.LastIndexOf(':');
                this.IPAddress = System.Net.IPAddress.Parse(colon < 0 ? server : server.Substring(0, colon));
                if (colon >= 0)
                {
                    this.TCPPort = int.Parse(server.Substring(colon + 1));
                }
            }
        }

        #region Properties
        public IPAddress IPAddress { get; set; }

        public int TCPPort { get; set; }

        public int MillisecondTimeout { get; set; }
        #endregion

        #region IComponent Members
        /// <param name="parameters">The path of the file to send, or an Image (sent as PNG).</param>
        /// <returns>True when the server took all of it, false if not.</returns>
        public object Start(params object[] parameters)
        {
            try
            {
                this.Send(parameters[0]);
                return true;
            }
            catch (Exception ex)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.LogWarnings, "NetworkIO: " + ex.Message);
                return false;
            }
        }

        public string ResourceRoot
        {
            get { return this.Name; }
        }

        public string Name
        {
            get { return "Intermec.Components.NetworkIO"; }
        }

        public bool Supported
        {
            get { return true; }
        }
        #endregion

        #region IComponentAsync Members
        /// <summary>
        /// Sends on a worker thread: Starting, Started, then Stopped with a message (string) when
        /// it was sent or with the Exception when it failed.
        /// </summary>
        public object StartAsync(params object[] parameters)
        {
            this.ChangeState(BasicState.Starting, null);
            Thread worker = new Thread(delegate()
            {
                this.ChangeState(BasicState.Started, null);
                try
                {
                    string name = this.Send(parameters[0]);
                    this.ChangeState(BasicState.Stopped, string.Format(ObjectStore.GetString(this.ResourceRoot, "NetworkIO_Sent"), name, this.IPAddress, this.TCPPort));
                }
                catch (Exception ex)
                {
                    this.ChangeState(BasicState.Stopped, ex);
                }
            });
            worker.IsBackground = true;
            worker.Start();
            return null;
        }

        /// <summary>
        /// Breaks off the send under way.
        /// </summary>
        public object Stop()
        {
            TcpClient c = this.client;
            if (c != null)
            {
                c.Close();
            }
            return null;
        }

        public AsyncState CurrentState
        {
            get { return this.currentState; }
        }

        public event AsyncStateChange StateChanged;
        #endregion

        public void Dispose()
        {
            this.Stop();
        }

        private void ChangeState(BasicState state, object details)
        {
            this.currentState = new AsyncState(state, details);
            if (this.StateChanged != null)
            {
                this.StateChanged(this.currentState);
            }
        }

        /// <summary>
        /// Sends the file or image and waits for the server's answer; returns the name sent.
        /// </summary>
        private string Send(object content)
        {
            string name;
            byte[] data;
            if (content is Image)
            {
                name = "Image" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png";
                using (MemoryStream ms = new MemoryStream())
                {
                    ((Image)content).Save(ms, ImageFormat.Png);
                    data = ms.ToArray();
                }
            }
            else
            {
                name = Path.GetFileName((string)content);
                data = File.ReadAllBytes((string)content);
            }

            using (TcpClient c = new TcpClient(this.IPAddress.AddressFamily))
            {
                this.client = c;
                IAsyncResult connecting = c.BeginConnect(this.IPAddress, this.TCPPort, null, null);
                if (!connecting.AsyncWaitHandle.WaitOne(this.MillisecondTimeout, false))
                {
                    throw new TimeoutException(string.Format(ObjectStore.GetString(this.ResourceRoot, "NetworkIO_Timeout"), this.IPAddress, this.TCPPort));
                }
                c.EndConnect(connecting);
                c.SendTimeout = this.MillisecondTimeout;
                c.ReceiveTimeout = this.MillisecondTimeout;

                NetworkStream stream = c.GetStream();
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(name);
                writer.Write((long)data.Length);
                writer.Write(data);
                writer.Flush();
                if (new BinaryReader(stream).ReadInt64() != data.Length)
                {
                    throw new IOException(string.Format(ObjectStore.GetString(this.ResourceRoot, "NetworkIO_Incomplete"), name));
                }
            }
            return name;
        }
    }
}
