/*
 * Wraps a networking component that is created by name through reflection, and forwards its
 * IPAddress, TCPPort and MillisecondTimeout properties and its Start calls. When that component
 * type is missing, getters return null or 0, setters and starts do nothing, and Start returns
 * null. File sends stretch the timeout to the file size until a caller sets MillisecondTimeout.
 * Asynchronous state changes from the component are raised again through StateChange.
 */
using System;
using System.Net;
using System.IO;
using System.Drawing;

namespace Intermec.Components.Shared
{
	public class NetworkIO : IDisposable
	{
		private const string name = "Intermec.Components.NetworkIO";
		public static string Name { get { return name; } }
		public static bool Available { get { return ReflectionHelper.ComponentExists(Name); } }

		private IComponent networkIOComponent;
		/// <summary>
		/// Step size for timeout scaling: a file longer than this gets one extra multiple of the
		/// default timeout for each whole step.
		/// </summary>
		private const long defaultTransferSize = 204800;	//	200k

		//	Properties of this component
		const string ipAddressPropertyName = "IPAddress";
		public IPAddress IP_Address { get { return (!Available || networkIOComponent == null) ? null : (IPAddress)ReflectionHelper.GetProperty(networkIOComponent, ipAddressPropertyName); } set { if (networkIOComponent != null) { ReflectionHelper.SetProperty(networkIOComponent, ipAddressPropertyName, value); } } }
		const string tcpPortPropertyName = "TCPPort";
		public int TCPPort { get { return (!Available || networkIOComponent == null) ? 0 : (int)ReflectionHelper.GetProperty(networkIOComponent, tcpPortPropertyName); } set { if (networkIOComponent != null) { ReflectionHelper.SetProperty(networkIOComponent, tcpPortPropertyName, value); } } }
		const string timeoutPropertyName = "MillisecondTimeout";
		/// <summary>
		/// Timeout the component reports at construction. Each scaled timeout is computed from this
		/// value, not from the last value set.
		/// </summary>
		int defaultTimeout;
		private bool useDefaultTimeOut = true;
		/// <summary>
		/// Setting this explicitly turns off per-file scaling for the rest of this object's life.
		/// </summary>
		public int MillisecondTimeout { get { return (!Available || networkIOComponent == null) ? 0 : (int)ReflectionHelper.GetProperty(networkIOComponent, timeoutPropertyName); } set { if (networkIOComponent != null) { ReflectionHelper.SetProperty(networkIOComponent, timeoutPropertyName, value); useDefaultTimeOut = false; } } }

		public NetworkIO()
		{
			if (Available && networkIOComponent == null)
			{
				networkIOComponent = ReflectionHelper.CreateComponent(Name);
				defaultTimeout = (int)ReflectionHelper.GetProperty(networkIOComponent, timeoutPropertyName);
				if (networkIOComponent is IComponentAsync)
					((IComponentAsync)networkIOComponent).StateChanged += new AsyncStateChange(NetworkIO_StateChanged);
			}
		}
		void NetworkIO_StateChanged(AsyncState state)
		{
			if (StateChange != null)
				StateChange(state);
		}

		public event AsyncStateChange StateChange;


		//	asynchronous
		public void SendAsync(string file)
		{
			if (useDefaultTimeOut)
			{
				FileInfo fi = new FileInfo(file);
				// The division is on longs, so it truncates. With a default of 10000 ms, a
				// 500000-byte file gives 500000/204800 = 2, so the timeout is 10000*(1+2) = 30000
				// ms. A file of 204800 bytes or less keeps 10000 ms. FileInfo.Length throws if the
				// file is missing, before anything is sent.
				SetScaledTimeout(fi.Length > defaultTransferSize ? (int)(defaultTimeout * (1 + fi.Length / defaultTransferSize)) : defaultTimeout);
			}
			StartAsync(new object[] { file });
		}

		//	synchronous
		public object Send(string file)
		{
			if (useDefaultTimeOut)
			{
				FileInfo fi = new FileInfo(file);
				SetScaledTimeout(fi.Length > defaultTransferSize ? (int)(defaultTimeout * (1 + fi.Length / defaultTransferSize)) : defaultTimeout);
			}
			return Start(new object[] { file });
		}

		//	synchronous
		public object Send(Image img)
		{
			// No scaling happens here, so the timeout left by the last file send, or the default,
			// still applies.
			return Start(new object[] { img });
		}

		private void SetScaledTimeout(int value)
		{
			if (networkIOComponent != null)
				ReflectionHelper.SetProperty(networkIOComponent, timeoutPropertyName, value);
		}

		public object Start(object[] parameters)
		{
			if (networkIOComponent != null)
				return networkIOComponent.Start(parameters);
			return null;
		}
		public void StartAsync(object[] parameters)
		{
			if (networkIOComponent is IComponentAsync)
				((IComponentAsync)networkIOComponent).StartAsync(parameters);
		}
		public void Dispose()
		{
			if (networkIOComponent != null)
				((IDisposable)networkIOComponent).Dispose();
		}
	}
}
