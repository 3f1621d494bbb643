/*
 * A window lists the program's features as 32x32 tiles in a list view and starts one when its tile
 * is double-clicked. The list `features` runs in step with `listViewIcons.Items`: each AddFeature
 * adds one list item and then one list entry, so a selected index in the view maps to the same
 * feature. Calls from worker threads to add features, show or hide the wait cursor, hide, dispose
 * or show as a dialog are passed to the UI thread with Invoke. `isOpen`, set between OnLoad and
 * OnClosing, controls whether cross-thread wait-cursor calls are passed on. The GPS tile's text
 * follows GPS_FeatureConnected.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Intermec.Components;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace FeaturesDemoComponents
{
    public partial class Icon_FF_View : Form, IMainForm, IModal, IDisposable, IHide
    {
        /// <summary>
        /// Set when a feature named "GPS" is added, so GPS_FeatureConnected can relabel its tile;
        /// null until then, and a later "GPS" feature replaces it.
        /// </summary>
        private ListViewItem GPSitem;                   // GPS item on ListView
        private bool gpsFeatureConnected = false;       // whether GPS feature was connected
        /// <summary>
        /// True from OnLoad until OnClosing; while false, wait-cursor calls from other threads
        /// return without doing anything.
        /// </summary>
        private bool isOpen;                            // whether the window is already loaded
        /// <summary>
        /// Backing delegate for AboutRequested; null when nobody has subscribed.
        /// </summary>
        private event Action aboutRequested;            // event that fires when about is requested

        /// <summary>
        /// Images are added in feature order and each list item's ImageIndex points into this list.
        /// </summary>
        ImageList iconList = new ImageList();
        /// <summary>
        /// Index i here is item i in listViewIcons; StartFeature and RemoveFeature depend on this.
        /// </summary>
        private List<IFeatureInfo> features = new List<IFeatureInfo>();

        public Icon_FF_View()
        {
            InitializeComponent();
            this.InitializeControls();

            // The size is set before any image is added; images added later are shown at 32x32.
            iconList.ImageSize = new Size(32, 32);
            listViewIcons.LargeImageList = iconList;                  
        }

        private void InitializeControls()
        {
            // Set Title
            this.Text = ResourceHelper.GetResourceString("MainForm_Title");
            // Set About menu text
            aboutToolStripItem.Text = ResourceHelper.GetResourceString("MainForm_MenuItem_About");
            // Set list back color according to preferences
            listViewIcons.BackColor = Color.FromArgb(255, Intermec.Components.UI.Default.BackColor);
            
            #region Code to set window icon
            
            // CodeBase is a URI, so UriBuilder.Path takes its path part and UnescapeDataString
            // turns escapes such as %20 back into spaces, giving a path ExtractAssociatedIcon can
            // open.
            string assemblyPath = Assembly.GetExecutingAssembly().GetName().CodeBase;
            assemblyPath = Uri.UnescapeDataString(new UriBuilder(assemblyPath).Path);

            this.Icon = Icon.ExtractAssociatedIcon(assemblyPath);
            
            #endregion            
        }

        /// <summary>
        /// Start a feature based on its index.
        /// </summary>
        /// <param name="index"></param>
        private void StartFeature(int index)
        {
            // The index comes from the list view and is valid here only because `features` stays
            // in step with the items.
            IFeatureInfo feature = features[index];
            // A feature without a handler does nothing and shows no wait cursor.
            if (feature.EventHandler != null)
            {
                // The wait cursor stays until HideWaitIndicator runs; nothing in this method
                // resets it.
                this.ShowWaitIndicator();
                // Fire feature event
                feature.EventHandler(feature, null);
            }
        }

        /// <summary>
        /// Loads the icon associated with the feature and adds it to the list.
        /// </summary>
        /// <param name="feature">Feature whose name and image are shown</param>
        private ListViewItem LoadIcon(IFeatureInfo feature)
        {
            // -1 leaves the tile with text and no image.
            int imageIndex = -1;

            ListViewItem item = new ListViewItem(feature.Name);
            // The item is added before its image is known, and ImageIndex is set once the image is
            // resolved.
            listViewIcons.Items.Add(item);

            #region Attempt to make image from IFeatureInfo
            
            // The icon wins; GetImage is used only when GetIcon returns null.
            Icon featureicon = feature.GetIcon();
            if (featureicon == null)
            {
                Image featureImage = feature.GetImage();
                if (featureImage != null)
                {
                    iconList.Images.Add(featureImage);
                    // The new image is the last entry, so adding a third image gives index 2.
                    imageIndex = iconList.Images.Count - 1;
                }
            }
            else
            {
                iconList.Images.Add(featureicon);
                imageIndex = iconList.Images.Count - 1;
            }

            item.ImageIndex = imageIndex;

            #endregion
            
            return item;
        }

        private void AddFeatureObject(object feature)
        {
            // Objects that are not FeatureInfo are ignored.
            if (feature is FeatureInfo)
            {
                this.AddFeature((FeatureInfo)feature);
            }
        }

        private void aboutToolStripItem_Click(object sender, EventArgs e)
        {
            if (aboutRequested != null)
            {
                aboutRequested();
            }
        }

        #region IMainForm Members

        public void AddFeature(IFeatureInfo feature)
        {
            // From a worker thread, the call is repeated on the UI thread through
            // AddFeatureObject, and Invoke waits until it finishes.
            if (this.InvokeRequired)
            {
                this.Invoke(new Set(this.AddFeatureObject), feature);
                return;
            }
            
          // The match is exact and case-sensitive.
          if (feature.Name == "GPS")
            {
                GPSitem = this.LoadIcon(feature);
            }
            else
            {
                this.LoadIcon(feature);
            }

            // Appended after LoadIcon has added the item, so both sit at the same index.
            features.Add(feature);
        }

        public void RemoveFeature(IFeatureInfo feature)
        {
            // IndexOf returns the first equal entry or -1; with -1 the view is untouched and
            // Remove does nothing.
            int index = features.IndexOf(feature);
            // The index is also checked against the item count before removal.
            if (index >= 0 && index < listViewIcons.Items.Count)
            {
                listViewIcons.Items.RemoveAt(index);
            }
            features.Remove(feature);
        }

        public void ClearFeatures()
        {
            // Both are cleared together so indices stay aligned for features added later.
            listViewIcons.Items.Clear();
            features.Clear();
        }

        public void ShowError(string message)
        {
            MessageBox.Show(
                message,
                ResourceHelper.GetResourceString("MainForm_MessageBox_ErrorTitle"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation,
                MessageBoxDefaultButton.Button1);
        }

        public void ShowWaitIndicator()
        {
            // Off the UI thread, the call is passed on only while the form is undisposed and
            // loaded; otherwise it returns with no effect.
            if (this.InvokeRequired)
            {
                // Check for previously open form, preventing exceptions on close!!!
                if (!this.IsDisposed)
                {
                    if (this.isOpen)
                    {
                        // Runs this method again on the UI thread, where it takes the else branch.
                        this.Invoke(new ThreadStart(this.ShowWaitIndicator));
                        return;
                    } //[end isOpen conditional]
                } //[end IsDisposed conditional]
            }
            else
            {
                Cursor.Current = Cursors.WaitCursor;
                // Sleep(0) gives up the rest of the time slice.
                Thread.Sleep(0);
            }
        }

        public void HideWaitIndicator()
        {
            if (this.InvokeRequired)
            {
                // Check for previously open form, preventing exceptions on close!!!
                if (!this.IsDisposed)
                {
                    if (this.isOpen)
                    {
                        this.Invoke(new ThreadStart(this.HideWaitIndicator));
                        return;
                    } //[end isOpen conditional]
                } //[end IsDisposed conditional]
            }
            else
            {
                Cursor.Current = Cursors.Default;
            }
        }

        public bool ShowAboutButton
        {
            get
            {
                // The About entry counts as shown only while it is in the menu strip.
                return mainMenu1.Items.Contains(aboutToolStripItem);
            }
            set
            {
                // Each change is made only when the state differs, so the item is never added
                // twice or removed when absent.
                if (value && !mainMenu1.Items.Contains(aboutToolStripItem))
                {
                    mainMenu1.Items.Add(aboutToolStripItem);
                }
                else if (!value && mainMenu1.Items.Contains(aboutToolStripItem))
                {
                    mainMenu1.Items.Remove(aboutToolStripItem);
                }
            }
        }

        public bool ShowBackButton
        {
            // Always false; the setter ignores its value.
            get { return false; }
            set { ; }
        }

        public bool GPS_FeatureConnected
        {
             get
            {
                return gpsFeatureConnected;
            }  
            set
            {
                // The tile text changes only if a GPS tile exists, but the flag is stored either
                // way.
                if (GPSitem != null)
                {
                    // Check if the GPS GPSitem in the ListView is initialized
                    if (value == true)
                    {
                        GPSitem.Text = ResourceHelper.GetResourceString("MainForm_MenuItem_GPSOn");

                    }
                    else
                    {
                        GPSitem.Text = ResourceHelper.GetResourceString("MainForm_MenuItem_GPSOff");
                    }
                }
                gpsFeatureConnected = value;
            }
         }

        /// <summary>
        /// Routes the interface call to Form.Show.
        /// </summary>
        void IMainForm.Show()
        {
            base.Show();
        }
        #endregion

        #region IHide Members
        void IHide.BringToFront()
        {
            this.BringToFront();
        }
        #endregion

        #region IModal Members
        /// <summary>
        /// Matches ShowDialog so Invoke can return its DialogResult.
        /// </summary>
        private delegate DialogResult ShowDialogDelegate();

        public new DialogResult ShowDialog()
        {
            if (this.InvokeRequired)
            {
                // Invoke must be used to prevent exceptions when this form is
                // called as a dialog from other threads.
                return (DialogResult)this.Invoke(new ShowDialogDelegate(this.ShowDialog));
            }
            // On the desktop a feature's modal form disables this one too, though it runs on its
            // own thread; a feature that the self-test stops leaves it disabled.
            this.Enabled = true;
            return base.ShowDialog();
        }
        #endregion

        #region Events
        public event Action AboutRequested
        {
            // Synchronized locks on the instance, so subscriptions from several threads do not
            // overwrite each other.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.aboutRequested += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.aboutRequested -= value;
            }
        }

        private void listViewIcons_DoubleClick(object sender, EventArgs e)
        {
            // MultiSelect is off, so there is at most one selected index.
            if (listViewIcons.SelectedIndices.Count > 0)
            {
                this.StartFeature(listViewIcons.SelectedIndices[0]);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set after base.OnLoad, so Load handlers run while isOpen is still false.
            this.isOpen = true;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            this.isOpen = false;
        }

        public new void Hide()
        {
            if (this.InvokeRequired)
            {
                // Check for previously open form, preventing exceptions on close!!!
                if (!this.IsDisposed)
                {
                    // base.Hide calls Form.Hide rather than this method, so the invoked call does
                    // not loop.
                    this.Invoke(new Action(() =>
                    {
                        base.Hide();
                    }));
                    return;
                } //[end IsDisposed conditional]
            }
            else
            {
                base.Hide();
            }
        }

        /// <summary>
        /// Because the class lists IDisposable again, IDisposable.Dispose maps to this method, so
        /// disposing through the interface also goes to the UI thread.
        /// </summary>
        public new void Dispose()
        {
            if (this.InvokeRequired)
            {
                // Check for previously open form, preventing exceptions on close!!!
                if (!this.IsDisposed)
                {
                    // When the form is already disposed and the caller is on another thread,
                    // nothing happens.
                    this.Invoke(new Action(() =>
                    {
                        base.Dispose();
                    }));
                    return;
                } //[end IsDisposed conditional]
            }
            else
            {
                // clean up any used resources
                base.Dispose();
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // `components` may be null, since the designer sets it to null and may create no
            // container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
