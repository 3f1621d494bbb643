using System;
using Intermec.Components;
using System.Threading;
using Intermec.LocationService.Consumer;
using System.IO;
using FeaturesDemoComponents;
using Intermec.Components.UI;
using Intermec.Components.Test;

namespace LocationServicesComponent
{
    /// <summary>
    /// Launches the location view, fed either by the location service or by a replay file, and
    /// implements the self-test. Start blocks until the modal view closes.
    /// </summary>
    public class LocationServicesController : IComponent, ITest
    {
        #region Constants
        private const string componentName = "Location Services";
        /// <summary>
        /// When passed as the only Start parameter, this opens the map view instead of the location
        /// view.
        /// </summary>
        public const string Cartographer = "Cartographer";
        #endregion //Constants

        #region Fields
        private ILocationView view;
        private LocationReceiver model;
        private IWaitIndicator waitIndicator;
        private bool testRunning = false;
        private ITestLog testLog;
        #endregion //Fields

        #region Properties
        public ILocationView View
        {
            get
            {
                return view;
            }
            set
            {
                view = value;
            }
        }

        public IWaitIndicator WaitIndicator
        {
            get
            {
                return waitIndicator;
            }
            set
            {
                waitIndicator = value;
            }
        }
        #endregion//Properties

        /// <summary>
        /// Set once the UI is about to be shown, so RunTest can tell that start-up reached the
        /// dialog.
        /// </summary>
        private AutoResetEvent uiReady = new AutoResetEvent(false);
        /// <summary>
        /// Set on every location notification. It is never reset, so one notification satisfies
        /// every later wait.
        /// </summary>
        private ManualResetEvent lsInfoReceived = new ManualResetEvent(false);
        public LocationServicesController()
        {
            ResourceHelper.ComponentName = componentName;
        }
        #region IComponent Members

        /// <summary>
        /// Returns the name of this component.
        /// </summary>
        public string Name
        {
            get
            {
                return componentName;
            }
        }

        /// <summary>
        /// The resource root for the component.
        /// </summary>
        public string ResourceRoot
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Implements the IComponent interface. Called by the Intermec.Components.ControllerLauncherwhen the component has to be launched.
        /// </summary>
        /// <param name="parameters">A collection of parameters.</param>
        /// <returns></returns>
        public object Start(params object[] parameters)
        {
            string file = string.Empty;
            //Check to see if one of the parameters is a file path
            if (parameters != null
                && parameters.Length > 0
                && parameters.Length == 1
                && parameters[0] is string)
            {
                // A single string parameter is either the map keyword or a replay file path. A
                // path that does not exist falls back to the live service.
                if ((string)parameters[0] == LocationServicesController.Cartographer)
                {
                    CartographerView cartographerView = new CartographerView();
                    cartographerView.ShowDialog();
                    return null; 
                }
                else if (System.IO.File.Exists((string)parameters[0]))
                {
                    file = (string)parameters[0];
                }
            }
       
            //First create the default wait indicator if any...
            if (WaitIndicator == null)
            {
                WaitIndicator = new WindowsMobileUI();
            }
            
            //Then show it...
            this.WaitIndicator.ShowWaitIndicator = true;

            //Create the view if not already done
            if (view == null)
            {
                view = new LocationView();
            }

            //Check if the LS is now running... If it is then use it instead of the file.
            if (string.IsNullOrEmpty(file)
                && CheckForWarmboot())
            {
                // The enabled flag is set before the warm boot so that the service runs after the
                // restart.
                SmartSystemsAPIWrapper.LocationServicesEnabled = true;
                Reboot.WarmBootEntryExe(this.Name);
            }
            
            if (string.IsNullOrEmpty(file) && SmartSystemsAPIWrapper.LocationServicesEnabled)
            {
                if (model == null)
                {
                    if (View is System.Windows.Forms.Control)
                    {
                        model = new LocationReceiver((System.Windows.Forms.Control)View);
                    }
                    else
                    {
                        model = new LocationReceiver(null);
                    }
                }
                // Handlers are added before the dialog and removed after it closes, so repeated
                // Start calls on the same model do not pile up handlers.
                model.LocationNotify += new LocationNotifyEventHandler(model_LocationNotify);
                model.LocationServerShutdown += new LocationServerShutdownHandler(model_LocationServerShutdown);

                //Update the UI and show the view
                this.View.Data = model.CurrentLocation;
                this.WaitIndicator.ShowWaitIndicator = false;
                // Signalled just before the blocking ShowDialog, because RunTest waits on it from
                // another thread.
                uiReady.Set();
                ((IModal)view).ShowDialog();

                model.LocationServerShutdown -= new LocationServerShutdownHandler(model_LocationServerShutdown);

                model.LocationNotify -= new LocationNotifyEventHandler(model_LocationNotify);
            }
            else
            {
                if (!string.IsNullOrEmpty(file))
                {
                    // Nothing stops the reader thread when the dialog closes. It is a background
                    // thread, so it does not keep the process alive.
                    LocationFileReader reader = new LocationFileReader(file, View);
                    reader.Start();
                }
                this.WaitIndicator.ShowWaitIndicator = false;
                uiReady.Set();
                ((IModal)view).ShowDialog();
            }

            return null;
        }

        /// <summary>
        /// Implements the IComponent interface. 
        /// Returns whether this component is supported on the current platform.  
        /// </summary>
        public bool Supported
        {
            get
            {
                return SmartSystemsAPIWrapper.LocationServicesInstalled;
            }
        }

