using System;
using System.Collections.Generic;
using System.Drawing;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// This class represents a group of features.  It is an implementation
    /// of the IFeatureInfo interface.
    /// You assign a name, image, and features to this group.  When this specific
    /// instance of an IFeatureInfo gets the Start() event, this 
    /// opens a ListView containing all the features within it.
    /// </summary>
    public class FeatureGroup : IFeatureInfo
    {
        #region Variables / Statics
        
        private string category = string.Empty;
        private List < string > wellKnownFeatures = new List<string>( );
        private List<IFeatureInfo> features = new List<IFeatureInfo>();
        private Type viewType = null;
        private Image groupImage = null;
        private static bool gps_Connected = false;
        private IMainForm view = null;

        /// <summary>
        /// Static, so every group subscribed for GPS is notified when GPS_Connected changes.
        /// </summary>
        private static event Action GPS_StatusSet;

        #endregion // Variables / Statics


        #region Constructors

        /// <summary>
        /// Initializes a new FeatureGroup with a Name, List of Features, View Type (for ListView) and Image (For Button).
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="expectedFeatures"></param>
        /// <param name="viewType"></param>
        /// <param name="image"></param>
        public FeatureGroup(string groupName, IEnumerable<string> expectedFeatures, Type viewType, Image image)
        {
            category = groupName;
            wellKnownFeatures.AddRange(expectedFeatures);
            this.viewType = viewType;
            groupImage = image;
            // Checked after the fields are assigned, so an invalid view type throws from the
            // constructor.
            if(!ReflectionHelper.ImplementsInterface(viewType, typeof(IMainForm))){
                throw new ArgumentException("ViewType must implement IMainForm");
            }
            // check that gps features in case of GPS
            if (wellKnownFeatures.Contains("GPS"))
            {
                // Only groups expecting a feature named "GPS" subscribe; they are never
                // unsubscribed, so the static event keeps them alive.
                GPS_StatusSet += new Action(GPSFeature_StatusSet);
            }
        }

        #endregion // Constructors

        #region Public Properties


        public Image GroupImage
        {
            // A Sub-Group will have an image, which the 
            // icon on the button is set to.
            get { return groupImage; }
            set { groupImage = value; }
        }

        public IList<string> ExpectedFeatures
        {
            get { return wellKnownFeatures; }
        }

        public bool IsEmpty
        {
            get { return features.Count == 0; }
        }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Adds a Feature to the features contained within this group.
        /// </summary>
        /// <param name="feature"></param>
        public void AddFeature(IFeatureInfo feature)
        {
            features.Add(feature);
        }

        /// <summary>
        /// Search for a feature in the group
        /// </summary>
        /// <param name="feature">The feature to find</param>
        /// <returns>True if found</returns>
        public bool ContainsFeature(IFeatureInfo feature)
        {
            return features.Contains(feature);
        }

        /// <summary>
        /// Search for a feature in the group
        /// </summary>
        /// <param name="featureName">The feature Name to find</param>
        /// <returns>True if found</returns>
        public bool ContainsFeature(string featureName)
        {
            bool found = false;
            for(int i = 0; !found && i < features.Count; i++){
                // Matching is case-insensitive and recurses into nested groups.
                found = (string.Compare(featureName, features[i].Name, true) == 0);
                if (!found && features[i] is FeatureGroup)
                {
                    found = ((FeatureGroup)features[i]).ContainsFeature(featureName);
                }
            }
            return found;
        }

        /// <summary>
        /// Starts a feature in the group
        /// </summary>
        /// <param name="featureName">Name of the feature to start</param>
        public void StartSubFeature(string featureName)
        {
            bool found = false;
            IFeatureInfo fi = null;
            for (int i = 0; !found && i < features.Count; i++)
            {
                found = (string.Compare(featureName, features[i].Name, true) == 0);
                // fi always tracks the current element, so when the loop stops it points to the
                // direct match or the subgroup containing the name.
                fi = features[i];
                if (!found && features[i] is FeatureGroup)
                {
                    found = ((FeatureGroup)features[i]).ContainsFeature(featureName);
                    fi = features[i];
                }
            }
            // An unknown name does nothing.
            if (found)
            {
                if (fi is FeatureGroup && string.Compare(featureName, fi.Name, true) != 0)
                {
                    ((FeatureGroup)fi).StartSubFeature(featureName);
                }
                else
                {
                    fi.Start();
                }
            }
        }

        #endregion // Public Methods

        public static bool GPS_Connected
        {
            get { return gps_Connected; }
            set
            {
                gps_Connected = value;
                // Handlers fire on every set, even if the value did not change.
                if (GPS_StatusSet != null)
                {
                    GPS_StatusSet();
                }
            }
        }

        #region IFeatureInfo Members

        /// <summary>
        /// Name is the name of the group.  To get the name of a specific feature in the group
        /// use GetFeature("name").Name.
        /// </summary>
        public string Name
        {
            get { return category; }
        }

        public EventHandler EventHandler
        {
            // As for any other feature, this gets called when the button is 
            // pushed, which should start the IMainForm (ListView).
            get { return new EventHandler(DisplayGroup); }
        }

        public Icon GetIcon()
        {
            // Sets the resource root before the lookup so that FolderIcon is read from the
            // Features Demo resources.
            Intermec.Components.ObjectStore.SetResouceRoot("Features Demo");
            object obj = ResourceHelper.GetResourceObject("FolderIcon");
            if (obj != null && obj is Icon)
            {
                return (Icon)obj;
            }
            return null;
        }


        public Image GetImage()
        {
            return groupImage;
        }

        public void Start()
        {
            // Call our main form display
            DisplayGroup(null, null);
        }

        #endregion

        #region Private Methods

        private void DisplayGroup(object sender, EventArgs e)
        {

            CreateView();
            // The view is created once and reused, so later calls show the same dialog again.
            view.ShowDialog();
        }

        private void GPSFeature_StatusSet()
        {
            // Groups whose view has not yet been created pick up the current value in CreateView.
            if (view != null)
            {
                view.GPS_FeatureConnected = gps_Connected;
            }
        }

        private void CreateView()
        {
            if (view == null && viewType != null)
            {
                view = Activator.CreateInstance(viewType) as IMainForm;
                // as returns null for a non-IMainForm type, but the constructor has already
                // rejected such types.
                view.ShowAboutButton = false;
                view.ShowBackButton = true;
                for(int i = 0; i < features.Count; i++){
                    view.AddFeature(features[i]);
                }
                view.GPS_FeatureConnected = GPS_Connected;
            }

        }

        #endregion // Private Methods

    }
}
