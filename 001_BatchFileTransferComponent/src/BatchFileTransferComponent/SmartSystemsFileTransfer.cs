/*
 * Copies a batch of files through the native API wrapper on a background thread, with a one-shot
 * timer that aborts the thread when the batch runs too long. SendFiles returns at once. The thread
 * checks registry and DNS connectivity, connects under a per-process name, copies each file in
 * order, raises progress events and always disconnects at the end. A timer abort carries
 * timeoutIndicator, so the thread reports TimedOut instead of TransferFailed. All transfer events
 * are raised on the transfer thread, not on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using System.Net;
using FeaturesDemoComponents;

namespace BatchFileTransferComponent
{
	/// <summary>
	/// Class for transferring files over a network using Intermec Smart Systems.
	/// </summary>
	public class SmartSystemsFileTransfer : IFileTransfer, IDisposable
	{
		#region Member variables

		/// <summary>
		/// Seconds, passed to Connect.
		/// </summary>
		private int connectTimeout = 5;
		/// <summary>
		/// Milliseconds allowed for the whole batch, counted from thread start.
		/// </summary>
		private int transferTimeout = 15000;
		private Thread transferThread;
		private Timer timeoutTimer;
		/// <summary>
		/// Abort state that tells a timer abort apart from other aborts.
		/// </summary>
		private const string timeoutIndicator = "TimedOut";
		/// <summary>
		/// Default copy mode, changed only through OverWriteDestinationFiles.
		/// </summary>
		private SS_FTM_Mode transferMode = SS_FTM_Mode.MODE_NO_OVERWRITE;

		#endregion

		/// <summary>
		/// Sends a list of files to a destination device (on the same domain).
		/// </summary>
		/// <param name="files">List of files to transfer.</param>
		/// <param name="destination">Destination device.</param>
		public void SendFiles(List<string> files, string destination)
		{
			System.Threading.ThreadStart transferDelegate;
			byte[] key;
			SS_API smartSystemsAPI = null;
			string deviceName;
			string destinationPath;
			SS_Errors connectReturn;
			SS_Errors transferReturn;
			// Every copy targets this fixed device name; the destination argument supplies only
			// the remote folder.
			string hostname = "LOCALHOST";

			// Make sure we have some files to transfer.
			if (files == null || files.Count == 0)
			{
				return;
			}

			// Make sure Smart Systems is installed.
			if (!IQueueInstalled)
			{
				// No return follows this report, so the thread below still starts and runs its own
				// connectivity checks.
				OnTransferFailed(ResourceHelper.GetResourceString("FileTransferForm_MessageBox_SmartSystemsNotInstalled"));
			}

			// The closure shares files, destination and the locals above with the thread, and it
			// rewrites destination in place.
			transferDelegate = delegate()
			{
				// Build an ASCII version of the byte array that is our private key.
				key = System.Text.Encoding.UTF8.GetBytes("YOUR-SMART-SYSTEMS-KEY");

				try
				{
					// Make sure we are on a network and connected.
					if (this.ConnectedToSmartSystems && this.ConnectedToNetwork)
					{
						// Make sure our destination path ends in a "\".
						if (!destination.EndsWith("\\"))
						{
							// Example: "\Data" becomes "\Data\", so the source "\Temp\a.txt" is
							// copied to "\Data\a.txt".
							destination = destination + @"\";
						}

						// The identifier must be unique on a per target host basis.
						deviceName =
						  "FS" +
						  System.Diagnostics.Process.GetCurrentProcess().Id.ToString("x");

						// Example: process id 22270 is 56fe in hex, giving "FS56fe"; the name is
						// capped at 15 characters.
						if (deviceName.Length > 15) deviceName = deviceName.Substring(0, 15);

						// Create an instance of our API wrapper class.
						smartSystemsAPI = new SS_API(deviceName);

						// Initialize the API with the encryption key.
						smartSystemsAPI.Init(key);

						// Connect and have Smart Systems set up come out as "FS[process id in hex]"
						// (example "FS56fe")
						connectReturn = smartSystemsAPI.Connect((uint)this.ConnectTimeout);

						if (connectReturn == SS_Errors.OK)
						{
							// Copy files one by one.
							for (int i = 0; i < files.Count; i++)
							{
								destinationPath = destination + System.IO.Path.GetFileName(files[i]);

								// Call SS_FileCopy
								this.OnFileStarted(files[i]);

								// A fixed 15 is the per-file timeout for the native call;
								// TransferTimeout plays no part in it.
								transferReturn = smartSystemsAPI.FileCopy(
									files[i],
									destinationPath,
									hostname,
									transferMode,
									15);

								// Any code other than OK marks that file as failed, and the loop
								// goes on to the next file.
								if (transferReturn != SS_Errors.OK)
								{
									this.OnFileFailed(files[i]);
								}
								else
								{
									this.OnFileFinished(files[i]);
								}
							}

							// Raised after the loop even when some files failed; a connect failure
							// or timeout skips it.
							this.OnTransferComplete();
						}
						else if (connectReturn == SS_Errors.TimeOut)
						{
							this.OnTimedOut();
						}
						else
						{
							this.OnTransferFailed(ResourceHelper.GetResourceString("FileTransferForm_MessageBox_NotConnectedToSmartSystems"));
						}
					}
					else
					{
						this.OnTransferFailed(ResourceHelper.GetResourceString("FileTransferForm_MessageBox_NotConnectedToSmartSystems"));
					}
				}
				catch (ThreadAbortException ex)
				{
					// The timer aborts with timeoutIndicator and is reported as TimedOut.
					// AbortSend and Dispose abort with no state, so their abort goes to
					// TransferFailed with the exception. The runtime rethrows the abort after this
					// block, but finally still runs.
					if (ex.ExceptionState is string && (string)ex.ExceptionState == timeoutIndicator)
					{
						this.OnTimedOut();
					}
					else
					{
						this.OnTransferFailed(ex);
					}
				}
				catch (Exception ex)
				{
					OnTransferFailed(ex);
				}
				finally
				{
					// Always disconnect.
					if (smartSystemsAPI != null)
					{
						// Runs on success, failure and abort, so a connection made by Connect is
						// always closed. smartSystemsAPI stays null when the checks failed before
						// it was created.
						smartSystemsAPI.Disconnect();

						// Clear out the reference to the smart systems API.
						smartSystemsAPI = null;
					}
				}
			};

			try
			{
				// Start the transfer thread.
				transferThread = new Thread(transferDelegate);
				transferThread.Start();

				if (this.TransferTimeout > 0)
				{
					// A period of Timeout.Infinite makes the timer fire once, TransferTimeout ms
					// after start, with the thread as its state. With the default 15000, the whole
					// batch gets 15 seconds. A zero or negative value starts no timer.
					this.timeoutTimer = new Timer(
						new TimerCallback(this.TimeoutTimerTick),
						this.transferThread,
						this.TransferTimeout,
						Timeout.Infinite);
				}
			}
			catch (Exception ex)
			{
				this.OnTransferFailed(ex);
			}
		}

		/// <summary>
		/// Aborts the current file send.
		/// </summary>
		public void AbortSend()
		{
			// Abort the thread.
			if (this.transferThread != null)
			{
				// Aborts with no state object, so the thread reports TransferFailed, not TimedOut.
				this.transferThread.Abort();
			}

			this.transferThread = null;
		}

		/// <summary>
		/// Returns true if the device is connected to the network.
		/// </summary>
		public bool Connected
		{
			// Both the DNS check and the registry check must pass.
			get { return this.ConnectedToNetwork && this.ConnectedToSmartSystems; }
		}

		/// <summary>
		/// Sets and gets the time in seconds to wait while connecting to a host device.
		/// </summary>
		public int ConnectTimeout
		{
			get { return this.connectTimeout; }
			set { this.connectTimeout = value; }
		}

		/// <summary>
		/// Sets and gets the time in milliseconds to wait while transferring a file to destination device.
		/// </summary>
		public int TransferTimeout
		{
			get { return this.transferTimeout; }
			set { this.transferTimeout = value; }
		}

        /// <summary>
        /// Determines whether to overwrite an existing destination file if it exists.
        /// </summary>
        public bool OverWriteDestinationFiles
        {
            get
            {
                // Maps the flag onto one of the two copy modes.
                return this.transferMode == SS_FTM_Mode.MODE_OVERWRITE;
            }
            set
            {
                if (value)
                {
                    this.transferMode = SS_FTM_Mode.MODE_OVERWRITE;
                }
                else
                {
                    this.transferMode = SS_FTM_Mode.MODE_NO_OVERWRITE;
                }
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

        #region Public properties

        /// <summary>
		/// Returns true if Smart Systems is running on a device and connected to network.
		/// </summary>
		public bool ConnectedToSmartSystems
		{
			get
			{
				RegistryKey iqueueKey = null;
				object serverAddress;
				bool isConnected = false;

				try
				{
					// OpenSubKey returns null when the key is missing; GetValue then throws, and
					// the catch leaves isConnected false.
					iqueueKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Intermec\Iqueue");

					serverAddress = iqueueKey.GetValue("ServerIP");

					iqueueKey.Close();

					// Return true if we have an IP address
					isConnected = serverAddress != null && serverAddress.ToString().Length > 0;
				}
				catch
				{
				}
				finally
				{
					if (iqueueKey != null)
					{
						iqueueKey.Close();
						iqueueKey = null;
					}
				}

				return isConnected;
			}
		}

		/// <summary>
		/// Determines whether or not the device is connected to a network.
		/// </summary>
		public bool ConnectedToNetwork
		{
			get
			{
				bool isConnected = false;
				IPHostEntry addresses;
				string strPage;
				string strLocal;

				try
				{
					// Resolves the device's own host name; a resolve error or an empty address
					// list ends in the catch.
					strPage = Dns.GetHostName();

					addresses = Dns.GetHostEntry(strPage);

					strLocal = (addresses.AddressList[0]).ToString();

					// Is there a valid IP address?
					isConnected = (strLocal != IPAddress.Parse("127.0.0.1").ToString());
				}
				catch
				{
					isConnected = false;
				}

				return isConnected;
			}
		}

		/// <summary>
		/// Determines whether or not Intermec Smart Systems is installed.
		/// </summary>
		public bool IQueueInstalled
		{
			get
			{
				RegistryKey iqueueKey = null;

				try
				{
					 // The key's presence is the only test, and the finally still closes it after
					 // the return.
					 iqueueKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Intermec\Iqueue");

					 if (iqueueKey != null)
					 {
						 return true;
					 }

					 return false;
				}
				catch
				{
				}
				finally
				{
					if (iqueueKey != null)
					{
						iqueueKey.Close();
						iqueueKey = null;
					}
				}

				return false;
			}
		}

        #endregion

        #region Event helpers
        
        /// <summary>
		/// Calls TransferComplete if needed.
		/// </summary>
		protected void OnTransferComplete()
		{
			if (this.TransferComplete != null)
			{
				this.TransferComplete();
			}
		}

		/// <summary>
		/// Calls TransferFailed if needed.
		/// </summary>
		/// <param name="why">A message describing the reason that the transfer failed.</param>
		protected void OnTransferFailed(object why)
		{
			// Called with either a resource message or a caught exception, which is why the
			// parameter is an object.
			if (this.TransferFailed != null)
			{
				this.TransferFailed(why);
			}
		}

		/// <summary>
		/// Calls FileStarted if needed.
		/// </summary>
		/// <param name="file">The name of the file that started to transfer.</param>
		protected void OnFileStarted(string file)
		{
			if (this.FileStarted != null)
			{
				this.FileStarted(file);
			}
		}

		/// <summary>
		/// Calls FileFailed if needed.
		/// </summary>
		/// <param name="file">The name of the file that failed to transfer.</param>
		protected void OnFileFailed(string file)
		{
			if (this.FileFailed != null)
			{
				this.FileFailed(file);
			}
		}

		/// <summary>
		/// Calls FileFinished if needed.
		/// </summary>
		/// <param name="file">The name of the file that successfully transferred.</param>
		protected void OnFileFinished(string file)
		{
			if (this.FileFinished != null)
			{
				this.FileFinished(file);
			}
		}

		/// <summary>
		/// Calls TimedOut if needed.
		/// </summary>
		protected void OnTimedOut()
		{
			if (this.TimedOut != null)
			{
				this.TimedOut();
			}
		}

		/// <summary>
		/// Tick handler for timeout support on abort.
		/// </summary>
		/// <param name="state">State object passed by timeout monitor.</param>
		protected void TimeoutTimerTick(object state)
		{
			// We expect to get a reference to the transfer thread with our timer and we disabled
			// the system timer (infinite) that actually loops through this function, so don't
			// check that we are timing out just go directly to abort the transfer thread.
			
			// Make sure we got the thread.
			if (state != null && state is Thread)
			{
				((Thread)state).Abort(timeoutIndicator);
			}
		}

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Handlers are removed before the abort, so the aborted thread's failure report
            // reaches no subscriber.
            TransferComplete = null;
            TimedOut = null;
            TransferFailed = null;
            FileStarted = null;
            FileFailed = null;
            FileFinished = null;

            if (transferThread != null)
            {
                this.transferThread.Abort();
                this.transferThread = null;
            }

            if (timeoutTimer != null)
            {
                // Disposing stops a timer that has not fired yet.
                timeoutTimer.Dispose();
                timeoutTimer = null;
            }
        }
		#endregion
    }
}
