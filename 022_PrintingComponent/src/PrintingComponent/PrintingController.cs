/*
 * Runs the printing screen. Start builds or reuses a view and a document model, wires the view's
 * events, starts a background printer search and then shows the view modally. The search first
 * tries a printer made with the default constructor and falls back to the saved network address,
 * updating the shared printer field and the view from worker threads. Once a printer is known, its
 * media setup is queried to decide whether an extra paper feed follows each print. The Wi-Fi
 * dialog validates, pings and saves a new address and retries the network search. RunTest drives a
 * UI check and loopback mock-printer checks.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Intermec.Components;
using Intermec.Components.Printing;
using Intermec.Components.UI;
using System.Threading;
using Intermec.Components.Test;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Sockets;
using FeaturesDemoComponents;
using Microsoft.Win32;
using Intermec.DataCollection;
namespace PrintingComponent
{
    public class PrintingController : Intermec.Components.IComponent, IDisposable, Intermec.Components.Test.ITest
    {
        #region Fields

        /// <summary>
        /// Used as the settings key, the ResourceHelper component name for message lookups, and the
        /// value of Name and ResourceRoot.
        /// </summary>
        private const string componentName = "Print Sample";
        // Query print strings.
        // Indirect commands to feed paper. Some printers take this command into account for media-out calculations.
        // Other printers just take it as paper advance commands.
        const string IPL_FeedPaper = "<FF>\n\u0002\u000C\u0003";
        // Used to identify media to determine if extra feeds are needed because the printer auto-feeds to the next media mark
        const string IPL_MediaIndicator = "MEDIA ,MEDIA TYPE,";
        // Used to query printer config file.
        const string IPL_QueryMedia = "\u0002\u001B.y, setup sw\u0003";
        // Possible values that may indicate auto-feeding after initial print.
        const string IPL_Media_Mark = "MARK";
        const string IPL_Media_Gap = "GAP";

        // Query print strings.
        // Indirect commands to feed paper. Some printers take this command into account for media-out calculations.
        // Other printers just take it as paper advance commands.
        const string FP_FeedPaper = "DIR1\nPP 100,100\nPT \" \"\nPF\n";
        // Used to query printer config file.
        const string FP_QueryMedia = "INPUT OFF\nIMMEDIATE ON\nrun\"setup sw\"\n";
        // Used to identify media to determine if extra feeds are needed because the printer auto-feeds to the next media mark    
        const string FP_MediaIndicator = "MEDIA,MEDIA TYPE,";
        // Possible values that may indicate auto-feeding after initial print.
        const string FP_GapMark_Indicator = "(";

        /// <summary>
        /// Registry key whose values list serial ports; SelectPrinter keeps only the values whose
        /// names start with valuePattern.
        /// </summary>
        const string COMPortListKey = "HARDWARE\\DEVICEMAP\\SERIALCOMM";
        const string valuePattern = @"\Device\BthModem";
        IPrintingForm view = null;
        IWiFiSettingsForm wifiSettings = null;
        IPrintingModel model = null;
        Intermec.Components.Printing.Printer printer = null;

        /// <summary>
        /// Both discovery threads are kept in fields so KillExtraThreads can abort them before the
        /// Wi-Fi dialog opens.
        /// </summary>
        Thread BTPrinterCheckThread = null;
        Thread networkThread = null;

        /// <summary>
        /// True only while RunTest runs; Start copies it into View.TestMode.
        /// </summary>
        private bool testRunning;
        private ITestLog testLog;
        /// <summary>
        /// Set by TestUI so that Start shows the view without starting any printer discovery
        /// thread.
        /// </summary>
        private bool skipConnection = false;
        /// <summary>
        /// Text handed to Start by another component (Barcode Scanning's last scan); it is
        /// printed once, on the first printer found.
        /// </summary>
        private string textToPrint = null;
        #endregion
        #region Properties

        public IPrintingModel Model
        {
            get { return model; }
            set { this.model = value; }
        }

        public IPrintingForm View
        {
            get { return this.view; }
            set { this.view = value; }
        }

        public IWiFiSettingsForm WifiSettingsView
        {
            get { return wifiSettings; }
            set { wifiSettings = value; }
        }

        public Intermec.Components.Printing.Printer Printer
        {
            get { return printer; }
            set { printer = value; }
        }

        #endregion

        // We only want to check the print settings once
        Settings settings = new Settings(componentName);
        // if null, we haven't checked for whether we need an extra feed yet
        bool? printerNeedsExtraFeed = null;
        /// <summary>
        /// Signalled by Start just before the view is shown; TestUI waits on it for up to 5 seconds
        /// to know the UI is up.
        /// </summary>
        AutoResetEvent uiReady = new AutoResetEvent(false);
        public PrintingController()
        {
            // Registering the name here makes every later ResourceHelper.GetResourceString call
            // look in this component's resources.
            ResourceHelper.ComponentName = componentName;
            settings.Load();
        }

        /// <summary>
        /// Blocks in ShowDialog until the view closes, so the caller's thread waits for the whole
        /// printing session. The printer search runs meanwhile on its own thread and updates the
        /// view when it finishes. The handlers are detached after closing; removing a freshly
        /// created delegate works because delegates compare equal by target and method.
        /// </summary>
        public object Start(params object[] parameters)
        {

            if (View == null)
            {
                this.View = new Printer_FF_Form();
            }
            if (Model == null)
            {
                this.Model = new PrintingModel();
                ((PrintingModel)Model).Initialize("*.prn");
            }
            View.Documents = Model.Documents;
            View.AllowWiFiSetup = NetworkAvailable();
            View.TestMode = TestRunning;
            View.ResetDocumentList += new ResetDelegate(view_ResetDocumentList);
            View.PrintDocument += new PrintDelegate(view_PrintDocument);
            View.WifiSetupRequest += new EventHandler(view_WifiSetupRequest);
            // Barcode Scanning hands in its last scan: the scanner's read, or its text.
            if (parameters != null && parameters.Length > 0)
            {
                // A BarcodeReadEventArgs yields its strDataBuffer; any other non-string type
                // yields null through the as cast, so nothing is printed.
                textToPrint = parameters[0] is BarcodeReadEventArgs ? ((BarcodeReadEventArgs)parameters[0]).strDataBuffer : parameters[0] as string;
            }
            
            StartBTPrinterCheck(true);
            // The search thread has only just started, so this usually shows the previous printer,
            // or null, until the thread updates the view.
            View.Printer = printer;
            View.UpdateForm();
            if (View is ISelectPrinterForm)
                ((ISelectPrinterForm)View).AvailablePrinters = null;

            uiReady.Set();
            View.ShowDialog();
            DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_INFORMATION, "Print view closed OK");
            // Dispose can clear the view while the dialog is open, hence the null check before
            // detaching.
            if (View != null)
            {
                View.ResetDocumentList -= new ResetDelegate(view_ResetDocumentList);
                View.PrintDocument -= new PrintDelegate(view_PrintDocument);
                View.WifiSetupRequest -= new EventHandler(view_WifiSetupRequest);
            }
            return null;
        }

        public string Name
        {
            get
            {
                return componentName;
            }
        }

        public string ResourceRoot
        {
            get
            {
                return Name;
            }
        }

        public bool Supported
        {
            // The component is offered only on hardware that reports Bluetooth support.
            get { return Intermec.Components.HardwareInfo.SupportsBluetooth; }
        }


        /// <summary>
        /// The worker first creates a printer with the default constructor. If its model is
        /// PM_UNKNOWN and the flag allows it, the network check runs synchronously on the same
        /// worker thread. Otherwise the extra-feed need is recorded, the view is refreshed and any
        /// handed-in text is printed. When no view remains, the worker disposes the printer itself
        /// because nothing else holds it. A ThreadAbortException from KillExtraThreads is re-raised
        /// at the end of each catch block, so the wait-indicator step after it may not run.
        /// </summary>
        private void StartBTPrinterCheck(bool checkNetworkIfNotFound) // added flag as this gets called again when we connect to network printer.
        {
            ThreadStart start = delegate
            {
                try
                {
                    if (View != null)
                        View.ShowWaitIndicator();
                    try
                    {
                        printer = new Intermec.Components.Printing.Printer();
                        if ((printer.Model == PrinterModel.PM_UNKNOWN) && checkNetworkIfNotFound)
                        { 
                            NetworkPrinterCheck(false);
                        }
                        else if (View != null)
                        {
                            RecordIfPrinterNeedsExtraFeed();
                            View.Printer = printer;
                            View.UpdateForm();
                            PrintHandedInText();
                        }
                    }
                    catch (ThreadAbortException)
                    { }
                    catch (Exception e)
                    { DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_ERROR, e.ToString()); }
                    if (View != null)
                        View.HideWaitIndicator();
                    else if (printer != null)
                    {
                        printer.Dispose();
                        printer = null;
                    }
                }
                catch (Exception e)
                { DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_ERROR, e.ToString()); }
            };
            // In test mode no thread starts and the printer field is left unchanged.
            if (!skipConnection)
            {
                BTPrinterCheckThread = new Thread(start);
                BTPrinterCheckThread.IsBackground = true;
                BTPrinterCheckThread.Name = "BTPrinterCheck";
                BTPrinterCheckThread.Start();
            }
        }

        /// <summary>
        /// Needs a network, an IP that matches validateIP, and at least one of 3 pings (30 ms
        /// timeout each) to succeed. Only then does it replace the printer, disposing the old one,
        /// and record the feed need. For a select-printer view, it swaps the first network entry in
        /// AvailablePrinters or appends the new printer. The view is refreshed and handed-in text
        /// printed even when no new printer was made, using whatever printer currently holds.
        /// </summary>
        private void NetworkPrinterCheck(bool onNewThread)
        {
            ThreadStart start = delegate
            {
                if (View != null)
                    View.ShowWaitIndicator();
                try
                {
                    if (NetworkAvailable())
                    {
                        if (validateIP.IsMatch(settings.IP_Address))
                        {
                            IPEndPoint possibleEP = new IPEndPoint(IPAddress.Parse(settings.IP_Address), settings.TCP_Port);
                            if (possibleEP != null)
                            {
                                if (FeaturesDemoComponents.NetworkTools.Ping(possibleEP.Address, 3) > 0)
                                {
                                    Intermec.Components.Printing.Printer oldPrinter = printer;
                                    printer = new Intermec.Components.Printing.Printer(possibleEP.Address.ToString(), possibleEP.Port);
                                    if (oldPrinter != null)
                                        oldPrinter.Dispose();
                                    RecordIfPrinterNeedsExtraFeed();
                                    if (View != null && View is ISelectPrinterForm)
                                    {
                                        // Copies the current array into a list so one network
                                        // entry can be replaced in place; the copy is written back
                                        // as a new array.
                                        List<Intermec.Components.Printing.Printer> printers = new List<Intermec.Components.Printing.Printer>(((ISelectPrinterForm)View).AvailablePrinters);
                                        bool done = false;
                                        for (int i = 0; i < printers.Count && !done; i++)
                                        {
                                            if (printers[i].IsNetwork)
                                            {
                                                done = true;
                                                printers[i] = printer;
                                            }
                                        }
                                        if (!done)
                                            printers.Add(printer);
                                        if (View != null)
                                            ((ISelectPrinterForm)View).AvailablePrinters = printers.ToArray();
                                    }
                                }

                            }
                        }
                    }
                    if (View != null)
                    {
                        View.Printer = printer;
                        View.UpdateForm();
                        PrintHandedInText();
                    }
                }
                catch (ThreadAbortException)
                { }
                catch (Exception e)
                { DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_ERROR, e.ToString()); }
                if (View != null)
                    View.HideWaitIndicator();
                else if (printer != null)
                {
                    printer.Dispose();
                    printer = null;
                }
            };
            if (!skipConnection)
            {
                // The Bluetooth check passes false because it already runs on a background thread;
                // the Wi-Fi dialog passes true so its Closing handler returns without waiting for
                // the connection.
                if (onNewThread)
                {
                    networkThread = new Thread(start);
                    networkThread.IsBackground = true;
                    networkThread.Name = "Network Printer Check";
                    networkThread.Start();
                }
                else
                    start();
            }
        }

        System.Text.RegularExpressions.Regex validateIP = new System.Text.RegularExpressions.Regex("^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$");


        private bool NetworkAvailable()
        {
            bool result = false;

            try
            {
                IPHostEntry host = System.Net.Dns.GetHostEntry(Dns.GetHostName());
                if (host.AddressList.Length > 0)
                {
                    for (int i = 0; i < host.AddressList.Length && !result; i++)
                    {
                        result = (host.AddressList[i].ToString() != IPAddress.Loopback.ToString());
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Collects string values under the SERIALCOMM key whose names start with the BthModem
        /// prefix, strips every lowercase "c" from each value, and treats the results as port
        /// names. Registry errors leave the list empty. With two or more ports, the user chooses on
        /// a select form. With exactly one port, that port's printer is taken directly. With none,
        /// printer becomes null.
        /// </summary>
        private void SelectPrinter()
        {
            List<string> possibleComPorts = new List<string>();
            try
            {
                RegistryKey rkComPort = Registry.LocalMachine.OpenSubKey(COMPortListKey);
                if (rkComPort != null)
                {
                    string[] temp = rkComPort.GetValueNames();

                    for (int i = 0; i < temp.Length; i++)
                    {
                        if (rkComPort.GetValueKind(temp[i]) == RegistryValueKind.String)
                        {
                            if (temp[i].StartsWith(valuePattern))
                            {
                                possibleComPorts.Add(((string)rkComPort.GetValue(temp[i], string.Empty)).Replace("c", string.Empty));
                            }
                        }
                    }
                }
            }
            catch { }

            if (possibleComPorts.Count > 1)
            {
                bool showNewView = true;
                ISelectPrinterForm selectPrinter = null;
                if (View != null && View is ISelectPrinterForm)
                {
                    selectPrinter = (ISelectPrinterForm)View;
                    showNewView = false;
                }
                else
                    selectPrinter = new SelectPrinter_FF_Form();
                selectPrinter.ShowWaitIndicator = true;
                // Printer objects are built on a background thread, and AvailablePrinters is set
                // through Invoke so the form is touched on its own UI thread. The saved network
                // printer is added only when the IP is valid and a network is available.
                new Thread(new ThreadStart(delegate
                {
                    List<Intermec.Components.Printing.Printer> possiblePrinters = new List<Intermec.Components.Printing.Printer>();
                    for (int i = 0; i < possibleComPorts.Count; i++)
                    {
                        possiblePrinters.Add(new Intermec.Components.Printing.Printer(possibleComPorts[i]));
                    }
                    if (validateIP.IsMatch(settings.IP_Address) && NetworkAvailable())
                        possiblePrinters.Add(new Intermec.Components.Printing.Printer(settings.IP_Address, settings.TCP_Port));
                    selectPrinter.Invoke(new ThreadStart(delegate
                    {

                        selectPrinter.AvailablePrinters = possiblePrinters.ToArray();
                    }));
                    selectPrinter.ShowWaitIndicator = false;
                })) { IsBackground = true }.Start();

                // When the current view is reused as the select form, no dialog is shown here and
                // the printer field is left unchanged.
                if (showNewView && selectPrinter.ShowDialog() == DialogResult.OK)
                {
                    printer = selectPrinter.SelectedPrinter;
                }
            }
            else if (possibleComPorts.Count == 1)
            {
                printer = new Intermec.Components.Printing.Printer(possibleComPorts[0]);
            }
            else
                printer = null;

        }

        /// <summary>
        /// A PrinterDocument is printed from DocumentPath plus its FileName and shows a resource
        /// error message on failure. A string is sent as raw text. Any other object is ignored.
        /// Only successful prints trigger ExtraFeedIfNeeded. Prints go through View.Printer, not
        /// the printer field.
        /// </summary>
        private void view_PrintDocument(object document)
        {
            PrinterDocument pdoc = document as PrinterDocument;
            if (pdoc != null)
            {
                string fullname = FeaturesDemoComponents.AppSettings.Globals.DocumentPath + "\\" + pdoc.FileName;
                if (!View.Printer.PrintDocument(fullname))
                {
                    View.ShowErrorMessage(ResourceHelper.GetResourceString("PrinterForm_MessageBox_PrintDocumentError"));

                }
                else // document was printed OK
                    ExtraFeedIfNeeded();
            }
            else if (document is string)
            {
                View.Printer.Print((string)document);
                ExtraFeedIfNeeded();
            }

        }

        /// <summary>
        /// Runs from the discovery threads, so the handed-in text prints on a worker thread.
        /// Clearing the field afterwards makes it print once only, on the first printer with a
        /// known language.
        /// </summary>
        private void PrintHandedInText()
        {
            if (textToPrint != null && printer != null && printer.Language != PrinterLanguage.Unknown)
            {
                view_PrintDocument(textToPrint);
                textToPrint = null;
            }
        }

        /// <summary>
        /// Model.Reset builds a new list, so the view must be handed the new Documents reference;
        /// the list it held before has been emptied.
        /// </summary>
        private void view_ResetDocumentList(string pattern)
        {
            Model.Reset(pattern);
            View.Documents = Model.Documents;
        }

        /// <summary>
        /// Discovery threads are aborted first so they stop updating the main view behind the
        /// dialog. The wait indicator is hidden here because an aborted thread may not reach its
        /// own hide call. Saved values prefill the form only when both the IP and a positive port
        /// exist. The Closing handler is attached per showing and detached afterwards, so repeated
        /// requests do not stack handlers.
        /// </summary>
        void view_WifiSetupRequest(object sender, EventArgs e)
        {
            if (wifiSettings == null)
                wifiSettings = new WiFiSettingsForm();
            KillExtraThreads();
            wifiSettings.Closing += new CancelEventHandler(wifiSettings_Closing);
            if (!string.IsNullOrEmpty(settings.IP_Address) && settings.TCP_Port > 0)
            {
                wifiSettings.IPAddress = settings.IP_Address;
                wifiSettings.TCP_Port = settings.TCP_Port;
            }
            View.HideWaitIndicator();
            wifiSettings.ShowDialog();
            wifiSettings.Closing -= new CancelEventHandler(wifiSettings_Closing);
        }

        /// <summary>
        /// Acts only when the dialog closes with OK. A valid address that answers at least one of 3
        /// pings is saved and a network check starts on a new thread. A valid address with no reply
        /// asks Yes/No: Yes cancels the close so the user can retry, and No closes without saving.
        /// An invalid address cancels the close and shows a message.
        /// </summary>
        void wifiSettings_Closing(object sender, CancelEventArgs e)
        {
            if (WifiSettingsView.DialogResult == DialogResult.OK)
            {
                WifiSettingsView.ShowWaitCursor();
                if (validateIP.IsMatch(WifiSettingsView.IPAddress))
                {
                    if (FeaturesDemoComponents.NetworkTools.Ping(IPAddress.Parse(WifiSettingsView.IPAddress), 3) > 0)
                    {
                        WifiSettingsView.DialogResult = DialogResult.OK;
                        settings.IP_Address = WifiSettingsView.IPAddress;
                        settings.TCP_Port = WifiSettingsView.TCP_Port;
                        settings.Save();
                        NetworkPrinterCheck(true);
                    }
                    else if (WifiSettingsView.MessageBoxYesNo(ResourceHelper.GetResourceString("PrintingWifiForm_MessageBox_NotFound")) == DialogResult.Yes)
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    e.Cancel = true;
                    WifiSettingsView.ShowMessageBox(ResourceHelper.GetResourceString("PrintingWifiForm_MessageBox_InvalidIP"));
                }
                WifiSettingsView.HideWaitCursor();
            }

        }

        /// <summary>
        /// Acts only for IPL and FP printers. A cached true sends the feed at once; a cached false
        /// or no cached value repeats the media query before each feed. The feed goes first through
        /// QueryPrinter, and if no reply comes back, the same command is sent again with Execute
        /// after 500 ms.
        /// </summary>
        private void ExtraFeedIfNeeded()
        {
            string printerReply = string.Empty;
            if (printer != null && (printer.Language != PrinterLanguage.PL_UNKNOWN))
            {
                if (printer.Language == PrinterLanguage.PL_IPL)
                {
                    if ((printerNeedsExtraFeed != null && printerNeedsExtraFeed.Value) ||
                        NeedsExtraFeed_IPL())
                    {
                        printerReply = printer.QueryPrinter(IPL_FeedPaper);
                        //feedpaper command doesn't read back in this language... 
                        //so if we didn't get a reply, give the printer time and then just send it.
                        if (string.IsNullOrEmpty(printerReply))
                        {
                            Thread.Sleep(500); //give printer time
                            printer.Execute(IPL_FeedPaper);
                        }
                    }


                }
                else if (printer.Language == PrinterLanguage.PL_FP)
                {
                    if ((printerNeedsExtraFeed != null && printerNeedsExtraFeed.Value) ||
                        NeedsExtraFeed_FP())
                    {
                        printerReply = printer.QueryPrinter(FP_FeedPaper);
                        //feedpaper command doesn't read back in this language... 
                        //so if we didn't get a reply, give the printer time and then just send it.
                        if (string.IsNullOrEmpty(printerReply))
                        {
                            Thread.Sleep(500); //give printer time
                            printer.Execute(FP_FeedPaper);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Caches the feed decision after a new printer is found. Other languages leave any earlier
        /// cached value untouched.
        /// </summary>
        private void RecordIfPrinterNeedsExtraFeed()
        {
            if (printer != null && (printer.Language != PrinterLanguage.PL_UNKNOWN))
            {
                if (printer.Language == PrinterLanguage.PL_IPL)
                {
                    printerNeedsExtraFeed = NeedsExtraFeed_IPL();
                }
                else if (printer.Language == PrinterLanguage.PL_FP)
                {
                    printerNeedsExtraFeed = NeedsExtraFeed_FP();
                }
            }
        }

        private bool NeedsExtraFeed_FP()
        {
            return NeedsExtraFeed_FP_IPL(FP_QueryMedia, FP_MediaIndicator, new string[] { FP_GapMark_Indicator });
        }
        private bool NeedsExtraFeed_IPL()
        {
            return NeedsExtraFeed_FP_IPL(IPL_QueryMedia, IPL_MediaIndicator, new string[] { IPL_Media_Gap, IPL_Media_Mark });
        }

        /// <summary>
        /// Queries the printer and retries once after 100 ms if the reply is empty or lacks the
        /// media indicator. The text after the indicator, up to the line end, is the media type.
        /// Any gap or mark token in it means the printer feeds itself, giving false. For a reply
        /// containing "MEDIA ,MEDIA TYPE,LABEL WITH GAPS\n", the media is "LABEL WITH GAPS", which
        /// contains "GAP", so no extra feed is sent. A missing indicator or reply also gives false.
        /// Callers must ensure printer is not null.
        /// </summary>
        private bool NeedsExtraFeed_FP_IPL(string query, string mediaIndicator, string[] gapMediaIndicator)
        {
            bool needsExtraFeed = true;
            string printerReply = string.Empty;

            printerReply = printer.QueryPrinter(query);
            // if we didn't get back what we were expecting, wait a bit in case the printer is ready now
            if (string.IsNullOrEmpty(printerReply) || (printerReply.IndexOf(mediaIndicator) == -1))
            {
                Thread.Sleep(100);
                printerReply = printer.QueryPrinter(query);
            }
            if (!string.IsNullOrEmpty(printerReply))
            {
                int mediaIndex = printerReply.IndexOf(mediaIndicator);
                if (mediaIndex >= 0)
                {
                    int mediaEnd = printerReply.IndexOf("\n", mediaIndex);
                    if (mediaEnd < 0)
                        mediaEnd = printerReply.Length;
                    string media = printerReply.Substring(mediaIndex + mediaIndicator.Length, mediaEnd - (mediaIndex + mediaIndicator.Length));
                    if (gapMediaIndicator != null)
                        for (int i = 0; (i < gapMediaIndicator.Length) && (needsExtraFeed != false); i++)
                            if (media.IndexOf(gapMediaIndicator[i]) >= 0)
                                needsExtraFeed = false;
                    if (!needsExtraFeed)
                        DebugLog.Write("Media type indicates that it will autofeed. Type=" + media);
                }
                else
                {
                    DebugLog.Write("Failed to read media type");
                    needsExtraFeed = false;
                }

            }
            else
            {
                DebugLog.Write("Failed to read printer config");
                needsExtraFeed = false;
            }

            return needsExtraFeed;
        }

        #region Disposal
        /// <summary>
        /// Disposes and clears the printer, view and model in that order; the view is reached
        /// through IDisposable because the view interface is not assumed to declare Dispose.
        /// </summary>
        public void Dispose()
        {
            if (Printer != null)
            {
                Printer.Dispose();
                Printer = null;
            }
            if (View != null)
            {
                ((IDisposable)View).Dispose();
                view = null;
            }
            if (Model != null)
            {
                Model.Dispose();
                model = null;
            }
        }


        /// <summary>
        /// Aborts whichever discovery threads were ever created; the fields keep their Thread
        /// objects afterwards.
        /// </summary>
        private void KillExtraThreads()
        {
            if (BTPrinterCheckThread != null)
            {
                BTPrinterCheckThread.Abort();
            }
            if (networkThread != null)
            {
                networkThread.Abort();
            }
        }



        #endregion
        #region ITest Members

        /// <summary>
        /// Runs the UI test, counting any exception as a failure, and then the communication test.
        /// Failure reasons are joined with CRLF, the log is saved to "Printing Test.xml", and
        /// TestComplete is raised with the overall result. testRunning is true only for the
        /// duration of the run.
        /// </summary>
        public object RunTest(params object[] testParameters)
        {
            testRunning = true;
            testLog = TestLogFactory.CreateTestLog();
            bool overAllResult = true;
            bool result = false;
            string failReason = string.Empty;
            try
            {
                result = TestUI();
                overAllResult &= result;
            }
            catch (Exception e)
            {
                DebugLog.Write(e);
                overAllResult = false;
            }
            if (!result)
                failReason += "UI test failed";
            result = TestCommunication();
            overAllResult &= result;
            if (!result)
                failReason += "\r\nPrinter Communication Parsing failed";
            testLog.Save("Printing Test.xml");
            if (TestComplete != null)
                TestComplete(this, overAllResult, failReason);
            testRunning = false;
            return null;
        }

        public event TestResult TestComplete;

        public bool TestRunning
        {
            get { return testRunning; }
        }

        #region Test Implementations
        /// <summary>
        /// Sets skipConnection so Start shows the view without starting discovery, runs Start on a
        /// background thread because it blocks in ShowDialog, and waits up to 5000 ms on uiReady.
        /// It then checks the main form's elements and the Wi-Fi form. If no Wi-Fi form exists, a
        /// temporary one is created, tested and disposed.
        /// </summary>
        private bool TestUI()
        {
            bool result = false;
            bool overAllResult = true;
            bool createdExtraWiFi = false;
            string wifiFailReason = string.Empty;
            skipConnection = true;
            testLog.StartTest("UI Validation");
            new Thread(new ThreadStart(delegate
            {
                Start();
            }))
            {
                IsBackground = true,
                Name = "Printing Test UI Thread"
            }.Start();
            result = uiReady.WaitOne(5000, false);
            overAllResult &= result;
            testLog.AddTestResult("UI Start up", result, "UI did not start up in 5 seconds");
            if (result)
            {
                if (View != null && View is Form)
                {
                    View.UpdateForm();
                    result = DefaultUITest.TestForm((System.Windows.Forms.Form)View);
                    overAllResult &= result;
                    testLog.AddTestResult("UI elements check", result, "UI is missing some elements");
                }
                else
                    testLog.SkippedTest("UI elements check");
            }

            try
            {
                result = false;
                if (WifiSettingsView == null)
                {
                    createdExtraWiFi = true;
                    WifiSettingsView = new WiFiSettingsForm();
                }
                if (WifiSettingsView != null && WifiSettingsView is Form)
                {
                    result = DefaultUITest.TestForm((Form)WifiSettingsView);
                }
                else
                {
                    wifiFailReason = "View was not available for testing";
                }
                if (createdExtraWiFi)
                {
                    WifiSettingsView.Dispose();
                    WifiSettingsView = null;
                }

            }
            catch (Exception e)
            {
                wifiFailReason = e.ToString();
                result = false;
            }

            testLog.AddTestResult("Wifi Settings Form", result, wifiFailReason);

            testLog.EndTest();
            skipConnection = false;
            return overAllResult;
        }

        /// <summary>
        /// A missing or non-positive saved port is replaced with 50000 and saved so the mock
        /// printers have a port to use. Mock tests run only when not on Windows CE. Five valid
        /// model and language pairs must be parsed exactly, and three invalid model names must give
        /// PM_UNKNOWN with the expected fallback language.
        /// </summary>
        private bool TestCommunication()
        {
            bool overAllResult = true;
            bool result = false;
            Settings printerSettings = new Settings(Name);
            printerSettings.Load();
            if (printerSettings.TCP_Port < 1)
            {
                printerSettings.TCP_Port = 50000;
                printerSettings.Save();
            }
            testLog.StartTest("Mock Network Intermec.Components.Printers using loopback sockets");
            if (!Intermec.Components.HardwareInfo.IsCE)
            {

                overAllResult &= LogTestFakePrinterResults(PrinterModel.PM_PB31, PrinterLanguage.PL_ESCP, printerSettings.TCP_Port, false);
                overAllResult &= LogTestFakePrinterResults(PrinterModel.PM_PR4, PrinterLanguage.PL_FP, printerSettings.TCP_Port, false);
                overAllResult &= LogTestFakePrinterResults(PrinterModel.PM_PR3, PrinterLanguage.PL_IPL, printerSettings.TCP_Port, false);
                overAllResult &= LogTestFakePrinterResults(PrinterModel.PM_PR4HC_LH, PrinterLanguage.PL_IP, printerSettings.TCP_Port, true);
                overAllResult &= LogTestFakePrinterResults(PrinterModel.PM_PR3HC_RH, PrinterLanguage.PL_FP2, printerSettings.TCP_Port, true);
                result = TestFakePrinter("Garbage", PrinterModel.PM_UNKNOWN, PrinterLanguage.PL_FP, PrinterLanguage.PL_UNKNOWN, printerSettings.TCP_Port, false);
                overAllResult &= result;
                testLog.AddTestResult("Invalid Fingerprint model Test", result, "Invalid Model was parsed as a valid model");
                result = TestFakePrinter("P B 3 1", PrinterModel.PM_UNKNOWN, PrinterLanguage.PL_ESCP, PrinterLanguage.PL_UNKNOWN, printerSettings.TCP_Port, false);
                overAllResult &= result;
                testLog.AddTestResult("Invalid ESC/P model Test", result, "Invalid Model was parsed as a valid model");
                result = TestFakePrinter("PR4", PrinterModel.PM_UNKNOWN, PrinterLanguage.PL_ESCP, PrinterLanguage.PL_ESCP, printerSettings.TCP_Port, true);
                overAllResult &= result;
                testLog.AddTestResult("Invalid HCD model Test", result, "Invalid Model was parsed as a valid model");
            }
            else
            {
                testLog.SkippedTest("All mock printing tests");
            }
            testLog.EndTest();
            return overAllResult;
        }


        /// <summary>
        /// Uses the enum's own name as the model string the mock reports, and expects back the same
        /// model and language.
        /// </summary>
        private bool LogTestFakePrinterResults(PrinterModel model, PrinterLanguage language, int port, bool HCD)
        {
            bool result = TestFakePrinter(model.ToString(), model, language, language, port, HCD);
            testLog.AddTestResult(string.Format("{0} {1}", model, language), result, "Failed to correctly interpret printer info");
            return result;
        }

        /// <summary>
        /// The mock is created before a Printer that connects to IPAddress.Loopback on the given
        /// port. The test passes only if both model and language match the expectations, and both
        /// objects are disposed after the comparison.
        /// </summary>
        private bool TestFakePrinter(string modelName, PrinterModel model, PrinterLanguage language, PrinterLanguage expectedLanguage, int port, bool HCD)
        {
            bool result = false;

            // Create mock printer of type
            MockPrinter mockPrinter = new MockPrinter(modelName, language, HCD);
            // verify it is the type intended
            Intermec.Components.Printing.Printer testPrinter = new Intermec.Components.Printing.Printer(IPAddress.Loopback, port);
            if ((testPrinter.Model == model) && (testPrinter.Language == expectedLanguage))
            {
                result = true;
            }
            mockPrinter.Dispose();
            mockPrinter = null;
            testPrinter.Dispose();
            testPrinter = null;
            return result;
        }
        #endregion
        #endregion

    }
}
