namespace Intermec.Components
{
    using System;
    using System.Collections.Generic;
    using System.Resources;

    /// <summary>
    /// The values that the parts of one process share by key, and the resources of each
    /// component, read from the file &lt;root&gt;.resources (and &lt;root&gt;.&lt;culture&gt;.resources)
    /// beside the program.
    /// </summary>
    public static class ObjectStore
    {
        #region Fields
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static readonly Dictionary<string, ResourceManager> resourceManagers = new Dictionary<string, ResourceManager>();
        private static string resourceRoot = string.Empty;
        #endregion

        #region Shared values
        /// <summary>
        /// The value stored under key, or null.
        /// </summary>
        public static object Get(string key)
        {
            lock (values)
            {
                object value;
                return values.TryGetValue(key, out value) ? value : null;
            }
        }

        public static void Set(string key, object value)
        {
            lock (values)
            {
                values[key] = value;
            }
        }
        #endregion

        #region Resources
        /// <summary>
        /// The root that GetString(name) and GetObject(name) read from.
        /// </summary>
        public static void SetResouceRoot(string root)
        {
            resourceRoot = root;
        }

        public static string GetString(string name)
        {
            return GetString(resourceRoot, name);
        }

        public static object GetObject(string name)
        {
            return GetObject(resourceRoot, name);
        }

        /// <summary>
        /// The string resource, or null when the root has no file or no such name.
        /// </summary>
        public static string GetString(string root, string name)
        {
            try
            {
                ResourceManager rm = GetResourceManager(root);
                return rm == null ? null : rm.GetString(name);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        /// <summary>
        /// The object resource, or null when the root has no file or no such name.
        /// </summary>
        public static object GetObject(string root, string name)
        {
            try
            {
                ResourceManager rm = GetResourceManager(root);
                return rm == null ? null : rm.GetObject(name);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        private static ResourceManager GetResourceManager(string root)
        {
            if (string.IsNullOrEmpty(root))
            {
                return null;
            }
            lock (resourceManagers)
            {
                ResourceManager rm;
                if (!resourceManagers.TryGetValue(root, out rm))
                {
                    rm = ResourceManager.CreateFileBasedResourceManager(root, ReflectionHelper.GetCurrentDirectory(false), null);
                    resourceManagers.Add(root, rm);
                }
                return rm;
            }
        }
        #endregion
    }
}
