/*
 * Exposes the camera ActiveX control to the add-in host. Each view member forwards to axAMCCtrl1
 * and returns the control's result unchanged. Each event's add and remove edit a private delegate
 * field under a lock on the instance. Nothing here validates arguments, converts results or
 * catches the control's errors, so whatever the control returns or throws reaches the host as is.
 */
using System;
using System.AddIn;
using System.Collections.Generic;
using System.Text;
using DORSAZA.AddInViews;

namespace MelbeTra.NVR.AddIn
{
    /// <summary>
    /// The camera control add-in: its fields, and the view members that forward to the control as the others do.
    /// OnPlaybackInfo and OnDownloadInfo have no control event behind them.
    /// </summary>
    [AddIn("AVC OCX")]
    public partial class AVCOCX : IAMCCtrlAddIn
    {
        /// <summary>
        /// This is the hosted control that every forwarding member calls. It must exist before any
        /// of them is used; otherwise they throw NullReferenceException.
        /// </summary>
        private AxMelbetraMediaControlLib.AxAMCCtrl axAMCCtrl1;
        private AppDispatcher appDispatcher;
        private object syncRoot;
        private Dictionary<string, StringBuilder> liveInfoList;

        /// <summary>
        /// These are the backing delegates of the events. A null field means no subscriber, so code
        /// that raises one must check for null first.
        /// </summary>
        private EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs> liveInfoHandler;
        private EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs> playbackInfoHandler;
        private EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs> eventInfoHandler;
        private EventHandler<DORSAZA.AddInViews.InfoEventArgs> downloadInfoHandler;
        private EventHandler<DORSAZA.AddInViews.OcxReadyEventArgs> ocxReadyHandler;
        private EventHandler<DORSAZA.AddInViews.MouseEventArgs> mouseHoverHandler;
        private EventHandler<DORSAZA.AddInViews.MouseEventArgs> mouseMoveHandler;
        private EventHandler<DORSAZA.AddInViews.MouseEventArgs> lButtonUpHandler;
        private EventHandler<DORSAZA.AddInViews.MouseEventArgs> lButtonDownHandler;
        private EventHandler<DORSAZA.AddInViews.MouseEventArgs> lButtonDblClkHandler;
        private EventHandler<DORSAZA.AddInViews.MouseEventArgs> rButtonUpHandler;
        private EventHandler<DORSAZA.AddInViews.MouseEventArgs> rButtonDownHandler;
        private EventHandler<DORSAZA.AddInViews.MouseEventArgs> rButtonDblClkHandler;

        public event EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs> OnLiveInfo
        {
            // Delegate += builds a new combined delegate and stores it back, which is not atomic.
            // The lock on this keeps concurrent add and remove calls from losing a subscriber.
            // Removing a handler that was never added leaves the field unchanged.
            add { lock (this) { liveInfoHandler += value; } }
            remove { lock (this) { liveInfoHandler -= value; } }
        }
        public event EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs> OnPlaybackInfo
        {
            add { lock (this) { playbackInfoHandler += value; } }
            remove { lock (this) { playbackInfoHandler -= value; } }
        }
        public event EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs> OnTriggerEventInfo
        {
            add { lock (this) { eventInfoHandler += value; } }
            remove { lock (this) { eventInfoHandler -= value; } }
        }
        public event EventHandler<DORSAZA.AddInViews.InfoEventArgs> OnDownloadInfo
        {
            add { lock (this) { downloadInfoHandler += value; } }
            remove { lock (this) { downloadInfoHandler -= value; } }
        }
        public event EventHandler<DORSAZA.AddInViews.MouseEventArgs> OnMouseMove
        {
            add { lock (this) { mouseMoveHandler += value; } }
            remove { lock (this) { mouseMoveHandler -= value; } }
        }
        public event EventHandler<DORSAZA.AddInViews.MouseEventArgs> OnLButtonDown
        {
            add { lock (this) { lButtonDownHandler += value; } }
            remove { lock (this) { lButtonDownHandler -= value; } }
        }
        public event EventHandler<DORSAZA.AddInViews.MouseEventArgs> OnLButtonDblClk
        {
            add { lock (this) { lButtonDblClkHandler += value; } }
            remove { lock (this) { lButtonDblClkHandler -= value; } }
        }
        public event EventHandler<DORSAZA.AddInViews.MouseEventArgs> OnLButtonUp
        {
            add { lock (this) { lButtonUpHandler += value; } }
            remove { lock (this) { lButtonUpHandler -= value; } }
        }

        /// <summary>
        /// These properties keep no copy: each get and set goes straight to the control, so a read
        /// reflects the control's state at the moment of the call.
        /// </summary>
        public string Username { get { return axAMCCtrl1.Username; } set { axAMCCtrl1.Username = value; } }
        public string Password { get { return axAMCCtrl1.Password; } set { axAMCCtrl1.Password = value; } }
        public string _IPAddress { get { return axAMCCtrl1._IPAddress; } set { axAMCCtrl1._IPAddress = value; } }
        /// <summary>
        /// The control exposes these as read-only properties, so neither has a setter here.
        /// </summary>
        public string PlaybackDateTime { get { return axAMCCtrl1.GetPlaybackDateTime; } }
        public string ChannelInfo { get { return axAMCCtrl1.GetChannelInfo; } }

