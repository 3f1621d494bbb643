/*
 * Simulates a printer on a loopback TCP port. A background thread reads the port from the stored
 * "Print Sample" settings, listens with a backlog of one, and re-arms one asynchronous accept each
 * time the last one completes. Each accepted connection is served inside its accept callback:
 * received bytes are joined into one query, ProcessQuery matches it against the known query
 * strings and queues a canned reply with model, name, address and language filled in, and the same
 * loop sends the queued replies. The reply queue, echo buffer and connection flags are shared by
 * the listener thread and every connection callback, and Dispose stops both through
 * ShutDownCommunications.
 */
namespace PrintingComponent
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using Intermec.Components;
    using Intermec.Components.Printing;

    /// <summary>
    /// Instances are built only through the internal constructors, each of which chains to the
    /// private one and so starts listening at once.
    /// </summary>
    internal class MockPrinter : IDisposable
    {
        #region Constants

        // Query strings
        private const string Query_IR = "\x1B" + "{IR?}";
        /// <summary>
        /// Each query constant must equal the whole received text, ignoring case. A query that
        /// arrives together with other bytes, or is split across two reads, matches none of them
        /// and takes the echo branch.
        /// </summary>
        private const string Query_P = "\x1B" + "P)";
        private const string Query_HCD = "\x1B" + "{_CLC:HCD}\r\n";
#pragma warning disable
        /// <summary>
        /// The {0} in this text is matched as literal characters, since nothing in this class
        /// formats it.
        /// </summary>
        private const string Query_IPL_FP =
            "\u0011\r\nINPUT OFF\r\nIMMEDIATEON:?\"\u0002\u001B.y,= {0}\u0003\r\n<STX><ESC>.x,uname -p<ETX>\r\n?VERSION$(1)\r\n";
#pragma warning restore

        private const string Query_FP_GetName = "SETUP GET \"bt\",\"DEV_NAME\",A$\nPRINT A$\n";
        private const string Query_FP_GetAddress = "SETUP GET \"bt\",\"DEV_ADDR\",A$\nPRINT A$\n";
        private const string Query_IPL_GetNameAndAddress = "<STX><SI>Bt<ETX>";
        private const string Query_ESCP_GetNameAndAddress = "\x1B" + "{QST:BA}";
        private const string Query_HCD_startHCD = "<DevInfo Action=\"RQ_CONN\"></DevInfo>";
        private const string Query_HCD_requsetSysInfo = "<DevInfo Action=\"SystemInfo\"></DevInfo>";

        // Response strings
        private const string DropInModel = "<<DROP IN MODEL HERE>>";
        /// <summary>
        /// The DropIn markers are placeholders that ProcessQuery swaps for this instance's model,
        /// name, address or language with String.Replace, which replaces every occurrence.
        /// </summary>
        private const string DropInName = "<<DROP IN PRINTER NAME HERE>>";
        private const string DropInAddress = "<<DROP IN BT ADDRESS HERE>>";
        private const string DropInLanguage = "<<DROP IN LANGUAGE HERE>>";
        private const string FP_Response_IR = "{IR?}";
        private const string FP_Response_P = "P)";
        /// <summary>
        /// The reply that a non-HCD Fingerprint printer gives to the HCD query.
        /// </summary>
        private const string FP_Response_NoHCD = "_{CLC:HCD}" + "\r\n" + "\r\nUnrecognized token\r\n\r\nOk\r\n\r\n";

#pragma warning disable
        private const string FP_Response_IPL_FP =
            "\rINPUT OFF\rOk\rIMMEDIATEON:?\".y,= {0}\r.y,= {0}\rOk\r<STX><ESC>.x,uname -p<ETX>\rUnrecognized token\rOk\r?VERSION$(1)\r<<DROP IN MODEL HERE>>\rOk";
#pragma warning restore

#pragma warning disable
        private const string FP_Response_GetName =
            "SETUP GET \"bt\",\"DEV_NAME\",A$\r\nOk\rPRINT A$\r<<DROP IN PRINTER NAME HERE>>\r\nOk";
#pragma warning restore

#pragma warning disable
        private const string FP_Response_GetAddress =
            "SETUP GET \"bt\",\"DEV_ADDR\",A$\r\nOk\rPRINT A$\r<<DROP IN BT ADDRESS HERE>>\rOk";
#pragma warning restore

        private const string IPL_Response_IPL_FP = "{0}<<DROP IN MODEL HERE>>";

#pragma warning disable
        private const string IPL_Response_GetNameAndAddress =
            "RESERVE: 0\r\nAUTH: 0\r\nENCRYPT: 0\r\nCONNECT: 1\r\nDISCOVER: 1\r\nDEV_NAME: <<DROP IN PRINTER NAME HERE>>\r\nFACTORYDEF: 0\r\nDEV_ADDR: <<DROP IN BT ADDRESS HERE>>\r\nFIRMWARE: Ver 4.23 PB21\r\nACTIVE: 0";
#pragma warning restore

        /// <summary>
        /// Holds the model marker twice, so a model of "PB99" yields both IN:PB99 and ID:PB99.
        /// </summary>
        private const string ESCP_Response_IR =
            "{IR!P:OFF;AV:Not supported;DV:Not supported;IV:Not supported;IN:<<DROP IN MODEL HERE>>;ID:<<DROP IN MODEL HERE>>}";

#pragma warning disable
        private const string ESCP_Reseponse_GetNameAndAddress =
            "{QST:BA:AD:<<DROP IN BT ADDRESS HERE>>;F:<<DROP IN PRINTER NAME HERE>>;SN:Wireless printer;PR:SPP;CL:040680;D:Y;C:Y;B:N;E:N;A:N;P:Y;PWR:ON;RV:Ver 4.23}";
#pragma warning restore

        private const string HCD_Response_HCDAvailable = "Connected";
        private const string HCD_Response_HCDStarted = "<DevInfo Action=\"ACK_CONN\" Status=\"OK\"></DevInfo>";

#pragma warning disable
        /// <summary>
        /// DropInLanguage is concatenated in, so its marker text appears here and is later replaced
        /// with the name of the PrinterLanguage value.
        /// </summary>
        private const string HCD_Response_SysInfo =
            "<DevInfo Action=\"SystemInfo\" Status=\"OK\"><PrinterName><<DROP IN PRINTER NAME HERE>></PrinterName><FirmwareVersion>13.2.0 BT_AUTH-C</FirmwareVersion><HardwarePlatform>3</HardwarePlatform><ModelName><<DROP IN MODEL HERE>></ModelName><SerialNumber>0123-456776</SerialNumber><PartNumber>PR2350-627-001</PartNumber><CommandLanguage>" + DropInLanguage + "</CommandLanguage><PrintHeadResolution>203</PrintHeadResolution><SerialPort1>115200,8,None,1,Disable,Disable,Disable,Disable</SerialPort1><PrinterStatus>Ready</PrinterStatus><FlashUsedMemInfo>1034493</FlashUsedMemInfo><FlashAvailableMemInfo>33276416</FlashAvailableMemInfo><RAMUsedMemInfo>12704380</RAMUsedMemInfo><RAMAvailableMemInfo>4072836</RAMAvailableMemInfo><BluetoothMACAddress><<DROP IN BT ADDRESS HERE>></BluetoothMACAddress><EthernetMACAddress></EthernetMACAddress><WifiMACAddress></WifiMACAddress><DataPacketSize>102400</DataPacketSize><SupportsBootloaderUpgrade>True</SupportsBootloaderUpgrade><BatteryLifePercent></BatteryLifePercent><BatteryHealth></BatteryHealth><BatteryPartNumber>318????????" +
            "</BatteryPartNumber><BatterySerialNumber>4b-45-6f-03-00-00</BatterySerialNumber><BatteryMFday>38-2011</BatteryMFday><BatteryTemperature>29C</BatteryTemperature><BatteryChargingCycle></BatteryChargingCycle><BatteryVoltage>8.3V</BatteryVoltage><BatteryUsage></BatteryUsage><HCDVersion>4.0</HCDVersion></DevInfo>";
#pragma warning restore

        #endregion

        private int delay = 300;
        /// <summary>
        /// Defaults for model, address and name, kept when a constructor does not supply them.
        /// </summary>
        private string model = "PB99";
        private string address = "123456789012";
        private string name = "Some Printer";

        private string buffer = String.Empty;
        /// <summary>
        /// Buffer is written only through this property in this class. ProcessQuery echoes it when
        /// a query matches nothing, then empties it.
        /// </summary>
        public string Buffer
        {
            get { return buffer; }
            set { buffer = value; }
        }

        private PrinterLanguage language;
        /// <summary>
        /// Stays false unless the constructor taking IsHCD sets it. When true, the HCD queries are
        /// answered whatever the language.
        /// </summary>
        private bool isHCD;

        /// <summary>
        /// Main communicaitons thread to talk with PrintMaster
        /// </summary>
        private Thread communicationThread;
        /// <summary>
        /// Set by ShutDownCommunications and never cleared here. The accept loop and every
        /// connection loop test it to stop.
        /// </summary>
        private bool shuttingDown = false;
        /// <summary>
        /// Wakes the accept loop from its 450 ms wait at once. The thread resets it after closing
        /// the listener.
        /// </summary>
        private ManualResetEvent abortSignal = new ManualResetEvent(false);

        /// <summary>
        /// Main listener socket used for accepting new connections
        /// </summary>
        private Socket listener;

        /// <summary>
        /// Flag used to denote a new socket connection
        /// </summary>
        private bool connectionMade = false;

        /// <summary>
        /// Flag used to force closing of old sockets
        /// </summary>
        private bool abortOldConnection = false;

        /// <summary>
        /// A Queue of the messages we need to send.
        /// </summary>
        private List<String> responseQueue = new List<string>();

        /// <summary>
        /// The thread starts here, before the chaining constructor's body assigns model and
        /// language. Those fields are read only once a query is processed.
        /// </summary>
        private MockPrinter()
        {
            SetUpCommunication();
        }

        internal MockPrinter(string modelName, PrinterLanguage language)
            : this()
        {
            this.model = modelName;
            this.language = language;
        }

        internal MockPrinter(string modelName, PrinterLanguage language, bool IsHCD)
            : this()
        {
            this.model = modelName;
            this.language = language;
            this.isHCD = IsHCD;
        }

        /// <summary>
        /// Overrides the default address and printer name that the name and address replies report.
        /// </summary>
        internal MockPrinter(string modelName, PrinterLanguage language, string address, string name)
            : this()
        {
            this.model = modelName;
            this.language = language;
            this.address = address;
            this.name = name;
        }

        /// <summary>
        /// Set up PrintMaster to talk to this Virtual printer
        /// </summary>
        private void SetUpCommunication()
        {
            // When called from the constructor the thread is still null, so no shutdown happens on
            // first start.
            if (communicationThread != null)
            {
                ShutDownCommunications();
            }

            communicationThread = new Thread(new ThreadStart(SocketCommunicationThreadMethod));
            communicationThread.IsBackground = true;
            communicationThread.Start();
        }

        private void ShutDownCommunications()
        {
            shuttingDown = true;
            abortSignal.Set();
            // The 500 ms pause exceeds the accept loop's 450 ms poll, which gives the thread time
            // to leave its loop and close the listener before Abort is called.
            Thread.Sleep(500);
            if (communicationThread != null)
            {
                communicationThread.Abort();
                communicationThread = null;
            }
        }

        /// <summary>
        /// Getting ready to send a message to the computer, queue it up
        /// </summary>
        private void Send(string message)
        {
            // Nothing is written to the socket here. The connection loop in socketConnected sends
            // the oldest entry first, one per pass, and only when no input is waiting.
            responseQueue.Add(message);
        }

        private void ProcessQuery(string query)
        {
            // Branches are tried in order and the first equal query wins. A matched query whose
            // language has no reply, such as Query_IR on an IPL printer, queues nothing.
            if (String.Compare(query, Query_IR, true) == 0)
            {
                if (this.language == PrinterLanguage.Fingerprint)
                {
                    Send(FP_Response_IR);
                }
                else if (this.language == PrinterLanguage.ESCP)
                {
                    Send(ESCP_Response_IR.Replace(DropInModel, model));
                }
                else if (this.language == PrinterLanguage.IPL) { }
            }
            else if (String.Compare(query, Query_P, true) == 0)
            {
                if (this.language == PrinterLanguage.Fingerprint)
                {
                    Send(FP_Response_P);
                }
                else if (this.language == PrinterLanguage.IPL) { }
            }
            else if (String.Compare(query, Query_HCD, true) == 0)
            {
                // The HCD flag is checked before the language, so an HCD printer answers
                // "Connected" whatever its language.
                if (this.isHCD)
                {
                    Send(HCD_Response_HCDAvailable);
                }
                else if (this.language == PrinterLanguage.Fingerprint)
                {
                    Send(FP_Response_NoHCD);
                }
                else if (this.language == PrinterLanguage.IPL) { }
            }
            else if (String.Compare(query, Query_IPL_FP, true) == 0)
            {
                if (this.language == PrinterLanguage.Fingerprint)
                {
                    Send(FP_Response_IPL_FP.Replace(DropInModel, model));
                }
                else if (this.language == PrinterLanguage.IPL)
                {
                    // An IPL printer's reply to this query is only the model, prefixed by the
                    // literal {0}.
                    Send(IPL_Response_IPL_FP.Replace(DropInModel, model));
                }
            }
            else if (String.Compare(query, Query_FP_GetName, true) == 0)
            {
                if (this.language == PrinterLanguage.Fingerprint)
                {
                    Send(FP_Response_GetName.Replace(DropInName, name));
                }
            }
            else if (String.Compare(query, Query_FP_GetAddress, true) == 0)
            {
                if (this.language == PrinterLanguage.Fingerprint)
                {
                    Send(FP_Response_GetAddress.Replace(DropInAddress, address));
                }
            }
            else if (String.Compare(query, Query_IPL_GetNameAndAddress, true) == 0)
            {
                if (this.language == PrinterLanguage.IPL)
                {
                    // Both markers are replaced in turn. For example, address "123456789012" and
                    // name "Some Printer" give DEV_NAME: Some Printer and DEV_ADDR: 123456789012.
                    Send(IPL_Response_GetNameAndAddress.Replace(DropInAddress, address).Replace(DropInName, name));
                }
            }
            else if (String.Compare(query, Query_ESCP_GetNameAndAddress, true) == 0)
            {
                if (this.language == PrinterLanguage.ESCP)
                {
                    Send(ESCP_Reseponse_GetNameAndAddress.Replace(DropInAddress, address).Replace(DropInName, name));
                }
            }
            else if (String.Compare(query, Query_HCD_startHCD, true) == 0)
            {
                if (this.isHCD)
                {
                    Send(HCD_Response_HCDStarted);
                }
            }
            else if (String.Compare(query, Query_HCD_requsetSysInfo, true) == 0)
            {
                if (this.isHCD)
                {
                    // The language marker becomes the enum name returned by ToString, and the
                    // model and name markers fill the ModelName and PrinterName tags.
                    Send(HCD_Response_SysInfo.Replace(DropInAddress, address).Replace(DropInLanguage, this.language.ToString()).Replace(DropInModel, model).Replace(DropInName, name));
                }
            }
            else
            {
                // Generic echo function, used for B345
                Send(buffer);
                // Because the buffer is cleared here, a second unmatched query queues an empty
                // string until Buffer is set again.
                buffer = String.Empty;
            }
        }

#region SocketCommunication

        /// <summary>
        /// Runs on communicationThread. It owns the listener for its lifetime and returns only on
        /// shutdown or an exception.
        /// </summary>
        private void SocketCommunicationThreadMethod()
        {
            try
            {
                // The port comes from the persisted settings of "Print Sample". If none was stored
                // it stays -1, the IPEndPoint constructor throws, and the catch below logs the
                // error, so no listener exists.
                Settings settings = new Settings("Print Sample");
                settings.Load();

                // Create a new socket, always create an I/O socket ...
                listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                // Always reuse an existing port to prevent 'Address already in use'
                listener.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, Convert.ToInt32(true));

                // Bind the listener to the local port
                listener.Bind(new IPEndPoint(IPAddress.Loopback, settings.TCP_Port));

                // Begin listening at that port to connections from the native service ...
                listener.Listen(1);
                // Only one accept is pending at a time. The next one is started by the loop below
                // after socketConnected sets connectionMade.
                listener.BeginAccept(new AsyncCallback(socketConnected), null);

                // This loop will terminate when the abort signal is set.  Sets the thread sleep time, and checks for new connections made ...
                while (!abortSignal.WaitOne(450, false) && !shuttingDown)
                {
                    if (connectionMade)
                    {
                        connectionMade = false;
                        // Because the accept is re-armed from this thread, a new client can wait
                        // up to 450 ms after the previous one before it is accepted.
                        listener.BeginAccept(new AsyncCallback(socketConnected), null);
                    }
                }

                // Cleared before closing: the close completes the pending accept, whose callback
                // then finds no listener.
                Socket closing = listener;
                listener = null;
                closing.Close();
                // Left unset so that a later wait on the event does not return immediately.
                abortSignal.Reset();
            }
            catch (Exception ex)
            {
                // The ThreadAbortException raised by ShutDownCommunications is expected and is not
                // logged.
                if (!(ex is System.Threading.ThreadAbortException))
                    DebugLog.Write(ex);
            }
        }

        /// <summary>
        /// This accept callback also serves the accepted connection for its whole life on the
        /// callback's thread, so an earlier connection's loop can still be running when a new one
        /// arrives.
        /// </summary>
        private void socketConnected(IAsyncResult asyn)
        {
            connectionMade = true;
            // abortOldConnection asks an earlier connection's loop to close its socket once that
            // connection has answered a query and is idle.
            abortOldConnection = true;

            Socket receiveSocket = null;
            // The listener is null only after shutdown. In that case no socket is taken and the
            // callback returns, having still set both flags.
            if (listener != null)
            {
                receiveSocket = listener.EndAccept(asyn);
            }

            if (receiveSocket != null)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.COMM, "Opened socket " + receiveSocket.Handle.ToString());
                receiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, Convert.ToInt32(true));

                bool queried = false;
                try
                {
                    // After the close below, Connected reads false and the loop ends.
                    while (receiveSocket.Connected && !shuttingDown)
                    {
                        if (receiveSocket.Available > 0)
                        {
                            string query = String.Empty;
                            // Drains everything currently available into one query. Bytes arriving
                            // after the drain begin the next query.
                            while (receiveSocket.Available > 0 && !shuttingDown)
                            {
                                // Sized to the bytes available now. The text is decoded with
                                // Encoding.Default, the system's default code page, and replies
                                // are encoded the same way.
                                byte[] bufferBytes = new byte[receiveSocket.Available];
                                receiveSocket.Receive(bufferBytes);
                                // Add the data we read in to our received byte array ...
                                query += Encoding.Default.GetString(bufferBytes, 0, bufferBytes.Length);
                            }
                            DebugLog.Write(DebugLog.LOGLEVEL.COMM, "Recieved Query: " + query);
                            this.ProcessQuery(query);
                            // A connection can be closed only after it has received at least one
                            // query.
                            queried = true;

                        }
                        else if (null != responseQueue && 0 < responseQueue.Count)
                        {
                            // Input takes priority over sending, so replies go out only while no
                            // bytes are waiting.
                            receiveSocket.Send(Encoding.Default.GetBytes(responseQueue[0]));
                            responseQueue.RemoveAt(0);
                        }
                        else
                        {
                            Thread.Sleep(5);

                            // This flag is shared, so the new connection's own loop can also see
                            // it and close its own socket, once its query has come and been answered.
                            if (abortOldConnection && queried)
                            {
                                DebugLog.Write(DebugLog.LOGLEVEL.COMM, "Closing socket " + receiveSocket.Handle.ToString() + "\r\n\r\n");
                                receiveSocket.Shutdown(SocketShutdown.Both);
                                receiveSocket.Close();
                                // Cleared by whichever loop closes first, so each time the flag is
                                // set it closes at most one socket.
                                abortOldConnection = false;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors end this connection's loop and are logged. The socket is not closed
                    // on this path.
                    DebugLog.Write(ex);
                }
            }
        }

#endregion

        #region IDisposable Members

        /// <summary>
        /// Stops the listener thread. Connections still being served leave their loops because
        /// shuttingDown is set.
        /// </summary>
        public void Dispose()
        {
            ShutDownCommunications();

        }

        #endregion
    }
}
