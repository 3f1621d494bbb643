/*
 * Shows the satellites of a GPS fix in a three-column list, with labels for the count in view and
 * the count used. A caller hands in a position through CurrentPosition, and setting it redraws the
 * form at once. A thread-pool timer also marshals a redraw of that same stored position onto the
 * UI thread every 5000 ms. Closing the form disposes the timer. Each redraw resizes the last
 * column so the three columns fill the list, less any visible scroll bar.
 */
namespace GPSComponent
{
    using FeaturesDemoComponents;
    using Intermec.Components;
    using Intermec.Components.UI;
    using Microsoft.WindowsMobile.Samples.Location;
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;


    /// <summary>
    /// Satellite Page
    /// </summary>
    public class GpsSatellitesForm : System.Windows.Forms.Form, IGPSSatellitesView
    {

        #region Private members

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Main menu
        /// </summary>
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.ListView listViewSatellites;
        private System.Windows.Forms.Label labelInView;
        private System.Windows.Forms.Label labelInViewValue;
        private System.Windows.Forms.Label labelUsed;
        private System.Windows.Forms.Label labelUsedValue;
        private System.Windows.Forms.MenuItem menuItemOptions;
        private System.Windows.Forms.MenuItem menuItemExit;
        /// <summary>
        /// This is a System.Threading.Timer, so its callback runs on a pool thread rather than the
        /// UI thread, and every control access from it goes through Invoke.
        /// </summary>
        private System.Threading.Timer timer;
        /// <summary>
        /// This field backs CurrentPosition. While it is null, UpdateForm leaves the list empty and
        /// both counts at "---".
        /// </summary>
        private GpsPosition position;

        /// <summary>
        /// GWL_STYLE is the GetWindowLong index that returns the window style. WS_VSCROLL and
        /// WS_HSCROLL are the style bits that VisibleScrollBars tests.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_VSCROLL = 0x00200000;
        private const int WS_HSCROLL = 0x100000;
        
        #endregion

        #region Constructor & Destructor


        /// <summary>
        /// InitializeComponent must run first, because InitializeControls sets texts and adds
        /// columns to the controls it creates. The timer starts last with a due time of 0, so its
        /// first tick can arrive before the window handle exists.
        /// </summary>
        public GpsSatellitesForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            InitializeControls();

            TimerCallback callBack = new TimerCallback(GpsSatellitesForm_OnTimer);
            this.timer = new System.Threading.Timer(callBack, null, 0, 5000);
        }

