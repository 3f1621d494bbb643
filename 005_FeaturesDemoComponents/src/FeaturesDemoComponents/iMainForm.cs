/*
 * Contract for a menu view holding a changeable feature list, reporting errors and waiting,
 * toggling its about, back and GPS indicators, and signalling about requests.
 */
using System;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    public interface IMainForm : IModal, IDisposable
    {
        void AddFeature( IFeatureInfo feature );
        void RemoveFeature( IFeatureInfo feature );
        void ClearFeatures();
        void Show();
        void ShowError( string message );
        void ShowWaitIndicator();
        void HideWaitIndicator();
        bool ShowAboutButton { get; set; }
        bool GPS_FeatureConnected { get; set; }
        bool ShowBackButton { get; set; }
        event Action AboutRequested;
    }
}
