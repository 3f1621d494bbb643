/*
 * Runs accelerometer-driven demos and a self-test for them. Every accelerometer reading, whether
 * it comes from the high-speed model, the normal model or a Fake_Model fed from a script, goes
 * through Model_NewReading. Model_NewReading drives the pedometer, motion and orientation
 * behaviour of whichever view is stored in currentView. AddHandlers and RemoveHandlers wire a view
 * to the right model and services and must be called in pairs; the running flag decides whether
 * real or fake models get wired. Start either opens a named demo or shows the selection screen,
 * and RunTest runs the whole test suite once per process and reports through TestComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Intermec.Components;
using Intermec.Components.Test;
using Microsoft.WindowsMobile.Samples.Location;
using FeaturesDemoComponents;
using GPSSystem = FeaturesDemoComponents.GPSSystem;
using SensorComponent.AntiTheft;
using SensorComponent.Inactivity;
using SensorComponent.Pedometer;
using SensorComponent.QuickScan;
using SensorComponent.ScanGesture;
using SensorComponent.ScreenBlanking;

namespace SensorComponent
{
	public class Controller : IComponent, ITest
	{
		/// <summary>
		/// Bit flags that PauseModels returns and RestoreModels reads back; they must stay distinct
		/// powers of two so both can be set together.
		/// </summary>
		private const int highSpeedEnabled = 1;
		private const int normalModelEnabled = 2;
		/// <summary>
		/// Base motion tolerance. AddHandlers gives it to each motion-aware view, RunDemo resets
		/// motionTolerance to it, and test sensitivities are added on top of it.
		/// </summary>
		private const double defaultMotionTolerance = .05; // (in Gs)

		/// <summary>
		/// Set by ShowSelectionScreen just before the selection dialog opens modally.
		/// </summary>
		private AutoResetEvent uiReady = new AutoResetEvent(false);

		private bool showBackButton = true;

		/// <summary>
		/// Static, so the guard holds across every Controller instance in the process.
		/// </summary>
		private static bool hasRun = false;

		/// <summary>
		/// Magnitude (in Gs) at or below which a reading is not used for orientation; the gesture
		/// test also uses it as a Y value in its scripted data.
		/// </summary>
		private const double fallingThreshold = .7d;

		/// <summary>
		/// Runs the test groups in a fixed order: gestures, pedometer, motion, orientation, the two
		/// hardware models, then the forms. Each group's result is ANDed into testResult, and a
		/// failed group appends a line to outString. The log is then saved and TestComplete is
		/// raised with the overall result and text.
		/// </summary>
		public object RunTest(params object[] testParameters)
		{
			// Do not allow DemoReel to run twice.
			if (hasRun)
			{
				DebugLog.Write("Sensor RunTest() has already run. Skipping.");
				return null;
			}
			// Set before any test runs, so a second call is skipped even if this run throws.
			hasRun = true;

			// TestRunning reads this flag, and it makes AddHandlers and RemoveHandlers wire
			// fakeModel instead of the hardware models.
			running = true;
			testLog = TestLogFactory.CreateTestLog();
			bool testResult = true;
			bool groupResult = false;
			string outString = string.Empty;

			//Gestures {
			testLog.StartTest("Gestures Algorithm");

			groupResult = TestGestures();
			testResult &= groupResult;

			testLog.EndTest();
			if (!groupResult)
			{
				outString += "Gestures algoritm failed\r\n";
			}
			//} Gestures

			//Pedometer {
			testLog.StartTest("Pedometer Algorithm");

			groupResult = TestPedometer();
			testResult &= groupResult;

			testLog.EndTest();
			if (!groupResult)
			{
				outString += "Pedometer algoritm failed\r\n";
			}
			//} End Pedometer

			// Motion Aware
			testLog.StartTest("Motion Detection Algorithm");

			groupResult = TestMotionAwareness();
			testResult &= groupResult;

			testLog.EndTest();
			if (!groupResult)
			{
				outString += "Motion detection failed\r\n";
			}

			// Orientation Aware
			testLog.StartTest("Orientation Algorithm");

			groupResult = TestOrientationAwareness();
			testResult &= groupResult;

			testLog.EndTest();
			if (!groupResult)
			{
				outString += "Motion detection failed\r\n";
			}

			// IDL {
			try
			{
				testLog.StartTest("Testing IDL sensor");

				// The normal model is expected to exceed 1 reading per second.
				if (IDL_Model.Available)
				{
					PrepNormalModel();
					groupResult = TestModel(normalModel, 1);
				}
				else
				{
					testLog.SkippedTest("IDL model is not supported. Skipping tests");
				}
			}
			catch (Exception e)
			{
				testLog.AddTestResult("Creating IDL interface", false, e.ToString());
				groupResult = false;
			}

			testResult &= groupResult;
			if (!groupResult)
			{
				outString += "IDL sensor did not pass\r\n";
			}

			testLog.EndTest();
			// End IDL }

			// ISL {
			try
			{
				testLog.StartTest("Testing ISL interface");

				// The high-speed model must exceed 30 readings per second; for example, 80
				// readings in 2.5 s gives 32 Hz and passes.
				if (ISL_Model.Available)
				{
					PrepHighSpeedModel();
					groupResult = TestModel(highSpeedModel, 30);
				}
				else
				{
					testLog.SkippedTest("ISL model is not supported. Skipping tests");
				}
			}
			catch (Exception e)
			{
				testLog.AddTestResult("Creating IDL interface", false, e.ToString());
				groupResult = false;
			}

			testResult &= groupResult;
			if (!groupResult)
			{
				outString += "ISL did not pass\r\n";
			}

			testLog.EndTest();
			// End ISL }

			// UI Tests {
			testLog.StartTest("On screen elements");
			// Starts true so that the failure of any single form clears it through the chain of &=
			// below.
			groupResult = true;
			groupResult &= TestForm(typeof(AntiTheftForm));
			groupResult &= TestForm(typeof(AntiTheftInstructionsForm));
			groupResult &= TestForm(typeof(InactivityAlertForm));
			groupResult &= TestForm(typeof(InactivityInstructionsForm));
			groupResult &= TestForm(typeof(PedometerForm));
			groupResult &= TestForm(typeof(PedometerInstructionsForm));
			groupResult &= TestForm(typeof(QuickScanForm));
			groupResult &= TestForm(typeof(ScanGestureForm));
			groupResult &= TestForm(typeof(ScanGestureInstructions));
			groupResult &= TestForm(typeof(ScreenBlankingForm));
			groupResult &= TestForm(typeof(SelectionForm));
			testLog.EndTest();
			if (!groupResult)
			{
				outString += "One or more screens are missing elements\r\n";
			}
			// End UI Tests}

			testLog.Save("Sensor Test.xml");
			
			// The event is raised only if a subscriber exists; the overall result is still saved
			// to the log file either way.
			if (TestComplete != null)
			{
				TestComplete(this, testResult, outString);
			}
			running = false;
			return null;
		}

		/// <summary>
		/// Fires when the Test has completed.
		/// </summary>
		public event TestResult TestComplete;

		public bool TestRunning
		{
			get { return running; }
		}

		/// <summary>
		/// Checks one hardware model in three timed stages and takes about 12.5 s, because it
		/// blocks the calling thread with Thread.Sleep. Each stage logs its own result, and the
		/// method returns true only if all three pass. A null model returns false without logging
		/// anything.
		/// </summary>
		private bool TestModel(IModel model, int expected_Hz)
		{
			bool testReturn = true;
			bool testResult = false;

			if (model != null)
			{
				// Initial range check. All three readings should never exceed 3G's individually.
				testResult = (Math.Abs(model.G_Force_X) < 3d &&
					Math.Abs(model.G_Force_Y) < 3d &&
					Math.Abs(model.G_Force_Z) < 3d);
				testReturn &= testResult;
				testLog.AddTestResult("Current Values", testResult, "Outside of expected range");

				//Get frequency. Count the number of readings over a period of 2.5 secondp
				double readCount = 0d;
				// Enabled before subscribing, so the count stage can receive readings right away.
				model.Enabled = true;
				AccelerometerReading countReads = delegate(double X, double Y, double Z)
				{
					readCount++;
				};
				model.NewReading += countReads;

				int startTick = Environment.TickCount;
				Thread.Sleep(2500);
				int endTick = Environment.TickCount;
				model.NewReading -= countReads;
				// Rate is readings divided by measured elapsed seconds (ticks are milliseconds).
				// Measured ticks are used instead of the nominal 2500 ms, so a late wake-up does
				// not inflate the rate.
				double hz = readCount / ((endTick - startTick) / 1000d);

				// Strictly greater, so a model that delivers exactly expected_Hz fails.
				testResult = (hz > expected_Hz);
				testReturn &= testResult;
				testLog.AddTestResult(
					String.Format("Read Rate expected over {0} read(s) per second - Sampled at {1:0.0}", expected_Hz, hz),
					testResult,
					"Sensor did not produce data above the minimum rate");

				// Sensor Noise.
				// Get readings while sitting still. Use the spread of each set of readings (Max - Min) as
				// an indicator for noise. Over 10 seconds the spread of readings should not exceed .5G.
				double xLow = model.G_Force_X;
				// Min and max start at the model's current values, so the spread also covers the
				// reading taken before the noise window opens.
				double xHigh = model.G_Force_X;
				double yLow = model.G_Force_Y;
				double yHigh = model.G_Force_Y;
				double zLow = model.G_Force_Z;
				double zHigh = model.G_Force_Z;

				AccelerometerReading limitAssessment =
					delegate(double X, double Y, double Z)
					{
						xLow = Math.Min(xLow, X);
						xHigh = Math.Max(xHigh, X);

						yLow = Math.Min(yLow, Y);
						yHigh = Math.Max(yHigh, Y);

						zLow = Math.Min(zLow, Z);
						zHigh = Math.Max(zHigh, Z);
					};

				model.NewReading += limitAssessment;
				startTick = Environment.TickCount;
				Thread.Sleep(10000);
				endTick = Environment.TickCount;
				model.NewReading -= limitAssessment;

				// Each axis is checked on its own. For example, X readings from 0.98 to 1.31 give
				// a spread of 0.33 and pass, while 0.9 to 1.45 gives 0.55 and fails.
				testResult = ((xHigh - xLow) < .5 &&
					(yHigh - yLow) < .5 &&
					(zHigh - zLow) < .5);
				testReturn &= testResult;
				testLog.AddTestResult(
					"Accelerometer noise",
					testResult,
					"Readings varied too much. Was device sitting still?");

				return testReturn;
			}


			return false;
		}

		/// <summary>
		/// Loads the given form and processes to see if it has any missing elements.
		/// </summary>
		/// <param name="formType">The type of the form to test.</param>
		/// <returns>bool indicating success</returns>
		private bool TestForm(Type formType)
		{
			// Creates the form through its parameterless constructor, shows it, and hands it to
			// DefaultUITest.TestForm. Any exception, including a missing constructor or a failed
			// cast to Form, is logged as a failure with the exception text as the reason.
			bool testCaseInfo = true;
			string why = string.Empty;
			try
			{
				Form form = (Form)Activator.CreateInstance(formType);
				// On the desktop the menu bar takes its height from the client area, so a form
				// made for the device's screen would scroll a control into view when shown; under
				// Mono such a scroll from this thread blocks while another thread runs a message
				// loop. The checks below do not depend on scrolling.
				form.AutoScroll = false;
				form.Show();
				testCaseInfo = DefaultUITest.TestForm(form);
				why = "UI is missing elements";
				form.Close();
				form.Dispose();
			}
			catch (Exception e)
			{
				testCaseInfo = false;
				why = e.ToString();
			}
			testLog.AddTestResult(formType.ToString(), testCaseInfo, why);
			return testCaseInfo;
		}

		/// <summary>
		/// Runs four scripted motion cases against one MotionAwareTestView and expects a reaction
		/// in the even cases but not the odd ones. Each case swaps in a new fakeModel or restarts
		/// the current one before the helper wires it up, so the helper always reads the script
		/// that was just set.
		/// </summary>
		private bool TestMotionAwareness()
		{
			bool testReturn = true;		// All tests
			bool testResult = false;	// Each test

			AutoResetEvent motionEvent = new AutoResetEvent(false);
			MotionAwareTestView testView = new MotionAwareTestView();
			testView.Sensitivity = .1;
			Action whenReacted =
				delegate
				{
					motionEvent.Set();
				};
			testView.Reacted += whenReacted;

			// Clear out last reading.
			lastReading = null;

			// Check small change below threshold
			fakeModel = new Fake_Model(
				1d, 0d, 0d, 0d,
				1d, 0d, 0d, 1000d,
				.99d, .01d, 0d, 1d,
				1d, 0d, 0d, 1000d);
			// The extra sensitivity here is 0, so the tolerance is 0.05 plus 0.
			testResult = !TestMotionAwareness(testView, motionEvent, 2000, 0d);
			testReturn &= testResult;
			testLog.AddTestResult(
				"Under threshold High sensitivity Motion detection",
				testResult,
				"Motion below threshold was detected");

			// Check small change above threshold
			fakeModel = new Fake_Model(
				1d, 0d, 0d, 0d,
				1d, 0d, 0d, 1000d,
				.94d, .06d, 0d, 1d,
				1d, 0d, 0d, 1000d);
			testResult = TestMotionAwareness(testView, motionEvent, 2000, 0d);
			testReturn &= testResult;
			testLog.AddTestResult(
				"Over threshold High sensitivity Motion detection",
				testResult,
				"Motion above threshold was not detected");

			// Check medium change below threshold
			fakeModel.Restart();
			// Replays the previous script with a tolerance of 0.05 plus 0.5, that is 0.55, so the
			// same change must now go undetected.
			testResult = !TestMotionAwareness(testView, motionEvent, 2000, .5d);
			testReturn &= testResult;
			testLog.AddTestResult(
				"Under threshold Low sensitivity Motion detection",
				testResult,
				"Motion below threshold was detected");

			// Check large change
			fakeModel = new Fake_Model(
				1d, 0d, 0d, 0d,
				1d, 0d, 0d, 500d,
				0d, 1d, 0d, 10d,
				-1d, 0d, 0d, 1000d);
			testResult = TestMotionAwareness(testView, motionEvent, 2000, .5d);
			testReturn &= testResult;
			testLog.AddTestResult(
				"Over threshold Low sensitivity Motion detection",
				testResult,
				"Motion well above threshold was not detected");

			// The last fakeModel is released here, because the helper only unwires it.
			if (fakeModel != null)
			{
				fakeModel.Enabled = false;
				fakeModel.Dispose();
				fakeModel = null;
			}

			testView.Reacted -= whenReacted;
			testView.Dispose();

			return testReturn;
		}

		/// <summary>
		/// Makes one view current, wires it to fakeModel, and waits up to delay milliseconds for
		/// the view's reaction event. It returns true if the event fired. A negative sensitivity
		/// leaves the view's Sensitivity at the default that AddHandlers assigns.
		/// </summary>
		private bool TestMotionAwareness(
			IMotionAwareView view,
			AutoResetEvent eventToWatchFor,
			int delay,
			double sensitivity)
		{
			currentView = view;

			// Clears any signal left over from an earlier case, so only reactions to this case
			// count.
			eventToWatchFor.Reset();
			AddHandlers(view, false);
			if (sensitivity >= 0)
			{
				// Assigning Sensitivity only changes the tolerance used by Model_NewReading if the
				// view raises SensitivityChanged, which MainScreen_SensitivityChanged copies into
				// motionTolerance.
				view.Sensitivity = defaultMotionTolerance + sensitivity;
			}

			bool result = eventToWatchFor.WaitOne(delay, false);
			RemoveHandlers(view, false);
			// Cleared after unwiring so that later readings no longer drive this view.
			currentView = null;

			return result;
		}

		/// <summary>
		/// Tests the ability of the sensor to correctly identify the orientation of the device.
		/// </summary>
		/// <returns>bool indicating success/failure</returns>
		private bool TestOrientationAwareness()
		{
			// Steps through Holster, Pocket, Level and Dock in the same order as the scripted
			// poses in the fake data. For each mode it clears IsInDesiredMode and waits up to 2 s
			// for the view to report that it entered the mode.
			bool testReturn = true;
			bool testResult = false;
			string why = "Did not enter desired mode in time requirement";

			AutoResetEvent enteredRightMode = new AutoResetEvent(false);
			OrientationAwareTestView testView = new OrientationAwareTestView();
			Action whenEnteredRightMode =
				delegate
				{
					enteredRightMode.Set();
				};
			testView.EnteredDesiredMode += whenEnteredRightMode;

			// The all-zero readings between poses have magnitude 0. That is below
			// fallingThreshold, so Model_NewReading skips orientation processing for them.
			fakeModel = new Fake_Model(
				0, 0, 0, 0,
				-.9, .1, 0, 100,
				-.9, .1, 0, 100,	
				-.9, .1, 0, 100,
				-.9, .1, 0, 100,
				-.9, .1, 0, 100, //Holster
				.9, .1, 0, 100,
				.9, .1, 0, 100,
				.9, .1, 0, 100,
				.9, .1, 0, 100,
				.9, .1, 0, 100, //Pocket
				0, 0, 0, 100,
				0, .1, -.9, 100,
				0, .1, -.9, 100,
				0, .1, -.9, 100,
				0, .1, -.9, 100,
				0, .1, -.9, 100, //Level
				0, 0, 0, 100,
				.89, .2, 0, 100,
				.89, .2, 0, 100,
				.89, .2, 0, 100,
				.89, .2, 0, 100,
				.89, .2, 0, 100, //Dock
				0, 0, 0, 500);

			// Handlers are wired before currentView is set; readings that arrive in between reach
			// no view-specific logic.
			AddHandlers(testView, false);
			currentView = testView;
			testView.DesiredMode = OrientationMode.Holster;
			// Resetting the flag first means the next transition to true, made by
			// ProcessOrientation, is the one that counts for this mode.
			testView.IsInDesiredMode = false;
			testResult = enteredRightMode.WaitOne(2000, false);
			testReturn &= testResult;
			testLog.AddTestResult("Holster", testResult, why);

			testView.DesiredMode = OrientationMode.Pocket;
			testView.IsInDesiredMode = false;
			testResult = enteredRightMode.WaitOne(2000, false);
			testReturn &= testResult;
			testLog.AddTestResult("Pocket", testResult, why);

			testView.DesiredMode = OrientationMode.Level;
			testView.IsInDesiredMode = false;
			testResult = enteredRightMode.WaitOne(2000, false);
			testReturn &= testResult;
			testLog.AddTestResult("Level", testResult, why);

			testView.DesiredMode = OrientationMode.Dock;
			testView.IsInDesiredMode = false;
			testResult = enteredRightMode.WaitOne(2000, false);
			testReturn &= testResult;
			testLog.AddTestResult("Dock", testResult, why);

			RemoveHandlers(testView, false);
			testView.EnteredDesiredMode -= whenEnteredRightMode;
			testView.Dispose();

			if (fakeModel != null)
			{
				fakeModel.Enabled = false;
				fakeModel.Dispose();
				fakeModel = null;
			}
			return testReturn;
		}

		/// <summary>
		/// Tests the Pedometer algorithm based on a fake model proxy.
		/// </summary>
		/// <returns>True if all tests succeded</returns>
		private bool TestPedometer()
		{
			// Checks that no steps are counted before calibration, that a step is counted within
			// two step lengths after Calibrate, and that a run of about one step per
			// stepLengthTime is counted to within one.
			bool testResult = false;
			bool testReturn = true;

			int stepLengthTime = 1000;
			PedometerTestView testView = new PedometerTestView();

			AutoResetEvent stepHappened = new AutoResetEvent(false);

			Action whenStepHappens =
				delegate
				{
					stepHappened.Set();
				};
			testView.StepCountChanged += whenStepHappens;

			// Test that it doesn't recieve steps when not calibrated.
			fakeModel = new Fake_Model(
				1.2, 0, 0, 111,
				1, 0, 0, 111,
				.9, 0, 0, 111,
				.8, 0, 0, 111,
				.7, 0, 0, 111,
				.6, 0, 0, 111,
				.7, 0, 0, 111,
				.9, 0, 0, 111,
				1, 0, 0, 112);

			// The script loops, so readings keep arriving for the whole of the long waits below.
			fakeModel.Loop = true;
			AddHandlers(testView, false);
			currentView = testView;

			// A timeout is the pass condition: any StepCountChanged within 5 s fails the check.
			testResult = !stepHappened.WaitOne(stepLengthTime * 5, false);
			testReturn &= testResult;
			testLog.AddTestResult(
				"Uncalibrated Step Test",
				testResult,
				"Counted steps without calibrating");

			// Now Calibrate.
			testView.StepCount = 0;
			testView.Calibrate();

			testResult = stepHappened.WaitOne(2 * stepLengthTime, false);
			testReturn &= testResult;
			testLog.AddTestResult(
				"Calibrated Step Test",
				testResult,
				"Didn't count steps after calibrating");

			// Test that a run of steps is counted.
			// Due to some timing issues we'll allow for a small variance.
			int sixSteps = 10;
			testView.StepCount = 0;
			Thread.Sleep(stepLengthTime * sixSteps);
			// Passes when the count is 9, 10 or 11, because the absolute difference must be below
			// 2.
			testResult = (Math.Abs(sixSteps - testView.StepCount) < 2);
			testReturn &= testResult;
			testLog.AddTestResult(
				"Count some steps",
				testResult,
				"Didn't count the number of expected steps");

			// Reset Everything.
			RemoveHandlers(testView, false);
			testView.StepCountChanged -= whenStepHappens;
			testView.Dispose();

			if (fakeModel != null)
			{
				fakeModel.Enabled = false;
				fakeModel.Dispose();
				fakeModel = null;
			}

			return testReturn;
		}

		/// <summary>
		/// Tests the Gestures algorithm based on a fake model proxy.
		/// </summary>
		/// <returns>True if all tests succeded</returns>
		private bool TestGestures()
		{
			// Checks that a looping nonsense script raises none of the scanner, accept or reject
			// signals, and that a looping gesture script raises all three, each within 500 ms of
			// the previous wait.
			bool testResult = false;
			bool testReturn = true;

			ScanGestureTestView testView = new ScanGestureTestView();
			AutoResetEvent activated = new AutoResetEvent(false);
			AutoResetEvent accepted = new AutoResetEvent(false);
			AutoResetEvent rejected = new AutoResetEvent(false);
			testView.ScannerActivated +=
				delegate
				{
					activated.Set();
				};
			testView.BarcodeAccepted +=
				delegate
				{
					accepted.Set();
				};
			testView.BarcodeRejected +=
				delegate
				{
					rejected.Set();
				};

			Fake_Model iWantToScanModel = new Fake_Model(
				0, 0, 0, 0,
				1, 0, 0, 10,
				-1, 0, 0, 10,
				0, 1, 0, 10,
				0, 0, 1, 10);
			iWantToScanModel.Loop = true;

			Fake_Model scannedGestureModel = new Fake_Model(
				0, 0, -1, 0,
				-.5, 0, -.7, 50,
				0, 0, -1, 50,
				0, -.7, -.7, 50,
				0, 0, -1, 50,
				0, fallingThreshold, -.7, 50,
				0, 0, -1, 50);
			scannedGestureModel.Loop = true;

			// The gesture interpreter takes fakeModel when AddHandlers runs, so switching scripts
			// needs the RemoveHandlers and AddHandlers pair further down.
			fakeModel = iWantToScanModel;

			AddHandlers(testView, false);
			currentView = testView;

			testResult = !activated.WaitOne(500, false);
			testReturn &= testResult;
			testLog.AddTestResult(
				"Nonsense gestures shouldn't trigger scanner",
				testResult,
				"Scanner triggered");

			testResult = !accepted.WaitOne(500, false);
			testReturn &= testResult;
			testLog.AddTestResult(
				"Nonsense gestures shouldn't accept barcodes",
				testResult,
				"Barcode accepted");

			testResult = !rejected.WaitOne(500, false);
			testReturn &= testResult;
			testLog.AddTestResult(
				"Nonsense gestures shouldn't reject barcodes",
				testResult,
				"Barcode rejected");
			// Disposes the interpreter and stops fakeModel before the script is swapped.
			RemoveHandlers(testView, false);

			fakeModel = scannedGestureModel;
			AddHandlers(testView, false);

			testResult = activated.WaitOne(500, false);
			testReturn &= testResult;
			testLog.AddTestResult(
				"Gesture should trigger scanner",
				testResult,
				"Scanner not triggered");

			testResult = accepted.WaitOne(500, false);
			testReturn &= testResult;
			testLog.AddTestResult(
				"Gesture should accept barcodes",
				testResult,
				"Barcode not accepted");

			testResult = rejected.WaitOne(500, false);
			testReturn &= testResult;
			testLog.AddTestResult(
				"Gesture should reject barcodes",
				testResult,
				"Barcode not rejected");
			RemoveHandlers(testView, false);
			// fakeModel still refers to scannedGestureModel after this and is not cleared here.
			iWantToScanModel.Dispose();
			scannedGestureModel.Dispose();
			testView.Dispose();
			return testReturn;
		}

		/// <summary>
		/// Allows the user to display the back button when this component is leveraged by the shell.
		/// </summary>
		public bool ShowBackButtonOnSelectionScreen
		{
			get
			{
				return showBackButton;
			}
			set
			{
				showBackButton = value;
			}
		}

		#region Implementation of IModalComponentAsync
		/// <summary>
		/// The display name of the component.
		/// </summary>
		public virtual string Name
		{
			get
			{
				return "Sensor";
			}
		}

		/// <summary>
		/// Gets the Demo Selection UI's resource string namespace that contains its image resources.
		/// </summary>
		/// <value>The resource namespace which is always Sensor.</value>
		public string ResourceRoot
		{
			get
			{
				return "Sensor";
			}
		}

		/// <summary>
		/// Executes the component's workload.
		/// </summary>
		/// <param name="parameters">Names or dependencies needed by the component.</param>
		/// <returns>null.</returns>
		/// <remarks>Because this component uses a Window Form Class, the return value
		/// (if any) must be set by the user of the class by setting the public
		/// ReturnValue property of the object.
		/// </remarks>
		public virtual object Start(params object[] parameters)
		{
			// Loads the demo table, caches whether an About component exists, and keeps the
			// background form shown while a demo or the selection screen runs modally. The method
			// blocks until that UI closes and always returns null.
			bool demoSupplied = false;
			LoadDemoDictionary();

			if (aboutAvailable == null)
			{
				// aboutAvailable is static and nullable, so the lookup runs only once per process.
				aboutAvailable = ReflectionHelper.ComponentExists("About");
			}

			if (background == null)
			{
				background = new PreventDrawForm();
			}

			background.Show();

			// A direct launch needs a string first parameter that names a loaded demo. Anything
			// else, including null or no parameters, falls back to the selection screen.
			if (parameters != null && parameters.Length > 0 &&
				parameters[0] is string &&
				demos.ContainsKey((string)parameters[0]))
			{
				demoSupplied = true;
				RunDemo((string)parameters[0]);
			}
			if (!demoSupplied)
			{
				ShowSelectionScreen();
			}

			background.Hide();
			return null;
		}

		/// <summary>
		/// Reports if the component is supported on the device.
		/// </summary>
		/// <returns>True if the component is supported.</returns>
		public virtual bool Supported
		{
			get
			{
				// A component counts as supported if either accelerometer model reports that it is
				// available.
				return ISL_Model.Available || IDL_Model.Available;
			}
		}

		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		public void Dispose()
		{
			// Disposes the screens stored on each static DemoInfo. The demos table itself is
			// static and keeps its entries for later use.
			foreach (string demo in demos.Keys)
			{
				if (demos[demo].InstructionsScreen != null)
				{
					demos[demo].InstructionsScreen.Dispose();
				}

				if (demos[demo].MainScreen != null)
				{
					demos[demo].MainScreen.Dispose();
				}
			}

			if (displayControl != null)
			{
				displayControl.Dispose();
				displayControl = null;
			}

			if (highSpeedModel != null)
			{
				highSpeedModel.Dispose();
				highSpeedModel = null;
			}

			if (normalModel != null)
			{
				normalModel.Dispose();
				normalModel = null;
			}
		}
		#endregion Implementation of IModalComponentAsync

		#region Private Members
		/// <summary>
		/// Static and filled once by LoadDemoDictionary, so every instance shares the same demo
		/// entries.
		/// </summary>
		private static Dictionary<string, DemoInfo> demos = new Dictionary<string, DemoInfo>();
		private static bool? aboutAvailable = null;

		/// <summary>
		/// Previous reading's magnitude, used by the pedometer crossing check; it starts at 1 G.
		/// </summary>
		private double lastTotalG = 1d;
		private Fake_Model fakeModel = null;

		private IModel highSpeedModel = null;
		private IModel normalModel = null;

		private bool running = false;

		private ITestLog testLog;

		/// <summary>
		/// The view that Model_NewReading and the event handlers act on; null means readings only
		/// update the last-reading state.
		/// </summary>
		private IDisposableView currentView = null;
		/// <summary>
		/// Instructions screen of the running demo, kept so MainScreen_RequestInstructions can show
		/// it again.
		/// </summary>
		private IDisposableView instructionsView = null;
		private IBackground background = null;
		private ISelectionView selectionView = null;

		// Used to keep track of changes.
		// This is used throughout the app.
		private Orientation lastReading = null;

		// Used for the currently running demo.
		private static readonly Orientation holster = new Orientation(-1, 0, 0);
		/// <summary>
		/// Reference poses in Gs for each orientation mode, matched using orientationTolerance.
		/// </summary>
		private static readonly Orientation pocket = new Orientation(1, 0, 0);
		private static readonly Orientation level = new Orientation(0, 0, -1);
		private static readonly Orientation dock = new Orientation(.9d, 0, -.1d);
		/// <summary>
		/// Static and replaced by View_DesiredModeChanged with the current reading whenever Custom
		/// mode is chosen.
		/// </summary>
		private static Orientation custom = new Orientation(0, 1, 0);
		private double orientationTolerance = .30;

		// Because ScanGesture is such a complex gesture some Orientation processing has to occur
		// higher up. Otherwise we would just pass the readings down to the interpreter.
		// This buffer tracks well over 500ms of readings saving time ticks to see if there's a match.
		// if we've seen the right orientation for the last x milliseconds then we know we're in the right orientation.
		// If there is NO match during an entire cycle then we know the gesture should be canceled.
		private List<orientationBufferItem> orientationBuffer = new List<orientationBufferItem>();
		/// <summary>
		/// One orientation check result with the tick at which it was made. ProcessOrientation
		/// keeps at most five of these, none older than 1000 ms.
		/// </summary>
		private struct orientationBufferItem
		{
			public bool Match;
			public int Tick;
		}
		/// <summary>
		/// Motion threshold used by Model_NewReading and ProcessOrientation. RunDemo resets it, and
		/// views change it through SensitivityChanged.
		/// </summary>
		private double motionTolerance = 0.3;
		private ScanGestureInterpreter gestureInterpreter = null;
		private IBlankScreen displayControl = null;

		/// <summary>
		/// Holds the last 20 magnitude samples; View_RequestCalibrate only acts once all 20 are
		/// present.
		/// </summary>
		private DataPoints totalQueue = new DataPoints() { QueueSize = 20 };

		/// <summary>
		/// Fills the demo table only while it is empty, so repeated Start calls do not add
		/// duplicate keys. Demos that use the high-speed model are added only when ISL_Model is
		/// available, and the two without instructions only when IDL_Model is available.
		/// </summary>
		private void LoadDemoDictionary()
		{
			if (demos.Count == 0)
			{
				if (ISL_Model.Available)
				{
					DemoInfo pedometer = new DemoInfo
					{
						Name = "Pedometer",
						MainScreenType = typeof(PedometerForm),
						InstructionsScreenType = typeof(PedometerInstructionsForm),
						NeedHighSpeedModel = true
					};
					demos.Add(pedometer.Name, pedometer);

					DemoInfo inactivity = new DemoInfo
					{
						Name = "Inactivity",
						MainScreenType = typeof(InactivityAlertForm),
						InstructionsScreenType = typeof(InactivityInstructionsForm),
						NeedHighSpeedModel = true
					};
					demos.Add(inactivity.Name, inactivity);

					DemoInfo antiTheft = new DemoInfo
					{
						Name = "Anti-Theft",
						MainScreenType = typeof(AntiTheftForm),
						InstructionsScreenType = typeof(AntiTheftInstructionsForm),
						NeedHighSpeedModel = true
					};
					demos.Add(antiTheft.Name, antiTheft);

					DemoInfo scanGesture = new DemoInfo
					{
						Name = "Scan Gesture",
						MainScreenType = typeof(ScanGestureForm),
						InstructionsScreenType = typeof(ScanGestureInstructions),
						NeedHighSpeedModel = true
					};
					demos.Add(scanGesture.Name, scanGesture);
				}

				if (IDL_Model.Available)
				{
					// Adding any normal speed demos here.
					DemoInfo quickScan = new DemoInfo
					{
						Name = "Quick Scan",
						MainScreenType = typeof(QuickScanForm),
						InstructionsScreenType = null,
						NeedHighSpeedModel = false
					};
					demos.Add(quickScan.Name, quickScan);

					DemoInfo screenBlank = new DemoInfo
					{
						Name = "Screen Blanking",
						MainScreenType = typeof(ScreenBlankingForm),
						InstructionsScreenType = null,
						NeedHighSpeedModel = false
					};
					demos.Add(screenBlank.Name, screenBlank);
				}
			}
		}
		/// <summary>
		/// Instantiates the HighSpeedModel
		/// </summary>
		private void PrepHighSpeedModel()
		{
			// Creates the model on first use only, so later calls reuse the same instance until
			// Dispose releases it.
			if (highSpeedModel == null)
			{
				highSpeedModel = new ISL_Model();
			}
		}

		/// <summary>
		/// Instantiates the NormalSpeedModel
		/// </summary>
		private void PrepNormalModel()
		{
			if (normalModel == null)
			{
				normalModel = new IDL_Model();
			}
		}

		/// <summary>
		/// Stops all readings from the sensor when necessary.
		/// </summary>
		/// <returns>An integer that represents which models are currently being used.</returns>
		private int PauseModels()
		{
			// Disables whichever models are enabled and records them in a mask. For example, with
			// both enabled it returns 1 | 2 = 3, and RestoreModels(3) re-enables both.
			int modelState = 0;
			if (highSpeedModel != null && highSpeedModel.Enabled)
			{
				modelState |= highSpeedEnabled;
				highSpeedModel.Enabled = false;
			}

			if (normalModel != null && normalModel.Enabled)
			{
				modelState |= normalModelEnabled;
				normalModel.Enabled = false;
			}
			return modelState;
		}

		/// <summary>
		/// Re-initializes sensor readings.
		/// </summary>
		/// <param name="state">The old state of the models being recorded to memory.</param>
		private void RestoreModels(int state)
		{
			// Only models recorded in the mask are re-enabled, so a model that was already off
			// stays off.
			if (highSpeedModel != null && ((state & highSpeedEnabled) == highSpeedEnabled))
			{
				highSpeedModel.Enabled = true;
			}

			if (normalModel != null && ((state & normalModelEnabled) == normalModelEnabled))
			{
				normalModel.Enabled = true;
			}
		}

		/// <summary>
		/// Creates fresh screens by reflection on each run, so the demo always starts with new
		/// screens. The main screen opens only if the instructions dialog returns OK, or if the
		/// demo has no instructions. The main screen is wired while it is modal and unwired right
		/// after it closes.
		/// </summary>
		private void RunDemo(string demoName)
		{
			if (demos.ContainsKey(demoName))
			{
				// Resets any sensitivity left over from the previous demo.
				motionTolerance = defaultMotionTolerance;
				DemoInfo demo = demos[demoName];
				if (demo.InstructionsScreenType != null)
				{
					demo.InstructionsScreen = (IDisposableView)Activator.CreateInstance(demo.InstructionsScreenType);
				}
				if (demo.MainScreenType != null)
				{
					demo.MainScreen = (IDisposableView)Activator.CreateInstance(demo.MainScreenType);
				}

				if (background != null && demo.InstructionsScreen != null)
				{
					instructionsView = demo.InstructionsScreen;
					// Shown modeless first, with the background behind it, before the ShowDialog
					// call below makes it modal.
					demo.InstructionsScreen.Show();
					background.Show();
				}

				if ((demo.InstructionsScreen != null &&
					demo.InstructionsScreen.ShowDialog() == DialogResult.OK) ||
					(demo.InstructionsScreen == null && demo.MainScreen != null))
				{
					if (background != null)
					{
						background.Hide();
					}

					if (demo.MainScreen != null)
					{
						AddHandlers(demo.MainScreen, demo.NeedHighSpeedModel);
						currentView = demo.MainScreen;
						demo.MainScreen.ShowDialog();
						demo.MainScreen.Hide();
						currentView = null;
						RemoveHandlers(demo.MainScreen, demo.NeedHighSpeedModel);
					}
				}

				// Cleared afterwards, so an About or instructions request from a later view does
				// not show this demo's instructions.
				if (instructionsView != null)
				{
					instructionsView.Hide();
					instructionsView = null;
				}
			}
		}

		/// <summary>
		/// Adds and intializes routed events.
		/// </summary>
		private void AddHandlers(IDisposableView screen, bool useFastAccel)
		{
			// Subscribes the handlers for each interface the screen implements and gives it the
			// shared services. It then starts the reading source: a hardware model in normal use,
			// or fakeModel while the test runs. RemoveHandlers must later be called with the same
			// useFastAccel value to undo this.
			if (screen is IRequestAbout)
			{
				((IRequestAbout)screen).RequestAbout += MainScreen_RequestAbout;
				((IRequestAbout)screen).DisplayAboutButton = aboutAvailable.HasValue && aboutAvailable.Value;
			}

			if (screen is IRequestInstructions)
			{
				((IRequestInstructions)screen).RequestInstructions += MainScreen_RequestInstructions;
			}

			if (screen is IOrientationModeAwareView)
			{
				((IOrientationModeAwareView)screen).DesiredModeChanged += View_DesiredModeChanged;
			}

			if (screen is IMotionAwareView)
			{
				((IMotionAwareView)screen).SensitivityChanged += MainScreen_SensitivityChanged;
				((IMotionAwareView)screen).Sensitivity = defaultMotionTolerance;

				if (GPSSystem.Settings.GpsDevice != null)
				{
					GPSSystem.Settings.GpsDevice.LocationChanged += GpsDevice_LocationChanged;
				}
			}

			if (screen is IPedometerView)
			{
				((IPedometerView)screen).RequestCalibrate += View_RequestCalibrate;
			}

			if (screen is IQuickScanView)
			{
				((IQuickScanView)screen).BarcodeScanner = BarcodeScanner.GetInstance();
			}

			if (screen is IScreenBlankingView)
			{
				if (displayControl == null)
				{
					displayControl = new Backlight();
				}
				((IScreenBlankingView)screen).DisplayControl = displayControl;
			}

			// When not testing, the model chosen here must match the one RemoveHandlers disables,
			// because the same flag selects both.
			if (!TestRunning)
			{
				if (useFastAccel)
				{
					PrepHighSpeedModel();
					highSpeedModel.Enabled = true;
					highSpeedModel.NewReading += Model_NewReading;
				}
				else
				{
					PrepNormalModel();
					normalModel.Enabled = true;
					normalModel.NewReading += Model_NewReading;
				}
			}
			else if(fakeModel != null)
			{
				fakeModel.Enabled = true;
				fakeModel.NewReading += Model_NewReading;
			}

			// Outside tests the interpreter reads highSpeedModel, which exists only if an earlier
			// call created it, for example through useFastAccel being true.
			if (screen is IScanGestureView)
			{
				((IScanGestureView)screen).BarcodeScanner = BarcodeScanner.GetInstance();
				if (TestRunning)
				{
					gestureInterpreter = new ScanGestureInterpreter(fakeModel);
				}
				else
				{
					gestureInterpreter = new ScanGestureInterpreter(highSpeedModel);
				}
				gestureInterpreter.AcceptGesture += ((IScanGestureView)screen).AcceptBarcode;
				gestureInterpreter.RejectGesture += ((IScanGestureView)screen).RejectBarcode;
				gestureInterpreter.ScannerOnGesture += ((IScanGestureView)screen).ActivateScanner;
			}
		}

		/// <summary>
		/// Removes all routed events from the current screen.
		/// </summary>
		/// <param name="screen">The screen to remove routed events from.</param>
		/// <param name="usedFastAccel">Determines which model to unwire.</param>
		private void RemoveHandlers(IDisposableView screen, bool usedFastAccel)
		{
			// Mirrors AddHandlers. The non-test branch disables the model that usedFastAccel
			// selects, so that model must already have been created.
			if (screen is IRequestAbout)
			{
				((IRequestAbout)screen).RequestAbout -= MainScreen_RequestAbout;
			}

			if (screen is IRequestInstructions)
			{
				((IRequestInstructions)screen).RequestInstructions -= MainScreen_RequestInstructions;
			}

			if (screen is IOrientationModeAwareView)
			{
				((IOrientationModeAwareView)screen).DesiredModeChanged -= View_DesiredModeChanged;
			}

			if (screen is IMotionAwareView)
			{
				((IMotionAwareView)screen).SensitivityChanged -= MainScreen_SensitivityChanged;

				if (GPSSystem.Settings.GpsDevice != null)
				{
					GPSSystem.Settings.GpsDevice.LocationChanged -= GpsDevice_LocationChanged;
				}
			}

			if (screen is IPedometerView)
			{
				((IPedometerView)screen).RequestCalibrate -= View_RequestCalibrate;
			}

			if (screen is IQuickScanView)
			{
				((IQuickScanView)screen).BarcodeScanner = null;
			}

			if (screen is IScreenBlankingView)
			{
				((IScreenBlankingView)screen).DisplayControl = null;
			}

			if (!TestRunning)
			{
				if (usedFastAccel)
				{
					highSpeedModel.Enabled = false;
					highSpeedModel.NewReading -= Model_NewReading;
				}
				else
				{
					normalModel.Enabled = false;
					normalModel.NewReading -= Model_NewReading;
				}
			}
			else if (fakeModel != null)
			{
				fakeModel.Enabled = false;
				fakeModel.NewReading -= Model_NewReading;
			}

			if (screen is IScanGestureView)
			{
				((IScanGestureView)screen).BarcodeScanner = null;
				if (gestureInterpreter != null)
				{
					gestureInterpreter.Dispose();
					gestureInterpreter = null;
				}
			}
			// The scanner is turned off for every screen, not only for scanning views.
			BarcodeScanner.TurnScanner(false);
		}

		/// <summary>
		/// Brings up a modal Instructions window which will block a user from interacting with the demo
		/// until they click ok. It pauses the gathering of sensor data until the screen disposes.
		/// </summary>
		private void MainScreen_RequestInstructions()
		{
			// Only acts when the running demo has an instructions screen. Sensor readings are
			// paused while it is modal, and the main view is shown again afterwards.
			if (currentView != null && currentView is IRequestInstructions)
			{
				if (instructionsView != null)
				{
					int modelState = PauseModels();
					instructionsView.ShowDialog();
					RestoreModels(modelState);
					currentView.Show();
				}
			}
		}

		/// <summary>
		/// Pauses the data gathering from the sensor while viewing the About screen.
		/// </summary>
		private void MainScreen_RequestAbout()
		{
			// Models stay paused while ShowAboutScreen runs synchronously, because quickFlash is
			// false.
			if (currentView != null && currentView is IRequestAbout)
			{
				int modelState = PauseModels();
				ShowAboutScreen(((IRequestAbout)currentView).Name, false);
				RestoreModels(modelState);
			}
		}

		/// <summary>
		/// Only runs for a pedometer view once the queue holds all 20 samples. It averages the
		/// three highest and three lowest queued Y values and sets the step level a tenth of the
		/// way from the high average toward the low one.
		/// </summary>
		private void View_RequestCalibrate()
		{
			if (currentView is IPedometerView && totalQueue.Count == totalQueue.QueueSize)
			{
				int trimCount = 3;

				List<double> max = new List<double>();
				List<double> min = new List<double>();

				for (int i = 0; i < totalQueue.Count; i++)
				{
					min.Add(totalQueue[i].Y);
					max.Add(totalQueue[i].Y);
				}

				// Each pass removes the largest value from min and the smallest from max. This
				// leaves the three smallest and the three largest values; Remove takes only one
				// copy of a duplicate each time.
				while (min.Count > trimCount || max.Count > trimCount)
				{
					if (min.Count > trimCount)
					{
						min.Remove(min.Max());
					}

					if (max.Count > trimCount)
					{
						max.Remove(max.Min());
					}
				}

				double oMax = max.Average();
				double oMin = min.Average();

				// For example, oMax 1.3 and oMin 0.7 give 1.3 - 0.1 * (1.3 - 0.7) = 1.24.
				double stepLevel = oMax - 0.1f * (oMax - Math.Abs(oMin));

				((IPedometerView)currentView).StepLevel = stepLevel;
			}
		}

		/// <summary>
		/// Custom mode captures the current reading from the high-speed model, or else the normal
		/// model, as its reference pose. Matches kept for the previous mode are cleared, and the
		/// current reading is checked at once if a hardware model is enabled.
		/// </summary>
		private void View_DesiredModeChanged()
		{
			if (currentView != null && currentView is IOrientationModeAwareView)
			{
				if (((IOrientationModeAwareView)currentView).DesiredMode == OrientationMode.Custom)
				{
					if (highSpeedModel != null && highSpeedModel.Enabled)
					{
						custom = new Orientation(highSpeedModel.G_Force_X, highSpeedModel.G_Force_Y, highSpeedModel.G_Force_Z);
					}
					else if (normalModel != null && normalModel.Enabled)
					{
						custom = new Orientation(normalModel.G_Force_X, normalModel.G_Force_Y, normalModel.G_Force_Z);
					}
				}
				orientationBuffer.Clear();

				if (highSpeedModel != null && highSpeedModel.Enabled)
				{
					ProcessOrientation(highSpeedModel.G_Force_X, highSpeedModel.G_Force_Y, highSpeedModel.G_Force_Z);
				}
				else if (normalModel != null && normalModel.Enabled)
				{
					ProcessOrientation(normalModel.G_Force_X, normalModel.G_Force_Y, normalModel.G_Force_Z);
				}
			}
		}

		private void MainScreen_SensitivityChanged(double newSensitivity)
		{
			this.motionTolerance = newSensitivity;
		}

		/// <summary>
		/// With quickFlash and an async About component, the component is stopped one second after
		/// it reports Ready. Otherwise Start runs it to completion.
		/// </summary>
		private void ShowAboutScreen(string name, bool quickFlash)
		{
			if (ReflectionHelper.ComponentExists("About"))
			{
				IComponent aboutComponent = ReflectionHelper.CreateComponent("About");
				object[] parameters = new object[] { name, Assembly.GetExecutingAssembly() };
				if (aboutComponent is IComponentAsync && quickFlash)
				{
					IComponentAsync asyncComponent = (IComponentAsync)aboutComponent;
					asyncComponent.StateChanged +=
						delegate (AsyncState state)
						{
							if (state.BasicState == BasicState.Ready)
							{
								Thread.Sleep(1000);
								((IComponentAsync)aboutComponent).Stop();
							}
						};
					asyncComponent.StartAsync(parameters);
				}
				else
				{
					aboutComponent.Start(parameters);
				}
			}
		}

		/// <summary>
		/// The view is built once with every loaded demo plus a Compass entry, which
		/// selectionView_DemoSelected routes to a component by name. The selection handler is
		/// subscribed only while the dialog is open, so repeated calls do not add it twice.
		/// </summary>
		private void ShowSelectionScreen()
		{
			if (selectionView == null)
			{
				selectionView = new SelectionForm();
				foreach (string demoName in demos.Keys)
				{
					selectionView.AddDemo(demoName);
				}
				// Add the Compass as a demo
				selectionView.AddDemo("Compass");
			}
			selectionView.DemoSelected += selectionView_DemoSelected;
			selectionView.ShowBackButton = ShowBackButtonOnSelectionScreen;
			uiReady.Set();
			selectionView.ShowDialog();
			selectionView.DemoSelected -= selectionView_DemoSelected;

		}

		/// <summary>
		/// Starts the selected demo
		/// </summary>
		/// <param name="name">The name of the demo</param>
		private void selectionView_DemoSelected(string name)
		{
			// Loaded demos take priority; other names run as components only if one with that name
			// exists, and anything else is ignored.
			if (demos.ContainsKey(name))
			{
				RunDemo(name);
			}
			else if (ReflectionHelper.ComponentExists(name))
			{
				ReflectionHelper.RunComponent(name, null);
			}
		}

		/// <summary>
		/// Informs the active view of a new GPS location reading.
		/// </summary>
		/// <param name="sender">A reference to the sender.</param>
		/// <param name="args">The LocationChangedEventArgs.</param>
		private void GpsDevice_LocationChanged(object sender, LocationChangedEventArgs args)
		{
			// Only a current motion-aware view receives the position; otherwise the update is
			// dropped.
			if (currentView is IMotionAwareView)
			{
				((IMotionAwareView)currentView).LastKnownPosition = args.Position;
			}
		}

		/// <summary>
		/// Processes new sensor readings and determines whether the sensor is
		/// in the correct orientation based on the current mode.
		/// </summary>
		/// <param name="G_Force_X">Reading from the x axis.</param>
		/// <param name="G_Force_Y">Reading from the y axis.</param>
		/// <param name="G_Force_Z">Reading from the z axis.</param>
		private void Model_NewReading(double G_Force_X, double G_Force_Y, double G_Force_Z)
		{
			// Magnitude of the reading vector; for example, (0.6, 0, 0.8) gives 1.0 G.
			double totalG = Math.Sqrt(Math.Pow(G_Force_X, 2) + Math.Pow(G_Force_Y, 2) + Math.Pow(G_Force_Z, 2));
			Orientation reading = new Orientation(G_Force_X, G_Force_Y, G_Force_Z);

			if (currentView is IPedometerView)
			{
				IPedometerView pedometerView = (IPedometerView)currentView;
				pedometerView.AddPoint(totalG);
				totalQueue.Add(new PointD(Environment.TickCount, totalG));
				
				// Counts a step on a downward crossing of StepLevel. For example, with StepLevel
				// 0.95, a previous magnitude of 1.0 and a current one of 0.9, one step is added.
				if (pedometerView.Calibrated &&
					pedometerView.StepLevel < lastTotalG &&
					totalG < pedometerView.StepLevel)
				{
					pedometerView.StepCount++;
				}
			}
			else if (currentView is IMotionAwareView && lastReading != null && !(lastReading.WithinTolerance(reading, motionTolerance)))
			{
				((IMotionAwareView)currentView).ReactToMotion();
			}

			// Readings at or below 0.7 G, such as (0, 0, 0), are not used for orientation.
			if (totalG > fallingThreshold)
			{
				ProcessOrientation(G_Force_X, G_Force_Y, G_Force_Z);
			}

			// Updated after ProcessOrientation, so its motion check compares against the previous
			// reading rather than this one.
			lastTotalG = totalG;
			lastReading = new Orientation(G_Force_X, G_Force_Y, G_Force_Z);
		}

		/// <summary>
		/// Sets IsInDesiredMode on an orientation-aware current view. Motion mode compares against
		/// the previous reading. Other modes compare against a reference pose, and when the
		/// high-speed model is available they smooth the result over recent checks.
		/// </summary>
		private void ProcessOrientation(double x, double y, double z)
		{
			if (currentView != null && currentView is IOrientationModeAwareView)
			{
				IOrientationModeAwareView view = (IOrientationModeAwareView)currentView;
				bool currentStateMatches = false;

				if (view.DesiredMode == OrientationMode.Motion)
				{
					if (lastReading == null || !lastReading.WithinTolerance(x, y, z, motionTolerance))
					{
						view.IsInDesiredMode = true;
					}
					else
					{
						view.IsInDesiredMode = false;
					}
				}
				else
				{
					if (view.DesiredMode != OrientationMode.Unknown)
					{
						// Pocket also accepts the holster pose, so a reading of (-0.9, 0.1, 0)
						// matches both Holster and Pocket.
						if (view.DesiredMode == OrientationMode.Dock &&
							dock.WithinTolerance(x, y, z, orientationTolerance))
						{
							currentStateMatches = true;
						}
						else if (view.DesiredMode == OrientationMode.Holster &&
							holster.WithinTolerance(x, y, z, orientationTolerance))
						{
							currentStateMatches = true;
						}
						else if (view.DesiredMode == OrientationMode.Pocket &&
							(holster.WithinTolerance(x, y, z, orientationTolerance) ||
							pocket.WithinTolerance(x, y, z, orientationTolerance)))
						{
							currentStateMatches = true;
						}
						else if (view.DesiredMode == OrientationMode.Level &&
							level.WithinTolerance(x, y, z, orientationTolerance))
						{
							currentStateMatches = true;
						}
						else if (view.DesiredMode == OrientationMode.Custom &&
							custom.WithinTolerance(x, y, z, orientationTolerance))
						{
							currentStateMatches = true;
						}
						else
						{
							currentStateMatches = false;
						}

						if (ISL_Model.Available)
						{
							orientationBufferItem item = new orientationBufferItem();
							item.Match = currentStateMatches;
							item.Tick = Environment.TickCount;
							orientationBuffer.Add(item);
							// Limits the buffer to the five newest checks and drops any entry
							// older than 1000 ms. The entry just added is never removed, so the
							// buffer is never empty here.
							while (orientationBuffer.Count > 5 ||
								(orientationBuffer.Count > 0 && orientationBuffer[0].Tick + 1000 < Environment.TickCount))
							{
								orientationBuffer.RemoveAt(0);
							}

							bool allMatch = true;
							bool anyMatch = false;
							for (int i = 0; i < orientationBuffer.Count; i++)
							{
								allMatch &= orientationBuffer[i].Match;
								anyMatch |= orientationBuffer[i].Match;
							}

							// A mix of matches and misses leaves the flag unchanged. For example,
							// match, match, miss, match, match keeps the earlier state.
							if (allMatch)
							{
								view.IsInDesiredMode = true;
							}
							else if (!anyMatch)
							{
								view.IsInDesiredMode = false;
							}
						}
						else
						{
							view.IsInDesiredMode = currentStateMatches;
						}
					}
				}
			}
		}
		#endregion
	}
}
