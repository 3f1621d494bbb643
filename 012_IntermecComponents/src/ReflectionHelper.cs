namespace Intermec.Components
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Finds, creates and starts components among the assemblies (.exe and .dll) that stand
    /// beside the program.
    /// </summary>
    public static class ReflectionHelper
    {
        #region Fields
        /// <summary>
        /// Component name to its type, filled by the first look-up by name.
        /// </summary>
        private static Dictionary<string, TypeInfo> componentsByName;
        private static readonly object lockObj = new object();
        #endregion

        #region Directories
        /// <summary>
        /// The folder of the program.
        /// </summary>
        public static string GetCurrentDirectory()
        {
            return GetCurrentDirectory(true);
        }

        /// <summary>
        /// The folder of the program (entryAssembly) or of this library; the assemblies stand
        /// together, so both are the same folder unless a host loads the library from elsewhere.
        /// </summary>
        public static string GetCurrentDirectory(bool entryAssembly)
        {
            Assembly asm = entryAssembly ? Assembly.GetEntryAssembly() : null;
            if (asm == null)
            {
                asm = typeof(ReflectionHelper).Assembly;
            }
            return Path.GetDirectoryName(new Uri(asm.CodeBase).LocalPath);
        }
        #endregion

        #region Types
        /// <summary>
        /// True when t is a class that can be created and implements the interface.
        /// </summary>
        public static bool ImplementsInterface(this Type t, Type interfaceType)
        {
            return t != null && t.IsClass && !t.IsAbstract && interfaceType.IsAssignableFrom(t);
        }

        /// <summary>
        /// The types that implement the interface in the assemblies beside the program.
        /// </summary>
        public static List<TypeInfo> GetTypes(Type interfaceType)
        {
            string dir = GetCurrentDirectory(false);
            List<string> files = new List<string>(Directory.GetFiles(dir, "*.exe"));
            files.AddRange(Directory.GetFiles(dir, "*.dll"));
            return GetTypes(files.ToArray(), interfaceType);
        }

        public static List<TypeInfo> GetTypes(string[] files, Type interfaceType)
        {
            return GetTypes(files, new Type[] { interfaceType });
        }

        /// <summary>
        /// The types in the given assembly files that implement any of the interfaces. A file
        /// that is no .NET assembly, or does not load, is skipped, and so is a type that does not load.
        /// </summary>
        public static List<TypeInfo> GetTypes(string[] files, Type[] interfaceTypes)
        {
            List<TypeInfo> result = new List<TypeInfo>();
            string coreName = typeof(ReflectionHelper).Assembly.GetName().Name;
            foreach (string file in files)
            {
                Type[] types;
                try
                {
                    Assembly asm = Assembly.LoadFrom(file);
                    if (asm != typeof(ReflectionHelper).Assembly
                        && !Array.Exists(asm.GetReferencedAssemblies(), delegate(AssemblyName n) { return n.Name == coreName; }))
                    {
                        continue;
                    }
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types;
                }
                catch (Exception ex)
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.LogDebug, "Skipped " + file + ": " + ex.Message);
                    continue;
                }
                foreach (Type t in types)
                {
                    try
                    {
                        foreach (Type interfaceType in interfaceTypes)
                        {
                            if (t != null && t.ImplementsInterface(interfaceType))
                            {
                                result.Add(interfaceType == typeof(IComponent) ? new ComponentTypeInfo(t) : new TypeInfo(t));
                                break;
                            }
                        }
                    }
                    catch (TypeLoadException ex)
                    {
                        // A type that cannot load (it needs an assembly no longer beside it) is skipped, as an
                        // assembly that cannot load is
                        DebugLog.Write(DebugLog.LOGLEVEL.LogDebug, "Skipped " + t.FullName + ": " + ex.Message);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the assembly that the TypeInfo names and creates the type with its default
        /// constructor.
        /// </summary>
        public static object CreateInstance(TypeInfo typeInfo)
        {
            Assembly asm = Assembly.LoadFrom(typeInfo.AssemblyPath);
            Type t = asm.GetType(typeInfo.FullName, true);
            return Activator.CreateInstance(t);
        }
        #endregion

        #region Components by name
        private static Dictionary<string, TypeInfo> ComponentsByName
        {
            get
            {
                lock (lockObj)
                {
                    if (componentsByName == null)
                    {
                        componentsByName = new Dictionary<string, TypeInfo>();
                        foreach (TypeInfo ti in GetTypes(typeof(IComponent)))
                        {
                            try
                            {
                                using (IComponent component = (IComponent)CreateInstance(ti))
                                {
                                    if (component.Name != null && !componentsByName.ContainsKey(component.Name))
                                    {
                                        componentsByName.Add(component.Name, ti);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                DebugLog.Write(DebugLog.LOGLEVEL.LogDebug, "Could not create " + ti + ": " + ex.Message);
                            }
                        }
                    }
                    return componentsByName;
                }
            }
        }

        /// <summary>
        /// True when a component of that name stands beside the program.
        /// </summary>
        public static bool ComponentExists(string name)
        {
            return name != null && ComponentsByName.ContainsKey(name);
        }

        /// <summary>
        /// Creates the component of that name, or returns null when there is none.
        /// </summary>
        public static IComponent CreateComponent(string name)
        {
            TypeInfo ti;
            if (name != null && ComponentsByName.TryGetValue(name, out ti))
            {
                return (IComponent)CreateInstance(ti);
            }
            return null;
        }

        /// <summary>
        /// Creates the component of that name, starts it with the parameters and disposes of it
        /// when Start returns. Returns what Start returned, or null when there is no such
        /// component.
        /// </summary>
        public static object RunComponent(string name, params object[] parameters)
        {
            IComponent component = CreateComponent(name);
            if (component == null)
            {
                return null;
            }
            try
            {
                return component.Start(parameters);
            }
            finally
            {
                component.Dispose();
            }
        }
        #endregion

        #region Properties by name
        public static object GetProperty(object obj, string name)
        {
            return obj.GetType().GetProperty(name).GetValue(obj, null);
        }

        public static void SetProperty(object obj, string name, object value)
        {
            obj.GetType().GetProperty(name).SetValue(obj, value, null);
        }
        #endregion
    }
}
