/*
 * Reads magnetic-stripe data through a printer and reports it by event. Construction decides
 * whether the printer has a reader, either from its model or from a part number fetched over a
 * sequence of device-info requests, and Available uses that result. ReadCard starts a background
 * thread that queries the printer, normalises the reply and raises MagStripeRead with a parsed
 * card or license object, the raw string, an empty string or null. ParseResponse tags the tracks
 * with the markers the data classes search for, and Dispose releases the printer and stops any
 * running read.
 */
using System;
using System.Text;
using Intermec.Components.Printing;
using System.Threading;

namespace MagStripeComponent
{
    public class PrinterMagStripeReader : IMagStripeReader
    {
		private const string switchToHCD = "\x1B{_CLC:HCD}\r\n";
		private const string startHCD = "<DevInfo Action=\"RQ_CONN\"></DevInfo>";
		private const string requsetSysInfo = "<DevInfo Action=\"SystemInfo\"></DevInfo>";
		private const string endHCD = "<DevInfo Action=\"END_CONN\"></DevInfo>";
		private const string partNumber = "PartNumber";
		private const string switchedOK = "Connected";
		private const string hcdOK = "OK";

        private IPrinter printer = null;
        private Thread readThread = null;
        /// <summary>
        /// True when the queried part number or an injected fake printer reports a reader;
        /// Available falls back to it for models it does not list.
        /// </summary>
        private bool HCD_indicates_MSR = false;

        public PrinterMagStripeReader()
        {
            try
            {
                printer = new Printer();
                if (printer.Language == PrinterLanguage.Easy80)
                {
                    printer.BluetoothTimeout = 0x2710;
                }

                if (this.printer == null)
                {
                    Intermec.Components.DebugLog.Write("No Printer found");
                }

                // For these two models the requests go in a set order: switch mode, open the
                // device-info session, ask for system info, then close; only the system-info reply
                // is kept.
                if (printer.Model == PrinterModel.PM41 ||
                    printer.Model == PrinterModel.PM43)
                {
                    printer.QueryPrinter(switchToHCD);
                    printer.QueryPrinter(startHCD);
                    string partNum = ParsePartNumber(printer.QueryPrinter(requsetSysInfo));
                    printer.QueryPrinter(endHCD);
                    // A '1' at index 13 of the part number marks a reader; part numbers of 13
                    // characters or fewer count as none.
                    if (!string.IsNullOrEmpty(partNum) && (partNum.Length > 13 && partNum[13] == '1'))
                    {
                        HCD_indicates_MSR = true;
                    }
                }

                if (this.Available && printer.Model != PrinterModel.XSimulator && printer.Model != PrinterModel.XSimulatorMSR)
                {
                    printer.QueryPrinter(string.Empty);
                }
            }
            catch (Exception ex)
            {
                // Failures during setup are only logged, so construction does not throw.
                Intermec.Components.DebugLog.Write(ex);
            }
        }

        /// <summary>
        /// Takes a ready printer; only a FakePrinter sets the reader flag here, any other printer
        /// relies on its model in Available.
        /// </summary>
        public PrinterMagStripeReader(IPrinter printerToUse)
        {
            printer = printerToUse;
            if (printer is FeaturesDemoComponents.FakePrinter)
            {
                HCD_indicates_MSR = ((FeaturesDemoComponents.FakePrinter)printer).HasMSR;
            }
        }

