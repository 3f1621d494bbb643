/*
 * Adapter that meets IGetUserResponse through MessageBox and IWaitIndicator through the current
 * cursor.
 */
using System.Windows.Forms;

namespace Intermec.Components.UI
{
	public class WindowsMobileUI : IGetUserResponse, IWaitIndicator
	{
		#region IWaitIndicator Members

		public bool ShowWaitIndicator
		{
            // Reports true only while the current cursor is the wait cursor; setting false puts
            // back the default cursor, not whichever cursor was there before.
            get { return Cursor.Current == Cursors.WaitCursor; }			
			set 
            {
                if (value)
                {
                    Cursor.Current = Cursors.WaitCursor;
                }
                else
                {
                    Cursor.Current = Cursors.Default;
                }
			}
		}

		#endregion

		#region IGetUserResponse Members
		/// <summary>
		/// Each overload passes its arguments to MessageBox and returns the button the user
		/// pressed.
		/// </summary>
		public DialogResult Show(string text)
		{
			return MessageBox.Show(text);
		}

		public DialogResult Show(string text, string caption)
		{
			return MessageBox.Show(text, caption);
		}

		public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			return MessageBox.Show(text, caption, buttons, icon, defaultButton);
		}
		#endregion
	}
}
