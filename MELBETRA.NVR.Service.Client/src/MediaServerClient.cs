using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Transactions;
using System.ServiceModel.Channels;

namespace MELBETRA.NVR.Service.Client
{
    /// <summary>
    /// Client side of the media server's duplex contract (003's MELBETRA.NVR.Service.IMediaServer).
    /// </summary>
    [ServiceContract(ConfigurationName = "IMediaServer", CallbackContract = typeof(IMediaServerCallback), SessionMode = SessionMode.Required)]
    public interface IMediaServer
    {
        [OperationContract]
        DeviceStreamInfo GetStreamInfo(string deviceId, bool flagScaled);

        [OperationContract]
        bool StopBySysId(long sysId);

        [OperationContract]
        bool PlayBySysId(long sysId);

        [OperationContract]
        bool CheckDB();

        [OperationContract]
        bool Subscribe();
    }

    public interface IMediaServerCallback
    {
        [OperationContract(IsOneWay = true)]
        void StreamingStateChanged(DeviceStreamInfo streamInfo);
    }

    /// <summary>
    /// A stream as the media server reports it; the data contract of 003's DeviceStreamInfo.
    /// </summary>
    [DataContract(Name = "DeviceStreamInfo", Namespace = "http://schemas.datacontract.org/2004/07/MELBETRA.NVR.Service")]
    public class DeviceStreamInfo
    {
        [DataMember]
        public long SysId { get; set; }

        [DataMember]
        public string DeviceId { get; set; }

        [DataMember]
        public string MRL { get; set; }

        [DataMember]
        public StreamingStates State { get; set; }

        [DataMember]
        public bool Scaled { get; set; }

        [DataMember]
        public DateTime StateChangedTime { get; set; }
    }

    /// <summary>
    /// The states of 003's StreamingServerStates, which cross the wire by name (the same names and values).
    /// </summary>
    public enum StreamingStates
    {
        NothingSpecial = 0, Opening = 1, Buffering = 2, Playing = 3, Paused = 4, Stopped = 5, Forward = 6, Backward = 7, Ended = 8, Error = 9,
        StateNothingSpecial = NothingSpecial, StateOpening = Opening, StateStopped = Stopped, StateEnded = Ended, StateError = Error, StateConnectionLost = Ended,
        StateNotStreaming = NothingSpecial, EndReached = Ended, Idle = NothingSpecial, Starting = Opening, Streaming = 20, Stopping = 21, Teardown = Ended, Prepare = NothingSpecial,
        Record = Playing, NULL = Stopped, Terminated = Ended, Disconnected = Ended, ConnectionError = Error
    }

    public class MediaServerClient : DuplexClientBase<IMediaServer>, IMediaServer
    {
        public MediaServerClient(InstanceContext callbackInstance) : base(callbackInstance) { }

        public MediaServerClient(InstanceContext callbackInstance, Binding binding, EndpointAddress remoteAddress) : base(callbackInstance, binding, remoteAddress) { }

        public DeviceStreamInfo GetStreamInfo(string deviceId, bool flagScaled) { return Call(c => c.GetStreamInfo(deviceId, flagScaled)); }

        public bool StopBySysId(long sysId) { return Call(c => c.StopBySysId(sysId)); }

        public bool PlayBySysId(long sysId) { return Call(c => c.PlayBySysId(sysId)); }

        public bool CheckDB() { return Call(c => c.CheckDB()); }

        public bool Subscribe() { return Call(c => c.Subscribe()); }

        /// <summary>
        /// A call whose transport failure comes as a CommunicationException, as WCF reports it: Mono's net.tcp channel
        /// lets the socket's own exceptions through. Mono's duplex channel also leaves an ambient transaction on the
        /// calling thread, which the caller's next MySQL connection would enlist in: the caller's is put back.
        /// </summary>
        T Call<T>(Func<IMediaServer, T> call)
        {
            Transaction ambient = Transaction.Current;
            try { return call(Channel); }
            catch (SocketException e) { throw new EndpointNotFoundException(e.Message, e); }
            catch (IOException e) { throw new CommunicationException(e.Message, e); }
            finally { Transaction.Current = ambient; }
        }

        /// <summary>
        /// Ends the session at once: Mono's net.tcp duplex channel never sees the service's end of session, so a
        /// graceful close there blocks for its whole timeout.
        /// </summary>
        public new void Close() { Abort(); }
    }
}
