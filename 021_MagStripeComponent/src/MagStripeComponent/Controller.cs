/*
 * Runs the magstripe feature as a modal component and can also test it. Start hooks the view
 * events, starts ConnectThreadMethod on a background thread and blocks in ShowDialog. The connect
 * thread disposes any old reader and chooses an attached reader if it is supported and available,
 * otherwise a printer reader, otherwise none; it then subscribes Reader_MagStripeRead to the
 * chosen reader. Each read is stored in lastCardData, which Start turns into a field dictionary
 * after the dialog closes. RunTest runs PrinterMagStripeReader over FakePrinter for several model
 * and language pairs, waiting up to one second per read through readComplete and processedOK, and
 * then checks the view's form.
 */
using System;
using System.Threading;
using Intermec.DataCollection;
using Intermec.Components;
using FeaturesDemoComponents;
using Intermec.Components.Test;
using Intermec.Components.Printing;

namespace MagStripeComponent
{
    public class Controller : IComponent, IDisposable, ITest
    {
        /// <summary>
        /// The constructor also assigns this to ResourceHelper.ComponentName, and it is returned as
        /// both Name and ResourceRoot.
        /// </summary>
        private const string componentName = "Magstripe Reader";

        // Mag stripe data to be sent to the printer to emulate magstripe reading CREDIT CARD
        private const string PR_XSIM_CC = ";372358741251007=2587412558746?\r\n" +
                                          "%B372358741251007^DOE/J                     ^2507110587415?\r\n";
        /// <summary>
        /// The same tracks as PR_XSIM_CC, but each line ends in a bare carriage return;
        /// TestPrinterType uses it for the second model branch with any language other than XSIM.
        /// </summary>
        private const string PR_ESCP_CC = ";372358741251007=2587412558746?\r" +
					                      "%B372358741251007^DOE/J                     ^2507110587415?\r";
        /// <summary>
        /// Tracks that already carry their /1/, /2/ and /3/ markers; TestPrinterType uses them for
        /// the first model branch.
        /// </summary>
        private const string PB_XSIM_CC = "%/1/B372358741251007^DOE/J                     ^2507125885246?\r\n" +
                                          ";/2/372358725051007=8574125885246?\r\n" +
                                          "\0/3/";
        /// <summary>
        /// Used for every model outside TestPrinterType's first two branches: the tracks form one
        /// line with no line breaks and end in a single carriage return.
        /// </summary>
        private const string PB_ESCP_CC = @";372358741251007=2587412558746?+B854121474151007^DOE/J                     ^2507125885246?" + "\x0D";

        // Mag stripe data to be sent to the printer to emulate magstripe reading DRIVER'S LICENSE

        private const string PR_XSIM_DL = "%2090210      C               M072      HAZ?\r\n" +
                                          ";8574142587554745527=222554741205=?\r\n" +
                                          "%CAMARION^PHRISPIN$JACK$CLIFFORD$^990 NOWHERE  TRAIL$^?\r\n";
        /// <summary>
        /// License counterpart of PR_ESCP_CC, with the same carriage-return line endings and the
        /// same branch choice.
        /// </summary>
        private const string PR_ESCP_DL = "%2090210      C               M072      HAZ?\r" +
					                      ";8574142587554745527=222554741205=?\r" +
                                          "%CAMARION^PHRISPIN$JACK$CLIFFORD$^990 NOWHERE  TRAIL$^?\r";
        /// <summary>
        /// Pre-marked license tracks for the first model branch; the third track starts with '+'.
        /// </summary>
        private const string PB_XSIM_DL = "%/1/CAMARION^PHRISPIN$JACK$CLIFFORD$^990 NOWHERE  TRAIL$^?\r\n" +
                                          ";/2/8574142587554745527=222554741205=?\r\n" +
                                          "+/3/2090210      C               M072      HAZ?\r\n";
        /// <summary>
        /// Single-line license sample for the last model branch, containing both '%' and '+'.
        /// </summary>
        private const string PB_ESCP_DL = @"%2090210      C               M072      HAZ?;8574142587554745527=222554741205=?+CAMARION^PHRISPIN$JACK$CLIFFORD$^990 NOWHERE  TRAIL$^?" + "\x0D";

        // This contains the reader object that will be instantiated to reflect user choices
        private IMagStripeReader reader;
        // This contians the view of the component
        private IMagStripeView view;

