using System;

using Intermec.Components;
using Intermec.Components.Printing;
using Intermec.DataCollection;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Shares one BarcodeReader for the whole process by keeping it in the ObjectStore under a
    /// fixed key, so every caller of GetInstance gets the same reader until Clear is called.
    /// </summary>
    public class BarcodeScanner
    {
        private const string barcodeReaderName = "FeaturesDemoComponents.BarcodeReader";
        /// <summary>
        /// Reads and writes the shared slot directly; a null here means no reader has been created
        /// yet or Clear has run.
        /// </summary>
        static BarcodeReader Instance
        {
            get { return (BarcodeReader)Intermec.Components.ObjectStore.Get(barcodeReaderName); }
            set { Intermec.Components.ObjectStore.Set(barcodeReaderName, value); }
        }

        /// <summary>
        /// Failures are logged and swallowed, so a missing or failed scanner reads as disabled
        /// instead of throwing.
        /// </summary>
        public static bool ScannerEnable
        {
            get
            {
                try 
                {
                    // Creates the reader on first use through the parameterless GetInstance, so
                    // the device name and buffer size are the defaults.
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
        /// Turns the barcode scanner on or off
        /// </summary>
        /// <param name="scannerOn">True=on, False=Off</param>
        public static void TurnScanner(bool scannerOn)
        {
            // Any exception, including a null reader after a failed creation, is logged and
            // ignored.
            try
            {
                GetInstance().ScannerOn = scannerOn;
            }
            catch (Exception ex) { DebugLog.Write(ex); }
        }

        /// <summary>
        /// Retrieves a pointer to the barcode scanner interface
        /// </summary>
        /// <returns>Pointer</returns>
        public static BarcodeReader GetInstance()
        {
            // Only the first call creates a reader, so later overloads with a device name or
            // buffer size return the existing reader and their arguments are ignored.
            if (Instance == null)
            {
                try
                {
                    // If construction throws, the slot stays null and the method returns null, so
                    // callers must handle a null result.
                    Instance = new BarcodeReader();
                    // Threaded reading is turned on once at creation; a reader that fails here is
                    // already stored and is returned anyway.
                    Instance.ThreadedRead(true);
                }
                catch (Exception ex) { DebugLog.Write(ex); }
            }
            return Instance;
        }

        /// <summary>
        /// Retrieves a pointer to the barcode scanner interface
        /// </summary>
        /// <param name="DeviceName">Name of the hardware device to read from. 
        /// For example: scn: for imager, scn2: for laser.</param>
        /// <returns>Pointer</returns>
        public static BarcodeReader GetInstance(string DeviceName)
        {
            if (Instance == null)
            {
                try
                {
                    Instance = new BarcodeReader(DeviceName);
                    Instance.ThreadedRead(true);
                }
                catch (Exception ex) { DebugLog.Write(ex); }
            }
            return Instance;
        }

        /// <summary>
        /// Retrieves a pointer to the barcode scanner interface
        /// </summary>
        /// <param name="BufSize">Size of the internal buffer</param>
        /// <returns>Pointer</returns>
        public static BarcodeReader GetInstance(uint BufSize)
        {
            if (Instance == null)
            {
                try
                {
                    Instance = new BarcodeReader(BufSize);
                    Instance.ThreadedRead(true);
                }
                catch (Exception ex) { DebugLog.Write(ex); }
            }
            return Instance;
        }

        /// <summary>
        /// Retrieves a pointer to the barcode scanner interface
        /// </summary>
        /// <param name="DeviceName">Name of the hardware device to read from. 
        /// For example: scn: for imager, scn2: for laser.</param>
        /// <param name="BufSize">Size of the internal buffer</param>
        /// <returns>Pointer</returns>
        public static BarcodeReader GetInstance(string DeviceName, uint BufSize)
        {
            if (Instance == null)
            {
                try
                {
                    Instance = new BarcodeReader(DeviceName, BufSize);
                    Instance.ThreadedRead(true);
                }
                catch (Exception ex) { DebugLog.Write(ex); }
            }
            return Instance;
        }

        /// <summary>
        /// Disposes of the barcode scanner instance 
        /// resets the pointer to null.
        /// </summary>
        public static void Clear()
        {
            // Disposes before clearing the slot so the next GetInstance builds a fresh reader
            // instead of handing back a disposed one.
            if (Instance != null)
            {
                Instance.Dispose();
                Instance = null;
            }
        }

    }
}
