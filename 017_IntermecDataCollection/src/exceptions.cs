/*
 * Defines an exception that carries a numeric result code with its message, plus handler
 * signatures for barcode read, read error, cancel, no-read and scanner notification events.
 */
using System;

namespace Intermec.DataCollection
{
  public class SymbologyOptionsException : Exception
  {
    public int hResult;
    /// <summary>
    /// The code is kept only in this field; the inherited HResult property is left unset.
    /// </summary>
    public SymbologyOptionsException( int hResult, String Message): base(Message)
    {
      this.hResult = hResult;
    }
  }

  public delegate void BarcodeReadEventHandler(Object sender, BarcodeReadEventArgs bre);
  public delegate void BarcodeReadErrorEventHandler(Object sender, BarcodeReadErrorEventArgs breErr);
  public delegate void BarcodeReadCancelEventHandler(Object sender, BarcodeReadCancelEventArgs bce);
  public delegate void NoBarcodeReadEventHandler(Object sender, NoBarcodeReadEventArgs noBre);
  public delegate void ScannerNotifyEventHandler(Object sender, ScannerNotifyEventArgs sne);
}
