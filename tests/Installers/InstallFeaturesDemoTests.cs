using System;
using System.IO;
using Xunit;

namespace FeaturesDemo.Tests.Installers
{
    /// <summary>
    /// 011 InstallFeaturesDemo, run on a copy beside which it writes Install.txt, with the MSIexec
    /// stand-in on the PATH as its README command puts it.
    /// </summary>
    public class InstallFeaturesDemoTests : IDisposable
    {
        private readonly string folder = MonoProcess.TempFolder("Install");
        private readonly string exe;

        public InstallFeaturesDemoTests()
        {
            exe = Path.Combine(folder, "InstallFeaturesDemo.exe");
            File.Copy(Path.Combine(MonoProcess.Bin, "InstallFeaturesDemo.exe"), exe);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private int Install(string package)
        {
            string msiExec = Path.GetFullPath(Path.Combine(MonoProcess.Bin, "..", "..", "stubs", "MSIexec"));
            return MonoProcess.Run(exe, "\"" + package + "\"", "PATH=" + msiExec + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        [Fact]
        public void InstallsThePackageQuietlyThenDeletesItsFilesAndLogs()
        {
            string packages = Path.Combine(folder, "Packages");
            Directory.CreateDirectory(packages);
            File.WriteAllText(Path.Combine(packages, "Demo.msi"), "package");
            File.WriteAllText(Path.Combine(packages, "Demo.x86.cab"), "cab");
            File.WriteAllText(Path.Combine(packages, "Other.msi"), "other");

            Assert.Equal(0, Install(Path.Combine(packages, "Demo")));

            Assert.Equal("package", File.ReadAllText(Path.Combine(packages, "Installed", "Demo.msi")));
            Assert.Equal(new[] { Path.Combine(packages, "Other.msi") }, Directory.GetFiles(packages));
            string log = File.ReadAllText(Path.Combine(folder, "Install.txt"));
            Assert.Contains("MSIexec.exe /i \"" + Path.Combine(packages, "Demo") + ".msi\" /q", log);
            Assert.Contains("Install process ended", log);
            Assert.Contains("Deleting " + Path.Combine(packages, "Demo.msi"), log);
        }

        [Fact]
        public void AMissingPackageFolderIsLoggedAndNothingIsDeleted()
        {
            Assert.Equal(0, Install(Path.Combine(folder, "Missing", "Demo")));

            string log = File.ReadAllText(Path.Combine(folder, "Install.txt"));
            Assert.Contains("Install process ended", log);
            Assert.Contains("Failed to get list of files to delete", log);
            Assert.DoesNotContain("Deleting " + folder, log);
        }
    }
}