        /// <summary>
        /// The interop wrapper exposes these control calls as parameterized properties, hence the
        /// get_ prefix. Each is still a call into the control, with its arguments passed through in
        /// order and its int result returned untouched.
        /// </summary>
        public int IESnapshot(int uid) { return axAMCCtrl1.get_IESnapshot(uid); }
        public int SetOSDShow(int uid, int oSDKind, int flag) { return axAMCCtrl1.get_SetOSDShow(uid, oSDKind, flag); }
        public int SetChannelTitle(int uid, string channelTitle) { return axAMCCtrl1.get_SetChannelTitle(uid, channelTitle); }
        /// <summary>
        /// All ten arguments go to the control in the same order. The start and end date-times stay
        /// strings and are not parsed, so their format is whatever the control accepts.
        /// </summary>
        public int MultiCHDownloadPBOpen(int uid, string dVRPB_Username, string dVRPB_Password, string dVRPB_IPAddr, int dVRPB_Port, int dVRPB_Channel, int dVRPB_HddNum, string dVRPB_StartDateTime, string dVRPB_EndDateTime, int dVRPB_IsDisplay)
        {
            return axAMCCtrl1.get_MultiCHDownloadPBOpen(uid, dVRPB_Username, dVRPB_Password, dVRPB_IPAddr, dVRPB_Port, dVRPB_Channel, dVRPB_HddNum, dVRPB_StartDateTime, dVRPB_EndDateTime, dVRPB_IsDisplay);
        }
        public int MultiCHDownloadPBControl(int uid, int playControl, int playDirection, int playSpeed) { return axAMCCtrl1.get_MultiCHDownloadPBControl(uid, playControl, playDirection, playSpeed); }
        public int MultiCHDownloadPBClose(int uid) { return axAMCCtrl1.get_MultiCHDownloadPBClose(uid); }
        public int MultiCHDownloadPBExtraControl(int uid, int lParam1, int lParam2, int lParam3, int lParam4) { return axAMCCtrl1.get_MultiCHDownloadPBExtraControl(uid, lParam1, lParam2, lParam3, lParam4); }
        public int MultiCHDownloadPBCloseAll(int uid) { return axAMCCtrl1.get_MultiCHDownloadPBCloseAll(uid); }
        public int ReConstructStart(int uid, string filepath, int lParam1, int lParam2) { return axAMCCtrl1.get_ReConstructStart(uid, filepath, lParam1, lParam2); }
        public int ReConstructStop(int uid) { return axAMCCtrl1.get_ReConstructStop(uid); }
        /// <summary>
        /// Unlike its neighbours, this returns the control's string rather than an int, with no
        /// parsing of the percentage.
        /// </summary>
        public string GetMultiCHDownloadPBPercent(int uid) { return axAMCCtrl1.get_GetMultiCHDownloadPBPercent(uid); }
        public int SetIconShow(int uid, int iconKind, int flag) { return axAMCCtrl1.get_SetIconShow(uid, iconKind, flag); }
        public int SetBorderShow(int uid, int machineKind, int flag) { return axAMCCtrl1.get_SetBorderShow(uid, machineKind, flag); }
        public int SetNetworkIndependentOn(int uid) { return axAMCCtrl1.get_SetNetworkIndependentOn(uid); }
        public int SetNetworkIndependentOff(int uid) { return axAMCCtrl1.get_SetNetworkIndependentOff(uid); }
        public int AlarmRecordOn(int uid) { return axAMCCtrl1.get_AlarmRecordOn(uid); }
        public int AlarmRecordOff(int uid) { return axAMCCtrl1.get_AlarmRecordOff(uid); }
        public int SetRecordFileSize(int recordfilesize) { return axAMCCtrl1.get_SetRecordFileSize(recordfilesize); }
        public int SetScaleView(int scaleindex) { return axAMCCtrl1.get_SetScaleView(scaleindex); }
        public int SetSelectChannel(int selectchannel) { return axAMCCtrl1.get_SetSelectChannel(selectchannel); }
        public int DownloadPBControl(int playControl, int playDirection, int playSpeed) { return axAMCCtrl1.get_DownloadPBControl(playControl, playDirection, playSpeed); }
        public int DownloadPBExtraControl(int lParam1, int lParam2, int lParam3, int lParam4) { return axAMCCtrl1.get_DownloadPBExtraControl(lParam1, lParam2, lParam3, lParam4); }
        public int AVC_GetNATSyncInfo(string pServerName, int lServerPort) { return axAMCCtrl1.get_AVC_GetNATSyncInfo(pServerName, lServerPort); }
        /// <summary>
        /// cGI is handed over unchanged, so any escaping it needs is up to the caller.
        /// </summary>
        public int AVC_Request(int uid, string user, string cGI) { return axAMCCtrl1.get_AVC_Request(uid, user, cGI); }
    }
}
