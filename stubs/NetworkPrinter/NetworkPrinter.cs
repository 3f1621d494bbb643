// Stand-in for a network printer, the device Intermec.Components.Printing.Printer talks to by
// TCP: listens on this machine, answers the queries Printer sends to learn the printer's model,
// language, name and address (in the printer language it is set to, and through HCD when it
// speaks HCD), and appends everything else it receives (the documents) to a file. A handheld's
// Bluetooth serial port reaches it through a link that stays connected (socat, see the README).
//   mono NetworkPrinter.exe <file for what it receives>
// It listens on NETWORK_PRINTER ("address:port"), 127.0.0.1:9100 when that is not set. What it
// reports comes from the file NETWORK_PRINTER_INFO names, "Name=Value" lines with the names of
// the printer's HCD system info, e.g.
//   ModelName=PB31
//   CommandLanguage=ESCP          (ESCP, IPL or Fingerprint)
//   PrinterName=Office printer
//   BluetoothMACAddress=0010C6123456
//   HCD=false                     (true: it also answers HCD, with every line but this one)
//   MediaType=LABEL (w GAPS)      (what its setup reports for the media; none: it does not answer)
// Without that file it reports nothing: it answers no query.
// Its magnetic stripe reader reads only the swipes in the file NETWORK_PRINTER_SWIPES names, one
// a line as the printer sends the card's tracks (e.g. for ESC/P
// ";4111111111111111=2507101?+B4111111111111111^DOE/J^2507101?"): a connection that asks nothing
// for a moment is a reader waiting for a card, and it is sent the next line not yet swiped; a
// connection that stays open is sent each line appended to the file while it is open (a card
// swiped then).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NetworkPrinter
{
    public class NetworkPrinter : IDisposable
    {
        // What Printer sends (015's Printers.cs and HCD_Interface.cs)
        private const string Query_IR = "\x1B{IR?}";
        private const string Query_P = "\x1BP)";
        private const string Query_ESCP_NameAndAddress = "\x1B{QST:BA}";
        private const string Query_IPL_FP = "\x11\r\nINPUT OFF\r\nIMMEDIATEON:?\"\x02\x1B.y,= {0}\x03\r\n<STX><ESC>.x,uname -p<ETX>\r\n?VERSION$(1)\r\n";
        private const string Query_FP_Name = "SETUP GET \"bt\",\"DEV_NAME\",A$\nPRINT A$\n";
        private const string Query_FP_Address = "SETUP GET \"bt\",\"DEV_ADDR\",A$\nPRINT A$\n";
        private const string Query_IPL_NameAndAddress = "<STX><SI>Bt<ETX>";
        private const string Query_HCD = "\x1B{_CLC:HCD}\r\n";
        private const string Query_HCD_Start = "<DevInfo Action=\"RQ_CONN\"></DevInfo>";
        private const string Query_HCD_SystemInfo = "<DevInfo Action=\"SystemInfo\"></DevInfo>";
        private const string Query_HCD_End = "<DevInfo Action=\"END_CONN\"></DevInfo>";
        // What the Print Sample (022) sends to read the media type from the printer's setup
        private const string Query_IPL_Media = "\x02\x1B.y, setup sw\x03";
        private const string Query_FP_Media = "INPUT OFF\nIMMEDIATE ON\nrun\"setup sw\"\n";

        private static readonly string[] queries = { Query_IR, Query_P, Query_ESCP_NameAndAddress, Query_IPL_FP,
            Query_FP_Name, Query_FP_Address, Query_IPL_NameAndAddress, Query_HCD, Query_HCD_Start,
            Query_HCD_SystemInfo, Query_HCD_End, Query_IPL_Media, Query_FP_Media };

        // Bytes as they are, one character each
        private static readonly Encoding bytes = Encoding.GetEncoding(28591);

        private readonly Dictionary<string, string> info = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly string receivedFile;
        private readonly TcpListener listener;
        private readonly object fileLock = new object();
        private string swipedFile;
        private int swipedLines;

        /// <param name="infoFile">The printer's details ("Name=Value" lines), or null for none.</param>
        /// <param name="receivedFile">The file what it receives is appended to.</param>
        public NetworkPrinter(string infoFile, string receivedFile, IPEndPoint endPoint)
        {
            if (!string.IsNullOrEmpty(infoFile) && File.Exists(infoFile))
            {
                foreach (string line in File.ReadAllLines(infoFile))
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                    {
                        info[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                    }
                }
            }
            this.receivedFile = receivedFile;
            listener = new TcpListener(endPoint);
            listener.Start();
            Thread accept = new Thread(Accept);
            accept.IsBackground = true;
            accept.Start();
        }

        /// <summary>
        /// The port it listens on (the one given, or the one the OS chose for port 0).
        /// </summary>
        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public static void Main(string[] args)
        {
            string printer = Environment.GetEnvironmentVariable("NETWORK_PRINTER");
            if (string.IsNullOrEmpty(printer))
            {
                printer = "127.0.0.1:9100";
            }
            int colon = printer.LastIndexOf(':');
            IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(printer.Substring(0, colon)), int.Parse(printer.Substring(colon + 1)));
            string received = args.Length > 0 ? args[0] : "Printed.txt";
            using (new NetworkPrinter(Environment.GetEnvironmentVariable("NETWORK_PRINTER_INFO"), received, endPoint))
            {
                Console.WriteLine("Printer on {0}, writing what it receives into {1}", endPoint, Path.GetFullPath(received));
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private string Get(string name)
        {
            string value;
            return info.TryGetValue(name, out value) ? value : string.Empty;
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Thread serve = new Thread(delegate() { Serve(client); });
                    serve.IsBackground = true;
                    serve.Start();
                }
            }
            catch (SocketException)
            {
                // the listener was stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Answers each query as it completes; what is not a query is written to the file once the
        /// connection has been quiet for a moment, or when it closes.
        /// </summary>
        private void Serve(TcpClient client)
        {
            MemoryStream data = new MemoryStream();
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    if (!client.Client.Poll(100000, SelectMode.SelectRead))
                    {
                        byte[] swipe = bytes.GetBytes(NextSwipe());
                        stream.Write(swipe, 0, swipe.Length);
                    }
                    int swiped = Swipes().Length;
                    byte[] buffer = new byte[8192];
                    int read;
                    while (true)
                    {
                        if (!client.Client.Poll(100000, SelectMode.SelectRead))
                        {
                            Write(data);
                            string[] lines = Swipes();
                            for (; swiped < lines.Length; swiped++)
                            {
                                byte[] swipe = bytes.GetBytes(lines[swiped]);
                                stream.Write(swipe, 0, swipe.Length);
                            }
                            continue;
                        }
                        if ((read = stream.Read(buffer, 0, buffer.Length)) <= 0)
                        {
                            break;
                        }
                        data.Write(buffer, 0, read);
                        string text = bytes.GetString(data.GetBuffer(), 0, (int)data.Length);
                        if (Array.IndexOf(queries, text) >= 0)
                        {
                            byte[] answer = bytes.GetBytes(Answer(text));
                            stream.Write(answer, 0, answer.Length);
                            data.SetLength(0);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            Write(data);
        }

        /// <summary>
        /// Appends what was received to the file and empties it.
        /// </summary>
        private void Write(MemoryStream data)
        {
            if (data.Length > 0)
            {
                lock (fileLock)
                {
                    using (FileStream file = new FileStream(receivedFile, FileMode.Append))
                    {
                        data.WriteTo(file);
                    }
                }
                Console.WriteLine("Received {0} bytes", data.Length);
                data.SetLength(0);
            }
        }

        /// <summary>
        /// The lines of the swipes file, none when there is no file.
        /// </summary>
        private static string[] Swipes()
        {
            string file = Environment.GetEnvironmentVariable("NETWORK_PRINTER_SWIPES");
            return (string.IsNullOrEmpty(file) || !File.Exists(file)) ? new string[0] : File.ReadAllLines(file);
        }

        /// <summary>
        /// The next line of the swipes file not yet swiped, empty when there is none.
        /// </summary>
        private string NextSwipe()
        {
            string file = Environment.GetEnvironmentVariable("NETWORK_PRINTER_SWIPES");
            lock (fileLock)
            {
                string[] lines = Swipes();
                // Another file, or the file written anew: its swipes start from its first line.
                if (file != swipedFile || lines.Length < swipedLines)
                {
                    swipedFile = file;
                    swipedLines = 0;
                }
                return swipedLines < lines.Length ? lines[swipedLines++] : string.Empty;
            }
        }

        /// <summary>
        /// The printer's answer to a query, empty when it has none in its language.
        /// </summary>
        private string Answer(string query)
        {
            string language = Get("CommandLanguage").ToUpper();
            bool fingerprint = language == "FINGERPRINT" || language == "FP";
            if (string.Compare(Get("HCD"), "true", true) == 0)
            {
                if (query == Query_HCD)
                {
                    return "Connected";
                }
                if (query == Query_HCD_Start)
                {
                    return "<DevInfo Action=\"ACK_CONN\" Status=\"OK\"></DevInfo>";
                }
                if (query == Query_HCD_End)
                {
                    return "<DevInfo Action=\"END_CONN\" Status=\"OK\"></DevInfo>";
                }
                if (query == Query_HCD_SystemInfo)
                {
                    StringBuilder systemInfo = new StringBuilder("<DevInfo Action=\"SystemInfo\" Status=\"OK\">");
                    foreach (KeyValuePair<string, string> item in info)
                    {
                        if (string.Compare(item.Key, "HCD", true) != 0)
                        {
                            systemInfo.AppendFormat("<{0}>{1}</{0}>", item.Key, item.Value);
                        }
                    }
                    return systemInfo.Append("</DevInfo>").ToString();
                }
            }
            if (language == "ESCP")
            {
                if (query == Query_IR)
                {
                    return "{IR!P:OFF;IN:" + Get("ModelName") + ";ID:" + Get("ModelName") + "}";
                }
                if (query == Query_ESCP_NameAndAddress)
                {
                    return "{QST:BA:AD:" + Get("BluetoothMACAddress") + ";F:" + Get("PrinterName") + ";}";
                }
            }
            else if (language == "IPL")
            {
                if (query == Query_IPL_FP)
                {
                    return Get("ModelName");
                }
                if (query == Query_IPL_NameAndAddress)
                {
                    return "DEV_NAME: " + Get("PrinterName") + "\r\nFACTORYDEF: 0\r\nDEV_ADDR: " + Get("BluetoothMACAddress") + "\r\nFIRMWARE: \r\n";
                }
                if (query == Query_IPL_Media)
                {
                    return Get("MediaType").Length > 0 ? "MEDIA ,MEDIA TYPE," + Get("MediaType") + "\r\n" : string.Empty;
                }
            }
            else if (fingerprint)
            {
                // The Fingerprint interpreter echoes each line it is given, then answers it.
                if (query == Query_IPL_FP)
                {
                    return "\rINPUT OFF\rOk\rIMMEDIATEON:?\".y,= {0}\r.y,= {0}\rOk\r<STX><ESC>.x,uname -p<ETX>\rUnrecognized token\rOk\r?VERSION$(1)\r" + Get("ModelName") + "\rOk";
                }
                if (query == Query_FP_Name)
                {
                    return "SETUP GET \"bt\",\"DEV_NAME\",A$\r\nOk\rPRINT A$\r" + Get("PrinterName") + "\r\nOk";
                }
                if (query == Query_FP_Address)
                {
                    return "SETUP GET \"bt\",\"DEV_ADDR\",A$\r\nOk\rPRINT A$\r" + Get("BluetoothMACAddress") + "\r\nOk";
                }
                if (query == Query_FP_Media)
                {
                    return Get("MediaType").Length > 0 ? "MEDIA,MEDIA TYPE," + Get("MediaType") + "\r\n" : string.Empty;
                }
                return query.Replace("\x1B", string.Empty) + "\r\nUnrecognized token\r\nOk\r\n";
            }
            return string.Empty;
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
