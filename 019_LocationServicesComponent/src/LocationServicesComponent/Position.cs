/*
 * Latitude and longitude stored as floats, with implicit conversions to and from PointF that put
 * longitude in X and latitude in Y. PositionStrength adds a signal strength and starts at (0, 0).
 */
using System.Windows.Forms;
using System.Drawing;

namespace LocationServicesComponent
{
	#region Position 
	public class Position
	{ 
		public float Latitude;
		public float Longitude;
  
		/// <summary>
		/// Doubles are narrowed to float, so extra precision is lost.
		/// </summary>
		public Position(double lat, double lon)
			:this((float)lat, (float)lon)
		{
		}
		public Position(float lat, float lon)
		{
			this.Latitude  = lat;
			this.Longitude = lon;
		}

		public override string ToString()
		{
			return "(" + Latitude.ToString() + "," + Longitude.ToString() + ")";
		}
		
		public static implicit operator PointF(Position p)
		{
			return new PointF(p.Longitude, p.Latitude);
		}
		public static implicit operator Position(PointF p)
		{
			return new Position(p.Y, p.X);
		}
	}
	#endregion

	#region PositionStrength
	public class PositionStrength : Position
	{
		public int Strength;

		public PositionStrength()
			:base(0, 0)
		{
		}
	}
	#endregion
}
