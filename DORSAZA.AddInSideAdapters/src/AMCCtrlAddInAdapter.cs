/*
 * Exposes a control add-in's view object through the pipeline contract, so a host can drive it
 * across the System.AddIn isolation boundary. Almost every contract member forwards straight to
 * the view given to the constructor and returns its result unchanged. GetControl is the one path
 * that builds UI. It runs its work through the AppDispatcher held in a static field, places the
 * view's Windows Forms control inside a WindowsFormsHost, and turns that host into a native handle
 * contract. Contract event handlers are wrapped into view-side delegates and stored in one
 * dictionary per event, so the matching Remove call can detach the same delegate. Defining DEBUG
 * here keeps the Debug.WriteLine calls in this file compiled in every build configuration.
 */
#define DEBUG

using System;
using System.AddIn.Pipeline;
using DORSAZA.Contracts;
using System.AddIn.Contract;
using DORSAZA.AddInViews;
using System.Diagnostics;
using System.Windows.Forms.Integration;
using System.Windows.Controls.Primitives;
using System.Windows.Automation;
using System.Windows.Forms;

namespace DORSAZA.AddInSideAdapters
{
    /// <summary>
    /// The attribute lets the System.AddIn pipeline discover this class as the add-in-side adapter.
    /// ContractBase supplies the IContract plumbing (lifetime tokens and contract queries) that
    /// every object crossing the boundary needs, and the class implements the specific contract on
    /// top of it.
    /// </summary>
    [AddInAdapter]
    public class AMCCtrlAddInAdapter : ContractBase, IAMCCtrlAddInContract
    {
        
        /// <summary>
        /// Takes the view to wrap and keeps it for the adapter's lifetime. The forwarding members
        /// below dereference it without a null check, so a null view only surfaces as an exception
        /// on first use, not here.
        /// </summary>
        public AMCCtrlAddInAdapter(IAMCCtrlAddIn addInControl)
        {
            // Stored in a readonly field, so the wrapped view cannot be swapped after
            // construction.
            this.addInControl_ = addInControl;
            
            // There is one dictionary per forwarded event, and all of them exist before any Add or
            // Remove method can run. Each maps the contract handler the host passed in to the
            // view-side delegate that was actually subscribed, which is what Remove needs in order
            // to unsubscribe.
            OnLiveInfo_handlers = new System.Collections.Generic.Dictionary<IInfoByUserEventHandlerContract, EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs>>();
            OnPlaybackInfo_handlers = new System.Collections.Generic.Dictionary<IInfoByUserEventHandlerContract, EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs>>();
            OnTriggerEventInfo_handlers = new System.Collections.Generic.Dictionary<IInfoByUserEventHandlerContract, EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs>>();
            OnDownloadInfo_handlers = new System.Collections.Generic.Dictionary<IInfoEventHandlerContract, EventHandler<DORSAZA.AddInViews.InfoEventArgs>>();
            OnMouseMove_handlers = new System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>>();
            OnLButtonDown_handlers = new System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>>();
            OnLButtonDblClk_handlers = new System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>>();
            OnLButtonUp_handlers = new System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>>();
            OnMouseHover_handlers = new System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>>();
            OnRButtonDown_handlers = new System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>>();
            OnRButtonDblClk_handlers = new System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>>();
            OnRButtonUp_handlers = new System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>>();
            // OcxReady is the only map keyed by IOcxReadyEventHandlerContract. The info events use
            // two other key types, and the eight mouse events share IMouseEventHandlerContract.
            OnOcxReady_handlers = new System.Collections.Generic.Dictionary<IOcxReadyEventHandlerContract, EventHandler<DORSAZA.AddInViews.OcxReadyEventArgs>>();

            // The dispatcher field is static. Each new adapter therefore replaces it with whatever
            // AppDispatcher.Current returns at that moment, and every instance uses the most
            // recently stored value from then on.
            ad = AppDispatcher.Current;
            // The host is created through the dispatcher rather than directly, matching
            // GetControl, which also touches the host only inside DoWork.
            ad.DoWork(new Worker(() => {
                // The instance field starts out null on a newly built adapter, so this branch
                // creates the host.
                if (winFormHost == null)
                    winFormHost = new WindowsFormsHost();
            }));
        }

