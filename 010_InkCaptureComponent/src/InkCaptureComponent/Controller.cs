using System;
using System.Threading;
using Intermec.Components;
using Intermec.Components.Test;
using System.IO;

namespace InkCaptureComponent
{
   /// <summary>
   /// Component Controller class
   /// </summary>
   public class Controller : IComponent, IHasDefaultSettings, ITest
   {
       private const string componentName = "Ink Capture";
       private ICaptureView captureView = null;
       private IBackgroundSelectionView backgroundView = null;
       private ISaveView saveView = null;
       private bool invalidateBackgroundSelection = false;
       private bool useDefaultSettings;
       private Settings settings = new Settings(componentName);
       private AutoResetEvent uiReady = new AutoResetEvent(false);

       /// <summary>
       /// Component Controller Constructor
       /// </summary>
       public Controller()
       {
           FeaturesDemoComponents.ResourceHelper.ComponentName = componentName;
       }

       /// <summary>
       /// Gets the component name
       /// </summary>
       public string Name
       {
           get { return componentName; }
       }

       /// <summary>
       /// Gets the component resource root
       /// </summary>
       public string ResourceRoot
       {
           get { return Name; }
       }

       /// <summary>
       /// Starts the component and passes in optional parameters
       /// </summary>
       /// <param name="parameters">Optional parameters</param>
       /// <returns>null</returns>
       public object Start(params object[] parameters)
       {
           // A view injected through the View property before Start is kept; only a missing view
           // gets the default form.
           if (View == null)
           {
               View = new Capture_FF_View();
           }

           // Settings are loaded before any dialog opens so the save and background dialogs start
           // from stored values.
           settings.Load();

           System.Drawing.Image defbkg = FeaturesDemoComponents.ResourceHelper.GetResourceImage("DefaultBackground");
           // A missing default background resource leaves the view's own background unchanged.
           if (defbkg != null)
           {
               View.Background = defbkg;
           }

           View.RequestChangeBackground += new EventHandler(View_RequestChangeBackground);
           View.RequestSaveAs += new EventHandler(View_RequestSaveAs);

           // Signal that the UI is now ready to be drawn
           uiReady.Set();

           // ShowDialog blocks until the capture view closes, so handlers are detached only after
           // the session ends.
           View.ShowDialog();
           // View is re-checked because it can be cleared while the dialog is open.
           if (View != null)
           {
               View.RequestChangeBackground -= new EventHandler(View_RequestChangeBackground);
               View.RequestSaveAs -= new EventHandler(View_RequestSaveAs);
           }
           return null;
       }

       /// <summary>
       /// Gets the supporte state
       /// </summary>
       public bool Supported
       {
           get { return true; }
       }
       /// <summary>
       /// Gets or sets the Capture View
       /// </summary>
       public ICaptureView View
       {
           get { return captureView; }
           set { captureView = value; }
       }
       /// <summary>
       /// Gets or sets the Background Selection View
       /// </summary>
       public IBackgroundSelectionView BackgroundView
       {
           get { return backgroundView; }
           set { backgroundView = value; }
       }
       /// <summary>
       /// Gets or sets the Save View
       /// </summary>
       public ISaveView SaveView
       {
           get { return saveView; }
           set { saveView = value; }
       }
       /// <summary>
       /// Event fired when the Background should be updated
       /// </summary>
       /// <param name="sender">Sender Object</param>
       /// <param name="e">Parameters</param>
       private void View_RequestChangeBackground(object sender, EventArgs e)
       {
           // With no background view assigned, the flag forces a path reset, but the next line
           // still dereferences the null view.
           if (BackgroundView == null)
           {
               invalidateBackgroundSelection = true;
           }
           // The source path is reloaded from the save directory only when flagged, so a folder
           // the user browsed to is kept between openings.
           if (invalidateBackgroundSelection)
           {
               invalidateBackgroundSelection = false;
               BackgroundView.ImageSourcePath = settings.Directory;
           }
           BackgroundView.SelectedImage = View.Background;
           // An empty or missing folder is logged and flagged so the next request resets the path
           // to the save directory again.
           if (string.IsNullOrEmpty(BackgroundView.ImageSourcePath) || 
               !Directory.Exists(BackgroundView.ImageSourcePath))
           {
               DebugLog.Write(DebugLog.LOGLEVEL.LOG_WARN, "Invalid background selection path: " + 
                   BackgroundView.ImageSourcePath);
               invalidateBackgroundSelection = true;
           }

           // Only an OK result replaces the capture background; cancel keeps the current picture.
           if (BackgroundView.ShowDialog() == System.Windows.Forms.DialogResult.OK)
           {
               View.Background = BackgroundView.SelectedImage;
           }
       }

