namespace BriteTro.MainGUI.WebAddinMethod {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ConfigInterfaceByStaticDNSResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ConfigInterfaceByStaticDNSResponse", Namespace="http://melbetra.com.tw/hydraservices/", Order=0)]
        public BriteTro.MainGUI.WebAddinMethod.ConfigInterfaceByStaticDNSResponseBody Body;
        
        public ConfigInterfaceByStaticDNSResponse() {
        }
        
        public ConfigInterfaceByStaticDNSResponse(BriteTro.MainGUI.WebAddinMethod.ConfigInterfaceByStaticDNSResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ConfigInterfaceByStaticDNSRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ConfigInterfaceByStaticDNS", Namespace="http://melbetra.com.tw/hydraservices/", Order=0)]
        public BriteTro.MainGUI.WebAddinMethod.ConfigInterfaceByStaticDNSRequestBody Body;
        
        public ConfigInterfaceByStaticDNSRequest() {
        }
        
        public ConfigInterfaceByStaticDNSRequest(BriteTro.MainGUI.WebAddinMethod.ConfigInterfaceByStaticDNSRequestBody Body) {
            this.Body = Body;
        }
    }
}
