/*
 * Polls the trigger_data table once a second and turns each new row into either an event recording
 * with a status-log entry and snapshot, or, for a row flagged as neither event nor motion, a stop
 * of that device's recording. StartEvneRecorder must run first: it starts the add-in recorder
 * processes, reads the snapshot settings and only then starts the timer. Each row is handed to its
 * own thread, but the tick handler and every worker lock the same syncRoot, so one runs at a time
 * and they share the in-flight rowid list, the last key and the round-robin recorder index.
 * Snapshot counts per event_id are loaded at construction, raised per snapshot and written back by
 * StopEventRecorder.
 */
#define DEBUG

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;

using System.Diagnostics;
using System.IO;

using System.Configuration;
using System.Threading;
using System.Timers;
using System.Data;

using MELBETRA.NVRSystem.DataAccessLibrary;

using System.AddIn.Hosting;
using DORSAZA.HostAddInViews;

using Microsoft.Win32;
using System.Net;
using System.Xml;
using System.Linq;

namespace BriteTro.Recorder.Lib
{
    public class EventRecorder_DB
    {
        /// <summary>
        /// The one data-access object used by the polling tick, the trigger workers and the
        /// snapshot pool threads; the update in SavaImage runs on a pool thread without holding
        /// syncRoot.
        /// </summary>
        MySQL_DataAccess da = new MySQL_DataAccess();

        /// <summary>
        /// Opened as the field initializer, before the constructor body reads its AppSettings;
        /// PrepareEventRecorder reads EventMaxNumber and RotateDays from it again later.
        /// </summary>
        Configuration config = ConfigurationManager.OpenExeConfiguration("BriteTro_Main.exe");

        public int iRecordSeconds;
        /// <summary>
        /// Written unchanged into the temp_used column of every av_status_log row that SaveDataToDB
        /// inserts.
        /// </summary>
        public int iTempUsed = 0;   //使用Temp Space的檔案大小


        private int iMaxEvent;
        private int iRotateDays;
        /// <summary>
        /// Recording lengths in seconds chosen in TriggerEventRecord: 600 by default, 20 for a
        /// NorreVio trigger, 10 when the trigger name is AVX960.
        /// </summary>
        private int iDefaultSecs_ = 600;
        private int iOVDefaultSecs_ = 20;
        private int iCardReaderSecs_ = 10;
        private string W3Root_;
        /// <summary>
        /// Filled by PrepareEventRecorder from the event_id 1 settings row and kept ending in a
        /// backslash, so folder and file names are appended directly.
        /// </summary>
        private string strImageSavePath = "";
        private string strImageUrl = "";
        private System.Timers.Timer tGetTrigger;
        public bool bIsEventRecorder_;
        public DataTable dtTriggerMediaInfo = new DataTable();
        /// <summary>
        /// One recorder proxy per add-in process, both filled together by PrepareEventRecorder and
        /// emptied by StopEventRecorder; DoEventRecord picks from this list by index modulo its
        /// count.
        /// </summary>
        private List<IAddInRecorder> lstEventRecorders = new List<IAddInRecorder>();
        private List<AddInProcess> lstEventAddins = new List<AddInProcess>();
        /// <summary>
        /// Held for the whole tick and for each whole trigger, so lstCurrentDeviceStatus, strPreKey
        /// and iRecorderIndex are only touched by one thread at a time.
        /// </summary>
        private object syncRoot = new object();
        /// <summary>
        /// Round-robin counter over lstEventRecorders; kept in 0..95 by TriggerEventRecord and
        /// raised once per handled trigger.
        /// </summary>
        private int iRecorderIndex = 0;

        private bool bRecorderLogger = false;
        private bool bMediaServer_ = false;
        private bool bIsPS_ = false;
        private bool bSnapShot_ = false;
        private bool bIsNeedRecord = true;
        private bool bNeedAvatar_ = false;
        private string strPreIp_;
        private string strPreCh_;
        private DateTime dtPreTime_;
        private Hashtable htEvents;

        private Security sMethod = new Security();

        /// <summary>
        /// Compared with the trigger_from column; index 1 marks a NorreVio trigger, which changes
        /// the recording length, the event type and the snapshot source.
        /// </summary>
        private string[] arrType = { "MELBETRA", "NorreVio" };

        //Hashtable for Event Snapshot Count
        Hashtable htSnapCount = new Hashtable();

        //NorreVio信令伺服器使用參數
        private string strNorreVioServer_;
        private string strNorreVioPort_;

        //檢查此事件是否重複
        List<string> lstCurrentDeviceStatus = new List<string>();

        /// <summary>
        /// Rowid of the last trigger handled; a worker whose key equals it does no recording or
        /// logging but still deletes its row.
        /// </summary>
        string strPreKey = "";

        //Trigger rows are polled from the time the recorder started
        private DateTime dtPollFrom_;

        #region"Constructor"
        /// <summary>
        /// Every setting is read with Convert on the raw string, so a missing key throws
        /// NullReferenceException and a boolean value other than True or False throws
        /// FormatException, both out of the constructor.
        /// </summary>
        public EventRecorder_DB()
        {
            htSnapCount = new Hashtable();
            // The ver3 value is stored encrypted and goes through Security.Decrypt before the
            // boolean parse; it selects the media-server stream URLs over a direct RTSP URL built
            // from the camera row.
            bMediaServer_ = Convert.ToBoolean(sMethod.Decrypt(config.AppSettings.Settings["ver3"].Value));
            iRecordSeconds = Convert.ToInt32(config.AppSettings.Settings["RecordSeconds"].Value);
            bRecorderLogger = Convert.ToBoolean(config.AppSettings.Settings["IsRecorderLogger"].Value);
            bIsPS_ = Convert.ToBoolean(config.AppSettings.Settings["IsEventRecordPS"].Value);
            bSnapShot_ = Convert.ToBoolean(config.AppSettings.Settings["EventImage"].Value);
            strNorreVioServer_ = config.AppSettings.Settings["NorreVioServer"].Value;
            strNorreVioPort_ = config.AppSettings.Settings["NorreVioPort"].Value;
            bIsNeedRecord = Convert.ToBoolean(config.AppSettings.Settings["KeepEventRecorder"].Value);
            W3Root_ = config.AppSettings.Settings["W3Root"].Value;
            bNeedAvatar_ = Convert.ToBoolean(config.AppSettings.Settings["NeedAvatar"].Value);
            bIsEventRecorder_ = false;
            strPreCh_ = "";
            strPreIp_ = "";
            dtPreTime_ = new DateTime();
            htEvents = new Hashtable();
            lstCurrentDeviceStatus = new List<string>();

            // Loads the enabled-camera table, whose row count later sets how many add-in processes
            // PrepareEventRecorder starts, and then the per-event snapshot counters.
            GetTriggerEnableCamera();
            GetInitCurrentCount();
            // Created with AutoReset left at its default, so Elapsed fires every second on pool
            // threads once started; it is not started here but in StartEvneRecorder.
            tGetTrigger = new System.Timers.Timer(1000);
            tGetTrigger.Elapsed += new System.Timers.ElapsedEventHandler(tGetTrigger_Elapsed);
        }
        #endregion

