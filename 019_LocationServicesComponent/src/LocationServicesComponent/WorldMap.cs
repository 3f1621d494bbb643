using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace LocationServicesComponent
{
	/// <summary>
	/// Control that displays a map, models the specified location as a point and fires an event on mouse operations.
	/// </summary>
	public class WorldMap :  Control
	{
		#region Members

		/// <summary>
		/// Mintimum latitude
		/// </summary>
		private double minimumLatitude  = -90;
		/// <summary>
		/// Maximum latitude
		/// </summary>
		private double maximumLatitude  = 90;
		/// <summary>
		/// Minimum longitude
		/// </summary>
		private double minimumLongitude = -180;
		/// <summary>
		/// Maximum longitude
		/// </summary>
		private double maximumLongitude = 180;
		/// <summary>
		/// Width of the pen that is used to draw the cross-hairs
		/// </summary>
		private float penWidth = 1;
		/// <summary>
		/// Image to draw for the map.
		/// </summary>
		private Image image;

		/// <summary>
		/// Latitude of the control
		/// </summary>
		private double latitude;
		/// <summary>
		/// Longitude of the control
		/// </summary>
		private double longitude;

		/// <summary>
		/// Handlers of the UserSelectedLocation event
		/// </summary>
		private System.EventHandler userSelectedLocationHandler = null;

		/// <summary>
		/// The user modified the location.
		/// </summary>
		public event System.EventHandler UserSelectedLocation
		{
			// Synchronized locks the instance, so concurrent add and remove calls cannot lose a
			// handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { userSelectedLocationHandler = (System.EventHandler) System.Delegate.Combine(userSelectedLocationHandler, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { userSelectedLocationHandler = (System.EventHandler) System.Delegate.Remove(userSelectedLocationHandler, value); }
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Image to display in the background.  The recommended size for the image is a square. However if the image is not square, it might be stretched.
		/// </summary>
		public Image MapImage
		{
			get	{ return image;		}
			set	{ image = value;	}
		}
		/// <summary>
		/// Latitude of the control
		/// </summary>
		public double Latitude
		{
			get { return latitude; }
			set { latitude = value;	}
		}
		/// <summary>
		/// Longitude of the control
		/// </summary>
		public double Longitude
		{
			get { return longitude; }
			set { longitude = value; }
		}
		/// <summary>
		/// Width of the pen to draw the cross-hairs
		/// </summary>
		public float PenWidth
		{
			get { return penWidth; }
			set { penWidth = value;	}
		}	
		/// <summary>
		/// Maximum longitude of the map in MapImage.
		/// </summary>
		public double ImageMaximumLongitude
		{
			// Each maximum must differ from its minimum; equal bounds divide by zero in the
			// coordinate mappings.
			get { return maximumLongitude; }
			set { maximumLongitude = value;	}
		}	
		/// <summary>
		/// Minimum longitude of the map in MapImage.
		/// </summary>
		public double ImageMinimumLongitude
		{
			get { return minimumLongitude; }
			set { minimumLongitude = value;	}
		}			
		/// <summary>
		/// Maximum latitude of the map in MapImage.
		/// </summary>
		public double ImageMaximumLatitude
		{
			get { return maximumLatitude; }
			set { maximumLatitude = value;	}
		}	
		/// <summary>
		/// Minimum Latitude of the map in MapImage.
		/// </summary>
		public double ImageMinimumLatitude
		{
			get { return minimumLatitude; }
			set { minimumLatitude = value; }
		}		

		#endregion
	
		#region Control Overrides
		/// <summary>
		/// Left empty because OnPaint covers the whole area; erasing first would cause flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// ignore
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Drawing goes to an offscreen bitmap, which is then copied to the screen in one step.
			// A new bitmap is made on each paint.
			Bitmap barePaint = new Bitmap(this.Width, this.Height);
			Graphics newGraphics = Graphics.FromImage(barePaint);

			// if there is an image to display, draw it
			if(image != null)
				newGraphics.DrawImage(image, new Rectangle(0, 0, Width, Height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
			else
				newGraphics.Clear(this.BackColor);

			// Cross-hairs are drawn only when the current position lies inside the image bounds.
			if(ImageMinimumLatitude <= Latitude && Latitude <= ImageMaximumLatitude && ImageMinimumLongitude <= Longitude && Longitude <= ImageMaximumLongitude)
			{
				Pen p = new Pen(ForeColor, penWidth);
				// Y is flipped so north is up. With latitudes -90..90 and a height of 164,
				// latitude 0 gives y = 164 - 82 = 82.
				Point center = new Point((int)((Longitude - ImageMinimumLongitude)/(ImageMaximumLongitude - ImageMinimumLongitude) * this.Width), this.Height - (int)((Latitude - ImageMinimumLatitude)    /(ImageMaximumLatitude - ImageMinimumLatitude) * Height) );

				newGraphics.DrawLine(p, 0        , center.Y,          Width,  center.Y);
				newGraphics.DrawLine(p, center.X,            0, center.X, Height);
			}

			// build the graphics control from the image
			base.OnPaint(new PaintEventArgs(newGraphics, e.ClipRectangle));

			// Subscribers' drawing went into the same bitmap, so one blit shows everything.
			e.Graphics.DrawImage(barePaint, 0, 0);

			newGraphics.Dispose();
			newGraphics = null;

			barePaint.Dispose();
			barePaint = null;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
      
			if(Enabled)
			{
				// Inverse of the paint mapping. With a width of 240 and longitudes -180..180, x =
				// 60 gives -90.
				this.longitude = (double)e.X / this.Width * (ImageMaximumLongitude - ImageMinimumLongitude) + ImageMinimumLongitude;
				this.latitude  = ImageMaximumLatitude - (double)e.Y / Height * (ImageMaximumLatitude - ImageMinimumLatitude);

				this.Invalidate();

				// The event fires only on mouse movement, never when the properties are set from
				// code.
				if(this.userSelectedLocationHandler != null)
					this.userSelectedLocationHandler(this, new EventArgs());
			}
		}
		#endregion
	}
}
