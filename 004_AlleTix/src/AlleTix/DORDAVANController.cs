using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Samples.Location;
using Intermec.DataCollection;
using static Intermec.DataCollection.DocumentCapture;
using Intermec.DataCollection.ImageConditioning;
using Intermec.Components;
using Intermec.Components.Test;
using Intermec.Components.UI;
using Intermec.Components.UI.AdvancedGraphics;
using Intermec.Components.Shared;
using FeaturesDemoComponents;

namespace AlleTix
{
    public class DORDAVANController : ITest, IComponent, IDisposable, IHasDefaultSettings
    {
        #region Test variables
        /// <summary>
        /// Set by Start once the form is about to be shown. RunTest waits on it.
        /// </summary>
        AutoResetEvent uiReady = new AutoResetEvent(false);
        /// <summary>
        /// Set by every snapshot or error callback. Capture loops wait on it, each wait lasting up
        /// to maxSnapshotDelay.
        /// </summary>
        AutoResetEvent captureDone = new AutoResetEvent(false);

        bool testRunning = false;
        const string DORDAVAN_Settings_Format = "Movement Check: {0}\r\n"+
                                           "Image Ratio: {1}\r\n"+
                                           "File Format: {2}\r\n"+
                                           "Color Mode: {3}\r\n"+
                                           "Focus: {4}\r\n"+
                                           "Torch: {5}\r\n"+
                                           "Flash: {6}\r\n"+
                                           "Contrast: {7}\r\n"+
                                           "Text Enhancement: {8}\r\n"+
                                           "Perspective Correction: {9}\r\n"+
                                           "Lighting Correction: {10}\r\n"+
                                           "Noise Reduction: {11}\r\n";
        const string DORDAVANSnapshot_Settings_Format = "File Format: {0}\r\n"+
                                           "Color Mode: {1}\r\n"+
                                           "Torch: {2}\r\n"+
                                           "Flash: {3}\r\n"+
                                           "Contrast: {4}\r\n"+
                                           "Text Enhancement: {5}\r\n"+
                                           "Lighting Correction: {6}\r\n"+
                                           "Noise Reduction: {7}\r\n";
        ITestLog testLog;
        string captureTestCaseName = string.Empty;
        bool captureTestCasePassed = false;

        const string validateComponentsExeName = "ValidateComponents.exe";

        /// <summary>
        /// The snapshot wait is measured in milliseconds, so 20000 allows 20 seconds for each
        /// capture.
        /// </summary>
        int maxSnapshotDelay = 20000;
        #endregion Test variables

        public object RunTest(params object[] testParameters)
        {
            testRunning = true;
            bool result = true;
            string failureInfo = string.Empty;
            testLog = TestLogFactory.CreateTestLog();

