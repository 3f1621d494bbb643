/*
 * Simulates a printer on the loopback interface. A background thread binds a TCP listener to the
 * port saved for the "Print Sample" component and re-arms the accept after each connection. For
 * each client, socketConnected reads the waiting bytes as one query, and ProcessQuery matches it
 * against known query strings and queues a reply with the model, name, address or language filled
 * in. The client loop sends queued replies one per pass when nothing is waiting to be read.
 * Queries that match nothing are answered with the Buffer text. Dispose signals the thread to stop
 * and then aborts it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using Intermec.Components;
using Intermec.Components.Printing;

namespace PrintingComponent
{
    /// <summary>
    /// Connects to a Settings class containing a Port Number
    /// This class will queue up responses found in serial messages
    /// </summary>
    class MockPrinter: IDisposable
    {
        #region Private and Public Properties

        int delay = 300;
        string model = "PB99";
        /// <summary>
        /// Address and name keep these defaults unless the four-argument constructor supplies them;
        /// they are substituted into the name, address and system-info replies.
        /// </summary>
        string address = "123456789012";
        string name = "Some Printer";
        /// <summary>
        /// Picks which reply, if any, each query gets; a language with no branch for a query queues
        /// nothing, so the client gets no answer.
        /// </summary>
        PrinterLanguage language;
        /// <summary>
        /// When true, the HCD queries get replies, and the HCD probe answers "Connected" whatever
        /// the language.
        /// </summary>
        bool isHCD = false;

        Thread communicationThread = null;
        /// <summary>
        /// Checked by both the listener loop and each client loop; once set it is never cleared, so
        /// a disposed instance cannot serve again.
        /// </summary>
        bool shuttingDown = false;
        ManualResetEvent abortSignal = new ManualResetEvent(false);
        /// <summary>
        /// Each query must equal a whole received read, ignoring case, so a query split across
        /// reads or joined with another falls through to the echo branch.
        /// </summary>
        const string Query_IR = "\x1B{IR?}";
        const string Query_P = "\x1BP)";
        const string Query_HCD = "\x1B{_CLC:HCD}\r\n";
        const string Query_IPL_FP = "\x11\r\nINPUT OFF\r\nIMMEDIATEON:?\"\x02\x1B.y,= {0}\x03\r\n<STX><ESC>.x,uname -p<ETX>\r\n?VERSION$(1)\r\n";
        const string Query_FP_GetName = "SETUP GET \"bt\",\"DEV_NAME\",A$\nPRINT A$\n";
        const string Query_FP_GetAddress     = "SETUP GET \"bt\",\"DEV_ADDR\",A$\nPRINT A$\n";
        const string Query_IPL_GetNameAndAddress = "<STX><SI>Bt<ETX>";
        const string Query_ESCP_GetNameAndAddress = "\x1B{QST:BA}";
        const string Query_HCD_startHCD = "<DevInfo Action=\"RQ_CONN\"></DevInfo>";
        const string Query_HCD_requsetSysInfo = "<DevInfo Action=\"SystemInfo\"></DevInfo>";

        /// <summary>
        /// Placeholder tokens in the reply templates, swapped for this instance's values before a
        /// reply is queued.
        /// </summary>
        const string DropInModel = "<<DROP IN MODEL HERE>>";
        const string DropInName = "<<DROP IN PRINTER NAME HERE>>";
        const string DropInAddress = "<<DROP IN BT ADDRESS HERE>>";
        const string DropInLanguage = "<<DROP IN LANGUAGE HERE>>";

        const string FP_Response_IR = "{IR?}";
        const string FP_Response_P = "P)";
        const string FP_Response_NoHCD = "_{CLC:HCD}\r\n\r\nUnrecognized token\r\n\r\nOk\r\n\r\n";
        const string FP_Response_IPL_FP = "\rINPUT OFF\rOk\rIMMEDIATEON:?\".y,= {0}\r.y,= {0}\rOk\r<STX><ESC>.x,uname -p<ETX>\rUnrecognized token\rOk\r?VERSION$(1)\r<<DROP IN MODEL HERE>>\rOk";
        const string FP_Response_GetName = "SETUP GET \"bt\",\"DEV_NAME\",A$\r\nOk\rPRINT A$\r<<DROP IN PRINTER NAME HERE>>\r\nOk";
        const string FP_Response_GetAddress     = "SETUP GET \"bt\",\"DEV_ADDR\",A$\r\nOk\rPRINT A$\r<<DROP IN BT ADDRESS HERE>>\rOk";
        const string IPL_Response_IPL_FP = "{0}<<DROP IN MODEL HERE>>";
        const string IPL_Response_GetNameAndAddress = "RESERVE: 0\r\nAUTH: 0\r\nENCRYPT: 0\r\nCONNECT: 1\r\nDISCOVER: 1\r\nDEV_NAME: <<DROP IN PRINTER NAME HERE>>\r\nFACTORYDEF: 0\r\nDEV_ADDR: <<DROP IN BT ADDRESS HERE>>\r\nFIRMWARE: Ver 4.23 PB21\r\nACTIVE: 0";
        const string ESCP_Response_IR = "{IR!P:OFF;AV:Not supported;DV:Not supported;IV:Not supported;IN:<<DROP IN MODEL HERE>>;ID:<<DROP IN MODEL HERE>>}";
        const string ESCP_Reseponse_GetNameAndAddress = "{QST:BA:AD:<<DROP IN BT ADDRESS HERE>>;F:<<DROP IN PRINTER NAME HERE>>;SN:Wireless printer;PR:SPP;CL:040680;D:Y;C:Y;B:N;E:N;A:N;P:Y;PWR:ON;RV:Ver 4.23}";
        const string HCD_Response_HCDAvailable = "Connected";
        const string HCD_Response_HCDStarted = "<DevInfo Action=\"ACK_CONN\" Status=\"OK\"></DevInfo>";
        const string HCD_Response_SysInfo = "<DevInfo Action=\"SystemInfo\" Status=\"OK\"><PrinterName><<DROP IN PRINTER NAME HERE>></PrinterName><FirmwareVersion>13.2.0 BT_AUTH-C</FirmwareVersion><HardwarePlatform>3</HardwarePlatform><ModelName><<DROP IN MODEL HERE>></ModelName><SerialNumber>0123-456776</SerialNumber><PartNumber>PR2350-627-001</PartNumber><CommandLanguage><<DROP IN LANGUAGE HERE>></CommandLanguage><PrintHeadResolution>203</PrintHeadResolution><SerialPort1>115200,8,None,1,Disable,Disable,Disable,Disable</SerialPort1><PrinterStatus>Ready</PrinterStatus><FlashUsedMemInfo>1034493</FlashUsedMemInfo><FlashAvailableMemInfo>33276416</FlashAvailableMemInfo><RAMUsedMemInfo>12704380</RAMUsedMemInfo><RAMAvailableMemInfo>4072836</RAMAvailableMemInfo><BluetoothMACAddress><<DROP IN BT ADDRESS HERE>></BluetoothMACAddress><EthernetMACAddress></EthernetMACAddress><WifiMACAddress></WifiMACAddress><DataPacketSize>102400</DataPacketSize><SupportsBootloaderUpgrade>True</SupportsBootloaderUpgrade><BatteryLifePercent></BatteryLifePercent><BatteryHealth></BatteryHealth><BatteryPartNumber>318????????</BatteryPartNumber><BatterySerialNumber>4b-45-6f-03-00-00</BatterySerialNumber><BatteryMFday>38-2011</BatteryMFday><BatteryTemperature>29C</BatteryTemperature><BatteryChargingCycle></BatteryChargingCycle><BatteryVoltage>8.3V</BatteryVoltage><BatteryUsage></BatteryUsage><HCDVersion>4.0</HCDVersion></DevInfo>";
        
        /// <summary>
        /// Echoed for any query that matches no known string and then cleared, so a value set
        /// through Buffer answers exactly one unknown query.
        /// </summary>
        string buffer = String.Empty;
        public string Buffer
        {
            get { return buffer; }
            set { buffer = value; }
        }


        /// <summary>
        /// ProcessQuery appends and the client loop sends and removes index 0, so replies leave in
        /// the order they were queued.
        /// </summary>
        List<string> responseQueue = new List<string>();
        #endregion

        #region Public Methods

        /// <summary>
        /// Every other constructor chains here, so the listener thread starts before model,
        /// language, name or address are assigned; those fields are read only when a query arrives.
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

        internal MockPrinter(string modelName, PrinterLanguage language, string address, string name)
            : this()
        {
            this.model = modelName;
            this.language = language;
            this.address = address;
            this.name = name;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Starts the listener thread and 
        /// creates the thread loop
        /// </summary>
        private void SetUpCommunication()
        {
            //Clean up first if there was an already existing thread 
            if (communicationThread != null)
            {
                ShutDownCommunications();
            }

            communicationThread = new Thread(SocketCommunicationThreadMethod);
            communicationThread.IsBackground = true;
            communicationThread.Start();
        }

        /// <summary>
        /// Tears down the thread and closes the listener
        /// </summary>
        private void ShutDownCommunications()
        {
            // Both stop conditions are raised so the listener loop exits at once; the half-second
            // sleep gives it time to close the listener before the thread is aborted.
            shuttingDown = true;
            abortSignal.Set();
            System.Threading.Thread.Sleep(500);

            if (communicationThread != null)
            {
                // Forces the thread to end if it is still running; the resulting
                // ThreadAbortException is not logged by the thread method.
                communicationThread.Abort();
                communicationThread = null;
            }
        }

        /// <summary>
        /// Queues a string to send to the connected client
        /// </summary>
        /// <param name="message"></param>
        private void Send(string message)
        {
            // Nothing is written to the socket here; the client loop sends the entry on a pass
            // where no incoming bytes are waiting.
            responseQueue.Add(message);
        }

        /// <summary>
        /// Reads the query string and queues the correct response strings
        /// </summary>
        /// <param name="query"></param>
        private void ProcessQuery(string query)
        {
            // The branches are tried in order and the first match wins; inside a matched branch, a
            // language it does not handle queues nothing.
            if (string.Compare(query, Query_IR, true) == 0)
            {
                if (language == PrinterLanguage.Line_Print)
                {
                    Send(FP_Response_IR);
                }
                else if (language == PrinterLanguage.ESCPPlus)
                {
                    // The model text fills both model fields of the reply.
                    Send(ESCP_Response_IR.Replace(DropInModel, model));
                }
                else if (language == PrinterLanguage.IPL)
                {
                }
            }

            else if (string.Compare(query, Query_P, true) == 0)
            {
                if (language == PrinterLanguage.Line_Print)
                {
                    Send(FP_Response_P);
                }
                else if (language == PrinterLanguage.IPL)
                {
                }
            }

            else if (string.Compare(query, Query_HCD, true) == 0)
            {
                if (isHCD)
                {
                    Send(HCD_Response_HCDAvailable);
                }
                else
                {
                    if (language == PrinterLanguage.Line_Print)
                    {
                        Send(FP_Response_NoHCD);
                    }
                    else if (language == PrinterLanguage.IPL)
                    {
                    }
                }
            }

            else if (string.Compare(query, Query_IPL_FP, true) == 0)
            {
                if (language == PrinterLanguage.Line_Print)
                {
                    Send(FP_Response_IPL_FP.Replace(DropInModel, model));
                }
                else if (language == PrinterLanguage.IPL)
                {
                    Send(IPL_Response_IPL_FP.Replace(DropInModel, model));
                }
            }

            else if (string.Compare(query, Query_FP_GetName, true) == 0)
            {
                if (language == PrinterLanguage.Line_Print)
                {
                    Send(FP_Response_GetName.Replace(DropInName, name));
                }
            }

            else if (string.Compare(query, Query_FP_GetAddress, true) == 0)
            {
                if (language == PrinterLanguage.Line_Print)
                {
                    Send(FP_Response_GetAddress.Replace(DropInAddress, address));
                }
            }

            else if (string.Compare(query, Query_IPL_GetNameAndAddress, true) == 0)
            {
                if (language == PrinterLanguage.IPL)
                {
                    // Replace is chained, so each placeholder is filled wherever it appears in the
                    // template.
                    Send(IPL_Response_GetNameAndAddress.Replace(DropInAddress, address).Replace(DropInName, name));
                }
            }

            else if (string.Compare(query, Query_ESCP_GetNameAndAddress, true) == 0)
            {
                if (language == PrinterLanguage.ESCPPlus)
                {
                    Send(ESCP_Reseponse_GetNameAndAddress.Replace(DropInAddress, address).Replace(DropInName, name));
                }
            }

            else if (string.Compare(query, Query_HCD_startHCD, true) == 0)
            {
                if (isHCD)
                {
                    Send(HCD_Response_HCDStarted);
                }
            }

            else if (string.Compare(query, Query_HCD_requsetSysInfo, true) == 0)
            {
                if (isHCD)
                {
                    // All four placeholders are filled; the language appears as the enum member's
                    // name from ToString.
                    Send(HCD_Response_SysInfo.Replace(DropInAddress, address).Replace(DropInLanguage, language.ToString()).Replace(DropInModel, model).Replace(DropInName, name));
                }
            }
            else
            {
                Send(buffer);
                buffer = string.Empty;
            }
        }

        /// <summary>
        /// Waits for a connection, builds up a query listen until end marker then sends response
        /// </summary>
        void SocketCommunicationThreadMethod()
        {
            try
            {
                // Loaded on the listener thread, so the port used is the one saved when the
                // printer object is created.
                Settings Settings = new Settings("Print Sample");
                Settings.Load();
                listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // ReuseAddress lets a new listener bind the port while an earlier socket on it is
                // still closing.
                listener.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, Convert.ToInt32(true));
                // Bound to loopback only, so only clients on the same device can connect.
                listener.Bind(new IPEndPoint(IPAddress.Loopback, Settings.TCP_Port));
                listener.Listen(1); 
                // socketConnected sets connectionMade, and the loop below re-arms the accept, so a
                // new client can connect while an earlier one is still being served.
                listener.BeginAccept(new AsyncCallback(socketConnected), null);


                // Wakes every 450 ms to re-arm the accept after a connection, and ends as soon as
                // abortSignal is set or shuttingDown is true.
                while (abortSignal.WaitOne(450, false) == false && shuttingDown == false)
                {
                    if (connectionMade)
                    {
                        connectionMade = false;
                        listener.BeginAccept(new AsyncCallback(socketConnected), null);
                    }
                }
                listener.Close();
                listener = null;
                abortSignal.Reset();
            }
            catch (Exception x)
            {
                // Aborting the thread raises ThreadAbortException here, and only that exception
                // goes unlogged.
                if (x.GetType() != typeof(ThreadAbortException))
                {
                    DebugLog.Write(x);
                }
            }
        }

        Socket listener;

        /// <summary>
        /// Set by the accept callback and cleared by the listener thread, which then starts the
        /// next accept.
        /// </summary>
        bool connectionMade = false;
        /// <summary>
        /// Counts accepted callbacks so each connection can tell whether a newer one has arrived.
        /// </summary>
        int connectionId = 0;

        /// <summary>
        /// Hand off work here to a separate thread. Decoupling anyone?
        /// </summary>
        /// <param name="asyn"></param>
        void socketConnected(IAsyncResult asyn)
        {
            int start = Environment.TickCount;

            connectionMade = true; //bye bye listener
            // Example: the first client gets id 1; when a second connects, connectionId becomes 2,
            // and the first client's loop closes its socket on its next idle pass.
            int myId = Interlocked.Increment(ref connectionId); //explicitly stop reading associated with older connection (HCD requirements)

            Socket Client = null;
            if (listener != null)
            {
                try
                {
                    // Throws if the listener was closed first; the error is logged and the method
                    // returns without serving a client.
                    Client = listener.EndAccept(asyn);
                }
                catch (Exception x)
                {
                    DebugLog.Write(x);
                }
            }

            if (Client != null)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVELINFORM, "Opened socket " + Client.Handle.ToString());

                Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, Convert.ToInt32(true));
                try
                {
                    // Serves one client: read if bytes are waiting, otherwise send one queued
                    // reply, otherwise sleep 5 ms; ends when the socket disconnects or shutdown
                    // starts.
                    while (Client.Connected && (shuttingDown == false))
                    {
                        if (Client.Available > 0)
                        {
                            string query = string.Empty;

                            // Everything already buffered becomes one query; bytes that arrive
                            // after Available reaches zero start the next query.
                            while (Client.Available > 0 && shuttingDown == false)
                            {
                                byte[] buf = new byte[Client.Available];
                                Client.Receive(buf);
                                // Encoding.Default decodes with the system code page, and replies
                                // are encoded the same way.
                                query += System.Text.Encoding.Default.GetString(buf, 0, buf.Length); 
                            }//while we transfer whatever is in the socket to our string

                            DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVELINFORM, "Recieved Query: " + query);
                            ProcessQuery(query);
                            int end = Environment.TickCount;
                        }//if we have data available
                        else if (responseQueue != null && responseQueue.Count > 0)
                        {
                            // Only the oldest reply is sent per pass, so new input is always read
                            // before the queue is drained further.
                            Client.Send(System.Text.Encoding.Default.GetBytes(responseQueue[0]));
                            responseQueue.RemoveAt(0);
                            int end = Environment.TickCount;
                        }//we don't currently have data, so respond with anything queued.
                        else
                        {
                            System.Threading.Thread.Sleep(5);
                            // Only a connection that is no longer the newest closes its socket
                            // once it is idle.
                            if (myId != connectionId)
                            {
                                DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVELINFORM, "Closing socket " + Client.Handle.ToString() + "\r\n\r\n");
                                // After Close, Client.Connected is false, which ends this loop.
                                Client.Shutdown(SocketShutdown.Both);
                                Client.Close();
                            }
                        }
                    }//done if socket is closed.
                }
                catch (Exception x)
                {
                    // Errors such as a failed Receive after the peer drops end this connection's
                    // loop and are logged.
                    DebugLog.Write(x);
                }
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // A client loop still running sees shuttingDown and ends on its next pass.
            ShutDownCommunications();
        }
        #endregion
    }
}
