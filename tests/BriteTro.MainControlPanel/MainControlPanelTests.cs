using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BriteTro.MainControlPanel;
using CameraStandIn;
using DORSAZA.HostAddInViews;
using Jacksonsoft;
using MELBETRA.NVR.TUNNEL;
using MELBETRA.NVRSystem.DataAccessLibrary;
using Xunit;

namespace Tests.MainControlPanel
{
    // Needs MariaDB (avm600system) and Xvfb. Nvr 91 shows four cameras of the camera stand-in in one 4-tile add-in.
    public class MainControlPanelTests : IDisposable
    {
        /// <summary>
        /// The "out" folder two levels above the test assembly's folder; it holds EventMainGUI.exe,
        /// plink.exe and the add-ins.
        /// </summary>
        static readonly string Out = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "out"));
        readonly CameraServer camera = new CameraServer("admin", "pw");
        readonly MySQL_DataAccess da = new MySQL_DataAccess();
        readonly string folder = Environment.CurrentDirectory;

        public MainControlPanelTests()
        {
            // Started first because the inserts below use its port.
            camera.Start();
            // Clears rows left by an earlier interrupted run, since the inserts use fixed ids.
            Cleanup();
            for (int i = 1; i <= 4; i++)
            {
                da.AddInfoData(string.Format("INSERT INTO avmediaserver (DeviceId, FlagEnabled, SourceIp, SourcePort, SourceCh, ScaledSourceCh, SourceUserId, SourceUserPw) VALUES ('910{0}', 1, '127.0.0.1', {1}, '/ch{0}', '/ch{0}', 'admin', 'pw')", i, camera.Port));
                da.AddInfoData(string.Format("INSERT INTO privilege_device (device_id, device_name, device_group_id) VALUES (910{0}, 'Cam {0}', 1)", i));
                da.AddInfoData(string.Format("INSERT INTO nvr_camera_mapping (nvr_id, device_id) VALUES (91, 910{0})", i));
            }
            da.AddInfoData("INSERT INTO nvr_setting (nvr_id, nvr_name, flag_enabled, play_path, play_args, display_channels) VALUES (91, 'Wall', 1, '4', '1', 4)");
            Environment.CurrentDirectory = Out; // the add-ins' Pipeline folder
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = folder;
            Cleanup();
            camera.Dispose();
        }

        void Cleanup()
        {
            // LIKE's underscore matches one character, so '910_' covers 9101–9104.
            da.UpdateInfoData("DELETE FROM avmediaserver WHERE DeviceId LIKE '910_'");
            da.UpdateInfoData("DELETE FROM privilege_device WHERE device_id BETWEEN 9101 AND 9104");
            da.UpdateInfoData("DELETE FROM nvr_camera_mapping WHERE nvr_id = 91");
            da.UpdateInfoData("DELETE FROM nvr_setting WHERE nvr_id = 91");
        }

        /// <summary>
        /// These reach private instance members only. A misspelt name makes GetField or GetMethod
        /// return null, and the call then throws.
        /// </summary>
        static object Field(object form, string name) { return form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form); }
        static void SetField(object form, string name, object value) { form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, value); }
        static object Call(object form, string name, params object[] args) { return form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args); }

        static bool Pump(Func<bool> condition)
        {
            // Up to 400 rounds of 50 ms, about 20 s. DoEvents lets the form's events and timers
            // run on this thread in between. The condition is checked once more so the result
            // reflects the final state.
            for (int i = 0; i < 400 && !condition(); i++) { Application.DoEvents(); Thread.Sleep(50); }
            return condition();
        }

        /// <summary>
        /// Returns the camera ids of NVR 91 in rowid order; the tests compare them position by
        /// position.
        /// </summary>
        string[] Mapping() { return da.GetInfoData("SELECT device_id FROM nvr_camera_mapping WHERE nvr_id = 91 ORDER BY rowid").Tables[0].Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray(); }

        ListMainControlPanel StartPanel()
        {
            var form = new ListMainControlPanel(91);
            form.SetLivePlayer();
            form.Show();
            // The panel counts as ready once htPlayDevice holds four entries, one per tile, keyed
            // "0_0" to "0_3".
            Assert.True(Pump(() => ((Hashtable)Field(form, "htPlayDevice")).Count == 4));
            return form;
        }

        [Fact]
        public void EventMainGUIShowsThePanelOfTheNvrItIsStartedWith()
        {
            // Starts the executable with NVR 91 as its argument. MONO_IOMAP=all makes Mono ignore
            // path case and accept backslashes.
            var psi = new ProcessStartInfo("mono", Path.Combine(Out, "EventMainGUI.exe") + " 91") { UseShellExecute = false };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                try
                {
                    // Passes once the window appears in xwininfo's tree with this title at
                    // 1920x1080. The process must still be running then, and it is killed either
                    // way.
                    Assert.True(Pump(() => RunX("xwininfo", "-root -tree").Contains("\"MELBETRA HyDRA Manager Monitor System\": ()  1920x1080")));
                    Assert.False(p.HasExited);
                }
                finally { p.Kill(); }
            }
        }

        [Fact]
        public void ListPanelPlaysTheMappedCamerasInTheAddInAndKeepsToTheTileLimit()
        {
            using (var form = StartPanel())
            {
                var htPlayDevice = (Hashtable)Field(form, "htPlayDevice");
                Assert.Equal(new[] { "9101", "9102", "9103", "9104" }, Enumerable.Range(0, 4).Select(i => htPlayDevice["0_" + i].ToString()));
                IAMCCtrlAddIn addIn = ((List<IAMCCtrlAddIn>)Field(form, "addIns")).Single();
                // LiveInfo carries the camera's product line only after the add-in has logged in.
                Assert.Contains("Product-ID-Minor=IPCAM100", addIn.LiveInfo); // the add-in logged in to the camera
                DataRow cam4 = ((DataTable)Field(form, "dtCurrentDevice")).Rows.Find("9104");

                // With four cameras playing, a limit of 4 refuses another stream and a limit of 5
                // lets it through. Camera 9104 then takes tile 0_0 and replaces the first mapping
                // row.
                SetField(form, "iLimit_", 4);
                Assert.Equal(eOpenLiveResult.OverLimit, Call(form, "DoPlayTargetStreaming", cam4, 0, 0, 4, true));
                SetField(form, "iLimit_", 5);
                Assert.Equal(eOpenLiveResult.Succeed, Call(form, "DoPlayTargetStreaming", cam4, 0, 0, 4, true));
                Assert.Equal("9104", htPlayDevice["0_0"]);
                Assert.Equal(new[] { "9104", "9102", "9103", "9104" }, Mapping());
            }
        }

        [Fact]
        public void LayoutButtonsChangeTheFocusedAddInAndSaveTheLayout()
        {
            using (var form = StartPanel())
            {
                SetField(form, "strFocusCamera", "9102");
                SetField(form, "strExPostion", "0_1");
                Call(form, "btn1Layout_Click", null, EventArgs.Empty);
                DataRow setting = da.GetInfoData("SELECT * FROM nvr_setting WHERE nvr_id = 91").Tables[0].Rows[0];
                // After the one-tile button, the setting reads play_path "1", play_args "0" and 1
                // channel, and the mapping is cut to one row.
                Assert.Equal(new object[] { "1", "0", 1 }, new object[] { setting["play_path"], setting["play_args"], setting["display_channels"] });
                Assert.Equal(new[] { "9101" }, Mapping());
            }
        }

        [Fact]
        public void ScaledPanelKeepsItsBottomStripOnA1366x768Screen()
        {
            using (var form = new ScaledMainControlPanel(91))
            {
                form.SetLivePlayer();
                form.Show();
                Application.DoEvents();
                var close = (Button)Field(form, "btnClose");
                // Maps the Close button's bounds into the form's client coordinates, then shifts
                // them as if the form were centred on a 1366x768 screen. The whole button must
                // fall inside that screen.
                Rectangle onScreen = form.RectangleToClient(close.RectangleToScreen(close.ClientRectangle));
                onScreen.Offset((1366 - form.Width) / 2, (768 - form.Height) / 2); // centred, as on a 1366x768 screen
                Assert.True(new Rectangle(0, 0, 1366, 768).Contains(onScreen), onScreen.ToString());
            }
        }

        [Fact]
        public void StreamSettingsAreReadAndAppliedThroughTheCamerasConfigCgi()
        {
            using (var form = new ListMainControlPanel(91))
            {
                string port = camera.Port.ToString();
                // Each row holds a resolution followed by three figures as strings; the first
                // stream is 352x288 and the second 176x144.
                var rows = (List<object[]>)Call(form, "GetMpeg4Info", "127.0.0.1", port, "admin", "pw");
                Assert.Equal(new[] { "352x288", "5", "15", "1024" }, rows[0]);
                Assert.Equal("176x144", rows[1][0]);

                Call(form, "SetCameraMpeg4Info", "127.0.0.1", port, "admin", "pw", "Video.I0.Mpeg4.352x288.Quality=3", "Cam 1");
                Assert.Equal("3", camera.Settings["Video.I0.Mpeg4.352x288.Quality"]);
                Assert.Equal("", Field(form, "strApplyErrorMsg"));
                // The method is called through reflection, so the WebException from the refused
                // login arrives wrapped in TargetInvocationException. The camera's setting stays
                // 3.
                var refused = Assert.Throws<TargetInvocationException>(() => Call(form, "SetCameraMpeg4Info", "127.0.0.1", port, "admin", "bad", "Video.I0.Mpeg4.352x288.Quality=1", "Cam 1"));
                Assert.IsType<WebException>(refused.InnerException);
                Assert.Equal("3", camera.Settings["Video.I0.Mpeg4.352x288.Quality"]);

                // An NVR channel: the sub stream's quality is selected in the panel's list, applied, and read back.
                da.UpdateInfoData("UPDATE privilege_device SET device_group_id = 2 WHERE device_id = 9101");
                // After 9101 is moved to group 2, the device list is reloaded, and
                // PrepareDeviceInfo fills dudQuality for the focused device.
                form.DoGetAllDeviceList();
                SetField(form, "strFocusCamera", "9101");
                Call(form, "PrepareDeviceInfo");
                var quality = (DomainUpDown)Field(form, "dudQuality");
                Assert.Equal("5.0", quality.SelectedItem);
                quality.SelectedItem = "3.0";
                // ApplyNVRStreamInfo takes the device ids from the WaitWindowEventArgs list.
                // Preparing again re-reads the stored quality.
                Call(form, "ApplyNVRStreamInfo", null, new WaitWindowEventArgs(null, new List<object> { "9101" }));
                Call(form, "PrepareDeviceInfo");
                Assert.Equal("3.0", quality.SelectedItem);
            }
        }

        [Fact]
        public void WithSshThePanelOpensTheCamerasThroughPlinkTunnelsAndClosingEndsThem()
        {
            // run-tests.sh services: sshd on 127.0.0.1:2222 with the account Forwarder logs in with. The cameras sit behind it as "localhost".
            string plink = Path.Combine(Path.GetDirectoryName(typeof(Forwarder).Assembly.Location), "plink.exe");
            File.Copy(Path.Combine(Out, "plink.exe"), plink, true);
            da.AddInfoData("INSERT INTO remote_nvr_info VALUES (91, '127.0.0.1', 2222)");
            // The cameras now name NVR 91 and localhost, and NVR 91 gets an SSH host in
            // remote_nvr_info.
            da.UpdateInfoData("UPDATE avmediaserver SET SourceIp = 'localhost', NvrId = 91 WHERE DeviceId LIKE '910_'");
            try
            {
                typeof(ListMainControlPanel).Assembly.GetType("BriteTro.MainControlPanel.PanelCommon").GetMethod("OpenTunnels").Invoke(null, new object[] { da });
                var form = StartPanel();
                DataRow cam1 = ((DataTable)Field(form, "dtCurrentDevice")).Rows.Find("9101");
                Assert.Equal("127.0.0.1:14901", cam1["SourceIp"] + ":" + cam1["SourcePort"]);
                Assert.Contains("Product-ID-Minor=IPCAM100", ((List<IAMCCtrlAddIn>)Field(form, "addIns")).Single().LiveInfo);
                // With bIsUseSSH_ set, closing the form ends the tunnels. Pump then waits until a
                // connection to port 14901 is refused.
                SetField(form, "bIsUseSSH_", true);
                form.Close();
                Assert.True(Pump(() => { try { new TcpClient("127.0.0.1", 14901).Close(); return false; } catch (SocketException) { return true; } }));
            }
            finally
            {
                // Runs even when an assertion fails; Dispose's Cleanup removes the camera rows.
                new Forwarder().Stop("127.0.0.1", 2222);
                File.Delete(plink);
                da.UpdateInfoData("DELETE FROM remote_nvr_info WHERE nvr_id = 91");
            }
        }

        [Fact]
        public void SystemDataReadsMemoryAndNetworkFiguresFromProc()
        {
            var sd = new SystemData();
            // Skips the two header lines of /proc/net/dev, then adds up the first figure after the
            // colon, the received bytes, for every interface except lo.
            double rx = File.ReadAllLines("/proc/net/dev").Skip(2).Select(l => l.Split(':')).Where(p => p[0].Trim() != "lo")
                .Sum(p => double.Parse(p[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[0]));
            string[] mem = File.ReadAllLines("/proc/meminfo");
            Func<string, double> kB = n => double.Parse(mem.First(l => l.StartsWith(n + ":")).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);

            Assert.True(sd.bSupported);
            // Expected memory use is 100 × (1 − MemAvailable / MemTotal), with 5 points of slack
            // because the two readings are taken at different moments.
            Assert.InRange(double.Parse(sd.GetMemoryPData().TrimEnd('%')), 100 * (1 - kB("MemAvailable") / kB("MemTotal")) - 5, 100 * (1 - kB("MemAvailable") / kB("MemTotal")) + 5);
            // The counter only grows, so the figure SystemData reads afterwards must be at least
            // this sum.
            Assert.InRange(sd.GetNetData(SystemData.NetData.Receive), rx, double.MaxValue);
            Assert.EndsWith("%", sd.GetProcessorData());
            // Units step by 1024: 1536 is 1.5 KB and 3145728 = 3 × 1048576 is 3.0 MB, while plain
            // bytes keep no decimals.
            Assert.Equal(new[] { "512 B", "1.5 KB", "3.0 MB" }, new[] { 512d, 1536, 3145728 }.Select(sd.FormatBytes));
        }

        static string RunX(string file, string args)
        {
            // Reads all of standard output before waiting for exit, so a full pipe cannot stall
            // the child process.
            var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true });
            string s = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return s;
        }
    }
}
