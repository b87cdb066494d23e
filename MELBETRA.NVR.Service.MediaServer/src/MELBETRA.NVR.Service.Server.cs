/*
 * Runs two Quartz jobs for the media server that hosts streaming add-ins: a periodic refresh that
 * brings running streams in line with the enabled video devices in the database, and a per-device
 * retry that restarts one stream. Both jobs read the MediaServer instance from the JobDataMap and
 * drive it through StopBySysId, PlayBySysId and related calls, reading its shared mediaStreamInfo,
 * scaledMediaStreamInfo and stuckList. The refresh restarts streams whose MRL changed, stops
 * devices no longer enabled, hands failed or stalled streams to SetupRetryJob, and plays enabled
 * devices not yet running. Failures are caught per device and per job and logged, not rethrown.
 */
namespace MELBETRA.NVR.Service
{
    using DORSAZA.HostAddInViews;
    using System;
    using System.Collections.Generic;
    using System.Configuration.Install;
    using System.Data;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Objects;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.ServiceProcess;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.IO;
    using log4net;
    using log4net.Appender;
    using log4net.Core;
    using Quartz;
    using Quartz.Impl;
    using Amib.Threading.Internal;
    using Amib.Threading;
    using System.AddIn.Hosting;
    using System.AddIn.Pipeline;
    using System.AddIn;
    
    /// <summary>
    /// MediaReceiveDataServer AddIn Host Process
    /// </summary>
    public partial class MediaServer : IMediaServer
    {
        public partial class RefreshJob : IJob
        {
            internal sealed partial class RefreshJobClosure
            {
                /// <summary>
                /// Returns true when a full server restart has been queued and null otherwise. Each
                /// later step queries the database again, so it sees the effect of the steps before
                /// it.
                /// </summary>
                public object RunRefresh(object s)
                {
                    #region
                    avm600systemEntities entity = null;

                    //[get media servive]
                    JobDataMap map;

                    avmediaserver[] media_list;

                    //[copy MediaServer.mediaStreamInfo] , ScaledmediaStreamInfo
                    Dictionary<long, StreamInfo?>[] dic_mediaStreamInfo = null;

                    long[] sysIds;
                    #endregion

