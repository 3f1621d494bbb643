using System;
using System.Collections.Generic;
using Intermec.DataCollection;
using Intermec.Components;
using Microsoft.Win32;


namespace FeaturesDemoComponents
{
    public class BarcodeScanner
    {
        private const string DCE_Version_regPath = @"Software\Intermec\Version";
        private const string DCE_Version_regName = "DCE";

        private const string barcodeReaderName = "FeaturesDemoComponents.BarcodeReader";

        /// <summary>
        /// Stores the saved scanner enabled state.
        /// </summary>
        private static int scannerState = -1;
        /// <summary>
        /// Stores whether the scanner was enabled.
        /// </summary>
        private static bool scannerEnabled = true;
 	    /// <summary>
	    /// The DCE version where the ScannerEnable code is fixed
	    /// </summary>
	    private static readonly Version fixedDCEversion = new Version("6.1.0.68");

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
                    scannerState = 0;
                }

            }
            catch (Exception ex)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.LOG_ERR, ex.ToString());
            }

            scannerEnabled = ScannerEnable;
        }

        public static void RestoreScannerState()
        {
            // Negative means no state has been saved yet, so nothing is restored.
            if (scannerState >= 0)
            {
                // For a saved state of 3, the reader is enabled first; on older DCE versions the
                // raw state is then also written back through ScannerCompatibility.
                if (scannerState == 3)
                {
                    ScannerEnable = true;
                    if (GetInstalledDCEVersion() < fixedDCEversion)
                    {
                        try
                        {
                            ScannerCompatibility.ScannerEnabledState = scannerState;
                        }
                        catch (Exception ex)
                        {
                            DebugLog.Write(DebugLog.LOGLEVEL.LOG_ERR, ex.ToString());
                        }
                    }
                }
                else
                {
                    ScannerEnable = scannerEnabled;
                }
            }
        }

        private static Version GetInstalledDCEVersion()
        {
            Version installedVersion = new Version(0, 0);

            RegistryKey regKey = null;

            try
            {
                regKey = Registry.LocalMachine.OpenSubKey(DCE_Version_regPath);

                if (regKey != null)
                {
                    List<string> keyValues = new List<string>(regKey.GetValueNames());
                    if (keyValues.Contains(DCE_Version_regName))
                    {
                        installedVersion = new Version(regKey.GetValue(DCE_Version_regName) as string);
                    }
                }

            }
            catch (Exception ex)
            {
                DebugLog.Write(ex);
            }
            finally
            {
                if (regKey != null)
                {
                    regKey.Close();
                    regKey = null;
                }
            }

            return installedVersion;
        }

        #region Barcode Reader Utility

        /// <summary>
        /// Kept in ObjectStore rather than a field, so any code using the same key shares this one
        /// reader.
        /// </summary>
        private static BarcodeReader Instance
        {
            get
            {
                return (BarcodeReader)ObjectStore.Get(barcodeReaderName);
            }
            set
            {
                ObjectStore.Set(barcodeReaderName, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the barcode reader is enabled or disabled. This will change setting in the device
        /// </summary>
        public static bool ScannerEnable
        {
            // If no reader could be created, GetInstance returns null, the access throws and is
            // caught, and false is returned.
            get
            {
                try
                {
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
        /// Turn the barcode reader on or off. Will not change setting on the device
        /// </summary>
        /// <param name="scannerOn"></param>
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
        /// Only the first successful creation counts: later calls, including the overloads with a
        /// device name or buffer size, return the existing reader and ignore their arguments. If
        /// the constructor throws, nothing is stored and null is returned; if ThreadedRead throws,
        /// the reader is already stored.
        /// </summary>
        public static BarcodeReader GetInstance()
        {
            if (Instance == null)
            {
                try
                {
                    Instance = new BarcodeReader();
                    Instance.ThreadedRead(true);
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                }
            }

            return Instance;
        }

        public static BarcodeReader GetInstance(string DeviceName)
        {
            if (Instance == null)
            {
                try
                {
                    Instance = new BarcodeReader(DeviceName);
                    Instance.ThreadedRead(true);
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                }
            }

            return Instance;
        }

        public static BarcodeReader GetInstance(uint BufSize)
        {
            if (Instance == null)
            {
                try
                {
                    Instance = new BarcodeReader(BufSize);
                    Instance.ThreadedRead(true);
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                }
            }

            return Instance;
        }

        public static BarcodeReader GetInstance(string DeviceName, uint BufSize)
        {
            if (Instance == null)
            {
                try
                {
                    Instance = new BarcodeReader(DeviceName, BufSize);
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
        /// After disposal the stored reader is set to null, so the next GetInstance builds a new
        /// one.
        /// </summary>
        public static void Clear()
        {
            if (Instance != null)
            {
                Instance.Dispose();
                Instance = null;
            }
        }

        #endregion
    }
}
