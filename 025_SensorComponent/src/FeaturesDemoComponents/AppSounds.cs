using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using Intermec.DataCollection;
using static FeaturesDemoComponents.AppSettings;

namespace FeaturesDemoComponents
{
	/// <summary>
	/// Common library access point to play audio files.
	/// </summary>
	/// <remarks>
	/// AppSounds is used to play encoded audio files, playback of audio
	/// files cannot be controlled by the application.
	/// 
	/// WAV audio files can also be played by this library.
	/// </remarks>
	/// <example>
	/// Play a bad read sound.
	/// <code>
	/// AppSounds	sound  = AppSounds.BadRead;
	/// 
	/// sound.Play();
	/// </code>
	/// </example>
	/// <example>
	/// Play a beep sound.
	/// <code>
	/// AppSounds	sound  = new AppSounds( "Beep.wav" );
	/// 
	/// sound.Play();
	/// </code>
	/// </example>
	public class AppSounds
	{
		/// <summary>
		/// At most one source is used. Play prefers the file name when both are set, and does
		/// nothing when neither is.
		/// </summary>
		private byte[] soundBytes;
		private string soundPathAndFileName;

		/// <summary>
		/// Keeps the last played byte buffer pinned until the next byte sound replaces it.
		/// </summary>
		private static GCHandle playingHandle;
		private static readonly object playLock = new object();

		/// <summary>
		/// Wave Playback volume settings.
		/// </summary>
		public enum Volumes:int
		{
			/// <summary>
			/// Wave play back volume is off.
			/// </summary>
			OFF			= 0x00000000,
			/// <summary>
			/// Wave play back volume is set to low.
			/// </summary>
			LOW			= 0x33333333,
			/// <summary>
			/// Wave play back volume is set to normal.
			/// </summary>
			NORMAL		= 0x66666666,
			/// <summary>
			/// Wave play back volume is set to medium.
			/// </summary>
			MEDIUM		= unchecked((int)0x99999999),
			/// <summary>
			/// Wave play back volume is set to high.
			/// </summary>
			HIGH		= unchecked((int)0xCCCCCCCC),
			/// <summary>
			/// Wave play back volume is set to very high.
			/// </summary>
			VERY_HIGH	= unchecked((int)0xFFFFFFFF)
		}
		/// <summary>
		/// Flags used to play audio files.
		/// </summary>
		private enum Flags:int
		{
			/// <summary>
			/// Play audio file synchronuously. A sound driver called with this
			/// flag will not return until the sound has completed, this mode is
			/// defualt mode when <i>SND_ASYNC</i> is not turned on.
			/// </summary>
			SND_SYNC	 = 0x0000,		
			/// <summary>
			/// Play audio file asynchronuously. A sound driver called with this
			/// flag will return immediately after it begins playing the sound, it
			/// will also override the default mode that a sound will play
			/// synchronuously.
			/// </summary>
			SND_ASYNC	 = 0x0001,		
			/// <summary>
			/// Audio file sound is played through the sound driver and won't play
			/// the sound through the hardware buzzer if the sound driver can't
			/// play the audio file.
			/// </summary>
			SND_NODEFAULT= 0x0002,		
			/// <summary>
			/// This value indicates that <i>szSound</i> specifies a sound in the
			/// fundamental format.
			/// </summary>
			SND_MEMORY	 = 0x0004,		//szSound points to a memory file
			/// <summary>
			/// Sound played using this flag will loop continuously, until the next
			/// sound event occurs. This value must be used with the <i>SND_MEMORY</i>
			/// flag.
			/// </summary>
			SND_LOOP	 = 0x0008,		// loop the sound until next szSound
			/// <summary>
			/// If a sound is already playing when this sound event occurs then the
			/// sound driver does not play the sound for discard.
			/// </summary>
			SND_NOSTOP	 = 0x0010,		// don't stop any currently playing szSound
			/// <summary>
			/// If a sound is already playing when this flag is used then the call
			/// to the sound driver fails. If sound is playing when another sound is
			/// to be played, this flag will prevent the sound from being stopped.
			/// </summary>
			SND_NOWAIT	 = 0x00002000,	// don't wait if the driver is busy
			/// <summary>
			/// the pszSound parameter is a system-event alias in the registry or the
			/// win.ini file (<SND_APPLICATION>; <SND_SYSTEM> is always set). Do not
			/// use this flag with <i>SND_FILENAME</i>.
			/// </summary>
			SND_ALIAS	 = 0x00010000,	// name is a registry alias
			/// <summary>
			/// the phszSound parameter is an alias identifier. Use this flag with
			/// <i>SND_RESOURCE</i>, <i>SND_ALIAS</i>, and, optionally, <i>SND_APPLICATION</i>.
			/// </summary>
			SND_ALIAS_ID = 0x00110000,	// alias is a predefined ID
			/// <summary>
			/// The <i>pszSound</i> variable is a filename; <i>PszSound</i> does not
			/// actually point to a sound. the <i>hmod</i> parameter may be
			/// specified and overrides the default system note module. to the word.
			/// This flag is necessary to avoid interpreting a file name as a
			/// sound event name if the file does not exist. If that behavior is
			/// desired, do not use the <i>SND_FILENAME</i> flag.
			/// </summary>
			SND_FILENAME = 0x00020000,	// name is file name
			/// <summary>
			/// A resource is not a file and therefore cannot be indentified by a
			/// file name. If your resource used to be a file in a previous build,
			/// then you still need to use <i>SND_FILENAME</i> and pass a fully
			/// qualified path name for the second parameter. If it is now a
			/// resource, then you must use <i>SND_RESOURCE</i> and pass a valid
			/// resource identifier for the second parameter. A resource must be in
			/// the format: "TYPE_WAVE#ID" where the # is the ID of the resource
			/// such as "TYPE_WAVE#256". The _WAVE part is the type of sound to play
			/// such as ".wav", or "wav", or "_WAV", or "_wav", or "WAV", or "wav".
			///	This is a change from the Windows CE 1.0 implementation. Previously
			/// the format was TYPE_XXX, where XXX was the number of the WAVE resource.
			/// This old format has been removed since this new format more readily
			/// maps to all supported string resource types.
			/// 
			/// Sound can be played either synchronously or asynchronously.
			/// </summary>
			SND_RESOURCE = 0x00040004,	// name is resource name or atom
			
		}