                    try
                    {
                        // The MediaServer instance is stored in the job's data map under the
                        // JobData.MediaServer name, so every refresh acts on that one server
                        // object.
                        map = context.JobDetail.JobDataMap;
                        var srv = (MediaServer)map.Get(JobData.MediaServer.ToString());
                        var o = srv;
                        // Stuck entries are only logged here; the check below decides what to do
                        // with them.
                        foreach (var kvp in srv.stuckList)
                        {
                            _log.Info(string.Format("RefreshJob() stuck vlc instance {0} , addin index = {1}", kvp.Key, kvp.Value));
                        }

                        // Any stuck instance makes the whole refresh give up on per-device work.
                        // It is replaced by one Shutdown followed by Startup of the server, and
                        // the queued restart is handed the server as its state.
                        if (srv.stuckList.Count > 0)
                        {
                            // The restart runs on stopThreadWorkItemGroup, not on this thread.
                            // Shutdown must finish before Startup, so both run in order inside one
                            // work item.
                            srv.stopThreadWorkItemGroup.QueueWorkItem(new WorkItemCallback((state) =>
                            {
                                _log.Info(string.Format("RefreshJob() Obtain stuck vlc instance , try to restart media server"));
                                MediaServer self = (MediaServer)state;
                                self.Shutdown();
                                self.Startup();

                                return true;
                            }), o);
                            // Returns before opening the database, so none of the reconciliation
                            // below runs in the same pass as a restart.
                            return true;
                        }

                        // One database context serves all three queries for enabled devices and is
                        // disposed when reconciliation ends.
                        using (entity = new avm600systemEntities(srv.DBConnStr))
                        {
                            #region Query Enabled Video Device From DB

                            //[get enabled data-record]
                            media_list = MediaServer.getEnabledVideoDevices(entity).ToArray();

                            #endregion


                            #region Find Changed Device Info (included enabled/disbaled)

                            // Iterates copies of the normal (index 0) and scaled (index 1) stream
                            // tables. If Stop or Play changes the live dictionaries during the
                            // loop, enumerating them directly would throw.
                            dic_mediaStreamInfo = new Dictionary<long, StreamInfo?>[]
                            {
                                new Dictionary<long,StreamInfo?>(srv.mediaStreamInfo)  ,
                                new Dictionary<long,StreamInfo?>(srv.scaledMediaStreamInfo)  
                            };


                            //[scale or normal stream]
                            for (var k = 0; k < dic_mediaStreamInfo.Length; k++)
                            {

                                //[mediaStreamInfo]
                                foreach (var kvp_mediaStreamInfo in dic_mediaStreamInfo[k])
                                {
                                    // Each entry has its own try block, so an error on one device
                                    // is logged and the loop moves on to the rest.
                                    try
                                    {
                                        // An entry with no StreamInfo has nothing to compare
                                        // against, so it is left alone here. The state scan
                                        // further down also skips it.
                                        if (kvp_mediaStreamInfo.Value.HasValue)
                                        {
                                            StreamInfo kvp_mediaStreamInfo_value = kvp_mediaStreamInfo.Value.Value;

                                            // Only devices that are still enabled are checked for
                                            // MRL changes. Devices that were removed or disabled
                                            // are stopped in the next region.
                                            if (media_list.Where(_ => _.Sysid == kvp_mediaStreamInfo.Key).Count() > 0)
                                            {

                                                //[find media] , get streaming MRL
                                                var media = media_list.Where(_ => _.Sysid == kvp_mediaStreamInfo.Key).First();
                                                // The expected MRL is rebuilt from the current
                                                // database row and then compared with the MRL the
                                                // stream is running with.
                                                string mediaMRL = null;

                                                //[gen streaming MRL]
                                                if (media.SourceMRL != null)
                                                {

                                                    // For the normal stream, a device with SourceMRL set
                                                    // uses that string as it is.
                                                    switch (k)
                                                    {
                                                        case 0:
                                                            mediaMRL = media.SourceMRL;

                                                            break;

                                                        default:
                                                            {

                                                                mediaMRL = String.Format("rtsp://{0}:{1}@{2}:{3}/{4}", media.SourceUserId
                                                                                                                              , media.SourceUserPw
                                                                                                                              , media.SourceIp
                                                                                                                              , (String.IsNullOrEmpty(Convert.ToString(media.SourcePort)) == true) ? 80 : media.SourcePort
                                                                                                                              , media.ScaledSourceCh);
                                                            }

                                                            break;
                                                    }

                                                }
                                                else
                                                {

                                                    // With no SourceMRL, both streams are built from the
                                                    // credential, host and channel columns.
                                                    switch (k)
                                                    {
                                                        case 0:
                                                            mediaMRL = String.Format("rtsp://{0}:{1}@{2}:{3}/{4}", media.SourceUserId
                                                                                                                         , media.SourceUserPw
                                                                                                                         , media.SourceIp
                                                                                                                         , (String.IsNullOrEmpty(Convert.ToString(media.SourcePort)) == true) ? 80 : media.SourcePort
                                                                                                                         , media.SourceCh);

                                                            break;

                                                        default:

                                                            // The scaled stream without SourceMRL leaves the
                                                            // port out of the URL entirely.
                                                            mediaMRL = String.Format("rtsp://{0}:{1}@{2}/{3}", media.SourceUserId
                                                                                                                         , media.SourceUserPw
                                                                                                                         , media.SourceIp
                                                                                                                         , media.ScaledSourceCh);
                                                            break;
                                                    }


                                                }




                                                //[mrl match or not]
                                                if (kvp_mediaStreamInfo_value.MRL.ToLower().Trim().Equals(mediaMRL.Trim().ToLower()) == false)
                                                {
                                                    // Matching ignores case and surrounding spaces. The
                                                    // regex replaces the user:password part after ://
                                                    // with *** so credentials are not written to the
                                                    // log.
                                                    _log.Info(String.Format("RefreshJob() Try to Stop {0} MRL not match (before={1} , after={2})", kvp_mediaStreamInfo.Key, Regex.Replace(kvp_mediaStreamInfo_value.MRL, "://[^@/]*@", "://***@"), Regex.Replace(mediaMRL, "://[^@/]*@", "://***@")));
                                                    // On a mismatch the stream is stopped and then
                                                    // played again by sysId, so it reopens with the new
                                                    // settings.
                                                    srv.StopBySysId(kvp_mediaStreamInfo.Key);
                                                    srv.PlayBySysId(kvp_mediaStreamInfo.Key);
                                                }

                                            }


                                        }
                                    }
                                    catch (Exception err)
                                    {
                                        // Logs only the device key; the exception carries the
                                        // detail.
                                        _log.Error(String.Format("Refresh Stream MRL {0} Failed", kvp_mediaStreamInfo.Key), err);
                                    }

                                }


                            }
                            #endregion


                            #region Stop Changed Device Info

                            //[re-query enabled device]
                            media_list = MediaServer.getEnabledVideoDevices(entity).ToArray();
                            // changeMediaList is used only for its count in the play log below.
                            var changeMediaList = MediaServer.getNewEnabledVideoDevices(entity).ToArray();


                            //[obtain sysid]
                            sysIds = new long[media_list.Length];
                            // Collects the sysIds of every currently enabled device, which the
                            // query below uses as a filter.
                            for (int k = 0; k < media_list.Length; k++)
                                sysIds[k] = media_list[k].Sysid;

                            //[trace]
                            _log.Info("RefreshJob() Enabled Device Count =>" + media_list.Length + ", Runtime Device Count=>" + srv.mediaStreamInfo.Count);

                            // The reassignment turns sysIds into the running stream keys that are
                            // absent from the enabled set. For example, if streams 1, 2 and 3 are
                            // running and only 1 and 3 are enabled, device 2 is stopped. Only the
                            // normal stream table is checked here.
                            sysIds = (from r in srv.mediaStreamInfo
                                      where !sysIds.Contains(r.Key)
                                      select r.Key).ToArray();
                            _log.InfoFormat("RefreshJob() Try to Stop Device Count =>{0} , Enabled  Device Count =>{1} , Media Service Device Count=> {2}", sysIds.Length, media_list.Length, srv.mediaStreamInfo.Count); 
                            // Each stop has its own try block, so one failure does not keep the
                            // remaining disabled devices running.
                            foreach (var sysId in sysIds)
                            {
                                try
                                {
                                    _log.Info("RefreshJob() Try to Stop  =>" + sysId);
                                    srv.StopBySysId(sysId);
                                }
                                catch (Exception err)
                                {
                                    _log.Error(String.Format("StopBySysId({0}) Failed", sysId), err);
                                }
                            }

                            // A fresh copy is taken after the stops above, so removed devices are
                            // not scanned and the live table can change during the loop.
                            dic_mediaStreamInfo = new Dictionary<long, StreamInfo?>[]
                            {
                                new Dictionary<long,StreamInfo?>(srv.mediaStreamInfo)  
                            };

                            foreach (var kvp_mediaStreamInfo in dic_mediaStreamInfo[0])
                            {
                                try
                                {
                                    _log.Info(String.Format("RuntimeStreaming State Scan {0} => StreamingInfo Exist={1}", kvp_mediaStreamInfo.Key, kvp_mediaStreamInfo.Value.HasValue));
                                    if (kvp_mediaStreamInfo.Value.HasValue)
                                    {
                                        //[get streaming info]
                                        StreamInfo kvp_mediaStreamInfo_value = kvp_mediaStreamInfo.Value.Value;
                                        //[state]
                                        _log.Info(String.Format("RuntimeStreaming State Scan {0}={1}", kvp_mediaStreamInfo.Key, kvp_mediaStreamInfo_value.State));

                                        //[if not playing]
                                        if ((kvp_mediaStreamInfo_value.State == StreamingServerStates.StateError ||
                                             kvp_mediaStreamInfo_value.State == StreamingServerStates.StateStopped ||
                                             kvp_mediaStreamInfo_value.State == StreamingServerStates.StateEnded ||
                                            kvp_mediaStreamInfo_value.State == StreamingServerStates.StateNothingSpecial) ||
                                            ((kvp_mediaStreamInfo_value.State == StreamingServerStates.StateOpening) && (DateTime.Now.Subtract(kvp_mediaStreamInfo_value.StatedChangedTime).TotalSeconds > 15))
                                            )
                                        {
                                            // Reached when the state is Error, Stopped, Ended or
                                            // NothingSpecial, or when it is Opening and more than
                                            // 15 seconds have passed since StatedChangedTime. For
                                            // example, Opening for 16 seconds qualifies, but
                                            // exactly 15 does not. The stream is stopped first,
                                            // then a retry job is scheduled for the device.
                                            srv.StopBySysId(kvp_mediaStreamInfo.Key);
                                            // The retry is keyed by the sysId as a string,
                                            // matching how ReTryJob reads ItemId back with
                                            // Convert.ToInt64.
                                            srv.SetupRetryJob(kvp_mediaStreamInfo.Key.ToString());
                                        }

                                    }
                                }
                                catch (Exception err)
                                {
                                    // A failure is logged per device, so the scan continues with
                                    // the next stream.
                                    _log.Error(String.Format("SetupRetryJob({0}) Failed", kvp_mediaStreamInfo.Key), err);
                                }

                            }

                            sysIds = (from r in srv.mediaStreamInfo
                                      where !sysIds.Contains(r.Key)
                                      select r.Key).ToArray();


                            //[query video]
                            media_list = MediaServer.getEnabledVideoDevices(entity).ToArray();

                            // Enabled devices with no entry in mediaStreamInfo have never been
                            // started or were removed above, so they are the ones to play.
                            sysIds = (from m in media_list
                                      where srv.mediaStreamInfo.Keys.ToArray().Contains(m.Sysid) == false
                                      select m.Sysid).ToArray();
                            // Logs the size of each set so the stop, play and new-device numbers
                            // of one pass can be compared.
                            _log.InfoFormat("RefreshJob() Try to Play Device Count =>{0} , New Device Count={1}, Enabled  Device Count =>{2} , Media Service Device Count=> {3}", sysIds.Length, changeMediaList.Length, media_list.Length, srv.mediaStreamInfo.Count);

                            //[get source info]
                            foreach (var sysId in sysIds)
                            {
                                try
                                {
                                    _log.Info("RefreshJob() Try to Play  =>" + sysId);
                                    // Each play has its own try block, so one device that fails to
                                    // start does not block the others.
                                    srv.PlayBySysId(sysId);
                                }
                                catch (Exception err)
                                {
                                    _log.Error(String.Format("PlayBySysId({0}) Failed", sysId), err);
                                }
                            }

                            #endregion
                        }
                    }
                    catch (Exception err)
                    {
                        // Any failure outside the per-device blocks, such as a database error,
                        // ends this pass. It is logged at Debug level only, and the method returns
                        // null.
                        _log.Debug("Execute Refresh Job Failed", err);
                    }
                    return null;
                }
            }
        }
      

       
        /// <summary>
        /// Scheduled per device to stop and replay one stream. Whether the normal or the scaled
        /// stream is meant is encoded in the trigger name.
        /// </summary>
        public class ReTryJob : IJob
        {
            /// <summary>
            /// Shared by every instance. It is created by the first constructor call and reused
            /// after that.
            /// </summary>
            private static ILog _log ;
            
