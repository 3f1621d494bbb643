using System;
using System.Drawing;
using Intermec.Components;

namespace InkCaptureComponent
{
    /// <summary>
    /// This interface defines all the UI code necessary for the background selection view.
    /// It is meant to be implemented by the Platform specific view for Ink Capture.
    /// </summary>
    public interface IBackgroundSelectionView : IModal, IDisposable
    {
        #region public properties

        /// <summary>
        /// Gets or sets the folder the pictures are listed from.
        /// </summary>
        string ImageSourcePath { get; set; }

        /// <summary>
        /// Gets or sets the selected picture.
        /// </summary>
        Image SelectedImage { get; set; }

        #endregion public properties
    }
}
