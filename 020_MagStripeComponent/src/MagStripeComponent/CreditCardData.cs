using System;
using System.Collections.Generic;
using System.Reflection;

namespace MagStripeComponent
{
    /// <summary>
    /// Track 1 is used when "/1/" is present, and track 2 otherwise. As a struct, a default
    /// instance has null strings and Valid false, and assignment copies all fields.
    /// </summary>
    public struct CreditCardData : IHasFields
    {
        private string accountNumber;

        /// <summary>
        /// Account number on credit card.
        /// </summary>
        public string AccountNumber { get { return accountNumber; } set { accountNumber = value; } }

        private string name;

        /// <summary>
        /// Name on card.
        /// </summary>
        public string Name { get { return name; } set { name = value; } }

        private DateTime? expirationDate;

        /// <summary>
        /// Expiration date on card.
        /// </summary>
        public DateTime? ExpirationDate { get { return expirationDate; } set { expirationDate = value; } }

        private string issuer;

        /// <summary>
        /// Name of credit card issuer.
        /// </summary>
        public string Issuer { get { return issuer; } set { issuer = value; } }

        /// <summary>
        /// Simple check if the minimum required fields are not empty.
        /// </summary>
        public bool Valid { get { return !string.IsNullOrEmpty(this.AccountNumber); } }

        /// <summary>
        /// Constructor which accepts formatted swipe data as input and automatically pairses it.
        /// </summary>
        /// <param name="unformatedData">Already formatted data.</param>
        public CreditCardData(string unformatedData)
        {
            // The parse helpers return a string in every path, so Trim needs no null check.
            this.accountNumber = ParseAccountNumber(unformatedData).Trim();
            this.name = ParseName(unformatedData).Trim();
            this.expirationDate = ParseExpirationDate(unformatedData);
            // The issuer is derived from the trimmed account number, so it must be set after
            // accountNumber.
            this.issuer = ParseIssuer(this.AccountNumber);
        }

        /// <summary>
        /// Parses account number out of the formatted data.
        /// </summary>
        /// <param name="response">Formatted data</param>
        private static string ParseAccountNumber(string response)
        {
            string temp = string.Empty;

            if (!string.IsNullOrEmpty(response))
            {
                //ISO Format track 1 with second character of B (account number follows)
                if (response.IndexOf("/1/") >= 0)
                {
                    // Needs 'B' right after the marker. The number is taken between the first 'B'
                    // and the first '^' in the string. For example,
                    // "/1/B4111111111111111^DOE/J^2712" gives "4111111111111111".
                    if (response.Length > response.IndexOf("/1/") + "/1/".Length && response[response.IndexOf("/1/") + "/1/".Length] == 'B' && response.IndexOf('^') > response.IndexOf('B'))
                    {
                        temp = response.Substring(response.IndexOf('B') + 1, response.IndexOf('^') - response.IndexOf('B') - 1);
                    }
                }
                //ISO format of track 2 with account number following /2/ and ending in a = sign
                else if (response.IndexOf("/2/") >= 0)
                {
                    if (response.IndexOf('=') > 0)
                    {
                        // Takes the text from the end of "/2/" up to the first '='. For example,
                        // "/2/4111111111111111=2712" gives "4111111111111111".
                        temp = response.Substring(response.IndexOf("/2/") + "/2/".Length, response.IndexOf('=') - (response.IndexOf("/2/") + "/2/".Length));
                    }
                }
            }
            return temp;
        }

        /// <summary>
        /// Parses name out of the formatted swipe data.
        /// </summary>
        /// <param name="response">Formatted swipe data.</param>
        private static string ParseName(string response)
        {
            string temp = string.Empty;

            //ISO Format with track1
            if (!string.IsNullOrEmpty(response))
            {
                if (response.IndexOf("/1/") >= 0)
                {
                    // The name is the text between the first and second '^'. With no second '^'
                    // the name stays empty.
                    if (response.IndexOf('^', response.IndexOf('^') + 1) > 0)
                    {
                        temp = response.Substring(response.IndexOf('^') + 1, response.IndexOf('^', response.IndexOf('^') + 1) - response.IndexOf('^') - 1);
                    }
                }
            }
            return temp;
        }

