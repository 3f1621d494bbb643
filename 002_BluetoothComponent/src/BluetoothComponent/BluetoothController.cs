using System;
using System.Threading;
using System.ComponentModel;
using Intermec.Components.UI;
using Intermec.Components.Test;
using Intermec.Components.Printing;
using System.Windows.Forms;
using Intermec.Components;
using FeaturesDemoComponents;

namespace BluetoothComponent
{
    /// <summary>
    /// Drives the printer setup and discovery screens around an IBluetoothModel, and doubles as its
    /// own self-test through ITest. Start blocks on a modal dialog, so RunTest runs it on a
    /// background thread and checks its progress from the calling thread.
    /// </summary>
    public class BluetoothController : ITest, Intermec.Components.IComponent, IDisposable
    {
        private const string componentName = "BT Printer Discovery";
        private bool testRunning;
        private ITestLog testLog;

        /// <summary>
        /// Runs the self-test: starts the UI on its own thread, waits for initialization, then runs
        /// discovery and device switching only if init succeeded. The log is saved as "Bluetooth
        /// Test.xml". TestComplete reports testPassed, which is false when any step failed, and
        /// failureMessage describes the failures.
        /// </summary>
        public object RunTest(params object[] testParameters)
        {
            testRunning = true;
            bool testPassed = true;
            string failureMessage = string.Empty;

            testLog = TestLogFactory.CreateTestLog();

            // Start shows PrintView with ShowDialog and does not return until the dialog closes.
            // On the calling thread it would block every test step that follows.
            Thread uiTestThread = new Thread(delegate()
            {
                Start(null);
            });
            // A background thread lets the process exit even if the setup dialog is still open
            // when the test finishes.
            uiTestThread.IsBackground = true;
            uiTestThread.Name = "BT discovery UI";

            uiTestThread.Start();

            if (!InitializationTest())
            {
                testPassed = false;
                failureMessage += "Failure in initialization or UI" + Environment.NewLine;
            }

            // initSuccessful is read only after InitializationTest has waited on
            // initializeComplete, so it holds the UI thread's result or is still false after a 30
            // second timeout.
            if (initSuccessful)
            {
                if (!BT_Model_Test())
                {
                    testPassed = false;
                    failureMessage += "Failure using BT model" + Environment.NewLine;
                }
            }
            else
            {
                // Logs the same group name as BT_Model_Test, so the log shows the same tests
                // whether they ran or were skipped.
                testLog.StartTest("Bluetooth Tests");
                testLog.SkippedTest("Discovery");
                testLog.SkippedTest("Switch Selected Device");
                testLog.EndTest();
            }

            testLog.Save("Bluetooth Test.xml");

            if (TestComplete != null)
            {
                TestComplete(this, testPassed, failureMessage);
            }
            // Error pop-ups are suppressed while testRunning is true (see ShowErrorMessage).
            // Clearing it last keeps them quiet through the whole run.
            testRunning = false;
            return null;
        }

        public event TestResult TestComplete;

        public bool TestRunning
        {
            get { return testRunning; }
        }

        /// <summary>
        /// Checks that a model exists, then runs discovery and device switching against it. A null
        /// model is logged as a failure and the other two tests are not run.
        /// </summary>
        private bool BT_Model_Test()
        {
            bool testPassed = true;
            testLog.StartTest("Bluetooth Tests");
            testPassed &= (Model != null);
            testLog.AddTestResult("Bluetooth Model Available", (Model != null), "Model is NULL");
            if (Model != null)
            {
                testPassed &= Test(() => Model.SearchDevices(), "Discovery");
                testPassed &= Test(() => SwitchSelectedDevice(), "Switch Selected Device");
            }
            testLog.EndTest();
            return testPassed;
        }

        /// <summary>
        /// Runs one step and logs it under testName. Any exception marks the step failed with its
        /// text instead of ending the run. A null delegate counts as a pass.
        /// </summary>
        private bool Test(Action del, string testName)
        {
            bool testPassed = true;
            string failureMessage = string.Empty;
            try
            {
                if (del != null)
                {
                    del();
                }
            }
            catch (Exception e)
            {
                // Failures are expected, as user may break this thread
                testPassed = false;
                failureMessage = e.ToString();
            }
            testLog.AddTestResult(testName, testPassed, failureMessage);
            return testPassed;
        }


