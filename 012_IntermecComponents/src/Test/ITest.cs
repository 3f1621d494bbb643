namespace Intermec.Components.Test
{
    /// <summary>
    /// Raised once a test finishes; message gives the reason for a failure or the result text.
    /// </summary>
    public delegate void TestResult(ITest sender, bool success, string message);

    public interface ITest
    {
        /// <summary>
        /// Runs a test
        /// </summary>
        /// <param name="testParameters">This will vary according the the type of test</param>
        /// <returns>Test results (if supported)</returns>
        object RunTest(params object[] testParameters);

        /// <summary>
        /// used to determine when a test is complete
        /// </summary>
        event TestResult TestComplete;

        /// <summary>
        /// used to check if a test is currently running
        /// </summary>
        bool TestRunning
        {
            get;
        }
    }
}