		#region WCE methods for playing back sounds
		/// <summary>
		/// Native coredll.dll PlaySound function to play a WAV file.
		/// </summary>
		[DllImport("CoreDll.DLL", EntryPoint="PlaySound", SetLastError=true)]
		private static extern int WCE_PlaySound(string szSound, IntPtr hMod, int flags);

		/// <summary>
		/// Native coredll.dll PlaySound function to play WAV data held in memory.
		/// </summary>
		[DllImport("CoreDll.DLL", EntryPoint="PlaySound", SetLastError=true)]
		private static extern int WCE_PlaySoundBytes(byte[] szSound, IntPtr hMod, int flags);

		/// <summary>
		/// Returns a DWORD that contains the current volume setting of a waveform-audio output device. 
		/// </summary>
		/// <param name="device">A handle to an open waveform-audio output device. This handle is returned by the waveOutOpen function.</param>
		/// <param name="volume">Pointer to a DWORD to be filled with the current volume setting. The low-order word of this location contains the left-channel volume setting, 
		/// and the high-order word contains the right-channel setting. A value of 0xFFFF represents full volume, and a value of 0x0000 is silence. 
		/// 
		/// If a device does not support both left and right volume control, the low-order word of the specified location contains the mono volume level.</param>
		/// <returns>Returns MMSYSERR_NOERROR if successful or an error otherwise.</returns>
		[DllImport("coredll.dll", EntryPoint="waveOutGetVolume", SetLastError=true)]
		private static extern int waveOutGetVolume(IntPtr device, ref int volume);

		/// <summary>
		/// Sets the volume level of a waveform-audio output device.
		/// </summary>
		/// <param name="device">A handle to an open waveform-audio output device. This handle is returned by the waveOutOpen function.</param>
		/// <param name="volume">New volume setting. The low-order word contains the left-channel volume setting, and the high-order word contains the right-channel setting. A value of 0xFFFF represents full volume, and a value of 0x0000 is silence. 
		/// If a device does not support both left and right volume control, the low-order word of dwVolume specifies the volume level, and the high-order word is ignored</param>
		/// <returns>Returns MMSYSERR_NOERROR if successful or an error otherwise.</returns>
		[DllImport("coredll.dll", EntryPoint="waveOutSetVolume", SetLastError=true)]
		private static extern int waveOutSetVolume(IntPtr device, int volume);
		#endregion

		#region Constructors
		/// <summary>
		/// Creates an empty AppSounds object which plays nothing.
		/// </summary>
		public AppSounds()
		{}

		/// <summary>
		/// Creates an AppSounds object from a single wave file, in the PWD.
		/// This library will only play audio files which are defined as WAVE
		/// files.
		/// </summary>
		/// <param name="file">File or alias to play.</param>
		/// <example>
		/// Play a .wav sound file.
		/// <code>
		/// AppSounds	sound  = new AppSounds( "beep.wav" );
		/// 
		/// sound.Play();
		/// </code>
		/// </example>
		public AppSounds(string file)
		{
			this.soundPathAndFileName = file;		
		}

		/// <summary>
		/// Creates an AppSounds objects from wave files embedded in the
		/// application. This library will only play audio files which are
		/// defined as WAVE files.
		/// </summary>
		/// <param name="stream">Stream object which contains sound data.</param>
		/// <example>
		/// Play a sound sound in a stream.
		/// <code>
		/// MemoryStream mem = new MemoryStream();
		/// AppSounds	sound = new AppSounds( mem );
		/// 
		/// sound.Play(); //memory stream contains sound data.
		/// </code>
		/// </example>
		public AppSounds(Stream stream)
		{
			// Reads the whole stream in one call from its current position, then rewinds it for
			// the caller. A null stream leaves the object silent. Streams that cannot report
			// Length or seek throw here.
			if(stream != null)
			{
				soundBytes = new byte[stream.Length];
				// The byte count returned by Read is ignored; bytes not delivered stay zero.
				stream.Read(soundBytes, 0, (int)stream.Length );
				stream.Seek(0,System.IO.SeekOrigin.Begin);
			}
		}

