/*
 * Form that shows a device position as text labels and as a point on a map image. Positions arrive
 * through the Data setter or through DisplayLocation, which may be called off the UI thread and
 * marshals itself with Invoke. Each update selects a map: built-in USA first, then any "*.map"
 * files beside the assembly, with the last map that contains the position winning and the world
 * map as fallback. The barcode scanner's enabled state is saved on Load and restored on Closing.
 * Dispose from another thread closes the form first so that restore runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using Intermec.Components;
using Intermec.Components.UI;
using Intermec.LocationService.Consumer;

using FeaturesDemoComponents;


namespace LocationServicesComponent
{
    public class LocationView : Form, ILocationView, IModal
    {
        // constant strings
        private const string mapFilesDirectory = "Maps";

        // Private data members
        List<MapInfo> maps = new List<MapInfo>();
        /// <summary>
        /// Fallback used by UpdateMapImage when no entry in maps contains the position; its image
        /// and bounds are set in InitializeControls.
        /// </summary>
        MapInfo worldMap = new MapInfo();   
     
        /// <summary>
        /// Null until Data is set; UpdateMapImage then falls back to the map control's own
        /// coordinates.
        /// </summary>
        private LocationData data;

        /// <summary>
        /// Localized accuracy texts, filled in InitializeControls; they stay empty if that has not
        /// run.
        /// </summary>
        private string accuracy_lowest = string.Empty;
        private string accuracy_low = string.Empty;
        private string accuracy_medium = string.Empty;
        private string accuracy_high = string.Empty;
        private string accuracy_highest = string.Empty;

        /// <summary>
        /// Localized provider texts, filled in InitializeControls; source_Other covers any provider
        /// value without its own case.
        /// </summary>
        private string source_None = string.Empty;
        private string source_GPS = string.Empty;
        private string source_Bluetooth = string.Empty;
        private string source_LocationTag = string.Empty;
        private string source_AccessPoint = string.Empty;
        private string source_Other = string.Empty;

        private bool startingScannerEnabled;    // whether the scanner was enabled before launching the app
                                                // set back when the app is closed
        private bool closing;                   // whether the form is closing

        // Controls
        private MainMenu mainMenu1;
        private Label lblSource;
        private Label lblSourceData;
        private Label lblAccuracyData;
        private Label lblAccuracy;
        private Label lblLatitudeData;
        private Label lblLatitude;
        private Label lblLongitudeData;
        private Label lblLongitude;
        private Label lblAltitudeData;
        private Label lblAltitude;
        private WorldMap worldMap1;
        private MenuItem miExit;


        /// <summary>
        /// Setting the value refreshes all labels and the map at once, but UpdateForm ignores null
        /// or invalid data, so the previous display stays.
        /// </summary>
        public LocationData Data 
        { 
            get { return data; } 
            set
            {
                data = value;
                UpdateForm();
            }
        }

        /// <summary>
        /// Yes is the default button; the caption comes from the resource string.
        /// </summary>
        public DialogResult AskYesNoQuestion(string text)
        {
            return MessageBox.Show(text, ResourceHelper.GetResourceString("LocationServices_MessageBox_Question"),
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        }



        // public functions

        public LocationView()
        {
            // Controls must exist before InitializeControls styles them. The built-in USA map is
            // added before LoadExtraMaps appends file maps, so file maps come later in the list
            // and win over it where both contain a position.
            InitializeComponent();
            InitializeControls();
            LoadExtraMaps();
                                    // disable world map control
            worldMap1.Enabled = false;

            // Data is still null here, so the map is chosen from the control's current
            // coordinates.
            UpdateMapImage();
        }

        /// <summary>
        /// Updates the map, the coordinate labels and, when a provider is given, the source and
        /// accuracy labels.
        /// </summary>
        public void DisplayLocation(double latitude, double longitude, float? altitude, LocationData.ProviderTypeValues? provider)
        {
            if (this.InvokeRequired)
            {
                LocationUpdate lu = new LocationUpdate(DisplayLocation);
                // Invoke blocks until the UI thread has run the call; the return keeps the body
                // from running a second time on the worker thread.
                this.Invoke(lu, latitude, longitude, altitude, provider);
                return;
            }

            // Selects and applies the map image and bounds before the point coordinates are set on
            // the control.
            UpdateMapImage(latitude, longitude, altitude);

            worldMap1.Latitude = latitude;
            worldMap1.Longitude = longitude;

            // A null altitude leaves the previous altitude text in place.
            if (altitude.HasValue)
            {
                lblAltitudeData.Text = altitude.ToString();
            }
            lblLatitudeData.Text = latitude.ToString();
            lblLongitudeData.Text = longitude.ToString();

            // Accuracy is derived from the provider, not measured. For example, GPS shows Medium,
            // AccessPoint and Bluetooth show High, and LocationTag shows Highest. Low is never
            // chosen here. A null provider leaves both labels unchanged.
            if (provider.HasValue)
            {
                DisplayProvider((LocationData.ProviderTypeValues)provider);
                switch (provider)
                {
                    case LocationData.ProviderTypeValues.GPS:
                        DisplayAccuracy(LocationData.AccuracyTypeValues.Medium);
                        break;

                    case LocationData.ProviderTypeValues.AccessPoint:
                        DisplayAccuracy(LocationData.AccuracyTypeValues.High);
                        break;

                    case LocationData.ProviderTypeValues.Bluetooth:
                        DisplayAccuracy(LocationData.AccuracyTypeValues.High);
                        break;

                    case LocationData.ProviderTypeValues.LocationTag:
                        DisplayAccuracy(LocationData.AccuracyTypeValues.Highest);
                        break;

                    case LocationData.ProviderTypeValues.None:
                    default:
                        DisplayAccuracy(LocationData.AccuracyTypeValues.Lowest);
                        break;
                }
            }
        }



        // private functions

        private void UpdateForm()
        {
            // Unlike DisplayLocation, this path takes accuracy and provider straight from the data
            // object.
            if (data != null && data.IsValid())
            {
                lblAltitudeData.Text = data.Altitude.ToString();
                lblLatitudeData.Text = data.Latitude.ToString();
                lblLongitudeData.Text = data.Longitude.ToString();

                worldMap1.Latitude = data.Latitude;
                worldMap1.Longitude = data.Longitude;
                UpdateMapImage();
                worldMap1.Invalidate();

                DisplayAccuracy(data.AccuracyType);
                DisplayProvider(data.ProviderType);
            }
        }

        /// <summary>
        /// Marshals to the UI thread like DisplayLocation. Lowest and any unlisted value share the
        /// lowest text.
        /// </summary>
        private void DisplayAccuracy(LocationData.AccuracyTypeValues accuracy)
        {
            if (this.InvokeRequired)
            {
                SendAccuracy sa = new SendAccuracy(DisplayAccuracy);
                this.Invoke(sa, accuracy);
                return;
            }

            switch (accuracy)
            {
                case LocationData.AccuracyTypeValues.Lowest:
                default:
                    lblAccuracyData.Text = accuracy_lowest;
                    break;

                case LocationData.AccuracyTypeValues.Low:
                    lblAccuracyData.Text = accuracy_low;
                    break;

                case LocationData.AccuracyTypeValues.Medium:
                    lblAccuracyData.Text = accuracy_medium;
                    break;

                case LocationData.AccuracyTypeValues.High:
                    lblAccuracyData.Text = accuracy_high;
                    break;

                case LocationData.AccuracyTypeValues.Highest:
                    lblAccuracyData.Text = accuracy_highest;
                    break;
            }
        }

        /// <summary>
        /// None has its own text; any value without a case shows source_Other.
        /// </summary>
        private void DisplayProvider(LocationData.ProviderTypeValues provider)
        {
            if (this.InvokeRequired)
            {
                SendProvider sp = new SendProvider(DisplayProvider);
                this.Invoke(sp, provider);
                return;
            }

            switch (provider)
            {
                case LocationData.ProviderTypeValues.None:
                    lblSourceData.Text = source_None;
                    break;

                case LocationData.ProviderTypeValues.GPS:
                    lblSourceData.Text = source_GPS;
                    break;

                case LocationData.ProviderTypeValues.Bluetooth:
                    lblSourceData.Text = source_Bluetooth;
                    break;

                case LocationData.ProviderTypeValues.LocationTag:
                    lblSourceData.Text = source_LocationTag;
                    break;

                case LocationData.ProviderTypeValues.AccessPoint:
                    lblSourceData.Text = source_AccessPoint;
                    break;

                default:
                    lblSourceData.Text = source_Other;
                    break;
            }
        }

        /// <summary>
        /// Applies the default colors and localized texts, sets up the fallback world map and the
        /// USA map, and must run after InitializeComponent.
        /// </summary>
        private void InitializeControls()
        {
            this.BackColor = Default.BackColor;
            this.ForeColor = Default.ForeColor;
            lblAccuracy.ForeColor = this.ForeColor;
            lblAccuracyData.ForeColor = this.ForeColor;
            lblAltitude.ForeColor = this.ForeColor;
            lblAltitudeData.ForeColor = this.ForeColor;
            lblLatitude.ForeColor = this.ForeColor;
            lblLatitudeData.ForeColor = this.ForeColor;
            lblLongitude.ForeColor = this.ForeColor;
            lblLongitudeData.ForeColor = this.ForeColor;
            lblSource.ForeColor = this.ForeColor;
            lblSourceData.ForeColor = this.ForeColor;


            lblAccuracy.Text = ResourceHelper.GetResourceString("LocationServices_Label_Accuracy");
            lblAltitude.Text = ResourceHelper.GetResourceString("LocationServices_Label_Altitude");
            lblLatitude.Text = ResourceHelper.GetResourceString("LocationServices_Label_Latitude");
            lblLongitude.Text = ResourceHelper.GetResourceString("LocationServices_Label_Longitude");
            lblSource.Text = ResourceHelper.GetResourceString("LocationServices_Label_Source");

            miExit.Text = ResourceHelper.GetResourceString("LocationServices_MenuItem_Exit");

            accuracy_lowest = ResourceHelper.GetResourceString("LocationServices_Accuracy_Lowest");
            accuracy_low = ResourceHelper.GetResourceString("LocationServices_Accuracy_Low");
            accuracy_medium = ResourceHelper.GetResourceString("LocationServices_Accuracy_Medium");
            accuracy_high = ResourceHelper.GetResourceString("LocationServices_Accuracy_High");
            accuracy_highest = ResourceHelper.GetResourceString("LocationServices_Accuracy_Highest");

            source_None = ResourceHelper.GetResourceString("LocationServices_Provider_None");
            source_GPS = ResourceHelper.GetResourceString("LocationServices_Provider_GPS");
            source_Bluetooth = ResourceHelper.GetResourceString("LocationServices_Provider_Bluetooth");
            source_LocationTag = ResourceHelper.GetResourceString("LocationServices_Provider_LocationTag");
            source_AccessPoint = ResourceHelper.GetResourceString("LocationServices_Provider_AccessPoint");
            source_Other = ResourceHelper.GetResourceString("LocationServices_Provider_Other");


            worldMap.Image = ResourceHelper.GetResourceImage("world");
            // X holds longitude and Y holds latitude, matching how UpdateMapImage copies them. The
            // world image spans longitude -180 to 180 and latitude -81.45 to 81.45.
            worldMap.MaxImageCoordinates = new PointF(180f, 81.45f);
            worldMap.MinImageCoordinates = new PointF(-180, -81.45f);

            MapInfo usaMap = new MapInfo();
            usaMap.Name = "USA";
            usaMap.Image = ResourceHelper.GetResourceImage("USA");
            // Bounds and extent come from resource strings parsed by MapInfo.
            usaMap.ParseCoordinates(ResourceHelper.GetResourceString("USA_Coordinates"));
            usaMap.ParseDimensions(ResourceHelper.GetResourceString("USA_Dimensions"));
            maps.Add(usaMap);
        }


        /// <summary>
        /// Uses the stored data when present; otherwise it reuses the control's coordinates with no
        /// altitude.
        /// </summary>
        private void UpdateMapImage()
        {
            if (data != null)
            {
                UpdateMapImage(data.Latitude, data.Longitude, data.Altitude);
            }
            else
            {
                UpdateMapImage(worldMap1.Latitude, worldMap1.Longitude, null);
            }
        }

        /// <summary>
        /// Every map is tested and the last match is kept, so list order decides overlaps. Altitude
        /// is truncated to int before the test, so 12.7 becomes 12, and null stays null.
        /// </summary>
        private void UpdateMapImage(double latitude, double longitude, float? altitude)
        {
            MapInfo selectedMap = null;
            for (int i = 0; i < maps.Count; i++)
            {
                MapInfo m = maps[i];
                PointF p = new Position(latitude, longitude);
                if (m.Contains(p, (int?)altitude))
                {
                    selectedMap = maps[i];
                }
            }

            // No containing map, including an empty list, means the world map is used.
            if (selectedMap == null)
            {
                selectedMap = worldMap;
            }

            // Copies the chosen image and its edge coordinates so the control can place the point;
            // the repaint follows.
            worldMap1.MapImage = selectedMap.Image;
            worldMap1.ImageMaximumLatitude = selectedMap.MaxImageCoordinates.Y;
            worldMap1.ImageMinimumLatitude = selectedMap.MinImageCoordinates.Y;
            worldMap1.ImageMaximumLongitude = selectedMap.MaxImageCoordinates.X;
            worldMap1.ImageMinimumLongitude = selectedMap.MinImageCoordinates.X;
            worldMap1.Invalidate();
        }

        /// <summary>
        /// The folder is resolved from the assembly's CodeBase. File names are sorted, so a later
        /// name overrides an earlier one where both contain a position. A missing folder adds
        /// nothing.
        /// </summary>
        private void LoadExtraMaps()
        {
            string mapsFolder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            mapsFolder = Path.Combine(mapsFolder, mapFilesDirectory);

            if (Directory.Exists(mapsFolder))
            {
                List<string> mapFiles = new List<string>(Directory.GetFiles(mapsFolder, "*.map"));
                mapFiles.Sort();
                for (int i = 0; i < mapFiles.Count; i++)
                {
                    maps.Add(new MapInfo(mapFiles[i]));
                }
            }
        }


        /// <summary>
        /// Remembers whether the scanner was enabled, then enables it. A failure is only logged,
        /// and startingScannerEnabled keeps its earlier value, which is false on a first load.
        /// </summary>
        private void LocationView_Load(object sender, EventArgs e)
        {
            closing = false;
                                                // enable barcode scanner
            try
            {
                startingScannerEnabled = BarcodeScanner.ScannerEnable;
                BarcodeScanner.ScannerEnable = true;
        }
            catch (Exception ex)
            {
                DebugLog.Write(ex.ToString());
            }
        }

        /// <summary>
        /// Marks the form as closing so Dispose does not close it again, then restores the
        /// remembered scanner state. Unlike Load, this is not wrapped in a try.
        /// </summary>
        private void LocationView_Closing(object sender, CancelEventArgs e)
        {
            closing = true;
                                                // set scanner back to initial value
            BarcodeScanner.ScannerEnable = startingScannerEnabled;
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }



        #region Delegates

        /// <summary>
        /// Shows the form non-modally through the interface.
        /// </summary>
        void ILocationView.Show()
        {
            this.Show();
        }

        DialogResult IModal.ShowDialog()
        {
            // The desktop refuses ShowDialog on a form already shown (the warm boot prompt shows it),
            // and its dialog disables every open form, this one too once shown: it enables it again.
            if (this.Visible)
            {
                this.Hide();
                this.BeginInvoke(new MethodInvoker(delegate { this.Enabled = true; }));
            }
            return this.ShowDialog();
        }



        /// <summary>
        /// Signatures matching DisplayLocation, DisplayAccuracy and DisplayProvider, used to
        /// marshal those calls with Invoke.
        /// </summary>
        private delegate void LocationUpdate(double latitude, double longitude, float? altitude, LocationData.ProviderTypeValues? provider);
        private delegate void SendAccuracy(LocationData.AccuracyTypeValues accuracy);
        private delegate void SendProvider(LocationData.ProviderTypeValues provider);

        #endregion

        /// <summary>
        /// Hides rather than overrides the base Dispose, so it runs only when called through a
        /// LocationView reference. Off the UI thread it closes the form if not already closing,
        /// which restores the scanner, and then disposes on the UI thread. On the UI thread it
        /// disposes without closing.
        /// </summary>
        public new void Dispose()
        {
            if (this.InvokeRequired)
            {
                this.Invoke((System.Action)
                    delegate()
                    {
                        // Closes the form first so that the scanner is set back
                        // to its initial state.
                        if (!closing)
                            Close();
                        // Disposes of the view.
                        base.Dispose();
                    });
                return;
            }

            base.Dispose();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Lays out the form for a 240x268 client area and scales by DPI. The "------" placeholders
        /// remain until data arrives, and InitializeControls later replaces the label captions with
        /// localized text.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.miExit = new MenuItem();
            this.lblSource = new Label();
            this.lblSourceData = new Label();
            this.lblAccuracyData = new Label();
            this.lblAccuracy = new Label();
            this.lblLatitudeData = new Label();
            this.lblLatitude = new Label();
            this.lblLongitudeData = new Label();
            this.lblLongitude = new Label();
            this.lblAltitudeData = new Label();
            this.lblAltitude = new Label();
            this.worldMap1 = new WorldMap();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miExit);
            // 
            // miExit
            // 
            this.miExit.Text = "Exit";
            this.miExit.Click += new EventHandler(this.miExit_Click);
            // 
            // lblSource
            // 
            this.lblSource.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblSource.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblSource.Location = new Point(3, 7);
            this.lblSource.Name = "lblSource";
            this.lblSource.Size = new Size(76, 20);
            this.lblSource.Text = "Source";
            // 
            // lblSourceData
            // 
            this.lblSourceData.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblSourceData.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblSourceData.Location = new Point(113, 7);
            this.lblSourceData.Name = "lblSourceData";
            this.lblSourceData.Size = new Size(119, 20);
            this.lblSourceData.Text = "------";
            // 
            // lblAccuracyData
            // 
            this.lblAccuracyData.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblAccuracyData.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblAccuracyData.Location = new Point(113, 27);
            this.lblAccuracyData.Name = "lblAccuracyData";
            this.lblAccuracyData.Size = new Size(119, 20);
            this.lblAccuracyData.Text = "------";
            // 
            // lblAccuracy
            // 
            this.lblAccuracy.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblAccuracy.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblAccuracy.Location = new Point(3, 27);
            this.lblAccuracy.Name = "lblAccuracy";
            this.lblAccuracy.Size = new Size(76, 20);
            this.lblAccuracy.Text = "Accuracy";
            // 
            // lblLatitudeData
            // 
            this.lblLatitudeData.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblLatitudeData.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblLatitudeData.Location = new Point(113, 47);
            this.lblLatitudeData.Name = "lblLatitudeData";
            this.lblLatitudeData.Size = new Size(119, 20);
            this.lblLatitudeData.Text = "------";
            // 
            // lblLatitude
            // 
            this.lblLatitude.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblLatitude.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblLatitude.Location = new Point(3, 47);
            this.lblLatitude.Name = "lblLatitude";
            this.lblLatitude.Size = new Size(76, 20);
            this.lblLatitude.Text = "Latitude";
            // 
            // lblLongitudeData
            // 
            this.lblLongitudeData.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblLongitudeData.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblLongitudeData.Location = new Point(113, 67);
            this.lblLongitudeData.Name = "lblLongitudeData";
            this.lblLongitudeData.Size = new Size(119, 20);
            this.lblLongitudeData.Text = "------";
            // 
            // lblLongitude
            // 
            this.lblLongitude.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblLongitude.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblLongitude.Location = new Point(3, 67);
            this.lblLongitude.Name = "lblLongitude";
            this.lblLongitude.Size = new Size(76, 20);
            this.lblLongitude.Text = "Longitude";
            // 
            // lblAltitudeData
            // 
            this.lblAltitudeData.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblAltitudeData.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblAltitudeData.Location = new Point(113, 87);
            this.lblAltitudeData.Name = "lblAltitudeData";
            this.lblAltitudeData.Size = new Size(119, 20);
            this.lblAltitudeData.Text = "------";
            // 
            // lblAltitude
            // 
            this.lblAltitude.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblAltitude.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblAltitude.Location = new Point(3, 87);
            this.lblAltitude.Name = "lblAltitude";
            this.lblAltitude.Size = new Size(76, 20);
            this.lblAltitude.Text = "Altitude";
            // 
            // worldMap1
            // 
            this.worldMap1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.worldMap1.ForeColor = Color.Red;
            this.worldMap1.Location = new Point(0, 110);
            this.worldMap1.Name = "worldMap1";
            this.worldMap1.Size = new Size(240, 158);
            this.worldMap1.TabIndex = 10;
            this.worldMap1.Text = "worldMap1";
            // 
            // LocationView
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.worldMap1);
            this.Controls.Add(this.lblAltitudeData);
            this.Controls.Add(this.lblAltitude);
            this.Controls.Add(this.lblLongitudeData);
            this.Controls.Add(this.lblLongitude);
            this.Controls.Add(this.lblLatitudeData);
            this.Controls.Add(this.lblLatitude);
            this.Controls.Add(this.lblAccuracyData);
            this.Controls.Add(this.lblAccuracy);
            this.Controls.Add(this.lblSourceData);
            this.Controls.Add(this.lblSource);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "LocationView";
            this.Text = "Location Services";
            this.Load += new EventHandler(this.LocationView_Load);
            this.Closing += new CancelEventHandler(this.LocationView_Closing);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