        // --- view.ReleaseOCX ---
        public void ReleaseOCX()
        {
            // Forwarded directly on the calling thread, not routed through the dispatcher the way
            // GetControl is.
            addInControl_.ReleaseOCX();
        }
        /// <summary>
        /// Returns the view's control as a native handle contract the host can place in its own UI,
        /// or null when building it fails.
        /// </summary>
        public INativeHandleContract GetControl()
        {
            // The lambda below captures this variable. It is non-null on return only if DoWork has
            // run the lambda before returning and both statements in the lambda completed without
            // throwing.
            INativeHandleContract rt = null;
            // The outer try catches exceptions raised by DoWork itself, and the inner one catches
            // those raised while building the control. Both only log, so failures are not
            // propagated and the caller gets back whatever rt holds.
            try
            {
                ad.DoWork(new Worker(() => {
                    try
                    {
                        // Assigning Child puts the view's Windows Forms control inside the WPF
                        // host. A second GetControl call reassigns the child of the same host and
                        // builds a fresh handle over it.
                        winFormHost.Child = addInControl_.GetControl();
                        // ViewToContractAdapter turns the WPF host into an INativeHandleContract
                        // so the UI can cross the add-in boundary as a window handle. That result
                        // is wrapped in IMyNativeHandle before it is handed back.
                        rt = new IMyNativeHandle(FrameworkElementAdapters.ViewToContractAdapter(winFormHost));
                    }
                    catch (Exception ex)
                    {
                        // The message and stack trace go to debug output only. Because DEBUG is
                        // defined at the top of the file, these calls stay in every build, but
                        // nothing reaches the contract caller.
                        Debug.WriteLine(ex.Message);
                        Debug.WriteLine(ex.StackTrace);
                    }
                }));
            }
            catch (Exception e)
            {
                // Reached when DoWork or the Worker construction throws. rt is then returned with
                // whatever value it had when the exception arose.
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.StackTrace);
            }
            
            // Callers must handle null, which is what a failure while building the control
            // returns.
            return rt;   
        }
        
        /// <summary>
        /// The indexed overload is not available from this adapter: any call throws
        /// NotSupportedException, so hosts have to use the parameterless GetControl.
        /// </summary>
        public INativeHandleContract GetControl(int idx)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// The three test_ methods take no arguments and return nothing. Each forwards to the view
        /// method of the same name.
        /// </summary>
        public void test_live()
        {
            addInControl_.test_live();
        }
        public void test_download()
        {
            addInControl_.test_download();
        }
        public void test_playback()
        {
            addInControl_.test_playback();
        }

        // --- view.params ---
        public int ChannelCount
        {
            // Every property reads straight from the view on each access and nothing is cached
            // here. Two consecutive reads can therefore differ if the view's value changes between
            // them.
            get { return addInControl_.ChannelCount; }
        }
        
        public string SysDateTime
        {
            get { return addInControl_.SysDateTime; }
        }
        
        public string Version
        {
            get { return addInControl_.Version; }
        }
        
        public string FirmwareVer
        {
            get { return addInControl_.FirmwareVer; }
        }
        
        public int AudioChannel
        {
            get { return addInControl_.AudioChannel; }
        }
        
        public int AlarmInput
        {
            get { return addInControl_.AlarmInput; }
        }
        
        public string FileDuration
        {
            get { return addInControl_.FileDuration; }
        }
        
        public string LiveInfo
        {
            get { return addInControl_.LiveInfo; }
        }
        
        public int FocusChannel
        {
            get { return addInControl_.FocusChannel; }
        }
        
        /// <summary>
        /// Action, Username, Password and _IPAddress are the only properties with setters. Writes
        /// go straight to the view with no validation, while every other property stays read-only
        /// through the contract.
        /// </summary>
        public string Action
        {
            get { return addInControl_.Action; }
            set { addInControl_.Action = value; }
        }
        
        public string Username
        {
            get { return addInControl_.Username; }
            set { addInControl_.Username = value; }
        }
        
        public string Password
        {
            // The password passes through in both directions as a plain string, and this adapter
            // keeps no copy of it.
            get { return addInControl_.Password; }
            set { addInControl_.Password = value; }
        }
        
        public string _IPAddress
        {
            get { return addInControl_._IPAddress; }
            set { addInControl_._IPAddress = value; }
        }
        
        public string PlaybackDateTime
        {
            // PlaybackDateTime and ChannelInfo, like the other getters, return the view's string
            // exactly as the view supplies it.
            get { return addInControl_.PlaybackDateTime; }
        }
        public string ChannelInfo
        {
            get { return addInControl_.ChannelInfo; }
        }

