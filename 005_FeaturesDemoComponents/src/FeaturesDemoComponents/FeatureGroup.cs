/*
 * Groups features under one named category and shows them in a view whose type must implement
 * IMainForm. The group itself implements IFeatureInfo, so groups can nest, and name lookups and
 * starts descend into nested groups. Starting the group, directly or through its EventHandler,
 * builds the view once from the features present at that moment and shows it as a dialog. A static
 * GPS flag is shared by all groups, and setting it pushes the value into the views of groups that
 * expect the GPS feature.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    public class FeatureGroup : IFeatureInfo
    {
        private string category = String.Empty;
        /// <summary>
        /// Names the group was built to hold, kept apart from the features actually added, so
        /// IsEmpty can be true while this list is not.
        /// </summary>
        private List<string> wellKnownFeatures = new List<string>();
        private List<IFeatureInfo> features = new List<IFeatureInfo>();
        private Type viewType;
        private Image groupImage;
        /// <summary>
        /// Created on first display and reused afterwards; features added after that are not passed
        /// to it.
        /// </summary>
        private IMainForm view;

        static private bool gps_Connected = false;
        private static event Action GPS_StatusSet;

        #region Constructors
        public FeatureGroup( string groupName, IEnumerable<string> expectedFeatures, Type viewType, Image image )
        {
            category = groupName;
            wellKnownFeatures.AddRange( expectedFeatures );
            this.viewType = viewType;
            groupImage = image;
            // The check runs after the fields are assigned, so a wrong view type fails
            // construction with ArgumentException.
            if( !viewType.ImplementsInterface( typeof( IMainForm ) ) )
            {
                throw new ArgumentException( "ViewType must implement IMainForm" );
            }
            // Only groups that expect the GPS feature subscribe to the shared static event, so
            // only their views follow GPS_Connected changes.
            if( wellKnownFeatures.Contains( WellKnownFeatures.GPS ) )
                GPS_StatusSet += new Action( GPSFeature_StatusSet );
        }
        #endregion Constructors

        #region Public Properties
        public Image GroupImage
        {
            get
            {
                return groupImage;
            }
            set
            {
                groupImage = value;
            }
        }

        public IList<string> ExpectedFeatures
        {
            get
            {
                return wellKnownFeatures;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return features.Count == 0;
            }
        }
        #endregion Public Properties

        #region Public Methods
        public void AddFeature( IFeatureInfo feature )
        {
            features.Add( feature );
        }

        public bool ContainsFeature( IFeatureInfo feature )
        {
            return features.Contains( feature );
        }

        public bool ContainsFeature( string featureName )
        {
            bool found = false;
            // Searches depth first and stops at the first match, ignoring case; a top group
            // holding a "Sensor" group that holds "Pedometer" returns true for "pedometer".
            for( int i = 0; !found && i < features.Count; i++ )
            {
                found = (string.Compare( featureName, features[i].Name, true ) == 0);
                if( !found && features[i] is FeatureGroup )
                {
                    found = ((FeatureGroup)features[i]).ContainsFeature( featureName );
                }
            }

            return found;
        }

        /// <summary>
        /// Starts the named feature at any depth: the first direct child whose name matches, or
        /// whose subtree contains the name, is chosen, and a name matching nothing does nothing.
        /// </summary>
        public void StartSubFeature( string featureName )
        {
            bool found = false;
            IFeatureInfo feature = null;
            for( int i = 0; !found && i < features.Count; i++ )
            {
                found = (string.Compare( featureName, features[i].Name, true ) == 0);
                feature = features[i];
                if( !found && features[i] is FeatureGroup )
                {
                    found = ((FeatureGroup)features[i]).ContainsFeature( featureName );
                    feature = features[i];
                }
            }

            if(found)
            {
                // A group chosen only because it contains the name is descended into: starting
                // "Pedometer" from the top recurses into the Sensor group, which starts Pedometer,
                // while starting "Sensor" shows that group's dialog.
                if (feature  is FeatureGroup && string.Compare( featureName, feature.Name, true ) != 0)
                {
                    ((FeatureGroup)feature).StartSubFeature(featureName);
                }
                else
                {
                    feature.Start();
                }
            }
        }

        static public bool GPS_Connected
        {
            get
            {
                return gps_Connected;
            }
            // The last value set applies to every group; the event updates views already created,
            // and later views read the flag in CreateView.
            set
            {
                gps_Connected = value;
                if( GPS_StatusSet != null )
                {
                    GPS_StatusSet();
                }
            }
        }

        #endregion Public Methods

        #region IFeatureInfo Members
        public string Name
        {
            get
            {
                return category;
            }
        }

        public EventHandler EventHandler
        {
            get
            {
                return (EventHandler)DisplayGroup;
            }
        }

        public Icon GetIcon()
        {
            // Switches the shared resource root to the Features Demo resources and leaves it set;
            // returns null when no FolderIcon entry of type Icon exists.
            ObjectStore.SetResouceRoot( WellKnownFeatures.FeaturesDemo );

            object icon = ResourceHelper.GetResourceObject( "FolderIcon" );
            if( icon != null && icon is Icon )
            {
                return (Icon)icon;
            }
            return null;
        }

        public Image GetImage()
        {
            return groupImage;
        }

        public void Start()
        {
            DisplayGroup( null, null );
        }
        #endregion IFeatureInfo Members

        #region Private Methods
        private void DisplayGroup( object sender, EventArgs e )
        {
            CreateView();
            view.ShowDialog();
        }

        private void GPSFeature_StatusSet()
        {
            if( view != null )
            {
                view.GPS_FeatureConnected = gps_Connected;
            }
        }

        private void CreateView()
        {
            // Runs only once per group: the back button is shown, the about button hidden, the
            // current features copied in order and the current GPS flag applied.
            if( view == null && viewType != null )
            {
                view = (IMainForm)Activator.CreateInstance( viewType );
                view.ShowAboutButton = false;
                view.ShowBackButton = true;

                for( int i = 0; i < features.Count; i++ )
                {
                    view.AddFeature( features[i] );
                }

                view.GPS_FeatureConnected = GPS_Connected;
            }
        }
        #endregion Private Methods
    }
}