        /// <summary>
        /// The sender of the last MagStripeRead event; Start returns fields only when this object
        /// implements IHasFields.
        /// </summary>
        private object lastCardData = null;

        /// <summary>
        /// Set by Start so the first connect pass waits 500 ms; later reconnects skip the wait.
        /// </summary>
        private bool startingUp = false;

        private bool testRunning = false;
        private ITestLog testLog;

        public IMagStripeReader Reader {
            get{return reader;}
            set { reader = value; }
        }

        public IMagStripeView View {
            get{return view;}
            set { view = value; }
        }

		#region TEST
        /// <summary>
        /// Signalled by reader_MagStripeRead; being auto-reset, each Set releases exactly one
        /// WaitOne in TestPrinterType.
        /// </summary>
        AutoResetEvent readComplete = new AutoResetEvent(false);
        String readTestName = String.Empty;
        /// <summary>
        /// Null until the test handler runs; a null value after the wait counts as a failure.
        /// </summary>
        bool? processedOK = null;
        #endregion 

        public Controller()
        {
            ResourceHelper.ComponentName = componentName;
        }

        public string Name
        {
            get
            {
                return Controller.componentName;
            }
        }

        public string ResourceRoot
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Blocks until the dialog closes, then detaches the handlers so a later Start does not
        /// attach them twice. Returns null when no read produced an object with fields.
        /// </summary>
        public object Start(params object[] parameters)
        {
            if (View == null)
                View = new MagStripeView();

            View.ShowWaitIndicator();
            View.RequestRead += new System.EventHandler(View_RequestRead);
            View.RequestReaderChange += new EventHandler(View_RequestReaderChange);

            View.DisplayConnecting();

            // The enabled flag is copied into DisplayAttachedMSR only when an attached reader is
            // supported.
            View.AllowAttachedMSR = SmartSystemsAPIWrapper.MagStripeReader_Supported;
            
            if (View.AllowAttachedMSR)
                View.DisplayAttachedMSR = SmartSystemsAPIWrapper.MagStripeReader_Enabled;

            // Set before the thread starts so ConnectThreadMethod sees it; lastCardData is cleared
            // so a card from an earlier session is not returned.
            startingUp = true;
            lastCardData = null;
            StartConnectThread();
            View.ShowDialog();

            View.RequestRead -= new System.EventHandler(View_RequestRead);
            View.RequestReaderChange -= new EventHandler(View_RequestReaderChange);

            if (lastCardData != null && lastCardData is IHasFields)
                return ((IHasFields)lastCardData).GetFields();

            return null;
        }

        public bool Supported
        {
            // Depends only on Bluetooth support, not on any magstripe hardware.
            get { return HardwareInfo.SupportsBluetooth; }
        }

        /// <summary>
        /// Errors from ReadCard are logged and not rethrown, so the view's event call returns
        /// normally.
        /// </summary>
        void View_RequestRead(object sender, EventArgs e)
        {
            try
            {
                if (Reader != null)
                {
                    View.ShowWaitIndicator();
                    Reader.ReadCard();
                }
            }
            catch (Exception error){DebugLog.Write(DebugLog.LOGLEVEL.ERROR, error.ToString());}
        }

        void View_RequestReaderChange(object sender, EventArgs e)
        {
            View.DisplayConnecting();
            // MagStripeReader_Enabled becomes the opposite of DisplayAttachedMSR.
            // AttachedMagStripeReader.Available reads that same flag, so the rebuild below may
            // switch readers.
            FeaturesDemoComponents.SmartSystemsAPIWrapper.MagStripeReader_Enabled = !View.DisplayAttachedMSR;

            StartConnectThread();
        }

        private void StartConnectThread()
        {
            if (View != null) View.DisplayConnecting();

            // Runs the connect on a background thread while Start goes on to ShowDialog.
            Thread t = new Thread(new ThreadStart(this.ConnectThreadMethod));
            t.Name = "MagStripeComponent.Controller.Connect";
            t.IsBackground = true;
            t.Start();
        }

