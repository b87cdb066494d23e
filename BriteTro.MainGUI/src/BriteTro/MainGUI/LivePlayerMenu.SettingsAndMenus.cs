using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Data;
using BriteTro.Utility;
using System.Configuration;
using XPTable.Models;
using XPTable.Renderers;
using MELBETRA.NVR.Service;
using System.Threading;
using System.ServiceModel;
using MELBETRA.NVR.Service.Client;
using DeviceStreamInfo = MELBETRA.NVR.Service.DeviceStreamInfo;
using System.Windows.Forms.Integration;
using AxMelbetraMediaControlLib;
using System.Web.Security;
using System.Web;
using System.ServiceProcess;
namespace BriteTro.MainGUI
{
    public partial class LivePlayerMenu : Form
    {
		/// <summary>
        /// Making record path table method
		/// </summary>
        private void MakeRecTable()
        {
            this.SuspendLayout();
            Assembly myAssembly = this.GetType().Assembly;

            //Make Table
            tbRecSpace.BeginUpdate();

            TextColumn OverAllRecording = new TextColumn("Record Path", 144);
            OverAllRecording.Editable = false;

            NumberColumn RestRecSpace = new NumberColumn("Rest Space(GB)", 87);
            RestRecSpace.Editable = false;
            RestRecSpace.Alignment = ColumnAlignment.Right;

            ProgressBarColumn RestRecUstage = new ProgressBarColumn("Record Rest Usage", 144);

            tbRecSpace.ColumnModel = new ColumnModel(new Column[] { OverAllRecording, RestRecSpace, RestRecUstage });
            tbMode4RecSpace.Rows.Clear();

            long lTotalSpace = 0;
            long lRestSpace = 0;

            lTotalDiskSapce = 0;
            lTotalRestDiskSpace = 0;

            for (int i = 0; i < lstRecordingPath_.Count; i++)
            {
                // The first path segment is the drive part, for example "D:\rec" gives "D:".
                // Removing its last character leaves "D", which is the form passed to DriveInfo. A
                // path without a drive letter does not fit this pattern.
                strDiskLabel = lstRecordingPath_[i].Split('\\')[0].ToString();
                DriveInfo Drive = new DriveInfo(strDiskLabel.Remove(strDiskLabel.Length - 1, 1));
                lTotalSpace = Drive.TotalSize;
                lRestSpace = Drive.TotalFreeSpace;

                // The trailing backslash is added in place in lstRecordingPath_. It comes after
                // the drive lookup, so later passes see the normalised path.
                if (!lstRecordingPath_[i].EndsWith("\\")) lstRecordingPath_[i] += "\\";
                if (!Directory.Exists(lstRecordingPath_[i])) Directory.CreateDirectory(lstRecordingPath_[i]);

                // lstRestSpaces_, lstUsagePercentage_, lstCameraUsageSpacePerUnit_,
                // lstIsReachToLimit_ and lstIsAlert_ are indexed by the same i. Each must hold at
                // least as many items as lstRecordingPath_.
                lstRestSpaces_[i] = lRestSpace;

                // This is the free share of the whole drive, not of the folder. For example, 50 GB
                // free of 200 GB gives 0.25. Line 112 turns that into 25 for the progress bar.
                lstUsagePercentage_[i] = System.Convert.ToDouble(lRestSpace) / System.Convert.ToDouble(lTotalSpace);

                //Check if camera usage record space is more then rest space.
                if (lstCameraUsageSpacePerUnit_[i] > lstRestSpaces_[i])
                {
                    Debug.WriteLine(string.Format("Reach to Limit!"));
                    lstIsReachToLimit_[i] = true;

                    if (bPreventSoundOverLay_)
                    {
                        // CancelAsync only requests a stop. If the worker is still busy on the
                        // next check, no new beep starts on this pass.
                        if (bwBeep.IsBusy) bwBeep.CancelAsync();
                        if (!bwBeep.IsBusy)
                        {
                            // ePlayType is set before RunWorkerAsync so the worker reads the
                            // disk-full type when it starts.
                            ePlayType=eAlertType.DiskFullAlert;
                            bwBeep.RunWorkerAsync();
                        }

                    }
                    else
                        DoPlaySound(eAlertType.DiskFullAlert);

                }
                else
                    lstIsReachToLimit_[i] = false;

                if (lstIsReachToLimit_[i])
                {
                    // The message box appears once per path while the limit holds. lstIsAlert_ is
                    // reset when space recovers, so a later shortage shows it again.
                    // MessageBox.Show blocks this loop until it is dismissed.
                    if (!lstIsAlert_[i])
                    {
                        MessageBox.Show(string.Format("The {0} is not enough to record.\r\nPlease free up your HDD space.",lstRecordingPath_[i]));
                        lstIsAlert_[i] = true;
                    }
                }
                else
                    lstIsAlert_[i] = false;

                // These totals are rebuilt from zero on every call. They cover every listed path,
                // so two paths on one drive count that drive twice.
                lTotalRestDiskSpace += lRestSpace;
                lTotalDiskSapce += lTotalSpace;

                int iUsage = Convert.ToInt32(lstUsagePercentage_[i] * 100);
                // Integer division by 1024 three times gives whole gigabytes, dropping the
                // fraction. For example, 53687091200 bytes shows as 50 and 1.9 GB shows as 1.
                tbMode4RecSpace.Rows.Add(new Row(new Cell(lstRecordingPath_[i]), new Cell(Convert.ToInt32(lstRestSpaces_[i] / 1024 / 1024 / 1024)), new Cell(iUsage)));

                if (lstIsAlert_[i])
                {
                    // Row i matches path i only because Rows is cleared before the loop and
                    // exactly one row is added per path.
                    tbMode4RecSpace.Rows[i].BackColor = Color.Red;
                }
                else
                    tbMode4RecSpace.Rows[i].BackColor = Color.LightBlue;

            }
            
            tbRecSpace.TableModel = tbMode4RecSpace;

            tbRecSpace.TableModel.RowHeight = 21;
            tbRecSpace.EndUpdate();

            xpRenderer = (XPHeaderRenderer)tbRecSpace.HeaderRenderer;
            gradientRenderer = new GradientHeaderRenderer();
            flatRenderer = new FlatHeaderRenderer();

            this.ResumeLayout(true);

        }

