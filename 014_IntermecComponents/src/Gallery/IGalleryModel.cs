using System;
namespace Intermec.Components.Gallery
{
    /// <summary>
    /// Implementation of a basic gallery using a string for initialization
    /// </summary>
    public interface IGalleryModel : IDisposable
    {
        /// <summary>
        /// Triggered when an image has been added
        /// </summary>
        event ImageListChangedHandler ImageAdded;

        /// <summary>
        /// Triggered when an image has been removed
        /// </summary>
        event ImageListChangedHandler ImageRemoved;

        /// <summary>
        /// Retrieves information about an specific image
        /// </summary>
        /// <param name="index">index absolute value</param>
        /// <returns>Image information</returns>
        ImageInfo GetImageInfo(int index);

        /// <summary>
        /// Initializes the gallery with the specified String
        /// </summary>
        /// <param name="initializer">string that initializes the gallery</param>
        void Initialize(string initializer);

        /// <summary>
        /// Resets the gallery
        /// </summary>
        void Reset();

        /// <summary>
        /// Removes all the images from the gallery
        /// </summary>
        void Clear();

        /// <summary>
        /// Removes an especific image from the gallery
        /// </summary>
        /// <param name="item">Image to be deleted</param>
        void Remove(ImageInfo item);

        /// <summary>
        /// Removes an especific image from the gallery given a 0-index
        /// </summary>
        /// <param name="index">index value</param>
        void RemoveAt(int index);

        /// <summary>
        /// Size of the current gallery
        /// </summary>
        int Count { get; }
    }

    /// <summary>
    /// Shared signature for the model's ImageAdded and ImageRemoved events, so one handler method
    /// can be attached to both. The int gives the position in the list next to the ImageInfo,
    /// letting a subscriber update its own copy, such as a form's Add and Remove, without searching
    /// the list again. The delegate alone does not say whether that index refers to the list before
    /// or after the change, so a handler should take it from the event argument and not recompute
    /// it from Count.
    /// </summary>
    public delegate void ImageListChangedHandler(ImageInfo info, int index);
}
