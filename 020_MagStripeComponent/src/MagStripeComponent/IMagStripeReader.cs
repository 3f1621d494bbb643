using System;

namespace MagStripeComponent
{
    /// <summary>
    /// Defines the contract for magstripe reader implementations.
    /// </summary>
    public interface IMagStripeReader : IDisposable
    {
        /// <summary>
        /// Instructs the MSR reader to read from the magstripe.
        /// </summary>
        void ReadCard();

        /// <summary>
        /// Determine if the MSR is available.
        /// </summary>
        bool Available { get; }

        /// <summary>
        /// Reader instructions.
        /// </summary>
        string Instructions { get; }

        /// <summary>
        /// Notification that a magstripe was read.
        /// </summary>
        event System.EventHandler MagStripeRead;
    }
}
