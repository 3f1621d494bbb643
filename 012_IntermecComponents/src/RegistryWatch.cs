/*
 * Watches a registry key through the Windows CE registry-notification calls and raises
 * RegistryKeyChanged from a background thread whenever a value is set or a name changes under it.
 * Either constructor opens the key under a predefined root handle, asks for a notification handle
 * and starts the watch thread; a zero notification handle makes construction throw. The thread
 * waits on that handle and a shutdown event together, raises the event, then re-arms the
 * notification. Dispose signals the shutdown event, closes every handle and finally aborts the
 * thread.
 */
#region Using Directives

using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;

#endregion

namespace Intermec.Components
{
    /// <summary>
    /// Watch a specified registry value.  The callback will be executed,
    /// via the <c>RegistryKeyChanged</c> event, when the string changes.
    /// </summary>
    public class RegistryWatch : IDisposable
    {
        #region Compact Framework P/Invokes

        /// <summary>
        /// Combined by OR into the notification filter: 0x1 | 0x4 = 0x5, so both name changes and
        /// value writes are reported.
        /// </summary>
        private const long REG_NOTIFY_CHANGE_NAME = 0x00000001L;
        private const long REG_NOTIFY_CHANGE_LAST_SET = 0x00000004L;
        /// <summary>
        /// WaitForMultipleObjects returns this after the 3000 ms wait with nothing signalled; the
        /// watch loop treats it like a change and keeps waiting.
        /// </summary>
        private const int WAIT_TIMEOUT = 258;

        [DllImport("coredll.dll")]
        static extern IntPtr CeFindFirstRegChange(IntPtr key, bool watchSubtree, Int64 filter);

        [DllImport("coredll.dll")]
        static extern bool CeFindNextRegChange(IntPtr handle);

        [DllImport("coredll.dll")]
        static extern bool CeFindCloseRegChange(IntPtr handle);

        [DllImport("coredll.dll")]
        static extern int RegOpenKeyEx(uint hKey, string lpSubKey, uint ulOptions, int samDesired, out IntPtr phkResult);

        [DllImport("coredll.dll")]
        static extern int RegCloseKey(IntPtr hKey);

        /// <summary>
        /// Each member's value is the predefined root handle, cast to uint for RegOpenKeyEx.
        /// </summary>
        internal enum RootRegKeys : uint
        {
            HKEY_CLASSES_ROOT = 0x80000000,
            HKEY_CURRENT_USER = 0x80000001,
            HKEY_LOCAL_MACHINE = 0x80000002,
            HKEY_USERS = 0x80000003,
        };
        
        #endregion

        #region Fields

        // Watches the specified registry key for changes
        private Microsoft.Win32.RegistryKey key;
        IntPtr keyHandle = IntPtr.Zero;
        IntPtr watchHandle = IntPtr.Zero;

        Thread watchThread;
        /// <summary>
        /// Created per instance; Dispose signals it so the waiting thread returns index 1 and
        /// leaves its loop.
        /// </summary>
        IntPtr shutdownHandle = PInvoke.CreateEvent(false, null);

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="regPath">The registry path.</param> 
        /// <param name="watchSubtree">Sets if subtree path should be watched.</param> 
        public RegistryWatch(string regPath, bool watchSubtree)
        {
            // Local machine stays the root when the path starts with none of the four known root
            // names.
            RootRegKeys rootKey = RootRegKeys.HKEY_LOCAL_MACHINE;
            if (!string.IsNullOrEmpty(regPath))
            {
                if (regPath.StartsWith(Microsoft.Win32.Registry.LocalMachine.Name))
                {
                    rootKey = RootRegKeys.HKEY_LOCAL_MACHINE;
                }
                else if (regPath.StartsWith(Microsoft.Win32.Registry.ClassesRoot.Name))
                {
                    rootKey = RootRegKeys.HKEY_CLASSES_ROOT;
                }
                else if (regPath.StartsWith(Microsoft.Win32.Registry.CurrentUser.Name))
                {
                    rootKey = RootRegKeys.HKEY_CURRENT_USER;
                }
                else if (regPath.StartsWith(Microsoft.Win32.Registry.Users.Name))
                {
                    rootKey = RootRegKeys.HKEY_USERS;
                }

                // Strips the root segment, so "HKEY_LOCAL_MACHINE\Software\X" becomes
                // "Software\X"; a path without a backslash is passed on unchanged.
                if (regPath.IndexOf('\\') > 0)
                {
                    if (regPath.Length > regPath.IndexOf('\\'))
                    {
                        regPath = regPath.Substring(regPath.IndexOf('\\') + 1);
                    }
                    else
                    {
                        regPath = string.Empty;
                    }
                }

                //
                // The P/Invokes are here to avoid Registry.CurrentUser issues with ce.notify registry (when restart is required)
                //

                RegOpenKeyEx((uint)rootKey, regPath, 0, 0, out keyHandle);
                // If this returns zero, StartWatchThread throws and no thread is started.
                watchHandle = CeFindFirstRegChange(keyHandle, watchSubtree, REG_NOTIFY_CHANGE_NAME | REG_NOTIFY_CHANGE_LAST_SET);
                
                StartWatchThread();
            }
            else
            {
                throw new NullReferenceException("Path must not be empty");
            }
        }

