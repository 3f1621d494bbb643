namespace Intermec.Components.UI.AdvancedGraphics
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Tools.Factory creates the imaging factory through Mono's COM interop, whose CoCreateInstance
    /// import (ole32.dll) belongs to mscorlib, and Mono looks for mscorlib's native libraries only
    /// beside mscorlib and in the system's paths. So when this library loads under Mono, ole32.dll
    /// is mapped onto the stand-in beside it (libole32.so, from stubs/native/ole32.c).
    /// </summary>
    internal static class NativeLibraries
    {
        [DllImport("__Internal")]
        private static extern void mono_dllmap_insert(IntPtr assembly, string dll, string func, string tdll, string tfunc);

        [ModuleInitializer]
        internal static void MapOle32()
        {
            if (Type.GetType("Mono.Runtime") != null && Environment.OSVersion.Platform == PlatformID.Unix)
            {
                string folder = Path.GetDirectoryName(typeof(NativeLibraries).Assembly.Location);
                mono_dllmap_insert(IntPtr.Zero, "ole32.dll", null, Path.Combine(folder, "libole32.so"), null);
            }
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Marks the method the runtime runs when the module loads (net48 has no such attribute; the
    /// compiler knows it by name).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
