// The parts of ScaledMainControlPanel that the repository lacks: the state the code-behind uses, the constructor, the
// missing methods and the designer's missing handlers. Settings come from EventMainGUI.exe.config.
using System;
using System.AddIn.Hosting;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using BriteTro.Utility;
using DORSAZA.HostAddInViews;
using Jacksonsoft;
using MELBETRA.NVRSystem.DataAccessLibrary;
using MouseEventArgs = DORSAZA.HostAddInViews.MouseEventArgs;

namespace BriteTro.MainControlPanel
{
    public partial class ScaledMainControlPanel
    {
        /// <summary>
        /// One data access object shared by every query this panel makes.
        /// </summary>
        private MySQL_DataAccess da = new MySQL_DataAccess();
        private Hashtable htData = PanelCommon.LoadStrings();
        // "ocxId_channel" -> device id, "0" for an empty tile.
        private Hashtable htPlayDevice = Hashtable.Synchronized(new Hashtable());
        private object syncRoot = new object();
        /// <summary>
        /// Read from the LiveLimit setting, with 64 when the setting is unset.
        /// </summary>
        private int iLimit_;
        /// <summary>
        /// Kept in step with addInProc and with the tlpLivePanel columns. The item at index i was
        /// given OCX id i, so DoPTZCommand can use an OCX id as an index here.
        /// </summary>
        private List<IAMCCtrlAddIn> addIns = new List<IAMCCtrlAddIn>();
        private List<AddInProcess> addInProc = new List<AddInProcess>();
        // The add-ins' controls hosted in tlpLivePanel.
        private List<Control> lstAddins = new List<Control>();
        /// <summary>
        /// These three arrays are filled by GetNVRInfo. arrLiveType has the same length as
        /// arrPlayPath and holds "0" in every entry.
        /// </summary>
        private string[] arrPlayPath;
        private string[] arrPlayArgs;
        private string[] arrLiveType;
        /// <summary>
        /// PreparePTZPanel searches this table with Rows.Find, and Rows.Find works only when the
        /// table has a primary key.
        /// </summary>
        private DataTable dtCurrentDevice;
        /// <summary>
        /// Keyed by DeviceId, as set by PanelCommon.GetDirectCameraInfo.
        /// </summary>
        private DataTable dtCameraDirect;
        /// <summary>
        /// The ids listed here turn the light red.
        /// </summary>
        private List<string> lstCameraDirect = new List<string>();
        private string strExPostion = "";
        /// <summary>
        /// Device id of the selected tile; FindPosition matches nothing for "", so PTZ commands do
        /// nothing while no camera is selected.
        /// </summary>
        private string strFocusCamera = "";
        private string strTarget = "";
        private int iNvrId;
        /// <summary>
        /// Trailing separators are trimmed so the default snapshot path below does not get a
        /// doubled separator.
        /// </summary>
        private string strRootPath_ = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
        private string strSnapPath_;
        private string strTempSnapName;
        private bool bIsUseSSH_;
        private bool bNeedShutdown_;
        private bool bNeedLogin_;
        private bool bIsValidated_;
        private string strUserName_ = "";
        // Locked on, and set to true or false: an object.
        private object bClosingFlag = false;
        private SystemData sd = new SystemData();
        private double dPreReceiverd = -1;
        private double dPreSent = -1;
        private int iPreAudioOnChanmel = -1;
        private int iPreAudioOnOCXId = -1;
        private PlaybackPlayer fmPbp;
        // Set once DoPrepareMixedAddIns has activated every add-in.
        private ManualResetEvent mreAddInsReady = new ManualResetEvent(false);
        /// <summary>
        /// Read once, at construction; tCheck polls this id.
        /// </summary>
        private int iParentId = PanelCommon.GetParentProcessId();

