/*
 * Saves and restores the scanner's enable state around a stretch where it is turned off, and hands
 * out one shared BarcodeReader. SaveScannerState reads the installed DCE version from the
 * registry. Below fixedDCEversion it records the configured state from ScannerCompatibility, and
 * otherwise it records ScannerState.Active; either way it also records the trigger flag.
 * RestoreScannerState works only from those two static fields, so it does nothing until a save has
 * stored a non-negative state. The reader is created lazily by whichever GetInstance overload runs
 * first, switched to threaded reads, kept in ObjectStore, and disposed by Clear.
 */
using System;
using Intermec.DataCollection;
using Microsoft.Win32;
using Intermec.Components;
using System.Collections.Generic;

namespace FeaturesDemoComponents
{
    public class BarcodeScanner
    {
        // capture dce registry info
        private const string DCE_Version_regPath = @"Software\Intermec\Version";
        /// <summary>
        /// Read under HKEY_LOCAL_MACHINE by GetInstalledDCEVersion.
        /// </summary>
        private const string DCE_Version_regName = "DCE";

        private static readonly Version fixedDCEversion = new Version("6.1.0.68");

        // keep track of the scanner state before disabling it
        private static int scannerState = -1;
        private static bool scannerEnabled = true;

        public static void SaveScannerState()
        {
            // keep track of the scanner state before disabling it
            try
            {
                // If anything in this block throws, the catch logs it and scannerState keeps its
                // earlier value (-1 on a first call), but the trigger flag below is still saved.
                if (GetInstalledDCEVersion() < fixedDCEversion)
                {
                    // active 9F command doesn't return the correct web status, store current scanner state
                    scannerState = ScannerCompatibility.ScannerEnabledState;
                }
                else
                {
                    scannerState = (int)ScannerState.Active;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.Error, ex.ToString());
            }

            // keep track of the scanner trigger state
            scannerEnabled = ScannerEnable;
        }

        public static void RestoreScannerState()
        {
            if (scannerState >= 0)
            {
                // Any saved state other than ScannerState.Enable only puts back the trigger flag;
                // the Enable case forces the trigger on and, on older versions, also writes the
                // saved state back through ScannerCompatibility.
                if (scannerState != (int)ScannerState.Enable)
                {
                    // restore the scanner trigger state
                    ScannerEnable = scannerEnabled;
                }
                else
                {
                    // restore enable state
                    ScannerEnable = true;

                    // The version is read from the registry again here rather than reused from the
                    // save.
                    if (GetInstalledDCEVersion() < fixedDCEversion)
                    {
                        // ScannerCompatibility's setter lets write errors through, so they are
                        // caught and logged here.
                        try
                        {
                            // active 9F command doesn't return the correct web status, restore stored scanner state
                            ScannerCompatibility.ScannerEnabledState = scannerState;
                        }
                        catch (Exception ex)
                        {
                            DebugLog.Write(DebugLog.LOGLEVEL.Error, ex.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses the DCE string value under DCE_Version_regPath. It returns 0.0 when the key or
        /// value is absent, or when opening or parsing throws, which is logged.
        /// </summary>
        private static Version GetInstalledDCEVersion()
        {
            Version dceversion = new Version(0, 0);

            RegistryKey regKey = null;
            try
            {
                regKey = Registry.LocalMachine.OpenSubKey(DCE_Version_regPath);

                if (regKey != null)
                {
                    List<string> names = new List<string>(regKey.GetValueNames());
                    // The name is checked first so that a missing value leaves 0.0 instead of
                    // passing null to the Version constructor.
                    if (names.Contains(DCE_Version_regName))
                        dceversion = new Version((string)regKey.GetValue(DCE_Version_regName));
                }
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex);
            }
            finally
            {
                // Runs on success and on failure, so the key is always closed once it has been
                // opened.
                if (regKey != null)
                {
                    regKey.Close();
                    regKey = null;
                }
            }

            return dceversion;
        }

        #region BarcodeReader singleton
        private const string barcodeReaderName = "FeaturesDemoComponents.BarcodeReader";

        /// <summary>
        /// Kept in ObjectStore under barcodeReaderName instead of a field, so each get is a lookup
        /// and each set replaces the stored object; it is null before the first GetInstance and
        /// after Clear.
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
        /// Returns true if the barcode scanner is enabled
        /// </summary>
        public static bool ScannerEnable
        {
            get
            {
                // Goes through GetInstance, so reading this creates the reader if none exists; any
                // failure, including a null instance, is logged and reported as false.
                try
                {
                    return BarcodeScanner.GetInstance().ScannerEnable;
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
                    // Failures are logged and dropped, so the caller cannot tell whether the value
                    // was applied.
                    BarcodeScanner.GetInstance().ScannerEnable = value;
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex);
                }
            }
        }

        /// <summary>
        /// Sets ScannerOn on the shared reader, creating the reader first if needed; errors are
        /// only logged.
        /// </summary>
        public static void TurnScanner(bool scannerOn)
        {
            try
            {
                BarcodeScanner.GetInstance().ScannerOn = scannerOn;
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex);
            }
        }

        public static BarcodeReader GetInstance()
        {
            // Only the first successful construction stores a reader; later calls of any overload
            // return it and ignore their arguments. If the constructor throws, nothing is stored,
            // null is returned, and the next call tries again.
            if (Instance == null)
            {
                // initialize the BarcodeReader object in a threaded mode
                try
                {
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
        /// Same lazy creation as GetInstance(), passing the device name to the reader's
        /// constructor.
        /// </summary>
        public static BarcodeReader GetInstance(string DeviceName)
        {
            if (Instance == null)
            {
                // initialize the BarcodeReader object in a threaded mode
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
        /// Same lazy creation, passing the buffer size to the reader's constructor.
        /// </summary>
        public static BarcodeReader GetInstance(uint BufSize)
        {
            if (Instance == null)
            {
                // initialize the BarcodeReader object in a threaded mode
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
        /// Same lazy creation, passing both the device name and the buffer size.
        /// </summary>
        public static BarcodeReader GetInstance(string DeviceName, uint BufSize)
        {
            if (Instance == null)
            {
                // initialize the BarcodeReader object in a threaded mode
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
        /// Disposes the shared reader and removes it from ObjectStore so that the next GetInstance
        /// builds a new one; it does nothing when no reader exists.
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
