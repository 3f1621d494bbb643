namespace Intermec.Components.UI
{
	using System.Drawing;

	/// <summary>
	/// Event arguments naming an image and its index; the image is null when it was added as a
	/// file.
	/// </summary>
	public class ImageSelectedEventArgs : IndexedEventArgs
	{
		private Image image;

		public Image Image { get { return image; } }

		public ImageSelectedEventArgs(Image img, int i)
			: base(i)
		{
			image = img;
		}
	}
}
