using System.Drawing;

namespace Intermec.Components.UI
{
	/// <summary>
	/// Default color values for use in UI controls
	/// </summary>
	public class Default
	{
		/// <summary>
		/// Static, so a change through the setters applies to every later read in the process.
		/// </summary>
		private static Color backColor = Color.FromArgb(49,105,198);
		private static Color foreColor = Color.White;

		public static Color BackColor
		{
			get
			{
				return(backColor);
			}
			set
			{
				backColor = value;
			}
		}

		public static Color ForeColor
		{
			get
			{
				return(foreColor);
			}
			set
			{
				foreColor = value;
			}
		}
	}
}
