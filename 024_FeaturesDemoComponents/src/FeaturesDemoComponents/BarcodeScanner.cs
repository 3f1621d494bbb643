using System;
using Intermec.DataCollection;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Helper class for accessing the BarcodeReader.
    /// </summary>
    public class BarcodeScanner
    {
        /// <summary>
        /// Set and retrieval of the BarcodeReader object.
        /// This ensures that only ONE BarcodeReader object will be used at any one time.
        /// </summary>
        private static Intermec.DataCollection.BarcodeReader Instance
        {
            get
            {
                // The reader lives in ObjectStore under a fixed key, so every component that uses
                // this helper shares the same one. Every read of Instance goes back to the store.
                return (Intermec.DataCollection.BarcodeReader)ObjectStore.Get( barcodeReaderName );
            }

            set
            {
                ObjectStore.Set( barcodeReaderName, value );
            }
        }

        /// <summary>
        /// The object stored in ObjectStore.Get by this name should be the single instance of Intermec.DataCollection.BarcodeReader.
        /// </summary>
        private const string barcodeReaderName = "FeaturesDemoComponents.BarcodeReader";
        
        /// <summary>
        /// Turns scanner on and off.
        /// </summary>
        public static bool ScannerEnable
        {
            get
            {
                try
                {
                    // Any failure, including a null reader, is logged and reported as false. The
                    // setter likewise logs failures and drops them.
                    return GetInstance().ScannerEnable;
                }
                catch( Exception e )
                {
                    DebugLog.Write( e );
                    return false;
                }
            }

            set
            {
                try
                {
                    GetInstance().ScannerEnable = value;
                }
                catch( Exception e )
                {
                    DebugLog.Write( e );
                }
            }
        }

        public static void TurnScanner( bool scannerOn )
        {
            try
            {
                // Failures, including having no reader, are logged and ignored.
                GetInstance().ScannerOn = scannerOn;
            }
            catch( Exception e )
            {
                DebugLog.Write( e );
            }
        }

        /// <summary>
        /// Retrieve the existing scanner - or instantiate one if one doesn't exist.
        /// There shouldn't be two barcode readers running at once: this can cause your
        /// app to crash.
        /// </summary>
        /// <returns>A Intermec.DataCollection.BarcodeReader object [representing the Barcode Scanner on the device]</returns>
        public static Intermec.DataCollection.BarcodeReader GetInstance()
        {
            // A reader is created only when none is stored. If the constructor throws, the failure
            // is logged and null is returned. If ThreadedRead throws, the reader is already stored
            // and is still returned.
            if( Instance == null )
            {
                try
                {
                    Instance = new Intermec.DataCollection.BarcodeReader();
                    Instance.ThreadedRead( true );
                }
                catch( Exception e )
                {
                    DebugLog.Write( e );
                }
            }
            return Instance;
        }

        public static Intermec.DataCollection.BarcodeReader GetInstance( string DeviceName )
        {
            // DeviceName is used only when a reader is created. An existing reader is returned
            // whatever device it was opened for, so call Clear first to switch devices.
            if( Instance == null )
            {
                try
                {
                    Instance = new Intermec.DataCollection.BarcodeReader( DeviceName );
                    Instance.ThreadedRead( true );
                }
                catch( Exception e )
                {
                    DebugLog.Write( e );
                }
            }
            return Instance;
        }

        public static Intermec.DataCollection.BarcodeReader GetInstance( uint BufSize )
        {
            // BufSize likewise applies only when a reader is created.
            if( Instance == null )
            {
                try
                {
                    Instance = new Intermec.DataCollection.BarcodeReader( BufSize );
                    Instance.ThreadedRead( true );
                }
                catch( Exception e )
                {
                    DebugLog.Write( e );
                }
            }
            return Instance;
        }

        public static Intermec.DataCollection.BarcodeReader GetInstance( string DeviceName, uint BufSize )
        {
            if( Instance == null )
            {
                try
                {
                    Instance = new Intermec.DataCollection.BarcodeReader( DeviceName, BufSize );
                    Instance.ThreadedRead( true );
                }
                catch( Exception e )
                {
                    DebugLog.Write( e );
                }
            }
            return Instance;
        }

        /// <summary>
        /// Disposes and clears the barcode scanner - this should be called when
        /// the barcode scanner is no longer needed.
        /// </summary>
        public static void Clear()
        {
            if (Instance != null)
            {
                // The reader is disposed before the key is cleared, so the next GetInstance builds
                // a fresh one.
                Instance.Dispose();
                Instance = null;
            }
        }
    }
}
