// Client of the hydraservices ExecDeviceCmd web method (contract MelbetraOcxCmdGwSoap in IMediaServer.cs), which
// PTZControlPanel creates; its endpoint comes from the config (OCXCmdWebMethod.MelbetraOcxCmdGwSoap).
namespace BriteTro.MainGUI.OCXCmdWebMethod
{
    public class ExecDeviceCmdRequest { }

    public class ExecDeviceCmdResponse { }

    public class MelbetraOcxCmdGwSoapClient : System.ServiceModel.ClientBase<MelbetraOcxCmdGwSoap>, MelbetraOcxCmdGwSoap
    {
        public ExecDeviceCmdResponse ExecDeviceCmd(ExecDeviceCmdRequest request)
        {
            return base.Channel.ExecDeviceCmd(request);
        }
    }
}
