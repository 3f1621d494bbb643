using System;
using System.Net;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO;
using System.Net.Sockets;
using System.IO.Ports;
using Microsoft.Win32;


namespace Intermec.Components.Printing
{
    /// <summary>
    /// An enumerated list of printer languages that are common to Printbar.
    /// </summary>
    public enum PrinterLanguage
    {
        Unknown = 0,
        EscP = 1,
        IPL = 2,
        Fingerprint = 3,
        XSim = 4,
        CSim = 5,
        DirectProtocol = 6,
        ESCPOS = 7,
        PDL = 8,
        NL = 9,
        XSIMESC = 10,
        XSIMIPL = 11,
        PL_FP2 = 12,
        // The same languages under the names the components use
        NoLanguage = Unknown,
        NotSet = Unknown,
        PL_UNKNOWN = Unknown,
        ESCP = EscP,
        ESC = EscP,
        PL_ESCP = EscP,
        ESCPPlus = EscP,
        PL_IPL = IPL,
        PL_IP = IPL,
        FP = Fingerprint,
        PL_FP = Fingerprint,
        Line_Print = Fingerprint,
        XSIM = XSim,
        PrintPad = XSim,
        Easy80 = XSim
    }
    /// <summary>
    /// An enumerated list of printer models that are common to Printbar.
    /// </summary>
    public enum PrinterModel
    {
        Unknown = 0,
        PB2 = 1,
        PB3 = 2,
        PB20 = 3,
        PB21 = 4,
        PB22 = 5,
        PB31 = 6,
        PB32 = 7,
        PB40 = 8,
        PB41 = 9,
        PD41 = 10,
        PB42 = 11,
        PD42 = 12,
        PB50 = 13,
        PW50 = 14,
        PB51 = 15,
        PR2 = 16,
        PR3 = 17,
        PM4i = 18,
        PM41 = 19,
        PM43 = 20,
        PM43e = 21,
        PW40 = 22,
        PX4 = 23,
        XP4i = 24,
        XP4ie = 25,
        Pro4 = 26,
        Pro5S = 27,
        PM_PR4 = 28,
        PC43 = 29,
        PM43c = 30,
        PM_PR3HC_RH = 31,
        PM_PR4HC_LH = 32,
        EasyCoder_PB22_PB32 = 33,
        EasyCoder_PR2_PR3 = 34,
        XSimulator = 35,
        XSimulatorMSR = 36,
        // The same printers under the names the components use
        PM_UNKNOWN = Unknown,
        PM_PB31 = PB31,
        PM_PR3 = PR3,
        EasyCoder_PB51 = PB51,
        EasyCoder_PM43 = PM43,
        EasyCoder_PM43c = PM43c,
        EasyCoder_PC43 = PC43
    }
    /// <summary>
    /// The state a printer reports.
    /// </summary>
    public enum PrinterStatus
    {
    }
    /// <summary>
    /// A high-level Windows Mobile printing object that abstracts away the details of dealing with the
    /// underlying communication methodology and low-level aspects of creating printer commands.
    /// </summary>
    public class Printer : IPrinter
    {
        private const int AF_BTH = 32; 
        private const int BTHPROTO_RFCOMM  = 0x0003;

        /// <summary>
        /// A delegate that is executed when a string is ready to log
        /// </summary>
        /// <param name="message">The string you want to log</param>
        public delegate void SendString(string message);
        /// <summary>
        /// A hook used to allow the developer to log WM4+ Printer Object Transactions
        /// </summary> 
        public static event SendString LogInformation;

        //Registry values for wireless printing
        private const string wirelessPrintingPath = @"Software\Intermec\Network\Bluetooth\Wireless Printing";
        private const string wportValueName = "WPort";
        private const string remoteAddressValueName = "RemoteDeviceAddress";
        private const string firmwareVersionValueName = "FirmwareVersion";


        private string name = string.Empty;
        private string address = string.Empty;
        private string printWidth = string.Empty;
        private bool bluetoothPrinter = true;
        private string port = string.Empty;
        private PrinterModel model;
        private PrinterLanguage language;
        private Encoding transferEncoding = Encoding.Default;

        private SerialPort printerPort;  // Only used for Bluetooth, other than HCD
        private Socket networkSocket;
        private IPEndPoint printerEndPoint;
        private EndPoint genericEndPoint;  // used for BT 4.0 devices
        private volatile int receiveCount = -1;
        private volatile bool abort;
        private int increments = 5;
        private bool usingBT_Sockets;
        private int readTimeout = 2500;
        private int writeTimeout = 3000;
        private bool isHCD = false;
        private static readonly List<PrinterModel> modelsThatCanChangeLanguage =
            new List<PrinterModel>(new PrinterModel[] { 
            PrinterModel.PB21,
            PrinterModel.PB22,
            PrinterModel.PB31,
            PrinterModel.PB32,
            PrinterModel.PR2,
            PrinterModel.PR3 });
        
