/*
 * Static helpers for warm-booting the device, optionally relaunching an app afterwards, and for
 * tidying up after that relaunch. Every WarmBoot overload ends in WarmBoot(string, string). When
 * the target file exists, that method puts a shortcut to it in the StartUp folder. It then runs
 * the Rebooting handlers and resets the device. On the next start, CleanUp deletes the shortcut
 * named after the running assembly and launches IQueue. The handlers are kept in a dictionary held
 * in ObjectStore under a fixed key, and the static constructor creates that dictionary only if
 * none is stored yet.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Intermec.Components;
using System.Collections.Generic;

namespace FeaturesDemoComponents
{
	public class Reboot
	{
		/// <summary>
		/// WarmBoot and CleanUp both build the shortcut as this folder plus the file name without
		/// extension plus ".lnk", so the two names must keep matching.
		/// </summary>
		const string StartUpFolder   = "\\Windows\\StartUp";
		const string RebootObject    = "Reboot Check Box";
		
		const int POWER_STATE_RESET  = 0x800000;

		[DllImport("coredll.dll")]
		static extern int SetSystemPowerState(string state, int stateFlags, int options);

		[DllImport("coredll.dll")]
		static extern int SHCreateShortcut(string shortCutFilePathAndName, string target);

		[DllImport("coredll.dll")]
		static extern uint GetModuleFileName(IntPtr hModule, StringBuilder lpFilename, int nSize);

		/// <summary>
		/// Cleanup after a warmboot, should be called if exe has been started via its startup shortcut
		/// </summary>
		public static void CleanUpOnNewThread()
		{
			Thread cleanUpThread = new Thread(new ThreadStart(CleanUp));
			
			// A foreground thread keeps the process alive until the cleanup has finished.
			cleanUpThread.IsBackground = false;
			cleanUpThread.Name         = "Reboot Clean Up";
			cleanUpThread.Start();
		}

		/// <summary>
		/// Cleanup after a warmboot, should be called if exe has been started via its startup shortcut
		/// </summary>
		public static void CleanUp()
		{
			try
			{
				// Only the base name is kept, so a code base ending in "Demo.exe" leads to a check
				// for \Windows\StartUp\Demo.lnk.
				string execName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().GetName().CodeBase);

				if(File.Exists(Path.Combine(StartUpFolder, execName) + ".lnk"))
				{
					File.Delete(Path.Combine(StartUpFolder, execName) + ".lnk");

					// IQueue is started only when a shortcut was found and deleted, and
					// WaitForExit(100) waits at most 100 ms rather than for it to finish.
					Process p = new Process();
					p.StartInfo.FileName = "\\Windows\\IQueue.exe";
					DebugLog.Write(DebugLog.LOGLEVEL.INFORM, "Starting IQueue");
					p.Start();
					p.WaitForExit(100);
				}
			}
			catch(Exception err)
			{
				// Failures are logged and not rethrown, so the caller goes on either way.
				DebugLog.Write(DebugLog.LOGLEVEL.CRITICAL, err.ToString());
			}
		}
		
		public static void WarmBoot()
		{
			WarmBoot(string.Empty);
		}

		/// <param name="restartThisApp"></param>
		public static void WarmBoot(bool restartThisApp)
		{
			if(restartThisApp)
				WarmBoot(Assembly.GetExecutingAssembly().GetName().CodeBase);
			else
				WarmBoot(string.Empty);
		}

		/// <param name="appToStartAfterWarmboot"></param>
		public static void WarmBoot(string appToStartAfterWarmboot)
		{
			WarmBoot(appToStartAfterWarmboot, null);
		}

		/// <param name="appToStartAfterWarmboot"></param>
		public static void WarmBoot(string appToStartAfterWarmboot, string arguments)
		{
			// With an empty or missing path, no shortcut is made, but the handlers still run and
			// the reset still happens.
			if(File.Exists(appToStartAfterWarmboot))
			{
				// The target is quoted, and the arguments are quoted unless they already start
				// with a quote: path \A.exe with arguments -x gives "\A.exe" "-x".
				string shortcut = "\"" + appToStartAfterWarmboot + "\"";
				if(string.IsNullOrEmpty(arguments) == false)
				{
					if(!arguments.StartsWith("\""))
						arguments = "\"" + arguments + "\"";
					shortcut += " " + arguments;
				}
				// The return value is ignored, so a failed shortcut does not stop the reboot.
				SHCreateShortcut(Path.Combine(StartUpFolder, Path.GetFileNameWithoutExtension(appToStartAfterWarmboot)) + ".lnk", shortcut);
			}

			// Handlers run before the reset so subscribers can act while the process is still
			// running.
			FireRebootEvent();

			SetSystemPowerState(null, POWER_STATE_RESET, 0);
		}

		/// <summary>
		/// Warmboots the calling exe
		/// </summary>
		public static void WarmBootEntryExe(string arguments)
		{
			// If GetCallingExePath returns an empty string, the reboot still happens but nothing
			// is queued to start afterwards.
			WarmBoot(GetCallingExePath(), arguments);
		}

		public static event EventHandler Rebooting
		{
			add
			{
				// Every subscriber shares one key (this type's name), so handlers are combined under
				// it, and remove takes out only the given handler.
				string eventKey = new Reboot().GetType().AssemblyQualifiedName;
				// The first handler creates the entry, and later ones are combined into the same
				// delegate.
				if(!((Dictionary<string, EventHandler>)ObjectStore.Get(RebootObject)).ContainsKey(eventKey))
					((Dictionary<string, EventHandler>)ObjectStore.Get(RebootObject)).Add(eventKey, value);
				else
					((Dictionary<string, EventHandler>)ObjectStore.Get(RebootObject))[eventKey] += value;
			}

			remove
			{
				string eventKey = new Reboot().GetType().AssemblyQualifiedName;
				Dictionary<string, EventHandler> handlers = (Dictionary<string, EventHandler>)ObjectStore.Get(RebootObject);
				if(handlers.ContainsKey(eventKey))
				{
					handlers[eventKey] -= value;
					// When the last handler is removed the delegate is null, so the entry is
					// dropped and FireRebootEvent never calls a null value.
					if(handlers[eventKey] == null)
						handlers.Remove(eventKey);
				}
			}
		}

		static Reboot()
		{
			// A dictionary already stored under this key is reused, so every user of ObjectStore
			// shares one handler table.
			object o = ObjectStore.Get(RebootObject);
			if(o == null)
				ObjectStore.Set(RebootObject, new Dictionary<string, EventHandler>());
		}
		
		#region Private Methods
		private static void FireRebootEvent()
		{
			try
			{
				Dictionary<string, EventHandler>.Enumerator e = ((Dictionary<string, EventHandler>)ObjectStore.Get(RebootObject)).GetEnumerator();
				EventArgs args = new EventArgs();

				while(e.MoveNext())
				{
					try
					{
						// Handlers get a null sender. An exception skips the rest of that combined
						// delegate but not the other entries.
						e.Current.Value(null, args);
					}
					catch
					{
						// if this fails we dont care!!
					}
				}
			}
			catch(Exception err)
			{
				// Catches failures outside the handlers, such as a failed cast of the stored
				// object.
				DebugLog.Write(DebugLog.LOGLEVEL.CRITICAL, err.ToString());
			}
		}

		/// <returns></returns>
		private static string GetCallingExePath()
		{
			string returnPath = string.Empty;
			StringBuilder nameBuilder = new StringBuilder(255);
			// A zero module handle asks for the path of the current process's executable, and a
			// zero result leaves the empty string.
			if(GetModuleFileName(IntPtr.Zero, nameBuilder, nameBuilder.Capacity) != 0)
				returnPath = nameBuilder.ToString();
			
			return returnPath;
		}
		#endregion
	}
}
