/*
 * Handles a streaming state notification for one stream, identified by the numeric system id
 * parsed from the item id. The new state and its time are written into the matching in-memory
 * stream entry, and a DeviceStreamInfo is pushed to every subscriber whose channel is open;
 * subscribers with channels in any other state are dropped. The state is then saved to the
 * stream's database record. If no record exists, the stream is stopped; if the state is EndReached
 * or Error, a retry job is scheduled. Last, a Stopped state removes the in-memory entry.
 */
using MelbeTra.NVR.AddIn.Util;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Calendar;
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.EntityClient;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using DORSAZA.HostAddInViews;

namespace MELBETRA.NVR.Service
{
    public partial class MediaServer: IMediaServer
    {
        /// <summary>
        /// The caller passes StreamingStateChangedEventArgs typed as object; the method always
        /// returns null.
        /// </summary>
        private object OnStreamingStateChanged(object state)
        {
            // This cast sits outside every try block, so an argument of another type throws to the
            // caller before anything is logged.
            StreamingStateChangedEventArgs e = (StreamingStateChangedEventArgs)state;
            _log.InfoFormat("#2Media Server Received {0} State=>{1}, mrl {2}", e.ChangedState.ItemId, e.ChangedState.State, e.ChangedState.Mrl);
            Debug.WriteLine(string.Format("Media Server Received {0} State=>{1}, mrl {2}", e.ChangedState.ItemId, e.ChangedState.State, e.ChangedState.Mrl));
            long sysId;

