using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FeaturesDemoComponents;
using System.IO;
using Intermec.Components.UI;

namespace BatchFileTransferComponent
{
    public partial class FileTransferForm : Form, IFileTransferView
    {
        #region Private Fields

        private string filePath;
        private string sendToLocation;
        private bool transferInProgress;
        private bool connected;
        private System.Windows.Forms.Timer clock;

        #endregion

        /// <summary>
        /// The constructor calls InitilizeControls straight after InitializeComponent because it
        /// styles the designer-created buttons and label, and those are still null until
        /// InitializeComponent has run.
        /// </summary>
        public FileTransferForm()
        {
            InitializeComponent();
            // initilize the input panel
            InitilizeControls();

            // RemotePath is set to an empty string and the setter then appends a backslash, so the
            // field is never null. It also means IsNullOrEmpty(RemotePath) is false from the
            // start.
            RemotePath = string.Empty;
            // Wire up events
            Load += new EventHandler(FileTransferForm_Load); // on load
            Resize += new EventHandler(FileTransferForm_Resize);
            Closing += new System.ComponentModel.CancelEventHandler(FileTransferForm_Closing);

        }

        #region IFileTransferView Members
        /// <summary>
        /// On get, this returns only the ticked items as full paths under DocumentLocation. On set,
        /// it takes full paths but keeps only the file names, so DocumentLocation must name the
        /// folder those files came from. A null value leaves the list empty.
        /// </summary>
        public string[] FileList
        {
            get
            {
                List<string> files = new List<string>();
                // Check each item, then add if checked, add the path back before
                // returning
                for(int i = 0; i < listViewFiles.Items.Count; i++)
                {
                    if(listViewFiles.Items[i].Checked)
                        files.Add(Path.Combine(filePath, listViewFiles.Items[i].Text));
                }

                return files.ToArray();
            }
            set
            {
                // clear the list view
                listViewFiles.Items.Clear();
                // check we have some files to put in the list
                if(null != value)
                {
                    for(int i = 0; i < value.Length; i++)
                    {
                        listViewFiles.Items.Add(new ListViewItem(Path.GetFileName(value[i])));
                    }
                }
            }
        }

        public string DocumentLocation
        {
            get
            {
                return filePath;
            }
            set
            {
                // We need to append a '\' to ensure new paths created from the combination
                // of this value and and file name values are correctly formatted
                filePath = value;
                // A null DocumentLocation would throw here. A trailing backslash is added only
                // when it is missing, so "\My Documents" becomes "\My Documents\" and "\My
                // Documents\" stays as it is.
                if (!filePath.EndsWith("\\"))
                {
                    filePath = filePath + "\\";
                }
            }
        }
        
        public void ShowFileTransferring(string fileName)
        {
            ThreadSafeUpdateStatusText(ResourceHelper.GetResourceString("FileTransferForm_StatusMessage_SendingFile") + " " + Path.GetFileName(fileName));
        }

        public void ShowFileTransferFailed(string fileName)
        {
            ThreadSafeUpdateStatusText(ResourceHelper.GetResourceString("FileTransferForm_StatusMessage_FailedSendingFile") + " " + Path.GetFileName(fileName));
        }

        public void ShowFileTransferComplete()
        {
            ThreadSafeUpdateStatusText(ResourceHelper.GetResourceString("FileTransferForm_StatusMessage_FinishedSending"));
            RestoreStandardDisplay();
        }

        /// <summary>
        /// Only an IOException or a string produces a message box. For any other reason, including
        /// null, the failure is silent and only the controls are re-enabled.
        /// </summary>
        public void ShowTransferFailed(object reason)
        {
            if(reason is IOException)
                MessageBox.Show(ResourceHelper.GetResourceString("FileTransferForm_MessageBox_FileTransferFailed"), ResourceHelper.GetResourceString("FileTransferForm_MessageBox_ErrorCaption")); 
            else if(reason is string)
                MessageBox.Show((string)reason, ResourceHelper.GetResourceString("FileTransferForm_MessageBox_ErrorCaption"));
            RestoreStandardDisplay();
        }

        public void ShowTransferTimedOut()
        {
            RestoreStandardDisplay();
            // We should now generate a message box for the user/test team to
            // indicate a time out has occurred
            MessageBox.Show(ResourceHelper.GetResourceString("FileTransferForm_StatusMessage_Timeout"), ResourceHelper.GetResourceString("FileTransferForm_MessageBox_ErrorCaption"));
        }

        public void ShowConnectionStatus(bool status)
        {
            if(status)
                ThreadSafeUpdateStatusText(ResourceHelper.GetResourceString("FileTransferForm_StatusMessage_Ready"));
            else
                ThreadSafeUpdateStatusText(ResourceHelper.GetResourceString("FileTransferForm_StatusMessage_NotConnected"));

            // The status is stored after the label is updated. The next EnableSendButton call uses
            // this stored value, but this method does not re-evaluate the Send button itself.
            connected = status;
        }