        // --- view.methods ---
        public int IESnapshot(int uid)
        {
            // Every method in this section returns the view's int or string result unchanged. The
            // adapter neither interprets status codes nor catches exceptions, so anything thrown
            // inside the view propagates to the contract caller.
            return this.addInControl_.IESnapshot(uid);
        }
        public int SetOSDShow(int uid, int oSDKind, int flag)
        {
            return this.addInControl_.SetOSDShow(uid, oSDKind, flag);
        }
        public int SetChannelTitle(int uid, string channelTitle)
        {
            return this.addInControl_.SetChannelTitle(uid, channelTitle);
        }
        public int MultiCHDownloadPBOpen(int uid, string dVRPB_Username, string dVRPB_Password, string dVRPB_IPAddr, int dVRPB_Port, int dVRPB_Channel, int dVRPB_HddNum, string dVRPB_StartDateTime, string dVRPB_EndDateTime, int dVRPB_IsDisplay)
        {
            // The MultiCH and CGI download variants take a leading uid, while DownloadPBOpen and
            // DownloadPBClose further down take none. Argument lists are forwarded exactly as
            // given, including credentials, address, port and the start and end date-time strings.
            return this.addInControl_.MultiCHDownloadPBOpen(uid, dVRPB_Username, dVRPB_Password, dVRPB_IPAddr, dVRPB_Port, dVRPB_Channel, dVRPB_HddNum, dVRPB_StartDateTime, dVRPB_EndDateTime, dVRPB_IsDisplay);
        }
        public int MultiCHDownloadPBControl(int uid, int playControl, int playDirection, int playSpeed)
        {
            return this.addInControl_.MultiCHDownloadPBControl(uid, playControl, playDirection, playSpeed);
        }
        public int MultiCHDownloadPBClose(int uid)
        {
            return this.addInControl_.MultiCHDownloadPBClose(uid);
        }
        public int MultiCHDownloadPBExtraControl(int uid, int lParam1, int lParam2, int lParam3, int lParam4)
        {
            // The four lParam values reach the view positionally, in the order received; the
            // adapter attaches no meaning to them.
            return this.addInControl_.MultiCHDownloadPBExtraControl(uid, lParam1, lParam2, lParam3, lParam4);
        }
        public int ReConstructStart(int uid, string filepath, int lParam1, int lParam2)
        {
            return this.addInControl_.ReConstructStart(uid, filepath, lParam1, lParam2);
        }
        public int ReConstructStop(int uid)
        {
            return this.addInControl_.ReConstructStop(uid);
        }
        public string GetMultiCHDownloadPBPercent(int uid)
        {
            return this.addInControl_.GetMultiCHDownloadPBPercent(uid);
        }
        public int SetIconShow(int uid, int iconKind, int flag)
        {
            return this.addInControl_.SetIconShow(uid, iconKind, flag);
        }
        public int MultiCHDownloadPBCloseAll(int uid)
        {
            return this.addInControl_.MultiCHDownloadPBCloseAll(uid);
        }
        public int SetBorderShow(int uid, int machineKind, int flag)
        {
            return this.addInControl_.SetBorderShow(uid, machineKind, flag);
        }
        public int SetNetworkIndependentOn(int uid)
        {
            return this.addInControl_.SetNetworkIndependentOn(uid);
        }
        public int SetNetworkIndependentOff(int uid)
        {
            return this.addInControl_.SetNetworkIndependentOff(uid);
        }
        public int AlarmRecordOn(int uid)
        {
            return this.addInControl_.AlarmRecordOn(uid);
        }
        public int AlarmRecordOff(int uid)
        {
            return this.addInControl_.AlarmRecordOff(uid);
        }
        public int SetRecordFileSize(int recordfilesize)
        {
            // SetRecordFileSize, SetScaleView and SetSelectChannel take no uid. Their single int
            // reaches the view unchanged, with no range check here.
            return this.addInControl_.SetRecordFileSize(recordfilesize);
        }
        public int SetScaleView(int scaleindex)
        {
            return this.addInControl_.SetScaleView(scaleindex);
        }
        public int SetSelectChannel(int selectchannel)
        {
            return this.addInControl_.SetSelectChannel(selectchannel);
        }
        public int DownloadPBControl(int playControl, int playDirection, int playSpeed)
        {
            // DownloadPBControl and DownloadPBExtraControl carry no uid, unlike their MultiCH
            // counterparts above. Their values are forwarded in the order received.
            return this.addInControl_.DownloadPBControl(playControl, playDirection, playSpeed);
        }
        public int DownloadPBExtraControl(int lParam1, int lParam2, int lParam3, int lParam4)
        {
            return this.addInControl_.DownloadPBExtraControl(lParam1, lParam2, lParam3, lParam4);
        }
        public int AVC_GetNATSyncInfo(string pServerName, int lServerPort)
        {
            // The server name and port are forwarded exactly as received; the adapter does not
            // resolve or check them.
            return this.addInControl_.AVC_GetNATSyncInfo(pServerName, lServerPort);
        }
        public int AVC_Request(int uid, string user, string cGI)
        {
            return this.addInControl_.AVC_Request(uid, user, cGI);
        }
        public int AudioOutOn(int uid)
        {
            return this.addInControl_.AudioOutOn(uid);
        }
        public int AudioOutOff(int uid)
        {
            return this.addInControl_.AudioOutOff(uid);
        }
        public int DecodeOn(int uid)
        {
            return this.addInControl_.DecodeOn(uid);
        }
        public int DecodeOff(int uid)
        {
            return this.addInControl_.DecodeOff(uid);
        }
        public int PTZOn(int uid)
        {
            return this.addInControl_.PTZOn(uid);
        }
        public int PTZOff(int uid)
        {
            return this.addInControl_.PTZOff(uid);
        }
        public int SetTransferMethod(string transferMethod)
        {
            return this.addInControl_.SetTransferMethod(transferMethod);
        }
        public int DownloadFilePath(string filepath)
        {
            return this.addInControl_.DownloadFilePath(filepath);
        }
        public int SetFlip(int uid, int isFlip)
        {
            return this.addInControl_.SetFlip(uid, isFlip);
        }
        public int InitDeviceCmd(int uid, string info)
        {
            return this.addInControl_.InitDeviceCmd(uid, info);
        }
        public int SetResizeResolution(int uid, int isResize)
        {
            return this.addInControl_.SetResizeResolution(uid, isResize);
        }
        public int SetPlusMinusChannel(int uid, int action)
        {
            return this.addInControl_.SetPlusMinusChannel(uid, action);
        }
        public int SetSequence(int uid, int action, int isSequence)
        {
            return this.addInControl_.SetSequence(uid, action, isSequence);
        }
        public int SetFocusRectFlag(int flag)
        {
            return this.addInControl_.SetFocusRectFlag(flag);
        }
        public int SetAudioChannel(int channel)
        {
            return this.addInControl_.SetAudioChannel(channel);
        }
        public int SetOverlayFlag(int flag)
        {
            return this.addInControl_.SetOverlayFlag(flag);
        }
        public string GetServerConfig(string userInfo, string cgiInfo)
        {
            return this.addInControl_.GetServerConfig(userInfo, cgiInfo);
        }
        public int LiveOpen(int uid, string ip, int port, string uname, string upassword)
        {
            // This LiveOpen, and the LiveClose, PlaybackOpen and PlaybackClose methods near it,
            // each have an overload taking an extra leading ctlId further down. Every overload
            // forwards to the view overload with the same parameter list.
            return this.addInControl_.LiveOpen(uid, ip, port, uname, upassword);
        }
        public int LiveClose(int uid)
        {
            return this.addInControl_.LiveClose(uid);
        }
        public int SetDeviceCmd(int uid, int cmd)
        {
            return this.addInControl_.SetDeviceCmd(uid, cmd);
        }
        public int DownloadPBOpen(string dVRPB_Username, string dVRPB_Password, string dVRPB_IPAddr, int dVRPB_Port, int dVRPB_Channel, int dVRPB_HddNum, string dVRPB_StartDateTime, string dVRPB_EndDateTime, int dVRPB_IsDisplay)
        {
            return this.addInControl_.DownloadPBOpen(dVRPB_Username, dVRPB_Password, dVRPB_IPAddr, dVRPB_Port, dVRPB_Channel, dVRPB_HddNum, dVRPB_StartDateTime, dVRPB_EndDateTime, dVRPB_IsDisplay);
        }
        public int DownloadPBClose(int reserve)
        {
            return this.addInControl_.DownloadPBClose(reserve);
        }
        public int PlaybackOpen(int uid, string filepath)
        {
            return this.addInControl_.PlaybackOpen(uid, filepath);
        }
        public int PlaybackClose(int uid)
        {
            return this.addInControl_.PlaybackClose(uid);
        }
        public int PlaybackControl(int uid, int playControl, int playDirection, int playSpeed)
        {
            return this.addInControl_.PlaybackControl(uid, playControl, playDirection, playSpeed);
        }
        public int SaveCurrentImage(string filepath, int nFormat)
        {
            // nFormat passes through as a raw int; no mapping to any image format happens in this
            // adapter.
            return this.addInControl_.SaveCurrentImage(filepath, nFormat);
        }
        public int AudioOn(int uid)
        {
            return this.addInControl_.AudioOn(uid);
        }
        public int AudioOff(int uid)
        {
            return this.addInControl_.AudioOff(uid);
        }
        public int DvrPBOpen(int uid, string search)
        {
            return this.addInControl_.DvrPBOpen(uid, search);
        }
        public int DvrPBClose(int uid)
        {
            return this.addInControl_.DvrPBClose(uid);
        }
        public int SetMotDetChannel(int channel)
        {
            return this.addInControl_.SetMotDetChannel(channel);
        }
        public int SetMotDetInfo(string motInfo)
        {
            return this.addInControl_.SetMotDetInfo(motInfo);
        }
        public int RecordOn(int uid, string filepath)
        {
            // The file path is forwarded as given; the adapter neither checks it nor creates
            // anything at it.
            return this.addInControl_.RecordOn(uid, filepath);
        }
        public int RecordOff(int uid)
        {
            return this.addInControl_.RecordOff(uid);
        }
        public int SetStreamFormat(string streamFormat)
        {
            return this.addInControl_.SetStreamFormat(streamFormat);
        }
        public int SetAutoRelogin(int uid, int count, int milliseconds)
        {
            // The retry count and interval in milliseconds are forwarded unchanged; zero or
            // negative values are not filtered here.
            return this.addInControl_.SetAutoRelogin(uid, count, milliseconds);
        }
        public int LiveOpen(int ctlId, int uid, string ip, int port, string uname, string upassword)
        {
            // ctlId comes before uid here. Both are ints, so a call that swaps them still compiles
            // and reaches the view with the values exchanged.
            return this.addInControl_.LiveOpen(ctlId, uid, ip, port, uname, upassword);
        }
        public int LiveClose(int ctlId, int uid)
        {
            return this.addInControl_.LiveClose(ctlId, uid);
        }
        public int PlaybackOpen(int ctlId, int uid, string filepath)
        {
            return this.addInControl_.PlaybackOpen(ctlId, uid, filepath);
        }
        public int PlaybackClose(int ctlId, int uid)
        {
            return this.addInControl_.PlaybackClose(ctlId, uid);
        }
        public int SetStreamFormatMode(int uid, string ip, int port, string uname, string upassword, int streamformatmode)
        {
            // Credentials and address are passed explicitly alongside uid rather than taken from
            // the Username, Password and _IPAddress properties. Nothing in this adapter links the
            // two.
            return this.addInControl_.SetStreamFormatMode(uid, ip, port, uname, upassword, streamformatmode);
        }
        public int SetOCXId(int ocxUId)
        {
            return this.addInControl_.SetOCXId(ocxUId);
        }
        public int SetIPPort(int devicekind, string ip, int port)
        {
            return this.addInControl_.SetIPPort(devicekind, ip, port);
        }
        public int SetAVHChannel(int uId, int avhChannel)
        {
            return this.addInControl_.SetAVHChannel(uId, avhChannel);
        }
        public int CreateRelayServer()
        {
            return this.addInControl_.CreateRelayServer();
        }
        public int SetResolution(string resolution)
        {
            return this.addInControl_.SetResolution(resolution);
        }
        public int CGIDownloadPBOpen(int uid, string DVRPB_Username, string DVRPB_Password, string DVRPB_IPAddr, int DVRPB_Port, int DVRPB_Channel, int DVRPB_HddNum, string DVRPB_StartDateTime, string DVRPB_EndDateTime, int DVRPB_IsDisplay)
        {
            // These parameters use DVRPB_ capitalisation, unlike MultiCHDownloadPBOpen, but the
            // order is the same and everything is forwarded positionally.
            return this.addInControl_.CGIDownloadPBOpen(uid, DVRPB_Username, DVRPB_Password, DVRPB_IPAddr, DVRPB_Port, DVRPB_Channel, DVRPB_HddNum, DVRPB_StartDateTime, DVRPB_EndDateTime, DVRPB_IsDisplay);
        }
        public int CGIDownloadPBClose(int uid)
        {
            return this.addInControl_.CGIDownloadPBClose(uid);
        }
        public int CGIDownloadPBControl(int lParam1, int lParam2, int lParam3, int lParam4)
        {
            // CGIDownloadPBControl has no uid, although CGIDownloadPBExtraControl below takes one.
            // Both forward their lParam values in order.
            return this.addInControl_.CGIDownloadPBControl(lParam1, lParam2, lParam3, lParam4);
        }
        public int CGIDownloadPBExtraControl(int uid, int lParam1, int lParam2, int lParam3, int lParam4)
        {
            return this.addInControl_.CGIDownloadPBExtraControl(uid, lParam1, lParam2, lParam3, lParam4);
        }
        public int SetSwitchResolution(int uid, string resolution)
        {
            return this.addInControl_.SetSwitchResolution(uid, resolution);
        }
        public int SetSingleChannel(int uid, int channel)
        {
            return this.addInControl_.SetSingleChannel(uid, channel);
        }
        public int SetMobilePath(int uid, int mobilepath)
        {
            return this.addInControl_.SetMobilePath(uid, mobilepath);
        }
        public int SetMonitor(int uid, int flag)
        {
            return this.addInControl_.SetMonitor(uid, flag);
        }
        public int SetRectRGBColor(int uid, int rcolor, int gcolor, int bcolor)
        {
            // The three colour components arrive as separate ints and no range is checked here.
            return this.addInControl_.SetRectRGBColor(uid, rcolor, gcolor, bcolor);
        }
        public int SetDrag(int flag)
        {
            return this.addInControl_.SetDrag(flag);
        }
        public int CGIDownloadPBSeek(int uid, string seektime, int seekpos)
        {
            // Both the seek time string and the seek position are forwarded; the adapter does not
            // choose between them.
            return this.addInControl_.CGIDownloadPBSeek(uid, seektime, seekpos);
        }
        public int SetAutoFocus(int flag)
        {
            return this.addInControl_.SetAutoFocus(flag);
        }