        /// <summary>
        /// Pairs with the first discovered device, then selects the device that was the default
        /// before. With no discovered devices nothing is logged. The selection result is logged
        /// with testPassed false on a failure or timeout, and errorText describes it.
        /// </summary>
        private void SwitchSelectedDevice()
        {
            string oldDevice = Model.DefaultDevice;
            string testName = "Try to select new device";
            bool testPassed = true;
            string errorText = string.Empty;

            string[] discoveredDevices = Model.GetDevices();
            if (discoveredDevices != null && discoveredDevices.Length > 0)
            {
                // Set only when SelectDevice returns, so a wait that ends early means pairing
                // finished, not that it succeeded.
                AutoResetEvent pairingComplete = new AutoResetEvent(false);

                Thread pairingThread = new Thread(delegate()
                {
                    try
                    {
                        // SelectDevice can block here waiting for a passkey or for the printer to
                        // answer. Running it on a separate thread lets the test stop waiting after
                        // 30 seconds.
                        PairingResult pairResult = Model.SelectDevice(discoveredDevices[0]);
                        if (pairResult != PairingResult.Successful)
                        {
                            testPassed = false;
                            errorText = discoveredDevices[0] + " did not pair: " + pairResult.ToString();
                        }
                        pairingComplete.Set();
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        testPassed = false;
                        errorText = discoveredDevices[0] + " did not pair in time allowed.";
                    }
                    catch (Exception e)
                    {
                        testPassed = false;
                        errorText = e.ToString();
                        DebugLog.Write(e);
                    }
                });
                pairingThread.IsBackground = true;
                pairingThread.Start();

                // Waits up to 30 seconds (30000 ms). Only a stuck pairing is aborted, so it ends up
                // in the ThreadAbortException branch with its timeout message.
                if (!pairingComplete.WaitOne(30000, false))
                {
                    testPassed = false;
                    pairingThread.Abort();
                }
                pairingThread = null;
                // Gives the aborted thread a moment to run its catch block and write errorText
                // before the result is logged.
                Thread.Sleep(10);

                testLog.AddTestResult(testName, testPassed, errorText);

                // Without an earlier default there is nothing to restore, so that check is logged
                // as skipped.
                if (!string.IsNullOrEmpty(oldDevice))
                {
                    Model.SelectDevice(oldDevice);
                    // If we can't select back to original device fail test!
                    testLog.AddTestResult("Restored original device" ,(string.Compare(Model.DefaultDevice, oldDevice) == 0), "Failed to select " + oldDevice);
                }
                else
                {
                    testLog.SkippedTest("Restored original device - No device was paired");
                }
            }
        }

        /// <summary>
        /// Written on the UI thread in Start and read by RunTest. initializeComplete is set right
        /// after it, so the reader sees it only after the wait.
        /// </summary>
        private bool initSuccessful = false;
        AutoResetEvent initializeComplete = new AutoResetEvent(false);

        #region IControlView - This is view interface

        public IPrinterSetupView PrintView { get; set; }
        public IBTDiscoveryForm BTView { get; set; }
        /// <summary>
        /// Creates the default passkey form on first use unless one was injected, so a test can
        /// swap in another IEnterPassKeyView.
        /// </summary>
        public IEnterPassKeyView EnterPassKeyView
        {
            get
            {
                if (enterPassKeyView == null)
                {
                    enterPassKeyView = new EnterPassKeyForm();
                }
                return enterPassKeyView;
            }

            set
            {
                enterPassKeyView = value;
            }
        }
        /// <summary>
        /// If the wait indicator is already a WindowsMobileUI, it is reused as the message box, so
        /// one object serves both roles. WaitIndicator does the same in the other direction.
        /// </summary>
        public IGetUserResponse PopUpMessage
        {
            get
            {
                if (messageBox == null)
                {
                    if (waitIndicator is WindowsMobileUI)
                    {
                        messageBox = (WindowsMobileUI)waitIndicator;
                    }
                    else
                    {
                        messageBox = new WindowsMobileUI();
                    }
                }
                return messageBox;
            }
            set
            {
                messageBox = value;
            }
        }
        public IWaitIndicator WaitIndicator
        {
            get
            {
                if (waitIndicator == null)
                {
                    if (messageBox is WindowsMobileUI)
                    {
                        waitIndicator = (WindowsMobileUI)PopUpMessage;
                    }
                    else
                    {
                        waitIndicator = new WindowsMobileUI();
                    }
                }
                return waitIndicator;
            }
            set
            {
                waitIndicator = value;
            }
        }
        public IBluetoothModel Model
        {
            get { return model; }
            set { model = value; }
        }

