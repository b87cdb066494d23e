/*
 * Tests MjpegCgiSampleProvider against a camera server started on a local port. Most tests load a
 * cgijpeg URL for that port, then call FillSampleCB on a pinned RGB24 Sample through
 * FillUntilPicture until a non-black picture arrives. They check the filled length and colours,
 * that the demo caption appears only when the URL has no query, and that a null sample stops the
 * stream. The last test points the provider at a port where nothing listens and collects Trace
 * output with Listener to see the error logged while samples stay black.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using AldeVex.Framework.Video.DirectShow;
using AldeVex.Integration.Video;
using CameraStandIn;
using Xunit;

namespace Tests.IntegrationVideo
{
    public class MjpegCgiSampleProviderTests
    {
        [Fact]
        public void FillsSamplesFromTheLiveMjpegStreamAtTheRequestedSize()
        {
            using (var camera = new CameraServer("admin", "secret"))
            {
                camera.Start();
                var provider = new MjpegCgiSampleProvider();
                provider.Load("cgijpeg://127.0.0.1:" + camera.Port + "/cgi-bin/user/Stream.cgi?deviceusername=admin&devicepassword=secret&req_res=160x120", null);
                Sample sample = FillUntilPicture(provider, 160, 120);

                // Three bytes per pixel, so 160 × 3 × 120 = 57600; the provider has to report this
                // through SetActualDataLength.
                Assert.Equal(160 * 3 * 120, sample.Length);
                byte[] pixel = sample.Pixel(5, 10);   // the camera's navy background, as B, G, R
                // Navy means a high blue byte with low green and red; the message shows the three
                // bytes if the check fails.
                Assert.True(pixel[0] > 100 && pixel[1] < 40 && pixel[2] < 40, string.Join(",", pixel));
            }
        }

        [Fact]
        public void ShutdownRequestStopsTheCameraStream()
        {
            using (var camera = new CameraServer("admin", "secret"))
            {
                camera.Start();
                var provider = new MjpegCgiSampleProvider();
                provider.Load("cgijpeg://127.0.0.1:" + camera.Port + "/cgi-bin/user/Stream.cgi?deviceusername=admin&devicepassword=secret&req_res=160x120", null);
                FillUntilPicture(provider, 160, 120);

                // A null sample is the shutdown request; one frame received before it may still be
                // queued, so it is read and dropped first.
                provider.FillSampleCB(null);
                provider.GetFrame();           // a frame that came before the request
                // After a second with no stream, GetFrame is expected to return null.
                Thread.Sleep(1000);
                Assert.Null(provider.GetFrame());
            }
        }

        [Theory]
        [InlineData("", true)]
        [InlineData("?req_res=320x240", false)]
        public void DrawsTheDemoCaptionOnlyWhenTheUrlHasNoQuery(string query, bool caption)
        {
            // Empty credentials, because these URLs carry no deviceusername or devicepassword.
            using (var camera = new CameraServer("", ""))
            {
                camera.Start();
                var provider = new MjpegCgiSampleProvider();
                provider.Load("cgijpeg://127.0.0.1:" + camera.Port + "/cgi-bin/user/Stream.cgi" + query, null);
                Sample sample = FillUntilPicture(provider, 320, 240);

                // Looks for any white pixel, with all three bytes above 200, in the top-left 120 ×
                // 12 area where the caption is expected.
                bool white = false;
                for (int y = 0; y < 12; y++)
                    for (int x = 0; x < 120; x++)
                        white |= Array.TrueForAll(sample.Pixel(x, y), c => c > 200);
                Assert.Equal(caption, white);
            }
        }

        [Fact]
        public void LoadSucceedsAndSamplesStayBlackWhenTheCameraDoesNotAnswer()
        {
            // Binding to port 0 lets the system pick a free port; stopping the listener right away
            // leaves that port with nothing listening, so the provider's connection fails.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var log = new StringBuilder();
            var trace = new Listener(log);
            Trace.Listeners.Add(trace);
            try
            {
                var provider = new MjpegCgiSampleProvider();
                // Load is still expected to return 0 even though the camera cannot be reached.
                Assert.Equal(0, provider.Load("cgijpeg://127.0.0.1:" + port + "/cgi-bin/user/Stream.cgi?deviceusername=a&devicepassword=b&req_res=64x48", null));
                // Polls the trace text up to 50 times at 100 ms, about 5 seconds.
                for (int i = 0; i < 50 && !log.ToString().Contains("Error receiving stream"); i++)
                    Thread.Sleep(100);
                Assert.Contains("Error receiving stream", log.ToString());

                // Even with no picture, the sample must get the full 64 × 3 × 48 = 9216 length and
                // stay all zero.
                var sample = new Sample(64, 48);
                provider.FillSampleCB(sample);
                Assert.Equal(64 * 3 * 48, sample.Length);
                Assert.True(sample.IsBlack());
            }
            finally
            {
                // Removed in finally so later tests do not write into this test's log.
                Trace.Listeners.Remove(trace);
            }
        }

        /// <summary>
        /// Up to 100 tries with 50 ms between them. A sample counts as filled once any byte is
        /// non-zero, so an entirely black picture would end in the exception.
        /// </summary>
        private static Sample FillUntilPicture(MjpegCgiSampleProvider provider, int width, int height)
        {
            var sample = new Sample(width, height);
            for (int i = 0; i < 100; i++)
            {
                provider.FillSampleCB(sample);
                if (!sample.IsBlack()) return sample;
                Thread.Sleep(50);
            }
            throw new Exception("no camera picture reached the sample");
        }

        private class Listener : TraceListener
        {
            private readonly StringBuilder log;
            public Listener(StringBuilder log) { this.log = log; }
            /// <summary>
            /// Appends under a lock on the log, since the provider may trace from its own thread.
            /// </summary>
            public override void Write(string message) { lock (log) log.Append(message); }
            /// <summary>
            /// Adds a newline so separate trace lines stay apart in the text being searched.
            /// </summary>
            public override void WriteLine(string message) { Write(message + "\n"); }
        }

        /// <summary>The sample the DirectShow source filter hands over: a bottom-up RGB24 buffer.</summary>
        private class Sample : IMediaSample
        {
            /// <summary>
            /// Pinned with a GCHandle so the address GetPointer returns stays valid while the
            /// provider writes through it.
            /// </summary>
            private readonly byte[] data;
            private readonly GCHandle handle;
            private readonly int width, height;
            /// <summary>
            /// Holds the value the provider sets through SetActualDataLength; the tests compare it
            /// with width × 3 × height.
            /// </summary>
            public int Length;

            public Sample(int width, int height)
            {
                this.width = width;
                this.height = height;
                data = new byte[width * 3 * height];
                handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            }

            public bool IsBlack() { return Array.TrueForAll(data, b => b == 0); }
            /// <summary>
            /// Rows are stored bottom-up, so y counts from the top and is flipped. For example,
            /// height 120, width 160, (5, 10) gives (119 − 10) × 480 + 15 = 52335; the bytes there
            /// are B, G, R.
            /// </summary>
            public byte[] Pixel(int x, int y) { int i = (height - 1 - y) * width * 3 + x * 3; return new[] { data[i], data[i + 1], data[i + 2] }; }

            /// <summary>
            /// Returns 0 (S_OK) with the pinned array's address as the buffer.
            /// </summary>
            public int GetPointer(out IntPtr ppBuffer) { ppBuffer = handle.AddrOfPinnedObject(); return 0; }
            public int GetSize() { return data.Length; }
            public int GetTime(out long pTimeStart, out long pTimeEnd) { pTimeStart = pTimeEnd = 0; return 0; }
            public int SetTime(DsOptInt64 pTimeStart, DsOptInt64 pTimeEnd) { return 0; }
            /// <summary>
            /// 0 (S_OK) reports every sample as a sync point.
            /// </summary>
            public int IsSyncPoint() { return 0; }
            public int SetSyncPoint(bool bIsSyncPoint) { return 0; }
            /// <summary>
            /// 1 (S_FALSE) reports the sample as not preroll.
            /// </summary>
            public int IsPreroll() { return 1; }
            public int SetPreroll(bool bIsPreroll) { return 0; }
            public int GetActualDataLength() { return Length; }
            public int SetActualDataLength(int len) { Length = len; return 0; }
            /// <summary>
            /// 1 (S_FALSE) with a null pointer reports no change of media type.
            /// </summary>
            public int GetMediaType(out IntPtr ppMediaType) { ppMediaType = IntPtr.Zero; return 1; }
            public int SetMediaType(AMMediaType pMediaType) { return 0; }
            public int IsDiscontinuity() { return 0; }
            public int SetDiscontinuity(bool bDiscontinuity) { return 0; }
        }
    }
}
