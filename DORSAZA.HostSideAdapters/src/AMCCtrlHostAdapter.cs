/*
 * Presents an add-in's AMC control contract to the host as the IAMCCtrlAddIn view inside the
 * System.AddIn pipeline, so host code works with ordinary methods, properties and events instead
 * of the contract. Nearly every method and property passes its arguments to the contract and
 * returns the contract's result unchanged. The add-in's WPF element is fetched on the first
 * GetControl call, converted with FrameworkElementAdapters and placed in a Windows Forms
 * ElementHost that later calls reuse. Each of the thirteen events keeps a local delegate list and
 * registers a prebuilt handler adapter with the contract only while at least one host subscriber
 * exists. The handler adapters are tied to internal Fire_ methods located by reflection. Dispose
 * releases the control on the contract side, then disposes the contract handle and the
 * ElementHost.
 */
using System;
using System.AddIn.Pipeline;
using DORSAZA.Contracts;
using DORSAZA.HostAddInViews;
using System.Windows.Forms.Integration;

namespace DORSAZA.HostSideAdapters
{
    /// <summary>
    /// The HostAdapter attribute is what the add-in store looks for when it builds pipelines, so
    /// the class keeps it, stays public and keeps a constructor that takes the contract.
    /// </summary>
    [HostAdapter]
    public class AMCCtrlHostAdapter : IAMCCtrlAddIn, IDisposable
    {
        /// <summary>
        /// Holds a lifetime token on the contract for as long as this adapter is alive; Dispose
        /// releases it so the add-in side is free to shut down.
        /// </summary>
        private readonly ContractHandle _ContractHandle;
        /// <summary>
        /// Every forwarded call, property read and event registration goes through this single
        /// contract reference.
        /// </summary>
        private readonly IAMCCtrlAddInContract _Contract;

        /// <summary>
        /// Created empty in the constructor, given its child on the first GetControl call and
        /// disposed in Dispose.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost _ElementHost;

        #region Event Handlers

        /// <summary>
        /// One handler adapter per contract event, built once in the constructor; the same instance
        /// is passed to the contract's Add and later to its Remove, so the removal names the object
        /// that was registered.
        /// </summary>
        private IInfoByUserEventHandlerViewToContractHostAdapter OnLiveInfo_Handler;
        private IInfoByUserEventHandlerViewToContractHostAdapter OnPlaybackInfo_Handler;
        private IInfoByUserEventHandlerViewToContractHostAdapter OnTriggerEventInfo_Handler;
        /// <summary>
        /// Download progress uses the plain InfoEventArgs handler type, unlike the three per-user
        /// info events above.
        /// </summary>
        private IInfoEventHandlerViewToContractHostAdapter OnDownloadInfo_Handler;
        /// <summary>
        /// The eight mouse events share one handler adapter type but each needs its own instance,
        /// because each is bound to a different Fire_ method.
        /// </summary>
        private IMouseEventHandlerViewToContractHostAdapter OnMouseMove_Handler;
        private IMouseEventHandlerViewToContractHostAdapter OnLButtonDown_Handler;
        private IMouseEventHandlerViewToContractHostAdapter OnLButtonDblClk_Handler;
        private IMouseEventHandlerViewToContractHostAdapter OnLButtonUp_Handler;
        private IMouseEventHandlerViewToContractHostAdapter OnMouseHover_Handler;
        private IMouseEventHandlerViewToContractHostAdapter OnRButtonDown_Handler;
        private IMouseEventHandlerViewToContractHostAdapter OnRButtonDblClk_Handler;
        private IMouseEventHandlerViewToContractHostAdapter OnRButtonUp_Handler;
        /// <summary>
        /// The OCX-ready event has its own handler type, carrying OcxReadyEventArgs.
        /// </summary>
        private IOcxReadyEventHandlerViewToContractHostAdapter OnOcxReady_Handler;

        #endregion

        #region Event Reflection References