        /// <summary>
        /// InitializeComponent runs first so that the timers and controls exist before they are
        /// started or used. SetLivePlayer is called after construction.
        /// </summary>
        public ScaledMainControlPanel(int iNvrId)
        {
            InitializeComponent();
            this.iNvrId = iNvrId;
            // Values come from the app config. Convert.ToBoolean accepts "true" or "false" in any
            // case and throws FormatException on any other text.
            bNeedLogin_ = Convert.ToBoolean(PanelCommon.Setting("NeedLogin", "false"));
            bIsUseSSH_ = Convert.ToBoolean(PanelCommon.Setting("UseSSH", "false"));
            bNeedShutdown_ = Convert.ToBoolean(PanelCommon.Setting("NeedShutdown", "false"));
            strSnapPath_ = PanelCommon.Setting("SnapPath", strRootPath_ + "\\Snapshot");
            strTempSnapName = PanelCommon.Setting("TempSnapName", "TempSnap");
            iLimit_ = Convert.ToInt32(PanelCommon.Setting("LiveLimit", "64"));
            // Fills the layout arrays that SetupGUI, DoPrepareMixedAddIns and DoPlayAll later
            // index. It must run before any of them.
            GetNVRInfo();
            if (bIsUseSSH_)
                PanelCommon.OpenTunnels(da);
            timerSystemTime.Start();
            tCheck.Start();
        }

        bool BlockInput(bool bBlock)
        {
            return ControlExtensions.BlockInput(bBlock);
        }

        void GetNVRInfo()
        {
            PanelCommon.GetNVRInfo(da, iNvrId, out arrPlayPath, out arrPlayArgs, out arrLiveType);
        }

        string GetResultFromConfigCGI(string strIp, string strPort, string strUserId, string strUserPw, string strCgi, string strMethod, string strArgs)
        {
            return PanelCommon.GetResultFromConfigCGI(strIp, strPort, strUserId, strUserPw, strCgi, strMethod, strArgs);
        }

        void DoShutDownParentProcess()
        {
            PanelCommon.DoShutDownParentProcess();
        }

        void DoModifyArgsFile(string strArgs)
        {
            PanelCommon.DoModifyArgsFile(strRootPath_, strArgs);
        }

        void DoShutDwonRebootMachine(bool bShutdown)
        {
            PanelCommon.DoShutDwonRebootMachine(bShutdown);
        }

        /// <summary>
        /// Leaves the system as the next start expects it: no playback snapshot left behind, and the close logged.
        /// </summary>
        void PrepareSystemInfo()
        {
            // The snapshot is removed before the close is logged.
            DoKillOCXTempSnapshotByDeviceId();
            da.AddInfoData("INSERT INTO system_log (log_content, log_time) VALUES ('Main Control Panel closed', NOW())");
        }

        void DoKillAddinProcess()
        {
            // Null entries in the list are skipped.
            foreach (AddInProcess proc in addInProc)
                if (proc != null)
                    proc.Shutdown();
        }

        void DoClearAllFocus()
        {
            // Passing 0 clears the focus rectangle on every add-in.
            foreach (IAMCCtrlAddIn addIn in addIns)
                addIn.SetFocusRectFlag(0);
        }

        void PrepareCameraDirectList()
        {
            dtCameraDirect = PanelCommon.GetDirectCameraInfo(da);
        }

        /// <summary>
        /// Playback windows open over the live panel: at its top left, half its size.
        /// </summary>
        void GetSmallDisplayLocation(out int iLocX, out int iLocY)
        {
            // PointToScreen(Point.Empty) gives the panel's client origin in screen coordinates,
            // which is what the Bounds of a top-level window need.
            Point ptLive = tlpLivePanel.PointToScreen(Point.Empty);
            iLocX = ptLive.X;
            iLocY = ptLive.Y;
        }

        void GetSmallDisplayLocationSize(out int iLocX, out int iLocY, out int iWidth, out int iHeight)
        {
            GetSmallDisplayLocation(out iLocX, out iLocY);
            // Integer halves: a 1201 x 801 panel gives a 600 x 400 window.
            iWidth = tlpLivePanel.Width / 2;
            iHeight = tlpLivePanel.Height / 2;
        }

