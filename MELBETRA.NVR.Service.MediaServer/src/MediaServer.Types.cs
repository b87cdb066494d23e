/*
 * Declares helper types nested in MediaServer: an add-in process paired with its two streaming
 * interfaces, per-stream tracking state, and job data keys.
 */
#define _USE_PER_PROCESS_POOL_ 
using System;
using System.AddIn.Hosting;
using System.Linq;
using System.ServiceModel;
using MELBETRA.NVR.AOP;
using DORSAZA.HostAddInViews;
using log4net;
using Quartz;
using Amib.Threading;

namespace MELBETRA.NVR.Service
{
    public partial class MediaServer : IMediaServer
    {
        protected struct AddInServer
        {
            public AddInProcess addinProc;
            public int addinPid;
            public IAddInStreamingServer Streaming;
            public IAddInStreamingServer ScaledStreaming;
        }

        /// <summary>
        /// As a struct it is copied on assignment, so edits to a copy from a collection do not
        /// change the stored entry.
        /// </summary>
        protected struct StreamInfo
        {
            public int AddInProceIdx;
            public long SysId;
            public int Port;
            public StreamingServerStates State;
            public string MRL;
            public string DeviceId;
            public DateTime StatedChangedTime;
        }

        protected enum JobData
        {
            ItemId, MediaServer
        }
    }
}
