using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using Intermec.Components;
using Intermec.Components.Shared;
using NetworkIOServer;
using Xunit;

namespace FeaturesDemo.Tests.SendToServer
{
    /// <summary>
    /// The parts' NetworkIO wrapper (004's built copy) driving the "Intermec.Components.NetworkIO"
    /// component over the stand-in server on loopback.
    /// </summary>
    public class SendToServerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "SendToServer" + Guid.NewGuid());
        private readonly Server server;
        private readonly NetworkIO networkIO = new NetworkIO();

        public SendToServerTests()
        {
            server = new Server(Path.Combine(folder, "Received"), new IPEndPoint(IPAddress.Loopback, 0));
            networkIO.IP_Address = IPAddress.Loopback;
            networkIO.TCPPort = server.Port;
        }

        public void Dispose()
        {
            networkIO.Dispose();
            server.Dispose();
            Directory.Delete(folder, true);
        }

        private string MakeFile(string name, int size)
        {
            byte[] data = new byte[size];
            new Random(size).NextBytes(data);
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        private string Received(string name)
        {
            return Path.Combine(Path.Combine(folder, "Received"), name);
        }

        [Fact]
        public void SendLandsTheFileAndTheImageInTheServersFolder()
        {
            Assert.True(NetworkIO.Available);
            string file = MakeFile("photo.jpg", 5000);
            Assert.Equal(true, networkIO.Send(file));
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Received("photo.jpg")));

            using (Bitmap bmp = new Bitmap(4, 3))
            {
                Assert.Equal(true, networkIO.Send(bmp));
            }
            string[] images = Directory.GetFiles(Path.Combine(folder, "Received"), "*.png");
            using (Image received = Image.FromFile(Assert.Single(images)))
            {
                Assert.Equal(new Size(4, 3), received.Size);
            }
        }

        [Fact]
        public void SendAsyncReportsStartingStartedAndStoppedWithTheMessage()
        {
            string file = MakeFile("signature.bmp", 3000);
            List<AsyncState> states = new List<AsyncState>();
            ManualResetEvent stopped = new ManualResetEvent(false);
            networkIO.StateChange += delegate(AsyncState state)
            {
                states.Add(state);
                if (state.BasicState == BasicState.Stopped) { stopped.Set(); }
            };

            networkIO.SendAsync(file);

            Assert.True(stopped.WaitOne(10000));
            Assert.Equal(new[] { BasicState.Starting, BasicState.Started, BasicState.Stopped }, states.ConvertAll(s => s.BasicState).ToArray());
            Assert.Equal("signature.bmp was sent to 127.0.0.1:" + server.Port + ".", states[2].Details);
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Received("signature.bmp")));
        }

        [Fact]
        public void WithTheServerDownSendFailsAndSendAsyncStopsWithTheException()
        {
            server.Dispose();
            string file = MakeFile("capture.tif", 100);
            Assert.Equal(false, networkIO.Send(file));

            AsyncState last = null;
            ManualResetEvent stopped = new ManualResetEvent(false);
            networkIO.StateChange += delegate(AsyncState state)
            {
                last = state;
                if (state.BasicState == BasicState.Stopped) { stopped.Set(); }
            };
            networkIO.SendAsync(file);

            Assert.True(stopped.WaitOne(10000));
            Assert.IsAssignableFrom<Exception>(last.Details);
            Assert.False(File.Exists(Received("capture.tif")));
        }

        [Fact]
        public void EachFileOverTheTransferSizeScalesTheTimeout()
        {
            Assert.Equal(10000, networkIO.MillisecondTimeout);
            networkIO.Send(MakeFile("small.bin", 204800));
            Assert.Equal(10000, networkIO.MillisecondTimeout);

            networkIO.Send(MakeFile("large.bin", 500000));
            Assert.Equal(30000, networkIO.MillisecondTimeout);

            networkIO.Send(MakeFile("larger.bin", 1000000));
            Assert.Equal(50000, networkIO.MillisecondTimeout);
            Assert.Equal(1000000, new FileInfo(Received("larger.bin")).Length);
        }
    }
}
