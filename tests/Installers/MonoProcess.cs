using System;
using System.Diagnostics;
using System.IO;

namespace FeaturesDemo.Tests.Installers
{
    /// <summary>
    /// Runs a program of bin/ (or a copy of it) under Mono as its README command does
    /// (MONO_IOMAP=all), each in a folder made for the test.
    /// </summary>
    static class MonoProcess
    {
        public static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(MonoProcess).Assembly.CodeBase).LocalPath);

        public static string TempFolder(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), name + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Starts the exe with the arguments (passed as written) and the extra environment
        /// ("NAME=value"); returns its exit code, or kills it and fails after 20 s.
        /// </summary>
        public static int Run(string exe, string arguments, params string[] environment)
        {
            using (Process process = Start(exe, arguments, environment))
            {
                if (!process.WaitForExit(20000))
                {
                    process.Kill();
                    throw new TimeoutException(exe + " " + arguments + " did not end");
                }
                return process.ExitCode;
            }
        }

        public static Process Start(string exe, string arguments, params string[] environment)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments);
            info.UseShellExecute = false;
            info.WorkingDirectory = Path.GetDirectoryName(exe);
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            foreach (string variable in environment)
            {
                int equals = variable.IndexOf('=');
                info.EnvironmentVariables[variable.Substring(0, equals)] = variable.Substring(equals + 1);
            }
            return Process.Start(info);
        }
    }
}
