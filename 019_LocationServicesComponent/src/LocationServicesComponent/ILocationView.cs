using System;
using System.Windows.Forms;
using Intermec.LocationService.Consumer;
using Intermec.Components;

namespace LocationServicesComponent
{
	/// <summary>
	/// Interface that defines the requirements for a view that is compatible with this demo.
	/// </summary>
	public interface ILocationView : IModal, IDisposable
	{
		/// <summary>
		/// Reference to the datastructure that this demo uses.
		/// </summary>
		LocationData Data
		{
			// Implementers must let the data object be both read and replaced.
			get;
			set;
		}

		/// <summary>
		/// Asks the user a yes or no question.
		/// </summary>
		/// <param name="text">The question you want to ask the user</param>
		/// <returns>Users answer</returns>
		DialogResult AskYesNoQuestion(string text);
		/// <summary>
		/// Starts the view on its own thread.
		/// </summary>
		void Show();
		/// <summary>
		/// Dispalys new data that was received by the location engine.
		/// </summary>
		/// <param name="latitude">Latitude where the device is: +- (-90 to 90)</param>
		/// <param name="longitude">Longitiude where the device is -- (-180 to 180)</param>
		/// <param name="altitude">Altitude</param>
		/// <param name="provider">Kind of service that produced the data.</param>
		void DisplayLocation(double latitude, double longitude, float? altitude, LocationData.ProviderTypeValues? provider);
	}
}