        #region "SQL Text"
        /// <summary>
        /// Prepares a value for a single-quoted MySQL literal: backslashes are doubled first, then
        /// each quote gets a backslash, so O'Neil becomes O\'Neil; reversing the two steps would
        /// double the quote's new backslash. Null is passed through as null.
        /// </summary>
        private static string EscapeSqlText(string strValue)
        {
            if (strValue == null)
                return strValue;
            return strValue.Replace("\\", "\\\\").Replace("'", "\\'");
        }
        #endregion

        #region "Get Database Count"
        /// <summary>
        /// Fills htSnapCount with event_id mapped to total_count, both as strings; Hashtable.Add
        /// throws on a repeated event_id, so the settings table must hold each id once.
        /// </summary>
        private void GetInitCurrentCount()
        {
            string strSQL = string.Format("SELECT event_id, total_count FROM nvr_event_setting");
            DataTable dtCounts = da.GetInfoData(strSQL).Tables[0];
            for (int i = 0; i < dtCounts.Rows.Count;i++ )
            {
                DataRow drCount = dtCounts.Rows[i];
                htSnapCount.Add(drCount["event_id"].ToString(), drCount["total_count"].ToString());
            }
        }

        /// <summary>
        /// Sums every counter, whether still the string loaded at start or the Int32 left by
        /// SaveDataToDB, so it includes snapshots not yet written back; an empty table gives 0.
        /// </summary>
        public Int64 GetCurrentCount()
        {
            Int64 iCount = 0;
            foreach (object obj in htSnapCount.Values)
            {
                iCount += Convert.ToInt64(obj);
            }
            return iCount;
        }
        #endregion

