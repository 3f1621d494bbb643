/*
 * Describes one launchable feature component and starts it on a background thread, loading its
 * assembly from a file path and creating the type by its full name through reflection. A static
 * dictionary shared by all instances holds one running flag per TypeInfo, and the static
 * RunningFeaturesChanged event is raised whenever a flag changes. Start sets the flag before the
 * worker thread starts, and the worker's finally block clears it and raises the event again.
 * Errors go to the log and to the optional ErrorHandler, and the component's return value goes to
 * ReturnHandler. Dispose stops the component and aborts the worker thread.
 */
using System;
using System.Collections.Generic;

using System.Reflection;
using System.Xml.Serialization;
using System.Drawing;
using System.Threading;
using Intermec.Components;
using TypeInfo = Intermec.Components.TypeInfo;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Wrapping information about feature is a class to allow serialization
    /// </summary>
    public class FeatureInfo 
        : IFeatureInfo
        , IDisposable
    {
        private string name = string.Empty;
        private EventHandler eventHandler;
        private TypeInfo featureType;
        private Thread featureStartThread;
        /// <summary>
        /// Entries are added with false by the constructor and by IsRunning. Start sets an entry to
        /// true; the worker's finally block, StopFeature and Start's catch set it back to false.
        /// </summary>
        private static Dictionary<TypeInfo, bool> runningFeatures = new Dictionary<TypeInfo, bool>();
        /// <summary>
        /// Static list of component names, so default settings are requested only on the first
        /// launch of each component name in this process.
        /// </summary>
        private static List<string> featuresThatHaveStarted = new List<string>();
        private Set errorHandlingMethod;
        private Set returnHandlingMethod;
        /// <summary>
        /// Set on the worker thread and read by StopFeature, which Dispose may call from another
        /// thread.
        /// </summary>
        private IComponent feature;
        private Icon icon;
        private bool hasResourceIcon = false;

        public static event EventHandler RunningFeaturesChanged;

        public static bool AnyFeatureIsRunning
        {
            get
            {
                bool retVal = false;
                // ORs every flag together, so an empty dictionary, or one with only false entries,
                // yields false.
                foreach (var val in FeatureInfo.runningFeatures.Values)
                {
                    retVal |= val;
                }
                return retVal;
            }
        }

        public static string RunningFeature
        {
            get
            {
                string retVal = string.Empty;
                // There is no break, so when several flags are true the last one in enumeration
                // order wins; when none is true the result is the empty string.
                foreach (KeyValuePair<TypeInfo, bool> kvp in FeatureInfo.runningFeatures)
                {
                    if (kvp.Value)
                    {
                        TypeInfo ti = kvp.Key;
                        // Builds the same full name that is passed to CreateInstance, e.g.
                        // Namespace "A.B" and TypeName "C" give "A.B.C".
                        retVal = ti.Namespace + '.' + kvp.Key.TypeName;
                    }
                }
                return retVal;
            }
        }

        private FeatureInfo()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Feature Name</param>
        /// <param name="eventHandler">EventHandler</param>
        public FeatureInfo(string name, EventHandler eventHandler)
            : this(name, eventHandler, new TypeInfo(null), null)
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Feature Name</param>
        /// <param name="eventHandler">EventHandler</param>
        /// <param name="featureType">featureType</param>
        public FeatureInfo(string name, EventHandler eventHandler, TypeInfo featureType)
            : this(name, eventHandler, featureType, null)
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Feature Name</param>
        /// <param name="eventHandler">>EventHandler</param>
        /// <param name="featureType">featureType</param>
        /// <param name="errorHander">errorHander</param>
        public FeatureInfo(string name, EventHandler eventHandler, TypeInfo featureType, Set errorHander) // public name
        {
            this.name = name;
            this.eventHandler = eventHandler;
            this.featureType = featureType;
            this.errorHandlingMethod = errorHander;
            // The entry is registered as not running so the static queries see it before any
            // Start. An existing entry, possibly true, is left untouched.
            if (!FeatureInfo.runningFeatures.ContainsKey(featureType))
            {
                FeatureInfo.runningFeatures.Add(featureType, false);
            }
        }

        /// <summary>
        /// Get and set the Name of the feature
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Get and set the EventHandler for the feature
        /// </summary>
        [XmlIgnore]
        public EventHandler EventHandler
        {
            get { return eventHandler; }
            set { eventHandler = value; }
        }

        /// <summary>
        /// Get and set the Type of feature
        /// </summary>
        [XmlIgnore]
        public TypeInfo FeatureType
        {
            get { return featureType; }
            set { featureType = value; }
        }

        /// <summary>
        /// Same field as FeatureType, but without XmlIgnore, so XmlSerializer writes the type
        /// through this property.
        /// </summary>
        public TypeInfo FeatureTypeInfo
        {
            get { return featureType; }
            set { featureType = value; }
        }

        /// <summary>
        /// Get and set the error handling method if required
        /// </summary>
        [XmlIgnore]
        public Set ErrorHandler
        {
            get { return errorHandlingMethod; }
            set { errorHandlingMethod = value; }
        }

        /// <summary>
        /// The ReturnHandlingMethod is able to recieve return values from the
        /// called component
        /// </summary>
        [XmlIgnore]
        public Set ReturnHandler
        {
            get { return returnHandlingMethod; }
            set { returnHandlingMethod = value; }
        }

        /// <summary>
        /// Set to true when the feature resource DLL has an embedded icon
        /// </summary>
        public bool HasResourceIcon
        {
            get { return hasResourceIcon; }
            set { hasResourceIcon = value; }
        }

        public bool IsRunning
        {
            get
            {
                // FeatureType can be replaced through its setter after construction, so the entry
                // for the current key is created here on demand.
                if (!FeatureInfo.runningFeatures.ContainsKey(this.FeatureType))
                {
                    FeatureInfo.runningFeatures.Add(this.FeatureType, false);
                }
                return FeatureInfo.runningFeatures[FeatureType];
            }
        }

        private void OnRunningFeaturesChanged()
        {
            // Handlers receive this instance as sender. They can run on the caller's thread from
            // Start or on the worker thread from its finally block.
            if (RunningFeaturesChanged != null)
                RunningFeaturesChanged(this, new EventArgs());
        }

        #region IFeatureInfo Members

        public Icon GetIcon()
        {
            // Runs only while no icon is cached. A throwaway instance of the component is created
            // just to read its ResourceRoot and Name, and is then disposed.
            if (HasResourceIcon && icon == null)
            {
                try
                {
                    Assembly assembly = Assembly.LoadFrom(FeatureType.AssemblyPath);
                    if (assembly != null)
                    {
                        // Invoke component
                        IComponent component = (IComponent)assembly.CreateInstance(FeatureType.Namespace + '.' + FeatureType.TypeName);
                        // The resource key is the component name plus "_Icon", e.g. a component
                        // named "Scan" is looked up as "Scan_Icon".
                        icon = (Icon)ObjectStore.GetObject(component.ResourceRoot, string.Format("{0}_Icon", component.Name));
                        component.Dispose();
                    }
                    else
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.LOGWARNINGS, "Failed to load assembly: " + FeatureType.AssemblyPath);
                    }
                }
                catch (Exception e)
                {
                    DebugLog.Write(e);
                }
            }
            // Fallback when there is no resource icon or its lookup failed: the icon associated
            // with the assembly file. With a null AssemblyPath the result stays null.
            if (icon == null && FeatureType.AssemblyPath != null)
            {
                icon = Icon.ExtractAssociatedIcon(FeatureType.AssemblyPath);
            }
            return icon;
        }

        /// <summary>
        /// A cached icon makes GetIcon skip both of its lookups.
        /// </summary>
        public void SetIcon(Icon icon)
        {
            this.icon = icon;
        }

        public Image GetImage()
        {
            return null;
        }
        #endregion

        public void Start()
        {
            try
            {
				// Background thread, so it does not keep the process alive. It is named after the
				// feature to make it identifiable.
				featureStartThread = new Thread(StartOnNewThread);
                featureStartThread.IsBackground = true;
                featureStartThread.Name = Name;
                // Marked running before the thread starts; the worker clears the flag in its
                // finally block.
                runningFeatures[FeatureType] = true;
				featureStartThread.Start();
                
                // The worker raises the event again when the component ends.
                OnRunningFeaturesChanged();
            }
            catch (Exception e)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.LOGERRORS, e.ToString());
                // Reached when creating or starting the thread fails, so the flag set just above
                // is rolled back and the user gets the generic error message.
                runningFeatures[FeatureType] = false;
                if (ErrorHandler != null)
                {
                    ErrorHandler(ResourceHelper.GetResourceString("MainForm_MessageBox_ErrorFeature"));
                }
            }
        }

        private void StartOnNewThread()
        {
            // MAIN DemoGallery component launch
            try
            {
                // Loads the assembly and creates the component on the worker thread, so the caller
                // of Start is not blocked by the load.
                Assembly assembly = Assembly.LoadFrom(FeatureType.AssemblyPath);
                feature = (IComponent)assembly.CreateInstance(FeatureType.Namespace + '.' + FeatureType.TypeName);
                // Only the first launch of each component name in this process gets
                // UseDefaultSettings set to true; later launches keep their current settings.
                if (!featuresThatHaveStarted.Contains(feature.Name) && feature is IHasDefaultSettings)
				{
					((IHasDefaultSettings)feature).UseDefaultSettings = true;
					featuresThatHaveStarted.Add(feature.Name);
				}

                if (feature != null)
                {
                    object result = null;
                    // Stand-alone components are marked as hosted and run through
                    // RunSynchronously, while others run through Start. Either way this worker
                    // thread blocks until the component returns.
                    if (feature is IStandAlone)
                    {
						// Communication.CallComponentSynchronously requires that IStandAlone.Hosted
						// be set for the release build, so the assignment is done explicitly.
                        ((IStandAlone)feature).Hosted = true;
                        result = ((IStandAlone)feature).RunSynchronously(null);
                    }
                    else
                        result = feature.Start(null);

                    // pass the component's return value to the return handler
                    if (returnHandlingMethod != null)
                        returnHandlingMethod(result);

                    if (feature != null)
                        feature.Dispose();
                }
            }
            catch (ThreadAbortException)
            {
                // work-around when closing a form in a component on an exit event
            }
            catch (Exception ex)
            {
                // Failures are logged and reported through ErrorHandler, with the component's name
                // when one is known and the generic message otherwise.
                DebugLog.Write(DebugLog.LOGLEVEL.LOGERRORS, ex.ToString());
                if (ErrorHandler != null)
                {
                    if (feature != null && !string.IsNullOrEmpty(feature.Name))
                    {
                        ErrorHandler(string.Format(ResourceHelper.GetResourceString("MainForm_MessageBox_ErrorFeature{0}"), feature.Name));
                    }
                    else
                    {
                        ErrorHandler(ResourceHelper.GetResourceString("MainForm_MessageBox_ErrorFeature"));
                    }
                }
            }
            finally
            {
                // Runs after normal completion, after an exception and after an abort from
                // Dispose. The component is stopped, then the flag is cleared and listeners are
                // told the feature has ended.
                StopFeature();
                runningFeatures[FeatureType] = false;
                OnRunningFeaturesChanged();
            }
        }

        private void StopFeature()
        {
            // A stand-alone component that still reports Running is killed before disposal.
            // Exceptions are logged and not rethrown, so the caller's finally block continues.
            if (feature != null)
            {
                try
                {
                    if (feature is IStandAlone && ((IStandAlone)feature).Running == true)
                    {
                        ((IStandAlone)feature).Kill();
                    }

                    feature.Dispose();
                    // Clears the flag here too, so a Dispose that calls this directly also resets
                    // the running state.
                    runningFeatures[FeatureType] = false;
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The component is stopped first, so a blocking RunSynchronously or Start can return.
            // The worker is then aborted; its ThreadAbortException catch swallows the abort and
            // its finally block still runs.
            StopFeature();
            if (featureStartThread != null)
            {
				// Abort will kill this thread forcefully
                featureStartThread.Abort();
                featureStartThread = null;
            }
        }

        #endregion
    }
}
