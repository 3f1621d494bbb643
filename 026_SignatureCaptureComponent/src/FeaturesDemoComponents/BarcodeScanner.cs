/*
 * Manages one lazily created BarcodeReader that is kept in ObjectStore under a fixed key rather
 * than in a field, so every access goes through that store. The GetInstance overloads differ only
 * in the constructor arguments used the first time; once a reader exists, each returns it and
 * ignores its arguments. Clear disposes the reader and removes it, so the next GetInstance call
 * builds a new one. The scanner members log and swallow exceptions, so callers get false or no
 * effect instead of a throw.
 */
using System;

using Intermec.Components;
using Intermec.DataCollection;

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

        public static bool ScannerEnable
        {
            get
            {
                try { return GetInstance().ScannerEnable; }
                catch (Exception ex) { DebugLog.Write(ex); return false; }
            }
            set
            {
                try { GetInstance().ScannerEnable = value; }
                catch (Exception ex) { DebugLog.Write(ex); }
            }
        }

        public static void TurnScanner(bool scannerOn)
        {
            try { GetInstance().ScannerOn = scannerOn; }
            catch (Exception ex) { DebugLog.Write(ex); }
        }

        public static BarcodeReader GetInstance()
        {
            // Later calls with any arguments get the existing reader unchanged.
            if (Instance != null) return Instance;
            try
            {
                Instance = new BarcodeReader();
                // If ThreadedRead throws, the reader is already stored, so it is kept without
                // threaded reading and not retried.
                Instance.ThreadedRead(true);
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex);
            }
            // Null when construction failed; ScannerEnable and TurnScanner then hit an exception
            // that their catch blocks log.
            return Instance;
        }

        public static BarcodeReader GetInstance(string DeviceName)
        {
            if (Instance != null) return Instance;
            try
            {
                Instance = new BarcodeReader(DeviceName);
                Instance.ThreadedRead(true);
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex);
            }
            return Instance;
        }

        public static BarcodeReader GetInstance(uint BufSize)
        {
            if (Instance != null) return Instance;
            try
            {
                Instance = new BarcodeReader(BufSize);
                Instance.ThreadedRead(true);
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex);
            }
            return Instance;
        }

        public static BarcodeReader GetInstance(string DeviceName, uint BufSize)
        {
            if (Instance != null) return Instance;
            try
            {
                Instance = new BarcodeReader(DeviceName, BufSize);
                Instance.ThreadedRead(true);
            }
            catch (Exception ex)
            {
                DebugLog.Write(ex);
            }
            return Instance;
        }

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
