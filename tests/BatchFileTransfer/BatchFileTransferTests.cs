using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BatchFileTransferComponent;
using Intermec.Components;
using Microsoft.Win32;
using Xunit;

namespace FeaturesDemo.Tests.BatchFileTransfer
{
    /// <summary>
    /// The controller with its real form and SmartSystemsFileTransfer over the ssapi stand-in:
    /// the iQueue ServerIP setting points at this machine and SMARTSYSTEMS_SERVER_DIR is the
    /// server's disk.
    /// </summary>
    public class BatchFileTransferTests : IDisposable
    {
        const string IQueueKey = @"SOFTWARE\Intermec\Iqueue";
        const string ServerVariable = "SMARTSYSTEMS_SERVER_DIR";
        static readonly string[] Images = { "one.jpg", "two.bmp", "three.tiff" };

        readonly string root = Path.Combine(Path.GetTempPath(), "bft" + Guid.NewGuid().ToString("N"));
        readonly string source, server;
        readonly object previousServerIP = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + IQueueKey, "ServerIP", null);

        public BatchFileTransferTests()
        {
            source = Directory.CreateDirectory(Path.Combine(root, "source")).FullName;
            server = Directory.CreateDirectory(Path.Combine(root, "server")).FullName;
            for (int i = 0; i < Images.Length; i++)
            {
                File.WriteAllBytes(Path.Combine(source, Images[i]), new byte[] { 1, 2, 3, (byte)i });
            }
            File.WriteAllText(Path.Combine(source, "notes.txt"), "not an image");
            Environment.SetEnvironmentVariable(ServerVariable, server);
            SetServerIP("127.0.0.1");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(ServerVariable, null);
            SetServerIP((string)previousServerIP);
            Directory.Delete(root, true);
        }

        static void SetServerIP(string address)
        {
            if (address == null)
            {
                Registry.LocalMachine.DeleteSubKeyTree(IQueueKey, false);
                return;
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(IQueueKey))
            {
                key.SetValue("ServerIP", address);
            }
        }

        #region Driving the form

        /// <summary>
        /// Runs the steps on the form's UI thread while Start shows it; a step returns false to be
        /// asked again on the next tick. Closes the form after the last step (again on each tick
        /// until it has closed); after 60 s or a failed step it closes the message boxes and
        /// disposes of the form, so Start returns.
        /// </summary>
        static void Run(Func<object> start, params Func<bool>[] steps)
        {
            int step = 0;
            Exception failure = null;
            DateTime deadline = DateTime.Now.AddSeconds(60);
            earlier = FormsOpen.Now();
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                // The one showing: the form of an earlier run may still be listed, hidden
                FileTransferForm form = FormsOpen.Now().OfType<FileTransferForm>().FirstOrDefault(f => f.Visible && !earlier.Contains(f));
                if (form == null)
                {
                    return;
                }
                try
                {
                    while (step < steps.Length && DateTime.Now < deadline && steps[step]())
                    {
                        step++;
                    }
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                if (step == steps.Length)
                {
                    // The form refuses to close while a transfer winds up: asked again each tick.
                    form.Close();
                }
                else if (failure != null || DateTime.Now >= deadline)
                {
                    timer.Stop();
                    NoMessageBox(form);
                    ((Form)form).Dispose();
                }
            };
            timer.Start();
            start();
            timer.Dispose();
            if (failure != null)
            {
                throw failure;
            }
            Assert.True(step == steps.Length, "stopped at step " + step);
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls[name];
        }

