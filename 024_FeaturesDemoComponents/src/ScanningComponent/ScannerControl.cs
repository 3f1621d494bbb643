/*
 * Runs the barcode scanning component: Start chooses a scanner device name from the detected
 * hardware and makes sure the shared BarcodeScanner reader matches it. It then wires the view's
 * events, signals readiness and shows the view as a modal dialog. RunTest calls Start on a
 * background thread, waits for that readiness signal, checks the form and then the scanner object,
 * saves a test log and raises TestComplete. View, SettingsView and lastScan are shared between
 * Start, the event handlers and the test code.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;
using Intermec.DataCollection;
using FeaturesDemoComponents;
using Intermec.Components;
using Intermec.Components.Test;
using ScannerType = FeaturesDemoComponents.SmartSystemsAPIWrapper.ScannerType;

namespace ScanningComponent
{
    public class ScannerControl : ITest, IComponent, IDisposable
    {
        #region Private fields
        /// <summary>
        /// Set by Start just before the modal dialog blocks; RunTest waits on it for up to 5000 ms.
        /// AutoReset means one successful wait consumes the signal.
        /// </summary>
        private AutoResetEvent uiReady = new AutoResetEvent(false);

        /// <summary>
        /// Serves as Name and ResourceRoot, and is pushed into ResourceHelper so resource lookups
        /// use this key.
        /// </summary>
        private const string componentName = "Barcode Scanning";
        /// <summary>
        /// Device names passed to BarcodeScanner.GetInstance. Start compares them to DeviceName
        /// case-sensitively, while Test_IDL compares them ignoring case.
        /// </summary>
        private const string tetheredScanner = "ExtScanner";
        private const string btScanner = "BTScanners";
        private const string usbScanner = "";
        private const string defaultScanner = "default";

        private ITestLog tl;

        private string log = string.Empty;
        private bool showSettingsButton = true;
        private bool showPrintingButton = true;
        #endregion

        #region Constructors
        public ScannerControl()
        {
            // ResourceHelper.ComponentName is static, so constructing this control replaces the
            // name for every later resource lookup.
            ResourceHelper.ComponentName = componentName;
        }
        #endregion

        #region IComponent Members

        public string Name
        {
            get { return componentName; }
        }

        public object Start( params object[] parameters )
        {
            if( !Supported )
            {
                // The exception is returned, not thrown, so callers must inspect the return value.
                return new System.NotSupportedException();
            }

            // Views are built only when none was assigned, which lets callers supply their own
            // before calling Start.
            if (this.View == null)
            {
                View = new ScannerForm();
            }

            if( ShowSettingsButton && SettingsView == null )
            {
                SettingsView = new ScannerSettingsForm();
            }

            ScannerType availableScanners = FeaturesDemoComponents.SmartSystemsAPIWrapper.AvailableScanners;
            string scannerName = defaultScanner;

            // Bluetooth wins over tethered. For a tethered scanner, COM1 maps to the default
            // device and is checked before COM2. Example: Bluetooth|Tethered selects "BTScanners".
            // If the scanner is tethered but neither COM port is enabled, the name stays "default"
            // and Show2D_Symbologies is left untouched.
            if( ( availableScanners & ScannerType.BlueTooth ) == ScannerType.BlueTooth )
            {
                DebugLog.Write( DebugLog.LOGLEVEL.LOGLEVEL_VERBOSE, "BT scanner detected. Using BTScanners" );
                scannerName = btScanner;
                if( SettingsView != null ) SettingsView.Show2D_Symbologies = SmartSystemsAPIWrapper.Bluetooth_Scanner_Supports_2D_Barcodes;
            }
            else if( ( availableScanners & ScannerType.Tethered ) == ScannerType.Tethered )
            {
                if( FeaturesDemoComponents.SmartSystemsAPIWrapper.COM_1_ScannerEnabled )
                {
                    DebugLog.Write( DebugLog.LOGLEVEL.LOGLEVEL_VERBOSE, "COM 1 Scanner enabled. Using default" );
                    scannerName = defaultScanner;
                    if( SettingsView != null ) SettingsView.Show2D_Symbologies = SmartSystemsAPIWrapper.COM1_Scanner_Supports_2D_Barcodes;
                }
                else if( FeaturesDemoComponents.SmartSystemsAPIWrapper.COM_2_ScannerEnabled )
                {
                    DebugLog.Write( DebugLog.LOGLEVEL.LOGLEVEL_VERBOSE, "COM 2 Scanner enabled. Using ExtScanner" );
                    scannerName = tetheredScanner;
                    if( SettingsView != null ) SettingsView.Show2D_Symbologies = SmartSystemsAPIWrapper.COM2_Scanner_Supports_2D_Barcodes;
                }
            }
            else
            {
                if( SettingsView != null ) SettingsView.Show2D_Symbologies = SmartSystemsAPIWrapper.Internal_Scanner_Supports_2D_Barcodes;
            }

            DebugLog.Write( DebugLog.LOGLEVEL.LOGLEVEL_VERBOSE, "Detected Scanner - " + availableScanners.ToString() );

            // With no scanner detected, no reader is created and the view gets null.
            if( availableScanners == ScannerType.None )
            {
                View.ScannerObject = null;
            }
            else
            {
                // GetInstance only builds a reader when none is stored, so a reader opened under
                // another name would otherwise be reused. Clearing it makes the
                // GetInstance(scannerName) below construct a new one. The parameterless
                // GetInstance in this check itself creates a reader if none exists.
                if( HardwareInfo.DeviceType == 21
                    || HardwareInfo.DeviceType == 20
                    || ( BarcodeScanner.GetInstance() != null && BarcodeScanner.GetInstance().DeviceName != scannerName ) )
                {
                    BarcodeScanner.Clear();
                    DebugLog.Write( DebugLog.LOGLEVEL.LOGLEVEL_VERBOSE, "Cleared existing scanner" );
                }

                DebugLog.Write( DebugLog.LOGLEVEL.LOGLEVEL_VERBOSE, "BarcodeScanner.GetInstance(" + scannerName + ")" );
                View.ScannerObject = BarcodeScanner.GetInstance( scannerName );
            }

            // Handlers are added on every Start and removed after the dialog closes, so repeated
            // Starts do not stack handlers. Removing with a new delegate works because delegates
            // compare by target and method.
            View.BarcodeScanned += new BarcodeReadEventHandler( View_BarcodeScanned );
            View.RequestPrint += new System.Action( View_RequestPrint );
            View.RequestSettingsView += new System.Action( View_RequestSettingsView );

            View.ShowSettingsButton = ShowSettingsButton;
			// TestRunning is true only while RunTest is executing, which tells the view it is
			// under automated test.
			View.TestMode = TestRunning;

            // The separate settings form shares the view's reader and begins reading its settings
            // only when the view does not itself act as the settings view.
            if (!(View is ISettingsView) && SettingsView != null)
            {
                SettingsView.ScannerObject = View.ScannerObject;
                SettingsView.StartReadingScannerSettings();
            }

            // Signalled after View is assigned and wired, because RunTest inspects View as soon as
            // the wait returns.
            uiReady.Set();

            // Blocks until the dialog closes; when started from RunTest this runs on the test's UI
            // thread.
            View.ShowDialog();
            DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_VERBOSE, "Scan View closed OK");

            if (View != null)
            {
                View.BarcodeScanned -= new BarcodeReadEventHandler(View_BarcodeScanned);
                View.RequestPrint -= new System.Action(View_RequestPrint);
                View.RequestSettingsView -= new System.Action(View_RequestSettingsView);
            }
			

            return null;
        }

        public bool Supported
        {
            get
            {
                // Bluetooth support alone is enough, since a Bluetooth scanner can be used without
                // a built-in one.
                return HardwareInfo.SupportsBarcodeScanning || HardwareInfo.SupportsBluetooth;
            }
        }

        public string ResourceRoot
        {
            get { return Name; }
        }

        /// <summary>
        /// The settings dialog edits the view's reader; the result is copied back only when the
        /// dialog returns OK.
        /// </summary>
        private void View_RequestSettingsView()
        {
            if( SettingsView == null )
            {
                SettingsView = new ScannerSettingsForm();
            }
            
            SettingsView.ScannerObject = View.ScannerObject;

            if( (SettingsView as ISettingsView).ShowDialog() == DialogResult.OK )
            {
                View.ScannerObject = SettingsView.ScannerObject;
            }
        }

        private void View_RequestPrint()
        {
            // Hands the last scan's event data to the print component; lastScan is null until a
            // barcode has been read.
            ReflectionHelper.RunComponent("Print Sample", lastScan);
        }

        BarcodeReadEventArgs lastScan;

        private void View_BarcodeScanned( object sender, BarcodeReadEventArgs bre )
        {
            // Kept so a later print request can use this scan.
            lastScan = bre;

            View.BarcodeData = bre.strDataBuffer;
            View.BarcodeSymbology = ParseSymbology( bre.Symbology );
        }
        #endregion

        private Symbology ParseSymbology( int symbologyNumber )
        {
            // A plain cast with no range check, so any int becomes a Symbology value even if no
            // named member matches.
            return (Symbology)symbologyNumber;
        }

        /// <summary>
        /// Matches substrings of the upper-cased name, so matching ignores case and the first
        /// matching branch wins; a null name throws at ToUpper. Example: "Standard 2 of 5" has no
        /// "I", so it skips the interleaved branch and reaches the 2/5/S test (Standard2Of5).
        /// "Matrix 2 of 5" has both "I" and "M" (Matrix2Of5). Names matching nothing give Unknown.
        /// </summary>
        private Symbology ParseSymbology( string symbologyName )
        {
            Symbology symbol = Symbology.Unknown;
            symbologyName = symbologyName.ToUpper();

            if( symbologyName.IndexOf( "39" ) >= 0 )
            {
                symbol = Symbology.Code39;
            }
            else if( symbologyName.IndexOf( "93" ) >= 0 )
            {
                symbol = Symbology.Code93;
            }
            else if( symbologyName.IndexOf( "49" ) >= 0 )
            {
                symbol = Symbology.Code49;
            }
            else if( ( symbologyName.IndexOf( "2" ) >= 0 )
                    &&
                     ( symbologyName.IndexOf( "5" ) >= 0 )
                    &&
                     ( symbologyName.IndexOf( "I" ) >= 0 )
                   )
            {
                if( symbologyName.IndexOf( "M" ) >= 0 )
                {
                    symbol = Symbology.Matrix2Of5;
                }
                else
                {
                    symbol = Symbology.Interleaved2Of5;
                }
            }
            else if( symbologyName.IndexOf( "CODABAR" ) >= 0 )
            {
                symbol = Symbology.Codabar;
            }
            else if( ( symbologyName.IndexOf( "UPC" ) >= 0 )
                    ||
                     ( symbologyName.IndexOf( "EAN" ) >= 0 )
                   )
            {
                symbol = Symbology.UPC;
            }
            else if( symbologyName.IndexOf( "128" ) >= 0 )
            {
                symbol = Symbology.Code128;
            }
            else if( symbologyName.IndexOf( "16K" ) >= 0 )
            {
                symbol = Symbology.Code16K;
            }
            else if( symbologyName.IndexOf( "PLESSEY" ) >= 0 )
            {
                symbol = Symbology.Plessey;
            }
            else if( symbologyName.IndexOf( "11" ) >= 0 )
            {
                symbol = Symbology.Code11;
            }
            else if( symbologyName.IndexOf( "MSI" ) >= 0 )
            {
                symbol = Symbology.MSI;
            }
            else if( symbologyName.IndexOf( "417" ) >= 0 )
            {
                symbol = Symbology.PDF417;
            }
            else if( ( symbologyName.IndexOf( "2" ) >= 0 )
                    &&
                     ( symbologyName.IndexOf( "5" ) >= 0 )
                    &&
                     ( symbologyName.IndexOf( "S" ) >= 0 )
                   )
            {
                symbol = Symbology.Standard2Of5;
            }
            else if( symbologyName.IndexOf( "TELEPEN" ) >= 0 )
            {
                symbol = Symbology.Telepen;
            }
            else if( symbologyName.IndexOf( "CODABLOCK" ) >= 0 )
            {
                symbol = Symbology.Codablock;
            }
            else if( symbologyName.IndexOf( "ANKER" ) >= 0 )
            {
                symbol = Symbology.AnkerCode;
            }
            else if( symbologyName.IndexOf( "MAXICODE" ) >= 0 )
            {
                symbol = Symbology.Maxicode;
            }
            else if( symbologyName.IndexOf( "DATAMATRIX" ) >= 0 )
            {
                symbol = Symbology.Datamatrix;
            }
            else if( symbologyName.IndexOf( "QR" ) >= 0 )
            {
                symbol = Symbology.QRCode;
            }
            else if( symbologyName.IndexOf( "RSS" ) >= 0 )
            {
                symbol = Symbology.RSS;
            }
            else if( symbologyName.IndexOf( "AZTEC" ) >= 0 )
            {
                symbol = Symbology.Aztec;
            }
            else if( symbologyName.IndexOf( "UCC" ) >= 0 )
            {
                symbol = Symbology.UCC;
            }
            else if( symbologyName.IndexOf( "POST" ) >= 0 )
            {
                symbol = Symbology.Postal;
            }

            return symbol;
        }

        #region IDisposable Members

        /// <summary>
        /// Only the forms are disposed; the shared reader stays in BarcodeScanner until
        /// BarcodeScanner.Clear is called.
        /// </summary>
        public void Dispose()
        {
            if (View != null)
            {
                View.Dispose();
                View = null;
            }

            if (SettingsView != null)
            {
                SettingsView.Dispose();
                SettingsView = null;
            }
        }

        #endregion

        #region Methods
        #region RunTest
        /// <summary>
        /// Produces two log sections, "UI Validation" and "IDL objects", ANDs their results into
        /// overallTestResult, and collects failure text for the TestComplete handlers. It always
        /// returns null.
        /// </summary>
        public object RunTest(params object[] testParameters)
        {
            // Set before Start runs, so the view is put into test mode.
            testRunning = true;
            tl = TestLogFactory.CreateTestLog();

            bool overallTestResult = true;
            bool currentTestResult = false;
            string uiTestResultString = string.Empty;
            tl.StartTest("UI Validation");

            // Start blocks in ShowDialog, so it runs on its own thread. Marking it background
            // keeps an open dialog from holding the process alive.
            Thread uiThread = new Thread( delegate()
            {
                try
                {
                    Start();
                }
                catch( Exception e )
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_CRITICAL, "Handling error in RunTest uiThread");
                    DebugLog.Write( e );
                }
            });
            uiThread.IsBackground = true;
            uiThread.Name = "Barcode Scanning Test UI Thread";
            uiThread.Start();

            // Returns false if Start has not set uiReady within 5 seconds.
            currentTestResult = uiReady.WaitOne(5000, false);
            overallTestResult &= currentTestResult;
            tl.AddTestResult("UI Start up", currentTestResult, "UI did not start up in 5 seconds");

            if (!currentTestResult)
            {
                uiTestResultString += "UI did not start up in 5 seconds\r\n";
            }
            else
            {
                // The element check needs a Form, so other IScanView implementations are recorded
                // as skipped.
                if (View != null && View is Form)
                {
                    currentTestResult = DefaultUITest.TestForm((Form)View);
                    overallTestResult &= currentTestResult;
                    tl.AddTestResult("UI elements check", currentTestResult, "UI is missing some elements");
                }
                else
                {
                    tl.SkippedTest("UI elements check");
                }
            }

            tl.EndTest();

            // Runs while the dialog may still be open on the UI thread.
            currentTestResult = Test_IDL();
            overallTestResult &= currentTestResult;
            if (!currentTestResult)
            {
                uiTestResultString += "IDL object creation failed\r\n";
            }

            tl.Save("Barcode Scanning Test.xml");


            if (testComplete != null)
            {
                // Handlers receive the combined result and the accumulated failure text.
                testComplete(this, overallTestResult, uiTestResultString);
            }

            // Cleared only after the handlers have run.
            testRunning = false;
            return null;
        }

        /// <summary>
        /// The add and remove accessors are marked Synchronized, so subscribing from several
        /// threads does not lose handlers.
        /// </summary>
        private event TestResult testComplete;

        public event TestResult TestComplete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                testComplete += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                testComplete -= value;
            }
        }

        bool testRunning = false;
        public bool TestRunning
        {
            get
            {
                return testRunning;
            }
        }

        /// <summary>
        /// Tests that the BarcodeReader object has been created and is available.
        /// Returns true if BarcodeScanner.GetInstance() is not null.
        /// </summary>
        /// <returns></returns>
        private bool Test_IDL()
        {
            bool overallTestResult = true;
            bool currentTestResult = false;

            // The scanner-object check counts only when the device supports scanning, or when it
            // has Bluetooth and the object exists. Otherwise it is skipped and the overall result
            // is reset to true.
            tl.StartTest("IDL objects");

            currentTestResult = View != null && View.ScannerObject != null;
            overallTestResult &= currentTestResult;

			if ( Intermec.Components.HardwareInfo.SupportsBarcodeScanning
					|| ( currentTestResult && Intermec.Components.HardwareInfo.SupportsBluetooth ) )
			{			
				tl.AddTestResult("Scanner object created OK", currentTestResult, "Scanner Object or View is NULL");
			}
			else
			{
				tl.SkippedTest("Scanner object created OK");
				overallTestResult = true;
			}

			// The enable and symbology checks need a reader, so they run only when one exists.
			if (currentTestResult)
			{
                currentTestResult = View.ScannerObject.ScannerEnable;
				overallTestResult &= currentTestResult;
				tl.AddTestResult("Scanner enabled OK", View.ScannerObject.ScannerEnable, "Scanner was not enabled");

				bool originalValue = false;

				// Records Code 93's current setting, enables it, reads it back and then restores
				// the original value, leaving the reader as it was found.
				Action enable93 = delegate()
				{                        
					originalValue = View.ScannerObject.symbology.Code93.Enable;
					View.ScannerObject.symbology.Code93.Enable = true;

					View.ScannerObject.symbology.Code93.Enable = true;

					currentTestResult = View.ScannerObject.symbology.Code93.Enable;
					currentTestResult = View.ScannerObject.symbology.Code93.Enable;

					overallTestResult &= currentTestResult;
					tl.AddTestResult("Turn Code 93 on", currentTestResult, "Failed to enable Code 93");

					View.ScannerObject.symbology.Code93.Enable = originalValue;
				};

				// Control.Invoke runs the delegate on the thread that owns the form and waits for
				// it to finish.
				// The form's thread may not have made its handle yet; then there is nothing to invoke on
				if (View is Form && (View as Form).IsHandleCreated)
				{
					(View as Form).Invoke(enable93);
				}
				else
				{
					enable93();
				}

				// QR Code can only be tested once the selected scanner is confirmed to be 2D capable
				bool supports2D = false;

				// 2D support is inferred from the device name, ignoring case. A COM1 tethered
				// scanner is opened as "default" in Start, so it is checked here as the internal
				// scanner. An unrecognised name leaves supports2D false, so the QR test is
				// skipped.
				if (string.Compare(View.ScannerObject.DeviceName, defaultScanner, true) == 0)
				{
					supports2D = SmartSystemsAPIWrapper.Internal_Scanner_Supports_2D_Barcodes;
				}
				else if (string.Compare(View.ScannerObject.DeviceName, btScanner, true) == 0)
				{
					supports2D = SmartSystemsAPIWrapper.Bluetooth_Scanner_Supports_2D_Barcodes;
				}
				else if (string.Compare(View.ScannerObject.DeviceName, tetheredScanner, true) == 0)
				{
					if (FeaturesDemoComponents.SmartSystemsAPIWrapper.COM_1_ScannerEnabled)
					{
						supports2D = SmartSystemsAPIWrapper.COM1_Scanner_Supports_2D_Barcodes;
					}
					else if (FeaturesDemoComponents.SmartSystemsAPIWrapper.COM_2_ScannerEnabled)
					{
						supports2D = SmartSystemsAPIWrapper.COM2_Scanner_Supports_2D_Barcodes;
					}
				}

				// Unlike the Code 93 step, QR Code is toggled on this thread and not through
				// Invoke; the original value is restored afterwards.
				if (supports2D)
				{
					originalValue = View.ScannerObject.symbology.QrCode.Enable;
					View.ScannerObject.symbology.QrCode.Enable = true;

					currentTestResult = View.ScannerObject.symbology.QrCode.Enable;
					overallTestResult &= currentTestResult;
					tl.AddTestResult("Enabling QR Code", currentTestResult, "Failed to enable QR Code");

					View.ScannerObject.symbology.QrCode.Enable = originalValue;
				}
				else
				{
					tl.SkippedTest("2D scanning - not supported on this unit");
				}
			}
			tl.EndTest();
            return overallTestResult;
        }
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// Assigned by Start when null, and cleared by Dispose.
        /// </summary>
        public IScanView View
        {
            get;
            set;
        }

        public ISettingsView SettingsView
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to true; Start builds SettingsView only when this is true, and passes it on to
        /// the view.
        /// </summary>
        public bool ShowSettingsButton
        {
            get
            {
                return showSettingsButton;
            }
            set
            {
                showSettingsButton = value;
            }
        }

        public bool ShowPrintingButton
        {
            get
            {
                return showPrintingButton;
            }
            set
            {
                showPrintingButton = value;
            }
        }
        #endregion
    }
}
