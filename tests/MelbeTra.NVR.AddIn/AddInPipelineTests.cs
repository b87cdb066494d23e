/*
 * Tests that each host view reaches its add-in: it is built from the out/Pipeline folder,
 * activated in a separate process and driven against a local CameraServer or temp folders.
 * Activate refreshes the store, requires exactly one matching add-in and returns its view. Add-in
 * events arrive on other threads, so handlers append to a list that Collect and Has both lock.
 * WaitFor polls for the expected state.
 */
using System;
using System.AddIn.Hosting;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using CameraStandIn;
using DORSAZA.HostAddInViews;
using Xunit;

namespace Tests.AddIn
{
    /// <summary>
    /// Each host view reaches its add-in (002) through the System.AddIn stand-in and the real segments in out/Pipeline.
    /// </summary>
    public class AddInPipelineTests
    {
        /// <summary>
        /// Resolves two levels above the test binaries' folder, then into out/Pipeline, as an
        /// absolute path so that AddInStore gets a rooted location.
        /// </summary>
        static readonly string Pipeline = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "out", "Pipeline"));

        static T Activate<T>()
        {
            // Update rebuilds the store's cache for the pipeline so that FindAddIns sees the
            // current segments; Assert.Single fails when no add-in or more than one matches the
            // view type.
            AddInStore.Update(Pipeline);
            var tokens = AddInStore.FindAddIns(typeof(T), Pipeline);
            Assert.Single(tokens);
            return tokens[0].Activate<T>(new AddInProcess(), AddInSecurityLevel.FullTrust);
        }

        static bool WaitFor(Func<bool> condition)
        {
            // Polls at most 200 times, 50 ms apart (about 10 seconds). A last evaluation after the
            // loop decides the result, so a condition that turns true during the final sleep still
            // passes.
            for (int i = 0; i < 200 && !condition(); i++) Thread.Sleep(50);
            return condition();
        }

        static string TempFolder()
        {
            // The GUID's "N" form gives 32 hex digits with no hyphens, so every test gets its own
            // folder and runs never collide.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "addin_" + Guid.NewGuid().ToString("N"))).FullName;
        }

        static List<IChangedState> Collect(List<IChangedState> states, StreamingStateChangedEventArgs e)
        {
            // The lock matches the one in Has, because events can fire while the test thread is
            // scanning the list.
            lock (states) states.Add(e.ChangedState);
            return states;
        }

        static bool Has(List<IChangedState> states, StreamingServerStates state)
        {
            lock (states) return states.Any(s => s.State == state);
        }

        [Fact]
        public void StreamingServer_RestreamsASourceOverHttpUntilStopped()
        {
            using (var camera = new CameraServer("admin", "pw"))
            {
                camera.Start();
                var server = Activate<IAddInStreamingServer>();
                var states = new List<IChangedState>();
                server.StreamingStateChanged += (s, e) => Collect(states, e);
                string temp = TempFolder();
                server.Init(null, "127.0.0.1", false, temp);
                string mrl = "http://127.0.0.1:" + camera.Port + "/cgi-bin/user/Stream.cgi";

                string url = server.GetHttpStreamingUrl("cam7", mrl, 1.0f, 0, true);

                // The test expects an HTTP URL on the loopback address, with the scheme in upper
                // case.
                Assert.StartsWith("HTTP://127.0.0.1:", url);
                Assert.True(WaitFor(() => Has(states, StreamingServerStates.Playing)));
                // The first event is Opening, and it carries the item id and source MRL passed to
                // GetHttpStreamingUrl.
                Assert.Equal(StreamingServerStates.Opening, states[0].State);
                Assert.Equal("cam7", states[0].ItemId);
                Assert.Equal(mrl, states[0].Mrl);
                using (var response = WebRequest.Create(url).GetResponse())
                    Assert.Equal("video/MP2T", response.ContentType);

                server.StopById("cam7");
                // Once the stream is stopped by id, its URL no longer answers, so GetResponse
                // throws.
                Assert.Throws<WebException>(() => WebRequest.Create(url).GetResponse());
                Directory.Delete(temp, true);
            }
        }

        [Fact]
        public void StreamingServer_PortsStayValidOverTheServersLifetime()
        {
            var server = Activate<IAddInStreamingServer>();
            string temp = TempFolder();
            server.Init(null, "127.0.0.1", false, temp);
            // Runs 5537 times, one more than the 5536 ports from 60000 to 65535, so the server
            // must reuse ports to keep every URL in range.
            for (int i = 0; i <= 65536 - 60000; i++)
            {
                string url = server.GetHttpStreamingUrl("s" + i, "http://127.0.0.1:1/none", 1.0f, 0, false);
                server.StopById("s" + i);
                Assert.InRange(new Uri(url).Port, 60000, 65535);
            }
            Directory.Delete(temp, true);
        }

        [Fact]
        public void StreamingServer_ReleasedAfterInitWithTheCallersConfig_KeepsThatFile()
        {
            // The config sits in a folder of its own, so removing the server's temp folder can't
            // take the config with it.
            string temp = TempFolder(), config = Path.Combine(TempFolder(), "vlcrc");
            File.WriteAllText(config, "");

            // Repeats collection until finalizers run, stopping after 20 tries at most or once the
            // temp folder is gone.
            InitAndDrop(config, temp);
            for (int i = 0; i < 20 && Directory.Exists(temp); i++)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            Assert.False(Directory.Exists(temp)); // released: the server's own temp folder is gone
            // The caller's config file survives the release.
            Assert.True(File.Exists(config));
            Directory.Delete(Path.GetDirectoryName(config), true);
        }

        /// <summary>
        /// Not inlining keeps the activated view out of the calling frame, so nothing in the test
        /// roots it and it can be collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void InitAndDrop(string config, string temp)
        {
            Activate<IAddInStreamingServer>().Init(config, "127.0.0.1", false, temp);
        }

        [Fact]
        public void Recorder_RecordsASourceInFilesPerIntervalUntilItsEnd()
        {
            // The source holds a known text, "frames", so each recorded file can be compared with
            // it.
            string source = Path.Combine(TempFolder(), "source.mp4"), store = TempFolder();
            File.WriteAllText(source, "frames");
            var recorder = Activate<IAddInRecorder>();
            var states = new List<IChangedState>();
            recorder.OnStreamingStateChanged += (s, e) => Collect(states, e);
            recorder.Init(null, false, false);
            DateTime start = DateTime.Now;

            // With a span of 2.5 seconds and an interval of 1, the test expects three files, one
            // for each started interval.
            recorder.RecordByMP4("12", source, store, start, start.AddSeconds(2.5), 1);

            Assert.True(WaitFor(() => Has(states, StreamingServerStates.Stopped)));
            Assert.Equal(StreamingServerStates.Prepare, states[0].State);
            Assert.Equal(StreamingServerStates.Record, states[1].State);
            Assert.All(states, s => Assert.Equal("12", s.ItemId));
            // The window opens one minute before the start and spans two minutes, which covers the
            // whole recording; a window opening one minute after the start finds nothing.
            string[] files = recorder.Search(store, start.AddMinutes(-1), TimeSpan.FromMinutes(2), true);
            Assert.Equal(3, files.Length);
            Assert.All(files, f => Assert.Equal("frames", File.ReadAllText(f)));
            Assert.Empty(recorder.Search(store, start.AddMinutes(1), TimeSpan.FromMinutes(2), true));
            Directory.Delete(store, true);
            Directory.Delete(Path.GetDirectoryName(source), true);
        }

        [Fact]
        public void Recorder_RefusesWithoutDiskSpaceAndReportsAnUnreachableSource()
        {
            var recorder = Activate<IAddInRecorder>();
            var states = new List<IChangedState>();
            recorder.OnStreamingStateChanged += (s, e) => Collect(states, e);
            recorder.Init(null, true, false);
            string store = TempFolder();

            // A recording ending 100 years from now must be refused, with an exception message
            // ending in "not enough".
            var full = Assert.ThrowsAny<Exception>(() => recorder.Record("1", "rtsp://127.0.0.1:1/live", store, DateTime.Now, DateTime.Now.AddYears(100)));
            Assert.EndsWith("not enough", full.Message);

            // Nothing is expected to answer at port 1, so the add-in must report Error rather than
            // throw.
            recorder.Record("2", "rtsp://127.0.0.1:1/live", store, DateTime.Now, DateTime.Now.AddMinutes(1));
            Assert.True(WaitFor(() => Has(states, StreamingServerStates.Error)));
            // Stop with null is followed by a Stopped state.
            recorder.Stop(null);
            Assert.True(WaitFor(() => Has(states, StreamingServerStates.Stopped)));
            Directory.Delete(store, true);
        }

        [Fact]
        public void CameraControl_OpensLiveViewAndForwardsInfoAndCgiRequests()
        {
            using (var camera = new CameraServer("admin", "pw"))
            {
                camera.Start();
                var ocx = Activate<IAMCCtrlAddIn>();
                var infos = new List<InfoByUserEventArgs>();
                ocx.OnLiveInfo += (s, e) => { lock (infos) infos.Add(e); };

                // LiveOpen returns 1 on success; the info event then carries the same uid 3 and
                // the camera's product text.
                Assert.Equal(1, ocx.LiveOpen(3, "127.0.0.1", camera.Port, "admin", "pw"));
                Assert.True(WaitFor(() => infos.Count > 0));
                Assert.Equal(3, infos[0].Uid);
                Assert.Contains("Product-ID-Minor=IPCAM100", infos[0].Info);

                string cgi = "http://127.0.0.1:" + camera.Port + "/cgi-bin/user/Config.cgi?action=set&Notification.Trigger.Motion=ENABLE";
                // Credentials go as "user:password"; the camera's Settings shows the CGI request
                // really reached it.
                Assert.Equal(1, ocx.AVC_Request(0, "admin:pw", cgi));
                Assert.Equal("ENABLE", camera.Settings["Notification.Trigger.Motion"]);
                Assert.Equal(1, ocx.LiveClose(3));
                // SetOCXId must be reflected by the OcxID property.
                ocx.SetOCXId(5);
                Assert.Equal(5, ocx.OcxID);
            }
        }

        [Fact]
        public void Player_PlaysPausesAndStops()
        {
            // The camera is started with empty credentials.
            using (var camera = new CameraServer("", ""))
            {
                camera.Start();
                var player = Activate<IAddInControl>();

                player.Play(new[] { "http://127.0.0.1:" + camera.Port + "/cgi-bin/user/Stream.cgi" }, new string[0]);
                // Fast is called on every poll until the rate reaches at least 2.
                Assert.True(WaitFor(() => { player.Fast(); return player.Rate >= 2; }));
                player.Pause();
                // Pausing brings the reported rate back to 1.
                Assert.True(WaitFor(() => player.Rate == 1));
                // Play with no arguments resumes the same sources at the earlier rate.
                player.Play();
                Assert.True(WaitFor(() => player.Rate >= 2));
                player.Stop();
                // After Stop, the rate is 1 and the position is -1.
                Assert.True(WaitFor(() => player.Rate == 1 && player.Position == -1));
            }
        }
    }
}
