/*
 * Handles the main panel's layout and playback actions. It switches between a full-width live view
 * and a normal view with side panels, changes how many channels each video add-in shows and saves
 * that layout to the database, toggles audio, opens playback windows, and reads stream settings
 * from a device over its CGI interface. Most actions work from shared selection state:
 * strFocusCamera holds the selected device id and strExPostion its "ocx_channel" position, and
 * handlers clear both once they finish. The layout is kept in arrPlayArgs and arrPlayPath, with
 * one entry per addIns element, and in htPlayDevice, which maps "ocx_channel" keys to device ids.
 * Slow device queries run as Jacksonsoft.WaitWindow workers that read their arguments by index and
 * hand data back through e.Result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Management;
using System.Security.Principal;
using System.Runtime.InteropServices;
using AxMelbetraMediaControlLib;
using BriteTro.Utility;

namespace BriteTro.MainControlPanel
{
    public partial class ListMainControlPanel : Form
    {
        /// <summary>
        /// Each hover handler here sets a "hover" image and its matching leave handler restores the
        /// "normal" image, so the two must stay paired.
        /// </summary>
        private void btnPlayback30sec_MouseLeave(object sender, EventArgs e)
        {
            btnPlayback30sec.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.play30_normal;
        }

        private void btnClose_MouseHover(object sender, EventArgs e)
        {
            btnClose.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.power_hover;
        }

        private void btnClose_MouseLeave(object sender, EventArgs e)
        {
            btnClose.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.power_normal;
        }

        private void btnSetupWizard_Click(object sender, EventArgs e)
        {
            // Everything else the wizard needs (decoding off, clearing focus, re-checking the
            // layout) is done inside DoStartAPDeviceWizard.
            DoStartAPDeviceWizard();
        }

        private void btnSetupWizard_MouseHover(object sender, EventArgs e)
        {
            btnSetupWizard.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.settings_hover;
        }

        private void btnSetupWizard_MouseLeave(object sender, EventArgs e)
        {
            btnSetupWizard.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.settings_normal;
        }

        /// <summary>
        /// Worker for Jacksonsoft.WaitWindow: it holds the wait window open for a given time while
        /// input is blocked.
        /// </summary>
        private void WaitingMsg(object sender, Jacksonsoft.WaitWindowEventArgs e)
        {
            // The first argument is the wait time in milliseconds, passed to Thread.Sleep; for
            // example, 3000 keeps the window up for three seconds.
            int iCountdown = System.Convert.ToInt32(((List<object>)e.Arguments)[0]);
            // BlockInput(true) is always matched by BlockInput(false) after the sleep, so the
            // block lasts exactly as long as the countdown.
            BlockInput(true);
            System.Threading.Thread.Sleep(iCountdown); 
            BlockInput(false);            
        }

        /// <summary>
        /// Returns true once at least iProcessCount running processes have the given name; for
        /// example, with a count of 2 it needs two matches. A count of zero or less never matches,
        /// because iCount is already 1 after the first match.
        /// </summary>
        private bool CheckProcess(string strProcessName, int iProcessCount)
        {
            bool bIsRun = false;
            Process[] processes = Process.GetProcesses();
            int iCount = 0;

            for (int i = 0; i < processes.Length; i++)
            {
                // Process.ProcessName has no ".exe" extension, so strProcessName must be given
                // without it.
                if (processes[i].ProcessName == strProcessName)
                {
                    iCount += 1;
                    if (iCount == iProcessCount)
                    {
                        bIsRun = true;
                        break;
                    }
                }
            }
            return bIsRun;
        }        

        /// <summary>
        /// Toggles between the two view modes. A first column width of exactly 1 marks the
        /// maximized live view, so a click in that state returns to the normal view.
        /// </summary>
        private void btnScale_Click(object sender, EventArgs e)
        {
            BlockInput(true);
            // DoScaleMax and DoScaleNormal set this width to 1 and 320, so the exact float
            // comparison is reliable as long as only these methods change it.
            if (tlpMain.ColumnStyles[0].Width == 1f)
            {
                DoScaleNormal();
                DoPrepareDeviceList();
            }
            else
            {
                DoScaleMax();
                DoPrepareDeviceList();
            }
            // Focus is cleared after the layout change so no camera stays selected across the mode
            // switch.
            DoClearAllFocus();
            DoClearFocusCamera();
            BlockInput(false);
        }

        /// <summary>
        /// Rewrites the stored layout for iNvrId to match the in-memory arrays. It first deletes
        /// every mapping row, then inserts one row per displayed channel in add-in and channel
        /// order, and then updates nvr_setting.
        /// </summary>
        private void SaveCurrentLayoutToDB()
        {
            // Deleting first means the inserted rows alone define the new mapping, so their
            // insertion order is the only record of which position each device occupies.
            string strSql = string.Format("DELETE FROM nvr_camera_mapping WHERE nvr_id='{0}'", iNvrId.ToString());
            da.UpdateInfoData(strSql);

            string strNewPlayArgs = "";
            string strNewPlayPath = "";
            int iDualDisplayCh = 0;

            // arrPlayPath[i] is the channel count of add-in i and arrPlayArgs[i] its scale
            // argument. Both lists are joined with a comma after each entry and trimmed
            // afterwards.
            for (int i = 0; i < arrPlayPath.Length; i++)
            {
                strNewPlayArgs += string.Format("{0},", arrPlayArgs[i]);
                strNewPlayPath += string.Format("{0},", arrPlayPath[i]);
                int iPlayChannel = Convert.ToInt32(arrPlayPath[i]);
                // Example: arrPlayPath = {"4","1"} inserts positions 0_0..0_3 and then 1_0, five
                // rows in total, so display_channels becomes 5 and play_path becomes "4,1".
                for (int j = 0; j < iPlayChannel; j++)
                {
                    string strDeviceID = "0";
                    string strPostion = string.Format("{0}_{1}", i.ToString(), j.ToString());
                    // Positions with no device in htPlayDevice are stored as device "0". Entries
                    // beyond the current channel count, left over after a smaller layout, are
                    // never read here.
                    if (htPlayDevice.ContainsKey(strPostion))
                        strDeviceID = htPlayDevice[strPostion].ToString();
                    strSql = string.Format("INSERT INTO nvr_camera_mapping (nvr_id, device_id) VALUES('{0}', '{1}')", iNvrId.ToString(), strDeviceID);
                    da.AddInfoData(strSql);
                    iDualDisplayCh += 1;
                }
            }
            
            // Drops the trailing comma. This requires arrPlayPath to have at least one entry,
            // since Remove is given Length - 1.
            strNewPlayArgs = strNewPlayArgs.Remove(strNewPlayArgs.Length - 1, 1);
            strNewPlayPath = strNewPlayPath.Remove(strNewPlayPath.Length - 1, 1);
            strSql = string.Format("UPDATE nvr_setting SET play_args='{0}', play_path='{1}', display_channels='{2}' WHERE nvr_id='{3}'", strNewPlayArgs, strNewPlayPath, iDualDisplayCh.ToString(), iNvrId.ToString());
            da.UpdateInfoData(strSql);            
        }

        /// <summary>
        /// Swaps the mouse handlers on every add-in between the two views: true attaches the
        /// live-view handlers and detaches the layout-view ones, and false does the reverse.
        /// </summary>
        private void DoAddRemoveOCXLeftBtn(bool bRemove)
        {
            // DoScaleMax calls this with true and DoScaleNormal calls it with false, and both do
            // so only when btnSwitch.Tag is true.
            if (bRemove)
            {
                for (int i = 0; i < addIns.Count; i++)
                {
                    addIns[i].OnLButtonDown -= new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDownLayoutView);
                    addIns[i].OnLButtonDown += new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDownLiveView);
                    addIns[i].OnLButtonDblClk -= new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDblClkLayoutView);
                    addIns[i].OnLButtonDblClk += new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDblClkLiveView);
                    addIns[i].OnMouseHover -= new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnMouseHoverLayoutView);
                    addIns[i].OnMouseHover += new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnMouseHoverLiveView);
                }
            }
            else
            {
                for (int i = 0; i < addIns.Count; i++)
                {
                    addIns[i].OnLButtonDown -= new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDownLiveView);
                    addIns[i].OnLButtonDown += new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDownLayoutView);
                    addIns[i].OnLButtonDblClk += new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDblClkLayoutView);
                    addIns[i].OnLButtonDblClk -= new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDblClkLiveView);
                    addIns[i].OnMouseHover += new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnMouseHoverLayoutView);
                    addIns[i].OnMouseHover -= new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnMouseHoverLiveView);
                }
            }
        }

        /// <summary>
        /// Switches to the maximized live view. The left column collapses to 1, the video row
        /// grows, and the tool, status-light and user/time panels are moved into the status strip.
        /// </summary>
        private void DoScaleMax()
        {
            DoClearAllFocus();
            // Suspending layout while controls are re-parented and repositioned avoids
            // intermediate layouts; ResumeLayout(true) applies everything at once at the end.
            this.SuspendLayout();
            if (System.Convert.ToBoolean(btnSwitch.Tag))
                DoAddRemoveOCXLeftBtn(true);
            ttBtnShow.SetToolTip(btnScale, htData["SwitchLayoutBtn"].ToString());
            // In both modes the column widths add up to 1920 (1 + 1919 here, 320 + 1600 in normal)
            // and the row heights to 1080 (960 + 120 here, 800 + 280 in normal).
            tlpMain.ColumnStyles[0].Width = 1f;
            tlpMain.ColumnStyles[1].Width = 1919f;
            tlpRight.RowStyles[0].Height = 960f;
            tlpRight.RowStyles[1].Height = 120f;
            tlpStatus.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.liveviewpanelbg;
            plCameraInfo.Visible = false;
            plSelectContent.Visible = false;            
            // A control is removed from its old parent before being added to the new one, so each
            // moved panel has exactly one parent.
            plControlPanel.Controls.Remove(plToolArea);
            plStatus.Controls.Add(plToolArea);
            plToolArea.Location = new Point(85, 31);
            plPTZControl.Location = new Point(15, 0);
            plUserTime.Controls.Remove(pbLight);
            plUserTime.Controls.Remove(btnDirect);
            plControlContent.Controls.Add(pbLight);
            plControlContent.Controls.Add(btnDirect);
            // btnDirect goes 2 pixels left of plDeviceSearch, pbLight directly left of btnDirect,
            // and plStatusBar 4 pixels below pbLight. These positions depend on each other and
            // must be computed in this order.
            btnDirect.Location = new Point(plDeviceSearch.Location.X - 2 - btnDirect.Size.Width, plDeviceSearch.Location.Y); 
            pbLight.Location = new Point(btnDirect.Location.X - pbLight.Size.Width, plDeviceSearch.Location.Y);
            plStatusBar.Location = new Point(pbLight.Location.X, pbLight.Location.Y + pbLight.Size.Height + 4);
            plControlContent.Controls.Remove(plCCBlank);
            plStatus.Controls.Add(plUserTime);
            plUserTime.Location = new Point(0, 10);
            // In this mode the greeting, separator and clock are laid out from left to right,
            // starting at x = 90 with 35-pixel gaps.
            lblHello.Location = new Point(90, 0);
            lblSplit.Location = new Point(lblHello.Location.X + lblHello.Size.Width + 35, 0);
            lblCurrentSystemTime.Location = new Point(lblSplit.Location.X + 35, 0);
            plDeviceSearch.Visible = true;
            // The scale button is pinned to the right edge of plControlContent.
            btnScale.Location = new Point(plControlContent.Width - btnScale.Width, 1);
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Restores the normal view with the 320-wide side column and undoes every move DoScaleMax
        /// made, returning each panel to its original parent and position.
        /// </summary>
        private void DoScaleNormal()
        {
            DoClearAllFocus();
            this.SuspendLayout();
            if (System.Convert.ToBoolean(btnSwitch.Tag))
                DoAddRemoveOCXLeftBtn(false);
            ttBtnShow.SetToolTip(btnScale, htData["SwitchLiveBtn"].ToString());
            tlpMain.ColumnStyles[0].Width = 320f;
            tlpMain.ColumnStyles[1].Width = 1600f;
            tlpRight.RowStyles[0].Height = 800f;
            tlpRight.RowStyles[1].Height = 280f;
            tlpStatus.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.layoutviewpanelbg;
            // btnGetInfo is made visible here, but DoScaleMax does not hide it.
            btnGetInfo.Visible = true;
            plCameraInfo.Visible = true;
            plSelectContent.Visible = true;
            plStatus.Controls.Remove(plToolArea);
            plControlPanel.Controls.Add(plToolArea);
            plToolArea.Location = new Point(38, 170);
            plPTZControl.Location = new Point(15, 30);
            plControlContent.Controls.Remove(pbLight);
            plControlContent.Controls.Remove(btnDirect);
            plUserTime.Controls.Add(pbLight);
            plUserTime.Controls.Add(btnDirect);
            pbLight.Location = new Point(8, 6);
            btnDirect.Location = new Point(37, 6);
            // plCCBlank is added before plUserTime, and this order determines their order in
            // plControlContent.Controls.
            plControlContent.Controls.Add(plCCBlank);
            plControlContent.Controls.Add(plUserTime);
            plUserTime.Location = new Point(0, 30);
            // Here the clock, separator and greeting are laid out from right to left: the clock
            // sits 5 pixels from the right edge of plUserTime, and each label after it is placed
            // 35 pixels to the left of the one before.
            lblCurrentSystemTime.Location = new Point(plUserTime.Size.Width - lblCurrentSystemTime.Size.Width - 5, 0);  
            lblSplit.Location = new Point(lblCurrentSystemTime.Location.X - 35 - lblSplit.Size.Width, 0);
            lblHello.Location = new Point(lblSplit.Location.X - 35 - lblHello.Size.Width, 0);
            plDeviceSearch.Visible = false;
            btnScale.Location = new Point(plSelectContent.Location.X + plSelectContent.Size.Width + 7, 89);
            plStatusBar.Location = new Point(37, 230);
            this.ResumeLayout(true);
        }

        /// <summary>
        /// The hover image reflects the current mode, the same width-of-1 test that btnScale_Click
        /// uses: forward in the maximized view, back in the normal view.
        /// </summary>
        private void btnScale_MouseHover(object sender, EventArgs e)
        {
            if (tlpMain.ColumnStyles[0].Width == 1f)
                btnScale.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.forward_hover;
            else
                btnScale.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.back_hover;
        }

        private void btnScale_MouseLeave(object sender, EventArgs e)
        {
            if (tlpMain.ColumnStyles[0].Width == 1f)
                btnScale.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.forward;
            else
                btnScale.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.back;
        }

        /// <summary>
        /// An empty strFocusCamera means nothing is selected. This check shows a message as a side
        /// effect, so callers do not need to show one themselves.
        /// </summary>
        private bool CheckifSelectCamera()
        {
            bool bIsSelectCamera = true;
            
            if (strFocusCamera == "")
            {
                bIsSelectCamera = false;
                MessageBox.Show(htData["SelectCameraTakeActionMsg"].ToString());
            }            
            return bIsSelectCamera;
        }

        /// <summary>
        /// Returns true only when the focused device is found in dtCurrentDevice and its is_NVR
        /// column reads "1". A missing row gives false.
        /// </summary>
        private bool CheckifNVRChannel()
        {   
            bool bIsNVRChannel = false;
            // DataRowCollection.Find requires dtCurrentDevice to have a primary key, and the
            // device id is used as that key.
            DataRow drDevice = dtCurrentDevice.Rows.Find(strFocusCamera);
            if (drDevice != null)
            {
                if (drDevice["is_NVR"].ToString() == "1")
                {
                    bIsNVRChannel = true;
                }
            }
            return bIsNVRChannel;
        }

        /// <summary>
        /// Always returns false, so in DoPlayback the playback permission depends only on
        /// CheckifNVRChannel.
        /// </summary>
        public bool CheckifCameraStorage()
        {
            bool bIsStorage = false;
            return bIsStorage;
        }

        /// <summary>
        /// Toggles audio for the selected position. At most one position is audible at a time,
        /// tracked by iPreAudioOnOCXId and iPreAudioOnChanmel, which hold -1 when none is on.
        /// </summary>
        private void SetAudioOn()
        {
            if (CheckifSelectCamera())
            {
                if (strExPostion != "")
                {
                    // strExPostion has the form "ocx_channel"; for example, "1_3" is channel 3 of
                    // addIns[1].
                    string[] arrPosition = strExPostion.Split('_');
                    int iOcxId = Convert.ToInt32(arrPosition[0]);
                    int iChannel = Convert.ToInt32(arrPosition[1]);
                    // Selecting the position that is already audible turns it off and resets both
                    // trackers to -1.
                    if (iPreAudioOnChanmel == iChannel && iPreAudioOnOCXId == iOcxId)
                    {
                        addIns[iOcxId].AudioOff(iChannel);
                        iPreAudioOnChanmel = -1;
                        iPreAudioOnOCXId = -1;
                    }
                    else
                    {
                        // Otherwise any previously audible position is turned off before the new
                        // one is turned on, so two streams never play audio together.
                        if (iPreAudioOnOCXId >= 0)
                            addIns[iPreAudioOnOCXId].AudioOff(iPreAudioOnChanmel);
                        addIns[iOcxId].AudioOn(iChannel);
                        addIns[iOcxId].SetFocusRectFlag(0);
                        iPreAudioOnOCXId = iOcxId;
                        iPreAudioOnChanmel = iChannel;
                    }
                    // The selection is consumed by this action, so the next action needs a fresh
                    // selection.
                    strFocusCamera = "";
                    strExPostion = "";
                }
                else
                {
                    MessageBox.Show(htData["ChooseLiveChangeLayoutMsg"].ToString());
                }                
            }
        }

        /// <summary>
        /// Reuses a playback window that is still running by maximizing it. A new one is created
        /// only when none exists or the previous one has stopped (bIsRun false).
        /// </summary>
        private void PreparePlaybackGUI()
        {
            if (fmPbp == null)
            {
                DoPlayback();
            }
            else
            {
                if (fmPbp.bIsRun)
                {
                    fmPbp.DoMax();   
                }
                else
                {
                    DoPlayback();
                }
            }
        }

        /// <summary>
        /// Opens a non-modal playback window for the focused camera. It is placed at the location
        /// given by GetSmallDisplayLocation and kept on top.
        /// </summary>
        private void DoPlayback()
        {            
            if (CheckifSelectCamera())
            {
                if (CheckifNVRChannel() || CheckifCameraStorage())
                {
                    // The temporary snapshot for the device is removed before a new one is taken,
                    // so only the fresh snapshot remains when the player opens.
                    DoKillOCXTempSnapshotByDeviceId();
                    DoOCXTempSnapshotByDeviceId();
                    int iLocX = 0;
                    int iLocY = 0;
                    GetSmallDisplayLocation(out iLocX, out iLocY);                    
                    fmPbp = new PlaybackPlayer(strFocusCamera);
                    fmPbp.iLocX_ = iLocX;
                    fmPbp.iLocY_ = iLocY;
                    fmPbp.Show();
                    // TopMost is set after Show, so the window is already visible when it is
                    // raised above the main panel.
                    fmPbp.TopMost = true;
                }
                else
                    MessageBox.Show(htData["CannotSupportPlaybackMsg"].ToString());
            }            
        }

        /// <summary>
        /// Opens the thirty-second playback window as a modal dialog, sized and placed from
        /// GetSmallDisplayLocationSize. It is allowed only for NVR channels.
        /// </summary>
        private void PreparePlayback30GUI()
        {
            if (CheckifSelectCamera())
            {
                if (CheckifNVRChannel())
                {
                    int iLocX = 0;
                    int iLocY = 0;
                    int iWidth = 0;
                    int iHeight = 0;
                    GetSmallDisplayLocationSize(out iLocX, out iLocY, out iWidth, out iHeight);
                    PlaybackPlayerThirty camPbp = new PlaybackPlayerThirty(strFocusCamera);
                    camPbp.iLocX_ = iLocX;
                    camPbp.iLocY_ = iLocY;
                    camPbp.iWidth_ = iWidth;
                    camPbp.iHeight_ = iHeight;
                    camPbp.ShowDialog();
                    // Runs only after the dialog closes, because ShowDialog blocks, so input is
                    // re-enabled once the modal player is gone.
                    BlockInput(false);
                }
                else
                    MessageBox.Show(htData["CannotSupportPlaybackMsg"].ToString());
            }
        }

        /// <summary>
        /// Fills the camera-info panel for the focused device. NVR channels get main and sub stream
        /// settings queried from the device; other cameras get a grid of their MPEG-4 settings.
        /// </summary>
        private void PrepareDeviceInfo()
        {
            if (CheckifSelectCamera())
            {
                DataRow drDevice = dtCurrentDevice.Rows.Find(strFocusCamera);
                // A camera in lstCameraDirect is looked up in dtCameraDirect instead, replacing
                // the row found in dtCurrentDevice.
                if (lstCameraDirect.Contains(strFocusCamera))
                    drDevice = dtCameraDirect.Rows.Find(strFocusCamera);
                // An empty SourceIp is treated as offline: the panel is hidden and no device query
                // is made. A device found in neither table leaves drDevice null, and the resulting
                // exception is handled by btnGetInfo_Click.
                if (drDevice["SourceIp"].ToString() != "")
                {
                    lblCurrentCamera.Text = string.Format(" Camera Info : {0} - {1}  [{2}]", drDevice["device_name"].ToString(), drDevice["SourceIp"].ToString(), drDevice["device_group_info"].ToString());
                    plCameraInfo.Visible = true;
                    plCameraInfo.Tag = strFocusCamera;
                    strCurrentGetDeviceName = drDevice["device_name"].ToString();
                    txtDeviceName.Text = drDevice["device_name"].ToString();
                    // Every field is cleared before either branch fills it, so values from the
                    // previously shown camera never remain.
                    dgvCameraSetup.Rows.Clear();
                    cbMainRes.Items.Clear();
                    txtMainFR.Text = "";
                    txtMainMBr.Text = "";
                    cbSubRes.Items.Clear();
                    txtSubFR.Text = "";
                    txtSubMBr.Text = "";
                    if (Convert.ToInt32(drDevice["is_NVR"]) == 1)
                    {
                        gbVideoInfo.Visible = false;
                        tcNVRInfo.Visible = true;
                        // The channel number is ScaledSourceCh with "/ch" removed; for example,
                        // "/ch3" becomes "3".
                        string strChannel = drDevice["ScaledSourceCh"].ToString().Replace("/ch", "");
                        List<object> lstMainStreamInfo = GetGALNETO306MainStreamInfo(drDevice["SourceIp"].ToString(), drDevice["SourcePort"].ToString(), strChannel, drDevice["SourceUserId"].ToString(), drDevice["SourceUserPw"].ToString());
                        List<object> lstSubStreamInfo = GetGALNETO306SubStreamInfo(drDevice["SourceIp"].ToString(), drDevice["SourcePort"].ToString(), strChannel, drDevice["SourceUserId"].ToString(), drDevice["SourceUserPw"].ToString());                        
                        // Index 1 of the stream info holds the supported resolution list (see
                        // GetGALNETO306StreamInfo). The main stream preselects the first entry of
                        // that list, while the sub stream preselects its current resolution at
                        // index 0.
                        string[] arrMainRes = (string[])lstMainStreamInfo[1];
                        for (int i = 0; i < arrMainRes.Length; i++)
                            cbMainRes.Items.Add(arrMainRes[i].Trim());
                        cbMainRes.SelectedItem = arrMainRes[0].ToString();
                        txtMainFR.Text = lstMainStreamInfo[2].ToString();
                        txtMainMBr.Text = lstMainStreamInfo[3].ToString();
                        string[] arrSubRes = (string[])lstSubStreamInfo[1];
                        for (int i = 0; i < arrSubRes.Length; i++)
                            cbSubRes.Items.Add(arrSubRes[i].Trim());
                        cbSubRes.SelectedItem = lstSubStreamInfo[0].ToString();
                        txtSubFR.Text = lstSubStreamInfo[2].ToString();
                        txtSubMBr.Text = lstSubStreamInfo[3].ToString();
                        // The sub stream's profile id (index 4) is kept in cbSubRes.Tag and its
                        // quality (index 5) selects the dudQuality item.
                        cbSubRes.Tag = lstSubStreamInfo[4].ToString();
                        dudQuality.SelectedItem = lstSubStreamInfo[5].ToString();
                    }
                    else
                    {
                        gbVideoInfo.Visible = true;
                        tcNVRInfo.Visible = false;
                        // Any MPEG-4 info from a previously shown camera is replaced by this
                        // call's result, and an empty result leaves the grid empty.
                        lstCurrentMpeg4Res = new List<object[]>();
                        lstCurrentMpeg4Res = GetCameraMpeg4Info(drDevice["SourceIp"].ToString(), drDevice["SourcePort"].ToString(), drDevice["SourceUserId"].ToString(), drDevice["SourceUserPw"].ToString());
                        if (lstCurrentMpeg4Res.Count > 0)
                        {
                            for (int i = 0; i < lstCurrentMpeg4Res.Count; i++)
                                dgvCameraSetup.Rows.Add(lstCurrentMpeg4Res[i]);
                        }
                    }
                }
                else
                {
                    plCameraInfo.Visible = false;
                    MessageBox.Show(htData["GetCameraInfoOffline"].ToString());
                }
            }
        }

        /// <summary>
        /// Runs the stream query under a wait window titled "message -&gt; device name". The main
        /// and sub variants differ only in this message and in the extra query suffix passed as the
        /// sixth argument.
        /// </summary>
        private List<object> GetGALNETO306MainStreamInfo(string strIp, string strPort, string strChannel, string strUserId, string strUserPw)
        {
            object objResult = Jacksonsoft.WaitWindow.Show(GetGALNETO306StreamInfoByProgress, string.Format("{1} -> {0}", dtCurrentDevice.Rows.Find(strFocusCamera)["device_name"].ToString(), htData["GetNVRMainStreamMsg"].ToString()), new object[] { strIp, strPort, strChannel, strUserId, strUserPw, "" });
            return (List<object>)objResult;
        }

        private List<object> GetGALNETO306SubStreamInfo(string strIp, string strPort, string strChannel, string strUserId, string strUserPw)
        {
            // The "&video_source=mobile" suffix is appended to the CGI query so that it returns
            // the sub stream's settings instead of the main stream's.
            object objResult = Jacksonsoft.WaitWindow.Show(GetGALNETO306StreamInfoByProgress, string.Format("{1} -> {0}", dtCurrentDevice.Rows.Find(strFocusCamera)["device_name"].ToString(), htData["GetNVRSubStreamMsg"].ToString()), new object[] { strIp, strPort, strChannel, strUserId, strUserPw, "&video_source=mobile" });            
            return (List<object>)objResult;
        }

        /// <summary>
        /// The wait window returns whatever the worker stored in e.Result, here the list of MPEG-4
        /// rows.
        /// </summary>
        private List<object[]> GetCameraMpeg4Info(string strIp, string strPort, string strUserId, string strUserPw)
        {
            object objResult = Jacksonsoft.WaitWindow.Show(GetCameraStreamInfoByProgress, string.Format("Get Mpeg4 info -> {0}", dtCurrentDevice.Rows.Find(strFocusCamera)["device_name"].ToString()), new object[] { strIp, strPort, strUserId, strUserPw });
            return (List<object[]>)objResult;            
        }

        /// <summary>
        /// The arguments are read back in the order GetCameraMpeg4Info passes them: ip, port, user
        /// id, password.
        /// </summary>
        private void GetCameraStreamInfoByProgress(object sender, Jacksonsoft.WaitWindowEventArgs e)
        {
            String strIp = ((List<object>)e.Arguments)[0].ToString();
            String strPort = ((List<object>)e.Arguments)[1].ToString();
            String strUserId = ((List<object>)e.Arguments)[2].ToString();
            String strUserPw = ((List<object>)e.Arguments)[3].ToString();
            e.Result = GetMpeg4Info(strIp, strPort, strUserId, strUserPw);
        }

        /// <summary>
        /// The argument order must match the arrays built by the main and sub stream methods, with
        /// the query suffix last.
        /// </summary>
        private void GetGALNETO306StreamInfoByProgress(object sender, Jacksonsoft.WaitWindowEventArgs e)
        {
            String strIp = ((List<object>)e.Arguments)[0].ToString();
            String strPort = ((List<object>)e.Arguments)[1].ToString();
            String strChannel = ((List<object>)e.Arguments)[2].ToString();
            String strUserId = ((List<object>)e.Arguments)[3].ToString();
            String strUserPw = ((List<object>)e.Arguments)[4].ToString();
            String strSubStreamArgs = ((List<object>)e.Arguments)[5].ToString();
            e.Result = GetGALNETO306StreamInfo(strIp, strPort, strChannel, strUserId, strUserPw, strSubStreamArgs);
        }           
                               
        /// <summary>
        /// Queries the stream CGI and returns six entries in a fixed order: "WxH" resolution,
        /// supported resolutions as string[], frame rate limit, bitrate limit, profile id and
        /// quality.
        /// </summary>
        private List<object> GetGALNETO306StreamInfo(string strIp, string strPort, string strChannel, string strUserId, string strUserPw, string strSubStreamArgs)
        {
            string strConfigInfo = GetResultFromConfigCGI(strIp, strPort, strUserId, strUserPw, "/cgi-bin/user/Stream.cgi", "get", string.Format("operate=redirect&nvr_channel={0}{1}", strChannel, strSubStreamArgs));
            // The response is split on '\n' only. Trim then removes any trailing '\r' before a
            // value is read.
            string[] arrLines = strConfigInfo.Split('\n');
            string[] arrResInfo = null;
            List<object> lstStreamInfo = new List<object>();
            string strFramerate = "";
            string strMaxBitrate = "";
            string strWidth = "";
            string strHeight = "";
            string strProfileId = "";
            string strQuality = "";
            for (int i = 0; i < arrLines.Length; i++)
            {
                // Each key takes the first line starting with its name, and the value is the text
                // between the first and second '='. A missing key leaves "" here, or null for the
                // resolution list.
                if (arrLines[i].StartsWith("Stream.Video.Resolution.NxN"))
                {
                    // The supported resolutions are comma-separated after the '='.
                    arrResInfo = arrLines[i].Trim().Split('=')[1].Split(',');
                    break;
                }
            }
            for (int i = 0; i < arrLines.Length; i++)
            {
                if (arrLines[i].StartsWith("Stream.Profile.Id"))
                {
                    strProfileId = arrLines[i].Trim().Split('=')[1];
                    break;
                }
            }
            for (int i = 0; i < arrLines.Length; i++)
            {
                if (arrLines[i].StartsWith("Stream.Profile.Quality"))
                {
                    strQuality = arrLines[i].Trim().Split('=')[1];
                    break;
                }
            }
            for (int i = 0; i < arrLines.Length; i++)
            {
                if (arrLines[i].StartsWith("Stream.Profile.RateControl.FrameRateLimit"))
                {
                    strFramerate = arrLines[i].Trim().Split('=')[1];
                    break;
                }
            }
            for (int i = 0; i < arrLines.Length; i++)
            {
                if (arrLines[i].StartsWith("Stream.Profile.RateControl.BitrateLimit"))
                {
                    strMaxBitrate = arrLines[i].Trim().Split('=')[1];
                    break;
                }
            }
            for (int i = 0; i < arrLines.Length; i++)
            {
                if (arrLines[i].StartsWith("Stream.Profile.Resolution.Width"))
                {
                    strWidth = arrLines[i].Trim().Split('=')[1];
                    break;
                }
            }
            for (int i = 0; i < arrLines.Length; i++)
            {
                if (arrLines[i].StartsWith("Stream.Profile.Resolution.Height"))
                {
                    strHeight = arrLines[i].Trim().Split('=')[1];
                    break;
                }
            }
            // Width and height lines of, say, 1920 and 1080 give "1920x1080". If both are missing,
            // the result is just "x".
            string strResolution = string.Format("{0}x{1}", strWidth, strHeight);
            lstStreamInfo.Add(strResolution);
            lstStreamInfo.Add(arrResInfo);
            lstStreamInfo.Add(strFramerate);
            lstStreamInfo.Add(strMaxBitrate);
            lstStreamInfo.Add(strProfileId);
            lstStreamInfo.Add(strQuality);
            return lstStreamInfo;
        }

        /// <summary>
        /// Reads the camera's MPEG-4 settings and returns one row per listed resolution:
        /// {resolution, Quality, Framerate, MaxBitrate}.
        /// </summary>
        private List<object[]> GetMpeg4Info(string strIp, string strPort, string strUserId, string strUserPw)
        {
            List<object[]> lstMpeg4 = new List<object[]>();
            string strConfigInfo = GetResultFromConfigCGI(strIp, strPort, strUserId, strUserPw, "/cgi-bin/user/Config.cgi", "get", "category=Video.I0.Mpeg4.*");
            string[] arrLines = strConfigInfo.Split('\n');
            string[] arrResInfo = null;
            for (int i = 0; i < arrLines.Length; i++)
            {
                if (arrLines[i].StartsWith("Video.I0.Mpeg4.ResolutionList"))
                {
                    // The resolution list is ';'-separated. If no list line is found, arrResInfo
                    // stays null and an empty list is returned.
                    arrResInfo = arrLines[i].Trim().Split('=')[1].Split(';');
                    break;
                }
            }
            if (arrResInfo != null)
            {
                for (int i = 0; i < arrResInfo.Length; i++)
                {
                    // Settings for resolution R are lines of the form
                    // "Video.I0.Mpeg4.R.Key=value"; the prefix is removed, then the line is split
                    // into key and value.
                    string strMpeg4Res = string.Format("Video.I0.Mpeg4.{0}.", arrResInfo[i].ToString());
                    object[] objMpeg4 = new object[4];
                    for (int j = 0; j < arrLines.Length; j++)
                    {
                        if (arrLines[j].StartsWith(strMpeg4Res))
                        {
                            objMpeg4[0] = arrResInfo[i].ToString();
                            string[] strPara = arrLines[j].Replace(strMpeg4Res, "").Split('=');
                            // Only the three keys listed fill a column; other keys under the same
                            // prefix are ignored, and columns with no matching line stay null.
                            switch (strPara[0])
                            {
                                case "Quality":
                                    objMpeg4[1] = strPara[1];
                                    break;
                                case "Framerate":
                                    objMpeg4[2] = strPara[1];
                                    break;
                                case "MaxBitrate":
                                    objMpeg4[3] = strPara[1];
                                    break;
                            }
                        }
                    }
                    // A row is added only when at least one line matched its resolution, because
                    // objMpeg4[0] is set only on a match.
                    if (objMpeg4[0] != null)
                        lstMpeg4.Add(objMpeg4);
                }
            }
            return lstMpeg4;
        }

        /// <summary>
        /// Any failure while reading device info, including a device that cannot be found or a
        /// failed query, is caught here and shown as a single failure message.
        /// </summary>
        private void btnGetInfo_Click(object sender, EventArgs e)
        {
            try
            {
                PrepareDeviceInfo();
                DoPrepareDeviceList();
                // Focus is cleared only when btnSwitch.Tag is true.
                if (System.Convert.ToBoolean(btnSwitch.Tag))
                {
                    DoClearAllFocus();
                    DoClearFocusCamera();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.Source);
                Debug.WriteLine(ex.StackTrace);
                MessageBox.Show(htData["GetCameraInfoFailMsg"].ToString());
            }
        }

        /// <summary>
        /// Clears the focus frame on the add-in that shows the focused camera, found as the first
        /// htPlayDevice position mapped to it, then resets the selection state.
        /// </summary>
        private void DoClearFocusCamera()
        {
            if (htPlayDevice.ContainsValue(strFocusCamera))
            {
                int iPreOCXId = -1;                
                foreach (string strPosition in htPlayDevice.Keys)
                {
                    if (htPlayDevice[strPosition].ToString() == strFocusCamera)
                    {
                        string[] arrPosition = strPosition.Split('_');
                        iPreOCXId = Convert.ToInt32(arrPosition[0]);
                        break;
                    }                    
                }
                if (iPreOCXId >= 0)
                    addIns[iPreOCXId].SetFocusRectFlag(0);
            }
            // Both selection fields are reset even when the camera is not shown in any position.
            strExPostion = "";
            strFocusCamera = "";
        }

        /// <summary>
        /// Applies a channel layout to the add-in at the selected position. Layouts 1–4 map to
        /// scale arguments 0–3 and to 1, 4, 9 or 16 channels; any other value keeps argument 0 and
        /// one channel.
        /// </summary>
        private void DoSetLayout(int iLayout)
        {
            int iLiveArgs = 0;
            int iLiveNumber = 1;
            switch (iLayout)
            {
                case 1:
                    iLiveArgs = 0;
                    iLiveNumber = 1;
                    break;
                case 2:
                    iLiveArgs = 1;
                    iLiveNumber = 4;
                    break;
                case 3:
                    iLiveArgs = 2;
                    iLiveNumber = 9;
                    break;
                case 4:
                    iLiveArgs = 3;
                    iLiveNumber = 16;
                    break;
            }

            if (CheckifSelectCamera())
            {
                if (strExPostion != "")
                {                    
                    string[] arrPosition = strExPostion.Split('_');
                    int iOcxId = Convert.ToInt32(arrPosition[0]);
                    int iChannel = Convert.ToInt32(arrPosition[1]);
                    // The previous channel count is read before arrPlayPath is overwritten,
                    // because the comparison below needs it.
                    int iOrgPlayChannel = Convert.ToInt32(arrPlayPath[iOcxId]);
                    arrPlayArgs[iOcxId] = iLiveArgs.ToString();
                    arrPlayPath[iOcxId] = iLiveNumber.ToString();
                    // When growing, for example from 4 to 9 channels on add-in 0, positions
                    // 0_4..0_8 are added with device "0". When shrinking, entries beyond the new
                    // count stay in htPlayDevice but are no longer saved.
                    if (iOrgPlayChannel <= iLiveNumber)
                    {
                        for (int i = 0; i < iLiveNumber; i++)
                        {
                            string strPostion = string.Format("{0}_{1}", iOcxId.ToString(), i.ToString());
                            if (!htPlayDevice.ContainsKey(strPostion))
                            {
                                htPlayDevice[strPostion] = "0";
                            }
                        }
                    }
                    addIns[iOcxId].SetScaleView(iLiveArgs);
                    addIns[iOcxId].SetFocusRectFlag(0);
                    strFocusCamera = "";
                    strExPostion = "";
                }
                else
                {
                    MessageBox.Show(htData["ChooseLiveChangeLayoutMsg"].ToString());
                }
            }
        }

        /// <summary>
        /// The order matters: SaveCurrentLayoutToDB reads the arrays DoSetLayout just changed, and
        /// focus is cleared only afterwards. The save also runs when DoSetLayout made no change
        /// because nothing was selected.
        /// </summary>
        private void DoMainSetLayout(int iLiveLayout)
        {
            DoSetLayout(iLiveLayout);
            SaveCurrentLayoutToDB();
            DoClearFocusCamera();
            DoClearAllFocus();
            DoPrepareDeviceList();
        }
        
        private void btn1Layout_Click(object sender, EventArgs e)
        {
            DoMainSetLayout(1);
        }

        private void btn4Layout_Click(object sender, EventArgs e)
        {
            DoMainSetLayout(2);
        }

        private void btn9Layout_Click(object sender, EventArgs e)
        {
            DoMainSetLayout(3);
        }

        private void btn16Layout_Click(object sender, EventArgs e)
        {
            DoMainSetLayout(4);
        }

        private void btnPlayback_Click(object sender, EventArgs e)
        {
            // PreparePlaybackGUI must run before the focus is cleared, because it reads
            // strFocusCamera to choose the camera.
            PreparePlaybackGUI();
            DoClearAllFocus();
            DoClearFocusCamera();
            DoPrepareDeviceList();
        }

        /// <summary>
        /// Decoding is turned off while the modal wizard is open and turned back on afterwards,
        /// whatever the dialog result.
        /// </summary>
        private void DoStartAPDeviceWizard()
        {
            DoDecodeOff();
            DoClearAllFocus();
            DoClearFocusCamera();
            CameraWizard adv = new CameraWizard();
            // Only a confirmed wizard refreshes the device list and then runs CompareCurrentLayout
            // under a wait window; a cancelled wizard leaves both untouched.
            if (adv.ShowDialog() == DialogResult.OK)
            {
                DoPrepareDeviceList();
                Jacksonsoft.WaitWindow.Show(CompareCurrentLayout, htData["ReAssignLayoutMsg"].ToString());
            }
            DoDecodeOn();
        }
    }
}
