using System;
using System.Drawing.Imaging;
using Intermec.Components;

namespace InkCaptureComponent
{
    /// <summary>
    /// This interface defines all the UI code necessary for the save view.
    /// It is meant to be implemented by the Platform specific view for Ink Capture.
    /// </summary>
    public interface ISaveView : IModal, IDisposable
    {
        #region public properties

        /// <summary>
        /// Gets or sets the file name, without directory and extension.
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Gets or sets the format the image is saved in.
        /// </summary>
        ImageFormat Format { get; set; }

        /// <summary>
        /// Gets or sets the directory the image is saved in.
        /// </summary>
        string Directory { get; set; }

        #endregion public properties

        #region public methods

        /// <summary>
        /// Asks the user whether an existing file may be overwritten.
        /// </summary>
        /// <returns>true to overwrite the file</returns>
        bool ConfirmOverwrite();

        #endregion public methods

        #region events

        /// <summary>
        /// Happens when the user asks to save.
        /// </summary>
        event EventHandler RequestSave;

        #endregion events
    }
}
