/*
 * Runs a menu of device feature demos and a self-test over the same menu. Start discovers features
 * by reflection and folds known names into four fixed groups placed ahead of the alphabetized
 * rest. It hands the entries to a view and blocks in a modal dialog until the user leaves and no
 * feature is still running. StartFeature is the click handler bound to every entry: it attaches
 * error and return handlers and refuses to start a feature while another one runs. RunTest calls
 * Start on its own thread while a background thread waits for Start's pre-dialog signal, then
 * exercises features, expected lists, the About component, the UI and sub-tests. The threads share
 * the features dictionary, the testRunning flag, the test log and two auto-reset events that order
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Intermec;
using Intermec.Components;
using Intermec.Components.Test;
using FeaturesDemoComponents.Shared_Classes;
using Intermec.Components.UI;

namespace FeaturesDemoComponents
{
    //------------------------------------------------------------------------------
    //
    // CLASS: FeaturesDemoComponents.MainController
    //
    // Description:
    //
    // Main control for the Features Demo component.  Parses the features assembly
    // for features which can be run in the Features Demo and creates a work space
    // to run and display the features.
    //
    //------------------------------------------------------------------------------

    public class MainController : IComponent, IDisposable, ITest
    {
        /// <summary>
        /// Process name polled by Start; while it appears in the running-process list, Start waits,
        /// for up to 30 seconds.
        /// </summary>
        private const string validateComponentsExeName = "ValidateComponents.exe";
        // The UI display interface.
        private IMainForm view;
        /// <summary>
        /// Set this before Start to supply a view; otherwise Start creates an IconView. Dispose
        /// disposes it and clears it to null.
        /// </summary>
        public IMainForm View
        {
            get { return view; }
            set { view = value; }
        }

        /// <summary>
        /// Intermec OS Version of the device the demo is running on.
        /// </summary>
        public static Version IntermecOS
        {
            // Reads the firmware version string from a local-machine registry key. If the key is
            // absent, OpenSubKey returns null and GetValue throws; that failure, or a string
            // Version cannot parse, is swallowed and 0.0 is returned. Callers comparing Major and
            // Minor therefore treat unreadable firmware as the lowest version. The finally block
            // closes the key whether or not parsing succeeded.
            get
            {
                Version version = new Version(0, 0);
                Microsoft.Win32.RegistryKey rKey = null;
                try
                {
                    rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Intermec\\DeviceMonitor\\Values\\Firmware");
                    version = new Version((string)rKey.GetValue("Version"));
                }
                catch
                { }
                finally
                {
                    if (rKey != null)
                    {
                        rKey.Close();
                        rKey = null;
                    }
                }
                return version;
            }
        }

        // Holds the list of features found by the search
        private Dictionary<string, IFeatureInfo> features = new Dictionary<string, IFeatureInfo>();

        //
        // Lock to ensure no object contention occurs while starting/creating UI.
        //
        private Object lockObj = new Object();
        /// <summary>
        /// Set true by RunTest's thread for the length of the test. While true, errors and
        /// completions go to testLog instead of to the user, and RefreshFeatureList builds groups
        /// with no expected names.
        /// </summary>
        private bool testRunning = false;
        public bool TestRunning { get { return testRunning; } }
        /// <summary>
        /// Created lazily by RunTest and null in normal runs, so any use reached outside a test
        /// must check it or run only while TestRunning is true.
        /// </summary>
        private ITestLog testLog = null;
        /// <summary>
        /// Set by Start just before its first ShowDialog; RunTest's thread waits on it for up to 20
        /// s, so tests begin only once the UI is about to be shown. Being auto-reset, one Set
        /// releases one waiter.
        /// </summary>
        private AutoResetEvent aboutToCallShowDialog = new AutoResetEvent(false);
        /// <summary>
        /// Set when no feature is running any more and the view is hideable; it releases Start's
        /// loop so that loop can re-show the dialog after a feature that hid it has finished.
        /// </summary>
        private AutoResetEvent featuresStopped = new AutoResetEvent(false);
        /// <summary>
        /// Holds the document capture save path found at Start, so it can be put back when Start
        /// exits.
        /// </summary>
        private string DORDAVAN_path = String.Empty;
        private FeatureGroup dataCaptureGroup = null;
        private FeatureGroup printingGroup = null;
        private FeatureGroup infoGroup = null;
        private FeatureGroup activityGroup = null;
        /// <summary>
        /// Only read, in Start and Dispose. When it is non-null, Start polls its state every
        /// waitPeriod ms until Running or Error.
        /// </summary>
        private IComponentAsync aboutAsyncComponent = null;
        private TestResult testComplete = null;
        /// <summary>
        /// Milliseconds slept between polls of aboutAsyncComponent's state.
        /// </summary>
        private int waitPeriod = 500;
        /// <summary>
        /// Names gathered into the DataCapture group; RefreshFeatureList matches them exactly
        /// against discovered feature names, and the other three arrays work the same way for their
        /// groups.
        /// </summary>
        private string[] dataCaptureGroupNames = new string[] { "Barcode Scanning",
                "Document Imaging", "Signature Capture", "Ink Capture", "Magstripe Reader", "Scan Gesture", "Quick Scan"};
        private string[] printingGroupNames = new string[] { "BT Printer Discovery", "Print Sample" };
        private string[] infoGroupNames = new string[] { "Compass",
                "GPS", "Location Services" };
        private string[] activityGroupNames = new string[] { "Abuse", "Anti-Theft", "Inactivity" };

        public MainController()
        {
            // Registers the component name with ResourceHelper so resource lookups, such as the
            // About title, resolve under "Features Demo".
            ResourceHelper.ComponentName = Name;
        }
       
        /// <summary>
        /// Initializes all of the features for the Features Demo.
        /// Additional features are auto-populated based on the features found in the 
        /// features assembly.
        /// </summary>
        private void RefreshFeatureList()
        {
            // The dictionary is rebuilt from scratch; it must be empty first, because
            // Dictionary.Add throws on a duplicate key.
            features.Clear();
            // On CE devices or during a test, the groups get no expected names, so nothing is
            // grouped and every discovered feature stays a top-level entry that can be started on
            // its own.
            if (HardwareInfo.IsCE || TestRunning)
            {
                dataCaptureGroup = new FeatureGroup("DataCapture", new string[] { }, typeof(IconView), null);
                printingGroup = new FeatureGroup("Printing", new string[] { }, typeof(IconView), null);
                infoGroup = new FeatureGroup("Info", new string[] { }, typeof(IconView), null);
                activityGroup = new FeatureGroup("Activity", new string[] { }, typeof(IconView), null);
            }
            else
            {
                dataCaptureGroup = new FeatureGroup("DataCapture", dataCaptureGroupNames, typeof(IconView), null);
                printingGroup = new FeatureGroup("Printing", printingGroupNames, typeof(IconView), null);
                infoGroup = new FeatureGroup("Info", infoGroupNames, typeof(IconView), null);
                activityGroup = new FeatureGroup("Activity", activityGroupNames, typeof(IconView), null);
            }

            // Discovers the features for this type; each one gets StartFeature as the handler that
            // launches it.
            Dictionary<string, FeatureInfo> listFromFeatures = FeaturesInfo.GetFeatureInfo(this.GetType(), new EventHandler(StartFeature));

            // Now decide on groupings
            List<string> listNames = new List<string>();
            // Each name goes to the first group whose expected list contains it, otherwise it
            // stays ungrouped. Because of this checking order, a name listed in two arrays lands
            // in the earlier group.
            foreach (string name in listFromFeatures.Keys)
            {
                if (dataCaptureGroup.ExpectedFeatures.Contains(name))
                {
                    dataCaptureGroup.AddFeature(listFromFeatures[name]);
                }
                else if (printingGroup.ExpectedFeatures.Contains(name))
                {
                    printingGroup.AddFeature(listFromFeatures[name]);
                }
                else if (infoGroup.ExpectedFeatures.Contains(name))
                {
                    infoGroup.AddFeature(listFromFeatures[name]);
                }
                else if (activityGroup.ExpectedFeatures.Contains(name))
                {
                    activityGroup.AddFeature(listFromFeatures[name]);
                }
                else
                {
                    listNames.Add(name);
                }
            }

            // Order the features
            listNames.Sort();

            // Now insert the groups at the top
            if (!activityGroup.IsEmpty)
            {
                listNames.Insert(0, activityGroup.Name);
            }
            if (!infoGroup.IsEmpty)
            {
                listNames.Insert(0, infoGroup.Name);
            }
            if (!printingGroup.IsEmpty)
            {
                listNames.Insert(0, printingGroup.Name);
            }
            if (!dataCaptureGroup.IsEmpty)
            {
                listNames.Insert(0, dataCaptureGroup.Name);
            }

            // Now build the dictionary of groups and (updated) features
            for (int i = 0; i < listNames.Count; i++)
            {
                if (listNames[i].CompareTo(dataCaptureGroup.Name) == 0)
                {
                    features.Add(listNames[i], dataCaptureGroup);
                }
                else if (listNames[i].CompareTo(printingGroup.Name) == 0)
                {
                    features.Add(listNames[i], printingGroup);
                }
                else if (listNames[i].CompareTo(infoGroup.Name) == 0)
                {
                    features.Add(listNames[i], infoGroup);
                }
                else if (listNames[i].CompareTo(activityGroup.Name) == 0)
                {
                    features.Add(listNames[i], activityGroup);
                }
                else
                {
                    features.Add(listNames[i], (IFeatureInfo)listFromFeatures[listNames[i]]);
                }
            }
        }

        /// <summary>
        /// Adds or removes each entry in the view according to a per-name hardware capability
        /// check; names without a check are always added. Each value is cast to FeatureInfo by the
        /// foreach.
        /// </summary>
        private void UpdateFeatures()
        {
            DebugLog.Write("Starting UpdateFeatures()");

            DebugLog.Write("Got HardwareInfo");

            // Call the UpateFeature method for each feature, passing
            // in the necessary parameters for each feature.

            foreach (FeatureInfo featureInfo in features.Values)
            {
                switch(featureInfo.Name)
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
                        // Print Sample is kept only when the OS major version is at least 5 and
                        // the minor version is at least 1; for example, 5.2 passes and 5.0 does
                        // not.
                        UpateFeature(featureInfo, Environment.OSVersion.Version.Major >= 5 && Environment.OSVersion.Version.Minor >= 1);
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
        /// Return handler for the GPS feature. A bool result records the connection state both on
        /// the view and in the static FeatureGroup flag. A non-bool result, or a missing view, is
        /// ignored. When a test log exists, a GPS pass is also logged.
        /// </summary>
        private void UpdateGPS_State(object state)
        {
            if (View != null && state is bool)
            {
                View.GPS_FeatureConnected = (bool)state;
                FeatureGroup.GPS_Connected = (bool)state;
                if (testLog != null)
                {
                    testLog.AddTestResult("GPS", true, String.Empty);
                }
            }
        }

        /// <summary>
        /// Requires View to be non-null; it is used by UpdateFeatures only.
        /// </summary>
        private void UpateFeature(FeatureInfo featureInfo, bool valid)
        {
            // Determine whether to add or remove the feature based
            // on whether or not the feature is valid.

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
        /// Click handler for every entry; Start also calls it for a deep link, and
        /// Test_StartEachFeature calls it for each entry. Senders that are not IFeatureInfo are
        /// ignored. For a FeatureInfo, ShowError is installed as the error handler once and never
        /// replaced.
        /// </summary>
        private void StartFeature(object sender, EventArgs e)
        {
            if (sender is IFeatureInfo)
            {
                try
                {
                    IFeatureInfo featureInfo = (IFeatureInfo)sender;
                    if (featureInfo is FeatureInfo)
                    {
                        if (((FeatureInfo)featureInfo).ErrorHandler == null)
                        {
                            // Need to set an error handler so we can in turn set it for the feature
                            ((FeatureInfo)featureInfo).ErrorHandler = new Set(ShowError);
                        }
                        
                        // GPS gets UpdateGPS_State only while it has no return handler. Once one
                        // is set, GPS falls to the test branch like any other feature, so during a
                        // test its handler is replaced with the logging lambda on each start.
                        if (featureInfo.Name == "GPS" && ((FeatureInfo)featureInfo).ReturnHandler == null)
                        {
                            ((FeatureInfo)featureInfo).ReturnHandler = new Set(UpdateGPS_State);
                        }
                        else if (TestRunning)
                        {
                            ((FeatureInfo)featureInfo).ReturnHandler = new Set(
                                (value) =>
                                {
                                    // Return handler to log the features ran during test run.
                                    testLog.AddTestResult(featureInfo.Name, true, String.Empty);
                                    DebugLog.Write(featureInfo.Name + " finished.");
                                });
                        }
                    }

                    // Make sure one of the other features isn't already running
                    if (!FeatureInfo.AnyFeatureIsRunning)
                    {
                        featureInfo.Start();
                    }
                    else
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.WARNING, "Can't start " + featureInfo.Name + " because " + FeatureInfo.RunningFeature + " is already running");
                        View.HideWaitIndicator();
                    }
                }
                catch (Exception ex)
                {
                    // Raise the exception to the calling thread.
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Wired to View.AboutRequested in Start; runs the About component with the localized title
        /// and the calling assembly.
        /// </summary>
        private void DisplayAboutForm()
        {
            string aboutString = ResourceHelper.GetResourceString("AboutForm_Assembly_Title");
            ReflectionHelper.RunComponent("About", aboutString, System.Reflection.Assembly.GetCallingAssembly()); 
        }

        /// <summary>
        /// Error handler given to features; it accepts an Exception or a string and ignores
        /// anything else. It always hides the wait indicator. Outside a test it shows the text to
        /// the user; during a test it records a failure against the feature FeatureInfo reports as
        /// running.
        /// </summary>
        private void ShowError(object error)
        {
            if (error is Exception)
            {
                DebugLog.Write((Exception)error);
                View.HideWaitIndicator();
                if (!TestRunning)
                {
                    View.ShowError(((Exception)error).ToString());
                }
                else
                {
                    testLog.AddTestResult(FeatureInfo.RunningFeature, false, ((Exception)error).ToString());
                }
            }
            else if (error is string)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, (string)error);
                View.HideWaitIndicator();
                if (!TestRunning)
                {
                    View.ShowError((string)error);
                }
                else
                {
                    testLog.AddTestResult(FeatureInfo.RunningFeature, false, (string)error);
                }
            }
        }

        ///
        /// Displays the wait indicator on the form.
        ///
        public void ShowWaitIndicator()
        {
            // Null check so callers need no view; Dispose sets View to null.
            if (View != null)
            {
                View.ShowWaitIndicator();
            }
        }

        ///
        /// Hides the wait indicator on the form.
        ///
        public void HideWaitIndicator()
        {
            if (View != null)
            {
                View.HideWaitIndicator();
            }
        }


        /// <summary>
        /// Main phase of execution for the Features Demo.
        /// </summary>
        /// <param name="parameters">
        /// Parameters from the calling assembly
        /// </param>
        /// <returns>
        /// None.
        /// </returns>
        public object Start(params object[] parameters)
        {
            // Call this here, since some devices' Barcode services don't
            // track the state of the scanner trigger and could re-enable
            // it when you access the scanner, even if it was disabled.
            BarcodeScanner.SaveScannerState();
            // Subscribed for the duration of Start so a reboot mid-demo restores the scanner state
            // saved above; it is unsubscribed before Start returns.
            Reboot.Rebooting += new EventHandler(Reboot_Rebooting);

            if (View == null)
            {
                this.View = new IconView();
            }

            List<string> processes;
            
            DebugLog.LogPath = ReflectionHelper.GetCurrentDirectory(false);
            DebugLog.LogName = "FeaturesDemo.log";
            DebugLog.LogLevel = DebugLog.LOGLEVEL.ERROR;
            
            // Waits while ValidateComponents.exe runs, re-checking every 500 ms and giving up
            // after 30 s measured with TickCount. For example, if the process exits after 4 s, the
            // loop ends on the next check.
            processes = RunningProcesses.GetListOfRunningProcesses();
            int lastCheck = Environment.TickCount;
            while (processes.Contains(validateComponentsExeName) &&
                lastCheck + 30 * 1000 > Environment.TickCount)
            {
                processes = RunningProcesses.GetListOfRunningProcesses();
                Thread.Sleep(500);
            }

            if (processes.Contains(validateComponentsExeName))
            {
                // Only a warning is logged; Start carries on either way.
                DebugLog.Write(DebugLog.LOGLEVEL.WARNING, "ValidateComponents.exe was still running even after waiting " + ((Environment.TickCount - lastCheck) / 1000).ToString() + " seconds.");
            }

            // This lock is shared with AboutComponent_StateChanged, so the About state callback
            // blocks while the feature list and view are being built.
            lock (lockObj)
            {
                RefreshFeatureList();
                // Top-level menu: no back button, and an About button only when an About component
                // can be found.
                this.View.ShowBackButton = false;
                this.View.ShowAboutButton = ReflectionHelper.ComponentExists("About");
                this.View.AboutRequested += new Action(DisplayAboutForm);

                // Groups are added as single entries; their members are reached through the group.
                foreach (IFeatureInfo feature in features.Values)
                {
                    this.View.AddFeature(feature);
                }

                if (aboutAsyncComponent != null)
                {
                    while (aboutAsyncComponent.CurrentState.BasicState != BasicState.Running && aboutAsyncComponent.CurrentState.BasicState != BasicState.Error)
                    {
                        Thread.Sleep(waitPeriod);
                    }
                }
            }

            // Document Imaging saves to the gallery path while the demo runs. The previous path is
            // kept in DORDAVAN_path so it can be restored on exit.
            if (features.ContainsKey("Document Imaging"))
            {
                DORDAVAN_path = SmartSystemsAPIWrapper.DocumentCapture_SavePath;
                SmartSystemsAPIWrapper.DocumentCapture_SavePath = SmartSystemsAPIWrapper.GalleryPath;
            }

            // GPS starts each run as disconnected; UpdateGPS_State sets it when the GPS feature
            // returns.
            View.GPS_FeatureConnected = false;
            FeatureGroup.GPS_Connected = false;

            // If there's a deep link to a feature, start that feature.
            if (parameters != null && parameters.Length > 0)
            {
                IFeatureInfo feature = null;

                // See if the feature is at the top level.
                foreach (string name in features.Keys)
                {
                    if (string.Compare(name, (string)parameters[0]) == 0)
                    {
                        feature = features[name];
                    }
                    // Or if a group feature contains it.
                    else if (features[name] is FeatureGroup &&
                        ((FeatureGroup)features[name]).ContainsFeature((string)parameters[0]))
                    {
                        feature = features[name];
                    }
                }

                // If we found the feature we're looking for, start it.
                if (feature != null)
                {
                    // The form is made visible before the feature starts. The wait indicator is
                    // hidden later by ShowError, by a refused start, or by RunningFeaturesChanged
                    // once nothing runs outside a test.
                    View.Show();
                    this.View.ShowWaitIndicator();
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

            // Subscribed just before the dialog so that running-state changes can hide the view
            // and set featuresStopped.
            FeatureInfo.RunningFeaturesChanged += new EventHandler(FeatureInfo_RunningFeaturesChanged);
            // Releases RunTest's waiting thread. The signal must come before ShowDialog, which
            // blocks until the form closes.
            aboutToCallShowDialog.Set();
            View.ShowDialog();
            // A view that supports IHide is hidden while a feature runs, which ends ShowDialog.
            // The loop then waits for featuresStopped, brings the view to the front and shows it
            // again. It repeats until the dialog closes with no feature running, so Start does not
            // return while a feature is still active.
            if (View is IHide)
            {
                while (FeatureInfo.AnyFeatureIsRunning)
                {
                    featuresStopped.WaitOne();
                    ((IHide)View).BringToFront();
                    View.ShowDialog();
                }
            }
            // Removing with a new delegate instance works because delegate equality compares
            // target and method.
            this.View.AboutRequested -= new Action(DisplayAboutForm);
            FeatureInfo.RunningFeaturesChanged -= new EventHandler(FeatureInfo_RunningFeaturesChanged);
            
            // On exit, the document capture button action is set to Capture, and the save path is
            // restored only if it still equals the gallery path, so a path changed elsewhere in
            // the meantime is kept.
            if (features.ContainsKey("Document Imaging"))
            {
                SmartSystemsAPIWrapper.ScanButtonAction = Intermec.DataCollection.DocumentCapture.ButtonActionType.Capture;
                if (string.Compare(SmartSystemsAPIWrapper.DocumentCapture_SavePath, SmartSystemsAPIWrapper.GalleryPath) == 0)
                {
                    SmartSystemsAPIWrapper.DocumentCapture_SavePath = DORDAVAN_path;
                }
            }

            // Restores the scanner state saved at the top of Start.
            BarcodeScanner.RestoreScannerState();
            Reboot.Rebooting -= new EventHandler(Reboot_Rebooting);
            return null;
        }

        /// <summary>
        /// Gets the component's name.  This name will be referred to by the name
        /// found on the configuration file.
        /// </summary>
        public string Name
        {
            // The same string is the ResourceHelper component name and the ResourceRoot.
            get { return "Features Demo"; }
        }

        /// <summary>
        /// The ResourceRoot returns the root of the resource.
        /// </summary>
        public string ResourceRoot
        {
            get { return this.Name;  }
        }

        public bool Supported
        {
            get { return true; }
        }

        /// <summary>
        /// Raised by FeatureInfo whenever the set of running features changes. Outside a test, the
        /// wait indicator is hidden once nothing runs. With an IHide view, the view is hidden while
        /// a feature runs, and featuresStopped is set when all have stopped, which resumes Start's
        /// loop.
        /// </summary>
        private void FeatureInfo_RunningFeaturesChanged(object sender, EventArgs e)
        {
            if (!FeatureInfo.AnyFeatureIsRunning && !TestRunning)
            {
                HideWaitIndicator();
            }
            if (View != null && View is IHide)
            {
                if (FeatureInfo.AnyFeatureIsRunning)
                {
                    ((IHide)View).Hide();
                }
                else
                {
                    featuresStopped.Set();
                }
            }
        }

        #region Reboot
        /// <summary>
        /// Puts the scanner state back before the device reboots, just as Start does on a normal
        /// exit.
        /// </summary>
        private void Reboot_Rebooting(object sender, EventArgs e)
        {
            BarcodeScanner.RestoreScannerState();
        }
        #endregion

        #region AboutAsync
        /// <summary>
        /// Shows the wait indicator when About reports Running, then briefly takes lockObj. Taking
        /// the lock makes this callback wait while Start still holds it; Sleep(0) gives up the rest
        /// of the time slice.
        /// </summary>
        private void AboutComponent_StateChanged(AsyncState state)
        {
            if (state.BasicState == BasicState.Running && View != null)
            {
                View.ShowWaitIndicator();
                // This Thread.Sleep seems to fix a threading issue in the about component on the CK3R and 701.
                lock (lockObj)
                {
                    Thread.Sleep(0);
                }
            }
        }
        #endregion

        #region ITest

        // Declaring event with add/remove accessors
        public event TestResult TestComplete
        {
            // Explicit accessors marked Synchronized lock the instance while subscribing or
            // unsubscribing. The test thread reads testComplete directly when raising the event.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { testComplete = (TestResult)Delegate.Combine(testComplete, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { testComplete = (TestResult)Delegate.Remove(testComplete, value); }
        }

        /// <summary>
        /// A background thread waits for Start's pre-dialog signal and then runs the test steps
        /// against the live controller. Meanwhile the calling thread runs Start, passing
        /// testParameters[1] as the deep-link name. After Start returns, the thread is aborted if
        /// it is still going and the log is saved.
        /// </summary>
        public object RunTest(params object[] testParameters)
        {
            // Once created, the log is reused by later RunTest calls.
            if (testLog == null)
            {
                testLog = TestLogFactory.CreateTestLog();
            }
            // Captured by the lambda and set true just before Abort, so the resulting
            // ThreadAbortException is not written to the debug log.
            bool testThreadAborting = false;

            Thread testThread = new Thread(
                () =>
                {
                    testRunning = true;
                    try
                    {
                        // Waits up to 20 s. If Start never signals, no test step runs, but
                        // TestComplete is still raised.
                        if (aboutToCallShowDialog.WaitOne(20000, false))
                        {
                            bool isQuickTest = false;
                            // "QUICK", compared case-insensitively as the first parameter, limits
                            // the run to the scanner, feature start-up and expected-feature steps.
                            if (testParameters != null && testParameters.Length > 0 &&
                                testParameters[0] is string && string.Compare((string)testParameters[0], "QUICK", true) == 0)
                            {
                                isQuickTest = true;
                            }

                            DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Starting Main Screen test...");
                            // Presume that this is being run through System Validation, which means certain features will
                            // not be tested, since the Validation Component will not have a scanner connection up!
                            Test_Scanner();
                            // The log is saved after each step, so results collected so far remain
                            // on disk if the thread is aborted later.
                            SaveTestLog();

                            Test_StartEachFeature();
                            SaveTestLog();

                            ValidateFeaturesList();
                            SaveTestLog();

                            if (!isQuickTest)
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

                        DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "...Main Screen test complete.");
                    }
                    catch (ThreadAbortException tae)
                    {
                        if (!testThreadAborting)
                        {
                            DebugLog.Write(tae);
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Write(ex);
                    }
                    // TestComplete is always raised with success true; individual failures live in
                    // the test log. The view is then disposed and testRunning cleared.
                    if (testComplete != null)
                    {
                        testComplete(this, true, string.Empty);
                    }
                    if (View != null)
                    {
                        View.Dispose();
                    }
                    testRunning = false;
                });
            testThread.IsBackground = true;
            testThread.Name = "MainController Test";
            testThread.Start();

            DebugLog.LogLevel = DebugLog.LOGLEVEL.MINIMAL;
            try
            {
                // Start takes params object[], so Start(testParameters[1]) makes that value
                // parameters[0]. Start(null) passes a null array, which means no deep link.
                if (testParameters != null && testParameters.Length >= 2)
                {
                    Start(testParameters[1]);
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

            testThreadAborting = true;
            // Abort is issued whether or not the thread has already finished; testThreadAborting
            // keeps the abort out of the debug log.
            testThread.Abort();
            testThread = null;
            SaveTestLog();
            return null;
        }

        /// <summary>
        /// Writes the whole log to a fixed file name on each call, replacing the previous save.
        /// </summary>
        private void SaveTestLog()
        {
            if (testLog != null)
            {
                testLog.Save("Features Demo Test.xml");
            }
        }

        /// <summary>
        /// Starts each top-level entry in turn through StartFeature and records whether it was seen
        /// running within 10 s. If no entries exist, the skip is logged and the loop does nothing.
        /// </summary>
        private void Test_StartEachFeature()
        {
            testLog.StartTest("Feature Start Up");
            bool timeout = false;
            if (features.Count == 0)
            {
                testLog.SkippedTest("No features found");
            }
            foreach (IFeatureInfo feature in features.Values)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Starting " + feature.Name);
                int timeStamp = Environment.TickCount;
                timeout = false;
                StartFeature(feature, new EventArgs());
                // Polls the feature for up to 10 seconds in 500 ms steps. timeout becomes true on
                // the first poll and is reset for each feature, so a feature is logged as passing
                // only if it was seen running.
                while (FeatureInfo.AnyFeatureIsRunning && Environment.TickCount - timeStamp < 10000)
                {
                    timeout = true;
                    System.Threading.Thread.Sleep(500);
                }
                testLog.AddTestResult(feature.Name, timeout, "Feature did not start");

                // If it's still running (will be true since timeout is true) and it's IDisposable,
                // dispose of it to make sure the underlying process stops.
                if (FeatureInfo.AnyFeatureIsRunning && feature is System.IDisposable)
                {
                    ((System.IDisposable)feature).Dispose();
                }

                // Short pause between features.
                System.Threading.Thread.Sleep(10);
            }
            testLog.EndTest();
        }

        /// <summary>
        /// Builds the expected names from the device type and its capabilities. It then logs pass
        /// or fail for each name depending on whether that name is a top-level key in features. An
        /// unknown device type adds nothing, so the check is logged as skipped.
        /// </summary>
        private void ValidateFeaturesList()
        {
            // Verify feature set based on device type
            List<string> expectedFeatures = new List<string>();
            
            if (Intermec.Components.HardwareInfo.DeviceType != HardwareInfo.DEVICE_TYPE.UNKNOWN)
            {
                expectedFeatures.Add("Barcode Scanning");
                expectedFeatures.Add("Print Sample");
                expectedFeatures.Add("Magstripe Reader");
                expectedFeatures.Add("Ink Capture");
            }
            switch (Intermec.Components.HardwareInfo.DeviceType)
            {
                case HardwareInfo.DEVICE_TYPE.CN50:
                    // Requires firmware 1.30 or later: 1.30 and 2.0 pass, while 1.29 and 1.3
                    // (minor 3) do not. An unreadable version reads as 0.0 and fails.
                    if (IntermecOS.Major > 1 || (IntermecOS.Major == 1 && IntermecOS.Minor >= 30))
                    {
                        expectedFeatures.Add("Abuse");
                        expectedFeatures.Add("Anti-Theft");
                        expectedFeatures.Add("Inactivity");
                        expectedFeatures.Add("Pedometer");
                        expectedFeatures.Add("Scan Gesture");
                    }
                    expectedFeatures.Add("BT Printer Discovery");
                    if (Intermec.Components.HardwareInfo.SupportsCamera)
                    {
                        expectedFeatures.Add("Camera");
                        expectedFeatures.Add("Document Imaging");
                    }
                    expectedFeatures.Add("Gallery");
                    expectedFeatures.Add("Location Services");
                    expectedFeatures.Add("Quick Scan");
                    expectedFeatures.Add("Screen Blanking");
                    // No sig cap
                    break;
                case HardwareInfo.DEVICE_TYPE.CV60:
                case HardwareInfo.DEVICE_TYPE.CN3:
                    expectedFeatures.Add("BT Printer Discovery");
                    expectedFeatures.Add("Camera");
                    expectedFeatures.Add("Gallery");
                    expectedFeatures.Add("GPS");
                    expectedFeatures.Add("Image Capture");
                    expectedFeatures.Add("Location Services");
                    expectedFeatures.Add("Signature Capture");
                    expectedFeatures.Add("Quick Scan");
                    expectedFeatures.Add("Screen Blanking");
                    // The two device types share this case label; the extra check adds Compass for
                    // only one of them.
                    if (Intermec.Components.HardwareInfo.DeviceType == HardwareInfo.DEVICE_TYPE.CN3)
                    {
                        expectedFeatures.Add("Compass");
                    }
                    break;
                case HardwareInfo.DEVICE_TYPE.CN4:
                    expectedFeatures.Add("BT Printer Discovery");
                    expectedFeatures.Add("Gallery");
                    expectedFeatures.Add("Image Capture");
                    expectedFeatures.Add("Location Services");
                    expectedFeatures.Add("Signature Capture");
                    if (Intermec.Components.HardwareInfo.SupportsAccelerometer) // CN4 with Accelerometer
                    {
                        expectedFeatures.Add("Quick Scan");
                        expectedFeatures.Add("Screen Blanking");
                    }
                    break;
                case HardwareInfo.DEVICE_TYPE.CK70:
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
                    // The lookup uses the dictionary's default comparer, so the names must match
                    // exactly, including case.
                    testLog.AddTestResult(expectedFeatures[i], features.ContainsKey(expectedFeatures[i]), "Expected Feature not found!");
                }
            }
            testLog.EndTest();
        }

        /// <summary>
        /// Runs in two passes. The first starts About asynchronously, waits a fixed 10 s and logs a
        /// pass just for starting. The second takes a fresh instance and runs its own RunTest,
        /// whose results arrive through SubTest_Complete.
        /// </summary>
        private void Test_About()
        {
            testLog.StartTest("About Screen");
            IComponent aboutComponent = ReflectionHelper.CreateComponent("About");
            if (aboutComponent != null)
            {
                if (aboutComponent is IComponentAsync)
                {
                    string aboutString = ResourceHelper.GetResourceString("AboutForm_Assembly_Title");

                    ((IComponentAsync)aboutComponent).StartAsync(aboutString, System.Reflection.Assembly.GetCallingAssembly());
                    System.Threading.Thread.Sleep(10000);

                    // Just testing that it starts.
                    testLog.AddTestResult("Started OK", true, String.Empty);
                }
                else
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.ERROR, "About Component is not IComponentAsync!");
                    testLog.AddTestResult("Started OK", true, "About Component is not IComponentAsync!");
                }
                aboutComponent.Dispose();
                aboutComponent = null;

                // A new instance is created so the self-test does not run on the component already
                // started and disposed above.
                aboutComponent = ReflectionHelper.CreateComponent("About");
                if (aboutComponent is ITest)
                {
                    ((ITest)aboutComponent).TestComplete += new TestResult(SubTest_Complete);
                    try
                    {
                        ((ITest)aboutComponent).RunTest((object[])null);
                    }
                    catch (Exception ex)
                    {
                        // An exception from the About self-test is logged as a failure under the
                        // component's name.
                        testLog.AddTestResult(aboutComponent.Name ,false, ex.ToString());
                    }
                    ((ITest)aboutComponent).TestComplete -= new TestResult(SubTest_Complete);
                }
                aboutComponent.Dispose();
                aboutComponent = null;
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
            // Runs only when the view is a WinForms Form; the details of the check go to the debug
            // log file named in the result message.
            if (View != null && View is Form)
            {
                bool validUI = Intermec.Components.Test.DefaultUITest.TestForm((Form)View);
                DebugLog.Write("Testing UI = " + validUI.ToString());
                if (testLog != null)
                {
                    testLog.StartTest("Main Screen UI");
                    testLog.AddTestResult("Validation", validUI, "See " + DebugLog.LogPathAndName + " for details");
                    testLog.EndTest();
                }
            }
        }

        /// <summary>
        /// For each top-level FeatureInfo (groups are skipped), creates a component by the
        /// feature's name and runs its ITest. Results arrive through SubTest_Complete, and a thrown
        /// exception is logged as a failure. Each component is disposed afterwards.
        /// </summary>
        private void Test_SubTests()
        {
            if (testLog != null)
            {
                testLog.StartTest("ITest Features");
            }
            foreach (IFeatureInfo featureInfo in features.Values)
            {
                if (featureInfo is FeatureInfo)
                {
                    // Just making sure we instantiate a new component for each one to clear it out correctly.
                    IComponent comp = ReflectionHelper.CreateComponent(featureInfo.Name);
                    if (comp is ITest)
                    {
                        ((ITest)comp).TestComplete += new TestResult(SubTest_Complete);
                        try
                        {
                            ((ITest)comp).RunTest(null);
                        }
                        catch (Exception e)
                        {
                            testLog.AddTestResult(featureInfo.Name, false, e.ToString());
                        }
                        ((ITest)comp).TestComplete -= new TestResult(SubTest_Complete);
                    }
                    if (comp != null)
                    {
                        comp.Dispose();
                        comp = null;
                    }
                }
            }
            if (testLog != null)
            {
                testLog.EndTest();
            }
        }

        /// <summary>
        /// The result is named after the sender's component name, or its ToString when it is not an
        /// IComponent, or an empty string for a null sender.
        /// </summary>
        private void SubTest_Complete(ITest sender, bool success, string message)
        {
            string senderName = string.Empty;
            if (sender != null)
            {
                if (sender is IComponent)
                {
                    senderName = ((IComponent)sender).Name;
                }
                else
                {
                    senderName = sender.ToString();
                }
            }
            if (testLog != null)
            {
                testLog.AddTestResult(senderName, success, message);
            }
            if (success)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.TRACE, senderName + " completed successfully");
            }
            else
            {
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, senderName + " failed:\r\n" + message);
            }
        }

        /// <summary>
        /// Records whether a scanner instance can be obtained and whether the trigger is currently
        /// disabled; on hardware without barcode scanning, both checks are logged as skipped.
        /// </summary>
        private void Test_Scanner()
        {
            if (testLog != null)
            {
                testLog.StartTest("Scanner check");
                if (HardwareInfo.SupportsBarcodeScanning)
                {    
                    testLog.AddTestResult("Scanner available", BarcodeScanner.GetInstance() != null, "Scanner is NULL");
                    testLog.AddTestResult("Scanner trigger disabled", !BarcodeScanner.ScannerEnable, "Scanner should be disabled");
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

        /// <summary>
        /// For IDisposable implementation.
        /// Disposes of the View & aboutAsyncComponent.
        /// </summary>
        public void Dispose()
        {
            // Each field is set to null after disposal, so a second call finds nothing to dispose.
            if (View != null)
            {
                View.Dispose();
                View = null;
            }
            if (aboutAsyncComponent != null)
            {
                if (aboutAsyncComponent != null)
                {
                    ((IDisposable)aboutAsyncComponent).Dispose();
                }
                aboutAsyncComponent = null;
            }
        }
    }
}
