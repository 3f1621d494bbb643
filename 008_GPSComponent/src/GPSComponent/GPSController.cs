/*
 * Shows the GPS display form as a modal dialog and connects its requests to the shared device in
 * GPSSystem.Settings.GpsDevice. While the dialog is open, the device's location and state events
 * are copied into the display form, and into the satellites form while that form is shown. The
 * settings and satellites dialogs open on request. A self-test checks the three forms, then
 * temporarily subscribes its own device handlers, reopens the device and waits on two wait handles
 * that those handlers signal.
 */
using System;
using FeaturesDemoComponents;
using System.Windows.Forms;
using Intermec.Components;
using Microsoft.WindowsMobile.Samples.Location;
using Intermec.Components.Test;
using System.Threading;

namespace GPSComponent
{
    public class GPSController : IComponent, ITest
    {
        /// <summary>
        /// The same text serves as Name and ResourceRoot, and the constructor passes it to
        /// ResourceHelper.
        /// </summary>
        private const string componentName = "GPS";
        private IGPSDisplayView view = null;
        private IGPSSatellitesView satellitesView = null;
        private IGPSSettingsView settingsView = null;

        /// <summary>
        /// The delegate instance is kept so that Start and Dispose can later remove exactly the
        /// handler that was attached.
        /// </summary>
        private LocationChangedEventHandler locationChangedHandler = null;
        /// <summary>
        /// This flag is true only while the device handlers are attached. It stops Start from
        /// subscribing twice and stops Start and Dispose from unsubscribing twice.
        /// </summary>
        private bool handlingEvents = false;
        /// <summary>
        /// Location events reach the satellites form only while this flag is true, which is during
        /// its blocking ShowDialog call.
        /// </summary>
        private bool satellitesViewDisplayed = false;

        /// <summary>
        /// This event is signaled by testing_DeviceStateChanged and consumed by one WaitOne in
        /// TestGPS. It resets itself once that wait is released.
        /// </summary>
        private AutoResetEvent stateChanged = new AutoResetEvent(false);
        /// <summary>
        /// This event stays signaled until TestGPS resets it, so a location event that arrives
        /// before the wait still counts.
        /// </summary>
        private ManualResetEvent locationInfoChanged = new ManualResetEvent(false);

        public IGPSDisplayView View
        {
            get { return view; }
            set { view = value; }
        }

        public IGPSSatellitesView SatellitesView
        {
            get { return satellitesView; }
            set { satellitesView = value; }
        }

        public IGPSSettingsView SettingsView
        {
            get { return settingsView; }
            set { settingsView = value; }
        }

        /// <summary>
        /// Setting the shared ResourceHelper component name here means resource lookups made after
        /// construction use this component's name.
        /// </summary>
        public GPSController()
        {
            FeaturesDemoComponents.ResourceHelper.ComponentName = componentName;
        }

        public string Name
        {
            get { return componentName; }
        }

        public string ResourceRoot
        {
            get { return Name; }
        }

        /// <summary>
        /// The display form is created on first use and shown modally. The call blocks until the
        /// user closes the form, and the connection state at that moment is returned, boxed.
        /// </summary>
        public object Start(params object[] parameters)
        {

            if (View == null)
            {
                View = new GpsForm();
            }
            // Device handlers are attached only while this controller is not already handling
            // device events, so each call to Start subscribes again after the last one unsubscribed.
            if (!handlingEvents)
            {
                locationChangedHandler = new LocationChangedEventHandler(GpsDevice_LocationChanged);
                if (GPSSystem.Settings.GpsDevice != null)
                {
                    GPSSystem.Settings.GpsDevice.LocationChanged += locationChangedHandler;
                    GPSSystem.Settings.GpsDevice.DeviceStateChanged += new DeviceStateChangedEventHandler(GpsDevice_DeviceStateChanged);
                    handlingEvents = true;
                }
            }
            // These view handlers are added before the dialog and removed after it. Removing them
            // with new delegates works because delegates compare equal by target and method, so
            // repeated Start calls do not stack subscriptions.
            View.RequestSatellitesView += new Action(View_RequestSatellitesView);
            View.RequestSettingsView += new Action(View_RequestSettingsView);
            View.RequestConnect += new Action(View_RequestConnect);
            View.RequestDisconnect += new Action(View_RequestDisconnect);
            // The form opens showing the device's current state. A position is read only when the
            // device is already open.
            View.GPSConnected = GPSSystem.Settings.GpsDevice.Opened;
            if (GPSSystem.Settings.GpsDevice.Opened)
            {
                View.CurrentPosition = GPSSystem.Settings.GpsDevice.GetPosition();
            }
            View.ShowDialog();
            View.RequestSatellitesView -= new Action(View_RequestSatellitesView);
            View.RequestSettingsView -= new Action(View_RequestSettingsView);
            View.RequestConnect -= new Action(View_RequestConnect);
            View.RequestDisconnect -= new Action(View_RequestDisconnect);
            // This is the same guard used when attaching, so handlers are removed only if this
            // Start or an earlier one attached them.
            if (GPSSystem.Settings.GpsDevice != null && handlingEvents)
            {
                GPSSystem.Settings.GpsDevice.LocationChanged -= locationChangedHandler;
                GPSSystem.Settings.GpsDevice.DeviceStateChanged -= GpsDevice_DeviceStateChanged;
                handlingEvents = false;
            }
            return View.GPSConnected;
        }

