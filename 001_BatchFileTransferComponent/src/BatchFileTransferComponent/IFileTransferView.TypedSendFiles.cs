/*
 * Declares a modal, disposable view contract for batch file transfer: it holds the location,
 * remote path and file list, raises requests, and shows per-file and overall transfer outcomes.
 */
namespace BatchFileTransferComponent
{
  using System.Collections.Generic;
  using Intermec.Components;

  public interface IFileTransferView : IModal, System.IDisposable
  {
    string DocumentLocation { get; set; }
    string RemotePath { get; set; }
    string[] FileList { get; set; }

    /// <summary>
    /// Raised with a list of strings, separate from the FileList array property.
    /// </summary>
    event Set<List<string>> SendFiles;
    event System.Action RequestConnectionStatusUpdate;

    void ShowFileTransferring(string fileName);
    void ShowFileTransferFailed(string fileName);
    void ShowFileTransferComplete();
    void ShowTransferFailed(object reason);
    void ShowTransferTimedOut();
    void ShowConnectionStatus(bool status);
  }
}
