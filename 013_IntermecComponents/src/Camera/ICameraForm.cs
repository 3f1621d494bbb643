/*
 * Defines the contract for a modal camera form. The code driving it sets the camera object and
 * display options, receives user actions as events, and calls back to show or end a preview,
 * report errors, or close the form.
 */
using System;
using System.Windows.Forms;
using Intermec.Components.Shared;

namespace Intermec.Components.Camera
{
    public interface ICameraForm : IModal, IDisposable
    {
        /// <summary>
        /// Takes the path of an image file to preview, not the image itself.
        /// </summary>
        void ShowPreview(string imageFile);
        void EndPreview();
        void DisplayErrorMessage(string message);
        void Close();

        event EventHandler SettingsChangeRequest;
        event EventHandler SaveImage;
        event EventHandler GalleryRequest;
        event EventHandler SendToServerRequest;
        event Set DiscardImage;
        event Set SnapshotTaken;

        Intermec.Multimedia.Camera CameraObject { get; set; }
        bool ShowGalleryButton { get; set; }
        bool ShowSendToServerButton { get; set; }
        bool ShowWaitIndicator { get; set; }
        bool ShowExitConfirmation { get; set; }
        string SnapshotSoundFilePath { get; set; }
        bool TestingMode { get; set; }
    }
}
