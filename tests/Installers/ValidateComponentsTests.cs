using System;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.CSharp;
using Xunit;

namespace FeaturesDemo.Tests.Installers
{
    /// <summary>
    /// 027 ValidateComponents, run (it restarts itself) on a copy of what it needs from bin/,
    /// because it deletes files in its own folder. The copy gets unsupported components, each an
    /// exe compiled here, with their resource files.
    /// </summary>
    public class ValidateComponentsTests : IDisposable
    {
        private readonly string folder = MonoProcess.TempFolder("Validate");

        public ValidateComponentsTests()
        {
            foreach (string pattern in new[] { "ValidateComponents.exe", "Intermec.Components.dll", "lib*.so", "*.resources" })
            {
                foreach (string file in Directory.GetFiles(MonoProcess.Bin, pattern))
                {
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
                }
            }
            // Without the process list the program would restart itself again and again.
            Assert.True(File.Exists(Path.Combine(folder, "libtoolhelp.so")));
            foreach (string name in new[] { "First", "Second", "Third" })
            {
                string source = "public class " + name + " : Intermec.Components.IComponent { public static void Main() { }"
                    + " public object Start(params object[] p) { return null; } public string ResourceRoot { get { return \"" + name + " Feature\"; } }"
                    + " public string Name { get { return \"" + name + " Feature\"; } } public bool Supported { get { return false; } } public void Dispose() { } }";
                CompilerParameters parameters = new CompilerParameters(new[] { Path.Combine(folder, "Intermec.Components.dll") }, Path.Combine(folder, name + ".exe"));
                parameters.GenerateExecutable = true;
                Assert.Empty(new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source).Errors);
                File.WriteAllText(Path.Combine(folder, name + " Feature.resources"), "");
                File.WriteAllText(Path.Combine(folder, name + " Feature.de.resources"), "");
            }
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private bool Exists(string name)
        {
            return File.Exists(Path.Combine(folder, name));
        }

        [Fact]
        public void DeletesUnsupportedComponentsWithTheirResourcesAndTheSavedList()
        {
            File.WriteAllText(Path.Combine(folder, "FeaturesInfo.xml"), "<ArrayOfFeatureInfo />");

            Assert.Equal(0, MonoProcess.Run(Path.Combine(folder, "ValidateComponents.exe"), "/S Third.exe"));

            foreach (string name in new[] { "First.exe", "First Feature.resources", "First Feature.de.resources", "Second.exe", "FeaturesInfo.xml", "deletefiles.txt" })
            {
                Assert.False(Exists(name), name);
            }
            foreach (string name in new[] { "Third.exe", "Third Feature.resources", "ValidateComponents.exe", "Intermec.Components.dll", "About.resources" })
            {
                Assert.True(Exists(name), name);
            }
        }

        [Fact]
        public void ProtectsEveryNameAfterASkipFlagInAnyCaseAndForm()
        {
            Assert.Equal(0, MonoProcess.Run(Path.Combine(folder, "ValidateComponents.exe"), "First.exe \"\\save\" second.EXE -Skip THIRD.exe"));

            Assert.False(Exists("First.exe"));
            Assert.True(Exists("Second.exe"));
            Assert.True(Exists("Third.exe"));
            string log = File.ReadAllText(Path.Combine(folder, "IntermecComponents.log"));
            Assert.Contains("Protecting SECOND.EXE", log);
            Assert.DoesNotContain("Protecting FIRST.EXE", log);
        }

        [Fact]
        public void RemovesTheLegacyMMRKFolderWhereTheDeviceTypeDoesNotUpdateFromIt()
        {
            string mmrk = Path.Combine(folder, "MMRK");
            Directory.CreateDirectory(mmrk);
            File.WriteAllText(Path.Combine(mmrk, "Intermec.Components.dll"), "legacy");
            File.WriteAllText(Path.Combine(mmrk, "Legacy.txt"), "legacy");

            Assert.Equal(0, MonoProcess.Run(Path.Combine(folder, "ValidateComponents.exe"), "-s First.exe Second.exe Third.exe"));

            Assert.False(Directory.Exists(mmrk));
            Assert.False(Exists("Legacy.txt"));
            Assert.Equal(File.ReadAllBytes(Path.Combine(MonoProcess.Bin, "Intermec.Components.dll")), File.ReadAllBytes(Path.Combine(folder, "Intermec.Components.dll")));
        }
    }
}
