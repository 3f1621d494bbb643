/*
 * Keeps a table of launchable features keyed by name and persists it as XML in the current
 * directory. FeatureTypeInfo is a string-to-FeatureInfo dictionary with its own XML reading and
 * writing, laid out as a Dictionary root holding item, key and value elements.
 * FeaturesInfo.GetFeatureInfo loads that file once into a static cache; when it yields no entries,
 * it discovers IComponent types in the executables of the current directory, builds entries for
 * them and saves the result. Every returned entry gets the caller's start handler.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Intermec.Components;
using TypeInfo = Intermec.Components.TypeInfo;

namespace FeaturesDemoComponents.Shared_Classes
{
    #region FeatureTypeInfo class
    [XmlRoot( "Dictionary" )]
    public class FeatureTypeInfo : Dictionary<string, FeatureInfo>, IXmlSerializable
    {
        private string path = string.Empty;

        public FeatureTypeInfo()
        {
        }

        /// <summary>
        /// Loading happens in the constructor, so a malformed file throws from here; the path is
        /// kept for the parameterless Load and Save.
        /// </summary>
        public FeatureTypeInfo( string path )
        {
            this.path = path;
            Load( path );
        }

        public void Load()
        {
            Load( path );
        }

        public void Load( string path )
        {
            // Existing entries are dropped first, so a missing or zero-length file leaves the
            // table empty rather than stale.
            Clear();
            if( File.Exists( path ) && new FileInfo(path).Length > 0 )
            {
                StreamReader sr = null;
                Dictionary<string, FeatureInfo> deserializedFeatureInfo = null;
                try
                {
                    sr = new StreamReader( path );
                    // Deserialize returns a new instance filled through ReadXml, so its entries
                    // are copied into this one afterwards.
                    XmlSerializer xs = new XmlSerializer( this.GetType() );
                    deserializedFeatureInfo =
                    (Dictionary<string, FeatureInfo>)xs.Deserialize( sr.BaseStream );
                }
                finally
                {
                    if( sr != null )
                    {
                        sr.Close();
                        sr.Dispose();
                        sr = null;
                    }
                }

                if( deserializedFeatureInfo != null )
                {
                    foreach( string key in deserializedFeatureInfo.Keys )
                    {
                        Add( key, deserializedFeatureInfo[key] );
                    }
                }
            }
        }

        public void Save()
        {
            Save( path );
        }

        public void Save( string path )
        {
            FileInfo fileInfo = new FileInfo( path );
            // A read-only file is made writable first so the StreamWriter can overwrite it; any
            // previous content is replaced.
            if( fileInfo.Exists && (fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly )
            {
                //Remove readonly attribute
                fileInfo.Attributes = (fileInfo.Attributes & ~FileAttributes.ReadOnly);
            }
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter( path );
                XmlSerializer xs = new XmlSerializer( this.GetType() );
                xs.Serialize( sw.BaseStream, this );
            }
            finally
            {
                if( sw != null )
                {
                    sw.Close();
                    sw.Dispose();
                    sw = null;
                }
            }
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the layout WriteXml produces: each item holds a key element wrapping a
        /// serialized string and a value element wrapping a serialized FeatureInfo. An empty root
        /// adds nothing, and a repeated key makes Add throw.
        /// </summary>
        public void ReadXml( System.Xml.XmlReader reader )
        {
            if( !reader.IsEmptyElement )
            {
                reader.Read();
                XmlSerializer keySz = new XmlSerializer( typeof( string ) );
                XmlSerializer valueSz = new XmlSerializer( typeof( FeatureInfo ) );
                while( reader.NodeType != System.Xml.XmlNodeType.EndElement )
                {
                    reader.ReadStartElement( "item" );
                    reader.ReadStartElement( "key" );
                    string key = (string)keySz.Deserialize( reader );
                    reader.ReadEndElement();

                    reader.ReadStartElement( "value" );
                    FeatureInfo value = (FeatureInfo)valueSz.Deserialize( reader );
                    reader.ReadEndElement();

                    this.Add( key, value );
                    reader.ReadEndElement();
                    // Skips whitespace between items so the loop test sees either the next item or
                    // the closing root element.
                    reader.MoveToContent();
                }
                //Read past this object
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// The root element comes from the XmlRoot attribute via the serializer; this writes one
        /// item per entry in dictionary enumeration order.
        /// </summary>
        public void WriteXml( System.Xml.XmlWriter writer )
        {
            XmlSerializer keySz = new XmlSerializer( typeof( string ) );
            XmlSerializer valueSz = new XmlSerializer( typeof( FeatureInfo ) );
            foreach( string key in this.Keys )
            {
                writer.WriteStartElement( "item" );

                writer.WriteStartElement( "key" );
                keySz.Serialize( writer, key );
                writer.WriteEndElement();

                writer.WriteStartElement( "value" );
                FeatureInfo value = this[key];
                valueSz.Serialize( writer, value );
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
    #endregion

    class FeaturesInfo
    {
        /// <summary>
        /// Shared by all callers; once filled it is returned again without rescanning, even for a
        /// different mainType.
        /// </summary>
        private static FeatureTypeInfo features = null;
        private static string path = string.Empty;
        private const string xmlFileName = "FeaturesInfo.xml";
        //If the HasResourceIcon property is set to true, this is the expected name for the key of the icon within the resources
        internal const string iconResourceNameFormat = "{0}_Icon"; 

        /// <summary>
        /// Names excluded from discovery, so these components never become feature entries.
        /// </summary>
        public static List<string> helperComponents = new List<string>( new string[] { 
                       WellKnownFeatures.About,
                       WellKnownFeatures.BatchFileTransfer,
                       Intermec.Components.Shared.NetworkIO.Name } );

        /// <summary>
        /// Resolved from the current directory on first access and then fixed, so a later directory
        /// change does not move the file.
        /// </summary>
        private static string XMLFilePath
        {
            get
            {
                if( path.Length == 0 )
                {
                    string currentDir = Environment.CurrentDirectory;
                    path = Path.Combine( currentDir, xmlFileName );
                }
                return path;
            }
        }

        public static Dictionary<string, FeatureInfo> GetFeatureInfo( Type mainType, EventHandler StartFeature )
        {
            if( features == null )
            {
                try
                {
                    features = new FeatureTypeInfo( XMLFilePath );
                }
                catch( InvalidOperationException exc )
                {
                    DebugLog.Write( DebugLog.LOGLEVEL.PROD, exc.ToString() );
                    features = new FeatureTypeInfo();
                }
            }
            // A missing file, an empty file and one without items all land here, triggering
            // discovery and a rewrite of the file.
            if( features.Count == 0 )
            {
                string currentDir = Environment.CurrentDirectory;
                string[] path = Directory.GetFiles( currentDir, @"*.exe" );
                DebugLog.Write( "Create List" );
                List<TypeInfo> types = ReflectionHelper.GetTypes( path, typeof( IComponent ) );

                features.Clear();
                IComponent component = null;
                string key = null;
                DebugLog.Write( "Type list created" );
                for( int i = 0; i < types.Count; i++ )
                {
                    try
                    {
                        // Each candidate is constructed to read its name, support flag and
                        // resource root; any failure, including a duplicate name in Add, is logged
                        // and only that candidate is skipped.
                        component = (IComponent)ReflectionHelper.CreateInstance( types[i] );

                        //We don't want to use ourself as the feature.
                        if( component.GetType() != mainType )
                        {
                            key = component.Name;
                            if( (key != null)
                                && !helperComponents.Contains( key )
                                && ( component.Supported ) )
                            {
                                Object icon = null;
                                // An icon is looked up only when the resource root differs from
                                // the name; for a component named Camera the key is Camera_Icon
                                // under that root.
                                if( string.Compare( component.ResourceRoot, component.Name ) != 0 )
                                {
                                    icon = ObjectStore.GetObject( component.ResourceRoot, string.Format( FeaturesInfo.iconResourceNameFormat, component.Name ) );
                                }
                                features.Add( key, new FeatureInfo( key, StartFeature, new TypeInfo( component.GetType() ) ) );
                                if( icon != null && icon is System.Drawing.Icon )
                                {
                                    features[key].SetIcon( (System.Drawing.Icon)icon );
                                    features[key].HasResourceIcon = true;
                                }
                            }
                        }
                    }
                    catch( Exception exc )
                    {
                        DebugLog.Write( DebugLog.LOGLEVEL.PROD, exc.ToString() );
                    }
                }
                features.Save( XMLFilePath );
            }
            else
            {
                foreach( string key in features.Keys )
                {
                    // Entries from the file or from an earlier call are pointed at this call's
                    // handler.
                    features[key].EventHandler = StartFeature;
                }
            }
            return features;
        }
    }
}
