using System;
using Intermec.Components;
using Intermec.Components.UI;
using Intermec.Components.Printing;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using System.Net;
using System.Windows.Forms;
using System.ComponentModel;
using Intermec.Components.Test;
using FeaturesDemoComponents;
using FeaturesDemoComponents.AppSettings;
/// <summary>
/// This is a sample about printing
/// 
/// 	Module                    Description
///     --------------------   -------------------
/// 	Printer                   "Print a document to a printer"
/// </summary>
namespace PrintingComponent
{
    /// <summary>
    /// In this sample, how to access printer via PrinterCommunications libraries will be shown 
    /// The content of the sample includes:
    /// 1.How to create an instance of PrinterCommunications and discover the printer.
    /// 2.How to open and close the communication channels
    /// 3.How to send some data to the printer and get some result from the printer.
    /// </summary>
    /// <remarks>
    /// NOTE: This sample  includes several steps to access printer in tradition.
    /// 1. Touch the printer on the desired transport
    /// 2. Create the desired Communication class
    /// 3. Drives the Communication class via IJobProcessor interface
    /// 4. Start a Print job
    /// 5. Application implements the rule to judge if the printing is completed.
    /// </remarks>
    public class PrintingController : IComponent, ITest
    {
        /// <summary>
        /// Also the settings key and the resource root, since Name and ResourceRoot both return it.
        /// </summary>
        const string componentName = "Print Sample";
        Settings settings = new Settings(componentName);
        IPrintingForm view;
        IWiFiSettingsForm wifiSettings;
        IPrintingModel model;
        Intermec.Components.Printing.Printer printer;
        Thread BTPrinterCheckThread;
        Thread networkThread;
        
        bool testRunning = false;
        AutoResetEvent uiReady = new AutoResetEvent(false);
        ITestLog testLog;
        bool skipConnection = false;
        Intermec.Components.Test.TestResult testResultEvent;

        //Commands to inspect for current status (eg: no paper) or to track movement
        //to determine if the printer does automatically feed.
        const string IPL_FeedPaper = "<FF>\n<STX><FF><ETX>";
        const string IPL_MediaIndicator = "MEDIA ,MEDIA TYPE,";
        const string IPL_QueryMedia = "<STX><ESC>.y, setup sw<ETX>";

        //When presenting media, a printer that continues after a gap indicates it will auto feed
        const string IPL_Media_Mark = "MARK";
        const string IPL_Media_Gap = "GAP";

        const string FP_FeedPaper = "DIR1\nPP 100,100\nPT \" \"\nPF\n";
        const string FP_QueryMedia = "INPUT OFF\nIMMEDIATE ON\nrun\"setup sw\"\n";
        const string FP_MediaIndicator = "MEDIA,MEDIA TYPE,";
        const string FP_GapMark_Indicator = "(";

        /// <summary>
        /// Null until a printer is found and its language is IPL or FP; after that it caches the
        /// media check so each print can skip the query.
        /// </summary>
        Boolean? printerNeedsExtraFeed = null;

        static readonly Regex validateIP = new Regex(@"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])" +
                                                     @"(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$");
        /// <summary>
        /// Setting ComponentName here keeps ResourceHelper from scanning the assembly for an
        /// IComponent, and points all string and image lookups at this component.
        /// </summary>
        public PrintingController()
        {
            ResourceHelper.ComponentName = componentName;
            this.settings.Load();
        }

        //Setup and start the Printing application
        public object Start(params object[] parameters)
        {
            
            //The view and model and print job referenced throughout this application
            if (this.View == null) this.View = new PrinterForm();
            // Model and View can be set from outside before Start; only missing ones are created,
            // so injected ones are kept.
            if (this.Model == null)
            {
                this.Model = new PrintingModel();
                this.Model.Initialize("*.prn");
            }