		/// <summary>
		/// Check is DB server local host
		/// </summary>
		/// <param name="strDBHost">DB server host ip address</param>
		/// <returns></returns>
        private bool CheckIsLocalhost(string strDBHost)
        {
            bool bResult = false;
            // The comparison reads the field strDBHost_, not the parameter, so the field must be
            // set before the call. Line 326 assigns it just before calling. The match is exact:
            // any other loopback form counts as remote.
            if (strDBHost_ == "127.0.0.1" || strDBHost_.ToLower() == "localhost")
                bResult = true;

            return bResult;
        }

        /// <summary>
		/// Notified a stream is Playing or Stopped
        /// </summary>
        /// <param name="streamInfo">Stream Info which client retrived.</param>
        public void StreamingStateChanged(DeviceStreamInfo streamInfo)
        {
            Debug.WriteLine(string.Format("WCF Client Retrived DeviceId={0}, State={1}", streamInfo.DeviceId, streamInfo.State.ToString()
                                            ));
        }

		/// <summary>
		/// Get Menu show format.
		/// </summary>
		/// <param name="strShowFormat">Format field value</param>
		/// <returns></returns>
        private eShowFormat GetShowType(string strShowFormat)
        {
            // Matching is case-sensitive. Any text other than "Single" or "None", including null
            // or "multi", yields Multi.
            eShowFormat eResult = eShowFormat.Multi;
            if (strShowFormat == "Multi")
            {
                eResult = eShowFormat.Multi;
            }
            else if (strShowFormat == "Single")
            {
                eResult = eShowFormat.Single;
            }
            else if (strShowFormat == "None")
            {
                eResult = eShowFormat.None;
            }
            return eResult;
        }

        /// <summary>
		/// Hash string
        /// </summary>
        /// <param name="strOriginal">Original string</param>
        /// <param name="Format">0: SHA1 / 1: MD5</param>
        /// <returns></returns>
        public string EncryptStr(string strOriginal, int Format)
        {
            String sResult = "";

            // Any Format other than 0 or 1 returns an empty string. The library returns the hash
            // as uppercase hexadecimal.
            switch (Format)
            {
                case 0:
                    //SHA1
                    sResult = FormsAuthentication.HashPasswordForStoringInConfigFile(strOriginal, "SHA1");
                    break;
                case 1:
                    //MD5
                    sResult = FormsAuthentication.HashPasswordForStoringInConfigFile(strOriginal, "MD5");
                    break;
            };

            return sResult;
        }

