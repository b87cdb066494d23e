// LivePlayerMenu's constructor (its start path) and the fields, menu handlers and helpers that the other fragments
// call and none of them defines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using BriteTro.Recorder.Lib;
using BriteTro.Utility;
using MELBETRA.NVRSystem.DataAccessLibrary;

namespace BriteTro.MainGUI
{
    public partial class LivePlayerMenu
    {
        /// <summary>
        /// Flags of the timer recording that MonitorSystemStatus watches; an exception there ends the monitoring.
        /// </summary>
        public class RecordingState
        {
            public bool Recording;
            public bool Active;
            public bool Exception;
        }

        // The space one camera's recording takes each second (about 1 Mbit/s), for the record-space check.
        private const long lCameraBytesPerSecond = 128 * 1024;

        private MySQL_DataAccess da = new MySQL_DataAccess();
        private Configuration config = ConfigurationManager.OpenExeConfiguration("BriteTro_Main.exe");
        private Security sMethod = new Security();
        private readonly object syncRoot = new object();
        private RecordFormat rf;
        // RecordCheckMech 0: recording judged by file growth (hash table), 1: by the recorders' stream states.
        private string[] arrRecCheckMech = { "FileFirst", "NetworkFirst" };
        // BriteTroType 0: the AVH-100 appliance (disk check, machine shutdown), 1: the console as a program.
        private string[] arrHyDRAType = { "AVH-100", "Software" };
        // The appliance's operator; system_config holds its alert settings.
        private string strUserId_ = "1";
        private string strSoundFolder_ = "";
        private bool bPreventSoundOverLay_;
        private bool bIconScaled_;
        private eAlertType ePlayType;
        private List<ToolStripMenuItem> lstLiveMenu = new List<ToolStripMenuItem>();
        private List<ToolStripMenuItem> lstEventMenu = new List<ToolStripMenuItem>();
        private List<ToolStripMenuItem> lstPlaybackMenu = new List<ToolStripMenuItem>();
        private List<EventLivePlayer> lstEventLivePlayer = new List<EventLivePlayer>(new EventLivePlayer[4]);
        private List<PlaybackPlayer> lstPlaybackPlayer = new List<PlaybackPlayer>(new PlaybackPlayer[4]);
        private bool bIsLive_, bIsPlayback_, bIsManualRecord_, bIsTimerRecord_, bIsEventRecord_, bIsEventPlayer_, bNeedRestartLive_;
        private int iCurrentPlayerId;
        private bool bIsSnapshotOverLimit;
        private Process psEventMonitor, psSearchWizard, psSetupWizard, psCMS, psIpScan, psAttSystem;
        private List<Process> lstIETap = new List<Process>();
        private StreamWriter swDebug_lp_;
        private RecordingState timer = new RecordingState();
        private BriteTro.Recorder.Lib.Recorder manualrec;
        private EventRecorder_DB eventrec;
        private ManualResetEvent mreActivateCheck = new ManualResetEvent(false);
        private ManualResetEvent mreStopCheck = new ManualResetEvent(false);
        private System.Timers.Timer tmStopCheck = new System.Timers.Timer(1000);
        private string strLivePlayerErrorFromSystemLog = "Live Player Error";
        private Hashtable htUserCurrentStatus = new Hashtable();
        private AVMediaServerClient avMediaServer;

        public LivePlayerMenu()
        {
            InitializeComponent();
            lstCameraOnline_ = new List<string>();
            swDebug_lp_ = new StreamWriter(Environment.CurrentDirectory + string.Format("\\logs\\LivePlayer_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")), true) { AutoFlush = true };

            InitAppSetting();
            InitAppMenu();
            DoStartnLive555();
            DoStartnOVReceiver();
            GetRecordCameraPaths(true);
            RefreshRecStatus(false);
            WriteSystemLog(eSystemLog.System_Start_Up, EventLogEntryType.Information);

