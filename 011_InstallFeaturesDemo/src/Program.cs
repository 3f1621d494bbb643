/*
 * Installs a package whose path, without its extension, is passed as the first argument, then
 * removes the package files. The package is a desktop .msi or a device .cab. Main asks FindMSIexec
 * first. Only when no desktop installer is found does it fall back to wceload, where Architecture
 * and the registry check IsCV41 pick the cab name, and CV41_Support may swap in a different
 * installer process. The chosen process runs for up to the timeout, after which every file in the
 * argument's folder whose name starts with the argument's file name is deleted. Log appends each
 * step to Install.txt and reopens the file on every call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace InstallFeaturesDemo
{
    class Program
    {
        private const string MSI_Exec = "C:\\Windows\\System32\\MSIexec.exe";
        /// <summary>
        /// {0} is args[0], so "\Temp\Feature" becomes /i "\Temp\Feature.msi" /q for a quiet
        /// install.
        /// </summary>
        private const string MSI_Parameters = "/i \"{0}.msi\" /q";
        private const string wceLoad = @"\windows\wceload.exe";
        /// <summary>
        /// {0} takes args[0] plus any suffix Main adds, e.g. "\Temp\Feature.x86" gives
        /// "\Temp\Feature.x86.cab" /Silent.
        /// </summary>
        private const string wceLoad_Parameters = "\"{0}.cab\" /Silent";
        /// <summary>
        /// 3 × 60 × 1000 = 180000 ms, three minutes; after that Main stops waiting but still goes
        /// on to delete the files, and the installer is not stopped.
        /// </summary>
        private const int timeout = 3 * 60 * 1000;

        /// <summary>
        /// args[0] is the package path without extension; it drives both the installer arguments
        /// and the name pattern of the files deleted afterwards.
        /// </summary>
        static void Main(string[] args)
        {
            Log("startup");
            Architecture arch = new Architecture();

            if (args != null && args.Length > 0)
            {
                Process process = new Process();
                // The desktop installer is checked first, so a system with MSIexec at this path
                // (or on the PATH) always gets the .msi, whatever its processor.
                string msiExec = FindMSIexec();
                if (msiExec != null)
                {
                    process.StartInfo.FileName = msiExec;
                    process.StartInfo.Arguments = string.Format(MSI_Parameters, args[0]);
                }
                else if (File.Exists(wceLoad))
                {
                    process.StartInfo.FileName = wceLoad;
                    // Only x86 devices get a suffixed cab name; ARM and unrecognised processors
                    // use the plain "{args[0]}.cab".
                    if (arch.IsX86)
                    {
                        // A CV41 model first gets wceload with "{args[0]}.CV41.cab". That is kept
                        // only when CV41_Support cannot build its own process, which happens when
                        // the .x86.cab, the target folder or the tool is missing.
                        if (IsCV41())
                        {
                            process.StartInfo.Arguments = string.Format(wceLoad_Parameters, args[0] + '.' + CV41);
                            Process cv41process = CV41_Support.GetCV41InstallProcess(args[0]);
                            if (cv41process != null)
                            {
                                // The replacement discards the wceload process and its arguments,
                                // so the CV41 device installs the copied .x86.cab through that
                                // tool instead.
                                process = cv41process;
                            }
                        }
                        else
                        {
                            process.StartInfo.Arguments = string.Format(wceLoad_Parameters, args[0] + '.' + x86);
                        }
                    }
                    else
                    {
                        process.StartInfo.Arguments = string.Format(wceLoad_Parameters, args[0]);
                    }
                }
                if (process != null)
                {
                    Log(process.StartInfo.FileName + " " + process.StartInfo.Arguments);
                    // WaitForExit returns false on timeout without ending the installer; the
                    // cleanup below runs in both cases.
                    if (process.Start())
                    {
                        Log("Install process started");
                        if (process.WaitForExit(timeout))
                        {
                            Log("Install process ended");
                        }
                        else
                        {
                            Log("Install process timed out");
                        }
                        Log("Deleting files...");
                        string[] filesToDelete = new string[0];
                        // The pattern is the argument's file name plus "*.*" in its folder, so
                        // "\Temp\Feature" matches Feature.msi, Feature.x86.cab and any other file
                        // whose name starts with Feature. A failure here, such as a missing
                        // folder, leaves the array empty, and nothing is deleted.
                        try
                        {
                            // delete all the cab/msi and the setup.dll
                            filesToDelete = Directory.GetFiles(Path.GetDirectoryName(args[0]), Path.GetFileName(args[0]) + "*.*");
                        }
                        catch (Exception ex)
                        {
                            Log("Failed to get list of files to delete\r\n" + ex.ToString());
                        }
                        if (filesToDelete != null && filesToDelete.Length > 0)
                        {
                            for (int i = 0; i < filesToDelete.Length; i++)
                            {
                                // Each file is tried on its own, so one failed delete is logged
                                // and the remaining files are still attempted.
                                try
                                {
                                    FileInfo fi = new FileInfo(filesToDelete[i]);
                                    // The XOR runs only when the read-only bit is set, so it
                                    // clears that bit and keeps every other attribute; File.Delete
                                    // throws on a read-only file.
                                    if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                    {
                                        fi.Attributes ^= FileAttributes.ReadOnly;
                                    }
                                    Log("Deleting " + filesToDelete[i]);
                                    File.Delete(filesToDelete[i]);
                                }
                                catch (Exception ex)
                                {
                                    Log(ex.ToString());
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Without arguments nothing is installed or deleted; the user is told and the log
                // records it.
                MessageBox.Show("No parameters passed!");
                Log("No parameters passed!");
            }
        }

        /// <summary>
        /// MSIexec at its place in the system folder, else the first one on the PATH; null when
        /// there is none.
        /// </summary>
        private static string FindMSIexec()
        {
            if (File.Exists(MSI_Exec))
                return MSI_Exec;
            // A missing PATH becomes one empty entry, and Path.Combine then yields the bare name,
            // checked against the current directory. The name is the part of MSI_Exec after its
            // last backslash, "MSIexec.exe".
            foreach (string dir in (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator))
            {
                string path = Path.Combine(dir, MSI_Exec.Substring(MSI_Exec.LastIndexOf('\\') + 1));
                if (File.Exists(path))
                    return path;
            }
            return null;
        }

        /// <summary>
        /// Opens Install.txt in append mode next to the running assembly, writes one time-stamped
        /// line and closes it. Each entry is therefore on disk before the next step, and lines from
        /// earlier runs are kept.
        /// </summary>
        private static void Log(string message)
        {
            StreamWriter streamOut = null;
            // find the local directory for the exe, remember that the type of exe is dictated
            // by the cab service, so we can't take the "standard" approach
            string execPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            // need to strip out the 'file:\' (or Mono's 'file:') from the log path
            execPath = execPath.Replace(@"file:\", string.Empty).Replace("file:", string.Empty);
            // A write failure is shown in a message box rather than thrown, so a logging problem
            // does not end the install; the finally closes the writer whenever it was opened.
            try
            {
                streamOut = new StreamWriter(Path.Combine(execPath, "Install.txt"), true);
                streamOut.WriteLine(DateTime.Now.ToString() + ' ' + message);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                if (streamOut != null)
                {
                    streamOut.Close();
                    streamOut = null;
                }
            }
        }

        /// <summary>
        /// Registry location read by IsCV41: the value Model under HKEY_LOCAL_MACHINE\Platform.
        /// CV41 and x86 are also the suffixes Main inserts between the argument and ".cab".
        /// </summary>
        const string modelKeyPath = "Platform";
        const string modelValueName = "Model";
        const string CV41 = "CV41";
        const string x86 = "x86";

        /// <summary>
        /// True only when the Model value exists and, uppercased, contains "CV41", e.g. "cv41-a"
        /// matches. Any exception, such as a non-string value failing the cast, yields false, and
        /// the key is closed in every case.
        /// </summary>
        private static bool IsCV41()
        {
            bool returnT = false;
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(modelKeyPath);
                if ((key != null) &&
                    (new List<string>(key.GetValueNames()).Contains(modelValueName)) &&
                    ((((string)key.GetValue(modelValueName)).ToUpper().IndexOf(CV41) >= 0)))
                {
                    returnT = true;
                }
            }
            catch
            {
                returnT = false;
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
            return returnT;
        }


    }

    /// <summary>
    /// Sets processor flags once at construction; Main reads IsX86 to choose the cab name.
    /// </summary>
    class Architecture
    {
        /// <summary>
        /// Values of wProcessorArch; GetCEProcessor compares only against ARM (5).
        /// </summary>
        public enum ProcessorArchitecture
        {
            PROCESSOR_ARCHITECTURE_INTEL = 0,
            PROCESSOR_ARCHITECTURE_MIPS = 1,
            PROCESSOR_ARCHITECTURE_ALPHA = 2,
            PROCESSOR_ARCHITECTURE_PPC = 3,
            PROCESSOR_ARCHITECTURE_SHX = 4,
            PROCESSOR_ARCHITECTURE_ARM = 5,
            PROCESSOR_ARCHITECTURE_IA64 = 6,
            PROCESSOR_ARCHITECTURE_ALPHA64 = 7,
            PROCESSOR_ARCHITECTURE_UNKNOWN = 65535
        }

        /// <summary>
        /// Result of GetCEProcessor, which the constructor maps onto the flags.
        /// </summary>
        private enum ProcessorType
        {
            Unknown = 0,
            ARMV4I = 1,
            x86 = 2
        }

        /// <summary>
        /// Layout for CE versions before 5. The first four bytes are read as one int, and the
        /// processor architecture is its low 16 bits. Pointer fields are uint, fixed at 32 bits.
        /// </summary>
        public struct SYSTEM_INFO_WCE30
        {
            [MarshalAs(UnmanagedType.U4)]
            public int dwOemId;
            [MarshalAs(UnmanagedType.U2)]
            public short wProcessorArch;
            [MarshalAs(UnmanagedType.U2)]
            public short wReserved;
            [MarshalAs(UnmanagedType.U4)]
            public int dwPageSize;
            public uint lpMinimumApplicationAddress;
            public uint lpMaximumApplicationAddress;
            [MarshalAs(UnmanagedType.U4)]
            public int dwActiveProcessorMask;
            [MarshalAs(UnmanagedType.U4)]
            public int dwNumberOfProcessors;
            [MarshalAs(UnmanagedType.U4)]
            public int dwProcessorType;
            [MarshalAs(UnmanagedType.U4)]
            public int dwAllocationGranularity;
            [MarshalAs(UnmanagedType.U2)]
            public short dwProcessorLevel;
            [MarshalAs(UnmanagedType.U2)]
            public short dwProcessorRevision;
        }

        /// <summary>
        /// Same layout as SYSTEM_INFO_WCE30, except that the first four bytes are split into the
        /// architecture and a reserved short.
        /// </summary>
        public struct SYSTEM_INFO_WCE50
        {
            [MarshalAs(UnmanagedType.U2)]
            public short wProcessorArch;
            [MarshalAs(UnmanagedType.U2)]
            public short wReserved;
            [MarshalAs(UnmanagedType.U4)]
            public int dwPageSize;
            public uint lpMinimumApplicationAddress;
            public uint lpMaximumApplicationAddress;
            [MarshalAs(UnmanagedType.U4)]
            public int dwActiveProcessorMask;
            [MarshalAs(UnmanagedType.U4)]
            public int dwNumberOfProcessors;
            [MarshalAs(UnmanagedType.U4)]
            public int dwProcessorType;
            [MarshalAs(UnmanagedType.U4)]
            public int dwAllocationGranularity;
            [MarshalAs(UnmanagedType.U2)]
            public short dwProcessorLevel;
            [MarshalAs(UnmanagedType.U2)]
            public short dwProcessorRevision;
        }

        /// <summary>
        /// Both imports bind the same GetSystemInfo entry point; they differ only in the struct the
        /// result is read into.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetSystemInfo", SetLastError = true)]
        public static extern void GetSystemInfo30(out SYSTEM_INFO_WCE30 pSi);

        [DllImport("coredll.dll", EntryPoint = "GetSystemInfo", SetLastError = true)]
        public static extern void GetSystemInfo50(out SYSTEM_INFO_WCE50 pSi);

        private bool isARM = false;
        public bool IsARM
        {
            get { return isARM; }
        }

        private bool isX86 = false;
        public bool IsX86
        {
            get { return isX86; }
        }

        private bool is64Bit = false;
        public bool Is64Bit
        {
            get { return is64Bit; }
        }

        /// <summary>
        /// On Windows CE the processor is queried natively. Elsewhere only pointer size counts, so
        /// a 32-bit process is flagged x86 and a 64-bit one Is64Bit, whatever the processor. Any
        /// other size leaves all flags false.
        /// </summary>
        public Architecture()
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                Architecture.ProcessorType proc = GetCEProcessor();

                // GetCEProcessor returns Unknown only off CE, so from here the result is ARMV4I or
                // x86.
                switch (proc)
                {
                    case ProcessorType.x86:
                        isX86 = true;
                        isARM = false;
                        is64Bit = false;
                        break;
                    case ProcessorType.ARMV4I:
                        isX86 = false;
                        isARM = true;
                        is64Bit = false;
                        break;
                    default:
                        isX86 = false;
                        isARM = false;
                        is64Bit = false;
                        break;
                }
            }
            else
            {
                if (IntPtr.Size == 4)
                {
                    isX86 = true;
                    isARM = false;
                    is64Bit = false;
                }
                else if (IntPtr.Size == 8)
                {
                    isX86 = false;
                    isARM = false;
                    is64Bit = true;
                }
            }
        }

        private Architecture.ProcessorType GetCEProcessor()
        {
            Architecture.ProcessorType procType = ProcessorType.Unknown;
            
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                // Major version 5 and later read the architecture as a separate short; earlier
                // versions take the low 16 bits of dwOemId. Example: a value of 5 in either place
                // gives ARMV4I.
                if (Environment.OSVersion.Version.Major >= 5)
                {
                    SYSTEM_INFO_WCE50 rSysInfo;
                    GetSystemInfo50(out rSysInfo);

                    // Snag the data
                    if (rSysInfo.wProcessorArch == (short)ProcessorArchitecture.PROCESSOR_ARCHITECTURE_ARM)
                    {
                        procType = ProcessorType.ARMV4I;
                    }
                    else
                    {
                        // non-ARM processors are treated as x86
                        procType = ProcessorType.x86;
                    }
                }
                else
                {
                    SYSTEM_INFO_WCE30 rSysInfo;
                    GetSystemInfo30(out rSysInfo);

                    // Snag the data
                    if ((short)(rSysInfo.dwOemId & 0xFFFF) == (short)ProcessorArchitecture.PROCESSOR_ARCHITECTURE_ARM)
                    {
                        procType = ProcessorType.ARMV4I;
                    }
                    else
                    {
                        // non-ARM processors are treated as x86
                        procType = ProcessorType.x86;
                    }
                }
            }

            return procType;
        }
    }


    /// <summary>
    /// Prepares a CV41 device install. It copies "{arg0}.x86.cab" into \System\Cabfiles and builds
    /// a process that runs the tool at autoCabFullPath on that copy.
    /// </summary>
    public class CV41_Support
    {
        const string destPath = @"\System\Cabfiles";
        const string autoCabFullPath = @"\System\Intermec\Autocab.exe";
        const string cabNameFormat = @"{0}.x86.cab";
        const string autoCabParametersFormat = "-File:\"{0}\" -Force -Quiet=1 -Show=0";

        /// <summary>
        /// Returns null when arg0 is empty, when the source cab or target folder is missing, or
        /// when the tool is missing, and Main then keeps its wceload process. In the last case the
        /// copy has still been made. Example: "\Temp\Feature" copies \Temp\Feature.x86.cab to
        /// \System\Cabfiles\Feature.x86.cab.
        /// </summary>
        public static Process GetCV41InstallProcess(string arg0)
        {
            Process returnT = null;
            if (!string.IsNullOrEmpty(arg0))
            {
                string sourcePath = string.Format(cabNameFormat, arg0);
                if (File.Exists(sourcePath) && Directory.Exists(destPath))
                {
                    string destFullPath = Path.Combine(destPath, Path.GetFileName(sourcePath));
                    FileInfo fi;
                    // An older copy is made writable and removed first, because File.Copy without
                    // overwrite throws when the target exists.
                    if (File.Exists(destFullPath))
                    {
                        fi = new FileInfo(destFullPath);
                        if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            fi.Attributes ^= FileAttributes.ReadOnly;
                        }
                        File.Delete(destFullPath);
                    }
                    // The copy is marked read-only; it lies outside the argument's folder, so
                    // Main's cleanup does not delete it.
                    File.Copy(sourcePath, destFullPath);
                    fi = new FileInfo(destFullPath);
                    if ((fi.Attributes & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
                    {
                        fi.Attributes |= FileAttributes.ReadOnly;
                    }
                    if (File.Exists(autoCabFullPath))
                    {
                        returnT = new Process();
                        returnT.StartInfo.FileName = autoCabFullPath;
                        // The argument is the copied cab's full path in quotes, followed by the
                        // fixed switches -Force, -Quiet=1 and -Show=0.
                        returnT.StartInfo.Arguments = string.Format(autoCabParametersFormat, destFullPath);
                    }
                }
            }
            return returnT;
        }
    }
}
