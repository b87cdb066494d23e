// Contract segment of the System.AddIn pipeline: the interfaces that cross between the add-in-side adapters (007)
// and the host-side adapters (015) for the four add-ins. An event handler contract returns the handler's Cancel.
using System;
using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace DORSAZA.Contracts
{
    /// <summary>
    /// Declares the contract interfaces through which the four add-ins cross the isolation
    /// boundary. There are four root contracts marked [AddInContract], one per add-in, and for each
    /// kind of event argument a handler contract and an argument contract. Every type derives from
    /// IContract, so any object that crosses is a contract reference rather than a view type, while
    /// strings, ints, arrays, DateTime, TimeSpan and Exception cross as values. Events become Add
    /// and Remove methods that take a handler contract, which the add-in side calls with an
    /// argument contract and reads back a bool.
    /// </summary>
    [AddInContract]
    public interface IAMCCtrlAddInContract : IContract
    {
        void ReleaseOCX();
        /// <summary>
        /// A control crosses as an INativeHandleContract, whose GetHandle returns the native window
        /// handle as an IntPtr. The view's GetControl overloads return Control instead.
        /// </summary>
        INativeHandleContract GetControl();
        INativeHandleContract GetControl(int idx);
        void test_live();
        void test_download();
        void test_playback();
        /// <summary>
        /// Members match the view by name and signature, except that events become Add and Remove
        /// pairs and Control becomes INativeHandleContract. Renaming a member on one side alone
        /// breaks the adapters that map the two.
        /// </summary>
        int ChannelCount { get; }
        string SysDateTime { get; }
        string Version { get; }
        string FirmwareVer { get; }
        int AudioChannel { get; }
        int AlarmInput { get; }
        string FileDuration { get; }
        string LiveInfo { get; }
        int FocusChannel { get; }
        string Action { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        string _IPAddress { get; set; }
        string PlaybackDateTime { get; }
        string ChannelInfo { get; }
        int IESnapshot(int uid);
        int SetOSDShow(int uid, int oSDKind, int flag);
        int SetChannelTitle(int uid, string channelTitle);
        /// <summary>
        /// Dates in the download and playback calls travel as strings, so both sides must agree on
        /// their format outside the contract.
        /// </summary>
        int MultiCHDownloadPBOpen(int uid, string dVRPB_Username, string dVRPB_Password, string dVRPB_IPAddr, int dVRPB_Port, int dVRPB_Channel, int dVRPB_HddNum, string dVRPB_StartDateTime, string dVRPB_EndDateTime, int dVRPB_IsDisplay);
        int MultiCHDownloadPBControl(int uid, int playControl, int playDirection, int playSpeed);
        int MultiCHDownloadPBClose(int uid);
        int MultiCHDownloadPBExtraControl(int uid, int lParam1, int lParam2, int lParam3, int lParam4);
        int ReConstructStart(int uid, string filepath, int lParam1, int lParam2);
        int ReConstructStop(int uid);
        string GetMultiCHDownloadPBPercent(int uid);
        int SetIconShow(int uid, int iconKind, int flag);
        int MultiCHDownloadPBCloseAll(int uid);
        int SetBorderShow(int uid, int machineKind, int flag);
        int SetNetworkIndependentOn(int uid);
        int SetNetworkIndependentOff(int uid);
        int AlarmRecordOn(int uid);
        int AlarmRecordOff(int uid);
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
        /// Each overload is a contract member of its own. The ctlId overloads of LiveOpen,
        /// LiveClose, PlaybackOpen and PlaybackClose are declared further down.
        /// </summary>
        int LiveOpen(int uid, string ip, int port, string uname, string upassword);
        int LiveClose(int uid);
        int SetDeviceCmd(int uid, int cmd);
        int DownloadPBOpen(string dVRPB_Username, string dVRPB_Password, string dVRPB_IPAddr, int dVRPB_Port, int dVRPB_Channel, int dVRPB_HddNum, string dVRPB_StartDateTime, string dVRPB_EndDateTime, int dVRPB_IsDisplay);
        int DownloadPBClose(int reserve);
        int PlaybackOpen(int uid, string filepath);
        int PlaybackClose(int uid);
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
        /// These four overloads put ctlId ahead of uid and otherwise repeat the signatures declared
        /// above.
        /// </summary>
        int LiveOpen(int ctlId, int uid, string ip, int port, string uname, string upassword);
        int LiveClose(int ctlId, int uid);
        int PlaybackOpen(int ctlId, int uid, string filepath);
        int PlaybackClose(int ctlId, int uid);
        int SetStreamFormatMode(int uid, string ip, int port, string uname, string upassword, int streamformatmode);
        int SetOCXId(int ocxUId);
        int SetIPPort(int devicekind, string ip, int port);
        int SetAVHChannel(int uId, int avhChannel);
        int CreateRelayServer();
        int SetResolution(string resolution);
        int CGIDownloadPBOpen(int uid, string DVRPB_Username, string DVRPB_Password, string DVRPB_IPAddr, int DVRPB_Port, int DVRPB_Channel, int DVRPB_HddNum, string DVRPB_StartDateTime, string DVRPB_EndDateTime, int DVRPB_IsDisplay);
        int CGIDownloadPBClose(int uid);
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
        /// <summary>
        /// Each of the thirteen view events becomes an Add and Remove pair taking its handler
        /// contract, with the three InfoByUser events sharing one handler type.
        /// </summary>
        void OnLiveInfoAdd(IInfoByUserEventHandlerContract handler);
        void OnLiveInfoRemove(IInfoByUserEventHandlerContract handler);
        void OnPlaybackInfoAdd(IInfoByUserEventHandlerContract handler);
        void OnPlaybackInfoRemove(IInfoByUserEventHandlerContract handler);
        void OnTriggerEventInfoAdd(IInfoByUserEventHandlerContract handler);
        void OnTriggerEventInfoRemove(IInfoByUserEventHandlerContract handler);
        void OnDownloadInfoAdd(IInfoEventHandlerContract handler);
        void OnDownloadInfoRemove(IInfoEventHandlerContract handler);
        /// <summary>
        /// All eight mouse pairs take IMouseEventHandlerContract, and the arguments do not name the
        /// event, so one handler contract added to several of them cannot tell which event fired.
        /// </summary>
        void OnMouseMoveAdd(IMouseEventHandlerContract handler);
        void OnMouseMoveRemove(IMouseEventHandlerContract handler);
        void OnLButtonDownAdd(IMouseEventHandlerContract handler);
        void OnLButtonDownRemove(IMouseEventHandlerContract handler);
        void OnLButtonDblClkAdd(IMouseEventHandlerContract handler);
        void OnLButtonDblClkRemove(IMouseEventHandlerContract handler);
        void OnLButtonUpAdd(IMouseEventHandlerContract handler);
        void OnLButtonUpRemove(IMouseEventHandlerContract handler);
        void OnMouseHoverAdd(IMouseEventHandlerContract handler);
        void OnMouseHoverRemove(IMouseEventHandlerContract handler);
        void OnRButtonDownAdd(IMouseEventHandlerContract handler);
        void OnRButtonDownRemove(IMouseEventHandlerContract handler);
        void OnRButtonDblClkAdd(IMouseEventHandlerContract handler);
        void OnRButtonDblClkRemove(IMouseEventHandlerContract handler);
        void OnRButtonUpAdd(IMouseEventHandlerContract handler);
        void OnRButtonUpRemove(IMouseEventHandlerContract handler);
        void OnOcxReadyAdd(IOcxReadyEventHandlerContract handler);
        void OnOcxReadyRemove(IOcxReadyEventHandlerContract handler);
    }

    /// <summary>
    /// The bool result is the only value a handler sends back to the add-in.
    /// </summary>
    public interface IInfoByUserEventHandlerContract : IContract
    {
        bool Handler(IInfoByUserEventArgsContract args);
    }

    /// <summary>
    /// Argument contracts expose getters only, so a handler cannot write Cancel into them. Cancel
    /// can go back only as the bool result.
    /// </summary>
    public interface IInfoByUserEventArgsContract : IContract
    {
        int Uid { get; }
        string Info { get; }
    }

    public interface IInfoEventHandlerContract : IContract
    {
        bool Handler(IInfoEventArgsContract args);
    }

    public interface IInfoEventArgsContract : IContract
    {
        string Info { get; }
    }

    public interface IMouseEventHandlerContract : IContract
    {
        bool Handler(IMouseEventArgsContract args);
    }

    /// <summary>
    /// The four ints cross by value, and the contract fixes no meaning for Button or nCH values.
    /// </summary>
    public interface IMouseEventArgsContract : IContract
    {
        int Button { get; }
        int X { get; }
        int Y { get; }
        int nCH { get; }
    }

    public interface IOcxReadyEventHandlerContract : IContract
    {
        bool Handler(IOcxReadyEventArgsContract args);
    }

    public interface IOcxReadyEventArgsContract : IContract
    {
        int Status { get; }
    }

    /// <summary>
    /// Root contract for the streaming server add-in. Its two events become the four Add and Remove
    /// methods at the end.
    /// </summary>
    [AddInContract]
    public interface IAddInStreamingServerContract : IContract
    {
        void Init(string config, string serverIP, bool loggerFlag);
        /// <summary>
        /// The two Init overloads differ only by tempFolder, and each view overload maps to its own
        /// contract member.
        /// </summary>
        void Init(string config, string serverIP, bool loggerFlag, string tempFolder);
        void StopById(string itemId);
        void StartById(string itemId);
        /// <summary>
        /// The float scale and the returned URL string both cross by value.
        /// </summary>
        string GetHttpStreamingUrl(string itemId, string mrl, float scale, int userPort, bool autoStartFlag);
        string GetRtpStreamingUrl(string itemId, string mrl, float scale, int userPort, bool autoStartFlag);
        void StreamingServerExceptionAdd(IStreamingServerExceptionEventHandlerContract handler);
        void StreamingServerExceptionRemove(IStreamingServerExceptionEventHandlerContract handler);
        void StreamingStateChangedAdd(IStreamingStateChangedEventHandlerContract handler);
        void StreamingStateChangedRemove(IStreamingStateChangedEventHandlerContract handler);
    }

    /// <summary>
    /// Root contract for the recorder add-in. Its state change event is named
    /// OnStreamingStateChanged but takes the same handler contract type as the streaming server's
    /// StreamingStateChanged.
    /// </summary>
    [AddInContract]
    public interface IAddInRecorderContract : IContract
    {
        void Init(string config);
        void Init(string config, bool checkSpaceFlag);
        void Init(string config, bool checkSpaceFlag, bool loggerFlag);
        void Stop(string itemId);
        /// <summary>
        /// In each pair of Record or RecordByMP4 overloads, the double interval is the only
        /// difference.
        /// </summary>
        void Record(string itemId, string mrl, string store, DateTime date, DateTime period, double interval);
        void Record(string itemId, string mrl, string store, DateTime date, DateTime period);
        void RecordByMP4(string itemId, string mrl, string store, DateTime date, DateTime period, double interval);
        void RecordByMP4(string itemId, string mrl, string store, DateTime date, DateTime period);
        /// <summary>
        /// The string array that Search returns crosses by value, so the host gets a copy. period
        /// is a TimeSpan here but a DateTime in Record.
        /// </summary>
        string[] Search(string baseFolder, DateTime date, TimeSpan period, bool flagCheckData);
        void RecorderExceptionAdd(IRecorderExceptionEventHandlerContract handler);
        void RecorderExceptionRemove(IRecorderExceptionEventHandlerContract handler);
        void OnStreamingStateChangedAdd(IStreamingStateChangedEventHandlerContract handler);
        void OnStreamingStateChangedRemove(IStreamingStateChangedEventHandlerContract handler);
    }

    /// <summary>
    /// Both exception contracts carry the Exception object itself, so when the add-in runs in
    /// another AppDomain its type must be serializable and loadable where the handler runs.
    /// </summary>
    public interface IStreamingServerExceptionEventHandlerContract : IContract
    {
        bool Handler(IStreamingServerExceptionEventArgsContract args);
    }

    public interface IStreamingServerExceptionEventArgsContract : IContract
    {
        Exception ExceptionObject { get; }
    }

    public interface IRecorderExceptionEventHandlerContract : IContract
    {
        bool Handler(IRecorderExceptionEventArgsContract args);
    }

    public interface IRecorderExceptionEventArgsContract : IContract
    {
        Exception ExceptionObject { get; }
    }

    /// <summary>
    /// One handler contract type serves the state change events of both the streaming server and
    /// the recorder.
    /// </summary>
    public interface IStreamingStateChangedEventHandlerContract : IContract
    {
        bool Handler(IStreamingStateChangedEventArgsContract args);
    }

    public interface IStreamingStateChangedEventArgsContract : IContract
    {
        /// <summary>
        /// The changed state is itself a contract, so it crosses as a reference, and each property
        /// read may be a call across the boundary.
        /// </summary>
        IChangedStateContract ChangedState { get; }
    }

    /// <summary>
    /// State is a StreamingServerStates value; host and add-in views hold the same names and values.
    /// </summary>
    public interface IChangedStateContract : IContract
    {
        string ItemId { get; }
        string Mrl { get; }
        /// <summary>
        /// The contract does not check the int, and a C# cast to StreamingServerStates succeeds
        /// even for a number that no member names.
        /// </summary>
        int State { get; }
    }

    /// <summary>
    /// Root contract for the player add-in. It has no events, so unlike the other three it declares
    /// no Add or Remove methods.
    /// </summary>
    [AddInContract]
    public interface IAddInPlayerContract : IContract
    {
        void Play(string[] mrlList, string[] options, bool flagAutoPlay, bool flagPS);
        void Play(string[] mrlList, string[] options);
        void Play();
        void Stop();
        void Pause();
        void FastForward();
        void Rewind();
        void Fast();
        void Slower();
        void SnapShot(string file, uint width, uint height);
        int Speed { get; }
        float Rate { get; set; }
        /// <summary>
        /// Rate, Position and Title have setters, so assigning them from the host is a call across
        /// the boundary into the add-in.
        /// </summary>
        int Position { get; set; }
        long Length { get; }
        string Title { get; set; }
        /// <summary>
        /// The player passes a single control, with no index overload like the camera contract's
        /// GetControl(int).
        /// </summary>
        INativeHandleContract GetControl();
    }
}
