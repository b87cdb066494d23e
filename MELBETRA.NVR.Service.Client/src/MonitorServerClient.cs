/*
 * Gives the console a typed WCF proxy for the monitor server. Each MonitorServerClient method
 * forwards straight to the channel that ClientBase opens for the IMonitorServer contract, so every
 * call is a remote round trip and any communication fault surfaces at the caller.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace MELBETRA.NVR.Service.Client
{
    /// <summary>
    /// Client side of the monitor server's contract (004's MELBETRA.NVR.Service.IMonitorServer).
    /// </summary>
    [ServiceContract(ConfigurationName = "IMonitorServer")]
    public interface IMonitorServer
    {
        [OperationContract]
        bool IsActivation();

        [OperationContract]
        string InqueryFeature();

        [OperationContract]
        bool BuzzerOn();

        [OperationContract]
        bool BuzzerOff();
    }

    public class MonitorServerClient : ClientBase<IMonitorServer>, IMonitorServer
    {
        /// <summary>
        /// Reads binding and address from the client config endpoint whose contract is
        /// IMonitorServer, the ConfigurationName above; when no such endpoint exists, ClientBase
        /// throws here.
        /// </summary>
        public MonitorServerClient() { }

        public MonitorServerClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        public bool IsActivation() { return Channel.IsActivation(); }

        public string InqueryFeature() { return Channel.InqueryFeature(); }

        public bool BuzzerOn() { return Channel.BuzzerOn(); }

        public bool BuzzerOff() { return Channel.BuzzerOff(); }
    }
}