            //Control "GetFileList" button 
            this.View.Documents = this.Model.Documents;
            // The Wi-Fi setup button is offered only when the device has an address other than
            // loopback.
            this.View.AllowWiFiSetup = NetworkAvailable();
            this.View.TestMode = this.TestRunning;
            //Declare events
            this.View.ResetDocumentList += new ResetDelegate(view_ResetDocumentList);
            this.View.PrintDocument += new PrintDelegate(view_PrintDocument);
            this.View.WifiSetupRequest += new EventHandler(view_WifiSetupRequest);

            // The search runs on a background thread; when it finds no Bluetooth printer it falls
            // back to the saved network address on that same thread.
            StartBTPrinterCheck(true);
            // Signals TestUI that the form and its handlers exist; it must come before ShowDialog,
            // which blocks until the form closes.
            uiReady.Set();
            ((IModal)this.View).ShowDialog();
            DebugLog.Write(DebugLog.LOGLEVEL.LOG_ALWAYS, "Print view closed OK");

            // Handlers are removed after the dialog returns so that a later Start on the same
            // controller does not attach them twice.
            if (View != null)
            {
                View.ResetDocumentList -= new ResetDelegate(view_ResetDocumentList);
                View.PrintDocument -= new PrintDelegate(view_PrintDocument);
                View.WifiSetupRequest -= new EventHandler(view_WifiSetupRequest);
            }
            return null;
        }


        //start a separate thread to fetch printer. This UI should not block on communications
        private void StartBTPrinterCheck(bool checkNetworkIfNotFound)
        {
            // Shared by the background thread; every View access is null-checked because Dispose
            // may clear View while the search is still running.
            ThreadStart startCheck = delegate()
            {
                try
                {
                    if(View !=null) View.ShowWaitIndicator();
                    try
                    {
                        // Constructing a Printer with no arguments does the Bluetooth discovery;
                        // an Unknown model means nothing usable was found.
                        this.printer = new Printer();
                        //Find a printer one of two ways, bluetooth or network
                        if (checkNetworkIfNotFound && this.printer.Model == PrinterModel.Unknown)
                        {
                            // Passing false runs the network check inline, since this is already a
                            // background thread.
                            this.NetworkPrinterCheck(false);
                        }
                        else if(View != null)
                        {
                            //Make the form blue dot printer icon, and allow the user to feed label
                            RecordIfPrinterNeedsExtraFeed();
                            View.Printer = this.printer;
                            View.UpdateForm();
                        }
                    }
                    catch (ThreadAbortException) { }
                    catch (Exception ex)
                    {
                        Intermec.Components.DebugLog.Write(DebugLog.LOGLEVEL.LOG_ERROR, ex.ToString());
                    }

                    // If the view has gone away while searching, no one else will release the
                    // printer, so it is disposed here.
                    if (View != null)
                    {
                        View.HideWaitIndicator();
                    }
                    else if (this.printer != null)
                    {
                        this.printer.Dispose();
                        this.printer = null;
                    }
                }
                catch (Exception ex)
                {
                    Intermec.Components.DebugLog.Write(DebugLog.LOGLEVEL.LOG_ERROR, ex.ToString());
                }
            };

            // TestUI sets skipConnection so the UI self-test never reaches a real printer.
            if (!skipConnection)
            {
                this.BTPrinterCheckThread = new Thread(startCheck);
                this.BTPrinterCheckThread.IsBackground = true;
                this.BTPrinterCheckThread.Name = "BTPrinterCheck";
                this.BTPrinterCheckThread.Start();
            }
        }

