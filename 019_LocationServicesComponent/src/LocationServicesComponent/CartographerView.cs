/*
 * Form for mapping Wi-Fi coverage: it records the signal strength of the current access point at
 * map positions the user taps. On load it connects the radio, reads saved points and the .map
 * files next to the executable, then polls the BSSID every 800 ms. Each new BSSID gets an entry
 * for the selected map. With Review checked, the recorded points for the chosen map and MAC are
 * drawn as dots coloured by strength. On closing the form stops the timer, disconnects the radio
 * and saves the points.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace LocationServicesComponent
{
	public class CartographerView  : Form
	{
		/// <summary>
		/// Shown until the first BSSID is read, and MouseUp records nothing while the label still
		/// shows it.
		/// </summary>
		const string emptyMAC  = "00-00-00-00-00-00";
		const string dataFile  = @"wifiData.xml";
		const string mapFilesDirectory = @"Maps";

		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu1;
		/// <summary>
		/// maps and mapNames are filled in the same loop, so cmbMaps.SelectedIndex indexes both.
		/// </summary>
		private List<MapInfo> maps = new List<MapInfo>();
		private List<string> mapNames = new List<string>();

		private ComboBox cmbMAC;
		private Label lblMAC;
		private WorldMap worldMap1;
		private CheckBox cbReview;
		private WifiDataList points = new WifiDataList();
		private ComboBox cmbMaps;
		private List<string> macList = new List<string>();
		/// <summary>
		/// Nine colours running from red to green; the constructor reverses them so index 0 is
		/// green.
		/// </summary>
		private List<Color> strengthColors = new List<Color>(new Color[]{Color.FromArgb(255, 0, 0), Color.FromArgb(255, 66, 0), Color.FromArgb(255, 120, 0), Color.FromArgb(255, 200, 0), Color.FromArgb(200, 255, 0), Color.FromArgb(140, 255, 0), Color.FromArgb(100, 255, 0), Color.FromArgb(50, 255, 0), Color.FromArgb(0, 255, 0)});
		private Label lblGPS;
		private System.Windows.Forms.Timer clock;
		/// <summary>
		/// Dot radius in pixels, giving a 4-pixel circle.
		/// </summary>
		private int radius = 2;

		[DllImport("80211api.dll", EntryPoint="GetBSSID")]
		static extern uint GetBSSID(StringBuilder bssid);

		[DllImport("80211api.dll", EntryPoint="GetRSSI")]
		static extern uint GetRSSI(ref int signalStrength);

		[DllImport("80211api.dll", EntryPoint="RadioConnect")]
		static extern uint RadioConnect();

		[DllImport("80211api.dll", EntryPoint="RadioDisconnect")]
		static extern uint RadioDisconnect();

		public CartographerView()
		{
			InitializeComponent();

			strengthColors.Reverse();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new MainMenu();
			this.cmbMAC = new ComboBox();
			this.lblMAC = new Label();
			this.cbReview = new CheckBox();
			this.cmbMaps = new ComboBox();
			this.worldMap1 = new WorldMap();
			this.lblGPS = new Label();
			this.SuspendLayout();
			// 
			// cmbMAC
			// 
			this.cmbMAC.Location = new Point(3, 56);
			this.cmbMAC.Name = "cmbMAC";
			this.cmbMAC.Size = new Size(162, 22);
			this.cmbMAC.TabIndex = 0;
			this.cmbMAC.Visible = false;
			this.cmbMAC.SelectedIndexChanged += new EventHandler(this.cmbMAC_SelectedIndexChanged);
			// 
			// lblMAC
			// 
			this.lblMAC.Font = new Font("Courier New", 9F, FontStyle.Regular);
			this.lblMAC.Location = new Point(3, 5);
			this.lblMAC.Name = "lblMAC";
			this.lblMAC.Size = new Size(154, 20);
			this.lblMAC.Text = emptyMAC;
			// 
			// cbReview
			// 
			this.cbReview.Location = new Point(165, 3);
			this.cbReview.Name = "cbReview";
			this.cbReview.Size = new Size(72, 20);
			this.cbReview.TabIndex = 3;
			this.cbReview.Text = "Review";
			this.cbReview.CheckStateChanged += new EventHandler(this.cbReview_CheckStateChanged);
			// 
			// cmbMaps
			// 
			this.cmbMaps.Location = new Point(3, 28);
			this.cmbMaps.Name = "cmbMaps";
			this.cmbMaps.Size = new Size(162, 22);
			this.cmbMaps.TabIndex = 4;
			this.cmbMaps.SelectedIndexChanged += new EventHandler(this.cmbMaps_SelectedIndexChanged);
			// 
			// worldMap1
			// 
			this.worldMap1.Location = new Point(0, 104);
			this.worldMap1.Name = "worldMap1";
			this.worldMap1.Size = new Size(240, 164);
			this.worldMap1.TabIndex = 2;
			this.worldMap1.Text = "worldMap1";
			this.worldMap1.MouseUp += new MouseEventHandler(this.worldMap1_MouseUp);
			this.worldMap1.Paint += new PaintEventHandler(this.worldMap1_Paint);
			// 
			// lblGPS
			// 
			this.lblGPS.Location = new Point(3, 81);
			this.lblGPS.Name = "lblGPS";
			this.lblGPS.Size = new Size(234, 20);
			// 
			// CartographerView
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new Size(240, 268);
			this.Controls.Add(this.lblGPS);
			this.Controls.Add(this.cmbMaps);
			this.Controls.Add(this.cbReview);
			this.Controls.Add(this.worldMap1);
			this.Controls.Add(this.lblMAC);
			this.Controls.Add(this.cmbMAC);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "CartographerView";
			this.Text = "Cartographer";
			this.Load += new EventHandler(this.CartographerView_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CartographerView_Closing);
			this.ResumeLayout(false);
		}
		
		private void CartographerView_Load(object sender, EventArgs e)
		{
			// The radio is connected before the timer starts polling it, and disconnected on
			// closing.
			RadioConnect();
			LoadExtraMaps();

			if(cmbMaps.Items.Count > 0 && cmbMaps.SelectedIndex ==-1)
				cmbMaps.SelectedIndex = 0;

			clock = new System.Windows.Forms.Timer();
			clock.Interval = 800;
			clock.Tick += new EventHandler(clock_Tick);
			clock.Enabled = true;
		}
		
		private void clock_Tick(object sender, EventArgs e)
		{
			// Sends the call to the form's thread when it comes from another thread.
			if(this.InvokeRequired)
			{
				this.Invoke(new EventHandler(clock_Tick), new object[]{sender, e});
				return;
			}
			
			StringBuilder bssid = new StringBuilder(128);
			// A zero return is treated as success; otherwise the label keeps its previous BSSID.
			if(GetBSSID(bssid) == 0)
			{
				lblMAC.Text = bssid.ToString();
				
				// Relies on a map being selected whenever mapNames is non-empty, which
				// LoadExtraMaps sets up by selecting index 0.
				if(this.mapNames.Count > 0 && !points.ContainsMacAndMap(this.mapNames[cmbMaps.SelectedIndex], lblMAC.Text))
				{
					points.Add(this.mapNames[cmbMaps.SelectedIndex], lblMAC.Text);
					if(cmbMAC.Items.Contains(lblMAC.Text) == false)
						cmbMAC.Items.Add(lblMAC.Text);
					if(cmbMAC.SelectedIndex == -1)
						cmbMAC.SelectedIndex = 0;
				}
			}
		}

		private void CartographerView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The timer is stopped before the radio is disconnected, so no later tick polls a
			// disconnected radio.
			clock.Tick -= clock_Tick;
			clock.Enabled = false;
			clock.Dispose();
			clock = null;
			RadioDisconnect();
			

			Save();
		}


		private void worldMap1_Paint(object sender, PaintEventArgs e)
		{
			if(cbReview.Checked && this.cmbMaps.Items.Count > 0 
				&& this.cmbMAC.Items.Count > 0 && this.cmbMAC.SelectedIndex >= 0 && this.cmbMaps.SelectedIndex >= 0)
			{
				// Recorded points for the selected map name and MAC.
				List<PositionStrength> ps = points[(string)cmbMaps.Items[this.cmbMaps.SelectedIndex], (string)cmbMAC.Items[this.cmbMAC.SelectedIndex]];

				for(int i = 0; i < ps.Count; i++)
				{
					SolidBrush brush = new SolidBrush(GetStrengthColor(ps[i].Strength));
					Point p = ConvertLocationToPoint(ps[i].Latitude, ps[i].Longitude);
					// Turns form coordinates into map-control coordinates. Because the map spans y
					// 104 to 268, the form's client height, the minimum latitude gives 268 - 104 =
					// 164, the map's bottom edge.
					p.X = p.X - worldMap1.Location.X;
					p.Y = p.Y - worldMap1.Location.Y;
					e.Graphics.FillEllipse(brush, new Rectangle(p.X - radius, p.Y - radius, radius*2, radius*2));
				}
			}
		}
		private Point ConvertLocationToPoint(float lat, float lon)
		{
			// Linear interpolation across the image bounds: longitude 0 on a -180..180 map 240
			// pixels wide gives X = 120.
			return new Point((int)((lon - worldMap1.ImageMinimumLongitude) / (worldMap1.ImageMaximumLongitude - worldMap1.ImageMinimumLongitude) * worldMap1.Width), this.ClientSize.Height - (int)((lat - worldMap1.ImageMinimumLatitude) / (worldMap1.ImageMaximumLatitude - worldMap1.ImageMinimumLatitude) * worldMap1.Height));
		}

		private Color GetStrengthColor(int strength)
		{
			// A strength of -30 maps to index 0 (green) and -100 maps to 1 × 8 = index 8 (red),
			// while -65 gives 0.5 × 8 = index 4.
			strength += 30;
			strength *= -1;
			float scalor = strength / 70.0f;
			int index = (int)((scalor) * (this.strengthColors.Count-1));
			try
			{
				return this.strengthColors[index];
			}
			catch
			{
				// An index outside 0..8, from strengths well above -30 or below -100, falls back
				// to white; truncation toward zero still sends -25 to index 0.
				return Color.White;
			}
		}

		private void LoadExtraMaps()
		{
			maps.Clear();
			mapNames.Clear();
			cmbMaps.Items.Clear();

			// Saved points replace the current list, and each distinct MAC in them is added to
			// cmbMAC once.
			points = WifiDataList.Load(dataFile);
			for(int i = 0; i < points.Count; i++)
				if(cmbMAC.Items.Contains(points[i].MacAddress) == false)
					cmbMAC.Items.Add(points[i].MacAddress);

			// The code base is turned into a local path, so the Maps folder is looked up beside
			// the executable.
			string execDir = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
			execDir = System.IO.Path.Combine(execDir, mapFilesDirectory);

			if(System.IO.Directory.Exists(execDir) == true)
			{
				List<string> filenames = new List<string>(System.IO.Directory.GetFiles(execDir, "*.map"));
				// Sorting keeps the combo order, and so the shared indices, the same on every
				// load.
				filenames.Sort();
				for(int i = 0; i < filenames.Count; i++)
				{
					maps.Add(new MapInfo(filenames[i]));
					mapNames.Add(Path.GetFileNameWithoutExtension(filenames[i]));
					if(this.cmbMaps.Items.Contains(Path.GetFileNameWithoutExtension(filenames[i])) == false)
						cmbMaps.Items.Add(Path.GetFileNameWithoutExtension(filenames[i]));
				}
			}

			if(cmbMaps.Items.Count > 0 && cmbMaps.SelectedIndex ==-1)
				cmbMaps.SelectedIndex = 0;
			if(cmbMAC.Items.Count > 0 && cmbMAC.SelectedIndex == -1)
				cmbMAC.SelectedIndex = 0;
		}
		
		private void UpdateMapImage()
		{
			MapInfo mapInfo = null;
			PointF location = new Position(worldMap1.Latitude, worldMap1.Longitude);

			// The combo index is used directly as an index into maps, relying on both lists being
			// filled in the same order.
			mapInfo = maps[cmbMaps.SelectedIndex];

			if(mapInfo != null)
			{
				worldMap1.MapImage = mapInfo.Image;
				// MapInfo coordinates use Y for latitude and X for longitude.
				worldMap1.ImageMaximumLatitude = mapInfo.MaxImageCoordinates.Y;
				worldMap1.ImageMinimumLatitude = mapInfo.MinImageCoordinates.Y;
				worldMap1.ImageMaximumLongitude = mapInfo.MaxImageCoordinates.X;
				worldMap1.ImageMinimumLongitude = mapInfo.MinImageCoordinates.X;
			}
			else
			{
				worldMap1.MapImage = null;
			}
			worldMap1.Invalidate();
		}

		private void Save()
		{
			WifiDataList.Save(points, dataFile);
		}

		private void cmbMaps_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateMapImage();
		}

		private void worldMap1_MouseUp(object sender, MouseEventArgs e)
		{
			// A point is recorded only after a BSSID has been read, outside review mode and with a
			// map selected; otherwise the tapped coordinates are shown instead.
			if(string.Compare(emptyMAC, lblMAC.Text) != 0 && cbReview.Checked == false && cmbMaps.SelectedIndex >= 0)
			{
				PositionStrength ps = new PositionStrength();
				// These are the coordinates WorldMap last set while tracking mouse movement.
				ps.Latitude = (float)worldMap1.Latitude;
				ps.Longitude = (float)worldMap1.Longitude;
				// GetRSSI writes the current strength straight into the new point, and its return
				// code is ignored.
				GetRSSI(ref ps.Strength);

				points.Add(this.mapNames[cmbMaps.SelectedIndex], lblMAC.Text, ps);
			}
			else
			{
				lblGPS.Text = worldMap1.Latitude.ToString() + " " + worldMap1.Longitude.ToString();
			}
		}

		private void cbReview_CheckStateChanged(object sender, EventArgs e)
		{
			cmbMAC.Visible = cbReview.Checked;
			worldMap1.Invalidate();

			// Each switch between recording and review writes the data file.
			Save();
			lblGPS.Text = string.Empty;
		}

		private void cmbMAC_SelectedIndexChanged(object sender, EventArgs e)
		{
			worldMap1.Invalidate();
		}
	}
}
