using System;
using System.Text;
using System.Threading;
using MagStripeComponent;
using Intermec.Components;
using Intermec.Components.Printing;
using FeaturesDemoComponents;

namespace MagStripeComponent
{
	/// <summary>
	/// Reads the magnetic stripe through a printer. Each result is raised on MagStripeRead as the
	/// sender: a parsed card or licence object, the raw string, or null.
	/// </summary>
	public class PrinterMagStripeReader : IMagStripeReader
	{
		#region Printer Command Elements
		const string switchToHCD = "\x1b{_CLC:HCD}\r\n";
		const string startHCD = "<DevInfo Action=\"RQ_CONN\"></DevInfo>";
		const string requsetSysInfo = "<DevInfo Action=\"SystemInfo\"></DevInfo>";
		const string endHCD = "<DevInfo Action=\"END_CONN\"></DevInfo>";
		const string partNumber = "PartNumber";

		const string switchedOK = "Connected";
		const string hcdOK = "OK";

		#endregion


		IPrinter printer = null;
		bool HCD_indicates_MSR = false;

		public PrinterMagStripeReader()
		{
			try
			{
				// Whether this registry key exists decides between the default printer and a fixed
				// serial port.
				bool isIntermecPrinter = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Intermec\\Network\\Bluetooth\\Wireless Printing") != null;

				if (isIntermecPrinter) //this is an Intermec device
				{
					printer = new Printer();
				}
				else
				{
					DebugLog.Write("Software\\Intermec\\Network\\Bluetooth\\Wireless\r\nPrinting Not found. Assuming on Non-Intermec Hardware.");
					printer = new Printer("COM17");
				}

				if (printer.Language == PrinterLanguage.PrintPad)
				{
					printer.BluetoothTimeout = 10000; //attempted fix to get around the Printer timout defaulting to 50ms
				}

				if (printer == null)
				{
					DebugLog.Write("No Printer found");
				}

                #region Read HCD Data
                // Only XP4i and XP4ie are asked over HCD. The requests are sent in this order:
                // switch, open, system info, close. The reader counts as present only when the
                // character at index 13 of the part number is '1'.
                if (printer.Model == PrinterModel.XP4i ||
                    printer.Model == PrinterModel.XP4ie)
                {
                    string hcdResponse = string.Empty;
                    printer.QueryPrinter(switchToHCD);
                    printer.QueryPrinter(startHCD);
                    string prtNum = ParsePartNumber(printer.QueryPrinter(requsetSysInfo));
                    printer.QueryPrinter(endHCD);

                    // A missing part number, or one of 13 characters or fewer, leaves
                    // HCD_indicates_MSR false.
                    if (!string.IsNullOrEmpty(prtNum) && prtNum.Length > 13)
                    {
                        if (prtNum[13] == '1')
                        {
                            HCD_indicates_MSR = true;
                        }
                    }
                }
                #endregion

                if (Available)
                {
                    //Only 2 printers that don't "Accept" data sent in to Query
							//And more generally any printer where the Buffer is not Cleared
                    if (printer.Model != PrinterModel.PB50 && printer.Model != PrinterModel.PB51)
                    {
						//clear the read buffer by querying nothing
                        printer.QueryPrinter(string.Empty);
                    }
                }
			}
            catch (Exception ex)
            {
				DebugLog.Write(ex);
            }
		}

		/// <summary>
		/// Skips hardware detection. Only a FakePrinter supplies the reader flag; any other printer
		/// leaves it false, so Available then depends on model and language alone.
		/// </summary>
		public PrinterMagStripeReader(IPrinter printerToUse)
		{
			printer = printerToUse;

			if (printer is FakePrinter)
			{
				this.HCD_indicates_MSR = ((FakePrinter)printer).HasMSR;
			}
		}
		Thread readThread = null;