        //Check for printer using the persisted printer settings
        private void NetworkPrinterCheck(bool onNewThread)
        {
            // Nothing is assigned to printer unless the saved address is well formed, the device
            // has a network and the address answers a ping; otherwise the view gets whatever
            // printer was already held, possibly null.
            ThreadStart startCheck = delegate()
            {
                if(View!=null) View.ShowWaitIndicator();
                try
                {
                    //Validate the IP Address semantics, ensure there is a network, and the other end is pingable
                    if (NetworkAvailable() && validateIP.IsMatch(this.settings.IP_Address))
                    {
                        IPEndPoint ep = new IPEndPoint(IPAddress.Parse(this.settings.IP_Address), this.settings.TCP_Port);
                        // Ping is given 3, and any result above 0 counts as reachable.
                        if (ep != null && NetworkTools.Ping(ep.Address,3) > 0)
                        {
                            this.printer = new Printer(ep.Address.ToString(), ep.Port);
                            RecordIfPrinterNeedsExtraFeed();
                        }
                    }

                    if (View != null)
                    {
                        View.Printer = this.printer;
                        View.UpdateForm();
                    }
                }
                catch (ThreadAbortException) { }
                catch (Exception ex)
                {
                    Intermec.Components.DebugLog.Write(DebugLog.LOGLEVEL.LOG_ERROR, ex.ToString());
                }

                if(View != null)
                {
                    View.HideWaitIndicator();
                }
                else if (this.printer != null)
                {
                    this.printer.Dispose();
                    this.printer = null;
                }
            };

            if (!skipConnection)
            {
                if (onNewThread)
                {
                    this.networkThread = new Thread(startCheck);
                    this.networkThread.IsBackground = true;
                    this.networkThread.Name = "Network Printer Check";
                    this.networkThread.Start();
                }
                else
                {
                    // Runs on the caller's thread, which is the Bluetooth check thread when called
                    // from StartBTPrinterCheck.
                    startCheck();
                }
            }
        }

        //Find out if the PC has a non-loopback IP address
        private bool NetworkAvailable()
        {
            // Returns false on any lookup failure and when every address is loopback; one
            // non-loopback address ends the loop with true.
            bool available = false;
            try
            {
                IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());
                if (hostEntry.AddressList.Length > 0)
                {
                    for (int i = 0; i < hostEntry.AddressList.Length && !available; i++)
                    {
                        available = hostEntry.AddressList[i].ToString() != IPAddress.Loopback.ToString();
                    }
                }
            }
            catch
            {
                available = false;
            }
            return available;
        }

        /// <summary>
        /// Thread.Abort stops the search mid-call; the delegates catch ThreadAbortException so an
        /// aborted search is not logged.
        /// </summary>
        private void KillExtraThreads()
        {
            if(this.BTPrinterCheckThread != null) this.BTPrinterCheckThread.Abort();
            if(this.networkThread != null) this.networkThread.Abort();
        }


        //get the current printer model, see if it currently
        //auto feeds. If not, feed some and save the result
        void view_PrintDocument(object document)
        {
            PrinterDocument doc = document as PrinterDocument;
            if (doc != null)
            {
                // The file name is joined to Globals.DocumentPath, so documents are expected under
                // that folder.
                string path = Globals.DocumentPath + "\\"+doc.FileName;
                // The extra feed is sent only after a print that succeeded.
                if (!this.View.Printer.PrintDocument(path))
                {
                    View.ShowErrorMessage(ResourceHelper.GetResourceString("PrinterForm_MessageBox_PrintDocumentError"));
                }
                else
                {
                    ExtraFeedIfNeeded();
                }
            }
        }



        //Event handlers

        /// <summary>
        /// Reset button:Click;Reset the list of repot files
        /// </summary>
        void view_ResetDocumentList(string pattern)
        {
            // Reset clears the list and rescans the folder with the new pattern; the view gets the
            // refreshed list.
            this.Model.Reset(pattern);
            this.View.Documents = this.Model.Documents;
        }

        //Wifi setup button pressed on the form
        void view_WifiSetupRequest(object sender, EventArgs e)
        {
            if (wifiSettings == null)
            {
                this.wifiSettings = new WiFiSettingsForm();
            }

            //Stop all network activity while in wifi settings, to keep UI responsive
            KillExtraThreads();
            // The handler is added for this one ShowDialog and removed right after, so reusing the
            // cached form never leaves two handlers attached.
            this.wifiSettings.Closing += new CancelEventHandler(wifiSettings_Closing);
            // The saved address is shown only when both values are set; a port of 0 or below
            // leaves the form's own values.
            if (!string.IsNullOrEmpty(settings.IP_Address) && settings.TCP_Port > 0)
            {
                this.wifiSettings.IPAddress = settings.IP_Address;
                this.wifiSettings.TCP_Port = settings.TCP_Port;
            }
            // Any wait indicator from the aborted search is hidden here, because the aborted
            // thread never reaches its own HideWaitIndicator.
            this.View.HideWaitIndicator();
            this.wifiSettings.ShowDialog();
            this.wifiSettings.Closing -= new CancelEventHandler(wifiSettings_Closing);
        }

