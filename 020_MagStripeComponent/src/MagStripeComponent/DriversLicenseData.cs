using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace MagStripeComponent
{
    /// <summary>
    /// Reads the "/1/", "/2/" and "/3/" sections of a formatted swipe as fixed-width fields. A
    /// missing section leaves its fields at their defaults: empty strings, null dates, null gender
    /// and zero height.
    /// </summary>
    public class DriversLicenseData : IHasFields
    {
        private string name = string.Empty;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string city = string.Empty;

        public string City
        {
            get { return city; }
            set { city = value; }
        }
        private string state = string.Empty;

        public string State
        {
            get { return state; }
            set { state = value; }
        }
        private string address = string.Empty;

        public string Address
        {
            get { return address; }
            set { address = value; }
        }
        private string idNumber = string.Empty;

        public string IdNumber
        {
            get { return idNumber; }
            set { idNumber = value; }
        }
        private DateTime? expirationDate = null;

        public DateTime? ExpirationDate
        {
            get { return expirationDate; }
            set { expirationDate = value; }
        }
        private DateTime? birthDate = null;

        public DateTime? BirthDate
        {
            get { return birthDate; }
            set { birthDate = value; }
        }
        private string postalCode = string.Empty;

        public string PostalCode
        {
            get { return postalCode; }
            set { postalCode = value; }
        }
        private string _class = string.Empty;

        public string Class
        {
            get { return _class; }
            set { _class = value; }
        }
        private string endorsements = string.Empty;

        public string Endorsements
        {
            get { return endorsements; }
            set { endorsements = value; }
        }
        private string restrictions = string.Empty;

        public string Restrictions
        {
            get { return restrictions; }
            set { restrictions = value; }
        }
        private char? gender = null;

        public char? Gender
        {
            get { return gender; }
            set { gender = value; }
        }
        private int heighInInches = 0;

        public int HeighInInches
        {
            get { return heighInInches; }
            set { heighInInches = value; }
        }
        private string hairColor = string.Empty;

        public string HairColor
        {
            get { return hairColor; }
            set { hairColor = value; }
        }
        private string eyeColor = string.Empty;

        public string EyeColor
        {
            get { return eyeColor; }
            set { eyeColor = value; }
        }
        /// <summary>
        /// Simple check if minimum required fields are not empty.
        /// </summary>
        public bool Valid { get { return !string.IsNullOrEmpty(IdNumber) && !string.IsNullOrEmpty(Name); } }

        public DriversLicenseData()
        {

        }

        /// <summary>
        /// Constructor which accepts formatted swipe data. Will automatically parse data.
        /// </summary>
        /// <param name="unformattedData">Formatted swipe data.</param>
        public DriversLicenseData(string unformattedData)
        {
            // Each track is found by its own marker, so the order of these calls does not matter.
            // A swipe carrying only some tracks still fills the fields it has.
            this.ParseTrack1(unformattedData);
            this.ParseTrack2(unformattedData);
            this.ParseTrack3(unformattedData);
        }

        /// <summary>
        /// One cursor is shared by all the fields, so a field that ends early at a delimiter moves
        /// where every later field starts.
        /// </summary>
        private void ParseTrack1(string data)
        {
            int current = 0;

            if (!string.IsNullOrEmpty(data) && data.IndexOf("/1/") >= 0)
            {
                current = data.IndexOf("/1/") + "/1/".Length;

                this.state = ParseField(data, ref current, 2);
                this.city = ParseField(data, ref current, 13);
                this.name = ParseField(data, ref current, 35); //35
                this.address = ParseField(data, ref current, 29); //29
            }
        }

        private void ParseTrack2(string data)
        {
            int current = 0;

            if (!string.IsNullOrEmpty(data) && data.IndexOf("/2/") >= 0)
            {
                // The ID starts six characters past the end of the marker.
                current = data.IndexOf("/2/") + "/2/".Length;
                current++; //for sentinel character
                current += 5; //items code

                // The ID takes at most 14 characters here. The up to 5 characters read after the
                // two dates are appended later.
                this.idNumber = ParseField(data, ref current, 14);
                // ParseExact uses the invariant culture so the device locale has no effect. For
                // example, "2712" gives 1 Dec 2027 and "19850304" gives 4 Mar 1985. Text that does
                // not parse gives null.
                this.expirationDate = TryParseDate(ParseField(data, ref current, 4), "yyMM");
                this.birthDate = TryParseDate(ParseField(data, ref current, 8), "yyyyMMdd");

                //did we actually get the whole ID number?  Sometimes is it broken up by a null character.
                this.idNumber += ParseField(data, ref current, 5);
            }
        }

        private void ParseTrack3(string data)
        {
            int current = 0;

            if (!string.IsNullOrEmpty(data) && data.IndexOf("/3/") >= 0)
            {
                current = data.IndexOf("/3/") + "/3/".Length;
                // Two characters after the marker come before the postal code.
                current += 2;
                this.postalCode = ParseField(data, ref current, 11);
                this._class = ParseField(data, ref current, 2);
                this.restrictions = ParseField(data, ref current, 10);
                this.endorsements = ParseField(data, ref current, 4);
                string genderField = ParseField(data, ref current, 1);
                // An empty gender field leaves Gender null instead of some default character.
                this.gender = genderField.Length > 0 ? genderField[0] : (char?)null;
                // Empty or non-numeric height text makes int.Parse throw. -1 marks that case,
                // while 0 means track 3 was absent.
                try
                {
                    this.heighInInches = int.Parse(ParseField(data, ref current, 3));
                }
                catch
                {
                    this.heighInInches = -1;
                }
                // The cursor always advances 3 here, whatever those characters are.
                current += 3; //unknown values

                this.hairColor = ParseField(data, ref current, 3);
                this.eyeColor = ParseField(data, ref current, 3);
            }
        }

        /// <summary>
        /// Helper function which parses a single field out of the formatted swipe data.
        /// </summary>
        /// <param name="str">The source formatted swipe data.</param>
        /// <param name="startIndex">At which index is the next value stored.</param>
        /// <param name="maxLength">The expected length of the returned field.</param>
        private static string ParseField(string str, ref int startIndex, int maxLength)
        {
            // Copies digits, letters and spaces, and turns '$' into a space. Any other character
            // ends the field and is consumed as a delimiter. For example, with "AB^CD" at the
            // cursor and maxLength 5 this returns "AB" and moves the cursor 3, so the next field
            // starts at "CD". Returns "" and leaves the cursor unchanged on empty input, a cursor
            // past the end, or maxLength of zero or less.
            string ret = string.Empty;

            if (!string.IsNullOrEmpty(str) && startIndex < str.Length && maxLength > 0)
            {
                int j = 0;
                int c = 0;
                // Reaching the end of the string stops the loop without consuming a delimiter.
                for (j = 0; j < maxLength && j + startIndex < str.Length; j++)
                {
                    c = (int)str[startIndex + j];

                    //0 - 9 = 48-57
                    //A-Z = 65-90
                    //space = 32
                    //a-z = 97-122
                    if ((c >= 48 && c <= 57) || (c >= 65 && c <= 90) || (c >= 97 && c <= 122) || c == 32)
                    {
                        ret += (char)c;
                    }
                    else if (c == (int)'$') //convert $ to space
                    {
                        ret += ' '; //not (char)c or else it would parse the actual ascii character value
                    }
                    else
                    {
                        //unknown character means unknown length.
                        //currently it can chop off valid data thinking the field ended earlier than it actually did.
                        j++; //move one over for next field.
                        break;
                    }
                }
                // j counts the copied characters plus one for a delimiter if one was hit.
                startIndex = startIndex + j; //move to next unknown
            }
            return ret.Trim();
        }

        /// <summary>
        /// Attempts to parse date and returns invalid date if it fails.
        /// </summary>
        /// <param name="data">Data string to parse.</param>
        /// <param name="format">Format of the time to parse. Must follow DateTime parsing rules.</param>
        private static DateTime? TryParseDate(string data, string format)
        {
            // Any exception from ParseExact, including a null string or a format mismatch, becomes
            // null.
            try
            {
                return DateTime.ParseExact(data, format, CultureInfo.InvariantCulture);
            }
            catch
            {
                return null;
            }
        }

        public Dictionary<string, object> GetFields()
        {
            // Keys are the public property names, including Valid. Null dates and gender are
            // stored as null values.
            Dictionary<string, object> dict = new Dictionary<string, object>();

            //Get all the public info from the data
            PropertyInfo[] Properties = GetType().GetProperties();
            for (int PropertyIndex = 0; PropertyIndex < Properties.Length; PropertyIndex++)
            {
                dict.Add(Properties[PropertyIndex].Name, Properties[PropertyIndex].GetValue(this, null));
            }
            return dict;
        }
    }
}