		/// <summary>
		/// Creates an AppSounds object from a wav data. The data will can be a
		/// resource retrieved using a ResourceManager.
		/// </summary>
		/// <param name="bytes">WAV resource retrieved using the Resource Manager.</param>
		/// <example>
		/// Play a WAV file from a resource.
		/// <code>
		/// byte[] soundBytes = (byte[])manager.GetObject("SoundResource");
		///	AppSounds sound = new AppSounds(soundBytes); 
		/// 
		/// sound.Play();
		/// </code>
		/// </example>
		public AppSounds(byte[] bytes)
		{
			soundBytes = bytes;			
		}
		#endregion

		#region Default WAV file sounds
		/// <summary>
		/// Returns a AppSounds object which represents the default sound used
		/// by the operating system.
		/// </summary>
		public static AppSounds Default
		{
			// Each access builds a new instance naming a bare file, which PlaySound resolves
			// itself.
			get
			{
				return new AppSounds("Default.wav");
			}
		}

		/// <summary>
		/// Returns a AppSounds object which represents the error sound used
		/// by the operating system.
		/// </summary>
		public static AppSounds Error
		{
			get
			{
				return new AppSounds("Error.wav");
			}
		}
		
		/// <summary>
		/// Returns a AppSounds object which represents the bad read sound used
		/// by the application.
		/// </summary>
		public static AppSounds BadRead
		{
			get
			{				
				return new AppSounds("Type.wav");
			}
		}
		/// <summary>
		/// Returns a AppSounds object which represents the good read sound used
		/// by the application.
		/// </summary>
		public static AppSounds GoodRead
		{
			get
			{				
				return new AppSounds("Goodread.wav");
			}
		}
		/// <summary>
		/// Returns a AppSounds object which represents the key click sound used
		/// by the application.
		/// </summary>
		public static AppSounds KeyClick
		{
			get
			{				
				return new AppSounds("Keyclick.wav");
			}
		}
		/// <summary>
		/// Returns a AppSounds object which represents the message box sound used
		/// by the operating system.
		/// </summary>
		public static AppSounds MessageBox
		{
			get
			{				
				return new AppSounds("Msgbox.wav");
			}
		}

		/// <summary>
		/// Returns a AppSounds object which represents the snap shot sound used
		/// by the application.
		/// </summary>
		public static AppSounds SnapShot
		{
			get
			{
				try
				{
					// A failure building the path yields a silent instance instead of an
					// exception.
					return new AppSounds( Globals.ExecutablePath + System.IO.Path.DirectorySeparatorChar + "Snapshot.wav" );
				}
				catch
				{
					return new AppSounds();
				}
			}
		}
		#endregion

		/// <summary>
		/// Plays the loaded wav file.
		/// </summary>
		public void Play()
		{
			// Both calls are asynchronous and ignore the return value, so a missing file or bad
			// data fails silently. The byte buffer must stay alive while it plays.
			if( soundPathAndFileName != null )
				WCE_PlaySound( soundPathAndFileName, IntPtr.Zero, (int)Flags.SND_ASYNC | (int)Flags.SND_FILENAME );
			else if( soundBytes != null )
			{
				lock( playLock )
				{
					GCHandle handle = GCHandle.Alloc( soundBytes, GCHandleType.Pinned );
					WCE_PlaySoundBytes( soundBytes, IntPtr.Zero, (int)Flags.SND_ASYNC | (int)Flags.SND_MEMORY);
					if( playingHandle.IsAllocated )
						playingHandle.Free();
					playingHandle = handle;
				}
			}
		}

		/// <summary>
		/// Gets or sets the volume of the speaker for audin output only.
		/// </summary>
		/// <value>Wave volumes.</value>
		/// <example>
		/// Play a beep off the audin.
		/// <code>
		/// AppSounds	sound  = new AppSounds( "Beep.wav" );
		/// 
		/// AppSounds.DeviceVolume = AppSounds.Volumes.HIGH;
		/// sound.Play();
		/// </code>
		/// </example>
		public static Volumes DeviceVolume
		{
			// Reads the volume of the default device. Any level not exactly one of the six steps,
			// including unequal channels, reads as OFF.
			get
			{
				int oldVol			= 0;
				// The result code is ignored; on failure oldVol stays 0 and OFF is reported.
				waveOutGetVolume(IntPtr.Zero, ref oldVol);

				switch((Volumes)oldVol)
				{
					case Volumes.OFF:
						return Volumes.OFF;					
					case Volumes.LOW:
						return Volumes.LOW;					
					case Volumes.NORMAL:
						return Volumes.NORMAL;					
					case Volumes.MEDIUM:
						return Volumes.MEDIUM;					
					case Volumes.HIGH:
						return Volumes.HIGH;					
					case Volumes.VERY_HIGH:
						return Volumes.VERY_HIGH;
					default:
						return Volumes.OFF;
				}

			}set{ waveOutSetVolume(IntPtr.Zero, (int)value); }
		}
	}
}
