using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using Intermec.Components;
using Intermec.Components.UI;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Describes one optional feature: where its type lives, how to start it on a background
    /// thread, and which handlers receive its result or error. The running state is shared by all
    /// instances through static fields.
    /// </summary>
    public class FeatureInfo : IFeatureInfo, IDisposable
    {
        #region Private Members

        private EventHandler eventHandler = null;
        private TypeInfo featureType = null;
        private Thread featureStartThread = null;
        private Set errorHandlingMethod = null;
        private Set returnHandlingMethod = null;
        private IComponent feature = null;
        private bool hasResourceIcon = false;
        private Icon icon = null;
        /// <summary>
        /// One flag per feature type, shared by every instance. It is true from Start until the
        /// worker thread ends.
        /// </summary>
        private static Dictionary<TypeInfo, bool> runningFeatures = new Dictionary<TypeInfo, bool>();
        /// <summary>
        /// Names of features that have already been switched to their default settings. Only the
        /// first start of such a feature in this process gets them.
        /// </summary>
        private static List<string> featuresThatHaveStarted = new List<string>();
        private string name = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        private FeatureInfo()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the feature.</param>
        /// <param name="eventHandler">The method to call that matches up with the delegate.</param>
        public FeatureInfo(string name, EventHandler eventHandler)
            : this(name, eventHandler, new TypeInfo((Type)null), null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the feature.</param>
        /// <param name="eventHandler">The method to call that matches up with the delegate.</param>
        /// <param name="featureType">Data object type object.</param>
        public FeatureInfo(string name, EventHandler eventHandler, TypeInfo featureType)
            : this(name, eventHandler, featureType, null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the feature.</param>
        /// <param name="eventHandler">The method to call that matches up with the delegate.</param>
        /// <param name="featureType">Data object type object.</param>
        /// <param name="errorHander">Method to call in the event of an error.</param>
        public FeatureInfo(
                string name,
                EventHandler eventHandler,
                TypeInfo featureType,
                Set errorHander)
        {
            this.name = name;
            this.eventHandler = eventHandler;
            this.featureType = featureType;
            this.errorHandlingMethod = errorHander;
            // Registers the type as not running, so IsRunning and AnyFeatureIsRunning see it
            // before it is ever started.
            if (!runningFeatures.ContainsKey(featureType))
                runningFeatures.Add(featureType, false);
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Name of the feature.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Get or sets the event handler.
        /// </summary>
        [XmlIgnore]
        public EventHandler EventHandler
        {
            get { return eventHandler; }
            set { eventHandler = value; }
        }

        /// <summary>
        /// Gets or sets the feature type.
        /// </summary>
        [XmlIgnore]
        public TypeInfo FeatureType
        {
            get { return featureType; }
            set { featureType = value; }
        }

        /// <summary>
        /// Same field as FeatureType. It has no XmlIgnore, so this is the property that carries the
        /// type through XML serialization.
        /// </summary>
        public TypeInfo FeatureTypeInfo
        {
            get { return featureType; }
            set { featureType = value; }
        }

        /// <summary>
        /// Gets or sets the error handling method.
        /// </summary>
        [XmlIgnore]
        public Set ErrorHandler
        {
            get { return errorHandlingMethod; }
            set { errorHandlingMethod = value; }
        }

        /// <summary>
        /// Gets or sets the return handling method.
        /// </summary>
        [XmlIgnore]
        public Set ReturnHandler
        {
            get { return returnHandlingMethod; }
            set { returnHandlingMethod = value; }
        }

        /// <summary>
        /// Gets or sets whether the feature has its own icon.
        /// </summary>
        public bool HasResourceIcon
        {
            get { return hasResourceIcon; }
            set { hasResourceIcon = value; }
        }

        /// <summary>
        /// Gets the running status of this feature.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                // The type may have been replaced through a setter after construction, so it is
                // registered here if it is missing.
                if (!runningFeatures.ContainsKey(FeatureType))
                    runningFeatures.Add(FeatureType, false);

                return runningFeatures[FeatureType];
            }
        }

        /// <summary>
        /// Raised when a feature is started or stopped.
        /// </summary>
        public static event EventHandler RunningFeaturesChanged;

        /// <summary>
        /// Are any of the features are running?
        /// </summary>
        public static bool AnyFeatureIsRunning
        {
            get
            {
                bool running = false;
                foreach (bool run in runningFeatures.Values)
                    running |= run;

                return running;
            }
        }

        /// <summary>
        /// Return the type of the running feature.
        /// </summary>
        public static string RunningFeature
        {
            get
            {
                // Stays empty when nothing runs. If several flags are true, the last one found in
                // the enumeration is returned.
                string runningFeature = "";
                foreach (KeyValuePair<TypeInfo, bool> runFeature in runningFeatures)
                {
                    if (runFeature.Value == true)
                    {
                        runningFeature = string.Format("{0}.{1}",
                                   runFeature.Key.Namespace,
                                   runFeature.Key.TypeName);

                    }
                }
                return runningFeature;
            }
        }

        /// <summary>
        /// Gets the application icon.
        /// </summary>
        /// <returns>Returns an icon file.</returns>
        public Icon GetIcon()
        {
            // The icon is read from the feature's resources only once and then cached. A temporary
            // instance is created only to find its resource root and name, and is disposed right
            // after.
            if ((HasResourceIcon == true) && (icon == null))
            {
                try
                {
                    Assembly featureAssembly = Assembly.LoadFrom(FeatureType.AssemblyPath);

                    if (featureAssembly != null)
                    {
                        IComponent feature = (IComponent)featureAssembly.CreateInstance(FeatureType.Namespace + '.' +
                            FeatureType.TypeName);
                        icon = (Icon)ObjectStore.GetObject(feature.ResourceRoot, feature.Name + "_Icon");
                        feature.Dispose();
                    }
                    else
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_DEBUG, "Failed to load assembly: " + FeatureType.AssemblyPath);
                    }
                }
                catch (System.Exception ex)
                {
                    DebugLog.Write(ex);
                }
            }
            // Fallback for features without a resource icon, or whose resource lookup failed: the
            // icon of the assembly file is used.
            if (icon == null)
            {
                // Get the application icon.
                if (FeatureType.AssemblyPath != null) icon = Utilities.GetFileIcon(featureType.AssemblyPath);
            }
            return icon;
        }

        /// <summary>
        /// Sets the icon.
        /// </summary>
        /// <param name="icon">The icon.</param>
        public void SetIcon(Icon icon)
        {
            this.icon = icon;
        }

        public Image GetImage()
        {
            return null;
        }

        /// <summary>
        /// Starts the features.
        /// </summary>
        public void Start()
        {
            try
            {
                featureStartThread = new Thread(new ThreadStart(this.StartOnNewThread));
                featureStartThread.IsBackground = true;
                featureStartThread.Name = Name;
                // Set on the calling thread before the worker starts. Only the worker's finally
                // block clears it again.
                runningFeatures[FeatureType] = true;
                featureStartThread.Start();
                OnRunningFeaturesChanged();
            }
            catch (Exception ex)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_ERROR, ex.ToString());
                // Thread creation failed, so the flag is cleared again. The user gets the generic error
                // text.
                runningFeatures[FeatureType] = false;
                if (ErrorHandler != null)
                    ErrorHandler(ResourceHelper.GetResourceString("MainForm_MessageBox_ErrorFeature"));
            }
        }

        private void OnRunningFeaturesChanged()
        {
            // Raised on the caller's thread when a feature starts and on the worker thread when it
            // stops. Listeners that update controls must marshal to the UI thread.
            if (RunningFeaturesChanged != null)
                RunningFeaturesChanged(this, new EventArgs());
        }

        private void StartOnNewThread()
        {
            try
            {
                Assembly featureAssembly = Assembly.LoadFrom(FeatureType.AssemblyPath);
                feature = (IComponent)featureAssembly.CreateInstance(FeatureType.Namespace +
                    "." + FeatureType.TypeName);

                // Applies default settings the first time a feature name starts. A name is
                // recorded only when the feature implements IHasDefaultSettings.
                if (!featuresThatHaveStarted.Contains(feature.Name))
                {
                    if (feature is IHasDefaultSettings)
                    {
                        ((IHasDefaultSettings)feature).UseDefaultSettings = true;
                        featuresThatHaveStarted.Add(feature.Name);
                    }
                }

                if (feature != null)
                {
                    object returnValue = null;

                    // Stand-alone features run hosted and block until they finish. Any other
                    // feature runs through Start. Either way the result goes to the return handler
                    // on this worker thread.
                    if (feature is IStandAlone)
                    {
                        ((IStandAlone)feature).Hosted = true;
                        returnValue = ((IStandAlone)feature).RunSynchronously(null);
                    }
                    else
                        returnValue = feature.Start(null);

                    if (returnHandlingMethod != null)
                        returnHandlingMethod(returnValue);

                    if (feature != null)
                        feature.Dispose();
                }
            }
            // We do nothing here because, we've aborted the thread.
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_ERROR,
                    ex.ToString());
                if (ErrorHandler != null)
                {
                    // The message names the feature when an instance with a name exists. Otherwise
                    // the generic text is used.
                    if (feature != null && !string.IsNullOrEmpty(feature.Name))
                        ErrorHandler(string.Format(ResourceHelper.GetResourceString("MainForm_MessageBox_ErrorFeature{0}"), feature.Name));
                    else
                        ErrorHandler(ResourceHelper.GetResourceString("MainForm_MessageBox_ErrorFeature"));
                }
            }
            finally
            {
                // Runs whether the feature returned, threw or was aborted, so the flag is always
                // cleared and listeners always hear of the stop.
                StopFeature();
                runningFeatures[FeatureType] = false;
                OnRunningFeaturesChanged();
            }
        }

        private void StopFeature()
        {
            if (feature != null)
            {
                try
                {
                    // Kill is sent only to a stand-alone feature that still reports itself
                    // running.
                    if ((feature is IStandAlone) && (((IStandAlone)feature).Running == true))
                        ((IStandAlone)feature).Kill();

                    feature.Dispose();
                    runningFeatures[FeatureType] = false;
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                }
            }
        }

        /// <summary>
        /// Releases the managed resources.
        /// </summary>
        public void Dispose()
        {
            // The feature is stopped before the thread is aborted. The abort then lands in the
            // worker's catch for ThreadAbortException, and its finally runs StopFeature again.
            StopFeature();
            if (featureStartThread != null)
            {
                featureStartThread.Abort();
                featureStartThread = null;
            }
        }

        #endregion
    }
}
