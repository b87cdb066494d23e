using System.Collections.Generic;
using Amib.Threading;
using DORSAZA.HostAddInViews;
using Quartz;

namespace MELBETRA.NVR.Service
{
    public partial class MediaServer : IMediaServer
    {
        /// <summary>
        /// The process-wide pool and scheduler factory (stp, sf) under the names the start-up code uses.
        /// </summary>
        private static SmartThreadPool ThreadPool { get { return stp; } set { stp = value; } }
        private static ISchedulerFactory SchedulerFactory { get { return sf; } set { sf = value; } }

        /// <summary>
        /// A main stream's state as an add-in reported it, handled as that state-change event.
        /// </summary>
        private void SetStreamingState(string itemId, StreamingServerStates state, string mrl, string errorMessage, bool refreshed)
        {
            OnStreamingStateChanged(new StreamingStateChangedEventArgs(itemId, new StreamingState(state, 0, mrl)));
        }

        private void SetScaledStreamingState(string itemId, StreamingServerStates state, string mrl, string errorMessage, bool refreshed)
        {
            OnStreamingStateChanged2(new StreamingStateChangedEventArgs(itemId, new StreamingState(state, 0, mrl)));
        }

        /// <summary>
        /// Picks the runtime entry of one stream, if it holds stream info.
        /// </summary>
        private class ActiveStreamFilter
        {
            public long sysId;

            public bool MatchesActiveEntry(KeyValuePair<long, StreamInfo?> p) { return p.Key == sysId && p.Value.HasValue; }

            public bool MatchesActiveEntryForPlay(KeyValuePair<long, StreamInfo?> p) { return p.Key == sysId && p.Value.HasValue; }
        }

        public partial class RefreshJob
        {
            internal sealed partial class RefreshJobClosure
            {
                /// <summary>
                /// The run of the refresh job that queued this refresh.
                /// </summary>
                public IJobExecutionContext context;
            }
        }
    }
}
