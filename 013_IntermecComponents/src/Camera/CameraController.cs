/*
 * Runs the camera component: Start hooks a shutdown mailbox, creates GPS support when the hardware
 * has it, and uses either a caller-supplied or new camera form. It then picks one of three paths:
 * the system capture dialog when HardwareInfo reports no camera support but the system reports a
 * camera, the full camera view when the form has a camera object, or an error message. While the
 * modal view runs, its events lead to GPS sidecar files, deletion on discard, the settings dialog,
 * the gallery and network sending. The static Settings object holds the file name, directory and
 * format shared by the properties and naming helpers. RunTest drives captures from a second
 * thread, synchronised with the view through viewDisplayed and snapshotComplete.
 */
using static Intermec.Multimedia.Camera;
using System;
using Intermec.Components.Shared;
using System.Threading;
using System.IO;
using System.Reflection;
using Intermec.Components.Test;
using Intermec.Components.UI;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Forms;
using Microsoft.WindowsMobile.Samples.Location;
using Microsoft.WindowsMobile.Status;
using System.Collections.Generic;


namespace Intermec.Components.Camera
{
    /// <summary>
    /// Also exposes stand-alone process control, which it forwards to DefaultStandAlone, and a
    /// self-test that reports through TestComplete.
    /// </summary>
    public class CameraController : IComponent, IStandAlone, IDisposable, ITest
    {
        /// <summary>
        /// Shared key for the resource helper, the Settings store and the mailbox, so all three
        /// look up the same component.
        /// </summary>
        private const string componentName   = "Camera";
        /// <summary>
        /// Looked up in the directory of the executing assembly; the view only gets a snapshot
        /// sound path when this file exists there.
        /// </summary>
        private const string soundFileName   = "Snapshot.wav";

        /// <summary>
        /// Argument {0} is the timeout in milliseconds and {1} is the multi-line text from
        /// GetCameraSettingsString.
        /// </summary>
        private const string captureTimedOutFormat = "Camera did not capture in {0} milliseconds with these settings:\r\n{1}";

        /// <summary>
        /// Left null by default; Start creates a CameraForm when nothing was assigned.
        /// </summary>
        private ICameraForm cameraView;
        private ICameraSettingsForm settingsView;
        /// <summary>
        /// Manual-reset flag that is set just before the view is shown modally and reset once it
        /// closes. RunTest waits on it to know the UI is up, and TestCapture polls it to confirm
        /// the view is still open.
        /// </summary>
        private ManualResetEvent viewDisplayed = new ManualResetEvent(false);
        /// <summary>
        /// Carries shutdown requests between processes; Kill sends through it, and Start listens on
        /// it only while Start is running.
        /// </summary>
        private CameraMailBox mailBox = new CameraMailBox(componentName);

        /// <summary>
        /// Written by the background thread in SaveGpsInfo, and replaced on every call.
        /// </summary>
        private GpsPosition gpsPosition;
        /// <summary>
        /// Created only when HardwareInfo.SupportsGPS is true. It is also the lock object that
        /// keeps .gps file writes and deletes from overlapping.
        /// </summary>
        private Gps GPSSystem;

        /// <summary>
        /// Auto-reset, so one Set releases exactly one wait in the parameterised TestCapture.
        /// CameraObject_SnapshotEvent signals it.
        /// </summary>
        private AutoResetEvent snapshotComplete = new AutoResetEvent(false);
        /// <summary>
        /// An empty string means the last test capture succeeded. It is cleared before each capture
        /// and overwritten by the snapshot handler on any problem.
        /// </summary>
        private string captureErrorMessage      = String.Empty;
        /// <summary>
        /// Path of the image currently shown in preview, or null once it is saved or discarded. The
        /// gallery and send-to-server handlers use it.
        /// </summary>
        private string displayingFile;

        private bool showExitConfirmation;

        /// <summary>
        /// Created on the first send request and then reused, with its StateChange handler attached
        /// once at creation.
        /// </summary>
        private NetworkIO networkIO;
        private IGetUserResponse popUp;

        /// <summary>
        /// Receives the local path of this assembly. All IStandAlone members forward to it.
        /// </summary>
        private DefaultStandAlone standAlone;
        private bool hosted;

        /// <summary>
        /// True only while RunTest is executing. Start and UseCameraView copy it into the view's
        /// TestingMode.
        /// </summary>
        private bool testRunning;
        private ITestLog logger;
        /// <summary>
        /// Kept false, so the SuperFine JPEG and BMP captures are logged as skipped instead of
        /// being attempted.
        /// </summary>
        private static readonly bool attemptHighResCapture = false;



        #region Public Component Properties

        /// <summary>
        /// A caller may inject its own view before Start. Start only sets TestingMode on a view it
        /// creates itself; UseCameraView sets it again on whichever view is used.
        /// </summary>
        public ICameraForm CameraView
        {
            get { return cameraView; }
            set { cameraView = value; }
        }

        /// <summary>
        /// The form used to change the camera settings
        /// </summary>
        public ICameraSettingsForm SettingsView
        {
            get { return settingsView; }
            set { settingsView = value; }
        }

        /// <summary>
        /// Tells the camera form to ask for confirmation before exiting
        /// </summary>
        public bool ShowExitConfirmation
        {
            get { return showExitConfirmation; }
            set { showExitConfirmation = value; }
        }

        /// <summary>
        /// Tells the camera component to use your custom way of notifying the 
        /// user of errors.  This is normally a MessageBox and is skipped if 
        /// the device is in silent mode.
        /// </summary>
        public IGetUserResponse PopUp
        {
            get { return popUp; }
            set { popUp = value; }
        }

        /// <summary>
        /// Reads and writes Settings.Filename directly, so the value is shared with
        /// FindNextImageIndex and the capture-dialog path.
        /// </summary>
        public string ImageName
        {
            get
            {
                return Settings.Filename;
            }
            set
            {
                Settings.Filename = value;
            }
        }

        /// <summary>
        /// Forwards to Settings.Directory. UseCameraCaptureDialog creates this directory when it is
        /// set but missing.
        /// </summary>
        public string FilePath
        {
            get
            {
                return Settings.Directory;
            }
            set
            {
                Settings.Directory = value;
            }
        }

        /// <summary>
        /// Forwards to Settings.FileFormat, which chooses the .BMP or .JPG extension in the naming
        /// helpers.
        /// </summary>
        public ImageType FileType
        {
            get
            {
                return Settings.FileFormat;
            }
            set
            {
                Settings.FileFormat = value;
            }
        }

        #endregion

