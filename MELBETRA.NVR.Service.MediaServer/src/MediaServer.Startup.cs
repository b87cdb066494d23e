/*
 * Brings up and tears down the HTTP streaming side of the media server. Startup calls Shutdown,
 * refreshes the temp folder, starts the thread pool and schedules a repeating Quartz refresh job.
 * It then starts enough out-of-process add-in hosts for the enabled devices, each running a
 * full-rate and a scaled streaming server, and hands each reachable device to one host in
 * round-robin order. Results go both into the mediaStreamInfo/scaledMediaStreamInfo dictionaries
 * and into the device's database record, and failures schedule a one-shot retry job for that
 * device. State-change events from the add-ins are queued onto stateChangeWorkItemGroup, and
 * Cleanup deletes the temp folder and clears streaming fields in the database.
 */
using System;
using System.Linq;
using Amib.Threading;
using log4net;
using DORSAZA.HostAddInViews;
using System.Threading;
using System.AddIn.Hosting;
using MelbeTra.NVR.AddIn.Util;
using System.Data.Entity.Core.Objects;
using System.ServiceModel;
using MELBETRA.NVR.Service;
using System.IO;
using System.Diagnostics;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Triggers;
using System.AddIn;
using System.Linq.Expressions;
namespace MELBETRA.NVR.Service
{
    public partial class MediaServer : IMediaServer
    {
        #region interface IMediaServer Members