		/// <summary>
		/// Initial Application setting.
		/// </summary>
        private void InitAppSetting()
        {
            //Prepare Broadcast service
            PrepareBroadcastService();

            //Repair Table / Column if old exists.
            RepairTable();
           
            //Look for patch.sql
            String strPatchFile = string.Format("{0}patch.sql", AppDomain.CurrentDomain.BaseDirectory);

            String strSql="";

            if (File.Exists(strPatchFile))
            {
                try
                {
                    //Set New BAK File name
                    String strNewDBName = string.Format("{0}tr\\backup_{1}.hrd", AppDomain.CurrentDomain.BaseDirectory, DateTime.Now.ToString("yyyy-MM-dd"));

                    // Each line of patch.sql runs as its own statement, so one statement must not
                    // span several lines. Blank lines are passed to UpdateInfoData as well.
                    String [] arrSql=File.ReadAllLines(strPatchFile);
                    for (int i = 0; i < arrSql.Length; i++)
                        da.UpdateInfoData(arrSql[i]);

                    strSql = string.Format("SELECT * FROM nvr_event_setting WHERE image_url = ''");
                    DataTable dtEventSetting=da.GetInfoData(strSql).Tables[0];

                    for (int i = 0; i < dtEventSetting.Rows.Count; i++)
                    {
                        // event_id is quoted with doubled single quotes, so an id containing '
                        // stays inside the literal. Every row gets a folder name built from its
                        // own id.
                        strSql = string.Format("UPDATE nvr_event_setting SET image_url='eventimages{0}/' WHERE event_id='{0}'", dtEventSetting.Rows[i]["event_id"].ToString().Replace("'", "''"));
                        da.UpdateInfoData(strSql);
                    }

                    //After Patch Process, rename backup file and delete patch.sql 
                    File.Copy(strPatchFile, strNewDBName, true);
                    File.Delete(strPatchFile);

                    // This log entry and BackupDB run only once the whole patch has run, so a failed
                    // patch does not replace the last backup with a half-patched database.
                    DoSystemLog("System First Time Database Backup");
                    //Do DB Backup in first time.
                    da.BackupDB();
                }
                catch (Exception ex)
                {
                    DoSystemLog(string.Format("System Database Patch Failed: {0}", ex.Message));
                    Debug.WriteLine(ex.Message);
                    Debug.WriteLine(ex.Source);
                }

            }
            
            // A null user id becomes an empty string, so the query returns no rows rather than
            // throwing.
            strSql = string.Format("SELECT * FROM system_config WHERE user_id='{0}'", (strUserId_ ?? string.Empty).Replace("'", "''"));
            DataTable dtSysConfig = da.GetInfoData(strSql).Tables[0];

            //Get System Alert Sound Setting.
            if (dtSysConfig.Rows.Count > 0)
            {
                int iAlertType = Convert.ToInt32(dtSysConfig.Rows[0]["alert_type"]);
                strSoundFolder_=dtSysConfig.Rows[0]["alert_folder"].ToString();
                rbBeep.Checked = false;
                rbSound.Checked = false;
                rbOff.Checked = false;
                // Values 1 and 2 both select sound. Any other value leaves all three options
                // unchecked, and without beep or sound checked DoPlaySound only sleeps.
                switch (iAlertType)
                {
                    case 0:
                        rbBeep.Checked = true;
                        break;
                    case 1:
                        rbSound.Checked = true;
                        break;
                    case 2:
                        rbSound.Checked = true; //defualt is on.
                        break;
                }
            }

            //Get Sound file.
            htSoundMapp = new System.Collections.Hashtable();

            strSql = string.Format("SELECT * FROM privilege_sound");
            DataTable dtSound = da.GetInfoData(strSql).Tables[0];
            for (int i = 0; i < dtSound.Rows.Count; i++)
            {
                DataRow dr=dtSound.Rows[i];
                // Hashtable.Add throws on a duplicate sound_name, which stops the rest of the
                // initialisation.
                htSoundMapp.Add(dr["sound_name"].ToString(), dr["sound_path"].ToString());
            }

            //Initial Matching Table
            lstAlertType = new List<eAlertType>();
            // Order matters. DoPlaySound looks up entries by position log2(value), so the entry at
            // position i is the one used for an alert whose value is 2^i.
            lstAlertType.Add(eAlertType.AlarmDetection);
            lstAlertType.Add(eAlertType.CameraOfflineDetection);
            lstAlertType.Add(eAlertType.CameraTampered);
            lstAlertType.Add(eAlertType.DiskFullAlert);
            lstAlertType.Add(eAlertType.Entering);
            lstAlertType.Add(eAlertType.Exiting);
            lstAlertType.Add(eAlertType.LeftBehind);
            lstAlertType.Add(eAlertType.Loitering);
            lstAlertType.Add(eAlertType.MotionDetection);
            lstAlertType.Add(eAlertType.PersonnelRequired);
            lstAlertType.Add(eAlertType.SystemShutdownDetection);
            lstAlertType.Add(eAlertType.SystemStartupDetection);
            lstAlertType.Add(eAlertType.TakeAway);
            lstAlertType.Add(eAlertType.UnauthorizedLeave);
            

            //Startup System DateTime
            timerDateTime = new System.Timers.Timer(1000);
            // System.Timers raises Elapsed on a thread-pool thread, which is why the handler
            // routes the label update through UIThreadWork.
            timerDateTime.Elapsed += new System.Timers.ElapsedEventHandler(timerDateTime_Elapsed);
            timerDateTime.Enabled = true;
            timerDateTime.Start();
            
            bIsDeleting_ = false;
            strDBHost_ = sMethod.Decrypt(config.AppSettings.Settings["DBHost"].Value);
            strHttpRoot_ = sMethod.Decrypt(config.AppSettings.Settings["HttpRoot"].Value);
            // strDBHost_ must be decrypted first, since CheckIsLocalhost reads that field.
            bIsLocal_ = CheckIsLocalhost(strDBHost_);
            // The setting is an index into arrRecCheckMech. A value outside its bounds throws
            // IndexOutOfRangeException, and a non-number throws FormatException.
            strRecCheckMech_ = (arrRecCheckMech)[Convert.ToInt32(config.AppSettings.Settings["RecordCheckMech"].Value)];
            strSuperMode_ = config.AppSettings.Settings["RotateDays"].Value;
            // The setting is in seconds and is stored as milliseconds, for example 5 becomes 5000.
            iCheckRange_ = Convert.ToInt32(config.AppSettings.Settings["CheckTimeSecs"].Value) * 1000;
            bMediaServer_ = Convert.ToBoolean(sMethod.Decrypt(config.AppSettings.Settings["ver3"].Value));
            bIsMultiTask_ = Convert.ToBoolean(sMethod.Decrypt(config.AppSettings.Settings["ver2"].Value));
            iLimitChannels = Convert.ToInt32(sMethod.Decrypt(config.AppSettings.Settings["ver1"].Value));
            eLiveFormat = GetShowType(sMethod.Decrypt(config.AppSettings.Settings["LiveMenu"].Value));
            eEventFormat = GetShowType(sMethod.Decrypt(config.AppSettings.Settings["EventMenu"].Value));
            ePlaybackFormat = GetShowType(sMethod.Decrypt(config.AppSettings.Settings["PlaybackMenu"].Value));
            eCMSFormat = GetShowType(sMethod.Decrypt(config.AppSettings.Settings["CMSMenu"].Value));
            eSetupWizardFormat = GetShowType(sMethod.Decrypt(config.AppSettings.Settings["SetupWizardMenu"].Value));
            ePlaybackWizardFormat = GetShowType(sMethod.Decrypt(config.AppSettings.Settings["PlaybackWizardMenu"].Value));
            strHyDRAType_ = (arrHyDRAType)[Convert.ToInt32(config.AppSettings.Settings["BriteTroType"].Value)];
            bUseMobileServer_ = Convert.ToBoolean(config.AppSettings.Settings["MobileServer"].Value);
            iMobileServerPort_ = Convert.ToInt32(config.AppSettings.Settings["MobileServerPort"].Value);
            bAutoSetupShutdown_ = Convert.ToBoolean(config.AppSettings.Settings["AutoSetupShutdown"].Value);
            iShutdownSecs_ = Convert.ToInt32(config.AppSettings.Settings["ShutdownSecs"].Value);
            bPreventSoundOverLay_ = Convert.ToBoolean(config.AppSettings.Settings["PreventSoundOverLay"].Value);
            bNeedAdvancednLive555Check_ = Convert.ToBoolean(config.AppSettings.Settings["nLive5555AdvancdCheck"].Value);
            bNeedLockHotKey_ = Convert.ToBoolean(config.AppSettings.Settings["LockKey"].Value);
            bCleanWizard_ = Convert.ToBoolean(config.AppSettings.Settings["CleanWizard"].Value);

            // A client that uses a remote database always has event, manual and timer recording,
            // auto setup and reset turned off, whatever the settings say.
            if (!bIsLocal_)
            {
                rf.bEvent = bIsLocal_;
                rf.bManual = bIsLocal_;
                rf.bTimer = bIsLocal_;
                bAutoSetup = bIsLocal_;
                bResetToDefault = bIsLocal_;
            }
            else
            {
                rf.bEvent = Convert.ToBoolean(config.AppSettings.Settings["EventRecord"].Value);
                rf.bManual = Convert.ToBoolean(config.AppSettings.Settings["ManualRecord"].Value);
                rf.bTimer = Convert.ToBoolean(config.AppSettings.Settings["TimerRecord"].Value);
                bAutoSetup = Convert.ToBoolean(config.AppSettings.Settings["AutoSetup"].Value);
                bResetToDefault = Convert.ToBoolean(config.AppSettings.Settings["ResetToDefault"].Value);
            }
            bScanDevice = Convert.ToBoolean(config.AppSettings.Settings["ScanDevice"].Value);

            iRecordSecondsUnit_ = Convert.ToInt32(config.AppSettings.Settings["RecordSeconds"].Value);
            iDeleteHours_ = Convert.ToInt32(config.AppSettings.Settings["DeleteHours"].Value);
            bEnableAddDevice_ = Convert.ToBoolean(config.AppSettings.Settings["EnableAddDevice"].Value);
            // These lists are appended to, not replaced, so calling this method twice would double
            // the menus and their click handlers.
            lstLiveMenu.Add(toolStripMenuItem_setting1);
            lstLiveMenu.Add(toolStripMenuItem_setting2);
            lstLiveMenu.Add(toolStripMenuItem_setting3);
            lstLiveMenu.Add(toolStripMenuItem_setting4);
            EventSet1ToolStripMenuItem.Click += new EventHandler(EventSet1_Click);
            EventSet2ToolStripMenuItem.Click += new EventHandler(EventSet2_Click);
            EventSet3ToolStripMenuItem.Click += new EventHandler(EventSet3_Click);
            EventSet4ToolStripMenuItem.Click += new EventHandler(EventSet4_Click);
            lstEventMenu.Add(EventSet1ToolStripMenuItem);
            lstEventMenu.Add(EventSet2ToolStripMenuItem);
            lstEventMenu.Add(EventSet3ToolStripMenuItem);
            lstEventMenu.Add(EventSet4ToolStripMenuItem);
            lstPlaybackMenu.Add(tsmiPlaybackS1);
            lstPlaybackMenu.Add(tsmiPlaybackS2);
            lstPlaybackMenu.Add(tsmiPlaybackS3);
            lstPlaybackMenu.Add(tsmiPlaybackS4);

            for (int i = 0; i < lstPlaybackMenu.Count; i++)
            {
                // All four playback items share one handler. It reads the player id from each
                // item's Tag.
                lstPlaybackMenu[i].Click += new EventHandler(PlaybackSet_Click);
            }
                

            SetPrivilegeToTargetFolder(@"C:\Program Files (x86)\Vendorco\Web\MDCMSWS\log");
            SetPrivilegeToTargetFolder(@"C:\Program Files (x86)\Vendorco\Web\MDCMSWS\images");

            bAVHAutoStart_ = Convert.ToBoolean(config.AppSettings.Settings["AVHAutoStart"].Value);
            bAVM600Support_ = Convert.ToBoolean(config.AppSettings.Settings["SupportAVM600"].Value);

            strAttSystemUrl_ = config.AppSettings.Settings["AttSystemUrl"].Value;

            iAlertEventCount_ = Convert.ToInt64(config.AppSettings.Settings["SnapshotAlertCount"].Value);

            bIconScaled_ = Convert.ToBoolean(config.AppSettings.Settings["IconScaled"].Value);
        }

