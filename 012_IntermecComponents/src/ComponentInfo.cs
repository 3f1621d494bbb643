namespace Intermec.Components
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Serialization;
    using System.IO;

    /// <summary>
    /// A class which will maintain a list of Intermec.Components.dll TypeInfo
    /// and will allow you to serialize it with Save(string path) and deserialize
    /// it with Load(string path)
    /// </summary>
    [XmlRoot("ComponentInfo")]
    public class ComponentInfo : List<ComponentTypeInfo>
    {
        #region Private Fields
        private string path = string.Empty;
        #endregion 

        /// <summary>
        /// Instantiates the ComponentInfo
        /// </summary>
		public ComponentInfo() { }

        /// <summary>
        /// Instantiates the ComponentInfo and tries to load the xml file
        /// at the specified path
        /// </summary>
        /// <param name="path">The path to load componentinfo from</param>
        public ComponentInfo(string path)
        {
            // The path is kept so the parameterless Load and Save can reuse it.
            this.path = path;
            this.Load(path);
        }

        /// <summary>
        /// Instantiates the ComponentInfo and adds these ComponentTypeInfos to the
        /// internal list.
        /// </summary>
        /// <param name="l">The TypeInfos to instantiate this with</param>
        public ComponentInfo(List<TypeInfo> l)
        {
            foreach (TypeInfo ti in l)
            {
                // The cast throws InvalidCastException for a TypeInfo that is not a
                // ComponentTypeInfo.
                this.Add((ComponentTypeInfo)ti);
            }
        }

        /// <summary>
        /// Instantiates the ComponentInfo and adds these ComponentTypeInfos to the
        /// internal list.
        /// </summary>
        /// <param name="l">The ComponentTypeInfos to instantiate this with</param>
        public ComponentInfo(List<ComponentTypeInfo> l)
        {
            foreach (ComponentTypeInfo cti in l)
            {
                this.Add(cti);
            }
        }
        
        /// <summary>
        /// Load ComponentInfo from already set path
        /// </summary>
        public void Load()
        {
            this.Load(this.path);
        }

        /// <summary>
        /// Load ComponentInfo from path specified
        /// </summary>
        /// <param name="path">The path to load from</param>
        public void Load(string path)
        {
            // The list is cleared first, so a missing, empty or unreadable file leaves it empty.
            this.Clear();

            if (File.Exists(path))
            {
                StreamReader sr = null;
                List<ComponentTypeInfo> ci = null;
                try
                {
                    if (new FileInfo(path).Length > 0)
                    {
                        sr = new StreamReader(path);
                        XmlSerializer serializer = new XmlSerializer(typeof(List<ComponentTypeInfo>));
                        XmlReaderSettings readerSettings = new XmlReaderSettings();
                        // DTDs and external resolution are turned off, so the file cannot pull in
                        // outside content while it is read.
                        readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                        readerSettings.XmlResolver = null;
                        // A parse error is logged, and ci stays null.
                        ci = (List<ComponentTypeInfo>)serializer.Deserialize(XmlReader.Create(sr.BaseStream, readerSettings));
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.LogWarnings, ex.ToString());
                }
                finally
                {
                    if (sr != null)
                    {
                        sr.Close();
                        sr.Dispose();
                        sr = null;
                    }
                }
                // Only add if everything worked, so as to not ruin the original componentinfo that
                // we already had
                if (ci != null)
                {
                    foreach (ComponentTypeInfo cti in ci)
                    {
                        this.Add(cti);
                    }
                }
            }
        }

        /// <summary>
        /// Save ComponentInfo to already set path
        /// </summary>
        public void Save()
        {
            this.Save(this.path);
        }

        /// <summary>
        /// Save ComponentInfo to specified path and SetPath to that
        /// </summary>
        /// <param name="path">The path to Save to</param>
		public void Save(string path)
		{
			StreamWriter sw = null;

            // set path in case save fails
			this.path = path;
			// remove R/O attribs if PC has 'em
			FileInfo fi = new FileInfo(path);
			if (fi.Exists && (fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				// Without this, opening a read-only file for writing throws
				// UnauthorizedAccessException.
				fi.Attributes &= ~FileAttributes.ReadOnly;
			}

			try
			{
				sw = new StreamWriter(path);
				// Written as an array, while Load reads a list; both use the same default XML
				// element name.
				XmlSerializer serializer = new XmlSerializer(typeof(ComponentTypeInfo[]));
				serializer.Serialize(sw.BaseStream, this.ToArray());
			}
			finally
			{
				if (sw != null)
				{
					sw.Close();
					sw.Dispose();
					sw = null;
				}
			}

		}
	}
}
