/*
 * Turns one raw magnetic-stripe string into card fields. The constructor runs four static parsers
 * in order: account number, holder name and expiry each scan the raw text for the track markers in
 * TranslationConstants, while the issuer is derived from the already trimmed account number. When
 * a track 1 marker is present, track 2 is never consulted for the account number or expiry. Fields
 * that cannot be found stay empty or null, and GetFields exposes every public property by
 * reflection for generic display.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace MagStripeComponent
{
	/// <summary>
	/// Data structure representing information scanned from a credit card.
	/// </summary>
    public struct CreditCardData : IHasFields
    {
        private string accountNumber;
        /// <summary>
        /// The account number of the card
        /// </summary>
        public string AccountNumber
        {
            get { return this.accountNumber; }
            set { this.accountNumber = value; }
        }

        private string name;
        /// <summary>
        /// The name of the card holder
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private System.Nullable<System.DateTime> expirationDate;
        /// <summary>
        /// The expiration date of the card (if available).
        /// </summary>
        public System.Nullable<System.DateTime> ExpirationDate
        {
            get { return this.expirationDate; }
            set { this.expirationDate = value; }
        }

        private string issuer;
        /// <summary>
        /// The issuer of the card.
        /// </summary>
        public string Issuer
        {
            get { return this.issuer; }
            set { this.issuer = value; }
        }

        /// <summary>
        /// A card counts as read when the account number was found, even if name, expiry and issuer
        /// are empty or null.
        /// </summary>
        public bool Valid
        {
            get { return !string.IsNullOrEmpty(AccountNumber); }
        }

        /// <summary>
        /// As a struct, every backing field must be assigned here before the constructor ends. Each
        /// parser starts from string.Empty, so Trim never sees null, and the issuer check sees the
        /// trimmed account number, so stray spaces cannot break its length tests.
        /// </summary>
        public CreditCardData(string unformatedData)
        {
            accountNumber = ParseAccountNumber(unformatedData).Trim();
            name = ParseName(unformatedData).Trim();
            expirationDate = ParseExpirationDate(unformatedData);
            issuer = ParseIssuer(accountNumber);
        }

        /// <summary>
        /// Track 1 route: the marker must be immediately followed by 'B', then the text between the
        /// first 'B' and the first '^' is taken, e.g. "/1/B1234^DOE^2512" gives "1234". Track 2
        /// route, used only without a track 1 marker: the text from just after the marker up to the
        /// first '=', e.g. "/2/1234=2512" gives "1234". Any other shape returns an empty string.
        /// </summary>
        private static string ParseAccountNumber(string response)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(response))
            {
                if (response.IndexOf(TranslationConstants.track1Identifier) >= 0)
                {
                    // The length test comes first so reading the character after the marker cannot
                    // run past the end of a string that ends with the marker.
                    if (response.Length > response.IndexOf(TranslationConstants.track1Identifier) + TranslationConstants.track1Identifier.Length && response[response.IndexOf(TranslationConstants.track1Identifier) + TranslationConstants.track1Identifier.Length] == TranslationConstants.formatBIdentifer)
                    {
                        // The separator must come after the format letter, otherwise Substring
                        // would get a negative length.
                        if (response.IndexOf(TranslationConstants.fieldSeparator) > response.IndexOf(TranslationConstants.formatBIdentifer))
                        {
                            result = response.Substring(response.IndexOf(TranslationConstants.formatBIdentifer) + 1, response.IndexOf(TranslationConstants.fieldSeparator) - response.IndexOf(TranslationConstants.formatBIdentifer) - 1);
                        }
                    }
                }
                else if (response.IndexOf(TranslationConstants.track2Identifier) >= 0)
                {
                    if (response.IndexOf(TranslationConstants.track2_FieldSeparator) > 0)
                    {
                        result = response.Substring(response.IndexOf(TranslationConstants.track2Identifier) + TranslationConstants.track2Identifier.Length,
                            response.IndexOf(TranslationConstants.track2_FieldSeparator) - (response.IndexOf(TranslationConstants.track2Identifier) + TranslationConstants.track2Identifier.Length));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Holder name is the text between the first and second '^', e.g. "^DOE/JOHN^" gives
        /// "DOE/JOHN"; only the track 1 route reads it, so track 2 data yields an empty name.
        /// </summary>
        private static string ParseName(string response)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(response))
            {
                if (response.IndexOf(TranslationConstants.track1Identifier) >= 0)
                {
                    if (response.IndexOf(TranslationConstants.fieldSeparator, response.IndexOf(TranslationConstants.fieldSeparator) + 1) > 0)
                    {
                        result = response.Substring(response.IndexOf(TranslationConstants.fieldSeparator) + 1,
                            response.IndexOf(TranslationConstants.fieldSeparator, response.IndexOf(TranslationConstants.fieldSeparator) + 1)
                            - response.IndexOf(TranslationConstants.fieldSeparator) - 1);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads four characters right after the second '^' (track 1) or the first '=' (track 2) as
        /// YYMM. Example: "^2512" gives year "25" and month "12", parsed as 2025 and 12, producing
        /// 1 December 2025.
        /// </summary>
        private static System.Nullable<System.DateTime> ParseExpirationDate(string response)
        {
            string yearString = string.Empty;
            string monthString = string.Empty;
            if (!string.IsNullOrEmpty(response))
            {
                if (response.IndexOf(TranslationConstants.track1Identifier) >= 0)
                {
                    if (response.IndexOf(TranslationConstants.fieldSeparator, response.IndexOf(TranslationConstants.fieldSeparator) + 1) > response.IndexOf(TranslationConstants.fieldSeparator) && response.Length >= response.IndexOf(TranslationConstants.fieldSeparator, response.IndexOf(TranslationConstants.fieldSeparator) + 1) + 5)
                    {
                        yearString = response.Substring(response.IndexOf(TranslationConstants.fieldSeparator, response.IndexOf(TranslationConstants.fieldSeparator) + 1) + 1, 2);
                        monthString = response.Substring(response.IndexOf(TranslationConstants.fieldSeparator, response.IndexOf(TranslationConstants.fieldSeparator) + 1) + 3, 2);
                    }
                }
                else if (response.IndexOf(TranslationConstants.track2Identifier) >= 0)
                {
                    if (response.IndexOf(TranslationConstants.track2_FieldSeparator) > 0 && response.Length >= response.IndexOf(TranslationConstants.track2_FieldSeparator) + 5)
                    {
                        yearString = response.Substring(response.IndexOf(TranslationConstants.track2_FieldSeparator) + 1, 2);
                        monthString = response.Substring(response.IndexOf(TranslationConstants.track2_FieldSeparator) + 3, 2);
                    }
                }

                int year;
                int month;
                // NumberStyles.None rejects signs, spaces and other non-digit text, and the range
                // test rejects months such as 00 or 13, so a bad stripe gives null instead of an
                // exception. The "20" prefix places every year in 2000 to 2099.
                if (!string.IsNullOrEmpty(yearString) && !string.IsNullOrEmpty(monthString)
                    && int.TryParse("20" + yearString, NumberStyles.None, CultureInfo.InvariantCulture, out year)
                    && int.TryParse(monthString, NumberStyles.None, CultureInfo.InvariantCulture, out month)
                    && month >= 1 && month <= 12)
                {
                    return new DateTime(year, month, 1);
                }
            }

            return null;
        }

        /// <summary>
        /// Order matters: the '4' and '6011' prefix checks run before the numeric range checks, and
        /// each label also needs a specific length, so a matching prefix with the wrong length
        /// falls through to empty. Example: a 15-digit number starting with 37 fails the 14-length
        /// test and matches the 34 to 37 branch.
        /// </summary>
        private static string ParseIssuer(string AccountNumber)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(AccountNumber))
            {
                if (AccountNumber.StartsWith("4") && (AccountNumber.Length == 13 || AccountNumber.Length == 16))
                {
                    result = "Visa";
                }
                else if (AccountNumber.StartsWith("6011") && AccountNumber.Length == 16)
                {
                    result = "Discover";
                }
                else
                {
                    // int.Parse throws on non-digits and Substring(0, 3) throws on numbers shorter
                    // than three characters; the empty catch turns both into an empty issuer.
                    try
                    {
                        int intStart = int.Parse(AccountNumber.Substring(0, 2));
                        int first3 = int.Parse(AccountNumber.Substring(0, 3));
                        if ((first3 >= 300 && first3 <= 305 || intStart >= 36 && intStart <= 38) && AccountNumber.Length == 14)
                        {
                            result = "Diner's Club";
                        }
                        else if (intStart >= 34 && intStart <= 37 && AccountNumber.Length == 15)
                        {
                            result = "American Express";
                        }
                        else if (intStart >= 51 && intStart <= 55 && AccountNumber.Length == 16)
                        {
                            result = "MasterCard";
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds one entry per public property keyed by its name, so Valid appears alongside the
        /// card fields; being a struct, the reflection call reads a boxed copy of the current
        /// values.
        /// </summary>
        public Dictionary<string, Object> GetFields()
        {
            Dictionary<string, Object> result = new Dictionary<string, object>();
            System.Reflection.PropertyInfo[] infos = this.GetType().GetProperties();
            for (int i = 0; i < infos.Length; i++)
            {
                result.Add(infos[i].Name, infos[i].GetValue(this, null));
            }
            return result;
        }
    }
}
