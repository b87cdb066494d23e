/*
 * Tests the recorders in BriteTro.Recorder.Lib against MariaDB, a local camera server and the
 * Pipeline folder from the build output. The constructor starts the camera server, builds a run
 * folder with a config file and a Pipeline link, points event 1's image path into it, and seeds
 * recording info, an all-off schedule and three cameras. Each test starts a Recorder,
 * TimerRecorder, EventRecorder_DB or EventRecorder. It observes the outcome through the recorder's
 * parallel status lists, rows in av_recording_log and av_status_log, recorded .mp4 files and
 * Quartz triggers, then stops the recorder in finally. Dispose deletes every seeded row, restores
 * event 1's image path and removes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BriteTro.Recorder.Lib;
using BriteTro.Utility;
using DORSAZA.HostAddInViews;
using MySql.Data.MySqlClient;
using Quartz;
using Quartz.Impl;
using Xunit;

namespace Tests.RecorderLib
{
    [CollectionDefinition("Recorders", DisableParallelization = true)]
    public class RecordersCollection { }

    // 008's recorders as 005 drives them, in a private run folder (BriteTro_Main.exe + config, logs, Pipeline -> out/Pipeline),
    // against MariaDB and the VLC recorder add-in. Camera A answers (camera stand-in), B (127.0.0.2) and C (127.0.0.3) do not;
    // C's schedule has no slot set. Needs MONO_IOMAP=all, as run-tests.sh sets; folders are absolute, as Mono maps the code's
    // backslashes for Directory.CreateDirectory only in absolute paths.
    [Collection("Recorders")]
    public class RecorderTests : IDisposable
    {
        /// <summary>
        /// Devices lists the same three ids in SQL IN syntax for cleanup.
        /// </summary>
        const string A = "8801", B = "8802", C = "8803", Devices = "(8801,8802,8803)";
        /// <summary>
        /// Ends with "/" so names can be appended directly, as in dir + "logs".
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "rec-" + Guid.NewGuid().ToString("N").Substring(0, 8)) + "/";
        readonly string oldDir = Environment.CurrentDirectory;
        readonly CameraStandIn.CameraServer camera = new CameraStandIn.CameraServer("admin", "pw");
        /// <summary>
        /// Event 1's image_path is a shared row; its old value is put back in Dispose.
        /// </summary>
        readonly object oldImages;

        public RecorderTests()
        {
            camera.Start();
            Directory.CreateDirectory(dir + "logs");
            // An empty file with this name sits next to BriteTro_Main.exe.config.
            File.WriteAllText(dir + "BriteTro_Main.exe", "");
            string bin = Path.GetDirectoryName(new Uri(typeof(RecorderTests).Assembly.CodeBase).LocalPath);
            // The link points at out/Pipeline two levels above the test binaries; Dispose's rm
            // removes the link without touching its target.
            Process.Start("ln", "-s " + Path.GetFullPath(Path.Combine(bin, "..", "..", "out", "Pipeline")) + " " + dir + "Pipeline").WaitForExit();
            // The first camera server's port doubles as NorreVioPort, and event images are on.
            WriteConfig(camera.Port, true);
            Environment.CurrentDirectory = dir;
            // Read before the update below, so Dispose can restore it.
            oldImages = Sql("SELECT image_path FROM nvr_event_setting WHERE event_id=1").Rows[0][0];
            Sql("UPDATE nvr_event_setting SET image_path=@p0 WHERE event_id=1", dir + "img/");
            Sql("INSERT INTO nvr_event_setting VALUES (8800, 0, @p0, 'eventimages8800/', 'video')", dir + "img/");
            // Recording info 8800 and 8801 both record under dir + "rec/"; A and B use 8800 and C
            // uses 8801.
            Sql("INSERT INTO av_recording_info VALUES (8800, @p0, '4CIF', '4CIF', 1), (8801, @p0, '4CIF', '4CIF', 8800)", dir + "rec/");
            // Flags(-1) gives 96 zeros, so every day of schedule 8800 starts with no slot set.
            Sql("INSERT INTO av_recording_schedule VALUES (8800, @p0, @p0, @p0, @p0, @p0, @p0, @p0)", Flags(-1));
            foreach (string[] d in new[] { new[] { A, "127.0.0.1", "8800" }, new[] { B, "127.0.0.2", "8800" }, new[] { C, "127.0.0.3", "8801" } })
            {
                // All three cameras use the camera server's port with the same credentials; only
                // the addresses differ.
                Sql("INSERT INTO avmediaserver (DeviceId, FlagEnabled, SourceIp, SourcePort, SourceCh, SourceUserId, SourceUserPw, ScaledStreamingURL) " +
                    "VALUES (@p0, 1, @p1, @p2, 'live/h264', 'admin', 'pw', 'rtsp://scaled')", d[0], d[1], camera.Port);
                Sql("INSERT INTO privilege_device (device_id, device_name) VALUES (@p0, @p1)", d[0], "Cam " + d[0]);
                Sql("INSERT INTO privilege_device_additional (device_id, device_mac, recording_id, event_id) VALUES (@p0, '00:11:22:33:44:55', @p1, 8800)", d[0], d[2]);
            }
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDir;
            camera.Dispose();
            foreach (string t in new[] { "avmediaserver WHERE DeviceId", "privilege_device WHERE device_id", "privilege_device_additional WHERE device_id",
                "av_recording_log WHERE device_id", "av_status_log WHERE device_id", "trigger_data WHERE device_id" })
                Sql("DELETE FROM " + t + " IN " + Devices);
            Sql("DELETE FROM av_recording_info WHERE recording_id IN (8800, 8801)");
            Sql("DELETE FROM av_recording_schedule WHERE schedule_id=8800");
            Sql("UPDATE nvr_event_setting SET image_path=@p0 WHERE event_id=1", oldImages);
            Sql("DELETE FROM nvr_event_setting WHERE event_id=8800");
            // rm -rf removes the link itself, not what it points at.
            Process.Start("rm", "-rf " + dir).WaitForExit(); // rm does not follow the Pipeline link
        }

        static DataTable Sql(string sql, params object[] args)
        {
            // Treat Tiny As Boolean=false makes TINYINT columns come back as numbers, so the tests
            // compare them with ints such as 1 and 6.
            using (var c = new MySqlConnection("server=127.0.0.1;uid=root;pwd=YOUR_DB_PASSWORD;database=avm600system;Treat Tiny As Boolean=false;AutoEnlist=false"))
            {
                var cmd = new MySqlCommand(sql, c);
                // Arguments bind by position to @p0, @p1 and so on; a new connection is used for
                // each call.
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                var t = new DataTable();
                new MySqlDataAdapter(cmd).Fill(t);
                return t;
            }
        }

        // 96 quarter-hour flags, only slot (or none for -1) set.
        static string Flags(int slot)
        {
            // For example, Flags(2) gives "0,0,1" followed by 93 more zeros, and Flags(-1) gives
            // all zeros.
            return string.Join(",", Enumerable.Range(0, 96).Select(i => i == slot ? "1" : "0"));
        }

        void WriteConfig(int norreVioPort, bool eventImage)
        {
            var s = new Dictionary<string, object> { { "ver3", false }, { "RecordSeconds", 900 }, { "IsRecorderLogger", false }, { "Prepare", 2 }, { "Close", 1 },
                { "IsEventRecordPS", true }, { "EventImage", eventImage }, { "EventMaxNumber", 1000 }, { "RotateDays", 30 }, { "NorreVioServer", "127.0.0.1" },
                { "NorreVioPort", norreVioPort }, { "KeepEventRecorder", true }, { "W3Root", "www" }, { "NeedAvatar", false } };
            // Values are written lowercased, so true becomes "true" and 900 stays "900".
            File.WriteAllText(dir + "BriteTro_Main.exe.config", "<configuration><appSettings>" +
                string.Concat(s.Select(kv => string.Format("<add key=\"{0}\" value=\"{1}\" />", kv.Key, kv.Value.ToString().ToLower()))) + "</appSettings></configuration>");
        }

        /// <summary>
        /// Polls four times a second; the default waits 10 seconds. Returns a final check, so a
        /// condition met at the end still passes.
        /// </summary>
        static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            for (int i = 0; i < seconds * 4 && !condition(); i++) Thread.Sleep(250);
            return condition();
        }

        static StreamingServerStates State(List<string> ids, List<StreamingServerStates> states, string id)
        {
            // The two lists run in parallel by index; a camera not in them yet counts as
            // NothingSpecial.
            int i = ids.IndexOf(id);
            return i < 0 ? StreamingServerStates.NothingSpecial : states[i];
        }

        static int Logs(string id)
        {
            return Sql("SELECT rowid FROM av_recording_log WHERE device_id=@p0", id).Rows.Count;
        }

        void InsertTrigger(string id, int isEvent, string name, string from, string content, int secondsLate = 0)
        {
            // trigger_time is set secondsLate seconds before now, so the row looks as if it was
            // written late; rule_id is a single space.
            Sql("INSERT INTO trigger_data (device_id, rule_id, trigger_time, trigger_name, trigger_action, is_event, is_motion, trigger_from, source_content) " +
                "VALUES (@p0, ' ', @p1, @p2, 'Card Reader', @p3, 0, @p4, @p5)", id, DateTime.Now.AddSeconds(-secondsLate), name, isEvent, from, content);
        }

        [Fact]
        public void ManualRecorder_RecordsEachCameraInQuarterHourSegments_AndLogsThem()
        {
            var rec = new BriteTro.Recorder.Lib.Recorder(false);
            rec.GetCurrentEnableCamera();
            rec.StartManualRecorder();
            try
            {
                // Camera A, which answers, reaches Record within 10 seconds.
                Assert.True(WaitFor(() => State(rec.lstRecorderStatusMrlId, rec.lstRecorderStatusChange, A) == StreamingServerStates.Record));
                Assert.True(rec.bIsManualRecorder_);
                DateTime now = DateTime.Now;
                Assert.NotEmpty(Directory.GetFiles(dir + "rec/" + A, "*.mp4", SearchOption.AllDirectories));
                // The log path is the camera folder followed by backslash-separated year, month,
                // day and hour, so at 14:xx it ends in \14.
                Assert.Equal(dir + "rec/" + A + now.ToString(@"\\yyyy\\MM\\dd\\HH"), Sql("SELECT recording_path FROM av_recording_log WHERE device_id=@p0", A).Rows[0][0]);
                // C, which does not answer, still gets one log row.
                Assert.Equal(1, Logs(C));

                // Quartz: every 15 min from 10 s before the next quarter hour (record), Prepare (2) min before it, Close (1) min after it.
                IScheduler sched = new StdSchedulerFactory().GetScheduler().Result;
                // The next quarter hour: at 10:37, 637 min / 15 = 42, plus 1 is 43, times 15 gives
                // 645 min, which is 10:45. At 23:50 this gives 00:00 of the next day.
                DateTime quarter = now.Date.AddMinutes(((int)now.TimeOfDay.TotalMinutes / 15 + 1) * 15);
                Func<string, ISimpleTrigger> trigger = name => (ISimpleTrigger)sched.GetTrigger(new TriggerKey(name)).Result;
                Assert.Equal(new[] { quarter.AddSeconds(-10), quarter.AddMinutes(-2), quarter.AddMinutes(1) },
                    new[] { "myTrigger", "myAddinTrigger", "myShutdownAddinTrigger" }.Select(n => trigger(n).StartTimeUtc.LocalDateTime));
                Assert.Equal(TimeSpan.FromMinutes(15), trigger("myTrigger").RepeatInterval);

                int logs = Logs(A); // the quarter-hour trigger itself may fire meanwhile
                // Fires the recording job right away instead of waiting for the quarter hour; one
                // more log row for A is expected.
                sched.TriggerJob(new JobKey("SchedulerRecorderJob")).Wait();
                Assert.True(WaitFor(() => Logs(A) > logs));
            }
            finally { rec.StopManualRecorder(true, true); }
            // After a full stop, A's status is Stopped and the manual flag is cleared.
            Assert.Equal(StreamingServerStates.Stopped, State(rec.lstRecorderStatusMrlId, rec.lstRecorderStatusChange, A));
            Assert.False(rec.bIsManualRecorder_);
        }

        [Fact]
        public void TimerRecorder_RecordsOnlyTheSlotsSetInTheSchedule()
        {
            var rec = new TimerRecorder(false);
            rec.GetCurrentEnableCamera();
            rec.StartTimerRecorder();
            try
            {
                Assert.True(WaitFor(() => State(rec.lstRecorderStatusMrlId, rec.lstRecorderStatusChange, A) == StreamingServerStates.Record));
                // With all schedule slots clear, A still records once and C gets nothing.
                Assert.Equal(1, Logs(A));
                Assert.Equal(0, Logs(C));
                Assert.Equal(StreamingServerStates.NothingSpecial, State(rec.lstRecorderStatusMrlId, rec.lstRecorderStatusChange, C));

                // C's schedule gets the next slot (slot 96 is the next day's slot 0); then the quarter-hour jobs run as their triggers do.
                int slot = (int)DateTime.Now.TimeOfDay.TotalMinutes / 15 + 1;
                // The first three lowercase letters of the day name, such as "mon", are the
                // schedule's column name.
                string day = DateTime.Today.AddDays(slot / 96).DayOfWeek.ToString().ToLower().Substring(0, 3);
                Sql("UPDATE av_recording_schedule SET " + day + "=@p0 WHERE schedule_id=8800", Flags(slot % 96));
                // B, listed before C, now points at recording info that does not exist, so it has no schedule row.
                Sql("UPDATE privilege_device_additional SET recording_id=8899 WHERE device_id=@p0", B);
                // Reloads the recorder setup and runs the schedule once, then a partial stop with
                // false, true; A is expected to log a second row and C its first.
                rec.GetAddInRecorder();
                rec.DoSchedule(0, false);
                rec.StopTimerRecorder(false, true);
                Assert.Equal(2, Logs(A));
                Assert.Equal(1, Logs(C));
            }
            finally { rec.StopTimerRecorder(true, true); }
            // After the final full stop the timer flag is cleared.
            Assert.False(rec.bIsTimerRecorder_);
        }

        [Fact]
        public void ManualRecorder_RetriesACameraThatReportsAnError_OnceItAnswersAgain()
        {
            var rec = new BriteTro.Recorder.Lib.Recorder(false);
            rec.GetCurrentEnableCamera();
            // Taken before the start: at minute 40, 40 % 15 = 10, below 12, so early is true; at
            // minute 43 it is 13 and false.
            bool early = DateTime.Now.Minute % 15 < 12;
            rec.StartManualRecorder();
            try
            {
                // B reports Error; only in a segment's first 12 minutes the recorder stops and queues it (else the next segment restarts it).
                var state = early ? StreamingServerStates.Stopped : StreamingServerStates.Error;
                // B and C both end in Stopped when early, and in Error otherwise.
                Assert.True(WaitFor(() => new[] { B, C }.All(d => State(rec.lstRecorderStatusMrlId, rec.lstRecorderStatusChange, d) == state)));
                // B's queued key starts with its id and a comma and ends with ",1"; it exists only
                // when early.
                string keyB = rec.htErrorCameraIds.Keys.Cast<string>().SingleOrDefault(k => k.StartsWith(B + ",") && k.EndsWith(",1"));
                Assert.Equal(early, keyB != null);
                // Late in a segment nothing is queued, so there is nothing more to check.
                if (!early) return;

                // B answers again and failed over 25 s ago: the next 20-s tick records it. C, without ScaledStreamingURL, stays queued.
                Sql("UPDATE avmediaserver SET SourceIp='127.0.0.1' WHERE DeviceId=@p0", B);
                Sql("UPDATE avmediaserver SET ScaledStreamingURL='' WHERE DeviceId=@p0", C);
                // Backdates B's failure time by 30 seconds, past the 25-second limit.
                rec.htErrorCameraIds[keyB] = DateTime.Now.AddSeconds(-30).Ticks;
                // Waits up to 45 seconds to cover a 20-second tick.
                Assert.True(WaitFor(() => State(rec.lstRecorderStatusMrlId, rec.lstRecorderStatusChange, B) == StreamingServerStates.Record, 45));
                // Only C's key is left in the queue.
                Assert.Equal(new[] { C }, rec.htErrorCameraIds.Keys.Cast<string>().Select(k => k.Split(',')[0]));
                // The error log is named with today's date.
                Assert.Contains("is available again", File.ReadAllText(dir + "logs/" + DateTime.Now.ToString("yyyy-MM-dd") + "_ErrorRecordStatus.log"));
            }
            finally { rec.StopManualRecorder(true, true); }
        }

        [Fact]
        public void EventRecorderDb_RecordsACardReaderTrigger_LogsTheUser_AndSavesTheCountOnStop()
        {
            var ev = new EventRecorder_DB();
            // The count before the trigger; it is expected to rise by one.
            long count = ev.GetCurrentCount();
            ev.StartEvneRecorder();
            try
            {
                InsertTrigger(A, 1, "AVX960", "MELBETRA", "<cardData><data user_id=\"U01\" user_name=\"Alice\" card_id=\"C1\" user_icon_path=\"icons/alice.jpg\" avm_rec_id=\"42\"  /></cardData>");
                Assert.True(WaitFor(() => Sql("SELECT * FROM av_status_log WHERE device_id=@p0", A).Rows.Count == 1));
                DataRow log = Sql("SELECT * FROM av_status_log WHERE device_id=@p0", A).Rows[0];
                // From the card data: user id, user name, avm_rec_id 42 as tlog_id (a long), event
                // type 6 and is_event 1.
                Assert.Equal(new object[] { "U01", "Alice", 42L, 6, 1 }, new[] { log["user_id"], log["user_name"], log["tlog_id"], log["event_type_id"], log["is_event"] });
                // The event video path is rec/ followed by backslash-separated video and camera
                // id.
                Assert.StartsWith(dir + "rec/video\\" + A + "\\", log["media_path"].ToString());
                Assert.True(WaitFor(() => Directory.GetFiles(dir + "rec/video/" + A, "*.mp4", SearchOption.AllDirectories).Length == 1));
                // No VLC here: after its 10 s the snapshot is the default picture.
                Assert.True(WaitFor(() => Sql("SELECT status_icon_path FROM av_status_log WHERE device_id=@p0", A).Rows[0][0].ToString().EndsWith("no_snap.jpg"), 15));
                Assert.Equal(count + 1, ev.GetCurrentCount());

                // A row with is_event 0 ends the event; its duration must then reach at least 10
                // seconds.
                InsertTrigger(A, 0, "AVX960", "MELBETRA", "");
                Assert.True(WaitFor(() => (int)Sql("SELECT duration FROM av_status_log WHERE device_id=@p0", A).Rows[0][0] >= 10));
            }
            finally { ev.StopEventRecorder(true); }
            // After the stop, event 8800's saved total_count is expected to be 1.
            Assert.Equal(1, Sql("SELECT total_count FROM nvr_event_setting WHERE event_id=8800").Rows[0][0]);
        }

        [Fact]
        public void EventRecorderDb_DownloadsNorreVioSnapshotsFromItsServer()
        {
            // A second camera server without credentials serves the snapshot link, and the config
            // is rewritten to its port before the recorder is created.
            using (var norreVio = new CameraStandIn.CameraServer("", ""))
            {
                norreVio.Start();
                WriteConfig(norreVio.Port, true);
                var ev = new EventRecorder_DB();
                ev.StartEvneRecorder();
                try
                {
                    InsertTrigger(A, 1, "Loitering", "NorreVio",
                        "<Alert xmlns:xlink=\"http://www.w3.org/1999/xlink\"><Snapshots><Snapshot xlink:type=\"simple\" xlink:href=\"/cgi-bin/guest/Login.cgi\" /></Snapshots></Alert>");
                    Assert.True(WaitFor(() => Sql("SELECT * FROM av_status_log WHERE device_id=@p0 AND status_icon_path<>''", A).Rows.Count == 1));
                    DataRow log = Sql("SELECT * FROM av_status_log WHERE device_id=@p0", A).Rows[0];
                    // The user name joins the trigger source and name; event type 5, duration 20.
                    Assert.Equal(new object[] { "NorreVio_Loitering", 5, 20 }, new[] { log["user_name"], log["event_type_id"], log["duration"] });
                    string snap = log["status_icon_path"].ToString();
                    Assert.EndsWith("snap-1.jpg", snap);
                    // The downloaded file holds the page the server answered with.
                    Assert.Contains("MAC-Address", File.ReadAllText(snap));
                    // user_icon_path is the snapshot path relative to the images folder: dir +
                    // "img/\" becomes "eventimages1/" and backslashes become slashes.
                    Assert.Equal(snap.Replace(dir + "img/\\", "eventimages1/").Replace("\\", "/"), log["user_icon_path"]);
                }
                finally { ev.StopEventRecorder(true); }
            }
        }

        [Fact]
        public void EventRecorderDb_HandlesEachTriggerRowOnce_AlsoOneWrittenLate()
        {
            string card = "<cardData><data user_id=\"U01\" user_name=\"Alice\" card_id=\"C1\" user_icon_path=\"\" avm_rec_id=\"42\"  /></cardData>";
            var ev = new EventRecorder_DB();
            ev.StartEvneRecorder();
            try
            {
                // Waits 3 seconds so the recorder's polling has started before the rows are
                // written.
                Thread.Sleep(3000);
                InsertTrigger(A, 1, "AVX960", "MELBETRA", card, 2);   // written 2 s after its trigger time
                InsertTrigger(A, 1, "AVX960", "MELBETRA", card);
                InsertTrigger(A, 1, "AVX960", "MELBETRA", card);      // two rows in one second
                // Waits for at least three status rows, then another 3 seconds to catch any extra
                // row; exactly three must remain.
                WaitFor(() => Sql("SELECT * FROM av_status_log WHERE device_id=@p0", A).Rows.Count >= 3);
                Thread.Sleep(3000);
                Assert.Equal(3, Sql("SELECT * FROM av_status_log WHERE device_id=@p0", A).Rows.Count);
            }
            finally { ev.StopEventRecorder(true); }
        }

        [Fact]
        public void LegacyEventRecorder_RecordsFromTheListenersInfoStrings()
        {
            // Event images are off for this test.
            WriteConfig(camera.Port, false);
            var live = new nMiddleLive555();
            live.PreparenLive555();
            // Joins device and media server rows so the listener gets camera A's name and address.
            live.AddCameraToListen(Sql("SELECT * FROM privilege_device AS A RIGHT JOIN avmediaserver AS B ON A.device_id=B.DeviceId WHERE DeviceId=@p0", A).Rows[0]);
            var ev = new EventRecorder(false, live);
            ev.StartEvneRecorder();
            try
            {
                // The status row is read right away, without waiting, so Notify must write it
                // before returning.
                live.Notify("127.0.0.1:" + camera.Port, true, false, 0);
                DataRow log = Sql("SELECT * FROM av_status_log WHERE device_id=@p0", A).Rows[0];
                Assert.Equal(new object[] { 1, "Alarm Trigger", 2 }, new[] { log["is_event"], log["user_name"], log["event_type_id"] });
                Assert.True(WaitFor(() => Directory.GetFiles(dir + "rec/video/" + A, "*.mp4", SearchOption.AllDirectories).Length == 1));

                // Waits over a second so the ended event's duration is at least 1.
                Thread.Sleep(1100);
                live.Notify("127.0.0.1:" + camera.Port, false, false, 0);
                Assert.True((int)Sql("SELECT duration FROM av_status_log WHERE device_id=@p0", A).Rows[0][0] >= 1);
            }
            finally { ev.StopEventRecorder(true); }
            // Stopping the recorder is expected to clear the listener's bIsEventRec flag.
            Assert.False(live.bIsEventRec);
        }
    }
}
