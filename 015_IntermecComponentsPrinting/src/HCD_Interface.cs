using System;

namespace Intermec.Components.Printing
{
    /// <summary>
    /// Asks a printer for its details through the HCD (XML device info) protocol: switches the
    /// printer to HCD, opens a session, reads the system info and ends the session. A printer that
    /// does not answer the switch is not HCD and all values stay empty.
    /// </summary>
    internal class HCD_Interface
    {
        private const string switchToHCD = "\x1b{_CLC:HCD}\r\n";
        private const string startHCD = "<DevInfo Action=\"RQ_CONN\"></DevInfo>";
        private const string requestSysInfo = "<DevInfo Action=\"SystemInfo\"></DevInfo>";
        private const string endHCD = "<DevInfo Action=\"END_CONN\"></DevInfo>";
        private const string switchedOK = "Connected";
        private const string hcdOK = "Status=\"OK\"";

        private bool isHCD = false;
        private string name = string.Empty;
        private string modelName = string.Empty;
        private string address = string.Empty;
        private PrinterLanguage language = PrinterLanguage.Unknown;

        public HCD_Interface(Printer printer)
        {
            if (printer.QueryPrinter(switchToHCD).IndexOf(switchedOK) >= 0 &&
                printer.QueryPrinter(startHCD).IndexOf(hcdOK) >= 0)
            {
                string info = printer.QueryPrinter(requestSysInfo);
                printer.QueryPrinter(endHCD);
                if (info.IndexOf(hcdOK) >= 0)
                {
                    this.isHCD = true;
                    this.name = GetValue(info, "PrinterName");
                    this.modelName = GetValue(info, "ModelName");
                    this.address = GetValue(info, "BluetoothMACAddress");
                    string languageName = GetValue(info, "CommandLanguage");
                    // The printer names its language as text; one the enum does not know stays Unknown.
                    foreach (string known in Enum.GetNames(typeof(PrinterLanguage)))
                    {
                        if (string.Compare(known, languageName, true) == 0)
                        {
                            this.language = (PrinterLanguage)Enum.Parse(typeof(PrinterLanguage), known);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The text of the first &lt;element&gt;, or empty when the reply has none.
        /// </summary>
        private static string GetValue(string xml, string element)
        {
            int start = xml.IndexOf("<" + element + ">");
            int end = xml.IndexOf("</" + element + ">");
            if (start < 0 || end < start)
            {
                return string.Empty;
            }
            start += element.Length + 2;
            return xml.Substring(start, end - start);
        }

        public bool IsHCD
        {
            get { return this.isHCD; }
        }
        public string Name
        {
            get { return this.name; }
        }
        public string ModelName
        {
            get { return this.modelName; }
        }
        public string Address
        {
            get { return this.address; }
        }
        public PrinterLanguage Language
        {
            get { return this.language; }
        }
    }
}
