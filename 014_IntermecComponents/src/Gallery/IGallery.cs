using System;
using System.Drawing;

namespace Intermec.Components.Gallery
{
    /// <summary>
    /// The gallery component, found by the name "Gallery": shows the pictures of folders, or the
    /// ones added to it, as thumbnails and one at a time.
    /// </summary>
    public interface IGallery : IComponent
    {
        #region IGallery Events

        /// <summary>
        /// Triggered when the user asks for the picture to be sent to the server; the caller
        /// sends it.
        /// </summary>
        event EventHandler RequestSendToServer;

        #endregion


        #region IGallery Members

        void Refresh();

        void Add(string filePath);

        void Add(string filePath, Size size);

        void ShowDialog();

        double MaximumZoomLevel { get; set; }

        string[] ImagePaths { get; set; }

        #endregion
    }
}
