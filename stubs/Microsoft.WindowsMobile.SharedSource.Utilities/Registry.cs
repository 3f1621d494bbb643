// Stand-in for Microsoft.WindowsMobile.SharedSource.Utilities.Registry, the handle-based registry
// helpers of Windows Mobile that 007's calibration tool calls. A handle stands for an open
// Microsoft.Win32.RegistryKey of this machine's registry.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.WindowsMobile.SharedSource.Utilities
{
    public static class Registry
    {
        public enum HKey
        {
            LOCAL_MACHINE
        }

        public enum ValueType
        {
            REG_BINARY = 3
        }

        private static IntPtr ToHandle(Microsoft.Win32.RegistryKey key)
        {
            return key == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(key));
        }

        private static Microsoft.Win32.RegistryKey ToKey(IntPtr handle)
        {
            return (Microsoft.Win32.RegistryKey)GCHandle.FromIntPtr(handle).Target;
        }

        public static IntPtr GetRootKey(HKey root)
        {
            return ToHandle(Microsoft.Win32.Registry.LocalMachine);
        }

        /// <summary>
        /// The subkey opened for writing, or IntPtr.Zero when it does not exist.
        /// </summary>
        public static IntPtr OpenKey(IntPtr parent, string subKey)
        {
            return ToHandle(ToKey(parent).OpenSubKey(subKey, true));
        }

        public static IntPtr CreateKey(IntPtr parent, string subKey)
        {
            return ToHandle(ToKey(parent).CreateSubKey(subKey));
        }

        public static void SetValue(IntPtr key, string name, ValueType type, object value)
        {
            ToKey(key).SetValue(name, value, Microsoft.Win32.RegistryValueKind.Binary);
        }

        /// <summary>
        /// The value, or null when the key has no value of that name.
        /// </summary>
        public static object GetValue(IntPtr key, string name)
        {
            return ToKey(key).GetValue(name);
        }

        public static void RegFlushKey(IntPtr key)
        {
            ToKey(key).Flush();
        }

        public static void CloseKey(IntPtr key)
        {
            GCHandle handle = GCHandle.FromIntPtr(key);
            ((Microsoft.Win32.RegistryKey)handle.Target).Close();
            handle.Free();
        }
    }
}
