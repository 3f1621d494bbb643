using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Intermec.Components;
using System.Drawing;

namespace SensorComponent.ScreenBlanking
{
	/// <summary>
	/// Blanks the display by covering it with a maximized black form.
	/// </summary>
	public class BlackScreen : IBlankScreen
	{
		private Form blackWindow;
		private bool showing;

		public BlackScreen()
		{
			blackWindow = new Form();
			blackWindow.BackColor = Color.Black;
			blackWindow.WindowState = FormWindowState.Maximized;
		}

		#region IBlankScreen Members

		public bool ShowDisplay
		{
			get { return !showing; }
			set
			{
				// False shows the black window. The getter returns false while the black window is
				// shown.
				if(value == false)
				{
					blackWindow.Show();
					showing = true;
				}
				else
				{
					blackWindow.Hide();
					showing = false;
				}
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// Clearing the field makes repeated Dispose calls do nothing.
			if (blackWindow != null)
			{
				blackWindow.Close();
				blackWindow.Dispose();
				blackWindow = null;
			}
		}

		#endregion
	}
}
