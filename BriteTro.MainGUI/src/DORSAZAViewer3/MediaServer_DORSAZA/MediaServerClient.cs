#pragma warning disable 1591

namespace DORSAZAViewer3.MediaServer_DORSAZA {
    

    /// <summary>
    /// Duplex client for the media server service
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class MediaServerClient : System.ServiceModel.DuplexClientBase<DORSAZAViewer3.MediaServer_DORSAZA.IMediaServer>, DORSAZAViewer3.MediaServer_DORSAZA.IMediaServer {
        
        public MediaServerClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public MediaServerClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public MediaServerClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public MediaServerClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public MediaServerClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        /// <summary>
        /// Method to add a device
        /// </summary>
        public long AddDevice(string deviceId, string sourceIp, string channel, int port, string mrl, string userId, string password, bool flagEnabled, bool flagPlaynow) {
            return base.Channel.AddDevice(deviceId, sourceIp, channel, port, mrl, userId, password, flagEnabled, flagPlaynow);
        }
        
        /// <summary>
        /// Method to remove a connection
        /// </summary>
        public bool RemoveBySysId(long sysId) {
            return base.Channel.RemoveBySysId(sysId);
        }
        
        /// <summary>
        /// Method to update device connections
        /// </summary>
        public bool UpdateDevice(string deviceId, string sourceIp, string channel, int port, string mrl, string userId, string password, long sysId, bool flagEnabled) {
            return base.Channel.UpdateDevice(deviceId, sourceIp, channel, port, mrl, userId, password, sysId, flagEnabled);
        }
        
        /// <summary>
        /// Method to get stream info
        /// </summary>
        public MELBETRA.NVR.Service.DeviceStreamInfo GetStreamInfo(string deviceId) {
            return base.Channel.GetStreamInfo(deviceId);
        }
        
        /// <summary>
        /// Method to stop streaming by deviceID
        /// </summary>
        public bool StopByDeviceId(string deviceId) {
            return base.Channel.StopByDeviceId(deviceId);
        }

        /// <summary>
        /// Method to stop device streams by sysID
        /// </summary>
        public bool StopBySysId(long sysId)
        {
            return base.Channel.StopBySysId(sysId);
        }

        /// <summary>
        /// Method to play device stream by deviceID
        /// </summary>
        public bool PlayByDeviceId(string deviceId)
        {
            return base.Channel.PlayByDeviceId(deviceId);
        }

        /// <summary>
        /// Method to play device stream by sysID
        /// </summary>
        public bool PlayBySysId(long sysId)
        {
            return base.Channel.PlayBySysId(sysId);
        }

        /// <summary>
        /// Method to start up the media server
        /// </summary>
        public bool Startup() {
            return base.Channel.Startup();
        }

        /// <summary>
        /// Method to shut down the media server
        /// </summary>
        public bool Shutdown() {
            return base.Channel.Shutdown();
        }

        /// <summary>
        /// Method to check the database connection
        /// </summary>
        public bool CheckDB()
        {
            return base.Channel.CheckDB();
        }
        
        /// <summary>
        /// Method to subscribe to duplex msg stream
        /// </summary>
        public bool Subscribe() {
            return base.Channel.Subscribe();
        }

        /// <summary>
        /// Method to unsubscribe from duplex msg stream
        /// </summary>
        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }
    }
}
