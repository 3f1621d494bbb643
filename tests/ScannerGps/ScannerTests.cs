using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using FeaturesDemoComponents;
using Intermec.DataCollection;
using Xunit;

namespace FeaturesDemo.Tests.ScannerGps
{
    public class ScannerTests
    {
        /// <summary>
        /// Scans the lines (none: the lines not yet scanned) through the shared reader; returns the
        /// reads made within the time given.
        /// </summary>
        static List<BarcodeReadEventArgs> Scan(int expected, int milliseconds, params string[] barcodes)
        {
            List<BarcodeReadEventArgs> reads = new List<BarcodeReadEventArgs>();
            ManualResetEvent done = new ManualResetEvent(false);
            BarcodeReadEventHandler handler = delegate(object sender, BarcodeReadEventArgs bre)
            {
                lock (reads)
                {
                    reads.Add(bre);
                    if (reads.Count == expected) done.Set();
                }
            };
            BarcodeReader reader = BarcodeScanner.GetInstance();
            reader.BarcodeRead += handler;
            if (barcodes.Length > 0)
            {
                string file = Path.Combine(Path.GetTempPath(), "barcodes-" + Guid.NewGuid().ToString("N") + ".txt");
                File.WriteAllLines(file, barcodes);
                Environment.SetEnvironmentVariable(BarcodeReader.BarcodesFileVariable, file);
            }
            done.WaitOne(milliseconds);
            reader.BarcodeRead -= handler;
            return reads;
        }

        [Fact]
        public void BarcodeScannerDeliversTheLinesOfABarcodeFile()
        {
            List<BarcodeReadEventArgs> reads = Scan(3, 10000, "Code39,ABC-123", "QrCode,http://localhost/a,b", "Ean13,4006381333931");

            Assert.Equal(new[] { "ABC-123", "http://localhost/a,b", "4006381333931" }, reads.ConvertAll(r => r.strDataBuffer).ToArray());
        }

        [Fact]
        public void NoReadsForADisabledSymbologyOrWhileTheScannerIsDisabled()
        {
            BarcodeReader reader = BarcodeScanner.GetInstance();
            reader.symbology.Code93.Enable = false;
            List<BarcodeReadEventArgs> reads = Scan(1, 10000, "Code93,DROPPED", "Code128,READ");
            reader.symbology.Code93.Enable = true;
            Assert.Equal("READ", Assert.Single(reads).strDataBuffer);

            // Disabled by the program, the scan waits until restoring the state saved before enables it.
            BarcodeScanner.SaveScannerState();
            BarcodeScanner.ScannerEnable = false;
            Assert.Empty(Scan(1, 1500, "Code128,LATER"));
            BarcodeScanner.RestoreScannerState();
            Assert.Equal("LATER", Assert.Single(Scan(1, 10000)).strDataBuffer);
        }
    }
}
