/*
 * Manages a Windows install. It writes and removes Add/Remove Programs entries under the HKLM
 * uninstall key, creates and deletes shortcuts through the Windows Script Host, and recursively
 * deletes install folders. It also finds the folder of the running assembly and raises "new files"
 * flags under a server registry key. GetBundleRegEntry builds the entry name that the registry
 * methods take as uninstallRegKey, and GetInstallLocation reads back the InstallLocation value
 * that AddUninstallRegEntries writes. Most methods catch and discard exceptions, so a failed step
 * usually gives the caller no signal.
 */
using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;

namespace Intermec
{
    public class Install
    {
        /// <summary>
        /// Path relative to HKEY_LOCAL_MACHINE. Each product's entry is a child key of it, named by
        /// the caller's uninstallRegKey.
        /// </summary>
        public static string uninstallSubKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
        /// <summary>
        /// Values for one uninstall entry. String fields that are null or empty are not written,
        /// and a null fileVersionInfo skips all three version values.
        /// </summary>
        public struct UninstallRegSettings
        {
            public string displayName;
            public string uninstallString;
            public string helpLink;
            public string publisher;
            public string urlAboutInfo;
            public string installLocation;
            public string displayIcon;
            public FileVersionInfo fileVersionInfo;
            
        }

        public Install()
        {
            
        }

        /// <summary>
        /// Forwards to the three-argument overload with bQuiet set to true.
        /// </summary>
        public void AddUninstallRegEntries(string uninstallRegKey, UninstallRegSettings RS)
        {
            AddUninstallRegEntries(uninstallRegKey, RS, true);
        }

        /// <summary>
        /// Works in two steps: it creates the child key under the uninstall root, then reopens it
        /// writable and sets its values. An exception in either step is caught and ignored, for
        /// example when the process lacks rights to write HKLM.
        /// </summary>
        public void AddUninstallRegEntries(string uninstallRegKey, UninstallRegSettings RS, bool bQuiet)
        {

            RegistryKey hklm = Registry.LocalMachine;


            try
            {
                // Create subkey for unistall reg entry 
                RegistryKey firstSk = hklm.OpenSubKey(uninstallSubKey, true);
                if (firstSk != null)
                {
                    // CreateSubKey opens the key if it already exists, so running an install again
                    // reuses the entry and overwrites its values.
                    firstSk.CreateSubKey(uninstallRegKey);
                }                                
            }
            catch
            {
                // ok 
            }

            hklm.Close();
            

            try
            {
                // Joins the root and the entry name, such as "…\Uninstall\Intermec SmartSystems
                // Tool Bundle - X" built by GetBundleRegEntry.
                RegistryKey sk = hklm.OpenSubKey(uninstallSubKey + "\\" + uninstallRegKey, true);
                if (sk != null)
                {
                    DateTime dt = System.DateTime.Now;

                    if (RS.displayName != null && RS.displayName.Length > 0)
                        sk.SetValue("DisplayName", RS.displayName);
                    if (RS.uninstallString != null && RS.uninstallString.Length > 0)
                        sk.SetValue("UninstallString", RS.uninstallString);
                    if (RS.helpLink != null && RS.helpLink.Length > 0)
                        sk.SetValue("HelpLink", RS.helpLink);
                    // Always written. dt.Date is midnight of the current day, so the stored string
                    // holds the date in the current culture's format with a zero time.
                    sk.SetValue("InstallDate", dt.Date.ToString());     // today 
                    if (RS.publisher != null && RS.publisher.Length > 0)
                        sk.SetValue("Publisher", RS.publisher);
                    if (RS.urlAboutInfo != null && RS.urlAboutInfo.Length > 0)
                        sk.SetValue("URLInfoAbout", RS.urlAboutInfo);
                    if (RS.installLocation != null && RS.installLocation.Length > 0)
                        sk.SetValue("InstallLocation", RS.installLocation);
                    if (RS.displayIcon != null && RS.displayIcon.Length > 0)
                        sk.SetValue("DisplayIcon", RS.displayIcon);

                    // version info 
                    if (RS.fileVersionInfo != null)
                    {
                        sk.SetValue("VersionMajor", RS.fileVersionInfo.ProductMajorPart.ToString());
                        sk.SetValue("VersionMinor", RS.fileVersionInfo.ProductMinorPart.ToString());
                        sk.SetValue("DisplayVersion", RS.fileVersionInfo.ProductVersion);
                    }

                }

                sk.Close();
            }
            catch
            {
                // ok 
            }
        }

