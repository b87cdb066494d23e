/*
 * Starts the main and scaled HTTP streams for one media record identified by sysId, and writes the
 * resulting URLs, ports and states back to its avmediaserver row. A missing row clears the
 * in-memory state for that sysId. An unreachable device is marked with state 8 and handed to a
 * retry job. Otherwise a live add-in process with spare room is reused, or a new one is started
 * that hosts two streaming add-ins. The method reads and updates three shared maps:
 * mediaStreamInfo and scaledMediaStreamInfo keyed by sysId, and mediaList keyed by process index.
 * Every exception is logged, and the flag value reached so far is returned.
 */
#define DEBUG

using System;
using System.AddIn.Hosting;
using System.ServiceProcess;
using System.ServiceModel;
using Quartz;
using Quartz.Impl;
using log4net;
using MelbeTra.NVR.AddIn.Util;
using DORSAZA.HostAddInViews;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Diagnostics.CodeAnalysis;
using MELBETRA.NVR.AOP.HandleException;

namespace MELBETRA.NVR.Service
{
    public partial class MediaServer : IMediaServer
    {
        [AccessErrorMayFail()]
        public bool PlayBySysId( long sysId)
        {
            // Result of the call. It becomes true once a main or scaled URL request returns
            // without throwing, even if the returned URL is empty.
            bool flag = false;
            try
            {
                // One context serves the whole method, so the several SaveChanges calls below all
                // persist through it and it is disposed at the end.
                using (var mDb = new avm600systemEntities(DBConnStr))
                {
                    _log.Info(string.Format("PlayBySysId() Before get data from database sysId=>{0}", sysId));
                    // When no row exists for this sysId, any in-memory stream state left for it is
                    // removed and false is returned. A failure inside RemoveBySysId is only
                    // logged.
                    if (mDb.avmediaserver.Count(q => q.Sysid == sysId) == 0)
                    {
                        _log.Info(string.Format("PlayBySysId() After get data from database sysId=>{0}, db record not exist", sysId));
                        try
                        {
                            RemoveBySysId(sysId);
                        }
                        catch (Exception e)
                        {
                            _log.ErrorFormat("RemoveBySysId fail", e);
                        }
                        return flag;
                    }
                    // First throws when no row matches, so the null check below is reached only
                    // with a row in hand.
                    var media = mDb.avmediaserver.First(q => q.Sysid == sysId);
                    _log.Info(string.Format("PlayBySysId() After get data from database sysId=>{0}", sysId));
                    string rtsp = null;
                    // -1 marks "no port chosen yet" and "no add-in process chosen yet". processIdx
                    // is tested against -1 before a new process is created.
                    int newPort = -1;
                    int processIdx = -1;


                    if (media == null) throw new ArgumentException(string.Format("PlayBySysId() Can't Found SysId={0}", sysId));

                    //檢查視訊狀態
                    if (media.FlagEnabled != 1) throw new ArgumentException(string.Format("PlayBySysId() SysId={0} didn't set FlagEnabled =>True", sysId));

                    _log.Info(string.Format("PlayBySysId() Check {0} stream existing {1}", sysId,
                            this.mediaStreamInfo.ContainsKey(sysId)));
                    //測試是否可以連上視訊designed for when system start to try connect video device
                    if (!PingVideoDevice(sysId, new Uri(string.Format("http://{0}:{1}", media.SourceIp, media.SourcePort))))
                    {
                        //如果無法連上視訊設備狀態設置為視訊無法連線不啟用該視訊功能 8
                        using (var lDb = new avm600systemEntities(DBConnStr))
                        {
                            var mMedia = lDb.avmediaserver.First(q => q.Sysid == sysId);
                            mMedia.StreamingState = 8;
                            lDb.SaveChanges();
                        }
                        //啟動排程檢查視訊設備狀態是否已恢復若恢復自動開啟視訊畫面
                        SetupRetryJob(Convert.ToString(sysId));
                        flag = false;
                    }
                    else
                    {
                        // Set when this sysId already has a stream entry but the process recorded
                        // for it no longer exists. That forces a new process to be chosen below.
                        bool isRecycle = false;
                        if (this.mediaStreamInfo.ContainsKey(sysId))
                        {
                            _log.Info(string.Format("PlayBySysId() {0}, AddInProcess[{1}]  {2}  {3} => Check AddInProcess Still Live#1 ", sysId, this.mediaStreamInfo[sysId].Value.AddInProceIdx, this.mediaList[(long)this.mediaStreamInfo[sysId].Value.AddInProceIdx].Value.addinPid, CheckProcessExist(this.mediaList[(long)this.mediaStreamInfo[sysId].Value.AddInProceIdx].Value.addinPid)));

                            // The entry's AddInProceIdx picks a mediaList entry, and its addinPid
                            // is checked against running processes.
                            if (!CheckProcessExist(this.mediaList[(long)this.mediaStreamInfo[sysId].Value.AddInProceIdx].Value.addinPid))
                            {
                                //當有設定但process消失時重新檢查一次
                                isRecycle = true;
                            }
                        }

                        // A process is assigned only for a new sysId or one whose process has
                        // died. A sysId whose process is alive keeps its current assignment and
                        // ports.
                        if (!mediaStreamInfo.ContainsKey(sysId) || isRecycle)
                        {
                            //檢查有沒有空位的process
                            //區分有幾個process有多少空間如果都滿了Create新的
                            var existingAvailableProcess = from pMapping in this.mediaStreamInfo
                                                           group pMapping by pMapping.Value.Value.AddInProceIdx into results
                                                           select new { idx = results.Key, count = results.Count() };
                            _log.Info(string.Format("PlayBySysId() {0} => Check existing available AddInProcess", sysId));
                            Dictionary<int, int> existStreamPlayCapacity = existingAvailableProcess.ToDictionary(b => b.idx, b => b.count);
                            foreach (var it in existStreamPlayCapacity)
                            {
                                //移出比允許的播出還少追加的processCapacity
                                if ((it.Value + 1) < addInsCapacity)
                                {
                                    processIdx = it.Key;
                                    break;
                                }

                            }
                            
                            //當找到的process被消失時重建
                            if (processIdx != -1)
                            {
                                //drop 找到的process被關掉的
                                _log.Info(string.Format("PlayBySysId() {0}, AddInProcess[{1}] {2} {3} => Check AddInProcess Still Live#2 ", sysId, processIdx, this.mediaList[processIdx].Value.addinPid, CheckProcessExist(this.mediaList[processIdx].Value.addinPid)));

                                // A candidate whose process has exited is dropped, so the next
                                // block starts a fresh process instead.
                                if (!CheckProcessExist(this.mediaList[processIdx].Value.addinPid))
                                    processIdx = -1;
                            }

                            if (processIdx == -1)
                            {
                                _log.Info(string.Format("PlayBySysId() {0} => Create new AddInProcess", sysId));
                                //create new process
                                processIdx = this.mediaList.Count;
                                var addInServer = new AddInServer();


                                addInServer.addinProc = new AddInProcess();
                                // KeepAlive is set before Start, and the process id is saved right
                                // after. CheckProcessExist later uses that id to detect a vanished
                                // process.
                                addInServer.addinProc.KeepAlive = true;
                                addInServer.addinProc.Start();
                                addInServer.addinPid = addInServer.addinProc.ProcessId;
                                try
                                {

                                // The add-in tokens are looked up once and cached in tokens for
                                // later calls. An empty result throws, which shuts the new process
                                // down in the catch below.
                                if (tokens == null) tokens = Helper.GetAddInTokens(typeof(IAddInStreamingServer));
                                //if tokens 0 then throw exception
                                if (tokens.Count == 0) throw new NullReferenceException(typeof(IAddInStreamingServer).ToString() + "not existing!!");
                                // The main-stream add-in is activated inside the new process,
                                // initialised with this host's IP, log flag and temp folder, and
                                // wired to the shared exception handler and the main state
                                // handler.
                                addInServer.Streaming = tokens[0].Activate<IAddInStreamingServer>(addInServer.addinProc, System.AddIn.Hosting.AddInSecurityLevel.FullTrust);
                                addInServer.Streaming.Init(null, hostIP, flagVerboseLog, TempFolder);
                                addInServer.Streaming.StreamingServerException += new EventHandler<StreamingServerExceptionEventArgs>(Streaming_StreamingServerException);
                                addInServer.Streaming.StreamingStateChanged += new EventHandler<StreamingStateChangedEventArgs>(StreamingStateChanged);

                                // A second instance from the same token, in the same process,
                                // serves the scaled stream. It reports state changes to
                                // ScaledStreamingStateChanged instead.
                                addInServer.ScaledStreaming = tokens[0].Activate<IAddInStreamingServer>(addInServer.addinProc, System.AddIn.Hosting.AddInSecurityLevel.FullTrust);
                                addInServer.ScaledStreaming.Init(null, hostIP, flagVerboseLog, TempFolder);
                                addInServer.ScaledStreaming.StreamingServerException += new EventHandler<StreamingServerExceptionEventArgs>(Streaming_StreamingServerException);
                                addInServer.ScaledStreaming.StreamingStateChanged += new EventHandler<StreamingStateChangedEventArgs>(ScaledStreamingStateChanged);
                                }
                                catch
                                {
                                    // On any failure the started process is shut down before
                                    // rethrowing, and nothing is added to mediaList. The outer
                                    // catch then returns false.
                                    addInServer.addinProc.Shutdown();
                                    throw;
                                }

                                // The process is registered only after both add-ins were activated
                                // and initialised.
                                this.mediaList.Add((long)processIdx, addInServer);
                            }




                            // Both maps get an entry for the sysId, so the scaled branch below can
                            // always read scaledMediaStreamInfo[sysId].
                            if (!mediaStreamInfo.ContainsKey(sysId)) this.mediaStreamInfo.Add(sysId, new StreamInfo());
                            if (!scaledMediaStreamInfo.ContainsKey(sysId)) this.scaledMediaStreamInfo.Add(sysId, new StreamInfo());

                            //設定Process index
                            StreamInfo x = mediaStreamInfo[sysId].Value;
                            // The entry is copied out through Value, edited, and stored back at
                            // the end of this block, so the map sees the new process index and
                            // port.
                            x.AddInProceIdx = (int)processIdx;
                            x.SysId = sysId;
                            //設定Port
                            if (x.Port <= 0)
                                x.Port = GetStreamingPort(this.mediaStreamInfo, 61000);
                            else if (!Helper.CheckTcpPortAvailable(x.Port))
                            {
                                x.Port = GetStreamingPort(this.mediaStreamInfo, 61000);
                            }
                            this.mediaStreamInfo[sysId] = x;

                            //設定Port
                            x = scaledMediaStreamInfo[sysId].Value;
                            // The scaled entry uses the same process index as the main entry. Its
                            // port is chosen from base 63000 by the same rule.
                            x.AddInProceIdx = (int)processIdx;
                            //設定Port
                            if (x.Port <= 0)
                                x.Port = GetStreamingPort(this.scaledMediaStreamInfo, 63000);
                            else if (!Helper.CheckTcpPortAvailable(x.Port))
                            {
                                x.Port = GetStreamingPort(this.scaledMediaStreamInfo, 63000);
                            }
                            this.scaledMediaStreamInfo[sysId] = x;

                        }


                        StreamInfo sInfo = mediaStreamInfo[sysId].Value;
                        // A main stream in any of these four states is left alone. Any other state
                        // falls through and the stream is (re)started.
                        if (sInfo.State == StreamingServerStates.Playing || sInfo.State == StreamingServerStates.Starting || sInfo.State == StreamingServerStates.Stopping || sInfo.State == StreamingServerStates.Paused)
                        {
                            _log.Info(string.Format("PlayBySysId() Nothing to do SysId={0} Streeam State=>{1}", media.Sysid, sInfo.State.ToString()));
                        }
                        else
                        {
                            _log.Info(string.Format("PlayBySysId()  SysId={0} Streeam State=>{1}", media.Sysid, sInfo.State.ToString()));
                            if (this.mediaList[(long)sInfo.AddInProceIdx] != null)
                            {
                                // The port is checked again just before playing, because it may
                                // have been taken since it was assigned.
                                if (sInfo.Port <= 0)
                                    sInfo.Port = GetStreamingPort(this.mediaStreamInfo, 61000);
                                else if (!Helper.CheckTcpPortAvailable(sInfo.Port))
                                {
                                    sInfo.Port = GetStreamingPort(this.mediaStreamInfo, 61000);
                                }
                                newPort = sInfo.Port;
                                _log.Info(string.Format("PlayBySysId() SysId={0} Streaming Unicast Port =>{1}, sInfo.Port={2}", media.Sysid, newPort, sInfo.Port));
                                if (this.mediaList[(long)sInfo.AddInProceIdx].Value.Streaming != null)
                                {
                                    try
                                    {
                                        // A stored SourceMRL is used as is. Otherwise an RTSP
                                        // address is built from user, password, IP, port and
                                        // channel, and 80 is used when the port converts to an
                                        // empty string.
                                        if (media.SourceMRL != null) rtsp = media.SourceMRL;
                                        else
                                            rtsp = String.Format("rtsp://{0}:{1}@{2}:{3}/{4}",
                                                media.SourceUserId,
                                                media.SourceUserPw,
                                                media.SourceIp,
                                                string.IsNullOrEmpty(Convert.ToString(media.SourcePort)) ? 80 : media.SourcePort,
                                                media.SourceCh);
                                        // The row is re-read and its StreamingState reset to 0 and
                                        // saved before the add-in is asked for a URL.
                                        media = mDb.avmediaserver.First(q => q.Sysid == sysId);
                                        media.StreamingState =0;
                                        mDb.SaveChanges();

                                        // The in-memory entry is reset to Idle with an empty MRL
                                        // and stored, before the URL request is made.
                                        sInfo.State = StreamingServerStates.Idle;
                                        sInfo.MRL = "";
                                        sInfo.DeviceId = media.DeviceId;
                                        mediaStreamInfo[media.Sysid] = sInfo;

                                        string url = this.mediaList[(long)sInfo.AddInProceIdx].Value.Streaming.GetHttpStreamingUrl(
                                            Convert.ToString(media.Sysid),
                                            rtsp,
                                            1.0f,
                                            newPort ,
                                            true);
                                        // The password text is replaced in every place it appears
                                        // in the address, so only the masked form reaches the log.
                                        string logRtsp = string.IsNullOrEmpty(media.SourceUserPw) ? rtsp : rtsp.Replace(media.SourceUserPw, "****");
                                        _log.Info(string.Format("PlayBySysId() {0} => Play Streaming {1}, {2}", sysId, logRtsp, url));
                                        // An empty URL counts as a failed start: the sysId is
                                        // stopped, a retry job is scheduled, and the row's URL and
                                        // unicast port are cleared. SaveChanges below persists
                                        // these changes.
                                        if (string.IsNullOrEmpty(url))
                                        {
                                            StopBySysId(sysId);
                                            SetupRetryJob(sysId.ToString());
                                            media = mDb.avmediaserver.First(q => q.Sysid == sysId);
                                            media.StreamingIp = hostIP;
                                            media.StreamingPort = -1;
                                            media.UnicastPort = -1;
                                            media.StreamingURL = null;
                                            media.StreamingState = 0;
                                        }
                                        else
                                        {
                                            // The entry is read from the map again rather than
                                            // reused, then only its MRL is set and it is stored
                                            // back.
                                            sInfo = mediaStreamInfo[media.Sysid].Value;
                                            sInfo.MRL = rtsp;
                                            media = mDb.avmediaserver.First(q => q.Sysid == sysId);
                                            media.StreamingIp = hostIP;
                                            media.StreamingPort = -1;
                                            // On success the HTTP port goes into UnicastPort,
                                            // StreamingPort stays -1, and StreamingIp is this
                                            // host's IP.
                                            media.UnicastPort = newPort;
                                            media.StreamingURL = url;
                                            mediaStreamInfo[media.Sysid] = sInfo;

                                        }
                                        flag = true;
                                    }
                                    catch (Exception e)
                                    {
                                        // Any error during the main start clears the row's
                                        // streaming fields on whichever media object is current.
                                        // flag stays as it was.
                                        _log.Error("PlayBySysId() Faile", e);
                                        media.StreamingIp = hostIP;
                                        media.StreamingPort = -1;
                                        media.UnicastPort = -1;
                                        media.StreamingState = 0;
                                        media.StreamingURL = null;
                                    }

                                    // One save covers whichever of the success, empty-URL or error
                                    // branches ran.
                                    mDb.SaveChanges();
                                    _log.Info(string.Format("PlayBySysId() {0} => Play Streaming & updated database ", sysId));

                                }
                            }

                            // The scaled stream is checked independently of the main stream's
                            // state, using its own map entry and its own recorded process index.
                            sInfo = scaledMediaStreamInfo[sysId].Value;
                            if (sInfo.State == StreamingServerStates.Playing || sInfo.State == StreamingServerStates.Starting || sInfo.State == StreamingServerStates.Stopping || sInfo.State == StreamingServerStates.Paused)
                            {
                                _log.Info(string.Format("PlayBySysId() Nothing to do SysId={0} ScaleStreeam State=>{1}", media.Sysid, sInfo.State.ToString()));
                            }
                            else
                            {
                                _log.Info(string.Format("PlayBySysId()  SysId={0} Scaled Streeam State=>{1}", media.Sysid, sInfo.State.ToString()));
                                if (this.mediaList[(long)sInfo.AddInProceIdx].Value.ScaledStreaming != null)
                                {
                                    // Without a ScaledSourceCh no scaled stream is started. The
                                    // save below still runs.
                                    if (media.ScaledSourceCh != null)
                                    {
                                        try
                                        {

                                            if (sInfo.Port <= 0)
                                                sInfo.Port = GetStreamingPort(this.scaledMediaStreamInfo, 63000);
                                            else if (!Helper.CheckTcpPortAvailable(sInfo.Port))
                                            {
                                                sInfo.Port = GetStreamingPort(this.scaledMediaStreamInfo, 63000);
                                            }
                                            newPort = sInfo.Port;
                                            System.Diagnostics.Debug.WriteLine(string.Format("PlayBySysId() SysId={0} Scaled Streaming Unicast Port =>{1}, sInfo.Port={2}", media.Sysid, newPort, sInfo.Port));
                                            _log.Info(string.Format("PlayBySysId() SysId={0} Scaled Streaming Unicast Port =>{1}, sInfo.Port={2}", media.Sysid, newPort, sInfo.Port));


                                            // The scaled address is always built from its parts,
                                            // without a port, and SourceMRL is not used for it.
                                            rtsp = String.Format("rtsp://{0}:{1}@{2}/{3}",
                                                media.SourceUserId,
                                                media.SourceUserPw,
                                                media.SourceIp,
                                                media.ScaledSourceCh);

                                            // As with the main stream, the scaled state is reset
                                            // to 0, the entry is set to Idle and stored, and the
                                            // change is saved before the URL request.
                                            media = mDb.avmediaserver.First(q => q.Sysid == sysId);
                                            media.ScaledStreamingState = 0;

                                            sInfo.State = StreamingServerStates.Idle;
                                            sInfo.MRL = "";
                                            sInfo.DeviceId = media.DeviceId;
                                            scaledMediaStreamInfo[media.Sysid] = sInfo;
                                            mDb.SaveChanges();
                                            //強制轉成http + ipaddr + port + mrl
                                            string url = this.mediaList[(long)sInfo.AddInProceIdx].Value.ScaledStreaming.GetHttpStreamingUrl(
                                            Convert.ToString(media.Sysid),
                                            rtsp,
                                            1.0f,
                                            newPort,
                                            true);
                                            string logRtsp = string.IsNullOrEmpty(media.SourceUserPw) ? rtsp : rtsp.Replace(media.SourceUserPw, "****");
                                            _log.Info(string.Format("PlayBySysId() {0} => Play ScaledStreaming {1}, {2}", sysId, logRtsp, url));
                                            if (string.IsNullOrEmpty(url))
                                            {
                                                // An empty scaled URL stops the whole sysId,
                                                // including a main stream that may have just
                                                // started, and schedules a retry.
                                                StopBySysId(sysId);
                                                SetupRetryJob(sysId.ToString());
                                                media = mDb.avmediaserver.First(q => q.Sysid == sysId);
                                                media.ScaledStreamingState = 0;
                                                media.ScaledStreamingURL = null;
                                            }
                                            else
                                            {
                                                sInfo = scaledMediaStreamInfo[media.Sysid].Value;
                                                sInfo.MRL = rtsp;
                                                media = mDb.avmediaserver.First(q => q.Sysid == sysId);

                                                // The scaled URL is written only to
                                                // ScaledStreamingURL. No port field is updated for
                                                // the scaled stream.
                                                sInfo.MRL = rtsp;
                                                media.ScaledStreamingURL = url;
                                                scaledMediaStreamInfo[media.Sysid] = sInfo;

                                            }

                                            // flag is also set here, so a scaled start can report
                                            // true even when the main stream was skipped.
                                            flag = true;
                                        }
                                        catch (Exception e)
                                        {
                                            _log.Error("PlayBySysId()", e);
                                            media.ScaledStreamingState = 0;
                                            media.ScaledStreamingURL = null;
                                        }

                                    }
                                    // This save runs whether or not a scaled source channel
                                    // exists, and persists the scaled fields set above.
                                    mDb.SaveChanges();
                                    _log.Info(string.Format("PlayBySysId() {0} => Play ScaledStreaming & updated database ", sysId));


                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from any step end up here. If one occurs after flag became true, for
                // example in a later SaveChanges, the method still returns true.
                _log.Error("PlayBySysId() Faile", e);
            }
            return flag;
        }

    }
}