        private void ConnectThreadMethod()
        {
            try
            {
                if (View != null)
                {
                    View.ShowWaitIndicator();
                    View.DisplayConnecting();
                }

                // Only the first pass after Start sleeps, and it clears the flag as it does.
                if (startingUp)
                {
                    startingUp = false;
                    Thread.Sleep(500);
                }

                // The old reader is unhooked and disposed before a new one is chosen, so at most
                // one reader feeds this handler.
                if (reader != null)
                {
                    reader.MagStripeRead -= Reader_MagStripeRead;
                    reader.Dispose();
                    reader = null;
                }

                // come up with the right reader to create
                if (SmartSystemsAPIWrapper.MagStripeReader_Supported)
                    reader = new AttachedMagStripeReader();

                // Fallback order: attached reader, then printer reader, then null. Example: with
                // the attached reader supported but disabled, Available is false, so a printer
                // reader is tried next.
                if (reader == null || !reader.Available)
                {
                    reader = new PrinterMagStripeReader();

                    if (reader == null || !reader.Available)
                    {
                        reader = null;
                    }
                }

                if (Reader != null)
                {
                    if (View != null) View.Instructions = Reader.Instructions;
                    Reader.MagStripeRead += Reader_MagStripeRead;
                }

                if (View != null)
                {
                    View.ReaderAvailable(Reader != null);
                    // Shows which reader was actually chosen, which differs from the request when
                    // the attached reader was unavailable.
                    View.DisplayAttachedMSR = reader != null && reader is AttachedMagStripeReader;
                }
            }
            catch (Exception e) { DebugLog.Write(DebugLog.LOGLEVEL.ERROR, e.ToString()); }

            // Outside the try, so the wait indicator is hidden whether the connect succeeded or
            // threw.
            if (View != null)
                View.HideWaitIndicator();
        }

        // Stores the card data that was read and shows it in the view
        void Reader_MagStripeRead(object sender, EventArgs e)
        {
            // For AttachedMagStripeReader this runs on its read thread; sender may be a card
            // object or a string.
            lastCardData = sender;
            View.DisplayData = sender;
            View.HideWaitIndicator();
        }

        /// <summary>
        /// Reader and View are set to null after disposal, so a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (Reader != null)
            {
                Reader.Dispose();
                Reader = null;
            }

            if (View != null)
            {
                View.Dispose();
                View = null;
            }
        }

		#region ITest Members

		/// <summary>
		/// Results are combined with AND, so a failure in either check fails the run; messages
		/// build up with CRLF. The log is saved before TestComplete fires, and the method returns
		/// null.
		/// </summary>
		public object RunTest(params object[] testParameters)
		{
			testRunning = true;
			testLog = TestLogFactory.CreateTestLog();

			bool success = true;
			String message = String.Empty;

			// Always run mag stripe tests first, since those are the most likely to fail in internal testing
			success &= TestMagProcessing();
            if (!success) message += "Processed mag stripes incorrectly!\r\n";

			// Always run UI last, since it could throw up a messagebox
			if (!TestUI())
			{
				success = false;
				message += "UI is missing some elements\r\n";
			}

			testLog.Save("Mag Stripe Test.xml");

            if (TestComplete != null)
                TestComplete(this, success, message);

            testRunning = false;
            return null;
		}

        public event TestResult TestComplete;

		public bool TestRunning
		{
			get { return testRunning; }
		}

		#endregion

		/// <summary>
		/// Creates a view only if none exists and disposes only that one. Success requires the view
		/// to be a Form and the default form check to pass.
		/// </summary>
		private bool TestUI()
		{
			bool shouldDispose = false;
			bool success = false;
			testLog.StartTest("UI Validation");

			if (View == null)
			{
				shouldDispose = true;
				View = new MagStripeView();
			}

			if (View != null && View is System.Windows.Forms.Form)
				success = Intermec.Components.Test.DefaultUITest.TestForm(((System.Windows.Forms.Form)View));

			if (View != null && shouldDispose)
			{
				View.Dispose();
				View = null;
			}

			testLog.AddTestResult("UI elements check", success, "UI is missing some elements");
			testLog.EndTest();
			return success;
		}

