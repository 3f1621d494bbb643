/*
 * Wraps an optional network component that is reached only through ReflectionHelper, so callers
 * work whether or not it is installed. The constructor creates the component when Available is
 * true, reads its starting timeout into defaultTimeout and forwards its async state changes
 * through StateChange. Each property and start method first checks for the component and otherwise
 * returns null or 0, or does nothing. Send and SendAsync scale the timeout with file size until a
 * caller sets MillisecondTimeout.
 */
using System;
using System.Net;
using System.Drawing;

namespace Intermec.Components.Shared
{
    /// <summary>
    /// A wrapper class for the network component, provided for convenience.
    /// If the component is not installed on the device, all actions are no-ops.
    /// </summary>
    public class NetworkIO : IDisposable
    {
        private const string name = "Intermec.Components.NetworkIO";
        private const string ipAddressPropertyName = "IPAddress";
        private const string tcpPortPropertyName = "TCPPort";
        private const string timeoutPropertyName = "MillisecondTimeout";

        // timeout increases by default once the transfer size has reached this size
        private const long defaultTransferSize = 200 * 1024;
        /// <summary>
        /// The component's timeout as read at construction and the base for size scaling; it stays
        /// 0 when the component is absent.
        /// </summary>
        private int defaultTimeout;

        #region Public Properties

        /// <summary>
        /// Occurs when the state of this component changes.
        /// </summary>
        public event AsyncStateChange StateChange;

        /// <summary>
        /// Gets the name of the component (or the associated .NET assembly, of course).
        /// </summary>
        public static string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Indicates whether the component is installed on the device.
        /// </summary>
        public static bool Available
        {
            // Checked on every call, never cached.
            get { return ReflectionHelper.ComponentExists(Name); }
        }

        /// <summary>
        /// Gets/sets the IP address to send to.
        /// </summary>
        public IPAddress IP_Address
        {
            get
            {
                // The getter also checks Available, while the setter needs only a created
                // component.
                if (!Available || NetworkIOComponent == null)
                {
                    return null;
                }
                else
                {
                    return (IPAddress)ReflectionHelper.GetProperty(NetworkIOComponent, ipAddressPropertyName);
                }
            }
            set
            {
                if (NetworkIOComponent != null)
                {
                    ReflectionHelper.SetProperty(NetworkIOComponent, ipAddressPropertyName, value);
                }
            }
        }

        /// <summary>
        /// Gets/sets the TCP port of the host IP address.
        /// </summary>
        public int TCPPort
        {
            get
            {
                if (!Available || NetworkIOComponent == null)
                {
                    return 0;
                }
                else
                {
                    return (int)ReflectionHelper.GetProperty(NetworkIOComponent, tcpPortPropertyName);
                }
            }
            set
            {
                if (NetworkIOComponent != null)
                {
                    ReflectionHelper.SetProperty(NetworkIOComponent, tcpPortPropertyName, value);
                }
            }
        }

