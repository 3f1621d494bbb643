/*
 * Keeps one BarcodeReader in ObjectStore under a fixed key. Whichever GetInstance overload runs
 * first creates it and turns on threaded reading, and Clear disposes it. ScannerEnable and
 * TurnScanner go through GetInstance and log exceptions instead of throwing. SaveScannerState must
 * run before RestoreScannerState: they share scannerState and scannerEnabled, and a restore does
 * nothing while scannerState is still -1. When the DCE version in the registry is below
 * fixedDCEversion, the saved state also comes from ScannerCompatibility.
 */
using System;

using Intermec.Components;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Provide BarcodeReader singleton
    /// </summary>
    public class BarcodeScanner
    {
        #region Methods

        /// <summary>
        /// Key path and value name under HKEY_LOCAL_MACHINE that GetInstalledDCEVersion reads.
        /// </summary>
        private const string DCE_Version_regPath = @"Software\Intermec\Version";
        private const string DCE_Version_regName = "DCE";

        /// <summary>
        /// Save the current scanner enabled state.
        /// </summary>
        public static void SaveScannerState()
        {
            try
            {
                if (GetInstalledDCEVersion() < fixedDCEversion)
                {
                    scannerState = ScannerCompatibility.ScannerEnabledState;
                }
                else
                {
                    // Newer versions store 0, which is non-negative and not 3, so a restore
                    // reapplies only scannerEnabled.
                    scannerState = 0;
                }
            }
            catch (Exception ex)
            {
                // On failure scannerState keeps its previous value, so on a first call it stays -1
                // and a later restore is skipped.
                DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString());
            }
            // Read outside the try so the flag is saved even when the compatibility read throws;
            // the getter returns false if no reader can be obtained.
            scannerEnabled = ScannerEnable;
        }

        /// <summary>
        /// Restore the scanner enabled state.
        /// </summary>
        public static void RestoreScannerState()
        {
            if (scannerState >= 0)
            {
                // Any saved state other than 3 restores only the enabled flag. State 3 forces the
                // scanner on and, for older DCE versions, writes 3 back through
                // ScannerCompatibility.
                if (scannerState != 3)
                {
                    ScannerEnable = scannerEnabled;
                }
                else
                {
                    ScannerEnable = true;
                    // The registry is read again here rather than reusing the value seen during
                    // the save.
                    if (GetInstalledDCEVersion() < fixedDCEversion)
                    {
                        try
                        {
                            ScannerCompatibility.ScannerEnabledState = scannerState;
                        }
                        catch (Exception ex)
                        {
                            DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString());
                        }
                    }
                }
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// -1 marks that no state has been saved yet.
        /// </summary>
        private static int scannerState = -1;
        private static bool scannerEnabled = true;

        private static readonly Version fixedDCEversion = new Version("6.1.0.68");

        private static Version GetInstalledDCEVersion()
        {
            // Returned unchanged when the key or value is absent or the stored text fails to
            // parse.
            Version ver = new Version(0, 0);
            Microsoft.Win32.RegistryKey key = null;
            try
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(DCE_Version_regPath);
                // Checking the value names first keeps an absent value at 0.0 without going
                // through the catch.
                if (key != null && new System.Collections.Generic.List<string>(key.GetValueNames()).Contains(DCE_Version_regName))
                {
                    // A non-string value gives null, the Version constructor throws, and the catch
                    // leaves ver at 0.0.
                    ver = new Version(key.GetValue(DCE_Version_regName) as string);
                }
            }
            catch (Exception ex)
            {
				DebugLog.Write(ex);
            }
            finally
            {
                // Closing in finally releases the key even when parsing throws.
                if (key != null)
                {
                    key.Close();
                    key = null;
                }
            }
            return ver;
        }

        private const string barcodeReaderName = "FeaturesDemoComponents.BarcodeReader";

        private static Intermec.DataCollection.BarcodeReader Instance
        {
            // The as cast gives null when nothing is stored or the stored object is another type,
            // which makes GetInstance create a new reader.
            get { return ObjectStore.Get(barcodeReaderName) as Intermec.DataCollection.BarcodeReader; }
            set { ObjectStore.Set(barcodeReaderName, value); }
        }

        /// <summary>
        /// Get/Set Scanner Enabled status 
        /// </summary>
        public static bool ScannerEnable
        {
            get
            {
                try
                {
                    // A null reader from a failed construction throws here, and the catch turns it
                    // into false.
                    return GetInstance().ScannerEnable;
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                    return false;
                }
            }
            set
            {
                try
                {
                    GetInstance().ScannerEnable = value;
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                }
            }
        }

        /// <summary>
        /// Turn the scanner ON or OFF.
        /// DEPRECATED: use the ScannerEnable property instead.
        /// </summary>
        /// <param name="scannerOn">OFF or ON</param>
        public static void TurnScanner(bool scannerOn)
        {
            try
            {
                GetInstance().ScannerOn = scannerOn;
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex);
            }
        }


        /// <summary>
        /// Get an instance of the BarcodeReader.
        /// </summary>
        /// <returns>the BarcodeReader</returns>
        public static Intermec.DataCollection.BarcodeReader GetInstance()
        {
            // Only the first call creates the reader, so the arguments of any later overload call
            // are ignored.
            if (Instance == null)
            {
                try
                {
                    // If the constructor throws, Instance stays null and null is returned. If
                    // ThreadedRead throws, the reader is already stored and is still returned.
                    Instance = new Intermec.DataCollection.BarcodeReader();
                    Instance.ThreadedRead(true);
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                }
            }
            return Instance;
        }

        /// <summary>
        /// Get an instance of the BarcodeReader using the specified device name.
        /// </summary>
        /// <param name="DeviceName">Name of the device to connect to.</param>
        /// <returns>the BarcodeReader</returns>
        public static Intermec.DataCollection.BarcodeReader GetInstance(string DeviceName)
        {
            // Same lazy rule: DeviceName has no effect once a reader exists.
            if (Instance == null)
            {
                try
                {
                    Instance = new Intermec.DataCollection.BarcodeReader(DeviceName);
                    Instance.ThreadedRead(true);
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                }
            }
            return Instance;
        }

        /// <summary>
        /// Get an instance of the BarcodeReader using the specified buffer size.
        /// </summary>
        /// <param name="BufSize">Buffer size</param>
        /// <returns>the BarcodeReader</returns>
        public static Intermec.DataCollection.BarcodeReader GetInstance(uint BufSize)
        {
            // BufSize is used only when no reader is stored yet.
            if (Instance == null)
            {
                try
                {
                    Instance = new Intermec.DataCollection.BarcodeReader(BufSize);
                    Instance.ThreadedRead(true);
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                }
            }
            return Instance;
        }

        /// <summary>
        /// Get an instance of the BarcodeReader using the specified device name and buffers size.
        /// </summary>
        /// <param name="DeviceName">Name of the device to connect to.</param>
        /// <param name="BufSize">Buffer size</param>
        /// <returns>the BarcodeReader</returns>
        public static Intermec.DataCollection.BarcodeReader GetInstance(string DeviceName, uint BufSize)
        {
            // Both arguments are ignored if any overload already created the reader.
            if (Instance == null)
            {
                try
                {
                    Instance = new Intermec.DataCollection.BarcodeReader(DeviceName, BufSize);
                    Instance.ThreadedRead(true);
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                }
            }
            return Instance;
        }

        /// <summary>
        /// Clear the instance of the barcode reader.
        /// </summary>
        public static void Clear()
        {
            // Nulling after Dispose makes the next GetInstance build a fresh reader instead of
            // returning the disposed one.
            if (Instance != null)
            {
                Instance.Dispose();
                Instance = null;
            }
        }
        #endregion
    }
}