       /// <summary>
       /// Event fired when the save button has been pressed
       /// </summary>
       /// <param name="sender">Sender Object</param>
       /// <param name="e">Parameters</param>
       private void View_RequestSaveAs(object sender, EventArgs e)
       {
           // The save view is created lazily once and reused for later saves.
           if (SaveView == null)
           {
               SaveView = new Save_FF_View();
           }

           SaveView.FileName = settings.Filename;
           SaveView.Format = settings.Format;
           SaveView.Directory = settings.Directory;

           // The handler is attached only for the dialog's lifetime, so repeated saves never stack
           // duplicate handlers.
           SaveView.RequestSave += new EventHandler(saveView_RequestSave);
           SaveView.ShowDialog();
           SaveView.RequestSave -= new EventHandler(saveView_RequestSave);
       }

       /// <summary>
       /// Event fired when we actually want to save the captured signature
       /// </summary>
       /// <param name="sender">Sender Object</param>
       /// <param name="e">Parameters</param>
       private void saveView_RequestSave(object sender, EventArgs e)
       {
           // Settings are persisted before the file is written, so the chosen name and format are
           // remembered even if saving fails.
           settings.Directory = SaveView.Directory;
           settings.Filename = SaveView.FileName;
           settings.Format = SaveView.Format;
           settings.Save();
           // Final file name
           string filename = Path.Combine(SaveView.Directory, SaveView.FileName + '.' + (string)(ImageFormatToStringConversion)SaveView.Format);
           // Create Directory if it doesn't exist
           if (!Directory.Exists(SaveView.Directory))
           {
               Directory.CreateDirectory(SaveView.Directory);
           }
           // Confirm overwrite
           // Name the file uniquley
           if (File.Exists(filename) && (!SaveView.ConfirmOverwrite()))
           {
               int count = 0;
               while (File.Exists(filename))
               {
                   count++;
                   filename = Path.Combine(SaveView.Directory, SaveView.FileName + count + '.' + (string)(ImageFormatToStringConversion)SaveView.Format);
               }
           }
           // Save the image
           View.ModifiedImage.Save(filename, SaveView.Format);
           // Saving into the folder the background picker lists flags it for reload so the new
           // file can appear there.
           if (BackgroundView != null &&
               string.Compare(System.IO.Path.GetDirectoryName(filename), BackgroundView.ImageSourcePath, true) == 0)
           {
               invalidateBackgroundSelection = true;
           }
       }

       #region IDisposable Members
       /// <summary>
       /// Component Dispose
       /// </summary>
       public void Dispose()
       {
           // The capture and save views are disposed here; the save view also releases the
           // message boxes it owns, whose finalizers would otherwise lay out a finalized form.
           if (captureView != null)
           {
               captureView.Dispose();
               captureView = null;
           }
           if (saveView != null)
           {
               saveView.Dispose();
               saveView = null;
           }
       }

       #endregion

       #region IHasDefaultSettings Members

       /// <summary>
       /// Default Settings
       /// </summary>
       public bool UseDefaultSettings
       {
           get { return useDefaultSettings; }
           set
           {
               useDefaultSettings = value;
               // Enabling defaults points saving at My Pictures; an empty folder path leaves the
               // directory unchanged.
               if (useDefaultSettings)
               {
                   string myPictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                   if (!string.IsNullOrEmpty(myPictures))
                   {
                       settings.Directory = myPictures;
                       settings.Save();
                   }
               }
               else
               {
                   // A fresh Settings instance supplies the constructor's directory without
                   // loading stored values.
                   Settings deflt = new Settings(componentName);
                   settings.Directory = deflt.Directory;
                   settings.Save();
               }
           }
       }

       #endregion

       #region Test Methods

