namespace Intermec.Components.Test
{
    using System.Collections.Generic;

    /// <summary>
    /// Calls follow an order: StartTest, then results or skipped tests, then EndTest, and finally
    /// Save.
    /// </summary>
    public interface ITestLog
    {
        /// <summary>
        /// Starts a test group and must be specified before a
        /// test that may require the test group exists
        /// </summary>
        /// <param name="testGroupName">The name of the test group that will contain all the tests</param>
        void StartTest(string testGroupName);

        /// <summary>
        /// adds a test result to the test group
        /// </summary>
        /// <param name="testName">name of the current test</param>
        /// <param name="testPassed">pass/fail of the test</param>
        /// <param name="failureMessage">failure/pass message</param>
        void AddTestResult(string testName, bool testPassed, string failureMessage);

        /// <summary>
        /// adds a list of test results to the test group
        /// </summary>
        /// <param name="testName">the test name of the group</param>
        /// <param name="testPassed">whether or not the test passed (ANDED)</param>
        /// <param name="failureMessages">the messages from the test</param>
        void AddTestResult(string testName, bool testPassed, IEnumerable<string> failureMessages);

        /// <summary>
        /// produces a skipped test element
        /// </summary>
        /// <param name="testName">name of the skipped test</param>
        void SkippedTest(string testName);

        /// <summary>
        /// ends the current test group
        /// </summary>
        void EndTest();

        /// <summary>
        /// Saves the log to the specified path
        /// </summary>
        /// <param name="logPath">Where to save it to</param>
        void Save(string logPath);

        /// <summary>
        /// Saves the log with a default path
        /// </summary>
        void Save();
    }
}
