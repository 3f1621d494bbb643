/*
 * Static helpers for controls and shell icons. MaximizeFontSize grows a control's font until its
 * longest text line nearly fills the width, or all lines together nearly fill the height. It can
 * run on a background thread that hands the actual work back to the control's thread. GetFileIcon
 * asks SHGetFileInfo for a file's icon and returns a managed copy; GetAssemblyIcon applies it to
 * the calling assembly. When Info.DesignTime is set, the calls go to the desktop Shell32 and
 * User32 entry points rather than coredll.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Intermec.Components.UI
{
    public class Utilities
    {
        /// <summary>
        /// Sequential Unicode layout with fixed inline strings of 260 and 80 characters, so
        /// Marshal.SizeOf yields the structure size the native call expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        /// <summary>
        /// SHGFI_ICON requests an icon handle in hIcon; SHGFI_SHELLICONSIZE, added on
        /// high-resolution screens, requests the shell-sized icon.
        /// </summary>
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_SHELLICONSIZE = 0x000004;

        [DllImport("coredll.dll", EntryPoint = "SHGetFileInfo")]
        private static extern bool SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, int cbSizeFileInfo, uint uFlags);

        [DllImport("coredll.dll", EntryPoint = "DestroyIcon")]
		private static extern bool DestroyIcon(IntPtr handle);

        /// <summary>
        /// Desktop entry points, used in place of the coredll ones whenever Info.DesignTime is
        /// true.
        /// </summary>
        [DllImport("Shell32.dll", EntryPoint = "SHGetFileInfo")]
        private static extern bool SHGetFileInfo_FF(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, int cbSizeFileInfo, uint uFlags);

        [DllImport("User32.dll", EntryPoint = "DestroyIcon")]
		private static extern bool DestroyIcon_FF(IntPtr handle);

        public static void MaximizeFontSize(Control ctl, bool useNewThread)
        {
            // The outer delegate decides the thread; the inner one does the measuring. The inner
            // one runs through Invoke when the caller is not on the control's thread.
            ThreadStart ts = delegate()
            {
                ThreadStart d = delegate()
                {
                    if (ctl != null && !String.IsNullOrEmpty(ctl.Text))
                    {
                        Graphics g = null;

                        // Labels are measured with their parent's Graphics when they have a
                        // parent; other controls use their own.
                        if (ctl is Label && ctl.Parent != null)
                        {
                            g = ctl.Parent.CreateGraphics();
                        }
                        else
                        {
                            g = ctl.CreateGraphics();
                        }

                        string message = ctl.Text;

                        // Split breaks on '\r' and '\n' separately, leaving empty entries that the
                        // loop below removes. A blank paragraph line becomes " " first so it
                        // survives and still counts. For example, "A\r\n\r\nB" yields the three
                        // lines "A", " " and "B".
                        List<string> lines = new List<string>(message.Replace("\r\n\r\n", "\r\n \r\n").Split("\r\n".ToCharArray()));

                        string longest = String.Empty;
                        int maxWidth = 0;

                        SizeF size = new SizeF();

                        for (int i = 0; i < lines.Count; i++)
                        {
                            if (lines[i].Length == 0)
                            {
                                lines.RemoveAt(i);
                                // Stepping the index back after RemoveAt makes the next entry,
                                // which slid into this slot, get checked too.
                                i--;
                            }
                            else
                            {
                                size = g.MeasureString(lines[i], ctl.Font);

                                if (size.Width > maxWidth)
                                {
                                    maxWidth = (int)size.Width;
                                    longest = lines[i];
                                }
                            }
                        }

                        // Starting at 8 points, the size grows one point at a time while the
                        // longest line stays under 90% of the width and all lines, with 10%
                        // spacing, fit the height. The final decrement steps back from the first
                        // size that failed: if 12 points fails, 11 is used, and if 8 already fails
                        // the result is 7.
                        float fontSize = 8f;

                        size = g.MeasureString(longest, new Font(ctl.Font.Name, fontSize, ctl.Font.Style));

                        while (size.Width < ctl.Width * 0.9 && size.Height * lines.Count * 1.1 < ctl.Height)
                        {
                            fontSize++;

                            size = g.MeasureString(longest, new Font(ctl.Font.Name, fontSize, ctl.Font.Style));
                        }

                        fontSize--;

                        ctl.Font = new Font(ctl.Font.Name, fontSize, ctl.Font.Style);

                        g.Dispose();
                        g = null;
                    }

                    return;
                };

                if (ctl.InvokeRequired)
                {
                    ctl.Invoke(d);
                }
                else
                {
                    d();
                }

                return;
            };

            if (useNewThread)
            {
                new Thread(ts) { IsBackground = true }.Start();
            }
            else
            {
                ts();
            }
        }

        /// <summary>
        /// This will return the Icon associated with the current executable.  If it cannot find one it will return 'null'.
        /// </summary>
        /// <returns>System.Drawing.Icon</returns>
        public static Icon GetAssemblyIcon()
        {
            // Uses the assembly that called this method, not this library's own assembly.
            return GetFileIcon(System.Reflection.Assembly.GetCallingAssembly().GetName().CodeBase);
        }

        /// <summary>
        /// This will return the Icon associated with a particular file.  If it cannot find one it will return 'null'.
        /// </summary>
        /// <param name="path">The file's path</param>
        /// <returns>System.Drawing.Icon</returns>
        public static Icon GetFileIcon(string path)
        {
            SHFILEINFO shfi = new SHFILEINFO();

            bool getResult;

            // The flags depend on Info.HighResScreen and the entry point on Info.DesignTime,
            // giving four combinations.
            if (Info.HighResScreen)
            {
                if (Info.DesignTime)
                {
                    getResult = SHGetFileInfo_FF(path, 0, ref shfi, Marshal.SizeOf(shfi), SHGFI_ICON | SHGFI_SHELLICONSIZE);
                }
                else
                {
                    getResult = SHGetFileInfo(path, 0, ref shfi, Marshal.SizeOf(shfi), SHGFI_ICON | SHGFI_SHELLICONSIZE);
                }
            }
            else if (Info.DesignTime)
            {
                getResult = SHGetFileInfo_FF(path, 0, ref shfi, Marshal.SizeOf(shfi), SHGFI_ICON);
            }
            else
            {
                getResult = SHGetFileInfo(path, 0, ref shfi, Marshal.SizeOf(shfi), SHGFI_ICON);
            }

            // A failed call or a missing icon handle yields null.
            if (getResult && shfi.hIcon != IntPtr.Zero)
            {
                // The returned Icon is a copy that owns its own handle, so the native handle can be
                // destroyed once the copy is made.
                Icon wrapper = Icon.FromHandle(shfi.hIcon);
                Icon i = (Icon)wrapper.Clone();
                wrapper.Dispose();

                // The native handle is destroyed through the same DLL family that produced it.
                if (Info.DesignTime)
                {
                    DestroyIcon_FF(shfi.hIcon);
                }
                else
                {
                    DestroyIcon(shfi.hIcon);
                }

                return i;
            }

            return null;
        }
    }
}
