/*
 * Sends a batch of files to one host through the NetworkIO wrapper, starting every send
 * asynchronously and turning the wrapper's state changes into per-file and whole-batch events.
 * SendFiles sets up the lazily created wrapper, sets the sending counter to the file count and
 * resets failCount. networkIO_StateChange then decrements sending on each Finished state and
 * raises TransferComplete or TransferFailed once it reaches zero. Sends that throw when started
 * are counted in SendFiles itself, and HostIP must hold a parseable address before SendFiles runs.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace BatchFileTransferComponent
{
	/// <summary>
	/// Class for transferring files over a network using the Intermec
	/// NetworkIO component.
	/// </summary>
	public class NetworkFileTransfer : IFileTransfer, IDisposable
	{
        #region Private Members

        private string hostIP = String.Empty;
        private int timeout = 10000;
        private string currentFile = String.Empty;

        #endregion

        #region Public Properties

        /// <summary>
        /// Creates the wrapper on first access and subscribes to its StateChange only then, so all
        /// callers share one instance and one handler.
        /// </summary>
        public Intermec.Components.Shared.NetworkIO NetIO
        {
            get 
            {
                if (networkIO == null)
                {
                    networkIO = new Intermec.Components.Shared.NetworkIO();

                    networkIO.StateChange += new Intermec.Components.AsyncStateChange(networkIO_StateChange);
                }

                return networkIO;
            }
        }

        /// <summary>
        /// Example with three files where one throws in SendFiles: sending drops from 3 to 2 there,
        /// two Finished states take it to 0, and because failCount is 1 TransferFailed is raised
        /// instead of TransferComplete. File events carry currentFile, the name SendFiles set last.
        /// </summary>
        void networkIO_StateChange(Intermec.Components.AsyncState state)
        {
            if (state.BasicState == Intermec.Components.BasicState.Started
                && FileStarted != null)
            {
                FileStarted(this.currentFile);
            }
            else if (state.BasicState == Intermec.Components.BasicState.Finished)
            {
                sending--;

                // A Finished state whose Details is an Exception counts as a failed file; any
                // other Details counts as success.
                if (state.Details is Exception)
                {
                    failCount++;

                    if (FileFailed != null)
                    {
                        FileFailed(this.currentFile);
                    }
                }
                else if (FileFinished != null)
                {
                    FileFinished(this.currentFile);
                }

                // Batch events fire only when the last outstanding send finishes, and only if a
                // handler for that outcome is attached.
                if (sending == 0 && TransferComplete != null && failCount == 0)
                {
                    TransferComplete();
                }
                else if (sending == 0 && TransferFailed != null && failCount > 0)
                {
                    TransferFailed(this.currentFile);
                }
            }
        }

        private Intermec.Components.Shared.NetworkIO networkIO = null;

        /// <summary>
        /// Sends still outstanding, set to the file count by SendFiles and decremented on each
        /// Finished state or failed start.
        /// </summary>
        private int sending = 0;

        private int failCount = 0;
	
        #endregion

        #region IFileTransfer Members

        /// <summary>
		/// The IP address of the host/server to send files to.
		/// </summary>
		public string HostIP
		{
			get { return this.hostIP; }
			set { this.hostIP = value; }
		}

		/// <summary>
		/// Sends a list of files to a destination device (on the specified local or hosted domain).
		/// </summary>
		/// <param name="files">List with full path names to the files that are to be sent.</param>
		/// <param name="destination">The destination devices on the local/hosted domain.</param>
		public void SendFiles(List<string> files, string destination)
		{
			if (files != null)
			{
				// IPAddress.Parse throws for an empty or malformed HostIP, and the default is
				// empty; nothing here catches that exception.
				this.NetIO.IP_Address = IPAddress.Parse(this.HostIP);
				// Assigning MillisecondTimeout also turns off the wrapper's size-based timeout
				// scaling, so every file uses this value.
				this.NetIO.MillisecondTimeout = this.timeout;

                this.failCount = 0;
                sending = files.Count;

				for (int i = 0; i < files.Count; i++)
				{
                    try
                    {
                        this.currentFile = System.IO.Path.GetFileName(files[i]);

                        this.NetIO.SendAsync(files[i]);
                    }
                    catch
                    {
                        // A send that throws never produces a Finished state, so it is counted and
                        // removed from the outstanding total here.
                        this.failCount++;

                        this.sending--;
                    }
				}

                // Reports failure with a null name when every file failed to start. An empty list
                // also passes this test, since 0 equals 0.
                if (this.failCount == files.Count && this.TransferFailed != null)
                {
                    TransferFailed(null);
                }
			}
		}

        /// <summary>
        /// Aborts the current file send.
        /// </summary>
        public void AbortSend()
        {
            this.NetIO.Dispose();
        }

		/// <summary>
		/// Gets whether or not the device is connected to the specified host.  False if not.
		/// </summary>
		public bool Connected
		{
			get { return FeaturesDemoComponents.NetworkTools.Ping(this.HostIP); }
		}

		/// <summary>
		/// The length of time in milliseconds to wait for a device to connect; time out after this interval.
		/// </summary>
		public int ConnectTimeout
		{
			// ConnectTimeout and TransferTimeout share the timeout field, so setting either
			// changes both.
			get { return this.timeout; }
			set { this.timeout = value; }
		}

		/// <summary>
		/// The length of time in milliseconds to wait for a file to be transferred before timing out.
		/// </summary>
		public int TransferTimeout
		{
			get { return this.timeout; }
			set { this.timeout = value; }
		}

        /// <summary>
        /// Determines whether to overwrite an existing destination file if it exists.
        /// This option is always true when using the NetworkIO transfer component.
        /// </summary>
        public bool OverWriteDestinationFiles
        {
            get
            {
                return true;
            }
            // The value is ignored and the getter always reports true.
            set
            {
                // No-op
            }
        }

		/// <summary>
		/// Called when processing has completed.  Guaranteed to be called even when TransferFailed has been called.
		/// </summary>
        public event Action TransferComplete;

		/// <summary>
		/// Called when the transfer session times out.
		/// </summary>
        public event Action TimedOut;

        /// <summary>
        /// Called when an exception has occurred.
        /// </summary>
        public event Intermec.Components.Set TransferFailed;

        /// <summary>
        /// Called when a file has started transferring.
        /// </summary>
        public event PassString FileStarted;

        /// <summary>
        /// Called when a file failed to transfer.  The file name is passed.
        /// </summary>
        public event PassString FileFailed;

        /// <summary>
        /// Called when a file has successfully transferred.  The file name is passed.
        /// </summary>
        public event PassString FileFinished;
        
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (networkIO != null)
            {
                networkIO.Dispose();
            }
        }

        #endregion
    }
}
