/*
 * Installs one system-wide low-level keyboard hook through coredll and reports presses and
 * releases of registered keys through the static KeyDown and KeyUp events. Registering a key
 * installs the hook if needed, and removing the last key uninstalls it. Each key's flag decides
 * whether its keystrokes are swallowed or passed on.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Intermec.Components;
using System.Runtime.CompilerServices;

namespace AlleTix
{
	public class LowLevelKeyboard
	{
		private struct KBDLLHOOKSTRUCT
		{
			public int vkCode;
			int scanCode; // 0 <= scanCode < 256
			public int flags;
			int time;
			int dwExtraInfo;
		}

		private delegate int HookProc(int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam);

		[DllImport("coredll.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, uint threadId);
		[DllImport("coredll.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern bool UnhookWindowsHookEx(int idHook);
		[DllImport("coredll.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam);
		[DllImport("coredll.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern short GetAsyncKeyState(Keys key);

		private const int WH_KEYBOARD_LL = 20;
		private const int WM_KEYDOWN = 0x100;
		private const int WM_KEYUP = 0x101;
		/// <summary>
		/// Kept in a static field so the delegate handed to native code stays reachable. If it were
		/// collected, the hook callback would call into freed code.
		/// </summary>
		private static HookProc hookFunction = null;
		/// <summary>
		/// Zero means no hook is installed. Init and DeInit test it so they do not install twice or
		/// unhook nothing.
		/// </summary>
		private static int hHook = 0;
		private static Dictionary<Keys, bool> myKeys = new Dictionary<Keys, bool>();

		public static event KeyEventHandler KeyUp;
		public static event KeyEventHandler KeyDown;

		/// <summary>
		/// Adding an existing key only replaces its flag, e.g. Add(Keys.F1, false) after
		/// Add(Keys.F1, true) stops F1 from being swallowed.
		/// </summary>
		public static void Add(Keys key, bool handle)
		{
			if (myKeys.ContainsKey(key))
			{
				myKeys[key] = handle;
			}
			else
			{
				myKeys.Add(key, handle);
			}

			Init();
		}

		public static void Remove(Keys key)
		{
			myKeys.Remove(key);

			if (myKeys.Count == 0)
			{
				DeInit();
			}
		}

		public static void Clear()
		{
			myKeys.Clear();
			DeInit();
		}

		public static void Update(Keys key, bool handle)
		{
			Add(key, handle);
		}

		public static void Init()
		{
			if (hHook == 0)
			{
				hookFunction = new HookProc(HookFired);
				hHook = SetWindowsHookEx(WH_KEYBOARD_LL, hookFunction, IntPtr.Zero, 0);
			}
		}

		/// <summary>
		/// hHook is cleared only when unhooking succeeds. After a failure the old handle is kept,
		/// so Init will not install a second hook.
		/// </summary>
		public static void DeInit()
		{
			if (hHook != 0)
			{
				if (UnhookWindowsHookEx(hHook))
				{
					hHook = 0;
				}
			}
		}

		/// <summary>
		/// Keys pressed while GetAsyncKeyState reports anything for the right Windows key are
		/// treated as unregistered. Returning 1 for a key flagged true stops it from reaching later
		/// hooks. Every other keystroke goes on through CallNextHookEx.
		/// </summary>
		static private int HookFired(int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam)
		{
			bool handle = false;
			Keys key = (Keys)lParam.vkCode;

			if (myKeys.ContainsKey(key) && GetAsyncKeyState(Keys.RWin) == 0)
			{
				handle = myKeys[key];
				// Fires our event when the key is pressed or released.
				if (KeyUp != null && wParam == (IntPtr)WM_KEYUP)
				{
					KeyUp((object)null, new KeyEventArgs(key));
				}
				else if (KeyDown != null && wParam == (IntPtr)WM_KEYDOWN)
				{
					KeyDown((object)null, new KeyEventArgs(key));
				}
			}

			// handle or not
			if (!handle)
			{
				return CallNextHookEx(hHook, nCode, wParam, ref lParam);
			}
			else
			{
				return 1;
			}
		}

	}
}