		/// <summary>
        /// Realtime datetime show every second.
		/// </summary>
        private void timerDateTime_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            UIThreadWork(lblCurrentTime, delegate
            {
                lblCurrentTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            });

            // This runs every second, so the helper process is restarted soon after it exits, or
            // killed soon after it appears, to match LockKey.
            if (bNeedLockHotKey_)
            {
                if (!DoCheckHotKeyProcess())
                    DoCreateHotKeyDenior();
            }
            else
            {
                if (DoCheckHotKeyProcess())
                    DoKillHotKeyDenior();
            }
            

        }

        /// <summary>
        /// Create CMS process for blockkey
        /// </summary>
        public void DoCreateHotKeyDenior()
        {
            Process prc = new Process();
            // The helper is expected to sit beside the entry assembly. Start throws if the file is
            // missing.
            prc.StartInfo.FileName = string.Format("{0}\\cms.exe",Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
            prc.Start();
        }

        /// <summary>
        /// Prepare Broadcast service
        /// </summary>
        private void PrepareBroadcastService()
        {
            try
            {
                //Check Service is Exist or not.
                // Service will install if not exist.
                bool bInstalled = false;
                ServiceController[] lstService = ServiceController.GetServices();
                for (int i = 0; i < lstService.Length; i++)
                {
                    // Detection is by exact service name.
                    if (lstService[i].ServiceName == "WinIPBroadcast")
                    {
                        bInstalled = true;
                        break;
                    }
                }

                if (!bInstalled)
                {
                    Process winIpBroadcast = new Process();
                    winIpBroadcast.StartInfo.FileName = string.Format("{0}\\WinIPBroadcast.exe", Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
                    winIpBroadcast.StartInfo.CreateNoWindow = true;
                    winIpBroadcast.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    winIpBroadcast.StartInfo.Arguments = string.Format(" install");
                    winIpBroadcast.Start();
                    // Waiting for the installer to exit ensures the service is registered before
                    // StartBroadcastService tries to open it.
                    winIpBroadcast.WaitForExit();
                }


                //try to start Service
                StartBroadcastService();
            }
            catch(Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.Source);
            }

        }

        /// <summary>
        /// Startup Broadcast service
        /// </summary>
        private void StartBroadcastService()
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback((state) =>
            {
                try
                {
                    ServiceController ServiceControl = new ServiceController("WinIPBroadcast");

                    if (ServiceControl.Status != ServiceControllerStatus.Running)
                    {
                        // WaitForStatus throws System.ServiceProcess.TimeoutException if the
                        // service is not running within 30 s. That exception is not an
                        // ArgumentException.
                        TimeSpan timeout = TimeSpan.FromMilliseconds(30000);
                        ServiceControl.Start();
                        ServiceControl.WaitForStatus(ServiceControllerStatus.Running, timeout);
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                    Debug.WriteLine(ex.Source);
                }

            }));

        }