        /// <summary>
        /// The default constructor.
        /// </summary>
        public Printer()
        {
            // The registry gives the default port: WPort has its colons removed (so "COM6:"
            // becomes "COM6"), otherwise the remote MAC is used. A FirmwareVersion value marks
            // HCD.
            try
            {
                RegistryKey subKey = Registry.LocalMachine.OpenSubKey(wirelessPrintingPath);
                if (subKey != null)
                {
                    List<string> values = new List<string>(subKey.GetValueNames());
                    if (values.Contains(wportValueName))
                    {
                        string v = (string)subKey.GetValue(wportValueName);
                        v = v.Replace(":", "");
                        this.port = v;
                    }
                    else if (values.Contains(remoteAddressValueName))
                    {
                        this.port = (string)subKey.GetValue(remoteAddressValueName);
                    }
                    if (values.Contains(firmwareVersionValueName))
                    {
                        this.isHCD = true;
                    }
                    subKey.Close();
                }
            }
            catch
            {
                // Any registry failure falls back to COM6. A missing key leaves port empty.
                this.port = "COM6";
            }
            if (this.isHCD)
            {
                this.GetHCDInfo();
            }
            // Generic detection runs only when HCD did not identify the model.
            if (this.Model == PrinterModel.Unknown) this.GetPrinterInfo();
        }
        /// <summary>
        /// The constructor method - defaults to Bluetooth.
        /// </summary>
        /// <param name="port">The COM port</param>
        public Printer(string port)
        {
            this.port = port;
            this.GetPrinterInfo();
        }
        /// <summary>
        /// The constructor method - defaults to Bluetooth.
        /// </summary>
        /// <param name="port">The COM port</param>
        /// <param name="hcd">If you want HCD support or not</param>
        public Printer(string port, bool hcd)
        {
            this.port = port;
            // If HCD finds a model, isHCD is forced true. Otherwise generic detection runs.
            if (hcd) GetHCDInfo();
            if (this.Model == PrinterModel.Unknown)
            {
                this.GetPrinterInfo();
            }
            else this.isHCD = true;
        }
        /// <summary>
        /// The constructor method - supports network printing.
        /// </summary>
        /// <param name="ipAddress">The IP Address of the printer</param>
        /// <param name="TCPport">The TCPport the printer is using</param>
        public Printer(string ipAddress, int TCPport)
            : this(new IPEndPoint(IPAddress.Parse(ipAddress), TCPport))
        {
        }
        /// <summary>
        /// The constructor method - supports network printing.
        /// </summary>
        /// <param name="ipAdress">The IPAddress object</param>
        /// <param name="TCPport">The TCPport the printer is using</param>
        public Printer(IPAddress ipAdress, int TCPport)
            : this(new IPEndPoint(ipAdress, TCPport))
        {
        }
        /// <summary>
        /// The constructor method - supports network printing.
        /// </summary>
        /// <param name="printer">The IPEndpoint object created by the developer</param>
        public Printer(IPEndPoint printer)
        {
            if (printer == null)
            {
                // Thrown explicitly because the endpoint is required by Open and GetPrinterInfo.
                throw new NullReferenceException();  // IP address wasn't valid
            }
            this.bluetoothPrinter = false;
            this.printerEndPoint = printer;
            this.GetPrinterInfo();
        }
        /// <summary>
        /// A destructor method - used to free objects
        /// </summary>
        ~Printer()
        {
            try
            {
                this.Close();
            }
            catch (Exception err)
            {
                Printer.Log(err);
            }
            // Clearing port after closing makes any later Open on this object fail.
            this.port = null;
        }

        #region Findprinters
        private bool Open()
        {
            bool bRetVal = false;
            if (!this.IsOpen)
            {
                if (IsBluetooth)
                {
                    // The RFCOMM socket path is chosen when the port string looks like a
                    // 12-hex-digit MAC rather than a COM name. Once chosen, usingBT_Sockets keeps
                    // it for later reopens.
                    if (this.usingBT_Sockets || (this.networkSocket == null && this.IsBT_MAC(this.port)))
                    {
                        this.usingBT_Sockets = true;

                        // AF_BTH and RFCOMM are cast into .NET enums because the framework has no
                        // named members for them.
                        this.networkSocket = new Socket((AddressFamily)AF_BTH, SocketType.Stream, (ProtocolType)BTHPROTO_RFCOMM);
                        BluetoothEndPoint remoteEndPoint = new BluetoothEndPoint();
                        remoteEndPoint.Address = this.port;
                        this.genericEndPoint = remoteEndPoint;
                    }
                    else if (this.printerPort == null)
                    {
                        this.printerPort = new SerialPort(this.port);
                    }
                }
                else if (this.networkSocket == null)
                {
                    this.networkSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                }
                // Up to three connect attempts are made, 250 ms apart. Only the last exception is
                // kept for logging.
                int openAttempts = 3;
                Exception error = null;
                for (int i = 0; i < openAttempts; i++)
                {
                    try
                    {
                        if (IsBluetooth)
                        {
                            if (this.printerPort != null) this.printerPort.Open();
                            else if (this.networkSocket != null) this.networkSocket.Connect(this.genericEndPoint);  // BT 4
                        }
                        else
                        {
                            this.networkSocket.Connect(this.EndPoint);
                        }
                    }
                    catch (Exception err)
                    {
                        err.ToString();
                        error = err;
                        // The serial port object is kept after a failed open, so the next
                        // attempt on the serial path retries the same port.
                    }
                    if (this.printerPort != null && this.printerPort.IsOpen)
                    {
                        bRetVal = true;
                        this.printerPort.ReadTimeout = this.readTimeout;
                        this.printerPort.WriteTimeout = this.writeTimeout;
                        break;
                    }
                    else if (this.networkSocket != null && this.networkSocket.Connected)
                    {
                        bRetVal = true;
                        // Blocking mode is forced because Send calls networkSocket.Send directly
                        // and expects it to complete synchronously.
                        this.networkSocket.Blocking = true;
                        break;
                    }
                    Thread.Sleep(250);
                }
                if (!bRetVal && error != null)
                {
                    Printer.Log("Failed to connect:");
                    Printer.Log(error);
                }
            }
            else
            {
                bRetVal = true;
            }
            return bRetVal;
        }

