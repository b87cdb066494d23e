namespace BriteTro.MainGUI.WebAddinMethod {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetLanInterfaceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLanInterfaceResponse", Namespace="http://melbetra.com.tw/hydraservices/", Order=0)]
        public BriteTro.MainGUI.WebAddinMethod.GetLanInterfaceResponseBody Body;
        
        public GetLanInterfaceResponse() {
        }
        
        public GetLanInterfaceResponse(BriteTro.MainGUI.WebAddinMethod.GetLanInterfaceResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetLanInterfaceRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLanInterface", Namespace="http://melbetra.com.tw/hydraservices/", Order=0)]
        public BriteTro.MainGUI.WebAddinMethod.GetLanInterfaceRequestBody Body;
        
        public GetLanInterfaceRequest() {
        }
        
        public GetLanInterfaceRequest(BriteTro.MainGUI.WebAddinMethod.GetLanInterfaceRequestBody Body) {
            this.Body = Body;
        }
    }
}
