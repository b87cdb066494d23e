/*
 * Pushes edited stream settings to cameras and NVR channels through a configuration CGI, renames,
 * searches, imports and removes devices in the live-view grid, and brings the grid in line with
 * the NVR's channel mapping. Apply actions do their network work inside WaitWindow callbacks, and
 * each failed set request appends the device name to strApplyErrorMsg, which btnApply_Click then
 * reads to choose the result message. Screen slots are keyed in htPlayDevice as "x_y" (addIns
 * index, channel index), with "0" marking an empty slot, and arrPlayPath holds the channel count
 * of each addIns entry. Many of the handlers only swap button images for hover, pressed or
 * disabled states.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.Security.Cryptography;
using System.Windows.Forms;
using BriteTro.Encryptor;
using AxMediaControlLib;
using DataAccessLibrary;
using Jacksonsoft;
using BriteTroUtility;
using Avtec;
using BriteTroUpgrade;

namespace BriteTro.MainControlPanel
{
    public partial class ListMainControlPanel : Form
    {
 
        /// <summary>
        /// Runs the web setup wizard with live decoding paused, and decoding is turned back on
        /// whatever the dialog returns. Only an OK result reloads the device list and then re-syncs
        /// the screen layout against the NVR mapping through CompareCurrentLayout.
        /// </summary>
        private void DoStartWebDeviceWizard()
        {
            // Disable the stream first
            DoDecodeOff();
            SetupWizardWeb setupWizard = new SetupWizardWeb();
            setupWizard.wbWizard.Url = new System.Uri(string.Format("http://127.0.0.1/{0}", "searchplaywizard/setupwizard.html"), UriKind.Absolute);
            setupWizard.Text = "MELBETRA HyDRA CMS Setup Wizard System";
            // The wizard is sized to the whole main form rather than given a fixed size.
            setupWizard.Size = new Size(this.Width, this.Height);
            if (setupWizard.ShowDialog() == DialogResult.OK)
            {
                // The device list is rebuilt before the layout comparison, so CompareCurrentLayout
                // finds newly added devices in dtCurrentDevice.
                DoPrepareDeviceList();
                WaitWindow.Show(CompareCurrentLayout, htData["ReAssignLayoutMsg"].ToString());
            }
            DoDecodeOn();
        }

        #region Video Setup Command
       
        /// <summary>
        /// WaitWindow callback that sends only the grid cells the user changed. The first argument
        /// is the device id. Each differing cell becomes its own set request, so editing three
        /// cells makes three requests.
        /// </summary>
        private void ApplyCameraMpeg4Info(object sender, WaitWindowEventArgs e)
        {
            string targetDeviceId = ((List<Object>)e.Arguments)[0].ToString();
            // A device in lstCameraDirect is read from dtCameraDirect instead, so direct cameras
            // use that table's address and credentials.
            DataRow selectedDevice = dtCurrentDevice.Rows.Find(targetDeviceId);
            if (lstCameraDirect.Contains(targetDeviceId))
                selectedDevice = dtCameraDirect.Rows.Find(targetDeviceId);


            // A device with no source address gets no request and adds no error.
            if (selectedDevice["SourceIp"].ToString() != "")
            {
                // lstCurrentMpeg4Res holds the values as last read, one array per grid row. Row i
                // and column j of the array are compared with the same row and column of
                // dgvCameraSetup, so the two must stay aligned.
                for (int i = 0; i < lstCurrentMpeg4Res.Count; i++)
                {
                    for (int j = 0; j < lstCurrentMpeg4Res[i].Length; j++)
                    {
                        if (lstCurrentMpeg4Res[i][j].ToString() != dgvCameraSetup.Rows[i].Cells[j].Value.ToString())
                        {
                            // The key joins the row's first stored value with the column header.
                            // For example, first value "S1", header "Bitrate" and new cell "2048"
                            // give "Video.I0.Mpeg4.S1.Bitrate=2048".
                            string strCommandArgs = string.Format("Video.I0.Mpeg4.{0}.{1}={2}", lstCurrentMpeg4Res[i][0], dgvCameraSetup.Columns[j].HeaderText.ToString(), dgvCameraSetup.Rows[i].Cells[j].Value.ToString());
                            SetCameraMpeg4Info(selectedDevice["SourceIp"].ToString(), selectedDevice["SourcePort"].ToString(), selectedDevice["SourceUserId"].ToString(), selectedDevice["SourceUserPw"].ToString(), strCommandArgs, selectedDevice["device_name"].ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// WaitWindow callback that sends the NVR channel's stream settings as two set requests.
        /// The first carries the main resolution and frame rate; the second carries the profile
        /// quality, frame-rate limit and bitrate limit.
        /// </summary>
        private void ApplyNVRStreamInfo(object sender, WaitWindowEventArgs e)
        {
            string targetDeviceId = ((List<Object>)e.Arguments)[0].ToString();
            DataRow selectedDevice = dtCurrentDevice.Rows.Find(targetDeviceId);
            // Strips "/ch" from the scaled channel path, so "/ch3" gives channel "3" for the CH{0}
            // keys.
            string strTargetCh = selectedDevice["ScaledSourceCh"].ToString().Replace("/ch", "");
            // The main resolution text is split on 'x', so "1920x1080" gives width "1920" and
            // height "1080". An item without an 'x' leaves only one element.
            string[] arrRes = cbMainRes.SelectedItem.ToString().Trim().Split('x');

            if (selectedDevice["SourceIp"].ToString() != "")
            {
                // The width, height and frame rate for the channel are joined with '&' into one
                // request.
                string strCommandArgs = string.Format("NVR.Camera.CH{0}.LiveImageWidth={1}&NVR.Camera.CH{0}.LiveImageHeigh={2}&NVR.Camera.CH{0}.LiveIPS={3}", strTargetCh, arrRes[0], arrRes[1], txtMainFR.Text);
                SetCameraMpeg4Info(selectedDevice["SourceIp"].ToString(), selectedDevice["SourcePort"].ToString(), selectedDevice["SourceUserId"].ToString(), selectedDevice["SourceUserPw"].ToString(), strCommandArgs, selectedDevice["device_name"].ToString());
                // Media.Profiles.Profile1.VideoEncoderConfiguration.Quality=3&Media.Profiles.Profile1.VideoEncoderConfiguration.RateControl.FrameRateLimit=30&Media.Profiles.Profile1.VideoEncoderConfiguration.RateControl.BitrateLimit=3500&operate=redirect&nvr_channel=36&video_source=mobile
                string strCommandArgs2 = string.Format("Media.Profiles.Profile{0}.VideoEncoderConfiguration.Quality={1}&Media.Profiles.Profile{0}.VideoEncoderConfiguration.RateControl.FrameRateLimit={2}&Media.Profiles.Profile{0}.VideoEncoderConfiguration.RateControl.BitrateLimit={3}&operate=redirect&nvr_channel={4}&video_source=mobile", cbSubRes.Tag.ToString(), dudQuality.SelectedItem.ToString(), txtSubFR.Text, txtSubMBr.Text, strTargetCh);
                // Each of the two requests reports failure on its own, so one device can appear
                // twice in strApplyErrorMsg.
                SetCameraMpeg4Info(selectedDevice["SourceIp"].ToString(), selectedDevice["SourcePort"].ToString(), selectedDevice["SourceUserId"].ToString(), selectedDevice["SourceUserPw"].ToString(), strCommandArgs2, selectedDevice["device_name"].ToString());                
            }
        }

        #endregion

        /// <summary>
        /// Applies the open info panel for the device whose id is held in plCameraInfo.Tag, renames
        /// the device if its name box changed, and then shows one summary message. A Tag of "0"
        /// means no device is loaded, and only a prompt is shown.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            string currentSelectedDeviceIndex = plCameraInfo.Tag.ToString();

            if (currentSelectedDeviceIndex != "0")
            {
                string strSqlCommand = "";
                // Cleared before any request runs, so the summary only reflects failures from this
                // click.
                strApplyErrorMsg = "";
                #region Video Panel

                // The video panel takes precedence. The NVR panel is applied only when the video
                // panel is hidden, and if neither is visible only the rename step runs.
                if (gbVideoInfo.Visible)
                {
                    if (currentSelectedDeviceIndex != "")
                    {
                        WaitWindow.Show(ApplyCameraMpeg4Info, htData["ApplyCameraInfo"].ToString(), currentSelectedDeviceIndex);
                    }
                }
                    #endregion
                #region NVR Stream Transfer Panel

                else if (tcNVRInfo.Visible)
                {

                    if (currentSelectedDeviceIndex != "")
                    {
                        WaitWindow.Show(ApplyNVRStreamInfo, htData["ApplyNVRInfo"].ToString(), currentSelectedDeviceIndex);
                    }
                }

                #endregion

                #region Change device name
                // The rename runs only when the text differs from the name cached when the device
                // was loaded. The cache is updated first, so a second click with the same text
                // does nothing.
                if (strCurrentGetDeviceName != txtDeviceName.Text)
                {
                    strCurrentGetDeviceName = txtDeviceName.Text;

                    // Single quotes are doubled so a name such as O'Neil stays inside the SQL
                    // string literal.
                    strSqlCommand = string.Format("UPDATE privilege_device SET device_name='{0}' WHERE device_id='{1}'", strCurrentGetDeviceName.Replace("'", "''"), plCameraInfo.Tag.ToString().Replace("'", "''"));
                    da.UpdateInfoData(strSqlCommand);

                    // The device id is looked up among the screen slot values so the new name also
                    // shows on the live view.
                    if (htPlayDevice.ContainsValue(currentSelectedDeviceIndex))
                    {
                        foreach (string strTargetChannel in htPlayDevice.Keys)
                        {
                            if (htPlayDevice[strTargetChannel].ToString() == currentSelectedDeviceIndex)
                            {
                                // A slot key such as "1_3" splits into addIns index 1 and channel
                                // 3. Only the first slot found is retitled because of the break.
                                string[] arr = strTargetChannel.Split('_');
                                int targetX = Convert.ToInt32(arr[0]);
                                int targetY = Convert.ToInt32(arr[1]);
                                addIns[targetX].SetChannelTitle(targetY, strCurrentGetDeviceName);
                                break;
                            }
                        }
                    }
                }
                #endregion

                #region GetResponse

                // strApplyErrorMsg is filled by SetCameraMpeg4Info during the wait-window work. A
                // non-empty value lists the failed device names, and the success message is shown
                // otherwise, including when no request was sent.
                if (strApplyErrorMsg != "")
                    MessageBox.Show(string.Format("'{0}' -> {1}.", strApplyErrorMsg, htData["CameraSetFailMsg"].ToString()));
                else
                    MessageBox.Show(htData["CameraSetSuccessMsg"].ToString());

                #endregion

            }
            else
            {
                MessageBox.Show(htData["GetInfoCriteriaMsg"].ToString());
            }


        }

        #region Common Function


        #region Set Camera

        /// <summary>
        /// Sends one "set" request to the device's Config.cgi and records the device name on
        /// failure. Results are collected only in strApplyErrorMsg; nothing is returned.
        /// </summary>
        private void SetCameraMpeg4Info(string strIp, string strPort, string strUserId, string strUserPw, string strCGIArgs, string strDeviceName)
        {
            string strResult = GetResultFromConfigCGI(strIp, strPort, strUserId, strUserPw, "/cgi-bin/user/Config.cgi", "set", strCGIArgs);
            // The response is read line by line. It counts as success when the first line is "0"
            // or the second line is "OK". For example, "0" and "1\nOK" both pass, while "1\nError"
            // and an empty response fail.
            string[] arrResults = strResult.Split('\n');
            if (arrResults[0] != "0" && (arrResults.Length < 2 || arrResults[1] != "OK"))
            {
                // The first failure is added bare and later ones with a comma, building text such
                // as "Cam1, Cam2".
                strApplyErrorMsg += string.Format(strApplyErrorMsg == "" ? "{0}" : ", {0}", strDeviceName);

            }
        }

        #endregion

        #endregion

        /// <summary>
        /// The layout button hover handlers only swap each button's on and off images.
        /// </summary>
        private void btn1Layout_MouseEnter(object sender, EventArgs e)
        {
            btn1Layout.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources._1channelon;
        }

        private void btn1Layout_MouseLeave(object sender, EventArgs e)
        {
            btn1Layout.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources._1channeloff;
        }

        private void btn4Layout_MouseEnter(object sender, EventArgs e)
        {
            btn4Layout.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources._4channelon;
        }

        private void btn4Layout_MouseLeave(object sender, EventArgs e)
        {
            btn4Layout.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources._4channeloff;
        }

        private void btn9Layout_MouseEnter(object sender, EventArgs e)
        {
            btn9Layout.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources._9channelon;
        }

        private void btn9Layout_MouseLeave(object sender, EventArgs e)
        {
            btn9Layout.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources._9channeloff;
        }

        private void btn16Layout_MouseEnter(object sender, EventArgs e)
        {
            btn16Layout.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources._16channelon;
        }

        private void btn16Layout_MouseLeave(object sender, EventArgs e)
        {
            btn16Layout.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources._16channeloff;
        }

        /// <summary>
        /// A Yes result from the system configuration dialog closes this form. Any other result
        /// keeps it open and reloads the device list, since settings may have changed.
        /// </summary>
        private void btnSystemConfig_Click(object sender, EventArgs e)
        {
            SystemConfig sConfig = new SystemConfig(strRootPath_, bIsValidated_);
            if (sConfig.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
            {
                this.Close();
            }
            else
                DoPrepareDeviceList();
        }

        #region PTZ

        /// <summary>
        /// Each PTZ, zoom, focus and smart-zoom handler below shows the normal image when its
        /// button is enabled and the disabled image otherwise, so toggling Enabled is enough to
        /// update the look.
        /// </summary>
        private void btnTop_EnabledChanged(object sender, EventArgs e)
        {
            if (btnTop.Enabled)
                btnTop.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzup;
            else
                btnTop.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzup_disabled;
        }

        private void btnRightTop_EnabledChanged(object sender, EventArgs e)
        {
            if (btnRightTop.Enabled)
                btnRightTop.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzupright;
            else
                btnRightTop.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzupright_disabled;
        }

        private void btnRight_EnabledChanged(object sender, EventArgs e)
        {
            if (btnRight.Enabled)
                btnRight.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzright;
            else
                btnRight.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzright_disabled;
        }

        private void btnRightBottom_EnabledChanged(object sender, EventArgs e)
        {
            if (btnRightBottom.Enabled)
                btnRightBottom.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzdownright;
            else
                btnRightBottom.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzdownright_disabled;
        }

        private void btnBottom_EnabledChanged(object sender, EventArgs e)
        {
            if (btnBottom.Enabled)
                btnBottom.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzdown;
            else
                btnBottom.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzdown_disabled;
        }

        private void btnLeftBottom_EnabledChanged(object sender, EventArgs e)
        {
            if (btnLeftBottom.Enabled)
                btnLeftBottom.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzdownleft;
            else
                btnLeftBottom.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzdownleft_disabled;
        }

        private void btnLeft_EnabledChanged(object sender, EventArgs e)
        {
            if (btnLeft.Enabled)
                btnLeft.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzleft;
            else
                btnLeft.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzleft_disabled;
        }

        private void btnLeftTop_EnabledChanged(object sender, EventArgs e)
        {
            if (btnLeftTop.Enabled)
                btnLeftTop.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzupleft;
            else
                btnLeftTop.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.ptzupleft_disabled;
        }

        private void btnZoomIn_EnabledChanged(object sender, EventArgs e)
        {
            if (btnZoomIn.Enabled)
                btnZoomIn.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.zoomin_normal;
            else
                btnZoomIn.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.zoomin_disabled;
        }

        private void btnZoomOut_EnabledChanged(object sender, EventArgs e)
        {
            if (btnZoomOut.Enabled)
                btnZoomOut.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.zoomout_normal;
            else
                btnZoomOut.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.zoomout_disabled;
        }

        private void btnZoomInMax_EnabledChanged(object sender, EventArgs e)
        {
            if (btnZoomInMax.Enabled)
                btnZoomInMax.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.zoominmax_normal;
            else
                btnZoomInMax.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.zoominmax_disabled;
        }

        private void btnZoomOutMax_EnabledChanged(object sender, EventArgs e)
        {
            if (btnZoomOutMax.Enabled)
                btnZoomOutMax.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.zoomoutmax_normal;
            else
                btnZoomOutMax.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.zoomoutmax_disabled;
        }

        private void btnFocusIn_EnabledChanged(object sender, EventArgs e)
        {
            if (btnFocusIn.Enabled)
                btnFocusIn.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.focusin_normal;
            else
                btnFocusIn.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.focusin_disabled;
        }

        private void btnFocusOut_EnabledChanged(object sender, EventArgs e)
        {
            if (btnFocusOut.Enabled)
                btnFocusOut.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.focusout_normal;
            else
                btnFocusOut.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.focusout_disabled;
        }

        private void btnAutoPan_EnabledChanged(object sender, EventArgs e)
        {
            if (btnAutoPan.Enabled)
                btnAutoPan.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.autopan_normal;
            else
                btnAutoPan.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.autopan_disabled;
        }

        private void btnAutoTracking_EnabledChanged(object sender, EventArgs e)
        {
            if (btnAutoTracking.Enabled)
                btnAutoTracking.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.autotracking_normal;
            else
                btnAutoTracking.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.autotracking_disabled;
        }

        private void btnSmartZoom_EnabledChanged(object sender, EventArgs e)
        {
            if (btnSmartZoom.Enabled)
                btnSmartZoom.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.smartzoom_normal;
            else
                btnSmartZoom.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.smartzoom_disabled;
        }

        private void btnSmartZoomTen_EnabledChanged(object sender, EventArgs e)
        {
            if (btnSmartZoomTen.Enabled)
                btnSmartZoomTen.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.smartzoom10_normal;
            else
                btnSmartZoomTen.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.smartzoom10_disabled;
        }
        #endregion

        /// <summary>
        /// Finds devices whose name contains the search text and highlights the slot playing the
        /// first match. If that device is not on screen, nothing visible happens.
        /// </summary>
        private void btnSearchDevice_Click(object sender, EventArgs e)
        {
            // Quotes are doubled for the SQL literal. The text is wrapped in % wildcards, so
            // "gate" matches "North gate 2".
            string strSqlCommand = string.Format("SELECT * FROM privilege_device WHERE device_name LIKE '%{0}%'", txtSearchDevice.Text.Replace("'", "''"));
            DataTable dtDeviceList = da.GetInfoData(strSqlCommand).Tables[0];
            if (dtDeviceList.Rows.Count > 0)
            {
                // Only the first returned row is used, even when several devices match.
                string strDeviceId = dtDeviceList.Rows[0]["device_id"].ToString();

                if (htPlayDevice.ContainsValue(strDeviceId))
                {
                    foreach (string strScreenChannel in htPlayDevice.Keys)
                    {
                        if (htPlayDevice[strScreenChannel].ToString() == strDeviceId)
                        {
                            string[] arrTarget = strScreenChannel.Split('_');
                            int iTargetX = Convert.ToInt32(arrTarget[0]);
                            int iTargetY = Convert.ToInt32(arrTarget[1]);
                            // Selects the channel, turns monitoring on, draws a gray (128,128,128)
                            // frame around it and sets the focus frame flag so the match stands
                            // out.
                            addIns[iTargetX].SetSelectChannel(iTargetY);
                            addIns[iTargetX].SetMonitor(iTargetY, 1);
                            addIns[iTargetX].SetRectRGBColor(iTargetY, 128, 128, 128);
                            addIns[iTargetX].SetFocusRectFlag(1);
                            break;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Closes one stream. When the strTarget field holds a slot key, that slot is closed unless
        /// it is already empty ("0"). Otherwise the first slot showing strFocusCamera is closed.
        /// </summary>
        private void DoRemoveDevice()
        {
            if (strTarget != "")
            {
                if (htPlayDevice[strTarget].ToString() != "0")
                {
                    string[] arr_ = strTarget.Split('_');
                    int x = Convert.ToInt32(arr_[0]);
                    int y = Convert.ToInt32(arr_[1]);
                    // The key is split into addIns index and channel, for example "0_2" closes
                    // channel 2 of addIns 0.
                    DoCloseTargetStreaming(x, y, true);
                }
            }
            else
            {
                foreach (string strScreenChannel in htPlayDevice.Keys)
                {

                    if (strFocusCamera == htPlayDevice[strScreenChannel].ToString())
                    {
                        string[] arr_ = strScreenChannel.Split('_');
                        int x = Convert.ToInt32(arr_[0]);
                        int y = Convert.ToInt32(arr_[1]);
                        DoCloseTargetStreaming(x, y, true);
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Remove device from ocx
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemoveDevice_Click(object sender, EventArgs e)
        {
            // A true Tag means the switch is unlocked (see btnSwitch_Click). A null Tag converts
            // to false, so removal is refused until the switch has been unlocked.
            if (Convert.ToBoolean(btnSwitch.Tag))
            {
                DoRemoveDevice();
                // The device list is rebuilt after closing so it reflects the removal.
                DoPrepareDeviceList();
            }
            else
                MessageBox.Show(string.Format("{0}", htData["NoEnableSwitchMsg"].ToString()));

            // Focus is cleared in both branches so no slot or camera stays selected after the
            // click.
            DoClearAllFocus();
            DoClearFocusCamera();
        }

        private void btnRemoveDevice_MouseEnter(object sender, EventArgs e)
        {
            btnRemoveDevice.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.trash_hover;
        }

        private void btnRemoveDevice_MouseLeave(object sender, EventArgs e)
        {
            btnRemoveDevice.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.trash_normal;
        }

        /// <summary>
        /// Imports every checked root node of the device tree into the next free screen slot. Red
        /// text marks a node as already imported, and it is skipped.
        /// </summary>
        private void btnAddDevice_Click(object sender, EventArgs e)
        {
            List<TreeNode> tmpTarget = new List<TreeNode>();
            // Checked nodes are gathered first and handled in a second pass. Only top-level nodes
            // are looked at; child nodes are never imported here.
            for (int j = 0; j < tvDeviceList.Nodes.Count; j++)
            {
                if (tvDeviceList.Nodes[j].Checked)
                    tmpTarget.Add(tvDeviceList.Nodes[j]);
            }

            for (int i = 0; i < tmpTarget.Count; i++)
            {
                if (tmpTarget[i].ForeColor != Color.Red)
                {
                    // The node Name is passed as the device id, and the node Tag only labels the
                    // wait message.
                    WaitWindow.Show(QuickImportCamera, 
                        string.Format("{0} -> {1}", 
                        htData["ReAssignLayoutMsg"].ToString(), 
                        tmpTarget[i].Tag.ToString()), tmpTarget[i].Name);
                    // The node is marked red and unchecked even when no free slot was found or
                    // streaming failed, so it is not offered again by this button.
                    tmpTarget[i].ForeColor = Color.Red;
                    tmpTarget[i].Checked = false;
                }

            }
        }

        /// <summary>
        /// WaitWindow callback that puts the device named in the first argument into the first
        /// empty slot. It scans addIns in order and each one's channels up to its arrPlayPath
        /// count.
        /// </summary>
        private void QuickImportCamera(object sender, WaitWindowEventArgs e)
        {
            bool bIsFound = false;
            string strTargetDevice = ((List<Object>)e.Arguments)[0].ToString();

            for (int i = 0; i < addIns.Count; i++)
            {
                // bIsFound ends both loops after the first successful start, so the device
                // occupies one slot only.
                if (bIsFound) return;

                for (int j = 0; j < Convert.ToInt32(arrPlayPath[i]); j++)
                {
                    if (bIsFound) break;

                    // This local strTarget shadows the field of the same name that DoRemoveDevice
                    // reads, and it does not change that field.
                    string strTarget = string.Format("{0}_{1}", i.ToString(), j.ToString());
                    if (htPlayDevice[strTarget].ToString() == "0")
                    {
                        try
                        {
                            // The final argument differs from the false that CompareCurrentLayout
                            // passes when it restarts slots.
                            DoPlayTargetStreaming(dtCurrentDevice.Rows.Find(strTargetDevice), i, j, Convert.ToInt32(arrPlayPath[i]), true);

                            bIsFound = true;
                        }
                        catch (Exception exp)
                        {
                            System.Diagnostics.Debug.WriteLine(exp.Message);
                            System.Diagnostics.Debug.WriteLine(exp.Source);
                            System.Diagnostics.Debug.WriteLine(exp.StackTrace);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns this NVR's camera mapping rows in rowid order. CompareCurrentLayout relies on
        /// that order to assign devices to slots, filling addIns 0 first and then each channel.
        /// </summary>
        private DataTable GetCurrentAssignedDevice()
        {
            string strGetInfoSqlCommand = string.Format("SELECT * FROM nvr_camera_mapping WHERE nvr_id='{0}' ORDER BY rowid ASC", iNvrId);
            return da.GetInfoData(strGetInfoSqlCommand).Tables[0];
        }

        /// <summary>
        /// Brings the live view in line with the NVR's current layout and mapping in three steps.
        /// It closes slots that no longer exist, rescales addIns whose channel count changed, and
        /// restarts any slot whose device differs from its mapping row.
        /// </summary>
        private void CompareCurrentLayout(object sender, WaitWindowEventArgs e)
        {
            try
            {
                // Keeps the array reference held before GetNVRInfo. The comparisons below only see
                // a difference if arrPlayPath is replaced by a new array rather than edited in
                // place.
                string[] curPlayPath = arrPlayPath;
                GetNVRInfo();
                DataTable dtAssignedDevice = GetCurrentAssignedDevice();

                for (int i = 0; i < addIns.Count; i++)
                {
                    // Closes occupied slots beyond the new channel count. For example, going from
                    // 9 to 4 channels closes any stream in channels 4 to 8.
                    for (int j = 0; j < Convert.ToInt32(curPlayPath[i]); j++)
                    {
                        if (!(j < Convert.ToInt32(arrPlayPath[i])))
                        {
                            string strTarget = string.Format("{0}_{1}", i.ToString(), j.ToString());
                            if (htPlayDevice[strTarget].ToString() != "0")
                            {
                                DoCloseTargetStreaming(i, j, true);
                            }
                        }

                    }
                }

                // dti walks the mapping rows across all addIns. For example, with counts 4 and 1,
                // rows 0 to 3 go to addIns 0 and row 4 to addIns 1 channel 0.
                int dti = 0;
                for (int i = 0; i < addIns.Count; i++)
                {
                    // The scale view is reset only when the channel count changed, using the
                    // matching arrPlayArgs value.
                    if (arrPlayPath[i] != curPlayPath[i])
                        addIns[i].SetScaleView(Convert.ToInt32(arrPlayArgs[i]));

                    for (int j = 0; j < Convert.ToInt32(arrPlayPath[i]); j++)
                    {
                        string strTarget = string.Format("{0}_{1}", i.ToString(), j.ToString());
                        // If there are fewer mapping rows than slots, this indexing throws. The
                        // catch below logs it, and the remaining slots are left as they were.
                        string strDeviceId = dtAssignedDevice.Rows[dti]["device_id"].ToString();
                        bool doStreaming = false;
                        // A slot that is missing from htPlayDevice, or holds a different device
                        // id, is restarted. Slots that already show their mapped device are left
                        // running.
                        if (htPlayDevice.ContainsKey(strTarget))
                        {
                            if (htPlayDevice[strTarget].ToString() != strDeviceId)
                            {
                                doStreaming = true;
                            }
                        }
                        else
                            doStreaming = true;

                        if (doStreaming)
                        {
                            DataRow selectedDevice = dtCurrentDevice.Rows.Find(strDeviceId);
                            DoPlayTargetStreaming(selectedDevice, i, j, Convert.ToInt32(arrPlayPath[i]), false);
                        }

                        dti++;
                    }
                }
            }
            catch (Exception exp)
            {
                // Any failure stops the sync partway and is only written to debug output, so the
                // view can be left partly updated.
                System.Diagnostics.Debug.WriteLine(exp.Message);
                System.Diagnostics.Debug.WriteLine(exp.Source);
                System.Diagnostics.Debug.WriteLine(exp.StackTrace);
            }
        }

        private void btnAddDevice_MouseEnter(object sender, EventArgs e)
        {
            btnAddDevice.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.import_hover;
        }

        private void btnAddDevice_MouseLeave(object sender, EventArgs e)
        {
            btnAddDevice.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.import_normal;
        }

        /// <summary>
        /// Each DragEnter handler sets the effect to All so a drag over that control is not
        /// refused.
        /// </summary>
        private void ListMainControlPanel_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.All;
        }

        private void tlpLivePanel_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.All;
        }

        private void lvDeviceList_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.All;

        }

        private void tlpRight_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.All;
        }

        private void plRightTop_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.All;
        }


        /// <summary>
        /// btnSwitch: Lock Control | Unlock Control switch button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSwitch_Click(object sender, EventArgs e)
        {
            if (Convert.ToBoolean(btnSwitch.Tag))
            {
                btnSwitch.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.switchlocked_pressed;
                btnSwitch.Tag = false;
                DoAddRemoveOCXLeftBtn(true);
            }
            else
            {
                btnSwitch.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.switchunlocked_pressed;
                btnSwitch.Tag = true;
                DoAddRemoveOCXLeftBtn(false);
            }

            // Focus is cleared after each toggle so a selection made in one mode does not carry
            // over.
            DoClearFocusCamera();
            DoClearAllFocus();
        }

        /// <summary>
        /// The hover image and tooltip title follow the current Tag, with the title text coming
        /// from htData.
        /// </summary>
        private void btnSwitch_MouseEnter(object sender, EventArgs e)
        {
            if (Convert.ToBoolean(btnSwitch.Tag))
            {
                btnSwitch.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.switchlocked_hover;
                ttBtnShow.ToolTipTitle = htData["SwitchOff"].ToString();
            }
            else
            {
                btnSwitch.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.switchunlocked_hover;
                ttBtnShow.ToolTipTitle = htData["SwitchOn"].ToString();
            }
        }

        private void btnSwitch_MouseLeave(object sender, EventArgs e)
        {
            if (Convert.ToBoolean(btnSwitch.Tag))
                btnSwitch.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.unlocked_hover;
            else
                btnSwitch.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.locked_hover;
            // The tooltip title is cleared on leave so the next hover sets it again.
            ttBtnShow.ToolTipTitle = "";
        }

        private void btnMinimize_MouseEnter(object sender, EventArgs e)
        {
            btnMinimize.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.minimize_hover;
        }

        private void btnMinimize_MouseLeave(object sender, EventArgs e)
        {
            btnMinimize.BackgroundImage = BriteTro.MainControlPanel.Properties.Resources.minimize_normal;
        }

        private void btnMinimize_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Reads the address, port, user name and password that the NVR stores for this device's
        /// channel. It makes four separate "get" requests with the NVR's own credentials, and any
        /// value not found comes back as an empty string.
        /// </summary>
        private void GetCameraInfoFormNVR(DataRow drDeviceInfo, out string strDeviceIp, out string strDevicePort, out string strDeviceUserId, out string strDeviceUserPw)
        {
            string strSourceCh = drDeviceInfo["SourceCh"].ToString();
            // "/ch5" becomes "5", giving keys such as "category=NVR.Camera.CH5.Port".
            string currentChannel = strSourceCh.Replace("/ch", "");

            string strTempResults = "";
            string strTargetCategory = "";
            string strGetCommand = "";
            string strCgiCommand = "cgi-bin/user/Config.cgi";

            strTargetCategory = string.Format("category=NVR.Camera.CH{0}.{1}", currentChannel, "Address");
            strGetCommand = string.Format("category=NVR.Camera.CH{0}.{1}", currentChannel, "Port");
            string strGetUserName = string.Format("category=NVR.Camera.CH{0}.{1}", currentChannel, "Username");
            string strGetPw = string.Format("category=NVR.Camera.CH{0}.{1}", currentChannel, "Password");


            // The "category=" prefix is removed so the key matches the response lines, which read
            // like "NVR.Camera.CH5.Port=80".
            string strGetIpTarget = strTargetCategory.Replace("category=", "");
            strTempResults = GetResultFromConfigCGI(drDeviceInfo["SourceIp"].ToString(), drDeviceInfo["SourcePort"].ToString(), drDeviceInfo["SourceUserId"].ToString(), drDeviceInfo["SourceUserPw"].ToString(), strCgiCommand, "get", strTargetCategory);
            strDeviceIp = GetTargetCategoryFromArray(strGetIpTarget, strTempResults.Split('\n'));

            string strGetPortTarget = strGetCommand.Replace("category=", "");
            strTempResults = GetResultFromConfigCGI(drDeviceInfo["SourceIp"].ToString(), drDeviceInfo["SourcePort"].ToString(), drDeviceInfo["SourceUserId"].ToString(), drDeviceInfo["SourceUserPw"].ToString(), strCgiCommand, "get", strGetCommand);
            strDevicePort = GetTargetCategoryFromArray(strGetPortTarget, strTempResults.Split('\n'));

            string strGetUserNameTarget = strGetUserName.Replace("category=", "");
            strTempResults = GetResultFromConfigCGI(drDeviceInfo["SourceIp"].ToString(), drDeviceInfo["SourcePort"].ToString(), drDeviceInfo["SourceUserId"].ToString(), drDeviceInfo["SourceUserPw"].ToString(), strCgiCommand, "get", strGetUserName);
            strDeviceUserId = GetTargetCategoryFromArray(strGetUserNameTarget, strTempResults.Split('\n'));

            string strGetPwTarget = strGetPw.Replace("category=", "");
            strTempResults = GetResultFromConfigCGI(drDeviceInfo["SourceIp"].ToString(), drDeviceInfo["SourcePort"].ToString(), drDeviceInfo["SourceUserId"].ToString(), drDeviceInfo["SourceUserPw"].ToString(), strCgiCommand, "get", strGetPw);
            strDeviceUserPw = GetTargetCategoryFromArray(strGetPwTarget, strTempResults.Split('\n'));

        }

        /// <summary>
        /// Returns the value after the first '=' on the line whose key equals strTargetCategory. If
        /// several lines match, the last one wins; if none match, the result is an empty string.
        /// </summary>
        private string GetTargetCategoryFromArray(string strTargetCategory, string[] arrResult)
        {
            string strTargetValue = "";

            for (int i = 0; i < arrResult.Length; i++)
            {
                if (arrResult[i].Split('=').Length > 0)
                {
                    if (arrResult[i].Split('=')[0] == strTargetCategory)
                    {
                        // Only the text between the first and second '=' is kept, so "K=a=b"
                        // yields "a".
                        strTargetValue = arrResult[i].Split('=')[1];
                    }
                }
            }
            return strTargetValue;
        }

    }
}
