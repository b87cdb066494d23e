/*
 * Tests run MySQL_DataAccess against a live MariaDB and check that the db/avm600system.sql schema
 * loads and behaves as expected. One test pipes the schema script through the mariadb command-line
 * client into a scratch database. It then checks table engines and how a flag column reads back.
 * Other tests round-trip rows through AddInfoData, UpdateInfoData and GetInfoData, and check that
 * bad SQL surfaces as MySqlException. RecoveryTests corrupt or delete data in avm600system and
 * expect BackupDB and RecoveryDB to restore it, in a collection that runs alone.
 * PartStatementTests builds one camera's rows in its constructor, runs one inline SQL statement
 * per theory case with that camera's id formatted in, and deletes the rows again in Dispose.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using MELBETRA.NVRSystem.DataAccessLibrary;
using MySql.Data.MySqlClient;
using Xunit;

namespace Tests.DataAccess
{
    // MySQL_DataAccess and db/avm600system.sql against the MariaDB of run-tests.sh (avm600system loaded from the file).
    public class DataAccessTests
    {
        /// <summary>
        /// Connection-string prefix with no database; callers append "database=..." directly, so it
        /// must keep its trailing semicolon. AutoEnlist=false stops connections from joining an
        /// ambient System.Transactions transaction.
        /// </summary>
        internal const string Server = "server=127.0.0.1;uid=root;pwd=YOUR_DB_PASSWORD;AutoEnlist=false;";
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own
        /// MySQL_DataAccess.
        /// </summary>
        readonly MySQL_DataAccess da = new MySQL_DataAccess();

        /// <summary>
        /// Runs SQL outside the library on a short-lived connection and discards any result. A
        /// string holding several statements separated by ";" is sent as one command, and database
        /// "mysql" is used for server-level statements.
        /// </summary>
        internal static void Exec(string db, string sql)
        {
            using (var c = new MySqlConnection(Server + "database=" + db)) { c.Open(); new MySqlCommand(sql, c).ExecuteNonQuery(); }
        }

        [Fact]
        public void Schema_LoadsIntoAnEmptyDatabase_CheckedTablesAreMyIsam_FlagsReadAsTrueBy023()
        {
            // The scratch database is dropped first because CREATE DATABASE would fail on one left
            // over from an interrupted run.
            Exec("mysql", "DROP DATABASE IF EXISTS avm600system_schema; CREATE DATABASE avm600system_schema");
            try
            {
                // The script goes to the client's standard input. Standard error is captured so it
                // can become the assertion message if the load fails.
                var p = Process.Start(new ProcessStartInfo("mariadb", "-h127.0.0.1 -uroot -pYOUR_DB_PASSWORD avm600system_schema")
                    { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardError = true });
                // The script is found two folders above the test assembly, under db/. CodeBase is
                // a URI, so LocalPath turns it into a file path.
                p.StandardInput.Write(File.ReadAllText(Path.Combine(Path.GetDirectoryName(new Uri(typeof(DataAccessTests).Assembly.CodeBase).LocalPath), "..", "..", "db", "avm600system.sql")));
                // Closing standard input ends the script, which lets the client finish and exit.
                p.StandardInput.Close();
                // Standard error is read to its end before WaitForExit, so the client cannot block
                // on a full error pipe while the test waits for it.
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, err);
                using (var c = new MySqlConnection(Server + "database=avm600system_schema"))
                {
                    c.Open();
                    // Only tables that are both in this list of 11 and use the MyISAM engine are
                    // counted. COUNT(*) comes back as a long, hence 11L.
                    Assert.Equal(11L, new MySqlCommand("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema='avm600system_schema' AND engine='MyISAM' AND table_name IN " +
                        "('av_status_log','av_recording_log','avmediaserver','system_log','avavm600record','privilege_device','privilege_device_additional'," +
                        "'nvr_camera_mapping','nvr_setting','system_config','privilege_device_relationship')", c).ExecuteScalar());
                    // Read through a plain MySqlDataReader, this flag's string form is "True". The
                    // GetInfoData test below expects "1" for the same row.
                    var r = new MySqlCommand("SELECT is_NVR FROM privilege_device_group WHERE device_group_name='NVR100'", c).ExecuteReader();
                    Assert.True(r.Read());
                    Assert.Equal("True", r.GetString(0));
                }
            }
            finally { Exec("mysql", "DROP DATABASE IF EXISTS avm600system_schema"); }
        }

        [Fact]
        public void AddInfoData_ReturnsNewId_GetInfoDataReadsRow_UpdateInfoDataChangesIt()
        {
            // AddInfoData returns the id of the inserted row, which later steps use as log_id. The
            // literal timestamp lets the read-back be compared exactly.
            int id = da.AddInfoData("INSERT INTO system_log (log_content, log_time) VALUES ('DA test', '2024-01-02 03:04:05')");
            try
            {
                Assert.True(id > 0);
                // Values after the SQL are bound by position to @p0, @p1 and so on: here @p0 = "DA
                // test 2" and @p1 = id.
                da.UpdateInfoData("UPDATE system_log SET log_content=@p0 WHERE log_id=@p1", "DA test 2", id);
                // GetInfoData returns a DataSet; the row is the first one of its first table.
                DataRow row = da.GetInfoData("SELECT * FROM system_log WHERE log_id=" + id).Tables[0].Rows[0];
                Assert.Equal("DA test 2", row["log_content"]);
                // The datetime column comes back as a DateTime equal to the literal that was
                // inserted.
                Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), row["log_time"]);
            }
            finally { da.UpdateInfoData("DELETE FROM system_log WHERE log_id=" + id); }
        }

        [Fact]
        public void GetInfoData_CheckTable_GivesMsgTextOk_AndTinyIntFlagsAsNumbers()
        {
            // CHECK TABLE returns a result set whose Msg_text column reads "OK" for a healthy
            // table.
            Assert.Equal("OK", da.GetInfoData("CHECK TABLE av_status_log").Tables[0].Rows[0]["Msg_text"]);
            // Through GetInfoData the tinyint flag arrives as a number, so its text is "1" rather
            // than the "True" seen through the reader above.
            Assert.Equal("1", da.GetInfoData("SELECT is_NVR FROM privilege_device_group WHERE device_group_name='NVR100'").Tables[0].Rows[0]["is_NVR"].ToString());
        }

        [Fact]
        public void BadSql_Throws_BlankLineFromPatchIsSkipped()
        {
            // Failures from each of the three methods reach the caller as MySqlException instead
            // of being swallowed.
            Assert.Throws<MySqlException>(() => da.GetInfoData("SELECT * FROM no_such_table"));
            Assert.Throws<MySqlException>(() => da.AddInfoData("INSERT INTO no_such_table VALUES (1)"));
            Assert.Throws<MySqlException>(() => da.UpdateInfoData("REPAIR no_such_table"));
            // An empty statement must complete without throwing.
            da.UpdateInfoData("");
        }
    }

    /// <summary>
    /// DisableParallelization keeps this collection from running alongside any other test
    /// collection.
    /// </summary>
    [CollectionDefinition("DataAccess recovery", DisableParallelization = true)]
    public class RecoveryCollection { }

    // Recovery rewrites whole tables of avm600system, so these run alone.
    [Collection("DataAccess recovery")]
    public class RecoveryTests
    {
        readonly MySQL_DataAccess da = new MySQL_DataAccess();

        /// <summary>
        /// Msg_text of the first row that CHECK TABLE returns for system_log; "OK" when the table
        /// is healthy.
        /// </summary>
        string CheckSystemLog() { return da.GetInfoData("CHECK TABLE system_log").Tables[0].Rows[0]["Msg_text"].ToString(); }

        [Fact]
        public void RecoveryDB_WithoutBackup_RepairsACrashedTable()
        {
            int id = da.AddInfoData("INSERT INTO system_log (log_content) VALUES ('DA crash')"); // the index then has a key block to lose
            // Dropping the backup database leaves RecoveryDB nothing to restore from. FLUSH TABLES
            // writes out and closes system_log so its files can be cut on disk.
            DataAccessTests.Exec("mysql", "DROP DATABASE IF EXISTS avm600system_backup; FLUSH TABLES avm600system.system_log");
            // @@datadir is the server's data directory, under which MyISAM keeps each table as
            // <database>/<table>.MYI and .MYD files.
            string dataDir = da.GetInfoData("SELECT @@datadir").Tables[0].Rows[0][0].ToString();
            // Cutting the index file to 1024 bytes damages the index while the data file stays
            // intact.
            using (var f = File.Open(Path.Combine(dataDir, "avm600system", "system_log.MYI"), FileMode.Open)) f.SetLength(1024);
            try
            {
                Assert.NotEqual("OK", CheckSystemLog());
                // With no backup present, RecoveryDB has to bring the table back to a state where
                // CHECK TABLE reads OK again.
                da.RecoveryDB();
                Assert.Equal("OK", CheckSystemLog());
            }
            finally { da.UpdateInfoData("REPAIR TABLE system_log"); da.UpdateInfoData("DELETE FROM system_log WHERE log_id=@p0", id); }  // a crashed MyISAM table opened later leaves a .BAK file that blocks DROP DATABASE
        }

        [Fact]
        public void BackupDB_ThenRecoveryDB_PutsBackWhatWasDeleted()
        {
            int id = da.AddInfoData("INSERT INTO system_log (log_content) VALUES ('DA backup')");
            try
            {
                // The backup is taken while the new row still exists.
                da.BackupDB();
                da.UpdateInfoData("DELETE FROM system_log WHERE log_id=" + id);
                // Dropping a whole seeded table checks that recovery also recreates tables that
                // are gone, not only missing rows.
                da.UpdateInfoData("DROP TABLE trigger_type");
                da.RecoveryDB();
                Assert.Equal(1, da.GetInfoData("SELECT * FROM system_log WHERE log_id=" + id).Tables[0].Rows.Count);
                // The trigger_type row comes from the schema's seed data, so it only reads back if
                // the table was restored with its contents.
                Assert.Equal("Alarm Trigger", da.GetInfoData("SELECT trigger_name FROM trigger_type WHERE rowid='2'").Tables[0].Rows[0][0]);
            }
            finally
            {
                da.UpdateInfoData("DELETE FROM system_log WHERE log_id=" + id);
                // Removes the backup database so later runs start without one.
                DataAccessTests.Exec("mysql", "DROP DATABASE IF EXISTS avm600system_backup");
            }
        }
    }
}

namespace Tests.DataAccess
{
    // Representative SQL of each part, run through MySQL_DataAccess as the parts run it, on a camera made for each case.
    // {0} is the camera's device id; rows is how many rows a query finds, -1 for a statement.
    public class PartStatementTests : IDisposable
    {
        readonly MySQL_DataAccess da = new MySQL_DataAccess();
        /// <summary>
        /// The id of this test case's camera row. Because xUnit constructs the class per case,
        /// every theory row gets a fresh camera, and Dispose removes it afterwards.
        /// </summary>
        readonly int id;

        public PartStatementTests()
        {
            // device_path DA_1_2_3 is the value the update case in the theory data matches on.
            id = da.AddInfoData("INSERT INTO privilege_device (device_name, device_group_id, device_info, device_path) VALUES ('DA cam', 1, 'RFID', 'DA_1_2_3')");
            // Dependent rows keyed by the new id. For example, with id 42 avmediaserver gets
            // DeviceId '42' and NvrId 42, and nvr_camera_mapping links nvr 5 to device 42.
            foreach (string sql in new[] {
                "INSERT INTO privilege_device_additional (device_id, device_mac) VALUES ({0}, '00:99')",
                "INSERT INTO avmediaserver (DeviceId, FlagEnabled, SourceIp, SourcePort, SourceCh, NvrId) VALUES ('{0}', 1, '127.0.0.99', 80, 'live/h264', {0})",
                "INSERT INTO nvr_camera_mapping (nvr_id, device_id) VALUES (5, {0})",
                "INSERT INTO av_status_log (device_id, status_time) VALUES ({0}, NOW())" })
                da.AddInfoData(string.Format(sql, id));
        }

        public void Dispose()
        {
            // Tables keyed by device_id. The list includes tables that only the theory statements
            // write to (card_reader_trigger, av_recording_log, trigger_data), so their rows go
            // too; a DELETE that matches nothing is harmless.
            foreach (string t in new[] { "privilege_device", "privilege_device_additional", "nvr_camera_mapping", "av_status_log", "card_reader_trigger", "av_recording_log", "trigger_data" })
                da.UpdateInfoData(string.Format("DELETE FROM {0} WHERE device_id={1}", t, id));
            // Tables keyed by other columns. The 'DA{0}' form matches the UserID and CardID values
            // the theory statements insert.
            foreach (string sql in new[] { "DELETE FROM avmediaserver WHERE DeviceId='{0}'", "DELETE FROM privilege_device_relationship WHERE device_id_grouper={0}",
                "DELETE FROM avavm600record WHERE UserID='DA{0}'", "DELETE FROM avcard WHERE CardID='DA{0}'" })
                da.UpdateInfoData(string.Format(sql, id));
        }

        /// <summary>
        /// Each case gives a part label, a SQL statement with {0} for the camera id, and either the
        /// expected row count or -1 for a statement whose only check is that it runs.
        /// </summary>
        [Theory]
        [InlineData("001", "insert into avavm600record(userid, recordtime, avm600id, address, computertime, UserName, UserNumber, AVM600Type, PassStatus)values('DA{0}', NOW(), '1', '2', NOW(6), 'n', 'u', 'RFID', 1)", -1)]
        [InlineData("001", "insert into trigger_data(device_id, rule_id, trigger_time, trigger_name, trigger_action,is_event, is_motion, trigger_from, source_content, is_used)values('{0}', ' ', NOW(), 'AVX960', 'Card Reader', '1', '0', 'MELBETRA', '<cardData/>', '0')", -1)]
        [InlineData("001", "insert into avcard(CardID, SysDT, Action)values('DA{0}', NOW(), '1')", -1)]
        [InlineData("001", "update avm600system.privilege_device set device_status='0' where device_path='DA_1_2_3' ", -1)]
        [InlineData("001", "delete from AvRFIDTag where AVMID='1' and UserId='DA{0}'", -1)]
        [InlineData("001", "select * from privilege_controller_user  where user_group_id ='4'", 1)]
        [InlineData("003", "SELECT Sysid, DeviceId, FlagEnabled, SourceCh, SourceIp, SourceMRL, SourcePort, SourceUserId, SourceUserPw, StreamingIp, StreamingPort, StreamingURL, UnicastPort, StreamingState, Scale, ScaledSourceCh, ScaledStreamingState, ScaledStreamingURL FROM avmediaserver WHERE DeviceId='{0}'", 1)]
        [InlineData("005", "SELECT * FROM privilege_device AS A LEFT JOIN avmediaserver AS B ON A.device_id = B.DeviceId LEFT JOIN privilege_device_additional AS C ON A.device_id = C.device_id WHERE B.FlagEnabled='1' AND A.device_id={0} ORDER BY A.device_name ASC", 1)]
        [InlineData("005", "UPDATE privilege_device_additional SET trigger_motion='1', trigger_alarm='0', trigger_duration='15' WHERE device_id = '{0}'", -1)]
        [InlineData("005", "SELECT * FROM system_config WHERE user_id='1'", 1)]
        [InlineData("005", "SELECT * FROM privilege_sound", 15)]
        [InlineData("005", "SELECT COUNT(*) FROM system_hdddrive WHERE drive_rec_volume != ''", 1)]
        [InlineData("005", "OPTIMIZE TABLE av_recording_log", -1)]
        [InlineData("008", "SELECT * FROM avmediaserver AS MEDIA LEFT JOIN privilege_device AS INFO ON MEDIA.DeviceId = INFO.device_id LEFT JOIN privilege_device_additional AS ADDi ON INFO.device_id = ADDi.device_id LEFT JOIN av_recording_info AS REC ON ADDi.event_id = REC.recording_id LEFT JOIN privilege_device_area_mapping AS MAPP ON INFO.device_id = MAPP.device_id LEFT JOIN privilege_device_group AS DG ON INFO.device_group_id = DG.device_group_id LEFT JOIN privilege_area AS AREA ON MAPP.area_id = AREA.area_id LEFT JOIN privilege_floor AS FLOOR ON AREA.floor_id = FLOOR.floor_id LEFT JOIN privilege_building AS BUILD ON FLOOR.building_id = BUILD.building_id WHERE MEDIA.DeviceId = '{0}'", 1)]
        [InlineData("008", "SELECT * FROM nvr_event_setting WHERE event_id='1'", 1)]
        [InlineData("008", "SELECT trigger_name FROM trigger_type WHERE rowid='2'", 1)]
        [InlineData("008", "INSERT INTO card_reader_trigger (log_id, device_id, device_name, user_id, user_name, user_icon_path, area_id, area_name, floor_id, floor_name, building_id, building_name, status_icon_path, status_time, duration, is_event, event_type_id, is_remote, group_name, rfid_status_id, rfid_path, tlog_id, media_name, media_path, temp_used, memo) VALUES ('1', '{0}', 'DA cam', 'u', 'n', 'i', '0', '', '0', '', '0', '', '', NOW(), '10', '1', '5', '0', 'IP Camera', '0', '', '0', 'm', 'p', '0', '<x/>')", -1)]
        [InlineData("008", "SELECT rowid, status_time FROM av_status_log WHERE device_id='{0}' ORDER BY status_time DESC", 1)]
        [InlineData("008", "INSERT INTO av_recording_log (device_id, start_time, recording_path) VALUES ('{0}', '2024-01-01 10:00:00', 'record\\\\{0}')", -1)]
        [InlineData("008", "REPAIR TABLE av_status_log USE_FRM", -1)]
        [InlineData("013", "SELECT DeviceId, SourceIP, SourcePort, flagEnabled , RemoteIP, RemotePort FROM avmediaserver WHERE SourceIP = '127.0.0.99' and NvrId = {0}", 1)]
        [InlineData("016", "SELECT * FROM nvr_camera_mapping AS Mapp LEFT JOIN nvr_setting AS SETT ON Mapp.nvr_id = SETT.nvr_id LEFT JOIN avmediaserver AS A ON Mapp.device_id = A.DeviceId LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id LEFT JOIN privilege_device_group AS D ON B.device_group_id = D.device_group_id WHERE SETT.flag_enabled='1' AND Mapp.device_id={0} ORDER BY Mapp.rowid ASC LIMIT 0,4", 1)]
        [InlineData("016", "SELECT * FROM avmediaserver AS A LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id LEFT JOIN privilege_device_additional AS C ON A.DeviceId = C.device_id LEFT JOIN privilege_device_group AS D ON B.device_group_id = D.device_group_id WHERE A.FlagEnabled='1' AND A.DeviceId='{0}' ORDER BY INET_ATON(A.SourceIp), A.SysId ASC  ", 1)]
        [InlineData("022", "SELECT * FROM avmediaserver AS A LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id LEFT JOIN av_recording_info AS D ON C.recording_id = D.recording_id WHERE FlagEnabled = '1' AND A.DeviceId='{0}'", 1)]
        [InlineData("022", "SELECT mon FROM av_recording_schedule WHERE schedule_id = '1'", 1)]
        [InlineData("023", "INSERT INTO privilege_device_relationship (device_id_grouper, device_id_member, priority) VALUES('{0}', '{0}', '1')", -1)]
        [InlineData("023", "select * from nvr_setting where flag_enabled ='1'", 7)]
        [InlineData("023", "select * from privilege_device_group where device_group_name ='IPCAM100'", 1)]
        public void Statement_RunsOnTheSchema(string part, string sql, int rows)
        {
            // string.Format fills every {0}. For example, the recording path literal record\\\\{0}
            // becomes 'record\\42' in SQL, which MySQL stores as record\42.
            sql = string.Format(sql, id);
            // A negative count only runs the statement, so an exception is the only failure.
            // Otherwise the row count is compared, and the message names the part and the SQL of
            // the failing case.
            if (rows < 0) da.UpdateInfoData(sql);
            else Assert.True(rows == da.GetInfoData(sql).Tables[0].Rows.Count, part + ": " + sql);
        }
    }
}
