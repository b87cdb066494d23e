/*
 * Manages video source devices for the media server: it stores them as avmediaserver rows through
 * a context built from DBConnStr, and it reads their stream state from the in-memory
 * mediaStreamInfo and scaledMediaStreamInfo collections, both keyed by the row's Sysid. The
 * methods that change a device stop its stream with StopBySysId before touching the row. AddDevice
 * and UpdateDevice save the row first and then start playback with PlayBySysId. Methods that take
 * a deviceId resolve the row's Sysid and then delegate to, or key on, that Sysid. Every public
 * method catches its own exceptions and reports failure as -1, false or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;

using MELBETRA.NVR.AOP;
using MelbeTra.NVR.AddIn.Util;

using log4net;
using PostSharp.Extensibility;


namespace MELBETRA.NVR.Service
{
    public partial class MediaServer : IMediaServer
    {
        /// <summary>
        /// The channel event handlers only write a debug trace; none of them changes the subscriber
        /// list or the stream state.
        /// </summary>
        private void MediaServer_Opened(object sender, EventArgs e)
        {
            Debug.WriteLine("ReSubscribe @ Server Channel Opened");
        }

        private void MediaServer_Closed(object sender, EventArgs e)
        {
            Debug.WriteLine("ReSubscribe @ Server Channel Closed");
        }

        private void MediaServer_Faulted(object sender, EventArgs e)
        {
            Debug.WriteLine("ReSubscribe @ Server Channel Faulted");
        }

        private void MediaServer_Closing(object sender, EventArgs e)
        {
            Debug.WriteLine("ReSubscribe @ Server Channel Closing");
        }

        /// <summary>
        /// [Implement method from IMediaServer]
        /// </summary>
        public bool Unsubscribe()
        {
            try
            {
                // The calling client's callback channel is the key into subscribers, so this only
                // works from within a service operation of that client. Outside an operation
                // context, OperationContext.Current is null, and the resulting exception makes the
                // method return false.
                var callback = OperationContext.Current.GetCallbackChannel<IMediaServerEvents>();
                if (subscribers.ContainsKey(callback))
                    subscribers.Remove(callback);
                // An unknown callback still returns true, so false only signals an exception.
                return true;
            }
            catch 
            { return false; }
        }
   
        /// <summary>
        /// [Implement method from IMediaServer]
        /// </summary>
        /// <returns>
        /// SysId :=
        ///     Success Update Database SysId
        ///     Fail    -1
        /// </returns>
        public long AddDevice(string deviceId, string sourceIp, string channel, int port,
                                string mrl, string userId, string password,
                                bool flagEnabled, bool flagPlaynow)
        {
            long retVal = -1;

            try
            {
                // A new row starts with placeholder streaming values (port -1, URL null, unicast
                // port -1) and this host's IP. FlagEnabled is stored as a short, so true becomes 1
                // and false becomes 0.
                avmediaserver avm800db = new avmediaserver()
                {
                    DeviceId = deviceId,
                    SourceIp = sourceIp,
                    SourceCh = channel,
                    SourcePort = port,
                    SourceMRL = mrl,
                    SourceUserId = userId,
                    SourceUserPw = password,
                    StreamingIp = hostIP,
                    StreamingPort = -1,
                    StreamingURL = null,
                    FlagEnabled = Convert.ToInt16(flagEnabled),
                    UnicastPort = -1
                };

                using (avm600systemEntities ctx = new avm600systemEntities(DBConnStr))
                {
                    ctx.AddToavmediaserver(avm800db);
                    // Saving first means the row exists in the database before its Sysid is passed
                    // to PlayBySysId and returned.
                    ctx.SaveChanges(true);

                    if (flagPlaynow)
                        PlayBySysId(avm800db.Sysid);

                    // If PlayBySysId throws, the row stays saved but the method still returns -1.
                    retVal = avm800db.Sysid;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.StackTrace);
            }

            return retVal;
        }

        
        /// <summary>
        /// [Implement method from IMediaServer]
        /// </summary>
        public bool RemoveBySysId(long sysId)
        {
            bool retVal = false;

            try
            {
                // The stream is stopped before the row is disabled, so nothing keeps playing a
                // device that is marked off.
                StopBySysId(sysId);

                using (avm600systemEntities ctx = new avm600systemEntities(DBConnStr))
                {
                    // With no matching row, the database step is skipped, but the cached stream
                    // entries are still cleared and true is returned.
                    if (getVideoDeviceBySysId(ctx, sysId).Count() > 0)
                    {
                        var avm800 = getVideoDeviceBySysId(ctx, sysId).First();

                        if (avm800 != null)
                        {
                            // Removal is a soft delete: the row stays in the table with
                            // FlagEnabled set to 0.
                            avm800.FlagEnabled = 0;             // enable = false

                            ctx.SaveChanges(true);
                        }
                    }
                }

                // Both the full-size and the scaled stream entries for this Sysid are dropped.
                if (mediaStreamInfo.ContainsKey(sysId))
                    mediaStreamInfo.Remove(sysId);

                if (scaledMediaStreamInfo.ContainsKey(sysId))
                    scaledMediaStreamInfo.Remove(sysId);

                retVal = true;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.StackTrace);
            }

            return retVal;
        }


        /// <summary>
        /// [Implement method from IMediaServer]
        /// </summary>
        /// <param name="deviceId">DB Key</param>
        public bool RemoveByDeviceId(string deviceId)
        {
            bool retVal = false;
            long nSysId;
            try
            {
                using (avm600systemEntities ctx = new avm600systemEntities(DBConnStr))
                {

                    // First() throws when no row has this deviceId, and the catch turns that into
                    // false, so RemoveBySysId is never reached for an unknown device. The context
                    // closes before RemoveBySysId opens its own.
                    avmediaserver avmMap = getVideoDeviceByDeviceId(ctx, deviceId).First();

                    nSysId = avmMap.Sysid;
                }
                retVal = RemoveBySysId(nSysId);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// [Implement method from IMediaServer]
        /// </summary>
        /// <param name="deviceId">DB Key</param>
        public bool UpdateDevice(string deviceId, string sourceIp, string channel, int port,
                                string mrl, string userId, string password, 
                                long sysId, bool flagEnabled)
        {
            bool retVal = false;

            try
            {
                // The running stream is stopped before any edit, whatever the new enabled flag is.
                StopBySysId(sysId);

                using (avm600systemEntities ctx = new avm600systemEntities(DBConnStr))
                {
                    if (getVideoDeviceBySysId(ctx, sysId).Count() > 0)
                    {
                        var avm600 = getVideoDeviceBySysId(ctx, sysId).First();
 
                        if (avm600 != null)
                        {
                            // Every source field is overwritten and the streaming fields are reset
                            // to the same placeholders AddDevice uses.
                            avm600.DeviceId = deviceId;
                            avm600.SourceIp = sourceIp;
                            avm600.SourceCh = channel;
                            avm600.SourcePort = port;
                            avm600.SourceMRL = mrl;
                            avm600.SourceUserId = userId;
                            avm600.SourceUserPw = password;
                            avm600.StreamingIp = hostIP;
                            avm600.StreamingPort = -1;
                            avm600.StreamingURL = null;
                            avm600.FlagEnabled = Convert.ToInt16(flagEnabled);
                            avm600.UnicastPort = -1;
                        }
                        else throw new ArgumentException(string.Format("Can't Found SysId={0}", sysId));

                        ctx.SaveChanges(true);

                        // Playback restarts only for an enabled device; a disabled one stays
                        // stopped from the earlier StopBySysId call.
                        if (flagEnabled)
                            PlayBySysId(avm600.Sysid);

                        // When no row has this Sysid, the method returns false without logging,
                        // even though the stream has already been stopped.
                        retVal = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Unlike the other methods here, failures in this one go to the log4net logger
                // rather than to Debug output.
                _log.Error("UpdateDevice Faile", e);
            }

            return retVal;
        }

         /// <summary>
        /// [Implement method from IMediaServer]
        /// </summary>
        /// <param name="deviceId">DB Key</param>
        public DeviceStreamInfo GetStreamInfo(string deviceId, bool flagScaled)
        {
            DeviceStreamInfo retClass = null;

            try
            {
                using (avm600systemEntities ctx = new avm600systemEntities(DBConnStr))
                {
                    // An unknown deviceId makes First() throw, so the catch leaves retClass null.
                    avmediaserver avm800 = getVideoDeviceByDeviceId(ctx, deviceId).First();

                    if (avm800 == null) return null;

                    StreamInfo theMedia; 

                    // The entries are keyed by the row's Sysid. First() throws on no match, so a
                    // device with no entry falls to the catch and the method returns null; this
                    // collection holds full-size entries, scaledMediaStreamInfo the scaled ones.
                    if (!flagScaled)
                        theMedia = mediaStreamInfo
                                        .Where(p => p.Key == avm800.Sysid)
                                        .Select(p => p.Value).First().Value;
                    else
                        theMedia = scaledMediaStreamInfo
                                        .Where(p => p.Key == avm800.Sysid)
                                        .Select(p => p.Value).First().Value;

                    // The result mixes cached stream data (DeviceId, MRL, State) with the Sysid
                    // taken from the database row.
                    retClass = new DeviceStreamInfo()
                    {
                        DeviceId = theMedia.DeviceId,
                        MRL = theMedia.MRL,
                        SysId = avm800.Sysid,
                        State = theMedia.State
                    };
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.StackTrace);
            }

            return retClass;
        }

        /// <summary>
        /// [Implement method from IMediaServer]
        /// </summary>
        /// <param name="deviceId">DB Key</param>
        public DeviceStreamInfo GetStreamInfo(string deviceId)
        {
            // The single-argument overload always reads the full-size entry, never the scaled one.
            return GetStreamInfo(deviceId, false);
        }


        /// <summary>
        /// [Implement method from IMediaServer]
        /// </summary>
        /// <param name="deviceId">DB Key</param>
        public bool StopByDeviceId(string deviceId)
        {
            bool retVal = false;

            try
            {
                using (avm600systemEntities ctx = new avm600systemEntities(DBConnStr))
                {
                    // An unknown deviceId makes First() throw, and the catch returns false.
                    avmediaserver avm800 = getVideoDeviceByDeviceId(ctx, deviceId).First();

                    if (avm800 != null)
                    {
                        // Here true only reports that the row was found and StopBySysId was
                        // called.
                        StopBySysId(avm800.Sysid);
                        retVal = true;
                    }
                    else throw new ArgumentException(string.Format("Can't Stop DeviceId={0}, the media not existing", deviceId));
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.StackTrace);
            }

            return retVal;
        }
    }
}
