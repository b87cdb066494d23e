// Plain stand-in for the aximp wrapper of the Melbetra camera ActiveX control (AxMelbetraMediaControlLib.AxAMCCtrl),
// which needs Windows COM: a WinForms control that shows no video. LiveOpen logs in to the camera with an
// authenticated HTTP GET of its Login.cgi and raises OnLiveInfo with the camera's answer; get_AVC_Request and
// GetServerConfig do the authenticated HTTP GET of the CGI URL they are given; WinForms mouse input raises the mouse
// events and a created window OnOcxReady. The other commands only answer 1 (done).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace AxMelbetraMediaControlLib
{
    public delegate void _IAMCCtrlEvents_OnOcxReadyEventHandler(object sender, _IAMCCtrlEvents_OnOcxReadyEvent e);

    public class _IAMCCtrlEvents_OnOcxReadyEvent
    {
        public int status;

        public _IAMCCtrlEvents_OnOcxReadyEvent(int status) { this.status = status; }
    }

    public delegate void _IAMCCtrlEvents_OnMouseMoveEventHandler(object sender, _IAMCCtrlEvents_OnMouseMoveEvent e);

    public class _IAMCCtrlEvents_OnMouseMoveEvent
    {
        public int nButton;
        public int fx;
        public int fy;

        public _IAMCCtrlEvents_OnMouseMoveEvent(int nButton, int fx, int fy) { this.nButton = nButton; this.fx = fx; this.fy = fy; }
    }

    public delegate void _IAMCCtrlEvents_OnLButtonDownEventHandler(object sender, _IAMCCtrlEvents_OnLButtonDownEvent e);

    public class _IAMCCtrlEvents_OnLButtonDownEvent
    {
        public int nButton;
        public int fx;
        public int fy;

        public _IAMCCtrlEvents_OnLButtonDownEvent(int nButton, int fx, int fy) { this.nButton = nButton; this.fx = fx; this.fy = fy; }
    }

    public delegate void _IAMCCtrlEvents_OnLButtonDblClkEventHandler(object sender, _IAMCCtrlEvents_OnLButtonDblClkEvent e);

    public class _IAMCCtrlEvents_OnLButtonDblClkEvent
    {
        public int nButton;
        public int fx;
        public int fy;

        public _IAMCCtrlEvents_OnLButtonDblClkEvent(int nButton, int fx, int fy) { this.nButton = nButton; this.fx = fx; this.fy = fy; }
    }

    public delegate void _IAMCCtrlEvents_OnLButtonUpEventHandler(object sender, _IAMCCtrlEvents_OnLButtonUpEvent e);

    public class _IAMCCtrlEvents_OnLButtonUpEvent
    {
        public int nButton;
        public int fx;
        public int fy;

        public _IAMCCtrlEvents_OnLButtonUpEvent(int nButton, int fx, int fy) { this.nButton = nButton; this.fx = fx; this.fy = fy; }
    }

    public delegate void _IAMCCtrlEvents_OnMouseHoverEventHandler(object sender, _IAMCCtrlEvents_OnMouseHoverEvent e);

    public class _IAMCCtrlEvents_OnMouseHoverEvent
    {
        public int nButton;
        public int fx;
        public int fy;
        public int nHoverCH;

        public _IAMCCtrlEvents_OnMouseHoverEvent(int nButton, int fx, int fy, int nHoverCH) { this.nButton = nButton; this.fx = fx; this.fy = fy; this.nHoverCH = nHoverCH; }
    }

    public delegate void _IAMCCtrlEvents_OnRButtonDownEventHandler(object sender, _IAMCCtrlEvents_OnRButtonDownEvent e);

    public class _IAMCCtrlEvents_OnRButtonDownEvent
    {
        public int nButton;
        public int fx;
        public int fy;

        public _IAMCCtrlEvents_OnRButtonDownEvent(int nButton, int fx, int fy) { this.nButton = nButton; this.fx = fx; this.fy = fy; }
    }

    public delegate void _IAMCCtrlEvents_OnRButtonDblClkEventHandler(object sender, _IAMCCtrlEvents_OnRButtonDblClkEvent e);

    public class _IAMCCtrlEvents_OnRButtonDblClkEvent
    {
        public int nButton;
        public int fx;
        public int fy;

        public _IAMCCtrlEvents_OnRButtonDblClkEvent(int nButton, int fx, int fy) { this.nButton = nButton; this.fx = fx; this.fy = fy; }
    }

    public delegate void _IAMCCtrlEvents_OnRButtonUpEventHandler(object sender, _IAMCCtrlEvents_OnRButtonUpEvent e);

    public class _IAMCCtrlEvents_OnRButtonUpEvent
    {
        public int nButton;
        public int fx;
        public int fy;

        public _IAMCCtrlEvents_OnRButtonUpEvent(int nButton, int fx, int fy) { this.nButton = nButton; this.fx = fx; this.fy = fy; }
    }

    public delegate void _IAMCCtrlEvents_OnLiveInfoEventHandler(object sender, _IAMCCtrlEvents_OnLiveInfoEvent e);

    public class _IAMCCtrlEvents_OnLiveInfoEvent
    {
        public int uid;
        public string info;

        public _IAMCCtrlEvents_OnLiveInfoEvent(int uid, string info) { this.uid = uid; this.info = info; }
    }

    public delegate void _IAMCCtrlEvents_OnEventInfoEventHandler(object sender, _IAMCCtrlEvents_OnEventInfoEvent e);

    public class _IAMCCtrlEvents_OnEventInfoEvent
    {
        public int uid;
        public string info;

        public _IAMCCtrlEvents_OnEventInfoEvent(int uid, string info) { this.uid = uid; this.info = info; }
    }

    /// <summary>
    /// Derives from Control, not from AxHost as aximp-generated wrappers do, so no COM control is
    /// created or hosted. OcxState is a plain property that nothing here reads, and BeginInit and
    /// EndInit do nothing.
    /// </summary>
    public class AxAMCCtrl : Control, ISupportInitialize
    {
        readonly Dictionary<int, string> live = new Dictionary<int, string>();
        int focusChannel;

        public event _IAMCCtrlEvents_OnOcxReadyEventHandler OnOcxReady;
        public new event _IAMCCtrlEvents_OnMouseMoveEventHandler OnMouseMove;
        public event _IAMCCtrlEvents_OnLButtonDownEventHandler OnLButtonDown;
        public event _IAMCCtrlEvents_OnLButtonDblClkEventHandler OnLButtonDblClk;
        public event _IAMCCtrlEvents_OnLButtonUpEventHandler OnLButtonUp;
        public new event _IAMCCtrlEvents_OnMouseHoverEventHandler OnMouseHover;
        public event _IAMCCtrlEvents_OnRButtonDownEventHandler OnRButtonDown;
        public event _IAMCCtrlEvents_OnRButtonDblClkEventHandler OnRButtonDblClk;
        public event _IAMCCtrlEvents_OnRButtonUpEventHandler OnRButtonUp;
        public event _IAMCCtrlEvents_OnLiveInfoEventHandler OnLiveInfo;
        public event _IAMCCtrlEvents_OnEventInfoEventHandler OnEventInfo;

        public AxHost.State OcxState { get; set; }
        public void BeginInit() { }
        public void EndInit() { }

        public string Action { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string _IPAddress { get; set; }
        public int GetChannelCount => 16;
        public string GetSysDateTime => DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        public string GetVersion => "1.0.0.0";
        public string GetFirmwareVer => "1.0.0";
        public int GetAlarmInput => 0;
        public string GetFileDuration => "0";
        public string GetLiveInfo { get; private set; }
        public int GetFocusChannel => focusChannel;
        public string GetPlaybackDateTime => "";
        public string GetChannelInfo => "";
        public int CreateRelayServer => 1;
        public void test_live() { }
        public void test_download() { }
        public void test_playback() { }
        public int get_SetSelectChannel(int selectchannel) { focusChannel = selectchannel; return 1; }
        public string get_GetMultiCHDownloadPBPercent(int uid) => "0";

        /// <summary>
        /// An aximp wrapper checks whether its COM object exists and throws
        /// AxHost.InvalidActiveXStateException if it does not. These commands skip that check and
        /// return 1 in any state, ignoring their arguments.
        /// </summary>
        public int get_AudioOutOn(int uid) => 1;
        public int get_AudioOutOff(int uid) => 1;
        public int get_DecodeOn(int uid) => 1;
        public int get_DecodeOff(int uid) => 1;
        public int get_PTZOn(int uid) => 1;
        public int get_PTZOff(int uid) => 1;
        public int get_SetTransferMethod(string transferMethod) => 1;
        public int get_DownloadFilePath(string filepath) => 1;
        public int get_SetFlip(int uid, int isFlip) => 1;
        public int get_InitDeviceCmd(int uid, string info) => 1;
        public int get_SetResizeResolution(int uid, int isResize) => 1;
        public int get_SetPlusMinusChannel(int uid, int action) => 1;
        public int get_SetSequence(int uid, int action, int isSequence) => 1;
        public int get_SetFocusRectFlag(int flag) => 1;
        public int get_SetOverlayFlag(int flag) => 1;
        public int get_SetMotDetChannel(int channel) => 1;
        public int get_SetMotDetInfo(string motInfo) => 1;
        public int get_RecordOn(int uid, string filepath) => 1;
        public int get_RecordOff(int uid) => 1;
        public int get_SetStreamFormat(string streamFormat) => 1;
        public int get_SetStreamFormatMode(int uid, string ip, int port, string uname, string upassword, int streamformatmode) => 1;
        public int get_SetOCXID(int ocxUId) => 1;
        public int get_SetIPPort(int devicekind, string ip, int port) => 1;
        public int get_SetAVHChannel(int uId, int avhChannel) => 1;
        public int get_SetResolution(string resolution) => 1;
        public int get_CGIDownloadPBOpen(int uid, string user, string password, string ip, int port, int channel, int hddNum, string startDateTime, string endDateTime, int isDisplay) => 1;
        public int get_CGIDownloadPBClose(int uid) => 1;
        public int get_CGIDownloadPBControl(int lParam1, int lParam2, int lParam3, int lParam4) => 1;
        public int get_CGIDownloadPBExtraControl(int uid, int lParam1, int lParam2, int lParam3, int lParam4) => 1;
        public int get_CGIDownloadPBSeek(int uid, string seektime, int seekpos) => 1;
        public int get_SetSwitchResolution(int uid, string resolution) => 1;
        public int get_SetSingleChannel(int uid, int channel) => 1;
        public int get_SetMobilePath(int uid, int mobilepath) => 1;
        public int get_SetMonitor(int uid, int flag) => 1;
        public int get_SetRectRGBColor(int uid, int rcolor, int gcolor, int bcolor) => 1;
        public int get_SetDrag(int flag) => 1;
        public int get_SetAutoFocus(int flag) => 1;
        public int get_IESnapshot(int uid) => 1;
        public int get_SetOSDShow(int uid, int oSDKind, int flag) => 1;
        public int get_SetChannelTitle(int uid, string channelTitle) => 1;
        public int get_MultiCHDownloadPBOpen(int uid, string user, string password, string ip, int port, int channel, int hddNum, string startDateTime, string endDateTime, int isDisplay) => 1;
        public int get_MultiCHDownloadPBControl(int uid, int playControl, int playDirection, int playSpeed) => 1;
        public int get_MultiCHDownloadPBClose(int uid) => 1;
        public int get_MultiCHDownloadPBExtraControl(int uid, int lParam1, int lParam2, int lParam3, int lParam4) => 1;
        public int get_MultiCHDownloadPBCloseAll(int uid) => 1;
        public int get_ReConstructStart(int uid, string filepath, int lParam1, int lParam2) => 1;
        public int get_ReConstructStop(int uid) => 1;
        public int get_SetIconShow(int uid, int iconKind, int flag) => 1;
        public int get_SetBorderShow(int uid, int machineKind, int flag) => 1;
        public int get_SetNetworkIndependentOn(int uid) => 1;
        public int get_SetNetworkIndependentOff(int uid) => 1;
        public int get_AlarmRecordOn(int uid) => 1;
        public int get_AlarmRecordOff(int uid) => 1;
        public int get_SetRecordFileSize(int recordfilesize) => 1;
        public int get_SetScaleView(int scaleindex) => 1;
        public int get_DownloadPBControl(int playControl, int playDirection, int playSpeed) => 1;
        public int get_DownloadPBExtraControl(int lParam1, int lParam2, int lParam3, int lParam4) => 1;
        public int get_AVC_GetNATSyncInfo(string pServerName, int lServerPort) => 1;
        public int SetAutoRelogin(int uid, int count, int milliseconds) => 1;
        public int SetDeviceCmd(int uid, int cmd) => 1;
        public int DownloadPBOpen(string user, string password, string ip, int port, int channel, int hddNum, string startDateTime, string endDateTime, int isDisplay) => 1;
        public int DownloadPBClose(int reserve) => 1;
        public int PlaybackOpen(int uid, string filepath) => 1;
        public int PlaybackClose(int uid) => 1;
        public int PlaybackControl(int uid, int playControl, int playDirection, int playSpeed) => 1;
        public int AudioOn(int uid) => 1;
        public int AudioOff(int uid) => 1;
        public int DvrPBOpen(int uid, string search) => 1;
        public int DvrPBClose(int uid) => 1;

        /// <summary>1 when the camera at ip:port accepts the login, else 0.</summary>
        public int LiveOpen(int uid, string ip, int port, string uname, string upassword)
        {
            string reply = Get(uname + ":" + upassword, string.Format("http://{0}:{1}/cgi-bin/guest/Login.cgi", ip, port));
            if (reply == null) return 0;
            lock (live) live[uid] = ip + ":" + port;
            GetLiveInfo = reply.Trim();
            if (OnLiveInfo != null) OnLiveInfo(this, new _IAMCCtrlEvents_OnLiveInfoEvent(uid, GetLiveInfo));
            return 1;
        }

        public int LiveClose(int uid)
        {
            lock (live) live.Remove(uid); // closing a channel that shows nothing succeeds too
            return 1;
        }

        /// <summary>userInfo is "user:password"; 1 when the camera answers 200, else 0.</summary>
        public int get_AVC_Request(int uid, string userInfo, string cgi) => Get(userInfo, cgi) == null ? 0 : 1;

        /// <summary>The camera's answer, or "" when it refuses.</summary>
        public string GetServerConfig(string userInfo, string cgiInfo) => Get(userInfo, cgiInfo) ?? "";

        /// <summary>A black picture, as nothing is decoded.</summary>
        public int SaveCurrentImage(string filepath, int nFormat)
        {
            // nFormat is not used. Bitmap.Save with only a path writes a newly made bitmap as PNG,
            // whatever extension filepath has.
            using (var bmp = new Bitmap(352, 288))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Black);
                bmp.Save(filepath);
            }
            return 1;
        }

        static string Get(string userInfo, string url)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                int colon = (userInfo ?? "").IndexOf(':');
                if (colon >= 0) request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userInfo));
                request.Timeout = 5000;
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    return reader.ReadToEnd();
            }
            catch (WebException)
            {
                return null;
            }
        }

        public AxAMCCtrl()
        {
            HandleCreated += (s, e) => { if (OnOcxReady != null) OnOcxReady(this, new _IAMCCtrlEvents_OnOcxReadyEvent(1)); };
            MouseMove += (s, e) => { if (OnMouseMove != null) OnMouseMove(this, new _IAMCCtrlEvents_OnMouseMoveEvent(Button(e), e.X, e.Y)); };
            MouseDown += (s, e) =>
            {
                if (e.Button == MouseButtons.Right) { if (OnRButtonDown != null) OnRButtonDown(this, new _IAMCCtrlEvents_OnRButtonDownEvent(2, e.X, e.Y)); }
                else if (OnLButtonDown != null) OnLButtonDown(this, new _IAMCCtrlEvents_OnLButtonDownEvent(Button(e), e.X, e.Y));
            };
            MouseUp += (s, e) =>
            {
                if (e.Button == MouseButtons.Right) { if (OnRButtonUp != null) OnRButtonUp(this, new _IAMCCtrlEvents_OnRButtonUpEvent(2, e.X, e.Y)); }
                else if (OnLButtonUp != null) OnLButtonUp(this, new _IAMCCtrlEvents_OnLButtonUpEvent(Button(e), e.X, e.Y));
            };
            MouseDoubleClick += (s, e) =>
            {
                if (e.Button == MouseButtons.Right) { if (OnRButtonDblClk != null) OnRButtonDblClk(this, new _IAMCCtrlEvents_OnRButtonDblClkEvent(2, e.X, e.Y)); }
                else if (OnLButtonDblClk != null) OnLButtonDblClk(this, new _IAMCCtrlEvents_OnLButtonDblClkEvent(Button(e), e.X, e.Y));
            };
            MouseHover += (s, e) =>
            {
                Point p = PointToClient(MousePosition);
                if (OnMouseHover != null) OnMouseHover(this, new _IAMCCtrlEvents_OnMouseHoverEvent(0, p.X, p.Y, focusChannel));
            };
        }

        static int Button(MouseEventArgs e) => e.Button == MouseButtons.Right ? 2 : e.Button == MouseButtons.Middle ? 4 : 1;
    }
}
