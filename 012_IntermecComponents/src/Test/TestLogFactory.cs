namespace Intermec.Components.Test
{
    /// <summary>
    /// Hands out the test log that the components' self-tests write to.
    /// </summary>
    public static class TestLogFactory
    {
        public static ITestLog CreateTestLog()
        {
            return new XUnitTestLog_Database();
        }
    }
}
