/*
 * Declares everything the host can call on one add-in and hear back from it. The host subscribes
 * to its events to get info text, mouse input and a ready status. It gets the add-in's visual as a
 * Windows Forms ElementHost through GetControl, and drives it through properties and methods that
 * mostly return an int code. Most methods take a uid first and act on that one target. Some
 * overloads add a leading ctlId, while a group such as SetScaleView or DownloadPBControl takes no
 * uid at all. The event argument types are abstract, so their values come from the add-in side.
 */
using System;
using System.Windows.Forms.Integration;

namespace DORSAZA.HostAddInViews
{
    public interface IAMCCtrlAddIn
    {
        /// <summary>
        /// Live, playback and trigger info share InfoByUserEventArgs, so a handler reads its Uid to
        /// tell which target the Info text belongs to.
        /// </summary>
        event EventHandler<InfoByUserEventArgs> OnLiveInfo;
        event EventHandler<InfoByUserEventArgs> OnPlaybackInfo;
        event EventHandler<InfoByUserEventArgs> OnTriggerEventInfo;
        /// <summary>
        /// Unlike the three events above, download info comes as InfoEventArgs, which has no Uid,
        /// so the arguments alone do not tie it to a target.
        /// </summary>
        event EventHandler<InfoEventArgs> OnDownloadInfo;            
        /// <summary>
        /// All eight mouse events share one argument type, carrying Button, X, Y and nCH, which is
        /// also readable as Channel.
        /// </summary>
        event EventHandler<MouseEventArgs> OnMouseMove;
        event EventHandler<MouseEventArgs> OnLButtonDown;
        event EventHandler<MouseEventArgs> OnLButtonDblClk;
        event EventHandler<MouseEventArgs> OnLButtonUp;
        event EventHandler<MouseEventArgs> OnMouseHover;
        event EventHandler<MouseEventArgs> OnRButtonDown;
        event EventHandler<MouseEventArgs> OnRButtonDblClk;
        event EventHandler<MouseEventArgs> OnRButtonUp;
        /// <summary>
        /// Status is a bare int; this interface defines none of its values.
        /// </summary>
        event EventHandler<OcxReadyEventArgs> OnOcxReady;
       
        ElementHost GetControl();
        ElementHost GetControl(int idx);
        void test_live();
        void test_download();
        void test_playback();

        //Property
        int ChannelCount { get; }
        string SysDateTime { get; }
        string Version { get; }
        string FirmwareVer { get; }
        int AudioChannel { get; }
        int AlarmInput { get; }
       
        string FileDuration { get; }
        string LiveInfo { get; }
        int FocusChannel { get; }
       
