/*
 * Entry point that runs the barcode scanning component on its own: it starts the component if the
 * hardware supports it, otherwise shows a resource message. All errors are logged and the
 * component is always disposed.
 */
using System;
using System.Windows.Forms;
using FeaturesDemoComponents;
using Intermec.Components;

namespace ScanningComponent
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            ScannerControl m = null;
            try
            {
                m = new ScannerControl();
                if( m.Supported )
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // Start blocks until the scanning dialog closes, so the finally block runs
                    // only afterward.
                    m.Start();
                }
                else
                {
                    MessageBox.Show( ObjectStore.GetString( "Barcode Scanning", "Scanner_MessageBox_HardwareNotSupported" ) );
                }
            }
            catch( Exception exc )
            {
                DebugLog.Write( DebugLog.LOGLEVEL.LOGLEVEL_CRITICAL, exc.ToString() );
            }
            finally
            {
                if( m != null )
                {
                    m.Dispose();
                }
            }
        }
    }
}