        /// <summary>
        /// Kill Cms process for blockkey
        /// </summary>
        private void DoKillHotKeyDenior()
        {
            Process[] Apps = Process.GetProcessesByName("cms");
            for (int i = 0; i < Apps.Length; i++)
            {

                // Kill also ends any unrelated process named "cms".
                Apps[i].Kill();
                Apps[i].Dispose();
            }
        }

        /// <summary>
        /// Check Cms process
        /// </summary>
        /// <returns></returns>
        private bool DoCheckHotKeyProcess()
        {
            bool bProcessExist = false;
            Process[] Apps = Process.GetProcesses();
            for (int i = 0; i < Apps.Length; i++)
            {
                // ProcessName has no ".exe" extension, so this matches the helper started from
                // cms.exe.
                if (Apps[i].ProcessName == "cms")
                    bProcessExist = true;
            }
            return bProcessExist;
        }

		/// <summary>
		/// Initial Application Menu
		/// </summary>
        private void InitAppMenu()
        {
            ControlMenu(eLiveFormat, liveToolStripMenuItem);
            ControlMenu(eEventFormat, eventToolStripMenuItem);
            ControlMenu(ePlaybackFormat, tsmiPlayback);
            ControlMenu(eCMSFormat, cMSToolStripMenuItem);
            ControlMenu(eSetupWizardFormat, setupToolStripMenuItem);
            ControlMenu(ePlaybackWizardFormat, playbackToolStripMenuItem);

            if (rf.bEvent)
                eventRecorderToolStripMenuItem.Visible = true;
            else 
                eventRecorderToolStripMenuItem.Visible = false;

            if (rf.bManual) 
                manualRecorderToolStripMenuItem.Visible = true;
            else 
                manualRecorderToolStripMenuItem.Visible = false;

            if (rf.bTimer) 
                timerRecorderToolStripMenuItem.Visible = true;
            else 
                timerRecorderToolStripMenuItem.Visible = false;

            // The parent menu is hidden only when all three recorders are off. Otherwise its
            // current visibility is left unchanged.
            if (!rf.bEvent && !rf.bManual && !rf.bTimer) 
                recordeToolStripMenuItem.Visible = false;

            if (bAutoSetup) 
                autosetupToolStripMenuItem.Visible = true;
            else 
                autosetupToolStripMenuItem.Visible = false;

            if (bResetToDefault) 
                defaultToolStripMenuItem.Visible = true;
            else 
                defaultToolStripMenuItem.Visible = false;

            if (bScanDevice) 
                autoScanToolStripMenuItem.Visible = true;
            else
                autoScanToolStripMenuItem.Visible = false;

            if (strSuperMode_ == "9999")
            {
                CheckRecStripMenuItem.Visible = true;
                configSetupToolStripMenuItem.Visible = true;
            }
            else
            {
                CheckRecStripMenuItem.Visible = false;
                configSetupToolStripMenuItem.Visible = false;
            }

            if (!bIsLocal_)
            {
                // This suffix is lost when the title is replaced below for the first arrHyDRAType
                // entry.
                this.Text += " (Client Version)";
            }
            else
                this.Text += " (Server Version)";

            PrepareLiveMenu(lstLiveMenu);

            // For the first arrHyDRAType entry, the playback items are built as playback menus.
            // Otherwise they are built with the live-menu layout.
            if (strHyDRAType_ == (arrHyDRAType)[0])
                PreparePlaybackMenu(lstPlaybackMenu);
            else
                PrepareLiveMenu(lstPlaybackMenu);

            PrepareEventMenu();

            if (strHyDRAType_ == (arrHyDRAType)[0])
            {
                this.Text = "Vendorco AVH-100";
                shutDownToolStripMenuItem.Text = "Shutdown";
            }
            else
                shutDownToolStripMenuItem.Text = "Close";

            SetMenuScale(bIconScaled_);

        }

		#region Do Event Play
		/// <summary>
		/// Do system event player
		/// </summary>
        private void EventSet1_Click(object sender, EventArgs e)
        {
            // The four event menu items map to event players 5 through 8.
            DoEventPlayer(5);
        }

        /// <summary>
        /// Do system event player
        /// </summary>
        private void EventSet2_Click(object sender, EventArgs e)
        {
            DoEventPlayer(6);
        }

        /// <summary>
        /// Do system event player
        /// </summary>
        private void EventSet3_Click(object sender, EventArgs e)
        {
            DoEventPlayer(7);
        }

        /// <summary>
        /// Do system event player
        /// </summary>
        private void EventSet4_Click(object sender, EventArgs e)
        {
            DoEventPlayer(8);
        }

        /// <summary>
        /// Do system playback player
        /// </summary>
        private void PlaybackSet_Click(object sender, EventArgs e)
        {
            // Tag must hold a 1-based player id, because DoPlaybackPlay indexes lstPlaybackPlayer
            // with id - 1.
            DoPlaybackPlay(Convert.ToInt32(((ToolStripMenuItem)sender).Tag));
        }

		/// <summary>
		/// Control customize menu show or hide.
		/// </summary>
		/// <param name="eSF">Menu show format (Multi / Single / None).</param>
		/// <param name="tsmiMenu">ToolStripMenuItem menu.</param>
        private void ControlMenu(eShowFormat eSF, ToolStripMenuItem tsmiMenu)
        {
            // Any other eShowFormat value leaves the item's visibility unchanged.
            if (eSF == eShowFormat.None)
                tsmiMenu.Visible = false;
            else if (eSF == eShowFormat.Single || eSF == eShowFormat.Multi)
                tsmiMenu.Visible = true;
        }

