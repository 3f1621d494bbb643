/*
 * Plays WAV sounds through PlaySound from CoreDll, taking the sound either from a file path or
 * from an in-memory byte buffer. It also reads and sets the device wave volume through
 * waveOutGetVolume and waveOutSetVolume. An instance is built from a file name, a stream or a byte
 * array, and the static named sounds create a fresh file-based instance on every access. Playback
 * from bytes is asynchronous, so the buffer is pinned through a static handle shared by all
 * instances. That handle is replaced under a lock each time a byte sound is played. Save writes
 * out either a copy of the file or the raw bytes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Intermec.Components.UI
{
    public class AppSounds
    {
        #region Private Variables
        /// <summary>
        /// Enums used for sound file playback
        /// </summary>
        private enum Flags : int
        {
            /// <summary>System Sync</summary>
            SND_SYNC = 0x0000,

            /// <summary>Async</summary>
            SND_ASYNC = 0x0001,

            /// <summary>No Default Flag</summary>
            SND_NODEFAULT = 0x0002,

            /// <summary>Sound in Memory</summary>
            SND_MEMORY = 0x0004,

            /// <summary>Sound should loop</summary>
            SND_LOOP = 0x0008,

            /// <summary>Don't stop the sound</summary>
            SND_NOSTOP = 0x0010,

            /// <summary>Don't wait flag</summary>
            SND_NOWAIT = 0x00002000,

            /// <summary>Use alias</summary>
            SND_ALIAS = 0x00010000,

            /// <summary>Alias with an ID</summary>
            SND_ALIAS_ID = 0x00110000,

            SND_FILENAME = 0x00020000,
            SND_RESOURCE = 0x00040004
        }

        /// <summary>
        /// Set only by the stream and byte-array constructors; it stays null when a file name is
        /// used.
        /// </summary>
        private byte[] soundBytes;
        private string soundPathAndFileName;

        /// <summary>
        /// Keeps the last played byte buffer pinned until the next byte sound replaces it.
        /// </summary>
        private static GCHandle playingHandle;
        /// <summary>
        /// Serializes swapping playingHandle when several threads play byte sounds at once.
        /// </summary>
        private static readonly object playLock = new object();
        #endregion

        #region Public Variables
        /// <summary>
        /// The values are waveOut volume words whose low and high 16 bits hold the left and right
        /// channel levels; for example, LOW gives 0x3333 per channel, about 20% of 0xFFFF.
        /// </summary>
        public enum Volumes : int
        {
            OFF = 0x00000000,
            LOW = 0x33333333,
            NORMAL = 0x66666666,
            /// <summary>
            /// Values above int.MaxValue need unchecked so they wrap to negative ints.
            /// </summary>
            MEDIUM = unchecked((int)0x99999999),
            HIGH = unchecked((int)0xCCCCCCCC),
            VERY_HIGH = unchecked((int)0xFFFFFFFF),
            // The name the camera component uses
            off = OFF
        }
        #endregion

        #region P/Invoke Declarations
        /// <include file='doc.xml' path='doc/methods[@name="WCE_PlaySound"]/*' />
        [DllImport("CoreDll.DLL", EntryPoint = "PlaySound", SetLastError = true)]
        private static extern int WCE_PlaySound(string szSound, IntPtr hMod, int flags);

        /// <include file='doc.xml' path='doc/methods[@name="WCE_PlaySoundBytes"]/*' />
        [DllImport("CoreDll.DLL", EntryPoint = "PlaySound", SetLastError = true)]
        private static extern int WCE_PlaySoundBytes(byte[] szSound, IntPtr hMod, int flags);

        /// <include file='doc.xml' path='doc/methods[@name="waveOutSetVolume"]/*' />
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int waveOutSetVolume(IntPtr device, int volume);

        /// <include file='doc.xml' path='doc/methods[@name="waveOutGetVolume"]/*' />
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int waveOutGetVolume(IntPtr device, ref int volume);
        #endregion

        #region Constructors

        /// <summary>
        /// Leaves both path and bytes null, so Play and Save do nothing; SnapShot uses this as its
        /// fallback.
        /// </summary>
        public AppSounds()
        {}

        public AppSounds(string file)
        { 
            soundPathAndFileName = file; 
        }

        /// <summary>
        /// A null stream leaves the instance empty. Otherwise the stream is read into a buffer of
        /// its full length and then rewound to the start.
        /// </summary>
        public AppSounds(Stream stream)
        {
            if (stream != null)
            {
                soundBytes = new byte[stream.Length];
                stream.Read(soundBytes, 0, (int)stream.Length);
                stream.Seek(0, SeekOrigin.Begin);
            }
        }

        public AppSounds(byte[] bytes)
        { 
            // The array is stored by reference, so later changes by the caller alter what Play
            // sends.
            soundBytes = bytes; 
        }
        #endregion

        #region Public Properties
        /// <include file='doc.xml' path='doc/properties[@name="Default"]/*' />
        public static AppSounds Default
        {
            // Each access builds a new instance that holds only a bare file name.
            get { return new AppSounds("Default.wav"); }
        }


        /// <include file='doc.xml' path='doc/properties[@name="Error"]/*' />
        public static AppSounds Error
        {
            get { return new AppSounds("Error.wav"); }
        }


        /// <include file='doc.xml' path='doc/properties[@name="BadRead"]/*' />
        public static AppSounds BadRead
        {
            get { return new AppSounds("Type.wav"); }
        }


        /// <include file='doc.xml' path='doc/properties[@name="GoodRead"]/*' />
        public static AppSounds GoodRead
        {
            get { return new AppSounds("Goodread.wav"); }
        }


        /// <include file='doc.xml' path='doc/properties[@name="KeyClick"]/*' />
        public static AppSounds KeyClick
        {
            get { return new AppSounds("Keyclick.wav"); }
        }


        /// <include file='doc.xml' path='doc/properties[@name="MessageBox"]/*' />
        public static AppSounds MessageBox
        {
            get { return new AppSounds("Msgbox.wav"); }
        }


        /// <include file='doc.xml' path='doc/properties[@name="SnapShot"]/*' />
        public static AppSounds SnapShot
        {
            get
            {
                AppSounds snap = null;

                try
                {
                    // Looks for the file next to the calling assembly's CodeBase; any failure
                    // yields an empty instance that plays nothing.
                    string pathToAppDir = Path.GetDirectoryName(Assembly.GetCallingAssembly().GetName().CodeBase);
                    snap = new AppSounds(Path.Combine(pathToAppDir, "Shapshot.wav"));
                }
                catch
                {
                    snap = new AppSounds();
                }

                return snap;
            }
        }


        /// <include file='doc.xml' path='doc/properties[@name="DeviceVolume"]/*' />
        public static Volumes DeviceVolume
        {
            get
            {
                int vol = 0;
                waveOutGetVolume(IntPtr.Zero, ref vol);
                // Only an exact match of a preset maps to its enum value; any other level, such as
                // uneven channels, is reported as OFF.
                switch (vol)
                {
                    case (int)Volumes.OFF:
                        return Volumes.OFF;
                    case (int)Volumes.MEDIUM:
                        return Volumes.MEDIUM;
                    case (int)Volumes.LOW:
                        return Volumes.LOW;
                    case (int)Volumes.NORMAL:
                        return Volumes.NORMAL;
                    case (int)Volumes.HIGH:
                        return Volumes.HIGH;
                    case (int)Volumes.VERY_HIGH:
                        return Volumes.VERY_HIGH;
                }
                return Volumes.OFF;
            }
            set
            {
                // The enum value is passed as the combined two-channel word, so both channels get
                // the same level.
                waveOutSetVolume(IntPtr.Zero, (int)value);
            }
        }
        #endregion

        #region Public Methods
        /// <include file='doc.xml' path='doc/members[@name="Play"]/*' />
        public void Play()
        {
            // A file path takes priority over bytes, and both branches use SND_ASYNC, so Play
            // returns without waiting for the sound to finish.
            if (soundPathAndFileName != null)
            {
                WCE_PlaySound(soundPathAndFileName, IntPtr.Zero,
                    (int)(Flags.SND_ASYNC | Flags.SND_FILENAME));
            }
            else if (soundBytes != null)
            {
                lock (playLock)
                {
                    // The new buffer is pinned before playback starts, and the previous handle is
                    // freed only after the new PlaySound call. This order keeps a buffer pinned as
                    // long as it may still be playing.
                    GCHandle handle = GCHandle.Alloc(soundBytes, GCHandleType.Pinned);
                    WCE_PlaySoundBytes(soundBytes, IntPtr.Zero,
                        (int)(Flags.SND_ASYNC | Flags.SND_MEMORY));
                    if (playingHandle.IsAllocated)
                        playingHandle.Free();
                    playingHandle = handle;
                }
            }
        }


        /// <include file='doc.xml' path='doc/members[@name="Save"]/*' />
        public void Save(string pathAndFilename)
        {
            if (!string.IsNullOrEmpty(soundPathAndFileName))
            {
                // File.Copy without the overwrite flag throws if the destination already exists.
                File.Copy(soundPathAndFileName, pathAndFilename);
            }
            else if (soundBytes != null && soundBytes.Length > 0)
            {
                StreamWriter sw = null;
                BinaryWriter bw = null;
                // A write failure is captured so both writers are closed in finally before the
                // exception is thrown again.
                Exception ex = null;

                try
                {
                    sw = new StreamWriter(pathAndFilename);
                    bw = new BinaryWriter(sw.BaseStream);
                    bw.Write(soundBytes);
                }
                catch (Exception e)
                {
                    ex = e;
                }
                finally
                {
                    if (bw != null)
                    {
                        bw.Close();
                        bw = null;
                    }

                    if (sw != null)
                    {
                        sw.Close();
                        sw = null;
                    }

                    if (ex != null)
                    {
                        throw ex;
                    }
                }
            }
        }
        #endregion
    }
}
