using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Intermec.Components;
using Intermec.Components.Printing;


namespace PrintingComponent
{
    /// <summary>
    /// A callback method to the IPrintingModel interface
    /// </summary>
    /// <param name="document">A document, image, file name, 
    /// etc. that you want to send to the printer model</param>
    public delegate void PrintDelegate(object document);
    /// <summary>
    /// A callback method to the IPrintingModel interface
    /// </summary>
    /// <param name="pattern">HCD file name pattern, etc
    /// used to filter out unwanted HCD files when reading 
    /// from media card</param>
    public delegate void ResetDelegate(string pattern);

    /// <summary>
    /// Interface for all printer forms used with the PrintingController
    /// and PrintingModel classes.  Allows you to specify custom printing forms
    /// by simply properly implementing and returning this type and nothing else.
    /// In this mechanism the View can be changed easily withouth changing the Model.
    /// Note that much of the significant reflection capabilities used to save 
    /// settings classes rely on the alphabetic ordering of the properties in these
    /// types.  So Printer is before TestMode in the list of properties. 
    /// Once again, strongly consider implementing the entire IPrintingForm
    /// interface to make use of these capabilities.
    /// </summary>
    public interface IPrintingForm : IModal, IDisposable
    {
        /// <summary>
        /// The order of these members matters to settings code that uses reflection and depends on
        /// property order, so renaming Printer or TestMode can change what is saved.
        /// </summary>
        Printer Printer { get; set; }
        List<string> Documents { set; }
        bool AllowWiFiSetup { get; set; }
        bool TestMode { get; set; }
        void ShowErrorMessage(string message);
        void UpdateForm();
        void ShowWaitIndicator();
        void HideWaitIndicator();
        /// <summary>
        /// Invoked when the user touches the button
        /// on the main print dialog that requests the
        /// printer models system presentation of the 
        /// WiFiSetup dialog.
        /// </summary>
        event EventHandler WifiSetupRequest;
        /// <summary>
        /// Raised with a file name pattern so the model can rebuild its document list.
        /// </summary>
        event ResetDelegate ResetDocumentList;
        /// <summary>
        /// Raised with the chosen document, which the model sends to the printer.
        /// </summary>
        event PrintDelegate PrintDocument;
    }

    /// <summary>
    /// This interface provides support for both changing the way
    /// printing is done and the documents that are printed.
    /// Document support can be changed at run time by simply 
    /// changing the implementation of the GetDocuments 
    /// method call and raising a change event.
    /// </summary>
    public interface IPrintingModel : IDisposable
    {
        /// <summary>
        /// Takes the same kind of pattern that Reset uses to filter document files.
        /// </summary>
        void Initialize(string pattern);
        List<string> Documents { get; }
        void Reset(string pattern);
    }

    /// <summary>
    /// Interface to support the WiFiSettingsForm class.
    /// This will present the IPAddress and TCPPort
    /// to the user. The Printing component/FeaturesDemo
    /// component will supply the UI (VGA or QVGA).
    /// </summary>
    public interface IWiFiSettingsForm : IModal
    {
        /// <summary>
        /// Values shown for editing; they match the IP_Address and TCP_Port stored by Settings.
        /// </summary>
        string IPAddress { get; set; }
        int TCP_Port { get; set; }

        DialogResult DialogResult { get; set; }

        void ShowMessageBox(string text);
        DialogResult MessageBoxYesNo(string text);
        void ShowWaitCursor();
        void HideWaitCursor();

        void Dispose();
        /// <summary>
        /// Lets a handler cancel the close, for example after asking the user through
        /// MessageBoxYesNo.
        /// </summary>
        event System.ComponentModel.CancelEventHandler Closing;
    }
}
