/*
 * Keeps one shared BarcodeReader in the ObjectStore under a fixed key, so every caller of these
 * static members uses the same reader. Whichever GetInstance overload runs first while the store
 * is empty creates the reader and starts threaded reading. Later calls return the stored reader
 * and ignore their arguments. The property and scanner-power helpers log and swallow exceptions.
 * Clear disposes the reader and empties the slot, so the next GetInstance builds a new one.
 */
using System;
using Intermec.DataCollection;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    public class BarcodeScanner
    {
        private const string barcodeReaderName = "FeaturesDemoComponents.BarcodeReader";

        private static BarcodeReader Instance
        {
            get { return (BarcodeReader)ObjectStore.Get(barcodeReaderName); }
            set { ObjectStore.Set(barcodeReaderName, value); }
        }

        /// <summary>
        /// Reading falls back to false on any exception, including one caused by a null reader from
        /// GetInstance; setting logs and ignores failures.
        /// </summary>
        public static bool ScannerEnable
        {
            get
            {
                try
                {
                    return GetInstance().ScannerEnable;
                }
                catch (Exception e)
                {
                    DebugLog.Write(e);
                    return false;
                }
            }
            set
            {
                try
                {
                    GetInstance().ScannerEnable = value;
                }
                catch (Exception e)
                {
                    DebugLog.Write(e);
                }
            }
        }

        public static void TurnScanner(bool scannerOn)
        {
            try
            {
                GetInstance().ScannerOn = scannerOn;
            }
            catch (Exception e)
            {
                DebugLog.Write(e);
            }
        }

        /// <summary>
        /// If the constructor throws, the error is logged and the store stays empty, so this
        /// returns null and the next call tries again. If ThreadedRead throws, the reader stays
        /// stored and is returned.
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
                catch (Exception e)
                {
                    DebugLog.Write(e);
                }
            }
            return Instance;
        }

        /// <summary>
        /// DeviceName is used only when no reader is stored yet.
        /// </summary>
        public static BarcodeReader GetInstance(string DeviceName)
        {
            if (Instance == null)
            {
                try
                {
                    Instance = new BarcodeReader(DeviceName);
                    Instance.ThreadedRead(true);
                }
                catch (Exception e)
                {
                    DebugLog.Write(e);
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
                catch (Exception e)
                {
                    DebugLog.Write(e);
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
                catch (Exception e)
                {
                    DebugLog.Write(e);
                }
            }
            return Instance;
        }

        /// <summary>
        /// Does nothing when no reader is stored.
        /// </summary>
        public static void Clear()
        {
            if (Instance != null)
            {
                Instance.Dispose();
                Instance = null;
            }
        }
    }
}