        /// <summary>
        /// Each lookup finds a Fire_ method by its name string; internal members count as
        /// non-public to reflection, so NonPublic with Instance is enough. If a Fire_ method is
        /// renamed and its string here is not, GetMethod returns null and that null is what the
        /// constructor hands to the handler adapter.
        /// </summary>
        private static System.Reflection.MethodInfo s_OnLiveInfoAddFire = typeof(AMCCtrlHostAdapter).GetMethod("Fire_OnLiveInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        private static System.Reflection.MethodInfo s_OnPlaybackInfoAddFire = typeof(AMCCtrlHostAdapter).GetMethod("Fire_OnPlaybackInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        /// <summary>
        /// The name here is Fire_OnEventInfo, not Fire_OnTriggerEventInfo; it must stay equal to
        /// the method the OnTriggerEventInfo event raises through.
        /// </summary>
        private static System.Reflection.MethodInfo s_OnTriggerEventInfoAddFire = typeof(AMCCtrlHostAdapter).GetMethod("Fire_OnEventInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        /// <summary>
        /// Bound to the download handler, whose Fire_ method takes InfoEventArgs rather than the
        /// per-user arguments.
        /// </summary>
        private static System.Reflection.MethodInfo s_OnDownloadInfoAddFire = typeof(AMCCtrlHostAdapter).GetMethod("Fire_OnDownloadInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        private static System.Reflection.MethodInfo s_OnMouseMoveAddFire = typeof(AMCCtrlHostAdapter).GetMethod("Fire_OnMouseMove", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        /// <summary>
        /// The left-button, right-button, move and hover lookups differ only in name; each string
        /// pairs with one Fire_ method further down.
        /// </summary>
        private static System.Reflection.MethodInfo s_OnLButtonDownAddFire = typeof(AMCCtrlHostAdapter).GetMethod("Fire_OnLButtonDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        private static System.Reflection.MethodInfo s_OnLButtonDblClkAddFire = typeof(AMCCtrlHostAdapter).GetMethod("Fire_OnLButtonDblClk", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        private static System.Reflection.MethodInfo s_OnLButtonUpAddFire = typeof(AMCCtrlHostAdapter).GetMethod("Fire_OnLButtonUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        private static System.Reflection.MethodInfo s_OnMouseHoverAddFire = typeof(AMCCtrlHostAdapter).GetMethod("Fire_OnMouseHover", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        private static System.Reflection.MethodInfo s_OnRButtonDownAddFire = typeof(AMCCtrlHostAdapter).GetMethod("Fire_OnRButtonDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        private static System.Reflection.MethodInfo s_OnRButtonDblClkAddFire = typeof(AMCCtrlHostAdapter).GetMethod("Fire_OnRButtonDblClk", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        private static System.Reflection.MethodInfo s_OnRButtonUpAddFire = typeof(AMCCtrlHostAdapter).GetMethod("Fire_OnRButtonUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        /// <summary>
        /// The last of the thirteen lookups, paired with the OcxReady handler created at the end of
        /// the constructor.
        /// </summary>
        private static System.Reflection.MethodInfo s_OnOcxReadyAddFire = typeof(AMCCtrlHostAdapter).GetMethod("Fire_OnOcxReady", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        #endregion

        /// <summary>
        /// Having an explicit static constructor, even an empty one, means the MethodInfo fields
        /// above are initialized right before the first instance is built or a static member is
        /// touched, rather than at a time the runtime picks.
        /// </summary>
        static AMCCtrlHostAdapter()
        {
        }

        /// <summary>
        /// Called by the pipeline with the contract from the add-in side; it does not call the
        /// contract or register any event, so the add-in sees no traffic until a member is used.
        /// </summary>
        public AMCCtrlHostAdapter(IAMCCtrlAddInContract contract)
        {
            _Contract = contract;
            // The handle is taken as soon as the contract is stored, so the contract is kept alive
            // from construction until Dispose.
            _ContractHandle = new ContractHandle(contract);

            // A fresh instance never has a host yet, so this line always creates one; it stays
            // childless until GetControl fills it.
            if (_ElementHost == null) _ElementHost = new System.Windows.Forms.Integration.ElementHost();

            // Each handler adapter receives this adapter and the matching MethodInfo; the Fire_
            // methods are reached only through these lookups, since nothing in this class calls
            // them directly.
            OnLiveInfo_Handler = new IInfoByUserEventHandlerViewToContractHostAdapter(this, s_OnLiveInfoAddFire);
            OnPlaybackInfo_Handler = new IInfoByUserEventHandlerViewToContractHostAdapter(this, s_OnPlaybackInfoAddFire);
            OnTriggerEventInfo_Handler = new IInfoByUserEventHandlerViewToContractHostAdapter(this, s_OnTriggerEventInfoAddFire);
            OnDownloadInfo_Handler = new IInfoEventHandlerViewToContractHostAdapter(this, s_OnDownloadInfoAddFire);
            OnMouseMove_Handler = new IMouseEventHandlerViewToContractHostAdapter(this, s_OnMouseMoveAddFire);
            OnLButtonDown_Handler = new IMouseEventHandlerViewToContractHostAdapter(this, s_OnLButtonDownAddFire);
            OnLButtonDblClk_Handler = new IMouseEventHandlerViewToContractHostAdapter(this, s_OnLButtonDblClkAddFire);
            OnLButtonUp_Handler = new IMouseEventHandlerViewToContractHostAdapter(this, s_OnLButtonUpAddFire);
            OnMouseHover_Handler = new IMouseEventHandlerViewToContractHostAdapter(this, s_OnMouseHoverAddFire);
            OnRButtonDown_Handler = new IMouseEventHandlerViewToContractHostAdapter(this, s_OnRButtonDownAddFire);
            OnRButtonDblClk_Handler = new IMouseEventHandlerViewToContractHostAdapter(this, s_OnRButtonDblClkAddFire);
            OnRButtonUp_Handler = new IMouseEventHandlerViewToContractHostAdapter(this, s_OnRButtonUpAddFire);
            OnOcxReady_Handler = new IOcxReadyEventHandlerViewToContractHostAdapter(this, s_OnOcxReadyAddFire);
        }

        /// <summary>
        /// The first call asks the contract for its element contract, converts it to a WPF element
        /// with ContractToViewAdapter and makes it the host's child. Later calls find the child set
        /// and return the same host without touching the contract; if the child is ever cleared,
        /// the next call fetches a new element.
        /// </summary>
        public System.Windows.Forms.Integration.ElementHost GetControl()
        {
            if (_ElementHost.Child == null) _ElementHost.Child = FrameworkElementAdapters.ContractToViewAdapter(_Contract.GetControl());
            return _ElementHost;
        }

        /// <summary>
        /// Only the parameterless overload is supported; every call to this one throws
        /// NotSupportedException.
        /// </summary>
        public System.Windows.Forms.Integration.ElementHost GetControl(int idx)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Passed straight to the contract; Dispose makes the same call, so a host that calls this
        /// first will see it reach the contract twice.
        /// </summary>
        public void ReleaseOCX()
        {
            _Contract.ReleaseOCX();
        }

        /// <summary>
        /// The three test methods take no arguments and return nothing; each just triggers the
        /// matching contract call.
        /// </summary>
        public void test_live()
        {
            _Contract.test_live();
        }

        public void test_download()
        {
            _Contract.test_download();
        }

        public void test_playback()
        {
            _Contract.test_playback();
        }

        #region Properties

        /// <summary>
        /// Every property read goes to the contract at that moment; nothing is cached here, so two
        /// reads in a row can return different values.
        /// </summary>
        public int ChannelCount { get { return _Contract.ChannelCount; } }
        public string SysDateTime { get { return _Contract.SysDateTime; } }
        public string Version { get { return _Contract.Version; } }
        public string FirmwareVer { get { return _Contract.FirmwareVer; } }
        public int AudioChannel { get { return _Contract.AudioChannel; } }
        public int AlarmInput { get { return _Contract.AlarmInput; } }
        public string FileDuration { get { return _Contract.FileDuration; } }
        public string LiveInfo { get { return _Contract.LiveInfo; } }
        public int FocusChannel { get { return _Contract.FocusChannel; } }
        /// <summary>
        /// The read-write properties pass values in both directions without checking or trimming
        /// them; an empty or null string reaches the contract as is.
        /// </summary>
        public string Action { get { return _Contract.Action; } set { _Contract.Action = value; } }
        public string Username { get { return _Contract.Username; } set { _Contract.Username = value; } }
        public string Password { get { return _Contract.Password; } set { _Contract.Password = value; } }
        public string _IPAddress { get { return _Contract._IPAddress; } set { _Contract._IPAddress = value; } }
        public string PlaybackDateTime { get { return _Contract.PlaybackDateTime; } }
        public string ChannelInfo { get { return _Contract.ChannelInfo; } }
        /// <summary>
        /// The only state this class keeps about the control: it starts at 0 and changes only
        /// inside SetOCXId, never from the contract.
        /// </summary>
        public int OcxID { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// From here on each method returns the contract's integer (or string) result unchanged;
        /// the adapter attaches no meaning to those codes and adds no checks.
        /// </summary>
        public int IESnapshot(int uid)
        {
            return _Contract.IESnapshot(uid);
        }

        public int SetOSDShow(int uid, int oSDKind, int flag)
        {
            return _Contract.SetOSDShow(uid, oSDKind, flag);
        }

        public int SetChannelTitle(int uid, string channelTitle)
        {
            return _Contract.SetChannelTitle(uid, channelTitle);
        }

        /// <summary>
        /// The multi-channel download open takes a leading uid; DownloadPBOpen further down has the
        /// same remaining parameters but no uid.
        /// </summary>
        public int MultiCHDownloadPBOpen(int uid, string dVRPB_Username, string dVRPB_Password, string dVRPB_IPAddr, int dVRPB_Port,
    int dVRPB_Channel, int dVRPB_HddNum, string dVRPB_StartDateTime, string dVRPB_EndDateTime, int dVRPB_IsDisplay)
        {
            return _Contract.MultiCHDownloadPBOpen(uid, dVRPB_Username, dVRPB_Password, dVRPB_IPAddr, dVRPB_Port,
                dVRPB_Channel, dVRPB_HddNum, dVRPB_StartDateTime, dVRPB_EndDateTime, dVRPB_IsDisplay);
        }

        public int MultiCHDownloadPBControl(int uid, int playControl, int playDirection, int playSpeed)
        {
            return _Contract.MultiCHDownloadPBControl(uid, playControl, playDirection, playSpeed);
        }

        public int MultiCHDownloadPBClose(int uid)
        {
            return _Contract.MultiCHDownloadPBClose(uid);
        }

        /// <summary>
        /// The four lParam values pass through in order; their meaning is decided by the contract.
        /// </summary>
        public int MultiCHDownloadPBExtraControl(int uid, int lParam1, int lParam2, int lParam3, int lParam4)
        {
            return _Contract.MultiCHDownloadPBExtraControl(uid, lParam1, lParam2, lParam3, lParam4);
        }

        public int ReConstructStart(int uid, string filepath, int lParam1, int lParam2)
        {
            return _Contract.ReConstructStart(uid, filepath, lParam1, lParam2);
        }

        public int ReConstructStop(int uid)
        {
            return _Contract.ReConstructStop(uid);
        }

        /// <summary>
        /// The progress is returned in whatever string form the contract supplies; it is not parsed
        /// here.
        /// </summary>
        public string GetMultiCHDownloadPBPercent(int uid)
        {
            return _Contract.GetMultiCHDownloadPBPercent(uid);
        }

        public int SetIconShow(int uid, int iconKind, int flag)
        {
            return _Contract.SetIconShow(uid, iconKind, flag);
        }

        /// <summary>
        /// Takes a uid like the single close above, but maps to the contract's close-all call.
        /// </summary>
        public int MultiCHDownloadPBCloseAll(int uid)
        {
            return _Contract.MultiCHDownloadPBCloseAll(uid);
        }

        public int SetBorderShow(int uid, int machineKind, int flag)
        {
            return _Contract.SetBorderShow(uid, machineKind, flag);
        }

        public int SetNetworkIndependentOn(int uid)
        {
            return _Contract.SetNetworkIndependentOn(uid);
        }

        public int SetNetworkIndependentOff(int uid)
        {
            return _Contract.SetNetworkIndependentOff(uid);
        }

        public int AlarmRecordOn(int uid)
        {
            return _Contract.AlarmRecordOn(uid);
        }

        public int AlarmRecordOff(int uid)
        {
            return _Contract.AlarmRecordOff(uid);
        }

        public int SetRecordFileSize(int recordfilesize)
        {
            return _Contract.SetRecordFileSize(recordfilesize);
        }

        public int SetScaleView(int scaleindex)
        {
            return _Contract.SetScaleView(scaleindex);
        }

        public int SetSelectChannel(int selectchannel)
        {
            return _Contract.SetSelectChannel(selectchannel);
        }
        /// <summary>
        /// These two playback controls carry no uid, unlike the multi-channel versions above that
        /// take one.
        /// </summary>
        public int DownloadPBControl(int playControl, int playDirection, int playSpeed)
        {
            return _Contract.DownloadPBControl(playControl, playDirection, playSpeed);
        }
        public int DownloadPBExtraControl(int lParam1, int lParam2, int lParam3, int lParam4)
        {
            return _Contract.DownloadPBExtraControl(lParam1, lParam2, lParam3, lParam4);
        }

        /// <summary>
        /// Server name and port pass through untouched; no lookup or validation is done here.
        /// </summary>
        public int AVC_GetNATSyncInfo(string pServerName, int lServerPort)
        {
            return _Contract.AVC_GetNATSyncInfo(pServerName, lServerPort);
        }

        /// <summary>
        /// The user and CGI strings are handed to the contract exactly as received.
        /// </summary>
        public int AVC_Request(int uid, string user, string cGI)
        {
            return _Contract.AVC_Request(uid, user, cGI);
        }

        public int AudioOutOn(int uid)
        {
            return _Contract.AudioOutOn(uid);
        }

        public int AudioOutOff(int uid)
        {
            return _Contract.AudioOutOff(uid);
        }

        /// <summary>
        /// Decode on and off follow the same uid-only pattern as the audio, PTZ and record toggles.
        /// </summary>
        public int DecodeOn(int uid)
        {
            return _Contract.DecodeOn(uid);
        }

        public int DecodeOff(int uid)
        {
            return _Contract.DecodeOff(uid);
        }

        public int SetTransferMethod(string transferMethod)
        {
            return _Contract.SetTransferMethod(transferMethod);
        }

        public int DownloadFilePath(string filepath)
        {
            return _Contract.DownloadFilePath(filepath);
        }

        public int SetFlip(int uid, int isFlip)
        {
            return _Contract.SetFlip(uid, isFlip);
        }

        /// <summary>
        /// The info string is passed untouched; how it is parsed is up to the contract.
        /// </summary>
        public int InitDeviceCmd(int uid, string info)
        {
            return _Contract.InitDeviceCmd(uid, info);
        }

        public int SetResizeResolution(int uid, int isResize)
        {
            return _Contract.SetResizeResolution(uid, isResize);
        }

        public int SetPlusMinusChannel(int uid, int action)
        {
            return _Contract.SetPlusMinusChannel(uid, action);
        }

        public int SetSequence(int uid, int action, int isSequence)
        {
            return _Contract.SetSequence(uid, action, isSequence);
        }

        public int SetFocusRectFlag(int flag)
        {
            return _Contract.SetFocusRectFlag(flag);
        }

        public int SetAudioChannel(int channel)
        {
            return _Contract.SetAudioChannel(channel);
        }

        public int SetOverlayFlag(int flag)
        {
            return _Contract.SetOverlayFlag(flag);
        }

        /// <summary>
        /// The only method in this group returning a string besides the download percent; the
        /// contract's reply is returned as is.
        /// </summary>
        public string GetServerConfig(string userInfo, string cgiInfo)
        {
            return _Contract.GetServerConfig(userInfo, cgiInfo);
        }

        /// <summary>
        /// This LiveOpen and the overload further down differ only by a leading ctlId; each maps to
        /// the contract overload with the same parameter list.
        /// </summary>
        public int LiveOpen(int uid, string ip, int port, string uname, string upassword)
        {
            return _Contract.LiveOpen(uid, ip, port, uname, upassword);
        }

        public int LiveClose(int uid)
        {
            return _Contract.LiveClose(uid);
        }

        public int SetDeviceCmd(int uid, int cmd)
        {
            return _Contract.SetDeviceCmd(uid, cmd);
        }

        public int DownloadPBOpen(string dVRPB_Username, string dVRPB_Password, string dVRPB_IPAddr, int dVRPB_Port,
    int dVRPB_Channel, int dVRPB_HddNum, string dVRPB_StartDateTime, string dVRPB_EndDateTime, int dVRPB_IsDisplay)
        {
            return _Contract.DownloadPBOpen(dVRPB_Username, dVRPB_Password, dVRPB_IPAddr, dVRPB_Port,
                dVRPB_Channel, dVRPB_HddNum, dVRPB_StartDateTime, dVRPB_EndDateTime, dVRPB_IsDisplay);
        }

        /// <summary>
        /// The reserve argument is passed through even though no other value accompanies it.
        /// </summary>
        public int DownloadPBClose(int reserve)
        {
            return _Contract.DownloadPBClose(reserve);
        }

        /// <summary>
        /// The filepath and uid overload; the ctlId overload below reaches a separate contract
        /// method.
        /// </summary>
        public int PlaybackOpen(int uid, string filepath)
        {
            return _Contract.PlaybackOpen(uid, filepath);
        }

        public int PlaybackClose(int uid)
        {
            return _Contract.PlaybackClose(uid);
        }

        public int PlaybackControl(int uid, int playControl, int playDirection, int playSpeed)
        {
            return _Contract.PlaybackControl(uid, playControl, playDirection, playSpeed);
        }

        /// <summary>
        /// Path and format code go to the contract, which does the saving.
        /// </summary>
        public int SaveCurrentImage(string filepath, int nFormat)
        {
            return _Contract.SaveCurrentImage(filepath, nFormat);
        }

        public int AudioOn(int uid)
        {
            return _Contract.AudioOn(uid);
        }

        public int AudioOff(int uid)
        {
            return _Contract.AudioOff(uid);
        }

        public int PTZOn(int uid)
        {
            return _Contract.PTZOn(uid);
        }

        public int PTZOff(int uid)
        {
            return _Contract.PTZOff(uid);
        }

        /// <summary>
        /// The search string is passed through unparsed.
        /// </summary>
        public int DvrPBOpen(int uid, string search)
        {
            return _Contract.DvrPBOpen(uid, search);
        }

        public int DvrPBClose(int uid)
        {
            return _Contract.DvrPBClose(uid);
        }

        public int SetMotDetChannel(int channel)
        {
            return _Contract.SetMotDetChannel(channel);
        }

        public int SetMotDetInfo(string motInfo)
        {
            return _Contract.SetMotDetInfo(motInfo);
        }

        public int RecordOn(int uid, string filepath)
        {
            return _Contract.RecordOn(uid, filepath);
        }

        public int RecordOff(int uid)
        {
            return _Contract.RecordOff(uid);
        }

        public int SetStreamFormat(string streamFormat)
        {
            return _Contract.SetStreamFormat(streamFormat);
        }

        /// <summary>
        /// Count and milliseconds are handed over as given; no range checks happen here.
        /// </summary>
        public int SetAutoRelogin(int uid, int count, int milliseconds)
        {
            return _Contract.SetAutoRelogin(uid, count, milliseconds);
        }

        /// <summary>
        /// Overload with a leading ctlId; see the two-argument LiveClose and the PlaybackOpen and
        /// PlaybackClose overloads that follow the same pattern.
        /// </summary>
        public int LiveOpen(int ctlId, int uid, string ip, int port, string uname, string upassword)
        {
            return _Contract.LiveOpen(ctlId, uid, ip, port, uname, upassword);
        }

        public int LiveClose(int ctlId, int uid)
        {
            return _Contract.LiveClose(ctlId, uid);
        }

        public int PlaybackOpen(int ctlId, int uid, string filepath)
        {
            return _Contract.PlaybackOpen(ctlId, uid, filepath);
        }

        public int PlaybackClose(int ctlId, int uid)
        {
            return _Contract.PlaybackClose(ctlId, uid);
        }

        /// <summary>
        /// Credentials and the mode value go to the contract in one call.
        /// </summary>
        public int SetStreamFormatMode(int uid, string ip, int port, string uname, string upassword, int streamformatmode)
        {
            return _Contract.SetStreamFormatMode(uid, ip, port, uname, upassword, streamformatmode);
        }

        /// <summary>
        /// The id is stored before the contract call, so after SetOCXId(3) OcxID reads 3 even if
        /// the contract call then throws or returns an error code.
        /// </summary>
        public int SetOCXId(int ocxUId)
        {
            OcxID = ocxUId;
            return _Contract.SetOCXId(ocxUId);
        }

        public int SetIPPort(int devicekind, string ip, int port)
        {
            return _Contract.SetIPPort(devicekind, ip, port);
        }

        public int SetAVHChannel(int uId, int avhChannel)
        {
            return _Contract.SetAVHChannel(uId, avhChannel);
        }

        /// <summary>
        /// Takes no arguments; the contract's result is returned as is.
        /// </summary>
        public int CreateRelayServer()
        {
            return _Contract.CreateRelayServer();
        }

        public int SetResolution(string resolution)
        {
            return _Contract.SetResolution(resolution);
        }

        /// <summary>
        /// Same parameter list as MultiCHDownloadPBOpen, but it maps to the contract's CGI download
        /// open.
        /// </summary>
        public int CGIDownloadPBOpen(int uid, string DVRPB_Username, string DVRPB_Password, string DVRPB_IPAddr, int DVRPB_Port,
                    int DVRPB_Channel, int DVRPB_HddNum, string DVRPB_StartDateTime, string DVRPB_EndDateTime, int DVRPB_IsDisplay)
        {
            return _Contract.CGIDownloadPBOpen(uid, DVRPB_Username, DVRPB_Password, DVRPB_IPAddr, DVRPB_Port,
                    DVRPB_Channel, DVRPB_HddNum, DVRPB_StartDateTime, DVRPB_EndDateTime, DVRPB_IsDisplay);
        }

        public int CGIDownloadPBClose(int uid)
        {
            return _Contract.CGIDownloadPBClose(uid);
        }

        /// <summary>
        /// This control call has no uid, while CGIDownloadPBExtraControl below takes one before its
        /// four values.
        /// </summary>
        public int CGIDownloadPBControl(int lParam1, int lParam2, int lParam3, int lParam4)
        {
            return _Contract.CGIDownloadPBControl(lParam1, lParam2, lParam3, lParam4);
        }

        public int CGIDownloadPBExtraControl(int uid, int lParam1, int lParam2, int lParam3, int lParam4)
        {
            return _Contract.CGIDownloadPBExtraControl(uid, lParam1, lParam2, lParam3, lParam4);
        }

        public int SetSwitchResolution(int uid, string resolution)
        {
            return _Contract.SetSwitchResolution(uid, resolution);
        }

        public int SetSingleChannel(int uid, int channel)
        {
            return _Contract.SetSingleChannel(uid, channel);
        }

        public int SetMobilePath(int uid, int mobilepath)
        {
            return _Contract.SetMobilePath(uid, mobilepath);
        }

        public int SetMonitor(int uid, int flag)
        {
            return _Contract.SetMonitor(uid, flag);
        }

        /// <summary>
        /// The three colour components are passed separately and unchanged; no range is enforced
        /// here.
        /// </summary>
        public int SetRectRGBColor(int uid, int rcolor, int gcolor, int bcolor)
        {
            return _Contract.SetRectRGBColor(uid, rcolor, gcolor, bcolor);
        }

        public int SetDrag(int flag)
        {
            return _Contract.SetDrag(flag);
        }

        /// <summary>
        /// Both a time string and a position are forwarded; the adapter does not choose between
        /// them.
        /// </summary>
        public int CGIDownloadPBSeek(int uid, string seektime, int seekpos)
        {
            return _Contract.CGIDownloadPBSeek(uid, seektime, seekpos);
        }

        public int SetAutoFocus(int flag)
        {
            return _Contract.SetAutoFocus(flag);
        }

        #endregion

        #region Event Trigger

        /// <summary>
        /// Private backing delegate list; the public OnLiveInfo accessors below control when the
        /// contract is told about it.
        /// </summary>
        event System.EventHandler<DORSAZA.HostAddInViews.InfoByUserEventArgs> _OnLiveInfo;
        public event System.EventHandler<DORSAZA.HostAddInViews.InfoByUserEventArgs> OnLiveInfo
        {
            // The null test runs before the delegate is added, so the contract registration
            // happens only on the change from zero to one subscriber. Subscribing A and then B
            // calls OnLiveInfoAdd once, when A is added.
            add
            {
                if (_OnLiveInfo == null) { _Contract.OnLiveInfoAdd(OnLiveInfo_Handler); }
                _OnLiveInfo += value;
            }
            remove
            {
                // Removal happens first and the null test after it, so the contract is told only
                // when the last subscriber leaves. With A and B subscribed, removing A leaves B
                // and makes no contract call; removing B then calls OnLiveInfoRemove. If remove
                // runs while the list is already empty, the list stays null and the contract
                // Remove call is still made.
                _OnLiveInfo -= value;
                if (_OnLiveInfo == null) { _Contract.OnLiveInfoRemove(OnLiveInfo_Handler); }
            }
        }
        /// <summary>
        /// Reached through the MethodInfo captured in s_OnLiveInfoAddFire. With no subscribers it
        /// returns without doing anything; otherwise every subscriber runs in order with this
        /// adapter as sender, not the contract.
        /// </summary>
        internal virtual void Fire_OnLiveInfo(DORSAZA.HostAddInViews.InfoByUserEventArgs args)
        {
            if (this._OnLiveInfo == null) { return; }
            this._OnLiveInfo.Invoke(this, args);
        }

        /// <summary>
        /// Playback info follows the same first-subscriber registration and last-subscriber removal
        /// as OnLiveInfo, using the playback pair of contract calls.
        /// </summary>
        event System.EventHandler<DORSAZA.HostAddInViews.InfoByUserEventArgs> _OnPlaybackInfo;
        public event System.EventHandler<DORSAZA.HostAddInViews.InfoByUserEventArgs> OnPlaybackInfo
        {
            add
            {
                if (_OnPlaybackInfo == null) { _Contract.OnPlaybackInfoAdd(OnPlaybackInfo_Handler); }
                _OnPlaybackInfo += value;
            }
            remove
            {
                _OnPlaybackInfo -= value;
                if (_OnPlaybackInfo == null) { _Contract.OnPlaybackInfoRemove(OnPlaybackInfo_Handler); }
            }
        }
        /// <summary>
        /// Raised through s_OnPlaybackInfoAddFire; the arguments pass to subscribers unchanged.
        /// </summary>
        internal virtual void Fire_OnPlaybackInfo(DORSAZA.HostAddInViews.InfoByUserEventArgs args)
        {
            if (this._OnPlaybackInfo == null) { return; }
            this._OnPlaybackInfo.Invoke(this, args);
        }

        /// <summary>
        /// Backing list for OnTriggerEventInfo, whose raise method is named Fire_OnEventInfo.
        /// </summary>
        event System.EventHandler<DORSAZA.HostAddInViews.InfoByUserEventArgs> _OnTriggerEventInfo;
        public event System.EventHandler<DORSAZA.HostAddInViews.InfoByUserEventArgs> OnTriggerEventInfo
        {
            add
            {
                // Registers OnTriggerEventInfo_Handler with the contract only when this list is
                // still empty.
                if (_OnTriggerEventInfo == null) { _Contract.OnTriggerEventInfoAdd(OnTriggerEventInfo_Handler); }
                _OnTriggerEventInfo += value;
            }
            remove
            {
                _OnTriggerEventInfo -= value;
                if (_OnTriggerEventInfo == null) { _Contract.OnTriggerEventInfoRemove(OnTriggerEventInfo_Handler); }
            }
        }
        /// <summary>
        /// The method name differs from the event's name; the lookup string in
        /// s_OnTriggerEventInfoAddFire must keep matching it.
        /// </summary>
        internal virtual void Fire_OnEventInfo(DORSAZA.HostAddInViews.InfoByUserEventArgs args)
        {
            if (this._OnTriggerEventInfo == null) { return; }
            this._OnTriggerEventInfo.Invoke(this, args);
        }

        /// <summary>
        /// The download event carries InfoEventArgs rather than the per-user arguments used by the
        /// three info events above.
        /// </summary>
        event System.EventHandler<DORSAZA.HostAddInViews.InfoEventArgs> _OnDownloadInfo;
        public event System.EventHandler<DORSAZA.HostAddInViews.InfoEventArgs> OnDownloadInfo
        {
            add
            {
                // A delegate added twice is invoked twice per raise, but the contract still sees
                // only the single registration made on the first add.
                if (_OnDownloadInfo == null) { _Contract.OnDownloadInfoAdd(OnDownloadInfo_Handler); }
                _OnDownloadInfo += value;
            }
            remove
            {
                _OnDownloadInfo -= value;
                if (_OnDownloadInfo == null) { _Contract.OnDownloadInfoRemove(OnDownloadInfo_Handler); }
            }
        }
        /// <summary>
        /// Raised through s_OnDownloadInfoAddFire; returns at once when no one is subscribed.
        /// </summary>
        internal virtual void Fire_OnDownloadInfo(DORSAZA.HostAddInViews.InfoEventArgs args)
        {
            if (this._OnDownloadInfo == null) { return; }
            this._OnDownloadInfo.Invoke(this, args);
        }

        /// <summary>
        /// Mouse move and the mouse events after it all carry this add-in view's MouseEventArgs,
        /// not the Windows Forms type of the same name.
        /// </summary>
        event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> _OnMouseMove;
        public event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> OnMouseMove
        {
            add
            {
                // Each mouse event registers its own handler adapter, so subscribing to move does
                // not register button or hover handlers with the contract.
                if (_OnMouseMove == null) { _Contract.OnMouseMoveAdd(OnMouseMove_Handler); }
                _OnMouseMove += value;
            }
            remove
            {
                _OnMouseMove -= value;
                if (_OnMouseMove == null) { _Contract.OnMouseMoveRemove(OnMouseMove_Handler); }
            }
        }
        /// <summary>
        /// Raised through s_OnMouseMoveAddFire.
        /// </summary>
        internal virtual void Fire_OnMouseMove(DORSAZA.HostAddInViews.MouseEventArgs args)
        {
            if (this._OnMouseMove == null) { return; }
            this._OnMouseMove.Invoke(this, args);
        }

        /// <summary>
        /// Left-button down uses its own contract Add and Remove pair, driven by this list going
        /// from empty to non-empty and back.
        /// </summary>
        event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> _OnLButtonDown;
        public event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> OnLButtonDown
        {
            add
            {
                if (_OnLButtonDown == null) { _Contract.OnLButtonDownAdd(OnLButtonDown_Handler); }
                _OnLButtonDown += value;
            }
            remove
            {
                _OnLButtonDown -= value;
                if (_OnLButtonDown == null) { _Contract.OnLButtonDownRemove(OnLButtonDown_Handler); }
            }
        }
        /// <summary>
        /// Raised through s_OnLButtonDownAddFire.
        /// </summary>
        internal virtual void Fire_OnLButtonDown(DORSAZA.HostAddInViews.MouseEventArgs args)
        {
            if (this._OnLButtonDown == null) { return; }
            this._OnLButtonDown.Invoke(this, args);
        }

        /// <summary>
        /// Left double-click is tracked apart from the single down and up events.
        /// </summary>
        event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> _OnLButtonDblClk;
        public event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> OnLButtonDblClk
        {
            add
            {
                if (_OnLButtonDblClk == null) { _Contract.OnLButtonDblClkAdd(OnLButtonDblClk_Handler); }
                _OnLButtonDblClk += value;
            }
            remove
            {
                _OnLButtonDblClk -= value;
                if (_OnLButtonDblClk == null) { _Contract.OnLButtonDblClkRemove(OnLButtonDblClk_Handler); }
            }
        }
        /// <summary>
        /// Raised through s_OnLButtonDblClkAddFire.
        /// </summary>
        internal virtual void Fire_OnLButtonDblClk(DORSAZA.HostAddInViews.MouseEventArgs args)
        {
            if (this._OnLButtonDblClk == null) { return; }
            this._OnLButtonDblClk.Invoke(this, args);
        }

        /// <summary>
        /// Left-button up, with the same registration rule as the other mouse events.
        /// </summary>
        event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> _OnLButtonUp;
        public event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> OnLButtonUp
        {
            add
            {
                if (_OnLButtonUp == null) { _Contract.OnLButtonUpAdd(OnLButtonUp_Handler); }
                _OnLButtonUp += value;
            }
            remove
            {
                _OnLButtonUp -= value;
                if (_OnLButtonUp == null) { _Contract.OnLButtonUpRemove(OnLButtonUp_Handler); }
            }
        }
        /// <summary>
        /// Raised through s_OnLButtonUpAddFire.
        /// </summary>
        internal virtual void Fire_OnLButtonUp(DORSAZA.HostAddInViews.MouseEventArgs args)
        {
            if (this._OnLButtonUp == null) { return; }
            this._OnLButtonUp.Invoke(this, args);
        }

        /// <summary>
        /// Hover registration with the contract lasts only while this list has subscribers.
        /// </summary>
        event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> _OnMouseHover;
        public event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> OnMouseHover
        {
            add
            {
                if (_OnMouseHover == null) { _Contract.OnMouseHoverAdd(OnMouseHover_Handler); }
                _OnMouseHover += value;
            }
            remove
            {
                _OnMouseHover -= value;
                if (_OnMouseHover == null) { _Contract.OnMouseHoverRemove(OnMouseHover_Handler); }
            }
        }
        /// <summary>
        /// Raised through s_OnMouseHoverAddFire.
        /// </summary>
        internal virtual void Fire_OnMouseHover(DORSAZA.HostAddInViews.MouseEventArgs args)
        {
            if (this._OnMouseHover == null) { return; }
            this._OnMouseHover.Invoke(this, args);
        }

        /// <summary>
        /// The right-button events mirror the left-button ones, each with its own handler adapter
        /// and contract calls.
        /// </summary>
        event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> _OnRButtonDown;
        public event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> OnRButtonDown
        {
            add
            {
                if (_OnRButtonDown == null) { _Contract.OnRButtonDownAdd(OnRButtonDown_Handler); }
                _OnRButtonDown += value;
            }
            remove
            {
                _OnRButtonDown -= value;
                if (_OnRButtonDown == null) { _Contract.OnRButtonDownRemove(OnRButtonDown_Handler); }
            }
        }
        /// <summary>
        /// Raised through s_OnRButtonDownAddFire.
        /// </summary>
        internal virtual void Fire_OnRButtonDown(DORSAZA.HostAddInViews.MouseEventArgs args)
        {
            if (this._OnRButtonDown == null) { return; }
            this._OnRButtonDown.Invoke(this, args);
        }

        /// <summary>
        /// Right double-click, registered separately from right down and up.
        /// </summary>
        event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> _OnRButtonDblClk;
        public event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> OnRButtonDblClk
        {
            add
            {
                if (_OnRButtonDblClk == null) { _Contract.OnRButtonDblClkAdd(OnRButtonDblClk_Handler); }
                _OnRButtonDblClk += value;
            }
            remove
            {
                _OnRButtonDblClk -= value;
                if (_OnRButtonDblClk == null) { _Contract.OnRButtonDblClkRemove(OnRButtonDblClk_Handler); }
            }
        }
        /// <summary>
        /// Raised through s_OnRButtonDblClkAddFire.
        /// </summary>
        internal virtual void Fire_OnRButtonDblClk(DORSAZA.HostAddInViews.MouseEventArgs args)
        {
            if (this._OnRButtonDblClk == null) { return; }
            this._OnRButtonDblClk.Invoke(this, args);
        }

        /// <summary>
        /// Right-button up, the last of the mouse events.
        /// </summary>
        event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> _OnRButtonUp;
        public event System.EventHandler<DORSAZA.HostAddInViews.MouseEventArgs> OnRButtonUp
        {
            add
            {
                if (_OnRButtonUp == null) { _Contract.OnRButtonUpAdd(OnRButtonUp_Handler); }
                _OnRButtonUp += value;
            }
            remove
            {
                _OnRButtonUp -= value;
                if (_OnRButtonUp == null) { _Contract.OnRButtonUpRemove(OnRButtonUp_Handler); }
            }
        }
        /// <summary>
        /// Raised through s_OnRButtonUpAddFire.
        /// </summary>
        internal virtual void Fire_OnRButtonUp(DORSAZA.HostAddInViews.MouseEventArgs args)
        {
            if (this._OnRButtonUp == null) { return; }
            this._OnRButtonUp.Invoke(this, args);
        }

        /// <summary>
        /// OcxReady uses its own argument type; subscribing to it registers OnOcxReady_Handler with
        /// the contract.
        /// </summary>
        event System.EventHandler<DORSAZA.HostAddInViews.OcxReadyEventArgs> _OnOcxReady;
        public event System.EventHandler<DORSAZA.HostAddInViews.OcxReadyEventArgs> OnOcxReady
        {
            add
            {
                // As with the other events, the contract is contacted only when this list is empty
                // before the add.
                if (_OnOcxReady == null) { _Contract.OnOcxReadyAdd(OnOcxReady_Handler); }
                _OnOcxReady += value;
            }
            remove
            {
                _OnOcxReady -= value;
                if (_OnOcxReady == null) { _Contract.OnOcxReadyRemove(OnOcxReady_Handler); }
            }
        }
        /// <summary>
        /// Raised through s_OnOcxReadyAddFire; subscribers get this adapter as sender along with
        /// the OcxReadyEventArgs.
        /// </summary>
        internal virtual void Fire_OnOcxReady(DORSAZA.HostAddInViews.OcxReadyEventArgs args)
        {
            if (this._OnOcxReady == null) { return; }
            this._OnOcxReady.Invoke(this, args);
        }

        #endregion

        /// <summary>
        /// Events still subscribed are not removed from the contract here; Dispose only releases
        /// the control, the handle and the host.
        /// </summary>
        public void Dispose()
        {
            // Any exception from ReleaseOCX is swallowed, so a failing add-in side still lets the
            // handle and host below be disposed.
            try
            {
                _Contract.ReleaseOCX();
            }
            catch
            {
            }
            // Both disposals share one try block: if the handle's Dispose throws, the
            // ElementHost's Dispose is not reached, and the exception is swallowed either way.
            try
            {
                _ContractHandle.Dispose();
                _ElementHost.Dispose();
            }
            catch
            {
            }
        }
    }
}