        /// <summary>
        /// Takes the root directly and asks for a notification only when RegOpenKeyEx returns 0; on
        /// any other result watchHandle stays zero and StartWatchThread throws.
        /// </summary>
        internal RegistryWatch(RootRegKeys root, string keyPath, bool watchSubtree)
        {
            if (RegOpenKeyEx((uint)root, keyPath, 0, 0, out keyHandle) == 0)
            {
                watchHandle = CeFindFirstRegChange(keyHandle, watchSubtree, REG_NOTIFY_CHANGE_NAME | REG_NOTIFY_CHANGE_LAST_SET);
            }

            StartWatchThread();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registry key changed event
        /// </summary>
        public event Action RegistryKeyChanged;

        /// <summary>
        /// Needs a non-zero watchHandle. The thread is a background thread, so it does not keep the
        /// process alive.
        /// </summary>
        private void StartWatchThread()
        {
            if (watchHandle != IntPtr.Zero)
            {
                watchThread = new Thread(new ThreadStart(WatchThreadMethod));
                watchThread.IsBackground = true;
                watchThread.Name = "Shared.RegWatch.WatchThreadMethod";
                watchThread.Start();
            }
            else
            {
                throw new NullReferenceException();
            }
        }

        private void WatchThreadMethod()
        {
            // The order matters: the wait result is the index of the signalled handle, so 0 means
            // a change and 1 means shutdown.
            List<IntPtr> waitFor = new List<IntPtr>();
            waitFor.Add(watchHandle);
            waitFor.Add(shutdownHandle);

            // Starts at 0 so the loop is entered. It repeats on 0 (change) or 258 (timeout) and
            // ends on 1 (shutdown) or any other result.
            int retVal = 0;

            // Wait for a change to occur until shutdown is signaled
            while (retVal == 0 || retVal == WAIT_TIMEOUT)
            {
                try
                {
                    retVal = PInvoke.WaitForMultipleObjects(waitFor.ToArray(), false, 3000);

                    // IndexOf(watchHandle) is 0, matching the first slot added above.
                    if (retVal == waitFor.IndexOf(watchHandle))
                    {
                        // The finally re-arms the notification even when a handler throws. The
                        // exception is then swallowed by the outer catch, retVal is still 0, and
                        // watching continues.
                        try
                        {
                            // Fire off event
                            if (RegistryKeyChanged != null)
                            {
                                // Handlers run on the watch thread, not on the thread that
                                // subscribed.
                                RegistryKeyChanged();
                            }
                        }
                        finally
                        {
                            // Setup for the next change
                            CeFindNextRegChange(watchHandle);
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // Abort comes from Dispose; breaking here ends the thread without another
                    // wait.
                    retVal = -1;
                    break;
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Implement IDisposable
        /// </summary>
        public void Dispose()
        {
            // The event is signalled first, with a short sleep so the thread can wake, before its
            // handle is closed.
            if (shutdownHandle != IntPtr.Zero)
            {
                PInvoke.SetEvent(shutdownHandle);
                System.Threading.Thread.Sleep(5);
                PInvoke.CloseHandle(shutdownHandle);
                shutdownHandle = IntPtr.Zero;
            }

            if (watchHandle != IntPtr.Zero)
            {
                CeFindCloseRegChange(watchHandle);
                watchHandle = IntPtr.Zero;
            }

            if (key != null)
            {
                key.Close();
                key = null;
            }

            if (keyHandle != IntPtr.Zero)
            {
                RegCloseKey(keyHandle);
                keyHandle = IntPtr.Zero;
            }

            if (watchThread != null)
            {
                // Abort ends the thread if it did not leave its loop after the shutdown signal.
                watchThread.Abort();
                watchThread = null;
            }
        }

        #endregion
    }
}