        /// <summary>
        /// shortcutDirectory is joined to the file name with no separator, so it must end in a
        /// backslash. The file name needs the ".lnk" extension that WSH requires for shortcuts. Any
        /// failure is swallowed.
        /// </summary>
        public void CreateShortCut(string shortcutDirectory, string shortcutFileName, string fullExePathandFilename)
        {
            try
            {
                // Must have directory 
                System.IO.Directory.CreateDirectory(shortcutDirectory);


                // Uses the Windows Script Host object model through COM interop.
                IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShellClass();

                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutDirectory + shortcutFileName);


                shortcut.TargetPath = fullExePathandFilename;
                // In WSH, 1 means a normal window.
                shortcut.WindowStyle = 1;
                shortcut.Description = "Create Installable software and tools for SmartSystems";
                shortcut.WorkingDirectory = shortcutDirectory;
                // ", 0" picks the first icon resource inside the executable.
                shortcut.IconLocation = fullExePathandFilename + ", 0";

                shortcut.Save();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Joins the directory and file name the same way CreateShortCut does. File.Delete sits
        /// outside the try, so its exceptions reach the caller, although a missing file does not
        /// throw. The non-recursive Directory.Delete fails on a folder that is not empty, and that
        /// failure is caught.
        /// </summary>
        public void DeleteShortcut(string shortcutDir, string shortcutFile)
        {
            File.Delete(shortcutDir + shortcutFile);
            // remove directory if empty 
            try
            {
                Directory.Delete(shortcutDir);
            }
            catch
            {
                // ok if not empty 
            }

        }

        /// <summary>
        /// DeleteSubKeyTree removes the entry with all its values and child keys. If the entry does
        /// not exist it throws ArgumentException, which is swallowed, so removing an entry twice
        /// does no harm.
        /// </summary>
        public void RemoveUninstallRegEntries(string uninstallRegKey)
        {
            RegistryKey hklm = Registry.LocalMachine;

            try
            {
                // Delete subkey for unistall reg entry 
                RegistryKey firstSk = hklm.OpenSubKey(uninstallSubKey, true);
                if (firstSk != null)
                {
                    firstSk.DeleteSubKeyTree(uninstallRegKey);
                }

            }
            catch
            {
            }

            hklm.Close();
        }

        /// <summary>
        /// Works depth first: it empties and deletes each child folder before its parent, because
        /// the non-recursive Directory.Delete needs an empty folder. A file that cannot be deleted
        /// silently leaves its folders in place. A missing directory makes GetDirectories throw,
        /// and that is caught.
        /// </summary>
        public void DeleteDir(string directory)
        {
            try
            {
                // First delete any sub-directories 
                string[] dirs = System.IO.Directory.GetDirectories(directory);
                if (dirs.Length > 0)
                {
                    for (int i = 0; i < dirs.Length; i++)
                    {
                        DeleteDir(dirs[i]);
                    }
                }
                // NOw delete all files in this directory 
                DeleteAllFiles(directory);

                // Finally delete directory 
                try 
                {
                    System.IO.Directory.Delete(directory);
                }
                catch
                {
                }
                
            }
            catch
            {
            }

        }

        private void DeleteAllFiles(string directory)
        {
            // Delete all files in this directory 
            string[] files = System.IO.Directory.GetFiles(directory);
            for (int i = 0; i < files.Length; i++)
            {
                // The read-only flag may be set and must be removed 
                try
                {
                    // Clearing the attributes lets File.Delete remove read-only files, which would
                    // otherwise throw UnauthorizedAccessException.
                    File.SetAttributes(files[i], FileAttributes.Normal);
                    File.Delete(files[i]);
                }
                catch
                {

                }

            }
        }

        public string GetExecutingPath()
        {
            // Returns path location 
            string filepath;

	        // CodeBase is a file URI, and LocalPath turns it into a local path. The replacements
	        // then strip any remaining "file:" prefix with three, two or one backslashes, longest
	        // first, so a shorter pattern never leaves stray slashes.
	        filepath=new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
	        filepath = filepath.Replace("/","\\");
	        filepath = filepath.Replace("file:\\\\\\","");
	        filepath = filepath.Replace("file:\\\\","");
	        filepath = filepath.Replace("file:\\","");

	        // Drops the assembly file name to leave its folder, e.g. "C:\Tools\setup.dll" gives
	        // "C:\Tools".
	        int lastEntry = filepath.LastIndexOf("\\");
	        if ( lastEntry > -1 )
		        filepath = filepath.Substring(0, lastEntry);

            return filepath;
        }

        /// <summary>
        /// Returns null when the entry or its value is missing or cannot be read.
        /// </summary>
        public string GetInstallLocation(string uninstallRegKey)
        {
            string InstallLocation = null;

            RegistryKey hklm = Registry.LocalMachine;

            try
            {
                RegistryKey sk = hklm.OpenSubKey(uninstallSubKey + "\\" + uninstallRegKey, false);
                if (sk != null)
                {
                    // The cast throws if the value was stored as a non-string type. The catch
                    // below turns that into null.
                    InstallLocation = (string)sk.GetValue("InstallLocation");

                    sk.Close();
                }
            }
            catch
            {
                InstallLocation = null;
            }
            finally
            {
                hklm.Close();
            }
            return InstallLocation;

        }

        /// <summary>
        /// Sets the flag to "1" only when the key already exists, because OpenSubKey does not
        /// create it. Errors are ignored.
        /// </summary>
        public static void RegUpdateSSNewSoftwareFiles()
        {
            // Set reg entry to force client to check for new software 
            RegistryKey hklm = Registry.LocalMachine;

            try
            {
                RegistryKey sk = hklm.OpenSubKey("Software\\Intermec\\SmartSystem\\Server\\New Installs", true);
                if (sk != null)
                {
                    sk.SetValue("NewDownloadableSoftwareFiles", "1");

                    sk.Close();
                }
            }
            catch
            {
                ;
            }
            finally
            {
                hklm.Close();
            }
        }

        /// <summary>
        /// Works like RegUpdateSSNewSoftwareFiles on the same key, but sets the value that covers
        /// tools.
        /// </summary>
        public static void RegUpdateSSNewToolFiles()
        {
            // Set reg entry to force client to check for new tools  
            RegistryKey hklm = Registry.LocalMachine;

            try
            {
                RegistryKey sk = hklm.OpenSubKey("Software\\Intermec\\SmartSystem\\Server\\New Installs", true);
                if (sk != null)
                {
                    sk.SetValue("NewComponentTypeSpecificTool", "1");

                    sk.Close();
                }
            }
            catch
            {
                ;
            }
            finally
            {
                hklm.Close();
            }
        }

        // Name of the uninstall reg entry for a bundle 
        public static string GetBundleRegEntry(string type, string name)
        {
            // For example, type "Tool" and name "Scanner" give "Intermec SmartSystems Tool Bundle
            // - Scanner", which is then used as uninstallRegKey.
            return "Intermec SmartSystems " + type + " Bundle - " + name;
        }

    }
}
