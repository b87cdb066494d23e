/*
 * Drives the console's main form through its menu items inside the test process, and for a few
 * cases runs the whole program under mono as a child process. Each test gets its own temporary run
 * folder with copies of the built assemblies, the config and the sounds, plus a symlink to the
 * add-in Pipeline. The constructor seeds database rows for device 9511 that point at a local
 * camera server, and Dispose deletes them, the folder and any dialog timers still pending.
 * In-process tests call Start, which patches the copied config, moves the current directory into
 * the run folder and shows the form. They then reach private fields and methods by reflection and
 * pump the Windows Forms message loop while they wait. Out-of-process tests find windows by
 * parsing xwininfo output and press buttons with real XTest mouse events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using BriteTro.MainGUI;
using CameraStandIn;
using DORSAZA.HostAddInViews;
using MELBETRA.NVRSystem.DataAccessLibrary;
using Xunit;

namespace Tests.MainGUI
{
    // The console's jobs from its menus, in a private run folder with the add-ins' Pipeline. Camera 9511 is the camera
    // stand-in, recorded into the run folder and mapped to live setting 2. Needs MariaDB (avm600system) and Xvfb.
    [Collection("Console")]
    public class ConsoleJobsTests : IDisposable
    {
        /// <summary>
        /// Folder of the test assembly; the constructor copies the program's binaries and config
        /// from here.
        /// </summary>
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The build's out folder, two levels above Bin, which holds the Pipeline, the Sound folder
        /// and the companion tool executables.
        /// </summary>
        static readonly string Out = Path.GetFullPath(Path.Combine(Bin, "..", "..", "out"));
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, named with
        /// 8 hex digits of a new GUID.
        /// </summary>
        readonly string run = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        /// <summary>
        /// The working directory at construction, restored in Dispose because Start moves it into
        /// the run folder.
        /// </summary>
        readonly string folder = Environment.CurrentDirectory;
        readonly MySQL_DataAccess da = new MySQL_DataAccess();
        /// <summary>
        /// These credentials are the same ones the constructor writes as SourceUserId and
        /// SourceUserPw in the camera's avmediaserver row.
        /// </summary>
        readonly CameraServer camera = new CameraServer("admin", "pw");
        /// <summary>
        /// Set only by Start, so it stays null in the tests that run the program as a child
        /// process; Dispose checks for that.
        /// </summary>
        LivePlayerMenu form;
        /// <summary>
        /// Collects the stdout lines of the process that Run starts. It is locked on every access
        /// because OutputDataReceived fires on another thread.
        /// </summary>
        readonly System.Text.StringBuilder output = new System.Text.StringBuilder();
        /// <summary>
        /// Static, so it spans every test in the collection. Dispose disposes each timer in it,
        /// including ones whose dialog never appeared.
        /// </summary>
        static readonly List<IDisposable> answers = new List<IDisposable>();

        /// <summary>
        /// The camera is started first so its Port is known for the avmediaserver row. Cleanup runs
        /// before the inserts so leftover 9511 rows cannot collide with them.
        /// </summary>
        public ConsoleJobsTests()
        {
            camera.Start();
            Directory.CreateDirectory(Path.Combine(run, "logs"));
            // The BriteTro*.exe* pattern picks up each executable together with its .exe.config,
            // which Configure later edits in place.
            foreach (string f in Directory.GetFiles(Bin, "*.dll").Concat(Directory.GetFiles(Bin, "BriteTro*.exe*")).Concat(new[] { Path.Combine(Bin, "ver.hydra") }))
                File.Copy(f, Path.Combine(run, Path.GetFileName(f)));
            // The Pipeline is linked rather than copied, so every run folder shares the one built
            // in out/.
            Process.Start("ln", "-s " + Path.Combine(Out, "Pipeline") + " " + Path.Combine(run, "Pipeline")).WaitForExit();
            Process.Start("cp", "-r " + Path.Combine(Out, "Sound") + " " + run).WaitForExit();
            Cleanup();
            da.AddInfoData("INSERT INTO avmediaserver (DeviceId, FlagEnabled, SourceIp, SourcePort, SourceCh, SourceUserId, SourceUserPw) VALUES ('9511', 1, '127.0.0.1', @p0, 'live/h264', 'admin', 'pw')", camera.Port);
            da.AddInfoData("INSERT INTO privilege_device (device_id, device_name) VALUES (9511, 'Door')");
            da.AddInfoData("INSERT INTO privilege_device_additional (device_id, recording_id, event_id) VALUES (9511, 9511, 9511)");
            // Event images go under the run folder's img/ so that deleting the folder removes
            // them.
            da.AddInfoData("INSERT INTO nvr_event_setting VALUES (9511, 0, @p0, 'eventimages9511/', 'video')", run + "/img/");
            // Recordings go under run/rec/; the record test checks that the logged recording path
            // starts with run/rec/9511.
            da.AddInfoData("INSERT INTO av_recording_info VALUES (9511, @p0, '4CIF', '4CIF', 1)", run + "/rec/");
            da.AddInfoData("INSERT INTO nvr_camera_mapping (nvr_id, device_id) VALUES (2, 9511)");
        }

        /// <summary>
        /// Timers go first so none can fire into a closing form. The form is closed before the
        /// directory is restored. Cleanup runs last so it also removes the log and trigger rows the
        /// tests produced.
        /// </summary>
        public void Dispose()
        {
            answers.ForEach(a => a.Dispose());
            // The shutdown test has already closed the form itself, hence the IsDisposed check.
            if (form != null && !form.IsDisposed) form.Close();
            Environment.CurrentDirectory = folder;
            camera.Dispose();
            Process.Start("rm", "-rf " + run).WaitForExit(); // rm does not follow the Pipeline link
            Cleanup();
        }

        /// <summary>
        /// Each entry is a table plus its key column, and the loop appends the id. For example, the
        /// first entry becomes "DELETE FROM avmediaserver WHERE DeviceId = 9511". The last three
        /// tables hold rows the program writes, not rows the constructor inserts.
        /// </summary>
        void Cleanup()
        {
            foreach (string t in new[] { "avmediaserver WHERE DeviceId", "privilege_device WHERE device_id", "privilege_device_additional WHERE device_id", "av_recording_info WHERE recording_id", "nvr_event_setting WHERE event_id",
                "nvr_camera_mapping WHERE device_id", "av_recording_log WHERE device_id", "av_status_log WHERE device_id", "trigger_data WHERE device_id" })
                da.UpdateInfoData("DELETE FROM " + t + " = 9511");
        }

        /// <summary>
        /// Reads a public or private instance field by name. GetField returns null for an unknown
        /// name, so a misspelt name ends in a NullReferenceException, and a wrong T ends in an
        /// InvalidCastException.
        /// </summary>
        static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

        // The status lists' refresh that the monitoring (once StartService has polled) and the record menus run.
        void Refresh() { typeof(LivePlayerMenu).GetMethod("RefreshRecStatus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { false }); }

        /// <summary>
        /// Checks the condition up to seconds × 20 times, 50 ms apart, so the default is 300 checks
        /// over about 15 s. DoEvents lets the form's timers and handlers run on this thread
        /// meanwhile. The final check counts a condition that turned true on the last sleep, and
        /// Pump(() =&gt; false, 1) simply runs the message loop for about a second.
        /// </summary>
        static bool Pump(Func<bool> condition, int seconds = 15)
        {
            for (int i = 0; i < seconds * 20 && !condition(); i++) { Application.DoEvents(); Thread.Sleep(50); }
            return condition();
        }

        /// <summary>
        /// PerformClick runs the item's handler synchronously on this thread, so a modal dialog it
        /// opens blocks here until the dialog closes. That is why Answer must be called before the
        /// click.
        /// </summary>
        void Click(string item) { Field<ToolStripMenuItem>(form, item).PerformClick(); }

        // Answers the next modal dialog of type T once it shows (its modal loop runs the timer).
        static void Answer<T>(Action<T> answer) where T : Form
        {
            // A Windows Forms timer ticks through the message loop, and a modal dialog's own loop
            // keeps that running while the click is blocked.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            // Kept so that Dispose can remove a timer whose dialog never appeared.
            answers.Add(timer);
            timer.Tick += delegate
            {
                // Only a shown modal dialog counts, so a form of type T that is merely created or
                // hidden is skipped.
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.Modal);
                if (dialog == null) return;
                // Disposed before the answer runs, so it cannot tick again while the answer works,
                // for example while the answer's own click opens the next dialog.
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        }

        /// <summary>
        /// Single throws unless exactly one item has this text. Element 0 is the item's own text,
        /// so Row(...)[3] is the fourth column.
        /// </summary>
        static string[] Row(ListView lv, string name)
        {
            return lv.Items.Cast<ListViewItem>().Single(i => i.Text == name).SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
        }

        /// <summary>
        /// Finds the row by its integer Tag (the cast throws for a Tag of another type) and returns
        /// its second column.
        /// </summary>
        static string Status(ListView lv, int tag) { return lv.Items.Cast<ListViewItem>().Single(i => (int)i.Tag == tag).SubItems[1].Text; }

        // A companion tool that is here: its stand-in, as built into out/.
        void Tool(string name) { File.Copy(Path.Combine(Out, name + ".exe"), Path.Combine(run, name + ".exe")); }

        /// <summary>
        /// Each setting is "key=value", and the value attribute of the entry with that key is
        /// rewritten. For example, "ver3=true" turns key="ver3" value="..." into key="ver3"
        /// value="true". A key missing from the config leaves the text unchanged, and a value may
        /// not contain '=', since only the second split part is used.
        /// </summary>
        void Configure(params string[] settings)
        {
            string config = Path.Combine(run, "BriteTro_Main.exe.config"), text = File.ReadAllText(config);
            foreach (string s in settings)
                text = Regex.Replace(text, "key=\"" + s.Split('=')[0] + "\" value=\"[^\"]*\"", "key=\"" + s.Split('=')[0] + "\" value=\"" + s.Split('=')[1] + "\"");
            File.WriteAllText(config, text);
        }

        /// <summary>
        /// The current directory moves before the form is built, so relative paths the form opens
        /// resolve inside the run folder.
        /// </summary>
        void Start(params string[] settings)
        {
            Configure(settings);
            Environment.CurrentDirectory = run;
            form = new LivePlayerMenu();
            form.Show();
        }

        /// <summary>
        /// Runs once for each recorder. field is the form's private recorder object, and row is
        /// that recorder's Tag in the recorder status list.
        /// </summary>
        [Theory]
        [InlineData("Manual", "fmRec", 1)]
        [InlineData("Timer", "fmTimerRec", 0)] // schedule 1 records all day
        public void RecordMenuRecordsTheCamerasAndTheStatusListsFollow(string recorder, string field, int row)
        {
            Start();
            // Builds the menu item name, for example startManualToolStripMenuItem.
            Click("start" + recorder + "ToolStripMenuItem");
            object rec = Field<object>(form, field);
            // Position of the camera in the recorder's parallel status lists. A missing camera
            // gives -1, and the indexer below then throws.
            int i = Field<List<string>>(rec, "lstRecorderStatusMrlId").IndexOf("9511");
            Assert.True(Pump(() => Field<List<StreamingServerStates>>(rec, "lstRecorderStatusChange")[i] == StreamingServerStates.Record));
            // The list views change only when the refresh runs, so it is invoked here instead of
            // waiting for the monitoring.
            Refresh();
            Assert.Equal("Recording", Row(form.lvIpCameras, "Door")[3]);
            Assert.Equal("Recording", Status(form.lvRecorderStatus, row));
            Assert.StartsWith(run + "/rec/9511", da.GetInfoData("SELECT recording_path FROM av_recording_log WHERE device_id = 9511").Tables[0].Rows[0][0].ToString());

            Click("stop" + recorder + "ToolStripMenuItem");
            // Builds the flag name, bIsManualRecorder_ or bIsTimerRecorder_.
            Assert.False(Field<bool>(rec, "bIs" + recorder + "Recorder_"));
            Assert.Equal("Idle", Row(form.lvIpCameras, "Door")[3]);
            Assert.Equal("Stopped", Status(form.lvRecorderStatus, row));
        }

        [Fact]
        public void EventRecordMenuRecordsTriggeredCamerasAndTheCameraListShowsIt()
        {
            Start();
            Click("startEventToolStripMenuItem");
            // The event recorder's row in the recorder status list has Tag 2.
            Assert.Equal("Recording", Status(form.lvRecorderStatus, 2));
            // A motion trigger for the camera, stamped now, as a source row for the event recorder
            // to act on.
            da.AddInfoData("INSERT INTO trigger_data (device_id, rule_id, trigger_time, trigger_name, trigger_action, is_event, is_motion, trigger_from, source_content) " +
                "VALUES (9511, ' ', @p0, 'Motion', 'Motion Trigger', 0, 1, 'MELBETRA', '')", DateTime.Now);
            // One av_status_log row shows the event recorder took up the trigger.
            Assert.True(Pump(() => da.GetInfoData("SELECT * FROM av_status_log WHERE device_id = 9511").Tables[0].Rows.Count == 1));
            Refresh();
            // Event recording shows in column 4, while the manual and timer recorders use column
            // 3.
            Assert.Equal("Recording", Row(form.lvIpCameras, "Door")[4]);

            Click("stopEventToolStripMenuItem");
            Assert.False(Field<BriteTro.Recorder.Lib.EventRecorder_DB>(form, "fmEventRec").bIsEventRecorder_);
            Assert.Equal("Idle", Row(form.lvIpCameras, "Door")[4]);
            Assert.Equal("Stopped", Status(form.lvRecorderStatus, 2));
        }

        [Fact]
        public void LiveMenuPlaysTheMappedCameraAndPlaybackTakesOverUntilItStops()
        {
            // Inserted before Start so the playback list has a clip for the camera.
            da.AddInfoData("INSERT INTO av_recording_log (device_id, start_time, recording_path) VALUES (9511, NOW(), 'clip.mp4')");
            Start();
            // Registered before the click, because the setup dialog the click opens blocks it
            // until the dialog is answered.
            Answer<MovableLivePlayerSetup>(d => d.DialogResult = DialogResult.OK);
            Click("toolStripMenuItem_setting2");
            // Live setting 2 uses the second live player.
            EventLivePlayer live = Field<List<EventLivePlayer>>(form, "lstEventLivePlayer")[1];
            Assert.True(live.Visible);
            Assert.Contains("Product-ID-Minor=IPCAM100", Field<IAMCCtrlAddIn>(live, "addIn").LiveInfo); // the add-in logged in to the camera
            Assert.Equal("Playing", Status(form.lvLiveStatus, 1));

            // Starting playback stops the live view on row 1.
            Click("tsmiPlaybackS1");
            Assert.Equal("Stopped", Status(form.lvLiveStatus, 1));
            var playback = Field<List<BriteTro.Utility.PlaybackPlayer>>(form, "lstPlaybackPlayer")[0];
            Assert.Contains("clip.mp4", playback.lbRecords.Items.Cast<string>());
            Assert.NotNull(Field<IAddInControl>(playback, "player")); // the VLC player add-in

            Click("tsmiPlaybackStop");
            // Stopping playback disposes the playback player, after which the live row plays
            // again.
            Assert.True(playback.IsDisposed);
            Assert.Equal("Playing", Status(form.lvLiveStatus, 1)); // live view is back
        }

        [Fact]
        public void EventMonitorSetupIsRefusedWithoutLicence_BehindTheCheckItSetsTheCamerasAndTheMonitor()
        {
            Start();
            bool bAsked = false;
            // The activation dialog is closed without entering a code.
            Answer<ActivationCodeDialog>(d => { bAsked = true; d.Close(); });
            Click("EventSet1ToolStripMenuItem");
            Assert.True(bAsked);
            // Without activation the event monitor row stays Stopped.
            Assert.Equal("Stopped", Status(form.lvEventStatus, 0));

            // The setup is built directly for nvr id 5, bypassing the refused menu; the rows
            // checked below are for that id.
            using (var setup = new EventSetup("5"))
            {
                // The camera's row is found by the Tag of its first sub-item. Checking sub-items 0
                // and 3 and typing 15 in sub-item 2 leads to the camera settings asserted below:
                // Motion enabled, Alarm disabled, Duration 15.
                var item = Field<GlacialComponents.Controls.GlacialList>(setup, "glCamera").Items.Single(i => i.SubItems[0].Tag.ToString() == "9511");
                item.SubItems[0].Checked = item.SubItems[3].Checked = true;
                item.SubItems[2].Text = "15";
                Field<ComboBox>(setup, "cbMonitorList").SelectedIndex = 0;
                // Calls the private Start button handler directly, since the setup is never shown
                // modally.
                setup.GetType().GetMethod("btnStart_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(setup, new object[] { null, EventArgs.Empty });
                Assert.Equal(DialogResult.OK, setup.DialogResult);
            }
            // Read under the dictionary's own lock, because the camera server shares it.
            lock (camera.Settings)
                Assert.Equal(new[] { "ENABLE", "DISABLE", "15" }, new[] { "Motion", "Alarm", "Duration" }.Select(k => camera.Settings["Notification.Trigger." + k]));
            Assert.Equal("15", da.GetInfoData("SELECT trigger_duration FROM privilege_device_additional WHERE device_id = 9511").Tables[0].Rows[0][0].ToString());
            Assert.Equal(new object[] { 9511 }, da.GetInfoData("SELECT device_id FROM nvr_camera_mapping WHERE nvr_id = 5").Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => r[0]));
            Assert.Equal(new object[] { "0", "1", 0 }, da.GetInfoData("SELECT play_path, play_args, screen_id FROM nvr_setting WHERE nvr_id = 5").Tables[0].Rows[0].ItemArray);

            // EventMainGUI.exe 5, as the setup's OK starts it (a native stand-in: Mono names managed programs mono-sgen)
            File.Copy("/bin/sleep", Path.Combine(run, "EventMainGUI.exe"));
            // The argument 60 keeps the process alive for 60 seconds, long enough for the stop
            // menu to find it.
            Process monitor = Process.Start(Path.Combine(run, "EventMainGUI.exe"), "60");
            Assert.True(SpinWait.SpinUntil(() => Process.GetProcessesByName("EventMainGUI").Length > 0, 5000)); // listed under its name once exec'd
            // The stop menu must end the running process, which the WaitForExit below checks, and
            // clear the stored play_args.
            Click("stopMonitorToolStripMenuItem");
            Assert.True(monitor.WaitForExit(5000));
            Assert.Equal(DBNull.Value, da.GetInfoData("SELECT play_args FROM nvr_setting WHERE nvr_id = 5").Tables[0].Rows[0][0]);
        }

        // The setup's LEFT JOIN keeps a camera that has no additional settings row; it is listed with its triggers unchecked.
        [Fact]
        public void EventSetupListsACameraWithoutAdditionalSettings()
        {
            da.UpdateInfoData("DELETE FROM privilege_device_additional WHERE device_id = 9511");
            using (var setup = new EventSetup("5"))
            {
                var item = Field<GlacialComponents.Controls.GlacialList>(setup, "glCamera").Items.Single(i => i.SubItems[0].Tag.ToString() == "9511");
                // Neither trigger box, sub-item 3 or 4, is checked for the camera that has no
                // additional row.
                Assert.False(item.SubItems[3].Checked || item.SubItems[4].Checked);
            }
        }

        [Fact]
        public void SystemSetupAsksForTheOperatorAndSavesTheRecordDrives()
        {
            Start();
            // Each timer waits only for its own dialog type, so both answers can be registered
            // together. The operator check is answered with admin/admin through its accept button.
            Answer<BriteTro.Utility.CheckPrivilege>(d => { d.txtUserName.Text = d.txtPassword.Text = "admin"; ((Button)d.AcceptButton).PerformClick(); });
            // The first drive is checked, and the second control on the form is clicked as its
            // confirm button.
            Answer<EasySetup.SystemSetup>(d => { Field<CheckedListBox>(d, "clbDrives").SetItemChecked(0, true); ((Button)d.Controls[1]).PerformClick(); });
            Click("tsmiSystemSetup");
            // Cleanup does not cover system_hdddrive, so the table is emptied here whether or not
            // the assert holds.
            try { Assert.Equal(1, da.GetInfoData("SELECT * FROM system_hdddrive").Tables[0].Rows.Count); }
            finally { da.UpdateInfoData("DELETE FROM system_hdddrive"); }
        }

        // In media-server mode (ver3) the camera list shows the state 003 stores: a camera it cannot reach, one it has not played.
        [Fact]
        public void CameraListShowsTheStatesTheMediaServerStores()
        {
            Start();
            // Media-server mode is switched on through the form's field, not the config.
            form.bMediaServer_ = true;
            foreach (StreamingServerStates state in new[] { StreamingServerStates.StateConnectionLost, StreamingServerStates.StateNotStreaming })
            {
                // The state is stored as its enum's integer value; both states must read Offline
                // in column 2.
                da.UpdateInfoData("UPDATE avmediaserver SET StreamingState = @p0 WHERE DeviceId = '9511'", (int)state);
                Refresh();
                Assert.Equal("Offline", Row(form.lvIpCameras, "Door")[2]);
            }
        }

        // A mouse press on the menu bar (on Windows it lets a drag move the borderless form) opens the menu under it.
        [Fact]
        public void MenuBarOpensTheMenuUnderTheMouse()
        {
            Start();
            // The field name is used exactly as the form declares it, with the extra "e".
            var record = Field<ToolStripMenuItem>(form, "recordeToolStripMenuItem");
            // A point 10 px right of and 5 px below the item's top-left corner, turned into screen
            // coordinates for the X server.
            System.Drawing.Point p = Field<MenuStrip>(form, "msTool").PointToScreen(new System.Drawing.Point(record.Bounds.X + 10, record.Bounds.Y + 5));
            // Runs the loop for about a second first, so the window is mapped and laid out before
            // the press.
            Pump(() => false, 1);
            // The int overload sends a real pointer press, not PerformClick.
            Click(p.X, p.Y);
            // The drop-down is hidden in finally so an open menu does not outlast the test.
            try { Assert.True(Pump(() => record.DropDown.Visible)); }
            finally { record.HideDropDown(); Pump(() => false, 1); }
        }

        // A real mouse press and release at (x, y) on the screen, through the X server's XTest extension.
        static void Click(int x, int y)
        {
            // A null name makes Xlib use the DISPLAY environment variable, here the Xvfb server.
            IntPtr display = XOpenDisplay(null);
            // Screen -1 is the pointer's current screen, and delay 0 sends the event at once;
            // button 1 below is the left button.
            XTestFakeMotionEvent(display, -1, x, y, 0);
            XTestFakeButtonEvent(display, 1, true, 0);
            XTestFakeButtonEvent(display, 1, false, 0);
            // Closing the display flushes the queued fake events to the server.
            XCloseDisplay(display);
        }

        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string display);
        [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);
        /// <summary>
        /// Xlib's unsigned long delay is 64 bits on 64-bit Linux, hence ulong.
        /// </summary>
        [DllImport("libXtst.so.6")] static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, ulong delay);
        [DllImport("libXtst.so.6")] static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, ulong delay);

        /// <summary>
        /// Lists every window with its id, quoted name and geometry, used by Appearing to find the
        /// program's windows and buttons.
        /// </summary>
        static string Windows()
        {
            using (var p = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true }))
                return p.StandardOutput.ReadToEnd();
        }

        // The console as the program runs (its own config), its debug output read (MONO_TRACE_LISTENER).
        Process Run()
        {
            // The copied executable runs in its own process, so it reads the config beside it in
            // the run folder.
            var psi = new ProcessStartInfo("mono", Path.Combine(run, "BriteTro_Main.exe")) { UseShellExecute = false, RedirectStandardOutput = true };
            // MONO_IOMAP=all lets Mono match paths regardless of case and backslashes, which the
            // program's Windows-style paths need.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";
            Process console = Process.Start(psi);
            // Each line is appended under the lock that the asserts also take.
            console.OutputDataReceived += (o, e) => { lock (output) output.AppendLine(e.Data); };
            // Starts the asynchronous reads, after the handler is attached, so no line is missed.
            console.BeginOutputReadLine();
            return console;
        }

        // Windows listed with the pattern (group 1 the id) that were not there before: closed windows may stay listed a while.
        static Func<Match> Appearing(string pattern)
        {
            // Snapshots the ids of windows that already match. Call this before starting the
            // program, since the returned function yields the first match whose id was not in the
            // snapshot, or null if there is none.
            var before = Regex.Matches(Windows(), pattern).Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            return () => Regex.Matches(Windows(), pattern).Cast<Match>().FirstOrDefault(m => !before.Contains(m.Groups[1].Value));
        }

        // The launcher reads its config beside the running program: the console runs as the program, its Upgrade clicked.
        [Fact]
        public void UpgradeAsksTheLauncherForAPatch()
        {
            // Group 1 is the window id; for the Upgrade button, groups 2 and 3 are its absolute
            // screen position from xwininfo's last geometry pair.
            Func<Match> upgrade = Appearing(@"(0x[0-9a-f]+) ""Upgrade"": \(\)  80x23\+10\+40  \+(\d+)\+(\d+)"), message = Appearing(@"(0x[0-9a-f]+) ""OK"": \(\)  86x23");
            using (Process console = Run())
                try
                {
                    Match button = null;
                    // Up to 30 seconds, because the program starts up slowly under mono.
                    Assert.True(Pump(() => (button = upgrade()) != null, 30));
                    Match shown = null;
                    for (int i = 0; i < 3 && shown == null; i++) // a press while the console still starts up may be lost
                    {
                        // Adding 40 and 11 hits the middle of the 80×23 button.
                        Click(int.Parse(button.Groups[2].Value) + 40, int.Parse(button.Groups[3].Value) + 11);
                        Pump(() => (shown = message()) != null, 10);
                    }
                    Assert.NotNull(shown); // the launcher's message box: no flash disk here
                }
                finally { console.Kill(); }
        }

        // Sound mode (system_config alert_type 2), media-server mode (the camera's state is its row's StreamingState): the
        // camera going offline plays its sound from the shipped Sound\Default once the monitoring runs (after StartService's
        // 30 asks); a sound that does not load ends the console.
        [Fact]
        public void CameraGoingOfflinePlaysItsAlertSound()
        {
            // Written before Run, because the program reads its config when it starts.
            Configure("ver3=true");
            // The row starts with another stored state, so the later change to 0 is a change the
            // monitoring has to notice.
            da.UpdateInfoData("UPDATE avmediaserver SET StreamingState = 3 WHERE DeviceId = '9511'");
            // The log name carries today's date in yyyy-MM-dd form.
            string log = Path.Combine(run, "logs", "buzz_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            Func<Match> console = Appearing(@"(0x[0-9a-f]+) ""BriteTro \(Server Version\)""");
            using (Process program = Run())
                try
                {
                    Assert.True(Pump(() => console() != null, 30));
                    da.UpdateInfoData("UPDATE avmediaserver SET StreamingState = 0 WHERE DeviceId = '9511'");
                    // 90 seconds covers StartService's polling before the monitoring begins, and
                    // then the sound itself.
                    Assert.True(Pump(() => File.Exists(log) && File.ReadAllText(log).Contains("End Buzz"), 90));
                    Assert.Contains(@"\Sound\Default\CameraOfflineDetection.wav", File.ReadAllText(log));
                    // The program is still running 3 seconds later, which shows the sound loaded.
                    Assert.False(program.WaitForExit(3000));
                }
                finally { if (!program.HasExited) program.Kill(); }
        }

        // Its web method client reads its endpoint from the console's config: the panel opens in a domain of that config.
        [Fact]
        public void PtzPanelOpens()
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = Path.Combine(run, "BriteTro_Main.exe.config");
            // The new domain uses the console's copied config, so configuration reads inside it
            // see that config's endpoints.
            AppDomain domain = AppDomain.CreateDomain("ptz", null, setup);
            // Form derives from MarshalByRefObject, so the panel lives in the new domain and this
            // reference is a proxy to it.
            var ptz = (Form)domain.CreateInstanceFromAndUnwrap(Path.Combine(run, "BriteTro_Main.exe"), typeof(PTZControlPanel).FullName);
            ptz.Show();
            Assert.True(ptz.Visible);
            ptz.Close();
            // Unloading the domain also frees the assemblies it loaded from the run folder.
            AppDomain.Unload(domain);
        }

        [Fact]
        public void CompanionToolsStartByName_AMissingOneFails()
        {
            // Copies the tool into the run folder so the menu can start it by name.
            Tool("SetupWizardPlugin");
            // Matches the tool's window by its title and the URL it shows.
            Func<Match> wizard = Appearing(@"(0x[0-9a-f]+) ""MELBETRA Setup Wizard""[^""]*""http://127\.0\.0\.1/nvrWizard/""");
            Start();
            Click("setupToolStripMenuItem");
            Assert.True(Pump(() => wizard() != null)); // its window: the title, showing the URL
            // The setup wizard's row in the other-tools list has Tag 1.
            Assert.Equal("Starting", Status(form.lvOtherStatus, 1));
            // Starting a missing executable throws Win32Exception, and it comes out of
            // PerformClick because the handler runs synchronously.
            Assert.Throws<System.ComponentModel.Win32Exception>(() => Click("cMSToolStripMenuItem")); // CMSWizardPlugin.exe is not here
        }

        [Fact]
        public void CardReaderPanelToggles_ShutdownStopsWhatTheMenusStarted()
        {
            Tool("SetupWizardPlugin");
            // SupportAVM600 enables the card reader panel that ACtoolStripMenuItem toggles.
            Start("SupportAVM600=true", "CleanWizard=false");
            var panel = Field<AVX960Control>(form, "avmControl_");
            Click("ACtoolStripMenuItem");
            Assert.True(panel.Visible);
            Click("ACtoolStripMenuItem");
            Assert.False(panel.Visible);

            // A recording, a live view and a companion tool are started so that closing the form
            // has something of each to stop.
            Click("startManualToolStripMenuItem");
            Answer<MovableLivePlayerSetup>(d => d.DialogResult = DialogResult.OK);
            Click("toolStripMenuItem_setting2");
            Click("setupToolStripMenuItem");
            var rec = Field<BriteTro.Recorder.Lib.Recorder>(form, "fmRec");
            Process tool = Field<Process>(form, "psSetupWizard");
            Assert.True(rec.bIsManualRecorder_);

            // Closing the form has to stop the recorder, end the tool's process, dispose the panel
            // and mark every live row Stopped.
            form.Close();
            Assert.False(rec.bIsManualRecorder_);
            Assert.True(tool.HasExited);
            Assert.True(panel.IsDisposed);
            // All four live rows, Tags 0 to 3, read Stopped.
            Assert.Equal(new[] { "Stopped" }, new[] { 0, 1, 2, 3 }.Select(i => Status(form.lvLiveStatus, i)).Distinct());
        }

        /// <summary>
        /// With a single instance the test keeps the object that counts the calls. Because
        /// UseSynchronizationContext is false, calls are not queued to the test thread, which is
        /// not pumping messages while it waits.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
        public class MonitorServerStandIn : MELBETRA.NVR.Service.Client.IMonitorServer
        {
            /// <summary>
            /// Incremented with Interlocked because concurrent calls may arrive at once.
            /// </summary>
            public int iAsked;
            public bool IsActivation() { Interlocked.Increment(ref iAsked); return false; } // no licence
            public string InqueryFeature() { return ""; }
            public bool BuzzerOn() { return true; }
            public bool BuzzerOff() { return true; }
        }

        // Mono's ServiceHost leaves a transaction scope on the thread that opens it; MySQL connections fail there once it ends.
        static void OwnThread(ThreadStart work)
        {
            // Join makes the call synchronous for the caller while the work runs on a fresh
            // thread.
            var thread = new Thread(work);
            thread.Start();
            thread.Join();
        }

        // The services that the console's start drives through its config's endpoints: the monitor server (a stand-in
        // counting the calls) is asked for the activation; in media-server mode the media server (003) reports the
        // streams' states back and plays the camera that has no streaming URL.
        [Fact]
        public void StartAsksTheMonitorServerForTheActivation_AndDrivesTheMediaServer()
        {
            var monitor = new MonitorServerStandIn();
            var host = new ServiceHost(monitor);
            // Fixed address, port 8732 and path MonitorServer, with no security; it has to match
            // the endpoint in the console's config.
            host.AddServiceEndpoint(typeof(MELBETRA.NVR.Service.Client.IMonitorServer), new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:8732/MonitorServer");
            OwnThread(host.Open);
            da.UpdateInfoData("UPDATE avmediaserver SET FlagEnabled = 0 WHERE DeviceId = '9511'"); // not played by the server's own start
            try
            {
                // Runs the media server executable under mono on port 8731 and stops it when the
                // block ends.
                using (new Tests.MediaServer.MonoService("MELBETRA.NVR.Service.MediaServer.exe", 8731))
                {
                    // Enabled again only after the media server has started, with a SourceMRL on
                    // the camera server's stream CGI.
                    da.UpdateInfoData("UPDATE avmediaserver SET FlagEnabled = 1, SourceMRL = @p0 WHERE DeviceId = '9511'", "http://127.0.0.1:" + camera.Port + "/cgi-bin/user/Stream.cgi");
                    Configure("ver3=true");
                    using (Process console = Run())
                        try
                        {
                            // At least two activation calls show the console's start reached the
                            // monitor server.
                            Assert.True(Tests.MediaServer.MonoService.WaitFor(() => monitor.iAsked >= 2));
                            // On failure the console's collected output becomes the assert
                            // message.
                            Assert.True(Tests.MediaServer.MonoService.WaitFor(() => { lock (output) return output.ToString().Contains("WCF Client Retrived DeviceId=9511, State=Playing"); }), output.ToString());
                            // The media server stores the StreamingURL with an upper-case scheme.
                            Assert.StartsWith("HTTP://127.0.0.1:", da.GetInfoData("SELECT StreamingURL FROM avmediaserver WHERE DeviceId = '9511'").Tables[0].Rows[0][0].ToString());
                        }
                        finally { console.Kill(); }
                }
            }
            finally { OwnThread(host.Abort); }
        }
    }
}