        [DllImport("coredll.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Maps the two scroll-bar style bits onto a ScrollBars value. For example, a style with
        /// only WS_VSCROLL set gives Vertical, and a style with both bits set gives Both.
        /// </summary>
        private System.Windows.Forms.ScrollBars VisibleScrollBars(Control ctl)
        {
    
            int style = GetWindowLong(ctl.Handle,	GWL_STYLE);
            // Check if window has horizontal scroll bar
            if ((style & WS_HSCROLL) != 0)
            {
                // Check if window has vertical scroll bar
                if ((style & WS_VSCROLL) != 0)
                {
                    return (ScrollBars.Both);
                }
                else
                {
                    return (ScrollBars.Horizontal);
                }
            }
            else
            {
                // Check if window has vertical scroll bar
                if ((style & WS_VSCROLL) != 0)
                {
                    return (ScrollBars.Vertical);
                }
                else
                {
                    return (ScrollBars.None);
                }
            }

        }

        /// <summary>
        /// This method provides interaction with /IGPSSatellitesView/.CurrentPosition property.
        /// </summary>
        public GpsPosition CurrentPosition 
        { 
            get
            {
                return this.position;
            }
            // Storing the value before calling UpdateForm matters, because UpdateForm reads the
            // position back through this property.
            set
            {
                this.position = value;
                UpdateForm();
            }
        }

        #endregion

        #region Private Members

       
        /// <summary>
        /// Clears the view and then refills it from the stored position. The satellite rows and the
        /// in-view count appear only when SatellitesInViewValid is true, and the used count only
        /// when SatelliteCountValid is true. Any field left out keeps its "---" placeholder.
        /// </summary>
        private void UpdateForm()
        {
            // Avoid unnecessary calls when form is disposed

            if (!IsDisposed)
            {                
                // If this is not UI thread invoke redraw.
                if (InvokeRequired)
                {
                    // Invoke blocks until the UI thread has run UpdateForm again. The return stops
                    // this off-thread call from also touching the controls.
                    Invoke(new System.Action(this.UpdateForm));
                    return;
                }

                //First clear anything in the view:
                listViewSatellites.Items.Clear();
                labelInViewValue.Text = "---";
                labelUsedValue.Text = "---";

                GpsPosition position = this.CurrentPosition;

                if (position != null)
                {
                    Satellite[] satellites = null;

                    if (position.SatellitesInViewValid)
                    {
                        satellites = position.GetSatellitesInView();
                    }

                    if (satellites != null)
                    {
                        string[] values = new string[3];

                        for (int i = 0; i < satellites.Length; i++)
                        {
                            // The first column is the 1-based position in the returned array, not
                            // a number read from the satellite.
                            values[0] = (i + 1).ToString();
                            values[1] = satellites[i].Id.ToString();
                            values[2] = satellites[i].SignalStrength.ToString();

                            listViewSatellites.Items.Add(new ListViewItem(values));
                        }
                    }

                    if (position.SatellitesInViewValid)
                    {
                        labelInViewValue.Text = position.SatellitesInViewCount.ToString();
                    }

                    if (position.SatelliteCountValid)
                    {
                        labelUsedValue.Text = position.SatelliteCount.ToString();
                    }
                }

                int scrollMargin = 0;
                // With the designer width of 224, fixedColumnWidth is 224 / 3 - 1 = 73. With
                // ScreenScale 1 and no scroll bar, the last column gets 224 - 146 - 2 - 0 = 76.
                int fixedColumnWidth = (this.listViewSatellites.Width / 3) - 1;

                if (VisibleScrollBars(listViewSatellites) != ScrollBars.None)
                {
                    // A new VScrollBar is created only to read its default width. It is never
                    // added to the form.
                    scrollMargin = new VScrollBar().Width;
                }

                // ScreenScale is cast to int before it multiplies, so any fractional part of the
                // scale is dropped from both margins.
                listViewSatellites.Columns[2].Width = listViewSatellites.Width - (2 * fixedColumnWidth) - (2 * (int)Info.ScreenScale) - (scrollMargin * (int)Info.ScreenScale);
            }
        }
        #endregion

        #region Event Handlers


        /// <summary>
        /// Disposing the timer here stops further ticks once the form starts closing. Setting the
        /// field to null keeps a second Closing from disposing it again.
        /// </summary>
        private void GpsSatellitesForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.timer != null)
            {
                this.timer.Dispose();
                this.timer = null;
            }
        }

        /// <summary>
        /// KeyPreview is set in the designer, so Escape reaches the form even while the list has
        /// focus. Setting DialogResult ends the modal ShowDialog with Cancel.
        /// </summary>
        private void GpsSatellitesForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            Keys key = e.KeyCode;

