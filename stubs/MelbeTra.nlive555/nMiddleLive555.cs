// Stands in for nMiddleLive555, the live555 listener of the cameras' RTSP metadata (005 and 008's EventRecorder).
// Plain: nothing is received here; Notify is a listened camera's side and raises OnEventRecInfo, while event recording
// is on, with the info string the real listener sends: "Stream=2;IP=ip:port;Mt=motion;Al=alarm;ST=local time;CH=channel".
using System;
using System.Collections.Generic;
using System.Data;
using MelbeTra.nlive555.DORSAZA;

namespace BriteTro.Utility
{
    public class nMiddleLive555
    {
        public delegate void InfoEventHandler(object sender, InfoEventArgs args);

        public event InfoEventHandler OnEventRecInfo;

        public bool bIsEventRec = false;
        public int iAddInsCount = 1;

        // "SourceIp:SourcePort" of each camera listened to.
        private readonly List<string> lstCameras = new List<string>();

        public void PreparenLive555() { lock (lstCameras) lstCameras.Clear(); }

        public void AddCameraToListen(DataRow dr) { lock (lstCameras) lstCameras.Add(Key(dr)); }

        public void RemoveCameraToListen(DataRow dr) { lock (lstCameras) lstCameras.Remove(Key(dr)); }

        private static string Key(DataRow dr) { return dr["SourceIp"] + ":" + dr["SourcePort"]; }

        public void ShutdownnLive555() { PreparenLive555(); }

        public void Notify(string strIpPort, bool bMotion, bool bAlarm, int iChannel)
        {
            InfoEventHandler handler = OnEventRecInfo;
            bool bListened;
            lock (lstCameras) bListened = lstCameras.Contains(strIpPort);
            if (bIsEventRec && bListened && handler != null)
                handler(this, new InfoEventArgs(string.Format("Stream=2;IP={0};Mt={1};Al={2};ST={3};CH={4}",
                    strIpPort, bMotion ? 1 : 0, bAlarm ? 1 : 0, DateTime.Now, iChannel)));
        }
    }
}
