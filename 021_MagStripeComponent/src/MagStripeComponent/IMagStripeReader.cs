/*
 * Contract for card readers: ReadCard starts a read, and the result arrives as the sender of
 * MagStripeRead.
 */
using System;

namespace MagStripeComponent
{
    public interface IMagStripeReader : IDisposable
    {
        void ReadCard();

        event EventHandler MagStripeRead;

        bool Available { get; }

        String Instructions { get; }
    }
}