        // --- view.event ---
        public virtual void OnLiveInfoAdd(IInfoByUserEventHandlerContract handler)
        {
            // The contract handler is wrapped in a view-side adapter, and that wrapper's Handler
            // delegate is what gets subscribed. A new wrapper is created on every call, so the
            // dictionary entry is how the delegate actually subscribed is found again.
            EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs> vehv = new IInfoByUserEventHandlerContractToViewAddInAdapter(handler).Handler;
            this.addInControl_.OnLiveInfo += vehv;
            // The indexer keeps one delegate per handler. Adding the same handler twice subscribes
            // both wrappers' delegates to the view event, while the dictionary then holds only the
            // second one.
            OnLiveInfo_handlers[handler] = vehv;
        }
        public virtual void OnLiveInfoRemove(IInfoByUserEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs> vehv;
            // A handler that was never added, or was already removed, is skipped without any
            // error.
            if (OnLiveInfo_handlers.TryGetValue(handler, out vehv))
            {
                OnLiveInfo_handlers.Remove(handler);
                // Unsubscribes the stored delegate, the same instance that OnLiveInfoAdd
                // subscribed.
                this.addInControl_.OnLiveInfo -= vehv;
            }
        }
        public virtual void OnPlaybackInfoAdd(IInfoByUserEventHandlerContract handler)
        {
            // The remaining Add and Remove pairs repeat the OnLiveInfo pattern, each with its own
            // dictionary and view event.
            EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs> vehv = new IInfoByUserEventHandlerContractToViewAddInAdapter(handler).Handler;
            this.addInControl_.OnPlaybackInfo += vehv;
            OnPlaybackInfo_handlers[handler] = vehv;
        }
        public virtual void OnPlaybackInfoRemove(IInfoByUserEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs> vehv;
            if (OnPlaybackInfo_handlers.TryGetValue(handler, out vehv))
            {
                OnPlaybackInfo_handlers.Remove(handler);
                this.addInControl_.OnPlaybackInfo -= vehv;
            }
        }
        public virtual void OnTriggerEventInfoAdd(IInfoByUserEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs> vehv = new IInfoByUserEventHandlerContractToViewAddInAdapter(handler).Handler;
            this.addInControl_.OnTriggerEventInfo += vehv;
            OnTriggerEventInfo_handlers[handler] = vehv;
        }
        public virtual void OnTriggerEventInfoRemove(IInfoByUserEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs> vehv;
            if (OnTriggerEventInfo_handlers.TryGetValue(handler, out vehv))
            {
                OnTriggerEventInfo_handlers.Remove(handler);
                this.addInControl_.OnTriggerEventInfo -= vehv;
            }
        }
        public virtual void OnDownloadInfoAdd(IInfoEventHandlerContract handler)
        {
            // Download info uses its own contract and args types, so it has a separate wrapper
            // type and a dictionary keyed by IInfoEventHandlerContract.
            EventHandler<DORSAZA.AddInViews.InfoEventArgs> vehv = new IInfoEventHandlerContractToViewAddInAdapter(handler).Handler;
            this.addInControl_.OnDownloadInfo += vehv;
            OnDownloadInfo_handlers[handler] = vehv;
        }
        public virtual void OnDownloadInfoRemove(IInfoEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.InfoEventArgs> vehv;
            if (OnDownloadInfo_handlers.TryGetValue(handler, out vehv))
            {
                OnDownloadInfo_handlers.Remove(handler);
                this.addInControl_.OnDownloadInfo -= vehv;
            }
        }
        public virtual void OnMouseMoveAdd(IMouseEventHandlerContract handler)
        {
            // All eight mouse events share IMouseEventHandlerContract and MouseEventArgs but keep
            // separate dictionaries. One contract handler can therefore be added to several mouse
            // events and removed from each independently.
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv = new IMouseEventHandlerContractToViewAddInAdapter(handler).Handler;
            this.addInControl_.OnMouseMove += vehv;
            OnMouseMove_handlers[handler] = vehv;
        }
        public virtual void OnMouseMoveRemove(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv;
            if (OnMouseMove_handlers.TryGetValue(handler, out vehv))
            {
                OnMouseMove_handlers.Remove(handler);
                this.addInControl_.OnMouseMove -= vehv;
            }
        }
        public virtual void OnLButtonDownAdd(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv = new IMouseEventHandlerContractToViewAddInAdapter(handler).Handler;
            this.addInControl_.OnLButtonDown += vehv;
            OnLButtonDown_handlers[handler] = vehv;
        }
        public virtual void OnLButtonDownRemove(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv;
            if (OnLButtonDown_handlers.TryGetValue(handler, out vehv))
            {
                OnLButtonDown_handlers.Remove(handler);
                this.addInControl_.OnLButtonDown -= vehv;
            }
        }
        public virtual void OnLButtonDblClkAdd(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv = new IMouseEventHandlerContractToViewAddInAdapter(handler).Handler;
            this.addInControl_.OnLButtonDblClk += vehv;
            OnLButtonDblClk_handlers[handler] = vehv;
        }
        public virtual void OnLButtonDblClkRemove(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv;
            if (OnLButtonDblClk_handlers.TryGetValue(handler, out vehv))
            {
                OnLButtonDblClk_handlers.Remove(handler);
                this.addInControl_.OnLButtonDblClk -= vehv;
            }
        }
        public virtual void OnLButtonUpAdd(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv = new IMouseEventHandlerContractToViewAddInAdapter(handler).Handler;
            this.addInControl_.OnLButtonUp += vehv;
            OnLButtonUp_handlers[handler] = vehv;
        }
        public virtual void OnLButtonUpRemove(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv;
            if (OnLButtonUp_handlers.TryGetValue(handler, out vehv))
            {
                OnLButtonUp_handlers.Remove(handler);
                this.addInControl_.OnLButtonUp -= vehv;
            }
        }
        public virtual void OnMouseHoverAdd(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv = new IMouseEventHandlerContractToViewAddInAdapter(handler).Handler;
            this.addInControl_.OnMouseHover += vehv;
            OnMouseHover_handlers[handler] = vehv;
        }
        public virtual void OnMouseHoverRemove(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv;
            if (OnMouseHover_handlers.TryGetValue(handler, out vehv))
            {
                OnMouseHover_handlers.Remove(handler);
                this.addInControl_.OnMouseHover -= vehv;
            }
        }
        public virtual void OnRButtonDownAdd(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv = new IMouseEventHandlerContractToViewAddInAdapter(handler).Handler;
            this.addInControl_.OnRButtonDown += vehv;
            OnRButtonDown_handlers[handler] = vehv;
        }
        public virtual void OnRButtonDownRemove(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv;
            if (OnRButtonDown_handlers.TryGetValue(handler, out vehv))
            {
                OnRButtonDown_handlers.Remove(handler);
                this.addInControl_.OnRButtonDown -= vehv;
            }
        }
        public virtual void OnRButtonDblClkAdd(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv = new IMouseEventHandlerContractToViewAddInAdapter(handler).Handler;
            this.addInControl_.OnRButtonDblClk += vehv;
            OnRButtonDblClk_handlers[handler] = vehv;
        }
        public virtual void OnRButtonDblClkRemove(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv;
            if (OnRButtonDblClk_handlers.TryGetValue(handler, out vehv))
            {
                OnRButtonDblClk_handlers.Remove(handler);
                this.addInControl_.OnRButtonDblClk -= vehv;
            }
        }
        public virtual void OnRButtonUpAdd(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv = new IMouseEventHandlerContractToViewAddInAdapter(handler).Handler;
            this.addInControl_.OnRButtonUp += vehv;
            OnRButtonUp_handlers[handler] = vehv;
        }
        public virtual void OnRButtonUpRemove(IMouseEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.MouseEventArgs> vehv;
            if (OnRButtonUp_handlers.TryGetValue(handler, out vehv))
            {
                OnRButtonUp_handlers.Remove(handler);
                this.addInControl_.OnRButtonUp -= vehv;
            }
        }
        public virtual void OnOcxReadyAdd(IOcxReadyEventHandlerContract handler)
        {
            // OcxReady has its own contract, args type and wrapper, but the add and remove
            // bookkeeping is the same as for the other events.
            EventHandler<DORSAZA.AddInViews.OcxReadyEventArgs> vehv = new IOcxReadyEventHandlerContractToViewAddInAdapter(handler).Handler;
            this.addInControl_.OnOcxReady += vehv;
            OnOcxReady_handlers[handler] = vehv;
        }
        public virtual void OnOcxReadyRemove(IOcxReadyEventHandlerContract handler)
        {
            EventHandler<DORSAZA.AddInViews.OcxReadyEventArgs> vehv;
            if (OnOcxReady_handlers.TryGetValue(handler, out vehv))
            {
                OnOcxReady_handlers.Remove(handler);
                this.addInControl_.OnOcxReady -= vehv;
            }
        }

