/*
 * Part of the media server that stops and starts camera streams and probes cameras. StopBySysId
 * finds the add-in slot serving a camera in the main and scaled stream tables, queues the remote
 * stop on the stop work-item group with a bounded wait, marks the table entry Stopped, and then
 * clears the streaming columns of the camera's database row. PlayByDeviceId maps a device id to a
 * system id through the database before handing off to PlayBySysId. GetStreamingPort picks a free
 * TCP port next to the ports a table already uses, and the two PingVideoDevice overloads test
 * reachability over HTTP or ICMP.
 */
namespace MELBETRA.NVR.Service
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Runtime.Remoting;
    using System.Text;
    using System.Threading;
    using Amib.Threading;
    using MELBETRA.NVR.AOP;
    using MelbeTra.NVR.AddIn.Util;
    using DORSAZA.HostAddInViews;
    public partial class MediaServer
    {
        [MELBETRA.NVR.AOP.PostSharpExtension.LogException]
        public bool CheckProcessExist(int pid)
        {
            // Scans every running process on the local machine and compares ids, so each call
            // costs a full process enumeration; StopBySysId calls it several times per stream.
            foreach (Process process in Process.GetProcesses())
            {
                if (pid == process.Id)
                {
                    return true;
                }
            }
            return false;
        }

        
        [MELBETRA.NVR.AOP.PostSharpExtension.LogException(LogLevel.Error)]
        public bool StopBySysId(long sysId)
        {
            // The filter carries only the system id; its MatchesActiveEntry and
            // MatchesActiveEntryForPlay predicates pick out the table entries for this camera.
            ActiveStreamFilter filter = new ActiveStreamFilter();
            filter.sysId = sysId;
            // Becomes true once a main or scaled streaming handle was found and a stop was
            // attempted, even if the add-in process was gone or the stop call threw; it does not
            // report that the stop succeeded.
            bool stopped = false;
            try
            {
                int addInIdx = -1;
                if (mediaStreamInfo.Count > 0)
                {
                    // First throws when the table has entries but none matches this camera; the
                    // outer catch then logs it and returns false, so the scaled stop and the
                    // database reset below are skipped as well.
                    addInIdx = mediaStreamInfo.Where(filter.MatchesActiveEntry).Select(GetAddInProcIdx).First();
                    if (mediaList[addInIdx].HasValue)
                    {
                        if (mediaList[addInIdx].Value.Streaming != null)
                        {
                            int pid = -1;
                            pid = mediaList[addInIdx].Value.addinPid;
                            _log.Error(string.Format("AddInProcessId [{0}] Exist={1} StopBySysId({2})", pid, CheckProcessExist(pid), sysId));
                            try
                            {
                                // The stream handle and system id reach the work item packed in
                                // one object array.
                                object args = new object[] { mediaList[addInIdx].Value.Streaming, sysId };
                                // The stop is queued only while the add-in process still runs;
                                // otherwise the missing process is logged and the code goes on to
                                // mark the entry stopped.
                                if (CheckProcessExist(pid))
                                {
                                    IWorkItemResult result = stopThreadWorkItemGroup.QueueWorkItem(StopStreamingWorkItem, args);
                                    // Polls the queued stop for up to four 600 ms sleeps, 2.4 s in
                                    // total. On the fourth pass, if it is still running, the work
                                    // item is cancelled with abort and the camera is recorded in
                                    // stuckList with its add-in index; the ContainsKey check keeps
                                    // a second timeout for the same camera from throwing on a
                                    // duplicate key.
                                    for (int i = 0; i < 4; i++)
                                    {
                                        Thread.Sleep(600);
                                        if (result.IsCompleted || result.Exception != null || result.IsCanceled)
                                        {
                                            break;
                                        }
                                        if (i == 3)
                                        {
                                            _log.InfoFormat("StopBySysId({0})  , Issued thread abort after 2 seconds", sysId);
                                            result.Cancel(true);
                                            if (!stuckList.ContainsKey(sysId)) stuckList.Add(sysId, addInIdx);
                                            break;
                                        }
                                    }
                                }
                                else _log.Error(string.Format("AddInProcessId [{0}] missing StopBySysId({1})#1_1  failed", pid, sysId));
                            }
                            catch (Exception ex)
                            {
                                _log.Error(string.Format("StopBySysId({0})#1  failed", sysId), ex);
                                // A remoting failure is checked against the process list so the
                                // log shows whether the add-in process itself had died.
                                if (ex is RemotingException || ex.InnerException is RemotingException)
                                {
                                    if (!CheckProcessExist(pid)) _log.Error(string.Format("AddInProcessId [{0}] not exist StopBySysId({1})#1  failed", pid, sysId), ex);
                                }
                            }
                            stopped = true;
                        }
                        // The entry is marked Stopped even when the slot had no streaming handle,
                        // as long as the add-in slot has a value.
                        try
                        {
                            if (mediaStreamInfo[sysId].HasValue)
                            {
                                StreamInfo info = mediaStreamInfo[sysId].Value;
                                info.State = StreamingServerStates.Stopped;
                                info.StatedChangedTime = DateTime.Now;
                                // StreamInfo is a nullable value type, so the edited copy must be
                                // written back into the table or the state change is lost.
                                mediaStreamInfo[sysId] = info;
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(string.Format("StopBySysId({0})#2  failed", sysId), ex);
                        }
                    }
                }
                // Unlike the main table, the scaled table is checked with Any before First, so a
                // camera with no scaled entry simply skips this block instead of aborting the
                // whole method.
                if (scaledMediaStreamInfo.Count > 0 && scaledMediaStreamInfo.Any(filter.MatchesActiveEntryForPlay))
                {
                    addInIdx = scaledMediaStreamInfo.Where(filter.MatchesActiveEntryForPlay).Select(GetAddInIndex).First();
                    if (mediaList[addInIdx].HasValue)
                    {
                        if (mediaList[addInIdx].Value.ScaledStreaming != null)
                        {
                            try
                            {
                                int pid = mediaList[addInIdx].Value.addinPid;
                                object args = new object[] { mediaList[addInIdx].Value.ScaledStreaming, sysId };
                                if (CheckProcessExist(pid))
                                {
                                    // Same bounded 2.4 s wait and stuck recording as the main
                                    // stream, using the scaled handle and its own work item.
                                    IWorkItemResult result = stopThreadWorkItemGroup.QueueWorkItem(StopScaledStreamingWorkItem, args);
                                    for (int i = 0; i < 4; i++)
                                    {
                                        Thread.Sleep(600);
                                        if (result.IsCompleted || result.Exception != null || result.IsCanceled)
                                        {
                                            break;
                                        }
                                        if (i == 3)
                                        {
                                            _log.InfoFormat("StopBySysId({0})  ScaledStreaming, Issued thread abort after 2 seconds", sysId);
                                            result.Cancel(true);
                                            if (!stuckList.ContainsKey(sysId)) stuckList.Add(sysId, addInIdx);
                                            break;
                                        }
                                    }
                                }
                                else _log.Error(string.Format("AddInProcessId [{0}] missing StopBySysId({1})#1_2  failed", pid, sysId));
                            }
                            catch (Exception ex)
                            {
                                _log.Error(string.Format("StopBySysId({0})#3  failed", sysId), ex);
                            }
                            stopped = true;
                        }
                        try
                        {
                            if (scaledMediaStreamInfo[sysId].HasValue)
                            {
                                StreamInfo info = scaledMediaStreamInfo[sysId].Value;
                                info.State = StreamingServerStates.Stopped;
                                info.StatedChangedTime = DateTime.Now;
                                scaledMediaStreamInfo[sysId] = info;
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(string.Format("StopBySysId({0})#4  failed", sysId), ex);
                        }
                    }
                }
                    // The database reset runs whether or not a scaled entry exists for this
                    // camera.
                    using (avm600systemEntities db = new avm600systemEntities(DBConnStr))
                    {
                        // The query runs twice, once to count and once to take the first row. The
                        // row keeps this host's address while both ports become -1, both URLs are
                        // cleared and both streaming states become 0; a SaveChanges failure is
                        // logged and leaves the return value unchanged.
                        if (getVideoDeviceBySysId(db, sysId).Count() > 0)
                        {
                            avmediaserver device = getVideoDeviceBySysId(db, sysId).First();
                            if (device != null)
                            {
                                try
                                {
                                    device.StreamingIp = hostIP;
                                    device.StreamingPort = -1;
                                    device.UnicastPort = -1;
                                    device.StreamingURL = null;
                                    device.StreamingState = 0;
                                    device.ScaledStreamingState = 0;
                                    device.ScaledStreamingURL = null;
                                    db.SaveChanges(true);
                                }
                                catch (Exception ex)
                                {
                                    _log.Error(string.Format("StopBySysId({0}) failed @ update DB", sysId), ex);
                                }
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                _log.Error("StopBySysId", ex);
            }
            return stopped;
        }

        [MELBETRA.NVR.AOP.PostSharpExtension.LogException(LogLevel.Error)]
        public bool PlayByDeviceId(string deviceId)
        {
            bool result = false;
            try
            {
                avmediaserver device = null;
                using (avm600systemEntities db = new avm600systemEntities(DBConnStr))
                {
                    // First throws when no row matches; that exception, like the two
                    // ArgumentExceptions below, is logged by the catch and the method returns
                    // false.
                    device = getVideoDeviceByDeviceId(db, deviceId).First();
                }
                if (device == null) throw new ArgumentException(string.Format("Can't Found DeviceId={0}", deviceId));
                // Only devices whose FlagEnabled is exactly 1 are played.
                if (!(device.FlagEnabled == 1)) throw new ArgumentException(string.Format("DeviceId={0}, SysId={1} didn't set FlagEnabled =>True", device.DeviceId, device.Sysid));
                result = PlayBySysId(device.Sysid);
            }
            catch (Exception ex)
            {
                _log.Error(string.Format("PlayByDeviceId({0}) Faile", deviceId), ex);
            }
            return result;
        }

        [MELBETRA.NVR.AOP.PostSharpExtension.LogException(LogLevel.Error)]
        private int GetStreamingPort(Dictionary<Int64, StreamInfo?> mInfos, int basePort)
        {
            // Collects the port values of entries holding a valid port into an array, ordered by
            // GetPort.
            int[] ports = mInfos.Where(HasValidPort).OrderBy(GetPort).Select(GetScaledPort).ToArray();
            int gap = 0;
            int port = -1;
            // First looks for a hole between neighbouring array values and returns the first free
            // port inside it. Example: ports 5000, 5001, 5004 give a gap of 3 between 5001 and
            // 5004, so 5002 and then 5003 are tested.
            for (int i = 0; i < ports.Length - 1; i++)
            {
                gap = ports[i + 1] - ports[i];
                if (gap > 1)
                {
                    for (int j = 1; j < gap; j++)
                    {
                        if (MelbeTra.NVR.AddIn.Util.Helper.CheckTcpPortAvailable(ports[i] + j))
                        {
                            port = ports[i] + j;
                            return port;
                        }
                    }
                }
            }
            if (ports.Length > 0)
            {
                // With no free hole, the scan starts at the larger of basePort and the last array
                // value; basePort 8000 and a last port of 8010 scan 8010 through 8521.
                if (basePort < ports[ports.Length - 1]) basePort = ports[ports.Length - 1];
            }
            if (port == -1)
            {
                // Tests up to 512 consecutive ports; if none is free, the caller gets an
                // ArgumentException.
                for (int i = 0; i < 512; i++)
                {
                    if (MelbeTra.NVR.AddIn.Util.Helper.CheckTcpPortAvailable(basePort + i))
                    {
                        port = basePort + i;
                        break;
                    }
                }
                if (port == -1) throw new ArgumentException("Don't have available TCP Port for Streaming");
            }
            return port;
        }

        [MELBETRA.NVR.AOP.PostSharpExtension.LogException(LogLevel.Debug)]
        private bool HttpCheck(Uri uri)
        {
            bool reachable = false;
            try
            {
                WebClient client = new WebClient();
                string url;
                // Only host and port go into the URL, so the root path is requested over plain
                // http; Uri.Port is -1 when the scheme has no default port and none was given, and
                // then the host alone is used.
                if (uri.Port < 0) url = string.Format("http://{0}", uri.Host, uri.PathAndQuery);
                else url = string.Format("http://{0}:{1}", uri.Host, uri.Port, uri.PathAndQuery);
                // Any completed download counts as reachable; every exception, WebException or
                // not, is written to debug output only and yields false.
                client.DownloadString(url);
                reachable = true;
            }
            catch (WebException ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.StackTrace);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.StackTrace);
            }
            return reachable;
        }

        [MELBETRA.NVR.AOP.PostSharpExtension.LogException(LogLevel.Debug)]
        public bool PingVideoDevice(long sysId, Uri uri)
        {
            bool exists = false;
            // Up to two HTTP attempts; a success breaks out before the 500 ms pause, so a
            // reachable device answers at once, while an unreachable one costs two tries plus 1 s
            // of sleep.
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    if (HttpCheck(uri))
                    {
                        exists = true;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    _log.Info(string.Format("PingVideoDevice() [{0}]{1} faile{2}\n{3}", sysId, uri.ToString(), ex.Message, ex.StackTrace));
                }
                Thread.Sleep(500);
            }
            _log.Info(string.Format("PingVideoDevice() [{0}]{1} video device existing =>{2}", sysId, uri.ToString(), exists));
            return exists;
        }

        [MELBETRA.NVR.AOP.PostSharpExtension.LogException(LogLevel.Debug)]
        public bool PingVideoDevice(Int64 sysId, String ip)
        {
            bool exists = false;
            int successCount = 0;
            Ping ping = new Ping();
            PingOptions options = new PingOptions();
            options.DontFragment = true;
            // The four-byte ASCII payload is sent with DontFragment set and a 120 ms timeout per
            // echo.
            string data = "PING";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            int timeout = 120;
            // Both echoes must succeed for the device to count as present, so one success out of
            // two leaves exists false. A thrown ping exception is logged and counts as a miss, and
            // the 500 ms pause follows every attempt, including the last.
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    PingReply reply = ping.Send(ip, timeout, buffer, options);
                    if (reply.Status == IPStatus.Success)
                    {
                        successCount++;
                        if (successCount == 2) exists = true;
                    }
                }
                catch (Exception ex)
                {
                    _log.Info(string.Format("PingVideoDevice() [{0}]{1} faile{2}\n{3}", sysId, ip, ex.Message, ex.StackTrace));
                }
                Thread.Sleep(500);
            }
            _log.Info(string.Format("PingVideoDevice() [{0}]{1} video device existing =>{2}", sysId, ip, exists));
            return exists;
        }
    }
}
