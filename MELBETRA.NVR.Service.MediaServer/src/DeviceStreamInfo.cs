/*
 * Holds one device's stream record as a WCF data contract: ids, the MRL, two streaming URLs, a
 * streaming-server state, a scaled flag and the time of the last state change. Each property is a
 * plain get/set over its own backing field with no checks, so any value, null strings included,
 * passes through unchanged. The attributes alone decide what is serialized.
 */
using System;
using System.Runtime.Serialization;
using DORSAZA.HostAddInViews;

namespace MELBETRA.NVR.Service
{
    [DataContract]
    public class DeviceStreamInfo
    {
        long sysId;
        [DataMember]
        public long SysId
        {
            get { return sysId; }
            set { sysId = value; }
        }
        string deviceId;
        [DataMember]
        public string DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }
        string mrl;
        [DataMember]
        public string MRL
        {
            get { return mrl; }
            set { mrl = value;}
        }
        string uStreamingUrl;
        [DataMember]
        public string UStreamingUrl
        {
            get { return uStreamingUrl; }
            set { uStreamingUrl = value; }
        }
        string mStreamingUrl;
        [DataMember]
        public string MStreamingUrl
        {
            get { return mStreamingUrl; }
            set { mStreamingUrl = value; }
        }
        /// <summary>
        /// default(StreamingServerStates) is the enum member with value zero, so a fresh record
        /// reports that state until it is set.
        /// </summary>
        StreamingServerStates state = default(StreamingServerStates);
        [DataMember]
        public StreamingServerStates State
        {
            get { return state; }
            set { state = value; }
        }
        bool flagScaled = false;
        [DataMember]
        public bool Scaled {
            get { return flagScaled; }
            set { flagScaled = value; }
        }
        /// <summary>
        /// DateTime.MinValue stands until a state change time is assigned, and it serializes like
        /// any other date.
        /// </summary>
        DateTime stateChangedTime = DateTime.MinValue;
        [DataMember]
        public DateTime StateChangedTime {
            get { return stateChangedTime; }
            set { stateChangedTime = value; }
        }
    }
}
