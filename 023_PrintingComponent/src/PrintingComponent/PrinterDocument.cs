/*
 * Splits a print template file name of the form optional directory, language, width and name, such
 * as "ABC_3_Tag.prn", into parts and rebuilds the full name from them. The constructor does all
 * parsing and throws "Invalid file name" when the pattern does not match. The read-only properties
 * then expose the parts, and FileName joins them again.
 */
using System;
using System.Collections.Generic;

namespace PrintingComponent
{
    public class PrinterDocument
    {
        #region Private Members

        private string _directory = string.Empty;
        private string _printWidth = string.Empty;
        private string _language = string.Empty;
        private string _name = string.Empty;

        #endregion

        /// <summary>
        /// A null argument or any parse failure below ends in the catch block. Callers therefore
        /// see a single generic exception.
        /// </summary>
        public PrinterDocument(string fileName)
        {
            try
            {
                #region Local Variables

                string temp = string.Empty;
                
                int index = 0;

                #endregion


                #region Separate Filename and other elements

                temp = fileName;

                // Only backslash separators are treated as directory boundaries.
                if (temp.IndexOf (@"\") >= 0)
                {
                    _directory = temp.Substring(0, temp.LastIndexOf(@"\"));

                    if (_directory.Length > 0)
                    {
                        _directory += @"\";

                        // Removing the directory prefix plus the added backslash leaves the bare file
                        // name, e.g. "\Templates\ZPL_4_Label.prn" becomes "ZPL_4_Label.prn".
                        temp = temp.Remove(0, _directory.Length);
                    }
                }

                // When no underscore is found, IndexOf returns -1 and Substring throws, so names
                // with fewer than two underscores are rejected.
                index = temp.IndexOf("_");
                _language = temp.Substring(0, index);
                temp = temp.Substring(index + 1);

                index = temp.IndexOf("_");
                // The width must parse as an int: "3" passes, while "3in" throws and rejects the
                // name. It is still stored as the original text.
                _printWidth = temp.Substring(0, index);
                // check if _printWidth is an int
                int.Parse(_printWidth);
                temp = temp.Substring(index + 1);

                // Underscores after the second one stay in the name, so "ABC_3_my_tag.prn" gives
                // the name "my_tag". Every ".prn" occurrence is removed, not just the extension.
                _name = temp.Replace(".prn", "");

                #endregion
            }
            catch
            {
                // Did not name the file correctly
                _printWidth = string.Empty;
                _language = string.Empty;
                _name = string.Empty;

                // The underlying exception is discarded. Only this message reaches the caller.
                throw new Exception("Invalid file name");
            }
        }

        #region Getter Methods

        public string PrintWidth
        {
            get { return _printWidth; }
        }

        public string Language
        {
            get { return _language; }
        }

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Parts can be empty even after a successful parse: "_3_Tag.prn" gives an empty language,
        /// so FileName returns empty. Otherwise the directory keeps its trailing backslash and is
        /// prepended unchanged.
        /// </summary>
        public string FileName
        {
            get 
            {
                if (_printWidth == string.Empty || _language == string.Empty || this.Name == string.Empty)
                {
                    return string.Empty;
                }
                
                return _directory + _language + "_" + _printWidth + "_" + this.Name + ".prn";
            }
        }

        #endregion
    }
}
