using System.Collections.Generic;
using System;
using System.IO;

namespace BatchFileTransferComponent
{
    /// <summary>
    /// The controller class for the component, this initialises the appropiate
    /// view (if required) and the appriate (selected at runtime) file transfer class to use
    /// it glues all the bits togethe rand gets them working...
    /// </summary>
    public class BatchFileTransferContoller : Intermec.Components.IComponent, IDisposable
    {
        #region Private Fields

        private const string componentName = "Batch File Transfer";

        #endregion

        /// <summary>
        /// The default constructor for the application component.
        /// Used to initilise the component name, which is used to
        /// find the correct strings and images from the resource file
        /// </summary>
        public BatchFileTransferContoller()
        {
            // The name is set before any view is created, because ResourceHelper looks up every
            // string and image by this name.
            FeaturesDemoComponents.ResourceHelper.ComponentName = componentName;
        }

        #region Private Properties

        private IFileTransferView fileTransferView = null;
        private IFileTransfer fileTransfer = null;

        public IFileTransferView FileTransferView
        {
            get
            {
                return fileTransferView;
            }
            set
            {
                fileTransferView = value;
            }
        }

        public IFileTransfer FileTransfer
        {
            get
            {
                return fileTransfer;
            }
            set
            {
                fileTransfer = value;
            }
        }

        private string sourceDirectory = @"\My Documents";
        public string SourceDirectory
        {
            get
            {
                return sourceDirectory;
            }
            set
            {
                sourceDirectory = value;
            }
        }

        private string destinationDirectory = string.Empty;
        public string DestinationDirectory
        {
            get
            {
                return destinationDirectory;
            }
            set
            {
                destinationDirectory = value;
            }
        }

        /// <summary>
        /// GetFilesToSend upper-cases the full path before matching, so these patterns must be
        /// written in upper case. A lowercase pattern would match nothing.
        /// </summary>
        private string searchPattern = @".*\.JPG$|.*\.BMP$|.*\.TIFF$";
        public string SearchPattern
        {
            get
            {
                return searchPattern;
            }
            set
            {
                searchPattern = value;
            }
        }

        /// <summary>
        /// This value is in seconds: SendFiles builds a TimeSpan of 0 hours, 0 minutes and this
        /// many seconds from it. The default of 5 therefore waits 5 seconds for the transfer lock.
        /// </summary>
        private int connectionTimeout = 5;
        public int ConnectionTimeout
        {
            get
            {
                return connectionTimeout;
            }
            set
            {
                connectionTimeout = value;
            }
        }

        private int transferTimeout = 15000;
        public int TransferTimeout
        {
            get
            {
                return transferTimeout;
            }
            set
            {
                transferTimeout = value;
            }
        }

        private bool overWriteDestinationFiles = true;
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



        #endregion

        #region IComponent Members

        public string ResourceRoot
        {
            get
            {
                return this.Name;
            }
        }

        public string Name
        {
            get
            {
                return componentName;
            }
        }

        /// <summary>
        /// String arguments are assigned by their order among the strings only: the 1st is the
        /// source, the 2nd is the destination, and the 4th is the pattern, while the 3rd is
        /// ignored. The 1st int is the connection timeout and the 2nd int is the transfer timeout,
        /// and further ints are ignored. The last bool given wins. Start blocks until the dialog
        /// closes and always returns null.
        /// </summary>
        public object Start(params object[] parameters)
        {
            if (parameters != null)
            {
                int counter = 0;
                int timeout = 0;
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (parameters[i] is string)
                    {
                        switch (counter)
                        {
                            case 0:
                                SourceDirectory = (string)parameters[i];
                                break;
                            case 1:
                                DestinationDirectory = (string)parameters[i];
                                break;
                            case 3:
                                SearchPattern = (string)parameters[i];
                                break;
                        }
                        counter++;
                    }
                    else if (parameters[i] is int)
                    {
                        if (timeout == 0)
                        {
                            ConnectionTimeout = (int)parameters[i];
                            timeout++;
                        }
                        else if (timeout == 1)
                        {
                            TransferTimeout = (int)parameters[i];
                            timeout++;
                        }
                    }
                    else if (parameters[i] is bool)
                    {
                        OverWriteDestinationFiles = (bool)parameters[i];
                    }
                }
            }

            ShowUI();
            return null;
        }

