/*
 * Contract for the dialog that Controller drives. Controller pushes connection state,
 * instructions, the reader choice and read results into it, and answers RequestRead with ReadCard
 * and RequestReaderChange with a reconnect.
 */
using System;

namespace MagStripeComponent
{
    public interface IMagStripeView : IDisposable, Intermec.Components.IModal
    {
        object DisplayData { get; set; }

        void DisplayError(String message);

        void ReaderAvailable(bool available);
        void DisplayConnecting();

        void ShowWaitIndicator();
        void HideWaitIndicator();

        event EventHandler RequestRead;
        event EventHandler RequestReaderChange;

        String Instructions { get; set; }
        bool DisplayAttachedMSR { get; set; }
        bool AllowAttachedMSR { get; set; }
    }
}
