using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using CameraStandIn;
using MELBETRA.NVR.Service.Client;
using Tests.MediaServer;
using Xunit;

namespace Tests.MonitorServer
{
    /// <summary>
    /// The media server (003) as the monitor server sees it: a stream that has been opening for five minutes, one
    /// that has just begun buffering, and one opening as long whose stream info the server fails to give.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class MediaServerStandIn : IMediaServer
    {
        public readonly List<string> Calls = new List<string>();

        /// <summary>
        /// Always returns true, so operations can return its result directly.
        /// </summary>
        bool Log(string call) { lock (Calls) Calls.Add(call); return true; }

        public bool Subscribe()
        {
            // The callback channel is taken inside the operation, while OperationContext.Current
            // refers to this Subscribe call.
            var callback = OperationContext.Current.GetCallbackChannel<IMediaServerCallback>();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Thread.Sleep(1000); // after the reply, as a state change comes
                try
                {
                    callback.StreamingStateChanged(new DeviceStreamInfo { SysId = 7, DeviceId = "cam7", State = StreamingStates.Opening, StateChangedTime = DateTime.Now.AddMinutes(-5) });
                    callback.StreamingStateChanged(new DeviceStreamInfo { SysId = 8, DeviceId = "cam8", State = StreamingStates.Buffering, StateChangedTime = DateTime.Now });
                    callback.StreamingStateChanged(new DeviceStreamInfo { SysId = 9, DeviceId = "cam9", State = StreamingStates.Opening, StateChangedTime = DateTime.Now.AddMinutes(-5) });
                }
                catch (Exception) { } // the monitor server has gone
            });
            return Log("Subscribe");
        }

        public bool CheckDB() { return Log("CheckDB"); }
        public DeviceStreamInfo GetStreamInfo(string deviceId, bool flagScaled)
        {
            Log("GetStreamInfo " + deviceId);
            // Raised as a FaultException, so the monitor server receives a fault rather than a
            // result.
            if (deviceId == "cam9") throw new FaultException("no stream info for cam9");
            // Returns SysId 7 whatever device id is asked for.
            return new DeviceStreamInfo { SysId = 7, DeviceId = deviceId };
        }
        public bool StopBySysId(long sysId) { return Log("Stop " + sysId); }
        public bool PlayBySysId(long sysId) { return Log("Play " + sysId); }
    }

    /// <summary>
    /// The monitor server run by mono-service beside a media server stand-in, its keypad on one end of a pty pair.
    /// </summary>
    public sealed class MonitorFixture : IDisposable
    {
        /// <summary>
        /// A unique path for one end of the pty pair; the other end is the same path with "_device"
        /// appended.
        /// </summary>
        readonly string keypad = Path.Combine(Path.GetTempPath(), "avh2_" + Guid.NewGuid().ToString("N"));
        readonly Process socat;
        ServiceHost host;
        readonly MonoService monitor;
        public readonly MediaServerStandIn Media = new MediaServerStandIn();
        public readonly List<string> KeypadLines = new List<string>();

        public MonitorFixture()
        {
            try
            {
                OpenMedia();
                // socat links two raw ptys with echo off: the monitor server writes to the keypad
                // path, and the test reads from keypad_device.
                socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + keypad + " pty,raw,echo=0,link=" + keypad + "_device") { UseShellExecute = false });
                // Reading can start only once socat has created the link.
                Assert.True(MonoService.WaitFor(() => File.Exists(keypad + "_device")));
                var device = new StreamReader(new FileStream(keypad + "_device", FileMode.Open, FileAccess.Read));
                // Collects each line the monitor server sends to its keypad. An IOException when
                // the pty closes ends the thread, and marking it as background keeps it from
                // holding up process exit.
                new Thread(() => { try { for (string l; (l = device.ReadLine()) != null; ) lock (KeypadLines) KeypadLines.Add(l); } catch (IOException) { } }) { IsBackground = true }.Start();
                // The keypad path is passed as the service's argument; the constructor waits for
                // port 8732 to open.
                monitor = new MonoService("MELBETRA.NVR.Service.MonitorServer.exe", 8732, keypad);
            }
            catch
            {
                // Releases whatever was started before the failure; Dispose uses ?. for the fields
                // that may still be unset.
                Dispose();
                throw;
            }
        }

        void OpenMedia()
        {
            host = new ServiceHost(Media);
            host.AddServiceEndpoint(typeof(IMediaServer), new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:8731/MediaServer");
            host.Open();
            System.Transactions.Transaction.Current = null; // Mono's ServiceHost.Open leaves one on this thread, which later MySQL connections trip on
        }

        public void RestartMedia()
        {
            host.Abort();
            OpenMedia();
        }

        /// <summary>
        /// Waits up to 20 s for an exact line on the keypad.
        /// </summary>
        public bool Keypad(string line) { return MonoService.WaitFor(() => { lock (KeypadLines) return KeypadLines.Contains(line); }); }

        public void Dispose()
        {
            monitor?.Dispose();
            host.Abort();
            socat?.Kill();
        }
    }

    /// <summary>
    /// Shares the collection with the other users of port 8731, so none of them run at the same
    /// time.
    /// </summary>
    [Collection("MediaServerPort")]
    public class MonitorServerTests : IClassFixture<MonitorFixture>
    {
        readonly MonitorFixture fixture;

        public MonitorServerTests(MonitorFixture fixture) { this.fixture = fixture; }

        [Fact]
        public void ActivationIsRefused_AndTheBuzzerReachesTheKeypad()
        {
            var client = new MonitorServerClient(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://127.0.0.1:8732/MonitorServer"));
            Assert.True(fixture.Keypad("DOWNLOAD")); // the licence was read
            Assert.False(client.IsActivation());
            // With activation refused, the feature string is null or empty.
            Assert.True(string.IsNullOrEmpty(client.InqueryFeature()));
            Assert.True(client.BuzzerOn());
            Assert.True(fixture.Keypad("BUZZER ON"));
            Assert.True(client.BuzzerOff());
            Assert.True(fixture.Keypad("BUZZER OFF"));
        }

        [Fact]
        public void ReSubscribes_AfterTheMediaServerRestarts()
        {
            // The first Subscribe must be seen before the restart; otherwise a count of two would
            // not prove a second subscription.
            Assert.True(MonoService.WaitFor(() => { lock (fixture.Media.Calls) return fixture.Media.Calls.Contains("Subscribe"); }));
            fixture.RestartMedia();
            // Allows up to 40 s for the monitor server to notice the lost channel and subscribe
            // again.
            Assert.True(MonoService.WaitFor(() => { lock (fixture.Media.Calls) return fixture.Media.Calls.Count(c => c == "Subscribe") >= 2; }, 40));
        }

        [Fact]
        public void AStreamStuckInOpening_IsStoppedAndPlayedAgain_OnTheKeypadsAliveCheck_AFreshOneIsLeft()
        {
            // Copies the list under the lock so the checks below see one consistent snapshot.
            Func<string[]> calls = () => { lock (fixture.Media.Calls) return fixture.Media.Calls.ToArray(); };
            Assert.True(MonoService.WaitFor(() => calls().Contains("Play 7"), 30));
            var c = calls().ToList();
            // IndexOf gives -1 for a missing call, which fails the 0 <= get check. The look-up,
            // stop and play of cam7 must appear in that order.
            int get = c.IndexOf("GetStreamInfo cam7"), stop = c.IndexOf("Stop 7"), play = c.IndexOf("Play 7");
            Assert.True(0 <= get && get < stop && stop < play, string.Join(", ", c));
            Assert.DoesNotContain("GetStreamInfo cam8", c); // within its BufferingTimeout
            Assert.DoesNotContain("Stop 9", c); // its failed look-up is logged, and the check goes on
            Assert.True(fixture.Keypad("ALIVE"));
        }
    }

    /// <summary>
    /// The monitor server beside the media server itself, its keypad a plain file.
    /// </summary>
    [Collection("MediaServerPort")]
    public class MonitorAndMediaServerTests
    {
        [Fact]
        public void AStreamWhoseSourceStaysSilent_IsStoppedAndPlayedAgain_AfterTheOpeningTimeout()
        {
            var source = new TcpListener(IPAddress.Loopback, 0); // takes connections and never answers
            source.Start();
            // The keypad is a temporary file, and the MRL points at the silent listener rather
            // than at the camera.
            string keypad = Path.GetTempFileName(), mrl = "rtsp://127.0.0.1:" + ((IPEndPoint)source.LocalEndpoint).Port + "/1";
            long sysId = 0;
            using (var camera = new CameraServer("admin", "pw"))
                try
                {
                    camera.Start();
                    using (new MonoService("MELBETRA.NVR.Service.MediaServer.exe", 8731))
                    using (new MonoService("MELBETRA.NVR.Service.MonitorServer.exe", 8732, keypad))
                    {
                        Assert.True(MonoService.WaitFor(() => File.ReadAllText(keypad).Contains("ALIVE"))); // subscribed and watching
                        // The row is inserted only after the monitor server is watching. SourceMRL
                        // is set, so the media server connects to the listener.
                        sysId = Convert.ToInt64(MediaServerTests.Sql("INSERT INTO avmediaserver (DeviceId, FlagEnabled, SourceIp, SourcePort, SourceMRL, ScaledSourceCh) " +
                            "VALUES (@0, 1, '127.0.0.1', @1, @2, NULL); SELECT LAST_INSERT_ID()", "t004_" + camera.Port, camera.Port, mrl));
                        // The state log is never read here; the duplex client just needs a
                        // callback object.
                        var client = new MediaServerClient(new InstanceContext(new StateLog()), new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://127.0.0.1:8731/MediaServer"));
                        Assert.True(client.PlayBySysId(sysId));
                        client.Abort();

                        // Pending turns true once the media server connects to the listener.
                        Assert.True(MonoService.WaitFor(source.Pending));
                        TcpClient first = source.AcceptTcpClient();
                        // Caps ReadToEnd at 60 s if the connection is never closed.
                        first.ReceiveTimeout = 60000;
                        Assert.StartsWith("OPTIONS rtsp://127.0.0.1:", new StreamReader(first.GetStream()).ReadToEnd()); // ends when stopped
                        Assert.True(MonoService.WaitFor(source.Pending)); // played again
                    }
                }
                finally
                {
                    MediaServerTests.Sql("DELETE FROM avmediaserver WHERE SysId=@0", sysId);
                    // Stops the listener and deletes the keypad file whether or not the test
                    // passed.
                    source.Stop();
                    File.Delete(keypad);
                }
        }
    }
}