		/// <summary>
		/// Check database exist or not.
		/// </summary>
		/// <returns></returns>
        private bool CheckDatabase()
        {
            string stSql = "SELECT COUNT(*) FROM privilege_Device";
            bool IsDataBaseFind = false;

            try{
                // An empty privilege_Device table counts as "not found" the same way a query
                // failure does. Only a failure shows the dialog.
                if (Convert.ToInt32(da.GetInfoData(stSql).Tables[0].Rows[0][0]) > 0) 
                    IsDataBaseFind = true;
            }
            catch (Exception){
                SMessageDialog dialog = new SMessageDialog();
                dialog.lblMessage.Text = "Please check your database setting.";
                dialog.btnOK.Visible = true;
                // Show is non-modal, so the method carries on and disables the menus below.
                dialog.Show();
                dialog.lblMessage.Refresh();
            }

            liveToolStripMenuItem.Enabled = IsDataBaseFind;
            tsmiPlayback.Enabled = IsDataBaseFind;
            eventToolStripMenuItem.Enabled = IsDataBaseFind;
            cMSToolStripMenuItem.Enabled = IsDataBaseFind;
            playbackToolStripMenuItem.Enabled = IsDataBaseFind;
            recordeToolStripMenuItem.Enabled = IsDataBaseFind;

            bool bIsRecording = false;
            if (bIsManualRecord_ || bIsTimerRecord_ || bIsEventRecord_) 
                bIsRecording = true;

            bool bSetupWizardExist = CheckProcess("SetupWizardPlugin", 1);
            bool bCMSWizardExist   = CheckProcess("CMSWizardPlugin", 1);
            
            return IsDataBaseFind;
        }
		#endregion

        /// <summary>
        /// Auto Format target drive space.
        /// </summary>
        private bool FormatTargetDrive()
        {
            bool bIsSuccess = true;
            return bIsSuccess;
        }

        /// <summary>
        /// System Menu Show
        /// </summary>
        public void ShowMenu()
        {
            this.Show();
        }

        private void checkForm(int iTarId)
        {
            //Show Splash message here.
            SMessageDialog dialog = new SMessageDialog();
            dialog.lblMessage.Text = "Initializing Live Player, please wait..";
            dialog.Show();
            dialog.lblMessage.Refresh();

            // For 0 no player is created, and the splash dialog is not closed here.
            if(iTarId==0)
            {

            }
            else
            {
                // iTarId is 1-based and indexes lstEventLivePlayer at iTarId - 1. Each call
                // replaces the player in that slot with a new one.
                lstEventLivePlayer[iTarId - 1] = new EventLivePlayer(bMediaServer_);
                lstEventLivePlayer[iTarId - 1].SetupGUI(iTarId);
                lstEventLivePlayer[iTarId - 1].Show();
                lstEventLivePlayer[iTarId - 1].Activate();
                lstEventLivePlayer[iTarId - 1].Refresh();
                dialog.Close();
            }
        }

        private void toolStripMenuItem_ch96_Click(object sender, EventArgs e)
        {
            iPlayerId = 1;
            PrepareLiveSetup();
        }

        private void toolStripMenuItem_ch6_Click(object sender, EventArgs e)
        {
            iPlayerId = 4;
            PrepareLiveSetup();
        }

