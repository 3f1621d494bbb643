/*
 * Reconciles a leftover MMRK subfolder beside the program. On devices whose DeviceType is 17 or
 * 19, each file in it is moved up to replace the same-named file in the program directory. On any
 * other device each file is simply deleted. The folder is then removed recursively, and every
 * failure is logged and swallowed. Main calls this only in the relaunched copy, before
 * WriteDeleteList runs.
 */
using System;
using System.IO;
using Intermec.Components;

namespace ValidateComponents
{
    public class LegacyMMRK
    {
        private const string legacyMMRK_FolderName = "MMRK";

        public static void HandleLegacyMMRK()
        {
            try
            {
                string sCurrentDirectory = ReflectionHelper.GetCurrentDirectory(false);
                string sSaveLocation = Path.Combine(sCurrentDirectory, legacyMMRK_FolderName);

                if (Directory.Exists(sSaveLocation))
                {
                    bool bIsCEOrDotNET = HardwareInfo.DeviceType == 17 ||
                                        HardwareInfo.DeviceType == 19;

                    string[] lstFile = Directory.GetFiles(sSaveLocation);
                    string sCurrentFile = string.Empty;

                    for (int i = 0; i < lstFile.Length; i++)
                    {
                        try
                        {
                            if (bIsCEOrDotNET)
                            {
                                // Update existing files on true Windows CE devices
                                sCurrentFile = Path.Combine(sCurrentDirectory, Path.GetFileName(lstFile[i]));

                                if (File.Exists(sCurrentFile))
                                {
                                    FileInfo fileInfo = new FileInfo(sCurrentFile);
                                    // Assigning Archive alone replaces every other attribute,
                                    // clearing ReadOnly so the following Delete is not refused.
                                    fileInfo.Attributes = FileAttributes.Archive;

                                    File.Delete(sCurrentFile);
                                }

                                // Move fails if the destination exists, hence the earlier delete;
                                // any exception skips only this file and the loop continues.
                                File.Move(lstFile[i], sCurrentFile);
                                DebugLog.Write(DebugLog.LOGLEVEL.INFO, "Updated " + sCurrentFile + " with legacy MMRK version"); 
                            }
                            else
                            {
                                FileInfo fileInfo = new FileInfo(lstFile[i]);
                                fileInfo.Attributes = FileAttributes.Archive;

                                File.Delete(lstFile[i]);
                                DebugLog.Write(DebugLog.LOGLEVEL.INFO, "Deleted " + lstFile[i]); 
                            }
                        }
                        catch (Exception e)
                        {
                            DebugLog.Write(e);
                        }
                    }


                    // The recursive delete also removes any files the loop failed to move or
                    // delete.
                    Directory.Delete(sSaveLocation, true);
                }
            }
            catch (Exception e)
            {
                DebugLog.Write(e);
            }
        }
            
    }
}