        /// <summary>
        /// Parses expiration date out the formatted swipe data.
        /// </summary>
        /// <param name="response">Formatted swipe data.</param>
        private static DateTime? ParseExpirationDate(string response)
        {
            string yearString = string.Empty;
            string monthString = string.Empty;

            //ISO Format track1 will have expiration date after second carrot
            if (!string.IsNullOrEmpty(response))
            {
                if (response.IndexOf("/1/") >= 0)
                {
                    if (response.IndexOf('^', response.IndexOf('^') + 1) > response.IndexOf('^'))
                    {
                        // Needs four characters after the second '^': two for the year, then two
                        // for the month.
                        if (response.Length >= response.IndexOf('^', response.IndexOf('^') + 1) + 5)
                        {
                            yearString = response.Substring(response.IndexOf('^', response.IndexOf('^') + 1) + 1, 2);
                            monthString = response.Substring(response.IndexOf('^', response.IndexOf('^') + 1) + 3, 2);
                        }
                    }
                }
                //ISO Format track2 where expiration date follows the = sign
                else if (response.IndexOf("/2/") >= 0)
                {
                    if (response.IndexOf('=') > 0)
                    {
                        // Track 2 has the same YYMM layout, right after the first '='.
                        if (response.Length >= response.IndexOf('=') + 5)
                        {
                            yearString = response.Substring(response.IndexOf('=') + 1, 2);
                            monthString = response.Substring(response.IndexOf('=') + 3, 2);
                        }
                    }
                }
            }

            int year;
            int month;
            if (!string.IsNullOrEmpty(yearString) && !string.IsNullOrEmpty(monthString) && int.TryParse("20" + yearString, out year) && int.TryParse(monthString, out month) && month >= 1 && month <= 12)
            {
                // "2712" gives 1 Dec 2027. The century is always 20 and the day is always 1.
                return new DateTime(year, month, 1);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Determines the issuer from the account number.
        /// </summary>
        private static string ParseIssuer(string AccountNumber)
        {
            // Matches on prefix and length together. For example, "371449635398431" has 15 digits
            // and starts with 37, so it gives "American Express". No match leaves "".
            string temp = string.Empty;

            if (!string.IsNullOrEmpty(AccountNumber))
            {
                //Look for a visa
                if (AccountNumber.StartsWith("4") && (AccountNumber.Length == 13 || AccountNumber.Length == 16))
                {
                    temp = "Visa";
                }
                //look for a discover
                else if (AccountNumber.StartsWith("6011") && AccountNumber.Length == 16)
                {
                    temp = "Discover";
                }
                else
                {
                    //look for a diner's club
                    try
                    {
                        // A number shorter than three characters or with a non-digit prefix throws
                        // here. The empty catch then leaves the issuer "".
                        int DCStart = int.Parse(AccountNumber.Substring(0, 2));
                        int DCStart2 = int.Parse(AccountNumber.Substring(0, 3));

                        if (((DCStart2 >= 300 && DCStart2 <= 305) || (DCStart >= 36 && DCStart <= 38)) && AccountNumber.Length == 14)
                        {
                            temp = "Diner's Club";
                        }
                        //look for an Amex
                        else if (DCStart >= 34 && DCStart <= 37 && AccountNumber.Length == 15)
                        {
                            temp = "American Express";
                        }
                        //look for a mastercard
                        else if (DCStart >= 51 && DCStart <= 55 && AccountNumber.Length == 16)
                        {
                            temp = "MasterCard";
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return temp;
        }

        /// <summary>
        /// Gets all the fields that have been parsed and places them into a dictionary.
        /// </summary>
        public Dictionary<string, object> GetFields()
        {
            // Keys are the public property names, including Valid. Reflection reads a boxed copy
            // of this struct.
            Dictionary<string, object> dict = new Dictionary<string, object>();

            //Get all the public info from the data
            PropertyInfo[] Properties = this.GetType().GetProperties();
            for (int PropertyIndex = 0; PropertyIndex < Properties.Length; PropertyIndex++)
            {
                dict.Add(Properties[PropertyIndex].Name, Properties[PropertyIndex].GetValue(this, null));
            }
            return dict;
        }
    }
}