        private void Close()
        {
            if (this.IsOpen)
            {
                // Serial ports are only closed and kept for reuse. Sockets are shut down and
                // nulled, so Open builds a new one next time.
                if (IsBluetooth && !this.usingBT_Sockets)
                {
                    if (this.printerPort != null) this.printerPort.Close();  
                    return;
                }
                else
                {
                    try
                    {
                        if (this.networkSocket != null)
                        {
                            this.networkSocket.Shutdown(SocketShutdown.Both);
                            this.networkSocket.Close();
                            this.networkSocket = null;
                        }
                    }
                    catch { } // We tried
                }
            }
        }
        /// <summary>
        /// Accepts 12 hex digits after removing ':', '-' and '.' separators, in any case. For
        /// example, "00:11:AA:bb:22:33" passes and "COM6" fails.
        /// </summary>
        private bool IsBT_MAC(string value)
        {
            bool bRetVal = false;
            if (!string.IsNullOrEmpty(value))
            {
                value = value.Replace(":", string.Empty);
                value = value.Replace("-", string.Empty);
                value = value.Replace(".", string.Empty);
                value = value.ToUpper();
                if (value.Length == 12)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        // A-F, 0-9 are valid
                        if ((value[i] >= '0' && value[i] <= '9') || (value[i] >= 'A' && value[i] <= 'F'))
                        {
                            // The result is true only when the last character is reached without
                            // breaking on a non-hex character.
                            if (i == value.Length - 1)
                            {
                                bRetVal = true;
                                break;
                            }
                        }
                        else break;
                    }
                }
            }
            return bRetVal;
        }
        #endregion Findprinters

        #region Printerinfo
        /// <summary>
        /// Matches by substring in order, so the first hit wins. The later PD41 and PD42 branches
        /// can never be reached because the same text is caught earlier. Branches that set only the
        /// width leave model at its prior value, so the method returns true while the model may
        /// stay Unknown.
        /// </summary>
        private bool SetModelAndPrintWidth(string response)
        {
            bool bRetVal = false;
            // A null response would throw on the IndexOf calls below, but QueryPrinter always
            // returns a non-null string.
            if (response != string.Empty)
            {
                bRetVal = true;
                #region setprinter
                if (response.IndexOf("EXR208") >= 0)
                {
                    this.model = PrinterModel.PB2;
                    this.printWidth = "2";
                }
                else if (response.IndexOf("EXR218") >= 0)
                {
                    this.model = PrinterModel.PB3;
                    this.printWidth = "3";
                }
                else if (response.IndexOf("PB20") >= 0)
                {
                    this.model = PrinterModel.PB20;
                    this.printWidth = "2";
                }
                else if (response.IndexOf("PB21") >= 0)
                {
                    this.model = PrinterModel.PB21;
                    this.printWidth = "2";
                }
                else if (response.IndexOf("PB22") >= 0)
                {
                    this.model = PrinterModel.PB22;
                    this.printWidth = "2";
                }
                else if (response.IndexOf("PB31") >= 0)
                {
                    this.model = PrinterModel.PB31;
                    this.printWidth = "3";
                }
                else if (response.IndexOf("PB32") >= 0)
                {
                    this.model = PrinterModel.PB32;
                    this.printWidth = "3";
                }
                else if (response.IndexOf("PB40") >= 0)
                {
                    this.model = PrinterModel.PB40;
                    this.printWidth = "4";
                }
                else if (response.IndexOf("IN:4tR802") >= 0)
                {
                    this.model = PrinterModel.PB41;
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PD41") >= 0)
                {
                    this.model = PrinterModel.PD41;
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PB42") >= 0)
                {
                    this.model = PrinterModel.PB42;
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PD42") >= 0)
                {
                    this.model = PrinterModel.PD42;
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PB50") >= 0)
                {
                    this.model = PrinterModel.PB50;
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PW50") >= 0)
                {
                    this.model = PrinterModel.PW50;
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PB51") >= 0)
                {
                    this.model = PrinterModel.PB51;
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PM_PR3HC_RH") >= 0)
                {
                    this.model = PrinterModel.PM_PR3HC_RH;
                    this.printWidth = "3";
                }
                else if (response.IndexOf("PM_PR4HC_LH") >= 0)
                {
                    this.model = PrinterModel.PM_PR4HC_LH;
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PM_PR4") >= 0)
                {
                    this.model = PrinterModel.PM_PR4;
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PR2") >= 0)
                {
                    this.model = PrinterModel.PR2;
                    this.printWidth = "2";
                    // PR2 and PR3 matches set isHCD, and callers then switch to HCD querying
                    // instead of parsing the language themselves (a printer that does not answer HCD
                    // is read as the others are).
                    this.isHCD = true;
                }
                else if (response.IndexOf("PR3") >= 0)
                {
                    this.model = PrinterModel.PR3;
                    this.printWidth = "3";
                    this.isHCD = true;
                }
                else if (response.IndexOf("PA30") >= 0)
                {
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PC41") >= 0)
                {
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PD41") >= 0)
                {
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PD42") >= 0)
                {
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PF2i") >= 0)
                {
                    this.printWidth = "2";
                }
                else if (response.IndexOf("PF4i") >= 0)
                {
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PF8") >= 0)
                {
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PM4i") >= 0)
                {
                    this.model = PrinterModel.PM4i;
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PX4i") >= 0)
                {
                    this.printWidth = "4";
                }
                else if (response.IndexOf("PX6i") >= 0)
                {
                    this.printWidth = "4";
                }
                else
                {
                    this.model = PrinterModel.Unknown;
                    this.printWidth = "";
                    bRetVal = false;
                }
                #endregion setprinter
            }
            else this.model = PrinterModel.Unknown;
            if (this.model == PrinterModel.Unknown) Printer.Log("Printer model not found");
            return bRetVal;
        }
        private void GetEscPInfo()
        {
            // Tries the ESC/P identity query first, then the second query if no model text came
            // back.
            string response = this.QueryPrinter("\x1B{IR?}");
            // if we didn't get a response then try reading the 1/4 inch tag
            bool foundModel = this.SetModelAndPrintWidth(response);
            if (!foundModel)
            {
                response = this.QueryPrinter("\x1B" + "P)");
                foundModel = this.SetModelAndPrintWidth(response);
            }
            if (this.isHCD)
            {
                this.GetHCDInfo();
                if (this.isHCD) return;
            }
            if (foundModel)
            {
                this.language = PrinterLanguage.EscP;
                if (model == PrinterModel.PB2 || model == PrinterModel.PB3)
                {
                    response = string.Empty;
                    this.language = PrinterLanguage.XSim;  // Rare type of simuator
                }
                else response = this.QueryPrinter("\x1B{QST:BA}");  // Get 2D symbology list, which will include the name
                // The name runs from after "F:" up to the next ';'. The address starts three
                // characters past "AD", which skips "AD" plus one separator character, and also
                // runs up to the next ';'.
                if (response != string.Empty && response.IndexOf("F:") != -1 && response.IndexOf("AD") != -1 && response.IndexOf(";") != -1)
                {
                    try
                    {
                        string PrinterName = response.Substring(response.IndexOf("F:") + 2);
                        PrinterName = PrinterName.Substring(0, PrinterName.IndexOf(";"));
                        this.name = PrinterName;
                        string PrinterAddress = response.Substring(response.IndexOf("AD") + 3);
                        PrinterAddress = PrinterAddress.Substring(0, PrinterAddress.IndexOf(";"));
                        this.address = PrinterAddress;
                    }
                    catch (Exception err)
                    {
                        Printer.Log(err);
                    }
                }
                else
                {
                    this.name = string.Empty;
                    this.address = string.Empty;
                }
            }
        }
        private void GetFingerprintOrIPLInfo()
        {
            // A single combined probe that both Fingerprint and IPL parse. A Fingerprint printer
            // echoes the ".y,=" marker, and that echo decides between the two languages below.
            string response = this.QueryPrinter("\x11\x0D\x0A" + "INPUT OFF" + "\x0D\x0A" + 
                "IMMEDIATEON:?" + "\"\x02" + "\x1B" + ".y,= {0}" + "\x03\x0D\x0A" + 
                "<STX><ESC>.x,uname -p<ETX>\x0D\x0A" + "?VERSION$(1)" + "\x0D\x0A");
            // Set the printer Type and Version
            bool foundModel = this.SetModelAndPrintWidth(response);
            if (this.isHCD)
            {
                this.GetHCDInfo();
                if (this.isHCD) return;
            }
            if (foundModel)
            {
                if (response.IndexOf(".y,=") >= 0)
                {
                    this.language = PrinterLanguage.Fingerprint;
                    response = this.QueryPrinter("SETUP GET \"bt\",\"DEV_NAME\",A$\nPRINT A$\n");
                    if (response != string.Empty)
                    {
                        try
                        {
                            string PrinterName = response.Replace("\r", "");
                            PrinterName = PrinterName.Replace("\n", "");
                            // The name is whatever follows the echoed "PRINT A$" (8 characters),
                            // with line breaks and "Ok" removed. If the marker is absent, IndexOf
                            // returns -1 and the text is taken from offset 7.
                            PrinterName = PrinterName.Substring(PrinterName.IndexOf("PRINT A$") + 8);
                            PrinterName = PrinterName.Replace("Ok", "");
                            this.name = PrinterName;
                        }
                        catch { this.name = string.Empty; }
                    }
                    else
                    {
                        this.name = string.Empty;
                    }
                    // If we didn't get a BT address from the Uname command then try 
                    // and send an FP command
                    response = this.QueryPrinter("SETUP GET \"bt\",\"DEV_ADDR\",A$\nPRINT A$\n");
                    if (response != string.Empty)
                    {
                        try
                        {
                            string PrinterAddress = response.Replace("\r", "");
                            PrinterAddress = PrinterAddress.Replace("\n", "");
                            PrinterAddress = PrinterAddress.Substring(PrinterAddress.IndexOf("PRINT A$") + 8);
                            PrinterAddress = PrinterAddress.Replace("Ok", "");
                            this.address = PrinterAddress;
                        }
                        catch { this.address = string.Empty; }
                    }
                    else
                    {
                        this.address = string.Empty;
                        // An empty address reply returns early. The rest of the method has nothing
                        // after this branch, so the early return changes nothing.
                        return;  // We aren't BT, so we don't need the next checks
                    }
                }
                else
                {
                    this.language = PrinterLanguage.IPL;
                    response = this.QueryPrinter("<STX><SI>Bt<ETX>");
                    if (response != string.Empty)
                    {
                        try
                        {
                            string PrinterName = response.Replace("\r\n", "");
                            // The name is the text between "DEV_NAME: " (10 characters) and
                            // "FACTORYDEF:". The address is the text between "DEV_ADDR: " and
                            // "FIRMWARE:". A missing end marker throws, and the catch below then
                            // clears both fields.
                            PrinterName = PrinterName.Substring(PrinterName.IndexOf("DEV_NAME: ") + 10);
                            PrinterName = PrinterName.Substring(0, PrinterName.IndexOf("FACTORYDEF:"));
                            this.name = PrinterName;
                            string PrinterAddress = response.Replace("\r\n", "");
                            PrinterAddress = PrinterAddress.Substring(PrinterAddress.IndexOf("DEV_ADDR: ") + 10);
                            PrinterAddress = PrinterAddress.Substring(0, PrinterAddress.IndexOf("FIRMWARE:"));
                            this.address = PrinterAddress;
                        }
                        catch
                        {
                            this.name = string.Empty;
                            this.address = string.Empty;
                        }
                    }
                    else
                    {
                        this.name = string.Empty;
                        this.address = string.Empty;
                    }

                }
            }
        }
        private void GetHCDInfo()
        {
            HCD_Interface hcd = new HCD_Interface(this);
            // HCD_Interface decides support. If the printer is not HCD, nothing else is changed.
            this.isHCD = hcd.IsHCD;
            if (hcd.IsHCD) 
            { 
                this.name = hcd.Name;
                this.language = hcd.Language;
                this.SetModelAndPrintWidth(hcd.ModelName);
                if (this.IsBluetooth) this.address = hcd.Address;
                else if (this.networkSocket != null)
                {
                    if (this.networkSocket.LocalEndPoint is IPEndPoint)
                    {
                        // For TCP the address reported is the local endpoint's IP, not the
                        // printer's.
                        this.address = ((IPEndPoint)this.networkSocket.LocalEndPoint).Address.ToString();
                    }
                    else this.address = hcd.Address; // Not sure this is going to work
                }
            }
        }
        #endregion Printerinfo

        #region Comms
        private void Send(string command)
        {
            if (this.IsOpen)
            {
                if (IsBluetooth && !this.usingBT_Sockets)
                {
                    int byteCount = this.printerPort.Encoding.GetByteCount(command);
                    byteCount = (int)((double)byteCount * 1.5);
                    int bytesPerSecond = (this.printerPort.BaudRate / 8);
                    // Write timeout scales with payload: baud/8 gives bytes per second, and the
                    // count is padded by 1.5. Example: 9600 baud gives 1200 B/s, and 2400 bytes
                    // pads to 3600, so the timeout is 3000 ms. It is never below 250 ms.
                    this.printerPort.WriteTimeout = (int)Math.Max(250, 1000 * (1.0 / bytesPerSecond) * byteCount);
                    this.printerPort.Write(command);
                }
                else this.networkSocket.Send(this.transferEncoding.GetBytes(command));
            }
        }
        private int Receive(ref byte[] buffer, int offset, int length)
        {
            int bytesReceived = 0;
            if (!this.IsOpen) this.Open();
            if (this.IsOpen)
            {
                if (IsBluetooth && !this.usingBT_Sockets)
                {
                    // Only what is queued: a Read on an empty port waits ReadTimeout and throws.
                    if (this.printerPort.BytesToRead > 0) bytesReceived = this.printerPort.Read(buffer, offset, length);
                }
                else
                {
                    // -1 means "no result yet". The callback overwrites it with the EndReceive
                    // count, which the polling loop below waits for.
                    this.receiveCount = -1;
                    this.abort = false;
                    this.networkSocket.BeginReceive(buffer, offset, length, SocketFlags.None, 
                        new AsyncCallback(BeginReceiveCallback), this.networkSocket);
                    int waitTime = 0;
                    // Polls in readTimeout/increments steps. With the default 2500 ms and 5
                    // increments that is 500 ms sleeps, so at most about 2500 ms passes before
                    // giving up.
                    while ( (waitTime < this.readTimeout) && (this.receiveCount == -1) )
                    {
                        Thread.Sleep(readTimeout / increments);
                        waitTime += readTimeout / increments;
                    }
                    // On timeout the pending BeginReceive is still outstanding. abort tells its
                    // callback to drop the late result, and the connection is closed so the
                    // pending receive cannot take the reply to a later query.
                    if (this.receiveCount == -1)
                    {
                        this.abort = true;
                        this.Close();
                        this.receiveCount = 0;
                    }
                    bytesReceived = this.receiveCount;
                }
            }
            return bytesReceived;
        }
        /// <summary>
        /// Runs on a thread-pool thread. It only publishes the byte count when the wait was not
        /// abandoned and its socket is still the current connection; all exceptions are swallowed.
        /// </summary>
        private void BeginReceiveCallback(IAsyncResult ar)
        {
            try
            {
                Socket socket = ar.AsyncState as Socket;
                if (socket != null)
                {
                    int count = socket.EndReceive(ar);
                    if (!this.abort && socket == this.networkSocket)
                    {
                        // Setting receiveCount here ends the polling loop in Receive. A value of 0
                        // means the peer closed the connection.
                        this.receiveCount = count;
                    }
                }
            }
            catch (Exception err) { err.ToString(); }
        }
        private bool SendCommands(string[] printerCode)
        {
            bool bRetVal = false;
            try
            {
                this.Open();
                if (this.IsOpen)
                {
                    // Each command gets CRLF appended. The serial path sends four 256-byte blocks
                    // of zeros afterwards (1024 bytes) as padding before the port is closed.
                    for (int j = 0; j < printerCode.Length; j++)
                    {
                        this.Send(printerCode[j] + "\r\n");
                    }
                    if (IsBluetooth && !this.usingBT_Sockets)
                    {
                        byte[] buffer = new byte[256];
                        for (int i = 0; i < buffer.Length; i++)
                        {
                            buffer[i] = 0x00;
                        }
                        // We send this to be sure the printer completes the printing
                        // and doesn't cancel the request after the COM port is closed.
                        // Bluetooth connections seem to have problems closing ports more
                        // than over TCP/IP.  It could be an issue with the different stacks
                        for (int i = 0; i < 4; i++)
                        {
                            this.printerPort.Write(buffer, 0, buffer.Length);
                        }
                    }
                    // Waits one second after writing so the printer takes the data before the
                    // connection is closed.
                    Thread.Sleep(1000);
                    bRetVal = true;
                }
                // Every SendCommands call closes the connection, so each Print or Execute opens it
                // anew.
                this.Close();
            }
            catch { bRetVal = false; }
            return bRetVal;
        }
        #endregion Comms

        #region Properties
        /// <summary>
        /// Used to find out what the printers friendly name is.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }
        public string Type
        {
            get { return this.Model.ToString(); }
        }
        /// <summary>
        /// Checks if the printer's language can be changed to support full Fingerprint
        /// </summary>
        /// <returns>true if the printer's language can be changed</returns>
        public bool PrinterLanguageCanBeChanged
        {
            get { return modelsThatCanChangeLanguage.Contains(this.Model); }
        }
        /// <summary>
        /// Sets and gets the printer's language
        /// </summary>
        public PrinterLanguage Language
        {
            get { return this.language; }
            set
            {
                // Switching depends on the current language, and each source language uses its own
                // command syntax. Combinations not listed here, and an Unknown current language,
                // send nothing. The stored language is never updated; GetPrinterInfo must be
                // called again to see the change.
                if (this.language == PrinterLanguage.EscP)
                {
                    if (value == PrinterLanguage.Fingerprint)
                    {
                        this.SendCommands(new string[1] { "\x1b{SYS:RUN: setlanguage FP -r}" });
                    }
                    else if (value == PrinterLanguage.IPL)
                    {
                        this.SendCommands(new string[1] { "\x1b{SYS:RUN: setlanguage IPL -r}" });
                    }
                }
                else if (this.language == PrinterLanguage.IPL)
                {
                    if (value == PrinterLanguage.Fingerprint)
                    {
                        this.SendCommands(new string[] { 
                            "<STX><ESC>.y,su -p pass admin<ETX>" +
                            "<STX><ESC>.x,setlanguage FP -r <ETX>" });
                    }
                    else if (value == PrinterLanguage.EscP)
                    {
                        this.SendCommands(new string[] { 
                            "<STX><ESC>.y,su -p pass admin<ETX>" + 
                            "<STX><ESC>.x,setlanguage ESCP -r <ETX>" });
                    }
                }
                else if (this.language == PrinterLanguage.Fingerprint)
                {
                    if (value == PrinterLanguage.EscP)
                    {
                        this.SendCommands(new string[1] { 
                            "run\"su -p pass admin" + "\n" +
                            "run\" setlanguage ESCP -r" });
                    }
                    else if (value == PrinterLanguage.IPL)
                    {
                        this.SendCommands(new string[1] { 
                            "run\"su -p pass admin" + "\n" +
                            "run\" setlanguage IPL -r" });
                    }
                }
            }
        }
        public string LanguageString
        {
            get
            {
                if (this.language == PrinterLanguage.EscP) return "ESCP";
                if (this.language == PrinterLanguage.Fingerprint) return "FP";
                if (this.language == PrinterLanguage.IPL) return "IPL";
                if (this.language == PrinterLanguage.XSim) return "XSIM";
                if (this.language == PrinterLanguage.CSim) return "CSIM";
                return string.Empty;
            }
        }
        /// <summary>
        /// Used to get the device's address, either IP or Bluetooth
        /// </summary>
        public string Address
        {
            get
            {
                return address;
            }
        }
        /// <summary>
        /// Returns the number of printed inches
        /// </summary>
        public string PrintWidth
        {
            get { return this.printWidth; }
        }
        /// <summary>
        /// Returns the printer's model
        /// </summary>
        public PrinterModel Model
        {
            get { return this.model; }
        }
        /// <summary>
        /// Gets the COM port for Bluetooth or an IP version of the COM port for network
        /// </summary>
        public string Port
        {
            get { return this.port; }
        }
        /// <summary>
        /// Checks if the printer is a Bluetooth printer.
        /// </summary>
        /// <returns>true if it is a Bluetooth printer</returns>
        public bool IsBluetooth
        {
            get { return this.bluetoothPrinter; }
        }
        /// <summary>
        /// Checks if the printer is a network printer.
        /// </summary>
        /// <returns>true if it is a network printer</returns>
        public bool IsNetwork
        {
            get { return !this.bluetoothPrinter; }
        }
        /// <summary>
        /// Checks if the printer's port is open.  If it is not open, the printer will open it and attempt to get printer information.
        /// </summary>
        /// <returns>true if it is open or is able to be opened</returns>
        public bool IsOpen
        {
            get
            {
                if ( IsBluetooth )
                {
                    if (this.usingBT_Sockets)
                    {
                        return (this.networkSocket != null && this.networkSocket.Connected);
                    }
                    else return (this.printerPort != null && this.printerPort.IsOpen);
                }
                else return (this.networkSocket != null && this.networkSocket.Connected);
            }
        }
        /// <summary>
        /// Gets network information for the printer.
        /// </summary>
        public IPEndPoint EndPoint
        {
            get { return this.printerEndPoint; }
        }
        /// <summary>
        /// Allows the developer to adjust the Bluetooth timeout for bi-directional commands.  
        /// </summary>
        public int BluetoothTimeout
        {
            // Reports the smaller of the two timeouts. The setter applies to Bluetooth only and
            // closes the connection so that the new serial timeouts take effect when it is
            // reopened.
            get { return Math.Min(this.readTimeout,this.writeTimeout); }
            set 
            { 
                if (IsBluetooth)
                {
                    this.readTimeout = value;
                    this.writeTimeout = value;
                    this.Close();
                }
            }
        }
        /// <summary>
        /// Checks if the printer support Intermec Direct Protocol.
        /// </summary>
        /// <returns>true if it supports HCD</returns>
        public bool Supports_HCD
        {
            get { return this.isHCD; }
        }
        #endregion Properties

        #region MethodsIPrinter
        /// <summary>
        /// Forces the printer object to read all publicly availble values of the connected printer.
        /// </summary>
        public void GetPrinterInfo()
        {
            try
            {
                // The connection must be open before the fields are reset. If it fails to open,
                // everything is cleared in the else branch instead.
                if (this.Open())
                {
                    // Reset the values in case a printer was connected before
                    this.model = PrinterModel.Unknown;
                    this.printWidth = "";
                    this.language = PrinterLanguage.Unknown;
                    this.name = string.Empty;
                    this.address = string.Empty;

                    this.GetEscPInfo();

                    // Detection order is ESC/P, then HCD, then Fingerprint/IPL. Each later step
                    // runs only while the language is still Unknown.
                    if (this.language == PrinterLanguage.Unknown)
                    {
                        this.GetHCDInfo();
                        if (this.language == PrinterLanguage.Unknown)
                        {
                            this.GetFingerprintOrIPLInfo();
                        }
                        if (!this.IsBluetooth)
                        {
                            this.name = this.model.ToString() + "-" + this.printerEndPoint.Address.ToString();
                            this.address = this.printerEndPoint.Address.ToString();
                        }
                        else if (this.usingBT_Sockets && string.IsNullOrEmpty(this.address))
                        {
                            if (this.genericEndPoint is BluetoothEndPoint)
                            {
                                this.address = ((BluetoothEndPoint)this.genericEndPoint).Address;
                            }
                        }
                    }
                    // Detection always ends by closing the connection, so the next print reopens
                    // it.
                    this.Close();
                }
                else
                {
                    this.name = string.Empty;
                    this.address = string.Empty;
                    this.language = PrinterLanguage.Unknown;
                    this.model = PrinterModel.Unknown;
                    this.printWidth = "";
                }
            }
            catch (Exception err)
            {
                Printer.Log(err);
                this.name = string.Empty;
                this.address = string.Empty;
                this.language = PrinterLanguage.Unknown;
                this.model = PrinterModel.Unknown;
                this.printWidth = "";
            }
        }

        /// <summary> 
        /// Prints a text file to the printer.
        /// </summary>
        /// <param name="documentPathAndFileName">The file to print</param>
        /// <returns>a boolean - true if successful</returns>
        public bool PrintDocument(string documentPathAndFileName)
        {
            bool bRetVal = false;
            Encoding encodingType = Encoding.Default;
            // A StreamReader is used to get the content so the document being printed is up to date.
            if (File.Exists(documentPathAndFileName))
            {
                StreamReader contentReader = null;
                try
                {
                    contentReader = new StreamReader(documentPathAndFileName, true);

                    // A list of strings is used so new lines could be added for encoding during fixed width printing.
                    List<string> printContent = new List<string>();
                    contentReader.Peek();  // The StreamReader detects the encoding on its first read
                    encodingType = contentReader.CurrentEncoding;  // Might not be UniCode, but StreamReader detects it
                    // Non-UTF-16 files are read as raw bytes. If any byte is above 127, the
                    // content is decoded as code page 1252 and that encoding is also used to send,
                    // so the printer gets the same single-byte values.
                    if (contentReader.CurrentEncoding != Encoding.Unicode)
                    {
                        // Reading a stream of bytes will not throw away characters like StreamReader will
                        BinaryReader reader = new BinaryReader(contentReader.BaseStream);
                        // The StreamReader has read ahead to detect the encoding, so the stream is
                        // moved back to its start before reading the bytes.
                        reader.BaseStream.Position = 0;
                        byte[] fileContent = reader.ReadBytes((int)reader.BaseStream.Length);
                        // Check to see if the file is small enough we don't need to send in chunks
                        bool wasSent = false;
                        // We want to clip this off for Intermec printers that use 08 - 0A or for Zebras that use a dot or ASCII char 21.
                        // Also, we are detecting if we should go to "1252".  For some reason the character '?' is sent as an 8-bit
                        // character with filestream.  It doesn't do this for ANSI ( code Page 1252 ).  We are assuming the May material
                        // will use the '?' character above character 127.
                        for (int i = 0; i < fileContent.Length && !wasSent; i++)
                        {
                            if ((int)(fileContent[i]) > 127)
                            {
                                wasSent = true;
                            }
                        }
                        if (wasSent)
                        {
                            printContent.Add(Encoding.GetEncoding(1252).GetString(fileContent, 0, fileContent.Length));
                            encodingType = Encoding.GetEncoding(1252);
                        }
                        else printContent.Add(contentReader.CurrentEncoding.GetString(fileContent, 0, fileContent.Length));
                    }
                    else
                    {
                        while (!contentReader.EndOfStream)
                        {
                            printContent.Add(contentReader.ReadLine());
                        }
                    }
                    // The encoding must be set before SendCommands, because Send encodes strings
                    // with the port encoding or with transferEncoding.
                    if (this.printerPort != null) this.printerPort.Encoding = encodingType; // Needed for really old serial printers that don't support UniCode
                    this.transferEncoding = encodingType;
                    bRetVal = this.SendCommands(printContent.ToArray());
                }
                catch
                {
                    bRetVal = false;
                }
                finally
                {
                    if (contentReader != null)
                    {
                        contentReader.Close();
                        contentReader.Dispose();
                        contentReader = null;
                    }
                }
            }
            return bRetVal;
        }
        /// <summary>
        /// Allows you to print a line of text or some IPL or Fingerprint commands
        /// </summary>
        /// <param name="command">The command or text you wish to send the printer</param>
        public void Print(string command)
        {
            this.Execute(new string[] { command });
        }
        /// <summary>
        /// Allows you to print an array of strings of printable text or some IPL or Fingerprint commands
        /// </summary>
        /// <param name="commands">The string[] containing printable text or IPL or fingerprint commands</param>
        public void Print(string[] commands)
        {
            this.Execute(commands);
        }
        /// <summary>
        /// Allows you to send a query to the printer and get a bi-directional response.  The minimum timeout will be 400 ms.
        /// </summary>
        /// <param name="command">Command string to send the printer.</param>
        /// <returns>A string containing the response from the printer</returns>
        public string QueryPrinter(string command)
        {
            return this.QueryPrinter(command, 400);
        }
        /// <summary>
        /// Allows you to send a query to the printer and get a bi-directional response.
        /// </summary>
        /// <param name="command">Command string to send the printer.</param>
        /// <param name="minTimeoutInMS">allows you to control the minimum wait time for the send and receive</param>
        /// <returns>A string containing the response from the printer</returns>
        public string QueryPrinter(string command, int minTimeoutInMS)
        {
            string message = string.Empty;
            if (!this.IsOpen) this.Open();
            try
            {
                int bytesReceived = 0;
                byte[] buffer = new byte[2048];  // Some printer responses can be a 360 DPI image or long barcode
                this.Send(command);
                Printer.Log("QueryPrinter-" + command);
                int startTime = Environment.TickCount;
                // Keeps reading for at least minTimeoutInMS, then continues for as long as bytes
                // remain queued. A printer that streams continuously keeps this loop running past
                // the minimum.
                while ((Environment.TickCount - startTime < minTimeoutInMS) ||
                    this.CheckBytesAvailable() > 0)
                {
                    bytesReceived = this.Receive(ref buffer);
                    if (bytesReceived > 0)
                    {
                        // Responses are decoded as ASCII whatever transferEncoding is set to, so
                        // bytes above 127 do not come through as sent.
                        message += Encoding.ASCII.GetString(buffer, 0, bytesReceived);
                    }
                }
                int endTime = Environment.TickCount;
                // bytesReceived holds only the last Receive result. A response that ends with an
                // empty read is logged as "No Response" even when message has text.
                if (bytesReceived > 0) Printer.Log("Response time:" + (endTime - startTime).ToString() + " Response:" + message);
                else Printer.Log("No Response");
            }
            catch (Exception err)
            {
                err.ToString();
                message = string.Empty;
            }
            // Bluetooth stays open after a query so that the several queries made during detection
            // reuse one connection.
            if (!this.IsBluetooth) this.Close();  // Network connections need to be closed, bluetooth able to stay open
            return message;
        }
        /// <summary>
        /// Allows you to send a command to the printer.
        /// </summary>
        /// <param name="command">Command string to send the printer.</param>
        public void Execute(string command)
        {
            this.SendCommands(new string[] { command });
        }
        /// <summary>
        /// Allows you to send commands to the printer.
        /// </summary>
        /// <param name="commands">Command strings to send the printer.</param>
        public void Execute(string[] commands)
        {
            this.SendCommands(commands);
        }
        /// <summary>
        /// Allows you to receive data back from the printer.
        /// </summary>
        /// <param name="buffer">The buffer for receiving the data</param>
        /// <returns>the number of bytes received</returns>
        public int Receive(ref byte[] buffer)
        {
            return this.Receive(ref buffer, 0, buffer.Length);
        }
        /// <summary>
        /// Allows you to send data to the printer
        /// </summary>
        /// <param name="buffer">The buffer for sending data to the printer</param>
        public void Send(byte[] buffer)
        {
            this.Open();
            if (this.IsOpen)
            {
                if (IsBluetooth && !this.usingBT_Sockets)
                {
                    // Serial ports cannot notify of a closed port once it has been closed
                    this.printerPort.Write(buffer, 0, buffer.Length);
                }
                else this.networkSocket.Send(buffer);  // Sockets throw an exception if we lose connection
            }
        }
        #endregion MethodsIPrinter

        #region Methods
        internal int CheckBytesAvailable()
        {
            // The serial port is checked first. A socket is only consulted when no serial port
            // object exists.
            if (this.printerPort != null) return this.printerPort.BytesToRead;
            else if(this.networkSocket != null) return this.networkSocket.Available;
            return 0;
        }
        internal static void Log(Exception err)
        {
            if (err != null) Printer.Log(err.ToString());
        }
        internal static void Log(string message)
        {
            if (Printer.LogInformation != null)
            {
                LogInformation(message);
            }
        }
        #endregion Methods

        #region IDisposable Members
        public void Dispose()
        {
            try
            {
                this.Close();
            }
            catch (Exception err)
            {
                Printer.Log(err);
            }
            this.port = null;
        }
        #endregion IDisposable Members
    }  // end Printer: IPrinter classe
} // end namespace Intermec.Components.Printing
