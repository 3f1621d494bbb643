using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FeaturesDemo.Tests.Installers;
using FeaturesDemoComponents;
using Intermec.Components;
using Intermec.Components.Test;
using Microsoft.CSharp;
using Xunit;

namespace FeaturesDemo.Tests.MainProgram
{
    /// <summary>
    /// The main program as Program.Main joins it: MainController with Icon_FF_View, listing the
    /// component exes of the current directory, a folder that each test makes.
    /// </summary>
    public class MainProgramTests : IDisposable
    {
        static readonly string Bin = ReflectionHelper.GetCurrentDirectory(false);
        readonly string currentDirectory = Environment.CurrentDirectory;

        public void Dispose()
        {
            Environment.CurrentDirectory = currentDirectory;
        }

        /// <summary>
        /// A new current directory with copies of the given exes of bin/ (which load as bin's
        /// assemblies); the feature list that the program keeps for the process is dropped, so
        /// that Start reads it again.
        /// </summary>
        static string Folder(params string[] exes)
        {
            string dir = Path.Combine(Path.GetTempPath(), "FeaturesDemo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string exe in exes)
            {
                // bin's assembly is loaded first, so that the copy loads as that same assembly
                Assembly.LoadFrom(Path.Combine(Bin, exe));
                File.Copy(Path.Combine(Bin, exe), Path.Combine(dir, exe));
            }
            Environment.CurrentDirectory = dir;
            Type featuresInfo = typeof(MainController).Assembly.GetType("FeaturesDemoComponents.Shared_Classes.FeaturesInfo");
            featuresInfo.GetField("features", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            featuresInfo.GetField("path", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
            return dir;
        }

        /// <summary>
        /// A component exe of the given name, supported as the given expression says, whose Start
        /// runs the given code.
        /// </summary>
        static void Component(string dir, string name, string supported, string start)
        {
            CompilerParameters options = new CompilerParameters(new[] { "System.dll", "System.Windows.Forms.dll", typeof(IComponent).Assembly.Location }, Path.Combine(dir, name + ".exe"));
            options.GenerateExecutable = true;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(options,
                "namespace Made { public class Component : Intermec.Components.IComponent {"
                + " public object Start(params object[] p) { " + start + " return null; } public string Name { get { return \"" + name + "\"; } }"
                + " public string ResourceRoot { get { return Name; } } public bool Supported { get { return " + supported + "; } }"
                + " public void Dispose() { } static void Main() { } } }");
            Assert.Empty(results.Errors);
        }

        /// <summary>
        /// Runs Start on this thread as Program.Main does, while drive works the view from another
        /// thread once it shows; the forms left open are closed afterwards and a failure in drive
        /// is thrown here.
        /// </summary>
        static void Run(object[] args, Action<Icon_FF_View> drive)
        {
            using (MainController ctrl = new MainController())
            {
                Icon_FF_View view = new Icon_FF_View();
                ctrl.View = view;
                Exception failure = null;
                bool driven = false;
                view.Shown += delegate
                {
                    if (driven)
                    {
                        return;
                    }
                    driven = true;
                    Thread driver = new Thread(delegate()
                    {
                        try { drive(view); }
                        catch (Exception e) { failure = e; }
                        // A form may go between the look and the call
                        List<Form> open = new List<Form>(Array.FindAll(FormsOpen.Now(), f => f != view && f.Visible));
                        open.Add(view);
                        foreach (Form form in open)
                        {
                            try { form.BeginInvoke(new Action(form.Close)); }
                            catch (InvalidOperationException) { }
                        }
                    });
                    driver.IsBackground = true;
                    driver.Start();
                };
                ctrl.Start(args);
                if (failure != null)
                {
                    throw new Exception("The view's driver failed", failure);
                }
            }
        }

        static T On<T>(Control control, Func<T> get)
        {
            return (T)control.Invoke(get);
        }

        static ListView List(Form view)
        {
            return (ListView)view.Controls["listViewIcons"];
        }

        static List<string> Names(Form view)
        {
            return On(view, () =>
            {
                List<string> names = new List<string>();
                foreach (ListViewItem item in List(view).Items)
                {
                    names.Add(item.Text);
                }
                return names;
            });
        }

        /// <summary>
        /// Selects the item and double-clicks the list, as the user does.
        /// </summary>
        static void DoubleClick(Form view, string name)
        {
            view.Invoke(new Action(() =>
            {
                ListView list = List(view);
                foreach (ListViewItem item in list.Items)
                {
                    item.Selected = item.Text == name;
                }
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
            }));
        }

        static List<Form> Open(string typeName)
        {
            List<Form> forms = new List<Form>();
            foreach (Form form in FormsOpen.Now())
            {
                if (form.GetType().Name == typeName && !form.IsDisposed && form.Visible)
                {
                    forms.Add(form);
                }
            }
            return forms;
        }

        static void Close(Form form)
        {
            form.Invoke(new Action(form.Close));
        }

        static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        [Fact]
        public void StartListsEachSupportedComponentBesideItWithItsIconAndSavesTheList()
        {
            string dir = Folder("InkCaptureComponent.exe", "BatchFileTransferComponent.exe", "FeaturesDemo.exe");
            Component(dir, "Unsupported Feature", "false", "");

            Run(null, view =>
            {
                Assert.Equal("Features Demo", On(view, () => view.Text));
                Assert.Equal(new List<string> { "Ink Capture" }, Names(view));
                Assert.True(On(view, () => List(view).Items[0].ImageIndex) >= 0);
                Assert.True(On(view, () => ((MenuStrip)view.MainMenuStrip).Items[0].Text == "About"));
            });

            string saved = File.ReadAllText(Path.Combine(dir, "FeaturesInfo.xml"));
            Assert.Contains("<string>Ink Capture</string>", saved);
            Assert.DoesNotContain("Unsupported Feature", saved);
            Assert.DoesNotContain("Batch File Transfer", saved);
            Assert.DoesNotContain("Features Demo", saved);
        }

        /// <summary>
        /// A copy of the program's folder less the named file and the saved list.
        /// </summary>
        static string CopyOfBinWithout(string left)
        {
            string copy = MonoProcess.TempFolder("program");
            foreach (string file in Directory.GetFiles(Bin))
            {
                if (Path.GetFileName(file) != left && Path.GetFileName(file) != "FeaturesInfo.xml")
                {
                    File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
                }
            }
            return copy;
        }

        /// <summary>
        /// Starts the program in the folder until its list is there (it is saved as the list
        /// opens), then ends it; false when it had exited by then.
        /// </summary>
        static bool ListOpens(string folder)
        {
            string saved = Path.Combine(folder, "FeaturesInfo.xml");
            using (Process program = MonoProcess.Start(Path.Combine(folder, "FeaturesDemo.exe"), ""))
            {
                for (int i = 0; i < 240 && !File.Exists(saved) && !program.HasExited; i++)
                {
                    Thread.Sleep(250);
                }
                // The list opens once it is saved: the program is still up a while later
                Thread.Sleep(2000);
                bool running = !program.HasExited;
                if (running)
                {
                    program.Kill();
                }
                return running;
            }
        }

        [Fact]
        public void WithAComponentExeRemovedTheProgramStillStartsAndListsTheOthers()
        {
            // Less GPS, to which the tests' own assembly there refers
            string copy = CopyOfBinWithout("GPSComponent.exe");
            Assert.True(ListOpens(copy));
            string saved = Path.Combine(copy, "FeaturesInfo.xml");
            Assert.Contains("<string>Ink Capture</string>", File.ReadAllText(saved));
            Assert.DoesNotContain("<string>GPS</string>", File.ReadAllText(saved));
        }

        [Fact]
        public void AListedComponentThatValidateComponentsDeletesIsNotListedAtTheNextStart()
        {
            // A component that the device no longer supports when the installer validates them
            string copy = CopyOfBinWithout(null);
            Component(copy, "Withdrawn", "System.Environment.GetEnvironmentVariable(\"WITHDRAWN\") == null", "");
            string saved = Path.Combine(copy, "FeaturesInfo.xml");
            Assert.True(ListOpens(copy));
            Assert.Contains("<string>Withdrawn</string>", File.ReadAllText(saved));

            Assert.Equal(0, MonoProcess.Run(Path.Combine(copy, "ValidateComponents.exe"), "", "WITHDRAWN=1"));
            Assert.False(File.Exists(Path.Combine(copy, "Withdrawn.exe")));
            Assert.True(ListOpens(copy));
            Assert.Contains("<string>Ink Capture</string>", File.ReadAllText(saved));
            Assert.DoesNotContain("<string>Withdrawn</string>", File.ReadAllText(saved));
        }

        [Fact]
        public void ASavedListIsShownWithoutScanningAgain()
        {
            string scanned = Folder("InkCaptureComponent.exe");
            Run(null, view => Assert.Equal(new List<string> { "Ink Capture" }, Names(view)));
            string saved = File.ReadAllText(Path.Combine(scanned, "FeaturesInfo.xml"));

            string dir = Folder();
            Component(dir, "Not In The List", "false", "");
            File.WriteAllText(Path.Combine(dir, "FeaturesInfo.xml"), saved);
            Run(null, view => Assert.Equal(new List<string> { "Ink Capture" }, Names(view)));
            Assert.Equal(saved, File.ReadAllText(Path.Combine(dir, "FeaturesInfo.xml")));

            // A list that a save broke off halfway is scanned again and saved whole
            string broken = Folder("InkCaptureComponent.exe");
            File.WriteAllText(Path.Combine(broken, "FeaturesInfo.xml"), saved.Substring(0, saved.Length / 2));
            Run(null, view => Assert.Equal(new List<string> { "Ink Capture" }, Names(view)));
            Assert.Contains("<string>Ink Capture</string>", File.ReadAllText(Path.Combine(broken, "FeaturesInfo.xml")));
        }

        [Fact]
        public void DoubleClickRunsTheFeatureWhileTheListHidesAndTheListComesBackWhenItEnds()
        {
            Folder("InkCaptureComponent.exe");
            Run(null, view =>
            {
                DoubleClick(view, "Ink Capture");
                Assert.True(WaitFor(() => Open("Capture_FF_View").Count == 1));
                Assert.True(FeatureInfo.AnyFeatureIsRunning);
                // While a feature runs the list's thread waits for it to end and answers no Invoke.
                Assert.False(view.Visible);

                Close(Open("Capture_FF_View")[0]);
                Assert.True(WaitFor(() => !FeatureInfo.AnyFeatureIsRunning && view.Visible && view.IsHandleCreated));
                Assert.Equal(new List<string> { "Ink Capture" }, Names(view));
            });
        }

        [Fact]
        public void StartingStraightIntoAFeatureRunsItOverTheListAndRefusesASecond()
        {
            Folder("InkCaptureComponent.exe");
            Run(new object[] { "Ink Capture" }, view =>
            {
                Assert.True(WaitFor(() => Open("Capture_FF_View").Count == 1));
                Assert.True(On(view, () => view.Visible));

                DoubleClick(view, "Ink Capture");
                Thread.Sleep(1000);
                Assert.Equal(1, Open("Capture_FF_View").Count);

                Close(Open("Capture_FF_View")[0]);
                Assert.True(WaitFor(() => !FeatureInfo.AnyFeatureIsRunning));
            });
        }

        /// <summary>
        /// Runs the GPS feature from the list, clicks its Connect/Disconnect menu item and closes it.
        /// </summary>
        static void ToggleGps(Form view, string itemText, string menuText)
        {
            DoubleClick(view, itemText);
            Assert.True(WaitFor(() => Open("GpsForm").Count == 1));
            Form gps = Open("GpsForm")[0];
            MenuItem connect = gps.Menu.MenuItems[0];
            gps.BeginInvoke(new Action(connect.PerformClick));
            Assert.True(WaitFor(() => connect.Text == menuText));
            Close(gps);
            Assert.True(WaitFor(() => !FeatureInfo.AnyFeatureIsRunning && view.Visible));
        }

        [Fact]
        public void GpsOnAndOffFollowTheStateTheGpsFeatureEndsIn()
        {
            string fixes = Path.Combine(Folder("GPSComponent.exe"), "fixes.txt");
            File.WriteAllText(fixes, "2024-07-03T14:05:09,54.2095,-97.5,3D,230.5,7,1.2,3:40 7:35\n");
            Environment.SetEnvironmentVariable("GPS_POSITIONS_FILE", fixes);
            try
            {
                Run(null, view =>
                {
                    Assert.Equal(new List<string> { "GPS Off" }, Names(view));
                    ToggleGps(view, "GPS Off", "Disconnect");
                    Assert.Equal(new List<string> { "GPS On" }, Names(view));
                    ToggleGps(view, "GPS On", "Connect");
                    Assert.Equal(new List<string> { "GPS Off" }, Names(view));
                });
            }
            finally
            {
                // Other parts' GPS would read the fixes too
                Environment.SetEnvironmentVariable("GPS_POSITIONS_FILE", null);
            }
        }

        [Fact]
        public void AboutShowsTheAboutComponentWithTheProgramsTitle()
        {
            Folder();
            Run(null, view =>
            {
                view.BeginInvoke(new Action(((MenuStrip)view.MainMenuStrip).Items[0].PerformClick));
                Assert.True(WaitFor(() => Array.Exists(FormsOpen.Now(), f => f.Visible && f.Text == "About Features Demo")));
                Close(Array.Find(FormsOpen.Now(), f => f.Visible && f.Text == "About Features Demo"));
            });
        }

        [Fact]
        public void TestQuickStartsEachFeatureAndWritesTheSelfTestLog()
        {
            // The self-test leaves each feature up to 10 s, then stops it.
            Component(Folder(), "Feature With A Form", "true", "new System.Windows.Forms.Form().ShowDialog();");
            string log = Path.Combine(ReflectionHelper.GetCurrentDirectory(), "Features Demo Test.xml");
            File.Delete(log);
            using (MainController ctrl = new MainController())
            {
                ctrl.View = new Icon_FF_View();
                ((ITest)ctrl).RunTest(new object[] { "QUICK" });
            }

            string written = File.ReadAllText(log);
            Assert.Contains("name=\"Scanner check\"", written);
            Assert.Contains("name=\"Feature Start Up\"", written);
            Assert.Contains("<testcase name=\"Feature With A Form\" />", written);
            Assert.Contains("name=\"Expected Features\"", written);
        }
    }
}
