namespace Intermec.Components
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// The "About" component that the programs start by name:
    /// RunComponent("About", title, assembly) shows the assembly's title and version.
    /// </summary>
    public class About : IComponent
    {
        /// <summary>
        /// The text shown for the assembly: its title and version, one a line.
        /// </summary>
        public static string GetAboutText(Assembly assembly)
        {
            object[] titles = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            string title = titles.Length > 0 ? ((AssemblyTitleAttribute)titles[0]).Title : assembly.GetName().Name;
            return title + Environment.NewLine
                + string.Format(ObjectStore.GetString("About", "About_Version"), assembly.GetName().Version);
        }

        #region IComponent Members
        /// <param name="parameters">The caption, then the assembly to describe (the calling
        /// program's own when left out).</param>
        public object Start(params object[] parameters)
        {
            string caption = parameters != null && parameters.Length > 0 ? parameters[0] as string : null;
            Assembly assembly = parameters != null && parameters.Length > 1 ? parameters[1] as Assembly : null;
            if (assembly == null)
            {
                assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            }
            return MessageBox.Show(GetAboutText(assembly), caption ?? this.Name);
        }

        public string ResourceRoot
        {
            get { return this.Name; }
        }

        public string Name
        {
            get { return "About"; }
        }

        public bool Supported
        {
            get { return true; }
        }
        #endregion

        public void Dispose()
        {
        }
    }
}
