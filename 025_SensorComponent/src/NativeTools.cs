using System;
using System.IO;
using System.Runtime.InteropServices;
using Intermec.Components;

namespace SensorComponent
{
    /// <summary>
    /// Reads a file's product version through the Windows CE version APIs in coredll.
    /// </summary>
    public class NativeTools
    {
        /// <summary>
        /// Sub-block path for ProductVersion in the string table for language 0409 and code page
        /// 04b0; files without that table give no version.
        /// </summary>
        private const string getEnglishProductVersion = "\\StringFileInfo\\040904b0\\ProductVersion";
        

        /// <summary>
        /// Gets the size in bytes of the file version information for the specified file.
        /// </summary>
        /// <param name="lptstrFilename">A pointer to a null terminated string containing 
        /// the name of the file of interest. The file name can contain the path.</param>
        /// <param name="lpdwHandle">A handle that the function can use. Currently, all 
        /// Windows CE implementations ignore the handle parameter and always return zero.</param>
        [DllImport("coredll.dll", EntryPoint = "GetFileVersionInfoSize", SetLastError = true)]
        static extern int GetFileVersionInfoSize(
          string lptstrFilename, out IntPtr lpdwHandle);

        /// <summary>
        /// Obtains version information for a specified file.
        /// </summary>
        /// <param name="lptstrFilename">A pointer to the null terminated string containing 
        /// the name of the file of interest. This parameter can specify any file, 
        /// including one without a file type specification.</param>
        /// <param name="dwHandle">The file version information handle if the function 
        /// succeeds. This value is used by the version information access functions.</param>
        /// <param name="dwLen">The size, in bytes, of the buffer pointed to by the lpData parameter.
        /// </param>
        /// <param name="lpData">A pointer to a buffer that receives the file-version information.</param>
        [DllImport("coredll.dll", EntryPoint = "GetFileVersionInfo", SetLastError = true)]
        static extern bool GetFileVersionInfo(
          string lptstrFilename, IntPtr dwHandle, int dwLen, IntPtr lpData);

        /// <summary>
        /// Retrieves specified version information from the specified 
        /// version-information resource.
        /// </summary>
        /// <param name="pBlock">A pointer to a buffer for a file-version resource as 
        /// returned by GetFileVersionInfo.</param>
        /// <param name="lpSubBlock">A pointer to a null-terminated string containing the version 
        /// information block to be returned, which can be null.</param>
        /// <param name="lplpBuffer">A pointer to the value of the requested version information in 
        /// the resource buffer.</param>
        /// <param name="puLen">A pointer to the size of the requested data pointed to by lplpBuffer.</param>
        [DllImport("coredll.dll", EntryPoint = "VerQueryValue", SetLastError = true)]
        static extern bool VerQueryValue(
          IntPtr pBlock, string lpSubBlock, out IntPtr lplpBuffer, out int puLen);

        /// <summary>
        /// GetFileVersion will return the Product Version for a given file.
        /// </summary>
        /// <param name="path">The path to the file</param>
        /// <returns>If the Product Verion is found it will be returned, otherwise
        /// null is returned.</returns>
        public static Version GetFileVersion(string path)
        {
            // Stays null when the file does not exist or its version cannot be read.
            Version version = null;

            if (File.Exists(path))
            {
                version = NativeTools.GetVersion(path);
            }

            return version;
        }

        private static Version GetVersion(string path)
        {
            Version version = null;

            IntPtr lptstrFilename;
            // A size of zero means the file has no version resource; the later calls then fail and
            // are logged.
            int vSize = GetFileVersionInfoSize(path, out lptstrFilename);

            // The buffer is unmanaged, so it has to be freed in the finally block whether or not
            // the calls succeed.
            IntPtr vBuffer = Marshal.AllocHGlobal(vSize);
            try
            {
                if (GetFileVersionInfo(path, lptstrFilename, vSize, vBuffer))
                {
                    IntPtr productVersion = IntPtr.Zero;

                    int nBytes = 0;

                    // On success productVersion points into vBuffer, so the string must be copied
                    // out before the buffer is freed.
                    bool bRetValue = VerQueryValue(
                      vBuffer, getEnglishProductVersion, out productVersion, out nBytes);

                    if (bRetValue)
                    {
                        version = new Version(Marshal.PtrToStringUni(productVersion));
                    }
                    else
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.WARNING,
                            "Failed to get product version for " + path +
                            " error code: " + Marshal.GetLastWin32Error());
                    }
                }
                else
                {
                    DebugLog.Write(DebugLog.LOGLEVEL.WARNING,
                        "Failed to get product version for " + path +
                        " error code: " + Marshal.GetLastWin32Error());
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so callers only ever see null on failure.
                DebugLog.Write(ex);
            }
            finally
            {
                if (vBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(vBuffer);
                }
            }

            return version;
        }
    }
}