        public bool Startup()
        {
            try
            {
                // Startup begins by calling Shutdown, so a repeated call goes through that
                // teardown before anything is rebuilt.
                Shutdown();

                UpdateTempFolder();


                ThreadPool.Start();

                // The add-in tokens are discovered only on the first call and reused by later
                // Startup calls.
                if (tokens == null)
                    tokens = MelbeTra.NVR.AddIn.Util.Helper.GetAddInTokens(typeof(IAddInStreamingServer));

                // With no streaming add-in found nothing can be hosted; the exception leaves
                // through the outer catch, which rethrows it to the caller.
                if (tokens.Count == 0)
                    throw new NullReferenceException(typeof(IAddInStreamingServer).ToString() + "not existing!!");

                using (var entity = new avm600systemEntities(DBConnStr))
                {
                    var media = getEnabledVideoDevices(entity).ToArray();

                    _log.Info(String.Format("Media Server Startup {0}  video streams", media.Length));

                    try
                    {
                        // The keys built here are fixed: trigger "RTRefresh" in group "RGRefresh",
                        // job "Refresh" in group "RJGRefresh", so every Startup finds the same
                        // trigger again.
                        String refreshJobName = "Refresh";
                        String refreshTriggerName = String.Format("{0}T{1}", "R", refreshJobName);
                        String refreshTriggerGroup = String.Format("{0}G{1}", "R", refreshJobName);
                        String refreshJobGroup = String.Format("{0}JG{1}", "R", refreshJobName);

                        // The Quartz call is asynchronous; .Result blocks until the lookup
                        // finishes.
                        ITrigger refreshTrigger =
                            scheduler.GetTrigger(new TriggerKey(refreshTriggerName, refreshTriggerGroup)).Result;

                        // An existing refresh trigger is paused so it cannot fire while it is
                        // being replaced below.
                        if (refreshTrigger != null)
                            scheduler.PauseTrigger(new TriggerKey(refreshTriggerName, refreshTriggerGroup));

                        JobDetailImpl refreshJob =
                          new JobDetailImpl(refreshJobName, refreshJobGroup, typeof(RefreshJob));
                        // The job data map carries this MediaServer instance under the
                        // JobData.MediaServer key for the job to use.
                        refreshJob.JobDataMap.Add(JobData.MediaServer.ToString(), this);

                        SimpleTriggerImpl refreshNowTrigger = null;
                        // First fire is 90 seconds from now (converted to UTC), then every 30
                        // seconds with no end time and no repeat limit.
                        refreshNowTrigger =
                          new SimpleTriggerImpl(
                                    refreshTriggerName,
                                    refreshTriggerGroup,
                                    refreshJobName,
                                    refreshJobGroup,
                                    DateTime.Now.AddSeconds(90).ToUniversalTime(),
                                    null,
                                    SimpleTriggerImpl.RepeatIndefinitely,
                                    TimeSpan.FromSeconds(30));

                        refreshNowTrigger.MisfireInstruction = MisfireInstruction.SimpleTrigger.FireNow;

                        // If the trigger already existed, only the trigger is replaced and
                        // resumed; the new refreshJob object is used only when nothing was
                        // scheduled yet.
                        if (refreshTrigger != null)
                        {
                            scheduler.RescheduleJob(new TriggerKey(refreshTriggerName, refreshTriggerGroup), refreshNowTrigger);
                            scheduler.ResumeTrigger(new TriggerKey(refreshTriggerName, refreshTriggerGroup));
                        }
                        else scheduler.ScheduleJob(refreshJob, refreshNowTrigger);

                        _log.Info("Media Server Setup Refresh Job");
                    }
                    catch (Exception ex)
                    {
                        // Any scheduling failure is logged and Startup carries on with the
                        // devices.
                        _log.Error("Media Server Setup Refresh Job Faile", ex);
                    }

                    // The number of add-in processes is the ceiling of devices / addInsCapacity,
                    // computed as floor plus one when there is a remainder. Example: 10 devices
                    // with capacity 4 give 2.5, floored to 2, bumped to 3; 8 devices give exactly
                    // 2.
                    double count = 0;
                    int countInt = 0;
                    if (media.Length > 0)
                        count = media.Length / Convert.ToDouble(addInsCapacity);
                    countInt = (int)Math.Floor(count);

                    // With no enabled devices Startup returns true after the refresh job is set up
                    // and before any add-in process is started.
                    if (media.Length <= 0)
                        return true;

                    if (Convert.ToDouble(countInt) < count)
                        countInt++;

                    // mediaList is keyed 0..countInt-1; indexes already present are skipped, so
                    // only missing hosts are created.
                    for (int i = 0; i < countInt; i++)
                    {
                        if (mediaList.ContainsKey(i))
                            continue;

                        AddInServer serv = new AddInServer();
                        serv.addinProc = new AddInProcess();
                        // KeepAlive keeps the external host process running even when no add-in is
                        // active in it.
                        serv.addinProc.KeepAlive = true;
                        serv.addinProc.Start();
                        serv.addinPid = serv.addinProc.ProcessId;

                        // Both the normal and the scaled streaming server are activated from the
                        // first token inside the same external process, so they share one process
                        // and one ProcessId.
                        serv.Streaming = tokens[0].Activate<IAddInStreamingServer>(
                                         serv.addinProc,
                                         AddInSecurityLevel.FullTrust);

                        // Exceptions from both servers go to one shared handler, while state
                        // changes are routed to separate handlers for full-rate and scaled
                        // streams.
                        serv.Streaming.Init(null, hostIP, flagVerboseLog, TempFolder);
                        serv.Streaming.StreamingServerException += new EventHandler<StreamingServerExceptionEventArgs>(Streaming_StreamingServerException);
                        serv.Streaming.StreamingStateChanged += new EventHandler<StreamingStateChangedEventArgs>(StreamingStateChanged);


                        serv.ScaledStreaming = tokens[0].Activate<IAddInStreamingServer>(
                                    serv.addinProc,
                                    AddInSecurityLevel.FullTrust);

                        serv.ScaledStreaming.Init(null, hostIP, flagVerboseLog, TempFolder);
                        serv.ScaledStreaming.StreamingServerException += new EventHandler<StreamingServerExceptionEventArgs>(Streaming_StreamingServerException);
                        serv.ScaledStreaming.StreamingStateChanged += new EventHandler<StreamingStateChangedEventArgs>(ScaledStreamingStateChanged);


                        mediaList.Add(i, serv);
                    }

                    // idx counts only devices that got past the lookup and the ping, because the
                    // continue statements skip the increment at the end of the loop. It drives
                    // both the host choice and the port numbers.
                    int idx = 0;
                    int idx1 = 0;

                    for (int i = 0; i < media.Length; i++)
                    {

                        var m = media[i];

                        // Each device is read again by Sysid in this context; a record that can no
                        // longer be found is skipped without using up an idx.
                        if (getVideoDeviceBySysId(entity, m.Sysid).Count() <= 0)
                            continue;

                        m = getVideoDeviceBySysId(entity, m.Sysid).First();

                        // An unreachable device gets a retry job and is marked StateConnectionLost
                        // through a second context, then skipped without a port or host assigned.
                        if (!PingVideoDevice(m.Sysid, new Uri(String.Format("http://{0}:{1}", m.SourceIp, m.SourcePort))))
                        {
                            SetupRetryJob(Convert.ToString(m.Sysid));

                            using (var entity1 = new avm600systemEntities(DBConnStr))
                            {
                                var m1 = getVideoDeviceBySysId(entity1, media[i].Sysid).First();
                                m1.StreamingState = (int)StreamingServerStates.StateConnectionLost;
                                entity1.SaveChanges();
                            }
                            continue;
                        }

                        _log.Info(String.Format("addInsCapacity={0}, media.Length={1}, count={2}, idx1={3}",
                                    addInsCapacity, media.Length, countInt, idx));

                        // Round-robin host choice. Example: with 3 hosts, idx 0..5 map to hosts
                        // 0,1,2,0,1,2.
                        idx1 = idx % countInt;
                        AddInServer? serv = mediaList[idx1];

                        // The stream info dictionaries outlive a single Startup call; an entry is
                        // created only when the Sysid has none yet.
                        if (!mediaStreamInfo.ContainsKey(m.Sysid))
                            mediaStreamInfo.Add(m.Sysid, new StreamInfo());


                        if (!scaledMediaStreamInfo.ContainsKey(m.Sysid))
                            scaledMediaStreamInfo.Add(m.Sysid, new StreamInfo());

                        // The entry just ensured above is read out, filled in below and then
                        // stored back under the same Sysid.
                        StreamInfo info = mediaStreamInfo
                            .Where(mi => mi.Key == m.Sysid)
                            .Select(mi => mi.Value)
                            .First().Value;

                        StreamInfo scaledInfo = scaledMediaStreamInfo
                        .Where(mi => mi.Key == m.Sysid)
                        .Select(mi => mi.Value)
                        .First().Value;

                        try
                        {
                            String mrl = null;

                            // An explicit SourceMRL wins; otherwise an RTSP URL is built from
                            // credentials, IP, port and channel, using 80 when SourcePort converts
                            // to an empty string.
                            if (m.SourceMRL != null)
                                mrl = m.SourceMRL;
                            else
                                mrl = String.Format("rtsp://{0}:{1}@{2}:{3}/{4}",
                                m.SourceUserId,
                                m.SourceUserPw,
                                m.SourceIp,
                                string.IsNullOrEmpty(Convert.ToString(m.SourcePort)) ? 80 : m.SourcePort,
                                m.SourceCh);

                            // Full-rate ports start at 61000. Example: the third streamed device
                            // (idx 2) gets 61002, and its scaled stream below gets 63002.
                            int port = 61000 + idx;

                            info.AddInProceIdx = idx1;
                            info.SysId = m.Sysid;
                            info.Port = port;
                            info.DeviceId = m.DeviceId;
                            info.MRL = mrl;
                            info.State = StreamingServerStates.StateNotStreaming;

                            mediaStreamInfo[m.Sysid] = info;

                            // The record is reset to "not streaming" and saved before the add-in
                            // is asked for a URL, so the database does not keep an old URL while
                            // the request is under way.
                            m.StreamingIp = hostIP;
                            m.StreamingPort = -1;
                            m.UnicastPort = -1;
                            m.StreamingURL = null;
                            m.StreamingState = (int)StreamingServerStates.StateNotStreaming;

                            entity.SaveChanges();

                            try
                            {
                                String url = serv.Value.Streaming.GetHttpStreamingUrl(Convert.ToString(m.Sysid), mrl, m.Scale, port, true);

                                // An empty URL counts as failure: the item is stopped and retried
                                // later, and the record keeps the reset values.
                                if (String.IsNullOrEmpty(url))
                                {
                                    StopBySysId(m.Sysid);
                                    SetupRetryJob(Convert.ToString(m.Sysid));
                                }
                                else
                                {
                                    // On success the record is read again and given the unicast
                                    // port and URL; these reach the database with the SaveChanges
                                    // at the end of the loop body.
                                    m = getVideoDeviceBySysId(entity, media[i].Sysid).First();
                                    m.StreamingIp = hostIP;
                                    m.StreamingPort = -1;
                                    m.UnicastPort = port;
                                    m.StreamingURL = url;
                                }

                            }
                            catch (Exception ex)
                            {
                                // A failing URL request is logged and retried, but the scaled
                                // stream below is still attempted.
                                _log.Error(String.Format("Startup GetHttpStreamingUrl [{0}]", m.DeviceId), ex);
                                SetupRetryJob(Convert.ToString(m.Sysid));
                            }

                            // Scaled streaming runs only when a scaled channel is set; its RTSP
                            // URL never uses SourceMRL or SourcePort.
                            if (m.ScaledSourceCh != null)
                            {
                                m.ScaledStreamingState = (int)StreamingServerStates.StateNotStreaming;
                                m.ScaledStreamingURL = null;
                                scaledInfo.State = StreamingServerStates.StateNotStreaming;
                                entity.SaveChanges();

                                mrl = String.Format("rtsp://{0}:{1}@{2}/{3}",
                                m.SourceUserId,
                                m.SourceUserPw,
                                m.SourceIp,
                                m.ScaledSourceCh);

                                port = 63000 + idx;

                                try
                                {
                                    String url = serv.Value.ScaledStreaming.GetHttpStreamingUrl(Convert.ToString(m.Sysid), mrl, m.Scale, port, true);

                                    // The retry uses no prefix, so it has the same trigger key as
                                    // the full-rate retry for this device and reschedules that one
                                    // if it exists.
                                    if (String.IsNullOrEmpty(url))
                                        SetupRetryJob(Convert.ToString(m.Sysid));
                                    else
                                    {
                                        m = getVideoDeviceBySysId(entity, media[i].Sysid).First();
                                        scaledInfo.AddInProceIdx = idx1;
                                        scaledInfo.Port = port;
                                        scaledInfo.DeviceId = m.DeviceId;
                                        scaledInfo.MRL = mrl;

                                        scaledMediaStreamInfo[m.Sysid] = scaledInfo;

                                        m.ScaledStreamingURL = url;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Any other failure leaves the record in the "not streaming" state;
                            // the SaveChanges after this catch persists it.
                            m.StreamingIp = hostIP;
                            m.StreamingPort = -1;
                            m.UnicastPort = -1;
                            m.StreamingURL = null;
                            m.StreamingState = (int)StreamingServerStates.StateNotStreaming;
                            m.ScaledStreamingState = (int)StreamingServerStates.StateNotStreaming;
                            m.ScaledStreamingURL = null;
                            _log.Error(String.Format("Startup [{0}]", m.DeviceId), e);

                            Debug.WriteLine(e.Message);
                            Debug.WriteLine(e.StackTrace);

                        }

                        // Reached only by devices that passed the lookup and ping, so only these
                        // advance idx to the next host and port.
                        entity.SaveChanges();
                        idx++;
                    }

                }

                return true;
            }
            catch
            {
                // Errors are rethrown unchanged to the caller.
                throw;
            }
        }


        /// <summary>
        /// Runs from the add-in's event; it only logs and queues the database update onto
        /// stateChangeWorkItemGroup with the event args captured by the closure.
        /// </summary>
        private void StreamingStateChanged(object sender, StreamingStateChangedEventArgs args)
        {
            _log.InfoFormat("#1Media Server Received {0} State=>{1}, mrl {2}, STP_WIG_IDLE_FLAG={3}",
                args.ChangedState.ItemId,
                args.ChangedState.State,
                args.ChangedState.Mrl,
                stateChangeWorkItemGroup.IsIdle
            );

            // Start is called before every queued item, so the group is started before each item
            // is added to it.
            stateChangeWorkItemGroup.Start();

            stateChangeWorkItemGroup.QueueWorkItem(_ =>
            {

                // Pool threads are reused, so the name is set only the first time a thread runs
                // one of these items.
                if (Thread.CurrentThread.Name == null)
                    Thread.CurrentThread.Name = "StateChangeWorkItemGroup";

                SetStreamingState(
                            args.ChangedState.ItemId,
                            args.ChangedState.State,
                            args.ChangedState.Mrl,
                            args.ChangedState.ErrorMessage,
                            false);

            }, args);


        }

        /// <summary>
        /// Schedules a one-shot ReTryJob for itemId. Keys come from prefix and itemId: with no
        /// prefix and itemId "12", trigger "T12" in group "G12", job "12" in group "JG12". If that
        /// trigger already exists it is replaced, so repeated calls for one item keep a single
        /// pending retry rather than piling them up.
        /// </summary>
        private void SetupRetryJob(String itemId, params String[] prefix)
        {
            if (prefix.Length == 0) prefix = new String[] { "" };
            // A null or empty first prefix becomes "", so the key formats never contain the word
            // null.
            if (String.IsNullOrEmpty(prefix[0])) prefix[0] = "";

            String streamingItemJobName = itemId;
            String streamingItemTriggerNamePrefix = String.Format("{0}T{1}", prefix[0], itemId);
            String streamingItemTriggerGroupPrefix = String.Format("{0}G{1}", prefix[0], itemId);
            String streamingItemJobGroup = String.Format("{0}JG{1}", prefix[0], itemId);

            ITrigger retryTrigger =
                scheduler.GetTrigger(new TriggerKey(streamingItemTriggerNamePrefix,
                                       streamingItemTriggerGroupPrefix)).Result;

            // The job object is built every time but only used when no trigger exists;
            // rescheduling keeps the job already stored with its original data.
            JobDetailImpl retryJob =
              new JobDetailImpl(streamingItemJobName, streamingItemJobGroup, typeof(ReTryJob));
            retryJob.JobDataMap.Add(JobData.ItemId.ToString(), itemId);
            retryJob.JobDataMap.Add(JobData.MediaServer.ToString(), this);

            SimpleTriggerImpl retryNowTrigger = null;
            // Fires once, reconnectInterval seconds from now, with repeat count 0 and no end time.
            retryNowTrigger =
              new SimpleTriggerImpl(
                        streamingItemTriggerNamePrefix,
                        streamingItemTriggerGroupPrefix,
                        streamingItemJobName,
                        streamingItemJobGroup,
                        DateTime.Now.AddSeconds(reconnectInterval).ToUniversalTime(),
                        null,
                        0,
                        TimeSpan.Zero);

            // A missed fire time runs the retry as soon as possible instead of dropping it.
            retryNowTrigger.MisfireInstruction = MisfireInstruction.SimpleTrigger.RescheduleNowWithExistingRepeatCount;

            // The logged time is recomputed from DateTime.Now, so it can differ slightly from the
            // trigger's actual start time.
            _log.InfoFormat("Media Server Setup Retry Schedule for SysId=>{0}T{1} at {2}",
                prefix[0],
                itemId,
                DateTime.Now.AddSeconds(reconnectInterval).ToString("yyyy-MM-dd HH:mm:ss"));

            Debug.WriteLine(String.Format("Media Server Setup Retry Schedule for SysId=>{0}T{1} at {2}",
                prefix[0],
                itemId,
                DateTime.Now.AddSeconds(reconnectInterval).ToString("yyyy-MM-dd HH:mm:ss")));

            if (retryTrigger != null)
                scheduler.RescheduleJob(new TriggerKey(streamingItemTriggerNamePrefix, streamingItemTriggerGroupPrefix), retryNowTrigger);
            else scheduler.ScheduleJob(retryJob, retryNowTrigger);
        }

        /// <summary>
        /// Same queueing as StreamingStateChanged but for the scaled server, calling
        /// SetScaledStreamingState; both handlers share one work item group and one log format.
        /// </summary>
        private void ScaledStreamingStateChanged(object sender, StreamingStateChangedEventArgs args)
        {
            _log.InfoFormat("#1Media Server Received {0} State=>{1}, mrl {2}, STP_WIG_IDLE_FLAG={3}",
                args.ChangedState.ItemId,
                args.ChangedState.State,
                args.ChangedState.Mrl,
                stateChangeWorkItemGroup.IsIdle
            );

            stateChangeWorkItemGroup.Start();

            stateChangeWorkItemGroup.QueueWorkItem(_ =>
            {

                if (Thread.CurrentThread.Name == null)
                    Thread.CurrentThread.Name = "StateChangeWorkItemGroup";

                SetScaledStreamingState(
                            args.ChangedState.ItemId,
                            args.ChangedState.State,
                            args.ChangedState.Mrl,
                            args.ChangedState.ErrorMessage,
                            false);

            }, args);

        }

        /// <summary>
        /// Add-in exceptions are only logged and written to debug output; no state change or retry
        /// is started here.
        /// </summary>
        private void Streaming_StreamingServerException(object sender, StreamingServerExceptionEventArgs e)
        {
            _log.ErrorFormat("Recorder Received {0}", e.ExceptionObject.Message);
            _log.ErrorFormat("Recorder Received {0}", e.ExceptionObject.StackTrace);

            Debug.WriteLine(string.Format("Recorder Received {0}", e.ExceptionObject.Message));
            Debug.WriteLine(string.Format("Recorder Received {0}", e.ExceptionObject.StackTrace));
        }

        /// <summary>
        /// Deletes the temp folder, then clears streaming fields on enabled device records; it
        /// returns true unless the database part throws.
        /// </summary>
        public bool Cleanup()
        {
            try
            {
                try
                {
                    _log.InfoFormat("Try to cleanup temp folder {0}", TempFolder);

                    // The folder is deleted recursively; any failure goes only to debug output and
                    // the database cleanup still runs.
                    if (Directory.Exists(TempFolder))
                        Directory.Delete(TempFolder, true);

                }
                catch (Exception e)
                {
                    Debug.WriteLine(string.Format("Cleanup() {0}", e.Message));
                    Debug.WriteLine(string.Format("Cleanup() {0}", e.StackTrace));
                }

                using (var entity = new avm600systemEntities(DBConnStr))
                {
                    // Only enabled records that still have a full-rate StreamingURL are selected;
                    // records with just a scaled URL are not touched.
                    var media =
                        (from m in entity.avmediaserver
                         where
                           m.FlagEnabled == 1 &&
                           m.StreamingURL != null

                         select m).ToArray();

                    foreach (var m in media)
                    {
                        try
                        {
                            m.StreamingIp = hostIP;
                            m.StreamingPort = -1;
                            m.UnicastPort = -1;
                            m.StreamingURL = null;
                            m.StreamingState = (int)StreamingServerStates.StateNotStreaming;
                            m.ScaledStreamingState = (int)StreamingServerStates.StateNotStreaming;
                            m.ScaledStreamingURL = null;
                            // Saving per record means one failed save is logged and the remaining
                            // records are still processed.
                            entity.SaveChanges();
                        }
                        catch (Exception e)
                        {
                            _log.Error("Cleanup DB record", e);
                            Debug.WriteLine(e.Message);
                            Debug.WriteLine(e.StackTrace);
                        }
                    }

                }

                return true;
            }
            catch
            {
                // Database errors outside the per-record catch reach the caller unchanged.
                throw;
            }

        }
        #endregion
    }
}