            testLog.StartTest("DORDAVAN Start up");
            int origMemoryLimitValue = 13;
            // Start blocks inside ShowDialog, so it runs on its own background thread while this
            // thread continues to drive the tests.
            Thread UIThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    this.Start(null);
                }
                catch (NullReferenceException ex)
                {
                    AddErrorToTestLog("Start()", "Missing resource file?\r\n" + ex.ToString());
                }
                catch(Exception ex)
                {
                    AddErrorToTestLog("Start()", ex.ToString());
                }
            }));

            UIThread.IsBackground = true;
            UIThread.Name = "DORDAVAN UI Thread";

            UIThread.Start();
            if (!uiReady.WaitOne(20000, false))
            {
                result = false;
                failureInfo += "UI did not display in 20 seconds" + Environment.NewLine;
            }
            testLog.AddTestResult("UI start up", result, failureInfo);

            testLog.AddTestResult("DORDAVAN object created", View != null && !(View.DocumentImagingObject == null), "Failed to create DORDAVAN object");
            // The main form is checked only when start-up succeeded and the capture object exists.
            if (View != null && View.DocumentImagingObject != null && result != false && View is Form)
                testLog.AddTestResult("Main UI validation", DefaultUITest.TestForm((Form)View), "Main UI is missing elements");
            else
                testLog.SkippedTest("Main UI validation");

            // The settings views are tested even if start-up failed. Their results are still
            // combined into the overall result.
            result &= SettingView_UITest();
            result &= IndexView_UITest();
            testLog.EndTest();

            if (result && View != null && View.DocumentImagingObject != null)
            {
                // Capture tests need snapshot support. Without it they are logged as skipped and
                // the overall result is unaffected.
                if (DocumentCaptureSettings.SupportsSnapshot)
                {
                    origMemoryLimitValue = View.DocumentImagingObject.FolderMemoryLimit;
                    // The original limit is saved and replaced with 0 while the format tests run,
                    // then put back before TestMemoryLimit reads it again.
                    View.DocumentImagingObject.FolderMemoryLimit = 0;

                    result &= RunCaptureTests();
                    View.DocumentImagingObject.FolderMemoryLimit = origMemoryLimitValue;

                    if (!result)
                        failureInfo += "Capture Tests Failed\r\n";

                    result &= TestMemoryLimit();
                    if (!result)
                        failureInfo += "Memory Limit Test Failed\r\n";
                }
                else
                {
                    testLog.StartTest("Snapshot tests");
                    testLog.SkippedTest("Snapshot not supported");
                    testLog.EndTest();
                }
            }
            else
                failureInfo += "Startup Failed\r\n";
            
            testLog.Save("DORDAVAN Test.xml");
            if (TestComplete != null)
                TestComplete(this , result , failureInfo );
            testRunning = false;
            return null;
        }

        public event TestResult TestComplete;

        public bool TestRunning
        {
            get
            {
                return testRunning;
            }
        }

        void AddErrorToTestLog (string testName, string failureText)
        {
            if (testLog != null)
                testLog.AddTestResult(testName, false, failureText);
        }

        bool SettingView_UITest()
        {
            bool result = true;
            bool removeSettingsView = false;
            // A view is created just for this test only if none exists. It is disposed afterwards,
            // so an existing view is never replaced.
            if (SettingsView == null)
            {
                removeSettingsView = true;
                try
                {
                    // A NullReferenceException while building the form is reported as a likely
                    // missing resource. The field may still be null afterwards, and the check
                    // below handles that.
                    SettingsView = new DocumentCaptureSettingsForm();
                }
                catch (NullReferenceException ex)
                {
                    AddErrorToTestLog("Creating Settings View", "Missing resource file?\r\n" + ex.ToString());
                }
                catch(Exception ex)
                {
                    AddErrorToTestLog("Creating Settings View", ex.ToString());
                    SettingsView = null;
                }
            }
            if (SettingsView != null && SettingsView is Form)
            {
                result = DefaultUITest.TestForm((Form)SettingsView);
                testLog.AddTestResult("Settings View UI validation", result, "Settings View UI is missing elements");
            }
            else
                testLog.SkippedTest("Settings View not available for UI test");
            
            if (removeSettingsView && SettingsView != null)
            {
                SettingsView.Dispose();
                SettingsView = null;
            }
            return result;
        }

        bool IndexView_UITest()
        {
            bool result = true;
            bool removeIndexSettingsView = false;
            if (IndexSettingView == null)
            {
                removeIndexSettingsView = true;
                try
                {
                    IndexSettingView = new IndexingSettingsForm();
                }
                catch (NullReferenceException ex)
                {
                    AddErrorToTestLog("Creating Index Settings View", "Missing resource file?\r\n" + ex.ToString());
                }
                catch(Exception ex)
                {
                    AddErrorToTestLog("Creating Index Settings View", ex.ToString());
                    IndexSettingView = null;
                }
            }
            if (IndexSettingView != null && IndexSettingView is Form)
            {
                result = DefaultUITest.TestForm((Form)IndexSettingView);
                testLog.AddTestResult("Index Settings View UI validation", result, "Index Settings View UI is missing elements");
            }
            else
                testLog.SkippedTest("Index Settings View not available for UI test");

            if (removeIndexSettingsView && IndexSettingView != null)
            {
                IndexSettingView.Dispose();
                IndexSettingView = null;
            }
            return result;
        }
        bool TestMemoryLimit()
        {
            bool result = true;
            testLog.StartTest("Memory Limit");
            if (View != null && View.DocumentImagingObject != null)
            {
                int origMemoryLimitValue = View.DocumentImagingObject.FolderMemoryLimit;
                OutputCompressionValue origOutputCompressionValue = View.DocumentImagingObject.SnapShotOutputCompression;

                bool warningHit = false;
                bool errorHit = false;
                bool otherFailure = false;
                string errorText = Environment.NewLine;
                
                DocumentCaptureErrorEventHandler errorHandler = new DocumentCaptureErrorEventHandler(delegate(object sender, Intermec.DataCollection.ErrorEventArgs errorArgs)
                {
                    if (errorArgs.LimitStorageWarning)
                        warningHit = true;
                    else if (errorArgs.ExceedStorageLimit)
                        errorHit = true;
                    else
                    {
                        otherFailure = true;
                        errorText += errorArgs.ErrorMessage ;
                        DebugLog.Write(DebugLog.LOGLEVEL.ERROR,errorArgs.ErrorMessage);
                    }
                    // Storage warnings and errors also release the waiter. A capture rejected for
                    // exceeding the limit produces no snapshot event, and without this the wait
                    // would always run the full delay.
                    captureDone.Set();
                });
                
                SnapshotEventHandler snapshotHandler = new SnapshotEventHandler(delegate(object sender, DocumentSnapshotCaptureEventArgs args)
                {
                    captureDone.Set();
                });
                
                // The folder is emptied first so that size measurements count only the files this
                // test creates.
                ClearStorageDirectory ();
                // The normal view handlers are detached so test captures do not open previews or
                // index files. They are re-attached at the end.
                RemoveEventHandlers();

                View.DocumentImagingObject.Error += errorHandler;
                View.DocumentImagingObject.SnapshotCapture += snapshotHandler;

                View.DocumentImagingObject.FolderMemoryLimit = 5;//5 MB
                // With a 5 MB limit, Bitmap output makes the folder reach the limit after a known,
                // uncompressed number of captures.
                View.DocumentImagingObject.SnapShotOutputCompression = OutputCompressionValue.BITMAP;
                // Captures continue until the folder size reaches the limit, or until an
                // unexpected error or a timeout occurs. The warning event is expected to fire
                // somewhere during this loop.
                while (!otherFailure && GetFolderSize_inMB() < View.DocumentImagingObject.FolderMemoryLimit)
                {
                    View.DocumentImagingObject.SnapShot();
                    if (!captureDone.WaitOne(maxSnapshotDelay, false))
                        otherFailure = true;
                }
                
                if (!otherFailure)
                {
                    testLog.AddTestResult("Folder Memory Warning", warningHit, "Warning event did not fire");
                    // The event may have been set by a late callback from the fill loop. Resetting
                    // it makes the wait below depend only on the capture that follows.
                    captureDone.Reset();
                    View.DocumentImagingObject.SnapShot();
                    if (captureDone.WaitOne(maxSnapshotDelay, false))
                        testLog.AddTestResult("Folder Memory Error", errorHit, "Memory limit exceeded, but no error");
                    else
                        testLog.AddTestResult("Folder Memory Error", false, "Error trying to capture images" + errorText);
                }
                else
                    testLog.AddTestResult("Folder Memory Warning", false, "Error trying to capture images" + errorText);

                // Both the limit and the compression are restored, and the test files are deleted,
                // before the normal handlers come back.
                View.DocumentImagingObject.FolderMemoryLimit = origMemoryLimitValue;
                View.DocumentImagingObject.SnapShotOutputCompression = origOutputCompressionValue;
                ClearStorageDirectory();
                View.DocumentImagingObject.Error -= errorHandler;
                View.DocumentImagingObject.SnapshotCapture -= snapshotHandler;
                AddEventHandlers();
            }
            else
            {
                result = false;
                testLog.AddTestResult("DORDAVAN available", false, "View or DORDAVAN object == NULL");
            }
            testLog.EndTest();
            return result;
        }

        float GetFolderSize_inMB()
        {
            float result = 0;
            if (View != null && View.DocumentImagingObject != null)
            {
                long totalFileSize = 0;
                FileInfo fi;
                // Only files directly in the capture folder are counted. Subfolders are ignored.
                foreach (string file in Directory.GetFiles(View.DocumentImagingObject.CapturedDocumentLocation))
                {
                    fi = new FileInfo(file);
                    totalFileSize += fi.Length;
                }
                // 1048576 is 1024 × 1024. For example, 3145728 bytes gives 3.0 MB, the unit used
                // by FolderMemoryLimit.
                result = totalFileSize / 1048576.0f;
            }
            return result;
        }

        void ClearStorageDirectory()
        {
            foreach (String file in Directory.GetFiles(View.DocumentImagingObject.CapturedDocumentLocation))
            {
                File.Delete(file);
            }
        }
        bool RunCaptureTests()
        {
            bool result = true;
            
            if (View != null && View.DocumentImagingObject != null)
            {
                RemoveEventHandlers();

                View.DocumentImagingObject.SnapshotCapture += new SnapshotEventHandler(SnapshotSuccess);
                View.DocumentImagingObject.Error += new DocumentCaptureErrorEventHandler(DocumentImagingObject_Error);

                testLog.StartTest("File Format Captures - Mono");
                View.DocumentImagingObject.SnapShotColorMode = ColorModeValue.MONO;
                View.DocumentImagingObject.SnapShotOutputCompression = OutputCompressionValue.BITMAP;
                captureTestCaseName = "Bitmap";
                result &= TryCapture();
                
                View.DocumentImagingObject.SnapShotOutputCompression = OutputCompressionValue.JPG;
                captureTestCaseName = "Jpeg";
                result &= TryCapture();

                View.DocumentImagingObject.SnapShotOutputCompression = OutputCompressionValue.TIFF;
                captureTestCaseName = "TIFF";
                result &= TryCapture();
                testLog.EndTest();

                testLog.StartTest("File Format Captures - Mono_Tiff");
                View.DocumentImagingObject.SnapShotColorMode = ColorModeValue.MONO_TIFF;
                View.DocumentImagingObject.SnapShotOutputCompression = OutputCompressionValue.TIFF;
                captureTestCaseName = "TIFF";
                result &= TryCapture();
                testLog.EndTest();
                
                testLog.StartTest("File Format Captures - Color/Grayscale");
                View.DocumentImagingObject.SnapShotColorMode = ColorModeValue.ColorOrGrayscale;
                View.DocumentImagingObject.SnapShotOutputCompression = OutputCompressionValue.BITMAP;
                captureTestCaseName = "Bitmap";
                result &= TryCapture();
                
                View.DocumentImagingObject.SnapShotOutputCompression = OutputCompressionValue.JPG;
                captureTestCaseName = "Jpeg";
                result &= TryCapture();
                testLog.EndTest();

                testLog.StartTest("Torch");
                result &= TryAllValues ((object)View.DocumentImagingObject.TorchMethod);
                testLog.EndTest();

                testLog.StartTest("Flash");
                result &= TryAllValues((object)View.DocumentImagingObject.FlashMethod);
                testLog.EndTest();

                testLog.StartTest("Contrast Enhancement");
                result &= TryAllValues((object)View.DocumentImagingObject.SnapShotContrastEnhancement);
                testLog.EndTest();

                testLog.StartTest("Text Enhancement");
                result &= TryAllValues((object)View.DocumentImagingObject.SnapShotTextEnhancement);
                testLog.EndTest();

                testLog.StartTest("Lighting Correction");
                result &= TryAllValues((object)View.DocumentImagingObject.SnapShotImageLightingCorrection);
                testLog.EndTest();

                testLog.StartTest("Noise Reduction");
                // Noise reduction is tested in MONO at levels 0, 5 and 9. The case name is read
                // back from the property after it is set.
                View.DocumentImagingObject.SnapShotColorMode = ColorModeValue.MONO;
                View.DocumentImagingObject.SnapShotNoiseReduction = 0;
                captureTestCaseName = View.DocumentImagingObject.SnapShotNoiseReduction.ToString ();
                result &= TryCapture();

                View.DocumentImagingObject.SnapShotNoiseReduction = 5;
                captureTestCaseName = View.DocumentImagingObject.SnapShotNoiseReduction.ToString();
                result &= TryCapture();

                View.DocumentImagingObject.SnapShotNoiseReduction = 9;
                captureTestCaseName = View.DocumentImagingObject.SnapShotNoiseReduction.ToString();
                result &= TryCapture();

                testLog.EndTest();
            }

            if (View != null && View.DocumentImagingObject != null)
            {
                View.DocumentImagingObject.SnapshotCapture -= new SnapshotEventHandler(SnapshotSuccess);
                View.DocumentImagingObject.Error -= new DocumentCaptureErrorEventHandler(DocumentImagingObject_Error);
                AddEventHandlers();
            }
            return result;
        }

        private bool TryAllValues(object initial)
        {
            bool result = true;
            if(initial != null && View != null && View.DocumentImagingObject != null)
            {
                // Values that are not enums are skipped, but the method still reports success.
                if (initial is Enum)
                {
                    Type t = initial.GetType();
                    // The public static fields of an enum type are its named members. Each member
                    // is applied and captured once, so one case is logged per value.
                    FieldInfo[] vals = t.GetFields(BindingFlags.Public | BindingFlags.Static);
                    object currentValue = null;
                    for (int i = 0; i < vals.Length; i++)
                    {
                        currentValue = vals[i].GetValue(null);
                        captureTestCaseName = currentValue.ToString();
                        AssignValue(currentValue);
                        result &= TryCapture();
                    }
                    // The setting is returned to the value it had before the sweep, so later test
                    // groups start from the device's own setting.
                    AssignValue(initial);
                }
            }
            else
                result = false;
            return result;
        }
        
        void AssignValue(object currentValue)
        {
            if (View != null && View.DocumentImagingObject != null)
                if (currentValue is FocusCheckValue)
                {
                    View.DocumentImagingObject.FocusCheck = (FocusCheckValue)currentValue;
                }
                else if ( currentValue is OutputCompressionValue )
                {
                    View.DocumentImagingObject.OutputCompression = (OutputCompressionValue)currentValue;
                    View.DocumentImagingObject.SnapShotOutputCompression = (OutputCompressionValue)currentValue;
                    // The two invalid combinations are MONO_TIFF without TIFF, and TIFF with
                    // ColorOrGrayscale. When the format changes, the colour mode is adjusted so
                    // the pair stays valid.
                    if (View.DocumentImagingObject.SnapShotColorMode == ColorModeValue.MONO_TIFF && View.DocumentImagingObject.SnapShotOutputCompression != OutputCompressionValue.TIFF)
                    {
                        View.DocumentImagingObject.ColorMode = ColorModeValue.ColorOrGrayscale;
                        View.DocumentImagingObject.SnapShotColorMode = ColorModeValue.ColorOrGrayscale;
                        //invalid Color mode
                    }
                    else if (View.DocumentImagingObject.SnapShotOutputCompression == OutputCompressionValue.TIFF && View.DocumentImagingObject.SnapShotColorMode == ColorModeValue.ColorOrGrayscale)
                    {
                        View.DocumentImagingObject.ColorMode = ColorModeValue.MONO;
                        View.DocumentImagingObject.SnapShotColorMode = ColorModeValue.MONO;
                    }
                }
                else if ( currentValue is ColorModeValue )
                {
                    View.DocumentImagingObject.ColorMode = (ColorModeValue)currentValue;
                    View.DocumentImagingObject.SnapShotColorMode = (ColorModeValue)currentValue;
                    // This mirrors the format branch. When the colour mode changes, the format is
                    // adjusted instead, so MONO_TIFF always ends up with TIFF and ColorOrGrayscale
                    // never does.
                    if (View.DocumentImagingObject.SnapShotColorMode == ColorModeValue.MONO_TIFF && View.DocumentImagingObject.SnapShotOutputCompression != OutputCompressionValue.TIFF)
                    {
                        View.DocumentImagingObject.OutputCompression = OutputCompressionValue.TIFF;
                        View.DocumentImagingObject.SnapShotOutputCompression = OutputCompressionValue.TIFF;
                        //invalid Color mode
                    }
                    else if (View.DocumentImagingObject.SnapShotOutputCompression == OutputCompressionValue.TIFF && View.DocumentImagingObject.SnapShotColorMode == ColorModeValue.ColorOrGrayscale)
                    {
                        View.DocumentImagingObject.OutputCompression = OutputCompressionValue.JPG;
                        View.DocumentImagingObject.SnapShotOutputCompression = OutputCompressionValue.JPG;
                    }
                }
                else if (currentValue is FocusMethodType)
                {
                    View.DocumentImagingObject.FocusMethod = (FocusMethodType)currentValue;
                }
                else if (currentValue is TorchMethodType)
                {
                    View.DocumentImagingObject.TorchMethod = (TorchMethodType)currentValue;
                }
                else if (currentValue is FlashMethodType)
                {
                    View.DocumentImagingObject.FlashMethod = (FlashMethodType)currentValue;
                }
                else if (currentValue is ContrastEnhancementValue)
                {
                    View.DocumentImagingObject.ContrastEnhancement = (ContrastEnhancementValue)currentValue;
                    View.DocumentImagingObject.SnapShotContrastEnhancement = (ContrastEnhancementValue)currentValue;
                }
                else if (currentValue is TextEnhancementValue)
                {
                    View.DocumentImagingObject.TextEnhancement = (TextEnhancementValue)currentValue;
                    View.DocumentImagingObject.SnapShotTextEnhancement = (TextEnhancementValue)currentValue;
                }
                else if (currentValue is PerspectiveCorrectionValue)
                {
                    View.DocumentImagingObject.PerspectiveCorrection = (PerspectiveCorrectionValue)currentValue;
                }
                else if (currentValue is ImageLightingCorrectionValue)
                {
                    View.DocumentImagingObject.ImageLightingCorrection = (ImageLightingCorrectionValue)currentValue;
                    View.DocumentImagingObject.SnapShotImageLightingCorrection = (ImageLightingCorrectionValue)currentValue;
                }
        }

        bool TryCapture()
        {
            bool result = false;
            if (View != null && View.DocumentImagingObject != null)
            {
                // This is reset before every capture so a pass from the previous case cannot be
                // reported for this one.
                captureTestCasePassed = false;
                // && binds tighter than ||, so this tests either MONO_TIFF with a non-TIFF format,
                // or TIFF with ColorOrGrayscale. These are the two pairs that AssignValue
                // corrects. Here the mismatch is only logged and the capture still runs.
                if (View.DocumentImagingObject.SnapShotColorMode == ColorModeValue.MONO_TIFF && View.DocumentImagingObject.SnapShotOutputCompression != OutputCompressionValue.TIFF || View.DocumentImagingObject.SnapShotOutputCompression == OutputCompressionValue.TIFF && View.DocumentImagingObject.SnapShotColorMode == ColorModeValue.ColorOrGrayscale)
                {
                    DebugLog.Write ("Color Mode / File formart mismatch!");
                }

                if (!View.DocumentImagingObject.Snapshot())
                {
                    AddErrorToTestLog(captureTestCaseName, "Snapshot Failed\r\n" + GetSnapshotSettingsString());
                }
                else if (!captureDone.WaitOne(maxSnapshotDelay, false))
                {
                    AddErrorToTestLog(captureTestCaseName, "Snapshot timed out\r\n" + GetSnapshotSettingsString());
                }
                // captureTestCasePassed is set only by SnapshotSuccess, which runs on the capture
                // event. If the wait timed out or Snapshot returned false, the flag keeps the
                // false it was reset to above.
                result = captureTestCasePassed;
            }
            else if (testLog != null)
                testLog.SkippedTest(captureTestCaseName);
            return result;
        }

        void DocumentImagingObject_Error(object sender, Intermec.DataCollection.ErrorEventArgs errorArgs)
        {
            if (testLog != null)
                testLog.AddTestResult(captureTestCaseName, false, GetSnapshotSettingsString() + errorArgs.ErrorMessage);
            captureDone.Set();
        }

        string GetSnapshotSettingsString()
        {
            string retString = "Could not retrieve settings\r\n";
            if (View != null && View.DocumentImagingObject != null)
                retString = string.Format(DORDAVANSnapshot_Settings_Format,
                                            View.DocumentImagingObject.SnapShotOutputCompression,
                                            View.DocumentImagingObject.SnapShotColorMode,
                                            View.DocumentImagingObject.TorchMethod,
                                            View.DocumentImagingObject.FlashMethod,
                                            View.DocumentImagingObject.SnapShotContrastEnhancement,
                                            View.DocumentImagingObject.SnapShotTextEnhancement,
                                            View.DocumentImagingObject.SnapShotImageLightingCorrection,
                                            View.DocumentImagingObject.SnapShotNoiseReduction);
            return retString;
        }

        private void SnapshotSuccess(object sender, DocumentSnapshotCaptureEventArgs SnapshotCaptureEventArgs)
        {
            // The result is recorded and the file deleted, so test captures do not build up in
            // the folder; the waiter is released last, once the result can be read.
            if (File.Exists(SnapshotCaptureEventArgs.SnapshotFile))
            {
                if (testLog != null)
                {
                    captureTestCasePassed = true;
                    bool openedSuccessfully = false;
                    string addedDetails = "File captured but failed to load";
                    try
                    {
                        // A successful capture counts as passed only if the file also loads as a
                        // bitmap. A null bitmap or an exception records a failure, along with the
                        // settings used.
                        Bitmap b = Tools.LoadLargeBitmap(SnapshotCaptureEventArgs.SnapshotFile, 100, 100, 0.0f, true);
                        openedSuccessfully = b != null;
                        b.Dispose();
                        b = null;
                    }
                    catch (Exception ex)
                    {
                        openedSuccessfully = false;
                        addedDetails += Environment.NewLine + ex.ToString();
                    }
                    if (!openedSuccessfully)
                        addedDetails += Environment.NewLine + GetSnapshotSettingsString();
                    testLog.AddTestResult(captureTestCaseName, openedSuccessfully, addedDetails);
                }
                File.Delete(SnapshotCaptureEventArgs.SnapshotFile);
            }
            else
                AddErrorToTestLog(captureTestCaseName, "File not created!");
            captureDone.Set();
        }

        #region View and Settings
        IEMDIView view = null;
        bool showExitConfirmation = false;
        public IEMDIView View
        {
            set
            {
                view = value;
            }
            get
            {
                return view;
            }
        }

        IEMDISettingsView settingsView = null;

        public IEMDISettingsView SettingsView
        {
            set
            {
                settingsView = value;
            }
            get
            {
                return settingsView;
            }
        }

        IFileIndexSettingsView indexSettingView = null;

        public IFileIndexSettingsView IndexSettingView
        {
            set
            {
                indexSettingView = value;
            }
            get
            {
                return indexSettingView;
            }
        }

        string xmlSettingsFilePath = string.Empty;

        public string XmlSettingsFilePath
        {
            set
            {
                xmlSettingsFilePath = value;
            }
            get
            {
                return xmlSettingsFilePath;
            }
        }

        public bool ShowExitConfirmation
        {
            set
            {
                showExitConfirmation = value;
            }
            get
            {
                return showExitConfirmation;
            }
        }
        #endregion

        bool snapshotCaptured = false;
        bool waitingForSnapshot = false;
        GpsPosition captureLocation = null;
        bool useDefaults = true;

        const string defaultXMLConfigFile = "MobileDocumentImaging_Config.xml";
        const string autoNumberMarco = "$(num)";
        const string fileTransferSearchPattern = @".*\.JPG$|.*\.BMP$|.*\.TIFF$";
        const string componentName = "Document Imaging";
        string showingPreview = String.Empty;
        Dictionary<ButtonID, ButtonActionType> buttonActions = new Dictionary<ButtonID, ButtonActionType>();
        bool previousTriggerEnabled = true;
        FocusMethodType previousFocusMode = FocusMethodType.CONTINUOUS;
        FlashMethodType previousFlashMode = FlashMethodType.OFF;
        TorchMethodType previousTorchMode = TorchMethodType.ALWAYS_ON;
        NetworkIO networkIO = null;
        bool viewLoaded = false;
        EnableDocumentCaptureValue previousDocCapState;
        int[] previousViewfinderCoords = null;
        bool previousViewFinderEnabled = false;
        Version _DCEDriversVersion = null;
        static readonly Version minFullScreenViewfinderVersion = new Version("1.06.00.0175");

        public DORDAVANController()
            : base()
        {
            ResourceHelper.ComponentName = componentName;
        }

        #region IComponent Members

        public string Name
        {
            get { return componentName; }
        }

        public string ResourceRoot
        {
            get { return Name; }
        }

        #region Start
		
        public object Start(params object[] parameters)
        {
            if (View == null)
                View = new DocumentCaptureForm();
            View.ShowWaitIndicator();
            View.TestMode = TestRunning;
            List<string> runningProcesses = RunningProcesses.GetListOfRunningProcesses();
            int startTick = Environment.TickCount;
            // Start-up waits up to about 10 seconds while ValidateComponents.exe is running,
            // checking every 500 ms. After that it continues regardless.
            while (runningProcesses.Contains(validateComponentsExeName) && startTick + 10000 > Environment.TickCount)
            {
                runningProcesses = RunningProcesses.GetListOfRunningProcesses();
                Thread.Sleep(500);
            }
            viewLoaded = false;

            AddEventHandlers();

            bool canChangeButtons = false;
            ButtonActionType originalMappping = ButtonActionType.Trigger;
            try
            {
                originalMappping = SmartSystemsAPIWrapper.ScanButtonAction;
                canChangeButtons = true;
            }
            catch
            {
                canChangeButtons = false;
            }

            InitializeDocumentCapture();

            ConfigureView();
            
            if (View != null && View.DocumentImagingObject != null)
            {
                Thread licenseCheckThread = new Thread(new ThreadStart(LicenseCheck));
                licenseCheckThread.IsBackground = true;
                licenseCheckThread.Name = "License Check Thread";
                licenseCheckThread.Start();
            }

            View.HideWaitIndicator();
            // The signal must be raised before ShowDialog, because ShowDialog blocks until the
            // form closes. RunTest waits on this signal for 20 seconds.
            uiReady.Set();//signal we are up and running
            // Everything after this line runs only once the dialog has closed. It puts back focus,
            // flash and torch, releases capture, detaches the handlers and restores the scan
            // button.
            View.ShowDialog();
            
            if (DocumentCaptureSettings.CameraSupported && View != null && View.DocumentImagingObject != null)
            {
                View.DocumentImagingObject.FocusMethod = previousFocusMode;
                View.DocumentImagingObject.FlashMethod = previousFlashMode;
                View.DocumentImagingObject.TorchMethod = previousTorchMode;
            }
            DeinitializeDocumentCapture();

            RemoveEventHandlers();

            // The mapping is written back only if it could be read at start-up. Otherwise there is
            // no value to restore.
            if(canChangeButtons)
                SmartSystemsAPIWrapper.ScanButtonAction = originalMappping;
            return null;
        }
		
        public bool Supported
        {
            get
            {
                return HardwareInfo.SupportsDocumentCapture;
            }
        }

        #endregion
        #region Events
        #region View events
        void View_RequestSettingsView()
        {
            View.ShowWaitIndicator();
            View.AllowCapture = false;
            if (SettingsView == null)
                SettingsView = new DocumentCaptureSettingsForm();
            SettingsView.Settings = ApplicationConfiguration.DocumentCaptureSettings;
            if (SettingsView.ShowDialog() == DialogResult.OK)
            {
                View.ShowWaitIndicator();
                ApplicationConfiguration.DocumentCaptureSettings.General.Save();
                ApplicationConfiguration.DocumentCaptureSettings.ApplySettings(View.DocumentImagingObject , ApplicationConfiguration.FileIndexInformation);
                View.UpdateView();
                CheckForLocationServiceReboot();
            }
            View.AllowCapture = true;
            View.HideWaitIndicator();
        }

        void View_Load(object sender, EventArgs e)
        {
            viewLoaded = true;
        }

        void View_RequestSendToServer(object value)
        {
            View.ShowWaitIndicator();
            if (networkIO == null && NetworkIO.Available)
            {
                networkIO = new NetworkIO();
                networkIO.StateChange += new AsyncStateChange(networkIO_StateChange);
            }
            bool localhost = System.Net.IPAddress.IsLoopback(networkIO.IP_Address);
            // For a loopback address the send is synchronous. Capture is released and the state
            // handler detached for its duration, and both are restored once Send returns.
            if (localhost)//We want to remove the event handler early on in case we switch states to SSL
            {
                networkIO.StateChange -= new AsyncStateChange(networkIO_StateChange);
                View.AllowCapture = false;
                DeinitializeDocumentCapture();
                // A synchronous send blocks this thread until it finishes, so the capture is
                // re-created only after it returns.
                networkIO.Send(showingPreview);
            }
            else
                networkIO.SendAsync(showingPreview);
            
            if (localhost)//We need to redo what we dismantled.
            {
                InitializeDocumentCapture();
                // RestoreInitialSettings left the templates without their index values; they are
                // filled in again, as after the index settings.
                ApplicationConfiguration.DocumentCaptureSettings.ApplySettings(View.DocumentImagingObject, ApplicationConfiguration.FileIndexInformation);
                networkIO.StateChange += new AsyncStateChange(networkIO_StateChange);
                View.HideWaitIndicator();
            }
        }

        void networkIO_StateChange(AsyncState state)
        {
            // A Transitioning state ends the wait indicator. Its details, whether a string or an
            // exception, are shown as a warning.
            if (state.BasicState == BasicState.Transitioning)
            {
                View.HideWaitIndicator();
                if (state.Details is string)
                    View.ShowWarningMessage(state.Details.ToString());
                else if (state.Details is Exception)
                    View.ShowWarningMessage(state.Details.ToString());
            }
        }

        void View_RequestSaveImage(object value)
        {
            GPSSystem.SaveGPSinfo (captureLocation, showingPreview);
            View.HidePreview();
            View.ShowSendToServerButton = false;
            showingPreview = string.Empty;
        }

        void View_RequestIndexSettingsView(object value)
        {
            View.AllowCapture = false;
            if (indexSettingView == null)
                IndexSettingView = new IndexingSettingsForm();
            if (value is bool)
                IndexSettingView.AllowExit = (bool)value;
            IndexSettingView.Settings = ApplicationConfiguration.FileIndexInformation;
            DialogResult result = IndexSettingView.ShowDialog();
            if (result == DialogResult.OK)
            {
                // Only a confirmed dialog replaces and saves the index settings, then re-applies
                // them to capture.
                ApplicationConfiguration.FileIndexInformation = IndexSettingView.Settings;
                ApplicationConfiguration.FileIndexInformation.Save();
                ApplicationConfiguration.DocumentCaptureSettings.ApplySettings(View.DocumentImagingObject, ApplicationConfiguration.FileIndexInformation);
            }
            View.AllowCapture = true;
        }

        void View_RequestGalleryView()
        {
            View.ShowWaitIndicator();
            View.AllowCapture = false;
            try
            {
                // When a preview is open, the gallery opens on that file. Otherwise it opens on
                // the capture folder.
                if (!string.IsNullOrEmpty(showingPreview))
                    ReflectionHelper.RunComponent("Gallery", showingPreview, View.DocumentImagingObject.CapturedDocumentLocation);
                else
                    ReflectionHelper.RunComponent("Gallery", View.DocumentImagingObject.CapturedDocumentLocation);
            }
            catch (Exception ex)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString());
            }
            View.AllowCapture = true;
            View.HideWaitIndicator();
        }

        void View_RequestFileTransferView()
        {
            View.AllowCapture = false;
            ReflectionHelper.RunComponent("Batch File Transfer", View.DocumentImagingObject.CapturedDocumentLocation,
                                              ApplicationConfiguration.FileTransferSettings.DestinationPath,
                                              fileTransferSearchPattern,
                                              ApplicationConfiguration.FileTransferSettings.ConnectionTimeOut,
                                              ApplicationConfiguration.FileTransferSettings.TransferTimeOut * 1000,
                                              ApplicationConfiguration.FileTransferSettings.OverWriteDestinationFiles);
            View.AllowCapture = true;
        }

        void View_RequestLocationServicesView()
        {
            View.ShowWaitIndicator();
            View.AllowCapture = false;
            try
            {
                if (View.DocumentImagingObject != null)
                {
                    // While Location Services is open, document-capture trigger mapping is
                    // switched to plain trigger and capture is disabled. Both are restored when it
                    // returns.
                    if (DocumentCaptureSettings.TriggerAction == ButtonActionType.DocumentCapture)
                    {
                        View.DocumentImagingObject.TrySetButtonAction(ButtonID.Left, ButtonActionType.Trigger);
                        View.DocumentImagingObject.TrySetButtonAction(ButtonID.Right, ButtonActionType.Trigger);
                    }
                    View.DocumentImagingObject.EnableDocumentCapture = EnableDocumentCaptureValue.DISABLE;
                }
                ReflectionHelper.RunComponent("Location Services", (object[])null);

                if (View.DocumentImagingObject != null)
                {
                    if (DocumentCaptureSettings.TriggerAction == ButtonActionType.DocumentCapture)
                    {
                        View.DocumentImagingObject.TrySetButtonAction(ButtonID.Left, DocumentCaptureSettings.TriggerAction);
                        View.DocumentImagingObject.TrySetButtonAction(ButtonID.Right, DocumentCaptureSettings.TriggerAction);
                    }
                    View.DocumentImagingObject.EnableDocumentCapture = EnableDocumentCaptureValue.ENABLE;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString());
            }
            View.AllowCapture = true;
            View.HideWaitIndicator();
        }

        void View_RequestDiscardImage(object value)
        {
            if (value is string)
            {
                string file = (string)value;
                if (File.Exists(file))
                {
                    try
                    {
                        File.Delete(file);
                        // snapshotCaptured tells which counter produced the file: the snapshot
                        // template or the document template.
                        if (snapshotCaptured)
                        {
                            // The auto-number counter is stepped back only when the template
                            // contains $(num). The discarded image's number is then reused by the
                            // next capture.
                            if (View.DocumentImagingObject.SnapShotFileNameTemplate.Contains(autoNumberMarco))
                                View.DocumentImagingObject.SnapShotNextFileNumber--;
                        }
                        else
                        {
                            if (View.DocumentImagingObject.FileNameTemplate.Contains(autoNumberMarco))
                                View.DocumentImagingObject.NextFileNumber--;
                        }
                    }
                    catch(Exception ex)
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString());
                        View.ShowErrorMessage(ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_SnapshotDiscardError"));
                    }
                }
                // The matching index text file is removed even if the image itself was already
                // gone. Failures here are ignored.
                string associatedTxtFile = GenerateAssociatedTextFile(file);
                if (File.Exists(associatedTxtFile))
                {
                    try
                    {
                        File.Delete(associatedTxtFile);
                    }
                    catch{}
                }
            }
            snapshotCaptured = false;
            View.HidePreview();
            View.ShowSendToServerButton = false;
            showingPreview = string.Empty;
        }

        void View_RequestAboutView()
        {
            View.AllowCapture = false;
            View.ShowWaitIndicator();
            ReflectionHelper.RunComponent("About", ResourceHelper.GetResourceString("DocumentCaptureForm_Title"), Assembly.GetCallingAssembly());
            View.HideWaitIndicator();
            View.AllowCapture = true;
        }

        void View_SnapshotCapture(object sender, DocumentSnapshotCaptureEventArgs SnapshotCaptureEventArgs)
        {
            snapshotCaptured = true;
            waitingForSnapshot = false;
            ImageCaptured(false, SnapshotCaptureEventArgs.SnapshotFile);
        }

        void View_DocumentImagingCapture(object sender, DocumentCaptureEventArgs EventArgs)
        {
            snapshotCaptured = false;
            ImageCaptured(EventArgs.DocCapInProcess, EventArgs.DocCapFile);
        }

        void View_RequestUpdateFileTransferButton()
        {
            View.ShowTransferButton = AllowFileTransfer();
        }

        object View_RequestSnapshot()
        {
            View.ShowWaitIndicator();
            waitingForSnapshot = true;
            // The watchdog is started before Snapshot is requested. A snapshot event clears
            // waitingForSnapshot. If it is still set after 20 seconds, a timeout error is raised.
            WaitingForSnapshot(20000);
            if (!View.DocumentImagingObject.Snapshot())
            {
                View.HideWaitIndicator();
                View.ShowErrorMessage(ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_SnapshotError"));
                return false;
            }
            // Capture stays blocked until ImageCaptured or the error handler turns it back on.
            View.AllowCapture = false;
            return true;
        }

        void View_DocumentImagingError(object sender, Intermec.DataCollection.ErrorEventArgs args)
        {
            View.HideWaitIndicator();
            string eventText = string.Empty;
            if (args.CaptureClosed)
            {
                eventText = ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_CaptureClosed");
                View.HidePreview();
            }
            else if (args.CaptureError)
            {
                eventText = ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_CaptureError");
                View.HidePreview();
            }
            else if (args.FileSaveError)
            {
                eventText = ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_SnapshotSaveError");
                View.HidePreview();
            }
            else if ( args.LimitStorageWarning)
            {
                // Both storage messages have two wordings, chosen by whether the user may edit the
                // memory limit: All, Storage and MemoryLimit must all be allowed.
                if (ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.All && ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Storage && ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.MemoryLimit)
                    eventText = ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_MemoryLimit_Warning_AllowEditOn");
                else
                    eventText = ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_MemoryLimit_Warning_AllowEditOff");
            }
            else if (args.ExceedStorageLimit)
            {
                View.HidePreview();
                if (ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.All && ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Storage && ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.MemoryLimit)
                    eventText = ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_MemoryLimit_FileRejected_AllowEditOn");
                else
                    eventText = ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_MemoryLimit_FileRejected_AllowEditOff");
            }
            else
            {
                eventText = args.ErrorMessage;
                View.HidePreview();
            }
            View.ShowWarningMessage(eventText);
            View.AllowCapture = true;
        }

        #endregion
        #region SmartSystems API events

        void Reboot_Rebooting(object sender, EventArgs e)
        {
            // Before a reboot, the device settings are restored and capture is released.
            DeinitializeDocumentCapture();
        }

        #endregion
        #endregion
        #region Operations
        string GenerateAssociatedTextFile(string filename)
        {
            if (!string.IsNullOrEmpty(filename))
                return Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename) + ".txt");
            // A null or empty name is returned unchanged.
            return filename;
        }

        void ConfigureView()
        {
            bool galleryComponentFound = false;
            View.ShowAboutButton = false;
            View.ShowGalleryButton = false;
            View.ShowLocationServicesButton = false;
            try
            {
                // Each component is created only to read its Name and Supported values, then
                // disposed. A failure in one component is skipped, so the others are still
                // checked.
                List<Intermec.Components.TypeInfo> types = ReflectionHelper.GetTypes(typeof(IComponent));
                IComponent component = null;
                for (int i = 0; i < types.Count; i++)
                {
                    try
                    {
                        component = (IComponent)ReflectionHelper.CreateInstance(types[i]);
                        if (component.Name == "About")
                            View.ShowAboutButton = true;
                        else if (component.Name == "Gallery")
                            galleryComponentFound = true;
                        else if (component.Name == "Location Services")
                        {
                            if (component.Supported)
                                View.ShowLocationServicesButton = true;
                        }
                        if (component != null)
                            component.Dispose();
                        component = null;
                    }
                    catch
                    {
                    }
                }
            }
            catch (TypeLoadException ex)
            {
                View.ShowErrorMessage(ex.ToString());
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            // Read and apply settings...
            ReadSettings();
            View.ShowTransferButton = AllowFileTransfer();
            View.ShowSettingsButton = AllowSettingsView();
            View.ShowIndexSettingsButton = AllowIndexSettingsView();
            // In test mode the exit confirmation is never shown, so closing the form does not wait
            // for a user.
            View.ShowExitConfirmation = ShowExitConfirmation && !this.TestRunning;
            
            View.ShowGalleryButton = galleryComponentFound && ApplicationConfiguration.DocumentCaptureSettings.AllowGallery;
            // ...finally update the views
            View.UpdateView();
        }

        bool AllowFileTransfer()
        {
            bool retvalue = false;
            // Transfer is offered only when a destination is set, the capture folder exists and
            // contains at least one file, and the transfer component is present.
            if (!string.IsNullOrEmpty(ApplicationConfiguration.FileTransferSettings.DestinationPath) && (View.DocumentImagingObject != null) && Directory.Exists(View.DocumentImagingObject.CapturedDocumentLocation) && Directory.GetFiles(View.DocumentImagingObject.CapturedDocumentLocation).Length > 0 && ReflectionHelper.ComponentExists("Batch File Transfer"))
                    retvalue = true;
            return retvalue;
        }

        bool AllowSettingsView()
        {
            bool retValue = false;
            // Settings require the global edit permission plus at least one section permission,
            // and a capture object must exist.
            if (ApplicationConfiguration.DocumentCaptureSettings != null && ApplicationConfiguration.DocumentCaptureSettings.AllowEdit != null)
                if (ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.All)
                    if (ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Advanced 
                    || ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.General 
                    || ApplicationConfiguration.DocumentCaptureSettings.AllowEdit.Conditioning)
                        if (View.DocumentImagingObject != null)
                            retValue = true;
            return retValue;
        }

        bool AllowIndexSettingsView()
        {
            bool retValue = false;
            // The index button appears only when index changes are allowed and at least one of the
            // first four fields is in use. field5 does not affect this.
            if(View.DocumentImagingObject != null &&
            ApplicationConfiguration.FileIndexInformation != null && 
            ApplicationConfiguration.FileIndexInformation.allowIndexInformationChanges != AllowIndexInformationChanges.Disabled )
                if(!ApplicationConfiguration.FileIndexInformation.field1.Empty ||
                    !ApplicationConfiguration.FileIndexInformation.field2.Empty ||
                    !ApplicationConfiguration.FileIndexInformation.field3.Empty ||
                    !ApplicationConfiguration.FileIndexInformation.field4.Empty )
                {
                    retValue = true;
                }
            return retValue;
        }

        void ReadSettings()
        {
            try
            {
                if (View.DocumentImagingObject != null)
                {
                    // Defaults are copied from the live capture object first. The values loaded
                    // afterwards are then applied back to it.
                    ApplicationConfiguration.DocumentCaptureSettings.CopySettings(View.DocumentImagingObject);
                
                    // An existing XML file is used as the whole configuration. Otherwise each
                    // section is loaded separately.
                    if (!string.IsNullOrEmpty(XmlSettingsFilePath) && File.Exists(XmlSettingsFilePath))
                        ApplicationConfiguration.ReadConfiguration(XmlSettingsFilePath);
                    else
                    {
                        ApplicationConfiguration.FileIndexInformation.Load();
                        ApplicationConfiguration.FileTransferSettings.Load();
                        ApplicationConfiguration.DocumentCaptureSettings.General.Load();
                    }
                    ApplicationConfiguration.DocumentCaptureSettings.ApplySettings(View.DocumentImagingObject, ApplicationConfiguration.FileIndexInformation);
                    CheckForLocationServiceReboot();
                }
            }
            catch(Exception ex)
            {
                View.ShowErrorMessage(ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_FailedReadingSettings"));
                DebugLog.Write( DebugLog.LOGLEVEL.ERROR, ex.ToString() );
            }
        }

        void CreateCSV( string imageName )
        {
            //Create the Associated Text file
            string textFile= GenerateAssociatedTextFile(imageName);
            // A name that does not start with a backslash is treated as relative and is placed
            // under the capture folder. Rooted device paths are kept as they are.
            if (!textFile.StartsWith(@"\") && !Path.IsPathRooted(textFile))
                textFile = View.DocumentImagingObject.CapturedDocumentLocation + Path.DirectorySeparatorChar + textFile;
            int i = 1;
            // This is measured once, before the loop, from the unsuffixed path. The cut point must
            // stay fixed while the suffixed names grow longer.
            int newLengthMinus4 = textFile.Length - 4;
            // An existing text file is never overwritten. A numbered sibling is created instead,
            // so an index record from an earlier capture with the same base name survives.
            while( File.Exists (textFile) )
            {
                // Each retry cuts the candidate back to the original length minus the four
                // characters of ".txt", so suffixes replace each other instead of piling up. For
                // example "\Docs\img.txt" becomes "\Docs\img_1.txt", then "\Docs\img_2.txt", never
                // "\Docs\img_1_2.txt".
                textFile = textFile.Substring(0,newLengthMinus4) + "_" + i + ".txt";
                i++;
            }
            StreamWriter fileWriter = null;
            try
            {
                fileWriter = new StreamWriter(textFile);
                WriteFieldToCSV(fileWriter, ApplicationConfiguration.FileIndexInformation.field1);
                WriteFieldToCSV(fileWriter, ApplicationConfiguration.FileIndexInformation.field2);
                WriteFieldToCSV(fileWriter, ApplicationConfiguration.FileIndexInformation.field3);
                WriteFieldToCSV(fileWriter, ApplicationConfiguration.FileIndexInformation.field4);
                WriteFieldToCSV(fileWriter, ApplicationConfiguration.FileIndexInformation.field5);
            }
            catch { }
            finally
            {
                if (fileWriter != null)
                {
                    fileWriter.Close();
                    fileWriter = null;
                }
            }
        }

        void WriteFieldToCSV(StreamWriter writer, IndexFieldSetting field)
        {
            // Empty fields write nothing, so the file holds one line per field that is in use.
            if (!field.Empty)
            {
                string tmpString = field.DisplayName;
                // Leading and trailing quotes are removed because the value is wrapped in quotes
                // again below. For example, "\"Name\"" is written as "Name".
                while (tmpString.StartsWith("\""))
                    tmpString = tmpString.Substring(1);
                while (tmpString.EndsWith("\""))
                    tmpString = tmpString.Substring(0, tmpString.Length - 1);
                writer.Write("\"" + tmpString + "\",");
                //--------------------
                tmpString = field.Value ?? string.Empty;
                // An empty value falls back to the default only when exactly one default is
                // defined.
                if ((tmpString == null || tmpString.Length == 0) && field.DefaultValue.Count == 1)
                    tmpString = field.DefaultValue[0];
                while (tmpString.StartsWith("\""))
                    tmpString = tmpString.Substring(1);
                while (tmpString.EndsWith("\""))
                    tmpString = tmpString.Substring(0, tmpString.Length - 1);
                writer.WriteLine("\""+tmpString+"\"");
            }
        }

        void InitializeDocumentCapture()
        {
            // A new object is only created when none exists. Calling this while capture is active
            // does nothing.
            if (View.DocumentImagingObject == null)
            {
                try
                {
                    try
                    {
                        // The camera state is read before the camera object is created. If the
                        // camera fails, the catch below reads the imager state instead.
                        previousDocCapState = SmartSystemsAPIWrapper.Camera_DocumentCaptureEnable;
                        
                        View.DocumentImagingObject = new DocumentCapture("Camera");
                        SaveInitialSettings();
                        View.AllowFullScreenViewFinder = DCEDriversVersion >= minFullScreenViewfinderVersion;
                        View.SetupVideoPreview();
                        DocumentCaptureSettings.CameraSupported = true;
                    }
                    catch (Exception camex)
                    {
                        camex.ToString();
                        DocumentCaptureSettings.CameraSupported = false;
                        previousDocCapState = SmartSystemsAPIWrapper.Imager_DocumentCaptureEnable;
                        // Falling back to the imager first disposes the shared barcode scanner
                        // instance and clears its stored reference. The imager is then opened by
                        // the document capture object.
                        BarcodeScanner.GetInstance().Dispose();
                        ObjectStore.Set("FeaturesDemoComponents.BarcodeReader", null);
                        
                        View.DocumentImagingObject = new DocumentCapture();
                        SaveInitialSettings();
                    }
                    View.UsingCamera = DocumentCaptureSettings.CameraSupported;
                    if (DocumentCaptureSettings.CameraSupported)
                    {
                        RecordButtonActions(View.DocumentImagingObject);

                        View.DocumentImagingObject.TrySetButtonAction(ButtonID.Left, DocumentCaptureSettings.TriggerAction);
                        View.DocumentImagingObject.TrySetButtonAction(ButtonID.Right, DocumentCaptureSettings.TriggerAction);
                    }
                    View.DocumentImagingObject.EnableDocumentCapture = EnableDocumentCaptureValue.ENABLE;
                    View.DocumentImagingObject.SetTriggerEnable(true);
                    // The capture ratio is capped at 85. Larger stored values are lowered, and
                    // smaller ones are left unchanged.
                    if (View.DocumentImagingObject.ImageAreaCaptureRatio > 85)
                        View.DocumentImagingObject.ImageAreaCaptureRatio = 85;
                    // The same TIFF and colour rule is enforced at start-up. A stored TIFF plus
                    // ColorOrGrayscale pair is forced to MONO before any capture.
                    if (View.DocumentImagingObject.OutputCompression == OutputCompressionValue.TIFF && View.DocumentImagingObject.ColorMode == ColorModeValue.ColorOrGrayscale)
                        View.DocumentImagingObject.ColorMode = ColorModeValue.MONO;
                }
                catch (Exception ex)
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString());
                    if (ex is DocumentCaptureFirmwareSupportException)
                    {
                        string errorMessage = ex.Message;
                        View.ShowErrorMessage(ex.Message);
                    }
                    else if (ex is DocumentCaptureException)
                    {
                        DocumentCaptureException dex = (DocumentCaptureException)ex;
                        // -3, -4 and -5 show a specific message and then fall through to the
                        // generic message below. -6 is rethrown instead, out of start-up to the
                        // caller of Start.
                        if (dex.hResult == -3)
                            View.ShowErrorMessage(ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_UnsupportedError"));
                        else if (dex.hResult == -4)
                            View.ShowErrorMessage(ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_AlreadyInUse"));
                        else if (dex.hResult == -5)
                            View.ShowErrorMessage(ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_ImagerDisabledByPolicy"));
                        else if (dex.hResult == -6)
                            throw ex;
                    }
                    else if (ex is ImagerException)
                    {
                        ex.ToString();
                        View.ShowErrorMessage(ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_ImagerError"));
                    }
                    AddErrorToTestLog("Init DORDAVAN", ex.Message);
                    View.ShowErrorMessage(ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_DocumentObjectError"));
                    // After any failure the reference is cleared. Every other path checks for null
                    // and treats capture as unavailable.
                    View.DocumentImagingObject = null;
                }
            }
        }

        void RecordButtonActions(DocumentCapture docCap)
        {
            if (docCap != null && DocumentCaptureSettings.CameraSupported)
            {
                Type tButtons = typeof(ButtonID);
                FieldInfo[] buttons = tButtons.GetFields(BindingFlags.Public | BindingFlags.Static);
                ButtonID[] buttonIDs = new ButtonID[buttons.Length];
                ButtonActionType actionType = ButtonActionType.DocumentCapture;
                // The map is cleared before it is refilled, so Add never sees a key twice when
                // capture is reinitialised.
                buttonActions.Clear();
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttonIDs[i] = (ButtonID)buttons[i].GetValue(null);
                    // actionType is passed by ref and is not reset between buttons. If a read
                    // fails, the button records the value left over from the previous button, or
                    // DocumentCapture for the first one.
                    docCap.TryGetButtonAction(buttonIDs[i], ref actionType);
                    buttonActions.Add(buttonIDs[i], actionType);
                }
            }
        }

        void SaveInitialSettings()
        {
            previousTriggerEnabled = View.DocumentImagingObject.GetTriggerEnable();

            if (DocumentCaptureSettings.CameraSupported)
            {
                FeaturesDemoComponents.BarcodeScanner.TurnScanner(false);
                previousFocusMode = View.DocumentImagingObject.FocusMethod;
                previousFlashMode = View.DocumentImagingObject.FlashMethod;
                previousTorchMode = View.DocumentImagingObject.TorchMethod;
                previousViewFinderEnabled = View.DocumentImagingObject.ViewFinderEnable;
                string currentbox = View.DocumentImagingObject.GetViewFinderCoordinates();
                // The coordinates are expected as four comma-separated integers. If any part fails
                // to parse, the whole saved rectangle is discarded, so restore never applies a
                // partial box.
                string[] coords = currentbox.Split(',');
                if (coords.Length == 4)
                {
                    previousViewfinderCoords = new int[4];
                    for (int i = 0; i < 4; i++)
                    {
                        try
                        {
                            previousViewfinderCoords[i] = int.Parse(coords[i]);
                        }
                        catch
                        {
                            previousViewfinderCoords = null;
                            break;
                        }
                    }
                }
            }
        }

        void RestoreInitialSettings()
        {
            if(DocumentCaptureSettings.CameraSupported)
            {
                // previousDocCapState was read from the camera or the imager flag depending on
                // which device opened. It is written back to the same one.
                SmartSystemsAPIWrapper.Camera_DocumentCaptureEnable = previousDocCapState;
            }
            else
                SmartSystemsAPIWrapper.Imager_DocumentCaptureEnable = previousDocCapState;

            RestoreButtonActions(View.DocumentImagingObject);
            View.DocumentImagingObject.SetTriggerEnable(previousTriggerEnabled);
            View.DocumentImagingObject.FileNameTemplate = ApplicationConfiguration.DocumentCaptureSettings.Storage.FileNameTemplate;

            if (DocumentCaptureSettings.CameraSupported)
            {
                View.DocumentImagingObject.ViewFinderEnable = previousViewFinderEnabled;
                if (previousViewfinderCoords != null && previousViewfinderCoords.Length == 4)
                {
                    try
                    {
                        View.DocumentImagingObject.SetViewFinderCoordinates(previousViewfinderCoords[0], previousViewfinderCoords[1], previousViewfinderCoords[2], previousViewfinderCoords[3]);
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString());
                    }
                }
                View.DocumentImagingObject.SnapShotFileNameTemplate = ApplicationConfiguration.DocumentCaptureSettings.Storage.SnapshotFileNameTemplate;
            }
        }
        
        void LicenseCheck()
        {
            if (!LicensingCheck.IsLicensed)
            {
                int daysLeft = LicensingCheck.DemoLicenseDaysRemaining;
                // The message must wait until the form has raised Load. An extra 500 ms delay
                // follows before the view is used.
                while (!viewLoaded)
                    Thread.Sleep(500);
                Thread.Sleep(500);//There was a problem calling the view with out this
                // Days 1 to 30 show a countdown. Any other value, including 0 or more than 30,
                // shows the unlicensed message.
                if (daysLeft > 0 && daysLeft <= 30)
                {
                    View.ShowWarningMessage(string.Format(ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_DemoLicense"), LicensingCheck.DemoLicenseDaysRemaining));
                }
                else
                    View.ShowWarningMessage(ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_NoLicense"));
            }
        }

        void DeinitializeDocumentCapture()
        {
            if (View != null && View.DocumentImagingObject != null)
            {
                // Settings are restored through the live object, so this must run before Dispose
                // clears the reference.
                RestoreInitialSettings();
                View.DocumentImagingObject.Dispose();
                View.DocumentImagingObject = null;
            }
        }

        void RestoreButtonActions(DocumentCapture docCap)
        {
            if (DocumentCaptureSettings.CameraSupported)
            {
            
                foreach (ButtonID button in buttonActions.Keys)
                {
                    // Every recorded button is put back to its state from before start-up. This
                    // runs only for the camera, which is the only case that filled the map.
                    docCap.TrySetButtonAction(button, buttonActions[button]);
                }
            }
        }

        void AddEventHandlers()
        {
            View.DocumentImagingCapture += new DocumentCaptureEventHandler(View_DocumentImagingCapture);
            View.SnapshotCapture += new SnapshotEventHandler(View_SnapshotCapture);
            View.DocumentImagingError += new Intermec.DataCollection.DocumentCaptureErrorEventHandler(View_DocumentImagingError);
            View.RequestAboutView += new Action(View_RequestAboutView);
            View.RequestDiscardImage += new Set(View_RequestDiscardImage);
            View.RequestFileTransferView += new Action(View_RequestFileTransferView);
            View.RequestGalleryView += new Action(View_RequestGalleryView);
            View.RequestIndexSettingsView += new Set(View_RequestIndexSettingsView);
            View.RequestSaveImage += new Set(View_RequestSaveImage);
            View.RequestSendToServer += new Set(View_RequestSendToServer);
            View.RequestSettingView += new Action(View_RequestSettingsView);
            View.RequestLocationServicesView += new Action(View_RequestLocationServicesView);
            View.RequestUpdateFileTransferButton += new Action(View_RequestUpdateFileTransferButton);
            View.RequestSnapshot += new Get(View_RequestSnapshot);
            View.Load += new EventHandler(View_Load);
            Reboot.Rebooting += new EventHandler(Reboot_Rebooting);
        }

        /// <summary>
        /// Removal uses new delegate instances. This works because delegate equality compares the
        /// target and the method.
        /// </summary>
        void RemoveEventHandlers()
        {
            if (View != null)
            {
                View.DocumentImagingCapture -= new DocumentCaptureEventHandler(View_DocumentImagingCapture);
                View.SnapshotCapture -= new SnapshotEventHandler(View_SnapshotCapture);
                View.DocumentImagingError -= new Intermec.DataCollection.DocumentCaptureErrorEventHandler(View_DocumentImagingError);
                View.RequestAboutView -= new Action(View_RequestAboutView);
                View.RequestDiscardImage -= new Set(View_RequestDiscardImage);
                View.RequestFileTransferView -= new Action(View_RequestFileTransferView);
                View.RequestGalleryView -= new Action(View_RequestGalleryView);
                View.RequestIndexSettingsView -= new Set(View_RequestIndexSettingsView);
                View.RequestSaveImage -= new Set(View_RequestSaveImage);
                View.RequestSendToServer -= new Set(View_RequestSendToServer);
                View.RequestSettingView -= new Action(View_RequestSettingsView);
                View.RequestLocationServicesView -= new Action(View_RequestLocationServicesView);
                View.RequestUpdateFileTransferButton -= new Action(View_RequestUpdateFileTransferButton);
                View.RequestSnapshot -= new Get(View_RequestSnapshot);
                View.Load -= new EventHandler(View_Load);
            }
            // The reboot handler is static, so it is detached even when there is no view.
            Reboot.Rebooting -= new EventHandler(Reboot_Rebooting);
        }

        void CheckForLocationServiceReboot()
        {
            // Recording location needs location services enabled, and enabling them takes a warm
            // boot. If the user agrees, capture is released before the reboot.
            if (DocumentCaptureSettings.SupportsRecordingLocation && View.DocumentImagingObject.GetEnableLocation())
            {
                if (SmartSystemsAPIWrapper.LocationServicesInstalled && !SmartSystemsAPIWrapper.LocationServicesEnabled)
                {
                    if (View.AskYesNoQuestion(ResourceHelper.GetResourceString("DocumentCapture_MessageBox_LS_Reboot")))
                    {
                        SmartSystemsAPIWrapper.LocationServicesEnabled = true;
                        DeinitializeDocumentCapture();
                        Reboot.WarmBootEntryExe(Name);
                    }
                }
            }
        }

        void ImageCaptured(bool processing, string filename)
        {
            if (processing)
            {
                View.ShowWaitIndicator();
                View.AllowCapture = false;
            }
            else
            {
                View.HideWaitIndicator();
                View.AllowCapture = true;
                // A missing or empty file name falls through to the error path, which clears the
                // preview state.
                if (!string.IsNullOrEmpty(filename))
                    if (File.Exists(filename))
                    {
                        // The location is taken when the image arrives. It is written out only
                        // when the user saves the image.
                        captureLocation = GPSSystem.Position;

                        // The index file is written as soon as the image exists, before the user
                        // chooses to keep or discard it. Discarding removes it again.
                        if (ApplicationConfiguration.FileIndexInformation.includeTextFile)
                            CreateCSV(filename);
                        View.ShowPreview(filename);
                        View.ShowSendToServerButton = NetworkIO.Available;
                        showingPreview = filename;
                        return;
                    }
                View.ShowErrorMessage(ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_DocumentCaptureError"));
                View.HidePreview();
                View.ShowSendToServerButton = false;
                showingPreview = string.Empty;
            }
        }

        void WaitingForSnapshot(int timoutMS)
        {
            int begining = Environment.TickCount;
            Thread timeOutThread = new Thread(new ThreadStart(delegate()
            {
                try
                {
                    // This polls every 100 ms against TickCount. The loop ends early as soon as a
                    // snapshot event clears the flag.
                    while (waitingForSnapshot && (begining + timoutMS) > Environment.TickCount)
                    {
                        Thread.Sleep(100);
                    }
                    if (waitingForSnapshot)
                    {
                        waitingForSnapshot = false;
                        // All error flags are false here, so View_DocumentImagingError takes its
                        // last branch and shows this timeout text as the error message.
                        View_DocumentImagingError(null, new Intermec.DataCollection.ErrorEventArgs(false, false, false, false, false, false, false, ResourceHelper.GetResourceString("DocumentCaptureForm_MessageBox_SnapshotTimeout")));
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString());
                }
            }));
            timeOutThread.IsBackground = true;
            timeOutThread.Name = "AlleTix.DORDAVANController.WaitingForSnapshot";
            timeOutThread.Start();
        }
        #endregion
        #endregion

        #region IHasDefaultSettings Members

        public bool UseDefaultSettings
        {
            get
            {
                return useDefaults;
            }
            set
            {
                useDefaults = value;
                if (value)
                    XmlSettingsFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath), defaultXMLConfigFile);
            }
        }

        #endregion

        Version DCEDriversVersion
        {
            get
            {
                // The registry is read once and the result is cached. A missing or non-string
                // value becomes 0.0, which disables the full-screen viewfinder.
                if (_DCEDriversVersion == null)
                {
                    Microsoft.Win32.RegistryKey HKLMSoftwareIntermecVersion = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Intermec\Version");
                    object versionInfo = HKLMSoftwareIntermecVersion.GetValue("DCEDrivers");
                    HKLMSoftwareIntermecVersion.Close();
                    HKLMSoftwareIntermecVersion = null;
                    if (versionInfo is string )
                        _DCEDriversVersion = new Version((string)versionInfo);
                    else
                        _DCEDriversVersion = new Version(0, 0);
                }
                return _DCEDriversVersion;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Capture is released and the view's events detached while View is still set, because
            // both go through View.
            DeinitializeDocumentCapture();
            RemoveEventHandlers();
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
            if (IndexSettingView != null)
            {
                IndexSettingView.Dispose();
                IndexSettingView = null;
            }
        }

        #endregion
    }
}
