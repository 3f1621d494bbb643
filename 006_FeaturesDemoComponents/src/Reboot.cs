using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    /// <summary>
    /// Contains API's for rebooting the device
    /// </summary>
    public class Reboot
    {
        const string StartUpFolder = @"\Windows\StartUp";

        const string RebootObject = "Reboot Check Box";

        #region PInvokes

        /// <summary>
        /// Flag passed to SetSystemPowerState to request a warm reset.
        /// </summary>
        const int POWER_STATE_RESET = (0x00800000);

        [DllImport("coredll.dll")]
        private static extern int SetSystemPowerState(string state, int stateFlags, int options);

        [DllImport("coredll.dll")]
        private static extern int SHCreateShortcut(string shortCutFilePathAndName, string target);

        [DllImport("coredll.dll")]
        private static extern UInt32 GetModuleFileName(
            IntPtr hModule,
            StringBuilder lpFilename,
            int nSize
        );

        #endregion // PInvokes


        /// <summary>
        /// Creates the shared handler dictionary once per ObjectStore, so every Reboot user sees
        /// the same subscribers.
        /// </summary>
        static Reboot() {
            object obj = ObjectStore.Get(RebootObject);
            if (obj == null) {
                ObjectStore.Set(RebootObject, new Dictionary<string, EventHandler>());
            }
        }
        public static void CleanUpOnNewThread()
        {
            System.Threading.Thread t = new Thread(new ThreadStart(CleanUp));
            // A foreground thread keeps the process alive until cleanup finishes.
            t.IsBackground = false;
            t.Name = "Reboot Clean Up";
            t.Start();
        }
        /// <summary>
        /// This method calls when application initializes, and
        /// deletes itself from the startup directory if it finds it.
        /// </summary>
        /// <remarks>Note that we use this method instead of TempAppEntry since 
        /// we use a shortcut, instead of an application copy.
        /// </remarks>
        public static void CleanUp()
        {
            try
            {
                string exeName = Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);

                /*
                     * If the shortcut exists to run this the process after a warm
                     * boot, then we need to get rid of it. That short cut does
                     * not exist on the CN2. However, it does exists on the 741
                     * and can cause problems.
                     */
                if (File.Exists(Path.Combine(StartUpFolder, exeName) + ".lnk"))
                {
                    // The shortcut name is built the same way WarmBoot builds it: the exe name
                    // without extension plus .lnk.
                    File.Delete(Path.Combine(StartUpFolder, exeName) + ".lnk");
                    Process proc = new Process();
                    proc.StartInfo.FileName = @"\Windows\IQueue.exe";
                    DebugLog.Write(DebugLog.LOGLEVEL.WARN, "Starting IQueue");
                    proc.Start();
                    // Waits at most 100 ms; IQueue keeps running independently.
                    proc.WaitForExit(100);
                }


            }
            catch (Exception e)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.CRITICAL, e.ToString());
            }
        }

        public static void WarmBoot()
        {
            WarmBoot(string.Empty);
        }

        public static void WarmBoot(bool restartThisApp)
        {
            if (restartThisApp)
            {
                WarmBoot(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            }
            else
            {
                WarmBoot(string.Empty);
            }
        }

        public static void WarmBoot(string appToStartAfterWarmboot)
        {
            WarmBoot(appToStartAfterWarmboot, null);
        }

        /// <summary>
        /// Warmboot the unit.
        /// </summary>
        public static void WarmBoot(string appToStartAfterWarmboot, string arguments)
        {
            // Nonexistent paths, including the empty string, skip the shortcut and only reboot.
            if (File.Exists(appToStartAfterWarmboot))
            {
                // The target path is quoted so that paths containing spaces survive; arguments are
                // quoted only if they don't already start with a quote.
                string target = "\"" + appToStartAfterWarmboot + "\"";
                if (!string.IsNullOrEmpty(arguments))
                {
                    if (!arguments.StartsWith("\""))
                    {
                        arguments = "\"" + arguments + "\"";
                    }
                    target += " " + arguments;
                }

                SHCreateShortcut(Path.Combine(StartUpFolder, Path.GetFileNameWithoutExtension(appToStartAfterWarmboot)) + ".lnk", target);
            }
            // Subscribers run before the reset call, since nothing runs after it.
            FireRebootEvent();
            SetSystemPowerState(null, POWER_STATE_RESET, 0);
        }

        public static void WarmBootEntryExe(string arguments)
        {
            WarmBoot(GetCallingExePath(), arguments);
        }

        public static event System.EventHandler Rebooting
        {
            // Fire this event for example when the warm boot message is pressed.
            // This allows for a cleanup before the reboot is executed.
            add
            {
                // The key is the same for every subscriber, so handlers are combined under it.
                string key = new Reboot().GetType().AssemblyQualifiedName;
                Dictionary<string, EventHandler> handlers = (Dictionary<string, EventHandler>)ObjectStore.Get(RebootObject);
                if (!handlers.ContainsKey(key))
                {
                    handlers.Add(key,
                        value);
                }
                else
                {
                    handlers[key] = (EventHandler)Delegate.Combine(handlers[key], value);
                }
            }

            remove
            {
                string key = new Reboot().GetType().AssemblyQualifiedName;
                Dictionary<string, EventHandler> handlers = (Dictionary<string, EventHandler>)ObjectStore.Get(RebootObject);
                if (handlers.ContainsKey(key))
                {
                    EventHandler rest = (EventHandler)Delegate.Remove(handlers[key], value);
                    if (rest == null)
                    {
                        handlers.Remove(key);
                    }
                    else
                    {
                        handlers[key] = rest;
                    }
                }
            }
        }

        #region Private Methods

        private static void FireRebootEvent()
        {

            try
            {
                Dictionary<string, EventHandler>.Enumerator enumerator = ((Dictionary<string, EventHandler>)ObjectStore.Get(RebootObject)).GetEnumerator();
                System.EventArgs nullArgs = new System.EventArgs();

                while ( enumerator.MoveNext() )
                {
                    foreach (Delegate handler in enumerator.Current.Value.GetInvocationList())
                    {
                        try
                        {
                            // Each handler's exceptions are swallowed so that one failing subscriber
                            // does not block the rest or the reboot.
                            ((EventHandler)handler)(null, nullArgs);
                        }
                        catch
                        {
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // If anyone responds to this event error is bad so the 
                // application won't be disrupted. This can happen if the 
                // subscriber has been disposed without unsubscribing from
                // the event. 
                DebugLog.Write(DebugLog.LOGLEVEL.CRITICAL, e.ToString());
            }
        }

        private static string GetCallingExePath()
        {
            string retVal = string.Empty;
            StringBuilder Buffer = new StringBuilder(255);
            // A null module handle gives the path of the process exe; the result is empty on
            // failure.
            if (GetModuleFileName(IntPtr.Zero, Buffer, Buffer.Capacity) != 0)
            {
                retVal = Buffer.ToString();
            }
            return retVal;
        }

        #endregion //Private Methods


    }
}
