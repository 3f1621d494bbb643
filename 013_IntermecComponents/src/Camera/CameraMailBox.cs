/*
 * Wraps a named MailBox with two entries that camera processes use to coordinate: a Hosted flag
 * stored as the integer 1 or 0, and a Shutdown entry holding the ID of the process it targets. The
 * first subscription to ShutdownRequested hooks the base ContentsChanged event. On each change the
 * handler checks whether the Shutdown entry names the current process, deletes it and then raises
 * ShutdownRequested.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using Intermec.Components.Shared;

namespace Intermec.Components.Camera
{
	/// <summary>
	/// Custom mailbox holder designed for the Camera.
	/// </summary>
	public class CameraMailBox:MailBox
	{
		#region Variables

		private const string hostedMappingName = "Hosted";
		private const string shutdownMappingName = "Shutdown";

		private bool contentsChangedHooked = false;
		private static readonly bool defaultHostedValue = false;

		#endregion

		#region Events

		/// <summary>
		/// Triggered when the command has been issued somewhere else to
		/// shutdown the viewfinder portion of the camera.
		/// </summary>
		private event Action _ShutdownRequested;
		public event Action ShutdownRequested
		{
			add
			{
				// The base handler is attached only on the first subscription, and removing
				// subscribers never detaches it.
				if (!contentsChangedHooked)
				{
					ContentsChanged += new Action(CameraMailBox_ContentsChanged);
					contentsChangedHooked = true;
				}

				_ShutdownRequested += value;
			}
			remove { _ShutdownRequested -= value; }
		}

		#endregion

		#region Properties

		public bool Hosted
		{
			get
			{
				try
				{
					// Only a stored int equal to 1 counts as hosted; a null reply, a string or any
					// other number reads as false. If the lookup throws, 0 is written back so the
					// entry exists for later reads.
					object reply = LookForMessage(hostedMappingName);
					return reply is int && (int)reply == 1;
				}
				catch
				{
					SendMessage(hostedMappingName, (defaultHostedValue) ? 1 : 0);
					return defaultHostedValue;
				}
			}
			set
			{
				SendMessage(hostedMappingName, (value) ? 1 : 0);
			}
		}

		public bool ShutdownMessageExists
		{
			get
			{
				bool result = false;

				object reply = LookForMessage(shutdownMappingName);
				if (reply != null)
				{
					int processID = 0;

					try
					{
						// The sender may store the ID as text or as an int; text that fails to
						// parse leaves processID at 0.
						if (reply is string)
							processID = int.Parse((string)reply);
						else if (reply is int)
							processID = (int) reply;
					}
					catch { }

					// If the message in the mailbox matches the current process, then
					// we know it was meant for us.
					int currentID = Process.GetCurrentProcess().Id;
					if (processID == currentID)
						result = true;
				}

				return result;
			}
		}

		#endregion

		#region Constructor

		public CameraMailBox(string name) : base(name) { }

		#endregion

		#region Methods

		public void ClearHostedValue()
		{
			this.DeleteMessage(hostedMappingName);
		}

		public void ClearShutdownMessage()
		{
			this.DeleteMessage(shutdownMappingName);
		}

		public void SendShutdownMessage(int processID)
		{
			this.SendMessage(shutdownMappingName, processID);
		}

		#endregion

		#region Event Handlers

		private void CameraMailBox_ContentsChanged()
		{
			if (this.ShutdownMessageExists)
			{
				// The entry is deleted before subscribers run, so later content changes do not
				// find it and raise the event again.
				this.ClearShutdownMessage();

				if (_ShutdownRequested != null)
					_ShutdownRequested();
			}
		}

		#endregion
	}
}
