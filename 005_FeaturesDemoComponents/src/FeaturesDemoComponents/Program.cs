using System;
using Intermec.Components;
using Intermec.Components.Test;

namespace FeaturesDemoComponents
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main( string[] args )
        {
            try
            {
                MainController mainController = new MainController();
                mainController.View = new Icon_FF_View();

                //Determine if we are running this from the command-line for test.
                if( args != null && args.Length > 0 && args[0] == "TEST" && mainController != null )
                {
                    // Call the mainController's RunTest() method with the remaining arguments as parameters to function.
                    object[] parameters = null;
                    if( args.Length >= 2 )
                    {
                        parameters = new object[args.Length - 1];
                        Array.Copy( args, 1, parameters, 0, args.Length - 1 );
                    }

                    // Handler added only in test mode, so unhandled exceptions during a test run
                    // are written to the log.
                    AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler( CurrentDomain_UnhandledException );
                    ( (ITest)mainController ).RunTest( parameters );
                }
                //We are normally run.
                else
                {
                    mainController.Start( args );
                }
                mainController.Dispose();
            }
            catch( Exception ex )
            {
                DebugLog.Write( DebugLog.LOGLEVEL.PROD, ex.ToString() );
            }
            //The DCE seems to hang up hard when we use the barcode service and then exit gracefully.
            //Therefore, if we are running on CE, we will just kill the process now.
            if( HardwareInfo.IsCE )
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }

        static void CurrentDomain_UnhandledException( object sender, UnhandledExceptionEventArgs e )
        {
            DebugLog.Write( DebugLog.LOGLEVEL.PROD, "Unhandled exception:\r\n" + e.ExceptionObject.ToString() );
        }
    }
}
