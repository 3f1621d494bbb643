/*
 * Defines the contract for a modal camera-settings form, plus a view-finder resolution choice
 * where Automatic is -1 and the fixed levels run from 0 to 2.
 */
using System;
using System.Windows.Forms;
using Intermec.Components.Shared;

namespace Intermec.Components.Camera
{
    public enum ViewFinderResolution
    {
        Automatic = -1,
        Lowest = 0,
        Medium = 1,
        Highest = 2
    }

    public interface ICameraSettingsForm : IModal, IDisposable
    {
        Intermec.Multimedia.Camera CameraObject        { get; set; }
        string                     ProposedFileName    { get; set; }
        string                     ProposedDirectory   { get; set; }

        event Get Validate;

        /// <summary>
        /// Lets code outside the form show a message box through it and get back which button was
        /// pressed.
        /// </summary>
        DialogResult Message(string text, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton);

        void Close();
    }

}
