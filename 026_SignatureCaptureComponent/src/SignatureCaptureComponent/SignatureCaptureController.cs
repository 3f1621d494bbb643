/*
 * Runs the signature capture screen both as a component and as a self test. Start shows the form
 * modally, and RunTest drives Start on a background thread while it checks the form and its
 * scanner objects. Around the dialog, ApplySettings records the current symbology flags and
 * signature capture settings and installs four capture scenarios; RestoreSettings later writes the
 * recorded values back, so Apply must run before Restore. While the form is open, its events reach
 * the handlers: CaptureComplete renames a new image and reads a GPS fix, SaveCapture writes that
 * fix beside the image, DiscardCapture deletes the image, and a send request uploads it.
 * nextImageIndex links these steps through GetCurrentFileName.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Threading;
using System.Net;

using Intermec.Components;
using Intermec.Components.Shared;
using Intermec.Components.UI;
using Intermec.Components.Test;

using Microsoft.WindowsMobile.Samples.Location;
using Intermec.DataCollection;

using FeaturesDemoComponents;

using ModeType = Intermec.DataCollection.scenario.ModeType;
using BarcodeIdentifierType = Intermec.DataCollection.scenario.BarcodeIdentifierType;
using FilePaddingType = Intermec.DataCollection.scenario.FilePaddingType;
using ProjectiveMappingResolutionType = Intermec.DataCollection.scenario.ProjectiveMappingResolutionType;
using EnableDisable = Intermec.DataCollection.scenario.EnableDisable;
using FocusType = Intermec.DataCollection.scenario.FocusType;
using AutomaticCorrectionType = Intermec.DataCollection.scenario.AutomaticCorrectionType;
using FileOutputFormatType = Intermec.DataCollection.scenario.FileOutputFormatType;

namespace SignatureCaptureComponent
{
    public class SignatureCaptureController : ITest, IComponent, IDisposable, IHasDefaultSettings
    {
        /// <summary>
        /// Returned by Name and ResourceRoot, and pushed into ResourceHelper by the constructor.
        /// </summary>
        const string componentName = "Signature Capture";

        /// <summary>
        /// True only while RunTest is running. Handlers read it to suppress message boxes so an
        /// automated test is never blocked by a modal prompt.
        /// </summary>
        private bool testRunning = false;
        private ITestLog testLog;
        private TestResult testHandlers;

        /// <summary>
        /// Start sets this just before ShowDialog, and RunTest waits on it with a timeout. It is an
        /// auto-reset event, so each Set releases one wait.
        /// </summary>
        private AutoResetEvent uiReady = new AutoResetEvent(false);
        private ISignatureCaptureForm view = null;
        private bool useDefaultSettings = true;
        private bool confirmExit = false;
        /// <summary>
        /// Number used in the next gallery file name. FindNextImageIndex sets it when Start runs,
        /// SaveCapture advances it, and DiscardCapture leaves it unchanged so that the name is
        /// reused.
        /// </summary>
        private int nextImageIndex = 1;
        /// <summary>
        /// Fix taken in CaptureComplete and used once by SaveCapture. Both methods reset it to null
        /// so a stale fix is never written for a later image.
        /// </summary>
        private GpsPosition gpsPosition = null;
        /// <summary>
        /// Created on the first send request and then kept, so its StateChange subscription lasts
        /// until Dispose detaches it.
        /// </summary>
        private NetworkIO networkIO;
        /// <summary>
        /// Scanner enable state read at the start of Start and written back after the dialog
        /// closes, whatever the form did to the scanner in between.
        /// </summary>
        private bool savedScannerEnabled = false;

        // Saved settings stuff
        private bool savedQrCodeEnabled = false;
        /// <summary>
        /// The saved* flags and savedSettings are filled by ApplySettings and read by
        /// RestoreSettings.
        /// </summary>
        private bool savedPdf417Enabled = false;
        private bool saved128Enabled = false;
        /// <summary>
        /// Snapshot of the form's signature capture settings. If ApplySettings throws before taking
        /// it, it stays null, and the Restore call then fails inside RestoreSettings' try block and
        /// is only logged.
        /// </summary>
        private SigCapSettings savedSettings = null;

        public SignatureCaptureController()
        {
            // GetResourceString and GetResourceImage read ResourceHelper's static field directly,
            // so setting it here points every resource lookup at this component's name.
            ResourceHelper.ComponentName = componentName;
        }

        #region IComponent members

        public string Name
        {
            get { return componentName; }
        }

        /// <summary>
        /// Shows the form modally and blocks the calling thread until the form closes. When the
        /// hardware is unsupported, it returns the exception object instead of throwing it.
        /// </summary>
        public object Start(params object[] parameters)
        {
            if (!Supported)
            {
                return new NotSupportedException();
            }

            savedScannerEnabled = BarcodeScanner.ScannerEnable;

            if (View == null)
            {
                // An existing form is reused, so a caller can set View before Start.
                View = new SignatureCaptureForm();
            }

            View.TestMode = TestRunning;

            if (UseDefaultSettings)
            {
                // Settings must be applied before the form is shown, because the form's scanner
                // settings objects are changed in place.
                ApplySettings();
            }

            // Handlers are attached for the lifetime of the dialog only and removed right after
            // ShowDialog returns, so the same subscription is never added twice across repeated
            // Start calls.
            AddEventHandlers();

            if (!Directory.Exists(AppSettings.Globals.GalleryPath))
            {
                Directory.CreateDirectory(AppSettings.Globals.GalleryPath);
            }

            // Must follow the directory check, because FindNextImageIndex lists files in the
            // gallery folder.
            FindNextImageIndex();

            View.ShowExitConfirmation = this.ShowExitConfirmation;
            View.ShowSendToServer = NetworkIO.Available;

            // Signals RunTest that the form exists and its handlers are attached. ShowDialog then
            // takes over this thread.
            uiReady.Set();
            View.ShowDialog();

            // Everything from here on runs only after the form closes, whether the user closed it
            // or RunTest called View.Close.
            RemoveEventHandlers();

            if (UseDefaultSettings)
            {
                RestoreSettings();
            }

            BarcodeScanner.ScannerEnable = savedScannerEnabled;
            
            return null;
        }

        #endregion

        #region ITest Members

        /// <summary>
        /// Starts the UI on its own thread, records an 'UI Validation' section and an 'IDL objects'
        /// section in the test log, then closes the UI. Each check is ANDed into result, and each
        /// failure message is appended to resultString. Both are reported to TestComplete
        /// subscribers once the log has been saved.
        /// </summary>
        public object RunTest(params object[] testParameters)
        {
            testRunning = true;

            testLog = TestLogFactory.CreateTestLog();

            bool result = true;
            bool r = false;
            string resultString = string.Empty;

            testLog.StartTest("UI Validation");

            // Start blocks in ShowDialog, so it runs on a separate thread. Marking it as a
            // background thread means it does not keep the process alive.
            Thread thread = new Thread(new ThreadStart(delegate { Start(null); }));
            thread.IsBackground = true;
            thread.Name = "Signature Capture Test UI Thread";
            thread.Start();

            // Returns false after 5000 ms if Start has not reached uiReady.Set, for example when
            // Start returned early because the hardware is unsupported.
            r = uiReady.WaitOne(5000, false);
            result &= r;
            testLog.AddTestResult("UI Start up", r, "UI did not start up in 5 seconds");

            if (!r)
            {
                resultString += ("UI did not start up in 5 seconds" + "\r\n");
            }
            else if (View != null && View is Form)
            {
                // Waits for ShowDialog to make the window, so the check runs on its thread and
                // the form is not closed before ShowDialog shows it.
                while (!((Form)View).IsHandleCreated)
                {
                    Thread.Sleep(50);
                }
                r = DefaultUITest.TestForm((Form)View);
                result &= r;
                testLog.AddTestResult("UI elements check", r, "UI is missing some elements");
            }
            else
            {
                testLog.SkippedTest("UI elements check");
            }

            testLog.EndTest();

            // Runs whether or not the UI check passed; Test_IDL records skips itself when View is
            // null.
            r = Test_IDL();
            result &= r;

            if(!r)
            {
                resultString += ("IDL object creation failed" + "\r\n");
            }

            testLog.Save(@"Signature Capture Test.xml");
            if (View != null)
            {
                // Closing the form ends ShowDialog on the test UI thread. Start then removes its
                // handlers and restores the settings there; this waits for it, because the main
                // program disposes the component once RunTest returns.
                View.Close();
                thread.Join();
            }

            if (testHandlers != null)
            {
                // Subscribers receive the combined result: true only if the start-up check, the UI
                // check when it ran, and the object checks all passed.
                testHandlers(this, result, resultString);
            }

            testRunning = false;

            return null;
        }

        public event TestResult TestComplete
        {
            // Synchronized locks on the instance, so concurrent add and remove calls cannot lose a
            // subscriber when the delegate list is rebuilt.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                testHandlers = (TestResult)Delegate.Combine(testHandlers, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                testHandlers = (TestResult)Delegate.Remove(testHandlers, value);
            }
        }

        public bool TestRunning
        {
            get
            {
                return testRunning;
            }
        }

        #endregion

        #region Testing

        /// <summary>
        /// Checks that the form created both scanner settings objects, and that the scanner is
        /// enabled with all four scenarios in Enable mode, as ApplySettings sets them. With no
        /// form, the result is false and all three checks are logged as skipped.
        /// </summary>
        private bool Test_IDL()
        {
            bool result = true;
            bool r = false;

            testLog.StartTest("IDL objects");

            if (View != null)
            {
                r = View.BarcodeScannerSettings != null;
                result &= r;
                testLog.AddTestResult("Barcode reader created OK",
                                     r,
                                     "FAILED");

                r = View.SignatureCaptureSettings != null;
                result &= r;
                testLog.AddTestResult("Signature capture object OK",
                                     r,
                                     "FAILED");

                // The enable check reads members of both objects, so it runs only when both exist;
                // otherwise it is logged as skipped instead of throwing.
                if (View.BarcodeScannerSettings != null &&
                    View.SignatureCaptureSettings != null)
                {
                    r = (View.BarcodeScannerSettings.ScannerEnable &&
                        View.SignatureCaptureSettings.Scenario1.Mode == ModeType.Enable &&
                        View.SignatureCaptureSettings.Scenario2.Mode == ModeType.Enable &&
                        View.SignatureCaptureSettings.Scenario3.Mode == ModeType.Enable &&
                        View.SignatureCaptureSettings.Scenario4.Mode == ModeType.Enable);
                    result &= r;
                    testLog.AddTestResult("Signature capture enabled",
                                         r,
                                         "Signature capture is not enabled");
                }
                else
                {
                    testLog.SkippedTest("Signature capture enabled");
                }
            }
            else
            {
                result = false;
                testLog.SkippedTest("Barcode reader created OK");
                testLog.SkippedTest("Signature capture object created OK");
                testLog.SkippedTest("Signature capture enabled");
            }

            testLog.EndTest();

            return result;
        }

        #endregion


        public ISignatureCaptureForm View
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


        public bool UseDefaultSettings
        {
            get
            {
                return useDefaultSettings;
            }
            set
            {
                useDefaultSettings = value;
            }
        }


        public bool ShowExitConfirmation
        {
            get
            {
                return confirmExit;
            }
            set
            {
                confirmExit = value;
            }
        }


        /// <summary>
        /// Start refuses to run when this is false.
        /// </summary>
        public bool Supported
        {
            get
            {
                return HardwareInfo.SupportsSignatureCapture;
            }
        }


        public string ResourceRoot
        {
            get { return this.Name; }
        }

        #region Settings save/restore/apply

        /// <summary>
        /// Records the enable flags of three symbologies and turns them on, snapshots the capture
        /// settings, and then configures Scenario1 to Scenario4. Each scenario takes effect only at
        /// its Apply call. An exception stops the sequence, so the scenarios after the failing step
        /// keep their previous values, and the exception is only logged.
        /// </summary>
        private void ApplySettings()
        {
            if (View != null)
            {
                try
                {
                    // QR Barcode must be enabled for the test to pass
                    savedQrCodeEnabled = this.View.BarcodeScannerSettings.symbology.QrCode.Enable;
                    this.View.BarcodeScannerSettings.symbology.QrCode.Enable = true;

                    // Pdf417 Barcode must be enabled for the test to pass
                    savedPdf417Enabled = View.BarcodeScannerSettings.symbology.Pdf417.Enable;
                    View.BarcodeScannerSettings.symbology.Pdf417.Enable = true;

                    // Code128 must be enabled for the test to pass
                    saved128Enabled = View.BarcodeScannerSettings.symbology.Code128.Enable;
                    View.BarcodeScannerSettings.symbology.Code128.Enable = true;

                    // Save the current settings to restore them later
                    savedSettings = new SigCapSettings(View.SignatureCaptureSettings);

                    // Since the CS40 has a green light that is very hard to see on the white target
                    // we increase the light level of the CS40 to compensate
                    if (HardwareInfo.GetDeviceType().IndexOf("CS40") >= 0)
                    {
                        View.SignatureCaptureSettings.LightGoal = 200;
                    }

                    // Scenario1 settings
                    View.SignatureCaptureSettings.Scenario1.Mode = ModeType.Enable;
                    View.SignatureCaptureSettings.Scenario1.BarcodeIdentifier = BarcodeIdentifierType.QrCode;
                    // RunTest and the Barcode handler match masks through IsSigCapBarcode, which
                    // removes every '*' and uses the rest as a regular expression matched anywhere
                    // in the data.
                    View.SignatureCaptureSettings.Scenario1.BarcodeMask = "*15213382";
                    // A length of 0 accepts barcodes of any length in IsSigCapBarcode.
                    View.SignatureCaptureSettings.Scenario1.BarcodeLength = 0;
                    View.SignatureCaptureSettings.Scenario1.Filename = AppSettings.Globals.GalleryPath + @"\15213382";
                    View.SignatureCaptureSettings.Scenario1.FilePadding = FilePaddingType.DigitLeadingZeroes;
                    View.SignatureCaptureSettings.Scenario1.BarcodeHeight = 6;
                    View.SignatureCaptureSettings.Scenario1.BarcodeWidth = 45;
                    View.SignatureCaptureSettings.Scenario1.HorizontalOffset = 2;
                    View.SignatureCaptureSettings.Scenario1.VerticalOffset = 33;
                    View.SignatureCaptureSettings.Scenario1.AreaWidth = 80;
                    View.SignatureCaptureSettings.Scenario1.AreaHeight = 60;
                    View.SignatureCaptureSettings.Scenario1.ProjectiveMappingResolution = ProjectiveMappingResolutionType.OneOver640x480;
                    View.SignatureCaptureSettings.Scenario1.ContrastEnhancement = EnableDisable.Enable;
                    View.SignatureCaptureSettings.Scenario1.Sharpening = EnableDisable.Enable;
                    View.SignatureCaptureSettings.Scenario1.QualitySetting = 90;
                    View.SignatureCaptureSettings.Scenario1.Apply();

                    // Scenario2 settings
                    View.SignatureCaptureSettings.Scenario2.Mode = ModeType.Enable;
                    View.SignatureCaptureSettings.Scenario2.BarcodeIdentifier = BarcodeIdentifierType.QrCode;
                    View.SignatureCaptureSettings.Scenario2.BarcodeMask = "*15213384";
                    View.SignatureCaptureSettings.Scenario2.BarcodeLength = 0;
                    View.SignatureCaptureSettings.Scenario2.BarcodeHeight = 6;
                    View.SignatureCaptureSettings.Scenario2.BarcodeWidth = 45;
                    View.SignatureCaptureSettings.Scenario2.HorizontalOffset = -5;
                    View.SignatureCaptureSettings.Scenario2.VerticalOffset = 33;
                    View.SignatureCaptureSettings.Scenario2.AreaWidth = 112;
                    View.SignatureCaptureSettings.Scenario2.AreaHeight = 60;
                    View.SignatureCaptureSettings.Scenario2.Filename = AppSettings.Globals.GalleryPath+@"\15213384";
                    View.SignatureCaptureSettings.Scenario2.FilePadding = FilePaddingType.DigitLeadingZeroes;
                    View.SignatureCaptureSettings.Scenario2.ProjectiveMappingResolution = ProjectiveMappingResolutionType.OneOver640x480;
                    View.SignatureCaptureSettings.Scenario2.ContrastEnhancement = EnableDisable.Enable;
                    View.SignatureCaptureSettings.Scenario2.Sharpening = EnableDisable.Enable;
                    View.SignatureCaptureSettings.Scenario2.QualitySetting = 90;
                    View.SignatureCaptureSettings.Scenario2.Apply();

                    // Scenario3 settings
                    View.SignatureCaptureSettings.Scenario3.Mode = ModeType.Enable;
                    View.SignatureCaptureSettings.Scenario3.BarcodeIdentifier = BarcodeIdentifierType.Code128;
                    View.SignatureCaptureSettings.Scenario3.FocusCheck = FocusType.Enable;
                    View.SignatureCaptureSettings.Scenario3.BarcodeLength = 0;
                    // After '*' is removed this becomes the pattern SIG, so any Code128 value
                    // containing SIG, such as SIG1234, selects this scenario.
                    View.SignatureCaptureSettings.Scenario3.BarcodeMask = "SIG*";
                    View.SignatureCaptureSettings.Scenario3.ImageRatioCheck = 0;
                    SignatureCaptureHelpers.SetCaptureArea(View.SignatureCaptureSettings.Scenario3, new Rectangle(-97, -20, 73, 40));
                    SignatureCaptureHelpers.SetBarcodeSize(View.SignatureCaptureSettings.Scenario3, new Size(22, 22));
                    View.SignatureCaptureSettings.Scenario3.Filtering = 0;
                    View.SignatureCaptureSettings.Scenario3.ProjectiveMappingResolution = ProjectiveMappingResolutionType.OneOver1024x768;
                    View.SignatureCaptureSettings.Scenario3.ContrastEnhancement = EnableDisable.Enable;
                    View.SignatureCaptureSettings.Scenario3.Sharpening = EnableDisable.Enable;
                    View.SignatureCaptureSettings.Scenario3.AutomaticCorrection = AutomaticCorrectionType.None;
                    View.SignatureCaptureSettings.Scenario3.Filename = @"\signature";
                    View.SignatureCaptureSettings.Scenario3.FileOutputFormat = FileOutputFormatType.JPEG;
                    View.SignatureCaptureSettings.Scenario3.QualitySetting = 75;
                    View.SignatureCaptureSettings.Scenario3.FilePadding = FilePaddingType.DigitAppend;
                    // ICBrightness is written only on hardware that reports image conditioning
                    // support, so the other scenario settings still apply on hardware without it.
                    if (View.SignatureCaptureSettings.SupportSigCapImageConditioning)
                    {
                        View.SignatureCaptureSettings.Scenario3.ICBrightness = 25;
                    }
                    View.SignatureCaptureSettings.Scenario3.Apply();

                    // Scenario4 settings
                    View.SignatureCaptureSettings.Scenario4.Mode = ModeType.Enable;
                    View.SignatureCaptureSettings.Scenario4.BarcodeIdentifier = BarcodeIdentifierType.Code39;
                    View.SignatureCaptureSettings.Scenario4.Filtering = 0;
                    View.SignatureCaptureSettings.Scenario4.ProjectiveMappingResolution = ProjectiveMappingResolutionType.OneOver640x480;
                    View.SignatureCaptureSettings.Scenario4.ContrastEnhancement = EnableDisable.Enable;
                    View.SignatureCaptureSettings.Scenario4.Sharpening = EnableDisable.Enable;
                    View.SignatureCaptureSettings.Scenario4.AutomaticCorrection = AutomaticCorrectionType.Contrast | AutomaticCorrectionType.AutoLevel;
                    View.SignatureCaptureSettings.Scenario4.FocusCheck = FocusType.Enable;
                    SignatureCaptureHelpers.SetCaptureArea(View.SignatureCaptureSettings.Scenario4, new Rectangle(-9, 19, 74, 37));
                    SignatureCaptureHelpers.SetBarcodeSize(View.SignatureCaptureSettings.Scenario4, new Size(43, 17));
                    // With an empty mask, only the symbology and an exact length of 10 characters
                    // decide whether a Code39 barcode matches this scenario.
                    View.SignatureCaptureSettings.Scenario4.BarcodeLength = 10;
                    View.SignatureCaptureSettings.Scenario4.BarcodeMask = string.Empty;
                    View.SignatureCaptureSettings.Scenario4.ImageRatioCheck = 0;
                    View.SignatureCaptureSettings.Scenario4.Filename = @"\signature";
                    View.SignatureCaptureSettings.Scenario4.FileOutputFormat = FileOutputFormatType.JPEG;
                    View.SignatureCaptureSettings.Scenario4.QualitySetting = 75;
                    View.SignatureCaptureSettings.Scenario4.FilePadding = FilePaddingType.DigitAppend;
                    View.SignatureCaptureSettings.Scenario4.Apply();
                }
                catch (Exception ex)
                {
                    // Most likely caused by running this component on an emulator or something else
                    // that doesn't have signature capture trigger support
                    DebugLog.Write(ex);
                }
            }
        }


        /// <summary>
        /// Writes the values recorded by ApplySettings back to the form's scanner objects. Each
        /// symbology is null-checked on its own, so one missing symbology does not stop the others.
        /// It is called after the dialog, around a loopback send, and from Dispose, and calling it
        /// again rewrites the same recorded values.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                if (View != null)
                {
                    if (View.BarcodeScannerSettings != null && View.BarcodeScannerSettings.symbology != null)
                    {
                        // Restore QR Barcode settings
                        if (View.BarcodeScannerSettings.symbology.QrCode != null)
                        {
                            View.BarcodeScannerSettings.symbology.QrCode.Enable = savedQrCodeEnabled;
                        }

                        // Restore PDF417 Barcode settings
                        if (View.BarcodeScannerSettings.symbology.Pdf417 != null)
                        {
                            View.BarcodeScannerSettings.symbology.Pdf417.Enable = savedPdf417Enabled;
                        }

                        // Restore 128 Barcode settings
                        if (View.BarcodeScannerSettings.symbology.Code128 != null)
                        {
                            View.BarcodeScannerSettings.symbology.Code128.Enable = saved128Enabled;
                        }
                    }

                    savedSettings.Restore(View.SignatureCaptureSettings);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex);
            }
        }

        /// <summary>
        /// Paired with RemoveEventHandlers. Removing with new delegate instances works because
        /// delegates with the same target and method compare equal.
        /// </summary>
        private void AddEventHandlers()
        {
            View.CaptureComplete += new CaptureCompleteDelegate(CaptureComplete);
            View.SaveCapture += new SaveCaptureDelegate(SaveCapture);
            View.Barcode += new BarcodeDelegate(Barcode);
            View.DiscardCapture += new EventHandler(DiscardCapture);
            View.RequestSendToServer += new EventHandler(View_RequestSendToServer);
        }

        private void RemoveEventHandlers()
        {
            View.CaptureComplete -= new CaptureCompleteDelegate(CaptureComplete);
            View.SaveCapture -= new SaveCaptureDelegate(SaveCapture);
            View.Barcode -= new BarcodeDelegate(Barcode);
            View.DiscardCapture -= new EventHandler(DiscardCapture);
            View.RequestSendToServer -= new EventHandler(View_RequestSendToServer);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Handles the form's save request. An empty name falls back to the current gallery name.
        /// The index is advanced first, so the next capture gets a fresh name even if writing the
        /// GPS file fails.
        /// </summary>
        private void SaveCapture(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = GetCurrentFileName();
            }

            nextImageIndex++;

            EndSnapshotPreview();

            if (gpsPosition != null)
            {
                if (gpsPosition.FixType == FixType.Gps2Dimensional ||
                    gpsPosition.FixType == FixType.Gps3Dimensional)
                {
                    try
                    {
                        // Replaces the extension with gps. For example, SIG0007.jpg becomes
                        // SIG0007.gps. A name with no '.' gives LastIndexOf -1, so the file is
                        // named just gps.
                        string gpsFname = fileName.Substring(0, fileName.LastIndexOf('.') + 1) + "gps";

                        using (StreamWriter sw = File.CreateText(gpsFname))
                        {
                            string str = string.Empty;
                            DateTime dt = gpsPosition.Time;

                            // Time written as hhmmss.ms. For example, 14:05:09 with 250 ms gives
                            // 140509.250. Milliseconds are not padded, so 5 ms is written as .5.
                            str += string.Format("{0:D2}{1:D2}{2:D2}.{3},", dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
                            // Date written as day, month and two-digit year, each padded to two
                            // digits.
                            str += string.Format("{0:D2}{1:D2}{2:D2},", dt.Day, dt.Month, dt.Year % 100);

                            switch (gpsPosition.FixType)
                            {
                                case FixType.Gps2Dimensional:
                                    str += "2,";
                                    break;

                                case FixType.Gps3Dimensional:
                                    str += "3,";
                                    break;
                            }

                            // A new position built from latitude and longitude only is what gets
                            // formatted in the Datum format.
                            GpsPosition position = new GpsPosition(gpsPosition.Latitude, gpsPosition.Longitude);

                            str += position.ToString(GpsStringFormat.Datum) + ",";

                            str += gpsPosition.SatelliteCount.ToString() + ",";
                            // Altitude and dilution are formatted with the invariant culture, so a
                            // comma decimal separator can never break the comma-separated fields.
                            // M follows the altitude as a unit field.
                            str += gpsPosition.SeaLevelAltitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",M,";
                            str += gpsPosition.SatellitesInViewCount.ToString() + ",";
                            str += gpsPosition.HorizontalDilutionOfPrecision.ToString(System.Globalization.CultureInfo.InvariantCulture);

                            sw.WriteLine(str);
                        }
                    }
                    catch
                    {
                        if (View != null && !TestRunning)
                        {
                            View.Show(ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_GPSInfoSaveError"), 
                                ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_Error"), 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Exclamation, 
                                MessageBoxDefaultButton.Button1);
                        }
                    }
                }
            }

            // Cleared even when no file was written, so the fix belongs only to the capture it was
            // taken for.
            gpsPosition = null;
        }

        /// <summary>
        /// Deletes the current image but leaves nextImageIndex unchanged, so the next capture takes
        /// the same file name again.
        /// </summary>
        private void DiscardCapture(object sender, EventArgs e)
        {
            string fileName = GetCurrentFileName();

            if (fileName != null && fileName != string.Empty)
            {
                try
                {
                    File.Delete(fileName);
                }
                catch
                {
                    if (View != null && !TestRunning)
                    {
                        View.Show(ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_SnapshotDiscardError"), 
                            ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_Error"), 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Exclamation, 
                            MessageBoxDefaultButton.Button1);
                    }
                }
            }

            EndSnapshotPreview();
        }


        /// <summary>
        /// Shows the wait indicator and creates NetworkIO on first use. On a loopback address, the
        /// current file is sent synchronously, and the wait indicator is cleared here. Otherwise it
        /// is sent asynchronously, and networkIO_StateChange clears the indicator and shows the
        /// outcome.
        /// </summary>
        private void View_RequestSendToServer(object sender, EventArgs e)
        {
            View.ShowWaitIndicator = true;

            if (networkIO == null && NetworkIO.Available)
            {
                networkIO = new NetworkIO();
                networkIO.StateChange += new AsyncStateChange(networkIO_StateChange);
            }

            if (networkIO == null)
            {
                View.ShowWaitIndicator = false;
                return;
            }

            bool loopBack = IPAddress.IsLoopback(networkIO.IP_Address);

            if (loopBack)
            {
                // During the blocking send, the form's events and the StateChange handler are
                // detached and the recorded scanner settings are put back. The block after the
                // send reverses each of these steps.
                RemoveEventHandlers();
                networkIO.StateChange -= new AsyncStateChange(networkIO_StateChange);
                RestoreSettings();
                networkIO.Send(this.GetCurrentFileName());
            }
            else
            {
                networkIO.SendAsync(this.GetCurrentFileName());
            }

            if (loopBack)
            {
                AddEventHandlers();
                // Runs after RestoreSettings has already written the original values back, so
                // ApplySettings records those originals again rather than its own overrides.
                ApplySettings();
                networkIO.StateChange += new AsyncStateChange(networkIO_StateChange);
                View.ShowWaitIndicator = false;
            }
        }


        /// <summary>
        /// Reacts only to the Done state. It clears the wait indicator and shows the detail when it
        /// is a message string or an exception; any other detail is ignored.
        /// </summary>
        private void networkIO_StateChange(AsyncState state)
        {
            if (state.BasicState == BasicState.Done)
            {
                View.ShowWaitIndicator = false;

                if (state.Details is string)
                {
                    View.Show(state.Details.ToString());
                }
                else if (state.Details is Exception)
                {
                    View.Show(state.Details.ToString());
                }
            }
        }


        /// <summary>
        /// Handles barcodes read while the form is open. A barcode that no enabled scenario would
        /// accept produces an error box, except during a test; exceptions from the check are only
        /// logged.
        /// </summary>
        private void Barcode(BarcodeReadEventArgs e)
        {
            if (View != null)
            {
                try
                {
                    if (!IsSigCapBarcode(e.strDataBuffer, e.SymbologyDetail) &&
                        !TestRunning)
                    {
                        View.Show(ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_InvalidBarcodeError"), 
                            ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_Error"), 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Exclamation, 
                            MessageBoxDefaultButton.Button1);
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                }
            }
        }

        /// <summary>
        /// True if any of the four scenarios accepts the barcode. Evaluation stops at the first
        /// match.
        /// </summary>
        private bool IsSigCapBarcode(string data, int symbology)
        {
            return (IsSigCapBarcode(View.SignatureCaptureSettings.Scenario1, data, symbology) ||
                    IsSigCapBarcode(View.SignatureCaptureSettings.Scenario2, data, symbology) ||
                    IsSigCapBarcode(View.SignatureCaptureSettings.Scenario3, data, symbology) ||
                    IsSigCapBarcode(View.SignatureCaptureSettings.Scenario4, data, symbology));
        }

        /// <summary>
        /// A scenario matches when it is not disabled, its identifier's numeric value equals the
        /// reported symbology, its length is 0 or equals the data length, and its mask is empty or,
        /// with every '*' removed, matches somewhere in the data as a regular expression.
        /// </summary>
        private bool IsSigCapBarcode(scenario s, string data, int symbology)
        {
            return (s.Mode != ModeType.Disable &&
                    (int)s.BarcodeIdentifier == symbology &&
                    //data symbology type match.
                    (s.BarcodeLength == 0 || s.BarcodeLength == data.Length) &&
                    //data length match.
                    (string.IsNullOrEmpty(s.BarcodeMask) || Regex.IsMatch(data, s.BarcodeMask.Replace("*", string.Empty))));
            // data mask match.
        }

        /// <summary>
        /// The capture lands under a name chosen by the capture system. It is moved to the current
        /// gallery name before the preview opens, so the preview, save, discard and send steps all
        /// use GetCurrentFileName.
        /// </summary>
        private void CaptureComplete(string fileName)
        {
            try
            {
                string currentFileName = GetCurrentFileName();

                File.Move(fileName, currentFileName);

                StartSnapshotPreview(currentFileName);

                if (HardwareInfo.SupportsGPS)
                {
                    gpsPosition = GPSSystem.Position;

                    if (gpsPosition != null)
                    {
                        // A fix is kept only when latitude, longitude and at least one altitude
                        // are valid; otherwise nothing is written to a .gps file at save time.
                        if ((gpsPosition.EllipsoidAltitudeValid || gpsPosition.SeaLevelAltitudeValid)
                            && (gpsPosition.LatitudeValid && gpsPosition.LongitudeValid))
                        {
                            GPSSystem.Settings.GpsDevice.Open(); // restores the state of GPSDevice before it was opened in GPSSystem.Position
                        }
                        else
                        {
                            gpsPosition = null;
                        }
                    }
                }
            }
            catch
            {
                if (View != null && !TestRunning)
                {
                    View.Show(ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_SignatureCaptureError"), 
                        ResourceHelper.GetResourceString("SignatureCaptureForm_MessageBox_Error"), 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Exclamation, 
                        MessageBoxDefaultButton.Button1);
                }

                // Any failure in the move, preview or GPS read closes the preview and drops the
                // fix, so a half-finished capture leaves no state for SaveCapture.
                EndSnapshotPreview();

                gpsPosition = null;
            }
        }

        #endregion

        #region Snapshot preview show/hide routines

        private void StartSnapshotPreview(string imagePath)
        {
            view.BeginSignatureSnapshot(imagePath);
        }

        private void EndSnapshotPreview()
        {
            view.EndSignatureSnapshot();
        }

        #endregion
        
        #region Image and GPS file helper routines

        /// <summary>
        /// Pads the index to at least four digits. For example, index 7 gives
        /// GalleryPath\SIG0007.jpg.
        /// </summary>
        private string GetCurrentFileName()
        {
            return AppSettings.Globals.GalleryPath + string.Format(@"\SIG{0:0000}.jpg", nextImageIndex);
        }

        /// <summary>
        /// Finds the last SIG file by sorted name, removes every SIG from the name, and reads the
        /// next four characters as a number. For example, SIG0042.jpg gives 42, so the index
        /// becomes 43. If listing or parsing fails, the exception is swallowed and the index stays
        /// at 1.
        /// </summary>
        private void FindNextImageIndex()
        {
            nextImageIndex = 1;

            try
            {
                string mask = "SIG*.*";
                string[] files = Directory.GetFiles(AppSettings.Globals.GalleryPath, mask);

                if (files.Length > 0)
                {
                    Array.Sort(files);
                    string lastFileName = files[(files.Length - 1)];
                    lastFileName = Path.GetFileName(lastFileName).Replace("SIG", "");
                    lastFileName = lastFileName.Substring(0, 4);
                    nextImageIndex = Convert.ToInt32(lastFileName) + 1;
                }
            }
            catch
            {
            }
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Dispose all objects booked by this class.
        /// </summary>
        public void Dispose()
        {
            // Settings are restored before the form is disposed, because RestoreSettings reads the
            // form's scanner objects.
            RestoreSettings();

            if (View != null)
            {
                if (View.SignatureCaptureSettings != null)
                {
                    // The settings properties are cleared before the form itself is disposed.
                    View.SignatureCaptureSettings = null;
                }

                if (View.BarcodeScannerSettings != null)
                {
                    View.BarcodeScannerSettings = null;
                }

                View.Dispose();

                View = null;
            }

            if (networkIO != null)
            {
                // The handler is detached before disposing, so a late state change cannot call
                // into this controller.
                networkIO.StateChange -= new AsyncStateChange(networkIO_StateChange);
                networkIO.Dispose();
                networkIO = null;
            }
        }
        #endregion
    }
}
