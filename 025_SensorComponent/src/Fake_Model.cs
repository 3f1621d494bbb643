/*
 * Plays back a scripted series of accelerometer readings, raising NewReading from a background
 * thread as if they came from a sensor. Each Moment holds x, y, z and a delay in milliseconds. The
 * thread starts the first time Enabled is set, and Enabled, Restart and Dispose signal one shared
 * event to cut its waits short. With Loop set, playback starts over after the last moment.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Intermec.Components;
using SensorComponent.ScanGesture;

namespace SensorComponent
{
	public class Fake_Model : IModel, IDisposable
	{
		private List<Moment> playback = new List<Moment>();
		private int momentIndex;
		private IntPtr interuptHandle = IntPtr.Zero;
		private Thread playbackThread;
		private bool enabled;
		private bool shuttingDown;
		double x;
		double y;
		double z;
		private int lastMomentChange;
		private bool loop;

		public Fake_Model(params double[] args)
			: this()
		{
			// Arguments come in groups of four (x, y, z, delay in ms), and if the count is not a
			// multiple of four, no moments are loaded. For example, (0, 0, 1, 200) loads one
			// moment, raised more than 200 ms after the thread starts.
			if (args.Length % 4 == 0)
			{
				for (int i = 0; i < args.Length; i += 4)
				{
					playback.Add(new Moment(args[i], args[i + 1], args[i + 2], (int)args[i + 3]));
				}
			}
			// The G_Force properties report the values of the first moment.
			if (playback.Count > 0)
			{
				x = playback[0].X;
				y = playback[0].Y;
				z = playback[0].Z;
			}
		}

		public Fake_Model()
		{
			if (interuptHandle == IntPtr.Zero)
			{
				// The parameterless constructor, also run first by the other one, creates the
				// event that wakes the playback thread.
				interuptHandle = PInvoke.CreateEvent(false, null);
			}
		}

		private void PlaybackThreadMethod()
		{
			lastMomentChange = Environment.TickCount;
			while (!shuttingDown)
			{
				// Playback runs through every entry, the last one included.
				if (playback != null && playback.Count > 0 && momentIndex < playback.Count && Enabled)
				{
					// A moment fires once more than its delay has passed since the previous
					// reading, or at once if its delay is zero. Otherwise the thread waits up to
					// that delay and checks again, waking early if the event is signalled.
					if (lastMomentChange == 0 || playback[momentIndex].TimeIndex == 0 || 
						(Environment.TickCount - lastMomentChange) > playback[momentIndex].TimeIndex)
					{
						// A reader is removed only between readings (see NewReading), so it may be
						// disposed once it has been removed.
						lock (this)
						{
							if (newReading != null)
							{
								newReading.Invoke(playback[momentIndex].X, playback[momentIndex].Y, playback[momentIndex].Z);
							}
						}
						lastMomentChange = Environment.TickCount;
						momentIndex++;
					}
					else
					{
						PInvoke.WaitForSingleObject(interuptHandle, playback[momentIndex].TimeIndex);
					}
				}
				else if (playback.Count > 0 && momentIndex >= playback.Count && Loop)
				{
					Restart();
				}
				else
				{
					PInvoke.WaitForSingleObject(interuptHandle, 500);
				}
			}
		}

		public bool Loop
		{
			get { return loop; }
			set { loop = value; }
		}

		public void Restart()
		{
			if (playback.Count > 0)
			{
				momentIndex = 0;
				PInvoke.SetEvent(interuptHandle);
			}
		}

		#region IModel Members

		AccelerometerReading newReading;

		public event AccelerometerReading NewReading
		{
			add { newReading += value; }
			remove { lock (this) { newReading -= value; } }
		}

		public double G_Force_X
		{
			get { return x; }
		}

		public double G_Force_Y
		{
			get { return y; }
		}

		public double G_Force_Z
		{
			get { return z; }
		}

		public bool Enabled
		{
			get { return enabled; }
			set 
			{ 
				enabled = value;
				if(playbackThread == null)
				{
					playbackThread = new Thread(PlaybackThreadMethod);
					playbackThread.IsBackground = true;
					playbackThread.Start();
				}
				PInvoke.SetEvent(interuptHandle);
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (interuptHandle != IntPtr.Zero)
			{
				shuttingDown = true;
				PInvoke.SetEvent(interuptHandle);
				// The short sleep gives the loop a chance to see shuttingDown and end before Abort
				// is called.
				Thread.Sleep(100);
			}
			if (playbackThread != null)
			{
				playbackThread.Abort();
				playbackThread = null;
			}
		}

		#endregion
	}
}