        //Wifi setup closing
        void wifiSettings_Closing(object sender, CancelEventArgs e)
        {
            //If user selected ok, then store the values of the dialog
            if (this.WifiSettingsView.DialogResult == DialogResult.OK)
            {
                this.WifiSettingsView.ShowWaitCursor();
                if (validateIP.IsMatch(this.WifiSettingsView.IPAddress))
                {
                    // Settings are saved only for an address that answers a ping; an unreachable
                    // address is never stored.
                    if (NetworkTools.Ping(IPAddress.Parse(this.WifiSettingsView.IPAddress),3) > 0)
                    {
                        this.WifiSettingsView.DialogResult = DialogResult.OK;
                        //persist the settings
                        this.settings.IP_Address = this.WifiSettingsView.IPAddress;
                        this.settings.TCP_Port = this.WifiSettingsView.TCP_Port;
                        this.settings.Save();

                        //now check for any printer
                        this.NetworkPrinterCheck(true);
                    }
                    //Printer did not ping, maybe its in a different subnet, ask the user to add this route
                    else if (this.WifiSettingsView.MessageBoxYesNo(ResourceHelper.GetResourceString("PrintingWifiForm_MessageBox_NotFound")) == DialogResult.Yes)
                    {
                        // Cancelling the close keeps the dialog open while the control panel
                        // applet is shown.
                        e.Cancel = true;
                        //Set the subnet mask
                        Process.Start("\\Windows\\ctlpnl.exe", "cplmain.cpl,17");
                    }
                }
                //IP Address is not properly formatted
                else
                {
                    e.Cancel = true;
                    this.WifiSettingsView.ShowMessageBox(ResourceHelper.GetResourceString("PrintingWifiForm_MessageBox_InvalidIP"));
                }
                this.WifiSettingsView.HideWaitCursor();
            }
        }


        //Based on this article http://msdn2.microsoft.com/en-US/library/ms229715.aspx for being a good dispose impl
        public void Dispose()
        {
            //Release the printer.
            if (this.Printer != null)
            {
                this.Printer.Dispose();
                this.Printer = null;
            }

            if (this.View != null)
            {
                this.View.Dispose();
                this.View = null;
            }

            if (this.Model != null)
            {
                this.Model.Dispose();
                this.Model = null;
            }

        }

