/*
 * Prunes unneeded components from the program directory using two runs of the same executable. A
 * first launch starts a second copy of itself with the same arguments and waits for it. The second
 * copy sees its own name twice in the process snapshot. It handles the legacy MMRK folder, works
 * out which DLLs, component assemblies, resources and shortcuts are not needed, and writes their
 * paths to deletefiles.txt. After it exits, the first copy deletes every listed path and the list
 * itself. Names given after a skip flag are kept in protectedFiles, which the second copy also
 * extends with files of supported components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Reflection; 
using System.Runtime.InteropServices;
using Intermec.Components;
using TypeInfo = Intermec.Components.TypeInfo;



namespace ValidateComponents
{
     class Program
     {
         private const string CE_WindowsDir = @"\Windows";
         static string fileName = "deletefiles.txt";
         static string fullPathFilename = string.Empty;
         static string currentDirectory = string.Empty;
         static string linkString = @"\Windows\Start Menu\Programs\*.lnk";
         static string CE_linkString = @"\Windows\Programs\*.lnk";
         static string componentsInfo = "FeaturesInfo.xml";
         /// <summary>
         /// Holds uppercased bare names from the command line and, after WriteDeleteList runs, full
         /// paths of supported components and their resources. The DLL and component checks compare
         /// bare names, while the final filter compares full paths.
         /// </summary>
         static List<string> protectedFiles = new List<string> ();
         /// <summary>
         /// Each argument is compared after ToUpper, so /skip and -save match too.
         /// </summary>
         static readonly List<string> skipFlags = new List<string>(new string[] { "/SKIP", "/S", "/SAVE", @"\S", @"\SKIP", @"\SAVE", "-S", "-SKIP", "-SAVE" });
        
         static void Main(string[] args)
         {
             ParseArgs(args);  

             currentDirectory = ReflectionHelper.GetCurrentDirectory();
             fullPathFilename = Path.Combine(currentDirectory, fileName);
             // Bare name of this executable, taken from its code base and matched against the
             // snapshot names.
             string filename = Path.GetFileName(Assembly.GetExecutingAssembly().GetName().CodeBase);

             List<string> runningProcesses = RunningProcesses.GetListOfRunningProcesses();
             

             // True only when the name occurs at least twice: the inner IndexOf finds the first
             // match at k and the outer one searches from k+1. With no match, the inner call gives
             // -1, so the outer search starts at 0, also gives -1, and the else branch runs.
             if(runningProcesses.IndexOf(filename, runningProcesses.IndexOf(filename) + 1) >= 0)
             {
                 LegacyMMRK.HandleLegacyMMRK();
                 WriteDeleteList();
             }
             else
             {
                 Process proc = new Process();
                 proc.StartInfo.FileName = Path.Combine(currentDirectory, filename);

                 string s = String.Empty;
                 for (int i = 0; i < args.Length; i++)
                     s += "\"" + args[i] + "\" ";

                 proc.StartInfo.Arguments = s; 

                 proc.Start();
                 // Waiting guarantees the child has finished writing the list before it is read.
                 proc.WaitForExit();
                 ReadAndDeleteList();
             }
           
         }

         private static void ParseArgs(string[] args)
         {
             // Once a skip flag is seen, every later argument is protected. Arguments before the
             // first flag are ignored, and repeated flags only keep the mode on. For /S a.dll
             // b.EXE the list gets A.DLL and B.EXE.
             bool skipMode = false;
             if (args != null && args.Length > 0)
             {
                 for (int i = 0; i < args.Length; i++)
                 {
                     if (skipFlags.Contains(args[i].ToUpper()))
                     {
                         skipMode = true;
                     }
                     else if(skipMode)
                     {
                         protectedFiles.Add(args[i].ToUpper());
                         Intermec.Components.DebugLog.Write(Intermec.Components.DebugLog.LOGLEVEL.INFO, "Protecting " + protectedFiles[protectedFiles.Count - 1]);
                     }
                 }
             }
         }

         private static void WriteDeleteList()
         {
             // Only .exe files are scanned for IComponent implementations.
             string[] files = Directory.GetFiles(currentDirectory, "*.exe");

             List<TypeInfo> components = ReflectionHelper.GetTypes(files, new Type[] { typeof(IComponent) });
             List<string> deleteFiles = new List<string>();

             IComponent component = null;

             string linkLocation = linkString;
             if (HardwareInfo.IsCE)
                 linkLocation = CE_linkString;

             string[] dlls = Directory.GetFiles(currentDirectory, "*.dll");
             for (int i = 0; i < dlls.Length; ++i)
             {
                 if (!protectedFiles.Contains(Path.GetFileName(dlls[i]).ToUpper()))
                 {
                     // A DLL that also exists under \Windows is deleted at once and also listed,
                     // so the first copy tries the delete again after this process exits.
                     if (File.Exists(Path.Combine(CE_WindowsDir, Path.GetFileName(dlls[i]))))
                     {
                         deleteFiles.Add(dlls[i]);
                         Delete(dlls[i]);
                         Intermec.Components.DebugLog.Write(Intermec.Components.DebugLog.LOGLEVEL.INFO, Path.GetFileName(dlls[i]) + " is provided by the system."); 
                     }
                 }
             }


             for (int i = 0; i < components.Count; ++i)
             {
                 try
                 {
                     if(!protectedFiles.Contains(Path.GetFileName( components[i].AssemblyPath).ToUpper()))
                     {
                        // Creating an instance lets its Supported, Name and ResourceRoot values
                        // decide the outcome; any exception skips just this component.
                        component = (IComponent)ReflectionHelper.CreateInstance(components[i]);
                        if (!component.Supported)
                        {
                            Intermec.Components.DebugLog.Write(Intermec.Components.DebugLog.LOGLEVEL.INFO, component.Name + " is not supported."); 

                            deleteFiles.Add(components[i].AssemblyPath);
                            // The two patterns catch both the neutral ResourceRoot.resources file
                            // and culture files such as ResourceRoot.de.resources.
                            deleteFiles.AddRange(Directory.GetFiles(currentDirectory, component.ResourceRoot + ".resources"));
                            deleteFiles.AddRange(Directory.GetFiles(currentDirectory, component.ResourceRoot + ".*.resources"));
                            // The asterisk in the link pattern is replaced by the component name,
                            // e.g. \Windows\Programs\Foo.lnk on CE.
                            if (File.Exists(linkLocation.Replace("*", component.Name))) // if it exists, add it to the list to delete
                                deleteFiles.Add(linkLocation.Replace("*", component.Name));
                        }
                        else
                        {   // For supported in-box components, add it / resources to the protected files list
                            // Full paths go in here, so the final filter drops any listed file
                            // that a supported component also claims.
                            protectedFiles.Add(components[i].AssemblyPath);
                            protectedFiles.AddRange(Directory.GetFiles(currentDirectory, component.ResourceRoot + ".resources"));
                            protectedFiles.AddRange(Directory.GetFiles(currentDirectory, component.ResourceRoot + ".*.resources"));
                        }
                     }
                 }
                 catch { }
             }

             // The components info file is listed only when at least one other file is already
             // listed.
             if (File.Exists( Path.Combine(currentDirectory, componentsInfo)) && deleteFiles.Count > 0)
                 deleteFiles.Add( Path.Combine(currentDirectory, componentsInfo));

             StreamWriter writer = null;
             try
             {
                     // Any existing list is overwritten; errors are swallowed, which can leave the
                     // list partial or absent.
                     writer = new StreamWriter(fullPathFilename);

                     foreach(string file in deleteFiles)
                     {
                         if(!protectedFiles.Contains(file))
                            writer.WriteLine(file);
                     }

             }
             catch { }
             finally
             {
                 if (writer != null)
                 {
                     writer.Close();
                     writer.Dispose();
                     writer = null;
                 }
             }


         }

         private static void ReadAndDeleteList()
         {
             StreamReader reader = null;

             List<string> filesToDelete = new List<string>();
             // The list file is added first, so it is removed even when reading it fails.
             filesToDelete.Add(fullPathFilename);
                 

             try
             {              
                reader = new StreamReader(fullPathFilename);

                while (!(reader.EndOfStream))
                {
                    // Lines are trimmed; an empty line gives an empty path, which Delete skips
                    // because File.Exists is false for it.
                    filesToDelete.Add(reader.ReadLine().Trim());
                }

             }
             catch { }
             finally
             {
                 if (reader != null)
                 {
                     reader.Close();
                     reader.Dispose();
                     reader = null;
                 }
             }

             foreach(string file in filesToDelete)
             {
                 try
                 {
                     DebugLog.Write(DebugLog.LOGLEVEL.INFO, "Deleting " + file); 
                     Delete(file);
                 }
                 catch { }
             }
         }

         /// <summary>
         /// Missing files are skipped. The ReadOnly bit is only XORed when it is set, so the XOR
         /// always clears it. Every error is swallowed so one bad path cannot stop the caller's
         /// loop.
         /// </summary>
         private static void Delete(string file)
         {
             try
             {
                if (File.Exists(file))
                {
                    FileInfo fileInfo = new FileInfo(file);

                    if ((fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        fileInfo.Attributes = fileInfo.Attributes ^ FileAttributes.ReadOnly;
                    }

                    File.Delete(file);
                }
             }
             catch { }
         }


     }

     /// <summary>
     /// Lists the executable names of running processes through the toolhelp snapshot API, reading
     /// each entry from a raw byte buffer rather than a marshaled structure.
     /// </summary>
     class RunningProcesses
     {

         private const int SNAPPROCESS = 0x00000002;
         private const int SNAPNOHEAPS = 0x40000000;
         private const int PROCESSENTRY32_Size = 0x234; // (28 + (256 * 2) + 8)
         private const int PROCESSENTRY32_ExeNameOffset = 36; // 28 + 8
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
             List<string> processes = new List<string>();
             IntPtr hSnap = IntPtr.Zero;

             try
             {
                 // Take a snapshot of all running processes.  
                 hSnap = CreateToolhelp32Snapshot(SNAPNOHEAPS | SNAPPROCESS, 0);

                 // Both a zero handle and -1 are treated as failure.
                 if (hSnap != IntPtr.Zero && hSnap.ToInt32() != INVALID_HANDLE)
                 {
                     byte[] entry = new byte[PROCESSENTRY32_Size];
                     Array.Copy(BitConverter.GetBytes(PROCESSENTRY32_Size), entry, 4); // The first four bytes represent the size of the structure

                     // Get the first process.
                     int result = Process32First(hSnap, entry);

                     // Names are cut at the first null, so each entry holds the bare executable
                     // name matched in Main.
                     while (result == 1) // 1 == TRUE, 0 == FALSE
                     {
                         // Get the process name. The bytes actually represent a unicode string
                         processes.Add(Encoding.Unicode.GetString(entry, PROCESSENTRY32_ExeNameOffset, MAX_PATH).Split('\0')[0]);

                         // Get the next process
                         result = Process32Next(hSnap, entry);
                     }
                 }
                 else
                 {
                     // Only a non-zero last error is logged; an empty list is returned either way.
                     int errCode = Marshal.GetLastWin32Error();
                     if ( errCode != 0)
                        DebugLog.Write(DebugLog.LOGLEVEL.ERROR, "ValidateComponents.exe- Failed to get list of running processes. Error code = " + errCode);
                 }
             }
             catch (Exception ex)
             {
                 DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString());    
             }
             finally  
             {
                 // Make sure we release the handle
                 if (hSnap != IntPtr.Zero)
                 {
                     RunningProcesses.CloseToolhelp32Snapshot(hSnap);
                     hSnap = IntPtr.Zero;
                 }
              }
             // An empty list makes Main take the relaunch branch, because no name is found twice.
             return processes;
         }

     }

    
}
