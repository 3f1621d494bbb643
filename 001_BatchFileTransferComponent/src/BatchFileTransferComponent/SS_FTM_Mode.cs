namespace BatchFileTransferComponent
{
  /// <summary>
  /// The numbers are explicit, so keep them unchanged when adding modes.
  /// </summary>
  public enum SS_FTM_Mode : int
  {
    /// <summary>
    /// Append the inbound data. Create inbound destination if it doesn't exist.
    /// </summary>
    MODE_APPEND = 0,

    /// <summary>
    /// Overwrite inbound destination with inbound data. Create inbound destination if it doesn't exist.
    /// </summary>
    MODE_OVERWRITE = 1,

    /// <summary>
    /// Fail if inbound destination with inbound data already exists.
    /// </summary>
    MODE_NO_OVERWRITE = 2
  }
}