            try
            {
                try
                {

                    // A non-numeric item id throws here and goes to the catch at #9, which skips
                    // both the callbacks and the database update; the finally block parses the id
                    // again.
                    sysId = Convert.ToInt64(e.ChangedState.ItemId);

                    //Invoking StreamChanged callback
                    if (mediaStreamInfo.Where(it => it.Value.Value.SysId == sysId).Select(x => x.Value).Count() > 0)
                    {
                        // The entry is found by its SysId value rather than by key, but it is
                        // written back through the indexer keyed by sysId, so both must agree.
                        StreamInfo streaminfo = mediaStreamInfo.Where(it => it.Value.Value.SysId == sysId).Select(x => x.Value).First().Value;
                        streaminfo.State = e.ChangedState.State;
                        // Local time is used, and the same value is copied into the subscriber
                        // payload below.
                        streaminfo.StatedChangedTime = DateTime.Now;
                        mediaStreamInfo[sysId] = streaminfo;

                        try
                        {
                            Debug.WriteLine(string.Format("Number of streaming state subscribers @State Change => {0}", subscribers.Count));
                            _log.InfoFormat("Number of streaming state subscribers @State Change => {0}", subscribers.Count);
                            // With no subscribers, no payload is built, but the database update
                            // below still runs.
                            if (subscribers.Count > 0)
                            {
                                DeviceStreamInfo info = new DeviceStreamInfo();
                                info.DeviceId = streaminfo.DeviceId;
                                info.MRL = streaminfo.MRL;
                                info.SysId = sysId;
                                info.State = e.ChangedState.State;
                                info.StateChangedTime = streaminfo.StatedChangedTime;
                                info.Scaled = false;
                                // Closed subscribers are collected here and removed after the
                                // loop, because removing them from subscribers while enumerating
                                // it would throw.
                                List<IMediaServerEvents> list = new List<IMediaServerEvents>();
                                foreach (KeyValuePair<IMediaServerEvents, IContextChannel> item in subscribers)
                                {
                                    IMediaServerEvents subscriber = item.Key;
                                    // Every subscriber whose channel is Opened gets the callback.
                                    // Subscribers whose channel is not Opened go on the removal list.
                                    if (((ICommunicationObject)subscriber).State == CommunicationState.Opened)
                                    {
                                        Debug.WriteLine("ReSubscribe @  Stream Change " + ((ICommunicationObject)subscriber).State + ", RemoteAddress=" + item.Value.RemoteAddress.Uri.Host);
                                        // If one callback throws, control jumps to the catch at
                                        // #3, so the remaining subscribers and the removal loop
                                        // are skipped.
                                        subscriber.StreamingStateChanged(info);
                                    }
                                    else
                                        list.Add(subscriber);

                                }

                                for (int i = 0; i < list.Count; i++)
                                {
                                    try
                                    {
                                        // Each removal is guarded on its own, so one failure does
                                        // not stop the others from being removed.
                                        subscribers.Remove(list[i]);
                                    }
                                    catch { }
                                }

                            }



                        }
                        catch (Exception ex)
                        {
                            _log.Error(string.Format("#3Media Server Received {0} State=>{1}, mrl {2}, FireCallBackEvent", e.ChangedState.ItemId, e.ChangedState.State, e.ChangedState.Mrl), ex);
                            Debug.WriteLine(ex.Message);
                            Debug.WriteLine(ex.StackTrace);
                        }
                    }
                    else
                        _log.InfoFormat("#4Media Server Received {0} State=>{1}, mrl {2}, Stream Runtime not exist Ignore FireCallBackEvent", e.ChangedState.ItemId, e.ChangedState.State, e.ChangedState.Mrl);

                    // A new context is created for each notification and disposed when this block
                    // ends.
                    using (avm600systemEntities avm600db = new avm600systemEntities(DBConnStr))
                    {
                        // A stream with no device record is treated as orphaned and stopped,
                        // unless the reported state is already Stopped, which avoids stopping it a
                        // second time.
                        if (getVideoDeviceBySysId(avm600db, sysId).Count() <= 0)
                        {
                            _log.InfoFormat("#5Media Server Received {0} State=>{1}, mrl {2}, sysId={3}, db record not exist", e.ChangedState.ItemId, e.ChangedState.State, e.ChangedState.Mrl, sysId);
                            if (e.ChangedState.State != StreamingServerStates.Stopped)
                                StopBySysId(sysId);

                        }
                        else
                        {
                            // The query runs a second time here; the null check below guards
                            // against the first match being null.
                            var device = getVideoDeviceBySysId(avm600db, sysId).First();
                            _log.InfoFormat("#6Media Server Received {0} State=>{1}, mrl {2}, sysId={3}, dbrecord={4}", e.ChangedState.ItemId, e.ChangedState.State, e.ChangedState.Mrl, sysId, device);
                            if (device != null)
                            {

                                _log.InfoFormat("#7Media Server Received {0} State=>{1}, mrl {2}, sysId={3}, dbState={4} before update", e.ChangedState.ItemId, e.ChangedState.State, e.ChangedState.Mrl, sysId, (StreamingServerStates)device.StreamingState);

                                // All four end-of-stream states clear the published endpoint: the
                                // IP is reset to this host, both ports are set to -1, and the URL
                                // is nulled, so no stale address stays in the record.
                                if (e.ChangedState.State == StreamingServerStates.Stopping || e.ChangedState.State == StreamingServerStates.Stopped || e.ChangedState.State == StreamingServerStates.EndReached || e.ChangedState.State == StreamingServerStates.Error)
                                {
                                    device.StreamingIp = hostIP;
                                    device.StreamingPort = -1;
                                    device.UnicastPort = -1;
                                    device.StreamingURL = null;
                                }


                                // The enum is stored as its integer value, and the log lines cast
                                // it back for display.
                                device.StreamingState = (int)e.ChangedState.State;
                                avm600db.SaveChanges(true);

                                // The record is read again after saving so that the stored state
                                // can be logged.
                                var device2 = getVideoDeviceBySysId(avm600db, sysId).First();
                                _log.InfoFormat("#8Media Server Received {0} State=>{1}, mrl {2}, sysId={3}, dbState={4} after update", e.ChangedState.ItemId, e.ChangedState.State, e.ChangedState.Mrl, sysId, (StreamingServerStates)device2.StreamingState);
                            }

                            // Only EndReached and Error trigger a retry; Stopping and Stopped do
                            // not. This check runs even when the device record was null.
                            if (e.ChangedState.State == StreamingServerStates.EndReached || e.ChangedState.State == StreamingServerStates.Error)
                            {
                                _log.InfoFormat("#8_1Media Server Received {0} State=>{1}, mrl {2}, sysId={3} , Before SetupRetryJob", e.ChangedState.ItemId, e.ChangedState.State, e.ChangedState.Mrl, sysId);
                                SetupRetryJob(e.ChangedState.ItemId);
                                _log.InfoFormat("#8_2Media Server Received {0} State=>{1}, mrl {2}, sysId={3} , After SetupRetryJob", e.ChangedState.ItemId, e.ChangedState.State, e.ChangedState.Mrl, sysId);
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("#9Media Server Received {0} State=>{1}, mrl {2}, UpdateDB", e.ChangedState.ItemId, e.ChangedState.State, e.ChangedState.Mrl), ex);
                    Debug.WriteLine(ex.Message);
                    Debug.WriteLine(ex.StackTrace);
                }
            }
            finally
            {
                try
                {
                    // The entry is removed only on Stopped, so Stopping, EndReached and Error keep
                    // their cached entry. This runs even when the earlier steps failed, and a bad
                    // id lands in the #10 log.
                    if (e.ChangedState.State == StreamingServerStates.Stopped)
                        mediaStreamInfo.Remove(Convert.ToInt64(e.ChangedState.ItemId));
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("#10Media Server Received {0} State=>{1}, mrl {2}, Remove Faile", e.ChangedState.ItemId, e.ChangedState.State, e.ChangedState.Mrl), ex);

                }
            }
            // Every path reaches this line unless the cast at the top threw.
            return null;
        }

    }

}
