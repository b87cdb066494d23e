using System;
using AVM600.ConstantsAndTypes;

namespace AVM600.CommandForWeb
{
    public delegate bool DelegateWebDeleteTagParas(string UserID, string DeviceID);
    public delegate bool DelegateWebWriteRFIDTagOrUpdateRFIDTagParas(AvRFIDTag RFIDTag);

    /// <summary>
    /// The Remoting object the web calls ("RemotingTest" on TCP 127.0.0.1:7777). Each call is handed to the
    /// controller through a static event; false when nothing listens.
    /// </summary>
    public class RS232CommandForWeb : MarshalByRefObject
    {
        public static event DelegateWebDeleteTagParas EventWebParas_DeleteRFIDTag;
        public static event DelegateWebWriteRFIDTagOrUpdateRFIDTagParas EventWebParas_WriteRFIDTag;

        public bool WriteRFIDTag(AvRFIDTag RFIDTag)
        {
            DelegateWebWriteRFIDTagOrUpdateRFIDTagParas handler = EventWebParas_WriteRFIDTag;
            return handler != null && handler(RFIDTag);
        }

        public bool DeleteRFIDTag(string UserID, string DeviceID)
        {
            DelegateWebDeleteTagParas handler = EventWebParas_DeleteRFIDTag;
            return handler != null && handler(UserID, DeviceID);
        }
    }
}
