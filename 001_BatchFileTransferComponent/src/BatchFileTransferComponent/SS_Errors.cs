namespace BatchFileTransferComponent
{
  /// <summary>
  /// Backed by uint because the timeout code sets the high bit and would not fit in a signed int.
  /// </summary>
  public enum SS_Errors : uint        
  {    
    // - The error code "0" means that there is no problem.
    OK = 0,
    // - The error code "ERROR_CONNECT_TIMEOUT" means that the network time expired before the endpoint could respond. 
    //   This may indicate that the endpoint is not listening on the service port. Or the network cannot properly 
    //   route packets to the endpoint.
    TimeOut = 0xC16E0030  // ERROR_CONNECT_TIMEOUT   
  }
}