        public string RemotePath
        {
            get
            {
                return sendToLocation;
            }
            set
            {
                // We need to append a '\' to ensure new paths created from the combination
                // of this value and and file name values are correctly formatted
                sendToLocation = value;
                // As with DocumentLocation, a null value throws. An empty value becomes a single
                // backslash.
                if(!sendToLocation.EndsWith("\\"))
                    sendToLocation = sendToLocation + "\\";
            }
        }

        public event Intermec.Components.Set SendFiles;
        public event System.Action RequestConnectionStatusUpdate;



        #endregion

        private void FileTransferForm_Load(object sender, EventArgs e)
        {
            // On form load, set the Send button state to that
            // appropriae to the city being on the network etc.
            buttonSend.Enabled = EnableSendButton();
            // Load computes the Send state before asking for a fresh connection status, so this
            // first evaluation uses whatever status the controller pushed before ShowDialog.
            RequestConnectionStatus();
        }


        private void CheckAllFiles(bool check)
        {
            for(int i = 0; i < listViewFiles.Items.Count; i++)
                listViewFiles.Items[i].Checked = check;

            buttonSend.Enabled = EnableSendButton();
        }

        private List<string> GetSelectedFiles()
        {
            List<string> files = new List<string>();
            // Check each item, then add if checked, add the path back before
            // returning
            for(int i = 0; i < listViewFiles.Items.Count; i++)
            {
                if(listViewFiles.Items[i].Checked)
                    files.Add(Path.Combine(filePath,listViewFiles.Items[i].Text));
            }
            return files;
        }

        #region Delegates

        public delegate void UpdateStatusTextDelegate(string text);

        #endregion

        /// <summary>
        /// Called from worker threads that report transfer progress. BeginInvoke posts the update
        /// without blocking the caller, so several updates can queue and are applied in order on
        /// the UI thread.
        /// </summary>
        private void ThreadSafeUpdateStatusText(string text)
        {
            if(this.InvokeRequired)
            {
                BeginInvoke(new UpdateStatusTextDelegate(ThreadSafeUpdateStatusText), new object[] { text });
                return;
            }

            labelSendStatus.Text = text;
            labelSendStatus.Refresh();
        }


        #region Events

        /// <summary>
        /// This uses a blocking Invoke rather than BeginInvoke, so transferInProgress is cleared
        /// before the caller continues. The caller stays blocked until the UI thread has run it.
        /// </summary>
        private void RestoreStandardDisplay()
        {
            if(this.InvokeRequired)
            {
                Invoke(new System.Action(RestoreStandardDisplay));
                return;
            }

            transferInProgress = false;
            // The connectivity timer is restarted here because buttonSend_Click stopped it for the
            // length of the transfer.
            clock.Enabled = true;
            buttonSelectAll.Enabled = true;
            buttonSelectNone.Enabled = true;
            buttonSend.Enabled = EnableSendButton();
            listViewFiles.Enabled = true;
            Cursor.Current = Cursors.Default;
        }

        void FileTransferForm_Resize(object sender, EventArgs e)
        {
            // Check we are initilised...
            if(null != columnHeaderFiles)
            {
                // The column is 225 wide below a form width of 305 and 305 wide otherwise, so the
                // two branches cover every width.
                if (this.Width < 305)
                {
                    // Decrease the size of the column
                    columnHeaderFiles.Width = 225;
                }
                else if(this.Width >= 305)
                {
                    // Increase the width to the maximum size
                    columnHeaderFiles.Width = 305;
                }
            }
        }

        #endregion

        #region Private Methods

        private void RequestConnectionStatus()
        {
            if(null != RequestConnectionStatusUpdate)
                RequestConnectionStatusUpdate();
        }


        void FileTransferForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // We can't close the form/exit the app if a send is in progress
            e.Cancel = transferInProgress;
            if(!e.Cancel)
                clock.Enabled = false;
        }

