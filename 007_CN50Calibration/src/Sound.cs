using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Sounds
{
    /// <summary>
    /// Plays the wave sounds built into the program.
    /// </summary>
    public class Sound
    {
        private const int SND_MEMORY = 0x0004;

        [DllImport("coredll.dll")]
        private static extern int PlaySound(byte[] sound, IntPtr module, int flags);

        /// <summary>
        /// Plays the wave resource of that name and returns when it has played.
        /// </summary>
        public static void PlayWavResource(string name)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
            {
                byte[] wave = new byte[stream.Length];
                stream.Read(wave, 0, wave.Length);
                PlaySound(wave, IntPtr.Zero, SND_MEMORY);
            }
        }
    }
}
