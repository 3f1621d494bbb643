namespace Intermec.Components
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Names a type by the assembly file that holds it, its namespace and its name, so that it can
    /// be saved to XML and created again later without loading the assembly first.
    /// </summary>
    public class TypeInfo
    {
        /// <summary>
        /// Needed by the XmlSerializer.
        /// </summary>
        public TypeInfo() { }

        /// <summary>
        /// Takes the names from the type; a null type leaves every name null.
        /// </summary>
        public TypeInfo(Type type)
        {
            if (type != null)
            {
                this.AssemblyPath = new Uri(type.Assembly.CodeBase).LocalPath;
                this.Namespace = type.Namespace;
                this.TypeName = type.Name;
            }
        }

        public string AssemblyPath { get; set; }

        public string Namespace { get; set; }

        public string TypeName { get; set; }

        /// <summary>
        /// The full name that Assembly.CreateInstance takes.
        /// </summary>
        [XmlIgnore]
        public string FullName
        {
            get { return string.IsNullOrEmpty(this.Namespace) ? this.TypeName : this.Namespace + '.' + this.TypeName; }
        }

        public override bool Equals(object obj)
        {
            TypeInfo other = obj as TypeInfo;
            return other != null && other.AssemblyPath == this.AssemblyPath
                && other.Namespace == this.Namespace && other.TypeName == this.TypeName;
        }

        public override int GetHashCode()
        {
            return (this.AssemblyPath + "|" + this.FullName).GetHashCode();
        }

        public override string ToString()
        {
            return this.FullName;
        }
    }

    /// <summary>
    /// The TypeInfo of an IComponent, as ComponentInfo lists them.
    /// </summary>
    public class ComponentTypeInfo : TypeInfo
    {
        public ComponentTypeInfo() { }

        public ComponentTypeInfo(Type type) : base(type) { }
    }
}
