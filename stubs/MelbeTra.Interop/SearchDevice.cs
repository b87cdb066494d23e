// Stand-in for the vendor interop assembly MelbeTra.Interop (a wrapper around a native LAN
// device-discovery and IP-setup library, not in the repo): a plain in-memory device list.
// 023 (SetupWizard) scans and sets device network settings through it; 005 names NvrServer.
using System.Collections.Generic;

namespace MelbeTra.Interop
{
    public struct DEVICE_INFO
    {
        public int nID;
        public int nPortNumber;
        public string chDNS;
        public string chGateWay;
        public string chIPAddress;
        public string chMAC;
        public string chNetMask;
        public string chUserName;
        public string chPassword;
    }

    public class SearchDevice
    {
        /// <summary>The devices that answer a scan (none unless filled in).</summary>
        public static List<DEVICE_INFO> Devices = new List<DEVICE_INFO>();

        public int GetDeviceCount()
        {
            lock (Devices) return Devices.Count;
        }

        public DEVICE_INFO[] GetDeviceList(int count)
        {
            lock (Devices) return Devices.GetRange(0, System.Math.Min(count, Devices.Count)).ToArray();
        }

        /// <summary>Returns 1 when the device with info.nID takes the settings, 0 otherwise.</summary>
        public int SetDeviceInfo(DEVICE_INFO info, string user, string password)
        {
            lock (Devices)
            {
                int i = Devices.FindIndex(d => d.nID == info.nID);
                if (i < 0 || Devices[i].chUserName != user || Devices[i].chPassword != password)
                    return 0;
                info.chUserName = user;
                info.chPassword = password;
                Devices[i] = info;
                return 1;
            }
        }
    }

    /// <summary>Mobile NVR server; 005 only declares a field of this type.</summary>
    public class NvrServer
    {
    }
}
