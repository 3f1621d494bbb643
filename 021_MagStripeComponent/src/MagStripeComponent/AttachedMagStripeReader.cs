/*
 * Reads a card from the device's built-in reader on a background thread. ReadCard starts
 * ReadThreadMethod, which reads three tracks once, joins them as ASCII and inserts a /1/, /2/ or
 * /3/ marker after each track's start character. It then raises MagStripeRead with a
 * CreditCardData, a DriversLicenseData or the raw string, and with an empty string on failure. A
 * new ReadCard, and Dispose, abort any earlier read thread. Available reflects the system
 * wrapper's enabled flag, and Controller uses this reader only when that flag is on.
 */
using System;
using System.Text;
using System.Threading;
using Intermec.DataCollection;
using Intermec.Components;

namespace MagStripeComponent
{
    public class AttachedMagStripeReader : IMagStripeReader
    {
        /// <summary>
        /// Size of each track buffer, and the capacity passed to Read for each.
        /// </summary>
        private const int MAX_ARRAY_LENTGH = 512;

        /// <summary>
        /// Holds only the most recent read thread, the one ReadCard and Dispose abort.
        /// </summary>
        private Thread readThread;
        public event System.EventHandler MagStripeRead;

        public AttachedMagStripeReader()
        {
        }

        /// <summary>
        /// The card data goes in the sender argument, not in EventArgs, so handlers cast sender to
        /// get it.
        /// </summary>
        private void OnMagStripeRead(object data)
        {
            if (MagStripeRead != null)
                MagStripeRead(data, new EventArgs());
        }


        private void ReadThreadMethod()
        {
            string rawData = String.Empty;
            MagneticStripe mag = null;
            try
            {
                UInt32 track1Length = 0;
                UInt32 track2Length = 0;
                UInt32 track3Length = 0;
                UInt32 bufferLength = MAX_ARRAY_LENTGH;
                UInt32 buffer2Length = MAX_ARRAY_LENTGH;
                UInt32 buffer3Length = MAX_ARRAY_LENTGH;

                byte[] track1Buffer = new byte[MAX_ARRAY_LENTGH];
                byte[] track2Buffer = new byte[MAX_ARRAY_LENTGH];
                byte[] track3Buffer = new byte[MAX_ARRAY_LENTGH];

                mag = new MagneticStripe();
                mag.Initialize(false);
                mag.Clear();
                // Each trackNLength comes back as the number of bytes used to slice the matching
                // buffer below.
                mag.Read(track1Buffer, bufferLength, ref track1Length, track2Buffer, buffer2Length, ref track2Length, track3Buffer, buffer3Length, ref track3Length);

                // Tracks are joined in order 1, 2, 3 with no separator, so only the start
                // characters in the data tell the tracks apart afterwards.
                rawData += System.Text.ASCIIEncoding.ASCII.GetString(track1Buffer, 0, (int)track1Length);
                rawData += System.Text.ASCIIEncoding.ASCII.GetString(track2Buffer, 0, (int)track2Length);
                rawData += System.Text.ASCIIEncoding.ASCII.GetString(track3Buffer, 0, (int)track3Length);
                mag.Clear();
                mag.Clear(); //bsp bug
                // mag is set to null after Dispose so the finally block does not dispose it again.
                mag.Dispose();
                mag = null;

                // NUL bytes are removed before the markers are inserted, so the indexes below
                // count only real characters.
                rawData = rawData.Replace("\0", "");

                // Only the first occurrence gets a marker. Example: "+ABC" becomes "+/3/ABC", and
                // ";123=4?" becomes ";/2/123=4?".
                if (rawData.IndexOf('+') >= 0)
                    rawData = rawData.Insert(rawData.IndexOf('+') + 1, "/3/");

                if (rawData.IndexOf(';') >= 0)
                    rawData = rawData.Insert(rawData.IndexOf(';') + 1, "/2/");

                // A "%B" with no '+' anywhere is treated as a credit card, and the marker goes
                // after the '%', giving "%/1/B...". The inserted text keeps the '+', so the check
                // still works after the /3/ insert.
                if (rawData.IndexOf("%" + 'B') >= 0 && rawData.IndexOf('+') == -1)
                {
                    rawData = rawData.Insert(rawData.IndexOf("%" + 'B') + 1, "/1/");
                    OnMagStripeRead(new CreditCardData(rawData));
                }
                else if (rawData.IndexOf('%') >= 0 && rawData.IndexOf('+') >= 0)
                {
                    // Data with both '%' and '+' is treated as a driver's license, including a
                    // "%B" swipe that also contains '+'.
                    rawData = rawData.Insert(rawData.IndexOf('%') + 1, "/1/");
                    OnMagStripeRead(new DriversLicenseData(rawData));
                }
                else
                    OnMagStripeRead(rawData);
            }
            catch (ThreadAbortException)
            {
                // expected
            }
            catch (Exception e)
            {
                // The error is logged and the event still fires with an empty string, so a waiting
                // view or test gets a reply.
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, e.ToString());
                OnMagStripeRead(String.Empty);
            }
            finally
            {
                if (mag != null)
                    mag.Dispose();
            }
        }

        /// <summary>
        /// Returns after about 100 ms without waiting for a swipe; the result arrives later through
        /// MagStripeRead, raised on the read thread.
        /// </summary>
        public void ReadCard()
        {
            if (readThread != null)
            {
                readThread.Abort();
                readThread.Abort();
                readThread = null;
            }

            readThread = new Thread(new ThreadStart(this.ReadThreadMethod));
            readThread.IsBackground = true;
            readThread.Name = "MagStripeComponent.AttachedMagStripeReader.ReadThreadMethod";
            readThread.Start();

            Thread.Sleep(100);
        }

        public bool Available
        {
            get
            {
                // Controller flips this flag when the view asks to change readers.
                return FeaturesDemoComponents.SmartSystemsAPIWrapper.MagStripeReader_Enabled;
            }
        }

        public string Instructions
        {
            get
            {
                return FeaturesDemoComponents.ResourceHelper.GetResourceString("AttachedReader_Instructions");
            }
        }

        /// <summary>
        /// Aborts a pending read; the thread catches ThreadAbortException, and its finally block
        /// disposes the reader object.
        /// </summary>
        public void Dispose()
        {
            if (readThread != null)
            {
                readThread.Abort();
                readThread.Abort();
                readThread = null;
            }
        }
    }
}
