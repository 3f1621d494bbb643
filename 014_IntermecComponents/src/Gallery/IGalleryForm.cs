using System;
namespace Intermec.Components.Gallery
{
    /// <summary>
    /// One of the key elements on the CSC design is that all the navigation
    /// events are decouple between the UI and the implementation. That means
    /// that the forms are restricted to certain ways in which they can interact
    /// with the GalleryControl.
    /// 
    /// The way we achieve this restriction is enforcing a more straight forward
    /// Model-View-Controller (MVC) pattern. The following table summarizes this
    /// pattern:
    /// 
    /// Model          | Stores the data of the control. For example:
    ///                | list of images. (Inside the implementation)
    ///                | 
    /// ---------------|-------------------------------------------------------
    /// View           | This are the Gallery Forms. The gallery Forms provide
    ///                | EVENTS to indicate the user actions. However they don't
    ///                | determine what has to happen on the event.
    /// ---------------|-------------------------------------------------------
    /// Controller     | The interaction between the model and the forms. The 
    ///                | interaction is always done through the form, and the
    ///                | logic is handled always from the model.
    /// ---------------|-------------------------------------------------------
    /// 
    /// As such, the following abstract classes are defined for all the forms
    /// available on the gallery.
    /// 
    /// Special notes
    ///    - Do not make changes to this classes unless strictly necessary. Any
    ///    modification to this file will require most implementations to become
    ///    obsoletes and will break compatibility.
    /// </summary>
    public interface IGalleryForm : IModal, IDisposable
    {
        /// <summary>
        /// Gets or sets information about current image
        /// </summary>
        ImageInfo CurrentImageInfo { set; get; }

        /// <summary>
        /// Gets or sets whether the current image can move forward
        /// </summary>
        bool CanMoveForward { set; get; }

        /// <summary>
        /// Gets or sets whether the current image can move backward
        /// </summary>
        bool CanMoveBackward { set; get; }

        /// <summary>
        /// Gets or set the available zoom level
        /// </summary>
        double MaxZoom { get; set; }

        /// <summary>
        /// Gets or sets whether thumbnails view is available or not
        /// </summary>
        bool ThumbnailsButton { set; get; }

        /// <summary>
        /// Gets or Sets whether thumbnails view should be visible or not
        /// </summary>
        bool ShowThumbnails { set; get; }

        /// <summary>
        /// Gets or sets the current index of the image that is displayed
        /// </summary>
        int CurrentIndex { get; set; }

        /// <summary>
        /// Gets or sets whether 'loading indicator' should be displayed or not
        /// </summary>
        bool ShowWaitIndicator { set; get; }

        /// <summary>
        /// Gets or sets whether WAN send option should be available or not
        /// </summary>
        bool ShowSendToServerButton { set; get; }

        /// <summary>
        /// Triggered when user wants to move to the next image
        /// </summary>
        event EventHandler MoveForward;

        /// <summary>
        /// Triggered when use wants to move to the previous image
        /// </summary>
        event EventHandler MoveBackward;

        /// <summary>
        /// Triggered when the user request the image to be removed from the 
        /// gallery
        /// </summary>
        event DeleteDelegate Delete;

        /// <summary>
        /// Triggered when the user request the image to be sent via WAN
        /// </summary>
        event EventHandler RequestSendToServer;

        /// <summary>
        /// Adds an especific image on the current collection of the gallery
        /// </summary>
        /// <param name="info">Information about the picture</param>
        void Add(ImageInfo info);

        /// <summary>
        /// Removes an especific image from the current collection of the gallery
        /// </summary>
        /// <param name="info">Information about the picture</param>
        void Remove(ImageInfo info);
    }

    /// <summary>
    /// Signature of the form's Delete event. The form only reports the request and the item it
    /// applies to; it never removes the image itself, so the model side decides what happens. The
    /// deleteAllFiles flag travels with the request so a single event can carry either outcome, and
    /// a handler must read both arguments instead of assuming one fixed kind of delete. Because
    /// every gallery form raises this event and every controller subscribes to it, changing the
    /// parameter list or their order breaks every implementation at once, which is the
    /// compatibility rule stated on the interface above. Subscribers receive the ImageInfo exactly
    /// as the form holds it, so they should match it against the model's list rather than rely on
    /// the form's CurrentIndex, which the same form can change independently through its setter.
    /// </summary>
    public delegate void DeleteDelegate(ImageInfo info, bool deleteAllFiles);
}
