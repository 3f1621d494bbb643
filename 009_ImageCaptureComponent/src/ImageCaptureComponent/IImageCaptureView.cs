using System;
using Intermec.Components;
using Intermec.DataCollection;

namespace ImageCaptureComponent
{
    /// <summary>
    /// This interface defines all the UI code necessary for the Image Capture view.
    /// It is meant to be implemented by the Platform specific view for Image Capture.
    /// </summary>
    public interface IImageCaptureView : IModal, IDisposable
    {
        #region public properties

        /// <summary>
        /// The imager of the device. This can be used to control parameters of the image (such as the DPI) before the image is taken.
        /// </summary>
        Imager ImagerObject { get; set; }

        /// <summary>
        /// The path of the image that the view will point to. Typically this comes from the controller.
        /// </summary>
        string ImagePath { get; set; }

        /// <summary>
        /// Denotes whether the About button will appear on the view.
        /// </summary>
        bool ShowAboutButton { get; set; }
        
        /// <summary>
        /// Denotes whether the Gallery button will appear on the view.
        /// </summary>
        bool ShowGalleryButton { get; set; }
        
        /// <summary>
        /// Denotes whether the Settings button will appear on the view.
        /// </summary>
        bool ShowSettingsButton { get; set; }
        
        /// <summary>
        /// Denotes whether a confirmation message will appear before exit. If false, the view will simply exit.
        /// </summary>
        bool ShowExitConfirmation { get; set; }
        
        /// <summary>
        /// Denotes whether the image should use a high compression ratio in exchange for low image quality. Lower compression allows for higher image quality
        /// </summary>
        bool UseHighCompression { get; set; }
        
        /// <summary>
        /// Denotes whether the view is in test mode. In test mode, the view will not attempt to launch the platform-specific camera code (which cannot be tested on the emulator).
        /// Instead, it will use the image provided at <see cref="#ImagePath">ImagePath</see>. This is useful for unit tests of the view.
        /// </summary>
        bool TestMode { get; set; }

        #endregion public properties

        #region public methods

        /// <summary>
        /// Tells the view to show an error message. This should be used when something is wrong with a control on the view.
        /// UI code should not be called outside the view if it can be helped, so this method should be used as the way for
        /// a controller to show an error message if something goes wrong.
        /// </summary>
        /// <param name="message">The error message to show. Typically something that the user can understand.</param>
        void ShowErrorMessage(string message);

        /// <summary>
        /// Creates and shows a full screen picture of the imageFile on the view. This will also set up
        /// the save/discard buttons so the user has a chance to interact with the picture before completing.
        /// </summary>
        /// <param name="imageFile">The image file. May be a path to a file, typically <see cref="#ImagePath">ImagePath</see></param>
        void ShowPreview(string imageFile);

        /// <summary>
        /// Tells the view to stop showing the full screen picture. SHould only be called after the gallery screen is no longer needed.
        /// </summary>
        void EndPreview();

        #endregion public methods

        #region events

        /// <summary>
        /// Happens when the view requests that the Settings screen become visible
        /// </summary>
        event Action SettingsChangeRequest;

        /// <summary>
        /// Happens when the view requests that the About screen become visible
        /// </summary>
        event Action RequestAboutScreen;

        /// <summary>
        /// Happens when the view requests that the Gallery screen become visible
        /// </summary>
        event Action RequestGalleryScreen;

        /// <summary>
        /// Happens when the view has an image to save.
        /// </summary>
        event Action SaveImage;

        /// <summary>
        /// Happens after the image is discarded. This is also known as the user-specified discard, not the discard that happens after the image is saved.
        /// </summary>
        event Set DiscardImage;

        /// <summary>
        /// Happens after the user takes a photo.
        /// </summary>
        event Set SnapshotTaken;

        #endregion events
    }
}
