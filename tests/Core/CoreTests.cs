using System;
using System.Collections.Generic;
using System.IO;
using Intermec.Components;
using Xunit;

namespace FeaturesDemo.Tests.Core
{
    public class CoreTests
    {
        class TestSettings : Settings
        {
            public Dictionary<string, object> Values = new Dictionary<string, object>();

            public TestSettings(string name) { ComponentName = name; }

            public override Dictionary<string, object> GetValues() { return Values; }

            public override void SetValues(Dictionary<string, object> values) { Values = values; }
        }

        [Fact]
        public void ObjectStoreReadsTheCompiledResourcesBesideTheProgram()
        {
            Assert.Equal("Version {0}", ObjectStore.GetString("About", "About_Version"));
            Assert.Null(ObjectStore.GetString("About", "No_Such_Name"));
            Assert.Null(ObjectStore.GetString("No Such Component", "About_Version"));
        }

        [Fact]
        public void CreateComponentFindsAComponentByNameBesideTheProgram()
        {
            Assert.True(ReflectionHelper.ComponentExists("About"));
            Assert.False(ReflectionHelper.ComponentExists("No Such Component"));
            using (IComponent about = ReflectionHelper.CreateComponent("About"))
            {
                Assert.IsType<About>(about);
            }
            Assert.Contains("Version " + typeof(About).Assembly.GetName().Version, About.GetAboutText(typeof(About).Assembly));
        }

        [Fact]
        public void ComponentInfoSavesAndLoadsComponentTypes()
        {
            string path = Path.GetTempFileName();
            List<TypeInfo> types = ReflectionHelper.GetTypes(new[] { typeof(About).Assembly.Location }, typeof(IComponent));
            new ComponentInfo(types).Save(path);

            ComponentInfo loaded = new ComponentInfo(path);
            Assert.Equal(types.Count, loaded.Count);
            Assert.Contains(loaded, t => t.TypeName == "About" && t.Namespace == "Intermec.Components");
            Assert.IsType<About>(ReflectionHelper.CreateInstance(loaded.Find(t => t.TypeName == "About")));
            File.Delete(path);
        }

        [Fact]
        public void SettingsRoundTripThroughTheRegistry()
        {
            TestSettings saved = new TestSettings("Core Tests");
            saved.Values["Text"] = "hello";
            saved.Values["Sub"] = new Dictionary<string, object> { { "Number", 7 } };
            saved.Save();

            TestSettings loaded = new TestSettings("Core Tests");
            loaded.Load();
            Assert.Equal("hello", loaded.Values["Text"]);
            Assert.Equal(7, ((Dictionary<string, object>)loaded.Values["Sub"])["Number"]);
        }

        [Fact]
        public void DebugLogAppendsToItsLog()
        {
            DebugLog.LogPath = Path.Combine(Path.GetTempPath(), "CoreTests" + Guid.NewGuid());
            DebugLog.LogName = "test.log";
            DebugLog.LogLevel = DebugLog.LOGLEVEL.LogWarnings;
            DebugLog.Write(DebugLog.LOGLEVEL.ERROR, "first");
            DebugLog.Write(DebugLog.LOGLEVEL.LogDebug, "filtered out");
            DebugLog.Write(DebugLog.LOGLEVEL.WARN, "second");

            string[] lines = File.ReadAllLines(DebugLog.LogPathAndName);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(": first", lines[0]);
            Assert.EndsWith("second", lines[1]);
        }

        [Fact]
        public void DefaultStandAloneRunsAnExeAndReturnsItsExitCode()
        {
            using (DefaultStandAlone program = new DefaultStandAlone("/bin/sh"))
            {
                Assert.Equal(3, program.RunSynchronously(new[] { "-c", "exit 3" }));
                Assert.Equal(258, program.RunSynchronously(new[] { "-c", "sleep 5" }, 200));
            }
        }
    }
}
