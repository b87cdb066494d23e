// The message types of WebServiceSoap that its svcutil output (IMediaServer.cs, RemoteManage_*.cs) names and the repo
// does not hold. 005 never calls the service, so they carry no members.
namespace BriteTro.MainGUI.WebAddinMethod
{
    public class GetWanInterfaceRequestBody { }
    public class GetWanInterfaceResponseBody { }
    public class GetLanInterfaceRequestBody { }
    public class GetLanInterfaceResponseBody { }
    public class ConfigInterfaceByStaticDNSRequestBody { }
    public class ConfigInterfaceByStaticDNSResponseBody { }
    public class AutoScanByAddInCallRequest { }
    public class AutoScanByAddInCallResponse { }
    public class SetDeviceInfoRequest { }
    public class SetDeviceInfoResponse { }
    public class AutoScanByDirectCallRequest { }
    public class AutoScanByDirectCallResponse { }
    public class ConfigInterfaceByDhcpRequest { }
    public class ConfigInterfaceByDhcpResponse { }
    public class DisableInterfaceRequest { }
    public class DisableInterfaceResponse { }
    public class EnableInterfaceRequest { }
    public class EnableInterfaceResponse { }
    public class ConfigInterfaceByStaticRequest { }
    public class ConfigInterfaceByStaticResponse { }
    public class PPPOEHangupRequest { }
    public class PPPOEHangupResponse { }
    public class PPPOEDialupRequest { }
    public class PPPOEDialupResponse { }
}
