using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

using Intermec.Components;
using Intermec.DataCollection;
using Intermec.Components.Test;
using Microsoft.Win32;
using FeaturesDemoComponents.Shared_Classes;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Main screen controller: builds the grouped feature list, shows the view, starts features and
    /// runs the self-test.
    /// </summary>
    public class MainController : IComponent, IDisposable , ITest
    {

        private const String validateComponentsExeName = "ValidateComponents.exe";
        private const int SW_RESTORE = 9;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, Int32 nCmdShow);
        #region Properties and Private Variables

        private IMainForm view = null;
        public IMainForm View
        {
            get { return view; }
            set { view = value; }
        }

        private Dictionary<string, IFeatureInfo> features = new Dictionary<string, IFeatureInfo>();

        private AutoResetEvent aboutToCallShowDialog = new AutoResetEvent(false);
        private string DORDAVAN_path = String.Empty;

        private AutoResetEvent featuresStopped = new AutoResetEvent(false);

        /// <summary>
        /// A feature whose name appears in one of these arrays is listed inside its group instead
        /// of on its own.
        /// </summary>
        private string[] dataCaptureGroupNames = new string[] { "Barcode Scanning", "Document Imaging", "Signature Capture", 
                                                           "Ink Capture", "Magstripe Reader", "Scan Gesture", "Quick Scan" };
        private string[] printingGroupNames = new string[] { "BT Printer Discovery", "Print Sample" };
        private string[] infoGroupNames = new string[] { "Compass", "GPS", "Location Services" };
        private string[] activityGroupNames = new string[] { "Abuse", "Anti-Theft", "Inactivity" };

        private FeatureGroup dataCaptureGroup;
        private FeatureGroup printingGroup;
        private FeatureGroup infoGroup;
        private FeatureGroup activityGroup;

        private IComponentAsync aboutAsyncComponent;
		private int waitPeriod = 500;

		/// <summary>
		/// This is the operating system version of the device the application is running on.
		/// </summary>
		public static Version IntermecOS
		{
			get
			{
				Version version = new Version(0, 0);
				RegistryKey firmwareKey = null;
				try
				{
					// OK, here we go. Dig down into the registry to find our version info
					//  allowing for some failure to find it if a different OS is being used
					//  on an existing platform or if a different platform is being used.
					firmwareKey = Registry.LocalMachine.OpenSubKey("Software\\Intermec\\DeviceMonitor\\Values\\Firmware");
					version = new Version((string)firmwareKey.GetValue("Version"));
				}
				catch
				{ }
				finally
				{
					if (firmwareKey != null)
					{
						firmwareKey.Close();
						firmwareKey = null;
					}
				}
				return version;
			}
		}
        #endregion

        #region IComponent Members

        #region Constructors


        public MainController()
        {
            ResourceHelper.ComponentName = Name;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Rebuilds features from scratch; groups come first in the order DataCapture, Printing,
        /// Info, Activity, then the other features alphabetically.
        /// </summary>
        private void RefreshFeatureList()
        {
            features.Clear();

            dataCaptureGroup = new FeatureGroup("DataCapture", new string[]{},typeof(Icon_FF_View),null);
            printingGroup = new FeatureGroup("Printing", new string[] { }, typeof(Icon_FF_View), null);
            infoGroup = new FeatureGroup("Info", new string[] { }, typeof(Icon_FF_View), null);
            activityGroup = new FeatureGroup("Activity", new string[] { }, typeof(Icon_FF_View), null);

            Dictionary<string,FeatureInfo> comms = FeaturesInfo.GetFeatureInfo(this.GetType(), StartFeature);
            List<String> sortedFeatures = new List<string>();

            foreach(string name in comms.Keys)
            {
                if(dataCaptureGroup.ExpectedFeatures.Contains(name))
                {
                    dataCaptureGroup.AddFeature(comms[name]);
                }
                else if(printingGroup.ExpectedFeatures.Contains(name))
                {
                    printingGroup.AddFeature(comms[name]);
                }
                else if (infoGroup.ExpectedFeatures.Contains(name))
                {
                    infoGroup.AddFeature(comms[name]);
                }
                else if (activityGroup.ExpectedFeatures.Contains(name))
                {
                    activityGroup.AddFeature(comms[name]);
                }
                else
                {
                    sortedFeatures.Add(name);
                }
            }
            // Only the ungrouped names are sorted; the non-empty groups are inserted at the front
            // afterwards.
            sortedFeatures.Sort();

            if (!activityGroup.IsEmpty)
                sortedFeatures.Insert(0,activityGroup.Name);

            if (!infoGroup.IsEmpty)
                sortedFeatures.Insert(0, infoGroup.Name);

            if (!printingGroup.IsEmpty)
                sortedFeatures.Insert(0, printingGroup.Name);

            // Inserted last so it ends up at index 0; the insert order above is the reverse of the
            // displayed order.
            if (!dataCaptureGroup.IsEmpty)
                sortedFeatures.Insert(0, dataCaptureGroup.Name);


            // Keys are feature or group names; a feature whose name matches a group name would
            // throw on the duplicate key.
            for(int i = 0;i<sortedFeatures.Count;i++)
            {
                if(sortedFeatures[i].CompareTo(dataCaptureGroup.Name)==0)
                    features.Add(sortedFeatures[i],dataCaptureGroup);
                else if(sortedFeatures[i].CompareTo(printingGroup.Name)==0)
                    features.Add(sortedFeatures[i],printingGroup);
                else if(sortedFeatures[i].CompareTo(infoGroup.Name)==0)
                    features.Add(sortedFeatures[i],infoGroup);
                else if(sortedFeatures[i].CompareTo(activityGroup.Name)==0)
                    features.Add(sortedFeatures[i],activityGroup);
                else
                    features.Add(sortedFeatures[i], comms[sortedFeatures[i]]);
            }
        }

        /// <summary>
        /// Shows or hides each entry based on hardware support; names not listed default to being
        /// shown.
        /// </summary>
        private void UpdateFeatures()
        {
            DebugLog.Write("Starting UpdateFeatures()");
                
            DebugLog.Write("Got HardwareInfo");

            foreach (FeatureInfo featureInfo in features.Values)
            {
                switch (featureInfo.Name)
                {
                    case "Camera":
                        UpateFeature(featureInfo, HardwareInfo.SupportsCamera);
                        DebugLog.Write("Camera Updated");
                        break;
                    case "Document Imaging":
                        UpateFeature(featureInfo, HardwareInfo.SupportsDocumentCapture);
                        DebugLog.Write("DORDAVAN Updated");
                        break;
                    case "Signature Capture":
                        UpateFeature(featureInfo, HardwareInfo.SupportsSignatureCapture);
                        DebugLog.Write("SigCap Updated");
                        break;
                    case "Gallery":
                        UpateFeature(featureInfo, true);
                        DebugLog.Write("Gallery Updated");
                        break;
                    case "Barcode Scanning":
                        UpateFeature(featureInfo, HardwareInfo.SupportsBarcodeScanning);
                        DebugLog.Write("Scanning Updated");
                        break;
                    case "Print Sample":
                        // Print Sample needs OS version 5.1 or later.
                        UpateFeature(featureInfo, Environment.OSVersion.Version >= new Version(5, 1));
                        DebugLog.Write("Printing Updated");
                        break;
                    case "GPS":
                        UpateFeature(featureInfo, HardwareInfo.SupportsGPS);
                        DebugLog.Write("GPS Updated");
                        break;
                    case "Compass":
                        UpateFeature(featureInfo, HardwareInfo.SupportsCompass);
                        DebugLog.Write("Compass Updated");
                        break;
                    default:
                        UpateFeature(featureInfo, true);
                        DebugLog.Write("Unknown feature Updated");
                        break;
                }
            }
        }

        /// <summary>
        /// Return handler for GPS: records the connection state on both the view and FeatureGroup.
        /// </summary>
        private void UpdateGPS_State(object state)
        {
            if (View != null)
            {
                if (state is bool)
                {
                    View.GPS_FeatureConnected = (bool)state;
                    FeatureGroup.GPS_Connected = (bool)state;
                    if (testLog != null)
                        testLog.AddTestResult("GPS", true, string.Empty);
                }
            }
        }

        private void UpateFeature(FeatureInfo featureInfo, bool valid)
        {
            if (valid)
            {
                View.AddFeature(featureInfo);
            }
            else
            {
                View.RemoveFeature(featureInfo);
            }
        }

        /// <summary>
        /// Only one feature may run at a time; a second start request is logged and the wait
        /// indicator dropped.
        /// </summary>
        private void StartFeature(object sender, EventArgs e)
        {
            if( sender is IFeatureInfo)
            {
                try
                {
                    IFeatureInfo info = (IFeatureInfo)sender;

                    if(info is FeatureInfo)
                    {
                        if (((FeatureInfo)info).ErrorHandler == null)
                        {
                            ((FeatureInfo)info).ErrorHandler = ShowError;
                        }

                        // GPS keeps its own return handler, so under test GPS results come from
                        // UpdateGPS_State rather than the test delegate.
                        if( info.Name == "GPS" && ((FeatureInfo)info).ReturnHandler == null)
                        {
                            ((FeatureInfo)info).ReturnHandler = UpdateGPS_State;
                        }
						else if (TestRunning)
						{
							((FeatureInfo)info).ReturnHandler = delegate(object value)
							{
								testLog.AddTestResult(info.Name, true, String.Empty);
								DebugLog.Write(info.Name + " finished.");
							};
						}
                    }
                    if (!FeatureInfo.AnyFeatureIsRunning)
                    {
                        info.Start();
                    }
                    else
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.WARN, "Can't start " + info.Name + " because " + FeatureInfo.RunningFeature + " is already running");
                        View.HideWaitIndicator();
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is rethrown; the original exception type and stack trace
                    // are lost.
                    throw new Exception(ex.Message);
                }
            }
        }

        private object lockObj = new object();

        private void DisplayAboutForm()
        {
           ReflectionHelper.RunComponent("About",new object[] {ResourceHelper.GetResourceString("AboutForm_Assembly_Title"),Assembly.GetCallingAssembly()});
        }


        private void ShowError(object error)
        {
            if (error is Exception)
            {
                DebugLog.Write((Exception)error);
                View.HideWaitIndicator();
                if (!TestRunning)
                    View.ShowError(((Exception)error).ToString());
                else
                    testLog.AddTestResult(FeatureInfo.RunningFeature, false, ((Exception)error).ToString());
            }
            else if (error is String)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, (string)error);
                View.HideWaitIndicator();
                if (!TestRunning)
                    View.ShowError((string)error);
                else
                    testLog.AddTestResult(FeatureInfo.RunningFeature, false, (string)error);
            }
        }
        /// <summary>
        /// This method is exposed to outside classes to manually start the demo screen from the loading animation
        /// </summary>
        public void ShowWaitIndicator()
        {
            if (View != null)
            {
                this.View.ShowWaitIndicator();
            }
        }
        /// <summary>
        /// This method is exposed to outside classes to manually end the demo screen from the loading animation
        /// </summary>
        public void HideWaitIndicator()
        {
            if (View != null)
            {
                this.View.HideWaitIndicator();
            }
        }
        /// <summary>
        /// With an IHide view, the view hides while a feature runs, and featuresStopped wakes the
        /// loop in Start once none is running.
        /// </summary>
        private void FeatureInfo_RunningFeaturesChanged(object sender, EventArgs e)
        {
            if (!FeatureInfo.AnyFeatureIsRunning && !TestRunning)
                HideWaitIndicator();
            if (View != null)
            {
                if (this.View is IHide)
                {
                    if (FeatureInfo.AnyFeatureIsRunning)
                    {
                        ((IHide)this.View).Hide();
                    }
                    else
                    {
                        featuresStopped.Set();
                    }
                }
            }
        }

        private void Reboot_Rebooting(object sender, EventArgs e)
        {
            BarcodeScanner.RestoreScannerState();
        }

        /// <summary>
        /// Matches by process name; if another copy exists, its window is restored and brought
        /// forward instead.
        /// </summary>
        private bool IsAlreadyRunning()
        {
            string process_name = Process.GetCurrentProcess().ProcessName;
            List<Process> processes = new List<Process>(Process.GetProcessesByName(process_name));
            bool alreadyRunning = false;
            int process_id = Process.GetCurrentProcess().Id;
            for (int i = 0; !alreadyRunning && i < processes.Count; i++)
            {
                if (processes[i].ProcessName == process_name && processes[i].Id != process_id)
                {
                    alreadyRunning = true;
                    ShowWindow(processes[i].MainWindowHandle, SW_RESTORE);
                    SetForegroundWindow(processes[i].MainWindowHandle);
                }
            }
            return alreadyRunning;
        }
        #endregion

        #region IComponent Members

        /// <summary>
        /// Blocks until the view closes; scanner and document-capture settings are saved before and
        /// restored after.
        /// </summary>
        public object Start(params object[] parameters)
        {
            if (IsAlreadyRunning())
            {
                return null;
            }

            // Saved before anything else changes the scanner, so the restore at exit returns it to
            // the state on entry.
            BarcodeScanner.SaveScannerState();
            if (View == null)
            {
                View = new Icon_FF_View();
            }

            DebugLog.LogPath = ReflectionHelper.GetCurrentDirectory(false);
            DebugLog.LogName = "FeaturesDemo.log";
            DebugLog.LogLevel = DebugLog.LOGLEVEL.ERROR;

            lock (lockObj)
            {
                RefreshFeatureList();
                View.ShowBackButton = false;
                View.ShowAboutButton = ReflectionHelper.ComponentExists("About");
                View.AboutRequested += new Action(DisplayAboutForm);

                foreach (IFeatureInfo info in features.Values)
                {
                    View.AddFeature(info);
                }
                if (aboutAsyncComponent != null)
                {
                    // Waits for a pending About component to finish or fault before continuing,
                    // holding lockObj.
                    while (aboutAsyncComponent.CurrentState.BasicState != BasicState.Completed && aboutAsyncComponent.CurrentState.BasicState != BasicState.Faulted)
                    {
                        Thread.Sleep(waitPeriod);
                    }
                }
            }
            // Document captures are redirected into the gallery while the demo runs; the previous
            // path is kept in DORDAVAN_path.
            if (features.ContainsKey("Document Imaging"))
            {
                DORDAVAN_path = SmartSystemsAPIWrapper.DocumentCapture_SavePath;
                SmartSystemsAPIWrapper.DocumentCapture_SavePath = SmartSystemsAPIWrapper.GalleryPath;
            }

            View.GPS_FeatureConnected = false;
            FeatureGroup.GPS_Connected = false;

            // parameters[0] may name a top-level feature or a feature inside a group; it is
            // started immediately.
            if (parameters != null && parameters.Length > 0 )
            {
                IFeatureInfo feature = null;
                foreach(string name in features.Keys)
                {
                    if(String.Compare(name,(string)parameters[0])==0)
                    {
                        feature = features[name];
                    }
                    else if(features[name] is FeatureGroup && ((FeatureGroup)features[name]).ContainsFeature(((string)parameters[0])))
                    {
                        feature = features[name];
                    }
                }
                if (feature != null)
                {
                    View.ShowWaitIndicator();
                    if (feature is FeatureGroup)
                    {
                        ((FeatureGroup)feature).StartSubFeature((string)parameters[0]);
                    }
                    else
                    {
                        StartFeature(feature, new EventArgs());
                    }
                }
            }

			FeatureInfo.RunningFeaturesChanged += new EventHandler(FeatureInfo_RunningFeaturesChanged);
            // Signals the test thread that the UI is about to be shown.
            aboutToCallShowDialog.Set();
            View.ShowDialog();

            if (View is IHide)
            {
                // Each time a feature ends, the view is shown again until no feature is running.
                while (FeatureInfo.AnyFeatureIsRunning)
                {
                    featuresStopped.WaitOne();
                    ((IHide)View).BringToFront();
                    View.ShowDialog();
                }
            }
            View.AboutRequested -= new Action(DisplayAboutForm);
            FeatureInfo.RunningFeaturesChanged -= new EventHandler(FeatureInfo_RunningFeaturesChanged);
            if (features.ContainsKey("Document Imaging"))
            {
                SmartSystemsAPIWrapper.ScanButtonAction = Intermec.DataCollection.DocumentCapture.ButtonActionType.Scan;
                // The path is put back only if it still points to the gallery, so a path changed
                // during the run is kept.
                if (String.Compare(SmartSystemsAPIWrapper.DocumentCapture_SavePath, SmartSystemsAPIWrapper.GalleryPath) == 0)
                {
                    SmartSystemsAPIWrapper.DocumentCapture_SavePath = DORDAVAN_path;
                }
            }

            BarcodeScanner.RestoreScannerState();
            return null;
        }

        private void AboutComponent_StateChanged(AsyncState state)
        {
            if (state.BasicState == BasicState.Completed)
            {
                if (View != null)
                {
                    View.ShowWaitIndicator();
                    lock (lockObj)
                    {
                        Thread.Sleep(0);
                    }
                }
            }
        }

        public string Name
        {
            get { return "Features Demo"; }
        }

        public string ResourceRoot
        {
            get { return this.Name; }
        }

        public bool Supported
        {
            get
            {
                return true;
            }
        }




        #endregion

        #region ITest Members

        public event TestResult TestComplete;

        private bool testRunning = false;
        public bool TestRunning
        {
            get { return testRunning; }
        }

        private ITestLog testLog = null;

        /// <summary>
        /// Runs the test on a background thread while Start shows the UI on this thread; the thread
        /// is aborted once Start returns.
        /// </summary>
        public object RunTest(params object[] testParameters)
        {

            if (testLog == null)
            {
                testLog = TestLogFactory.CreateTestLog();
            }
            bool testThreadAborting = false;

            Thread testThread = new Thread(delegate()
            {
                testRunning = true;
                try
                {
                    // Gives Start up to 20 seconds to reach ShowDialog before any test runs.
                    if (aboutToCallShowDialog.WaitOne(20000, false))
                    {
                        // The list's window is made by ShowDialog; until then a call from this
                        // thread would not go to the list's thread.
                        while (View is Control && !((Control)View).IsHandleCreated)
                        {
                            Thread.Sleep(50);
                        }
                        bool quickTest = false;
                        if (testParameters != null && testParameters.Length > 0)
                        {
                            // The first parameter "QUICK" (case-insensitive) skips the About, UI
                            // and sub-component tests.
                            if (testParameters[0] is string && string.Compare((string)testParameters[0], "QUICK", true) == 0)
                            {
                                quickTest = true;
                            }
                        }

                        DebugLog.Write(DebugLog.LOGLEVEL.NOTE, "Starting Main Screen test...");

                        Test_Scanner();
                        SaveTestLog();
                        Test_StartEachFeature();
                        SaveTestLog();
                        ValidateFeaturesList();
                        SaveTestLog();
                        
                        if (!quickTest)
                        {
                            Test_About();
                            SaveTestLog();
                            Test_UI();
                            SaveTestLog();
                            Test_SubTests();
                            SaveTestLog();
                        }
                    }
                    else
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.ERROR, "Start did not display UI in required amount of time");
                    }
                    DebugLog.Write(DebugLog.LOGLEVEL.NOTE, "...Main Screen test complete.");
                }
                catch (ThreadAbortException ex)
                {
                    if (!testThreadAborting)
                    {
                        DebugLog.Write(ex);
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                }
                if (TestComplete != null)
                {
                    TestComplete(this, true, String.Empty);
                }
                // The list is disposed on its own thread, where Start shows it; that ends its
                // ShowDialog.
                if (View is Control && ((Control)View).IsHandleCreated)
                    ((Control)View).BeginInvoke(new MethodInvoker(((IDisposable)View).Dispose));
                else if (View != null)
                    ((IDisposable)View).Dispose();
                testRunning = false;

            });
            testThread.IsBackground = true;
            testThread.Name = "MainController Test";
            testThread.Start();
            DebugLog.LogLevel = DebugLog.LOGLEVEL.INFO;

            try
            {
                if (testParameters != null && testParameters.Length >= 2)
                {
                    // The second test parameter is passed to Start as the name of the feature to
                    // launch.
                    Start(new object[] { testParameters[1] });
                }
                else
                {
                    Start(null);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex);
            }
            // Set before Abort so the resulting ThreadAbortException is not logged as an error.
            testThreadAborting = true;
            testThread.Abort();
            testThread = null;

            SaveTestLog();

            return null;
        }
        private void SaveTestLog()
        {
            if (testLog != null)
            {
                testLog.Save("Features Demo Test.xml");
            }
        }
        private void Test_StartEachFeature()
        {
            testLog.StartTest("Feature Start Up");
            bool passed = false;
            if (features.Count == 0)
            {
                testLog.SkippedTest("No features found");
            }
            int waitStart;
            foreach (IFeatureInfo info in features.Values)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.NOTE, "Starting " + info.Name);
                passed = false;
                waitStart = Environment.TickCount;
                StartFeature(info, new EventArgs());
                // Polls every 500 ms for up to 10 seconds; passed becomes true only if a feature
                // was observed running.
                while (FeatureInfo.AnyFeatureIsRunning && (Environment.TickCount - waitStart) < 10000)
                {
                    passed = true;
                    Thread.Sleep(500);
                }
                testLog.AddTestResult(info.Name, passed, "Feature did not start");
                if (FeatureInfo.AnyFeatureIsRunning)
                {
                    if (info is IDisposable)
                    {
                        ((IDisposable)info).Dispose();
                    }
                }
                Thread.Sleep(10);
            }

            testLog.EndTest();
        }

        /// <summary>
        /// Lists the features each device type should show and records any that are missing from
        /// features.
        /// </summary>
        private void ValidateFeaturesList()
        {
            List<String> expectedFeatures = new List<string>();
            if (HardwareInfo.DeviceType != DeviceType.Unknown)
            {
                expectedFeatures.Add("Barcode Scanning");
                expectedFeatures.Add("Print Sample");
                expectedFeatures.Add("Magstripe Reader");
                expectedFeatures.Add("Ink Capture");
            }
            switch (HardwareInfo.DeviceType)
            {
                case DeviceType.Stinger_PDA_Phone:

                    // Version 0.0 is returned when the registry read fails, which leaves these
                    // features out.
                    if (IntermecOS.Major > 1 || (IntermecOS.Major == 1 && IntermecOS.Minor >= 30))
                    {
                        // Activity features are supported in OS1.30 or greater
                        expectedFeatures.Add("Abuse");
                        expectedFeatures.Add("Anti-Theft");
                        expectedFeatures.Add("Inactivity");
                        expectedFeatures.Add("Pedometer");
                        expectedFeatures.Add("Scan Gesture");
                    }

                    expectedFeatures.Add("BT Printer Discovery");
					if (HardwareInfo.SupportsCamera)
					{
						expectedFeatures.Add("Camera");
						expectedFeatures.Add("Document Imaging");
					}
                    expectedFeatures.Add("Gallery");
                    expectedFeatures.Add("Location Services");
                    expectedFeatures.Add("Quick Scan");
					expectedFeatures.Add("Screen Blanking");
                    break;
                case DeviceType.Vehicle_Mounted_Computer:
                case DeviceType.Wearable_VR:
                    expectedFeatures.Add("BT Printer Discovery");
                    expectedFeatures.Add("Camera");
                    expectedFeatures.Add("Gallery");
                    expectedFeatures.Add("GPS");
                    expectedFeatures.Add("Image Capture");
                    expectedFeatures.Add("Location Services");
                    expectedFeatures.Add("Signature Capture");
                    expectedFeatures.Add("Quick Scan");
					expectedFeatures.Add("Screen Blanking");
                    if (HardwareInfo.DeviceType == DeviceType.Vehicle_Mounted_Computer)
                    {
                        expectedFeatures.Add("Compass");
                    }
                    break;
                case DeviceType.EF500_Media_Phone:
                    expectedFeatures.Add("BT Printer Discovery");
                    expectedFeatures.Add("Gallery");
                    expectedFeatures.Add("Image Capture");
                    expectedFeatures.Add("Location Services");
                    expectedFeatures.Add("Signature Capture");
					if (HardwareInfo.SupportsAccelerometer)
					{
						expectedFeatures.Add("Quick Scan");
						expectedFeatures.Add("Screen Blanking");
					}
                    break;
                case DeviceType.Rugged_Mobile_Computer:
                    expectedFeatures.Add("Abuse");
                    expectedFeatures.Add("BT Printer Discovery");
                    expectedFeatures.Add("Camera");
                    expectedFeatures.Add("Document Imaging");
                    expectedFeatures.Add("Gallery");
                    expectedFeatures.Add("Image Capture");
                    expectedFeatures.Add("Location Services");
                    expectedFeatures.Add("Signature Capture");
                    expectedFeatures.Add("Anti-Theft");
                    expectedFeatures.Add("Inactivity");
                    expectedFeatures.Add("Pedometer");
                    expectedFeatures.Add("Scan Gesture");
                    expectedFeatures.Add("Quick Scan");
					expectedFeatures.Add("Screen Blanking");
                    break;
            }

            testLog.StartTest("Expected Features");
            if (expectedFeatures.Count == 0)
            {
                testLog.SkippedTest("Hardware does not have expected features");
            }
            else
            {
                for (int i = 0; i < expectedFeatures.Count; i++)
                {
                    testLog.AddTestResult(expectedFeatures[i], features.ContainsKey(expectedFeatures[i]), "Expected Feature not found!");
                }
            }
            testLog.EndTest();
        }

        private void Test_About()
        {
            testLog.StartTest("About Screen");
            IComponent about = ReflectionHelper.CreateComponent("About");
            if (about != null)
            {
                if (about is IComponentAsync)
                {
                    ((IComponentAsync)about).StartAsync(new object[] {ResourceHelper.GetResourceString("AboutForm_Assembly_Title"),Assembly.GetCallingAssembly()});
                    // Gives the asynchronous About screen 10 seconds before it is disposed.
                    Thread.Sleep(10000);
                    testLog.AddTestResult("Started OK", true, String.Empty);
                }
                else
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.ERROR, "About Component is not IComponentAsync!");
                    testLog.AddTestResult("Started OK", true, "About Component is not IComponentAsync!");
                }
                ((IDisposable)about).Dispose();
                about = null;
                about = ReflectionHelper.CreateComponent("About");
                if (about is ITest)
                {
                    ((ITest)about).TestComplete += new TestResult(SubTest_Complete);
                    try
                    {
                        ((ITest)about).RunTest((object[])null);
                    }
                    catch (Exception ex)
                    {
                        testLog.AddTestResult(about.Name, false, ex.ToString());
                    }
                    ((ITest)about).TestComplete -= new TestResult(SubTest_Complete);
                }
                ((IDisposable)about).Dispose();
                about = null;
            }
            else
            {
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, "About Component not found!");
                testLog.AddTestResult("Started OK", false, "About Component not found!");
            }
            testLog.EndTest();
        }

        private void Test_UI()
        {
            if (View != null)
            {
                if (View is Form)
                {
                    bool passed = DefaultUITest.TestForm((Form)View);
                    DebugLog.Write("Testing UI = " + passed.ToString());
                    if (testLog != null)
                    {
                        testLog.StartTest("Main Screen UI");
                        testLog.AddTestResult("Validation", passed, "See " + DebugLog.LogPathAndName + " for details");
                        testLog.EndTest();
                    }
                }
            }

        }

        private void Test_SubTests()
        {
            if (testLog != null)
            {
                testLog.StartTest("ITest Features");
            }
            foreach (IFeatureInfo info in features.Values)
            {
                if (info is FeatureInfo)
                {
                    IComponent comp = ReflectionHelper.CreateComponent(info.Name);
                    if (comp is ITest)
                    {
                        ((ITest)comp).TestComplete += new TestResult(SubTest_Complete);
                        try
                        {
                            ((ITest)comp).RunTest((object[])null);
                        }
                        catch (Exception ex)
                        {
                            testLog.AddTestResult(info.Name, false, ex.ToString());
                        }
                        ((ITest)comp).TestComplete -= new TestResult(SubTest_Complete);
                    }
                    if (comp != null)
                    {
                        ((IDisposable)comp).Dispose();
                        comp = null;
                    }
                }
            }
            if (testLog != null)
            {
                testLog.EndTest();
            }
        }

        private void SubTest_Complete(ITest sender, bool success, string message)
        {
            string name = string.Empty;
            if (sender != null)
            {
                if (sender is IComponent)
                {
                    name = ((IComponent)sender).Name;
                }
                else
                {
                    name = sender.ToString();
                }
            }
            if (testLog != null)
            {
                testLog.AddTestResult(name, success, message);
            }
            if (success)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.NOTE, name + " completed successfully");
            }
            else
            {
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, name + " failed:\r\n" + message);
            }
        }

        private void Test_Scanner()
        {
            if (testLog != null)
            {
                testLog.StartTest("Scanner check");

                if (HardwareInfo.SupportsBarcodeScanning)
                {
                    testLog.AddTestResult("Scanner available", BarcodeScanner.GetInstance() != null, "Scanner is NULL");
                    testLog.AddTestResult("Scanner trigger disabled", BarcodeScanner.ScannerEnable == false, "Scanner should be disabled");
                }
                else
                {
                    testLog.SkippedTest("Scanner available");
                    testLog.SkippedTest("Scanner trigger disabled");
                }

                testLog.EndTest();
            }
        }
        #endregion

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (View != null)
            {
                ((IDisposable)View).Dispose();
                View = null;
            }
            if (aboutAsyncComponent != null)
            {
                if (aboutAsyncComponent is IDisposable)
                {
                    ((IDisposable)aboutAsyncComponent).Dispose();
                }
                aboutAsyncComponent = null;
            }
        }

        #endregion
    }
}
