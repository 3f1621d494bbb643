/*
 * Implements IPrinter with no device behind it: the print, send and execute calls do nothing, and
 * QueryPrinter answers only from an in-memory magstripe buffer that the caller fills through
 * MagStripeReader_Buffer. When the language is XSIM and the expected query command arrives, the
 * buffer is returned once and then emptied. When the command is empty, HasMSR is set and the
 * language is neither XSIM nor XSIMESC, the buffer is returned and kept. Whether the printer
 * counts as network or Bluetooth depends only on whether the constructor created an endpoint.
 * Controller.TestPrinterType builds one of these for each model and language pair and wraps it in
 * PrinterMagStripeReader.
 */
using System;
using Intermec.Components.Printing;
using System.Net;

namespace FeaturesDemoComponents
{
    public class FakePrinter : IPrinter
    {

        /// <summary>
        /// Returned by Name, the same for every instance.
        /// </summary>
        private const string name = "Fake Printer";

        // Used to indicate to the fake printer if the magstripe reader is attached
        private bool hasMSR = false;
        // This is used to pass mag stripe data back with queryprinter
        private string magStripeBuffer = string.Empty;
        // This is used to simulate a connection to a printer
        private string address = String.Empty;
        /// <summary>
        /// QueryPrinter compares the incoming command against this string, ignoring case; the
        /// buffer is returned only on a full match.
        /// </summary>
        private const string XSIM_GetMagstripeBuffer = "\x01BM106\r";

        /// <summary>
        /// Stored and returned by BluetoothTimeout; no other member here reads it.
        /// </summary>
        private int btTimeout;
        /// <summary>
        /// Stays null unless the three-argument constructor runs with isNetwork true; IsNetwork and
        /// IsBluetooth are both computed from it.
        /// </summary>
        private IPEndPoint endPoint;
        private PrinterLanguage language;
        private PrinterModel model;
        /// <summary>
        /// Both model/language constructors set this to true; the parameterless constructor leaves
        /// it false until IsOpen is assigned.
        /// </summary>
        private bool open;
        private const string HCD_switch = "\x01B{_CLC:HCD}\r\n";

        private const string HCD_start = "<DevInfo Action=\"RQ_CONN\"></DevInfo>";
        private const string HCD_requsetSysInfo = "<DevInfo Action=\"SystemInfo\"></DevInfo>";
        private const string HCD_end = "<DevInfo Action=\"END_CONN\"></DevInfo>";

		public FakePrinter()
		{
			// keep default constructor public so that we can init the properties separately
		}

        /// <summary>
        /// Leaves endPoint null, so IsBluetooth reads true and IsNetwork false.
        /// </summary>
        public FakePrinter(PrinterModel pModel, PrinterLanguage pLanguage)
        {
            model = pModel;
            language = pLanguage;
            open = true;
        }

        /// <summary>
        /// With isNetwork, the endpoint is the loopback address with port 0, which only makes
        /// IsNetwork true; no connection is made.
        /// </summary>
        public FakePrinter(PrinterModel pModel, PrinterLanguage pLanguage, bool isNetwork)
		{
			model = pModel;
			language = pLanguage;
			open = true;

			if(isNetwork) endPoint = new IPEndPoint(System.Net.IPAddress.Loopback, 0);
		}

        /// <summary>
        /// Only the non-XSIM branch of QueryPrinter reads this flag; the XSIM branch returns the
        /// buffer whether it is set or not.
        /// </summary>
        public bool HasMSR
        {
            set { hasMSR = value; }
            get { return hasMSR; }
        }

        /// <summary>
        /// Set by the caller before a read; the XSIM branch of QueryPrinter empties it after one
        /// read, and the other branch leaves it in place.
        /// </summary>
        public string MagStripeReader_Buffer
        {
            set { magStripeBuffer = value; }
            get { return magStripeBuffer; }
        }

        /// <summary>
        /// Always empty, because nothing in the class assigns address.
        /// </summary>
        public string Address
        {
            get { return address; }
        }

        public int BluetoothTimeout
        {
            get
            {
                return btTimeout;
            }
            set
            {
                btTimeout = value;
            }
        }

        public IPEndPoint EndPoint
        {
            get
            {
                return endPoint;
            }
        }

        public void Execute(string[] commands)
        {

        }

        public void Execute(string command)
        {

        }

        public void GetPrinterInfo()
        {

        }

        /// <summary>
        /// True whenever there is no endpoint, which includes objects built by the two-argument and
        /// parameterless constructors.
        /// </summary>
        public bool IsBluetooth
        {
			get
			{
				return endPoint == null;
			}
        }

        public bool IsNetwork
        {
			get
			{
				return endPoint != null;
			}
        }

        public bool IsOpen
        {
            get
            {
                return open;
            }
            set
            {
                open = value;
            }
        }

        public PrinterLanguage Language
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
            }
        }

        public PrinterModel Model
        {
            get
            {
                return model;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Port
        {
            get
            {
                return String.Empty;
            }
        }

        public void Print(string[] commands)
        {
            
        }

        public void Print(string command)
        {
            
        }

        /// <summary>
        /// Reports success without opening or reading the file.
        /// </summary>
        public bool PrintDocument(string documentPathAndFileName)
        {
            return true;
        }

        public string PrintWidth
        {
            get { throw new NotImplementedException(); }
        }

        public bool PrinterLanguageCanBeChanged
        {
            get { return true; }
        }

        /// <summary>
        /// minTimeoutInMS is not used; the answer comes back at once. Example: with XSIM and a card
        /// string in the buffer, the matching command returns the string, and the same query again
        /// returns empty. Under XSIMESC, every command returns empty.
        /// </summary>
        public string QueryPrinter(string command, int minTimeoutInMS)
        {
            string retVal = String.Empty;

            // Simulate XSIM mag stripe processing
            if (this.Language == PrinterLanguage.XSIM)
            {
                if (string.Compare(command, XSIM_GetMagstripeBuffer, true) == 0)
                {
                    retVal = this.magStripeBuffer;
                    this.magStripeBuffer = string.Empty;
                }
            }
            // Simulate ESC POS mag stripe processing
            else if (this.Language != PrinterLanguage.XSIMESC)
            {
                // An empty command returns the buffer without clearing it, so repeated polls keep
                // getting the same data.
                if (command == String.Empty && HasMSR == true)
                    retVal = magStripeBuffer;
            }
            return retVal;
        }

        public string QueryPrinter(string command)
        {
            // Passes a 400 ms timeout, which the other overload does not use.
            return QueryPrinter(command, 400);
        }

        /// <summary>
        /// Reports zero bytes received and leaves the buffer unchanged.
        /// </summary>
        public int Receive(ref byte[] buffer)
        {
            return 0;
        }

        public void Send(byte[] buffer)
        {
            
        }

        public bool Supports_HCD
        {
            get
            {
                // True for these two model values only; every other model reports no HCD support.
                if (Model == PrinterModel.EasyCoder_PM43 || Model == PrinterModel.EasyCoder_PM43c) { return true; }
                return false;
            }
        }

		public void Dispose()
		{
		}
    }
}
