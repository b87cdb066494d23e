/*
 * Drives CGIFunction against a local camera server that is started for each test instance. Each
 * test reads or presets the server's Settings dictionary to see what a call read or wrote. The
 * tests cover the model query with CR-trimmed replies, the defaults a failed query leaves, the
 * user count, the mobile sub-stream profile, and the stream presets.
 */
using System;
using CameraStandIn;
using SetupWizard;
using Xunit;

namespace Tests.Wizard
{
    // Against the camera stand-in on 127.0.0.1.
    public class CGIFunctionTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own server with these
        /// credentials, and Dispose stops it.
        /// </summary>
        private readonly CameraServer camera = new CameraServer("admin", "pw");
        private readonly CGIFunction cgi = new CGIFunction();
        /// <summary>
        /// Kept as a string because every CGIFunction call takes the port in that form.
        /// </summary>
        private readonly string port;

        public CGIFunctionTests()
        {
            camera.Start();
            port = camera.Port.ToString();
        }

        public void Dispose()
        {
            camera.Dispose();
        }

        [Fact]
        public void GetModelReadsProductMacAndChannelsWithoutTheCarriageReturnOfCrLfReplies()
        {
            // The trailing \r mimics CRLF-terminated replies, and GetModel must strip it from both
            // values.
            camera.Settings["Product-ID-Minor"] = "IPCAM100\r";
            camera.Settings["MAC-Address"] = "00:11:22:33:44:55\r";
            string pid, mac;
            int channels;
            Assert.Equal(CGIFunction.Enum_QueryResult.OK, cgi.GetModel("127.0.0.1", port, "admin", "pw", out pid, out mac, out channels));
            // The 4 channels here come from the camera's reply; compare the 6 left when the query
            // fails.
            Assert.Equal(new object[] { "IPCAM100", "00:11:22:33:44:55", 4 }, new object[] { pid, mac, channels });
        }

        [Fact]
        public void GetModelWithAWrongPasswordFailsAndKeepsTheDefaults()
        {
            string pid, mac;
            int channels;
            Assert.Equal(CGIFunction.Enum_QueryResult.Error, cgi.GetModel("127.0.0.1", port, "admin", "bad", out pid, out mac, out channels));
            // On Error the out values keep their defaults: empty product and MAC, and 6 channels.
            Assert.Equal(new object[] { "", "", 6 }, new object[] { pid, mac, channels });
            Assert.NotNull(cgi.CGIError);
        }

        [Fact]
        public void SetUserCountSetsTheDevicesMaximumUsers()
        {
            Assert.Equal(CGIFunction.Enum_QueryResult.OK, cgi.SetUserCount("127.0.0.1", port, "admin", "pw", 6));
            Assert.Equal("6", camera.Settings["PwdGrp.max_user"]);
        }

        [Fact]
        public void SetNVRSubStreamWritesTheProfileTheDeviceNamesForTheMobileStream()
        {
            // The profile id is read from the device with its CR stripped, and it selects Profile3
            // for the writes below.
            camera.Settings["Stream.Profile.Id"] = "3\r";
            Assert.Equal(CGIFunction.Enum_QueryResult.OK, cgi.SetNVRSubStream("127.0.0.1", port, "admin", "pw", 1, 12));
            string p = "Media.Profiles.Profile3.VideoEncoderConfiguration.";
            // 12 is the frame-rate argument; 5 and 200 are not among the arguments that were
            // passed.
            Assert.Equal(new[] { "5", "12", "200" }, new[] { camera.Settings[p + "Quality"],
                camera.Settings[p + "RateControl.FrameRateLimit"], camera.Settings[p + "RateControl.BitrateLimit"] });
        }

        [Fact]
        public void SetCameraStreamPushesThePresetsOrOnlyTheRemoteFrameRate()
        {
            // With IsFaraday "True", each preset is written under keys named by its Quality
            // resolution: remote 176x144 gets 5 fps and 128, and high 352x288 gets 25 fps and
            // 2048.
            var setting = new CameraDefaultSetting { IsFaraday = "True", Remote_Quality = "176x144", Remote_fr = "5", Remote_maxbr = "128",
                Hight_Quality = "352x288", Hight_fr = "25", Hight_maxbr = "2048", Middle_Quality = "M", Middle_fr = "10", Middle_maxbr = "512" };
            Assert.Equal(CGIFunction.Enum_QueryResult.OK, cgi.SetCameraStream("127.0.0.1", port, "admin", "pw", setting));
            Assert.Equal(new[] { "5", "128", "25", "2048" }, new[] { camera.Settings["Video.I0.Mpeg4.176x144.Framerate"],
                camera.Settings["Video.I0.Mpeg4.176x144.MaxBitrate"], camera.Settings["Video.I0.Mpeg4.352x288.Framerate"], camera.Settings["Video.I0.Mpeg4.352x288.MaxBitrate"] });

            // With "False", only the remote frame rate is sent, and it goes to Video.I0.Framerate.
            setting.IsFaraday = "False";
            setting.Remote_fr = "7";
            Assert.Equal(CGIFunction.Enum_QueryResult.OK, cgi.SetCameraStream("127.0.0.1", port, "admin", "pw", setting));
            Assert.Equal("7", camera.Settings["Video.I0.Framerate"]);
        }
    }
}
