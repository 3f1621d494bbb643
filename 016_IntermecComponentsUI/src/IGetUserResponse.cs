using System.Windows.Forms;

namespace Intermec.Components.UI
{
	/// <summary>
	/// Shows a message to the user and returns the button the user chose.
	/// </summary>
	public interface IGetUserResponse
	{
		DialogResult Show(string text);

		DialogResult Show(string text, string caption);

		DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton);
	}
}