        private void PrepareLiveSetup()
        {
            bool bSetupWizardExist=false;
            bool bEventPlayerExist=false;

            if(!bIsMultiTask_)
            {
                // The single-task build refuses live setup while these processes run. The
                // multi-task build skips the check.
                bSetupWizardExist = CheckProcess("CMSWizardPlugin", 1);
                bEventPlayerExist = CheckProcess("EventMainGUI", 1);
            }

            if (!bSetupWizardExist && !bEventPlayerExist)
            {
                MovableLivePlayerSetup frm = new MovableLivePlayerSetup();
                frm.Owner = this;
                // Id 0 opens the setup on sheet 1 with the sheet status on. Any other id opens its
                // own sheet.
                if (iPlayerId == 0)
                {
                    frm.SetupGUI(1);
                    frm.SetSheetStatus(true);
                }
                else
                {
                    frm.SetSheetStatus(false);
                    frm.SetupGUI(iPlayerId);
                }
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    DoLivePlay(iPlayerId);
                }
            }
            else
                MessageBox.Show("Please close CMS / Event Player first, this version only support single operation.");
        }

		/// <summary>
		/// Playback player play without Live stop
		/// </summary>
		/// <param name="iPlayerId">Playback player Id.</param>
        private void DoPlaybackPlay(int iPlayerId)
        {
            DoPlaybackPlay(iPlayerId, false);
        }

		/// <summary>
		/// Playback player play.
		/// </summary>
		/// <param name="iPlayerId">Playback player Id.</param>
		/// <param name="bNeedStopLive">Is need stop live for playback or not.</param>
        private void DoPlaybackPlay(int iPlayerId, bool bNeedStopLive)
        {
            if (bIsLive_)
            {
                // Live is closed and flagged for restart so playback can take over.
                DoLiveClose();
                bNeedRestartLive_ = true;
                iCurrentPlayerId = iPlayerId;

                bIsLive_ = false;
            }

            // Each call replaces the player in slot iPlayerId - 1 with a new instance. iPlayerId
            // must be 1-based.
            if (lstPlaybackPlayer[iPlayerId - 1] != null && !lstPlaybackPlayer[iPlayerId - 1].IsDisposed)
            {
                lstPlaybackPlayer[iPlayerId - 1].DoStopPlayback();
                lstPlaybackPlayer[iPlayerId - 1].Close();
            }
            lstPlaybackPlayer[iPlayerId - 1] = new PlaybackPlayer();
            lstPlaybackPlayer[iPlayerId - 1].DoStopPlayback();
            ControlLiveMenu(ePlaybackFormat, iPlayerId - 1, lstPlaybackMenu, "Play");
            // For the first arrHyDRAType entry, every playback player is set up as player 9
            // whatever its slot.
            if (strHyDRAType_ == (arrHyDRAType)[0])
                lstPlaybackPlayer[iPlayerId - 1].SetPlaybackPlayer(9);
            else
                lstPlaybackPlayer[iPlayerId - 1].SetPlaybackPlayer(iPlayerId);

            lstPlaybackPlayer[iPlayerId - 1].Show();
            btnPlaybackPlayer.Visible = true;
            bIsPlayback_ = true;
            WriteUserLog(eUserLog.Start_Playback_Player);
        }

        /// <summary>
        /// Do Live Play action to target live player.
        /// </summary>
        /// <param name="iTargetPlayerId">Live player id.</param>
        private void DoLivePlay(int iTargetPlayerId)
        {
            if (bIsPlayback_) {
                // The restart flag is cleared before stopping playback, so stopping does not bring
                // the earlier live view back.
                bNeedRestartLive_ = false;
                DoStopPlayback(); 
            }

            ControlLiveArgument(true);


            ControlUserCurrentStatus("live_info", iTargetPlayerId.ToString());

            // checkForm creates the player that SetLivePlayer uses below, so it must run first.
            checkForm(iTargetPlayerId);


            //Here to switch Live format
            if(iTargetPlayerId==0)
            {
            }
            else
            {
                ControlNormalStatus(lvLiveStatus, iTargetPlayerId - 1, "Playing", true);
                ControlLiveMenu(eLiveFormat, iTargetPlayerId - 1, lstLiveMenu, "Play");
                lstEventLivePlayer[iTargetPlayerId - 1].SetLivePlayer(iTargetPlayerId);
                ControlDisplayMenu(true);
            }

            btnLivePlayer.Visible = true;
           
            WriteUserLog(eUserLog.Start_Live_Player);
        }

        /// <summary>
        /// Control Normal Status In ListView.
        /// </summary>
        /// <param name="lvTarger">Target ListView.</param>
        /// <param name="iTargetStartId">Target ListView Item Tag, used when iTargetEndId is not positive.</param>
        /// <param name="iTargetEndId">Count of leading items to update.</param>
        /// <param name="strStatus">Status kind.</param>
        /// <param name="bIsNeedDate">Is need log time or not.</param>
        public void ControlNormalStatus(ListView lvTarger,int iTargetStartId,int iTargetEndId,string strStatus, bool bIsNeedDate)
        {
            this.SuspendLayout();
            // There are two modes. A positive iTargetEndId updates the first iTargetEndId items by
            // position. Otherwise only items whose Tag text equals iTargetStartId are updated.
            // Every item needs at least three subitems.
            if (iTargetEndId > 0)
            {
                for(int i=0;i<iTargetEndId;i++)
                {
                    lvTarger.Items[i].SubItems[1].Text = strStatus;
                    if (bIsNeedDate)
                        lvTarger.Items[i].SubItems[2].Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    else
                        lvTarger.Items[i].SubItems[2].Text = "";
                }
            }
            else
            {
                for (int i = 0; i < lvTarger.Items.Count; i++)
                {
                    if (lvTarger.Items[i].Tag.ToString() == iTargetStartId.ToString())
                    {
                        lvTarger.Items[i].SubItems[1].Text = strStatus;
                        if (bIsNeedDate)
                            lvTarger.Items[i].SubItems[2].Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        else
                            lvTarger.Items[i].SubItems[2].Text = "";
                    }
                }
            }

            this.ResumeLayout(true);
            

        }

		#region Monitor tools that other menu item opened or closed.
        private void MonitorOtherStatus()
        {

            //From:CMS Player, To: CMS Wizard
            //From: Setup Wizard, To: Setup Wizard
            //From: Play Back, To:Playback Wizard
            bool bSetupWizardExist = CheckProcess("CMSWizardPlugin", 1);
            bool bCMSWizardExist = CheckProcess("SetupWizardPlugin", 1);
            bool bPlaybackWizard = CheckProcess("PlaybackWizard", 1);

            // Items are only ever set to "Stopped" here. A process that is running leaves its row
            // as it is.
            for (int i = 0; i < lvOtherStatus.Items.Count; i++)
            {
                if (!bSetupWizardExist)
                {
                    if (lvOtherStatus.Items[i].Tag.ToString() == "0")
                    {
                        lvOtherStatus.Items[i].SubItems[1].Text = "Stopped";
                        lvOtherStatus.Items[i].SubItems[2].Text = "";
                    }
                }

                if (!bCMSWizardExist)
                {
                    if (lvOtherStatus.Items[i].Tag.ToString() == "1")
                    {
                        lvOtherStatus.Items[i].SubItems[1].Text = "Stopped";
                        lvOtherStatus.Items[i].SubItems[2].Text = "";
                    }
                }
                if (!bPlaybackWizard)
                {
                    if (lvOtherStatus.Items[i].Tag.ToString() == "2")
                    {
                        lvOtherStatus.Items[i].SubItems[1].Text = "Stopped";
                        lvOtherStatus.Items[i].SubItems[2].Text = "";
                    }
                }
            }

        }
		#endregion
