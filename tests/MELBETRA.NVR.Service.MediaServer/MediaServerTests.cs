/*
 * Starts the media server from out/ under mono-service and drives it through its duplex WCF
 * client. The test inserts an avmediaserver row that points at a CameraServer on a local port. It
 * expects the row to be played at start-up, stopped and played again on request, reported through
 * state callbacks, and cleared when the service stops. MonoService returns only once the service's
 * port accepts a TCP connection. Its WaitFor polling is shared with the monitor server tests, and
 * the StreamingURL column serves as the observable sign of playing or stopped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using CameraStandIn;
using MELBETRA.NVR.Service.Client;
using MySql.Data.MySqlClient;
using Xunit;

namespace Tests.MediaServer
{
    /// <summary>
    /// The media server's port (8731) is taken by the real service here and by a stand-in in the monitor server's tests.
    /// </summary>
    [CollectionDefinition("MediaServerPort")]
    public class MediaServerPort { }

    /// <summary>
    /// A service of out/ run by mono-service, stopped as the system stops it (SIGTERM).
    /// </summary>
    sealed class MonoService : IDisposable
    {
        /// <summary>
        /// Two folders above the test binaries; passed to mono-service with -d: as the service's
        /// working directory.
        /// </summary>
        internal static readonly string Out = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "out"));
        readonly Process process;

        public MonoService(string exe, int port, string args = "")
        {
            // A fresh lock-file name for every start, so two services started side by side never
            // share one.
            string lockFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lock");
            process = Process.Start(new ProcessStartInfo("mono-service", "--no-daemon -d:" + Out + " -l:" + lockFile + " " + exe + " " + args) { UseShellExecute = false });
            // Polls every 250 ms for up to 60 s until the port accepts a connection. On timeout
            // the process is killed and the constructor throws, so no caller receives a service
            // that is not listening.
            if (WaitFor(() => { try { using (new TcpClient("127.0.0.1", port)) return true; } catch (SocketException) { return false; } }, 60)) return;
            process.Kill();
            throw new TimeoutException(exe + " did not open port " + port);
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            // Checks four times a second: seconds = 20 gives up to 80 checks, about 20 s. The
            // final call after the loop decides the result, so the condition runs once more even
            // when it already held.
            for (int i = 0; i < seconds * 4 && !condition(); i++) Thread.Sleep(250);
            return condition();
        }

        public void Dispose()
        {
            // Sends SIGTERM through the kill command, waits up to 20 s for a clean exit, then
            // kills the process outright.
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            if (!process.WaitForExit(20000)) process.Kill();
        }
    }

    /// <summary>
    /// WCF delivers callbacks on their own threads without marshalling to a synchronization
    /// context, so States is locked both when adding and when reading.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    class StateLog : IMediaServerCallback
    {
        public readonly List<DeviceStreamInfo> States = new List<DeviceStreamInfo>();

        public void StreamingStateChanged(DeviceStreamInfo streamInfo) { lock (States) States.Add(streamInfo); }
    }

    [Collection("MediaServerPort")]
    public class MediaServerTests
    {
        const string Db = "server=127.0.0.1;uid=root;pwd=YOUR_DB_PASSWORD;database=avm600system;AutoEnlist=false";

        internal static object Sql(string sql, params object[] args)
        {
            using (var c = new MySqlConnection(Db))
            {
                c.Open();
                var cmd = new MySqlCommand(sql, c);
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@" + i, args[i]);
                return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void Service_PlaysAnEnabledRow_StopsAndPlaysItAgain_AndCallsBackItsStates()
        {
            using (var camera = new CameraServer("admin", "pw"))
            {
                camera.Start();
                // no SourceMRL, as the setup wizard writes the row: the media server builds the rtsp address
                string device = "t003_" + camera.Port, mrl = "rtsp://admin:pw@127.0.0.1:" + camera.Port + "/1";
                long sysId = Convert.ToInt64(Sql("INSERT INTO avmediaserver (DeviceId, FlagEnabled, SourceIp, SourcePort, SourceCh, SourceUserId, SourceUserPw, ScaledSourceCh) " +
                    "VALUES (@0, 1, '127.0.0.1', @1, '1', 'admin', 'pw', NULL); SELECT LAST_INSERT_ID()", device, camera.Port));
                // StreamingURL holds an HTTP address while the row plays and is NULL, read as
                // DBNull, while it is stopped.
                Func<object> url = () => Sql("SELECT StreamingURL FROM avmediaserver WHERE SysId=@0", sysId);
                try
                {
                    using (new MonoService("MELBETRA.NVR.Service.MediaServer.exe", 8731))
                    {
                        var log = new StateLog();
                        var client = new MediaServerClient(new InstanceContext(log), new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://127.0.0.1:8731/MediaServer"));
                        Assert.True(client.Subscribe());
                        Assert.True(client.CheckDB());
                        Assert.StartsWith("HTTP://127.0.0.1:", (string)url()); // played by the start-up
                        DeviceStreamInfo info = client.GetStreamInfo(device, false);
                        Assert.Equal(sysId, info.SysId);
                        Assert.Equal(mrl, info.MRL);
                        Assert.Equal(StreamingStates.Playing, info.State);

                        Assert.True(client.StopBySysId(sysId));
                        // Stopping clears StreamingURL at once.
                        Assert.Equal(DBNull.Value, url());
                        Assert.True(client.PlayBySysId(sysId));
                        Assert.StartsWith("HTTP://127.0.0.1:", (string)url());
                        // Waits up to 20 s for a callback reporting this SysId as Playing.
                        Assert.True(MonoService.WaitFor(() => { lock (log.States) return log.States.Any(s => s.SysId == sysId && s.State == StreamingStates.Playing); }));
                        client.Abort();
                    }
                    Assert.Equal(DBNull.Value, url()); // cleaned up when stopped
                }
                finally
                {
                    // Runs even when an assertion fails, so the row never outlives the test.
                    Sql("DELETE FROM avmediaserver WHERE SysId=@0", sysId);
                }
            }
        }
    }
}
