/*
 * Warm-boots the device through SetSystemPowerState and notifies Rebooting subscribers just before
 * the reset. It can first leave a shortcut in the StartUp folder so a chosen program runs after
 * the restart. The subscriber list lives in ObjectStore under a fixed key, created by the static
 * constructor, and the event accessors and FireRebootEvent all read it from there. After the
 * restart, CleanUp deletes this assembly's shortcut and starts IQueue.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Intermec.Components;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Reflection;

namespace FeaturesDemoComponents
{
    public class Reboot
    {
        private const string StartUpFolder = @"\Windows\StartUp";
        private const string RebootObject = "Reboot Check Box";
        private const int POWER_STATE_RESET = 0x800000;

        [DllImport("coredll.dll")]
        private static extern int SetSystemPowerState(string state, int stateFlags, int options);

        [DllImport("coredll.dll")]
        private static extern int SHCreateShortcut(string shortCutFilePathAndName, string target);

        [DllImport("coredll.dll")]
        private static extern uint GetModuleFileName(IntPtr hModule, StringBuilder lpFilename, int nSize);

        /// <summary>
        /// Creates the subscriber dictionary only when ObjectStore has none, so an existing list
        /// under this key is kept. The event accessors and FireRebootEvent cast it without
        /// checking.
        /// </summary>
        static Reboot()
        {
            object rebootObj = ObjectStore.Get(RebootObject);

            if (rebootObj == null)
            {
                ObjectStore.Set(RebootObject, new Dictionary<string, EventHandler>());
            }
        }

        public static void CleanUpOnNewThread()
        {
            Thread rebootThread = new Thread(new ThreadStart(CleanUp));

            // A foreground thread keeps the process alive until the clean-up finishes.
            rebootThread.IsBackground = false;
            rebootThread.Name = "Reboot Clean Up";
            rebootThread.Start();
        }

        /// <summary>
        /// Acts only if a shortcut named after this assembly exists, e.g. \Windows\StartUp\App.lnk
        /// for App.exe. It deletes that shortcut so the app is not launched from StartUp again,
        /// then starts IQueue and waits up to 100 ms. Any failure is logged rather than thrown.
        /// </summary>
        public static void CleanUp()
        {
            try
            {
                string appName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().GetName().CodeBase);
                if (File.Exists(Path.Combine(@StartUpFolder, appName) + ".lnk"))
                {
                    File.Delete(Path.Combine(StartUpFolder, appName) + ".lnk");

                    string exePath = @"\Windows\IQueue.exe";

                    Process restartIQueue = new Process();
                    restartIQueue.StartInfo.FileName = exePath;

                    DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_INFO, @"Starting IQueue");

                    restartIQueue.Start();

                    restartIQueue.WaitForExit(100);
                }
            }
            catch (Exception exp)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_ERROR, exp.ToString());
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
                // Uses the CodeBase of the assembly containing this class. WarmBootEntryExe uses
                // the process executable instead.
                WarmBoot(Assembly.GetExecutingAssembly().GetName().CodeBase);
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
        /// A path that does not exist, including the empty string other overloads pass, skips the
        /// shortcut and only reboots. Otherwise the target quotes both parts, e.g. \Program
        /// Files\App.exe with -x gives "\Program Files\App.exe" "-x" in \Windows\StartUp\App.lnk.
        /// Arguments that already start with a quote are left as given.
        /// </summary>
        public static void WarmBoot(string appToStartAfterWarmboot, string arguments)
        {
            if (File.Exists(appToStartAfterWarmboot))
            {
                string appExePath = "\"" + appToStartAfterWarmboot + "\"";

                if (!string.IsNullOrEmpty(arguments))
                {
                    if (!arguments.StartsWith("\"")){
                        arguments = "\"" + arguments + "\"";
                    }

                    appExePath = appExePath + " " + arguments;
                }

                SHCreateShortcut(Path.Combine(StartUpFolder, Path.GetFileNameWithoutExtension(appToStartAfterWarmboot)) + ".lnk", appExePath);
            }

            FireRebootEvent();
            SetSystemPowerState(null, POWER_STATE_RESET, 0);
        }

        public static void WarmBootEntryExe(string arguments)
        {
            WarmBoot(GetCallingExePath(), arguments);
        }

        /// <summary>
        /// Each subscriber is keyed by its handler method's declaring type and name, so a handler
        /// added again is kept once and remove drops only that handler's entry.
        /// </summary>
        public static event EventHandler Rebooting
        {
            add
            {
                // Two instances whose handlers are the same method share one id, so only the first
                // handler is stored.
                Type t = value.Method.DeclaringType;
                string id = t.AssemblyQualifiedName + "." + value.Method.Name;
                Dictionary<string, EventHandler> list = (Dictionary<string, EventHandler>)ObjectStore.Get(RebootObject);

                if (!list.ContainsKey(id))
                {
                    list.Add(id, value);
                }
            }

            remove
            {
                Dictionary<string, EventHandler> list = (Dictionary<string, EventHandler>)ObjectStore.Get(RebootObject);
                Type t = value.Method.DeclaringType;
                string id = t.AssemblyQualifiedName + "." + value.Method.Name;

                // Removing by id drops whichever handler was stored for that method, even if it
                // came from another instance.
                list.Remove(id);
            }
        }

        /// <summary>
        /// Calls each stored handler with a null sender. An exception in one handler is swallowed
        /// so the rest still run, while a failure to get the list is logged.
        /// </summary>
        private static void FireRebootEvent()
        {
            try
            {
                Dictionary<string, EventHandler> rebootEntries = (Dictionary<string, EventHandler>)ObjectStore.Get(RebootObject);
                Dictionary<string, EventHandler>.Enumerator rebootEntriesEnum = rebootEntries.GetEnumerator();
                EventArgs args = new EventArgs();

                while (rebootEntriesEnum.MoveNext())
                {
                    try
                    {
                        rebootEntriesEnum.Current.Value.Invoke(null, args);
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception exp)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.LOGLEVEL_ERROR, exp.ToString());
            }
        }

        /// <summary>
        /// A null module handle asks GetModuleFileName for the running process's executable. A zero
        /// return leaves the empty string, which makes WarmBoot skip the shortcut.
        /// </summary>
        private static string GetCallingExePath()
        {
            string path = string.Empty;
            StringBuilder sb = new StringBuilder(255);

            if (GetModuleFileName(IntPtr.Zero, sb, sb.Capacity) != 0)
            {
                path = sb.ToString();
            }

            return path;
        }
    }
}
