using System;
using System.Drawing;
using System.IO;
using Intermec.Components;
using Intermec.Components.UI;

namespace Intermec.Components.Shared
{
	/// <summary>
	/// Component sends files or images over TCP/IP
	/// </summary>
	public class NetworkIO : IDisposable
	{
		#region Variables

		private const string name = "Intermec.Components.NetworkIO";
		private const long defaultTransferSize = 204800;
		private const string ipAddressPropertyName = "IPAddress";
		private const string tcpPortPropertyName = "TCPPort";
		private const string timeoutPropertyName = "MillisecondTimeout";

		private IComponent networkIOComponent = null;
		private int defaultTimeout = 0;
		private bool useDefaultTimeOut = true;

		#endregion

		#region Events
		
		public event AsyncStateChange StateChange;

		#endregion

		#region Properties

		/// <summary>
		/// Name of resource on CameraCompontent
		/// </summary>
		public static string Name
		{
			get
			{
				return NetworkIO.name;
			}
		}

		/// <summary>
		/// Determine if NetworkIO componentn exists
		/// </summary>
		public static bool Available
		{
			get
			{
				return ReflectionHelper.ComponentExists(NetworkIO.Name);
			}
		}

		/// <summary>
		/// IP address of printer to send data
		/// </summary>
		public System.Net.IPAddress IP_Address
		{
			get
			{
				// Returns null rather than throwing when the component is absent, so callers must
				// handle a null address.
				if (!Available || networkIOComponent == null)
					return null;
		
				return (System.Net.IPAddress)ReflectionHelper.GetProperty(networkIOComponent, NetworkIO.ipAddressPropertyName);
			}

			set
			{
				// Writes are silently dropped when the component could not be created.
				if (networkIOComponent != null)
					ReflectionHelper.SetProperty(networkIOComponent, NetworkIO.ipAddressPropertyName, value);
			}
		}

		/// <summary>
		/// Port number where data is sent
		/// </summary>
		public int TCPPort
		{
			get
			{
				if (!Available || networkIOComponent == null)
					return 0;

				return (int)ReflectionHelper.GetProperty(networkIOComponent, NetworkIO.tcpPortPropertyName);
			}

			set
			{
				if (networkIOComponent != null)
					ReflectionHelper.SetProperty(networkIOComponent, NetworkIO.tcpPortPropertyName, value);
			}
		}

		/// <summary>
		/// Milliseconds before timing out.  If attempting to send a large file, the timeout should
		/// be increased.
		/// </summary>
		public int MillisecondTimeout
		{
			get
			{
				if (!Available || networkIOComponent == null)
					return 0;

				return (int)ReflectionHelper.GetProperty(networkIOComponent, NetworkIO.timeoutPropertyName);
			}

			set
			{
				if (networkIOComponent != null)
				{
					ReflectionHelper.SetProperty(networkIOComponent, NetworkIO.timeoutPropertyName, value);
					// From here on Send no longer rescales the timeout by file size.
					this.useDefaultTimeOut = false;
				}
			}
		}

		#endregion

		#region Constructor/Destructor

		public NetworkIO()
		{
			if (NetworkIO.Available && networkIOComponent == null)
			{
				networkIOComponent = ReflectionHelper.CreateComponent(NetworkIO.Name);
				// The component's own timeout is captured once, before any change, as the base for
				// size-scaled timeouts.
				defaultTimeout = (int)ReflectionHelper.GetProperty(networkIOComponent, NetworkIO.timeoutPropertyName);

				// StateChange only ever fires when the created component supports asynchronous
				// operation.
				if (networkIOComponent is IComponentAsync)
					((IComponentAsync)networkIOComponent).StateChanged += new AsyncStateChange(NetworkIO_StateChanged);
			}
		}

		#endregion

		#region Event Handlers

		void NetworkIO_StateChanged(AsyncState state)
		{
			if (StateChange != null)
				StateChange(state);
		}

		#endregion
		
		#region Methods

		/// <summary>
		/// Sends a file to a printer
		/// </summary>
		/// <param name="file">The path and file name of the file to be sent.
		/// We will do our best to print this file regardless of format.</param>
		/// <returns>PrinterStatus after sending file</returns>
		public object Send(string file)
		{
			// Only a caller-set timeout stops this scaling; a file of 204800 bytes or less leaves
			// the component's timeout unchanged. FileInfo.Length throws if the file does not
			// exist.
			if (useDefaultTimeOut)
			{
				System.IO.FileInfo fileInfo = new FileInfo(file);

				if (fileInfo.Length > defaultTransferSize)
				{
					this.MillisecondTimeout = (int)(defaultTimeout * (1 + (fileInfo.Length / defaultTransferSize)));
					this.useDefaultTimeOut = true;
				}
			}

			return this.Start(new object[] { file });
		}
		
		/// <summary>
		/// Sends a file to a printer
		/// </summary>
		/// <param name="file">The path and file name of the file to be sent.
		/// We will do our best to print this file regardless of format.</param>
		public void SendAsync(string file)
		{
			if (useDefaultTimeOut)
			{
				System.IO.FileInfo fileInfo = new FileInfo(file);

				// Same scaling as Send(string): with 409600 bytes, 409600 / 204800 = 2, giving
				// three times the default timeout.
				if (fileInfo.Length > defaultTransferSize)
				{
					this.MillisecondTimeout = (int)(defaultTimeout * (1 + (fileInfo.Length / defaultTransferSize)));
					this.useDefaultTimeOut = true;
				}
			}

			this.StartAsync(new object[] { file });
		}
		/// <summary>
		/// Sends an image to a printer
		/// </summary>
		/// <param name="img">Image to be sent.</param>
		/// <returns>PrinterStatus after sending image</returns>
		public object Send(Image img)
		{
			// Images get no timeout scaling because no size is read here.
			return this.Start(new object[] { img });
		}

		/// <summary>
		/// Start the component
		/// </summary>
		/// <param name="parameters">component parameters</param>
		/// <returns>component return object</returns>
		public object Start(object[] parameters)
		{
			// Returns null when no component exists, which callers cannot tell apart from a null
			// status.
			if (networkIOComponent != null)
				return networkIOComponent.Start(parameters);
			else
				return null;
		}

		/// <summary>
		/// Start the component
		/// </summary>
		/// <param name="parameters">component parameters</param>
		public void StartAsync(object[] parameters)
		{
			// Does nothing when the component lacks async support, so no StateChange will follow.
			if (this.networkIOComponent is IComponentAsync)
				((IComponentAsync)this.networkIOComponent).StartAsync(parameters);
		}

		/// <summary>
		/// Dispose the control
		/// </summary>
		public void Dispose()
		{
			// Assumes the created component implements IDisposable; the cast throws otherwise.
			if (networkIOComponent != null)
				((IDisposable)networkIOComponent).Dispose();
		}

		#endregion
	}
}