        /// <summary>
        /// Gets/sets the amount of time before the send fails if it cannot connect.
        /// </summary>
        public int MillisecondTimeout
        {
            get
            {
                if (!Available || NetworkIOComponent == null)
                {
                    return 0;
                }
                else
                {
                    return (int)ReflectionHelper.GetProperty(NetworkIOComponent, timeoutPropertyName);
                }
            }
            set
            {
                if (NetworkIOComponent != null)
                {
                    // The flag is cleared even by the assignment that Send and SendAsync make
                    // themselves, which is why they set it back.
                    ReflectionHelper.SetProperty(NetworkIOComponent, timeoutPropertyName, value);

                    // stop increasing the default timeout since one has been specified
                    useDefaultTimeOut = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Null when the component is not installed; every member tests it before use.
        /// </summary>
        private IComponent NetworkIOComponent = null;
        /// <summary>
        /// True until a caller assigns MillisecondTimeout.
        /// </summary>
        private bool useDefaultTimeOut = true;

        /// <summary>
        /// Constructs a new instance of this component.
        /// </summary>
        public NetworkIO()
        {
            // The null test always passes here, since the field starts null.
            if (Available && NetworkIOComponent == null)
            {
                NetworkIOComponent = ReflectionHelper.CreateComponent(name);

                // The cast assumes the component exposes this property as an int.
                defaultTimeout = (int)ReflectionHelper.GetProperty(NetworkIOComponent, timeoutPropertyName);

                // Only async-capable components raise StateChanged; for any other component
                // StateChange never fires and SendAsync does nothing.
                if (NetworkIOComponent is IComponentAsync)
                {
                    ((IComponentAsync)NetworkIOComponent).StateChanged += new AsyncStateChange(NetworkIO_StateChanged);
                }
            }
        }

        void NetworkIO_StateChanged(AsyncState state)
        {
            // Passes the component's state to subscribers unchanged.
            if (StateChange != null)
            {
                StateChange(state);
            }
        }

        /// <summary>
        /// Sends the specified file to the IP address provided.
        /// </summary>
        /// <param name="file">Path to the file to send.</param>
        /// <returns>True if it was successful, FALSE if not.</returns>
        public new object Send(string file)
        {
            if (useDefaultTimeOut)
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(file);

                // Files of 204800 bytes or fewer keep the current timeout.
                if (fileInfo.Length > defaultTransferSize)
                {
                    // Integer division makes the factor a whole number: a 500000-byte file gives
                    // 500000 / 204800 = 2, so the timeout becomes 3 times defaultTimeout. A
                    // product beyond int range wraps when cast.
                    this.MillisecondTimeout = (int)(defaultTimeout * (1 + (fileInfo.Length / defaultTransferSize)));
                    // The setter just cleared the flag, and restoring it keeps scaling on for the
                    // next file.
                    useDefaultTimeOut = true;
                }
            }

            return Start(new object[] { file });
        }

        /// <summary>
        /// Sends the specified file to the IP address provided asynchronously.
        /// </summary>
        /// <param name="file">Path to the file to send.</param>
        public void SendAsync(string file)
        {
            if (useDefaultTimeOut)
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(file);

                if (fileInfo.Length > defaultTransferSize)
                {
                    // Same scaling as Send, applied before the asynchronous start.
                    this.MillisecondTimeout = (int)(defaultTimeout * (1 + (fileInfo.Length / defaultTransferSize)));
                    useDefaultTimeOut = true;
                }
            }

            StartAsync(new object[] { file });
        }

        /// <summary>
        /// Sends the specified image to the IP/RDP address provided.
        /// NOTE: Use this send function with the RDP component by
        /// passing in the bitmap file.
        /// </summary>
        /// <param name="img">The Bitmap image to send.</param>
        /// <returns>True if it was successful, FALSE if not.</returns>
        public new object Send(Image img)
        {
            // Images get no timeout scaling.
            return Start(new object[] { img });
        }

        /// <summary>
        /// Synchronously starts the component, passing the specified arguments.
        /// Provides access to the underlying component's method.
        /// </summary>
        /// <param name="parameters">Parameters to pass to the underlying component.</param>
        /// <returns>Whatever the component returns, or NULL if the component is not installed.</returns>
        public object Start(object[] parameters)
        {
            if (NetworkIOComponent != null)
            {
                // Returns whatever the component returns, or null when it is absent.
                return NetworkIOComponent.Start(parameters);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Asynchronously starts the component, passing the specified arguments.
        /// </summary>
        /// <param name="parameters">Parameters to pass to the underlying component.</param>
        public void StartAsync(object[] parameters)
        {
            // Does nothing when the component is absent or not async-capable.
            if (NetworkIOComponent is IComponentAsync)
            {
                ((IComponentAsync)NetworkIOComponent).StartAsync(parameters);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The component is disposed through an IDisposable cast; the wrapper owns nothing
            // else.
            if (NetworkIOComponent != null)
            {
                ((IDisposable)NetworkIOComponent).Dispose();
            }
        }

        #endregion
    }
}
