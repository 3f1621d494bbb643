/*
 * Lists the executable names of running processes by taking a Toolhelp process snapshot and
 * walking it with Process32First and Process32Next. Each entry lands in one reused raw byte
 * buffer, and the name is read from a fixed offset in it. Failures are logged rather than thrown,
 * so callers always get a list, which may be empty or partial.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    internal class RunningProcesses
    {
        /// <summary>
        /// The snapshot flags are OR'd together at the snapshot call; the size and offset constants
        /// describe the raw entry layout that is read by hand below.
        /// </summary>
        private const int SNAPPROCESS = 0x00000002;
        private const int SNAPNOHEAPS = 0x40000000;
        private const int PROCESSENTRY32_Size = 0x234;
        private const int PROCESSENTRY32_ExeNameOffset = 0x24;
        private const int MAX_PATH = 260;
        private const int INVALID_HANDLE = -1;

        [DllImport("toolhelp.dll", SetLastError = true)]
        protected static extern IntPtr CreateToolhelp32Snapshot(uint flags, uint processid);
        [DllImport("toolhelp.dll", SetLastError = true)]
        protected static extern int CloseToolhelp32Snapshot(IntPtr handle);
        [DllImport("toolhelp.dll", SetLastError = true)]
        protected static extern int Process32First(IntPtr handle, byte[] pe);
        [DllImport("toolhelp.dll", SetLastError = true)]
        protected static extern int Process32Next(IntPtr handle, byte[] pe);

        public static List<string> GetListOfRunningProcesses()
        {
            //Reference: Running a process on Windows CE
            //http://msdn.microsoft.com/en-us/library/aa919605.aspx#vsmcond_topic15                        
            List<string> runningProcesses = new List<string>();

            IntPtr hProcessSnap = IntPtr.Zero;

            try
            {
                // Create snapshot of processes
                hProcessSnap = CreateToolhelp32Snapshot(SNAPPROCESS | SNAPNOHEAPS, 0);                
                // Both zero and -1 are treated as a failed snapshot.
                if (hProcessSnap != IntPtr.Zero && hProcessSnap.ToInt32() != INVALID_HANDLE)
                {
                    byte[] processInfo = new byte[PROCESSENTRY32_Size];
                    // The entry's leading size field must be set before the first call, and the
                    // same buffer is then reused for every entry.
                    Array.Copy(BitConverter.GetBytes(PROCESSENTRY32_Size), processInfo, 4);

                    int r = Process32First(hProcessSnap, processInfo);
                    while (r == 1)
                    {
                        // Reads MAX_PATH bytes, that is 130 UTF-16 characters, starting at byte 36
                        // (0x24) and ending at byte 296, inside the 564-byte buffer; NUL padding
                        // is removed.
                        string name = Encoding.Unicode.GetString(processInfo, PROCESSENTRY32_ExeNameOffset, MAX_PATH).Replace("\0", string.Empty);
                        runningProcesses.Add(name);

                        r = Process32Next(hProcessSnap, processInfo);
                    }
                }
                else
                {
                    // A zero error code skips logging, and the list is returned empty.
                    int iRetVal = Marshal.GetLastWin32Error();
                    if (iRetVal != 0)
                    {                        
                        Intermec.Components.DebugLog.Write(Intermec.Components.DebugLog.LOGLEVEL.ALWAYS, string.Concat("ValidateComponents.exe- Failed to get list of running processes. Error code = ", iRetVal));                                               
                    }
                }
            }
            catch (Exception ex)
            {
                // Entries gathered before the exception are still returned.
                Intermec.Components.DebugLog.Write(Intermec.Components.DebugLog.LOGLEVEL.ALWAYS, ex.ToString());
            }
            finally
            {
                //free the snapshot                
                if (hProcessSnap != IntPtr.Zero)
                {
                    // This runs on every path, including after an exception, so the snapshot
                    // handle is always released.
                    CloseToolhelp32Snapshot(hProcessSnap);                    
                    hProcessSnap = IntPtr.Zero;
                }
            }

            return runningProcesses;
        }
    }
}