        /// <summary>
        /// Returns the view passed to the constructor, giving code in this assembly a way back from
        /// the contract adapter to the object it wraps.
        /// </summary>
        internal DORSAZA.AddInViews.IAMCCtrlAddIn GetSourceView()
        {
            return this.addInControl_;
        }

        /// <summary>
        /// The view every contract member delegates to; it is set once, in the constructor.
        /// </summary>
        private readonly DORSAZA.AddInViews.IAMCCtrlAddIn addInControl_;
        /// <summary>
        /// Created through the dispatcher in the constructor and reused by every GetControl call as
        /// the container for the view's control.
        /// </summary>
        System.Windows.Forms.Integration.WindowsFormsHost winFormHost;
        /// <summary>
        /// Static, so shared by all instances and overwritten by each constructor call.
        /// </summary>
        static AppDispatcher ad;

        /// <summary>
        /// Per-event maps from contract handler to subscribed view delegate. The Add methods fill
        /// them and the Remove methods empty them one entry at a time; this class never clears any
        /// of them as a whole.
        /// </summary>
        private System.Collections.Generic.Dictionary<IInfoByUserEventHandlerContract, EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs>> OnLiveInfo_handlers;
        private System.Collections.Generic.Dictionary<IInfoByUserEventHandlerContract, EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs>> OnPlaybackInfo_handlers;
        private System.Collections.Generic.Dictionary<IInfoByUserEventHandlerContract, EventHandler<DORSAZA.AddInViews.InfoByUserEventArgs>> OnTriggerEventInfo_handlers;
        private System.Collections.Generic.Dictionary<IInfoEventHandlerContract, EventHandler<DORSAZA.AddInViews.InfoEventArgs>> OnDownloadInfo_handlers;
        private System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>> OnMouseMove_handlers;
        private System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>> OnLButtonDown_handlers;
        private System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>> OnLButtonDblClk_handlers;
        private System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>> OnLButtonUp_handlers;
        private System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>> OnMouseHover_handlers;
        private System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>> OnRButtonDown_handlers;
        private System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>> OnRButtonDblClk_handlers;
        private System.Collections.Generic.Dictionary<IMouseEventHandlerContract, EventHandler<DORSAZA.AddInViews.MouseEventArgs>> OnRButtonUp_handlers;
        private System.Collections.Generic.Dictionary<IOcxReadyEventHandlerContract, EventHandler<DORSAZA.AddInViews.OcxReadyEventArgs>> OnOcxReady_handlers;
    }

}
