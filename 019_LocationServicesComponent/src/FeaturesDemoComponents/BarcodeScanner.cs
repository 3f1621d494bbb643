/*
 * Keeps one shared BarcodeReader under a fixed key in ObjectStore and offers static helpers around
 * it. Every accessor goes through GetInstance, which creates the reader and starts threaded
 * reading on first use, so callers need no setup call. Clear disposes the reader and empties the
 * slot, so the next call builds a fresh one. Failures are written to DebugLog rather than thrown
 * to the caller.
 */
using System;
using Intermec.DataCollection;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    public class BarcodeScanner
    {
        private const string barcodeReaderName = "FeaturesDemoComponents.BarcodeReader";

        /// <summary>
        /// Both the getter and the setter go straight to ObjectStore on every access, so the reader
        /// is held there and not in a field of this class.
        /// </summary>
        private static BarcodeReader Instance
        {
            get { return ObjectStore.Get(barcodeReaderName) as BarcodeReader; }
            set { ObjectStore.Set(barcodeReaderName, value); }
        }

        public static bool ScannerEnable
        {
            get
            {
                // If the reader could not be created, GetInstance returns null and the dereference
                // throws; the getter then reports false instead of failing.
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

        public static BarcodeReader GetInstance()
        {
            // Once a reader exists, every GetInstance overload returns it unchanged, so a device
            // name or buffer size passed later is ignored until Clear is called.
            if (Instance == null)
            {
                try
                {
                    // If the constructor throws, nothing is stored and the method returns null.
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

        public static void Clear()
        {
            if (Instance != null)
            {
                // The reader is disposed before the slot is cleared, so the next GetInstance
                // builds a new reader instead of returning the disposed one.
                Instance.Dispose();
                Instance = null;
            }
        }
    }
}