            public ReTryJob()
            {
                if (_log == null)
                    _log = LogManager.GetLogger(typeof(ReTryJob));
            }
           
            #region Override IJob.Execute routine
            /// <summary>
            /// The method has no await, so it runs to completion synchronously. Every exception is
            /// caught inside it, so none reaches the scheduler.
            /// </summary>
            public virtual async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
            {
                try
                {
                    JobDataMap map = context.JobDetail.JobDataMap;

                 
                    // The server and the device id both come from the job data. ItemId holds the
                    // sysId as a decimal string, and a value that cannot be parsed throws into the
                    // outer catch.
                    var self = (MediaServer)map.Get(JobData.MediaServer.ToString());
                  
                    var sysId = System.Convert.ToInt64(map.GetString(JobData.ItemId.ToString()));


#region [check db-record exist or not]  
                    /// ########################## [check db-record exist or not]  ################################
           
                    using (avm600systemEntities db = new avm600systemEntities(self.DBConnStr))
                    {

                        // If the device row no longer exists in the database, its stream object is
                        // removed instead of being retried.
                        _log.Info(string.Format("Retry() Before get data from database sysId=>{0}", sysId));
                        //[get mediaserv by  system-id]
                        if (MediaServer.getVideoDeviceBySysId(db, sysId).Count() <= 0)
                        {
                            _log.Info(string.Format("Retry() After get data from database sysId=>{0}, db record not exist , try to remove stream object", sysId));
                            try
                            {
                                //[deque corresping claass]
                                self.RemoveBySysId(sysId);
                            }
                            catch (Exception err)
                            {
                                _log.ErrorFormat("RemoveBySysId fail", err);
                            }
                            // Returns after the removal, with or without an error, so a deleted
                            // device is never replayed.
                            return;
                        }
                    }
#endregion

#region  [find addIn hosting process] [calculate addIn host process count]

                      //[host process count]
                     var find_req_hostcount = -1;

                     //[streaming infomation]
                     Dictionary<long, StreamInfo?> runtimeStreamingInfo = null;

                     // A trigger name that contains "SC" selects the scaled stream table; any
                     // other name selects the normal one.
                     if (context.Trigger.Key.Name.IndexOf("SC") < 0)
                         runtimeStreamingInfo = self.mediaStreamInfo;
                     else
                         runtimeStreamingInfo = self.scaledMediaStreamInfo;

                     //COUNT
                     find_req_hostcount = (from x in runtimeStreamingInfo where (x.Key == sysId && x.Value.HasValue == true) select x.Value.Value.AddInProceIdx).Count();
                    
                     _log.InfoFormat("#1Finding AddInProcess Host Count ={0} for [{1}]", find_req_hostcount, sysId);
                     // Dictionary keys are unique, so the count is either 0 or 1. Zero means the
                     // device has no StreamInfo in the chosen table, and the retry ends without
                     // doing anything.
                     if (find_req_hostcount <= 0)
                     {
                         _log.InfoFormat("Completed Find AddInProcess  Host Count ={0} for [{1}]", find_req_hostcount, sysId);
                         return;
                     }

                     // The same variable is reused to hold the AddInProceIdx of the single
                     // matching entry, which is the index of the add-in host that serves this
                     // stream.
                     find_req_hostcount = (from x in runtimeStreamingInfo where (x.Key == sysId && x.Value.HasValue == true) select x.Value.Value.AddInProceIdx).First();
                    
                     // Logs the add-in host index with the trigger name, so it shows which table
                     // the index came from.
                     _log.InfoFormat("#2Finding AddInProcess Host Index ={0} for [{1}] , TriggerName={2}", find_req_hostcount, sysId, context.Trigger.Key.Name);

#endregion

                     //[get mediastreaminfo]
                     IAddInStreamingServer targetStreamingMgr = null;

                     //[get addin process]
                     if (context.Trigger.Key.Name.IndexOf("SC") < 0)
                         targetStreamingMgr = self.mediaList[find_req_hostcount].Value.Streaming;
                     else
                         targetStreamingMgr = self.mediaList[find_req_hostcount].Value.ScaledStreaming;


                     #region [stop process] , due to maybe streaing addin-host is already ok , so it maybe success

                     try
                     {
                         _log.InfoFormat("#3Finding AddInProcess Host Index ={0} for [{1}] , TriggerName={2}", find_req_hostcount, sysId, context.Trigger.Key.Name);
                      
                         // The stream is stopped before it is replayed. An error here is only
                         // logged, because the add-in host may already have recovered.
                         self.StopBySysId(sysId);
                     }
                     catch (Exception err)
                     {
                         _log.Debug(err.Message);
                         _log.Debug(err.StackTrace);
                     }

                     #endregion


                     //[current addIn Index = find_req_hostcount]
                     _log.InfoFormat("#6Get AddInProcess Location={0} for [{1}]", find_req_hostcount, sysId);
                     // A device in stuckList is not replayed here. RefreshJob handles stuck
                     // instances by restarting the whole server.
                     if (self.stuckList.ContainsKey(sysId) == false)
                     {
                         self.PlayBySysId(sysId);
                     }


                }
                catch (Exception err)
                {
                    // Errors from the lookups, including an add-in index outside mediaList, are
                    // logged at Debug level with their stack trace.
                    _log.Debug( err.Message);
                    _log.Debug(err.StackTrace);
                }

            }



          
            #endregion


        }


    }
}
