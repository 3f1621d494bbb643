using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Reads PROCESSENTRY32 as a raw byte buffer instead of a marshalled struct, so the size and
    /// offset constants must match the native layout exactly.
    /// </summary>
    internal class RunningProcesses
    {
        // read more about these values in the Platform Builder Drop-In CD help file

        // A value that specifies to take a snapshot of all processes in the system
        private const int SNAPPROCESS = 2;
 
        // A value that excludes the heap list. If this use this flag in the call to function 
        // CreateToolhelp32Snapshot the captured snapshot will not include the heap list.
        private const int SNAPNOHEAPS = 0x40000000;
 
        // Size of the PROCESSENTRY32 data
        private const int PROCESSENTRY32_Size = 564;
 
        // Offset from the beginning of the struct to the executable name
        private const int PROCESSENTRY32_ExeNameOffset = 36;
 
        // Total size of executable name
        private const int MAX_PATH = 260;
 
        // A value for uninitialized handles 
        private const int INVALID_HANDLE = -1;


        // declare the PInvoke functions

        /// <summary>
        /// This function takes a snapshot of the currently running processes in the system.
        /// </summary>
        /// <param name="flags">See SNAPPROCESS and SNAPNOHEAPS constants above.</param>
        /// <param name="processid">Must be zero</param>
        /// <returns>Returns an open handle on the taken snapshot upon success and must be closed upon 
        /// successful completion of using it. Returns INVALID_HANDLE upon failure.</returns>
        [DllImport("toolhelp.dll", SetLastError = true)]
        protected static extern IntPtr CreateToolhelp32Snapshot(uint flags, uint processid);
        
        /// <summary>
        /// This function closes an open object handle.
        /// </summary>
        /// <param name="handle">The handle to close.</param>
        /// <returns>Returns TRUE upon success and FALSE upon failure. Use GetLastError to get additional 
        /// error information.</returns>
        [DllImport("toolhelp.dll", SetLastError = true)]
        protected static extern int CloseToolhelp32Snapshot(IntPtr handle);
 
        /// <summary>
        /// Gets information about the first process encountered in a system snapshot.
        /// </summary>
        /// <param name="handle">An open handle to a process snapshot.</param>
        /// <param name="pe">Pointer to a PROCESSENTRY32 data structure containing process information.</param>
        /// <returns>Returns TRUE if the first entry of the process list has been copied to the buffer or FALSE 
        /// otherwise. Use GetLastError to get additional error information.</returns>
        [DllImport("toolhelp.dll", SetLastError = true)]
        protected static extern int Process32First(IntPtr handle, byte[] pe);
 
        /// <summary>
        /// Gets information about the next process recorded in a system snapshot.
        /// </summary>
        /// <param name="handle">An open handle to a process snapshot.</param>
        /// <param name="pe">Pointer to a PROCESSENTRY32 data structure containing process information. The 
        /// structure is user allocated and filled with information by the Process32First function.</param>
        /// <returns>Returns TRUE if the next entry of the process list has been copied to the buffer or FALSE 
        /// otherwise. Use GetLastError to get additional error information.</returns>
        [DllImport("toolhelp.dll", SetLastError = true)]
        protected static extern int Process32Next(IntPtr handle, byte[] pe);

        /// <summary>
        /// Lists the executable names of the currently running processes.
        /// </summary>
        /// <returns>List of executable names.</returns>
        public static List<string> GetListOfRunningProcesses()
        {
            List<string> processList = new List<string>();
            // uninitialized handle
            IntPtr handle = IntPtr.Zero;
 
            try
            {
                // get a list of all the current running process names
                handle = CreateToolhelp32Snapshot(SNAPPROCESS | SNAPNOHEAPS, 0);
                // Both a zero handle and -1 count as a failed snapshot.
                if ((handle != IntPtr.Zero) && (handle.ToInt32() != INVALID_HANDLE))
                {
                    // The first four bytes of the buffer are dwSize. They must hold the buffer
                    // size (564, little-endian) before Process32First is called.
                    byte[] pe = new byte[PROCESSENTRY32_Size];
                    Array.Copy(BitConverter.GetBytes(PROCESSENTRY32_Size), pe, 4);
                    int last = Process32First(handle, pe);
                    // Any return other than 1 ends the walk, including the normal end of the list.
                    // A snapshot with no entries gives an empty list.
                    while (last == 1)
                    {
                        // Reads 260 bytes from offset 36, which is 130 UTF-16 characters.
                        // Cutting at the first NUL drops what follows the terminator.
                        processList.Add(Encoding.Unicode.GetString(pe, PROCESSENTRY32_ExeNameOffset, MAX_PATH).Split('\0')[0]);
                        last = Process32Next(handle, pe);
                    }
                }
                else 
                {
                    // Capture OS error
                    int lastError = Marshal.GetLastWin32Error();
                    // Logs only when the OS actually set an error code.
                    if (lastError != 0)
                    {
                        Intermec.Components.DebugLog.Write(Intermec.Components.DebugLog.LOGLEVEL.ERROR, "ValidateComponents.exe- Failed to get list of running processes. Error code = " + lastError);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the caller gets the names collected
                // before the failure.
                Intermec.Components.DebugLog.Write(Intermec.Components.DebugLog.LOGLEVEL.ERROR, ex.ToString());
            }
            finally
            {
                // free the snapshot handle
                if (handle != IntPtr.Zero)
                {
                    // Runs on every path once the snapshot call has returned a nonzero handle.
                    CloseToolhelp32Snapshot(handle);
                    handle = IntPtr.Zero;
                }
            }

            // Never null. On any failure the list is empty or partial.
            return processList;
        }
    }
}