        public bool Supported
        {
            get { return HardwareInfo.SupportsGPS; }
        }

        #region GPSSystem.GpsDevice events and action handlers
        void View_RequestSettingsView()
        {
            if (SettingsView == null)
            {
                SettingsView = new GpsSettingsForm();
            }
            // The settings form gets a copy of the position as it is when the form opens. Location
            // events do not update it afterwards.
            SettingsView.CurrentPosition = View.CurrentPosition;
            SettingsView.ShowDialog();
        }

        void View_RequestSatellitesView()
        {
            if (SatellitesView == null)
            {
                SatellitesView = new GpsSatellitesForm();
            }
            SatellitesView.CurrentPosition = View.CurrentPosition;
            // The flag brackets the blocking ShowDialog call, so live position updates stop once
            // the satellites form closes.
            satellitesViewDisplayed = true;
            SatellitesView.ShowDialog();
            satellitesViewDisplayed = false;
        }

        void GpsDevice_LocationChanged(object sender, LocationChangedEventArgs args)
        {
            // Errors are written to the debug log instead of being thrown back to the device's
            // event source.
            try
            {
                if (View != null)
                {
                    View.CurrentPosition = args.Position;
                }
                if (SatellitesView != null && satellitesViewDisplayed)
                {
                    SatellitesView.CurrentPosition = args.Position;
                }
            }
            catch (Exception e)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, e.ToString());
            }
        }

        void GpsDevice_DeviceStateChanged(object sender, DeviceStateChangedEventArgs args)
        {
            if (View != null)
            {
                // Only the On state counts as connected; every other service state shows the form
                // as disconnected.
                View.GPSConnected = args.DeviceState.DeviceState == GpsServiceState.On;
            }
        }

        void View_RequestDisconnect()
        {
            if (GPSSystem.Settings.GpsDevice.Opened)
            {
                GPSSystem.Settings.GpsDevice.Close();
            }
            // The position and connected flag are cleared even when the device was already closed.
            View.CurrentPosition = null;
            View.GPSConnected = false;
        }

        void View_RequestConnect()
        {
            if (!GPSSystem.Settings.GpsDevice.Opened)
            {
                GPSSystem.Settings.GpsDevice.Open();
            }
            if (GPSSystem.Settings.GpsDevice.Opened)
            {
                // The state handler is called directly with a freshly read device state, so the
                // form updates at once rather than waiting for a device event. If Open leaves the
                // device closed, the form is not changed.
                GpsDevice_DeviceStateChanged(GPSSystem.Settings.GpsDevice, new DeviceStateChangedEventArgs(GPSSystem.Settings.GpsDevice.GetDeviceState()));
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// The device handlers are detached only if they are still attached. Each form is disposed
        /// and set to null, so a later Start builds new forms.
        /// </summary>
        public void Dispose()
        {
            if (GPSSystem.Settings.GpsDevice != null && handlingEvents)
            {
                GPSSystem.Settings.GpsDevice.LocationChanged -= new LocationChangedEventHandler(locationChangedHandler);
                GPSSystem.Settings.GpsDevice.DeviceStateChanged -= GpsDevice_DeviceStateChanged;
                handlingEvents = false;
            }
            if (View != null)
            {
                View.Dispose();
                View = null;
            }
            if (SatellitesView != null)
            {
                SatellitesView.Dispose();
                SatellitesView = null;
            }
            if (SettingsView != null)
            {
                SettingsView.Dispose();
                SettingsView = null;
            }
        }

        #endregion

        #region ITest Members

        private ITestLog testLog;

        /// <summary>
        /// The test runs the form checks and then the device-event checks, and puts the device and
        /// radio back the way it found them. It reports through TestComplete and the saved log, and
        /// always returns null.
        /// </summary>
        public object RunTest(params object[] testParameters)
        {
            testRunning = true;
            testLog = TestLogFactory.CreateTestLog();
            bool radioOnByMe = false;
            bool testResult = true;
            string failures = String.Empty;
            // The device's starting open state is recorded so that the test closes the device at
            // the end only if the test itself opened it.
            bool isAlreadyOpen = GPSSystem.Settings.GpsDevice.Opened;
            // set up event handling  for test
            GPSSystem.Settings.GpsDevice.DeviceStateChanged += new DeviceStateChangedEventHandler(testing_DeviceStateChanged);
            GPSSystem.Settings.GpsDevice.LocationChanged += new LocationChangedEventHandler(testing_LocationChanged);

            // On this device type, the WWAN radio is switched on if it exists and is off.
            // radioOnByMe records this so the radio is switched off again afterwards. If the radio
            // does not yet read as enabled, the test waits one fixed 5000 ms.
            if (HardwareInfo.DeviceType == 18)
            {
                if (SmartSystemsAPIWrapper.WWAN_Available && !SmartSystemsAPIWrapper.WWAN_Enabled)
                {
                    radioOnByMe = true;
                    SmartSystemsAPIWrapper.WWAN_Enabled = true;
                    if (!SmartSystemsAPIWrapper.WWAN_Enabled)
                        Thread.Sleep(5000);
                }
            }

            // UI testing
            bool subResult = TestUI();
            // testResult is combined with &=, so once it is false it stays false for the rest of
            // the run.
            testResult &= subResult;
            if (!testResult)
            {
                failures += "UI test failed\r\n";
            }

            // GPS testing
            subResult = TestGPS();
            testResult &= subResult;
            if (!testResult)
            {
                failures += "GPS events test failed\r\n";
            }

            // remove event handlers
            GPSSystem.Settings.GpsDevice.DeviceStateChanged -= testing_DeviceStateChanged;
            GPSSystem.Settings.GpsDevice.LocationChanged -= testing_LocationChanged;
            if (!isAlreadyOpen && GPSSystem.Settings.GpsDevice.Opened)
                GPSSystem.Settings.GpsDevice.Close();

            // The radio is switched off only if this test switched it on.
            if (radioOnByMe)
                SmartSystemsAPIWrapper.WWAN_Enabled = false;

            if (TestComplete != null)
            {
                TestComplete(this, testResult, failures);
            }
            // The log is saved after the TestComplete subscribers have run.
            testLog.Save("GPS Test.xml");

            testRunning = false;
            return null;
        }

        /// <summary>
        /// The attribute applies to the compiler-generated field behind the event, so subscribers
        /// are kept out of serialization.
        /// </summary>
        [field: NonSerializedAttribute()]
        public event TestResult TestComplete;

        private bool testRunning = false;
        public bool TestRunning
        {
            get { return testRunning; }
        }

        /// <summary>
        /// Each form is created and disposed in its own using block. All three forms are checked
        /// even after one fails, and each gets its own log entry.
        /// </summary>
        private bool TestUI()
        {
            bool result = true;
            bool subResult = false;
            testLog.StartTest("UI Validation");
            using (Form form = new GpsForm())
            {
                subResult = DefaultUITest.TestForm(form);
                result &= subResult;
                testLog.AddTestResult("GPS Display", subResult, "Display UI is missing some elements");
            }
            using (Form form = new GpsSatellitesForm())
            {
                subResult = DefaultUITest.TestForm(form);
                result &= subResult;
                testLog.AddTestResult("Satellites UI", subResult, "Satellites UI is missing some elements");
            }
            using (Form form = new GpsSettingsForm())
            {
                subResult = DefaultUITest.TestForm(form);
                result &= subResult;
                testLog.AddTestResult("Settings UI", subResult, "Settings UI is missing some elements");
            }

            testLog.EndTest();
            return result;
        }


        private bool TestGPS()
        {
            bool result = true;
            bool subResult = false;
            testLog.StartTest("GPS Events");
            // The device is closed, the location signal is reset, and then the device is reopened.
            // This makes both signals come from events raised after this Open and not from earlier
            // activity.
            GPSSystem.Settings.GpsDevice.Close();
            locationInfoChanged.Reset();
            GPSSystem.Settings.GpsDevice.Open();
            // The test waits up to 5000 ms for a state event and then up to 30000 ms for a
            // location event, so it can block for 35 seconds. The location wait runs even when the
            // state wait timed out.
            result = stateChanged.WaitOne(5000, false);
            testLog.AddTestResult("State changed event", result, "GPS state did not change in 5 seconds");
            subResult = locationInfoChanged.WaitOne(30000, false);
            result &= subResult;
            testLog.AddTestResult("Location changed event", subResult, "GPS did not provide location event in 30 seconds");
            testLog.EndTest();
            return result;
        }

        void testing_LocationChanged(object sender, LocationChangedEventArgs args)
        {
            // Setting this manual-reset event releases the location wait in TestGPS. It stays set
            // until the next Reset.
            locationInfoChanged.Set();
        }

        void testing_DeviceStateChanged(object sender, DeviceStateChangedEventArgs args)
        {

            // Each state event sets the auto-reset signal, and it releases only one waiting
            // WaitOne.
            stateChanged.Set();
        }
        #endregion
    }
}
