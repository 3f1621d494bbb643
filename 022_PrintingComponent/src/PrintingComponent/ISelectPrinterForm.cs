using System;
using Intermec.Components;
using Intermec.Components.Printing;
using Intermec.Components.UI;

namespace PrintingComponent
{
    public interface ISelectPrinterForm : IModal, Intermec.Components.UI.IWaitIndicator
    {
        /// <summary>
        /// A selection of printers listed in the printers list box, and the printer is whatever printer is 
        /// selected.
        /// </summary>
        Printer SelectedPrinter { get; }

        /// <summary>
        /// The contents of the printers list are the AvailablePrinters list.
        /// </summary>
        Printer[] AvailablePrinters { get; set; }
        /// <summary>
        /// Lets the caller run a delegate on the form's UI thread, such as when updating the
        /// printer list from a worker thread.
        /// </summary>
        object Invoke(Delegate method);
    }
}