       private bool testRunning = false;
       private ITestLog testLog;
       private TestResult evtTestComplete; 

       public object RunTest(params object[] testParameters)
       {
           testRunning = true;

           bool retVal = true;
           bool subTest = false;
           string errors = string.Empty;
           testLog = TestLogFactory.CreateTestLog();

           // Start runs on a background thread because ShowDialog blocks; TestUI waits on uiReady
           // from this thread instead.
           // The view is disposed on the thread that made it, as the view requires.
           Thread t = new Thread(() => { Start(); View.Dispose(); });
           t.IsBackground = true;
           t.Start();

           subTest = TestUI();
           retVal &= subTest;
           if (!subTest)
           {
               errors += "UI test failed\r\n";
           }
           
           // The log is written before TestComplete fires, so listeners can read the saved file.
           testLog.Save("Ink Capture Test.xml");

           System.Windows.Forms.Form form = View as System.Windows.Forms.Form;
           if (form != null)
           {
               // Closing the view ends ShowDialog on the test's thread, once ShowDialog has made
               // its window; Start then removes its handlers there. This waits for it, because the
               // main program disposes the component once RunTest returns.
               while (!form.IsHandleCreated)
               {
                   Thread.Sleep(50);
               }
               form.Invoke(new System.Windows.Forms.MethodInvoker(form.Close));
               t.Join();
           }

           if (evtTestComplete != null) evtTestComplete(this, retVal, errors);

           testRunning = false;
           return null;   
       }


       /// <summary>
       /// Event fired when the test has completed
       /// </summary>
       public event TestResult TestComplete
       {
           add
           {
               evtTestComplete += value;
           }
           remove
           {
               evtTestComplete -= value;
           }      
       }


       /// <summary>
       /// Gets if the test is running
       /// </summary>
       public bool TestRunning
       {
           get { return testRunning; }
       }


       #region Test UI

       /// <summary>
       /// Tests the UI by verifying known GUI objects are present
       /// </summary>
       /// <returns></returns>
       private bool TestUI()
       {
           bool retVal = true;
           bool subTest = false;
           bool createdObject = false;
           
           testLog.StartTest("UI Validation");
           // Start signals uiReady after the handlers are attached, so the capture form exists
           // once this wait succeeds.
           subTest = uiReady.WaitOne(10000, false); // Max wait 10 seconds on this event
           testLog.AddTestResult("UI startup", subTest, "Capture View UI was not ready in 10 seconds");
           retVal &= subTest;
           if (subTest)
           { 
               if (View is System.Windows.Forms.Form)
               {
                   subTest = DefaultUITest.TestForm(View as System.Windows.Forms.Form);
                   retVal &= subTest;
                   testLog.AddTestResult("Capture View Missing Element Check", subTest, "Capture View is missing elements");
               }
           }
           else
           {
               testLog.SkippedTest("Capture View Missing Element Check");
           }
           // The background view is checked only if one was assigned earlier; otherwise the check
           // is logged as skipped.
           if (BackgroundView is System.Windows.Forms.Form && BackgroundView != null)
           {
               subTest = DefaultUITest.TestForm(BackgroundView as System.Windows.Forms.Form);
               retVal &= subTest;
               testLog.AddTestResult("Background Selection Missing Element Check", subTest, "Background selection view is missing some elements");
           }
           else
           {
               testLog.SkippedTest("Background Selection Missing Element Check");
           }
           if (createdObject)
           {
               BackgroundView.Dispose();
               BackgroundView = null;
           }
           // A save view made only for the test is disposed afterwards so the controller state
           // stays as it was.
           if (SaveView == null)
           {
               createdObject = true;
               SaveView = new Save_FF_View();
           }
           if (SaveView is System.Windows.Forms.Form && SaveView != null)
           {
               subTest = DefaultUITest.TestForm(SaveView as System.Windows.Forms.Form);
               retVal &= subTest;
               testLog.AddTestResult("Save View Missing Element Check", subTest, "Save view is missing some elements");
           }
           else
           {
               testLog.SkippedTest("Save View Missing Element Check");
           }

           if (createdObject)
           {
               SaveView.Dispose();
               SaveView = null;
           }

           testLog.EndTest();
           return retVal;
       }
       #endregion

       #endregion
    }
}