        #region IComponent Members
        /// <summary>
        /// Sets the component name on the resource helper and Settings, then loads the stored
        /// settings. CodeBase is a URI, so it is converted to a local file path before
        /// DefaultStandAlone receives it.
        /// </summary>
        public CameraController()
        {
            ResourceHelper.ComponentName = componentName;
            Settings.Name = componentName;

            Settings.LoadSettings();

            standAlone = new DefaultStandAlone(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
        }

        public string Name
        {
            get { return componentName; }
        }

        /// <summary>
        /// Returns a file path only from the capture-dialog branch, and only in the case
        /// UseCameraCaptureDialog describes; the camera-view and error branches return null.
        /// parameters[0], when it is a string, is read by ParseParameters as a target file name or
        /// path.
        /// </summary>
        public object Start(params object[] parameters)
        {
            object returnValue = null;

            // Subscribed for the duration of this call only, so a shutdown message closes
            // whichever view is open now. The handler is removed before returning.
            mailBox.ShutdownRequested += new Action(mailBox_ShutdownRequested);

            // Gps is created only here. Other code that uses GPSSystem is guarded by the same
            // SupportsGPS check.
            if (HardwareInfo.SupportsGPS)
            {
                GPSSystem = new Gps();
            }

            #region Start Camera View

            // An injected view is kept as it is. Only a newly created CameraForm gets TestingMode
            // here, which RunTest relies on after TestViews has cleared CameraView.
            if (CameraView == null)
            {
                CameraView = new CameraForm();
                CameraView.TestingMode = this.TestRunning;
            }

            // This uses the system CameraCaptureDialog when the device reports a camera but
            // HardwareInfo says the native camera is unsupported. Otherwise it uses the full view,
            // which needs a camera object on the form. With neither, it shows an error and returns
            // null.
            if (!HardwareInfo.SupportsCamera && SystemState.CameraPresent)
            {
                returnValue = this.UseCameraCaptureDialog();
            }
            else if (CameraView.CameraObject != null)
            {
                // Get last used camera settings
                Settings.GetAndApplySettings(CameraView.CameraObject);

                // Check for startup parameters
                ParseParameters(parameters);

                // Default, use the Camera View
                returnValue = UseCameraView();
            }
            else
            {
                // Shows the localised camera error through the view instead of a message box.
                if (CameraView != null)
                {
                    CameraView.DisplayErrorMessage(ResourceHelper.GetResourceString("CameraForm_MessageBox_CameraError"));
                }
                returnValue = null;
            }

            #endregion

            // Removing a newly built Action works because delegate equality compares the target
            // and the method, so this detaches the handler added above.
            if (mailBox != null) { mailBox.ShutdownRequested -= new Action(mailBox_ShutdownRequested); }
            
            return returnValue;
        }

        #endregion

        #region ICustomComponent Members

        /// <summary>
        /// Reports only whether the native camera is supported. The capture-dialog fallback in
        /// Start does not change this value.
        /// </summary>
        public bool Supported
        {
            get { return HardwareInfo.SupportsCamera; }
        }

        public string ResourceRoot
        {
            get { return Name; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The camera has taken a snapshot. Save its GPS info and show the preview.
        /// </summary>
        /// <param name="value">File path and name</param>
        private void CameraView_SnapshotTaken(object value)
        {
            // During a test, CameraObject_SnapshotEvent checks and deletes each capture, so this
            // handler does nothing: no GPS file and no preview for test images.
            if (TestRunning) { return; }

            // value is the saved image path. GPS saving is started on its own thread before the
            // preview opens, and displayingFile records the path so the gallery and send handlers
            // can use it later.
            if (value != null && value is string)
            {
                SaveGpsInfo((string)value);

                CameraView.ShowPreview((string)value);

                displayingFile = (string)value;
            }
        }

        // Display the settings and work the results
        private void CameraView_SettingsChangeRequest(object sender, EventArgs e)
        {
            // The settings form is created once and reused on later requests.
            if (SettingsView == null)
            {
                SettingsView = new CameraSettingsForm();
            }

            // Validate is attached just for this dialog and detached afterwards, so repeated
            // requests do not stack handlers on the reused form. The form edits the view's current
            // camera object.
            SettingsView.Validate += this.ValidateSettings;
            SettingsView.CameraObject = CameraView.CameraObject;

            // Only OK copies the edited camera object back to the view and saves the settings;
            // Cancel leaves both as they were.
            if (SettingsView.ShowDialog() == DialogResult.OK)
            {
                CameraView.CameraObject = SettingsView.CameraObject;
                Settings.SaveSettings(CameraView.CameraObject);
            }

            SettingsView.Validate -= this.ValidateSettings;
        }

        /// <summary>
        /// Validate handler for the settings form. It returns true when the proposed values are
        /// acceptable or the user agrees to a correction, and false when the user declines. Each
        /// call checks at most one problem, and spaces in the file name are checked first.
        /// </summary>
        private object ValidateSettings()
        {
            bool valid = true;

            if (SettingsView != null)
            {
                // A name containing a space, such as "my pic", becomes "my_pic" if the user
                // answers Yes. Every space is replaced.
                if (SettingsView.ProposedFileName.IndexOf(' ') >= 0)
                {
                    valid = SettingsView.Message(
                                ResourceHelper.GetResourceString("CameraSettingsForm_MessageBox_FileNameInvalidCharacters"),
                                ResourceHelper.GetResourceString("CameraSettingsForm_MessageBox_Confirmation"),
                                MessageBoxButtons.YesNo,
                                MessageBoxDefaultButton.Button1) == DialogResult.Yes;

                    if (valid) { SettingsView.ProposedFileName = SettingsView.ProposedFileName.Replace(' ', '_'); }
                }
                else if (SettingsView.ProposedDirectory.Trim().Length == 0)
                {
                    valid = SettingsView.Message(
                                ResourceHelper.GetResourceString("CameraSettingsForm_MessageBox_InvalidLocation"),
                                ResourceHelper.GetResourceString("CameraSettingsForm_MessageBox_Confirmation"),
                                MessageBoxButtons.YesNo,
                                MessageBoxDefaultButton.Button1) == DialogResult.Yes;

                    // On Yes, the blank directory is replaced by the directory the camera object
                    // currently uses for snapshots.
                    if (valid) { SettingsView.ProposedDirectory = SettingsView.CameraObject.SnapshotFile.Directory; }
                }
            }

            return valid;
        }

        // Delete the image
        private void CameraView_DiscardImage(object value)
        {
            // A non-string or empty value skips all deletion, but the preview is still ended
            // below.
            if (value is string && !string.IsNullOrEmpty((string)value))
            {
                if (File.Exists((string)value))
                {
                    File.Delete((string)value);
                }

                if (HardwareInfo.SupportsGPS)
                {
                    // The sidecar shares the image's directory and base name, so
                    // "\Photos\IMG4.JPG" maps to "\Photos\IMG4.gps", the same name SaveGpsInfo
                    // writes.
                    string gpsFile = Path.Combine(Path.GetDirectoryName((string)value), Path.GetFileNameWithoutExtension((string)value) + ".gps");
                    // Takes the same lock as the GPS writer thread, so the sidecar is not deleted
                    // while it is still being written.
                    lock (GPSSystem)
                    {
                        if (File.Exists(gpsFile))
                        {
                            File.Delete(gpsFile);
                        }
                    }
                }
            }

            // Runs in every case, so the preview closes even when nothing was deleted.
            CameraView.EndPreview();
            displayingFile = null;
        }

        /// <summary>
        /// End the picture preview, start a new session.
        /// </summary>
        /// <param name="sender">Initiator</param>
        /// <param name="e">empty</param>
        private void CameraView_SaveImage(object sender, EventArgs e)
        {
            // The image is already on disk, so saving only ends the preview. Clearing
            // displayingFile stops later gallery or send requests from using this file.
            CameraView.EndPreview();
            displayingFile = null;
        }

        /// <summary>
        /// Open the gallery
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CameraView_GalleryRequest(object sender, EventArgs e)
        {
            // The wait indicator stays on for as long as the gallery component's Start runs.
            CameraView.ShowWaitIndicator = true;
            // Creates the gallery by name through reflection. The view only shows this button when
            // ReflectionHelper.ComponentExists("Gallery") was true in UseCameraView.
            IComponent component = ReflectionHelper.CreateComponent("Gallery");
            // Passes the snapshot directory and the file in preview, which is null if none is
            // shown.
            component.Start(new object[2] { CameraView.CameraObject.SnapshotFile.Directory, displayingFile });
            CameraView.ShowWaitIndicator = false;
        }

        private void CameraView_SendToServerRequest(object sender, EventArgs e)
        {
            // Does nothing unless an image is in preview.
            if (!string.IsNullOrEmpty(displayingFile))
            {
                CameraView.ShowWaitIndicator = true;

                if (networkIO == null)
                {                
                    networkIO = new NetworkIO();
                    networkIO.StateChange += new AsyncStateChange(networkIO_StateChange);
                }
                
                // For a loopback address, the send is synchronous: StateChange is detached, the
                // view's CameraObject is set to null, Send runs, and Settings.GetAndApplySettings
                // is called with the view's CameraObject. The handler is then reattached and the
                // indicator cleared here. Other addresses use SendAsync, and networkIO_StateChange
                // clears the indicator on completion.
                bool loopBack = System.Net.IPAddress.IsLoopback(networkIO.IP_Address);
                if (loopBack)
                {
                    CameraView.CameraObject = null;
                    networkIO.StateChange -= new AsyncStateChange(networkIO_StateChange);
                    networkIO.Send(displayingFile);
                    Settings.GetAndApplySettings(CameraView.CameraObject);
                }
                else
                {
                    networkIO.SendAsync(displayingFile);
                }

                if (loopBack)
                {
                    networkIO.StateChange += new AsyncStateChange(networkIO_StateChange);

                    CameraView.ShowWaitIndicator = false;
                }
            }
        }

        /// <summary>
        /// Acts only on the Complete state. A string in Details is shown as it is, an exception
        /// shows its Message, and any other Details type shows nothing.
        /// </summary>
        private void networkIO_StateChange(AsyncState state)
        {
            if (state.BasicState == BasicState.Complete)
            {
                CameraView.ShowWaitIndicator = false;
                // A PopUp supplied by the caller is used as is; a WindowsMobileUI is created only
                // when none was set.
                if (PopUp == null) { PopUp = new WindowsMobileUI(); }

                if (state.Details is string)
                { PopUp.Show(state.Details.ToString()); }
                else if (state.Details is Exception)
                { PopUp.Show((state.Details as Exception).Message); }

                CameraView.ShowWaitIndicator = false;
            }
        }

        #endregion

        #region Camera View

        /// <summary>
        /// Captures through the system dialog, then moves the file to a name built from Settings.
        /// The naming depends on which settings are present: both Filename and Directory, only
        /// Filename (kept in the dialog's directory), only Directory (keeping the dialog's base
        /// name), or neither. returnValue is assigned only in the neither branch when the rebuilt
        /// name equals the dialog's file name ignoring case; every other path returns null.
        /// </summary>
        private object UseCameraCaptureDialog()
        {
            object returnValue = null;
            CameraCaptureDialog captureDialog = new CameraCaptureDialog();
            // The dialog gets an owner only when the view is a Form.
            captureDialog.Owner = CameraView is Form ? (Form)CameraView : null;
            captureDialog.Title = ResourceHelper.GetResourceString("CameraForm_Title");
            captureDialog.Mode = CameraCaptureMode.Still;

            CameraView.ShowWaitIndicator = false;

            // A cancelled dialog or an empty file name skips all file handling.
            if ((DialogResult)captureDialog.ShowDialog() == DialogResult.OK && captureDialog.FileName.Length > 0)
            {
                // Creates the target directory when it is configured but missing, so the copy
                // below has somewhere to go.
                if (!string.IsNullOrEmpty(Settings.Directory) && !Directory.Exists(Settings.Directory))
                {
                    Directory.CreateDirectory(Settings.Directory);
                }
                string newImagePath = string.Empty;
                if (!string.IsNullOrEmpty(Settings.Filename) && !string.IsNullOrEmpty(Settings.Directory))
                {
                    // With INDEX padding, JPEG format, Filename "IMG" and Directory "\Photos" that
                    // already holds IMG.JPG and IMG3.JPG, this yields "\Photos\IMG4.JPG".
                    newImagePath = FindNextImageIndex();
                }
                else if (!string.IsNullOrEmpty(Settings.Filename))
                {
                    newImagePath = FindNextImageIndex(Path.Combine(Path.GetDirectoryName(captureDialog.FileName), Settings.Filename));
                }
                else if (!string.IsNullOrEmpty(Settings.Directory))
                {
                    newImagePath = FindNextImageIndex(Path.Combine(Settings.Directory, Path.GetFileNameWithoutExtension(captureDialog.FileName)));
                }
                else
                {
                    // With no settings, the dialog's own directory and base name are kept and only
                    // the extension is swapped for the configured format.
                    newImagePath = Path.Combine(Path.GetDirectoryName(captureDialog.FileName), Path.GetFileNameWithoutExtension(captureDialog.FileName));

                    if (Settings.FileFormat == ImageType.BMP)
                    {
                        newImagePath += ".BMP";
                    }
                    else if (Settings.FileFormat == ImageType.JPEG)
                    {
                        newImagePath += ".JPG";
                    }

                    if (String.Compare(captureDialog.FileName, newImagePath, true) == 0)
                    {
                        returnValue = newImagePath;
                    }
                }

                // Copy followed by delete moves the file. If anything fails, the exception is only
                // logged, and SaveGpsInfo does not run.
                try
                {
                    File.Copy(captureDialog.FileName, newImagePath);
                    File.Delete(captureDialog.FileName);
                    this.SaveGpsInfo(newImagePath);
                }
                catch (Exception e)
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.ERROR, e.ToString());
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Apply the startup parameters to the snapshot file settings
        /// </summary>
        private void ParseParameters(object[] parameters)
        {
            if (parameters != null && parameters.Length > 0 && parameters[0] is string)
            {
                try
                {
                    // An existing file supplies both the directory (through
                    // TrySetAndCreateDirectory with the full path) and the file name.
                    if (File.Exists((string)parameters[0]))
                    {
                        CameraView.CameraObject.SnapshotFile.TrySetAndCreateDirectory((string)parameters[0]);
                        CameraView.CameraObject.SnapshotFile.Filename = Path.GetFileName((string)parameters[0]);
                    }
                    else if (SupportedImageFormats.IsSupported((string)parameters[0]))
                    {
                        // A name whose format is supported, but which does not exist yet, sets
                        // only the file name and keeps the current directory.
                        CameraView.CameraObject.SnapshotFile.Filename = Path.GetFileName((string)parameters[0]);
                    }
                    else
                    {
                        //Just assuming a filename is being used
                        string filename = Path.Combine(Path.GetDirectoryName(CameraView.CameraObject.SnapshotFile.Directory), Path.GetFileNameWithoutExtension((string)parameters[0]));
                        // The extension follows the camera's current format: .BMP for BMP, and
                        // .JPG for any other format.
                        if (CameraView.CameraObject.SnapshotFile.ImageFormatType == ImageType.BMP)
                        {
                            filename += ".BMP";
                        }
                        else
                        {
                            filename += ".JPG";
                        }

                        // Only the base name is stored, without extension.
                        CameraView.CameraObject.SnapshotFile.Filename = Path.GetFileNameWithoutExtension(filename);

                        // Make sure the file can be created.
                        if (!File.Exists(filename))
                        {
                            // Creating and then deleting the file checks that the path is
                            // writable; any failure lands in the catch below. The check is skipped
                            // when the file already exists, so an existing file is never deleted
                            // here.
                            File.Create(filename).Close();
                            File.Delete(filename);
                        }
                    }
                }
                catch (Exception e)
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.ERROR, e.ToString());
                }
            }
        }

        /// <summary>
        /// Show the Camera View
        /// </summary>
        /// <remarks>
        /// Use this function for the full IA camera experience.
        /// </remarks>
        private object UseCameraView()
        {
            object returnValue;

            // CodeBase gives the assembly location, so the snapshot sound is expected beside the
            // component's binary.
            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            directory = Path.Combine(directory, soundFileName);

            if (File.Exists(directory))
            {
                this.CameraView.SnapshotSoundFilePath = directory;
            }

            // Handlers are attached right before ShowDialog and removed after it returns, so a
            // reused view does not gain duplicate handlers across Start calls.
            this.CameraView.SaveImage += new EventHandler(CameraView_SaveImage);
            this.CameraView.DiscardImage += new Set(CameraView_DiscardImage);
            this.CameraView.SettingsChangeRequest += new EventHandler(CameraView_SettingsChangeRequest);
            this.CameraView.SnapshotTaken += new Set(CameraView_SnapshotTaken);
            
            this.CameraView.GalleryRequest += new EventHandler(CameraView_GalleryRequest);
            this.CameraView.SendToServerRequest += new EventHandler(CameraView_SendToServerRequest);
            // The gallery button is shown only when a Gallery component can be found.
            this.CameraView.ShowGalleryButton = ReflectionHelper.ComponentExists("Gallery");
            
            this.CameraView.TestingMode = this.TestRunning;
            // In test mode, exit confirmation is forced off so RunTest can close the view without
            // a prompt, and the send button visibility is not set.
            if (!this.TestRunning)
            {
                this.CameraView.ShowExitConfirmation = ShowExitConfirmation;
                this.CameraView.ShowSendToServerButton = NetworkIO.Available;
            }
            else
            {
                this.CameraView.ShowExitConfirmation = false;
            }
            
            // Must be set before the blocking ShowDialog, because RunTest waits on it from its own
            // thread.
            viewDisplayed.Set();

            // Start the camera view
            this.CameraView.ShowDialog();

            // Reset as soon as the view closes, so later TestCapture calls see that the view is
            // gone.
            viewDisplayed.Reset();

            returnValue = null;

            // The view may have been cleared during the dialog, for example by Dispose, so it is
            // checked before the handlers are removed.
            if (CameraView != null)
            {
                this.CameraView.SaveImage -= new EventHandler(CameraView_SaveImage);
                this.CameraView.DiscardImage -= new Set(CameraView_DiscardImage);
                this.CameraView.SettingsChangeRequest -= new EventHandler(CameraView_SettingsChangeRequest);
                this.CameraView.SnapshotTaken -= new Set(CameraView_SnapshotTaken);
                this.CameraView.GalleryRequest -= new EventHandler(CameraView_GalleryRequest);
                this.CameraView.SendToServerRequest -= new EventHandler(CameraView_SendToServerRequest);
            }

            return returnValue;
        }

        #endregion

        #region Snapshot GPS Info

        /// <summary>
        /// Runs on a background thread so that opening the GPS and reading a fix do not hold up the
        /// preview. A .gps text file is written next to the image only for a usable 2D or 3D fix.
        /// </summary>
        private void SaveGpsInfo(string imagePathAndFileName)
        {
            Thread t = new Thread(
                delegate()
                {
                    // Cleared first, so that a rejected position or missing GPS leaves null and
                    // nothing is written.
                    gpsPosition = null;

                    // Check for GPS, and make sure it is started.
                    if (HardwareInfo.SupportsGPS)
                    {
                        if (GPSSystem != null)
                        {
                            GPSSystem.Open();

                            gpsPosition = GPSSystem.GetPosition();

                            // A position is rejected when it is null, has neither an ellipsoid nor
                            // a sea-level altitude, or lacks a valid latitude or longitude. The
                            // GPS is then closed.
                            if (gpsPosition == null 
                                || (!gpsPosition.EllipsoidAltitudeValid && !gpsPosition.SeaLevelAltitudeValid)
                                || !gpsPosition.LatitudeValid 
                                || !gpsPosition.LongitudeValid)
                            {
                                GPSSystem.Close();
                                gpsPosition = null;
                            }
                        }

                        if (gpsPosition != null)
                        {
                            // Create GPS Data if Gps Position is usable

                            if (gpsPosition.FixType == FixType.Standard2D || gpsPosition.FixType == FixType.Standard3D)
                            {
                                // Write .gps file
                                try
                                {
                                    // Keeps everything up to and including the last dot, then adds
                                    // "gps": "\Photos\IMG4.JPG" becomes "\Photos\IMG4.gps". With
                                    // no dot in the path, LastIndexOf gives -1, so the name is
                                    // just "gps".
                                    string filename = imagePathAndFileName.Substring(0, imagePathAndFileName.LastIndexOf('.') + 1) + "gps";
                                    // Shares the lock with CameraView_DiscardImage, so a discard
                                    // cannot delete the file while this write is in progress.
                                    lock(GPSSystem)
                                    {
                                        using (StreamWriter strmwr = File.CreateText(filename))
                                        {
                                            System.String data = System.String.Empty;
                                            // The line is comma-separated: time, date, fix mode,
                                            // NMEA latitude/longitude, satellite count, sea-level
                                            // altitude with "M", satellites in view, and HDOP.
                                            DateTime ts = gpsPosition.Time;

                                            // $UTC Time
                                            data += System.String.Format("{0:D2}{1:D2}{2:D2}.{3},", ts.Hour, ts.Minute, ts.Second, ts.Millisecond);
                                            // $UTC Date
                                            data += System.String.Format("{0:D2}{1:D2}{2:D2},", ts.Day, ts.Month, ts.Year % 100);

                                            // $GPS Mode - 2 Degrade SA, 3 Sensative Mode
                                            switch (gpsPosition.FixType)
                                            {
                                                case FixType.Standard2D:
                                                    data += "2,";
                                                    break;
                                                case FixType.Standard3D:
                                                    data += "3,";
                                                    break;
                                                default:
                                                    break;
                                            }

                                            // $LatitudeN/SLongitudeE/W
                                            data += gpsPosition.ToString(GpsStringFormat.NmeaLat) + ",";

                                            // $Satellites, altitude, satellites in view, HDOP
                                            data += gpsPosition.SatelliteCount.ToString() + "," +
                                                    gpsPosition.SeaLevelAltitude.ToString(System.Globalization.CultureInfo.InvariantCulture) +  ",M," +
                                                    gpsPosition.SatellitesInViewCount.ToString() + "," +
                                                    gpsPosition.HorizontalDilutionOfPrecision.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                            strmwr.WriteLine(data);
                                        }
                                    }
                                }
                                catch
                                {
                                    // Any failure to write is reported through the view, from this
                                    // background thread.
                                    CameraView.DisplayErrorMessage(ResourceHelper.GetResourceString("CameraForm_MessageBox_GPSInfoSaveError"));
                                }
                            }
                        }
                    }
                });
            // A background thread, so a slow GPS does not keep the process alive after the UI
            // exits.
            t.IsBackground = true;
            t.Name = "Writting GPS data";
            t.Start();
        }

        #endregion

        #region File Name Manipulation
        /// <summary>
        /// If specified, return the next image name being used.
        /// </summary>
        private string FindNextImageIndex()
        {
            return this.FindNextImageIndex(Path.Combine(Settings.Directory, Settings.Filename));
        }

        /// <summary>
        /// Takes a path without extension and returns the full path with the extension for the
        /// configured format. The extension is empty when the format is neither BMP nor JPEG.
        /// </summary>
        private string FindNextImageIndex(string filename)
        {
            string returnValue = string.Empty;

            string extension = String.Empty;
            if (Settings.FileFormat == ImageType.BMP)
            {
                extension = ".BMP";
            }
            else if (Settings.FileFormat == ImageType.JPEG)
            {
                extension = ".JPG";
            }

            if (Settings.FilenamePadding == FilenamePaddingType.INDEX)
            {
                // With INDEX padding, an unused base name is kept as it is, for example
                // "\Photos\IMG.JPG".
                if (!File.Exists(filename + extension))
                {
                    returnValue = filename;
                }
                else
                {
                    // Matches names that start with the base name and end with the extension, such
                    // as "IMG*.JPG".
                    string searchString = Path.GetFileNameWithoutExtension(filename) + '*' + extension;
                    // Stays at 1 when the base name is empty or no files match, so the first taken
                    // name leads to "IMG1".
                    int nextIndex = 1;

                    if (!string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(filename)))
                    {
                        string[] files = Directory.GetFiles(Path.GetDirectoryName(filename), searchString);
                        if (files.Length > 0)
                        {
                            List<int> indicies = new List<int>();
                            // Seeding 0 means the unnumbered original counts as index 0, so the
                            // result is at least 1.
                            indicies.Add(0);
                            for (int i = 0; i < files.Length; i++)
                            {
                                files[i] = Path.GetFileNameWithoutExtension(files[i]);

                                if (files[i].IndexOf(Path.GetFileNameWithoutExtension(filename)) >= 0)
                                {
                                    // Removes the base name and parses what is left: "IMG2" leaves
                                    // "2", "IMG" leaves "" (skipped), and "IMG_old" fails to parse
                                    // and is ignored by the empty catch.
                                    files[i] = files[i].Replace(Path.GetFileNameWithoutExtension(filename), string.Empty);
                                    try
                                    {
                                        if (!string.IsNullOrEmpty(files[i]))
                                        {
                                            indicies.Add(int.Parse(files[i]));
                                        }
                                    }
                                    catch
                                    { }
                                }
                            }
                            indicies.Sort();
                            // The highest index plus one: for IMG.JPG, IMG2.JPG and IMG_old.JPG,
                            // the indices are {0, 2}, which gives "IMG3".
                            nextIndex = indicies[indicies.Count - 1] + 1;
                        }
                    }

                    returnValue = Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename));
                    returnValue += nextIndex.ToString();
                }
            }
            else if (Settings.FilenamePadding == FilenamePaddingType.DATETIME)
            {
                returnValue = Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename));
                // Adds a timestamp suffix in the form "-yyyy-MM-dd-HH-mm-ss", so the name depends
                // on the clock rather than on existing files.
                returnValue += DateTime.Now.ToString("-yyyy-MM-dd-HH-mm-ss");
            }
            else
            {
                // Any other padding type keeps the base name with no suffix.
                returnValue = Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename));
            }

            returnValue += extension;

            return returnValue;
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Raised through the mailbox while Start is running. It closes the settings form first,
        /// then the camera view, which ends the modal ShowDialog in UseCameraView.
        /// </summary>
        private void mailBox_ShutdownRequested()
        {
            if (SettingsView != null) { SettingsView.Close(); }
            if (CameraView != null)
            {
                // Confirmation is turned off so a shutdown request is not stopped by an exit
                // prompt.
                this.CameraView.ShowExitConfirmation = false;
                CameraView.Close();
            }
        }

        /// <summary>
        /// Each member is nulled after disposal, so a second Dispose call finds nothing to release.
        /// </summary>
        public void Dispose()
        {
            if (this.CameraView != null) { this.CameraView.Dispose(); CameraView = null; }
            if (SettingsView != null) { SettingsView.Dispose(); SettingsView = null; }
            if (standAlone != null) { standAlone.Dispose(); standAlone = null; }
            if (mailBox != null) { mailBox.Dispose(); mailBox = null; }
        }

        #endregion

        #region IStandAlone Members

        public event EventHandler Exited
        {
            add { standAlone.Exited += value; }
            remove { standAlone.Exited -= value; }
        }

        /// <summary>
        /// When a process ID is known, it first asks for shutdown through the mailbox and polls
        /// Running every 250 ms for up to 5000 ms. A hard kill follows only if the process is still
        /// running. With ID 0, it goes straight to the Running check.
        /// </summary>
        public void Kill()
        {
            if (ID != 0)
            {
                mailBox.SendShutdownMessage(ID);
                DateTime start = DateTime.Now;
                while (Running && DateTime.Now < start.AddMilliseconds(5000))
                {
                    Thread.Sleep(250);
                }
            }

            if (Running)
            {
                standAlone.Kill();
            }
        }

        public void RunAsynchronously(string[] args)
        {
            standAlone.RunAsynchronously(args);
        }

        public int RunSynchronously(string[] args, int timeout)
        {
            return standAlone.RunSynchronously(args, timeout);
        }

        public int RunSynchronously(string[] args)
        {
            return standAlone.RunSynchronously(args);
        }

        /// <summary>
        /// False once Dispose has cleared standAlone.
        /// </summary>
        public bool Running
        {
            get { return standAlone != null && standAlone.Running; }
        }

        /// <summary>
        /// The mailbox is kept in step with this flag on every set.
        /// </summary>
        public bool Hosted
        {
            get
            {
                return hosted;
            }
            set
            {
                hosted = value;
                mailBox.Hosted = value;
            }
        }

        /// <summary>
        /// Returns 0 when there is no stand-alone instance; Kill uses 0 to skip the mailbox
        /// request.
        /// </summary>
        public int ID
        {
            get { if (standAlone != null) { return standAlone.ID; } return 0; }
        }

        #endregion

        #region ITest Members

        /// <summary>
        /// Runs the view test on this thread, then starts the component on a background thread and
        /// drives captures from here once the view signals. Results go to the test log, "Camera
        /// Test.xml", the summary string and TestComplete. It always returns null.
        /// </summary>
        public object RunTest(params object[] testParameters)
        {
            logger = TestLogFactory.CreateTestLog();

            // Set before anything else, so the views and any view created in Start pick up test
            // mode.
            testRunning = true;
            bool success = true;

            string returnResult = "Camera Component Test Results:\r\n";

            DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Starting Camera Component Test");
            DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Starting Camera Component UI Test");
            logger.StartTest("Camera Component UI Test");
            // TestViews leaves CameraView null, so Start below creates a fresh CameraForm with
            // TestingMode on.
            success &= TestViews();
            if (!success) { returnResult += "Views failed test\r\n"; }
            else { returnResult += "Views passed test\r\n"; }
            logger.AddTestResult("Test view contents", success, returnResult);
            logger.EndTest();


            DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Starting Camera Component Capture Test");

            // Start blocks in ShowDialog, so it runs on its own thread while this thread waits for
            // viewDisplayed and issues captures.
            Thread uiThread = new Thread(
                delegate()
                {
                    try
                    {
                        this.Start(null);
                    }
                    catch (Exception e)
                    {
                        DebugLog.Write(e);
                        if (logger != null)
                        {
                            logger.AddTestResult("UI Thread", false, e.ToString());
                        }
                    }
                });
            // A background thread, as the other components' test UI threads are, so a dialog
            // left open does not keep the process alive.
            uiThread.IsBackground = true;

            uiThread.Start();

            // Set volume for capture
            AppSounds.Volumes savedVolume = AppSounds.DeviceVolume;
            // Device volume is turned off for the captures and restored from savedVolume after the
            // test.
            AppSounds.DeviceVolume = AppSounds.Volumes.off;

            // The UI has up to 10 seconds to reach the point just before ShowDialog. Otherwise the
            // capture and imprint tests are skipped and the run fails.
            if (viewDisplayed.WaitOne(10000, false))
            {
                logger.AddTestResult("Camera object created", CameraView != null && CameraView.CameraObject != null, "Failed to create camera object");
                if (CameraView != null && CameraView.CameraObject != null)
                {
                    // Wait for the navigation bar to go away before trying test
                    Thread.Sleep(2500);

                    logger.StartTest("Capture Tests");
                    // Logs the flag's value as the result, along with the explanation of why
                    // SuperFine captures are not tried.
                    logger.AddTestResult("Attempt high resolution captures", attemptHighResCapture, "Not attempting high res captures because in auto test it may lead to device instablility. High res capture tests should be performed manually.");
                    if (this.TestCapture())
                    {
                        returnResult += "Capture test passed\r\n";
                    }
                    else
                    {
                        success = false;
                        returnResult += "Capture test failed\r\n";
                    }
                    logger.EndTest();
                }
                else
                {
                    success = false;
                    returnResult += "Failed to create camera object\r\n";
                }

                // Runs even when the camera object is missing; TestImprintsAndFeatures then
                // reports failure on its own.
                if (this.TestImprintsAndFeatures())
                {
                    returnResult += "Imprint test passed\r\n";
                }
                else
                {
                    success = false;
                    returnResult += "Imprint test failed\r\n";
                }
            }
            else
            {
                logger.AddTestResult("UI init", false, "UI was not ready in 10 seconds");
                success = false;
                returnResult += "UI was not ready in 10 seconds\r\n";
            }

            logger.Save("Camera Test.xml");

            AppSounds.DeviceVolume = savedVolume;

            // Closing the view ends ShowDialog, which lets Start finish on the UI thread.
            if (CameraView != null) { CameraView.Close(); }

            if (TestComplete != null)
            {
                TestComplete(this, success, returnResult);
            }

            testRunning = false;

            return null;
        }

        public event TestResult TestComplete;

        /// <summary>
        /// Returns whether the component is currently in a test mode or not, so the component can modify its behavior accordingly.
        /// </summary>
        public bool TestRunning
        {
            get { return testRunning; }
        }

        /// <summary>
        /// Tests the UI contents. Shows the views, then tests them.
        /// </summary>
        private bool TestViews()
        {
            bool success = true;

            try
            {
                // Clearing CameraView afterwards means Start builds a new view for the capture
                // test instead of reusing this one.
                if (CameraView == null) { CameraView = new CameraForm(); CameraView.TestingMode = true; } //avoid re-use of the test UI when a new UI is created in create capture.
                if (CameraView is Form) { success &= DefaultUITest.TestForm((Form)CameraView); }
                if (CameraView != null) { CameraView.Dispose(); CameraView = null; }

                if (SettingsView == null) { SettingsView = new CameraSettingsForm(); }
                if (SettingsView is Form) { success &= DefaultUITest.TestForm((Form)SettingsView); }
                if (SettingsView != null) { SettingsView.Dispose(); SettingsView = null; }
            }
            catch (Exception e)
            {
                success = false;
                DebugLog.Write(e);
            }

            return success;
        }

        /// <summary>
        /// Each setting change runs a full capture batch through TestCapture. With high-res off
        /// that is four captures per setting, so the seven caption positions alone take 28
        /// captures. Original caption text and position, date/time position and feature values are
        /// restored afterwards.
        /// </summary>
        private bool TestImprintsAndFeatures()
        {
            bool success = true;

            if (CameraView != null && CameraView.CameraObject != null)
            {
                // Setup
                ImprintCaptionPosType captionPos = CameraView.CameraObject.ImprintCaptionPos;
                string captionText = CameraView.CameraObject.ImprintCaptionString;

                // Test caption imprints
                logger.StartTest("Caption Imprint");

                DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Starting Camera caption imprint test...");

                CameraView.CameraObject.ImprintCaptionString = "Automated test running";

                CameraView.CameraObject.ImprintCaptionPos = ImprintCaptionPosType.BOTTOM_CENTER;
                success &= TestCapture();

                CameraView.CameraObject.ImprintCaptionPos = ImprintCaptionPosType.BOTTOM_RIGHT;
                success &= TestCapture();

                CameraView.CameraObject.ImprintCaptionPos = ImprintCaptionPosType.BOTTOM_LEFT;
                success &= TestCapture();

                CameraView.CameraObject.ImprintCaptionPos = ImprintCaptionPosType.MIDDLE_CENTER;
                success &= this.TestCapture();

                CameraView.CameraObject.ImprintCaptionPos = ImprintCaptionPosType.MIDDLE_RIGHT;
                success &= TestCapture();

                CameraView.CameraObject.ImprintCaptionPos = ImprintCaptionPosType.MIDDLE_LEFT;
                success &= this.TestCapture();

                CameraView.CameraObject.ImprintCaptionPos = ImprintCaptionPosType.NOT_SELECTED;
                success &= TestCapture();

                logger.EndTest();

                DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "...Camera caption imprint test complete");


                ImprintDateTimePosType dateTimePos = CameraView.CameraObject.ImprintDateTimePos;

                logger.StartTest("Date Time Imprint");

                DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Starting Camera date/time imprint test...");
                CameraView.CameraObject.ImprintDateTimePos = ImprintDateTimePosType.BOTTOM_LEFT;
                success &= TestCapture();

                CameraView.CameraObject.ImprintDateTimePos = ImprintDateTimePosType.BOTTOM_RIGHT;
                success &= TestCapture();

                CameraView.CameraObject.ImprintDateTimePos = ImprintDateTimePosType.MIDDLE_LEFT;
                success &= TestCapture();

                CameraView.CameraObject.ImprintDateTimePos = ImprintDateTimePosType.MIDDLE_RIGHT;
                success &= TestCapture();

                CameraView.CameraObject.ImprintDateTimePos = ImprintDateTimePosType.NOT_SELECTED;
                success &= TestCapture();

                DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "...Camera date/time imprint test complete");

                logger.EndTest();
                CameraView.CameraObject.ImprintDateTimePos = dateTimePos;


                // Test brightness options
                logger.StartTest("Brightness");
                // For brightness, flash and white balance, each available feature is tried at its
                // minimum and maximum. Flash and white balance also try a preset, and all three
                // try auto on and off when supported, before CurrentValue is restored.
                if (CameraView.CameraObject.Features.Brightness.Available)
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Starting Camera Brightness test...");
                    int brightness = CameraView.CameraObject.Features.Brightness.CurrentValue;

                    CameraView.CameraObject.Features.Brightness.CurrentValue = CameraView.CameraObject.Features.Brightness.MinValue;
                    success &= TestCapture();

                    CameraView.CameraObject.Features.Brightness.CurrentValue = CameraView.CameraObject.Features.Brightness.MaxValue;
                    success &= TestCapture();

                    if (CameraView.CameraObject.Features.Brightness.SupportsAutoMode)
                    {
                        CameraView.CameraObject.Features.Brightness.Auto = true;
                        success &= TestCapture();

                        CameraView.CameraObject.Features.Brightness.Auto = false;
                        success &= TestCapture();
                    }
                    else
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Camera Automatic Brightness not available. Skipping test.");
                        logger.SkippedTest("Automatic");
                    }

                    CameraView.CameraObject.Features.Brightness.CurrentValue = brightness;
                    DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "...Camera Brightness test complete");
                }
                else
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Camera Brightness not available. Skipping test.");
                    logger.SkippedTest("Brightness not available");
                }
                logger.EndTest();


                // Test flash options
                logger.StartTest("Flash");
                if (CameraView.CameraObject.Features.Flash.Available)
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Starting Camera Flash test...");
                    int flash = CameraView.CameraObject.Features.Flash.CurrentValue;

                    CameraView.CameraObject.Features.Flash.CurrentValue = CameraView.CameraObject.Features.Flash.MinValue;
                    success &= TestCapture();

                    CameraView.CameraObject.Features.Flash.CurrentValue = CameraView.CameraObject.Features.Flash.MaxValue;
                    success &= TestCapture();

                    // Setting the preset may throw, so it is wrapped; a failure counts against the
                    // run instead of ending it.
                    try
                    {
                        CameraView.CameraObject.Features.Flash.PresetValue = Intermec.Multimedia.Camera.Feature.FlashFeature.FlashPresets.OFF;
                        success &= TestCapture();
                    }
                    catch (Exception e)
                    {
                        success = false;
                        DebugLog.Write(e);
                    }

                    if (CameraView.CameraObject.Features.Flash.SupportsAutoMode)
                    {
                        CameraView.CameraObject.Features.Flash.Auto = true;
                        success &= TestCapture();

                        CameraView.CameraObject.Features.Flash.Auto = false;
                        success &= TestCapture();
                    }
                    else
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Camera Automatic Flash not available. Skipping test.");
                        logger.SkippedTest("Automatic");
                    }

                    CameraView.CameraObject.Features.Flash.CurrentValue = flash;

                    DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "...Camera Flash test complete");
                }
                else
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Camera Flash not available. Skipping test.");
                    logger.SkippedTest("Flash not avilable");
                }
                logger.EndTest();


                // Test white balance options
                logger.StartTest("White Balance");
                if (CameraView.CameraObject.Features.WhiteBalance.Available)
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Starting Camera White Balance test...");
                    int whiteBalance = CameraView.CameraObject.Features.WhiteBalance.CurrentValue;

                    CameraView.CameraObject.Features.WhiteBalance.CurrentValue = CameraView.CameraObject.Features.WhiteBalance.MinValue;
                    success &= TestCapture();

                    CameraView.CameraObject.Features.WhiteBalance.CurrentValue = CameraView.CameraObject.Features.WhiteBalance.MaxValue;
                    success &= TestCapture();

                    try
                    {
                        CameraView.CameraObject.Features.WhiteBalance.PresetValue = Intermec.Multimedia.Camera.Feature.WhiteBalanceFeature.WhiteBalancePresets.TUNGSTEN_BULB;
                        success &= TestCapture();
                    }
                    catch (Exception e)
                    {
                        success = false;
                        DebugLog.Write(e);
                    }

                    if (CameraView.CameraObject.Features.WhiteBalance.SupportsAutoMode)
                    {
                        CameraView.CameraObject.Features.WhiteBalance.Auto = true;
                        success &= TestCapture();

                        CameraView.CameraObject.Features.WhiteBalance.Auto = false;
                        success &= TestCapture();
                    }
                    else
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Camera Automatic White Balance not available. Skipping test.");
                        logger.SkippedTest("Automatic");
                    }

                    CameraView.CameraObject.Features.WhiteBalance.CurrentValue = whiteBalance;

                    DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "...Camera White Balance test complete");
                }
                else
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.TRACE, "Camera White Balance not available. Skipping test.");
                    logger.SkippedTest("White Balance not available");
                }
                logger.EndTest();

                // Cleanup
                CameraView.CameraObject.ImprintCaptionString = captionText;
                CameraView.CameraObject.ImprintCaptionPos = captionPos;
            }
            else
            {
                success = false;
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, "Test Imprints failed because the view is not available");
            }

            return success;
        }


        /// <summary>
        /// Test taking camera captures
        /// </summary>
        /// <returns></returns>
        private bool TestCapture()
        {
            bool success = true;
            try
            {
                if (this.viewDisplayed.WaitOne(1, false))
                {
                    if (CameraView != null && CameraView.CameraObject != null)
                    {
                        ImageResolutionType currentQuality = this.CameraView.CameraObject.SnapshotFile.ImageResolution;
                        ImageType currentFormat = CameraView.CameraObject.SnapshotFile.ImageFormatType;

                        CameraView.CameraObject.SnapshotEvent += new SnapshotEventHandler(CameraObject_SnapshotEvent);

                        // Test Fine JPEG
                        success &= this.TestCapture(5000, ImageType.JPEG, ImageResolutionType.Fine);

                        // Test Normal Jpg
                        success &= this.TestCapture(7000, ImageType.JPEG, ImageResolutionType.Normal);

                        // Test SuperFine Jpeg
                        if (!attemptHighResCapture)
                        {
                            DebugLog.Write(DebugLog.LOGLEVEL.ERROR, "Highest quality JPG test skipped because it's expected to fail");
                            logger.SkippedTest("Highest resolution JPG");
                        }
                        else
                        {
                            success &= this.TestCapture(60000, ImageType.JPEG, ImageResolutionType.SuperFine);
                        }

                        // Test fine Bmp
                        success &= this.TestCapture(10000, ImageType.BMP, ImageResolutionType.Fine);

                        // Test Normal Bmp
                        success &= this.TestCapture(15000, ImageType.BMP, ImageResolutionType.Normal);

                        // Test SuperFine Bmp
                        if (!attemptHighResCapture)
                        {
                            DebugLog.Write(DebugLog.LOGLEVEL.ERROR, "Highest quality BMP test skipped because it's expected to fail");
                            logger.SkippedTest("Highest resolution BMP");
                        }
                        else
                        {
                            success &= this.TestCapture(60000, ImageType.BMP, ImageResolutionType.SuperFine);
                        }

                        CameraView.CameraObject.SnapshotEvent -= new SnapshotEventHandler(CameraObject_SnapshotEvent);
                        CameraView.CameraObject.SnapshotFile.ImageFormatType = currentFormat;
                        CameraView.CameraObject.SnapshotFile.ImageResolution = currentQuality;
                    }
                    else
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.ERROR, "View could not be accessed");
                        success = false;
                    }
                }
                else
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.ERROR, "View did not display in required time");
                    success = false;
                }
            }
            catch (Exception e)
            {
                success = false;
                DebugLog.Write(e);
            }
            return success;
        }

        /// <summary>
        /// A failed status is recorded, but the file is still checked. Later checks overwrite the
        /// message, so a failed status with a missing file ends up reporting the missing file.
        /// </summary>
        private void CameraObject_SnapshotEvent(object sender, SnapshotArgs snArgs)
        {
            if (snArgs.Status != SnapshotStatus.SNAPSHOT_SUCCESS)
            {
                captureErrorMessage = "Failed to capture image: " + snArgs.Status.ToString();
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, captureErrorMessage);
            }

            if (File.Exists(snArgs.Filename))
            {
                FileInfo file = new FileInfo(snArgs.Filename);
                DateTime lastWrite = file.LastWriteTime;
                Thread.Sleep(50);
                file.Refresh();

                // Polls every 50 ms until the last-write time stops changing, so the size check
                // below sees the finished file.
                while (lastWrite != file.LastWriteTime) { lastWrite = file.LastWriteTime; Thread.Sleep(50); file.Refresh(); }

                if (file.Length == 0)
                {
                    captureErrorMessage = "Captured a 0 byte file!";
                    DebugLog.Write(DebugLog.LOGLEVEL.ERROR, captureErrorMessage + " Camera settings:\r\n" + this.GetCameraSettingsString());
                }

                // Test captures are deleted once checked.
                File.Delete(snArgs.Filename);
            }
            else
            {
                captureErrorMessage = "Captured file (" + snArgs.Filename + ") does not exist!";
            }

            // Releases the waiting TestCapture call, whether or not the capture succeeded.
            if (snapshotComplete != null) { snapshotComplete.Set(); }
        }

        /// <summary>
        /// Applies the format and resolution, then takes one snapshot and waits for the handler.
        /// Success needs the signal within msTimeout and an empty captureErrorMessage. The log
        /// entry is named after the type and resolution, for example "JPEG Fine".
        /// </summary>
        private bool TestCapture(int msTimeout, ImageType type, ImageResolutionType resolution)
        {
            bool success = false;

            CameraView.CameraObject.SnapshotFile.ImageFormatType = type;
            CameraView.CameraObject.SnapshotFile.ImageResolution = resolution;

            captureErrorMessage = String.Empty;
            // Resetting before Snapshot stops an earlier stray signal from counting as this
            // capture's completion.
            snapshotComplete.Reset();

            CameraView.CameraObject.Snapshot();

            if (snapshotComplete.WaitOne(msTimeout, false))
            {
                success = true;
                success &= captureErrorMessage.Length == 0;
            }
            else
            {
                success = false;
                // A timeout is logged together with the current camera settings for diagnosis.
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, String.Format(captureTimedOutFormat, msTimeout, GetCameraSettingsString()));
            }
            // Yields the rest of the time slice to other threads before the result is logged.
            Thread.Sleep(0);

            logger.AddTestResult(type.ToString() + ' ' + resolution.ToString(), success, success ? string.Empty : captureErrorMessage + Environment.NewLine + GetCameraSettingsString());

            return success;
        }

        /// <summary>
        /// Builds a multi-line description of format, quality, and caption and date/time positions.
        /// A line for brightness, flash or white balance is added only when that feature is
        /// available.
        /// </summary>
        private string GetCameraSettingsString()
        {
            if (CameraView != null && CameraView.CameraObject != null)
            {
                string returnString = string.Empty;

                returnString += "Image Format: " + CameraView.CameraObject.SnapshotFile.ImageFormatType.ToString();
                returnString += "\r\nImage Quality: " + CameraView.CameraObject.SnapshotFile.ImageResolution.ToString();
                returnString += "\r\nCaption Position: " + CameraView.CameraObject.ImprintCaptionPos.ToString();
                returnString += "\r\nDateTime Position: " + CameraView.CameraObject.ImprintDateTimePos.ToString();

                if (CameraView.CameraObject.Features.Brightness.Available)
                {
                    returnString += "\r\nBrightness: " + CameraView.CameraObject.Features.Brightness.CurrentValue;
                }

                if (CameraView.CameraObject.Features.Flash.Available)
                {
                    returnString += "\r\nFlash: " + CameraView.CameraObject.Features.Flash.CurrentValue;
                }

                if (CameraView.CameraObject.Features.WhiteBalance.Available)
                {
                    returnString += "\r\nWhite Balance: " + CameraView.CameraObject.Features.WhiteBalance.CurrentValue;
                }

                return returnString;
            }
            else
            {
                return "Camera is null, no settings available";
            }
        }

        #endregion
    }
}