		/// <summary>
		/// Runs on readThread. Every path raises MagStripeRead, except when the thread is aborted.
		/// </summary>
		private void ReadThreadMethod()
		{
			try
			{
				string lastResponse = string.Empty;

				//If the PM3X or P4X, no matter what language it is in, query the mag stripe reader separately
				if (printer.Model == PrinterModel.XP4i ||
					printer.Model == PrinterModel.XP4ie)
				{
					///////////////////////////////////////////////////////////////
					#region Read MSR Data
					if (printer.Language == PrinterLanguage.PrintPad)
					{
						lastResponse = printer.QueryPrinter("\x1bM106\r");
					}
					else
					{
						lastResponse = printer.QueryPrinter("");
					}

					// For card data starting "%B", line breaks are dropped and '%' becomes '+'.
					// With no '%' left, ParseResponse takes its card branch and marks track 1
					// after the '+'.
					if (!string.IsNullOrEmpty(lastResponse) && lastResponse.IndexOf("%" + TranslationConstants.formatBIdentifer) >= 0)
					{
						lastResponse = lastResponse.Replace("\r\n", string.Empty);
						lastResponse = lastResponse.Replace("%", "+");

						ParseResponse(lastResponse);
					}
					else if (!string.IsNullOrEmpty(lastResponse) && lastResponse.IndexOf("$"+TranslationConstants.fieldSeparator) >= 0) // Driver's License
					{
						// Only the "=?%" boundary becomes "=?+". The first '%' therefore survives
						// and gets the track 3 marker, and the '+' gets the track 1 marker.
						lastResponse = lastResponse.Replace("\r", string.Empty).Replace("\n", string.Empty);
						lastResponse = lastResponse.Replace("=?%", "=?+");

						ParseResponse(lastResponse);
					}
					#endregion
					else
					{
						// Anything else is passed on unparsed, possibly as an empty string.
						OnMagStripeRead(lastResponse);
					}
				}
				else if (printer.Language == PrinterLanguage.PrintPad)
				{
					///////////////////////////////////////////////////////////////
					#region XSimE Print Pad Language Read
					lastResponse = printer.QueryPrinter("\x1bM106\r");

					// Check to see if this is a Driver's Licences (exist more than one Track) or if this is a Credit Card (exist only one Track)
					if (lastResponse.IndexOf('%') >= 0 && lastResponse.IndexOf(';') >= 0 && lastResponse.IndexOf('+') >= 0)
					{
						OnMagStripeRead(new DriversLicenseData(lastResponse));
					}
					//////it's a CREDIT CARD
					else if (lastResponse.IndexOf("%" + TranslationConstants.track1Identifier + TranslationConstants.formatBIdentifer) >= 0)
					{
						OnMagStripeRead(new CreditCardData(lastResponse));
					}
					else
					{
						OnMagStripeRead(lastResponse);
					}
					#endregion
				}
				else if (printer.Language != PrinterLanguage.NoLanguage) // any language other than XSimE
				{
					///////////////////////////////////////////////////////////////
					#region Non-XSim Language Read

					//Query with an empty string to check the buffer
					lastResponse = printer.QueryPrinter("");
					ParseResponse(lastResponse);
					#endregion
				}
				else
				{
					// not one of our supported printers.
					OnMagStripeRead(null);
				}
			}
			catch(ThreadAbortException)
			{
				
			}
			catch (System.Exception ex)
			{
				DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString( ));
				OnMagStripeRead(String.Empty);
			}
		}

		/// <summary>
		/// Inserts "/3/" after the first '%' and "/2/" after the first ';', then classifies the
		/// data. Example: ";123=45?+B67^X^8?" becomes ";/2/123=45?+/1/B67^X^8?", which is a card.
		/// Any '%' rules out the card branch.
		/// </summary>
		private void ParseResponse(string response)
		{
			///////////////////////////////////////////////////////////////
			#region Non XSim Parsing Code
			if (response.IndexOf('%') >= 0)
			{
				response = response.Insert(response.IndexOf('%') + 1,
					TranslationConstants.track3Identifier);
			}

			if (response.IndexOf(';') >= 0)
			{
				response = response.Insert(response.IndexOf(';') + 1,
					TranslationConstants.track2Identifier);
			}

			if (response.IndexOf("+" + TranslationConstants.formatBIdentifer) >= 0 && response.IndexOf('%') == -1)  //Found 'B' preceded by '+'; then
			{
				//Insert the "/1/" prior to the B

				response = response.Insert(response.IndexOf("+" + TranslationConstants.formatBIdentifer) + 1, TranslationConstants.track1Identifier); //Add the track 1 Seperator
				OnMagStripeRead(new CreditCardData(response));
			}
			else if (response.IndexOf("+") >= 0 && response.IndexOf("=?+") >= 0 && response.IndexOf('$') >= 0)  //test for drivers license
			{
				response = response.Insert(response.IndexOf("+") + 1, TranslationConstants.track1Identifier);
				OnMagStripeRead(new DriversLicenseData(response));
			}
			else
			{
				//You would be here if the data was not formatted.
				OnMagStripeRead(response);
			}
			#endregion
			///////////////////////////////////////////////////////////////
		}

