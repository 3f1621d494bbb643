/*
 * Drives the magnetic stripe feature. Start shows a view, connects a printer-based reader on a
 * background thread, and returns the fields of the last card read. The connect thread disposes any
 * earlier reader, builds a new PrinterMagStripeReader, drops it if it is not Available, and pushes
 * instructions and availability to the view. Read results arrive through Reader_MagStripeRead,
 * which stores them in lastCardData and shows them. RunTest is a separate self-test. It feeds
 * canned track text through FakePrinter instances, waits on readComplete for each read and records
 * results in a test log, then checks the UI.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Intermec.Components;
using Intermec.Components.Test;
using Intermec.Components.Printing;
using FeaturesDemoComponents;

namespace MagStripeComponent
{
	public class Controller : ITest, IComponent, IDisposable
	{
		#region RS232 Printer magnetic stripe test strings

		#region PrintPad Emulation (XSIM)

		/// <summary>
		/// Canned track text for the self-test; TestPrinterType picks a pair by model and language.
		/// </summary>
		const string PR_XSIM_CC = ";372358741251007=2587412558746?\r\n%B372358741251007^DOE/J                     ^2507110587415?\r\n";
		const string PR_ESCP_CC = ";372358741251007=2587412558746?\r%B372358741251007^DOE/J                     ^2507110587415?\r";

		const string PB_XSIM_CC = "%/1/B372358741251007^DOE/J                     ^2507125885246?\r\n;/2/372358725051007=8574125885246?\r\n\0/3/";
		const string PB_ESCP_CC = ";372358741251007=2587412558746?+B854121474151007^DOE/J                     ^2507125885246?\r";

		const string PR_XSIM_DL = "%2090210      C               M072      HAZ?\r\n;8574142587554745527=222554741205=?\r\n%CAMARION^PHRISPIN$JACK$CLIFFORD$^990 NOWHERE  TRAIL$^?\r\n";
		const string PR_ESCP_DL = "%2090210      C               M072      HAZ?\r;8574142587554745527=222554741205=?\r%CAMARION^PHRISPIN$JACK$CLIFFORD$^990 NOWHERE  TRAIL$^?\r";

		const string PB_XSIM_DL = "%/1/CAMARION^PHRISPIN$JACK$CLIFFORD$^990 NOWHERE  TRAIL$^?\r\n;/2/8574142587554745527=222554741205=?\r\n+/3/2090210      C               M072      HAZ?\r\n";
		const string PB_ESCP_DL = "%2090210      C               M072      HAZ?;8574142587554745527=222554741205=?+CAMARION^PHRISPIN$JACK$CLIFFORD$^990 NOWHERE  TRAIL$^?\r";

		#endregion

		#endregion
        /// <summary>
        /// Auto-reset, so each WaitOne consumes exactly one Set from reader_MagStripeRead; it
        /// starts unsignalled.
        /// </summary>
        AutoResetEvent readComplete = new AutoResetEvent(false);
		
        string readTestName = string.Empty;
        /// <summary>
        /// Null means no MagStripeRead event has arrived for the current read.
        /// </summary>
        bool? processedOK = null;
		
        public Controller()
        {
			// Stores the name that ResourceHelper passes to ObjectStore, so resource lookups use
			// this component's name.
			ResourceHelper.ComponentName = componentName;
        }

        const string componentName = "Magstripe Reader";

		bool testRunning = false;
		ITestLog testLog = null;

		/// <summary>
		/// Runs synchronously on the caller's thread and ignores its parameters. It returns null
		/// and reports pass or fail through TestComplete and the saved log.
		/// </summary>
		public object RunTest(params object[] testParameters)
		{
			testRunning = true;

			testLog = TestLogFactory.CreateTestLog();
			bool testResult = true;
			string resultDetails = string.Empty;

			//Test a Controller Functions
			testResult &= TestMagProcessing();
			if (!testResult)
			{
				resultDetails += "Processed mag stripes incorrectly!\r\n";
			}

			//Test the UI elements present
			if (!TestUI())
			{
				testResult = false;
				resultDetails += "UI is missing some elements\r\n";
			}
            
			// Saved after both test groups, so the file holds the processing and UI results.
			testLog.Save("Mag Stripe Test.xml");

			if (TestComplete != null)
			{
                TestComplete(this, testResult, resultDetails);
			}

			testRunning = false;

			return null;
		}
		
		public event TestResult TestComplete;

		public bool TestRunning
		{
			get { return testRunning; }
		}

		/// <summary>
		/// Uses the assigned view if there is one, otherwise a temporary Magstripe_FF_View that is
		/// disposed afterwards. A view that is not a Form fails the check.
		/// </summary>
		private bool TestUI()
		{
			bool createdLocalResources = false;
			bool managesOwnUI = false;

			testLog.StartTest("UI Validation");

			if (this.View == null)
			{
				createdLocalResources = true;
				this.View = new Magstripe_FF_View();
			}

			if (this.View != null)
			{
				if (this.View is Form)
				{
					managesOwnUI = Intermec.Components.Test.DefaultUITest.TestForm((Form)this.View);
				}
			}

			if (this.View != null)
			{
				if (createdLocalResources)
				{
					((IDisposable)this.View).Dispose();
					// Cleared so Start later creates its own view instead of using a disposed one.
					this.View = null;
				}
			}

			testLog.AddTestResult("UI elements check", managesOwnUI, "UI is missing some elements");

			testLog.EndTest();

			return managesOwnUI;
		}

		private bool TestMagProcessing()
		{
			bool testResults = true;

			testLog.StartTest("Mag Stripe Data Processing");

			// The &= still runs every combination after a failure, so each gets its own log
			// entries.
			testResults &= TestPrinterType(PrinterModel.PB50, PrinterLanguage.PrintPad);
			testResults &= TestPrinterType(PrinterModel.PB51, PrinterLanguage.PrintPad);
			testResults &= TestPrinterType(PrinterModel.XP4i, PrinterLanguage.PrintPad);
			testResults &= TestPrinterType(PrinterModel.XP4i, PrinterLanguage.DirectProtocol);
			testResults &= TestPrinterType(PrinterModel.PM43, PrinterLanguage.ESCP);
			testResults &= TestPrinterType(PrinterModel.PM43, PrinterLanguage.IPL);
			testResults &= TestPrinterType(PrinterModel.PM43e, PrinterLanguage.ESCP);

			testLog.EndTest();

			return testResults;
		}

		private bool TestPrinterType(PrinterModel model, PrinterLanguage lang)
		{
			bool result = true;
			// The two-argument constructor leaves the endpoint null and marks the printer open.
			FakePrinter fakePrinter = new FakePrinter(model, lang);

			// PrinterMagStripeReader copies HasMSR into HCD_indicates_MSR, and FakePrinter needs
			// it to answer empty-string queries in languages other than PrintPad.
			fakePrinter.HasMSR = true;
			IMagStripeReader reader = new PrinterMagStripeReader(fakePrinter);

			string cardData = string.Empty;
			string licenseData = string.Empty;

			// Removed before disposal so this handler is not left attached to a dead reader.
			reader.MagStripeRead += reader_MagStripeRead;

			// PB50/PB51 get the PB_XSIM pair. XP4i/XP4ie get PR_XSIM in PrintPad and PR_ESCP
			// otherwise, as for XP4i in DirectProtocol. Everything else, such as PM43 in ESCP or
			// IPL, gets PB_ESCP.
			if (model == PrinterModel.PB50 || 
				model == PrinterModel.PB51)
			{
				cardData = PB_XSIM_CC;
				licenseData = PB_XSIM_DL;
			}
			else if (model == PrinterModel.XP4i ||
				model == PrinterModel.XP4ie)
			{
				//if the language is XSim then
				if (lang == PrinterLanguage.PrintPad)
				{
					cardData = PR_XSIM_CC;
					licenseData = PR_XSIM_DL;
				}
				else //XP4x in ESC/P mode
				{
					cardData = PR_ESCP_CC;
					licenseData = PR_ESCP_DL;
				}
			}

			else
			{
				// PM43, PM43e
				cardData = PB_ESCP_CC;
				licenseData = PB_ESCP_DL;
			}

			//Test Credit Card
			this.readTestName = string.Format("{0} {1} Credit Card", model, lang);
			// Must be set before ReadCard, because the read thread queries the buffer right after
			// starting.
			fakePrinter.MagStripeReader_Buffer = cardData;
			// Reset so a result left from an earlier read is not counted for this one.
			processedOK = null;
			reader.ReadCard();
			// Waits up to 1000 ms. On timeout the handler never ran, so the failure is logged
			// here; otherwise the handler has already logged it.
			if (!readComplete.WaitOne(1000, false))
			{
				testLog.AddTestResult(readTestName, false, "Timeout");
				result = false;
			}
			else
			{
				// The handler sets processedOK before signalling, so a signalled wait normally has
				// a value.
				result &= processedOK.HasValue && processedOK.Value;
			}

			//Test Driver's License
			this.readTestName = string.Format("{0} {1} Driver's License", model, lang);
			fakePrinter.MagStripeReader_Buffer = licenseData;
			processedOK = null;
			// Reuses the same reader; ReadCard aborts any earlier read thread before starting a
			// new one.
			reader.ReadCard();
			if (!readComplete.WaitOne(1000, false))
			{
				testLog.AddTestResult(readTestName, false, "Timeout");
				result = false;
			}
			else
			{
				result &= processedOK.HasValue && processedOK.Value;
			}

			reader.MagStripeRead -= reader_MagStripeRead;

			// The reader's Dispose also disposes the printer it was given.
			reader.Dispose();
			reader = null;

			if (fakePrinter != null)
			{
				// FakePrinter.Dispose does nothing, so this second disposal has no effect.
				fakePrinter.Dispose();
				fakePrinter = null;
			}

			return result;
		}

		/// <summary>
		/// Runs on the reader's background thread. The sender is the parsed card object, not the
		/// reader. A raw string, null or any other type counts as a failed read.
		/// </summary>
		void reader_MagStripeRead(object sender, EventArgs e)
		{
			if (sender is CreditCardData)
			{
				processedOK = ((CreditCardData)sender).Valid;
			}
			else if (sender is DriversLicenseData)
			{
				processedOK = ((DriversLicenseData)sender).Valid;
			}
			else
			{
				processedOK = false;
			}

			// Logged before Set, so the entry is in the log before the waiting test thread moves
			// on.
			testLog.AddTestResult(readTestName, (bool)processedOK, "Data is invalid");

			readComplete.Set();
		}

		/// <summary>
		/// The reader used by the interactive view; the self-test builds its own local readers
		/// instead.
		/// </summary>
		private IMagStripeReader reader = null;

		public IMagStripeReader Reader
		{
			get { return reader; }
			set { reader = value; }
		}
		private IMagStripeView view = null;

		public IMagStripeView View
		{
			get { return view; }
			set { view = value; }
		}

        #region IComponent Members

        public string Name
        {
            get { return Controller.componentName; }
        }

        public string ResourceRoot
        {
            get { return this.Name; }
        }

        /// <summary>
        /// ShowDialog blocks until the view closes. The view handlers are removed only after that,
        /// and the last card's fields are returned if its type supports IHasFields.
        /// </summary>
        public object Start(params object[] parameters)
        {
            if (view == null)
                view = new Magstripe_FF_View();

            View.ShowWaitIndicator();
            View.RequestRead += new EventHandler(View_RequestRead);
            View.RequestReaderChange += new EventHandler(View_RequestReaderChange);
            View.DisplayConnecting();

            View.AllowAttachedMSR = SmartSystemsAPIWrapper.MagStripeReader_Supported;
            bool userViewed = View.AllowAttachedMSR;

			//This component always has to start connecting because checking out the reader should deselect it if you
			//leave the component
			startingUp = true;
			// Setting startingUp before the thread starts makes that first connect wait 500 ms.
			StartConnectThread();

            View.ShowDialog();

            View.RequestRead -= new EventHandler(View_RequestRead);
            View.RequestReaderChange -= new EventHandler(View_RequestReaderChange);

            if (lastCardData != null && lastCardData is IHasFields)
            {
                return ((IHasFields)lastCardData).GetFields();
            }
            return null;
        }

        public bool Supported
        {
            get { return HardwareInfo.SupportsBluetooth; }
        }

        /// <summary>
        /// Does nothing when no reader is connected. Errors from ReadCard are only logged, and the
        /// result arrives later through Reader_MagStripeRead.
        /// </summary>
        void View_RequestRead(object sender, EventArgs e)
        {
            try
            {
                if (this.Reader != null)
                {
                    View.ShowWaitIndicator();
                    Reader.ReadCard();
                }
            }
            catch (System.Exception ex)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString());
            }
        }

		void View_RequestReaderChange(object sender, EventArgs e)
		{
			View.DisplayConnecting();

			StartConnectThread();
		}

		/// <summary>
		/// A background thread, so it does not keep the process alive after the dialog closes.
		/// </summary>
		void StartConnectThread()
		{
			if (View != null)
			{
				View.DisplayConnecting();
			}
			Thread t = new Thread(ConnectThreadMethod);
			t.Name = "MagStripeComponent.Controller.Connect";
			t.IsBackground = true;
			t.Start();
		}

		bool startingUp = false; //Don't want all the reader switching on startup

		private void ConnectThreadMethod()
		{
			try
			{
				if (View != null)
				{
					View.ShowWaitIndicator();
					View.DisplayConnecting(); //often the method calls itself before the UI tree is initalized, this locks the UI thread until it is ready
				}

				if (startingUp)
				{
					startingUp = false;
					// The flag is cleared before sleeping, so only the first connect after Start
					// waits; later reader changes connect at once.
					Thread.Sleep(500);
				}
			
				// The old reader is unhooked and disposed first, so it stops raising events and
				// releases its printer before a new one is opened.
				if (this.reader != null)
				{
					this.reader.MagStripeRead -= this.Reader_MagStripeRead;
					this.reader.Dispose();
					this.reader = null;
				}

				// Because reader was just cleared, this branch runs on every connect.
				if (this.Reader == null ||
					this.Reader.Available == false)
				{
					this.Reader = new PrinterMagStripeReader();

					if (this.Reader != null &&
						this.Reader.Available == false)
					{
						// Unavailable readers are dropped, so a non-null Reader always reports
						// Available.
						this.Reader = null;
					}
				}

				if (this.Reader != null)
				{
					//Update Instructions
					if (this.View != null)
					{
						this.View.Instructions = this.Reader.Instructions;
					}

					this.Reader.MagStripeRead += this.Reader_MagStripeRead;
				}

				if (this.View != null)
				{
					// The view learns false when no usable reader was found or the connect threw
					// before this point.
					this.View.ReaderAvailable(this.Reader != null);
					this.View.DisplayAttachedMSR = false;
				}

			}
			catch (Exception ex)
			{
				DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString());
			}

			// Outside the try, so the wait indicator is hidden even when connecting fails.
			if (this.View != null)
			{
				this.View.HideWaitIndicator();
			}
		}

		object lastCardData = null;
		/// <summary>
		/// Runs on the reader's thread and updates the view directly. The sender may be parsed
		/// data, a raw string or null, and it becomes Start's return source.
		/// </summary>
		void Reader_MagStripeRead(object sender, EventArgs e)
		{
			lastCardData = sender;
			View.DisplayData = sender;
			View.HideWaitIndicator();
		}

		#region IDisposable Members

		/// <summary>
		/// Disposing the reader also disposes its printer.
		/// </summary>
		public void Dispose()
		{
			if (this.Reader != null)
			{
				this.Reader.Dispose();
				this.Reader = null;
			}

			if (this.View != null)
			{
				((IDisposable)this.View).Dispose();
				this.View = null;
			}
		}

		#endregion

		#endregion
	}
}