        static void Click(Form form, string button)
        {
            Control control = form.Controls[button];
            Assert.True(control.Enabled, button + " is enabled");
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        static string[] Listed(Form form)
        {
            return Find<ListView>(form, "listViewFiles").Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// True once the transfer thread shows a message box beside the form.
        /// </summary>
        static bool MessageBoxShown(Form form)
        {
            return !NoMessageBox(form);
        }

        /// <summary>
        /// The forms that earlier tests left open.
        /// </summary>
        static Form[] earlier = new Form[0];

        /// <summary>
        /// Asks every message box beside the form to close; true when none is open.
        /// </summary>
        static bool NoMessageBox(Form form)
        {
            Form[] boxes = FormsOpen.Now().Where(f => f != form && !earlier.Contains(f) && f.Visible).ToArray();
            foreach (Form box in boxes.Where(b => b.IsHandleCreated))
            {
                box.BeginInvoke(new MethodInvoker(box.Close));
            }
            return boxes.Length == 0;
        }

        #endregion

        [Fact]
        public void ListsTheImagesOfTheSourceFolderAndSelectsAllOrNone()
        {
            FileTransferForm form = new FileTransferForm();
            BatchFileTransferContoller controller = new BatchFileTransferContoller();
            controller.FileTransferView = form;
            string[] listed = null, all = null, none = null;
            bool sendAfterNone = true;

            Run(() => controller.Start(source, @"\Incoming"),
                () => { listed = Listed(form); return true; },
                () => { Click(form, "buttonSelectAll"); all = form.FileList.Select(Path.GetFileName).OrderBy(n => n).ToArray(); return true; },
                () => { Click(form, "buttonSelectNone"); none = form.FileList; sendAfterNone = form.Controls["buttonSend"].Enabled; return true; });
            controller.Dispose();

            string[] images = Images.OrderBy(n => n).ToArray();
            Assert.Equal(images, listed);
            Assert.Equal(images, all);
            Assert.Empty(none);
            Assert.False(sendAfterNone);
        }

        [Fact]
        public void TheStatusFollowsTheConnectionEveryFiveSeconds()
        {
            FileTransferForm form = new FileTransferForm();
            BatchFileTransferContoller controller = new BatchFileTransferContoller();
            controller.FileTransferView = form;
            Label status = Find<Label>(form, "labelSendStatus");

            Run(() => controller.Start(source, @"\Incoming"),
                () => status.Text == "Ready",
                () => { SetServerIP(null); return true; },
                () => status.Text == "Not connected");
            controller.Dispose();
        }

        [Fact]
        public void SendCopiesTheTickedFilesToTheServerWhileTheStatusStepsThroughThem()
        {
            FileTransferForm form = new FileTransferForm();
            BatchFileTransferContoller controller = new BatchFileTransferContoller();
            controller.FileTransferView = form;
            Label status = Find<Label>(form, "labelSendStatus");
            List<string> shown = new List<string>();
            status.TextChanged += delegate { shown.Add(status.Text); };

            Run(() => controller.Start(source, @"\Incoming"),
                () => status.Text == "Ready",
                () => { Click(form, "buttonSelectAll"); Click(form, "buttonSend"); return true; },
                () => status.Text == "Finished sending" && form.Controls["buttonSend"].Enabled);
            controller.Dispose();

            foreach (string image in Images)
            {
                Assert.Contains("Sending file " + image, shown);
                Assert.Equal(File.ReadAllBytes(Path.Combine(source, image)), File.ReadAllBytes(Path.Combine(server, "Incoming", image)));
            }
            Assert.Equal(3, Directory.GetFiles(Path.Combine(server, "Incoming")).Length);
            Assert.Equal("Finished sending", shown.Last());
        }

        [Fact]
        public void SendWhileNotConnectedFreesTheFormAndTheStatusFollowsAgain()
        {
            FileTransferForm form = new FileTransferForm();
            BatchFileTransferContoller controller = new BatchFileTransferContoller();
            controller.FileTransferView = form;
            Label status = Find<Label>(form, "labelSendStatus");

            Run(() => controller.Start(source, @"\Incoming"),
                () => status.Text == "Ready",
                () => { Click(form, "buttonSelectAll"); SetServerIP(null); return true; },
                () => status.Text == "Not connected",
                () => { Click(form, "buttonSend"); SetServerIP("127.0.0.1"); return true; },
                () => status.Text == "Ready");
            controller.Dispose();

            Assert.False(Directory.Exists(Path.Combine(server, "Incoming")));
        }

        [Fact]
        public void StartedByNameItShowsTheSourceFilesAndTheDestinationItWasGiven()
        {
            FileTransferForm form = null;
            string[] listed = null;

            Run(() => ReflectionHelper.RunComponent("Batch File Transfer", source, @"\Incoming", "ignored", 1, 3000, false),
                () => { form = FormsOpen.Now().OfType<FileTransferForm>().First(); listed = Listed(form); return true; });

            Assert.Equal(Images.OrderBy(n => n).ToArray(), listed);
            Assert.Equal(source + @"\", form.DocumentLocation);
            Assert.Equal(@"\Incoming\", form.RemotePath);
        }

        [Fact]
        public void AServerThatDoesNotAnswerTimesOutAfterTheConnectTimeout()
        {
            // An address that is not this machine: the stand-in agent gets no answer.
            SetServerIP("203.0.113.1");
            FileTransferForm form = new FileTransferForm();
            BatchFileTransferContoller controller = new BatchFileTransferContoller();
            controller.FileTransferView = form;
            controller.FileTransfer = new SmartSystemsFileTransfer();
            bool timedOut = false;
            controller.FileTransfer.TimedOut += delegate { timedOut = true; };

            Run(() => controller.Start(source, @"\Incoming", 1),
                () => { Click(form, "buttonSelectAll"); Click(form, "buttonSend"); return true; },
                () => timedOut && MessageBoxShown(form),
                () => NoMessageBox(form) && form.Controls["buttonSend"].Enabled);
            controller.Dispose();

            Assert.False(Directory.Exists(Path.Combine(server, "Incoming")));
        }

        [Fact]
        public void WithoutTheSettingOrTheServerNothingIsSent()
        {
            // No ServerIP: the status says so and Send stays off.
            SetServerIP(null);
            FileTransferForm form = new FileTransferForm();
            BatchFileTransferContoller controller = new BatchFileTransferContoller();
            controller.FileTransferView = form;
            bool sendEnabled = true;
            Run(() => controller.Start(source, @"\Incoming"),
                () => { Click(form, "buttonSelectAll"); sendEnabled = form.Controls["buttonSend"].Enabled; return true; },
                () => Find<Label>(form, "labelSendStatus").Text == "Not connected");
            controller.Dispose();
            Assert.False(sendEnabled);

            // ServerIP names this machine but no server runs: Send shows the code's message.
            SetServerIP("127.0.0.1");
            Environment.SetEnvironmentVariable(ServerVariable, null);
            form = new FileTransferForm();
            controller = new BatchFileTransferContoller();
            controller.FileTransferView = form;
            controller.FileTransfer = new SmartSystemsFileTransfer();
            object reason = null;
            controller.FileTransfer.TransferFailed += delegate(object value) { reason = value; };
            Run(() => controller.Start(source, @"\Incoming"),
                () => { Click(form, "buttonSelectAll"); Click(form, "buttonSend"); return true; },
                () => reason != null && MessageBoxShown(form),
                () => NoMessageBox(form) && form.Controls["buttonSend"].Enabled);
            controller.Dispose();

            Assert.Equal("Not connected to SmartSystems", reason);
            Assert.Empty(Directory.GetFileSystemEntries(server));
        }
    }
}
