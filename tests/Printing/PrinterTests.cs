using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Intermec.Components.Printing;
using Xunit;

namespace FeaturesDemo.Tests.Printing
{
    /// <summary>
    /// 015's Printer over TCP against the stand-in network printer on loopback.
    /// </summary>
    public class PrinterTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "Printing" + Guid.NewGuid());

        public PrinterTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private NetworkPrinter.NetworkPrinter StartPrinter(string info)
        {
            string infoFile = Path.Combine(folder, "printer.txt");
            File.WriteAllText(infoFile, info);
            return new NetworkPrinter.NetworkPrinter(infoFile, Path.Combine(folder, "received.prn"), new IPEndPoint(IPAddress.Loopback, 0));
        }

        [Fact]
        public void PrinterDetectsTheStandInPrinterAndPrintsAFileWhole()
        {
            using (NetworkPrinter.NetworkPrinter standIn = StartPrinter("ModelName=PB31\nCommandLanguage=ESCP\nPrinterName=Office printer\nBluetoothMACAddress=0010C6123456\n"))
            using (Printer printer = new Printer(IPAddress.Loopback, standIn.Port))
            {
                Assert.Equal(PrinterModel.PB31, printer.Model);
                Assert.Equal(PrinterLanguage.EscP, printer.Language);
                Assert.Equal("ESCP", printer.LanguageString);
                Assert.Equal("3", printer.PrintWidth);
                Assert.Equal("Office printer", printer.Name);
                Assert.Equal("0010C6123456", printer.Address);

                string document = Path.Combine(folder, "label.txt");
                File.WriteAllText(document, "Label line one\r\nPrice: 12\u20ac\r\n", Encoding.GetEncoding(1252));
                Assert.True(printer.PrintDocument(document));
                string received = Path.Combine(folder, "received.prn");
                for (int i = 0; i < 40 && !File.Exists(received); i++)
                {
                    Thread.Sleep(50);
                }
                byte[] sent = File.ReadAllBytes(document);
                byte[] arrived = File.ReadAllBytes(received);
                // Each line Printer sends ends in CRLF: the document's one line gets one more.
                Assert.Equal(sent.Length + 2, arrived.Length);
                Assert.Equal(sent, new ArraySegment<byte>(arrived, 0, sent.Length));
            }
        }

        [Fact]
        public void PrinterReadsAnHCDPrintersDetailsThroughHCD()
        {
            using (NetworkPrinter.NetworkPrinter standIn = StartPrinter("ModelName=PR3\nCommandLanguage=Fingerprint\nPrinterName=Van printer\nBluetoothMACAddress=0010C6654321\nHCD=true\n"))
            using (Printer printer = new Printer(IPAddress.Loopback, standIn.Port))
            {
                Assert.True(printer.Supports_HCD);
                Assert.Equal(PrinterModel.PR3, printer.Model);
                Assert.Equal(PrinterLanguage.Fingerprint, printer.Language);
                Assert.Equal("FP", printer.LanguageString);
            }
        }
    }
}
