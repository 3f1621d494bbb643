namespace BatchFileTransferComponent
{
  using System;

  /// <summary>
  /// Delegate to display error message on the error screen.
  /// </summary>
  /// <param name="data"> error message to display on error screen.</param>
  public delegate void PassString(string data);
}