        /// <summary>
        /// Only IPL and FP printers get an extra feed. The cached check is used when it says yes;
        /// otherwise the media is queried again before each feed.
        /// </summary>
        private void ExtraFeedIfNeeded()
        {
            string result = string.Empty;
            if (this.printer != null && this.printer.Language != PrinterLanguage.Unknown)
            {
                if(this.printer.Language == PrinterLanguage.IPL)
                {
                    if ((printerNeedsExtraFeed.HasValue && printerNeedsExtraFeed.Value) || NeedsExtraFeed_IPL())
                    {
                        // QueryPrinter is tried first; an empty reply means the printer answered
                        // nothing, so after 500 ms the same command is sent with Execute.
                        result = printer.QueryPrinter(PrintingController.IPL_FeedPaper);
                        //Did not get back a valid result, just sending data, delay a bit, then ask the printer to process it
                        if (string.IsNullOrEmpty(result))
                        {
                            Thread.Sleep(500);
                            printer.Execute(PrintingController.IPL_FeedPaper);
                        }
                    }
                }
                else if(this.printer.Language == PrinterLanguage.FP)
                {
                    if ((printerNeedsExtraFeed.HasValue && printerNeedsExtraFeed.Value) || NeedsExtraFeed_FP())
                    {
                        result = printer.QueryPrinter(PrintingController.FP_FeedPaper);
                        //Did not get back a valid result, just sending data, delay a bit, then ask the printer to process it
                        if (string.IsNullOrEmpty(result))
                        {
                            Thread.Sleep(500);
                            printer.Execute(PrintingController.FP_FeedPaper);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs once when a printer is found so each print can use the cached answer; for other
        /// languages the cache stays null.
        /// </summary>
        private void RecordIfPrinterNeedsExtraFeed()
        {
            //Determine if this printer needs an extra effect for label feed
            if (this.printer != null && this.printer.Language != PrinterLanguage.Unknown)
            {
                if (this.printer.Language == PrinterLanguage.IPL)
                {
                    printerNeedsExtraFeed = NeedsExtraFeed_IPL();
                }
                else if (this.printer.Language == PrinterLanguage.FP)
                {
                    printerNeedsExtraFeed = NeedsExtraFeed_FP();
                }
            }
        }
        private bool NeedsExtraFeed_FP()
        {
            return NeedsExtraFeed_FP_IPL(PrintingController.FP_QueryMedia, PrintingController.FP_MediaIndicator,
                                        new string[] { PrintingController.FP_GapMark_Indicator });
        }

        private bool NeedsExtraFeed_IPL()
        {
            return NeedsExtraFeed_FP_IPL(PrintingController.IPL_QueryMedia, PrintingController.IPL_MediaIndicator,
                                        new string[] { PrintingController.IPL_Media_Gap, PrintingController.IPL_Media_Mark });
        }

        //This method queries the printer for current media type
        //It then looks for gap, e.g.. IPL printer
        private bool NeedsExtraFeed_FP_IPL(string query, string mediaIndicator, string[] gapMediaIndicator)
        {
            //Assume there will be an extra feed first
            bool needsExtraFeed = true;
            string result = string.Empty;
            //Read the printer config, if its reported gap media, don't do anything
            result = this.printer.QueryPrinter(query);
            //Found nothing, try again
            if (string.IsNullOrEmpty(result) || result.IndexOf(mediaIndicator) == -1)
            {
                // One retry after 100 ms covers a reply that came back empty or without the media
                // line.
                Thread.Sleep(100);
                result = this.printer.QueryPrinter(query);
            }
            if (!string.IsNullOrEmpty(result))
            {
                int mediaPosition = result.IndexOf(mediaIndicator);
                if (mediaPosition >= 0)
                {
                    int mediaEnd = result.IndexOf("\n", mediaPosition);
                    if (mediaEnd < 0) mediaEnd = result.Length;
                    // The media name is the text after the indicator up to the end of that line.
                    // With the IPL indicator, "MEDIA ,MEDIA TYPE,GAP\n" yields "GAP", which needs
                    // no extra feed.
                    string mediaName = result.Substring(mediaPosition + mediaIndicator.Length, mediaEnd - (mediaPosition + mediaIndicator.Length));

                    //Examine to see if the printer does not have gap stock. If it does, extra feed is not needed
                    if (gapMediaIndicator != null)
                    {
                        // The loop stops at the first match; a name containing any listed
                        // indicator means the printer feeds on its own.
                        for (int i = 0; i < gapMediaIndicator.Length && needsExtraFeed != false; i++)
                        {
                            if (mediaName.IndexOf(gapMediaIndicator[i]) >= 0)
                            {
                                needsExtraFeed = false;
                            }
                        }
                    }
                    if (!needsExtraFeed) DebugLog.Write("Media type indicates that it will autofeed. Type=" + mediaName);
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

        #region IComponent Members

        public string Name
        {
            get { return PrintingController.componentName; }
        }


        public IPrintingModel Model
        {
            get { return this.model; }
            set { this.model = value; }
        }


        public IPrintingForm View
        {
            get { return this.view; }
            set { this.view = value; }
        }

        public IWiFiSettingsForm WifiSettingsView
        {
            get { return this.wifiSettings; }
            set { this.wifiSettings = value; }
        }

        public string ResourceRoot
        {
            get { return Name; }
        }

        public Intermec.Components.Printing.Printer Printer
        {
            get { return this.printer; }
            set { this.printer = value; }
        }

        #endregion

        #region IComponent Members


        public bool Supported
        {
        	// The component counts as supported only on hardware with Bluetooth, even though it
        	// can also print over the network.
        	get { return HardwareInfo.SupportsBluetooth; }
        }

        #endregion

        #region ITest Members

        public object RunTest(params object[] testParameters)
        {
            // TestRunning is true for the whole run; Start passes it to View.TestMode.
            this.testRunning = true;
            testLog = TestLogFactory.CreateTestLog();
            bool testPass = true;
            bool singleTestPass = false;
            string resultDetail = string.Empty;

            try
            {
                singleTestPass = TestUI();
                testPass &= singleTestPass;
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex);
                testPass = false;
            }
            // The UI result is recorded even when TestUI threw, because singleTestPass then stays
            // false.
            if (!singleTestPass) resultDetail += "UI test failed";

            singleTestPass = TestCommunication();
            testPass &= singleTestPass;
            if (!singleTestPass) resultDetail += "\r\nPrinter Communication Parsing failed";

            //Save the test record
            testLog.Save("Printing Test.xml");

            // Listeners get one combined pass flag plus the text of every part that failed.
            if (testResultEvent != null) testResultEvent(this, testPass, resultDetail);

            this.testRunning = false;
            return null;
        }

        public event Intermec.Components.Test.TestResult TestComplete
        {
            add { testResultEvent += value; }
            remove { testResultEvent -= value; }
        }

        public bool TestRunning
        {
            get { return this.testRunning; }
        }

        #endregion

        private bool TestUI()
        {
            bool testPass = true;
            bool singleTestPass = false;
            bool isNewWifiScreen = false;
            string detail = string.Empty;
            // Keeps the test UI from searching for real printers; it is set back to false at the
            // end.
            skipConnection = true;
            testLog.StartTest("UI Validation");

            //Start up the UI on a different thread, exit test if it's not up and ready
            Thread uiThread = new Thread(delegate() { this.Start(); });
            uiThread.IsBackground = true;
            uiThread.Name = "Printing Test UI Thread";
            uiThread.Start();

            // Waits up to 5000 ms for Start to set uiReady. The form then stays open on the
            // background thread after the test ends.
            singleTestPass = uiReady.WaitOne(5000, false);
            testPass &= singleTestPass;
            testLog.AddTestResult("UI Start up", singleTestPass, "UI did not start up in 5 seconds");

            if (singleTestPass)
            {
                //Validate UI
                if (this.View != null && this.View is Form)
                {
                    this.View.UpdateForm();
                    singleTestPass = DefaultUITest.TestForm((Form)this.View);
                    testPass &= singleTestPass;
                    testLog.AddTestResult("UI elements check", singleTestPass, "UI is missing some elements");
                }
                else
                {
                    testLog.SkippedTest("UI elements check");
                }

            }

            try
            {
                singleTestPass = false;
                // A Wi-Fi form made just for the test is disposed after it; one the user already
                // opened is left alone.
                if (this.WifiSettingsView == null)
                {
                    isNewWifiScreen = true;
                    this.WifiSettingsView = new WiFiSettingsForm();
                }

                if (this.WifiSettingsView != null && this.WifiSettingsView is Form)
                {
                    singleTestPass = DefaultUITest.TestForm((Form)this.WifiSettingsView);
                }
                else
                {
                    detail = "View was not available for testing";
                }

                if (isNewWifiScreen)
                {
                    this.WifiSettingsView.Dispose();
                    WifiSettingsView = null;
                }
            }
            catch (System.Exception e) 
            {
                detail = e.ToString();
                singleTestPass = false;
            }

            testLog.AddTestResult("Wifi Settings Form", singleTestPass, detail);
            testLog.EndTest();
            skipConnection = false;
            return testPass;            
        }



        //Test the Communication portion of the library by creating a 
        //FakePrinter, TCP socket server that responds with INFO!! 
        //or ~<ENQ>HS5000 or \n (Continuous Feed), depending on what the printer was configured to return
        //thus this function tests the ability of the component to create printers and determine their language and model
        private bool TestCommunication()
        {
            bool testPass = true;
            bool singleTestPass = false;
            Settings settings = new Settings(this.Name);
            settings.Load();
            // Loopback tests need a port; when none has been saved, 50000 is stored and used.
            if (settings.TCP_Port < 1)
            {
                settings.TCP_Port = 50000;
                settings.Save();
            }

            testLog.StartTest("Mock Network Intermec.Components.Printers using loopback sockets");
            // The mock printers run only off Windows CE; on CE the whole group is logged as
            // skipped.
            if (!HardwareInfo.IsCE)
            {
                testPass &= LogTestFakePrinterResults(PrinterModel.Pro4, PrinterLanguage.ESC, settings.TCP_Port, false);
                testPass &= LogTestFakePrinterResults(PrinterModel.Pro5S, PrinterLanguage.FP, settings.TCP_Port, false);
                testPass &= LogTestFakePrinterResults(PrinterModel.PX4, PrinterLanguage.IPL, settings.TCP_Port, false);
                testPass &= LogTestFakePrinterResults(PrinterModel.PD41, PrinterLanguage.PDL, settings.TCP_Port, true);
                testPass &= LogTestFakePrinterResults(PrinterModel.PM43, PrinterLanguage.NL, settings.TCP_Port, true);

                // Each invalid case gives a fake model name and checks that the model comes back
                // Unknown. The language may be Unknown, or kept, as the HCD case expects ESC.
                singleTestPass = TestFakePrinter("Garbage", PrinterModel.Unknown, PrinterLanguage.FP, PrinterLanguage.Unknown, settings.TCP_Port, false);
                testPass &= singleTestPass;
                testLog.AddTestResult("Invalid Fingerprint model Test", singleTestPass, "Invalid Model was parsed as a valid model");

                singleTestPass = TestFakePrinter("P B 3 1", PrinterModel.Unknown, PrinterLanguage.ESC, PrinterLanguage.Unknown, settings.TCP_Port, false);
                testPass &= singleTestPass;
                testLog.AddTestResult("Invalid ESC/P model Test", singleTestPass, "Invalid Model was parsed as a valid model");

                singleTestPass = TestFakePrinter("PR4", PrinterModel.Unknown, PrinterLanguage.ESC, PrinterLanguage.ESC, settings.TCP_Port, true);
                testPass &= singleTestPass;
                testLog.AddTestResult("Invalid HCD model Test", singleTestPass, "Invalid Model was parsed as a valid model");
            }
            else
            {
                testLog.SkippedTest("All mock printing tests");
            }
            testLog.EndTest();

            return testPass;
        }

        //Start a fake off the same async socket thread, this fake will return on localhost, the printer model specified
        //After the printer has returned, perform test to ensure the printer discovery works as expected
        private bool LogTestFakePrinterResults(PrinterModel model, PrinterLanguage language, int port, bool HCD)
        {
            bool singleTestPass = TestFakePrinter(model.ToString(), model, language, language, port, HCD);
            testLog.AddTestResult(string.Format("{0} {1}", model, language), singleTestPass, "Failed to correctly interpret printer info");
            return singleTestPass;
        }

        //Fire up a loopback server on a port, return the model passed in
        private bool TestFakePrinter(string modelName, PrinterModel model, PrinterLanguage language, PrinterLanguage expectedLanguage, int port, bool HCD)
        {
            bool testPass = false;
            //Create a printer that does XML IPAddress
            MockPrinter fakePrinter = new MockPrinter(modelName, language, HCD);
            //Create a client to contact the server xml IPAddress
            Printer fakeClient = new Printer(IPAddress.Loopback, port);

            if (fakeClient.Model == model && fakeClient.Language == expectedLanguage)
            {
                testPass = true;
            }

            // Both are disposed so the next case can reuse the same port.
            fakePrinter.Dispose();
            fakePrinter = null;
            fakeClient.Dispose();
            fakeClient = null;
            return testPass;
        }
    }
}
