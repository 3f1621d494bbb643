using System;
using System.Windows.Forms;

using Intermec.Components;
using Intermec.Components.Data;
using Intermec.Components.Test;
using System.Diagnostics;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Contain main functions of this demo featuring classes
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Call the main method of our class
        /// </summary>
        /// <param name="args"></param>
        [MTAThread]
        static void Main(string[] args)
        {
            try
            {
            	// Remove a leftover warm boot shortcut
                Reboot.CleanUpOnNewThread();
                MainController main = new MainController();
                main.View = new IconView();
                // Check for the TEST argument that allows passing test 
                // arguments within a string array
                if (args != null && args.Length > 0 && args[0] == "TEST" && main != null)
                {
                    // Stays null when TEST is the only argument.
                    object[] TestArgs = null;
                    if (args.Length >= 2)
                    {
                        TestArgs = new object[args.Length - 1];
                        Array.Copy(args, 1, TestArgs, 0, args.Length - 1);
                    }
                    // Registered only for test runs, so unhandled exceptions during a test are
                    // logged.
                    AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                    (main as ITest).RunTest(TestArgs);
                }
                else
                {
                    // Start the main controller
                    main.Start(args);
                }
                // Skipped when an exception is thrown; the catch below only logs it.
                main.Dispose();
            }
            catch (Exception e)
            {
                // Handle, Log, or blindly swallow if you can't fix things up at this point
                DebugLog.Write(DebugLog.LOGLEVEL.CRITICAL, e.ToString());
            }
            // Kill main process, this needs to be done at the end of the Main method
            if (HardwareInfo.IsCE)
            {
                // On CE the process is killed explicitly so that lingering foreground threads
                // cannot keep it running after Main returns.
                Process.GetCurrentProcess().Kill();
            }
            // Normal execution ends up here

        }

        /// <summary>
        /// Called when an unhandled exception occurs during a test run. The exception is logged.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            DebugLog.Write(DebugLog.LOGLEVEL.CRITICAL, "Unhandled exception:\r\n"+e.ExceptionObject.ToString());
        }

    }
}
