/*
 * Splits a raw license stripe into named fields by walking each track with a moving cursor. The
 * constructor tries tracks 1, 2 and 3 independently; a track whose marker is missing leaves its
 * fields at their initial empty or null values. Each track method reads fields in a fixed order
 * through ParseField, which advances the shared startIndex, so reordering or resizing one call
 * shifts every field after it. Dates go through TryParseDate and become null on any parse failure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MagStripeComponent
{
	/// <summary>
	/// Data structure representing information scanned from a driver's license.
	/// </summary>
    public class DriversLicenseData : IHasFields
    {
        /// <summary>
        /// Stays 0 when there is no track 3 marker and becomes -1 when the three height characters
        /// are not a number.
        /// </summary>
        private int heighInInches;

        /// <summary>
        /// A license counts as read when track 2 gave an ID and track 1 gave a name.
        /// </summary>
        public bool Valid
        {
            get { return !string.IsNullOrEmpty(IdNumber) && !string.IsNullOrEmpty(Name); }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string City
        {
            get { return city; }
            set { city = value; }
        }

        public string State
        {
            get { return state; }
            set { state = value; }
        }

        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        public string IdNumber
        {
            get { return idNumber; }
            set { idNumber = value; }
        }

        public DateTime? ExpirationDate
        {
            get { return expirationDate; }
            set { expirationDate = value; }
        }

        public DateTime? BirthDate
        {
            get { return birthDate; }
            set { birthDate = value; }
        }

        public string PostalCode
        {
            get { return postalCode; }
            set { postalCode = value; }
        }

        public string Class
        {
            get { return @class; }
            set { @class = value; }
        }

        public string Endorsements
        {
            get { return endorsements; }
            set { endorsements = value; }
        }

        public string Restrictions
        {
            get { return restrictions; }
            set { restrictions = value; }
        }

        public char? Gender
        {
            get { return gender; }
            set { gender = value; }
        }

        public int HeighInInches
        {
            get { return heighInInches; }
            set { heighInInches = value; }
        }

        public string HairColor
        {
            get { return hairColor; }
            set { hairColor = value; }
        }

        public string EyeColor
        {
            get { return eyeColor; }
            set { eyeColor = value; }
        }

        private string name = string.Empty;
        private string city = string.Empty;
        private string state = string.Empty;
        private string address = string.Empty;
        private string idNumber = string.Empty;
        private DateTime? expirationDate = null;
        private DateTime? birthDate = null;
        private string postalCode = string.Empty;
        private string @class = string.Empty;
        private string endorsements = string.Empty;
        private string restrictions = string.Empty;
        private char? gender = null;
        private string hairColor = string.Empty;
        private string eyeColor = string.Empty;

        /// <summary>
        /// Leaves every field at its initializer so callers can fill the properties directly.
        /// </summary>
        public DriversLicenseData()
        {
        }

        public DriversLicenseData(string unformattedData)
        {
            this.ParseTrack1(unformattedData);
            this.ParseTrack2(unformattedData);
            this.ParseTrack3(unformattedData);
        }

        /// <summary>
        /// Example after the marker: "CASPRINGFIELD^DOE$JOHN^" gives state "CA" (the two-character
        /// limit stops without consuming anything), city "SPRINGFIELD" (the '^' ends the field and
        /// is consumed), then name "DOE JOHN" because '$' becomes a space.
        /// </summary>
        private void ParseTrack1(string data)
        {
            int startIndex = 0;
            if (!string.IsNullOrEmpty(data))
            {
                if (data.IndexOf(TranslationConstants.track1Identifier) >= 0)
                {
                    startIndex = data.IndexOf(TranslationConstants.track1Identifier) + TranslationConstants.track1Identifier.Length;

                    state = ParseField(data, ref startIndex, 2);
                    city = ParseField(data, ref startIndex, 13);
                    name = ParseField(data, ref startIndex, 35);
                    address = ParseField(data, ref startIndex, 29);
                }
            }
        }

        private void ParseTrack2(string data)
        {
            int startIndex = 0;
            if (!string.IsNullOrEmpty(data))
            {
                if (data.IndexOf(TranslationConstants.track2Identifier) >= 0)
                {
                    startIndex = data.IndexOf(TranslationConstants.track2Identifier) + TranslationConstants.track2Identifier.Length;
                    //Skip beginning sentinel;
                    startIndex += 1;
                    //Skip Issuer identifier
                    startIndex += 5;

                    // The ID is split around the dates: up to 14 characters here, then up to 5
                    // more after the birth date, appended to the first part. A short first part
                    // ends at the '=' separator, which is consumed, so the cursor lands on the
                    // YYMM expiry.
                    idNumber = ParseField(data, ref startIndex, 14);
                    expirationDate = TryParseDate(ParseField(data, ref startIndex, 4), "yyMM");
                    birthDate = TryParseDate(ParseField(data, ref startIndex, 8), "yyyyMMdd");
                    idNumber += ParseField(data, ref startIndex, 5);
                }
            }
        }

        private void ParseTrack3(string data)
        {
            int startIndex = 0;
            if (!string.IsNullOrEmpty(data))
            {
                if (data.IndexOf(TranslationConstants.track3Identifier) >= 0)
                {
                    startIndex = data.IndexOf(TranslationConstants.track3Identifier) + TranslationConstants.track3Identifier.Length;
                    //Skip beginning sentinel;
                    startIndex += 1;
                    //Skip Leading format code
                    startIndex += 1;

                    // Track 3 fields are fixed-width with limits 11, 2, 10, 4 and 1; any separator
                    // character ends a field early.
                    postalCode = ParseField(data, ref startIndex, 11);
                    @class = ParseField(data, ref startIndex, 2);
                    restrictions = ParseField(data, ref startIndex, 10);
                    endorsements = ParseField(data, ref startIndex, 4);
                    string genderField = ParseField(data, ref startIndex, 1);
                    // An empty gender field leaves Gender null instead of storing a default
                    // character.
                    gender = genderField.Length > 0 ? genderField[0] : (char?)null;
					try
					{
						this.heighInInches = int.Parse(ParseField(data, ref startIndex, 3));
					}
					catch
					{
						heighInInches = -1;
					}
                    //Skip to next
                    startIndex += 3;
                    // Three characters after the height are skipped before hair and eye colour,
                    // each read as up to three characters.
                    hairColor = ParseField(data, ref startIndex, 3);
                    eyeColor = ParseField(data, ref startIndex, 3);
                }
            }
        }

        /// <summary>
        /// Copies up to maxLength characters from startIndex, keeping ASCII digits, letters and
        /// spaces and turning '$' into a space. Any other character ends the field and is counted
        /// as consumed, so the cursor moves past it. When startIndex is already at or past the end,
        /// nothing is read, the cursor is unchanged and an empty string is returned.
        /// </summary>
        private static string ParseField(string str, ref int startIndex, int maxLength)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                if (startIndex < str.Length)
                {
                    if (maxLength > 0)
                    {
                        int c;
                        int i = 0;
                        for (i = 0; i < maxLength && i + startIndex < str.Length; ++i)
                        {
                            c = str[startIndex + i];
                            // Codes 48-57, 65-90 and 97-122 are '0'-'9', 'A'-'Z' and 'a'-'z'; 32
                            // is a space.
                            if (c > 47 && c < 58 || c > 64 && c < 91 || c > 96 && c < 123 || c == 32)
                            {
                                result += (char)c;
                            }
                            else if (c == '$')
                            {
                                result += ' ';
                            }
                            else
                            {
                                //Field Separator (^)
                                ++i;
                                break;
                            }
                        }
                        startIndex = startIndex + i;
                    }
                }
            }

            return result.Trim();
        }

        /// <summary>
        /// ParseExact needs the whole input to match the format, so an empty or partly read field
        /// gives null rather than an exception.
        /// </summary>
        private static DateTime? TryParseDate(string data, string format)
        {
            try
            {
                return DateTime.ParseExact(data, format, CultureInfo.InvariantCulture);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Adds one entry per public property, including Valid, keyed by property name.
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
