/*
 * Runs Forwarder end to end against a scratch MariaDB schema and a shell script written where
 * Forwarder expects plink. The test first builds the tables and writes the script. Start should
 * then launch the script with an SSH command line that has one local forward for each enabled
 * camera, answer its host-key prompt with y, and rewrite the camera rows to local ports. Stop
 * should end the process. The finally block removes the script, its output files and the schema.
 */
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Threading;
using MELBETRA.NVR.TUNNEL;
using Xunit;

namespace Tests.Tunnel
{
    // Needs MariaDB on 127.0.0.1 and the unixODBC MariaDB driver (Debian unixodbc, odbc-mariadb).
    // A shell script stands in for plink.exe next to the library: it records its command line and answers the host-key prompt.
    public class ForwarderTests
    {
        /// <summary>
        /// Has no Database key and ends in ';', so the test appends "Database=tunnel_test;" to
        /// reach the scratch schema and uses this bare form to create and drop it.
        /// </summary>
        const string Server = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;User=root;Password=YOUR_DB_PASSWORD;";

        /// <summary>
        /// Runs each ';'-separated statement as its own command on one open connection, so the USE
        /// in the setup batch stays in effect for the statements after it.
        /// </summary>
        static void Exec(OdbcConnection c, string sql) { foreach (var q in sql.Split(';')) new OdbcCommand(q, c).ExecuteNonQuery(); }

        [Fact]
        public void Start_RewritesCamerasToLocalPortsAndRunsPlink_StopKillsIt()
        {
            string plink = Path.Combine(Path.GetDirectoryName(typeof(Forwarder).Assembly.Location), "plink.exe");
            // Writes its pid and arguments to sibling files, waits for one line on stdin and
            // appends it, then execs sleep, so the pid it wrote is still the running process that
            // Stop must end.
            File.WriteAllText(plink, "#!/bin/sh\necho $$ > \"$0.pid\"\necho \"$@\" > \"$0.args\"\nprintf 'Store key in cache? (y/n) '\nread a\necho \"answer=$a\" >> \"$0.args\"\nexec sleep 60\n");
            Process.Start("chmod", "+x \"" + plink + "\"").WaitForExit();
            using (var c = new OdbcConnection(Server))
            {
                c.Open();
                Exec(c, "DROP DATABASE IF EXISTS tunnel_test; CREATE DATABASE tunnel_test; USE tunnel_test;" +
                    "CREATE TABLE remote_nvr_info (nvr_id INT, nvr_ip VARCHAR(64), nvr_port INT);" +
                    "CREATE TABLE avmediaserver (DeviceId INT, SourceIP VARCHAR(64), SourcePort INT, flagEnabled TINYINT, RemoteIP VARCHAR(64), RemotePort INT, NvrId INT);" +
                    "INSERT INTO remote_nvr_info VALUES (7, '127.0.0.1', 2222);" +
                    "INSERT INTO avmediaserver (DeviceId, SourceIP, SourcePort, flagEnabled, NvrId) VALUES (3, '10.0.0.5', 554, 1, 7), (4, '10.0.0.6', 554, 0, 7)");
            }
            var f = new Forwarder();
            try
            {
                Assert.False(f.Start(null, "127.0.0.1 -x", 2222));
                Assert.True(f.Start(new OdbcConnection(Server + "Database=tunnel_test;"), "127.0.0.1", 2222));
                // Start returns before the script has read its answer, so this polls for up to 50
                // × 100 ms = 5 s until the answer line appears.
                for (int i = 0; i < 50 && !File.ReadAllText(plink + ".args").Contains("answer="); i++) Thread.Sleep(100);
                string args = File.ReadAllText(plink + ".args");
                Assert.Contains("-ssh MELBETRA@127.0.0.1 -P 2222 -A -pw SSH_PASSWORD_PLACEHOLDER -L 5803:10.0.0.5:554", args);
                Assert.DoesNotContain("10.0.0.6", args);
                Assert.Contains("answer=y", args);
                using (var c = new OdbcConnection(Server + "Database=tunnel_test;"))
                {
                    c.Open();
                    var r = new OdbcCommand("SELECT SourceIP, SourcePort, RemoteIP, RemotePort FROM avmediaserver WHERE DeviceId = 4", c).ExecuteReader();
                    r.Read();
                    // Even the disabled camera is rewritten: its old source moves to
                    // RemoteIP/RemotePort, and SourceIP/SourcePort now point at local port 5804,
                    // beside 5803 for camera 3.
                    Assert.Equal("127.0.0.1:5804 <- 10.0.0.6:554", $"{r[0]}:{r[1]} <- {r[2]}:{r[3]}");
                }
                Assert.True(f.Stop("127.0.0.1", 2222));
                Thread.Sleep(500);
                // /proc/<pid> disappears once the process has exited, so its absence shows that
                // Stop ended it.
                Assert.False(Directory.Exists("/proc/" + File.ReadAllText(plink + ".pid").Trim()));
            }
            finally
            {
                // Runs on every path so a failed assertion leaves no sleeping process behind; the
                // result is ignored here.
                f.Stop("127.0.0.1", 2222);
                foreach (var x in new[] { "", ".args", ".pid" }) File.Delete(plink + x);
                using (var c = new OdbcConnection(Server)) { c.Open(); Exec(c, "DROP DATABASE IF EXISTS tunnel_test"); }
            }
        }
    }
}
