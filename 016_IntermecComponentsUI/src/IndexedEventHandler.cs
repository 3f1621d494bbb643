namespace Intermec.Components.UI
{
	/// <summary>
	/// Handles an event that carries an index, such as the button pressed.
	/// </summary>
	public delegate void IndexedEventHandler(object sender, IndexedEventArgs e);
}