        /// <summary>
        /// One column of tlpLivePanel per add-in of play_path.
        /// </summary>
        void SetupGUI()
        {
            // Clearing first lets the grid be rebuilt for a new layout. Example: play_path
            // "4,9,16" gives three columns of about 33.3 percent each.
            tlpLivePanel.Controls.Clear();
            tlpLivePanel.ColumnStyles.Clear();
            tlpLivePanel.ColumnCount = arrPlayPath.Length;
            for (int i = 0; i < arrPlayPath.Length; i++)
                tlpLivePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / arrPlayPath.Length));
        }

        /// <summary>
        /// Runs on a pool thread: activates one camera add-in per live entry of play_path, gives it its index and
        /// the mouse handlers of the lock state, and hosts its control in its column.
        /// </summary>
        void DoPrepareMixedAddIns(object state)
        {
            // arrLiveType is as long as arrPlayPath, so the loop makes one add-in per play_path
            // entry.
            for (int i = 0; i < arrLiveType.Length; i++)
            {
                AddInProcess proc;
                IAMCCtrlAddIn addIn = PanelCommon.ActivateCameraAddIn(out proc);
                // A for loop's variable is shared across iterations. Copying it here makes the
                // delegate below use this iteration's column and not a later value of i.
                int iColumn = i;
                addIn.SetOCXId(i);
                // This is read on the pool thread; an unset Tag counts as false and gives the
                // live-view handlers.
                if (Convert.ToBoolean(btnSwitch.Tag))
                {
                    addIn.OnLButtonDown += new EventHandler<MouseEventArgs>(OCX_OnLButtonDownLayoutView);
                    addIn.OnLButtonDblClk += new EventHandler<MouseEventArgs>(OCX_OnLButtonDblClkLayoutView);
                    addIn.OnMouseHover += new EventHandler<MouseEventArgs>(OCX_OnMouseHoverLayoutView);
                }
                else
                {
                    addIn.OnLButtonDown += new EventHandler<MouseEventArgs>(OCX_OnLButtonDownLiveView);
                    addIn.OnLButtonDblClk += new EventHandler<MouseEventArgs>(OCX_OnLButtonDblClkLiveView);
                    addIn.OnMouseHover += new EventHandler<MouseEventArgs>(OCX_OnMouseHoverLiveView);
                }
                // Both lists are appended in the same iteration, so index i in addIns, addInProc
                // and the column number all refer to the same add-in.
                addInProc.Add(proc);
                addIns.Add(addIn);
                // Getting the control, hosting it and scaling it are handed to UIThreadWork rather
                // than run here, because this method runs on a pool thread.
                this.UIThreadWork(delegate
                {
                    Control ctl = addIn.GetControl();
                    ctl.Dock = DockStyle.Fill;
                    tlpLivePanel.Controls.Add(ctl, iColumn, 0);
                    lstAddins.Add(ctl);
                    // The play_args entry at this index must parse as an integer scale index.
                    addIn.SetScaleView(Convert.ToInt32(arrPlayArgs[iColumn]));
                });
            }
            // Signalled only after the loop, so DoPlayAll's wait ends only once every add-in has
            // been created and added to the lists.
            mreAddInsReady.Set();
        }

        /// <summary>
        /// Once the add-ins are there, plays each one's mapping rows (rowid order, play_path tiles each) on a pool
        /// thread.
        /// </summary>
        void DoPlayAll()
        {
            // The wait and the playing run on a pool thread, so the UI thread is not held while
            // the add-ins start.
            ThreadPool.QueueUserWorkItem(delegate
            {
                mreAddInsReady.WaitOne();
                // iStart advances by each add-in's tile count. With play_path "4,9", add-in 0 gets
                // mapping rows 0 to 3, and add-in 1 starts at row 4 and gets 9 rows.
                int iStart = 0;
                for (int i = 0; i < addIns.Count; i++)
                {
                    int iCount = Convert.ToInt32(arrPlayPath[i]);
                    DataTable dtMapping = GetSpecificData(iStart, iCount);
                    DoPlayStreaming(new object[] { addIns[i], dtMapping, i, iCount }, true);
                    iStart += iCount;
                }
            });
        }

        void PreparePTZPanel()
        {
            // A null row, whether from no selection or an unknown id, disables every PTZ button.
            DataRow drDevice = dtCurrentDevice.Rows.Find(strFocusCamera);
            // PTZ is on only when is_PTZ is exactly "1".
            bool bPTZ = drDevice != null && drDevice["is_PTZ"].ToString() == "1";
            foreach (Button btn in new Button[] { btnTop, btnRightTop, btnRight, btnRightBottom, btnBottom, btnLeftBottom, btnLeft, btnLeftTop,
                btnZoomIn, btnZoomOut, btnZoomInMax, btnZoomOutMax, btnFocusIn, btnFocusOut, btnAutoPan, btnAutoTracking, btnSmartZoom, btnSmartZoomTen })
                btn.Enabled = bPTZ;
        }

        /// <summary>
        /// The light is red while the camera plays in direct mode.
        /// </summary>
        void ControlCameraDirectLight(string strDeviceId)
        {
            // An id not in lstCameraDirect shows the gray light.
            pbLight.BackgroundImage = lstCameraDirect.Contains(strDeviceId) ? Properties.Resources.redlight : Properties.Resources.graylight;
        }

        void GetDirectCameraInfo()
        {
            PrepareCameraDirectList();
        }

        void UpdateDirectCameraDB(string strDeviceId, string strIp, string strPort, string strUserId, string strUserPw, string strName, string strModelId, string strFormat)
        {
            PanelCommon.UpdateDirectCameraDB(da, strDeviceId, strIp, strPort, strUserId, strUserPw, strName, strModelId, strFormat);
        }

        /// <summary>
        /// As the list panel: the NVR's mapping rows rewritten in tile order, and its play_args, play_path and
        /// display_channels.
        /// </summary>
        private void SaveCurrentLayoutToDB()
        {
            // The NVR's rows are deleted and inserted again so their order follows the tiles,
            // which is the order DoPlayAll reads them back in.
            da.UpdateInfoData("DELETE FROM nvr_camera_mapping WHERE nvr_id=@p0", iNvrId);
            int iDisplayCh = 0;
            for (int i = 0; i < arrPlayPath.Length; i++)
            {
                // Example: play_path "4,9" writes keys 0_0 to 0_3 and then 1_0 to 1_8, which is 13
                // rows, and sets display_channels to 13. A tile with no entry is stored as "0".
                for (int j = 0; j < Convert.ToInt32(arrPlayPath[i]); j++)
                {
                    string strKey = string.Format("{0}_{1}", i, j);
                    string strDeviceId = htPlayDevice.ContainsKey(strKey) ? htPlayDevice[strKey].ToString() : "0";
                    da.AddInfoData("INSERT INTO nvr_camera_mapping (nvr_id, device_id) VALUES(@p0, @p1)", iNvrId, strDeviceId);
                    iDisplayCh++;
                }
            }
            da.UpdateInfoData("UPDATE nvr_setting SET play_args=@p0, play_path=@p1, display_channels=@p2 WHERE nvr_id=@p3",
                string.Join(",", arrPlayArgs), string.Join(",", arrPlayPath), iDisplayCh, iNvrId);
        }

        /// <summary>
        /// Sends a PTZ command to the selected tile.
        /// </summary>
        private void DoPTZCommand(ePTZCommand cmd)
        {
            int iOcxId, iChannel;
            // The command goes to the first tile that shows the focused camera, on that tile's
            // channel.
            if (CheckifSelectCamera() && PanelCommon.FindPosition(htPlayDevice, strFocusCamera, out iOcxId, out iChannel))
                addIns[iOcxId].SetDeviceCmd(iChannel, (int)cmd);
        }

        /// <summary>
        /// A border width of 1 while hovered and 0 otherwise.
        /// </summary>
        private void DoHover(object sender, bool bHover)
        {
            ((Button)sender).FlatAppearance.BorderSize = bHover ? 1 : 0;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Replays the selected NVR channel straight from its camera; a failure is shown as the open results are.
        /// </summary>
        private void btnDirect_Click(object sender, EventArgs e)
        {
            // The action runs only if a camera is selected and it is an NVR channel.
            if (CheckifSelectCamera() && CheckifNVRChannel())
            {
                // The wait window runs DoPlayCameraDirectMode while showing the message. Its
                // result is cast to eOpenLiveResult, and any value other than Succeed shows the
                // failure dialog.
                object result = WaitWindow.Show(DoPlayCameraDirectMode, htData["OpenChannelMsg"].ToString());
                if ((eOpenLiveResult)result != eOpenLiveResult.Succeed)
                    new SMessageDialog { bIsAutoClose = false, lblMessage = { Text = htData["CameraOperateFailMsg"].ToString() } }.ShowDialog();
                // The light is refreshed whether the direct open succeeded or not.
                ControlCameraDirectLight(strFocusCamera);
            }
        }

        private void btnShowInfo_Click(object sender, EventArgs e)
        {
            // Flips the flag, then sends 1 or 0 to every add-in.
            btnShowInfo.Tag = !Convert.ToBoolean(btnShowInfo.Tag);
            foreach (IAMCCtrlAddIn addIn in addIns)
                addIn.SetOverlayFlag(Convert.ToBoolean(btnShowInfo.Tag) ? 1 : 0);
        }

        private void btnPlayback30_Click(object sender, EventArgs e)
        {
            PreparePlayback30GUI();
            DoClearAllFocus();
            DoClearFocusCamera();
        }

        /// <summary>
        /// Decoding is off while the wizard is open; on OK the devices and the layout are read again.
        /// </summary>
        private void btnSetupWizard_Click(object sender, EventArgs e)
        {
            // Decoding is turned back on after the wizard closes, whether it returned OK or not.
            DoDecodeOff();
            DoClearAllFocus();
            DoClearFocusCamera();
            if (new CameraWizard().ShowDialog() == DialogResult.OK)
            {
                // The device list is read again before the layout is compared against it.
                DoPrepareDeviceList();
                WaitWindow.Show(CompareCurrentLayout, htData["ReAssignLayoutMsg"].ToString());
            }
            DoDecodeOn();
        }

        private void tCheck_Tick(object sender, EventArgs e)
        {
            try
            {
                // GetProcessById throws ArgumentException when no process has that id. Only that
                // exception closes the panel, and any other exception is not caught here.
                Process.GetProcessById(iParentId);
            }
            catch (ArgumentException)
            {
                Close();
            }
        }

        #region PTZ buttons and hover
        /// <summary>
        /// Each button sends its ePTZCommand value; for example btnRightTop sends UpRight, which is
        /// 2.
        /// </summary>
        private void btnTop_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.Up); }
        private void btnRightTop_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.UpRight); }
        private void btnRight_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.Right); }
        private void btnRightBottom_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.DownRight); }
        private void btnBottom_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.Down); }
        private void btnLeftBottom_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.DownLeft); }
        private void btnLeft_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.Left); }
        private void btnLeftTop_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.UpLeft); }
        private void btnZoomIn_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.ZoomIn); }
        private void btnZoomOut_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.ZoomOut); }
        private void btnFocusIn_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.FocusIn); }
        private void btnFocusOut_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.FocusOut); }
        private void btnAutoPan_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.AutoPan); }
        private void btnAutoTracking_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.AutoTracking); }
        private void btnSmartZoom_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.SmartZoom); }
        private void btnSmartZoomTen_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.SmartZoomTen); }
        private void btnMaxZoomIn_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.MaxZoomIn); }
        private void btnMaxZoomOut_Click(object sender, EventArgs e) { DoPTZCommand(ePTZCommand.MaxZoomOut); }
        /// <summary>
        /// Every hover handler uses DoHover, so the border toggles on enter or hover and clears on
        /// leave.
        /// </summary>
        private void btnTop_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnTop_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnRightTop_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnRightTop_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnRight_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnRight_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnRightBottom_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnRightBottom_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnBottom_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnBottom_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnLeftBottom_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnLeftBottom_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnLeft_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnLeft_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnLeftTop_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnLeftTop_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnZoomIn_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnZoomIn_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnZoomOut_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnZoomOut_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnFocusIn_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnFocusIn_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnFocusOut_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnFocusOut_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnAutoPan_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnAutoPan_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnAutoTracking_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnAutoTracking_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnSmartZoom_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnSmartZoom_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnSmartZoomTen_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnSmartZoomTen_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnZoomInMax_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnZoomInMax_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnZoomOutMax_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnZoomOutMax_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnDirect_MouseEnter(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnDirect_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        /// <summary>
        /// These handlers are bound to MouseHover rather than MouseEnter, so the border appears
        /// only once the pointer has rested on the button.
        /// </summary>
        private void btnShowInfo_MouseHover(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnShowInfo_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnPlayback_MouseHover(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnPlayback_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnSetupNVR_MouseHover(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnSetupNVR_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnPlayback30_MouseHover(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnPlayback30_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnClose_MouseHover(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnClose_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        private void btnSetupWizard_MouseHover(object sender, EventArgs e) { DoHover(sender, true); }
        private void btnSetupWizard_MouseLeave(object sender, EventArgs e) { DoHover(sender, false); }
        #endregion
    }
}
