using System;
using System.Collections.Generic;

using Microsoft.Win32;
using Intermec.DataCollection;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Static helper that keeps one shared BarcodeReader in ObjectStore and saves and restores its
    /// enabled state around feature use.
    /// </summary>
    public class BarcodeScanner
    {
        private const string DCE_Version_regPath = @"Software\Intermec\Version";
        private const string DCE_Version_regName = "DCE";
        // For saving/restoring scanner status
        private static int scannerState = -1;
        private static bool scannerEnabled = true;
        // The fixed DCE version
        private static readonly Version fixedDCEversion = new Version("6.1.0.68");

        private const string barcodeReaderName = "FeaturesDemoComponents.BarcodeReader";

        /// <summary>
        /// Store the current scanner status
        /// </summary>
        /// <remarks>
        /// Use ScannerCompatibility.ScannerEnabledState for DCE 6.1 builds before 68
        /// to avoid the wake on scan issue.
        /// </remarks>
        public static void SaveScannerState()
        {
            try
            {
                // A missing or unreadable registry entry yields 0.0, which is below the fixed
                // version, so the compatibility path is taken.
                if( GetInstalledDCEVersion() < fixedDCEversion )
                {
                    scannerState = ScannerCompatibility.ScannerEnabledState;
                }
                else
                {
                    // Zero means "no compatibility state saved"; restore then only reapplies the
                    // plain enable flag.
                    scannerState = 0;
                }
            }
            catch( Exception ex )
            {
                DebugLog.Write( DebugLog.LOGLEVEL.DEBUG, ex.ToString() );
            }

            // Read even when the version check threw, so the enable flag is always captured.
            scannerEnabled = ScannerEnable;
        }
        /// <summary>
        /// Restore the saved scanner status
        /// </summary>
        /// <remarks>
        /// Use ScannerCompatibility.ScannerEnabledState for DCE 6.1 builds before 68
        /// to avoid the wake on scan issue.
        /// </remarks>
        public static void RestoreScannerState()
        {
            if( scannerState >= 0 )
            {
                // Only state 3 takes the compatibility path; any other saved value just reapplies
                // the saved enable flag.
                if( scannerState != 3 )
                {
                    // Returning here skips the version lookup and the compatibility write
                    // entirely.
                    ScannerEnable = scannerEnabled;
                    return;
                }

                // If we got here, the scanner was disabled by us.
                // to avoid the wake on scan issue on DCE 6.1 builds before 68,
                // make sure to set the Enable state before changing the disabled state.
                ScannerEnable = true;

                // The installed version is read again rather than reused from the save, so the
                // registry is consulted twice per save/restore cycle.
                if( GetInstalledDCEVersion() < fixedDCEversion )
                {
                    try
                    {
                        ScannerCompatibility.ScannerEnabledState = scannerState;
                    }
                    catch( Exception ex )
                    {
                        DebugLog.Write( DebugLog.LOGLEVEL.DEBUG, ex.ToString() );
                    }
                }
            }
        }
        /// <summary>
        /// Get the installed DCE version or 0.0 if it is not installed
        /// </summary>
        /// <returns></returns>
        private static Version GetInstalledDCEVersion()
        {
            // Default returned when the key or value is absent or the value fails to parse.
            Version dceVersion = new Version( 0, 0 );
            RegistryKey verRegKey = null;
            try
            {
                // Check if DCE version registry entry is present
                verRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( DCE_Version_regPath );
                // List of the key value names
                // See if the DCE version key is present in this list
                if( ( verRegKey != null )
                    && ( new List<string>( verRegKey.GetValueNames() ).Contains( DCE_Version_regName ) ) )
                {
                    // The cast throws if the value is not a string, and the Version constructor
                    // throws on text such as "6.1"; both fall to the catch and leave 0.0.
                    dceVersion = new System.Version( (string)verRegKey.GetValue( DCE_Version_regName ) );
                }
            }
            catch( Exception ex )
            {
                DebugLog.Write( ex );
            }
            finally
            {
                if( verRegKey != null )
                {
                    verRegKey.Close();
                    verRegKey = null;
                }
            }
            return dceVersion;
        }

        /// <summary>
        /// Stored in ObjectStore under a fixed name so every caller in the process sees the same
        /// reader.
        /// </summary>
        private static BarcodeReader Instance
        {
            get { return (BarcodeReader)ObjectStore.Get( barcodeReaderName ); }
            set { ObjectStore.Set( barcodeReaderName, value ); }
        }

        #region Public Methods

        /// <summary>
        /// Errors are logged, not thrown; the getter reports false when no reader could be created.
        /// </summary>
        public static bool ScannerEnable
        {
            get
            {
                try
                {
                    return GetInstance().ScannerEnable;
                }
                catch( Exception ex )
                {
                    DebugLog.Write( ex );
                    return false;
                }
            }
            set
            {
                try
                {
                    GetInstance().ScannerEnable = value;
                }
                catch( Exception ex )
                {
                    DebugLog.Write( ex );
                }
            }
        }

        public static void TurnScanner( bool scannerOn )
        {
            try
            {
                //Take a snapshot of the instance to avoid conflict with Clear
                BarcodeReader br = GetInstance();
                br.ScannerOn = scannerOn;
            }
            catch( Exception ex )
            {
                DebugLog.Write( ex );
            }
        }

        /// <summary>
        /// The first successful call creates the reader and starts threaded reads; later calls
        /// return that reader and ignore any arguments, whichever overload they use.
        /// </summary>
        public static BarcodeReader GetInstance()
        {
            if( Instance == null )
            {
                try
                {
                    // If the constructor or ThreadedRead throws, the error is logged and whatever
                    // Instance then holds is returned, which can be null.
                    Instance = new BarcodeReader();
                    Instance.ThreadedRead( true );
                }
                catch( Exception ex )
                {
                    DebugLog.Write( ex );
                }
            }
            return Instance;
        }

        public static BarcodeReader GetInstance( String DeviceName )
        {
            if( Instance == null )
            {
                try
                {
                    Instance = new BarcodeReader( DeviceName );
                    Instance.ThreadedRead( true );
                }
                catch( Exception ex )
                {
                    DebugLog.Write( ex );
                }
            }

            return Instance;
        }

        /// <summary>
        /// Constructor with size of scan buffer used by ProcessScan.  A size
        ///   of 0 turns off processing of scan data.
        /// </summary>
        /// <param name="BufSize"></param>
        public static BarcodeReader GetInstance( uint BufSize )
        {
            if( Instance == null )
            {
                try
                {
                    Instance = new BarcodeReader( BufSize );
                    Instance.ThreadedRead( true );
                }
                catch( Exception ex )
                {
                    DebugLog.Write( ex );
                }
            }
            return Instance;
        }

        /// <summary>
        /// Constructor with device name and size of scan buffer used by ProcessScan.
        /// A size of 0 turns off processing of scan data.
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="BufSize"></param>
        public static BarcodeReader GetInstance( String DeviceName, uint BufSize )
        {
            if( Instance == null )
            {
                try
                {
                    Instance = new BarcodeReader( DeviceName, BufSize );
                    Instance.ThreadedRead( true );
                }
                catch( Exception ex )
                {
                    DebugLog.Write( ex );
                }
            }

            return Instance;
        }

        //This method is for use by the FeaturesDemo application when it needs to cleanup.
        //Since the barcode reader can be opened by this application as well, make sure to
        //check that the instance we have is not null before using it.
        public static void Clear()
        {
            // Dispose and null together so the next GetInstance builds a fresh reader.
            if( Instance != null )
            {
                Instance.Dispose();
                Instance = null;
            }
        }
        #endregion Public Methods
    }
}