        /// <summary>
        /// Every path ends by raising MagStripeRead; a ThreadAbortException from ReadCard or
        /// Dispose is swallowed without raising anything.
        /// </summary>
        private void ReadThreadMethod()
        {
            try
            {
                string data = string.Empty;

                if (printer.Model == PrinterModel.PM41 || printer.Model == PrinterModel.PM43)
                {
                    if (printer.Language == PrinterLanguage.Easy80)
                    {
                        data = printer.QueryPrinter("\x1BM106" + '\r'); // 1 here indicates "this is a user initiated data request", 06 is related to stripe 1, 2 & 3
                    }
                    else
                    {
                        data = printer.QueryPrinter("");
                    }
                    
                    if (!string.IsNullOrEmpty(data))
                    {
                        // A "%B" reply is card data: line breaks are dropped and every '%' becomes
                        // '+', so ParseResponse finds "+B" with no '%' left and takes its card
                        // branch.
                        if (data.IndexOf("%" + (char)TranslationConstants.formatBIdentifer) >= 0)
                        {
                            data = data.Replace("\r\n", string.Empty);
                            data = data.Replace("%", "+");
                            ParseResponse(data);
                            return;
                        }
                        else if (data.IndexOf("$^") >= 0)
                        {
                            // For a "$^" reply, "=?%" becomes "=?+" so the '+' and "=?+" tests in
                            // ParseResponse can match it as a license.
                            data = data.Replace("\r", string.Empty).Replace("\n", string.Empty);
                            data = data.Replace("=?%", "=?+");
                            ParseResponse(data);
                            return;
                        }
                    }

                    // Replies matching neither pattern, including an empty one, are passed on
                    // unparsed.
                    OnMagStripeRead(data);
                }
                else if (printer.Language == PrinterLanguage.Easy80)
                {
                    data = printer.QueryPrinter("\x1BM106" + '\r'); // 1 here indicates "this is a user initiated data request", 06 is related to stripe 1, 2 & 3

                    // This reply keeps its own track markers, so it is classified here without
                    // ParseResponse.
                    if (data.IndexOf('%') >= 0 && data.IndexOf(';') >= 0 && data.IndexOf('+') >= 0)
                    {
                        OnMagStripeRead(new DriversLicenseData(data));
                    }
                    else if (data.IndexOf("%/1/" + (char)TranslationConstants.formatBIdentifer) >= 0)
                    {
                        OnMagStripeRead(new CreditCardData(data));
                    }
                    else
                    {
                        OnMagStripeRead(data);
                    }
                }
                else if (printer.Language != PrinterLanguage.Unknown)
                {
                    data = printer.QueryPrinter("");
                    ParseResponse(data);
                }
                else
                {
                    OnMagStripeRead(null);
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // Other failures are logged at debug level and reported as an empty string so
                // listeners still receive an event.
                Intermec.Components.DebugLog.Write(Intermec.Components.DebugLog.LOGLEVEL.Debug, ex.ToString());
                OnMagStripeRead(string.Empty);
            }
        }

        /// <summary>
        /// Order matters: '/3/' goes after the first '%' and '/2/' after the first ';' before the
        /// '+' tests run. Example: "+B1234^DOE^2512;1234=2512?" has no '%', becomes
        /// "+/1/B1234^DOE^2512;/2/1234=2512?" and is parsed as a card. A reply with '+', "=?+" and
        /// '$' gets '/1/' after its first '+' and is parsed as a license; anything else is raised
        /// as the modified string.
        /// </summary>
        private void ParseResponse(string response)
        {
            if (response.IndexOf('%') >= 0)
            {
                response = response.Insert(response.IndexOf('%') + 1, TranslationConstants.track3Identifier);
            }
            if (response.IndexOf(';') >= 0)
            {
                response = response.Insert(response.IndexOf(';') + 1, TranslationConstants.track2Identifier);
            }
            if (response.IndexOf("+" + (char)TranslationConstants.formatBIdentifer) >= 0 && response.IndexOf('%') == -1)
            {
                // This is a credit card
                response = response.Insert(response.IndexOf("+" + (char)TranslationConstants.formatBIdentifer) + 1, TranslationConstants.track1Identifier);
                OnMagStripeRead(new CreditCardData(response));
                return;
            }

            if (response.IndexOf("+") >= 0 && 
                response.IndexOf(String.Format("=?{0}", '+')) >= 0 &&
                response.IndexOf('$') >= 0)
            {
                response = response.Insert(response.IndexOf("+") + 1, TranslationConstants.track1Identifier);
                OnMagStripeRead(new DriversLicenseData(response));
                return;
            }

            OnMagStripeRead(response);
        }

        /// <summary>
        /// The data travels as the sender argument with empty EventArgs; with no subscribers the
        /// result is dropped.
        /// </summary>
        private void OnMagStripeRead(object data)
        {
            if (MagStripeRead != null)
            {
                MagStripeRead(data, new EventArgs());
            }
        }

        private string QueryPrinter(string query, string expectedResponse, int maxTimeout)
        {
            string response = string.Empty;
            if (this.printer != null)
            {
                byte[] buffer = Encoding.ASCII.GetBytes(query);
                printer.Send(buffer);
                int currentTimeout = Environment.TickCount;
                buffer = new byte[2048];
                while (!response.Contains(expectedResponse) && Environment.TickCount - currentTimeout < maxTimeout)
                {
                    buffer = new byte[2048];
                    int bufferReceived = printer.Receive(ref buffer);

                    if (bufferReceived > 0)
                    {
                        response += Encoding.ASCII.GetString(buffer, 0, bufferReceived);
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }
            }
            return response;
        }

    	/// <summary>
    	/// Takes the text from the first "PartNumber" up to its next occurrence, spanning the
    	/// element's content, then strips the name and the characters '&lt;', "/&gt;" and '&gt;'.
    	/// </summary>
    	private string ParsePartNumber(string xml)
    	{
    		string result = string.Empty;
    		if (!string.IsNullOrEmpty(xml))
    		{
    			if (xml.IndexOf(partNumber) >= 0)
    			{
    				int start = xml.IndexOf(partNumber);
					if (xml.Length > start + 1)
					{
						int numberEnd = xml.IndexOf(partNumber, start + 1);
						StringBuilder parseBuilder = new StringBuilder(xml.Substring(start, numberEnd - start));
						parseBuilder = parseBuilder.Replace(partNumber, string.Empty);
						parseBuilder = parseBuilder.Replace("<", string.Empty);
						parseBuilder = parseBuilder.Replace("/>", string.Empty);
						parseBuilder = parseBuilder.Replace(">", string.Empty);
						result = parseBuilder.ToString();
					}
            }
            }
            return result;
        }

        /// <summary>
        /// Any earlier read thread is aborted first so only one read is in flight. The method
        /// returns after a short pause without waiting for the read; the result arrives later
        /// through MagStripeRead.
        /// </summary>
        public void ReadCard()
        {
            if (this.readThread != null)
            {
                this.readThread.Abort();
                this.readThread.Abort();
                this.readThread = null;
            }

            this.readThread = new Thread(new ThreadStart(ReadThreadMethod));
            // Background so a pending read does not keep the process alive.
            readThread.IsBackground = true;
            readThread.Name = "MagStripeComponent.PrinterMagStripeReader.ReadThreadMethod";
            readThread.Start();
            Thread.Sleep(100);
        }

        /// <summary>
        /// The simulator models count only under the language checked first, the next two listed
        /// models count under any language, and all others depend on the constructor's part-number
        /// check.
        /// </summary>
        public bool Available
        {
            get
            {
                if (printer.Language == PrinterLanguage.Easy80)
                {
                    if (printer.Model == PrinterModel.XSimulator ||
                        printer.Model == PrinterModel.XSimulatorMSR)
                    {
                        return true;
                    }
                }

                if (printer.Model == PrinterModel.PW40 ||
                    printer.Model == PrinterModel.PW50)
                {
                    return true;
                }

                return HCD_indicates_MSR;
            }
        }

        /// <summary>
        /// The text comes from ResourceHelper, which uses the component name currently stored in
        /// its static field, so that name must already be set or resolved through
        /// ResourceHelper.ComponentName.
        /// </summary>
        public string Instructions
        {
            get 
            {
                if (printer.Model == PrinterModel.XSimulator ||
                    printer.Model == PrinterModel.XSimulatorMSR)
                {
                    return FeaturesDemoComponents.ResourceHelper.GetResourceString("XSimPrinterReader_Instructions");
                }
                else
                {
                    return FeaturesDemoComponents.ResourceHelper.GetResourceString("OtherPrinterReader_Instructions");
                }
            }
        }

		/// <summary>
		/// Handlers run on the read thread, not the thread that called ReadCard, so UI code must
		/// marshal back itself.
		/// </summary>
		public event EventHandler MagStripeRead;

        public void Dispose()
        {
            if (printer != null)
            {
                printer.Dispose();
                printer = null;
            }

            if (this.readThread != null)
            {
                this.readThread.Abort();
                this.readThread.Abort();
                this.readThread = null;
            }
        }
    }
}
