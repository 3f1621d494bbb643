/*
 * Holds the settings of one index field (display name, required flag, minimum and maximum length,
 * field type, default values and a current value) and moves them between three places: XML through
 * IXmlSerializable, and a designer through GetValues and SetValues dictionaries keyed by the
 * mapping-name constants. ReadXml only overwrites a setting when its attribute or child element is
 * present and parses; otherwise the field initializer stays in force. WriteXml emits the same
 * attribute and child names that ReadXml looks for, so a written field reads back with the same
 * settings except Value, which XML never carries. Default values are a list in XML but one
 * ';'-joined string in the designer dictionary.
 */
using System;
using System.Collections.Generic;
using Intermec.Components;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace AlleTix
{
    [Serializable()]
    public class IndexFieldSetting : Intermec.Components.Settings, IXmlSerializable
    {
        #region Resource strings for mapping file

        /// <summary>
        /// These exact strings are the dictionary keys; SetValues switches on them, so renaming one
        /// changes which designer entry it accepts.
        /// </summary>
        private const string mappingNameDisplayName = "Display Name";
        private const string mappingNameEntryRequired = "Entry Required";
        private const string mappingNameMinLength = "Minimum Length";
        private const string mappingNameMaxLength = "Maximum Length";
        private const string mappingNameFieldType = "Field Type";
        private const string mappingNameDefaultValue = "Default Value";
        private const string mappingNameValue = "Value";

        #endregion End of Resource strings for mapping file

        // Index field Defaults:
        // DisplayName = empty
        // EntryRequired = false
        // minLength = 0
        // maxLength = 30
        // Fieldtype = Num
        // DefaultValue = empty
        // Value = empty
        private const char defaultValueDelimiter = ';';

        private string _displayName = string.Empty;
        private bool _entryRequired = false;
        private Int32 _minLength = 0;
        private Int32 _maxLength = 30;
        private DataType _fieldType = DataType.NUM;
        /// <summary>
        /// ReadXml appends to this list, while SetValues replaces it outright with a new split
        /// list.
        /// </summary>
        private List<string> _defaultValue = new List<string>();
        private string _value = string.Empty;


        public string DisplayName { get { return _displayName; } }
        public bool EntryRequired { get { return _entryRequired; } }
        public int MinLength { get { return _minLength; } }
        public int MaxLength { get { return _maxLength; } }
        public DataType FieldType { get { return _fieldType; } }
        /// <summary>
        /// Returns the live list, so a caller that adds to it changes what WriteXml and GetValues
        /// produce.
        /// </summary>
        public List<string> DefaultValue
        {
            get
            {
                return _defaultValue;
            }
        }
        /// <summary>
        /// Only GetValues, SetValues and this setter touch the current value; it is neither read
        /// from nor written to XML.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
        /// <summary>
        /// Example: Value "" with defaults ["A","B"] gives "A"; Value "X" gives "X"; Value null
        /// with no defaults gives null.
        /// </summary>
        public string ValueOrFirstDefault
        {
            get
            {
                if (string.IsNullOrEmpty(Value) && DefaultValue.Count > 0)
                {
                    return DefaultValue[0];
                }
                else
                {
                    return Value;
                }
            }
        }
        public bool Empty
        {
            get
            {
                // A field with no display name counts as empty and is written with no attributes
                // or children.
                return (string.IsNullOrEmpty(DisplayName));
            }
        }

        // IXmlSerializable members.

        public XmlSchema GetSchema()
        {
            return (null);
        }

        /// <summary>
        /// Expects the reader on the field's start element: attributes are read first, then child
        /// nodes until the end tag whose name matches the starting element. An attribute that is
        /// missing, empty or fails to parse leaves the existing setting untouched, and defaultValue
        /// entries are appended to the list already held.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // Read in inside information.
            string bookmark = reader.Name;
            string value = string.Empty;

            // Get Triggers attributes.
            if (reader.HasAttributes)
            {

                // Entry required is false by default
                value = reader.GetAttribute("entryRequired");
                if (value != null && value.Length > 0)
                {
                    // Boolean.Parse accepts "true" or "false" in any case, which also matches the
                    // "True"/"False" that WriteXml produces; other text throws and the exception
                    // is swallowed.
                    try { _entryRequired = Boolean.Parse(value); }
                    catch { }
                }

                // Minimum length should equal value between 0 and 30
                value = reader.GetAttribute("minLength");
                if (value != null)
                {
                    if (value.Length > 0)
                    {
                        try
                        {
                            // Any text that parses as an Int32 is stored as it is, for example
                            // "45" stores 45; non-numeric or overflowing text throws and the
                            // previous value is kept.
                            _minLength = Int32.Parse(value);
                        }
                        catch { }
                    }
                }

                // Maximum length should equal value between 0 and 30
                // Not specifying max length or an incorrect entry in application file
                // will result in a scan screen with 30 characters per field
                value = reader.GetAttribute("maxLength");
                if (value != null)
                {
                    if (value.Length > 0)
                    {
                        try
                        {
                            _maxLength = Int32.Parse(value);
                        }
                        catch { }
                    }
                }

                // Field Type can be AN, NUM or DT
                // If no value is specified or an unknown field type is entered, Num is default value
                value = reader.GetAttribute("fieldType");
                if (value != null && value.Length > 0)
                {
                    try
                    {
                        // The third argument makes the comparison ignore case, so "an" selects AN;
                        // text matching none of the three names leaves the type unchanged.
                        if (string.Compare(value, "AN", true) == 0)
                        {
                            _fieldType = DataType.AN;
                        }
                        else if (string.Compare(value, "NUM", true) == 0)
                        {
                            _fieldType = DataType.NUM;
                        }
                        else if (string.Compare(value, "DT", true) == 0)
                        {
                            _fieldType = DataType.DT;
                        }
                    }
                    catch { }
                }
            }

            // A self-closing element has no children and no end tag.
            if (reader.IsEmptyElement)
                return;

            // Get document entry - display name and default value(s) (optional)
            while (reader.Read())
            {
                // After Read moves past the start tag, the next node is the text only when the
                // element has content; an empty <displayName/> yields no text node and the name is
                // kept.
                if (reader.Name == "displayName" && reader.NodeType == XmlNodeType.Element)
                {
                    reader.Read();
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        if (reader.Value != null && reader.Value.Length > 0)
                        {
                            _displayName = reader.Value;
                        }
                    }
                }

                else if (reader.Name == "defaultValue" && reader.NodeType == XmlNodeType.Element)
                {
                    reader.Read();
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        if (reader.Value != null && reader.Value.Length > 0)
                        {
                            // Each non-empty defaultValue element adds one entry, so document
                            // order becomes list order and ValueOrFirstDefault uses the first one.
                            _defaultValue.Add(reader.Value);
                        }
                    }

                }

                // If the end element of the bookmark is reached, then we can return
                else if (reader.Name == bookmark && reader.NodeType == XmlNodeType.EndElement)
                    return;
            }
        }

        /// <summary>
        /// Writes into an element the caller has already opened; attributes go out before any child
        /// element, which XmlWriter requires. fieldType is written as the enum name, which ReadXml
        /// matches for AN, NUM and DT.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (!Empty)
            {
                writer.WriteAttributeString("entryRequired", _entryRequired.ToString());
                writer.WriteAttributeString("minLength", _minLength.ToString());
                writer.WriteAttributeString("maxLength", _maxLength.ToString());
                writer.WriteAttributeString("fieldType", _fieldType.ToString());

                writer.WriteStartElement("displayName");
                writer.WriteString(_displayName);
                writer.WriteEndElement();

                for (int i = 0; i < _defaultValue.Count; i++)
                {
                    writer.WriteStartElement("defaultValue");
                    writer.WriteString(_defaultValue[i]);
                    writer.WriteEndElement();
                }
            }
            else
            {
                // A field without a display name gets an empty content string instead of
                // attributes and children.
                writer.WriteString(string.Empty);
            }


        }

        /// <summary>
        /// Constructor for IndexFieldSetting.
        /// </summary>
        public IndexFieldSetting(string name)
        {
            // The given name is stored in ComponentName; every other setting starts from its field
            // initializer.
            this.ComponentName = name;
        }

        /// <summary>
        /// Overriden method. Returns values to be displayed and edited in Designer.
        /// </summary>
        /// <returns>Dictionary of element names and values.</returns>
        public override System.Collections.Generic.Dictionary<string, object> GetValues()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add(mappingNameDisplayName, _displayName);
            values.Add(mappingNameEntryRequired, _entryRequired);
            values.Add(mappingNameMinLength, _minLength);
            values.Add(mappingNameMaxLength, _maxLength);
            values.Add(mappingNameFieldType, _fieldType);

            // Joins defaults with ';' and trims the trailing delimiter, e.g. ["A","B"] gives "A;"
            // then "A;B;" then "A;B"; an empty list gives "".
            string defaultValues = string.Empty;
            foreach (string s in _defaultValue)
            {
                defaultValues += s;
                defaultValues += defaultValueDelimiter;
            }
            if (defaultValues.EndsWith(defaultValueDelimiter.ToString()))
            {
                defaultValues = defaultValues.TrimEnd(defaultValueDelimiter);
            }
            values.Add(mappingNameDefaultValue, defaultValues);
            values.Add(mappingNameValue, _value);

            return values;
        }

        /// <summary>
        /// Overriden method. Sets values to be displayed and edited in Designer.
        /// </summary>
        /// <param name="values"></param>
        public override void SetValues(Dictionary<string, object> values)
        {
            // Only keys present in the dictionary change a setting, and unrecognised keys are
            // skipped; the fallback arguments passed to the parse helpers match the field
            // initializers.
            foreach (string key in values.Keys)
            {
                switch (key)
                {
                    case mappingNameDisplayName:
                        _displayName = (string)values[key];
                        break;
                    case mappingNameEntryRequired:
                        _entryRequired = TryParseBool(values[key], false);
                        break;
                    case mappingNameMinLength:
                        _minLength = TryParseInt(values[key], 0);
                        break;
                    case mappingNameMaxLength:
                        _maxLength = TryParseInt(values[key], 30);
                        break;
                    case mappingNameFieldType:
                        _fieldType = (DataType)TryParseEnum(values[key], typeof(DataType), DataType.NUM);
                        break;
                    case mappingNameDefaultValue:
                        // A null or empty string keeps the current list; otherwise the string is
                        // split on ';', so "A;B" gives ["A","B"] and "A;;B" gives three entries
                        // with an empty middle one.
                        string v = (string)values[key];
                        if (string.IsNullOrEmpty(v))
                            break;
                        _defaultValue = new List<string>(v.Split(defaultValueDelimiter));
                        break;
                    case mappingNameValue:
                        _value = (string)values[key];
                        break;
                }

            }
        }
    }
}
