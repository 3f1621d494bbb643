using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Drawing;
using Intermec.Components;

namespace Intermec.Components.Shared
{

    /// <summary>
    /// A component used to interact with various network utilities such as FTP, HTTP, or TCP.
    /// </summary> 
	public class NetworkIO : IDisposable
	{
		#region Private Fields

		IComponent networkIOComponent = null;
        int defaultTimeout = 0;

		#endregion Private Fields

        #region Constants And Readonly Fields

        private const string name = "Intermec.Components.NetworkIO";
        /// <summary>
        /// Files up to this size (204800 bytes) keep the component's own timeout; larger files get
        /// it scaled up in Send.
        /// </summary>
        private const long defaultTransferSize = 204800; // 200KB before timeout adjust
		private const string ipAddressPropertyName = "IPAddress";
		private const string tcpPortPropertyName = "TCPPort";
        private const string timeoutPropertyName = "MillisecondTimeout";

		#endregion Constants And Readonly Fields

        #region Properties

        /// <summary>
        /// Gets the name of the component.
        /// </summary> 
        public static string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Determines whether the component is distributed with the current OS version.
        /// </summary> 
        public static bool Available
        {
            get
            {
                return ReflectionHelper.ComponentExists(NetworkIO.Name);
            }
        }

        /// <summary>
        /// Gets or sets the TCP/IP address the component should communicate with.
        /// </summary> 
        public IPAddress IP_Address
        {
            get
            {
                // Falls back to null when the component library is absent or was not created, so
                // callers must handle null.
                if (!NetworkIO.Available || networkIOComponent == null)
                    return null;
                return (IPAddress)ReflectionHelper.GetProperty(networkIOComponent, ipAddressPropertyName);
            }
            set
            {
                // Writes are silently dropped when no component exists.
                if (networkIOComponent != null)
                    ReflectionHelper.SetProperty(networkIOComponent, ipAddressPropertyName, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the TCP/IP port the component should interact with.
        /// </summary> 
        public int TCPPort
        {
            get
            {
                if (!NetworkIO.Available || networkIOComponent == null)
                    return 0;
                return (int)ReflectionHelper.GetProperty(networkIOComponent, tcpPortPropertyName);
            }
            set
            {
                if (networkIOComponent != null)
                    ReflectionHelper.SetProperty(networkIOComponent, tcpPortPropertyName, value);
            }
        }

        /// <summary>
        /// Gets or sets the time the component should wait in milliseconds for the
        /// current function to return.
        /// </summary> 
        public int MillisecondTimeout
        {
            get
            {
                if (!NetworkIO.Available || networkIOComponent == null)
                    return 0;
                return (int)ReflectionHelper.GetProperty(networkIOComponent, timeoutPropertyName);
            }
            set
            { 
                if (networkIOComponent != null)
                {
                    ReflectionHelper.SetProperty(networkIOComponent, timeoutPropertyName, value);
                    // An explicit timeout from the caller stops later sends from rescaling it
                    // from the default.
                    useDefaultTimeOut = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Creates the underlying network component, if available.
        /// </summary>
        public NetworkIO()
        {
			// The component is built through reflection only when its library ships with the OS;
			// otherwise every member degrades to a no-op or default value.
			if (NetworkIO.Available && networkIOComponent == null)
			{
				networkIOComponent = ReflectionHelper.CreateComponent(NetworkIO.Name);
                // Captures the component's initial timeout as the base for size scaling.
                defaultTimeout = (int)ReflectionHelper.GetProperty(networkIOComponent, timeoutPropertyName);
                
                // Only asynchronous components raise state changes, so the event is forwarded just
                // for those.
                if (networkIOComponent is IComponentAsync)
                    ((IComponentAsync)networkIOComponent).StateChanged += new AsyncStateChange(NetworkIO_StateChanged);
			}
        }

        #region Events

        public event AsyncStateChange StateChange;
        private bool useDefaultTimeOut = true;

        void NetworkIO_StateChanged(AsyncState state)
        {
            if (StateChange != null)
                StateChange(state);
        }

        #endregion

        /// <summary>
        /// Sends the specified file to the current TCP/IP address and target port.
        /// </summary>
        /// <param name="file">File to transmit.</param>
        public object Send(string file)
        {
            // Scaling happens only until the caller has set a timeout; setting it here keeps the
            // flag, so every large file is scaled.
            if (useDefaultTimeOut)
            {
                FileInfo fi = new FileInfo(file);
                long size = fi.Length;
                if (size > defaultTransferSize)
                {
                    // Integer division gives whole 200KB blocks: with a default of 10000 ms, a
                    // 500000-byte file gives 10000 * (1 + 2) = 30000 ms.
                    this.MillisecondTimeout = (int)(defaultTimeout * (1 + size / defaultTransferSize));
                    useDefaultTimeOut = true;
                }
            }
            return this.Start(new object[] { file });
        }

        public void SendAsync(string file)
        {
            if (useDefaultTimeOut)
            {
                FileInfo fi = new FileInfo(file);
                long size = fi.Length;
                if (size > defaultTransferSize)
                {
                    this.MillisecondTimeout = (int)(defaultTimeout * (1 + size / defaultTransferSize));
                    useDefaultTimeOut = true;
                }
            }
            // Does nothing when the component lacks asynchronous support; no error is raised.
            this.StartAsync(new object[] { file });
        }

        /// <summary>
        /// Sends the specified image to the current TCP/IP address and target port.
        /// </summary>
        /// <param name="img">Image to transmit.</param>
        public object Send(Image img)
        {
            // Images are sent with the current timeout and never rescaled.
            return this.Start(new object[] { img });
        }

        /// <summary>
        /// Starts the component.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The component's result, or null if the component was not created.</returns> 
        public object Start(object[] parameters)
        {
			if (networkIOComponent != null)
				return networkIOComponent.Start(parameters);
            return null;
        }

        /// <summary>
        /// Used to start file transfers in the background using worker threads.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public void StartAsync(object[] parameters)
        {
            if (networkIOComponent is IComponentAsync)
                ((IComponentAsync)networkIOComponent).StartAsync(parameters);
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Assumes the created component implements IDisposable; the cast throws if it does
            // not.
            if(networkIOComponent != null)
                ((IDisposable)networkIOComponent).Dispose();
        }

        #endregion
    }
}
