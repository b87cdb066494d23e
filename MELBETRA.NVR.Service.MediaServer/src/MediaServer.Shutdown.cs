/*
 * Shuts down the media server: for each add-in entry it queues stops of the normal and scaled
 * streaming servers on a work item group, polls each stop for up to 20 half-second intervals, then
 * shuts down the add-in process. Afterwards it clears the shared media, stream-info and stuck
 * lists and returns Cleanup's result. The static helpers select a value, port or add-in process
 * index from stream-info entries, or stop a stream by id from an object-array state.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;

using DORSAZA.HostAddInViews;
using Quartz;
using Quartz.Impl;
using System.Configuration.Install;
using System.ServiceModel;
using Amib.Threading;
using System.Diagnostics;

using MelbeTra.NVR.AddIn.Util;
using MELBETRA.NVR.AOP;



namespace MELBETRA.NVR.Service
{
    public partial class MediaServer :IMediaServer
    {
        public bool Shutdown()
        {
            try
            {
                foreach (AddInServer? o in mediaList.Values)
                {
                    try
                    {
                        if (o.HasValue)
                        {
                            foreach (object state in new object[] { o.Value.Streaming, o.Value.ScaledStreaming })
                            {
                                // Each server is queued separately, so the second stop starts only
                                // after the first finished or its wait ran out.
                                IWorkItemResult result = this.stopThreadWorkItemGroup.QueueWorkItem(new WorkItemCallback(MediaServer.StopStreamingServer), state);
                                //Wait for 10s before giving up the stop.
                                for (int i = 0; i < 20; i++)
                                {
                                    Thread.Sleep(500);

                                    // Stops polling early on completion, cancellation or an
                                    // exception. After 20 polls the wait simply ends, and the
                                    // queued item is not cancelled.
                                    if (result.IsCanceled || result.IsCompleted || ( result.Exception != null ) )
                                    {
                                        break;
                                    }
                                }
                            }

                            // The add-in process is shut down only after both stream stops were
                            // attempted.
                            if (o.Value.addinProc != null) o.Value.addinProc.Shutdown();
                        }
                    }
                    catch (Exception ex) { Debug.WriteLine(ex.Message); Debug.WriteLine(ex.StackTrace); }
                }

                // The lists are cleared even if some add-ins failed to stop.
                mediaList.Clear();
                mediaStreamInfo.Clear();
                scaledMediaStreamInfo.Clear();
                stuckList.Clear();

                bool shutdown = Cleanup();
                return shutdown;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Always reports the database as available.
        /// </summary>
        public bool CheckDB()
        {
            return true;
        }



        private static StreamInfo? GetStreamInfo2(KeyValuePair<Int64, StreamInfo?> x)
        { 
            return x.Value; 
        }

        private static StreamInfo? GetScaledStreamInfo(KeyValuePair<Int64, StreamInfo?> x)
        { 
            return x.Value; 
        }

        private static Int32 GetAddInProcIdx(KeyValuePair<Int64, StreamInfo?> x)
        { 
            // Throws InvalidOperationException if the entry's StreamInfo is null.
            return x.Value.Value.AddInProceIdx; 
        }

        private static object StopStreamingWorkItem(object state)
        {
            // The state must be an object array holding the streaming server at index 0 and the
            // stream id at index 1.
            IAddInStreamingServer streaming = (IAddInStreamingServer)((object[])state)[0];
            string id = Convert.ToString( ((object[])state)[1] );
            streaming.StopById(id);
            return true;
        }

        private static Int32 GetAddInIndex(KeyValuePair<Int64, StreamInfo?> x)
        {
            return x.Value.Value.AddInProceIdx;
        }

        private static object StopScaledStreamingWorkItem(object state)
        {
            IAddInStreamingServer streaming = (IAddInStreamingServer)((object[])state)[0];
            string id = Convert.ToString( ((object[])state)[1] );
            streaming.StopById(id);
            return true;
        }

        private static bool HasValidPort(KeyValuePair<Int64, StreamInfo?> p)
        {
            // Ports of zero or below count as invalid. A null StreamInfo throws instead of
            // returning false.
            return p.Value.Value.Port > 0;
        }

        private static Int32 GetPort(KeyValuePair<Int64, StreamInfo?> p)
        {
            return p.Value.Value.Port;
        }

        private static Int32 GetScaledPort(KeyValuePair<Int64, StreamInfo?> p)
        {
            return p.Value.Value.Port;
        }

        private static Int32 GetScaledAddInIndex(KeyValuePair<Int64, StreamInfo?> p)
        {
            return p.Value.Value.AddInProceIdx;
        }
    }
}
