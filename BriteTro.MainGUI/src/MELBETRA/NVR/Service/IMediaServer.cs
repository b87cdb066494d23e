#pragma warning disable 1591

namespace DORSAZAViewer3.MediaServer_DORSAZA {
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IMediaServer", CallbackContract=typeof(IMediaServerCallback))]
public interface IMediaServer {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMediaServer/AddDevice", ReplyAction="http://tempuri.org/IMediaServer/AddDeviceResponse")]
    long AddDevice(string deviceId, string sourceIp, string channel, int port, string mrl, string userId, string password, bool flagEnabled, bool flagPlaynow);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMediaServer/RemoveBySysId", ReplyAction="http://tempuri.org/IMediaServer/RemoveBySysIdResponse")]
    bool RemoveBySysId(long sysId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMediaServer/UpdateDevice", ReplyAction="http://tempuri.org/IMediaServer/UpdateDeviceResponse")]
    bool UpdateDevice(string deviceId, string sourceIp, string channel, int port, string mrl, string userId, string password, long sysId, bool flagEnabled);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMediaServer/GetStreamInfo", ReplyAction="http://tempuri.org/IMediaServer/GetStreamInfoResponse")]
    MELBETRA.NVR.Service.DeviceStreamInfo GetStreamInfo(string deviceId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMediaServer/StopByDeviceId", ReplyAction="http://tempuri.org/IMediaServer/StopByDeviceIdResponse")]
    bool StopByDeviceId(string deviceId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMediaServer/StopBySysId", ReplyAction="http://tempuri.org/IMediaServer/StopBySysIdResponse")]
    bool StopBySysId(long sysId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMediaServer/PlayByDeviceId", ReplyAction="http://tempuri.org/IMediaServer/PlayByDeviceIdResponse")]
    bool PlayByDeviceId(string deviceId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMediaServer/PlayBySysId", ReplyAction="http://tempuri.org/IMediaServer/PlayBySysIdResponse")]
    bool PlayBySysId(long sysId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMediaServer/Startup", ReplyAction="http://tempuri.org/IMediaServer/StartupResponse")]
    bool Startup();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMediaServer/Shutdown", ReplyAction="http://tempuri.org/IMediaServer/ShutdownResponse")]
    bool Shutdown();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMediaServer/CheckDB", ReplyAction="http://tempuri.org/IMediaServer/CheckDBResponse")]
    bool CheckDB();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMediaServer/Subscribe", ReplyAction="http://tempuri.org/IMediaServer/SubscribeResponse")]
    bool Subscribe();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMediaServer/Unsubscribe", ReplyAction="http://tempuri.org/IMediaServer/UnsubscribeResponse")]
    bool Unsubscribe();
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public interface IMediaServerCallback {
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMediaServer/StreamingStateChanged")]
    void StreamingStateChanged(MELBETRA.NVR.Service.DeviceStreamInfo streamInfo);
}
}

namespace MELBETRA.NVR.Service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StreamingStates", Namespace="http://schemas.datacontract.org/2004/07/MELBETRA.NVR.Service")]
    public enum StreamingStates : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NothingSpecial = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Opening = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Buffering = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Playing = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Paused = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopped = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Forward = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Backward = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ended = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 9,
    }
}

namespace BriteTro.MainGUI.OCXCmdWebMethod {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://melbetra.com.tw/hydraservices/", ConfigurationName="OCXCmdWebMethod.MelbetraOcxCmdGwSoap")]
    public interface MelbetraOcxCmdGwSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/ExecDeviceCmd", ReplyAction="*")]
        ExecDeviceCmdResponse ExecDeviceCmd(ExecDeviceCmdRequest request);
    }
}

namespace BriteTro.MainGUI.WebAddinMethod {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://melbetra.com.tw/hydraservices/", ConfigurationName="WebAddinMethod.WebServiceSoap")]
    public interface WebServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/Ping", ReplyAction="*")]
        bool Ping();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/AutoScanByAddInCall", ReplyAction="*")]
        AutoScanByAddInCallResponse AutoScanByAddInCall(AutoScanByAddInCallRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/SetDeviceInfo", ReplyAction="*")]
        SetDeviceInfoResponse SetDeviceInfo(SetDeviceInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/AutoScanByDirectCall", ReplyAction="*")]
        AutoScanByDirectCallResponse AutoScanByDirectCall(AutoScanByDirectCallRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/GetWanInterface", ReplyAction="*")]
        GetWanInterfaceResponse GetWanInterface(GetWanInterfaceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/GetLanInterface", ReplyAction="*")]
        GetLanInterfaceResponse GetLanInterface(GetLanInterfaceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/ConfigInterfaceByStaticDNS", ReplyAction="*")]
        ConfigInterfaceByStaticDNSResponse ConfigInterfaceByStaticDNS(ConfigInterfaceByStaticDNSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/ConfigInterfaceByDhcp", ReplyAction="*")]
        ConfigInterfaceByDhcpResponse ConfigInterfaceByDhcp(ConfigInterfaceByDhcpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/DisableInterface", ReplyAction="*")]
        DisableInterfaceResponse DisableInterface(DisableInterfaceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/EnableInterface", ReplyAction="*")]
        EnableInterfaceResponse EnableInterface(EnableInterfaceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/ConfigInterfaceByStatic", ReplyAction="*")]
        ConfigInterfaceByStaticResponse ConfigInterfaceByStatic(ConfigInterfaceByStaticRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/PPPOEHangup", ReplyAction="*")]
        PPPOEHangupResponse PPPOEHangup(PPPOEHangupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melbetra.com.tw/hydraservices/PPPOEDialup", ReplyAction="*")]
        PPPOEDialupResponse PPPOEDialup(PPPOEDialupRequest request);
    }
}

#pragma warning restore 1591
