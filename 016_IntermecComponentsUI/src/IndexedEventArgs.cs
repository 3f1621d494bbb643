namespace Intermec.Components.UI
{
	using System;

	/// <summary>
	/// Event Arguments for Events which have a specific Index within their arguments
	/// </summary>
	public class IndexedEventArgs : EventArgs
	{
		/// <summary>
		/// Plain index; no range is enforced.
		/// </summary>
		private int index;

		/// <summary>
		/// Gets or sets the index of the event.
		/// </summary>
		/// <value>The index.</value>
		public int Index { get { return index; } set { index = value; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="IndexedEventArgs"/> class with the specified index.
		/// </summary>
		/// <param name="i">The index.</param>
		public IndexedEventArgs(int i)
		{
			index = i;
		}
	}
}