        /// <summary>
        /// These four are the only settable properties here; all others are read-only.
        /// </summary>
        string Action { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        string _IPAddress { get; set; }

        string PlaybackDateTime { get; }
        string ChannelInfo { get; }
        /// <summary>
        /// The id last given to SetOCXId.
        /// </summary>
        int OcxID { get; }

        //Method
        void ReleaseOCX();
        /// <summary>
        /// From here on most methods take a uid first and return an int; this interface gives no
        /// meaning to any of those codes.
        /// </summary>
        int IESnapshot(int uid);
        int SetOSDShow(int uid, int oSDKind, int flag);
        int SetChannelTitle(int uid, string channelTitle);
        /// <summary>
        /// Has the same parameters as DownloadPBOpen with a uid in front, as CGIDownloadPBOpen
        /// does; start and end date-times are plain strings, so their format is up to the
        /// implementer.
        /// </summary>
        int MultiCHDownloadPBOpen(int uid, string dVRPB_Username, string dVRPB_Password, string dVRPB_IPAddr, int dVRPB_Port, int dVRPB_Channel, int dVRPB_HddNum, string dVRPB_StartDateTime, string dVRPB_EndDateTime, int dVRPB_IsDisplay);
        int MultiCHDownloadPBControl(int uid, int playControl, int playDirection, int playSpeed);
        int MultiCHDownloadPBClose(int uid);
        int MultiCHDownloadPBExtraControl(int uid, int lParam1, int lParam2, int lParam3, int lParam4);
        int ReConstructStart(int uid, string filepath, int lParam1, int lParam2);
        int ReConstructStop(int uid);
        /// <summary>
        /// Apart from GetServerConfig, this is the only method that returns a string rather than an
        /// int.
        /// </summary>
        string GetMultiCHDownloadPBPercent(int uid);
        int SetIconShow(int uid, int iconKind, int flag);
        int MultiCHDownloadPBCloseAll(int uid);
        int SetBorderShow(int uid, int machineKind, int flag);
        int SetNetworkIndependentOn(int uid);
        int SetNetworkIndependentOff(int uid);
        int AlarmRecordOn(int uid);
        int AlarmRecordOff(int uid);
        /// <summary>
        /// This run of calls takes no uid, so none of them names a target.
        /// </summary>
        int SetRecordFileSize(int recordfilesize);
        int SetScaleView(int scaleindex);
        int SetSelectChannel(int selectchannel);
        int DownloadPBControl(int playControl, int playDirection, int playSpeed);
        int DownloadPBExtraControl(int lParam1, int lParam2, int lParam3, int lParam4);

        int AVC_GetNATSyncInfo(string pServerName, int lServerPort);
        int AVC_Request(int uid, string user, string cGI);

        int AudioOutOn(int uid);
        int AudioOutOff(int uid);
        int DecodeOn(int uid);
        int DecodeOff(int uid);
        int PTZOn(int uid);
        int PTZOff(int uid);
        int SetTransferMethod(string transferMethod);
        int DownloadFilePath(string filepath);
        int SetFlip(int uid, int isFlip);
        int InitDeviceCmd(int uid, string info);
        int SetResizeResolution(int uid, int isResize);
        int SetPlusMinusChannel(int uid, int action);
        int SetSequence(int uid, int action, int isSequence);
        int SetFocusRectFlag(int flag);
        int SetAudioChannel(int channel);
        int SetOverlayFlag(int flag);

        string GetServerConfig(string userInfo, string cgiInfo);
        /// <summary>
        /// LiveOpen, LiveClose, PlaybackOpen and PlaybackClose each have a second overload that
        /// differs only by a leading ctlId.
        /// </summary>
        int LiveOpen(int uid, string ip, int port, string uname, string upassword);
        int LiveOpen(int ctlId, int uid, string ip, int port, string uname, string upassword);
        int LiveClose(int uid);
        int LiveClose(int ctlId, int uid);
        int SetDeviceCmd(int uid, int cmd);
        int DownloadPBOpen(string dVRPB_Username, string dVRPB_Password, string dVRPB_IPAddr, int dVRPB_Port, int dVRPB_Channel, int dVRPB_HddNum, string dVRPB_StartDateTime, string dVRPB_EndDateTime, int dVRPB_IsDisplay);
        /// <summary>
        /// Takes a reserve argument where MultiCHDownloadPBClose and CGIDownloadPBClose take a uid.
        /// </summary>
        int DownloadPBClose(int reserve);
        int PlaybackOpen(int uid, string filepath);
        int PlaybackOpen(int ctlId, int uid, string filepath);
        int PlaybackClose(int uid);
        int PlaybackClose(int ctlId, int uid);
        int PlaybackControl(int uid, int playControl, int playDirection, int playSpeed);
        int SaveCurrentImage(string filepath, int nFormat);
        int AudioOn(int uid);
        int AudioOff(int uid);
        int DvrPBOpen(int uid, string search);
        int DvrPBClose(int uid);
        int SetMotDetChannel(int channel);
        int SetMotDetInfo(string motInfo);
        int RecordOn(int uid, string filepath);
        int RecordOff(int uid);
        int SetStreamFormat(string streamFormat);
        int SetAutoRelogin(int uid, int count, int milliseconds);
        /// <summary>
        /// Takes the same connection arguments as LiveOpen, followed by a mode.
        /// </summary>
        int SetStreamFormatMode(int uid, string ip, int port, string uname, string upassword, int streamformatmode);
        int SetOCXId(int ocxUId);
        int SetIPPort(int devicekind, string ip, int port);
        int SetAVHChannel(int uId, int avhChannel);
        int CreateRelayServer();
        int SetResolution(string resolution);
        int CGIDownloadPBOpen(int uid, string DVRPB_Username, string DVRPB_Password, string DVRPB_IPAddr, int DVRPB_Port, int DVRPB_Channel, int DVRPB_HddNum, string DVRPB_StartDateTime, string DVRPB_EndDateTime, int DVRPB_IsDisplay);
        int CGIDownloadPBClose(int uid);
        /// <summary>
        /// Unlike CGIDownloadPBExtraControl, this call takes no uid.
        /// </summary>
        int CGIDownloadPBControl(int lParam1, int lParam2, int lParam3, int lParam4);
        int CGIDownloadPBExtraControl(int uid, int lParam1, int lParam2, int lParam3, int lParam4);
        int SetSwitchResolution(int uid, string resolution);
        int SetSingleChannel(int uid, int channel);
        int SetMobilePath(int uid, int mobilepath);
        int SetMonitor(int uid, int flag);
        int SetRectRGBColor(int uid, int rcolor, int gcolor, int bcolor);
        int SetDrag(int flag);
        int CGIDownloadPBSeek(int uid, string seektime, int seekpos);
        int SetAutoFocus(int flag);
    }
}
