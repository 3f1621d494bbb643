using System;
using System.Collections.Generic;
using Intermec.Components;
using Intermec.Components.Printing;

namespace PrintingComponent
{
    public delegate void PrintDelegate(object document);
    public delegate void ResetDelegate(string pattern);

    /// <summary>
    /// Form contract for the printing controller, which exchanges printer, documents and mode flags
    /// with the form and learns of user actions through the events.
    /// </summary>
    public interface IPrintingForm : IModal, IDisposable
    {
        /// <summary>
        /// The printer is the PrintingController's Printer
        /// </summary>
        Printer Printer { get; set; }

        /// <summary>
        /// The documents to populate the Form's document list with
        /// </summary>
        List<String> Documents { set; }

        /// <summary>
        /// If AllowWiFiSetup is true the form allows printers to be enabled for WiFi communications
        /// </summary>
        bool AllowWiFiSetup { get; set; }

        /// <summary>
        /// TestMode is that the PrintingComponentHarness is hosting the Printing Component with its tests
        /// </summary>
        bool TestMode { get; set; }

        /// <summary>
        /// Show the passed in message as an error message dialog
        /// </summary>
        /// <param name="message">The error text to show</param>
        void ShowErrorMessage(string message);

        /// <summary>
        /// Update the form UI to reflect altered settings. 
        /// </summary>
        void UpdateForm();

        /// <summary>
        /// Show wait indicator UI element (Busy Cursor)
        /// </summary>
        void ShowWaitIndicator();

        /// <summary>
        /// Hide wait indicator UI element (Busy Cursor)
        /// </summary>
        void HideWaitIndicator();

        /// <summary>
        /// Event for the form to report a printer setting to the controller.
        /// </summary>
        event EventHandler WifiSetupRequest;

        /// <summary>
        /// Raised with a file pattern to ask for the document list to be rebuilt.
        /// </summary>
        event ResetDelegate ResetDocumentList;
        /// <summary>
        /// The document argument is typed as object; its contents are left to the handler.
        /// </summary>
        event PrintDelegate PrintDocument;


    }
}
