/*
 * Handles state changes of scaled streams, and sets up the static defaults and the Quartz refresh
 * job of MediaServer. OnStreamingStateChanged2 updates the cached scaled StreamInfo in
 * scaledMediaStreamInfo and pushes a DeviceStreamInfo marked Scaled to each open subscriber in the
 * shared subscribers dictionary. It then writes the new state to the matching avmediaserver
 * database row. Error and Teardown then schedule a retry job, and a Stopped event drops the cache
 * entry at the end, whatever happened before. RefreshJob runs under Quartz and hands its work to
 * the server's refresh work-item group.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceProcess;
using System.Collections.Generic;
using System.Threading;
using Quartz;
using Quartz.Impl;
using log4net;
using Amib.Threading;
using DORSAZA.HostAddInViews;

using MELBETRA.NVR.AOP;


namespace MELBETRA.NVR.Service
{
    public partial class MediaServer : IMediaServer
    {
        /// <summary>
        /// The object-in, object-out shape matches an Amib.Threading work-item callback; state must
        /// be a StreamingStateChangedEventArgs, or the cast throws before any try block is entered.
        /// </summary>
        private Object OnStreamingStateChanged2(object state)
        {
            // Log Server Status changed
            DORSAZA.HostAddInViews.StreamingStateChangedEventArgs args = (DORSAZA.HostAddInViews.StreamingStateChangedEventArgs)state;
            StreamInfo? dsi;

            _log.InfoFormat("#2Media Server Received {0} State=>{1}, mrl {2}", args.ChangedState.ItemId, args.ChangedState.State, args.ChangedState.Mrl);
            System.Diagnostics.Debug.WriteLine(string.Format("Media Server Received {0} State=>{1}, mrl {2}", args.ChangedState.ItemId, args.ChangedState.State, args.ChangedState.Mrl));
            try
            {
                try
                {

                    // If ItemId cannot be converted to a long, the outer catch logs the failure
                    // and the cache, database and retry steps are all skipped.
                    long sysId = Convert.ToInt64(args.ChangedState.ItemId);

                    if (scaledMediaStreamInfo.Where(x => x.Key == sysId && x.Value != null).Select(x => x.Value).Count() > 0)
                    {
                        //update dsi
                        dsi = scaledMediaStreamInfo.Where(x => x.Key == sysId && x.Value != null).Select(x => x.Value).First();
                        // StreamInfo is a nullable value type, so si is a copy; the new state only
                        // reaches the dictionary through the write-back on the next line.
                        StreamInfo si = dsi.Value;
                        si.State = args.ChangedState.State;
                        scaledMediaStreamInfo[sysId] = si;
                        try
                        {

                            System.Diagnostics.Debug.WriteLine(string.Format("Number of streaming state subscribers @Scaled State Change => {0}", subscribers.Count));
                            if (subscribers.Count > 0)
                            {
                                DeviceStreamInfo DSI = new DeviceStreamInfo();
                                DSI.DeviceId = si.DeviceId;
                                DSI.MRL = si.MRL;
                                DSI.SysId = sysId;
                                DSI.State = args.ChangedState.State;
                                // Takes the time already stored in the cached StreamInfo; this
                                // method does not refresh it.
                                DSI.StateChangedTime = si.StatedChangedTime;
                                DSI.Scaled = true;
                                // Dead subscribers are collected here and removed after the loop,
                                // because removing entries from a dictionary while enumerating it
                                // throws InvalidOperationException.
                                List<IMediaServerEvents> badList = new List<IMediaServerEvents>();
                                // Every open subscriber receives the event; subscribers whose
                                // channel is not open go on the removal list.
                                foreach (KeyValuePair<IMediaServerEvents, IContextChannel> ss in subscribers)
                                {
                                    IMediaServerEvents Endpoint = ss.Key;
                                    if (((ICommunicationObject)Endpoint).State == CommunicationState.Opened)
                                    {
                                        System.Diagnostics.Debug.WriteLine("ReSubscribe @ Scaled Stream Change " + ((ICommunicationObject)Endpoint).State + ", RemoteAddress=" + ss.Value.RemoteAddress.Uri.Host);
                                        // If one callback throws, control jumps to the catch
                                        // below, so later subscribers get no event and the removal
                                        // step is skipped for this change.
                                        Endpoint.StreamingStateChanged(DSI);
                                    }
                                    else
                                        badList.Add(Endpoint);
                                }
                                for (int xx = 0; xx < badList.Count; xx++)
                                {
                                    try
                                    {
                                        // A failed removal is ignored, so one bad entry cannot
                                        // stop the rest of the list from being removed.
                                        subscribers.Remove(badList[xx]);
                                    }
                                    catch { }
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            _log.Error(string.Format("#3Media Server Received {0} State=>{1}, mrl {2} FireEventCallback", args.ChangedState.ItemId, args.ChangedState.State, args.ChangedState.Mrl), e);
                            System.Diagnostics.Debug.WriteLine(e.Message);
                            System.Diagnostics.Debug.WriteLine(e.StackTrace);
                        }
                    }
                    else
                    {
                        _log.InfoFormat("#4Media Server Received {0} State=>{1}, mrl {2}, ScaledStream Runtime not exist Ignore FireCallBackEvent", args.ChangedState.ItemId, args.ChangedState.State, args.ChangedState.Mrl);
                    }
                    // The database step runs whether or not the stream was in the cache, so the
                    // row is updated even for streams this process does not track.
                    using (avm600systemEntities context = new avm600systemEntities(DBConnStr))
                    {
                        // If there is no row for this sysId, the else branch asks StopBySysId to
                        // stop the stream, unless the event itself already reports Stopped.
                        if (getVideoDeviceBySysId(context, sysId).Count() > 0)
                        {
                            avmediaserver avm = getVideoDeviceBySysId(context, sysId).First();
                            _log.InfoFormat("#6Media Server Received {0} State=>{1}, mrl {2}, sysId={3}, dbrecord={4}", args.ChangedState.ItemId, args.ChangedState.State, args.ChangedState.Mrl, sysId, avm);
                            if (avm != null)
                            {
                                _log.InfoFormat("#7Media Server Received {0} State=>{1}, mrl {2}, sysId={3}, dbState={4} before update", args.ChangedState.ItemId, args.ChangedState.State, args.ChangedState.Mrl, sysId, (StreamingServerStates)avm.StreamingState);

                                // These three states clear the stored scaled URL; any other state
                                // keeps the URL it already has.
                                if (args.ChangedState.State == StreamingServerStates.Teardown ||
                                    args.ChangedState.State == StreamingServerStates.Error ||
                                    args.ChangedState.State == StreamingServerStates.Stopped)
                                {
                                    avm.ScaledStreamingURL = null;
                                }
                                // The enum is stored as its integer value in the scaled state
                                // column, separate from the StreamingState column that the log
                                // lines read.
                                avm.ScaledStreamingState = (int)args.ChangedState.State;

                                // After saving, the row is fetched again so that the "after
                                // update" log line reflects what the context now holds.
                                context.SaveChanges(true);
                                avm = getVideoDeviceBySysId(context, sysId).First();
                                _log.InfoFormat("#8Media Server Received {0} State=>{1}, mrl {2}, sysId={3}, dbState={4} after update", args.ChangedState.ItemId, args.ChangedState.State, args.ChangedState.Mrl, sysId, (StreamingServerStates)avm.StreamingState);
                            }

                        }
                        else
                        {
                            _log.InfoFormat("#5Media Server Received {0} State=>{1}, mrl {2}, sysId={3}, db record not exist", args.ChangedState.ItemId, args.ChangedState.State, args.ChangedState.Mrl, sysId);
                            if (args.ChangedState.State != StreamingServerStates.Stopped)
                                StopBySysId(sysId);
                        }

                    }//end using db
                    //special case for streaming server error and teardown we need to do a retry between the retry duration
                    if (args.ChangedState.State == StreamingServerStates.Error ||
                        args.ChangedState.State == StreamingServerStates.Teardown)
                    {
                        // The retry is scheduled only after the database write, and only for Error
                        // and Teardown; Stopped is treated as final and is not retried.
                        _log.InfoFormat("#8_1Media Server Received {0} State=>{1}, mrl {2}, sysId={3} , Before SetupRetryJob", args.ChangedState.ItemId, args.ChangedState.State, args.ChangedState.Mrl, sysId);
                        SetupRetryJob(args.ChangedState.ItemId);
                        _log.InfoFormat("#8_2Media Server Received {0} State=>{1}, mrl {2}, sysId={3} , After SetupRetryJob", args.ChangedState.ItemId, args.ChangedState.State, args.ChangedState.Mrl, sysId);
                    }

                }
                catch (Exception e)
                {
                    _log.Error(string.Format("#9Media Server Received {0} State=>{1}, mrl {2} DBUpdate", args.ChangedState.ItemId, args.ChangedState.State, args.ChangedState.Mrl), e);
                    System.Diagnostics.Debug.WriteLine(e.Message);
                    System.Diagnostics.Debug.WriteLine(e.StackTrace);
                }

            }
            finally
            {
                try
                {
                    // This runs in the finally block, so a Stopped stream leaves the cache even if
                    // the work above failed; Error and Teardown keep their entry.
                    if (args.ChangedState.State == StreamingServerStates.Stopped)
                        scaledMediaStreamInfo.Remove(Convert.ToInt64(args.ChangedState.ItemId));

                }
                catch (Exception e)
                {
                    _log.Error(string.Format("#10Media Server Received {0} State=>{1}, mrl {2}, Remove Faile", args.ChangedState.ItemId, args.ChangedState.State, args.ChangedState.Mrl), e);
                }
            }
            // The result carries nothing; callers get null in every case.
            return null;
        }

        /// <summary>
        /// Passes null to StopById on the given add-in and returns true whether or not an add-in
        /// was supplied.
        /// </summary>
        private static object StopStreamingServer(object state)
        {
            IAddInStreamingServer AddIn = (IAddInStreamingServer)state;
            if (AddIn != null) AddIn.StopById(null);
            return true;
        }
        /// <summary>
        /// Runs once before first use of the type; it creates the shared subscriber dictionary,
        /// sets the default database host, name, user and password, gets the logger, and leaves
        /// ThreadPool and SchedulerFactory null.
        /// </summary>
        static MediaServer()
        {
            subscribers = new Dictionary<IMediaServerEvents, IContextChannel>();
            DBServer="127.0.0.1";
            DBName="avm600system";
            DBPW="YOUR_DB_PASSWORD";
            DBID="root";
            _log = LogManager.GetLogger(typeof(MediaServer));
            ThreadPool = null;
            SchedulerFactory = null;
        }

        public partial class RefreshJob : IJob
        {

            private static ILog _log;
            public RefreshJob()
            {
                // The static logger is created on the first construction and then shared by all
                // instances.
                if (_log == null) _log = LogManager.GetLogger(typeof(RefreshJob));
            }

            /// <summary>
            /// Nothing is awaited: the method queues the refresh and returns, so the Quartz thread
            /// is released while the work runs in the server's work-item group.
            /// </summary>
            public virtual async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
            {
                try
                {

                    // The owning MediaServer must have been put in the job's data map under the
                    // JobData.MediaServer name; if the lookup or the cast fails, the catch logs
                    // this at Debug level only.
                    MediaServer ms = (MediaServer)context.JobDetail.JobDataMap.Get(JobData.MediaServer.ToString());
                    ms.refreshJobWorkItemGroup.QueueWorkItem(delegate(object queueState)
                    {
                        _log.Info(string.Format("Refresh Job Start QueueItem"));
                        // The Quartz context is captured in a RefreshJobClosure and is also passed
                        // on as the work item's state.
                        return new RefreshJobClosure() { context = context }.RunRefresh(queueState);
                    }, context);
                }
                catch (Exception e)
                {
                    _log.Debug(string.Format("Execute Refresh Job Failed" ), e);
                }
            }
        }


    }
}
