using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Xml.Serialization;
using System.Drawing;

namespace Intermec.Components.Shared
{
	/// <summary>
	/// Wrapper around the NetworkIO component, used to send files and images over the network.
	/// </summary>
	public class NetworkIO : IDisposable
	{
        private const string name = "Intermec.Components.NetworkIO"; // Full name of NetworkIO component in CE

        /// <summary>
        /// Files up to this many bytes (204,800) are sent with the component's current timeout;
        /// larger files scale the timeout up.
        /// </summary>
        private const long defaultTransferSize = 1024 * 200; // the size of data in bytes that the default timeout is appropriate for

		#region Properties

    
		private static string ipAddressPropertyName = "IPAddress";
		private static string tcpPortPropertyName = "TCPPort";
		private static string timeoutPropertyName = "MillisecondTimeout";

		private IComponent networkIOComponent = null;
       	/// <summary>
       	/// Read once from the component in the constructor. It is the base for size-scaled
       	/// timeouts.
       	/// </summary>
       	private int defaultTimeout;                            	// Default timeout used by component

		/// <summary>
		/// Returns the DLL that contains this component
		/// </summary>
		public static new string Name
		{
			get { return name; }
		}

        /// <summary>
        /// Returns true if the network component exists
        /// </summary>
        public static bool Available
        {
            get { return ReflectionHelper.ComponentExists(Name); }
        }


		/// <summary>
		/// Cleared by the MillisecondTimeout setter. While it is true, Send and SendAsync scale the
		/// timeout to the file size.
		/// </summary>
		private bool useDefaultTimeOut = true;


        /* Forward properties to NetworkIO component */
        

		/// <summary>
		/// The IP address where the terminal can be found
		/// </summary>
		public IPAddress IP_Address
		{
			// When the component is missing, getters return null or 0 and setters do nothing. This
			// applies to all three properties.
			get 
            {
                if(Available && networkIOComponent != null)
                    return (IPAddress)ReflectionHelper.GetProperty(networkIOComponent, ipAddressPropertyName);
                return null;
            }
			set 
            {
                if (networkIOComponent != null)
                    ReflectionHelper.SetProperty(networkIOComponent, ipAddressPropertyName, value);
            }
		}


		/// <summary>
		/// Get or set the TCP port to connect with
		/// </summary>
		public int TCPPort
		{
			get 
            { 
                if(Available && networkIOComponent != null)
                    return (int)ReflectionHelper.GetProperty(networkIOComponent, tcpPortPropertyName);
                return 0;
            }
			set 
            {
                if (networkIOComponent != null)
                    ReflectionHelper.SetProperty(networkIOComponent, tcpPortPropertyName, value);
            }
		}


		/// <summary>
		/// Get or Set the timeout in Milliseconds to use when sending data
		/// </summary>
		public int MillisecondTimeout
		{
			get 
            { 
                if(Available && networkIOComponent != null)
                    return (int)ReflectionHelper.GetProperty(networkIOComponent, timeoutPropertyName);
                return 0;
            }
			set 
			{
                if (networkIOComponent != null)
                {
                    ReflectionHelper.SetProperty(networkIOComponent, timeoutPropertyName, value);
                    // From here on, sends keep this timeout and are no longer scaled by file size.
                    // A timeout scaled by Send itself does not go through this setter.
                    useDefaultTimeOut = false;
                }
			}
		}

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public NetworkIO()
		{
            // Without the component, every member below does nothing and returns null or 0.
            if (Available && networkIOComponent == null)
            {
                networkIOComponent = ReflectionHelper.CreateComponent(Name);
                // Captured before any caller can change the timeout, so scaling always starts from
                // the component's own default.
                defaultTimeout = (int)ReflectionHelper.GetProperty(networkIOComponent, timeoutPropertyName);

                // Handle asynchronous events if the component supports them
                if (networkIOComponent is IComponentAsync)
                    ((IComponentAsync)networkIOComponent).StateChanged += new AsyncStateChange(NetworkIO_StateChanged);
            }
		}
        #endregion // constructors

        #region NetworkIO methods
        /// <summary>
        /// Send a file using a blocking call
        /// </summary>
        public object Send(string file)
        {
            if (useDefaultTimeOut)
            {
                FileInfo fi = new FileInfo(file);
                // Integer division on long. A 500,000-byte file gives 500000 / 204800 = 2, so the
                // timeout becomes three times the default. FileInfo.Length throws
                // FileNotFoundException for a missing file.
                if (fi.Length > NetworkIO.defaultTransferSize && networkIOComponent != null)
                    ReflectionHelper.SetProperty(networkIOComponent, timeoutPropertyName, (int)(defaultTimeout * (1 + (fi.Length / NetworkIO.defaultTransferSize))));
            }
            return this.Start(new object[] { file });
        }

        /// <summary>
        /// Send a file using an asynchronous non-blocking call
        /// </summary>
        public void SendAsync(string file)
        {
            if (useDefaultTimeOut)
            {
                FileInfo fi = new FileInfo(file);
                if (fi.Length > NetworkIO.defaultTransferSize && networkIOComponent != null)
                    ReflectionHelper.SetProperty(networkIOComponent, timeoutPropertyName, (int)(defaultTimeout * (1 + (fi.Length / NetworkIO.defaultTransferSize))));
            }
            this.StartAsync(new object[] { file });
        }

        /// <summary>
        /// Send an image (System.Drawing.Image) using a blocking call
        /// </summary>
        public object Send(Image img)
        {
            // Images are not measured, so their timeout is never scaled.
            return this.Start(new object[] { img });
        }
        #endregion NetworkIO methods

        #region Component Methods
        /// <summary>
        /// This method will start the component. If a parameter is required for this method, it should be marked with the
        /// ComponentParameter attribute
        /// </summary>
        public object Start(object[] parameters)
        {
            if (networkIOComponent != null)
                return networkIOComponent.Start(parameters);
            return null;
        }

        /// <summary>
        /// This method will start the component asynchronously. If a parameter is required for this method, it should be marked with the
        /// ComponentParameter attribute. The Results will be returned in an event named "Completed"
        /// </summary>
        public void StartAsync(object[] parameters)
        {
            // Handle asynchronous events if the component supports them
            if (this.networkIOComponent is IComponentAsync)
                ((IComponentAsync)networkIOComponent).StartAsync(parameters);
        }
        #endregion // Component Methods



        #region Events

        public event AsyncStateChange StateChange;

        // Redirect async StateChange to local event
        private void NetworkIO_StateChanged(AsyncState state)
        {
            // Invoked on the thread the component reports from; nothing is marshalled to the UI
            // thread.
            if (StateChange != null)
                StateChange(state);
        }
        #endregion // Events


        #region IDisposable Members

        public void Dispose()
        {
            if (networkIOComponent != null)
                networkIOComponent.Dispose();
        }

        #endregion
    }
}
