/*
 * Declares a main form that adds, removes and clears features, shows errors and a wait indicator,
 * toggles the about button, back button and GPS flags, and raises an event for about requests.
 */
using System;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    public interface IMainForm : IModal, IDisposable
    {
        void AddFeature(IFeatureInfo feature);

        void RemoveFeature(IFeatureInfo feature);

        void ClearFeatures();

        void Show();

        void ShowError(string message);

        void ShowWaitIndicator();

        void HideWaitIndicator();

        bool ShowAboutButton { get; set; }

        bool GPS_FeatureConnected { get; set; }
        bool ShowBackButton { get; set; }

        event Action AboutRequested;
    }
}