        #region"Get Triger Info"
        /// <summary>
        /// Runs on a pool thread each second; a tick that finds syncRoot held waits, and rows it
        /// finds are only started if no worker already holds their rowid.
        /// </summary>
        private void tGetTrigger_Elapsed(object sender, EventArgs e)
        {
            lock (syncRoot)
            {
                // BETWEEN is inclusive at both ends, so a row stamped exactly at the start time or
                // at the current second is included.
                string strSQL = "SELECT * FROM trigger_data WHERE trigger_time BETWEEN '{0}' AND '{1}'";
                // Polls every row timed from the recorder's start up to now; a handled row is
                // deleted, so a row written late or left by a delayed tick is still picked up.
                strSQL = string.Format(strSQL, dtPollFrom_.ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                DataTable dtTriggerData = da.GetInfoData(strSQL).Tables[0];

                for (int i = 0; i < dtTriggerData.Rows.Count; i++)
                {
                    DataRow drTriggerData = dtTriggerData.Rows[i];

                    //先檢查是否該裝置已經被觸發,如果該裝置觸發,則略過該Trigger
                    bool bIsTrigger = false;
                    // The rowid is used as the in-flight key: a row already in
                    // lstCurrentDeviceStatus is skipped until its worker thread removes it, so
                    // polls that return the same row while it is handled start it only once.
                    string strKey = drTriggerData["rowid"].ToString();
                    if (!lstCurrentDeviceStatus.Contains(strKey))
                        bIsTrigger = true;

                    if (bIsTrigger)
                    {
                        lstCurrentDeviceStatus.Add(strKey);

                        bool bIsEvent = Convert.ToBoolean(drTriggerData["is_event"]);
                        bool bIsMotion = Convert.ToBoolean(drTriggerData["is_motion"]);
                        // The order of these nine strings is the contract with TriggerEventRecord,
                        // which reads them back by position 0 to 8; the two flags travel as
                        // "True"/"False" and are parsed again there.
                        string[] objData = { drTriggerData["device_id"].ToString(),
                                               bIsEvent.ToString(),
                                               bIsMotion.ToString(),
                                               drTriggerData["trigger_name"].ToString(),
                                               drTriggerData["trigger_action"].ToString(),
                                               drTriggerData["trigger_time"].ToString(),
                                               drTriggerData["trigger_from"].ToString(),
                                               strKey,
                                               drTriggerData["source_content"].ToString()
                        };


                        // Each thread starts at once but blocks on syncRoot until this tick
                        // releases it, so the rows are then handled one after another.
                        Thread tRecorder = new Thread(new ParameterizedThreadStart(TriggerEventRecord));
                        tRecorder.Start(objData);
                    }
                }
            }
        }
        #endregion

        #region "Prepare Event Recorder"
        /// <summary>
        /// Starts one add-in host process per 32 enabled cameras plus one, using integer division:
        /// 70 rows give 70 / 32 + 1 = 3 processes and 0 rows still give 1.
        /// </summary>
        private void PrepareEventRecorder()
        {
            //根據Trigger數量來起不同的Process
            for (int i = 0; i < dtTriggerMediaInfo.Rows.Count / 32 + 1; i++)
            {
                IAddInRecorder _addIn = null;

                if (_addIn == null)
                {
                    // Each AddInProcess is a separate host process; it is kept in lstEventAddins
                    // so StopEventRecorder can shut it down.
                    AddInProcess _addProcess = new AddInProcess();
                    _addProcess.Start();

                    Collection<AddInToken> tokens = GetAddInTokens(typeof(IAddInRecorder));
                    // Takes the first token found under Pipeline; with none found the indexer
                    // throws and StartEvneRecorder fails before the timer is started.
                    _addIn = tokens[0].Activate<IAddInRecorder>(_addProcess, AddInSecurityLevel.FullTrust);
                    _addIn.Init(null, false, bRecorderLogger);
                    lstEventAddins.Add(_addProcess);
                }

                lstEventRecorders.Add(_addIn);
            }

            //Get Snap Shot Path From Settings
            string strSQL = string.Format("SELECT * FROM nvr_event_setting WHERE event_id='{0}'", "1");
            // Requires a settings row for event_id 1; its image_path and image_url become the
            // snapshot root folder and URL prefix for every device.
            DataRow dr = da.GetInfoData(strSQL).Tables[0].Rows[0];
            strImageSavePath = dr["image_path"].ToString();
            if (!strImageSavePath.EndsWith("\\"))
                strImageSavePath += "\\";
            strImageUrl = dr["image_url"].ToString();

            Debug.WriteLine(string.Format("Get Image URL Path -> {0}", strImageUrl));

            // Parsed at start rather than in the constructor, so a bad value here stops
            // StartEvneRecorder.
            iMaxEvent = Convert.ToInt32(config.AppSettings.Settings["EventMaxNumber"].Value);
            iRotateDays = Convert.ToInt32(config.AppSettings.Settings["RotateDays"].Value);
        }
        #endregion

        #region "Get Snapshot Save Path"
        private void CheckImageRotate()
        {
            string[] strDir = Directory.GetDirectories(strImageSavePath);

            for (int i = 0; i < strDir.Length; i++)
            {
                if (DateTime.Now.Subtract(Directory.GetLastWriteTime(strDir[i])).Days > iRotateDays)
                    Directory.Delete(strDir[i], true);
            }
        }

        #endregion

        #region "Get Trigger Camera"
        //Check For Triggering Camera
        public int GetTriggerEnableCamera()
        {
            // Returns the enabled cameras with their device, additional-settings and recording
            // rows joined; LEFT JOINs keep a camera even when the later tables have no match,
            // leaving those columns as DBNull.
            string strSQL = string.Format("SELECT * FROM avmediaserver AS A " +
                                          "LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id " +
                                          "LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id " +
                                          "LEFT JOIN av_recording_info AS D ON C.event_id = D.recording_id WHERE FlagEnabled = '1'");

            dtTriggerMediaInfo = da.GetInfoData(strSQL).Tables[0];
            return dtTriggerMediaInfo.Rows.Count;
        }
        #endregion

        #region"Trigger Event Record"
        /// <summary>
        /// Runs the whole trigger under syncRoot; failures inside the recording or logging steps
        /// are caught and logged so the row is always deleted and its rowid released at the end.
        /// </summary>
        public void TriggerEventRecord(object triggerData)
        {
            lock (syncRoot)
            {
                // Unpacks the array built by tGetTrigger_Elapsed; trigger_time goes through
                // Convert.ToDateTime with the current culture.
                string[] strTrigger = (string[])triggerData;
                string strDeviceId = strTrigger[0];
                bool bIsEvent = Convert.ToBoolean(strTrigger[1]);
                bool bIsMotion = Convert.ToBoolean(strTrigger[2]);
                string strTriggerName = strTrigger[3];
                string strTriggerAction = strTrigger[4];
                DateTime dtTriggerTime = Convert.ToDateTime(strTrigger[5]);
                string strTriggerType = strTrigger[6];
                string strKey = strTrigger[7];
                string strSourceContent = strTrigger[8];

                // Repeated rowids are filtered here as a second guard besides the in-flight list;
                // iRecorderIndex advances only when this branch runs.
                if (strPreKey != strKey)
                {
                    strPreKey = strKey;

                    Debug.WriteLine(string.Format("KelvoTest Trigger FROM: {0}", strTriggerType));

                    // Wrapping before use keeps the counter small; with 3 recorders an index of 95
                    // picks recorder 95 % 3 = 2, then 96 wraps to 0 and picks recorder 0.
                    iRecorderIndex %= 96;
                    string strSQL;
                    int iLogId = 0;

                    try
                    {
                        // Either flag starts a recording; a row with both flags false goes to the
                        // stop branch instead.
                        if (bIsEvent || bIsMotion)
                        {
                            // Passed on as is_event: 1 for an event trigger, 0 for a motion-only
                            // trigger.
                            if (bIsEvent)
                                iLogId = 1;
                            //啟動錄影

                            strSQL = string.Format("SELECT * FROM avmediaserver AS MEDIA " +
                                                    "LEFT JOIN privilege_device AS INFO ON MEDIA.DeviceId = INFO.device_id " +
                                                    "LEFT JOIN privilege_device_additional AS ADDi ON INFO.device_id = ADDi.device_id " +
                                                    "LEFT JOIN av_recording_info AS REC ON ADDi.event_id = REC.recording_id " +
                                                    "LEFT JOIN privilege_device_area_mapping AS MAPP ON INFO.device_id = MAPP.device_id " +
                                                    "LEFT JOIN privilege_device_group AS DG ON INFO.device_group_id = DG.device_group_id " +
                                                    "LEFT JOIN privilege_area AS AREA ON MAPP.area_id = AREA.area_id " +
                                                    "LEFT JOIN privilege_floor AS FLOOR ON AREA.floor_id = FLOOR.floor_id " +
                                                    "LEFT JOIN privilege_building AS BUILD ON FLOOR.building_id = BUILD.building_id " +
                                                    "WHERE MEDIA.DeviceId = '{0}'", EscapeSqlText(strDeviceId));

                            // Rows[0] throws when the device id has no avmediaserver row; the
                            // outer catch logs it and nothing is recorded or logged.
                            DataRow drDeviceInfo = da.GetInfoData(strSQL).Tables[0].Rows[0];
                            Debug.WriteLine(string.Format("Start -> {0}", drDeviceInfo["device_id"].ToString()));

                            #region"Event Limit Check"
                            //檢查事件是否需要限制數量
                            strSQL = string.Format("SELECT * FROM nvr_event_setting WHERE event_id = '{0}'",
                                                    drDeviceInfo["event_id"].ToString());
                            // Looks up the event settings named by the camera's event_id;
                            // video_url is used as a path segment of the recording folder and
                            // image_path/image_url are read into locals.
                            DataRow drEventInfo = da.GetInfoData(strSQL).Tables[0].Rows[0];

                            Debug.WriteLine(string.Format("Kelvo Test: Check Limit -> {0} ", drDeviceInfo["recording_id"].ToString()));

                            #endregion

                            string strTicks = DateTime.Now.Ticks.ToString();
                            // The folder is recording path + video_url + device + ticks, each
                            // ending in a backslash; for example D:\Rec + \Event + 7 + 1234 gives
                            // D:\Rec\Event\7\1234\ so each trigger gets its own folder.
                            string strMediaTarget = drDeviceInfo["recording_path"].ToString() + drEventInfo["video_url"].ToString() + "\\" + drDeviceInfo["device_id"].ToString() + "\\" + strTicks + "\\";

                            string strImagePath = drEventInfo["image_path"].ToString();
                            string strImageUrl = drEventInfo["image_url"].ToString();
                            string strMediaSource = "";
                            // Without the media-server setting the camera is pulled directly over
                            // RTSP with its stored credentials; otherwise the streaming URL is
                            // taken from the row.
                            if (!bMediaServer_)
                            {
                                //For AVM 3.0.13 or lower, using DIRECT technique
                                string strChannel = drDeviceInfo["SourceCh"].ToString();
                                if (drDeviceInfo["event_resolution"].ToString() == "CIF")
                                {
                                    // A CIF event resolution replaces SourceCh with the fixed path
                                    // live/mpeg4.
                                    strChannel = "live/mpeg4";
                                }
                                strMediaSource = string.Format("rtsp://{0}:{1}@{2}:{3}/{4}",
                                    drDeviceInfo["SourceUserId"],
                                    drDeviceInfo["SourceUserPw"],
                                    drDeviceInfo["SourceIp"],
                                    drDeviceInfo["SourcePort"],
                                    strChannel);
                            }
                            else
                            {
                                //For AVM 3.0.16 or upper, using media-server
                                if (drDeviceInfo["event_resolution"].ToString() == "4CIF" ||
                                    drDeviceInfo["event_resolution"].ToString() == "SXGA")
                                    strMediaSource = drDeviceInfo["StreamingURL"].ToString();
                                else
                                    strMediaSource = drDeviceInfo["ScaledStreamingURL"].ToString();
                            }

                            Debug.WriteLine(string.Format("Kelvo Test: Camera ID-> {0}, IP -> {1}, Path -> {2}", strDeviceId, drDeviceInfo["SourceIp"].ToString(), Regex.Replace(strMediaSource, "//[^/@]*@", "//***@")));

                            //使用NorreVio則錄影秒數以NorreVio定義為主
                            int iSecs = iDefaultSecs_;
                            // NorreVio triggers get the 20-second length and overwrite
                            // trigger_duration in the row so the log insert stores that value; the
                            // "NorreVio_" prefix is what SaveDataToDB uses to pick event type 5.
                            if (strTriggerType == arrType[1])
                            {
                                iSecs = iOVDefaultSecs_;
                                drDeviceInfo["trigger_duration"] = iSecs.ToString();

                                // The name is prefixed after the length is set, so a NorreVio
                                // trigger named AVX960 becomes NorreVio_AVX960, fails the
                                // card-reader check below and keeps 20 seconds.
                                strTriggerName = string.Format("NorreVio_{0}", strTriggerName);
                            }

                            //若為刷卡機則事件錄影時間為10秒
                            if (strTriggerName == "AVX960")
                                iSecs = iCardReaderSecs_;

                            #region "Record Video"
                            // With KeepEventRecorder off nothing is recorded and the source and
                            // target are blanked, so the log row stores no media path and the
                            // snapshot step receives an empty source.
                            if (bIsNeedRecord)
                            {
                                try
                                {
                                    // A failed recording start is caught here, so the log row and
                                    // snapshot are still written.
                                    DoEventRecord(strDeviceId, strMediaSource, strMediaTarget, iSecs);
                                }
                                catch (Exception ex)
                                {
                                    // Only exceptions whose message ends with "not enough" are
                                    // appended to MelbeTraSys.log in the current directory; all
                                    // others go to Debug output only.
                                    if (ex.Message.EndsWith("not enough"))
                                    {
                                        StreamWriter sw = new StreamWriter(Environment.CurrentDirectory + "\\MelbeTraSys.log", true);
                                        sw.WriteLine(string.Format("{0} {1}", DateTime.Now.ToString(), ex.Message));
                                        sw.Close();
                                    }
                                    Debug.WriteLine(ex.Message);
                                    Debug.WriteLine(ex.StackTrace);
                                }
                            }
                            else
                            {
                                strMediaSource = "";
                                strMediaTarget = "";
                            }
                            #endregion

                            #region "Save Snapshot"
                            // These ticks are stored as media_name in the log row, not used for
                            // the snapshot folder, which SaveDataToDB builds from a later tick.
                            string strSnapTicks = DateTime.Now.Ticks.ToString();
                            string strSnapSaveFolder = "";
                            string strYear = DateTime.Now.DayOfYear.ToString();
                            strSnapSaveFolder = strImageSavePath;
                            if (!Directory.Exists(strSnapSaveFolder))
                                Directory.CreateDirectory(strSnapSaveFolder);

                            // The URL prefix comes from the event_id 1 settings read at start, not
                            // from this event's own row.
                            string strDBSaveUrl = this.strImageUrl;
                            //Save To Table
                            SaveDataToDB(drDeviceInfo, strSnapSaveFolder, strTriggerName, strTriggerAction, strDBSaveUrl, iLogId, strSnapTicks, strMediaTarget, strMediaSource, strTriggerType, strSourceContent);
                            #endregion
                        }
                        else if (!bIsEvent || !bIsMotion)
                        {
                            try
                            {
                                // UpdateDataToDB runs once per recorder, each time re-timing the
                                // device's newest log row; an exception from either call ends the
                                // loop, leaving later recorders not told to stop.
                                for (int j = 0; j < lstEventRecorders.Count; j++)
                                {
                                    UpdateDataToDB(strDeviceId);
                                    lstEventRecorders[j].Stop(strDeviceId);
                                }
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteLine(ex.Message);
                                Debug.WriteLine(ex.Source);
                                Debug.WriteLine(ex.StackTrace);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine("OnLiveInfo Error:" + ex.Message);
                        Debug.WriteLine("OnLiveInfo Error:" + ex.StackTrace);
                    }

                    //Change Recorder for next device
                    iRecorderIndex++;
                }

                // Runs even for a skipped or failed trigger: the row is deleted before its key is
                // released, so no later poll starts the same rowid again.
                DeleteDataFromDB(strKey);
                lstCurrentDeviceStatus.Remove(strKey);
            }
        }

        private void DoEventRecord(string strDeviceId, string strMediaSource, string strMediaTarget)
        {
            DoEventRecord(strDeviceId, strMediaSource, strMediaTarget, 600);
        }

        /// <summary>
        /// Sends the job to recorder iRecorderIndex modulo the recorder count, so calling it before
        /// PrepareEventRecorder fills the list would divide by zero.
        /// </summary>
        private void DoEventRecord(string strDeviceId, string strMediaSource, string strMediaTarget, int iSecs)
        {
            // The PS setting selects RecordByMP4, which also receives the length in seconds; both
            // paths pass now and now plus iSecs as the window.
            if (bIsPS_)
            {
                lstEventRecorders[iRecorderIndex % lstEventRecorders.Count].RecordByMP4(strDeviceId, strMediaSource, strMediaTarget, DateTime.Now, DateTime.Now.AddSeconds(iSecs), iSecs);
            }
            else
                lstEventRecorders[iRecorderIndex % lstEventRecorders.Count].Record(strDeviceId, strMediaSource, strMediaTarget, DateTime.Now, DateTime.Now.AddSeconds(iSecs));
        }
        #endregion

        #region"Update av_status_log Duration"
        /// <summary>
        /// Takes the newest av_status_log row of the device by status_time and stores the seconds
        /// since then as its duration; Rows[0] throws when the device has no log row.
        /// </summary>
        private void UpdateDataToDB(string strDeviceId)
        {
            string strGetSql = string.Format("SELECT rowid, status_time FROM av_status_log WHERE device_id='{0}' ORDER BY status_time DESC",
                                                  EscapeSqlText(strDeviceId));
            DataRow drStatusLog = da.GetInfoData(strGetSql).Tables[0].Rows[0];

            // TotalSeconds is a double rounded by Convert.ToInt32; a status_time of 10:00:00 read
            // at 10:01:30 gives 90.
            int iDuration = Convert.ToInt32(DateTime.Now.Subtract(Convert.ToDateTime(drStatusLog["status_time"])).TotalSeconds);

            strGetSql = string.Format("UPDATE av_status_log SET duration='{0}' WHERE rowid = '{1}' ",
                                      iDuration.ToString(),
                                      drStatusLog["rowid"].ToString());

            da.UpdateInfoData(strGetSql);
        }
        #endregion

        #region"VLC Install Path"
        // Returns the path of the Vlc. player's installation.
        public static string QueryVlcInstallPath()
        {
            RegistryKey keyVLC = null;
            string installPath = "";

            // The native key is tried first, then the 32-bit view on 64-bit Windows; the first
            // non-empty InstallDir wins and "" is returned when neither has one.
            string[] regPath = new string[] { @"SOFTWARE\VideoLAN\VLC", @"SOFTWARE\Wow6432Node\VideoLAN\VLC" };

            for (int i = 0; i < 2; i++)
            {
                keyVLC = Registry.LocalMachine.OpenSubKey(regPath[i]);

                if (keyVLC == null)
                {
                    continue;
                }
                else
                {
                    installPath = (String)keyVLC.GetValue("InstallDir", "");

                    if (!String.IsNullOrEmpty(installPath))
                    {
                        break;
                    }
                }
            }
            return installPath;
        }
        #endregion

        #region"Get AVX960 User Info"
        /// <summary>
        /// Reads user_id, user_name, user_icon_path and avm_rec_id from the first data element; on
        /// XML that fails to parse all four stay "", but a missing element or attribute throws to
        /// the caller.
        /// </summary>
        private void GetUserInfo(string strXML, out string strUserId, out string strUserName, out string strUserIconPath, out string strAVMRecId)
        {
            bool bResult = true;
            strUserId = "";
            strUserName = "";
            strUserIconPath = "";
            strAVMRecId = "";

            XmlDocument xDoc = new XmlDocument();
            // With no resolver, external DTDs and entities in the trigger's source_content are not
            // fetched.
            xDoc.XmlResolver = null;

            try
            {
                xDoc.LoadXml(strXML);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.Source);
                Debug.WriteLine(ex.StackTrace);
                bResult = false;
            }

            if (bResult)
            {
                XmlNodeList xlstInfo = xDoc.GetElementsByTagName("data");
                strUserId = xlstInfo[0].Attributes["user_id"].Value;
                strUserName = xlstInfo[0].Attributes["user_name"].Value;
                strUserIconPath = xlstInfo[0].Attributes["user_icon_path"].Value;
                strAVMRecId = xlstInfo[0].Attributes["avm_rec_id"].Value;
            }
        }
        #endregion

        #region"Get Snapshots From NorreVio"
        /// <summary>
        /// Returns true only when the XML parses, at least one Snapshot href is found and at least
        /// one download succeeds, then stores the saved paths and URLs on log row iLogId; any false
        /// result makes SaveDataToDB fall back to a local capture.
        /// </summary>
        private bool GetSnapshotFromNorreVio(DataRow drDeviceInfo, int iLogId, string strContentSource, string strRecPath, string strDBImageUrl, string strDBImageAbs)
        {
            bool bResult = true;

            Debug.WriteLine(string.Format("KelvoTest: Snapshot Path -> {0}, ID -> {1}", strRecPath.ToString(), iLogId.ToString()));

            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            try
            {
                xDoc.LoadXml(strContentSource);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.Source);
                Debug.WriteLine(ex.StackTrace);
                bResult = false;
            }
            if (bResult)
            {
                List<string> lstSnapshotUrls = new List<string>();
                List<string> lstSavePaths = new List<string>();
                List<string> lstSaveUrls = new List<string>();
                // Snapshot children are searched only one level below each Snapshots element,
                // which may appear more than once.
                XmlNodeList xlstLangNodes = xDoc.GetElementsByTagName("Snapshots");

                for (int i = 0; i < xlstLangNodes.Count; i++)
                {
                    XmlNode xLangNode = xlstLangNodes[i];

                    for (int j = 0; j < xLangNode.ChildNodes.Count; j++)
                    {
                        XmlNode xSnapshotNode = xLangNode.ChildNodes[j];
                        if (xSnapshotNode.LocalName == "Snapshot")
                        {//加入抓取的URL連結
                            // Only children named Snapshot inside every Snapshots element are
                            // collected; their href must be a path on the NorreVio server, because
                            // it is appended directly after the port.
                            lstSnapshotUrls.Add(xSnapshotNode.Attributes["xlink:href"].Value);
                        }
                    }
                }

                // The folder is created only when there is something to download.
                if (lstSnapshotUrls.Count > 0)
                {
                    Directory.CreateDirectory(strRecPath);
                    for (int i = 0; i < lstSnapshotUrls.Count; i++)
                    {
                        // Empty hrefs are skipped but keep their position, so the file numbers
                        // come from the list index and may have gaps.
                        if (lstSnapshotUrls[i] != "")
                        {
                            WebClient client = new WebClient();

                            // No slash is added between port and href; an href of /snap/1 fetched
                            // from port 8080 of the configured server gives :8080/snap/1 after the
                            // host.
                            string strAddress = string.Format("http://{0}:{1}{2}",
                                strNorreVioServer_,
                                strNorreVioPort_,
                                lstSnapshotUrls[i]);
                            // Files are named snap-1.jpg, snap-2.jpg and so on directly inside
                            // strRecPath, which ends in a backslash.
                            string strSaveFilePath = string.Format("{0}snap-{1}.jpg",
                                strRecPath,
                                (i + 1).ToString());
                            // The public URL swaps the image root for the URL prefix and turns
                            // backslashes into slashes: D:\Snap\7\1234\snap-1.jpg with root
                            // D:\Snap\ and prefix /snap/ becomes /snap/7/1234/snap-1.jpg.
                            string strSnapshotUrl = string.Format("{0}",
                                strSaveFilePath.Replace(strDBImageAbs, strDBImageUrl).Replace("\\", "/"));

                            Debug.WriteLine(string.Format("KelvoTest : Source -> {0}, Target -> {1}", strAddress, strSaveFilePath));
                            try
                            {
                                // Each failed snapshot is skipped and the rest are tried.
                                client.DownloadFile(strAddress, strSaveFilePath);
                                lstSavePaths.Add(strSaveFilePath);
                                lstSaveUrls.Add(strSnapshotUrl);
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteLine(ex.Message);
                                Debug.WriteLine(ex.Source);
                                Debug.WriteLine(ex.StackTrace);
                            }
                        }
                    }

                    #region"更新檔案路徑到avm_statuslog資料表"
                    if (lstSavePaths.Count > 0)
                    {
                        string strOVPicPath = "";
                        string strOVUrlPath = "";
                        for (int i = 0; i < lstSavePaths.Count; i++)
                        {
                            // Builds semicolon-separated lists, then drops the final separator
                            // below, so two files give a;b; the count check above keeps Remove
                            // from running on an empty string.
                            strOVPicPath += EscapeSqlText(lstSavePaths[i]) + ";";
                            strOVUrlPath += EscapeSqlText(lstSaveUrls[i]) + ";";
                        }

                        // Paths go to status_icon_path and URLs to user_icon_path of the row whose
                        // rowid is the value AddInfoData returned.
                        string strSQL = string.Format("UPDATE av_status_log SET status_icon_path = '{0}', user_icon_path='{1}' WHERE rowid='{2}'",
                                                      strOVPicPath.Remove(strOVPicPath.Length - 1, 1),
                                                      strOVUrlPath.Remove(strOVUrlPath.Length - 1, 1),
                                                      iLogId.ToString());
                        Debug.WriteLine(string.Format("KelvoTest : Update SQL -> {0}", strSQL));
                        da.UpdateInfoData(strSQL);

                    }
                    else
                        bResult = false;
                    #endregion
                }
                else
                    bResult = false;
            }

            return bResult;
        }
        #endregion

        #region "Save SnapShot"
        /// <summary>
        /// Queues the capture on the thread pool so the trigger worker, still holding syncRoot,
        /// does not wait for the external VLC run; strMediaSource is captured by the lambda rather
        /// than packed in the state array.
        /// </summary>
        private void SavaImage(DataRow drImageDeviceInfo, Int32 iLogId, string strRecPath, string strMediaSource, bool bIsCardReader, string strDBImageUrl, string strDBImageAbs)
        {
            // The state array order must match the casts inside the callback; iLogId is boxed as
            // Int32 and unboxed with (int).
            object oImageInfo = new object[] { drImageDeviceInfo, iLogId, strRecPath, bIsCardReader, strDBImageUrl, strDBImageAbs };


            ThreadPool.QueueUserWorkItem(state =>
                                {
                                    object[] oInfo = (object[])state;
                                    DataRow drDevice = (DataRow)oInfo[0];
                                    int iImageLogId = (int)oInfo[1];
                                    string strImageRecPath = (string)oInfo[2];
                                    bool bImageIsCardReader = (bool)oInfo[3];
                                    string strImageDBUrl = (string)oInfo[4];
                                    string strImageDBAbs = (string)oInfo[5];
                                    // VLC's scene filter with prefix snap, format jpg and
                                    // scene-replace writes to this one fixed name, which the loop
                                    // below waits for.
                                    string strFilePath = strImageRecPath + "snap.jpg";
                                    bool bIsExist = false;

                                    if (!Directory.Exists(strImageRecPath))
                                        Directory.CreateDirectory(strImageRecPath);
                                    else
                                    {
                                        // An existing snap.jpg is removed first so a file left by
                                        // an earlier capture is not taken as this run's result.
                                        if (File.Exists(strFilePath))
                                        {
                                            try
                                            {
                                                File.Delete(strFilePath);
                                            }
                                            catch (Exception ex)
                                            {
                                                Debug.WriteLine(ex.StackTrace);
                                                Debug.WriteLine(ex.Message);
                                                Debug.WriteLine(ex.Source);
                                            }
                                        }
                                    }

                                    //取得Log檔案路徑
                                    string strLogFilePath = strImageRecPath + "log.txt";
                                    Process _has = new Process();
                                    
                                    try
                                    {
                                        // An empty install path gives "\vlc.exe"; Start then
                                        // throws, the catch logs it and the wait loop below ends
                                        // in the no_snap fallback.
                                        _has.StartInfo.FileName = "\"" + EventRecorder_DB.QueryVlcInstallPath() + "\\vlc.exe\"";
                                        _has.StartInfo.CreateNoWindow = true;
                                        _has.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                        // The scene path is passed without its trailing backslash,
                                        // because a backslash before the closing quote would
                                        // escape it on the Windows command line; quotes in the
                                        // source are percent-encoded for the same reason.
                                        string strCMD = string.Format("-I logger --logfile=\"{2}\" -vvv --video-filter=scene --vout=dummy --start-time=2 --stop-time=3 --run-time=10 --input-timeshift-granularity=1024 --no-audio --scene-format=jpg --scene-prefix=snap --scene-ratio=24 --scene-replace --scene-path=\"{0}\" --rtsp-caching=2000 \"{1}\" vlc://quit",
                                                                strImageRecPath.Remove(strImageRecPath.Length - 1, 1), strMediaSource.Replace("\"", "%22"), strLogFilePath);
                                        
                                        _has.StartInfo.Arguments = strCMD;
                                        _has.Start();
                                    }
                                    catch (Exception ex)
                                    {
                                        Debug.WriteLine(ex.StackTrace);
                                        Debug.WriteLine(ex.Message);
                                        Debug.WriteLine(ex.Source);
                                    }

                                    // Checks for the snapshot 20 times every 500 ms, about 10
                                    // seconds, matching VLC's --run-time=10; the process is killed
                                    // as soon as the file appears.
                                    for (int i = 0; i < 20; i++)
                                    {
                                        if (File.Exists(strFilePath))
                                        {
                                            bIsExist = true;
                                            try
                                            {
                                                _has.Kill();
                                            }
                                            catch (Exception ex)
                                            {
                                                Debug.WriteLine(ex.StackTrace);
                                                Debug.WriteLine(ex.Message);
                                                Debug.WriteLine(ex.Source);
                                            }
                                            break;
                                        }
                                        else
                                            Thread.Sleep(500);
                                    }

                                    if (!bIsExist)
                                    {
                                        //無截圖則複製預設畫面至資料庫儲存路徑
                                        strFilePath = strImageRecPath + "no_snap.jpg";
                                        try
                                        {
                                            // Kill throws when the process never started or has
                                            // already exited; that is logged and the fallback copy
                                            // still runs.
                                            _has.Kill();
                                        }
                                        catch(Exception ex)
                                        {
                                            Debug.WriteLine(ex.Message);
                                            Debug.WriteLine(ex.Source);
                                            Debug.WriteLine(ex.StackTrace);
                                        }
                                        try
                                        {
                                            // Copies no_snap.jpg from the application folder into
                                            // the event folder so the log row always points at an
                                            // image inside that folder.
                                            File.Copy(string.Format("{0}no_snap.jpg", AppDomain.CurrentDomain.BaseDirectory), strFilePath, true);
                                        }
                                        catch(Exception ex)
                                        {
                                            Debug.WriteLine(ex.Message);
                                            Debug.WriteLine(ex.Source);
                                            Debug.WriteLine(ex.StackTrace);
                                        }
                                    }

                                    // Converts the chosen file path into a URL the same way as the
                                    // NorreVio snapshots, by swapping the image root for the URL
                                    // prefix.
                                    string strSaveUrl = string.Format("{0}",
                                                           strFilePath.Replace(strImageDBAbs, strImageDBUrl).Replace("\\", "/"));
                                    string strSQL;
                                    // For a card-reader event with avatars on, only
                                    // status_icon_path is set so the user icon from the card
                                    // reader stays in user_icon_path.
                                    if (bImageIsCardReader)
                                        strSQL = string.Format("UPDATE av_status_log SET status_icon_path = '{0}' WHERE rowid='{1}'",
                                                               EscapeSqlText(strFilePath),
                                                               iImageLogId.ToString());
                                    else
                                        strSQL = string.Format("UPDATE av_status_log SET status_icon_path = '{0}', user_icon_path='{1}' WHERE rowid='{2}'",
                                                               EscapeSqlText(strFilePath),
                                                               EscapeSqlText(strSaveUrl),
                                                               iImageLogId.ToString());

                                    da.UpdateInfoData(strSQL);
                                }, oImageInfo);
        }
        #endregion

        #region"Delete From Db"
        /// <summary>
        /// Removes the handled trigger row by rowid; a failure is only logged and the caller still
        /// releases the key.
        /// </summary>
        private void DeleteDataFromDB(string strTriggerId)
        {
            try
            {
                string strSQL = string.Format("DELETE FROM trigger_data WHERE rowid='{0}'",
                                              strTriggerId);
                da.UpdateInfoData(strSQL);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.Source);
                Debug.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region"Save Data to Database"
        /// <summary>
        /// Inserts one av_status_log row for the trigger and then, when EventImage is on, fills its
        /// snapshot fields through the NorreVio download or the local VLC capture.
        /// </summary>
        private void SaveDataToDB(DataRow drDeviceInfo, string strImagePath, string strRuleName, string strActionName, string strDBImageUrl, int iIsEvent, string strRecordName, string strRecordFilePath, string strMediaSource, string strTriggerFrom, string strSourceContent)
        {
            bool bWriteLog = false;
            // These defaults point at no_snap.jpg under the snapshot root and URL prefix and are
            // replaced for a card-reader event by the data in its source_content.
            string strDefaultIcon = strImagePath + "no_snap.jpg";
            string strDBIconUrl = strDBImageUrl + "no_snap.jpg";
            string strAreaId = drDeviceInfo["area_id"].ToString();
            string strFloorId = drDeviceInfo["floor_id"].ToString();
            string strBuildingId = drDeviceInfo["building_id"].ToString();
            string strEventType = drDeviceInfo["alarm_type"].ToString();
            string strUserName = strRuleName;
            string strAVMRecId = "0";
            // LEFT JOINs leave missing area, floor or building ids as DBNull, whose ToString is
            // "", so they are stored as 0.
            if(strAreaId == "")
                strAreaId = "0";
            if (strFloorId == "")
                strFloorId = "0";
            if(strBuildingId == "")
                strBuildingId = "0";

            string strSQL = "";
            Int32 iLogId = 0;

            //Event Type For NorreVio define as 5
            if (strRuleName.StartsWith("NorreVio_"))
                strEventType = "5";

            //Event Type For AVX960(AVRC9) define as 6
            if (strRuleName == "AVX960")
            {
                string strUserId = "";
                string strNeedUserName = "";
                string strUserIconPath = "";
                // Card-reader events take type 6 and read the user from source_content; each value
                // from the XML replaces its default only when not empty.
                strEventType = "6";

                GetUserInfo(strSourceContent, out strUserId, out strNeedUserName, out strUserIconPath, out strAVMRecId);
                if (strUserId != "")
                    strDefaultIcon = strUserId;
                if (strNeedUserName != "")
                    strUserName = strNeedUserName;
                if (strUserIconPath != "")
                    strDBIconUrl = strUserIconPath;

                // With NeedAvatar on, the snapshot update later leaves user_icon_path as set here.
                if (bNeedAvatar_)
                    bWriteLog = true;
            }

            // Twenty-six columns match placeholders 0 to 25; log_id is always 1, status_icon_path
            // is left empty for the snapshot step, and duration comes from trigger_duration, which
            // NorreVio triggers overwrite with 20.
            strSQL = string.Format("INSERT INTO av_status_log (log_id, device_id, device_name, user_id, user_name, user_icon_path, area_id, area_name, floor_id, floor_name, building_id, building_name, status_icon_path, status_time, duration, is_event, event_type_id, is_remote, group_name, rfid_status_id, rfid_path, tlog_id, media_name, media_path, temp_used, memo) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}', '{12}', '{13}', '{14}', '{15}', '{16}', '{17}', '{18}', '{19}', '{20}', '{21}', '{22}', '{23}', '{24}', '{25}')",
                                    "1",
                                    EscapeSqlText(drDeviceInfo["DeviceId"].ToString()),
                                    EscapeSqlText(drDeviceInfo["device_name"].ToString()),
                                    EscapeSqlText(strDefaultIcon),
                                    EscapeSqlText(strUserName),
                                    EscapeSqlText(strDBIconUrl),
                                    EscapeSqlText(strAreaId),
                                    EscapeSqlText(drDeviceInfo["area_name"].ToString()),
                                    EscapeSqlText(strFloorId),
                                    EscapeSqlText(drDeviceInfo["floor_name"].ToString()),
                                    EscapeSqlText(strBuildingId),
                                    EscapeSqlText(drDeviceInfo["building_name"].ToString()),
                                    "",
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                    EscapeSqlText(drDeviceInfo["trigger_duration"].ToString()),
                                    iIsEvent.ToString(),
                                    EscapeSqlText(strEventType),
                                    "0",
                                    EscapeSqlText(drDeviceInfo["device_group_info"].ToString()),
                                    "0",
                                    "",
                                    EscapeSqlText(strAVMRecId),
                                    EscapeSqlText(strRecordName),
                                    EscapeSqlText(strRecordFilePath),
                                    iTempUsed.ToString(),
                                    EscapeSqlText(strSourceContent));
            // The returned value is used as the rowid of the new row in the snapshot updates.
            iLogId = da.AddInfoData(strSQL);

            #region "Check For Need Snapshot"
            Debug.WriteLine(string.Format("KelvoTest: Need Snapshot -> {0}",bSnapShot_.ToString()));
            // With EventImage off the row keeps an empty status_icon_path and the counter is not
            // raised.
            if (bSnapShot_)
            {
                bool bResult = true;
                // Each snapshot gets its own folder from root, device and current ticks, for
                // example D:\Snap\7\1234\ with the trailing backslash the capture code expects.
                strDefaultIcon = string.Format("{0}{1}\\{2}\\", strImagePath,
                                            drDeviceInfo["device_id"].ToString(),
                                            DateTime.Now.Ticks.ToString());

                // NorreVio triggers try the images listed in source_content first; other triggers
                // go straight to the VLC capture.
                if (strTriggerFrom == arrType[1])
                    bResult = GetSnapshotFromNorreVio(drDeviceInfo, iLogId, strSourceContent,
                                 strDefaultIcon, strDBImageUrl, strImagePath);
                else
                    SavaImage(drDeviceInfo, iLogId,
                             strDefaultIcon,
                             strMediaSource,
                             bWriteLog,
                             strDBImageUrl,
                             strImagePath);
                // Only an NorreVio attempt can leave bResult false, so a local capture is never
                // queued twice.
                if (!bResult)
                    SavaImage(drDeviceInfo, iLogId,
                             strDefaultIcon,
                             strMediaSource,
                             bWriteLog,
                             strDBImageUrl,
                             strImagePath);

                // Counts one snapshot per event_id; a key not loaded at start reads as null, which
                // Convert.ToInt32 turns into 0, so it starts at 1.
                htSnapCount[drDeviceInfo["event_id"].ToString()] = Convert.ToInt32(htSnapCount[drDeviceInfo["event_id"].ToString()]) + 1;
            }

            #endregion
        }
        #endregion

        #region"Get Add In Tokens"
        private static Collection<AddInToken> GetAddInTokens(System.Type t)
        {
            // Add-ins are looked up under a Pipeline folder of the current directory, not of the
            // executable's folder.
            string addInRoot = Path.Combine(Environment.CurrentDirectory, "Pipeline");

            // find all 32bit and 64bit recorder Add-ins in the \Pipeline
            Collection<AddInToken> tokens = AddInStore.FindAddIns(t, addInRoot);
            if (tokens.Count == 0)
            {
                Debug.WriteLine("No Add-In Tokens were found.");
            }

            return tokens;
        }
        #endregion

        #region"Event Recorder Start / Stop"
        /// <summary>
        /// Order matters: recorders must exist before any trigger is handled, and the poll start is
        /// stamped just before the timer starts, so rows timed before this call are never picked
        /// up.
        /// </summary>
        public void StartEvneRecorder()
        {
            Debug.WriteLine(string.Format("Start Prepare Event Recorder"));
            PrepareEventRecorder();
            Debug.WriteLine(string.Format("End Prepare Event Recorder"));
            bIsEventRecorder_ = true;
            dtPollFrom_ = DateTime.Now;
            tGetTrigger.Start();
        }

        public void StopEventRecorder(bool bNeedShutdownProcess)
        {
            // The timer is stopped first so no new trigger threads are started while the recorders
            // are released.
            tGetTrigger.Stop();

            if (lstEventRecorders.Count > 0)
            {
                for (int i = 0; i < lstEventRecorders.Count; i++)
                {
                    try
                    {
                        // Stop(null) is sent to every recorder; one that throws is logged and the
                        // rest are still stopped.
                        lstEventRecorders[i].Stop(null);
                        lstEventRecorders[i] = null;
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Source);
                        Debug.WriteLine(ex.Message);
                        Debug.WriteLine(ex.StackTrace);
                    }
                }
                lstEventRecorders.Clear();
            }
            // When shutdown is not requested the host processes are kept in lstEventAddins while
            // the recorder list is emptied.
            if (bNeedShutdownProcess)
            {
                if (lstEventAddins.Count > 0)
                {
                    for (int i = 0; i < lstEventAddins.Count; i++)
                    {
                        try
                        {
                            lstEventAddins[i].Shutdown();
                            lstEventAddins[i] = null;
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(ex.Source);
                            Debug.WriteLine(ex.Message);
                            Debug.WriteLine(ex.StackTrace);
                        }
                    }
                    lstEventAddins.Clear();
                }
            }
            // Writes every in-memory counter back to nvr_event_setting, so snapshots counted since
            // start persist only when this runs.
            foreach (object obj in htSnapCount.Keys)
            {
                string strSQL = string.Format("UPDATE nvr_event_setting SET total_count = '{0}' WHERE event_id = '{1}'", htSnapCount[obj.ToString()], obj.ToString());
                da.UpdateInfoData(strSQL);
            }
            bIsEventRecorder_ = false;
        }
        #endregion

        #region"Check Disk Space Per 10 Seconds"
        private void ControlDiskSpace()
        {
            for (int i = 0; i < dtTriggerMediaInfo.Rows.Count; i++)
            {
                DataRow drRecordingInfo = dtTriggerMediaInfo.Rows[i];
                string strCameraPath = drRecordingInfo["recording_path"].ToString() + "\\" + drRecordingInfo["device_id"].ToString();

                if (Directory.Exists(strCameraPath))
                {
                    string[] YearDirectories = Directory.GetDirectories(strCameraPath);
                    var yearFolders = from YearDir in YearDirectories
                                      orderby (new DirectoryInfo(YearDir)).CreationTime
                                      select YearDir;

                    foreach (var YearDir in yearFolders)
                    {
                        string[] MonthDirectories = Directory.GetDirectories(YearDir);
                        var monthFolders = from MonthDir in MonthDirectories
                                           orderby (new DirectoryInfo(MonthDir)).CreationTime
                                           select MonthDir;

                        foreach (var MonthDir in monthFolders)
                        {
                            string[] DayDirectories = Directory.GetDirectories(MonthDir);
                            var dayFolders = from DayDir in DayDirectories
                                             orderby (new DirectoryInfo(DayDir)).CreationTime
                                             select DayDir;
                            try
                            {
                                Directory.Delete(dayFolders.First(), true);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    
                }
            }
        }

        #endregion
    }
}
