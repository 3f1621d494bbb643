/*
 * Drives the image capture screen and its automated test. Start first waits up to about 10 seconds
 * for ValidateComponents.exe to leave the process list. It then loads settings, creates the view
 * if needed, applies default imager settings, subscribes to view events and picks the next
 * numbered file name. Finally it blocks in ShowDialog until the screen closes. The handlers keep a
 * GPS fix from each snapshot and write a .gps sidecar on save. After a save or discard they pick a
 * new file name, so the view's ImagePath always points to where the next snapshot goes. RunTest
 * runs Start on a background thread, waits on uiReady for the screen, then checks both forms and
 * cycles snapshot settings, logging each capture and finally raising TestComplete.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Intermec.Components;
using Intermec.Components.Test;
using Microsoft.WindowsMobile.Samples.Location;
using System.Windows.Forms;
using Intermec.DataCollection.ImageConditioning;
using System.IO;
using FeaturesDemoComponents;
using IComponent = Intermec.Components.IComponent;

namespace ImageCaptureComponent
{
    public class ImageCaptureController : IComponent, IDisposable, IHasDefaultSettings, ITest
    {
        #region Constants

        /// <summary>
        /// Serves as Name, ResourceRoot and the name given to ResourceHelper and to Settings when
        /// loading and saving.
        /// </summary>
        private const string componentName = "Image Capture";

        /// <summary>
        /// Compared against the names returned by RunningProcesses in Start's wait loop.
        /// </summary>
        private const string validateComponentsExeName = "ValidateComponents.exe";

        /// <summary>
        /// Six placeholders filled in order by GetImagerSettings; the Enhancement line shows the
        /// snapshot TextEnhancement value.
        /// </summary>
        private const string imagerSettingsFormat = "Enhancement:{0}\r\n" +
                                                    "Lighting Correction:{1}\r\n" +
                                                    "Noise Reduction:{2}\r\n" +
                                                    "Subsampling:{3}\r\n" +
                                                    "Rotation:{4}\r\n" +
                                                    "Format:{5}";
        #endregion

        #region Members

        /// <summary>
        /// When true, Start overwrites the imager's conditioning with ApplyDefaultSettings before
        /// the dialog opens.
        /// </summary>
        private bool useDefaultSettings = true;

        private IImageCaptureView view;
        private IImageCaptureSettingsView settingsView;

        /// <summary>
        /// Set by each snapshot and read on save; null means no usable fix, and SaveGpsInfo then
        /// writes nothing.
        /// </summary>
        private GpsPosition gpsPosition;
        /// <summary>
        /// Built by UpdateFileName; SaveGpsInfo derives the sidecar path from it, so it must still
        /// hold the saved image's path when that runs.
        /// </summary>
        string imagePathAndFileName;
        bool showExitConfirmation = false;
        private bool testIsRunning;
        /// <summary>
        /// Set by Start just before ShowDialog; RunTest waits on it for up to 5 seconds, and
        /// auto-reset means each wait consumes one signal.
        /// </summary>
        private AutoResetEvent uiReady = new AutoResetEvent(false);
        /// <summary>
        /// Created on the first RunTest and reused by later runs.
        /// </summary>
        private ITestLog testLog;
        private Thread testUIThread;
        /// <summary>
        /// Backing delegate for TestComplete; RunTest invokes it through this.testResult because a
        /// local variable shares the name.
        /// </summary>
        private TestResult testResult;

        #endregion

        #region Properties

        public IImageCaptureView View
        {
            get { return view; }
            set { view = value; }
        }
        public IImageCaptureSettingsView SettingsView
        {
            get { return settingsView; }
            set { settingsView = value; }
        }

        public bool UseDefaultSettings
        {
            get { return useDefaultSettings; }
            set { useDefaultSettings = value; }
        }

        public bool ShowExitConfirmation
        {
            get { return showExitConfirmation; }
            set { showExitConfirmation = value; }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// Intialize the component
        /// </summary>
        public ImageCaptureController()
        {
            // Done at construction so the name is in place before Start or any handler requests a
            // resource string.
            ResourceHelper.ComponentName = componentName;
        }
        #endregion

        #region IComponent Members

        public string Name
        {
            get { return componentName; }
        }

        public string ResourceRoot
        {
            get { return Name; }
        }

        /// <summary>
        /// An unsupported device gets a NotSupportedException object returned, not thrown;
        /// otherwise null comes back only after the dialog closes, and parameters is not read.
        /// </summary>
        public object Start(params object[] parameters)
        {
            if (!Supported)
            {
                return new NotSupportedException();
            }

            // HACK: Stop execution until "validatecomponents.exe" is closed
            // this is to prevent queueing up two image captures
            List<string> runningProcesses = RunningProcesses.GetListOfRunningProcesses();

            // The loop re-reads the process list every 500 ms and gives up once TickCount passes
            // startTicks + 10000, about 10 seconds; if the process is absent it does not wait at
            // all.
            int startTicks = Environment.TickCount;
            while (runningProcesses.Contains(validateComponentsExeName) && startTicks + 10000 > Environment.TickCount)
            {
                runningProcesses = RunningProcesses.GetListOfRunningProcesses();
                Thread.Sleep(500);
            }

            // Load settings here because this component should be able to load settings as soon as
            // its started.
            Settings.LoadSettings(this.Name);

            // The view is created once and reused by later Start calls; TestMode is copied from
            // TestRunning only at creation.
            if (View == null)
            {
                View = new ImageCaptureForm();
                View.TestMode = TestRunning;
            }

            View.UseHighCompression = Hardware.ImagerRequiresHighCompression();

            // With no imager object nothing is wired, uiReady is not set and Start returns at
            // once, so a waiting RunTest times out and logs a startup failure.
            if(View != null && View.ImagerObject != null)
            {
                // Defaults go in before UpdateFileName so the extension follows them; the default
                // snapshot compression is JPEG, giving a .jpg name.
                if (UseDefaultSettings)
                {
                    ApplyDefaultSettings();
                }

                // Handlers are attached only while the dialog is open.
                View.DiscardImage += new Set(View_DiscardImage);
                View.SaveImage += new Action(View_SaveImage);
                View.SettingsChangeRequest += new Action(View_SettingsChangeRequest);
                View.RequestAboutScreen += new Action(View_RequestAboutScreen);
                View.RequestGalleryScreen += new Action(View_RequestGalleryScreen);
                View.SnapshotTaken += new Set(View_SnapshotTaken);

                // The first file name is chosen before the dialog shows, so the first snapshot
                // already has a target path.
                UpdateFileName();

                ConfigureView();
                // Signalled before ShowDialog because that call blocks until the screen closes.
                uiReady.Set();

                View.ShowDialog();

                // Removed after the dialog closes so a reused view does not gain a second set of
                // handlers on the next Start; a new delegate matches because delegate equality
                // compares target and method.
                View.DiscardImage -= new Set(View_DiscardImage);
                View.SaveImage -= new Action(View_SaveImage);
                View.SettingsChangeRequest -= new Action(View_SettingsChangeRequest);
                View.RequestAboutScreen -= new Action(View_RequestAboutScreen);
                View.RequestGalleryScreen -= new Action(View_RequestGalleryScreen);
                View.SnapshotTaken -= new Set(View_SnapshotTaken);
            }
            return null;
        }

        public bool Supported
        {
            get
            {
                // Needs OS version 5.2 or later plus image capture hardware: 5.1 fails, 5.2 and
                // 6.0 pass.
                return (Environment.OSVersion.Version.Major > 5 ||
                       (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 2)) &&
                       HardwareInfo.SupportsImageCapture;
            }
        }

        #endregion

        #region Callback Handlers

        private void View_SnapshotTaken(object value)
        {
            // The value is the path of the new snapshot file; anything other than a string is
            // ignored and no preview is shown.
            if (value != null && value is string)
            {
                if (HardwareInfo.SupportsGPS)
                {
                    gpsPosition = GPSSystem.Position;
                    // A fix is kept only if some altitude and both coordinates are valid;
                    // otherwise gpsPosition is cleared so an old fix is not saved with the new
                    // image.
                    if (gpsPosition != null && (gpsPosition.EllipsoidAltitudeValid || gpsPosition.SeaLevelAltitudeValid))
                    {
                        if (gpsPosition.LatitudeValid && gpsPosition.LongitudeValid)
                        {
                            // Enable auto fix since GPSSystem.Position disables it
                            GPSSystem.Settings.GpsDevice.Open();
                        }
                        else
                        {
                            gpsPosition = null;
                        }
                    }
                    else
                    {
                        gpsPosition = null;
                    }
                }

                // The preview is shown whether or not a GPS fix was kept.
                View.ShowPreview((string)value);
            }
        }

        private void View_SettingsChangeRequest()
        {
            // The settings view is built on first use and then reused.
            CreateSettingsViewIfNeeded();
            SettingsView.ImagerObject = View.ImagerObject;

            // Only OK copies the imager back and persists settings.
            if (SettingsView.ShowDialog() == DialogResult.OK)
            {
                View.ImagerObject = SettingsView.ImagerObject;

                // Renamed after OK because a changed output compression changes the file
                // extension.
                UpdateFileName();

                // Save all settings
                Settings.SaveSettings(this.Name);
            }
        }

        private void View_SaveImage()
        {
            // The sidecar is attempted only on devices where a Gps object was created.
            if (GPSSystem.Settings.GpsDevice != null)
            {
                SaveGpsInfo();
            }

            // SaveGpsInfo must run first because it builds the sidecar path from the current file
            // name, which this call moves on to the next number.
            UpdateFileName();
            View.EndPreview();
        }

        private void View_RequestGalleryScreen()
        {
            // Opens the Gallery component on the directory images are saved to.
            ReflectionHelper.RunComponent("Gallery", Settings.Directory);
        }

        private void View_RequestAboutScreen()
        {
            // Passes the screen title and the calling assembly to the About component.
            ReflectionHelper.RunComponent("About",
                ResourceHelper.GetResourceString("ImageCaptureForm_Title"),
                System.Reflection.Assembly.GetCallingAssembly());
        }

        private void View_DiscardImage(object value)
        {
            // The value is the path of the snapshot shown in preview.
            if (value != null && value is string)
            {
                if (File.Exists((string)value))
                {
                    try
                    {
                        File.Delete((string)value);
                    }
                    catch
                    {
                        // A failed delete is reported to the user and does not stop the name
                        // update below.
                        View.ShowErrorMessage(ResourceHelper.GetResourceString("ImageCaptureForm_MessageBox_SnapshotDiscardError"));
                    }
                }
            }
            // Renamed either way; after a successful delete the same number can be chosen again if
            // it was the highest.
            UpdateFileName();
            View.EndPreview();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the filename.
        /// </summary>
        private void UpdateFileName()
        {
            // Index starts at 1, so an empty directory gives the suffix 0001.
            int nFilenameIndex = 1;

            try
            {
                // The pattern matches every file whose name starts with the base name, with any
                // extension.
                string sFileExt = Path.GetFileNameWithoutExtension(Settings.FileName);
                string sSearchstring = sFileExt + "*.*";

                List<string> sFileArray = new List<string>();
                sFileArray.AddRange(Directory.GetFiles(Settings.Directory, sSearchstring));

                if (sFileArray.Count > 0)
                {
                    string sNums;
                    for (int i = 0; i < sFileArray.Count; i++)
                    {
                        sNums = string.Empty;
                        sFileArray[i] = Path.GetFileNameWithoutExtension(sFileArray[i]);
                        // Strips the prefix so only the suffix stays, e.g. "Image0003" becomes
                        // "0003".
                        sFileArray[i] = sFileArray[i].Substring(Settings.FileName.Length, sFileArray[i].Length - Settings.FileName.Length);

                        // Strip out leading and trailing letters
                        for (int j = 0; j < sFileArray[i].Length; j++)
                        {
                            // Every digit is kept wherever it sits, so a suffix of "a12b3" yields
                            // "123".
                            if (sFileArray[i][j] >= '0' && sFileArray[i][j] <= '9')
                            {
                                sNums = sNums + sFileArray[i][j];
                            }
                        }

                        // Only a number at or above the current index raises it, giving max + 1:
                        // files Image0001 and Image0003 lead to index 4.
                        if (sNums.Length > 0 && int.Parse(sNums) >= nFilenameIndex)
                        {
                            nFilenameIndex = int.Parse(sNums) + 1;
                        }
                    }
                }
            }
            catch
            {
            }

            // The 0000 format pads to four digits, so 4 becomes "0004", while 12345 stays five
            // digits.
            imagePathAndFileName = Settings.Directory + @"\" + Settings.FileName +
                                  string.Format("{0:0000}", nFilenameIndex);

            // With image conditioning the extension follows the snapshot compression setting,
            // otherwise the stored file format; any other value adds no extension.
            if (View.ImagerObject.ImageConditioningAvailable)
            {
                switch (View.ImagerObject.SnapShotConditioning.OutputCompression)
                {
                    // Save as BMP
                    case OutputCompressionValue.BMP:
                        imagePathAndFileName += ".bmp";
                        break;
                    // Save as JPEG
                    case OutputCompressionValue.JPEG:
                        imagePathAndFileName += ".jpg";
                        break;
                }
            }
            else //imagerObject does not support ImageConditioning
            {
                switch (ImageCaptureSettings.FileFormat)
                {
                    // Save as BMP
                    case OutputCompressionValue.BMP:
                        imagePathAndFileName += ".bmp";
                        break;
                    // Save as JPEG
                    case OutputCompressionValue.JPEG:
                        imagePathAndFileName += ".jpg";
                        break;
                }
            }

            // The view captures the next snapshot into this path.
            View.ImagePath = imagePathAndFileName;
        }

        private void CreateSettingsViewIfNeeded()
        {
            if (SettingsView == null)
            {
                SettingsView = new ImageCaptureSettingsForm();
            }
        }

        /// <summary>
        /// Writes the same comma-separated layout as GPSSystem.SaveGPSinfo, but coordinates come
        /// from GpsCoordinates with format "n" and failures are shown to the user instead of
        /// returned.
        /// </summary>
        private void SaveGpsInfo()
        {
            if (gpsPosition != null)
            {
                // If we cannot fix the position, then we don't save the information
                if (gpsPosition.FixType == FixType.Gps2D ||
                    gpsPosition.FixType == FixType.Gps3D)
                {
                    try
                    {
                        // Replaces everything after the last dot: "\dir\Image0004.jpg" becomes
                        // "\dir\Image0004.gps".
                        string gpsFileName = imagePathAndFileName.Substring(0, imagePathAndFileName.LastIndexOf('.') + 1) + "gps";
                        using (StreamWriter gpsWriter = File.CreateText(gpsFileName))
                        {
                            string rmc = string.Empty;

                            DateTime dateTime = gpsPosition.Time;
                            rmc += string.Format("{0:D2}{1:D2}{2:D2}.{3},",
                                dateTime.Hour, dateTime.Minute, dateTime.Second,
                                dateTime.Millisecond);

                            rmc += String.Format("{0:D2}{1:D2}{2:D2},",
                                    dateTime.Day, dateTime.Month, dateTime.Year % 100);

                            switch (gpsPosition.FixType)
                            {
                                case FixType.Gps2D:
                                    rmc += "2,";
                                    break;
                                case FixType.Gps3D:
                                    rmc += "3,";
                                    break;
                            }

                            GpsCoordinates loc = new GpsCoordinates(gpsPosition.Latitude, gpsPosition.Longitude);
                            rmc += loc.ToString("n") + ",";

                            rmc += gpsPosition.SatelliteCount.ToString() + "," +
                                gpsPosition.SeaLevelAltitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",M," +
                                gpsPosition.SatellitesInViewCount.ToString() + "," +
                                gpsPosition.HorizontalDilutionOfPrecision.ToString(System.Globalization.CultureInfo.InvariantCulture);

                            gpsWriter.WriteLine(rmc);
                        }
                    }
                    catch
                    {
                        View.ShowErrorMessage(ResourceHelper.GetResourceString("ImageCaptureForm_MessageBox_GPSInfoSaveError"));
                    }
                }
            }
        }

        /// <summary>
        /// Two separate sets are written: the general conditioning gets BMP at quality 100, the
        /// snapshot conditioning gets JPEG at quality 60. Only the snapshot set decides the file
        /// extension chosen by UpdateFileName.
        /// </summary>
        private void ApplyDefaultSettings()
        {
            if (View.ImagerObject.ImageConditioningAvailable)
            {
                View.ImagerObject.ImageConditioning.Brightness = 0;
                View.ImagerObject.ImageConditioning.ColorMode = ColorModeValue.Gray;
                View.ImagerObject.ImageConditioning.ContrastEnhancement = ContrastEnhancementValue.High;
                View.ImagerObject.ImageConditioning.ImageLightingCorrection = ImageLightingCorrectionValue.None;
                View.ImagerObject.ImageConditioning.ImageRotation = ImageRotationValue.None;
                View.ImagerObject.ImageConditioning.NoiseReduction = 0;
                View.ImagerObject.ImageConditioning.OutputCompression = OutputCompressionValue.BMP;
                View.ImagerObject.ImageConditioning.OutputCompressionQuality = 100;
                View.ImagerObject.ImageConditioning.TextEnhancement = TextEnhancementValue.None;

                View.ImagerObject.SnapShotConditioning.Brightness = 0;
                View.ImagerObject.SnapShotConditioning.ColorMode = ColorModeValue.Gray;
                View.ImagerObject.SnapShotConditioning.ContrastEnhancement = ContrastEnhancementValue.High;
                View.ImagerObject.SnapShotConditioning.ImageLightingCorrection = ImageLightingCorrectionValue.None;
                View.ImagerObject.SnapShotConditioning.ImageRotation = ImageRotationValue.None;
                View.ImagerObject.SnapShotConditioning.NoiseReduction = 0;
                View.ImagerObject.SnapShotConditioning.OutputCompression = OutputCompressionValue.JPEG;
                View.ImagerObject.SnapShotConditioning.OutputCompressionQuality = 60;
                View.ImagerObject.SnapShotConditioning.Subsampling = SubsamplingValue.None;
                View.ImagerObject.SnapShotConditioning.TextEnhancement = TextEnhancementValue.None;
            }
            else
            {
                // Without image conditioning only contrast enhancement is switched on.
                View.ImagerObject.EnhanceContrast = true;
            }
        }

        private void ConfigureView()
        {
            // Buttons appear only for components that can be found; Gallery also needs
            // AllowGallery.
            View.ShowAboutButton = ReflectionHelper.ComponentExists("About");
            View.ShowGalleryButton = ImageCaptureSettings.AllowGallery && ReflectionHelper.ComponentExists("Gallery");
            View.ShowSettingsButton = ImageCaptureSettings.AllowSettings;
            View.ShowExitConfirmation = ShowExitConfirmation;
        }

        private void RunCaptureTests()
        {
            // Runs only when Start produced an imager and RunTest created the log.
            if (View != null && View.ImagerObject != null && testLog != null)
            {
                if (View.ImagerObject.ImageConditioningAvailable)
                {
                    // Store original settings
                    TextEnhancementValue          eOrigTextEnhance    = View.ImagerObject.SnapShotConditioning.TextEnhancement;
                    ImageLightingCorrectionValue  eOrigLightCorrect   = View.ImagerObject.SnapShotConditioning.ImageLightingCorrection;
                    int                           nOrigNoiseReduction = View.ImagerObject.SnapShotConditioning.NoiseReduction;
                    SubsamplingValue              eOrigSubsampling    = View.ImagerObject.SnapShotConditioning.Subsampling;
                    ImageRotationValue            eOrigImageRotation  = View.ImagerObject.SnapShotConditioning.ImageRotation;
                    OutputCompressionValue        eOrigOutputType     = View.ImagerObject.SnapShotConditioning.OutputCompression;

                    // Groups change one setting at a time and leave their last value in place.
                    // Later groups therefore run with text enhancement High, lighting correction
                    // None, noise reduction 9, subsampling OneOfTwo and rotation 270.
                    testLog.StartTest("Text Enhancement");
                   
                        View.ImagerObject.SnapShotConditioning.TextEnhancement = TextEnhancementValue.None;
                        // Each result pairs the capture outcome with the settings text that was in
                        // effect for it.
                        testLog.AddTestResult("None", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.TextEnhancement = TextEnhancementValue.Low;
                        testLog.AddTestResult("Low", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.TextEnhancement = TextEnhancementValue.Medium;
                        testLog.AddTestResult("Medium", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.TextEnhancement = TextEnhancementValue.High;
                        testLog.AddTestResult("High", TestCapture(), GetImagerSettings());
                   
                    testLog.EndTest();

                    testLog.StartTest("Lighting Correction");
                    
                        View.ImagerObject.SnapShotConditioning.ImageLightingCorrection = ImageLightingCorrectionValue.On;
                        testLog.AddTestResult("Enabled", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.ImageLightingCorrection = ImageLightingCorrectionValue.None;
                        testLog.AddTestResult("None", TestCapture(), GetImagerSettings());
                   
                    testLog.EndTest();

                    testLog.StartTest("Noise Reduction");
                    
                        View.ImagerObject.SnapShotConditioning.NoiseReduction = 0;
                        testLog.AddTestResult("0", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.NoiseReduction = 5;
                        testLog.AddTestResult("5", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.NoiseReduction = 9;
                        testLog.AddTestResult("9", TestCapture(), GetImagerSettings());
                   
                    testLog.EndTest();

                    testLog.StartTest("Subsampling");
                   
                        View.ImagerObject.SnapShotConditioning.Subsampling = SubsamplingValue.None;
                        testLog.AddTestResult("None", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.Subsampling = SubsamplingValue.OneOfEight;
                        testLog.AddTestResult("OneOfEight", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.Subsampling = SubsamplingValue.OneOfFive;
                        testLog.AddTestResult("OneOfFive", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.Subsampling = SubsamplingValue.OneOfFour;
                        testLog.AddTestResult("OneOfFour", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.Subsampling = SubsamplingValue.OneOfSeven;
                        testLog.AddTestResult("OneOfSeven", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.Subsampling = SubsamplingValue.OneOfSix;
                        testLog.AddTestResult("OneOfSix", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.Subsampling = SubsamplingValue.OneOfThree;
                        testLog.AddTestResult("OneOfThree", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.Subsampling = SubsamplingValue.OneOfTwo;
                        testLog.AddTestResult("OneOfTwo", TestCapture(), GetImagerSettings());
                  
                    testLog.EndTest();

                    testLog.StartTest("Image Rotation");
                  
                        View.ImagerObject.SnapShotConditioning.ImageRotation = ImageRotationValue.None;
                        testLog.AddTestResult("None", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.ImageRotation = ImageRotationValue.Rotate90;
                        testLog.AddTestResult("90", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.ImageRotation = ImageRotationValue.Rotate180;
                        testLog.AddTestResult("180", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.ImageRotation = ImageRotationValue.Rotate270;
                        testLog.AddTestResult("270", TestCapture(), GetImagerSettings());
                 
                    testLog.EndTest();

                    testLog.StartTest("Output Type");
                   
                        View.ImagerObject.SnapShotConditioning.OutputCompression = OutputCompressionValue.BMP;
                        testLog.AddTestResult("Bitmap", TestCapture(), GetImagerSettings());

                        View.ImagerObject.SnapShotConditioning.OutputCompression = OutputCompressionValue.JPEG;
                        testLog.AddTestResult("JPG", TestCapture(), GetImagerSettings());
                   
                    testLog.EndTest();

                    // Restore original settings
                    View.ImagerObject.SnapShotConditioning.TextEnhancement = eOrigTextEnhance;
                    View.ImagerObject.SnapShotConditioning.ImageLightingCorrection = eOrigLightCorrect;
                    View.ImagerObject.SnapShotConditioning.NoiseReduction = nOrigNoiseReduction;
                    View.ImagerObject.SnapShotConditioning.Subsampling = eOrigSubsampling;
                    View.ImagerObject.SnapShotConditioning.ImageRotation = eOrigImageRotation;
                    View.ImagerObject.SnapShotConditioning.OutputCompression = eOrigOutputType;
                }

                // Run a final test so everything start beck on track.
                View.ImagerObject.SnapShot(View.ImagePath);
            }
        }

        private bool TestCapture()
        {
            bool result = false;
            // A fresh name is taken each time, so captures never overwrite an existing file.
            UpdateFileName();
            View.ImagerObject.SnapShot(View.ImagePath);

            // Polls up to 10 times at 500 ms, about 5 seconds, for the snapshot file to appear.
            for (int i = 0; i < 10; i++)
            {
                if (File.Exists(View.ImagePath))
                {
                    result = true;
                    // Deleting on success leaves no test images and frees the number for the next
                    // UpdateFileName.
                    File.Delete(View.ImagePath);
                    break;
                }
                else
                {
                    Thread.Sleep(500);
                }
            }

            return result;
        }

        private string GetImagerSettings()
        {
            // Empty when there is no view or imager.
            string retVal = string.Empty;
            if (View != null && View.ImagerObject != null)
            {
                retVal = string.Format(imagerSettingsFormat,
                                            View.ImagerObject.SnapShotConditioning.TextEnhancement.ToString(),
                                            View.ImagerObject.SnapShotConditioning.ImageLightingCorrection.ToString(),
                                            View.ImagerObject.SnapShotConditioning.NoiseReduction.ToString(),
                                            View.ImagerObject.SnapShotConditioning.Subsampling.ToString(),
                                            View.ImagerObject.SnapShotConditioning.ImageRotation.ToString(),
                                            View.ImagerObject.SnapShotConditioning.OutputCompression.ToString());
            }

            return retVal;
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (View != null)
            {
                View.Dispose();
                // Nulled so the next Start builds a new view.
                View = null;
            }
            if (SettingsView != null)
            {
                SettingsView.Dispose();
                SettingsView = null;
            }
        }

        #endregion

        #region ITest Members

        public object RunTest(params object[] testParameters)
        {
            bool totalTestResult = true;
            // This local shadows the testResult field; the field is reached below as
            // this.testResult.
            bool testResult = false;
            string failureReason = string.Empty;

            // Set before the UI thread starts, so a view created by that Start gets TestMode true.
            testIsRunning = true;

            if (testLog == null)
            {
                testLog = TestLogFactory.CreateTestLog();
            }

            if (testUIThread != null)
            {
                // A UI thread left from an earlier run is aborted before a new one starts.
                testUIThread.Abort();
                testUIThread = null;
            }

            testUIThread = new Thread(
                delegate()
                {
                    // Passing null makes parameters null, which Start does not read.
                    Start(null);
                }
            );

            // Background so this thread does not keep the process alive.
            testUIThread.IsBackground = true;
            testUIThread.Name = "Image Capture Automated test - UI Thread";
            testUIThread.Start();

            testLog.StartTest("Image Capture Start up");
            // Waits up to 5000 ms for Start to signal uiReady; a timeout skips every check and
            // marks the run failed.
            if (uiReady.WaitOne(5000, false))
            {
                testLog.AddTestResult("Startup OK", true, "UI was ready in time.");
                testLog.EndTest();

                // Do an test of the UI
                if (View is Form)
                {
                    // The UI check runs only when the view is a Form.
                    testLog.StartTest("Image Capture UI validation");
                    testResult = DefaultUITest.TestForm((Form)View);
                    totalTestResult &= testResult;
                    testLog.AddTestResult("Check UI contents", testResult, "UI check failed!");
                    testLog.EndTest();
                }

                // Test the settings view also
                CreateSettingsViewIfNeeded();

                // The settings view is created here so it can be checked without being opened.
                if (SettingsView != null && SettingsView is Form)
                {
                    testLog.StartTest("Image Capture Settings View UI validation");
                    testResult = DefaultUITest.TestForm((Form)SettingsView);
                    totalTestResult &= testResult;
                    testLog.AddTestResult("Check Settings View UI contents", testResult, "UI check failed!");
                    testLog.EndTest();
                }

                try
                {
                    // Records whether an imager object exists before the capture tests use it.
                    testResult = View != null && View.ImagerObject != null;
                    totalTestResult &= testResult;

                    testLog.AddTestResult("Image Capture object created", testResult, "Failed to create image capture object");

                    totalTestResult &= View != null && View.ImagerObject != null;
                    RunCaptureTests();
                }
                catch (Exception e)
                {
                    // An exception from the capture tests is logged, and totalTestResult keeps the
                    // value it had.
                    DebugLog.Write(e);
                }
            }
            else
            {
                testLog.AddTestResult("Startup failed!", false, "UI was not ready in time.");
                testLog.EndTest();

                totalTestResult = false;
                failureReason = "Startup Failed - UI was not ready in time.";
            }

            // Saved to the same file name on success and on failure.
            testLog.Save("Image Capture Test.xml");

            if (this.testResult != null)
            {
                // Reports the overall result; failureReason stays empty unless startup timed out.
                this.testResult(this, totalTestResult, failureReason);
            }

            testIsRunning = false;
            return null;
        }

        public event TestResult TestComplete
        {
            // Accessors forward to the private delegate field that RunTest invokes.
            add { testResult += value; }
            remove { testResult -= value; }
        }

        public bool TestRunning
        {
            // True only while RunTest is executing.
            get { return testIsRunning; }
        }
        #endregion
    }
}
