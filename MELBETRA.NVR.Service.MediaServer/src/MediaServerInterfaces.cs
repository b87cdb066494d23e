/*
 * Defines the WCF contract for a per-session media service that adds, updates, removes, plays and
 * stops device streams by device id or Sysid. Clients call Subscribe to receive
 * StreamingStateChanged callbacks through IMediaServerEvents.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using PostSharp.Aspects;

namespace MELBETRA.NVR.Service
{
    /// <summary>
    /// A callback contract needs a session-capable duplex binding, which SessionMode.Required
    /// enforces.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IMediaServerEvents), SessionMode = SessionMode.Required)]
    public interface IMediaServer
    {
        [OperationContract]
        long AddDevice(string deviceId, string sourceIp, string channel,
            int port, string mrl, string userId, string password, bool flagEnabled, bool flagPlaynow);

        [OperationContract]
        bool RemoveBySysId(long sysId);

        /// <summary>
        /// Without OperationContract this method is not a service operation, so WCF clients cannot
        /// call it remotely.
        /// </summary>
        bool RemoveByDeviceId(string deviceId);

        [OperationContract]
        bool UpdateDevice(string deviceId, string sourceIp, string channel,
            int port, string mrl, string userId, string password, long sysId, bool flagEnabled);

        [OperationContract]
        DeviceStreamInfo GetStreamInfo(string deviceId, bool flagScaled);

        [OperationContract]
        bool StopByDeviceId(string deviceId);

        [OperationContract]
        bool StopBySysId(long sysId);

        [OperationContract]
        bool PlayByDeviceId(string deviceId);

        [OperationContract]
        bool PlayBySysId(long sysId);

        [OperationContract]
        bool Startup();

        [OperationContract]
        bool Shutdown();

        [OperationContract]
        bool CheckDB();

        [OperationContract]
        bool Subscribe();

        [OperationContract]
        bool Unsubscribe();
    }
  

    /// <summary>
    /// Each member needs EnumMember to be serialized; the explicit numbers fix the wire values.
    /// </summary>
    [DataContract]
    public enum StreamingStates
    {
        [EnumMember]
        NothingSpecial = 0,
        [EnumMember]
        Opening = 1,
        [EnumMember]
        Buffering = 2,
        [EnumMember]
        Playing = 3,
        [EnumMember]
        Paused = 4,
        [EnumMember]
        Stopped = 5,
        [EnumMember]
        Forward = 6,
        [EnumMember]
        Backward = 7,
        [EnumMember]
        Ended = 8,
        [EnumMember]
        Error = 9
    }
    [ServiceContract]
    public interface IMediaServerEvents
    {
        /// <summary>
        /// One-way: the service does not wait for the client, and no reply or fault comes back.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void StreamingStateChanged(DeviceStreamInfo streamInfo);
    }
}
