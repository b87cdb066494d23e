/*
 * Proxies two SOAP operations of a web service. WebServiceSoapClient passes each call to the
 * ClientBase channel, which sends it with the Action URI named on the operation. The implicit
 * constructor reads the endpoint configured under the WebAddInMethod.WebServiceSoap name.
 */
using System.ServiceModel;

namespace MELBETRA.NVR.Service.WebAddInMethod
{
    /// <summary>
    /// The network calls of the hydraservices web service that the monitor server makes.
    /// </summary>
    [ServiceContract(Namespace = "http://melbetra.com.tw/hydraservices/", ConfigurationName = "WebAddInMethod.WebServiceSoap")]
    public interface WebServiceSoap
    {
        [OperationContract(Action = "http://melbetra.com.tw/hydraservices/GetLanInterface", ReplyAction = "*")]
        string GetLanInterface();

        [OperationContract(Action = "http://melbetra.com.tw/hydraservices/EnableInterface", ReplyAction = "*")]
        bool EnableInterface(string name);
    }

    /// <summary>
    /// Only the implicit constructor exists, so the endpoint can come only from config, not from
    /// code.
    /// </summary>
    public class WebServiceSoapClient : ClientBase<WebServiceSoap>, WebServiceSoap
    {
        public string GetLanInterface() { return Channel.GetLanInterface(); }

        public bool EnableInterface(string name) { return Channel.EnableInterface(name); }
    }
}
