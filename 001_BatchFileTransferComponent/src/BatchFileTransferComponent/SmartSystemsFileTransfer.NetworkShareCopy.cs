using System;
using System.Collections.Generic;
using System.Threading;
using Intermec.Components.Shared;
using Intermec.Components;
using Intermec.Components.IO;

namespace BatchFileTransferComponent
{
    #region SmartSystemsFileTransfer

    public partial class SmartSystemsFileTransfer : IFileTransfer
    {
        #region IFileTransfer Events

        public event System.Action TransferComplete;
        public event System.Action TimedOut;
        // This ectualy returns an exception object, so is typed as an object here...
        public event Set TransferFailed;
        public event PassString FileStarted;
        public event PassString FileFailed;
        public event PassString FileFinished;

        #endregion

        #region IFileTransfer Members

        public void SendFiles(List<string> files, string destination)
        {
            // If we haven't connected up the destination, then we need to
            // abort the operation
            if (!Connected)
            {
                if(null != TransferFailed)
                    TransferFailed(null);
                return;
            }
            FileStreamInformation fileWriter = new FileStreamInformation();
            fileWriter.Files = files;
            // The target should be a UNC to the servers location so we can transfer the documents to it
            fileWriter.Destination = destination;
            fileWriter.OverWriteExisting = overWriteDestinationFiles;

            // Just in cae 
            aborted = false;

            // Wait for the transfer lock, with a limit of the connect timeout
            Mutex mutex = new Mutex(false, "V");
            // The named mutex serialises transfers for everyone who opens the same name. The wait
            // is limited to connectTimeout seconds, and a negative value throws.
            if (mutex.WaitOne(new TimeSpan(0, 0, connectTimeout), false))
            {
                // See if we are still connected
                if (Connected == false)
                {
                    // Stop this transfer ere it ever starts
                    mutex.ReleaseMutex();
                    mutex.Close();
                    return;
                }
                else
                {
                    // Go for it!
                    SendFile(fileWriter);
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }
            else
            {
                // We've failed to connect, so bag it, free up the handle and execute
                // the event handlers if it has an event attached, indicating
                // we have timed out.
                if (null != TimedOut)
                {
                    TimedOut();
                }
                // Now free ourselves of the mutex...
                mutex.Close();
            }

        }

        /// <summary>
        /// This is read on every timer tick and on every send, so it must return quickly.
        /// </summary>
        public bool Connected
        {
            get
            {
                return FeaturesDemoComponents.Network.Connected;
            }
        }

        public int ConnectTimeout
        {
            get
            {
                return connectTimeout;
            }
            set
            {
                connectTimeout = value;
            }
        }

        public int TransferTimeout
        {
            get
            {
                return writeTimeout;
            }
            set
            {
                writeTimeout = value;
            }
        }

        public bool OverWriteDestinationFiles
        {
            get
            {
                return overWriteDestinationFiles;
            }
            set
            {
                overWriteDestinationFiles = value;
            }
        }

        public void AbortSend()
        {
            aborted = true;
        }


        #endregion

        #region IDisposable Members

        /// <summary>
        /// Tidy up the mess we've left behind us in the app
        /// </summary>
        /// <remarks>
        /// Call this to dispose of stuff this component is keeping hold of
        /// that we don't need anymore
        /// </remarks>
        public void Dispose()
        {
        }

        #endregion
    }

    #endregion
}
