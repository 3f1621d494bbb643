// Stand-in for the device's own magnetic stripe reader (Intermec.DataCollection.MagneticStripe).
// The reader reads only the swipes in the file that the environment variable MAGSTRIPE_SWIPES_FILE
// names, one swipe a line as its three tracks separated by '|' ("track1|track2|track3", a track
// the card lacks left empty), e.g. "%B4111111111111111^DOE/J^2507101?|;4111111111111111=2507101?|".
// Each Read takes the next line not yet read and waits (polling the file) until one is there, as
// the reader waits for a card; appending a line to the file swipes it. Without the file no card
// is ever swiped. The swipes belong to the device: every reader shares them.
namespace Intermec.DataCollection
{
    using System;
    using System.IO;
    using System.Text;
    using System.Threading;

    public class MagneticStripe : IDisposable
    {
        public const string SwipesFileVariable = "MAGSTRIPE_SWIPES_FILE";

        private static readonly object device = new object();
        private static string swipedFile;
        private static int swipedLines;

        private bool open;

        public MagneticStripe()
        {
        }

        /// <summary>
        /// Opens the reader; the stand-in has nothing the argument chooses.
        /// </summary>
        public void Initialize(bool value)
        {
            open = true;
        }

        /// <summary>
        /// Empties the reader's buffer. The stand-in takes a swipe from the file only when Read asks
        /// for it, so its buffer holds none.
        /// </summary>
        public void Clear()
        {
        }

        /// <summary>
        /// Waits for the next swipe and copies each track (up to its buffer's size) into its buffer,
        /// with its length.
        /// </summary>
        public void Read(byte[] track1, UInt32 track1Size, ref UInt32 track1Length,
            byte[] track2, UInt32 track2Size, ref UInt32 track2Length,
            byte[] track3, UInt32 track3Size, ref UInt32 track3Length)
        {
            if (!open)
            {
                throw new InvalidOperationException("The reader is not initialized");
            }
            string swipe;
            while ((swipe = NextSwipe()) == null)
            {
                Thread.Sleep(200);
            }
            string[] tracks = swipe.Split('|');
            track1Length = Copy(tracks, 0, track1, track1Size);
            track2Length = Copy(tracks, 1, track2, track2Size);
            track3Length = Copy(tracks, 2, track3, track3Size);
        }

        private static UInt32 Copy(string[] tracks, int track, byte[] buffer, UInt32 size)
        {
            if (track >= tracks.Length)
            {
                return 0;
            }
            byte[] data = Encoding.ASCII.GetBytes(tracks[track]);
            int length = (int)Math.Min(Math.Min((UInt32)data.Length, size), (UInt32)buffer.Length);
            Array.Copy(data, buffer, length);
            return (UInt32)length;
        }

        /// <summary>
        /// The next line of the swipes file not yet read, or null.
        /// </summary>
        private static string NextSwipe()
        {
            string file = Environment.GetEnvironmentVariable(SwipesFileVariable);
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return null;
            }
            lock (device)
            {
                string[] lines = File.ReadAllLines(file);
                // Another file, or the file written anew: its swipes start from its first line.
                if (file != swipedFile || lines.Length < swipedLines)
                {
                    swipedFile = file;
                    swipedLines = 0;
                }
                return swipedLines < lines.Length ? lines[swipedLines++] : null;
            }
        }

        public void Dispose()
        {
            open = false;
        }
    }
}
