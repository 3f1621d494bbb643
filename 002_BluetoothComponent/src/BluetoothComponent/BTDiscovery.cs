/*
 * Shows a modal list of Bluetooth devices and passes discovery and pairing work to event
 * subscribers. Loading the form, or clicking Discover, clears the list and raises SearchDevices.
 * Subscribers can then call PreventUserAction, set Devices, and call UpdateDeviceList and
 * AllowUserAction from any thread; each of these three methods moves itself onto the UI thread.
 * Clicking Select raises RequestedPairing with this form, and the subscriber reads Device to get
 * the selected entry. A true result closes the dialog with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using Intermec.Components;
using Intermec.Components.UI;
using FeaturesDemoComponents;

namespace BluetoothComponent
{
    public class BTDiscovery : Form, IBTDiscoveryForm, IModal, ICanRequestPairing, IDisposable
    {
        private System.ComponentModel.IContainer components;

        private MainMenu mainMenu1;
        private Intermec.Components.UI.ImageButton imageButtonDiscover;
        private Intermec.Components.UI.ImageButton imageButtonSelect;
        private MenuItem menuItemOptions;
        private MenuItem menuItemExit;
        private ListBox lstDevices;

        /// <summary>
        /// Holds the array reference last passed to the Devices setter, without copying it; only
        /// UpdateDeviceList reads it.
        /// </summary>
        private string[] devices;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.imageButtonDiscover = new Intermec.Components.UI.ImageButton();
            this.imageButtonSelect = new Intermec.Components.UI.ImageButton();
            this.lstDevices = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOptions);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.MenuItems.Add(this.menuItemExit);
            this.menuItemOptions.Text = "Options";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "Exit Bluetooth Discovery";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // imageButtonDiscover
            // 
            this.imageButtonDiscover.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.imageButtonDiscover.Location = new System.Drawing.Point(4, 223);
            this.imageButtonDiscover.Name = "imageButtonDiscover";
            this.imageButtonDiscover.PressedDown = false;
            this.imageButtonDiscover.Size = new System.Drawing.Size(42, 42);
            this.imageButtonDiscover.TabIndex = 2;
            this.imageButtonDiscover.Click += new System.EventHandler(this.imageButtonDiscover_Click);
            // 
            // imageButtonSelect
            // 
            this.imageButtonSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.imageButtonSelect.Location = new System.Drawing.Point(195, 223);
            this.imageButtonSelect.Name = "imageButtonSelect";
            this.imageButtonSelect.PressedDown = false;
            this.imageButtonSelect.Size = new System.Drawing.Size(42, 42);
            this.imageButtonSelect.TabIndex = 3;
            this.imageButtonSelect.Click += new System.EventHandler(this.imageButtonSelect_Click);
            // 
            // lstDevices
            // 
            this.lstDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstDevices.Location = new System.Drawing.Point(4, 4);
            this.lstDevices.Name = "lstDevices";
            this.lstDevices.Size = new System.Drawing.Size(233, 212);
            this.lstDevices.TabIndex = 4;
            // 
            // BTDiscovery
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.lstDevices);
            this.Controls.Add(this.imageButtonSelect);
            this.Controls.Add(this.imageButtonDiscover);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "BTDiscovery";
            this.Text = "Bluetooth Discovery";
            this.Load += new System.EventHandler(this.BTDiscovery_Load);
            this.ResumeLayout(false);

        }
        #endregion
        
        /// <summary>
        /// InitializeControls sets properties on controls that InitializeComponent creates, so it
        /// must run second.
        /// </summary>
        public BTDiscovery()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            InitializeControls();
        }

        #region IBTDiscoveryForm

        /// <summary>
        /// Raised with this form as sender on load and on every Discover click, after the list has
        /// been cleared.
        /// </summary>
        public event EventHandler SearchDevices;

        public string[] Devices
        {
            set
            {
                devices = value;
            }
        }

        /// <summary>
        /// Devices must be set before the first call, because the method reads devices.Length. An
        /// empty array leaves the list blank.
        /// </summary>
        public void UpdateDeviceList()
        {
            // Ensure this is in proper thread
            if (InvokeRequired)
            {
                // Invoke blocks until the UI thread has finished the call, then this off-thread
                // call returns.
                Invoke(new ThreadStart(UpdateDeviceList));
                return;
            }

            lstDevices.Items.Clear();
            if (devices.Length > 0)
            {
                // BeginUpdate and EndUpdate stop the list from redrawing after each added item.
                lstDevices.BeginUpdate();
                foreach (string device in devices)
                {
                    lstDevices.Items.Add(device);
                }
                lstDevices.EndUpdate();
            }
        }

        /// <summary>
        /// Disables both buttons so that no second search or pairing can start until
        /// AllowUserAction re-enables them.
        /// </summary>
        public void PreventUserAction()
        {
            // Ensure this is in proper thread
            if (InvokeRequired)
            {
                Invoke(new ThreadStart(PreventUserAction));
                return;
            }

            // Prevent user from  performing another search or selecting a device while we are in progress
            imageButtonDiscover.Enabled = false;
            imageButtonSelect.Enabled = false;

            // Show wait cursor to user
            Cursor.Current = Cursors.WaitCursor;
        }

        public void AllowUserAction()
        {
            // Ensure this is in proper thread
            if (InvokeRequired)
            {
                Invoke(new ThreadStart(AllowUserAction));
                return;
            }

            // Re-enable buttons
            imageButtonDiscover.Enabled = true;
            imageButtonSelect.Enabled = true;

            // Return cursor to normal
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Unlike the state methods above, this does not marshal through Invoke, so the message box
        /// runs on the caller's thread.
        /// </summary>
        public void ShowErrorMessage(string message)
        {
            MessageBox.Show(message, ResourceHelper.GetResourceString("BTDiscoveryForm_MessageBox_Error"),
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        public void ShowMessage(string message)
        {
            MessageBox.Show(message);
        }
        #endregion

        /// <summary>
        /// Replaces the designer's fixed texts with resource strings and loads the button artwork.
        /// Discover uses alpha icon bytes, while Select uses plain images.
        /// </summary>
        private void InitializeControls()
        {
            BackColor = Intermec.Components.UI.Default.BackColor;
            ForeColor = Intermec.Components.UI.Default.ForeColor;

            Text = ResourceHelper.GetResourceString("BTDiscoveryForm_Title");

            imageButtonDiscover.BackColor = BackColor;
            imageButtonDiscover.SetAlphaIconImage((byte[])ResourceHelper.GetResourceObject("BT_Discovery_normal"));
            imageButtonDiscover.SetAlphaSelectedIconImage((byte[])ResourceHelper.GetResourceObject("BT_Discovery_selected"));
            imageButtonDiscover.SetAlphaDisabledIconImage((byte[])ResourceHelper.GetResourceObject("BT_Discovery_greyed"));
            imageButtonDiscover.Button_Up = ResourceHelper.GetResourceImage("button_normal_42x42");
            imageButtonDiscover.Button_Down = ResourceHelper.GetResourceImage("button_selected_42x42");

            imageButtonSelect.BackColor = BackColor;
            imageButtonSelect.Button_Down = ResourceHelper.GetResourceImage("button_selected_42x42");
            imageButtonSelect.Button_Up = ResourceHelper.GetResourceImage("button_normal_42x42");
            imageButtonSelect.IconImage = ResourceHelper.GetResourceImage("accept_normal");
            imageButtonSelect.DisabledIconImage = ResourceHelper.GetResourceImage("accept_greyed");
            imageButtonSelect.PressedIconImage = ResourceHelper.GetResourceImage("accept_selected");

            menuItemOptions.Text = ResourceHelper.GetResourceString("BTDiscoveryForm_MenuItem_Options");
            menuItemExit.Text = ResourceHelper.GetResourceString("BTDiscoveryForm_MenuItem_Exit");
        }

        private void BTDiscovery_Load(object sender, EventArgs e)
        {
            // Force this window up here, as some automation systems are not notified 
            // of window creation properly and need window explicit show
            Show();
            // Paints the visible window before discovery starts, because the SearchDevices
            // handlers run synchronously on this thread.
            Update();

            DiscoverDevice(new EventArgs());
        }

        private void imageButtonDiscover_Click(object sender, EventArgs e)
        {
            DiscoverDevice(e);
        }

        private void imageButtonSelect_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so no pairing request is made.
            if (lstDevices.SelectedIndex == -1)
            {
                MessageBox.Show(ResourceHelper.GetResourceString("BTDiscoveryForm_MessageBox_NoSelection"), 
                    ResourceHelper.GetResourceString("PrinterSetupForm_MessageBox_Error"), 
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }

            Cursor.Current = Cursors.WaitCursor;

            bool bPairingSuccess = false;
            // With no subscriber, or with a false result, the form stays open so the user can pick
            // another device.
            if (RequestedPairing != null)
            {
                bPairingSuccess = RequestedPairing(this);
            }

            Cursor.Current = Cursors.Default;
            if (bPairingSuccess)
            {
                // Setting DialogResult on a modal form ends its ShowDialog call.
                DialogResult = DialogResult.OK;
            }
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            // Exit also returns OK, so a caller cannot tell it apart from a successful pairing by
            // the result alone.
            DialogResult = DialogResult.OK;
        }

        private void DiscoverDevice(EventArgs e)
        {
            // clear the current device list and update the list box so that the user knows that we are in search mode
            lstDevices.Items.Clear();
            // Forces the cleared list to repaint now, so the user sees that a search is under way.
            Update();

            if (SearchDevices != null)
            {
                SearchDevices(this, e);
            }
        }
        #region ICanRequestPairing

        /// <summary>
        /// Get returns the selected item's text, or an empty string when nothing is selected.
        /// </summary>
        public string Device
        {
            get
            {
                if (lstDevices.SelectedIndex >= 0)
                {
                    return lstDevices.Items[lstDevices.SelectedIndex].ToString();
                }
                return string.Empty;
            }
            set
            {
                // The compare is case-sensitive and the loop never breaks, so with duplicate names
                // the last match is selected. With no match, the selection is left unchanged.
                for (int i = 0; i < lstDevices.Items.Count; ++i)
                {
                    if (string.Compare(lstDevices.Items[i].ToString(), value) == 0)
                    {
                        lstDevices.SelectedIndex = i;
                    }
                }
            }
        }

        /// <summary>
        /// Raised by the Select button with this form as the argument. A true return means pairing
        /// succeeded and closes the dialog.
        /// </summary>
        public event RequestPairing RequestedPairing;
        #endregion

        //The following are needed for the Modal Class interface
        #region IModal Members
        DialogResult IModal.ShowDialog()
        {
            // Runs the form modally and returns once DialogResult is set or the form is closed.
            return base.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Explicit implementation, so that pairing code holding only the ICanRequestPairing
        /// interface can bring this window back up.
        /// </summary>
        void ICanRequestPairing.Show()
        {
            base.Show();
        }
    }
}
