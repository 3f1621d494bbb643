/*
 * Starts the camera only when CameraController reports support; otherwise it shows a localized
 * not-supported message. Before Start it reads and clears the Hosted flag from a mailbox named
 * after the controller, and a hosted launch turns off the exit confirmation. Errors are logged,
 * and the controller is disposed on both branches.
 */
using System;
using System.Windows.Forms;

using Intermec.Components.Shared;


namespace Intermec.Components.Camera
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[MTAThread]
		static void Main(string[] parameters)
		{
			CameraController control = new CameraController();

			if (control.Supported)
			{
				try
				{
					Cursor.Current = Cursors.WaitCursor;

					CameraMailBox mailbox = new CameraMailBox(control.Name);
					if (mailbox.Hosted)
					{
						mailbox.ClearHostedValue();
						mailbox.Dispose();

						control.ShowExitConfirmation = false;
					}
					else
					{
						mailbox.Dispose();

						control.ShowExitConfirmation = true;
					}

					control.Start(parameters);
				}
				catch (Exception ex)
				{
					DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString());
				}
			}
			else
			{
				MessageBox.Show(ObjectStore.GetString("Camera",
					"Camera_MessageBox_HardwareNotSupported"));
			}

			control.Dispose();
			control = null;
		}
	}
}
