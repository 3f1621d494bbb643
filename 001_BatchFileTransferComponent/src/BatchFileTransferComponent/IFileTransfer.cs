using System;
using System.Collections.Generic;
using Intermec.Components;

namespace BatchFileTransferComponent
{
    /// <summary>
    /// Events may be raised from worker threads, so views must marshal them to their UI thread.
    /// </summary>
    public interface IFileTransfer : IDisposable
    {
        /// <summary>
        /// Send files to the destination specified...
        /// </summary>
        void SendFiles(List<string> files, string destination);

        /// <summary>
        /// Indicate if we are connected...
        /// If this is true, then go ahead with the SendFiles method, otherwise
        /// you are wasting your time...
        /// </summary>
        bool Connected
        {
            // Implementations may test this again during SendFiles, because the connection can
            // drop between the check and the send.
            get;
        }

        /// <summary>
        /// Timeout used when connecting to the destination
        /// </summary>
        int ConnectTimeout
        {
            get;
            set;
        }

        /// <summary>
        /// Timeout used when transferring the files
        /// </summary>
        int TransferTimeout
        {
            get;
            set;
        }

        /// <summary>
        /// Abort a file transfer...which is aready inprogress
        /// </summary>
        void AbortSend();

        // Value indicating if we should overwrite destination files with the same name
        bool OverWriteDestinationFiles
        {
            get;
            set;
        }

        /// <summary>
        /// An event that indicate the transfer completed successfully...
        /// </summary>
        event System.Action TransferComplete;
        /// <summary>
        /// An event that indicated the transfer timedout in the destination phase...
        /// </summary>
        event System.Action TimedOut;
        /// <summary>
        /// An event that returns the transfer objects details back back about what happened
        /// </summary>
        event Set TransferFailed;
        
        // Raised when a file starts transferring
        event PassString FileStarted;
        // Raised when a file fails to transfer
        event PassString FileFailed;
        // Raised when a file has been transferred
        event PassString FileFinished;
    }
}
