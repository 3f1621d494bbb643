using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace FeaturesDemo.Tests.Installers
{
    /// <summary>
    /// 028 XmlFixUp, run from a copy in a folder made for the test, with a registry of its own
    /// (MONO_REGISTRY_PATH; Mono keeps each key as a folder, its values in values.xml).
    /// </summary>
    public class XmlFixUpTests : IDisposable
    {
        private const string uninstallKey = @"software\microsoft\windows\currentversion\uninstall";
        private const string newInstallsKey = @"software\intermec\smartsystem\server\new installs";
        private readonly string folder = MonoProcess.TempFolder("XmlFixUp");
        private readonly string app;
        private readonly string smartSystems;

        public XmlFixUpTests()
        {
            app = Path.Combine(folder, "App");
            smartSystems = Path.Combine(folder, "SmartSystem");
            Directory.CreateDirectory(app);
            Directory.CreateDirectory(Path.Combine(smartSystems, "Server"));
            foreach (string file in new[] { "XmlFixUp.exe", "Interop.IWshRuntimeLibrary.dll" })
            {
                File.Copy(Path.Combine(MonoProcess.Bin, file), Path.Combine(app, file));
            }
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string KeyFolder(string key)
        {
            return Path.Combine(folder, "Registry", "LocalMachine", key.ToLower().Replace('\\', Path.DirectorySeparatorChar));
        }

        private void SetSmartSystemPath()
        {
            Directory.CreateDirectory(KeyFolder(@"software\intermec\smartsystem"));
            new XElement("values", new XElement("value", new XAttribute("name", "SmartSystemPath"), new XAttribute("type", "string"), smartSystems))
                .Save(Path.Combine(KeyFolder(@"software\intermec\smartsystem"), "values.xml"));
        }

        private string GetValue(string key, string name)
        {
            string values = Path.Combine(KeyFolder(key), "values.xml");
            return File.Exists(values)
                ? XElement.Load(values).Elements("value").Where(v => (string)v.Attribute("name") == name).Select(v => v.Value).FirstOrDefault()
                : null;
        }

        private int XmlFixUp(string arguments)
        {
            return MonoProcess.Run(Path.Combine(app, "XmlFixUp.exe"), arguments, "MONO_REGISTRY_PATH=" + Path.Combine(folder, "Registry"));
        }

        [Fact]
        public void AutomaticReplacesSSDIRInTheSSInfoBesideItWithTheSmartSystemsPath()
        {
            SetSmartSystemPath();
            File.WriteAllText(Path.Combine(app, "SS_Info.xml"), "<Path>%SSDIR%Server\\x.exe</Path>\n<Lib>%ssdir%SS_Lib</Lib>\n");

            Assert.Equal(0, XmlFixUp("-a -q"));

            Assert.Equal("<Path>" + smartSystems + "\\Server\\x.exe</Path>\n<Lib>" + smartSystems + "\\SS_Lib</Lib>\n",
                File.ReadAllText(Path.Combine(app, "SS_Info.xml")).Replace(Environment.NewLine, "\n"));
        }

        [Fact]
        public void AFolderUnderSSLibGetsItsSSInfoFixedAndItsNewInstallsFlagSet()
        {
            SetSmartSystemPath();
            Directory.CreateDirectory(KeyFolder(newInstallsKey));
            foreach (string kind in new[] { "Software", "Tools" })
            {
                Directory.CreateDirectory(Path.Combine(folder, "SS_Lib", kind));
                File.WriteAllText(Path.Combine(folder, "SS_Lib", kind, "SS_Info.xml"), "%SSDIR%" + kind);
                string devicePath = Path.Combine(folder, "SS_Lib", kind).Replace('/', '\\');

                Assert.Equal(0, XmlFixUp("\"-l:" + devicePath + "\" -q"));

                Assert.Equal(smartSystems + "\\" + kind, File.ReadAllText(Path.Combine(folder, "SS_Lib", kind, "SS_Info.xml")).Trim());
            }
            Assert.Equal("1", GetValue(newInstallsKey, "NewDownloadableSoftwareFiles"));
            Assert.Equal("1", GetValue(newInstallsKey, "NewComponentTypeSpecificTool"));
        }

        [Fact]
        public void DirectoryRewritesThatDirectoryInTheNonBinaryFiles()
        {
            SetSmartSystemPath();
            string files = Path.Combine(folder, "Files");
            Directory.CreateDirectory(files);
            File.WriteAllText(Path.Combine(files, "a.txt"), "C:\\Old\\Server\\b.exe");
            File.WriteAllText(Path.Combine(files, "b.xml"), "c:\\old\\x");
            File.WriteAllText(Path.Combine(files, "c.dll"), "C:\\Old\\Server\\b.exe");

            Assert.Equal(0, XmlFixUp("\"-l:" + files + "\" \"-d:C:\\Old\" -q"));

            Assert.Equal(smartSystems + "\\Server\\b.exe", File.ReadAllText(Path.Combine(files, "a.txt")).Trim());
            Assert.Equal(smartSystems + "\\x", File.ReadAllText(Path.Combine(files, "b.xml")).Trim());
            Assert.Equal("C:\\Old\\Server\\b.exe", File.ReadAllText(Path.Combine(files, "c.dll")));
        }

        [Fact]
        public void UninstallWritesTheAddRemoveProgramsEntry()
        {
            SetSmartSystemPath();
            Directory.CreateDirectory(KeyFolder(uninstallKey));

            Assert.Equal(0, XmlFixUp("\"-u:software\\Demo Bundle\""));

            string entry = uninstallKey + @"\Intermec SmartSystems software Bundle - Demo Bundle";
            Assert.Equal("Intermec SmartSystems software Bundle - Demo Bundle", GetValue(entry, "DisplayName"));
            Assert.Equal(smartSystems + "\\SS_Lib\\bndlUnInst.exe -us:Demo Bundle", GetValue(entry, "UninstallString"));
            Assert.Equal(app.Replace('/', '\\'), GetValue(entry, "InstallLocation"));
        }

        [Fact]
        public void TheLaunchAppMovesIntoTheServerFolder()
        {
            SetSmartSystemPath();
            File.WriteAllText(Path.Combine(app, "SS_LaunchAssocApp.exe"), "launcher");

            Assert.Equal(0, XmlFixUp(""));

            Assert.False(File.Exists(Path.Combine(app, "SS_LaunchAssocApp.exe")));
            Assert.Equal("launcher", File.ReadAllText(Path.Combine(smartSystems, "Server", "SS_LaunchAssocApp.exe")));
        }

        [Fact]
        public void HelpShowsTheUsageAndTheOtherArgumentsStillRun()
        {
            SetSmartSystemPath();
            File.WriteAllText(Path.Combine(app, "SS_Info.xml"), "%SSDIR%");
            using (Process process = MonoProcess.Start(Path.Combine(app, "XmlFixUp.exe"), "-h -a -q", "MONO_REGISTRY_PATH=" + Path.Combine(folder, "Registry")))
            {
                bool shown = false;
                for (int i = 0; i < 40 && !process.WaitForExit(250); i++)
                {
                    string window = Xdotool("search --name ^Help$").Trim();
                    if (window.Length > 0)
                    {
                        shown = true;
                        Xdotool("key --window " + window.Split('\n')[0] + " Return");
                    }
                }
                bool exited = process.HasExited;
                if (!exited)
                {
                    process.Kill();
                }
                Assert.True(shown && exited);
            }
            Assert.Equal(smartSystems + "\\", File.ReadAllText(Path.Combine(app, "SS_Info.xml")).Trim());
        }

        internal static string Xdotool(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("xdotool", arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process xdotool = Process.Start(info))
            {
                string output = xdotool.StandardOutput.ReadToEnd();
                xdotool.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void WithoutTheRegistryKeysItUsesTheDefaultPathAndWritesNoEntry()
        {
            File.WriteAllText(Path.Combine(app, "SS_Info.xml"), "%SSDIR%Server");

            Assert.Equal(0, XmlFixUp("-a -q \"-u:tool\\Demo\""));

            Assert.Equal("C:\\Program Files\\Intermec\\SmartSystem\\Server", File.ReadAllText(Path.Combine(app, "SS_Info.xml")).Trim());
            Assert.False(Directory.Exists(KeyFolder(uninstallKey)));
        }
    }
}