		/// <summary>
		/// The payload travels as the sender. Handlers run on the thread that raised the event,
		/// which is normally readThread.
		/// </summary>
		private void OnMagStripeRead(object data)
		{
			// Copied to a local so that an unsubscribe between the check and the call cannot leave
			// a null delegate.
			EventHandler read = MagStripeRead;
			if (read != null)
			{
				read(data, new EventArgs());
			}
		}

		/// <summary>
		/// Sends the query to the Printer and collects the response until the expected response is returned or the Max Timeout Period has passed.
		/// </summary>
		private string QueryPrinter(string query, string expectedResponse, int maxTimeout)
		{
			string response = string.Empty;

			if (printer != null)
			{
				byte[] buffer = ASCIIEncoding.ASCII.GetBytes(query);

				printer.Send(buffer);

				int timeoutPeriod = Environment.TickCount;
				byte[] readBuf = new byte[2048];

				while (!response.Contains(expectedResponse) && Environment.TickCount < (timeoutPeriod + maxTimeout))
				{
					readBuf = new byte[2048];
					int numberOfBytesReceived = printer.Receive(ref readBuf);
					if (numberOfBytesReceived > 0)
					{
						response += ASCIIEncoding.ASCII.GetString(readBuf, 0, numberOfBytesReceived);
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
		/// Takes the text from the first "PartNumber" up to the next one and strips the name and
		/// the bracket characters. The constructor then reads index 13 of the result.
		/// </summary>
		private string ParsePartNumber(string xml)
		{
			string partNum = string.Empty;

			//start parsing the XML looking for the word "PartNumber". When found parse out the number.
			if (!string.IsNullOrEmpty(xml) && xml.IndexOf(partNumber) >= 0)
			{
				int strIndex = xml.IndexOf(partNumber);
				if (xml.Length > strIndex + 1)
				{
					int strEndIndex = xml.IndexOf(partNumber, strIndex + 1);

					StringBuilder builder = new StringBuilder(xml.Substring(strIndex, strEndIndex - strIndex));

					builder = builder.Replace(partNumber, string.Empty);
					builder = builder.Replace("<", string.Empty);
					builder = builder.Replace("/>", string.Empty);
					builder = builder.Replace(">", string.Empty);

					partNum = builder.ToString();
				}
			}

			return partNum;
		}

        #region IMagStripeReader Members

        /// <summary>
        /// Only one read is outstanding at a time: a previous read thread is aborted first. Returns
        /// after 100 ms; the result arrives later through MagStripeRead.
        /// </summary>
        public void ReadCard()
        {
			if (readThread != null)
			{
				readThread.Abort();
				readThread = null;
			}

            readThread = new Thread(ReadThreadMethod);
            readThread.IsBackground = true;
            readThread.Name = "MagStripeComponent.PrinterMagStripeReader.ReadThreadMethod";
            readThread.Start();
			Thread.Sleep(100);
        }

        /// <summary>
        /// PB50 and PB51 count only in PrintPad. PM43 and PM43e count in any language. Every other
        /// printer depends on the HCD part number check, or on the flag of a FakePrinter.
        /// </summary>
        public bool Available
        {
            get
            {
				//Is the printer an Xim E Printer?
                if (printer.Language == PrinterLanguage.PrintPad)
                {
					//XSimE, Barcode Printer will be the only way to get here
                    //Are we a PB50, PB51
                    if (printer.Model == PrinterModel.PB50 ||
                        printer.Model == PrinterModel.PB51)
                    {
                        return true; //All PrintBrokers are supported.
                    }
                }
                //Check for PM43 or PM43e
                if (printer.Model == PrinterModel.PM43 ||
                    printer.Model == PrinterModel.PM43e)
                {
                    return true;
                }

                return this.HCD_indicates_MSR;
            }
        }

        public event EventHandler MagStripeRead;

        /// <summary>
        /// The resource key depends only on the model, not on the language.
        /// </summary>
        public string Instructions
        {
            get
            {
                if (printer.Model == PrinterModel.PB50 ||
                    printer.Model == PrinterModel.PB51)
                {
					return ResourceHelper.GetResourceString("XSimPrinterReader_Instructions");
                }
				else
				{
					return ResourceHelper.GetResourceString("OtherPrinterReader_Instructions");
				}
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (printer != null)
            {
                ((IDisposable)printer).Dispose();
                printer = null;
            }

			if (readThread != null)
			{
				readThread.Abort();
				readThread = null;
			}
        }

        #endregion
    }
}
