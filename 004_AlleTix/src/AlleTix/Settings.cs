using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Intermec;
using System.Xml.Schema;
using System.IO;
using System.Reflection;
using FeaturesDemoComponents;

namespace AlleTix
{
    /// <summary>
    /// File indexing settings: five index fields, whether index data may or must be entered, and
    /// whether a text file is written alongside.
    /// </summary>
    [Serializable]
    public class IndexSettings : Intermec.Components.Settings, IXmlSerializable
    {
        private const string mappingNameField1                          = "Field1";
        private const string mappingNameField2                          = "Field2";
        private const string mappingNameField3                          = "Field3";
        private const string mappingNameField4                          = "Field4";
        private const string mappingNameField5                          = "Field5";

		private const string mappingNameAllowIndexingInformationChanges = "Allow Changes";
        private const string mappingNameIncludeTextFile                 = "Include Text File";

        private const string indexSettingsName          = "File Indexing";

        public AllowIndexInformationChanges allowIndexInformationChanges;
        public bool includeTextFile;
        public IndexFieldSetting field1;
        public IndexFieldSetting field2;
        public IndexFieldSetting field3;
        public IndexFieldSetting field4;
        public IndexFieldSetting field5;


        /// <summary>
        /// Every field is created here, so ReadXml, WriteXml and GetValues can use them without
        /// null checks.
        /// </summary>
        public IndexSettings(string componentName)
        {
            ComponentName = componentName + Path.DirectorySeparatorChar + indexSettingsName;
            field1 = new IndexFieldSetting(mappingNameField1);
            field2 = new IndexFieldSetting(mappingNameField2);
            field3 = new IndexFieldSetting(mappingNameField3);
            field4 = new IndexFieldSetting(mappingNameField4);
            field5 = new IndexFieldSetting(mappingNameField5);
            // Indexing input starts Disabled and the text file off until configuration says
            // otherwise.
            allowIndexInformationChanges = AllowIndexInformationChanges.Disabled;
            includeTextFile = false;
        }

        // IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        //Read Xml
        public void ReadXml(XmlReader reader)
        {

            // Matching is case-insensitive; an unknown word leaves the current value unchanged
            // rather than resetting it.
            string attribute = reader.GetAttribute("allowIndexInformationChanges");
            if (attribute != null && attribute.Length > 0)
            {
                try
                {
                    if (string.Compare(attribute, "Disabled", true) == 0)
                        this.allowIndexInformationChanges = AllowIndexInformationChanges.Disabled;
                    else if (string.Compare(attribute, "Optional", true) == 0)
                        this.allowIndexInformationChanges = AllowIndexInformationChanges.Optional;
                    else if (string.Compare(attribute, "Required", true) == 0)
                        this.allowIndexInformationChanges = AllowIndexInformationChanges.Required;
                }
                catch
                { }
            }

            // bool.Parse accepts only "True" or "False" in any case; anything else is swallowed
            // and the previous value kept.
            attribute = reader.GetAttribute("includeTextFile");
            if (attribute != null && attribute.Length > 0)
            {
                try
                {
                    this.includeTextFile = bool.Parse(attribute);
                }
                catch
                { }
            }

            // The start element's name is captured so the loop stops at its own end tag and leaves
            // the outer reader positioned after it.
            string localPart = reader.Name;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // End tags of nested elements are skipped; only the matching close of this
                    // element ends the read.
                    if (reader.Name == localPart)
                        break;
                    continue;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Child elements are matched by exact, case-sensitive name; unrecognised
                    // elements are passed over.
                    if (reader.Name == "field1")
                        field1.ReadXml(reader);
                    else if (reader.Name == "field2")
                        field2.ReadXml(reader);
                    else if (reader.Name == "field3")
                        field3.ReadXml(reader);
                    else if (reader.Name == "field4")
                        field4.ReadXml(reader);
                    else if (reader.Name == "field5")
                        field5.ReadXml(reader);
                }
            }
        }

        //Write Xml
        public void WriteXml(XmlWriter writer)
        {
            // WriteXml writes its own wrapping element, unlike the usual IXmlSerializable contract
            // where the caller writes it; ApplicationConfiguration.Export relies on this.
            writer.WriteStartElement("FileIndexInformation");

            // Enum and bool ToString produce the same words ReadXml accepts, so a written file
            // reads back unchanged.
            writer.WriteAttributeString("allowIndexInformationChanges", allowIndexInformationChanges.ToString());
            writer.WriteAttributeString("includeTextFile", includeTextFile.ToString());

            writer.WriteStartElement("field1");
            this.field1.WriteXml(writer);
            writer.WriteEndElement();
            
            writer.WriteStartElement("field2");
            this.field2.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("field3");
            this.field3.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("field4");
            this.field4.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("field5");
            this.field5.WriteXml(writer);
            writer.WriteEndElement();


            writer.WriteEndElement();
        }

        public override Dictionary<string, object> GetValues()
        {
            Dictionary<string, object> theDictionary = new Dictionary<string, object>();

            // The enum goes in unconverted; SetValues accepts it through TryParseEnum with
            // Disabled as fallback.
            theDictionary.Add(mappingNameAllowIndexingInformationChanges, this.allowIndexInformationChanges);
            theDictionary.Add(mappingNameIncludeTextFile, this.includeTextFile);
            // Each field contributes a nested dictionary, which SetValues casts back, so any
            // stored value for these keys must itself be a dictionary or the cast throws.
            theDictionary.Add(mappingNameField1, this.field1.GetValues());
            theDictionary.Add(mappingNameField2, this.field2.GetValues());
            theDictionary.Add(mappingNameField3, this.field3.GetValues());
            theDictionary.Add(mappingNameField4, this.field4.GetValues());
            theDictionary.Add(mappingNameField5, this.field5.GetValues());
            return theDictionary;
        }

        public override void SetValues(Dictionary<string, object> values)
        {
            foreach (string key in values.Keys)
            {
                switch (key)
                {
					case mappingNameAllowIndexingInformationChanges:
						this.allowIndexInformationChanges = (AllowIndexInformationChanges) TryParseEnum(values[key], typeof(AllowIndexInformationChanges), AllowIndexInformationChanges.Disabled);
                        break;
                    case mappingNameIncludeTextFile:
                        this.includeTextFile = TryParseBool(values[key], false);
                        break;
                    case mappingNameField1:
                        this.field1.SetValues((Dictionary<string, object>)values[key]);
                        break;
                    case mappingNameField2:
                        this.field2.SetValues((Dictionary<string, object>)values[key]);
                        break;
                    case mappingNameField3:
                        this.field3.SetValues((Dictionary<string, object>)values[key]);
                        break;
                    case mappingNameField4:
                        this.field4.SetValues((Dictionary<string, object>)values[key]);
                        break;
                    case mappingNameField5:
                        this.field5.SetValues((Dictionary<string, object>)values[key]);
                        break;

                }
            }
        }
    }

    /// <summary>
    /// Process-wide holder for the three settings objects, each created once at type
    /// initialisation.
    /// </summary>
    public class ApplicationConfiguration
    {
        public static DocumentCaptureSettings DocumentCaptureSettings
        {
            get { return ApplicationConfiguration._settings; }
            set { ApplicationConfiguration._settings = value; }
        }

        public static IndexSettings FileIndexInformation
        {
            get { return ApplicationConfiguration._indexSettings; }
            set { ApplicationConfiguration._indexSettings = value; }
        }

        public static FileTransferSettings FileTransferSettings
        {
            get { return ApplicationConfiguration._transferSettings; }
            set { ApplicationConfiguration._transferSettings = value; }
        }

        public static DocumentCaptureSettings _settings = new DocumentCaptureSettings();
        public static IndexSettings _indexSettings = new IndexSettings("Document Imaging");
        public static FileTransferSettings _transferSettings = new FileTransferSettings("Document Imaging");

        public ApplicationConfiguration()
        { }

        public static void ReadConfiguration(string path)
        {
            StreamReader file = null;

            // A path not starting with a backslash (nor rooted otherwise) is taken as relative to
            // the executable's folder.
            if (path.StartsWith("\\") == false && !Path.IsPathRooted(path))
            {
                string executablePath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
                // Leading dots and backslashes are stripped, e.g. ".\\config.xml" becomes
                // "config.xml" before the executable folder is prefixed.
                while (path.StartsWith(".") || path.StartsWith("\\"))
                {
                    path = path.Substring(1);
                }
                path = executablePath + Path.DirectorySeparatorChar + path;
            }

            try
            {
                file = new StreamReader(path);

                // External resolution is turned off by clearing the resolver before any node is
                // read.
                XmlTextReader reader = new XmlTextReader(file);
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    // Sections are found by element name anywhere in the document, in any order;
                    // each ReadXml consumes its own element.
                    if (reader.Name == "FileTransfer" && reader.NodeType == XmlNodeType.Element)
                        FileTransferSettings.ReadXml(reader);
                    else if (reader.Name == "Settings" && reader.NodeType == XmlNodeType.Element)
                        DocumentCaptureSettings.ReadXml(reader);
                    else if (reader.Name == "FileIndexInformation" && reader.NodeType == XmlNodeType.Element)
                        FileIndexInformation.ReadXml(reader);
                }
            }
            finally
            {
                // Only the stream is closed here; a missing file or malformed XML still propagates
                // to the caller.
                if (file != null)
                    file.Close();
            }

        }

        public static void Export(string path)
        {
            StreamWriter file = null;
            XmlWriter writer = null;

            // Same path rule as ReadConfiguration, so exporting and reading the same relative name
            // hit the same file.
            if (path.StartsWith("\\") == false && !Path.IsPathRooted(path))
            {
                string executablePath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
                while (path.StartsWith(".") || path.StartsWith("\\"))
                {
                    path = path.Substring(1);
                }
                path = executablePath + Path.DirectorySeparatorChar + path;
            }

            try
            {
                file = new StreamWriter(path);
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = Encoding.UTF8;
                settings.Indent = true;
                writer = XmlWriter.Create(file, settings);
                writer.WriteStartDocument();
                // The three sections are written under one root in the order ReadConfiguration can
                // find them by name.
                writer.WriteStartElement("DocumentCapture");
                FileTransferSettings.WriteXml(writer);
                DocumentCaptureSettings.WriteXml(writer);
                FileIndexInformation.WriteXml(writer);
                writer.WriteEndElement();

            }
            finally
            {
                // The writer is closed before the stream so buffered XML is flushed into it.
                if (writer != null)
                    writer.Close();
                if (file != null)
                    file.Close();
            }
        }

    }
}