        #endregion

        #region IComponent

        /// <summary>
        /// Creates the default view and model when none were injected, initializes the model, and
        /// blocks in PrintView.ShowDialog until the user closes the setup screen.
        /// initializeComplete is set on both the success and failure paths so RunTest never waits
        /// on a missing signal.
        /// </summary>
        public object Start(params object[] parameters)
        {
            if (PrintView == null)
            {
                PrintView = new PrinterSetup();
            }

            if (Model == null)
            {
                Model = new BluetoothModel();
            }
            // Dispose, called from another thread while the dialog is open, clears PrintView and
            // Model; the handlers are removed from the objects they were added to.
            IPrinterSetupView printView = PrintView;
            IBluetoothModel startedModel = Model;

            // Subscribed before Initialize so errors raised during initialization also reach
            // model_Error. The handler is removed at the end on both paths.
            Model.Error += new Set(model_Error);

            // Uses the field model; Model was just given a value, so both refer to the same
            // object.
            if (model.Initialize(parameters))
            {
                initSuccessful = true;

                // Signalled before ShowDialog, because ShowDialog does not return until the user
                // closes the screen and RunTest would otherwise time out.
                initializeComplete.Set();

                PrintView.DiscoverDevice += new EventHandler(DiscoverDevice);
                PrintView.TestDevice += new EventHandler(printView_TestDevice);
                PrintView.ViewClosing += new CancelEventHandler(printView_ViewClosing);
                PrintView.RequestedPairing += new RequestPairing(AttemptPairing);

                // Update view fields
                PrintView.DefaultDevice = Model.DefaultDevice;
                PrintView.Language = Model.Language;

                PrintView.ShowDialog();

                // Clean up event handlers
                printView.DiscoverDevice -= new EventHandler(DiscoverDevice);
                printView.TestDevice -= new EventHandler(printView_TestDevice);
                printView.ViewClosing -= new CancelEventHandler(printView_ViewClosing);
                printView.RequestedPairing -= new RequestPairing(AttemptPairing);
            }
            else
            {
                initSuccessful = false;
                initializeComplete.Set();
            }

            startedModel.Error -= new Set(model_Error);

            return null;
        }

        public bool Supported
        {
            get 
            {
                // CV60 devices are excluded even if they report Bluetooth support.
                return ((HardwareInfo.DeviceType != DeviceType.CV60) && HardwareInfo.SupportsBluetooth);
            }
        }

        public string ResourceRoot
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Waits up to 30 seconds for Start to report initialization. On success it checks that the
        /// printer and discovery forms have their expected elements. The waited result and the
        /// model's init result go into testPassed, and the init entry is logged the same way.
        /// </summary>
        private bool InitializationTest()
        {
            bool testPassed = true;
            string failureMessage = string.Empty;
            bool resetEventSuccess = initializeComplete.WaitOne(30000, false);
            if (!resetEventSuccess)
            {
                failureMessage = "BT Model did not init successfully in 30 seconds";
            }
            else if (initSuccessful == true)
            {
                resetEventSuccess = true;
            }
            else if (initSuccessful == false)
            {
                failureMessage = "BT Model init failed";
            }

            testPassed &= resetEventSuccess && initSuccessful;
            testLog.StartTest("Initialization");
            testLog.AddTestResult("Bluetooth Init", resetEventSuccess && initSuccessful, failureMessage);

            if (resetEventSuccess && initSuccessful)
            {
                if (PrintView != null && PrintView is Form)
                {
                    // Waits for ShowDialog to make the window, so the check runs on its thread.
                    while (!((Form)PrintView).IsHandleCreated)
                    {
                        Thread.Sleep(50);
                    }
                    bool passed = DefaultUITest.TestForm((Form)PrintView);
                    testPassed &= passed;
                    testLog.AddTestResult("Printer UI Validation", passed, "Printer UI is missing elements. See log for details.");
                }

                if (BTView == null)
                {
                    // Creates the discovery form here so it can be checked even if the user never
                    // opened discovery. This is the same instance DiscoverDevice later shows, so it
                    // is made on the printer form's thread, where DiscoverDevice runs.
                    if (PrintView is Form)
                        ((Form)PrintView).Invoke(new MethodInvoker(delegate { BTView = new BTDiscovery(); }));
                    else
                        BTView = new BTDiscovery();
                }

                if (BTView is Form)
                {
                    bool passed = DefaultUITest.TestForm((Form)BTView);
                    testPassed &= passed;
                    testLog.AddTestResult("Discovery UI", passed, "Discovery UI is missing elements");
                }
                else
                {
                    testLog.SkippedTest("Discovery UI");
                }
            }

            testLog.EndTest();

            return testPassed;
        }