            // Disk, camera and card-reader checks each second, once StartService has asked the monitor server.
            new Thread(delegate()
            {
                try { MonitorSystemStatus(false); }
                catch (ObjectDisposedException) { }     // the window closed while a check was on its way
                catch (InvalidOperationException) { }
            }) { IsBackground = true }.Start();
            if (bMediaServer_) StartMediaServer();
            StartService();
        }

        /// <summary>
        /// Media-server mode (ver3): the media server (003) reports the streams' states to this console and plays every
        /// enabled camera that has no streaming URL yet, off the UI thread. The proxy is made first, here: Mono's WCF
        /// may fail when two threads read the client endpoints at once (StartService's client reads them on the pool).
        /// </summary>
        private void StartMediaServer()
        {
            avMediaServer = new AVMediaServerClient();
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    avMediaServer.StartMonitor();
                    avMediaServer.StartMediaServer();
                }
                catch (Exception ex) { Debug.WriteLine(ex.Message); }
            });
        }

        private void LivePlayerMenu_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Ends the monitoring loop and the clock.
            mreActivateCheck.Reset();
            timerDateTime.Stop();
        }

        /// <summary>
        /// Start-up settings were read (InitAppSetting ran through).
        /// </summary>
        private bool DoGetInitKey()
        {
            return config != null && lstAlertType != null;
        }

        private bool CheckSystemHddStatus()
        {
            return GetCurrentRecordDiskCount() > 0;
        }

        /// <summary>
        /// The recording folders of av_recording_info (a relative one lies under the current folder, where 008 records)
        /// and the space one recording unit of their enabled cameras takes. False when a folder's drive is missing.
        /// </summary>
        private bool GetRecordCameraPaths(bool bIsFirst)
        {
            DataTable dt = da.GetInfoData("SELECT A.recording_id, A.recording_path, COUNT(C.DeviceId) AS cameras FROM av_recording_info AS A " +
                "LEFT JOIN privilege_device_additional AS B ON A.recording_id = B.recording_id " +
                "LEFT JOIN avmediaserver AS C ON B.device_id = C.DeviceId AND C.FlagEnabled = 1 GROUP BY A.recording_id, A.recording_path ORDER BY A.recording_id").Tables[0];
            if (bIsFirst || lstRecordingId_ == null || lstRecordingId_.Count != dt.Rows.Count)
            {
                lstRecordingId_ = new List<string>();
                lstRecordingPath_ = new List<string>();
                lstRestSpaces_ = new List<long>();
                lstUsagePercentage_ = new List<double>();
                lstCameraUsageSpacePerUnit_ = new List<long>();
                lstIsReachToLimit_ = new List<bool>();
                lstIsAlert_ = new List<bool>();
                foreach (DataRow dr in dt.Rows)
                {
                    lstRecordingId_.Add(dr["recording_id"].ToString());
                    lstRecordingPath_.Add("");
                    lstRestSpaces_.Add(0);
                    lstUsagePercentage_.Add(0);
                    lstCameraUsageSpacePerUnit_.Add(0);
                    lstIsReachToLimit_.Add(false);
                    lstIsAlert_.Add(false);
                }
            }

            bool bAllDrives = true;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                lstRecordingPath_[i] = Path.Combine(Environment.CurrentDirectory, dt.Rows[i]["recording_path"].ToString());
                lstCameraUsageSpacePerUnit_[i] = Convert.ToInt64(dt.Rows[i]["cameras"]) * iRecordSecondsUnit_ * lCameraBytesPerSecond;
                if (!Directory.Exists(Path.GetPathRoot(lstRecordingPath_[i])))
                    bAllDrives = false;
            }
            return bAllDrives;
        }

        /// <summary>
        /// The record-space table with its disk-full alert, and the snapshot count with its alert.
        /// </summary>
        private void DiskSpaceMonitor()
        {
            MakeRecTable();
            MonitorSnapshotStatus();
        }

        /// <summary>
        /// The recorder rows (Tag 0 timer, 1 manual, 2 event) show whether their recorder runs; the manual row can lead.
        /// </summary>
        private void PopulateRecorderStatus(bool isManualRecFirst)
        {
            bool[] arrRunning = { bIsTimerRecord_, bIsManualRecord_, bIsEventRecord_ };
            List<ListViewItem> lstRows = lvRecorderStatus.Items.Cast<ListViewItem>()
                .OrderBy(it => isManualRecFirst && (int)it.Tag == 1 ? -1 : (int)it.Tag).ToList();
            lvRecorderStatus.Items.Clear();
            foreach (ListViewItem it in lstRows)
            {
                if (!arrRunning[(int)it.Tag])
                {
                    it.SubItems[1].Text = "Stopped";
                    it.SubItems[2].Text = "";
                }
                lvRecorderStatus.Items.Add(it);
            }
        }

        /// <summary>
        /// The cameras' connection and recording states, by the configured mechanism, and the record space.
        /// </summary>
        private void PopulateRecStatus()
        {
            if (strRecCheckMech_ == arrRecCheckMech[0])
                MonitorCameraStatusInHashTable(true);
            else if (strRecCheckMech_ == arrRecCheckMech[1])
                MonitorCameraStatusInRecordingStatus();
            if (GetRecordCameraPaths(false))
                DiskSpaceMonitor();
        }

        private void ControlUserCurrentStatus(string strKey, string strValue)
        {
            htUserCurrentStatus[strKey] = strValue;
        }

        /// <summary>
        /// Menu item i stands for the nvr_setting row iFirstId + i: it shows its name, and only while the row is enabled.
        /// </summary>
        private void PrepareNvrMenu(List<ToolStripMenuItem> lstMenu, int iFirstId)
        {
            DataTable dt = da.GetInfoData("SELECT nvr_id, nvr_name, flag_enabled FROM nvr_setting WHERE nvr_id BETWEEN @p0 AND @p1", iFirstId, iFirstId + lstMenu.Count - 1).Tables[0];
            foreach (DataRow dr in dt.Rows)
            {
                ToolStripMenuItem tsmi = lstMenu[Convert.ToInt32(dr["nvr_id"]) - iFirstId];
                tsmi.Text = dr["nvr_name"].ToString();
                tsmi.Visible = dr["flag_enabled"].ToString() == "1";
            }
        }

        private void PrepareLiveMenu(List<ToolStripMenuItem> lstMenu)
        {
            PrepareNvrMenu(lstMenu, 1);
        }

        private void PrepareEventMenu()
        {
            PrepareNvrMenu(lstEventMenu, 5);
        }

        /// <summary>
        /// The appliance has one playback player (SetPlaybackPlayer(9)): only the first item shows.
        /// </summary>
        private void PreparePlaybackMenu(List<ToolStripMenuItem> lstMenu)
        {
            for (int i = 0; i < lstMenu.Count; i++)
                lstMenu[i].Visible = i == 0;
        }

        private void SetMenuScale(bool bScaled)
        {
            msTool.ImageScalingSize = bScaled ? new Size(32, 32) : new Size(16, 16);
        }

        /// <summary>
        /// Gives everyone full control of a folder that the web tools write to, when it exists.
        /// </summary>
        private void SetPrivilegeToTargetFolder(string strFolder)
        {
            if (!Directory.Exists(strFolder)) return;
            DirectorySecurity ds = Directory.GetAccessControl(strFolder);
            ds.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            Directory.SetAccessControl(strFolder, ds);
        }

        private void DoLiveClose()
        {
            ControlLiveObject(4);
            ControlLiveMenu(eLiveFormat, 4, lstLiveMenu, "Stop");
            ControlNormalStatus(lvLiveStatus, 0, lvLiveStatus.Items.Count, "Stopped", false);
            ControlUserCurrentStatus("live_info", "");
            btnLivePlayer.Visible = false;
            bIsLive_ = false;
            WriteUserLog(eUserLog.Close_Live_Player);
        }

        /// <summary>
        /// Closes the playback players, and brings back the live view that playback closed.
        /// </summary>
        private void DoStopPlayback()
        {
            for (int i = 0; i < lstPlaybackPlayer.Count; i++)
                if (lstPlaybackPlayer[i] != null)
                {
                    lstPlaybackPlayer[i].DoStopPlayback();
                    lstPlaybackPlayer[i].Close();
                    lstPlaybackPlayer[i] = null;
                }
            ControlLiveMenu(ePlaybackFormat, 4, lstPlaybackMenu, "Stop");
            btnPlaybackPlayer.Visible = false;
            bIsPlayback_ = false;
            WriteUserLog(eUserLog.Close_Playback_Player);
            if (bNeedRestartLive_)
            {
                bNeedRestartLive_ = false;
                DoLivePlay(iPlayerId);
            }
        }

        private void DoShowSystemLog()
        {
            Form fmLog = new Form { Text = "System Log", Size = new Size(640, 480), StartPosition = FormStartPosition.CenterParent };
            ListView lvLog = new ListView { View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill, Width = 620 };
            fmLog.Controls.Add(lvLog);
            ShowDataInListView(da.GetInfoData("SELECT log_time AS 'Time', log_content AS 'Content' FROM system_log ORDER BY log_id DESC").Tables[0], lvLog);
            fmLog.ShowDialog(this);
        }

        private void ShowEventMessageBox(string strMessage, string strTitle)
        {
            MessageBox.Show(strMessage, strTitle);
        }

        /// <summary>
        /// Asks, then closes the console; the appliance shuts the machine down too.
        /// </summary>
        private void DoShutDownMainWindow(string strMessage)
        {
            SMessageDialog sm = new SMessageDialog();
            sm.bIsAutoClose = false;
            sm.lblMessage.Text = strMessage;
            sm.btnOK.Visible = true;
            sm.btnCancel.Visible = true;
            if (sm.ShowDialog() == DialogResult.OK)
                ShutDown(strHyDRAType_ == arrHyDRAType[0]);
        }

        private void ShutDown(bool bMachine)
        {
            Close();
            if (bMachine) DoMachineShutdown(true);
        }

        /// <summary>
        /// Powers the machine off (or restarts it).
        /// </summary>
        private void DoMachineShutdown(bool bPowerOff)
        {
            WriteSystemLog(eSystemLog.System_Shutdown, EventLogEntryType.Information);
            Process.Start("shutdown", bPowerOff ? "/s /t 0" : "/r /t 0");
        }

        #region menu handlers
        private void allChannelsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            iPlayerId = 0;
            PrepareLiveSetup();
        }

        private void stopLiveToolStripMenuItem_Click(object sender, EventArgs e) { DoLiveClose(); }

        private void tsmiPlaybackStop_Click(object sender, EventArgs e) { DoStopPlayback(); }

        private void stopMonitorToolStripMenuItem_Click(object sender, EventArgs e) { DoStopEventMonitor(); }

        private void stopTimerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoStopTimerRecord();
            RefreshRecStatus(false);
        }

        private void stopManualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoStopManualRecord();
            RefreshRecStatus(false);
        }

        private void stopEventToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoStopEventRecord();
            RefreshRecStatus(false);
        }

        private void cMSToolStripMenuItem_Click(object sender, EventArgs e) { DoStartCMS(); }

        private void setupToolStripMenuItem_Click(object sender, EventArgs e) { DoStartWizard(); }

        private void playbackToolStripMenuItem_Click(object sender, EventArgs e) { DoStartPlaybackWizard(true); }

        private void AStoolStripMenuItem_Click(object sender, EventArgs e) { DoStartAttSystem(); }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e) { Close(); }

        private void shutDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoShutDownMainWindow(string.Format("{0} the system, are you sure?", shutDownToolStripMenuItem.Text));
        }

        private void timerCheckMenu_Tick(object sender, EventArgs e)
        {
            CheckDatabase();
            MonitorOtherStatus();
        }
        #endregion
    }
}
