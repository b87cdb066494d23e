/*
 * Field declarations for part of the LivePlayerMenu form, plus a group of database maintenance and
 * logging helpers. RepairTable first calls EasyRepair, which repairs and optimizes four tables and
 * reports whether any of them is empty or could not be counted. Only when EasyRepair reports that
 * does RepairTable run CHECK TABLE over a fixed list of tables, stopping at the first one that
 * fails. After a recovery it raises an alert and starts the media server service. WriteSystemLog,
 * WriteUserLog and WriteCameraLog turn enum names into readable text and send it through
 * WriteToWindowsEvent into the HyDRALog event log, while DoSystemLog inserts a row into the
 * system_log table. Both repair methods append to the same per-day log file under the working
 * directory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ServiceModel.Security;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

using BriteTro.MainGUI;
using BriteTro.Recorder.Lib;
using BriteTro.Utility;

using MelbeTra.Interop;

using XPTable.Models;
using XPTable.Renderers;

namespace BriteTro.MainGUI 
{
    public partial class LivePlayerMenu : Form 
    {
        #region Class :Global :Variable
        /// <summary>
        /// These are the Win32 values for a left-button press in a window's non-client area (0xA1)
        /// and for the caption hit-test code (2). Sending the pair through SendMessage makes
        /// Windows handle a click as if it landed on the title bar.
        /// </summary>
        private const Int32 WM_NCLBUTTONDOWN = 0xA1;
        private const Int32 HTCAPTION = 0x0002;

        /// <summary>
        /// These public lists start as null, so whatever reads them has to assign them first or it
        /// gets a NullReferenceException.
        /// </summary>
        public List<string> lstRecordingId_ = null;
        public List<string> lstRecordingPath_ = null;
        public List<long> lstRestSpaces_ = null;
        public List<double> lstUsagePercentage_ = null;
        public List<long> lstCameraUsageSpacePerUnit_ = null;
        public List<bool> lstIsReachToLimit_ = null;        
        public List<bool> lstIsAuto_ = null;
        public List<bool> lstIsOverwrite_ = null;    
        public List<string> lstCameraOnline_ = null;
        private MelbeTra.Interop.NvrServer nsMobile;

        public int iRecordSecondsUnit_ = 0;

        private List<bool> lstIsAlert_ = null;

        private int iDeleteHours_ = 6;

        private string strSuperMode_ = "-1";
        private string strDiskLabel = "";
        
        private long lTotalDiskSapce = 0;
        private long lTotalRestDiskSpace = 0;
        private string strHttpRoot_ = "";

        private bool bEnableAddDevice_ = true;

        private bool bAVHAutoStart_ = false;

        private bool bAVM600Support_ = false;
        
        private bool bNorreVioSupport_ = false;

        private bool bIsMultiTask_ = false;
        
        private string strDBHost_ = "";
        private bool bIsLocal_ = true;

        public int iPlayerId;


        /// <summary>
        /// DateTime.Now is evaluated once, when the form object is constructed, not when the field
        /// is first read.
        /// </summary>
        DateTime dtDeleteStartTime_ = DateTime.Now;

        SMessageDialog mdCurrent = null;

        Hashtable htCameraRecordUsage = new Hashtable();

        int iLimitChannels = -1;

        public bool bMediaServer_ = false;

        public int iMobileServerPort_ = 0; 
        private bool bIsDeleting_ = false;

        private bool bUseMobileServer_ = true;

        private bool bNeedAdvancednLive555Check_ = false;

        private bool bAutoSetupShutdown_ = false;

        private string strRecCheckMech_ = "NetworkFirst";
        private int iCheckRange_ = 25;
        
        private bool bNeedLockHotKey_ = false;

        public string strHyDRAType_ = "";

        private int iShutdownSecs_ = 0;
        private bool bCleanWizard_ = false;

        private string strAttSystemUrl_ = "";

        private long iAlertEventCount_ = 0;

        #region AlteRo On Off
        public nMiddleLive555 nMLive555;
        #endregion

        public LivePlayerMenu.eShowFormat eLiveFormat;
        public LivePlayerMenu.eShowFormat eEventFormat;
        public LivePlayerMenu.eShowFormat ePlaybackFormat;
        public LivePlayerMenu.eShowFormat eCMSFormat;
        public LivePlayerMenu.eShowFormat eSetupWizardFormat;
        public LivePlayerMenu.eShowFormat ePlaybackWizardFormat;

        private AVX960Control avmControl_; 
        

        public bool bAutoSetup;
        public bool bResetToDefault;
        public bool bScanDevice;

        public OVLib ovReceiver;

        public List<LivePlayerMenu.eAlertType> lstAlertType = null;

        private XPHeaderRenderer xpRenderer;
        private GradientHeaderRenderer gradientRenderer;
        private FlatHeaderRenderer flatRenderer;

        private BriteTro.Recorder.Lib.Recorder fmRec;

        private EventRecorder_DB fmEventRec;

        private TimerRecorder fmTimerRec;

        public Hashtable htSoundMapp = null;
        private System.Timers.Timer timerDateTime;
        private System.Windows.Forms.Timer timerCheckMenu;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.ImageList ilIcon;
        private TableModel tbMode4RecSpace;
        private System.ComponentModel.BackgroundWorker backgroundWorker2;
        private System.Windows.Forms.Timer timerOverwrite;

        private System.Windows.Forms.Timer timerCheckCamera;
        private System.ComponentModel.BackgroundWorker backgroundWorker3;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private GroupBox groupBox6;
        public ListView lvOtherStatus;
        private ColumnHeader columnHeader16;
        private ColumnHeader columnHeader17;
        private ColumnHeader columnHeader18;
        private GroupBox gbCameraStatus;
        public ListView lvIpCameras;
        private ColumnHeader colCameraName;
        private ColumnHeader colIp;
        private ColumnHeader colConnectionStatus;
        private ColumnHeader colhRecStatus;
        private ColumnHeader colhEventRecstatus;
        private GroupBox groupBox4;
        public ListView lvRecorderStatus;
        private ColumnHeader columnHeader10;
        private ColumnHeader columnHeader11;
        private ColumnHeader columnHeader12;
        private GroupBox groupBox3;
        public ListView lvEventStatus;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader9;
        private GroupBox groupBox1;
        public ListView lvLiveStatus;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader8;
        private GroupBox groupBox2;
        private Table tbRecSpace;
        private Panel panel2;
        public Button btnLivePlayer;
        private MenuStrip msTool;
        private ToolStripMenuItem liveToolStripMenuItem;
        private ToolStripMenuItem playToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem_setting1;
        private ToolStripMenuItem toolStripMenuItem_setting2;
        private ToolStripMenuItem toolStripMenuItem_setting3;
        private ToolStripMenuItem toolStripMenuItem_setting4;
        private ToolStripMenuItem allChannelsToolStripMenuItem;
        private ToolStripMenuItem stopLiveToolStripMenuItem;
        private ToolStripMenuItem closeToolStripMenuItem;

        private ToolStripMenuItem displayOnToolStripMenuItem;
        private ToolStripMenuItem displayOffToolStripMenuItem;
        private ToolStripMenuItem eventToolStripMenuItem;
        private ToolStripMenuItem startMonitorToolStripMenuItem;
        private ToolStripMenuItem EventSet1ToolStripMenuItem;
        private ToolStripMenuItem EventSet2ToolStripMenuItem;
        private ToolStripMenuItem EventSet3ToolStripMenuItem;
        private ToolStripMenuItem EventSet4ToolStripMenuItem;
        private ToolStripMenuItem stopMonitorToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem recordeToolStripMenuItem;
        private ToolStripMenuItem timerRecorderToolStripMenuItem;
        private ToolStripMenuItem startTimerToolStripMenuItem;
        private ToolStripMenuItem stopTimerToolStripMenuItem;
        private ToolStripMenuItem manualRecorderToolStripMenuItem;
        private ToolStripMenuItem startManualToolStripMenuItem;
        private ToolStripMenuItem stopManualToolStripMenuItem;
        private ToolStripMenuItem eventRecorderToolStripMenuItem;
        private ToolStripMenuItem startEventToolStripMenuItem;
        private ToolStripMenuItem stopEventToolStripMenuItem;
        private ToolStripMenuItem CheckRecStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem configSetupToolStripMenuItem;
        private ToolStripMenuItem setupToolStripMenuItem;
        private ToolStripMenuItem playbackToolStripMenuItem;
        private ToolStripMenuItem cMSToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem autosetupToolStripMenuItem;
        private ToolStripMenuItem autoScanToolStripMenuItem;
        private ToolStripMenuItem defaultToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem shutDownToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem tsmiPlayback;
        private ToolStripMenuItem tsmiPlaybackStart;
        private ToolStripMenuItem tsmiPlaybackStop;
        private ToolStripMenuItem tsmiPlaybackS1;
        private ToolStripMenuItem tsmiPlaybackS2;
        private ToolStripMenuItem tsmiPlaybackS3;
        private ToolStripMenuItem tsmiPlaybackS4;
        private System.Windows.Forms.Timer timerProgress;

        private Panel panel3;
        public Button btnPlaybackPlayer;
        private System.Windows.Forms.Timer timerShutdown;
        public Button btnAlertMsg;
        private System.Diagnostics.EventLog elHyDRA;
        private ToolStripMenuItem tsmiSystemLog;
        private Panel panel5;
        private Label lblCurrentTime;
        private Panel btnClearSnapshot;
        private GroupBox groupBox7;
        public RadioButton rbOff;
        public RadioButton rbSound;
        public RadioButton rbBeep;
        private GroupBox groupBox8;
        private Button btnVideoBackup;
        private DateTimePicker dateTimePicker2;
        private DateTimePicker dateTimePicker1;
        public BackgroundWorker bwBeep;
        private GroupBox gbUpgrade;
        private Button btnUpgrade;
        private ToolStripMenuItem AStoolStripMenuItem;
        private ToolStripMenuItem ACtoolStripMenuItem;
        private GroupBox gbAVX960Status;
        public ListView lvAVX960Status;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ToolStripMenuItem tsmiSystemSetup;
        private Panel panel4;
        private Label lblSnapShot;
        private Button btnClearSnap;
        private Label lblSnapshotAlert;

        #endregion

        #region Function :Live_PlayerMenu    
        /// <summary>
        /// The C# name differs in case from the user32 export given in EntryPoint, so callers use
        /// SetforegroundWindow while the native SetForegroundWindow is what runs.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetforegroundWindow(IntPtr hWmd);
        /// <summary>
        /// This binds the ANSI export SendMessageA and passes the window handle and both message
        /// parameters as 32-bit integers. It returns the message's own result value.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        private static extern Int32 SendMessage(Int32 hwnd, Int32 wMsg, Int32 wParam, Int32 lParam);
        /// <summary>
        /// ReleaseCapture releases the mouse capture held by a window on the calling thread.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        private static extern Int32 ReleaseCapture();
        /// <summary>
        /// AddIPAddress adds an IPv4 address and mask to the adapter with interface index IfIndex
        /// and returns 0 on success or a Win32 error code otherwise. The NTEContext output
        /// identifies the added address, and SetLastError lets Marshal.GetLastWin32Error be read
        /// after the call.
        /// </summary>
        [DllImport("iphlpapi.dll", EntryPoint = "AddIPAddress", SetLastError = true)]
        private static extern uint MyAddIPAddress(uint Address, uint IpMaskint, int IfIndex, out IntPtr NTEContext, out IntPtr NTEInstance);

        /// <summary>
        /// Checks a fixed series of database tables and runs a recovery at the first sign of
        /// damage. The whole pass is gated by EasyRepair, so on a healthy database where every
        /// counted table has rows, no CHECK TABLE runs and nothing is written by this method.
        /// </summary>
        private void RepairTable()
        {
            string strExp = @"";

            // Everything below runs while syncRoot is held, including the ten-second wait after a
            // recovery, so any other code that locks the same object blocks for the whole check.
            lock (this.syncRoot)
            {
                #region CheckStatus
                // EasyRepair returns true only when one of its four counted tables has zero rows
                // or the count itself failed. An exception from its REPAIR or OPTIMIZE statements
                // is not caught here and leaves this method.
                if (EasyRepair())
                {
                    strExp = "";
                    // The log goes to logs\DBLogMain_ followed by the date in yyyy-MM-dd format
                    // and .log, under Environment.CurrentDirectory, and is appended to, so there
                    // is one file per day. The logs folder must already exist or StreamWriter
                    // throws. EasyRepair has already closed its own writer on this same file
                    // before this one opens it.
                    using (System.IO.StreamWriter w = new System.IO.StreamWriter(Environment.CurrentDirectory + String.Format("\\logs\\DBLogMain_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")), true))
                    {
                        // bTemp records that a recovery has run. Every later check is wrapped in
                        // !bTemp, so once a table fails the remaining tables are not checked in
                        // this pass.
                        bool bTemp = false;

                        try
                        {
                            w.WriteLine(String.Format("Starting Checking System -> {0}", DateTime.Now.ToString()));
                            
                            #region CheckStatus
                            // Tables are checked in this order: av_status_log, avavm600record,
                            // av_recording_log, avmediaserver, privilege_device,
                            // privilege_device_additional, nvr_camera_mapping, nvr_setting,
                            // system_log, system_config, privilege_device_relationship. For
                            // example, if av_recording_log fails, the eight tables after it are
                            // skipped.
                            strExp = String.Format(@"CHECK TABLE av_status_log");
                            // Only the Msg_text column of the first result row is read. Any value
                            // other than exactly "OK", compared case-sensitively, triggers
                            // recovery. An empty result makes Rows[0] throw, which sends control
                            // to the catch block below.
                            string strResult = da.GetInfoData(strExp).Tables[0].Rows[0]["Msg_text"].ToString();
                            w.WriteLine(String.Format("Check Status / Event Result -> {0}", strResult));
                            if (strResult != "OK")
                            {
                                w.WriteLine(String.Format("Status / Event Error! Begin Repair-> {0}", DateTime.Now.ToString()));
                                da.RecoveryDB();
                                bTemp = true;
                                w.WriteLine(String.Format("Status / Event Error! End Repair-> {0}", DateTime.Now.ToString()));
                            }
                            #endregion

                            #region CheckMediaRecord
                            if (!bTemp)
                            {
                                // This check runs only when av_status_log passed, and it follows
                                // the same pattern: log the result, then recover and set bTemp on
                                // anything but "OK".
                                strExp = String.Format(@"CHECK TABLE avavm600record");
                                strResult = da.GetInfoData(strExp).Tables[0].Rows[0]["Msg_text"].ToString();
                                w.WriteLine(String.Format("Check AVM600 Record Result -> {0}", strResult));
                                if (strResult != "OK")
                                {
                                    w.WriteLine(String.Format("AVM600 Record Error! Begin Repair-> {0}", DateTime.Now.ToString()));
                                    da.RecoveryDB();
                                    bTemp = true;
                                    w.WriteLine(String.Format("AVM600 Record Error! End Repair-> {0}", DateTime.Now.ToString()));
                                }
                            }
                            #endregion

                            #region CheckRecord
                            if (!bTemp)
                            {
                                strExp = String.Format(@"CHECK TABLE av_recording_log");
                                strResult = da.GetInfoData(strExp).Tables[0].Rows[0]["Msg_text"].ToString();
                                w.WriteLine(String.Format("Check Record Data Result -> {0}", strResult));
                                if (strResult != "OK")
                                {
                                    w.WriteLine(String.Format("Record Data Error! Begin Repair-> {0}", DateTime.Now.ToString()));
                                    da.RecoveryDB();
                                    bTemp = true;
                                    w.WriteLine(String.Format("Record Data Error! End Repair-> {0}", DateTime.Now.ToString()));
                                }
                            }
                            #endregion

                            #region CheckMediaServer
                            if (!bTemp)
                            {
                                // If avmediaserver fails here, the media server service is not
                                // stopped first; that only happens on the exception path. It is
                                // still started again after the wait below.
                                strExp = String.Format(@"CHECK TABLE avmediaserver");
                                strResult = da.GetInfoData(strExp).Tables[0].Rows[0]["Msg_text"].ToString();
                                w.WriteLine(String.Format("Check Media Server Result -> {0}", strResult));
                                if (strResult != "OK")
                                {
                                    w.WriteLine(String.Format("Media Server Error! Begin Repair-> {0}", DateTime.Now.ToString()));
                                    da.RecoveryDB();
                                    bTemp = true;
                                    w.WriteLine(String.Format("Media Server Error! End Repair-> {0}", DateTime.Now.ToString()));
                                }
                            }
                            #endregion

                            #region CheckDevice
                            if (!bTemp)
                            {
                                // The three privilege_device tables are checked at separate points
                                // in the sequence, with nvr_camera_mapping and the later tables
                                // running only if privilege_device_additional passed.
                                strExp = String.Format(@"CHECK TABLE privilege_device");
                                strResult = da.GetInfoData(strExp).Tables[0].Rows[0]["Msg_text"].ToString();
                                w.WriteLine(String.Format("Check Device Result -> {0}", strResult));
                                if (strResult != "OK")
                                {
                                    w.WriteLine(String.Format("Device Error! Begin Repair-> {0}", DateTime.Now.ToString()));
                                    da.RecoveryDB();
                                    bTemp = true;
                                    w.WriteLine(String.Format("Device Error! End Repair-> {0}", DateTime.Now.ToString()));
                                }
                            }
                            #endregion

                            #region CheckDeviceAdditional
                            if (!bTemp)
                            {
                                strExp = String.Format(@"CHECK TABLE privilege_device_additional");
                                strResult = da.GetInfoData(strExp).Tables[0].Rows[0]["Msg_text"].ToString();
                                w.WriteLine(String.Format("Check Device Additional Result -> {0}", strResult));
                                if (strResult != "OK")
                                {
                                    w.WriteLine(String.Format("Device Additional Error! Begin Repair-> {0}", DateTime.Now.ToString()));
                                    da.RecoveryDB();
                                    bTemp = true;
                                    w.WriteLine(String.Format("Device Additional Error! End Repair-> {0}", DateTime.Now.ToString()));
                                }
                            }

                            #endregion

                            #region CheckMappping
                            if (!bTemp)
                            {
                                strExp = String.Format(@"CHECK TABLE nvr_camera_mapping");
                                strResult = da.GetInfoData(strExp).Tables[0].Rows[0]["Msg_text"].ToString();
                                w.WriteLine(String.Format("Check Camera Mapping Result -> {0}", strResult));
                                if (strResult != "OK")
                                {
                                    w.WriteLine(String.Format("Camera Mapping Error! Begin Repair-> {0}", DateTime.Now.ToString()));
                                    da.RecoveryDB();
                                    bTemp = true;
                                    w.WriteLine(String.Format("Camera Mapping Error! End Repair-> {0}", DateTime.Now.ToString()));
                                }
                            }
                            #endregion

                            #region CheckNVRSetting
                            if (!bTemp)
                            {
                                strExp = String.Format(@"CHECK TABLE nvr_setting");
                                strResult = da.GetInfoData(strExp).Tables[0].Rows[0]["Msg_text"].ToString();
                                w.WriteLine(String.Format("Check NVR Setting Result -> {0}", strResult));
                                if (strResult != "OK")
                                {
                                    w.WriteLine(String.Format("NVR Setting Error! Begin Repair-> {0}", DateTime.Now.ToString()));
                                    da.RecoveryDB();
                                    bTemp = true;
                                    w.WriteLine(String.Format("NVR Setting Error! End Repair-> {0}", DateTime.Now.ToString()));
                                }
                            }
                            #endregion

                            #region CheckSystemLog
                            if (!bTemp)
                            {
                                strExp = String.Format(@"CHECK TABLE system_log");
                                strResult = da.GetInfoData(strExp).Tables[0].Rows[0]["Msg_text"].ToString();
                                w.WriteLine(String.Format("Check Systme Log Result -> {0}", strResult));
                                if (strResult != "OK")
                                {
                                    w.WriteLine(String.Format("Systme Log Error! Begin Repair-> {0}", DateTime.Now.ToString()));
                                    da.RecoveryDB();
                                    bTemp = true;
                                    w.WriteLine(String.Format("Systme Log Error! End Repair-> {0}", DateTime.Now.ToString()));
                                }
                            }
                            #endregion

                            #region SystemConfig
                            if (!bTemp)
                            {
                                strExp = String.Format(@"CHECK TABLE system_config");
                                strResult = da.GetInfoData(strExp).Tables[0].Rows[0]["Msg_text"].ToString();
                                w.WriteLine(String.Format("Check System Config Result -> {0}", strResult));
                                if (strResult != "OK")
                                {
                                    w.WriteLine(String.Format("System Config Error! Begin Repair-> {0}", DateTime.Now.ToString()));
                                    da.RecoveryDB();
                                    bTemp = true;
                                    w.WriteLine(String.Format("System Config Error! End Repair-> {0}", DateTime.Now.ToString()));
                                }
                            }
                            #endregion

                            #region CheckPrivilode
                            if (!bTemp)
                            {
                                // This last check is the only one reached when all ten earlier
                                // tables report "OK". A failure here still leads to the same wait,
                                // alert and service start.
                                strExp = String.Format(@"CHECK TABLE privilege_device_relationship");
                                strResult = da.GetInfoData(strExp).Tables[0].Rows[0]["Msg_text"].ToString();
                                w.WriteLine(String.Format("Check privilege device additionship Result -> {0}", strResult));
                                if (strResult != "OK")
                                {
                                    w.WriteLine(String.Format("privilege device additionship Error! Begin Repair-> {0}", DateTime.Now.ToString()));
                                    da.RecoveryDB();
                                    bTemp = true;
                                    w.WriteLine(String.Format("privilege device additionship Error! End Repair-> {0}", DateTime.Now.ToString()));
                                }
                            }
                            #endregion

                        }
                        catch (Exception exp)
                        {
                            // Any exception from a query, from a missing result row or from
                            // RecoveryDB lands here. The start time is logged first, and the
                            // exception's source, stack trace and message are written only after
                            // recovery has finished.
                            w.WriteLine(String.Format("Suffering Exception! -> {0}", DateTime.Now.ToString()));
                            w.WriteLine(String.Format("Exception Error! Begin Repair-> {0}", DateTime.Now.ToString()));
                            
                            // This is the only path that stops the media server before recovering.
                            // The service is started again in the bTemp block below, after the
                            // ten-second wait.
                            DoStopService("MELBETRA Hydra Media Server", "MELBETRA.NVR.Service.MediaServer");


                            da.RecoveryDB();

                            bTemp = true;
                            w.WriteLine(String.Format("Exception Error! End Repair-> {0}", DateTime.Now.ToString()));
                            w.WriteLine(exp.Source);
                            w.WriteLine(exp.StackTrace);
                            w.WriteLine(exp.Message);
                        }

                        if (bTemp)
                        {
                            // This waits 10000 ms on the calling thread while the lock is still
                            // held, so recovery has time to settle before the alert is shown and
                            // the service restarts.
                            System.Threading.Thread.Sleep(10000);

                            // The entry lands in HyDRALog as "System Data Recovered" with Error
                            // type, through WriteSystemLog below.
                            WriteSystemLog(eSystemLog.System_Data_Recovered, System.Diagnostics.EventLogEntryType.Error);
                            // The alert button is enabled, shown with the recovery message and
                            // given a hand cursor, so the user can see it and click it.
                            btnAlertMsg.Enabled = true;
                            btnAlertMsg.Visible = true;
                            btnAlertMsg.Text = "AVH-100 was just recovered from the Power Interrupt or Unexpected Shutdown";
                            btnAlertMsg.Cursor = Cursors.Hand;

                            // The service is started by the same first name passed to
                            // DoStopService. This runs after any recovery, including the
                            // table-check path where the service was not stopped here.
                            DoStartService("MELBETRA Hydra Media Server");
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Builds the entry text by replacing underscores in the enum name with spaces, so
        /// System_Data_Recovered becomes "System Data Recovered", and writes it under the source
        /// SystemLog with the given entry type.
        /// </summary>
        public void WriteSystemLog(eSystemLog eMessage, System.Diagnostics.EventLogEntryType eType)
        {
            string strMessage = eMessage.ToString().Replace('_', ' ');
            WriteToWindowsEvent("SystemLog", strMessage, eType);
        }

        /// <summary>
        /// Writes the enum name, with underscores turned into spaces, under the source UserLog. The
        /// entry type is always Information.
        /// </summary>
        public void WriteUserLog(eUserLog eMessage)
        {
            string strMessage = eMessage.ToString().Replace('_', ' ');
            WriteToWindowsEvent("UserLog", strMessage, System.Diagnostics.EventLogEntryType.Information);
        }

        /// <summary>
        /// The camera name is appended after the converted enum name. For example, an enum value
        /// named Camera_Lost with the device name Lobby gives "Camera Lost -&gt; Camera Name:
        /// Lobby", written under the source CameraLog.
        /// </summary>
        public void WriteCameraLog(eCameraLog eMessage, System.Diagnostics.EventLogEntryType eType,string strDeviceName)
        {
            string strMessage = String.Format("{0} -> Camera Name: {1}", eMessage.ToString().Replace('_', ' '), strDeviceName);
            WriteToWindowsEvent("CameraLog", strMessage, eType);
        }


        /// <summary>
        /// Makes sure strSource is registered to the HyDRALog log on the local machine, then writes
        /// a single entry. Exceptions from CreateEventSource in the finally block, or from
        /// WriteEntry, are not caught and reach the caller.
        /// </summary>
        public void WriteToWindowsEvent(string strSource, 
                       string strMessage, System.Diagnostics.EventLogEntryType eType)
        {
            // "." names the local computer for every EventLog call in this method.
            string strLogName = "HyDRALog";
            string strHost = ".";

            try
            {
                // The source is removed and registered again only when it is bound to another log.
                // This rebinds the source to HyDRALog on the local machine ("."). Creating or
                // deleting an event source needs administrative rights.
                if (System.Diagnostics.EventLog.SourceExists(strSource, strHost)
                    && System.Diagnostics.EventLog.LogNameFromSourceName(strSource, strHost) != strLogName)
                    System.Diagnostics.EventLog.DeleteEventSource(strSource, strHost);
            }
            catch (Exception exp)
            {
                // A failed check or delete is reported only to the debug output. The finally block
                // still runs and attempts to create the source.
                System.Diagnostics.Debug.WriteLine(exp.Message);
                System.Diagnostics.Debug.WriteLine(exp.Source);
            }
            finally
            {
                // The source is created in the finally block, so it runs even when the existence
                // check or the delete threw. It is created only if it does not already exist.
                if (!System.Diagnostics.EventLog.SourceExists(strSource, strHost))
                    System.Diagnostics.EventLog.CreateEventSource(strSource, strLogName, strHost);
            }

            // A fresh EventLog object is created on every call and bound to HyDRALog. Source must
            // be set before WriteEntry, because WriteEntry writes under that source name.
            System.Diagnostics.EventLog el =
                             new System.Diagnostics.EventLog(strLogName, strHost);
            el.Source = strSource;

            el.WriteEntry(strMessage, eType);
        }

        /// <summary>
        /// Lists every entry in the local HyDRALog event log to the debug output, oldest entry
        /// first.
        /// </summary>
        public void ReadFromWindowsEvent(string strLogName)
        {
            System.Diagnostics.EventLog[] logs = System.Diagnostics.EventLog.GetEventLogs();

            System.Diagnostics.EventLog elLog =
                                new System.Diagnostics.EventLog("HyDRALog");

            // The entries are walked by index. Each one prints as its generation time, then " : ",
            // the source, " -> " and the message, for example "… : SystemLog -> System Data
            // Recovered".
            for (int i = 0; i < elLog.Entries.Count; i++)
            {
                Debug.WriteLine(String.Format("{0} : {1} -> {2}", 
                            elLog.Entries[i].TimeGenerated.ToString(), 
                            elLog.Entries[i].Source, 
                            elLog.Entries[i].Message));
            }        
        }
        
        /// <summary>
        /// Repairs and optimizes four tables, then reports whether a full check is warranted. It
        /// returns true if av_status_log, av_recording_log, avmediaserver or system_log has zero
        /// rows, or if counting any of them throws.
        /// </summary>
        private bool EasyRepair()
        {
            bool bResult = false;
            // The writer is created before the try so the finally block can always dispose it. It
            // opens the same per-day file that RepairTable appends to afterwards.
            System.IO.StreamWriter w = new System.IO.StreamWriter(Environment.CurrentDirectory + String.Format("\\logs\\DBLogMain_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")), true);
            try
            {
                // av_status_log is repaired, optimized and then repaired again; each of the other
                // three tables is repaired and then optimized. An exception in this sequence is
                // not caught in this method: it passes through the finally block and propagates to
                // RepairTable.
                string strRepair = string.Format("REPAIR TABLE av_status_log");
                da.UpdateInfoData(strRepair);
                strRepair = string.Format("OPTIMIZE TABLE av_status_log");
                da.UpdateInfoData(strRepair);
                strRepair = string.Format("REPAIR TABLE av_status_log");
                da.UpdateInfoData(strRepair);
                strRepair = string.Format("REPAIR TABLE av_recording_log");
                da.UpdateInfoData(strRepair);
                strRepair = string.Format("OPTIMIZE TABLE av_recording_log");
                da.UpdateInfoData(strRepair);
                strRepair = string.Format("REPAIR TABLE avmediaserver");
                da.UpdateInfoData(strRepair);
                strRepair = string.Format("OPTIMIZE TABLE avmediaserver");
                da.UpdateInfoData(strRepair);
                strRepair = string.Format("REPAIR TABLE system_log");
                da.UpdateInfoData(strRepair);
                strRepair = string.Format("OPTIMIZE TABLE system_log");
                da.UpdateInfoData(strRepair);
                
                // The counting step has its own catch, so a failed count is logged and treated as
                // a reason to check, rather than leaving the method.
                try
                {
                    string strCount = string.Format("SELECT COUNT(*) FROM av_status_log");
                    // COUNT(*) is read from the first column of the first row and converted to
                    // int. For example, counts of 120, 0, 5 and 9 return true because
                    // av_recording_log is empty. Later counts still run after a zero is found, but
                    // they cannot reset bResult to false.
                    int iCount = Convert.ToInt32(da.GetInfoData(strCount).Tables[0].Rows[0][0]);
                    if (iCount == 0)
                        bResult = true;

                    strCount = string.Format("SELECT COUNT(*) FROM av_recording_log");
                    iCount = Convert.ToInt32(da.GetInfoData(strCount).Tables[0].Rows[0][0]);
                    if (iCount == 0)
                        bResult = true;

                    strCount = string.Format("SELECT COUNT(*) FROM avmediaserver");
                    iCount = Convert.ToInt32(da.GetInfoData(strCount).Tables[0].Rows[0][0]);
                    if (iCount == 0)
                        bResult = true;

                    strCount = string.Format("SELECT COUNT(*) FROM system_log");
                    iCount = Convert.ToInt32(da.GetInfoData(strCount).Tables[0].Rows[0][0]);
                    if (iCount == 0)
                        bResult = true;
                }
                catch (Exception exp)
                {
                    // Any failure while counting, such as a missing table or an empty result, is
                    // treated the same as an empty table.
                    bResult = true;

                    w.WriteLine(exp.Message);
                    w.WriteLine(exp.StackTrace);
                    w.WriteLine(exp.Source);
                }

                // On the normal path the writer is flushed and closed here. Disposing an already
                // closed StreamWriter in the finally block has no further effect, but that Dispose
                // is what closes the file when a repair statement throws.
                w.Flush();
                w.Close();
               
            }
            finally
            {
                w.Dispose();
            }

            return bResult;
        }

        /// <summary>
        /// Inserts one row into system_log holding the given text and the current local time, and
        /// returns the result of AddInfoData, or 0 if anything throws.
        /// </summary>
        public int DoSystemLog(string strContent)
        {
            int iResult = 0;

            try
            {
                // A null argument becomes an empty string. Backslashes are doubled before single
                // quotes are doubled, so the quotes added by the second Replace are left untouched
                // by the first. For example, it's C:\x becomes it''s C:\\x inside the quoted SQL
                // literal.
                string strSafeContent = (strContent ?? "").Replace("\\", "\\\\").Replace("'", "''");
                // log_time uses the 24-hour yyyy-MM-dd HH:mm:ss format, so a time of 2:05:09 PM is
                // stored with 14:05:09 as its time part.
                string insert = string.Format(@"INSERT INTO system_log (log_content, log_time) VALUES ('{0}', '{1}')", strSafeContent, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                
                iResult = da.AddInfoData(insert);
            }
            catch (Exception exp)
            {
                // Failures go only to the debug output and are not rethrown, so callers see just
                // the 0 return value.
                Debug.WriteLine(exp.Message);
                Debug.WriteLine(exp.Source);
                Debug.WriteLine(exp.StackTrace);
            }
            
            return iResult;
        }

        private void DoKillKeyPadProcess()
        {
        }
        #endregion
    }
}