        private string selectedItem = string.Empty;
        private IEnterPassKeyView enterPassKeyView;
        private IGetUserResponse messageBox;
        private IWaitIndicator waitIndicator;
        private IBluetoothModel model;
        private string passKey;

        #endregion

        #region Bluetooth Discovery View Event Processing

        /// <summary>
        /// Pairs with the device chosen in the view, asking for a passkey again after each
        /// BadPasskey until pairing succeeds, gets another result, or the user cancels. Returns
        /// true only on Successful, and updates PrintView's device and language.
        /// </summary>
        private bool AttemptPairing(ICanRequestPairing view)
        {
            PairingResult result = PairingResult.UnknownError;
            try
            {
                WaitIndicator.ShowWaitIndicator = true;

                result = Model.SelectDevice(view.Device);
                // Don't give up so fast!   Keep asking until they quit or enter a valid value.  
                while (result == PairingResult.BadPasskey)
                {
                    // Hidden while the passkey dialog is open so the indicator does not cover it;
                    // shown again before the next pairing attempt.
                    WaitIndicator.ShowWaitIndicator = false;

                    if (EnterPassKeyView == null)
                    {
                        EnterPassKeyView = new EnterPassKeyForm();
                    }
                    DialogResult response = EnterPassKeyView.ShowDialog();

                    // bring discovery screen to front for processing in case it lost focus
                    view.Show();
                    WaitIndicator.ShowWaitIndicator = true;

                    // Some wishy washy user entered something the printer won't take, just pop this thing down
                    if (response != DialogResult.OK)
                    {
                        // Leaving with result still BadPasskey shows no further message below,
                        // because none of the branches after the loop handle BadPasskey.
                        break;
                    }

                    result = Model.SelectDevice(view.Device, EnterPassKeyView.Passkey);
                    if (result == PairingResult.BadPasskey)
                    {
                        ShowResourceErrorMessage("MessageBox_BadPasskey");
                        // Clears the rejected passkey so the next prompt opens empty.
                        EnterPassKeyView.Passkey = string.Empty;
                    }
                }
            }
            catch (Exception error)
            {
                ShowResourceErrorMessage("PrinterSetupForm_MessageBox_ScanDeviceError");
                DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_ERROR, error.ToString());
            }

            // Results other than Successful, NotFound and UnknownError get no message from here.
            if (result == PairingResult.Successful)
            {
                if (PrintView != null)
                {
                    PrintView.DefaultDevice = Model.DefaultDevice;
                    PrintView.Language = Model.Language;
                }
                ShowResourceMessage("MessageBox_PairingSuccess");
            }
            else if (result == PairingResult.NotFound)
            {
                ShowResourceErrorMessage("MessageBox_FailedPairing");
            }
            else if (result == PairingResult.UnknownError)
            {
                ShowResourceErrorMessage("MessageBox_UnexpectedError");
            }

            WaitIndicator.ShowWaitIndicator = false;
            return (result == PairingResult.Successful);
        }

        private void printView_TestDevice(object sender, EventArgs e)
        {
            try
            {
                Model.TestDevice();
            }
            catch
            {
                // This instance shouldn't be fatal, so we don't blow the Thread up (ie rethrow exception)
                ShowResourceErrorMessage("PrinterSetupForm_MessageBox_TestDeviceError");
            }
        }

        private void printView_ViewClosing(object sender, CancelEventArgs e)
        {
            // Dispose, called from another thread, may have cleared Model before the view closes.
            IBluetoothModel closingModel = Model;
            if (closingModel != null)
            {
                closingModel.Close();
            }
        }

