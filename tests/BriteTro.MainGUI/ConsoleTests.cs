/*
 * Tests the BriteTro console window (LivePlayerMenu), either created in this process or started
 * under mono, from a fresh run folder copied from the build output. The constructor copies the
 * files and seeds camera 9501 ("Gate") in the database. Start edits appSettings values in the
 * copied config and switches the current folder to the run folder before opening the form.
 * MonoShowsConsole starts a process and waits for one more console window in the X tree. Dispose
 * kills any console processes whose command line names the run folder, deletes the folder, removes
 * the seeded rows and sets alert_type back to 2.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BriteTro.MainGUI;
using MELBETRA.NVRSystem.DataAccessLibrary;
using XPTable.Models;
using Xunit;

namespace Tests.MainGUI
{
    // The console empties trigger_data and repairs and backs up the database at its start: its tests run alone.
    [CollectionDefinition("Console", DisableParallelization = true)]
    public class ConsoleCollection { }

    // Needs MariaDB (avm600system) and Xvfb. The console runs from a private run folder holding its config.
    [Collection("Console")]
    public class ConsoleTests : IDisposable
    {
        /// <summary>
        /// The test output folder, the source of the files copied into each run folder.
        /// </summary>
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder named with
        /// eight hex digits of a new GUID.
        /// </summary>
        readonly string run = Path.Combine(Path.GetTempPath(), "console-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        /// <summary>
        /// Saved because Start and the console change the current folder; Dispose restores it.
        /// </summary>
        readonly string folder = Environment.CurrentDirectory;
        readonly MySQL_DataAccess da = new MySQL_DataAccess();
        /// <summary>
        /// Set only by MonoShowsConsole; Dispose kills it if it is still running.
        /// </summary>
        Process launcher;

        public ConsoleTests()
        {
            Directory.CreateDirectory(Path.Combine(run, "logs"));
            // The pattern BriteTro*.exe* also matches the .exe.config files that Start and the
            // launcher test edit.
            foreach (string f in Directory.GetFiles(Bin, "*.dll").Concat(Directory.GetFiles(Bin, "BriteTro*.exe*")).Concat(new[] { Path.Combine(Bin, "ver.hydra") }))
                File.Copy(f, Path.Combine(run, Path.GetFileName(f)));
            // Clears rows a failed earlier run may have left, so the inserts below do not add a
            // second copy of the device.
            Cleanup();
            da.AddInfoData("INSERT INTO avmediaserver (DeviceId, FlagEnabled, SourceIp, SourcePort) VALUES ('9501', 1, '127.0.0.9', 80)");
            da.AddInfoData("INSERT INTO privilege_device (device_id, device_name) VALUES (9501, 'Gate')");
            da.AddInfoData("INSERT INTO privilege_device_additional (device_id, recording_id) VALUES (9501, 1)");
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = folder;
            // Consoles started by the launcher are not tracked as Process objects, so they are
            // found through /proc by command line.
            foreach (int pid in ConsolePids()) Process.GetProcessById(pid).Kill();
            if (launcher != null && !launcher.HasExited) { launcher.Kill(); launcher.WaitForExit(); }
            Process.Start("rm", "-rf " + run).WaitForExit();
            Cleanup();
            // The first test checks that alert_type 2 shows as rbSound and then writes 0 by
            // checking rbBeep, so every test ends with 2 again.
            da.UpdateInfoData("UPDATE system_config SET alert_type = 2 WHERE user_id = '1'");
        }

        void Cleanup()
        {
            da.UpdateInfoData("DELETE FROM avmediaserver WHERE DeviceId = '9501'");
            da.UpdateInfoData("DELETE FROM privilege_device WHERE device_id = 9501");
            da.UpdateInfoData("DELETE FROM privilege_device_additional WHERE device_id = 9501");
            // Also removes the log rows the patch tests expect to find exactly once.
            da.UpdateInfoData("DELETE FROM system_log WHERE log_content IN ('patched', 'System First Time Database Backup') OR log_content LIKE 'System Database Patch Failed%'");
        }

        /// <summary>
        /// Reads a public or non-public instance field by name; a wrong name makes GetField return
        /// null, and the call then throws.
        /// </summary>
        static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

        /// <summary>
        /// Pumps the UI message queue between checks, so timers on this thread can run, for up to
        /// 200 × 50 ms = 10 seconds.
        /// </summary>
        static bool Pump(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++) { Application.DoEvents(); Thread.Sleep(50); }
            return condition();
        }

        LivePlayerMenu Start(params string[] settings)
        {
            string config = Path.Combine(run, "BriteTro_Main.exe.config"), text = File.ReadAllText(config);
            foreach (string s in settings)
            {
                // Each setting is "key=value" split on '='. The key goes into the regex unescaped,
                // and only the part before a second '=' is kept as the value.
                string[] kv = s.Split('=');
                // Replaces only the value attribute of an existing add element; a key missing from
                // the config is left out silently.
                text = System.Text.RegularExpressions.Regex.Replace(text, "key=\"" + kv[0] + "\" value=\"[^\"]*\"", "key=\"" + kv[0] + "\" value=\"" + kv[1] + "\"");
            }
            File.WriteAllText(config, text);
            // The test expects the record folder to be under the run folder, which relies on this
            // change of current folder.
            Environment.CurrentDirectory = run;
            var form = new LivePlayerMenu();
            form.Show();
            return form;
        }

        [Fact]
        public void StartShowsTheSettingsFromConfigAndDatabaseAndFillsTheStatusViews()
        {
            // LiveMenu=None is expected to hide the live menu item, and SnapshotAlertCount=0 to
            // show the snapshot alert label.
            var form = Start("LiveMenu=None", "SnapshotAlertCount=0");
            try
            {
                Assert.Equal("BriteTro (Server Version)", form.Text);
                Assert.False(Field<ToolStripMenuItem>(form, "liveToolStripMenuItem").Available);
                Assert.True(Field<ToolStripMenuItem>(form, "eventToolStripMenuItem").Available);
                Assert.True(form.rbSound.Checked); // system_config alert_type 2
                ListViewItem camera = form.lvIpCameras.Items.Cast<ListViewItem>().Single(i => i.Text == "Gate");
                // Name, address, then "Online" and two "Idle" columns for the seeded camera.
                Assert.Equal(new[] { "Gate", "127.0.0.9", "Online", "Idle", "Idle" }, camera.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                Row space = Field<Table>(form, "tbRecSpace").TableModel.Rows.Single();
                // The backslash stays as written, even on Linux.
                Assert.Equal(Path.Combine(run, "record\\"), space.Cells[0].Text);
                Assert.True(Field<Label>(form, "lblSnapshotAlert").Visible);
                // Waits until the clock label shows today's date.
                Assert.True(Pump(() => Field<Label>(form, "lblCurrentTime").Text.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"))));

                form.rbBeep.Checked = true;
                // Checking rbBeep is expected to write alert_type 0 right away, without closing
                // the form.
                Assert.Equal("0", da.GetInfoData("SELECT alert_type FROM system_config WHERE user_id = '1'").Tables[0].Rows[0][0].ToString());
            }
            finally { form.Close(); }
        }

        [Fact]
        public void CloseStopsTheEventMonitors()
        {
            // Closing the form is expected to clear play_args for nvr 5 back to NULL.
            da.UpdateInfoData("UPDATE nvr_setting SET play_args = '1' WHERE nvr_id = 5");
            var form = Start();
            form.Close();
            Assert.Equal(DBNull.Value, da.GetInfoData("SELECT play_args FROM nvr_setting WHERE nvr_id = 5").Tables[0].Rows[0][0]);
        }

        int[] ConsolePids()
        {
            // Non-process entries and processes that end while being read throw on reading
            // cmdline; the catch counts them as no match.
            return Directory.GetDirectories("/proc").Where(d => { try { string c = File.ReadAllText(Path.Combine(d, "cmdline")); return c.Contains(run) && c.Contains("BriteTro_Main.exe"); } catch { return false; } })
                .Select(d => int.Parse(Path.GetFileName(d))).ToArray();
        }

        static int ConsoleWindows()
        {
            // Counts the lines of the X window tree that show the console title in quotes.
            using (var p = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true }))
                return p.StandardOutput.ReadToEnd().Split('\n').Count(l => l.Contains("\"BriteTro (Server Version)\""));
        }

        // Runs mono with MONO_IOMAP, as the console is run; true once one more console window shows.
        bool MonoShowsConsole(string args)
        {
            // Counts windows before the start, so a console already open does not count as new.
            int iBefore = ConsoleWindows();
            var psi = new ProcessStartInfo("mono", args) { UseShellExecute = false };
            // MONO_IOMAP=all lets mono resolve the console's backslash and case-differing paths.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            launcher = Process.Start(psi);
            // Waits up to 120 × 250 ms = 30 seconds for the window count to go up.
            for (int i = 0; i < 120 && ConsoleWindows() == iBefore; i++) Thread.Sleep(250);
            return ConsoleWindows() > iBefore;
        }

        [Fact]
        public void PatchSqlRunsAtStartAndIsBackedUp()
        {
            // The backup file is expected in tr, named backup_ with today's date and ending in
            // .hrd.
            Directory.CreateDirectory(Path.Combine(run, "tr"));
            File.WriteAllText(Path.Combine(run, "patch.sql"), "INSERT INTO system_log (log_content) VALUES ('patched')\n");
            Assert.True(MonoShowsConsole(Path.Combine(run, "BriteTro_Main.exe")));
            // The patch row is expected exactly once, patch.sql removed after it ran, and a
            // first-time backup logged in avm600system_backup.
            Assert.Equal(1, da.GetInfoData("SELECT * FROM system_log WHERE log_content = 'patched'").Tables[0].Rows.Count);
            Assert.False(File.Exists(Path.Combine(run, "patch.sql")));
            Assert.Contains("'patched'", File.ReadAllText(Path.Combine(run, "tr", "backup_" + DateTime.Now.ToString("yyyy-MM-dd") + ".hrd")));
            Assert.Equal(1L, da.GetInfoData("SELECT COUNT(*) FROM avm600system_backup.system_log WHERE log_content = 'System First Time Database Backup'").Tables[0].Rows[0][0]);
        }

        [Fact]
        public void APatchThatFailsIsLoggedAndNotBackedUp()
        {
            // Drops the backup database so the test can show that a failed patch does not create
            // it again.
            da.UpdateInfoData("DROP DATABASE IF EXISTS avm600system_backup");
            Directory.CreateDirectory(Path.Combine(run, "tr"));
            // The first statement succeeds and the second names a missing table, so the patch
            // fails partway through.
            File.WriteAllText(Path.Combine(run, "patch.sql"), "INSERT INTO system_log (log_content) VALUES ('patched')\nINSERT INTO no_such_table VALUES (1)\n");
            Assert.True(MonoShowsConsole(Path.Combine(run, "BriteTro_Main.exe")));
            Assert.Equal(1, da.GetInfoData("SELECT * FROM system_log WHERE log_content LIKE 'System Database Patch Failed%'").Tables[0].Rows.Count);
            Assert.Equal(0, da.GetInfoData("SELECT * FROM system_log WHERE log_content = 'System First Time Database Backup'").Tables[0].Rows.Count);
            Assert.Equal(0L, da.GetInfoData("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = 'avm600system_backup'").Tables[0].Rows[0][0]);
            // A failed patch leaves patch.sql in place.
            Assert.True(File.Exists(Path.Combine(run, "patch.sql")));
        }

        [Fact]
        public void LauncherStartsTheConsole()
        {
            string config = Path.Combine(run, "BriteTro.exe.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("\"NeedMonitor\" value=\"true\"", "\"NeedMonitor\" value=\"false\"")); // Mono names every managed program mono-sgen
            // Passes the three arguments true, false and true to the launcher; exactly one console
            // process from this run folder is expected.
            Assert.True(MonoShowsConsole(Path.Combine(run, "BriteTro.exe") + " true false true"));
            Assert.Single(ConsolePids());
        }
    }
}
