using System;
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Intermec.Components;
using Intermec.Components.Data;
using Intermec.Components.Shared;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace FeaturesDemoComponents.Shared_Classes
{
    /// <summary>
    /// Contains a List of FeatureInfo
    /// </summary>
    [XmlRootAttribute("Dictionary")]
    public class FeatureTypeInfo : Dictionary<string, FeatureInfo>, IXmlSerializable
    {
        private string path = string.Empty;
        
        /// <summary>
        /// Create a new instance.
        /// </summary>
        public FeatureTypeInfo()
            : base()
        {
        }

        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="path">Path to the xml file.</param>
        public FeatureTypeInfo(string path)
            : base()
        {
            this.path = path;
            Load(path);
        }

        /// <summary>
        /// Load the dictionary data from the xml file.
        /// </summary>
        public void Load()
        {
            Load(path);
        }

        /// <summary>
        /// Load the dictionary data from the xml file.
        /// </summary>
        /// <param name="path">Path to the xml file.</param>
        public void Load(string path)
        {
            this.Clear();
            // A missing or zero-length file leaves the dictionary empty, which callers treat as a
            // signal to rebuild it.
            if (File.Exists(path) && new FileInfo(path).Length > 0)
            {
                StreamReader xmlDataFileReader = null;
                Dictionary<string, FeatureInfo> newDictionary = null;
                try
                {
                    xmlDataFileReader = new StreamReader(path);
                    XmlSerializer serializer = new XmlSerializer(this.GetType());
                    // Deserializing this type returns a separate instance, so its entries are
                    // copied into this one afterwards.
                    newDictionary = serializer.Deserialize(xmlDataFileReader.BaseStream) as Dictionary<string, FeatureInfo>;
                }
                finally
                {
                    if (xmlDataFileReader != null)
                    {
                        xmlDataFileReader.Close();
                        xmlDataFileReader.Dispose();
                        xmlDataFileReader = null;
                    }
                }
                if (newDictionary != null)
                {
                    foreach (string key in newDictionary.Keys)
                    {
                        // Add throws on duplicate keys, but the source is itself a dictionary, so
                        // keys are already unique.
                        base.Add(key, newDictionary[key]);
                    }
                }
            }
        }

        /// <summary>
        /// Save the dictionary data to an xml file.
        /// </summary>
        public void Save()
        {
            Save(path);
        }

        /// <summary>
        /// Save the dictionary data to an xml file.
        /// </summary>
        /// <param name="path">Path to the xml file.</param>
        public void Save(string path)
        {
            FileInfo file = new FileInfo(path);
            // Clears the read-only attribute first so that opening the file for writing does not
            // fail.
            if (file.Exists && (file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                file.Attributes = file.Attributes & ~FileAttributes.ReadOnly;
            }
            StreamWriter xmlDataFileWriter = null;
            try
            {
                xmlDataFileWriter = new StreamWriter(path);
                XmlSerializer serializer = new XmlSerializer(this.GetType());
                serializer.Serialize(xmlDataFileWriter.BaseStream, this);
            }
            finally
            {
                if (xmlDataFileWriter != null)
                {
                    xmlDataFileWriter.Close();
                    xmlDataFileWriter.Dispose();
                    xmlDataFileWriter = null;
                }
            }
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Get the Xml Schema definition of the class.
        /// </summary>
        /// <returns></returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Read the values from an Xml file into the object.
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(XmlReader reader)
        {
            // An empty root element yields no entries and must not be read past.
            if (!reader.IsEmptyElement)
            {
                reader.Read();
              
                XmlSerializer keyDeserializer = new XmlSerializer(typeof(string));
                XmlSerializer valueDeserializer = new XmlSerializer(typeof(FeatureInfo));

                // Expects each entry in the form item/key/value, as produced by WriteXml; any
                // other element makes ReadStartElement throw.
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.ReadStartElement("item");
                    reader.ReadStartElement("key");
                    string key = (string)(keyDeserializer.Deserialize(reader));
                    reader.ReadEndElement();

                    reader.ReadStartElement("value");
                    FeatureInfo value = (FeatureInfo)valueDeserializer.Deserialize(reader);
                    reader.ReadEndElement();

                    this.Add(key, value);

                    reader.ReadEndElement();
                    // Skips whitespace so that the loop test sees the next item or the closing
                    // root element.
                    reader.MoveToContent();
                }

                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Write the values from the object into an Xml file.
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(string));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(FeatureInfo));

            foreach (string key in this.Keys)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                FeatureInfo features = this[key];
                valueSerializer.Serialize(writer, features);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        #endregion
    }

    /// <summary>
    /// Contains a list of demo features
    /// </summary>
    class FeaturesInfo
    {
        private static FeatureTypeInfo features = null;
        private static string path = string.Empty;
        private const string xmlFileName = "FeaturesInfo.xml";
        internal const string iconResourceNameFormat = "{0}_Icon";
        /// <summary>
        /// List of components that we do not want as features.
        /// </summary>
        public static List<string> helperComponents = new List<string>(
            new string[]{
                "About"
                ,"Batch File Transfer"
                ,Intermec.Components.Shared.NetworkIO.Name
            }
        );

        private static string XMLFilePath
        {
            get {
                // Computed once on first use and then cached in the static field.
                if (path.Length == 0)
                {
                    string currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                    path = System.IO.Path.Combine(currentPath, xmlFileName);
                }
                return path;
            }
        }

        /// <summary>
        /// Creates a Dictionary containing all the IComponents in the DemoProgam
        /// </summary>
        /// <param name="mainType">The Type of the main entry class for the executable </param>
        /// <param name="StartFeature">The method used to Start a feature</param>
        /// <returns></returns>
        public static Dictionary<string, FeatureInfo> GetFeatureInfo(Type mainType, EventHandler StartFeature)
        {
            if (features == null)
            {
                // first use XML file if it exists and is valid
                try
                {
                    features = new FeatureTypeInfo(XMLFilePath);
                }
                catch (Exception ex)
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.CRITICAL, ex.ToString());
                    features = new FeatureTypeInfo();
                }
            }
            // An empty cache, whether from a missing, empty or zero-entry XML file, triggers a
            // scan of every exe next to this assembly.
            if (features.Count == 0)
            {
                string currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                string[] files = Directory.GetFiles(currentPath, "*.exe");

                DebugLog.Write("Create List");
                List<Intermec.Components.TypeInfo> types = ReflectionHelper.GetTypes(files, new Type[]{ typeof(Intermec.Components.IComponent)});
                features.Clear();

                IComponent component = null;
                string componentName = null;

                DebugLog.Write("Type list created");
                for (int i = 0; i < types.Count; i++)
                {
                    try
                    {
                        component = ReflectionHelper.CreateInstance(types[i]) as IComponent;

                        // The main program's own component is never listed as a feature.
                        if (component.GetType() != mainType)
                        {
                            componentName = component.Name;
                            // Null names, helper components and components reporting themselves
                            // unsupported are skipped.
                            if (componentName != null && !helperComponents.Contains(componentName) && component.Supported)
                            {
                                // check to see if there is an icon stored in ObjectStore
                                object icon = null;
                                // An icon is looked up only when the resource root differs from
                                // the component name.
                                if (string.Compare(component.ResourceRoot, component.Name) != 0)
                                {
                                    icon = ObjectStore.GetObject(component.ResourceRoot, string.Format(iconResourceNameFormat, component.Name));
                                }
                                
                                // add an FeatureInfo with EventHandler hooked up
                                features.Add(componentName, new FeatureInfo(componentName, StartFeature, new Intermec.Components.TypeInfo(component.GetType())));

                                // if icon not NULL set FeaturesInfo object to use icon
                                if (icon != null && icon is Icon)
                                {
                                    features[componentName].SetIcon((Icon)icon);
                                    features[componentName].HasResourceIcon = true;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A type that fails to instantiate or describe itself is logged and
                        // skipped, so one bad exe does not stop the scan.
                        DebugLog.Write(DebugLog.LOGLEVEL.CRITICAL, e.ToString());
                    }
                }

                // Persists the scan so later runs load the list from XML instead of using
                // reflection.
                features.Save(XMLFilePath);
            }
            else
            {
                foreach (string key in features.Keys)
                {
                    // Event handlers are not part of the XML, so loaded entries are rewired to the
                    // current StartFeature.
                    features[key].EventHandler = StartFeature;
                }
            }
            return features;
        }
    }
}