        /// <summary>
        /// Shows the discovery form modally and connects its search and pairing requests only for
        /// as long as it is open. Exceptions are ignored because the form may close while a search
        /// is running.
        /// </summary>
        private void DiscoverDevice(object sender, EventArgs e)
        {
            try
            {
                if (BTView == null)
                {
                    BTView = new BTDiscovery();
                }
                BTView.SearchDevices += new EventHandler(btView_SearchDevices);
                BTView.RequestedPairing += new RequestPairing(AttemptPairing);

                // Show Discovery - Blocking
                BTView.ShowDialog();

                BTView.SearchDevices -= new EventHandler(btView_SearchDevices);
                BTView.RequestedPairing -= new RequestPairing(AttemptPairing);

                // Ensure that this object has been restore back to readable state
                BTView.AllowUserAction();
            }
            catch
            {
                // Currently ignored, as user may have closed the view while we were active - so not a fatal condition
            }
        }

        /// <summary>
        /// Searching runs on a background thread so the modal discovery form stays responsive. Each
        /// click starts a new thread; the buttons are disabled first, which prevents overlapping
        /// searches.
        /// </summary>
        private void btView_SearchDevices(object sender, EventArgs e)
        {
            Thread searchThread = new Thread(new ThreadStart(DiscoveryThread));
            searchThread.IsBackground = true;
            searchThread.Name = "BT Discovery";
            searchThread.Start();
        }

        /// <summary>
        /// Runs on the search thread. The BTView calls marshal themselves to the form's thread.
        /// Buttons are re-enabled after both success and failure.
        /// </summary>
        private void DiscoveryThread()
        {
            try
            {
                BTView.PreventUserAction();

                // Clear old discovered list and do fresh search
                Model.RemoveAllDevices();
                Model.SearchDevices();

                // The list is read from the model after a fresh search, so devices from earlier
                // searches do not appear.
                BTView.Devices = model.GetDevices();

                // Inform the discovery that list is ready to be displayed
                BTView.UpdateDeviceList();
            }
            catch (ThreadAbortException)
            {
                // Thread abortions are part of normal operation and log them just takes up space
            }
            catch
            {
                // If the form has been disposed and cleared, there is no screen to report the
                // error on.
                if (BTView != null)
                {
                    ShowResourceErrorMessage("BTDiscoveryForm_MessageBox_SearchDeviceError");
                }
            }

            // Re-enable components 
            if (BTView != null)
            {
                BTView.AllowUserAction();
            }
        }

        #endregion

        public string Name
        {
            get { return componentName; }
        }

        public BluetoothController()
        {
            // Sets the component name used to look up resource strings and images. This runs
            // before any form is built, because the forms read resources in their constructors.
            ResourceHelper.ComponentName = componentName;
        }

        #region IDisposable Members

        /// <summary>
        /// Errors from the model are shown only while the setup screen exists; with no screen, or a
        /// null value, they are dropped.
        /// </summary>
        void model_Error(object value)
        {
            // This error means that the UI is around - it can't be fatal to our app if user dismisses 
            //   this by closing UI
            if (PrintView != null && value != null)
            {
                ShowErrorMessage(value.ToString());
            }
        }

        private void ShowResourceMessage(string resourceName)
        {
            PopUpMessage.Show(ResourceHelper.GetResourceString(resourceName));
        }

        private void ShowResourceErrorMessage(string resourceName)
        {
            ShowErrorMessage(ResourceHelper.GetResourceString(resourceName));
        }

        /// <summary>
        /// All error pop-ups go through this method and are skipped during a self-test, so no modal
        /// box can stall the test threads.
        /// </summary>
        private void ShowErrorMessage(string errorMessage)
        {
            if (!TestRunning)
            {
                PopUpMessage.Show(errorMessage, ResourceHelper.GetResourceString("PrinterSetupForm_MessageBox_Error"));
            }
        }

        /// <summary>
        /// Disposes the views and the model and clears them, so a later Start would create new
        /// defaults.
        /// </summary>
        public void Dispose()
        {
            if (PrintView != null)
            {
                PrintView.Dispose();
                PrintView = null;
            }

            if (BTView != null)
            {
                BTView.Dispose();
                BTView = null;
            }

            if (Model != null)
            {
                Model.Dispose();
                Model = null;
            }
        }

        #endregion
    }
}
