namespace Intermec.Components
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The OS's event and wait calls (coredll.dll).
    /// </summary>
    public static class PInvoke
    {
        public const int WAIT_OBJECT_0 = 0;
        public const int WAIT_TIMEOUT = 258;
        public const int INFINITE = -1;

        [DllImport("coredll.dll", EntryPoint = "CreateEvent")]
        public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        /// <summary>
        /// An auto-reset event in the given state.
        /// </summary>
        public static IntPtr CreateEvent(bool initialState, string name)
        {
            return CreateEvent(IntPtr.Zero, false, initialState, name);
        }

        [DllImport("coredll.dll")]
        public static extern bool SetEvent(IntPtr hEvent);

        [DllImport("coredll.dll")]
        public static extern bool ResetEvent(IntPtr hEvent);

        /// <summary>
        /// WAIT_OBJECT_0 when the handle was signalled, WAIT_TIMEOUT when the milliseconds ran out.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern int WaitForSingleObject(IntPtr hHandle, int dwMilliseconds);

        [DllImport("coredll.dll", EntryPoint = "WaitForMultipleObjects")]
        private static extern int WaitForMultipleObjects(int nCount, IntPtr[] lpHandles, bool fWaitAll, int dwMilliseconds);

        /// <summary>
        /// The index of the signalled handle, or WAIT_TIMEOUT.
        /// </summary>
        public static int WaitForMultipleObjects(IntPtr[] handles, bool waitAll, int milliseconds)
        {
            return WaitForMultipleObjects(handles.Length, handles, waitAll, milliseconds);
        }

        public static int WaitForMultipleObjects(List<IntPtr> handles, bool waitAll, int milliseconds)
        {
            return WaitForMultipleObjects(handles.ToArray(), waitAll, milliseconds);
        }

        [DllImport("coredll.dll")]
        public static extern bool CloseHandle(IntPtr hObject);
    }
}