#if WINMM_PLAYSOUND // for the older [Flags] eAlertType; LivePlayerMenu.AlertsAndRecorders.cs holds the DoPlaySound that is built
        /// <summary>
        /// Play the buzz.
        /// </summary>
        /// <param name="eSoundType">The buzz type.</param>
        public void DoPlaySound(eAlertType eSoundType)
        {
            // The logs folder under the current directory must already exist, or StreamWriter
            // throws before any sound is queued.
            using (StreamWriter sw = new StreamWriter(System.Environment.CurrentDirectory + string.Format("\\logs\\buzz_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")), true))
            {
                sw.WriteLine(string.Format("Start Buzz Time -> {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(
                delegate
                {
                    Debug.WriteLine(eSoundType);
                    System.Diagnostics.Debug.WriteLine("start");
                    Process pSound = new Process();
                    pSound.StartInfo.FileName = string.Format("{0}winmmplaySound.exe", AppDomain.CurrentDomain.BaseDirectory);
                    pSound.StartInfo.CreateNoWindow = true;
                    pSound.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    pSound.EnableRaisingEvents = true;

                    int iSelectedSound = 0;
                    int iTernaryCountCheck = 0;
                    // iRequire is log2 of the alert value, rounded, for example 8 gives 3. It caps
                    // how many follow-up clips the Exited chain may play.
                    int iRequire = System.Convert.ToInt32(Math.Log((int)eSoundType, 2));

                    switch (eSoundType)
                    {
                        default:
                            //find sound.
                            string strSoundName;

                            if (lstAlertType.IndexOf((eAlertType)eSoundType) >= 0)
                            {
                                // This reads position log2(value), which assumes the order set up
                                // in InitAppSetting.
                                strSoundName = lstAlertType[System.Convert.ToInt32(Math.Log((int)eSoundType, 2))].ToString();
                            }
                            else
                                strSoundName = "Alert";

                            // arrSoundText is indexed by the raw enum value, so it must be longer
                            // than the largest alert value. A sound name missing from htSoundMapp
                            // gives an empty quoted path.
                            pSound.StartInfo.Arguments = string.Format("{0} \"{1}\"", arrSoundText[((int)eSoundType)], htSoundMapp[strSoundName]);
                            Debug.WriteLine(pSound.StartInfo.Arguments);
                            if (bNeedAdvancednLive555Check_)
                            {
                                if (bwBeep.IsBusy) bwBeep.CancelAsync();
                                if (!bwBeep.IsBusy)
                                {
                                    ePlayType = eSoundType;
                                    bwBeep.RunWorkerAsync();
                                }
                            }
                            break;
                    }

                    // The flag is read and set without a lock, so two alerts queued together can
                    // both get past this check.
                    if (bIsPlayingSound_) return;

                    // When bNeedAdvancednLive555Check_ is on, the background worker started above
                    // handles the alert and nothing is played here.
                    if (bIsPlayingSound_ == false && bNeedAdvancednLive555Check_ == false)
                    {
                        using (StreamWriter swPlay = new StreamWriter(System.Environment.CurrentDirectory + string.Format("\\logs\\buzz_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")), true))
                        {
                            swPlay.WriteLine(string.Format("Playing Buzz Time -> {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));

                            bIsPlayingSound_ = true;
                            if (rbSound.Checked)
                            {
                                System.Diagnostics.Debug.WriteLine("3  :  " + pSound.StartInfo.Arguments);
                                pSound.Start();
                            }
                            else
                            {
                                // Beep mode beeps five times, one second apart. If neither option
                                // is checked, the loop only sleeps for five seconds.
                                for (int i = 0; i < 5; i++)
                                {
                                    if (rbBeep.Checked) Console.Beep();
                                    System.Threading.Thread.Sleep(1000);
                                }

                                bIsPlayingSound_ = false;
                            }

                            // The handler is attached after Start. This relies on
                            // EnableRaisingEvents, set above, and a very short clip may exit
                            // before it is attached. In beep mode pSound is never started, so this
                            // handler never runs.
                            pSound.Exited += new EventHandler((sender, e) =>
                            {
                                Debug.WriteLine("playing complete!");
                                // Each exit starts the next clip while the count stays within
                                // iRequire. This chain plays at most two follow-up clips, using
                                // lstSoundText, arrSoundText at 2^(n+1) and the sound mapped to
                                // lstAlertType at n.
                                if (iTernaryCountCheck + 1 <= iRequire)
                                {
                                    Process pSoundForExternal = new Process();
                                    pSoundForExternal.StartInfo.FileName = string.Format("{0}winmmplaySound.exe", AppDomain.CurrentDomain.BaseDirectory);
                                    pSoundForExternal.StartInfo.CreateNoWindow = true;
                                    pSoundForExternal.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                                    pSoundForExternal.StartInfo.Arguments = string.Format("{0}{1} \"{2}\"", lstSoundText[iTernaryCountCheck], arrSoundText[((int)(System.Math.Pow(2, iTernaryCountCheck + 1)))], htSoundMapp[lstAlertType[iTernaryCountCheck].ToString()]);
                                    pSoundForExternal.Start();
                                    iTernaryCountCheck++;
                                    pSoundForExternal.Exited += new EventHandler((sender1, e1) =>
                                    {
                                        Debug.WriteLine("playing complete and first start!");
                                        if (iTernaryCountCheck + 1 <= iRequire)
                                        {
                                            Process pSoundForInternal_A = new Process();
                                            pSoundForInternal_A.StartInfo.FileName = string.Format("{0}winmmplaySound.exe", AppDomain.CurrentDomain.BaseDirectory);
                                            pSoundForInternal_A.StartInfo.CreateNoWindow = true;
                                            pSoundForInternal_A.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                                            pSoundForInternal_A.StartInfo.Arguments = string.Format("{0}{1} \"{2}\"", lstSoundText[iTernaryCountCheck], arrSoundText[((int)(System.Math.Pow(2, iTernaryCountCheck + 1)))], htSoundMapp[lstAlertType[iTernaryCountCheck].ToString()]);
                                            pSoundForInternal_A.Start();
                                            pSoundForInternal_A.Exited += new EventHandler((sender3, e3) =>
                                            {
                                                Debug.WriteLine("Second Start!");
                                            });
                                            iTernaryCountCheck++;
                                        }
                                    });
                                }
                                // The flag is cleared when the first clip exits, not when the
                                // follow-up clips finish, so a new alert can overlap them.
                                bIsPlayingSound_ = false;
                            });
                        }
                    }
                }), eSoundType);
                // The end time is written as soon as the work is queued, before any sound has
                // played.
                sw.WriteLine(string.Format("End Buzz Time -> {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                sw.Flush();
                sw.Close();

            }
            
        }
#endif
    }
}
