using System;
using Intermec.Components;

namespace BatchFileTransferComponent
{
    /// <summary>
    /// The calls any UI needs to offer to the controller
    /// </summary>
    public interface IFileTransferView : IModal, IDisposable
    {
        /// <summary>
        /// Get/Set the list of files the user wants to send, and that are
        /// available for the user to select
        /// </summary>
        /// <remarks>
        /// The set sets the list of files availavble 
        /// for the user to select
        /// 
        /// The get returns the list of the files that the user
        /// wants to send to the remote target
        /// </remarks>
        string[] FileList
        {
            // The getter and setter carry different data: the setter supplies the files available,
            // while the getter returns only the files chosen, as full paths.
            get;
            set;
        }

        /// <summary>
        /// The location of the data the user wants to send to the
        /// remote target, e.g. archived images, apps, data etc.
        /// </summary>
        string DocumentLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Tell the user about the connection status
        /// </summary>
        void ShowConnectionStatus(bool status);

        /// <summary>
        /// Indicate the file is being transferred
        /// </summary>
        void ShowFileTransferring(String fileName);

        /// <summary>
        /// Indciate the file transfer has failed
        /// </summary>
        void ShowFileTransferFailed(String fileName);

        /// <summary>
        /// Indicate the fiel transfer has completed
        /// </summary>
        void ShowFileTransferComplete();

        /// <summary>
        /// This method is used to signal the GUI thread that the send has failed
        /// </summary>
        void ShowTransferFailed(object reason);

        /// <summary>
        /// This method is used to signal the GUI thread that the send has timed out
        /// </summary>
        void ShowTransferTimedOut();

        /// <summary>
        /// Holding place for the simple path for the remote connection
        /// </summary>
        string RemotePath
        {
            // Implementations here end the stored value with a backslash so it can be joined
            // directly with file names.
            get;
            set;
        }

        /// <summary>
        /// Event raised when the user wants to send the files they have selected
        /// </summary>
        event Intermec.Components.Set SendFiles;

        /// <summary>
        /// Event which indicates that a connection needs to be checked
        /// and the GUI with it needs to be updated
        /// </summary>
        event System.Action RequestConnectionStatusUpdate;
    }
}
