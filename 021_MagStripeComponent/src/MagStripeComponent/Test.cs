/*
 * Performs one manual read through a newly created printer and shows the result in a message box.
 * It wakes the printer with an empty query, plays a sound and waits 750 ms, then sends a read
 * request specific to the printer language. The reply is classified by marker checks like the
 * reader's and, for the second language, tagged with track identifiers written as literals, before
 * being parsed into a card or license object.
 */
using System;
using Intermec.Components.Printing;
using Intermec.Components.UI;
using System.Windows.Forms;
using System.Threading;

namespace MagStripeComponent
{
    public class Test
    {
        public static void Printer()
        {
            Printer p = new Printer();
            string returnedData = string.Empty;
            DataFormat format = DataFormat.Unknown;
            p.QueryPrinter(string.Empty);
            AppSounds.Default.Play();
            Thread.Sleep(750);
            if (p.Language == PrinterLanguage.Easy80)
            {
                // Classification is by markers only: '%', ';' and '+' together mean a license,
                // otherwise "%/1/B" means a card.
                returnedData = p.QueryPrinter("\x1BM606" + '\r');
                AppSounds.Default.Play();
                if (returnedData.IndexOf('%') >= 0 && returnedData.IndexOf(';') >= 0 && returnedData.IndexOf('+') >= 0)
                {
                    format = DataFormat.DriversLicense;
                }
                else if (returnedData.IndexOf("%/1/" + (char)TranslationConstants.formatBIdentifer) >= 0)
                {
                    format = DataFormat.CreditCard;
                }
            }
            else if (p.Language == PrinterLanguage.IPL)
            {
                // Mirrors PrinterMagStripeReader.ParseResponse with literal track tags, but the
                // license test here needs only a '+' with '%' either absent or first.
                returnedData = p.QueryPrinter("\x1B" + '\r');
                AppSounds.Default.Play();
                if (returnedData.IndexOf('%') >= 0)
                {
                    returnedData = returnedData.Insert(returnedData.IndexOf('%') + 1, "/3/");
                }
                if (returnedData.IndexOf(';') >= 0)
                {
                    returnedData = returnedData.Insert(returnedData.IndexOf(';') + 1, "/2/");
                }
                if (returnedData.IndexOf("+" + (char)TranslationConstants.formatBIdentifer) >= 0 && returnedData.IndexOf('%') == -1)
                {
                    returnedData = returnedData.Insert(returnedData.IndexOf("+" + (char)TranslationConstants.formatBIdentifer) + 1, "/1/");
                    format = DataFormat.CreditCard;
                }
                else if(returnedData.IndexOf("+") >= 0 && returnedData.IndexOf('%') <= 0)
                {
                    returnedData = returnedData.Insert(returnedData.IndexOf("+") + 1, "/1/");
                    format = DataFormat.DriversLicense;
                }
            }
            p = null;

            switch (format)
            {
                case DataFormat.CreditCard:
                    CreditCardData cc = new CreditCardData(returnedData);
                    // Card details are shown only when an account number was read; otherwise the
                    // raw reply is shown.
                    if (cc.Valid)
                    {
                        if (!string.IsNullOrEmpty(cc.Name))
                            MessageBox.Show(string.Format("Card Holder:{0}\r\nAccount #{1}\r\nExpires {2}",
                                cc.Name, cc.AccountNumber, ((DateTime)cc.ExpirationDate).ToString("MM/yyyy")));
                        else
                            MessageBox.Show(string.Format("Account #{0}\r\nExpires {1}",
                                cc.AccountNumber, ((DateTime)cc.ExpirationDate).ToString("MM/yyyy")));
                    }
                    else
                    {
                        MessageBox.Show(returnedData);
                    }
                    break;
                case DataFormat.DriversLicense:
                    DriversLicenseData dl = new DriversLicenseData(returnedData);
                    // An invalid license shows no message.
                    if (dl.Valid)
                    {
                        MessageBox.Show(string.Format("{0}\r\n{1}\r\n{2}, {3} {4}",
                            dl.Name, dl.Address, dl.City, dl.State, dl.PostalCode));
                    }
                    break;
                default:
                    // For unrecognised data only the reply length is shown, not its content.
                    MessageBox.Show("Unknown data format. Read " + returnedData.Length + " characters");
                    break;
            }
        }
    }
}
