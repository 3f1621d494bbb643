using System;

namespace MagStripeComponent
{
    /// <summary>
    /// Defines the contract for magstripe user interface implementations.
    /// </summary>
    public interface IMagStripeView : IDisposable, Intermec.Components.IModal
    {
        /// <summary>
        /// Typed as object, so the view must handle whatever the caller assigns, including null.
        /// </summary>
        object DisplayData { get; set; }
        /// <summary>
        /// Instructions to display to the user.
        /// </summary>
        string Instructions { get; set; }

        /// <summary>
        /// True if the view should always respond to card read from attached MSR.
        /// </summary>
        bool DisplayAttachedMSR { get; set; }

        /// <summary>
        /// True if the view should allow the user to select a specific MSR.
        /// </summary>
        bool AllowAttachedMSR { get; set; }

        /// <summary>
        /// Display an error message to the user.
        /// </summary>
        /// <param name="message">The error message.</param>
        void DisplayError(string message);

        /// <summary>
        /// Provides notification that a specific reader is available.
        /// </summary>
        /// <param name="available">True if the reader is available.</param>
        void ReaderAvailable(bool available);

        /// <summary>
        /// Notify the implementation that it should display an attempting to connect status.
        /// </summary>
        void DisplayConnecting();

        /// <summary>
        /// Show a wait indicator symbol.
        /// </summary>
        void ShowWaitIndicator();

        /// <summary>
        /// Hide a wait indicator symbol.
        /// </summary>
        void HideWaitIndicator();

        /// <summary>
        /// Event raised when the client wishes to read from the MSR.
        /// </summary>
        event EventHandler RequestRead;

        /// <summary>
        /// Event raised when the client wishes to change the reader.
        /// </summary>
        event EventHandler RequestReaderChange;
    }
}