        public bool Supported
        {
            get
            {
                if (Intermec.Components.HardwareInfo.DeviceType != Intermec.Components.DeviceType.Vista)
                    return true;
                return false;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Initilise any elements we might require and run the component...
        /// </summary>
        private void ShowUI()
        {
        	// A view or transfer object injected beforehand is kept, so callers can replace either
        	// implementation before calling Start.
        	if(null == FileTransferView)
        		FileTransferView = new FileTransferForm();

        	if(null == FileTransfer)
        		FileTransfer = new SmartSystemsFileTransfer();

            // Watch the file transfer object for progress reports...
            FileTransfer.FileFailed += new PassString(FileTransfer_FileFailed);
            FileTransfer.FileStarted += new PassString(FileTransfer_FileStarted);
            FileTransfer.TimedOut += new System.Action(FileTransfer_TimedOut);
            FileTransfer.TransferComplete += new System.Action(FileTransfer_TransferComplete);
            FileTransfer.TransferFailed += new Intermec.Components.Set(FileTransfer_TransferFailed);

            FileTransferView.SendFiles += new Intermec.Components.Set(FileTransferView_SendFiles);
            FileTransferView.RequestConnectionStatusUpdate += new System.Action(FileTransferView_RequestConnectionStatusUpdate);

            // Initilise the GUI with the document path and file list information
            FileTransferView.DocumentLocation = SourceDirectory;
            FileTransferView.RemotePath = DestinationDirectory;
            FileTransferView.FileList = GetFilesToSend().ToArray();
            // Let the user know if they are connected or not...
            FileTransferView.ShowConnectionStatus(FileTransfer.Connected);
            // ShowDialog blocks, so the unsubscribes below run only after the dialog has closed.
            FileTransferView.ShowDialog();

            // Release the view's event handlers
            FileTransferView.RequestConnectionStatusUpdate -= new System.Action(FileTransferView_RequestConnectionStatusUpdate);
            FileTransferView.SendFiles -= new Intermec.Components.Set(FileTransferView_SendFiles);

            // Stop monitoring the transfer as the GUI has exited
            FileTransfer.FileFailed -= new PassString(FileTransfer_FileFailed);
            FileTransfer.FileStarted -= new PassString(FileTransfer_FileStarted);
            FileTransfer.TimedOut -= new System.Action(FileTransfer_TimedOut);
            FileTransfer.TransferComplete -= new System.Action(FileTransfer_TransferComplete);
            FileTransfer.TransferFailed -= new Intermec.Components.Set(FileTransfer_TransferFailed);
        }

        private List<string> GetFilesToSend()
        {
            // Check for files that are of the correct type
            string[] fileList = Directory.GetFiles(SourceDirectory);
            List<string> filesToSend = new List<string>();

            // scan through the filenames to see if we have one the we want to send

            for(int i = 0; i < fileList.Length; i++)
            {
                if(System.Text.RegularExpressions.Regex.IsMatch(fileList[i].ToUpper(), SearchPattern))
                {
                    // We only want to send file names...
                    filesToSend.Add(Path.GetFileName(fileList[i]));
                }
            }

            return filesToSend;
        }
        #endregion

        #region FileTransfer Events

        /// <summary>
        /// Method which gets the files which have been checked by the
        /// user and sends them to the remote location
        /// </summary>
        private void FileTransferView_SendFiles(object value)
        {
            // Check we have an object array...
            if (value is Object[] && ((object[])value).Length == 2 &&
                ((object[])value)[0] is List<string> && ((object[])value)[1] is string)
            {
                // Get the files to send
                List<String> filesToSend = (List<string>)((object[])value)[0];
                String remoteLocation = (string)((object[])value)[1];

                // Check the connection to the remote IP etc..
                if (!FileTransfer.Connected)
                {
                    FileTransferView.ShowConnectionStatus(FileTransfer.Connected);
                    // The form locked itself for the send: free it as a failed transfer does
                    FileTransferView.ShowTransferFailed(null);
                    return;
                }

                // The settings are copied onto the transfer object on every send, so changes made
                // after Start take effect on the next send.
                FileTransfer.ConnectTimeout = ConnectionTimeout;
                FileTransfer.TransferTimeout = TransferTimeout;
                FileTransfer.OverWriteDestinationFiles = OverWriteDestinationFiles;
                // Send the files to their new resting place...
                FileTransfer.SendFiles(filesToSend, remoteLocation);
            }
        }

        /// <summary>
        /// Send information back to display about connectivity
        /// </summary>
        private void FileTransferView_RequestConnectionStatusUpdate()
        {
            // Check to see if we are connected, show this to the user
            FileTransferView.ShowConnectionStatus(FileTransfer.Connected);
        }

        /// <summary>
        /// A failure has occured send a message back to the Fileview and free the GUI up again
        /// </summary>
        void FileTransfer_TransferFailed(object value)
        {
            FileTransferView.ShowTransferFailed(value);
        }

        void FileTransfer_TransferComplete()
        {
            FileTransferView.ShowFileTransferComplete();
        }

        void FileTransfer_TimedOut()
        {
            FileTransferView.ShowTransferTimedOut();
        }

        /// <summary>
        /// Indicate in the file view we have started transferring a file
        /// </summary>
        void FileTransfer_FileStarted(string data)
        {
            FileTransferView.ShowFileTransferring(data);
        }

        /// <summary>
        /// Tell the file view the file transfer failed on that file
        /// </summary>
        void FileTransfer_FileFailed(string data)
        {
            FileTransferView.ShowFileTransferFailed(data);
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            if(null != fileTransferView)
            {
                fileTransferView.Dispose();
                fileTransferView = null;
            }

            // The check reads the property but disposes the field. The two always match because
            // the property only wraps the field.
            if(null != FileTransfer)
            {
                fileTransfer.Dispose();
               fileTransfer = null;
            }
        }

        #endregion
    }

    
}
