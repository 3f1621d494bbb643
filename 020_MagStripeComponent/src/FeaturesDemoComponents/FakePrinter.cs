/*
 * Stands in for a real printer in tests. It implements IPrinter, but printing, sending and
 * receiving do nothing, and it answers only magnetic stripe queries. Callers put raw track text
 * into MagStripeReader_Buffer, and QueryPrinter hands that text back when the language and command
 * match a read. Both model/language constructors mark the printer open. Passing isNetwork as true
 * stores a loopback endpoint, and IsNetwork and IsBluetooth are derived from that endpoint.
 */
using System;

using Intermec.Components.Printing;

namespace FeaturesDemoComponents
{
	public class FakePrinter : IPrinter, IDisposable
	{
		const string name = "Fake Printer";
		/// <summary>
		/// QueryPrinter compares this case-insensitively, and it is the only command that returns
		/// the buffer in PrintPad mode.
		/// </summary>
		const string XSIM_GetMagstripeBuffer = "\x1bM106\r";
		const string HCD_switch = "\x1b{_CLC:HCD}\r\n";
		const string HCD_start = "<DevInfo Action=\"RQ_CONN\"></DevInfo>";
		const string HCD_requsetSysInfo = "<DevInfo Action=\"SystemInfo\"></DevInfo>";
		const string HCD_end = "<DevInfo Action=\"END_CONN\"></DevInfo>";

		int btTimeout = 0;
		System.Net.IPEndPoint endPoint = null;
		PrinterLanguage language = PrinterLanguage.NoLanguage;
		PrinterModel model = default(PrinterModel);
		bool open = false;
		bool hasMSR = false;
		string address = string.Empty;

		/// <summary>
		/// Starts empty and is filled by tests through MagStripeReader_Buffer.
		/// </summary>
		string magStripeBuffer = string.Empty;
		public FakePrinter()
		{
		}

		/// <summary>
		/// The endpoint stays null, so a printer built this way reports IsBluetooth true and
		/// IsNetwork false.
		/// </summary>
		public FakePrinter(PrinterModel pModel, PrinterLanguage pLanguage)
		{
			this.model = pModel;
			this.language = pLanguage;
			this.open = true;
		}

		public FakePrinter(PrinterModel pModel, PrinterLanguage pLanguage, bool isNetwork)
		{
			this.model = pModel;
			this.language = pLanguage;
			this.open = true;
			if (isNetwork)
			{
				// Port 0 is never used; only the endpoint being non-null matters to IsNetwork.
				this.endPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0);
			}
		}

		public bool HasMSR
		{
			get { return hasMSR; }
			set { hasMSR = value; }
		}

		public string MagStripeReader_Buffer
		{
			get { return magStripeBuffer; }
			set { magStripeBuffer = value; }
		}

		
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

		public System.Net.IPEndPoint EndPoint
		{
			get { return endPoint; }
		}

		public void Execute(string[] commands)
		{
			//do nothing
		}

		public void Execute(string command)
		{
			//do nothing
		}

		public void GetPrinterInfo()
		{
			//do nothing
		}

		/// <summary>
		/// No flag of its own, so exactly one of IsBluetooth and IsNetwork is true.
		/// </summary>
		public bool IsBluetooth
		{
			get { return endPoint == null; }
		}

		public bool IsNetwork
		{
			get { return !(endPoint == null); }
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
			get { return model; }
		}

		public string Name
		{
			get { return name; }
		}

		public string Port
		{
			get { return string.Empty; }
		}

		public void Print(string[] commands)
		{
			//do nothing
		}

		public void Print(string command)
		{
			//do nothing
		}

		public bool PrintDocument(string documentPathAndFileName)
		{
			return true;
		}

		public string PrintWidth
		{
			get { return string.Empty; }
		}

		public bool PrinterLanguageCanBeChanged
		{
			get { return true; }
		}

		/// <summary>
		/// minTimeoutInMS is ignored. Example: with Language PrintPad, command "\x1bM106\r" and
		/// buffer "X", this returns "X" and empties the buffer. In ESCP with HasMSR true and
		/// command "", it returns "X" and keeps the buffer.
		/// </summary>
		public string QueryPrinter(string command, int minTimeoutInMS)
		{
			string response = string.Empty;

			if (this.Language == PrinterLanguage.PrintPad &&
				string.Compare(command, XSIM_GetMagstripeBuffer, true) == 0)
			{
				response = magStripeBuffer;
				// Emptying the buffer makes a second PrintPad query return an empty string until a
				// test sets the buffer again.
				magStripeBuffer = string.Empty;
			}
			else if (this.Language != PrinterLanguage.PrintPad &&
				this.Language != PrinterLanguage.NoLanguage &&
				command == string.Empty && 
				this.HasMSR)
			{
				//A "Query" with an empty string.
				response = magStripeBuffer;
			}

			// Every other case, such as NoLanguage, HasMSR false or another command, gets an empty
			// string.
			return response;
		}

		/// <summary>
		/// The 400 is passed through but the overload ignores it.
		/// </summary>
		public string QueryPrinter(string command)
		{
			//do nothing, but return a value
			return QueryPrinter(command, 400);
		}

		public int Receive(ref byte[] buffer)
		{
			// do nothing
			return 0;
		}

		public void Send(byte[] buffer)
		{
			// do nothing
		}

		/// <summary>
		/// True only for XP4i and XP4ie.
		/// </summary>
		public bool Supports_HCD
		{
			get
			{
				if (Model == PrinterModel.XP4i ||
					Model == PrinterModel.XP4ie)
				{
					return true;
				}
				return false;
			}
		}

		public void Dispose()
		{
			//do nothing
		}
	}
}
