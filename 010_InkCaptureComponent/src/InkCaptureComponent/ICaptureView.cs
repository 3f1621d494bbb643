using System;
using System.Drawing;
using System.Windows.Forms;
using Intermec.Components;

namespace InkCaptureComponent
{
    /// <summary>
    /// This interface defines all the UI code necessary for the capture view.
    /// It is meant to be implemented by the Platform specific view for Ink Capture.
    /// </summary>
    public interface ICaptureView : IModal, IDisposable
    {
        #region public properties

        /// <summary>
        /// Gets or sets the picture the ink is drawn on.
        /// </summary>
        Image Background { get; set; }

        /// <summary>
        /// Gets the background with the ink drawn on it.
        /// </summary>
        Image ModifiedImage { get; }

        #endregion public properties

        #region public methods

        /// <summary>
        /// Shows a message box with the given buttons, icon and default button.
        /// </summary>
        DialogResult Show(String text, String caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton);

        /// <summary>
        /// Shows a message box with a caption.
        /// </summary>
        DialogResult Show(String text, String caption);

        /// <summary>
        /// Shows a message box.
        /// </summary>
        DialogResult Show(String text);

        #endregion public methods

        #region events

        /// <summary>
        /// Happens when the view requests a new background.
        /// </summary>
        event EventHandler RequestChangeBackground;

        /// <summary>
        /// Happens when the view requests that the drawing be saved.
        /// </summary>
        event EventHandler RequestSaveAs;

        #endregion events
    }
}
