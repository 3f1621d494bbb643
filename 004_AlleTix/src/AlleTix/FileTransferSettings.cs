/*
 * Holds the file transfer options (two timeouts, an overwrite flag and a destination path) and
 * moves them in and out by two routes. XML persistence uses ReadXml and WriteXml with the element
 * names connectionTimeOut, transferTimeOut, fileWriteMode and destinationFilePath. The settings
 * framework uses GetValues and SetValues with the display-name keys declared below. Both routes
 * read and write the same four properties, so a value loaded by one is seen by the other. In
 * ReadXml a value that fails to parse leaves the current value in place. SetValues instead passes
 * 5, 15 and false as fallbacks to its parse helpers.
 */
using Intermec.Components;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;
using System.IO;

namespace AlleTix
{
    public class FileTransferSettings : Intermec.Components.Settings, IXmlSerializable
    {
        /// <summary>
        /// Keys shared by GetValues and SetValues. SetValues matches them with a case-sensitive
        /// switch, so a key must match these strings exactly.
        /// </summary>
        private const string mappingNameConnectionTimeout = "Connection Time Out";
        private const string mappingNameTransferTimeout = "Transfer Time Out";
        private const string mappingNameOverwriteDestinationFiles = "Overwrite Destination Files";
        private const string mappingNameDestationPath = "Destination Path";

        /// <summary>
        /// Defaults used until ReadXml or SetValues supplies a value. The same numbers, 5 and 15,
        /// are the fallbacks SetValues passes to TryParseInt.
        /// </summary>
        private int _connectionTimeOut = 5;
        private int _transferTimeOut = 15;
        private bool _overWriteDestinationFiles = false;
        private string _destinationPath = string.Empty;

        public int ConnectionTimeOut
        {
            get { return _connectionTimeOut; }
            set { _connectionTimeOut = value; }
        }

        public int TransferTimeOut
        {
            get { return _transferTimeOut; }
            set { _transferTimeOut = value; }
        }

        public bool OverWriteDestinationFiles
        {
            get { return _overWriteDestinationFiles; }
            set { _overWriteDestinationFiles = value; }
        }

        public string DestinationPath
        {
            get { return _destinationPath; }
            set { _destinationPath = value; }
        }

        private const string fileTransferSettingsName = "File Transfer";

        /// <summary>
        /// Nests these settings under the owning component's name, e.g. "Imager" becomes
        /// "Imager\File Transfer" when the separator is a backslash.
        /// </summary>
        public FileTransferSettings(string componentName)
        {
            ComponentName = componentName + Path.DirectorySeparatorChar + fileTransferSettingsName;
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Returning null advertises no schema for this type.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads from the reader's current node up to the end tag whose name matches the node it
        /// started on, e.g. starting on FileTransfer it stops at the closing FileTransfer tag.
        /// Element names are compared case-insensitively and may come in any order, and unknown
        /// elements are skipped.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Remembered so the loop below can tell which end element closes this block.
            string name = reader.Name;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (string.Compare(reader.Name, "connectionTimeOut", true) == 0)
                    {
                        try
                        {
                            // Steps onto the element's content. An empty element yields no Text
                            // node, so the property keeps its value. Text such as "abc" makes
                            // int.Parse throw, and the empty catch keeps the old value, which is 5
                            // on a new instance.
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Text && reader.Value != null && reader.Value.Length > 0)
                            {
                                ConnectionTimeOut = int.Parse(reader.Value);
                            }
                        }
                        catch { }
                    }
                    else if (string.Compare(reader.Name, "transferTimeOut", true) == 0)
                    {
                        try
                        {
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Text && reader.Value != null && reader.Value.Length > 0)
                            {
                                TransferTimeOut = int.Parse(reader.Value);
                            }
                        }
                        catch { }
                    }
                    else if (string.Compare(reader.Name, "fileWriteMode", true) == 0)
                    {
                        try
                        {
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Text && reader.Value != null && reader.Value.Length > 0)
                            {
                                // bool.Parse accepts "True" or "False" in any case, which matches
                                // what WriteXml emits through bool.ToString.
                                OverWriteDestinationFiles = bool.Parse(reader.Value);
                            }
                        }
                        catch { }
                    }
                    else if (string.Compare(reader.Name, "destinationFilePath", true) == 0)
                    {
                        try
                        {
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Text && reader.Value != null && reader.Value.Length > 0)
                            {
                                DestinationPath = reader.Value;
                            }
                        }
                        catch { }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // Only an end tag with the starting name ends the read. The end tags of the
                    // four value elements are passed over.
                    if (reader.Name == name)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the four values as text children of a FileTransfer element in a fixed order.
        /// ReadXml does not depend on that order.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("FileTransfer");

            writer.WriteStartElement("connectionTimeOut");
            writer.WriteString(ConnectionTimeOut.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("transferTimeOut");
            writer.WriteString(TransferTimeOut.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("fileWriteMode");
            writer.WriteString(OverWriteDestinationFiles.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("destinationFilePath");
            writer.WriteString(DestinationPath.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
        #endregion
        
        /// <summary>
        /// Exposes the four values keyed by display name, boxed as int, int, bool and string.
        /// </summary>
        public override Dictionary<string, object> GetValues()
        {
            Dictionary<string, object> diconary = new Dictionary<string, object>();
            diconary.Add(mappingNameConnectionTimeout, ConnectionTimeOut);
            diconary.Add(mappingNameTransferTimeout, TransferTimeOut);
            diconary.Add(mappingNameOverwriteDestinationFiles, OverWriteDestinationFiles);
            diconary.Add(mappingNameDestationPath, DestinationPath);
            return diconary;
        }

        /// <summary>
        /// Applies only the keys it recognises and ignores the rest, so a partial dictionary
        /// changes just the named settings. The path is cast directly: a non-string value throws
        /// InvalidCastException, and a null value sets a null path.
        /// </summary>
        public override void SetValues(Dictionary<string, object> values)
        {
            foreach (string key in values.Keys)
            {
                switch (key)
                {
                    case mappingNameConnectionTimeout:
                        {
                            ConnectionTimeOut = TryParseInt(values[key], 5);
                            break;
                        }
                    case mappingNameTransferTimeout:
                        {
                            TransferTimeOut = TryParseInt(values[key], 15);
                            break;
                        }
                    case mappingNameOverwriteDestinationFiles:
                        {
                            OverWriteDestinationFiles = TryParseBool(values[key], false);
                            break;
                        }
                    case mappingNameDestationPath:
                        {
                            DestinationPath = (string)values[key];
                            break;
                        }
                }
            }
        }
    }
}
