namespace BriteTro.MainGUI.WebAddinMethod {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetWanInterfaceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetWanInterfaceResponse", Namespace="http://melbetra.com.tw/hydraservices/", Order=0)]
        public BriteTro.MainGUI.WebAddinMethod.GetWanInterfaceResponseBody Body;
        
        public GetWanInterfaceResponse() {
        }
        
        public GetWanInterfaceResponse(BriteTro.MainGUI.WebAddinMethod.GetWanInterfaceResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetWanInterfaceRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetWanInterface", Namespace="http://melbetra.com.tw/hydraservices/", Order=0)]
        public BriteTro.MainGUI.WebAddinMethod.GetWanInterfaceRequestBody Body;
        
        public GetWanInterfaceRequest() {
        }
        
        public GetWanInterfaceRequest(BriteTro.MainGUI.WebAddinMethod.GetWanInterfaceRequestBody Body) {
            this.Body = Body;
        }
    }
}
