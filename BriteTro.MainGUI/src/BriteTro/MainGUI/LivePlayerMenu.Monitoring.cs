/*
 * Polls the database, WMI and the open recorder forms to refresh the camera, snapshot, RFID and
 * disk status shown on the main window, and plays alerts either directly or through the bwBeep
 * background worker. Camera polling keeps the last status of each list row in lstCameraOnline_ and
 * compares it by position on the next poll, so status changes are logged and, in one variant, an
 * offline camera raises an alert and is taken out of nMLive555's listen list. The alert type is
 * handed to the worker through ePlayType, which must be set before RunWorkerAsync. The rest of the
 * class starts and stops helper processes (event player, setup and search-play wizards, attendance
 * system, browser) and keeps menu check and enable states and status rows in step with them.
 * Before the setup wizard starts, DoCheckifNeedStopRecLive can ask the user whether live, record
 * and playback activity may be stopped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Xml.XPath;
using System.ServiceModel;
using DORSAZA.HostAddInViews;

using AxMelbetraMediaControlLib;
using MelbeTra.NVR.Util;

using BriteTro.Utility;

using System.Media;

using GlacialComponents;
using Microsoft.Win32;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace BriteTro.MainGUI
{
    public partial class LivePlayerMenu : Form
    {
        #region DataAccess Setting
        /// <summary>
        /// Runs on the bwBeep worker thread and plays one alert for the type stored in ePlayType,
        /// so callers set ePlayType just before RunWorkerAsync. Each call appends a start line and
        /// an end line to the day's buzz log. Any failure while playing is written to that same log
        /// and does not end the worker with an error.
        /// </summary>
        private void bwBeep_DoWork(object sender, DoWorkEventArgs e)
        {
            // Opens the log in append mode under logs in the current directory; the name carries
            // only the day, so every alert of one day goes to one file, and StreamWriter throws if
            // the logs folder does not exist.
            using (StreamWriter sw = new StreamWriter(Environment.CurrentDirectory + string.Format(@"\logs\buzz_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")), true))
            {
                try
                {
                    sw.WriteLine(string.Format("Start Buzz Time -> {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    try
                    {
                        // Beep mode is tested first; when neither radio button is checked, only
                        // the start and end lines are written.
                        if (rbBeep.Checked)
                        {
                            #region Beep Sound Method
                            Process psBeep = new Process();
                            psBeep.StartInfo.CreateNoWindow = true;
                            psBeep.StartInfo.UseShellExecute = false;
                            // Runs beep.exe from the current directory with no window and no
                            // shell, passing the rate as its only argument.
                            psBeep.StartInfo.FileName = string.Format(@"{0}\beep.exe", Environment.CurrentDirectory);
                            // The rate starts at 200; offline cameras get 1000 and a full disk
                            // gets 3000, while alarm, motion and any type not listed, such as
                            // HardDriveMissing, keep 200.
                            int iBeepRate = 200;
                            if (ePlayType == eAlertType.AlarmDetection) iBeepRate = 200;
                            else if (ePlayType == eAlertType.CameraOfflineDetection) iBeepRate = 1000;
                            else if (ePlayType == eAlertType.MotionDetection) iBeepRate = 200;
                            else if (ePlayType == eAlertType.DiskFullAlert) iBeepRate = 3000;
                            psBeep.StartInfo.Arguments = string.Format(" {0}", iBeepRate);
                            psBeep.Start();
                            // Waiting here keeps the worker busy until the beep program ends,
                            // which is what the IsBusy check in camera monitoring relies on to
                            // avoid overlapping alerts.
                            psBeep.WaitForExit();
                            #endregion
                        }
                        else if (rbSound.Checked)
                        {
                            #region Sound File Method
                            string strTargetFile = "";
                            // htSoundMapp is looked up by the enum name, for example
                            // "CameraOfflineDetection"; a missing entry makes this line throw and
                            // the exception is logged below.
                            strTargetFile = htSoundMapp[ePlayType.ToString()].ToString();
                            // An empty mapping falls back to the alarm sound file.
                            if (strTargetFile == "") strTargetFile = "AlarmDetection.wav";
                            sw.WriteLine(string.Format("Target File -> {0}", strTargetFile));
                            string strFilePath = string.Format(@"{0}\Sound\{1}\{2}", Environment.CurrentDirectory, strSoundFolder_, strTargetFile);
                            sw.WriteLine(string.Format("Target path -> {0}", strFilePath));
                            SoundPlayer player = new SoundPlayer(strFilePath);
                            // SoundPlayer.Play loads and plays on its own and returns at once, so
                            // in this mode the end time is logged while the sound may still be
                            // playing and the worker is no longer busy.
                            player.Play(); 
                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        sw.WriteLine(ex.Message);
                        sw.WriteLine(ex.Source);
                        sw.WriteLine(ex.StackTrace);
                    }
                    sw.WriteLine(string.Format("End Buzz Time -> {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    sw.Flush();
                }
                finally { sw.Close(); }
            }
        }

        

        /// <summary>
        /// Returns the current snapshot count and shows it in lblSnapShot. While event recording
        /// runs and its form exists, the count comes from that form; otherwise it is the sum of
        /// total_count over all nvr_event_setting rows. Only the database branch can raise
        /// bIsSnapshotOverLimit.
        /// </summary>
        private long MonitorSnapshotStatus()
        {
            long iSnapShotCount = 0;

            if (bIsEventRecord_ && fmEventRec != null)
            {
                iSnapShotCount = fmEventRec.GetCurrentCount();
            }
            else
            {
                #region Old way to count
                string strQuery = string.Format("SELECT SUM(total_count) FROM nvr_event_setting");
                DataTable dtMailInfo = da.GetInfoData(strQuery).Tables[0];
                if (dtMailInfo.Rows.Count > 0)
                {
                    iSnapShotCount = Convert.ToInt64(dtMailInfo.Rows[0][0]);
                    // The flag is only set true here and never cleared in this method, so the
                    // alert label and clear button stay visible once shown. Example: with
                    // iAlertEventCount_ at 500, a sum of 500 sets it and 499 leaves it as it was.
                    if (iSnapShotCount >= iAlertEventCount_) bIsSnapshotOverLimit = true;
                } 
                #endregion
            }

            lblSnapShot.Text = string.Format("Snapshot Count : {0}", iSnapShotCount.ToString());
            // The alert label and the clear button both follow the same flag.
            lblSnapshotAlert.Visible = bIsSnapshotOverLimit;
            btnClearSnap.Visible = bIsSnapshotOverLimit;

            return iSnapShotCount;
        }

        

        /// <summary>
        /// Rebuilds lvIpCameras from the enabled cameras on each poll, logs status changes, raises
        /// an offline alert and updates nMLive555's listen list, and fills the record columns from
        /// the manual or timer recorder form's per-camera state.
        /// </summary>
        private void MonitorCameraStatusInRecordingStatus()
        {
            // only handling the monitor status that is directly show in MainGUI
            string strQuery = "SELECT * FROM privilege_device AS A RIGHT JOIN avmediaserver AS B ON A.device_id=B.DeviceId WHERE B.FlagEnabled='1' ORDER BY device_id ASC";
            // ORDER BY device_id keeps each camera on the same row position between polls, which
            // matters because lstCameraOnline_ is compared by index.
            DataTable dtCamList = da.GetInfoData(strQuery).Tables[0];
            bool bRecordWriteLog = false;
            // lstCameraOnline_ holds the status shown for each row on the previous poll. When its
            // length differs from the row count (the first poll, or a camera added or removed), it
            // is rebuilt and no change is logged this time; only when the lengths match is row i's
            // old status compared with its new one.
            if (lstCameraOnline_.Count != dtCamList.Rows.Count)
            {
                bRecordWriteLog = false;
                lstCameraOnline_.Clear();
            }
            else bRecordWriteLog = true;
            // The view is emptied and refilled on every poll rather than updated in place.
            lvIpCameras.Items.Clear();
            for (int i = 0; i < dtCamList.Rows.Count; i++)
            {
                DataRow drContent = dtCamList.Rows[i];
                ListViewItem lviNewCam = new ListViewItem();
                lviNewCam.Text = drContent["device_name"].ToString();

                ListViewItem.ListViewSubItem lsiAddr = new ListViewItem.ListViewSubItem();
                lsiAddr.Text = drContent["SourceIp"].ToString();

                ListViewItem.ListViewSubItem lsiCameraStatus = new ListViewItem.ListViewSubItem();
                // With a media server the text comes from StreamingStateMsg at the StreamingState
                // value, and a NULL column uses entry 0. Without one, the query above returns only
                // FlagEnabled '1' rows, so every camera shows Online.
                if (bMediaServer_)
                {
                    if (drContent["StreamingState"] == System.DBNull.Value) lsiCameraStatus.Text = StreamingStateMsg[0];
                    else lsiCameraStatus.Text = StreamingStateMsg[Convert.ToInt32(drContent["StreamingState"])];
                }
                else
                {
                    if (drContent["FlagEnabled"].ToString() == "1") lsiCameraStatus.Text = "Online";
                    else lsiCameraStatus.Text = "Offline";
                }
                if (bRecordWriteLog)
                {
                    #region Write Camera Status
                    // Only a change from the previous poll is logged, so a camera that stays
                    // Offline is logged and alerted once.
                    if (lstCameraOnline_[i] != lsiCameraStatus.Text)
                    {
                        if (lsiCameraStatus.Text == "Offline")
                        {
                            WriteCameraLog(eCameraLog.Offline, EventLogEntryType.Warning, drContent["device_name"].ToString());
                            // With bPreventSoundOverLay_ set, CancelAsync only requests
                            // cancellation and IsBusy stays true until DoWork returns, so a new
                            // offline alert starts only when no alert is still running. Otherwise
                            // DoPlaySound is called for every camera that goes offline.
                            if (bPreventSoundOverLay_)
                            {
                                if (bwBeep.IsBusy) bwBeep.CancelAsync();
                                if (!bwBeep.IsBusy)
                                {
                                    // ePlayType must be set before RunWorkerAsync because the
                                    // worker reads it to pick the beep rate or sound file.
                                    ePlayType = eAlertType.CameraOfflineDetection;
                                    bwBeep.RunWorkerAsync();
                                }
                            }
                            else DoPlaySound(eAlertType.CameraOfflineDetection);
                            // An offline camera is removed from nMLive555's listen list, and it is
                            // added back when it is next seen Online.
                            nMLive555.RemoveCameraToListen(drContent);
                        }
                        else if (lsiCameraStatus.Text == "Online")
                        {
                            WriteCameraLog(eCameraLog.Online, EventLogEntryType.Warning, drContent["device_name"].ToString());
                            // A failure to re-add the camera goes only to debug output, so the
                            // remaining rows still get filled.
                            try
                            {
                                nMLive555.AddCameraToListen(drContent);
                            }
                            catch (Exception exNLive)
                            {
                                System.Diagnostics.Debug.WriteLine(exNLive.Message);
                                System.Diagnostics.Debug.WriteLine(exNLive.Source);
                            }
                        }
                        else if (lsiCameraStatus.Text == "Error")
                        {
                            WriteCameraLog(eCameraLog.Error, EventLogEntryType.Warning, drContent["device_name"].ToString());
                        }
                        else if (lsiCameraStatus.Text == "Opening")
                        {
                            WriteCameraLog(eCameraLog.Opening, EventLogEntryType.Warning, drContent["device_name"].ToString());
                        }
                    }
                    // Stores the new text so the next poll compares against it.
                    lstCameraOnline_[i] = lsiCameraStatus.Text;
                    #endregion
                }
                else lstCameraOnline_.Add(lsiCameraStatus.Text);

                ListViewItem.ListViewSubItem lsiCameraRecordStatus = new ListViewItem.ListViewSubItem();
                lsiCameraRecordStatus.Text = "Idle";
                ListViewItem.ListViewSubItem lsiCameraEventRecordStatus = new ListViewItem.ListViewSubItem();
                lsiCameraEventRecordStatus.Text = "Idle";
                lsiCameraRecordStatus.Text = "Idle";
                // Both record columns stay Idle unless some recording mode is active.
                if (bIsManualRecord_ || bIsTimerRecord_ || bIsEventRecord_)
                {
                    #region For Manual & Timer Record
                    if (bIsManualRecord_ || bIsTimerRecord_)
                    {
                        try
                        {
                            int iTarget = -1;
                            // Finds this camera's position in the active recorder's
                            // lstRecorderStatusMrlId by matching device_id; manual recording is
                            // used when both manual and timer flags are set. The same position is
                            // then read from that form's lstRecorderStatusChange.
                            for (int counter = 0; counter < (bIsManualRecord_ ? fmRec.lstRecorderStatusMrlId : fmTimerRec.lstRecorderStatusMrlId).Count; counter++)
                                if ((bIsManualRecord_ ? fmRec.lstRecorderStatusMrlId : fmTimerRec.lstRecorderStatusMrlId)[counter] == drContent["device_id"].ToString()) 
                                { iTarget = counter; break; }
                            if (bIsManualRecord_)
                            {
                                // A camera not yet listed by the recorder shows Preparing.
                                if (iTarget != -1)
                                {
                                    // check 3(Record) & 5(NULL) indicate recording file shows recording, 0(Prepare) just close cam show idle, other show stopped
                                    if (fmRec.lstRecorderStatusChange[iTarget] == StreamingServerStates.Record)
                                        lsiCameraRecordStatus.Text = "Recording";
                                    else if (fmRec.lstRecorderStatusChange[iTarget] == StreamingServerStates.NULL)
                                        lsiCameraRecordStatus.Text = "Recording";
                                    else if (fmRec.lstRecorderStatusChange[iTarget] == StreamingServerStates.Prepare)
                                        lsiCameraRecordStatus.Text = "Idle";
                                    else lsiCameraRecordStatus.Text = "Stopped";
                                }
                                else lsiCameraRecordStatus.Text = "Preparing";
                            }
                            else if (bIsTimerRecord_)
                            {
                                if (iTarget != -1)
                                {
                                    // check 3(Record) & 5(NULL) indicate recording file shows recording, 0(Prepare) just close cam show idle, other show stopped
                                    if (fmTimerRec.lstRecorderStatusChange[iTarget] == StreamingServerStates.Record)
                                        lsiCameraRecordStatus.Text = "Recording";
                                    else if (fmTimerRec.lstRecorderStatusChange[iTarget] == StreamingServerStates.NULL)
                                        lsiCameraRecordStatus.Text = "Recording";
                                    else if (fmTimerRec.lstRecorderStatusChange[iTarget] == StreamingServerStates.Prepare)
                                        lsiCameraRecordStatus.Text = "Idle";
                                    else lsiCameraRecordStatus.Text = "Stopped";
                                }
                                else lsiCameraRecordStatus.Text = "Preparing";
                            }
                        }
                        catch (Exception exHR)
                        {
                            // Any failure while reading the recorder lists, for example a position
                            // past the end of lstRecorderStatusChange, shows Stopped.
                            lsiCameraRecordStatus.Text = "Stopped";
                            System.Diagnostics.Debug.WriteLine(string.Format("MonitorCameraStatus error {0}", exHR.Message));
                            System.Diagnostics.Debug.WriteLine(string.Format("MonitorCameraStatus error {0}", exHR.StackTrace));
                        }
                    }
                    #endregion
                    #region For Event Record
                    if (bIsEventRecord_)
                    {
                        // With iCheckRange_ at most 20000, a camera counts as event recording only
                        // if av_status_log has a row for it in a window around now; with a larger
                        // range it is always shown Recording.
                        if (iCheckRange_ <= 20000)
                        {
                            // At 10:15:30 the window runs from 10:15:10 to 10:15:32. Single quotes
                            // in device_id are doubled before it is placed in the query text.
                            strQuery = "SELECT * FROM av_status_log WHERE device_id='{0}' AND status_time BETWEEN '{1}' AND '{2}'";
                            strQuery = String.Format(strQuery, drContent["device_id"].ToString().Replace("'", "''"),
                                DateTime.Now.AddSeconds(-20).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Now.AddSeconds(+2).ToString("yyyy-MM-dd HH:mm:ss"));
                            if (da.GetInfoData(strQuery).Tables[0].Rows.Count > 0)
                                lsiCameraEventRecordStatus.Text = "Recording";
                            else
                                lsiCameraEventRecordStatus.Text = "Standby";
                        }
                        else lsiCameraEventRecordStatus.Text = "Recording";
                    }
                    else lsiCameraEventRecordStatus.Text = "Idle"; 
                    #endregion
                }

                // Sub-items are added in column order: address, camera status, record status,
                // event record status.
                lviNewCam.SubItems.Add(lsiAddr);
                lviNewCam.SubItems.Add(lsiCameraStatus);
                lviNewCam.SubItems.Add(lsiCameraRecordStatus);
                lviNewCam.SubItems.Add(lsiCameraEventRecordStatus);
                lvIpCameras.Items.Add(lviNewCam);
            }
        }

        /// <summary>
        /// Plays the HardDriveMissing alert once for each recording path whose prefix is not among
        /// the disk serial numbers that WMI reports. The prefix is the text before the first
        /// backslash of recording_path, upper-cased; for example "D:\rec\cam1" gives "D:".
        /// </summary>
        private void MonitorHardDriveStatus(DataTable dtRecInfo)
        {
            #region Check Physical
            string strQuery = "SELECT * FROM Win32_PhysicalMedia";
            ManagementObjectSearcher mos = new ManagementObjectSearcher(strQuery);
            List<string> lstCurrentInstall = new List<string>();
            foreach (ManagementBaseObject p in mos.Get())
            {
                ManagementObject mo = (ManagementObject)p;
                // Null serial numbers and the one literal compared here are left out of the list.
                if (mo["SerialNumber"] != null && mo["SerialNumber"].ToString() != "\x1f")
                {
                    lstCurrentInstall.Add(mo["SerialNumber"].ToString());
                }
            }
            strQuery = "SELECT * FROM Win32_DiskDrive";
            mos = new ManagementObjectSearcher(strQuery);
            List<string> lstDrive = new List<string>();
            foreach (ManagementBaseObject q in mos.Get())
            {
                ManagementObject mo = (ManagementObject)q;
                if (mo["Model"] != null && mo["Model"].ToString() != "\x1f")
                {
                    lstDrive.Add(mo["Model"].ToString());
                }
            }
            for (int i = 0; i < dtRecInfo.Rows.Count; i++)
            {
                // Split always returns at least one element, so an empty path gives an empty
                // prefix instead of throwing.
                string strDrive = dtRecInfo.Rows[i]["recording_path"].ToString().Split('\\')[0];
                if (!lstCurrentInstall.Contains(strDrive.ToUpper()))
                {
                    // The alert is played directly, not through bwBeep, once for every unmatched
                    // path.
                    DoPlaySound(eAlertType.HardDriveMissing);
                }
            } 
            #endregion
        }

        /// <summary>
        /// Lists the devices of group 25 in lvAVX960Status; the column aliases become the list
        /// headers because ShowDataInListView reads each column's Caption, which defaults to the
        /// column name.
        /// </summary>
        private void MonitorRFIDStatus()
        {
            string strQuery = "SELECT device_name AS 'RFID NAME', device_path AS 'Address', device_status AS 'Connection Status' " +
                "FROM privilege_device WHERE device_group_id='25'";
            DataTable dtRFIDInfo = da.GetInfoData(strQuery).Tables[0];
            ShowDataInListView(dtRFIDInfo, lvAVX960Status);
        }

        /// <summary>
        /// Fills a ListView in details form from a DataTable: one header per column, then one item
        /// per row with the first column as item text and the rest as sub-items.
        /// </summary>
        public static void ShowDataInListView(DataTable dtSource, ListView lstTarget)
        {
            // Clear removes both columns and items, so each call rebuilds the headers; a null
            // source leaves the view empty.
            lstTarget.Clear();
            lstTarget.AllowColumnReorder = true;
            lstTarget.GridLines = true;
            int iRowCount, iColumnCount, i, j;
            DataRow drSource = null;
            if (dtSource == null)
            {
                return;
            }
            iRowCount = dtSource.Rows.Count;
            iColumnCount = dtSource.Columns.Count;
            for (i = 0; i < iColumnCount; i++)
            {
                // Columns share the width less 20 equally; with width 620 and 3 columns each is
                // (620 - 20) / 3 = 200, and integer division drops any remainder. With zero
                // columns this loop never runs, so the division is never reached.
                lstTarget.Columns.Add(dtSource.Columns[i].Caption.Trim(), (lstTarget.Width - 20) / iColumnCount, HorizontalAlignment.Left);
            }
            if (iRowCount == 0)
            {
                return;
            }
            for (i = 0; i < iRowCount; i++)
            {
                drSource = dtSource.Rows[i];
                // Items[i] below relies on the view having been cleared above, so item i is the
                // item added for row i.
                lstTarget.Items.Add(drSource[0].ToString().Trim());
                for (j = 1; j < iColumnCount; j++)
                {
                    lstTarget.Items[i].SubItems.Add(drSource[j].ToString().Trim());
                }

            }
        }

        /// <summary>
        /// Rebuilds lvIpCameras from the enabled cameras but judges manual and timer recording by
        /// whether the newest file in each camera's recording folder keeps growing, storing the
        /// last seen size per device_id in htCameraRecordUsage. A call with bIsFirst set clears
        /// that table and shows Initializing. Status changes are logged but raise no alert, and
        /// each camera is offered to nMLive555 on each poll.
        /// </summary>
        private void MonitorCameraStatusInHashTable(bool bIsFirst)
        {
            // This query has no ORDER BY, so rows are matched with lstCameraOnline_ by the
            // position the database returns them in.
            string strQuery = "SELECT * FROM privilege_device AS A RIGHT JOIN avmediaserver AS B ON A.device_id=B.DeviceId WHERE B.FlagEnabled='1'";
            DataTable dtCamList = da.GetInfoData(strQuery).Tables[0];
            bool bRecordWriteLog = false;
            if (lstCameraOnline_.Count != dtCamList.Rows.Count)
            {
                bRecordWriteLog = false;
                lstCameraOnline_.Clear();
            }
            else bRecordWriteLog = true;
            lvIpCameras.Items.Clear();
            for (int i = 0; i < dtCamList.Rows.Count; i++)
            {
                DataRow drContent = dtCamList.Rows[i];


                try
                {
                    // Each polled camera is passed to AddCameraToListen on each poll; failures go
                    // to debug output only.
                    nMLive555.AddCameraToListen(drContent);
                }
                catch (Exception exNLive)
                {
                    System.Diagnostics.Debug.WriteLine(exNLive.Message);
                    System.Diagnostics.Debug.WriteLine(exNLive.Source);
                }

                ListViewItem lviNewCam = new ListViewItem();
                lviNewCam.Text = drContent["device_name"].ToString();

                ListViewItem.ListViewSubItem lsiAddr = new ListViewItem.ListViewSubItem();
                lsiAddr.Text = drContent["SourceIp"].ToString();

                ListViewItem.ListViewSubItem lsiCameraStatus = new ListViewItem.ListViewSubItem();
                // Same status rule as the other monitor: StreamingStateMsg with a media server,
                // otherwise always Online because only FlagEnabled '1' rows are returned.
                if (bMediaServer_)
                {
                    if (drContent["StreamingState"] == System.DBNull.Value) lsiCameraStatus.Text = StreamingStateMsg[0];
                    else lsiCameraStatus.Text = StreamingStateMsg[Convert.ToInt32(drContent["StreamingState"])];
                }
                else
                {
                    if (drContent["FlagEnabled"].ToString() == "1") lsiCameraStatus.Text = "Online";
                    else lsiCameraStatus.Text = "Offline";
                }
                if (bRecordWriteLog)
                {
                    #region Write Camera Status
                    if (lstCameraOnline_[i] != lsiCameraStatus.Text)
                    {
                        if (lsiCameraStatus.Text == "Offline") WriteCameraLog(eCameraLog.Offline, EventLogEntryType.Warning, drContent["device_name"].ToString());
                        else if (lsiCameraStatus.Text == "Online") WriteCameraLog(eCameraLog.Online, EventLogEntryType.Warning, drContent["device_name"].ToString());
                        else if (lsiCameraStatus.Text == "Error") WriteCameraLog(eCameraLog.Error, EventLogEntryType.Warning, drContent["device_name"].ToString());
                        else if (lsiCameraStatus.Text == "Opening") WriteCameraLog(eCameraLog.Opening, EventLogEntryType.Warning, drContent["device_name"].ToString());
                    }
                    lstCameraOnline_[i] = lsiCameraStatus.Text;
                    #endregion
                }
                else lstCameraOnline_.Add(lsiCameraStatus.Text);

                ListViewItem.ListViewSubItem lsiCameraRecordStatus = new ListViewItem.ListViewSubItem();
                lsiCameraRecordStatus.Text = "Idle";
                ListViewItem.ListViewSubItem lsiCameraEventRecordStatus = new ListViewItem.ListViewSubItem();
                lsiCameraEventRecordStatus.Text = "Idle";

                // Only a camera showing Online gets record states; any other text shows Cannot
                // Record in both record columns.
                if (lsiCameraStatus.Text != "Online")
                {
                    lsiCameraRecordStatus.Text = "Cannot Record";
                    lsiCameraEventRecordStatus.Text = "Cannot Record";
                }
                else
                {
                    lsiCameraRecordStatus.Text = "Idle";
                    if (bIsManualRecord_ || bIsTimerRecord_ || bIsEventRecord_)
                    {
                        int iSlot;
                        DataTable dtRecLog;
                        DataRow drTarget;
                        string[] strFiles;
                        long i64FileSize;
                        IOrderedEnumerable<string> recentFiles;
                        FileInfo lastModifiedFile;

                        #region For Manual & Timer Record
                        if (bIsManualRecord_ || bIsTimerRecord_)
                        {
                            // The first poll resets all stored sizes instead of comparing, since
                            // there is no earlier size to compare with.
                            if (!bIsFirst)
                            {
                                // For example at 13:47 this gives (13 * 60 + 47) / 15 = 827 / 15 =
                                // 55, the quarter-hour slot of the day.
                                iSlot = (DateTime.Now.Hour * 60 + DateTime.Now.Minute) / 15; // Important not to divide by 60
                                // Newest log row first; only Rows[0] is used, and its
                                // recording_path names the folder to inspect.
                                strQuery = string.Format(@"SELECT * FROM av_recording_log WHERE device_id='{0}' ORDER BY start_time DESC", drContent["device_id"].ToString().Replace("'", "''"));
                                dtRecLog = da.GetInfoData(strQuery).Tables[0];

                                // A camera with no recording log row shows Stopped.
                                if (dtRecLog.Rows.Count > 0)
                                {
                                    drTarget = dtRecLog.Rows[0];
                                    // Except at minutes 00, 15, 30 and 45, the newest file is
                                    // compared with the stored size. On those minutes the camera
                                    // is shown Recording and its stored size reset to 0, so the
                                    // next check counts any non-empty file as growth.
                                    if (DateTime.Now.Minute % 15 != 0)
                                    {
                                        #region Through recording log to check file size
                                        try
                                        {
                                            strFiles = Directory.GetFiles(drTarget["recording_path"].ToString());
                                            i64FileSize = 0;
                                            if (strFiles.Length > 0)
                                            {
                                                // Orders by CreationTime, newest first, and takes
                                                // the first; an empty folder keeps the size at 0.
                                                recentFiles = from recFile in strFiles
                                                              orderby new FileInfo(recFile).CreationTime descending
                                                              select recFile;
                                                lastModifiedFile = new FileInfo(recentFiles.First());
                                                i64FileSize = lastModifiedFile.Length;
                                            }

                                            // Example: stored 4,000,000 bytes and now 4,500,000
                                            // shows Recording; still 4,000,000 shows Error. Either
                                            // way the new size is stored. A device seen for the
                                            // first time shows Recording and its size is stored as
                                            // the baseline.
                                            if (htCameraRecordUsage.ContainsKey(drContent["device_id"].ToString()))
                                            {
                                                if (i64FileSize > Convert.ToInt64(htCameraRecordUsage[drContent["device_id"].ToString()].ToString()))
                                                    lsiCameraRecordStatus.Text = "Recording";
                                                else lsiCameraRecordStatus.Text = "Error";
                                                htCameraRecordUsage[drContent["device_id"].ToString()] = i64FileSize;
                                            }
                                            else
                                            {
                                                lsiCameraRecordStatus.Text = "Recording";
                                                htCameraRecordUsage.Add(drContent["device_id"].ToString(), i64FileSize);
                                            }
                                        }
                                        catch (Exception exHR)
                                        {
                                            // A missing or unreadable folder, or a bad stored
                                            // value, shows Error for this camera and leaves its
                                            // stored size unchanged.
                                            lsiCameraRecordStatus.Text = "Error";
                                            System.Diagnostics.Debug.WriteLine(string.Format("MonitorCameraStatus error {0}", exHR.Message));
                                            System.Diagnostics.Debug.WriteLine(string.Format("MonitorCameraStatus error {0}", exHR.StackTrace));
                                        }
                                        #endregion
                                    }
                                    else
                                    {
                                        lsiCameraRecordStatus.Text = "Recording";
                                        htCameraRecordUsage[drContent["device_id"].ToString()] = 0;
                                    }


                                }
                                else lsiCameraRecordStatus.Text = "Stopped";
                            }
                            else
                            {
                                // Clearing here means every camera is treated as first seen on the
                                // next poll.
                                htCameraRecordUsage.Clear();
                                lsiCameraRecordStatus.Text = "Initializing";
                            }
                        }
                        #endregion
                        #region For Event Record
                        if (bIsEventRecord_)
                        {
                            // Same window check as the other monitor: a status row within 20
                            // seconds before to 2 seconds after now shows Recording, none shows
                            // Standby.
                            if (iCheckRange_ <= 20000)
                            {
                                strQuery = "SELECT * FROM av_status_log WHERE device_id='{0}' AND status_time BETWEEN '{1}' AND '{2}'";
                                strQuery = String.Format(strQuery, drContent["device_id"].ToString().Replace("'", "''"),
                                    DateTime.Now.AddSeconds(-20).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Now.AddSeconds(+2).ToString("yyyy-MM-dd HH:mm:ss"));
                                if (da.GetInfoData(strQuery).Tables[0].Rows.Count > 0)
                                    lsiCameraEventRecordStatus.Text = "Recording";
                                else
                                    lsiCameraEventRecordStatus.Text = "Standby";
                            }
                            else lsiCameraEventRecordStatus.Text = "Recording";
                        }
                        else lsiCameraEventRecordStatus.Text = "Idle";
                        #endregion
                    }
                }
                // Sub-items must follow the column order of lvIpCameras: address, camera status,
                // record status, event record status.
                lviNewCam.SubItems.Add(lsiAddr);
                lviNewCam.SubItems.Add(lsiCameraStatus);
                lviNewCam.SubItems.Add(lsiCameraRecordStatus);
                lviNewCam.SubItems.Add(lsiCameraEventRecordStatus);
                lvIpCameras.Items.Add(lviNewCam);
            }
        }

        /// <summary>
        /// Passes 0 as the third argument of the five-argument ControlNormalStatus;
        /// DoStopEventMonitor calls that form directly with the item count there.
        /// </summary>
        private void ControlNormalStatus(ListView lvTarger, int iTargetStartId, string strStatus, bool bIsNeedDate)
        {
            ControlNormalStatus(lvTarger, iTargetStartId, 0, strStatus, bIsNeedDate);
        }
        #endregion

        #region Login Setting
        /// <summary>
        /// Lets the window be dragged by its menu strip: on Windows NT the mouse capture is
        /// released and a non-client left-button-down is sent with hit-test 2, the caption area, so
        /// Windows starts a normal window move.
        /// </summary>
        private void menuStrip1_MouseDown(object sender, MouseEventArgs e)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return; // user32 only
            ReleaseCapture();
            SendMessage((int)this.Handle, WM_NCLBUTTONDOWN, 2, 0);
        }

        #endregion

        #region Main GUI Function

        private void toolStripMenuItem_ch24_Click(object sender, EventArgs e)
        {
            // iPlayerId must be set before PrepareLiveSetup reads it; this item selects 3 and the
            // ch54 item below selects 2.
            iPlayerId = 3;
            PrepareLiveSetup();
        }

        private void toolStripMenuItem_ch54_Click(object sender, EventArgs e)
        {
            iPlayerId = 2;
            PrepareLiveSetup();
        }

        private void displayOffToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // lstEventLivePlayer is indexed with iPlayerId - 1 here, so player 1 is at index 0.
            lstEventLivePlayer[iPlayerId - 1].MakeDisplay(false);
            ControlDisplayMenu(false);
        }

        private void displayOnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lstEventLivePlayer[iPlayerId - 1].MakeDisplay(true);
            ControlDisplayMenu(true);
        }

        /// <summary>
        /// The current choice is checked and disabled and the other is enabled, so only the
        /// opposite action can be clicked.
        /// </summary>
        private void ControlDisplayMenu(bool bDisplay)
        {
            if (bDisplay)
            {
                displayOffToolStripMenuItem.Enabled = true;
                displayOffToolStripMenuItem.Checked = false;
                displayOnToolStripMenuItem.Checked = true;
                displayOnToolStripMenuItem.Enabled = false;
            }
            else
            {
                displayOffToolStripMenuItem.Enabled = false;
                displayOffToolStripMenuItem.Checked = true;
                displayOnToolStripMenuItem.Checked = false;
                displayOnToolStripMenuItem.Enabled = true;
            }
        }

        /// <summary>
        /// Keeps menu check and enable states in step with what is playing. In Single format, Stop
        /// resets every item and Play toggles only the target item. In Multi format, target 4
        /// resets every item whatever the action, otherwise Play checks and disables the target and
        /// Stop undoes that. Any other action text changes nothing.
        /// </summary>
        public void ControlLiveMenu(eShowFormat eSF, int iTargetMenu, List<ToolStripMenuItem> lstTargetMenu, string strAction)
        {
            if (eSF == eShowFormat.Single)
            {
                if (strAction == "Stop")
                {
                    for (int i = 0; i < lstTargetMenu.Count; i++)
                    {
                        lstTargetMenu[i].Checked = false;
                        lstTargetMenu[i].Enabled = true;
                    }
                }
                else if (strAction == "Play")
                {
                    // A checked item is disabled, so a second Play on the same item unchecks and
                    // re-enables it.
                    if (!lstTargetMenu[iTargetMenu].Checked)
                    {
                        lstTargetMenu[iTargetMenu].Checked = true;
                        lstTargetMenu[iTargetMenu].Enabled = false;
                    }
                    else
                    {
                        lstTargetMenu[iTargetMenu].Checked = false;
                        lstTargetMenu[iTargetMenu].Enabled = true;
                    }
                }
            }
            else if (eSF == eShowFormat.Multi)
            {
                // DoStopEventMonitor passes 4 to clear all event menu items at once.
                if (iTargetMenu == 4)
                {
                    for (int i = 0; i < lstTargetMenu.Count; i++)
                    {
                        lstTargetMenu[i].Checked = false;
                        lstTargetMenu[i].Enabled = true;
                    }
                }
                else
                {
                    if (strAction == "Play")
                    {
                        lstTargetMenu[iTargetMenu].Checked = true;
                        lstTargetMenu[iTargetMenu].Enabled = false;
                    }
                    else if (strAction == "Stop")
                    {
                        lstTargetMenu[iTargetMenu].Checked = false;
                        lstTargetMenu[iTargetMenu].Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only in Single format is the argument copied into bIsLive_; other formats leave it
        /// unchanged.
        /// </summary>
        public void ControlLiveArgument(bool bIsStopped)
        {
            if (eLiveFormat == eShowFormat.Single)
                bIsLive_ = bIsStopped;
        }

        /// <summary>
        /// With 4 every event player is closed and four fresh ones replace them; any other value
        /// closes and replaces only the player at that index, used directly rather than minus one.
        /// </summary>
        public void ControlLiveObject(int iPlayerId)
        {
            if (iPlayerId == 4)
            {
                #region Kill Event Player Control Files
                for (int i = 0; i < iPlayerId; i++)
                {
                    if (lstEventLivePlayer[i] != null)
                    {
                        lstEventLivePlayer[i].Visible = false;
                        // Refresh repaints at once, so the hidden player disappears before its
                        // Close runs on the thread pool.
                        Refresh();
                        // Close runs on a pool thread so the UI does not wait for it; the player
                        // is passed as state instead of read through i, because i changes before
                        // the callback runs. Close errors go to debug output.
                        ThreadPool.QueueUserWorkItem(state => 
                            {
                                try
                                {
                                    ((EventLivePlayer)state).Close();
                                }
                                catch (Exception e) { System.Diagnostics.Debug.WriteLine(e.Message); }
                            }, lstEventLivePlayer[i]);
                    }
                }
                // The list is replaced by exactly four new players, so indexes 0 to 3 are always
                // valid after a reset.
                lstEventLivePlayer.Clear();
                lstEventLivePlayer = new List<EventLivePlayer>();
                for (int i = 0; i < 4; i++)
                {
                    EventLivePlayer elpNew = new EventLivePlayer(bMediaServer_);
                    lstEventLivePlayer.Add(elpNew);
                }
                #endregion
            }
            else
            {
                try
                {
                    ThreadPool.QueueUserWorkItem(state => 
                            {
                                try
                                {
                                    ((EventLivePlayer)state).Close();
                                }
                                catch (Exception e) { System.Diagnostics.Debug.WriteLine(e.Message); }
                            }, lstEventLivePlayer[iPlayerId]);
                }
                catch (Exception e) { System.Diagnostics.Debug.WriteLine(e.Message); }
                // The replacement is created even when the close could not be queued.
                lstEventLivePlayer[iPlayerId] = new EventLivePlayer(bMediaServer_);
            }
        }
       

        #endregion
        
        /// <summary>
        /// Runs code on the thread that created ctl. From another thread BeginInvoke queues it and
        /// returns before it runs; on the UI thread it runs at once, before this method returns.
        /// </summary>
        void UIThreadWork(Control ctl, MethodInvoker code)
        {
	        if (ctl.InvokeRequired)
		        ctl.BeginInvoke(code);
	        else
		        code();		// direct call it if the current thread == control creator thread
        }
        
        #region Event GUI


        /// <summary>
        /// Opens the event player setup and, on OK, starts EventMainGUI.exe with the player id as
        /// its argument, marking the event player as playing. Live play always blocks the start; a
        /// running CMSWizardPlugin process also blocks it unless bIsMultiTask_ is set.
        /// </summary>
        private void DoEventPlayer(int iPlayerId)
        {
            bool bIsCMSOpened = false;
            bool bIsCLOpened = false;
            if (!bIsMultiTask_)
            {
                bIsCMSOpened = CheckProcess("CMSWizardPlugin", 1);
                bIsCLOpened = bIsLive_;
            }
            if (!bIsCMSOpened && !bIsLive_)
            {
                // The wait message is shown modeless and refreshed at once so it is visible while
                // EventSetup loads.
                SMessageDialog mdMsg = new SMessageDialog();
                mdMsg.lblMessage.Text = "Initializing Event Player, please wait..";
                mdMsg.Show();
                mdMsg.lblMessage.Refresh();


                EventSetup fmPow = new EventSetup(iPlayerId.ToString());
                if (fmPow.ShowDialog() == DialogResult.OK)
                {
                    psEventMonitor = new Process();
                    psEventMonitor.StartInfo.FileName = Path.Combine(System.Environment.CurrentDirectory, "EventMainGUI.exe");
                    psEventMonitor.StartInfo.Arguments = iPlayerId.ToString();
                    psEventMonitor.Start();
                    
                    ControlUserCurrentStatus("event_info", "1");
                    // Row and menu positions are iPlayerId - 5, so player 5 maps to row 0 and
                    // player 6 to row 1.
                    ControlNormalStatus(lvEventStatus, iPlayerId - 5, "Playing", true);
                    bIsEventPlayer_ = true;
                    ControlLiveMenu(eEventFormat, iPlayerId - 5, lstEventMenu, "Play");
                }
            }
            else MessageBox.Show("Please close CMS / Live Player first, this version only support single operation.");

            // This entry is written on every call, whether or not the player started.
            WriteUserLog(eUserLog.Close_Live_Player);
        }

        /// <summary>
        /// Ends every EventMainGUI process, clears the event menu and the stored play arguments,
        /// and marks all event status rows Stopped.
        /// </summary>
        private void DoStopEventMonitor()
        {
            Process[] psList = Process.GetProcessesByName("EventMainGUI"); // by name: under Mono a process that ends during a full scan throws on its name
            int psCount = 0;
            for (int i = 0; i < psList.Length; i++)
            {
                if (psList[i].ProcessName == "EventMainGUI")
                {
                    try
                    {
                        // CloseMainWindow asks the window to close, then Kill ends the process;
                        // any failure, such as a process that has already exited, is ignored so
                        // the loop reaches the rest.
                        psList[i].CloseMainWindow();
                        psList[i].Kill();
                        psList[i] = null;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Target 4 resets every event menu item, as handled in ControlLiveMenu.
            ControlLiveMenu(eEventFormat, 4, lstEventMenu, "Stop");
            bIsEventPlayer_ = false;
            // Clears play_args for nvr_id 5 through 8 inclusive.
            string strQuery = string.Format("UPDATE nvr_setting SET play_args = NULL WHERE nvr_id > 4 AND nvr_id < 9");
            da.UpdateInfoData(strQuery);
            // The row count is passed as the third argument so every row is set to Stopped; an
            // empty list is skipped.
            if (lvEventStatus.Items.Count > 0)
                ControlNormalStatus(lvEventStatus, 0, lvEventStatus.Items.Count, "Stopped", false);

            WriteUserLog(eUserLog.Close_Event_Player);
        } 

        #endregion

        #region SearchPlay GUI

        /// <summary>
        /// New method to control search play wizard, use IncludeForm_Frame to run search wizard
        /// </summary>
        private void DoStartPlaybackWizard(bool bUseProcess)
        {
            // Either way the same quick-search log entry is written after the start.
            if (bUseProcess) DoStartPlaybackWizardByProcess();
            else DoStartPlaybackWizardByFrom();
            WriteUserLog(eUserLog.Start_Quick_Search);
        }

        private void DoStartPlaybackWizardByFrom()
        {
            // The wizard gets the search-play page under strHttpRoot_ and a window title.
            string[] strArgs = new string[] { strHttpRoot_ + "searchplayWizard/", "MELBETRA Search and Play Wizard" };
            PlaybackWizardPlugin.IncludeForm_Frame fmPBW = new PlaybackWizardPlugin.IncludeForm_Frame(strArgs);
 
            ControlUserCurrentStatus("searchplay_info", "1");
            ControlNormalStatus(lvOtherStatus, 2, "Starting", true);

            // ShowDialog blocks until the wizard form closes, so the status rows are set before it
            // opens.
            fmPBW.ShowDialog();
        }

        private void DoStartPlaybackWizardByProcess()
        {
            // Only in Single format is a running PlaybackWizardPlugin process checked for; other
            // formats may start more than one.
            bool bIsSearchplayOpened = false;
            if (eSetupWizardFormat == eShowFormat.Single)
                bIsSearchplayOpened = CheckProcess("PlaybackWizardPlugin", 1);
            if (!bIsSearchplayOpened)
            {
                psSearchWizard = new Process();
                psSearchWizard.StartInfo.FileName = System.Environment.CurrentDirectory + @"\PlaybackWizardPlugin.exe";
                // The title is quoted so it arrives as one argument after the URL.
                psSearchWizard.StartInfo.Arguments = strHttpRoot_ + "searchplayWizard/ \"MELBETRA Search and Play Wizard\"";
                psSearchWizard.Start();

                ControlUserCurrentStatus("searchplay_info", "1");
                ControlNormalStatus(lvOtherStatus, 2, "Starting", true);
            }
        }

        #endregion

        #region Wizard GUI

        /// <summary>
        /// Returns true when nothing is active, or when the user confirms and every active live,
        /// record, event player and playback activity has been stopped. Returns false if the user
        /// cancels, and then nothing is stopped.
        /// </summary>
        private bool DoCheckifNeedStopRecLive(String strMsg)
        {
            bool bNeedStop = false;
            if (bIsLive_ || bIsManualRecord_ || bIsEventRecord_ || bIsEventPlayer_ || bIsTimerRecord_ || bIsPlayback_)
            {
                
                #region New Method remove problem
                SMessageDialog mdParam = new SMessageDialog();
                mdParam.lblMessage.Text = strMsg;
                mdParam.btnOK.Visible = true;
                mdParam.btnCancel.Visible = true;
                // Turning auto close off keeps the question open until the user answers.
                mdParam.bIsAutoClose = false;        
                if (mdParam.ShowDialog() == DialogResult.OK)
                {
                    // Each stop is tied to its own flag, so only activities that are running are
                    // stopped, in this order.
                    if (bIsLive_) DoLiveClose();
                    if (bIsManualRecord_) DoStopManualRecord();
                    if (bIsEventRecord_) DoStopEventRecord();
                    if (bIsEventPlayer_) DoStopEventMonitor();
                    if (bIsTimerRecord_) DoStopTimerRecord();
                    if (bIsPlayback_) DoStopPlayback();
                    
                    bNeedStop = true;
                }
                else bNeedStop = false;
                
                #endregion
                
            }
            else bNeedStop = true;
            return bNeedStop;
        }

        /// <summary>
        /// Starts SetupWizardPlugin.exe with the setup wizard page and a title, and marks it
        /// Starting. In Single format a running wizard stops a second start; with bCleanWizard_ set
        /// the user is asked first and the start is skipped on cancel.
        /// </summary>
        private void DoStartWizard()
        {
            bool bNeedStop = false;
            bool bIsWizardOpened = false;
            if (eSetupWizardFormat == eShowFormat.Single)
                bIsWizardOpened = CheckProcess("SetupWizardPlugin", 1);
            if (!bIsWizardOpened)
            {
                // bNeedStop stays false when the wizard is already open, so no second copy starts;
                // without bCleanWizard_ it starts without asking.
                if (bCleanWizard_) bNeedStop = DoCheckifNeedStopRecLive("Starting Setup Wizard will stop live and record, continue?");
                else bNeedStop = true;
            }

            if (bNeedStop)
            {
                psSetupWizard = new Process();
                psSetupWizard.StartInfo.FileName = System.Environment.CurrentDirectory + @"\SetupWizardPlugin.exe";
                Process[] psList = Process.GetProcesses();
                psSetupWizard.StartInfo.Arguments = strHttpRoot_ + "nvrWizard/ \"MELBETRA Setup Wizard\"";
                psSetupWizard.Start();
                
                ControlUserCurrentStatus("wizard_info", "1");
                ControlNormalStatus(lvOtherStatus, 1, "Starting", true);
            }
            // The log entry is written even when the wizard did not start.
            WriteUserLog(eUserLog.Start_Wizard);
        }
        #endregion

        #region Attendance System
        private void DoStartAttSystem()
        {
            bool bIsAttSystemOpened = false;

            // bIsAttSystemOpened is never set true here, so every call starts a new
            // AttSystemPlugin process with strAttSystemUrl_ and the quoted title.
            if (!bIsAttSystemOpened)
            {
                psAttSystem = new Process();
                psAttSystem.StartInfo.FileName = System.Environment.CurrentDirectory + @"\AttSystemPlugin.exe";
                psAttSystem.StartInfo.Arguments = strAttSystemUrl_ + " \"MELBETRA Attendance System\"";
                psAttSystem.Start();
            }
        }

        /// <summary>
        /// Opens the address in Internet Explorer and keeps the Process in lstIETap so the window
        /// can be reached later.
        /// </summary>
        private void StartURLByIE(string strURL)
        {

            Process psIE = new Process();
            psIE.StartInfo.FileName = "IExplore.exe";
            psIE.StartInfo.Arguments = strURL;
            psIE.Start();
            lstIETap.Add(psIE);
        }
        #endregion
    }
}
