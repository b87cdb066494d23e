using System;
using System.ServiceModel;

namespace MELBETRA.NVR.Service
{
    /// <summary>
    /// What the monitor server serves to the console: the keypad's licence state and its buzzer.
    /// </summary>
    [ServiceContract]
    public interface IMonitorServer
    {
        [OperationContract]
        bool IsActivation();

        [OperationContract]
        String InqueryFeature();

        [OperationContract]
        bool BuzzerOn();

        [OperationContract]
        bool BuzzerOff();
    }
}
