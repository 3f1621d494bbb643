namespace Intermec.Components.UI
{
	/// <summary>
	/// Shows or hides the indicator that tells the user to wait.
	/// </summary>
	public interface IWaitIndicator
	{
		bool ShowWaitIndicator { get; set; }
	}
}
