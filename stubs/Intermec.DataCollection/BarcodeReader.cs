// Stand-in for the device's barcode scanner (Intermec.DataCollection.BarcodeReader).
// The scanner reads only the barcodes in the file that the environment variable
// SCANNER_BARCODES_FILE names, one a line as "<symbology>,<data>" (e.g. "Code39,ABC123"; the
// symbology is a field name of BarcodeReader.symbology or of its UPCEan: Ean8, Ean13, UPCA, UPCE).
// Each line is one scan: while a reader is reading (ThreadedRead(true)) and the scanner is enabled
// (or turned on), the next line not yet scanned is read, half a second apart, and raised through
// BarcodeRead if its symbology is enabled (else it is dropped, as a scanner does not decode it).
// Appending a line to the file scans it. Without the file the scanner reads nothing.
// The scanner's settings (enable, on, symbologies) belong to the device: every reader shares them.
// Each decoded barcode is also handed to the signature imager (SignatureCapture2).
namespace Intermec.DataCollection
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Threading;

    public class BarcodeReadEventArgs : EventArgs
    {
        private string data;
        private int symbology;
        private int symbologyDetail;

        public BarcodeReadEventArgs(string data, int symbology, int symbologyDetail)
        {
            this.data = data;
            this.symbology = symbology;
            this.symbologyDetail = symbologyDetail;
        }

        /// <summary>
        /// The barcode's data.
        /// </summary>
        public string strDataBuffer
        {
            get { return data; }
        }

        /// <summary>
        /// The symbology family (1 Code39, 2 Code93, 4 Interleaved2Of5, 5 Codabar, 6 UPC/EAN,
        /// 7 Code128, 12 PDF417, 13 Standard2Of5, 18 Maxicode, 23 Datamatrix, 24 QRCode, 26 Aztec,
        /// 28 postal).
        /// </summary>
        public int Symbology
        {
            get { return symbology; }
        }

        /// <summary>
        /// The exact barcode type (e.g. 0x0D Code39, 0x17 Code128, 0x29 QR; 0 when it has no number).
        /// </summary>
        public int SymbologyDetail
        {
            get { return symbologyDetail; }
        }
    }

    public class BarcodeReadErrorEventArgs : EventArgs
    {
    }

    public class BarcodeReadCancelEventArgs : EventArgs
    {
    }

    public class NoBarcodeReadEventArgs : EventArgs
    {
    }

    public class ScannerNotifyEventArgs : EventArgs
    {
    }

    public class BarcodeReader : IDisposable
    {
        #region Symbology settings
        /// <summary>
        /// One symbology's setting and the numbers its reads carry.
        /// </summary>
        public class SymbologyOption
        {
            private bool enable = true;
            internal readonly int Symbology;
            internal readonly int Detail;

            internal SymbologyOption(int symbology, int detail)
            {
                Symbology = symbology;
                Detail = detail;
            }

            public bool Enable
            {
                get { return enable; }
                set { enable = value; }
            }
        }

        public class UPCEanOptions
        {
            internal readonly SymbologyOption Ean13 = new SymbologyOption(6, 0x01);
            internal readonly SymbologyOption Ean8 = new SymbologyOption(6, 0x02);
            internal readonly SymbologyOption UPCA = new SymbologyOption(6, 0x03);
            internal readonly SymbologyOption UPCE = new SymbologyOption(6, 0x04);

            public bool EnableEan13
            {
                get { return Ean13.Enable; }
                set { Ean13.Enable = value; }
            }

            public bool EnableEan8
            {
                get { return Ean8.Enable; }
                set { Ean8.Enable = value; }
            }

            public bool EnableUPCA
            {
                get { return UPCA.Enable; }
                set { UPCA.Enable = value; }
            }

            public bool EnableUPCE
            {
                get { return UPCE.Enable; }
                set { UPCE.Enable = value; }
            }
        }

        public class Symbologies
        {
            public readonly SymbologyOption Code39 = new SymbologyOption(1, 0x0D);
            public readonly SymbologyOption Code93 = new SymbologyOption(2, 0x19);
            public readonly SymbologyOption Interleaved2Of5 = new SymbologyOption(4, 0x0F);
            public readonly SymbologyOption Codabar = new SymbologyOption(5, 0x13);
            public readonly SymbologyOption Code128 = new SymbologyOption(7, 0x17);
            public readonly SymbologyOption Pdf417 = new SymbologyOption(12, 0x21);
            public readonly SymbologyOption MicroPDF417 = new SymbologyOption(12, 0x24);
            public readonly SymbologyOption Code2Of5 = new SymbologyOption(13, 0x10);
            public readonly SymbologyOption Maxicode = new SymbologyOption(18, 0x2A);
            public readonly SymbologyOption Datamatrix = new SymbologyOption(23, 0x28);
            public readonly SymbologyOption QrCode = new SymbologyOption(24, 0x29);
            public readonly SymbologyOption Aztec = new SymbologyOption(26, 0x4A);
            public readonly SymbologyOption Postnet = new SymbologyOption(28, 0x3D);
            public readonly SymbologyOption Planet = new SymbologyOption(28, 0x3E);
            public readonly SymbologyOption Bpo = new SymbologyOption(28, 0x3F);
            public readonly SymbologyOption CanadaPost = new SymbologyOption(28, 0x40);
            public readonly SymbologyOption AustraliaPost = new SymbologyOption(28, 0x41);
            public readonly SymbologyOption JapanPost = new SymbologyOption(28, 0x42);
            public readonly SymbologyOption DutchPost = new SymbologyOption(28, 0x43);
            public readonly SymbologyOption Infomail = new SymbologyOption(28, 0);
            public readonly SymbologyOption SwedenPost = new SymbologyOption(28, 0);
            public readonly UPCEanOptions UPCEan = new UPCEanOptions();

            /// <summary>
            /// The symbology a barcodes file names, or null.
            /// </summary>
            internal SymbologyOption Find(string name)
            {
                BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase;
                FieldInfo field = typeof(Symbologies).GetField(name, flags);
                object owner = this;
                if (field == null)
                {
                    field = typeof(UPCEanOptions).GetField(name, flags);
                    owner = UPCEan;
                }
                return field != null ? field.GetValue(owner) as SymbologyOption : null;
            }
        }
        #endregion

        /// <summary>
        /// Names the file the scanner reads its barcodes from.
        /// </summary>
        public const string BarcodesFileVariable = "SCANNER_BARCODES_FILE";
        private const int scanInterval = 500;

        // The device's settings and the scans it has made, shared by every reader.
        private static readonly object device = new object();
        private static readonly Symbologies deviceSymbology = new Symbologies();
        private static bool scannerEnable = true;
        private static bool scannerOn;
        private static string scannedFile;
        private static int scannedLines;

        private string deviceName;
        private volatile bool reading;

        public event BarcodeReadEventHandler BarcodeRead;

        public BarcodeReader()
            : this("default")
        {
        }

        public BarcodeReader(string DeviceName)
        {
            deviceName = DeviceName;
        }

        /// <summary>
        /// The buffer size only limits a real scanner's data.
        /// </summary>
        public BarcodeReader(uint BufSize)
            : this()
        {
        }

        public BarcodeReader(string DeviceName, uint BufSize)
            : this(DeviceName)
        {
        }

        public string DeviceName
        {
            get { return deviceName; }
        }

        public Symbologies symbology
        {
            get { return deviceSymbology; }
        }

        /// <summary>
        /// Whether the trigger scans.
        /// </summary>
        public bool ScannerEnable
        {
            get { return scannerEnable; }
            set { scannerEnable = value; }
        }

        /// <summary>
        /// Whether the scanner is turned on (scans without the trigger).
        /// </summary>
        public bool ScannerOn
        {
            get { return scannerOn; }
            set { scannerOn = value; }
        }

        /// <summary>
        /// Starts or stops reading on a thread of the reader's own; BarcodeRead is raised on it.
        /// </summary>
        public void ThreadedRead(bool start)
        {
            lock (this)
            {
                if (start && !reading)
                {
                    reading = true;
                    Thread thread = new Thread(ReadBarcodes);
                    thread.IsBackground = true;
                    thread.Start();
                }
                else if (!start)
                {
                    reading = false;
                }
            }
        }

        public void Dispose()
        {
            reading = false;
        }

        private void ReadBarcodes()
        {
            while (reading)
            {
                string line = (scannerEnable || scannerOn) ? NextScan() : null;
                if (line != null)
                {
                    Decode(line);
                }
                Thread.Sleep(scanInterval);
            }
        }

        /// <summary>
        /// The next line of the barcodes file not yet scanned, or null.
        /// </summary>
        private static string NextScan()
        {
            string file = Environment.GetEnvironmentVariable(BarcodesFileVariable);
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return null;
            }
            lock (device)
            {
                string[] lines = File.ReadAllLines(file);
                // Another file, or the file written anew: its scans start from its first line.
                if (file != scannedFile || lines.Length < scannedLines)
                {
                    scannedFile = file;
                    scannedLines = 0;
                }
                return scannedLines < lines.Length ? lines[scannedLines++] : null;
            }
        }

        private void Decode(string line)
        {
            int comma = line.IndexOf(',');
            SymbologyOption code = comma > 0 ? deviceSymbology.Find(line.Substring(0, comma).Trim()) : null;
            BarcodeReadEventHandler handler = BarcodeRead;
            if (code != null && code.Enable && reading && handler != null)
            {
                handler(this, new BarcodeReadEventArgs(line.Substring(comma + 1), code.Symbology, code.Detail));
            }
            // The signature imager looks at every barcode the scanner decodes.
            if (code != null && code.Enable && reading)
            {
                SignatureCapture2.Decoded(line.Substring(comma + 1), code.Detail);
            }
        }
    }
}