        /// <summary>
        /// Seven model and language pairs, each reading a credit card and a license. &amp;= does
        /// not short-circuit, so every pair runs even after an earlier failure.
        /// </summary>
        private bool TestMagProcessing()
        {
            
            bool success = true;
            testLog.StartTest("Mag Stripe Data Processing");

            // Test Pocket Reader
            success &= TestPrinterType(PrinterModel.EasyCoder_PB22_PB32, PrinterLanguage.XSIM);

            // Test Strip reader
            success &= TestPrinterType(PrinterModel.EasyCoder_PB51, PrinterLanguage.XSIM);

            // Test Print reader (XSIM)
            success &= TestPrinterType(PrinterModel.EasyCoder_PM43, PrinterLanguage.XSIM);
            success &= TestPrinterType(PrinterModel.EasyCoder_PM43, PrinterLanguage.XSIMIPL);

			// Test Print reader (IPL only)
			success &= TestPrinterType(PrinterModel.EasyCoder_PR2_PR3, PrinterLanguage.IPL);

			// Test Print reader (ESC/POS)
			success &= TestPrinterType(PrinterModel.EasyCoder_PR2_PR3, PrinterLanguage.ESCPOS);

			// Test Easycoder reader ( PC43 )
			success &= TestPrinterType(PrinterModel.EasyCoder_PC43, PrinterLanguage.IPL);

            testLog.EndTest();
            return success;
        }

        /// <summary>
        /// Builds a FakePrinter with HasMSR set and wraps it in a PrinterMagStripeReader. For each
        /// of the two samples it loads the buffer, calls ReadCard and waits on readComplete.
        /// </summary>
        private bool TestPrinterType(PrinterModel model, PrinterLanguage lang)
        {
            bool success = true;
            FakePrinter fakePrinter = new FakePrinter(model, lang);
            fakePrinter.HasMSR = true;

            IMagStripeReader reader = new PrinterMagStripeReader(fakePrinter);

            String smallData = string.Empty;
            String fullData = string.Empty;

            reader.MagStripeRead += reader_MagStripeRead;

            // Chooses the sample pair by model: the first branch gets pre-marked XSIM data; the
            // second gets XSIM lines, or for any other language such as XSIMIPL the
            // carriage-return variants; every other model gets the single-line samples.
            if (model == PrinterModel.EasyCoder_PB22_PB32 || model == PrinterModel.EasyCoder_PB51)
            {
                smallData = PB_XSIM_CC;
                fullData = PB_XSIM_DL;
            }
            else if (model == PrinterModel.EasyCoder_PM43 || model == PrinterModel.EasyCoder_PM43c)
            {
                if (lang == PrinterLanguage.XSIM)
                {
                    smallData = PR_XSIM_CC;
                    fullData = PR_XSIM_DL;
                }
                else
                {
                    smallData = PR_ESCP_CC;
                    fullData = PR_ESCP_DL;
                }
            }
            else
            {
                smallData = PB_ESCP_CC;
                fullData = PB_ESCP_DL;
            }

            readTestName = String.Format("{0} {1} Credit Card", model, lang);
            // readTestName and processedOK are set before ReadCard because the handler logs under
            // readTestName and writes processedOK.
            fakePrinter.MagStripeReader_Buffer = smallData;
            processedOK = null;
            reader.ReadCard();
            // A timeout is logged here. Otherwise the handler has already logged the result, and
            // only processedOK is folded in.
            if (!readComplete.WaitOne(1000, false))
            {
                testLog.AddTestResult(readTestName, false, "Timeout");
                success = false;
            }
            else
                success &= processedOK != null && (bool)processedOK;

            readTestName = String.Format("{0} {1} Driver's License", model, lang);
            fakePrinter.MagStripeReader_Buffer = fullData;
            processedOK = null;
            reader.ReadCard();
            if (!readComplete.WaitOne(1000, false))
            {
                testLog.AddTestResult(readTestName, false, "Timeout");
                success = false;
            }
            else
                success &= processedOK != null && (bool)processedOK;

            // Each pair unhooks and disposes its own reader and printer before the next pair
            // starts.
            reader.MagStripeRead -= reader_MagStripeRead;
            reader.Dispose();
            reader = null;
            if (fakePrinter != null) fakePrinter.Dispose();
            fakePrinter = null;

            return success;
        }

        /// <summary>
        /// Any sender other than the two card types, including a raw string, counts as a failure.
        /// Every branch assigns processedOK, so the cast to bool cannot fail; Set then releases the
        /// waiting test.
        /// </summary>
        void reader_MagStripeRead(object sender, EventArgs e)
        {
            if (sender is CreditCardData)
                processedOK = ((CreditCardData)sender).Valid;
            else if (sender is DriversLicenseData)
                processedOK = ((DriversLicenseData)sender).Valid;
            else
                processedOK = false;

            testLog.AddTestResult(readTestName, (bool)processedOK, "Data is invalid");

            readComplete.Set();
        }

    }
}