            switch (key)
            {
                case Keys.Escape:
                    e.Handled = true;
                    this.DialogResult = DialogResult.Cancel;
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Runs on a pool thread and redraws the stored position only, without fetching new data.
        /// The checks skip ticks that arrive before the handle exists or after disposal.
        /// </summary>
        private void GpsSatellitesForm_OnTimer(Object state)
        {
            //Request an update of the satellite view, however avoid unnecessary 
            //calls when form is disposed or has no window yet (the first tick comes at once).

            if (!IsDisposed && IsHandleCreated)
            {
                try
                {
                    this.Invoke(new System.Action(UpdateForm));
                }
                catch (InvalidOperationException)
                {
                    // The form was disposed, or its window destroyed, after the check above;
                    // nothing left to update.
                }
            }
        }

        private void menuItemExit_Click(object sender, System.EventArgs e)
        {
            // A result of OK lets the caller tell the menu exit apart from the Cancel that Escape
            // produces.
            this.DialogResult = DialogResult.OK;
        }
        #endregion

        #region IModal Members

        /// <summary>
        /// This explicit IModal implementation lets code that holds only the interface show the
        /// form modally through Form.ShowDialog.
        /// </summary>
        System.Windows.Forms.DialogResult Intermec.Components.IModal.ShowDialog()
        {
            return this.ShowDialog();
        }

        #endregion

        #region InitializeControls

        /// <summary>
        /// Replaces the designer's colours and texts with the shared defaults and resource strings.
        /// It then adds the three columns: two of equal width and a third that takes the remainder,
        /// using the same formula as UpdateForm but with no scroll-bar margin.
        /// </summary>
        private void InitializeControls()
        {  
            //Set Colors
            BackColor = Intermec.Components.UI.Default.BackColor;
            ForeColor = Intermec.Components.UI.Default.ForeColor;

            // Set Text
            Text = ResourceHelper.GetResourceString("GpsSatellitesForm_Title");
            labelInView.Text = ResourceHelper.GetResourceString("GpsSatellitesForm_Label_InView");
            labelUsed.Text = ResourceHelper.GetResourceString("GpsSatellitesForm_Label_Used");
            menuItemOptions.Text = ResourceHelper.GetResourceString("GpsSatellitesForm_MenuItem_Options");
            menuItemExit.Text = ResourceHelper.GetResourceString("GpsSatellitesForm_MenuItem_Exit"); 

            labelInView.BackColor = this.BackColor;
            labelInView.ForeColor = this.ForeColor;
            labelInViewValue.BackColor = this.BackColor;
            labelInViewValue.ForeColor = this.ForeColor;
            labelUsed.BackColor = this.BackColor;
            labelUsed.ForeColor = this.ForeColor;
            labelUsedValue.BackColor = this.BackColor;
            labelUsedValue.ForeColor = this.ForeColor;

            listViewSatellites.View = View.Details;
            int fixedWidth = (listViewSatellites.Width / 3) - 1;
            listViewSatellites.Columns.Add(
                ResourceHelper.GetResourceString("GpsSatellitesForm_ListView_ChannelNumber"),
                fixedWidth, 
                HorizontalAlignment.Left);
            listViewSatellites.Columns.Add(
               ResourceHelper.GetResourceString("GpsSatellitesForm_ListView_SatelliteIDNumber"),
                fixedWidth,
                HorizontalAlignment.Left);
            listViewSatellites.Columns.Add(
                ResourceHelper.GetResourceString("GpsSatellitesForm_ListView_SignalToNoiseRatio"),
                listViewSatellites.Width - (2 * fixedWidth) - (2 * (int)Info.ScreenScale),
                HorizontalAlignment.Left);
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.listViewSatellites = new System.Windows.Forms.ListView();
            this.labelInView = new System.Windows.Forms.Label();
            this.labelInViewValue = new System.Windows.Forms.Label();
            this.labelUsed = new System.Windows.Forms.Label();
            this.labelUsedValue = new System.Windows.Forms.Label();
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
            this.menuItemExit.Text = "Return to GPS";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // listViewSatellites
            // 
            this.listViewSatellites.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.listViewSatellites.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewSatellites.Location = new System.Drawing.Point(8, 12);
            this.listViewSatellites.Name = "listViewSatellites";
            this.listViewSatellites.Size = new System.Drawing.Size(224, 216);
            this.listViewSatellites.TabIndex = 0;
            this.listViewSatellites.View = System.Windows.Forms.View.Details;
            // 
            // labelInView
            // 
            this.labelInView.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.labelInView.Location = new System.Drawing.Point(7, 237);
            this.labelInView.Name = "labelInView";
            this.labelInView.Size = new System.Drawing.Size(75, 21);
            this.labelInView.Text = "In View:";
            // 
            // labelInViewValue
            // 
            this.labelInViewValue.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.labelInViewValue.Location = new System.Drawing.Point(88, 237);
            this.labelInViewValue.Name = "labelInViewValue";
            this.labelInViewValue.Size = new System.Drawing.Size(28, 21);
            this.labelInViewValue.Text = "000";
            this.labelInViewValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelUsed
            // 
            this.labelUsed.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.labelUsed.Location = new System.Drawing.Point(134, 237);
            this.labelUsed.Name = "labelUsed";
            this.labelUsed.Size = new System.Drawing.Size(64, 21);
            this.labelUsed.Text = "Used:";
            // 
            // labelUsedValue
            // 
            this.labelUsedValue.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.labelUsedValue.Location = new System.Drawing.Point(204, 237);
            this.labelUsedValue.Name = "labelUsedValue";
            this.labelUsedValue.Size = new System.Drawing.Size(28, 21);
            this.labelUsedValue.Text = "000";
            this.labelUsedValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // GpsSatellitesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelUsedValue);
            this.Controls.Add(this.labelUsed);
            this.Controls.Add(this.labelInViewValue);
            this.Controls.Add(this.labelInView);
            this.Controls.Add(this.listViewSatellites);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "GpsSatellitesForm";
            this.Text = "Satellites";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.GpsSatellitesForm_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GpsSatellitesForm_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion

        #region Dispose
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
        #endregion
    }
}