        /// <summary>
        /// Any interface specific things we want to set up and/or position on the GUI 
        /// etc...
        /// </summary>
        private void InitilizeControls()
        {
            this.BackColor = Intermec.Components.UI.Default.BackColor;
            this.ForeColor = Intermec.Components.UI.Default.ForeColor;

            buttonSelectAll.BackColor = this.BackColor;
            buttonSelectNone.BackColor = this.BackColor;
            buttonSend.BackColor = this.BackColor;

            labelSendStatus.BackColor = this.BackColor;
            labelSendStatus.ForeColor = this.ForeColor;

            buttonSelectAll.Button_Up = ResourceHelper.GetResourceImage("Button_normal_42x42");
            buttonSelectAll.Button_Down = ResourceHelper.GetResourceImage("Button_selected_42x42");
            buttonSelectAll.IconImage = ResourceHelper.GetResourceImage("select_all_normal");
            buttonSelectAll.PressedIconImage = ResourceHelper.GetResourceImage("select_all_selected");
            buttonSelectAll.DisabledIconImage = ResourceHelper.GetResourceImage("select_all_greyed");


            buttonSelectNone.Button_Up = ResourceHelper.GetResourceImage("Button_normal_42x42");
            buttonSelectNone.Button_Down = ResourceHelper.GetResourceImage("Button_selected_42x42");
            buttonSelectNone.IconImage = ResourceHelper.GetResourceImage("unselect_all_normal");
            buttonSelectNone.PressedIconImage = ResourceHelper.GetResourceImage("unselect_all_selected");
            buttonSelectNone.DisabledIconImage = ResourceHelper.GetResourceImage("unselect_all_greyed");

            buttonSend.Button_Up = ResourceHelper.GetResourceImage("Button_normal_42x42");
            buttonSend.Button_Down = ResourceHelper.GetResourceImage("Button_selected_42x42");
            buttonSend.IconImage = ResourceHelper.GetResourceImage("save_files_normal");
            buttonSend.PressedIconImage = ResourceHelper.GetResourceImage("save_files_selected");
            buttonSend.DisabledIconImage = ResourceHelper.GetResourceImage("save_files_greyed");



            // No reason to try and send anything at this point
            buttonSend.Enabled = false;
            // Initilise column header name
            columnHeaderFiles.Text = ResourceHelper.GetResourceString("FileTransferForm_ListBox_Header");

            // Set the form text
            this.Text = ResourceHelper.GetResourceString("FileTransferForm_Title");

            // The timer starts before the form is shown, so ticks can arrive at any time. A tick
            // during a transfer is ignored, and the timer is disabled while sending anyway.
            clock = new System.Windows.Forms.Timer();
            clock.Tick += new System.EventHandler(clock_Tick);
            // Perform a check for connectivity every 5 seconds when,
            // the timer is enabled
            clock.Interval = 5000;
            clock.Enabled = true;


            // Get the current connection status - asyncronous
            RequestConnectionStatus();
        }

        /// <summary>
        /// Do we want to enable the 'Send' button - which is a combination of if
        /// there is points in the list box to send and we are connected to the network
        /// </summary>
        private bool EnableSendButton()
        {
            // This builds the whole selected-file list on every call, so its cost grows with the
            // number of list items.
            return connected && ! string.IsNullOrEmpty(RemotePath) && GetSelectedFiles().Count > 0;
        }

        #region Event Handlers

        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            CheckAllFiles(true);
        }

        private void buttonSelectNone_Click(object sender, EventArgs e)
        {
            CheckAllFiles(false);
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            List<string> filesToSend = GetSelectedFiles();
            if(null != filesToSend)
            {
                // Check we have a call back.  If not, the send is useless so we
                // might as well not send it...
                if (filesToSend.Count > 0 && null != SendFiles)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // Disable the time while we are waiting for the file transfer object
                    // to execute, this is the send - check them and register them
                    clock.Enabled = false;
    
                    // We need to lock out the back of the application until the
                    // transfer has completed.
                    transferInProgress = true;
                    // The payload is a two-element array of the file list followed by the remote
                    // path. FileTransferView_SendFiles rejects any other shape, and in that case
                    // the form stays locked because transferInProgress is never cleared.
                    SendFiles(new object[] { filesToSend, sendToLocation });
                }
            }
        }


        /// <summary>
        /// Event raised as the result of the clock timer 
        /// </summary>
        void clock_Tick(object sender, EventArgs e)
        {
            // No point in checking for connectivity during a transfer
            if(!transferInProgress)
            {
                // Get the current connection status - asyncronous
                RequestConnectionStatus();
            }
        }

        /// <summary>
        /// Enable the send button when the list view item is checked
        /// </summary>
        void listViewFiles_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // The new value is the result of the check click, which is applied after this event
            bool newState = e.NewValue == CheckState.Checked;
            // We need to check to see if we have checked a control before we have unwticked it
            for(int i = 0; !newState && i < listViewFiles.Items.Count; i++)
            {
                if(listViewFiles.Items[i].Checked && i != e.Index)
                {
                    newState = true;
                }
            }
            buttonSend.Enabled = !connected || string.IsNullOrEmpty(RemotePath) ? false : newState;
        }



        #endregion


        #endregion

        #region IDisposable Members

        /// <summary>
        /// This hides Form.Dispose rather than overriding it, so the button images are released
        /// only when it is called through a FileTransferForm reference.
        /// </summary>
        public new void Dispose()
        {
            // Get rid of the images used for the controls
            buttonSelectAll.DisposeOfImages();
            buttonSelectNone.DisposeOfImages();
            buttonSend.DisposeOfImages();
            clock.Dispose();
            // Clean away the non image resources for the form as well
            base.Dispose();
        }

        #endregion
    

        #region IModal Members

        DialogResult Intermec.Components.IModal.ShowDialog()
        {
            clock.Enabled = true;
            return base.ShowDialog();
        }

        #endregion
    }
}
