using System.Windows.Forms;
using Intermec.Components;

namespace PrintingComponent
{
    public interface IWiFiSettingsForm : IModal
    {
        /// <summary>
        /// IP address of printer in xxx.xxx.xxx.xxx notation
        /// </summary>
        string IPAddress { get; set; }
        
        /// <summary>
        /// TCP port used for printer communication. Use -1 in TCP box to disable WiFi.
        /// Use 6101 here as defacto standard and device's default.
        /// </summary>
        int TCP_Port { get; set; }

        /// <summary>
        /// Settable via presentation or model, but should usually be read from the form.
        /// </summary>
        DialogResult DialogResult { get; set; }

        /// <summary>
        /// Show a simple text message
        /// </summary>
        void ShowMessageBox(string text);

        /// <summary>
        /// Show a yes/no messagebox.
        /// </summary>
        /// <param name="text">Message box text</param>
        /// <returns>A Windows.Forms.DialogResult that is either DialogResult.Yes or DialogResult.No</returns>
        DialogResult MessageBoxYesNo(string text);
 
        /// <summary>
        /// Show the mouse cursor in its busy state.
        /// </summary>
        void ShowWaitCursor();

        /// <summary>
        /// Show the mouse cursor in its normal state.
        /// </summary>
        void HideWaitCursor();

        /// <summary>
        /// Dispose all form resources
        /// </summary>
        void Dispose();

        /// <summary>
        /// In the form, cancel the form close if the form cannot be closed.
        /// </summary>
        event System.ComponentModel.CancelEventHandler Closing;
    }
}