        /// <summary>
        /// Offers a warm boot when the service shuts down. It is suppressed during a test so no
        /// dialog blocks the test run.
        /// </summary>
        void model_LocationServerShutdown(object sender, EventArgs dummyObject)
        {
            if (this.View != null && !this.TestRunning)
            {
                //No need to check if the LS demo period is over as because we have created the view
                //The LS demo period will still be running
                if (View.AskYesNoQuestion(ResourceHelper.GetResourceString("LocationServices_MessageBox_DemoPeriodOver")) == System.Windows.Forms.DialogResult.Yes)
                {
                    Reboot.WarmBootEntryExe(this.Name);
                }
            }
        }
        void model_LocationNotify(object sender, LocationData ld)
        {
            if (View != null)
            {
                View.Data = ld;
            }
            lsInfoReceived.Set();
        }
        /// <summary>
        /// Asks whether to reboot only when the service is off and no test is running. During a
        /// test this always returns false.
        /// </summary>
        private bool CheckForWarmboot()
        {
            bool rebootRequired = false;
            if (!SmartSystemsAPIWrapper.LocationServicesEnabled
                && View != null 
                && !TestRunning)
            {
                View.Show();
                rebootRequired = View.AskYesNoQuestion(ResourceHelper.GetResourceString("LocationServices_MessageBox_LSNotRunning")) == System.Windows.Forms.DialogResult.Yes;
            }
            return rebootRequired;
        }
        #endregion//IComponent Members

        #region IDisposable Members

        /// <summary>
        /// Cleans up the resources used by the controller.
        /// </summary>
        public void Dispose()
        {
            if (View != null)
            {
                View.Dispose();
                View = null;
            }
            if (model != null)
            {
                model.Dispose();
                model = null;
            }
        }

        #endregion //IDisposable Members


        #region ITest Members
        /// <summary>
        /// Runs a test in the component and returns the results of the test.
        /// The result is reported through the TestComplete event.
        /// </summary>
        /// <param name="testParameters">Parameters that could be associated with the test.</param>
        /// <returns>Always null.</returns>
        public object RunTest(params object[] testParameters)
        {
            // Start runs on its own thread because ShowDialog blocks. This thread waits up to 5 s
            // for uiReady before checking the form.
            testRunning = true;
            testLog = TestLogFactory.CreateTestLog();
            bool testResult = true;
            bool testStepResult = false;
            string failMessage = string.Empty;

            //Test the UI
            testLog.StartTest("UI Validation");
            System.Threading.Thread uiThread = new System.Threading.Thread(new ThreadStart(delegate { Start(null); }));
            uiThread.IsBackground = true;
            uiThread.Name = "Location Services Test UI Thread";
            
            uiThread.Start();
            DebugLog.Write(DebugLog.LOGLEVEL.DLINFO, "LS - About to wait for UI");
            testStepResult = uiReady.WaitOne(5000, false);

            DebugLog.Write(DebugLog.LOGLEVEL.DLINFO, "LS - Done waiting for UI");
            testResult &= testStepResult;
            testLog.AddTestResult("UI Start up", testStepResult, "UI did not start up in 5 seconds");

            if (!testStepResult)
            {
                failMessage += "UI did not start up in 5 seconds\r\n";
            }
            else if(View != null && View is System.Windows.Forms.Form)
            {
                testStepResult = DefaultUITest.TestForm((System.Windows.Forms.Form)View);
                testResult &= testStepResult;
                testLog.AddTestResult("UI elements check", testStepResult, "UI is missing some elements");
            }
            else
            {
                testLog.SkippedTest("UI elements check");
            }
            testLog.EndTest();
    

            //Test LS 
            testStepResult = Test_LS();
            testResult &= testStepResult;

            if (!testStepResult)
            {
                failMessage += "Couldn't receive Location Information\r\n";

            }


            // The log is saved before TestComplete is raised, so handlers can read it. TestRunning
            // stays true until after the event.
            testLog.Save("Location Services Test.xml");
            if (TestComplete != null)
            {
                TestComplete(this, testResult, failMessage);
            }
            testRunning = false;
            return null;
        }

        /// <summary>
        /// Returns a value indicating whether a test is currently running.
        /// </summary>
        public bool TestRunning
        {
            get
            {
                return testRunning;
            }
        }

        /// <summary>
        /// This event is called when a test has completed if the test is running in asynchronous mode.
        /// </summary>
        public event TestResult TestComplete;

        #endregion

        #region Test Methods
        /// <summary>
        /// The 30 s wait happens only when the service is enabled, the model exists, and its
        /// current location is valid. Otherwise the step is skipped and counts as a failure.
        /// </summary>
        private bool Test_LS()
        {
            bool testResult = false;
            testLog.StartTest("Location Services Test");
            if(SmartSystemsAPIWrapper.LocationServicesEnabled)
            {
                testLog.AddTestResult("Location Services Object created OK", model != null, "Object is NULL");
            }
            else
            {
                testLog.SkippedTest("Location Services Object created OK");
            }
            
            if (SmartSystemsAPIWrapper.LocationServicesEnabled && model != null && model.CurrentLocation.IsValid())
            {
                testResult = lsInfoReceived.WaitOne(30000, false);
                testLog.AddTestResult("Received Data", testResult, "No location information was recieved in 30 seconds");
            }
            else
            {
                testLog.SkippedTest("Received Data");
            }
            
            testLog.EndTest();
            return testResult;
        }

        #endregion
    }
}
