/*
 * Declares the contract a capture screen implements so that a controlling class can drive it
 * without knowing its UI. Boolean properties switch buttons and behaviours on or off. Events
 * report user requests and capture results back to the controller. Methods let the controller show
 * previews, messages, a wait indicator and yes/no prompts. The view is modal and disposable, so
 * its owner shows it and then disposes it.
 */
using System;
using Intermec.DataCollection;
using Intermec;
using Intermec.Components;
using Intermec.Components.UI;

namespace AlleTix
{
    /// <summary>
    /// Defines the DigitalImaging view interface.
    /// </summary>
    public interface IEMDIView : IModal, IDisposable
    {
        bool ShowAboutButton { get; set; }
        bool ShowGalleryButton { get; set; }
        bool ShowSettingsButton { get; set; }
        bool ShowIndexSettingsButton { get; set; }
        bool ShowSendToServerButton { get; set; }
        bool ShowTransferButton { get; set; }
        bool ShowLocationServicesButton { get; set; }
        bool ShowExitConfirmation { get; set; }


        /// <summary>
        /// Image capture control.
        /// </summary>
        DocumentCapture DocumentImagingObject { get; set; }
		bool UsingCamera { get; set; }
		bool AllowCapture { get; set; }
		bool AllowFullScreenViewFinder { get; set; }
        bool TestMode { get; set; }

		event Action RequestAboutView;
        event Action RequestGalleryView;
        event Action RequestSettingView;
        event Set RequestIndexSettingsView;

        event Set RequestSendToServer;
        event Action RequestFileTransferView;

        event Action RequestLocationServicesView;
        event Action RequestUpdateFileTransferButton;

        /// <summary>
        /// Save, discard and snapshot requests are raised as events using the Set and Get delegate
        /// types, so whoever subscribes decides how to handle them.
        /// </summary>
        event Set RequestSaveImage;
		event Set RequestDiscardImage;
		event Get RequestSnapshot;

        /// <summary>
        /// Capture, snapshot and error results arrive through these events rather than as return
        /// values, so a listener only sees those raised after it subscribes.
        /// </summary>
        event DocumentCaptureEventHandler DocumentImagingCapture;
        event SnapshotEventHandler SnapshotCapture;
        event DocumentCaptureErrorEventHandler DocumentImagingError;
		event EventHandler Load;

        void Show();
        void ShowWaitIndicator();
        void HideWaitIndicator();
        void ShowPreview(string filePath);
        void HidePreview();
        void ShowErrorMessage(string message);
        void ShowWarningMessage(string message);
		void SetupVideoPreview();
        bool AskYesNoQuestion(string message);
        void UpdateView();
    }
}
