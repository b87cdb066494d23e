/*
 * Records video and logs status rows when a camera raises a motion or alarm notification. The
 * constructor reads settings and loads the trigger-enabled camera table. StartEvneRecorder then
 * starts recorder add-ins in separate processes, reads the image settings, and subscribes to the
 * OnEventRecInfo event of nMiddleLive555. Each notification is handled under one lock. A "1" flag
 * looks up the camera, starts a ten-minute recording on an add-in chosen in turn, inserts a status
 * row and can queue a VLC snapshot that later fills in that row's icon path. Two "0" flags close
 * the last row's duration and stop the device on every add-in. StopEventRecorder undoes the
 * subscription and releases the add-ins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

using Microsoft.Win32;

using System.Data;
using System.IO;

using System.Diagnostics;
using System.AddIn.Hosting;

using DORSAZA.HostAddInViews;

using MELBETRA.NVRSystem.DataAccessLibrary;
using BriteTro.Utility;

namespace BriteTro.Recorder.Lib
{
    public class EventRecorder
    {
        // Init
        private readonly MySQL_DataAccess da = new MySQL_DataAccess();
        /// <summary>
        /// Every setting below is read by key from the configuration of BriteTro_Main.exe. A
        /// missing key makes Settings[key] null, so the .Value access throws, in the constructor or
        /// in PrepareEventRecorder.
        /// </summary>
        private System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration("BriteTro_Main.exe");

        /// <summary>
        /// Recording length setting read at construction; DoEventRecord uses its own fixed
        /// ten-minute window.
        /// </summary>
        public int iRecordSeconds;
        private int iMaxEvent;
        private int iRotateDays;
        /// <summary>
        /// Written as-is into the temp_used column of every status row that SaveDataToDB inserts.
        /// </summary>
        public int iTempUsed = 0;
        /// <summary>
        /// False until StartEvneRecorder finishes PrepareEventRecorder without throwing;
        /// StopEventRecorder sets it back to false.
        /// </summary>
        public bool bIsEventRecorder_;
        /// <summary>
        /// Rows of enabled cameras from GetTriggerEnableCamera. The row count sets how many add-in
        /// processes start, and ControlDiskSpace walks the rows.
        /// </summary>
        public DataTable dtTriggerMediaInfo = new DataTable();

        /// <summary>
        /// Holds one recorder per started process, in the same order as lstEventAddins, so entry i
        /// of each list comes from the same loop pass.
        /// </summary>
        private List<IAddInRecorder> lstEventRecorders = new List<IAddInRecorder>();
        private List<AddInProcess> lstEventAddins = new List<AddInProcess>();

        /// <summary>
        /// Serializes melbetraClient_OnEventInfo so the previous-event fields and iRecorderIndex
        /// are never updated by two notifications at once.
        /// </summary>
        private object syncRoot = new Object();

        /// <summary>
        /// The three previous-event fields remember only the last notification handled, so an
        /// identical one that follows it is skipped.
        /// </summary>
        private string strPreIp_;
        private string strPreCh_;
        private DateTime dtPreTime_;
        private nMiddleLive555 nMLive555_;
        private string strImageSavePath = "";
        private string strImageUrl = "";

        /// <summary>
        /// Counter for the recorder chosen in turn; the handler advances it after every
        /// notification, including skipped or failed ones.
        /// </summary>
        private int iRecorderIndex = 0;
        Hashtable htEvents;
        private bool bRecorderLogger = false;
        private Boolean bMediaServer_ = false;
        private Boolean bIsPS_ = false;
        private Boolean bSnapShot_ = false;

        /// <summary>
        /// Camera rows are loaded here, so the add-in count in PrepareEventRecorder reflects the
        /// database at construction unless GetTriggerEnableCamera is called again. The
        /// nMiddleLive555 instance is only stored here; no handler is attached until
        /// PrepareGetnLive555Status runs.
        /// </summary>
        public EventRecorder(Boolean bMediaServer, nMiddleLive555 nMLive555)
        {
            bMediaServer_ = bMediaServer;
            iRecordSeconds = Convert.ToInt32(config.AppSettings.Settings["RecordSeconds"].Value);
            bRecorderLogger = Convert.ToBoolean(config.AppSettings.Settings["IsRecorderLogger"].Value);
            bIsPS_ = Convert.ToBoolean(config.AppSettings.Settings["IsEventRecordPS"].Value);
            bSnapShot_ = Convert.ToBoolean(config.AppSettings.Settings["EventImage"].Value);
            bIsEventRecorder_ = false;
            strPreCh_ = "";
            strPreIp_ = "";
            dtPreTime_ = new DateTime();
            htEvents = new Hashtable();
            GetTriggerEnableCamera();
            nMLive555_ = nMLive555;
        }

        private void PrepareEventRecorder()
        {
            // Starts one add-in process per 32 camera rows, rounded up plus one. For example, 70
            // rows give 70/32 = 2, plus 1 = 3 processes; 64 rows also give 3; 0 rows still give 1.
            for (int i = 0; i < (dtTriggerMediaInfo.Rows.Count / 32) + 1; i++)
            {
                IAddInRecorder _iMediaStreamer = null;

                // The variable was just set to null, so this block runs on every pass.
                if (_iMediaStreamer == null)
                {
                    AddInProcess addinProcess = new AddInProcess();
                    addinProcess.Start();
                    Collection<AddInToken> _MediaTokens = GetAddInTokens(typeof(IAddInRecorder));
                    // Activates the first token found under Pipeline inside the new process. If no
                    // add-in was found, indexing the empty collection throws and the start fails.
                    _iMediaStreamer = _MediaTokens[0].Activate<IAddInRecorder>(addinProcess, AddInSecurityLevel.FullTrust);
                    _iMediaStreamer.Init(null, false, bRecorderLogger);

                    lstEventAddins.Add(addinProcess);
                }
                lstEventRecorders.Add(_iMediaStreamer);
            }

            // Image settings come from the nvr_event_setting row with event_id 1. If that row is
            // missing, Rows[0] throws.
            String strSql = String.Format("SELECT * FROM nvr_event_setting WHERE event_id='{0}'", "1");
            DataRow drSetting = da.GetInfoData(strSql).Tables[0].Rows[0];
            strImageSavePath = drSetting["image_path"].ToString();
            // A trailing backslash is ensured so later concatenations such as strImagePath +
            // "no_snap.jpg" form a file path inside this folder.
            if (!strImageSavePath.EndsWith("\\")) strImageSavePath += "\\";
            strImageUrl = drSetting["image_url"].ToString();

            Debug.WriteLine(String.Format("Get Image URL Path -> {0}", strImageUrl));
            iMaxEvent = Convert.ToInt32(config.AppSettings.Settings["EventMaxNumber"].Value);
            iRotateDays = Convert.ToInt32(config.AppSettings.Settings["RotateDays"].Value);

            // Subscribing is the last step, so notifications only arrive once the recorders, image
            // paths and limits are ready.
            PrepareGetnLive555Status(nMLive555_);
        }
        /// <summary>
        /// Public so a new nMiddleLive555 can be attached. Each call adds another handler
        /// subscription, and StopEventRecorder removes only one.
        /// </summary>
        public void PrepareGetnLive555Status(nMiddleLive555 nMLive555)
        {
            nMLive555_ = nMLive555;
            nMLive555_.bIsEventRec = true;
            nMLive555_.OnEventRecInfo += new nMiddleLive555.InfoEventHandler(melbetraClient_OnEventInfo);
        }

        private void CheckImageRotate()
        {
            // Deletes every image subfolder whose last write is more than iRotateDays whole days
            // old. With iRotateDays = 7, a folder written 8 days ago is deleted, but one written 7
            // days and 20 hours ago is kept, because TimeSpan.Days truncates. It relies on
            // PrepareEventRecorder having set strImageSavePath; with the initial empty string,
            // GetDirectories throws.
            String[] imgDirs = Directory.GetDirectories(strImageSavePath);
            for (int i = 0; i < imgDirs.Length; i++)
            {
                if ((DateTime.Now.Subtract(Directory.GetLastWriteTime(imgDirs[i]))).Days > iRotateDays) Directory.Delete(imgDirs[i], true);
            }
        }
        public int GetTriggerEnableCamera()
        {
            // Only rows with FlagEnabled '1' are kept. The left joins add each camera's recording
            // settings, and the row count is returned to the caller.
            String strTriggerMediaInfoSql = String.Format("SELECT * FROM avmediaserver AS A LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id LEFT JOIN av_recording_info AS D ON C.event_id = D.recording_id WHERE FlagEnabled = '1'");
            dtTriggerMediaInfo = da.GetInfoData(strTriggerMediaInfoSql).Tables[0];
            return dtTriggerMediaInfo.Rows.Count;
        }
        private void melbetraClient_OnEventInfo(object sender, MelbeTra.nlive555.DORSAZA.InfoEventArgs args)
        {

            lock (syncRoot)
            {
                // Wraps the counter into the range 0 to 95 before use; DoEventRecord then takes it
                // modulo the recorder count. With 3 recorders, a counter of 4 selects recorder 1.
                iRecorderIndex = iRecorderIndex % 96;

                String strSql;

                try
                {
                    //OnLiveInfo:"Stream=2;IP=10.1.31.9:554;Mt=1;Al=0;ST=2014/3/13 上午 11:27:46;CH=0"
                    String[] cLiveInfo_ = args.Info.Split(';');
                    // Messages that do not split into exactly six ';' fields are ignored, but the
                    // counter still advances at the end.
                    if (cLiveInfo_.Length == 6)
                    {
                        // Field 1 has the form "IP=host:port". The split on '=' and then on ':'
                        // keeps only the host, which is matched against SourceIp.
                        string strSourceIP = cLiveInfo_[1].Split('=')[1].Split(':')[0];
                        // Convert.ToDateTime parses with the current culture, so the date format
                        // of field 4 must match the machine's culture. A FormatException lands in
                        // the outer catch.
                        DateTime dtCurrentTime = Convert.ToDateTime(cLiveInfo_[4].Split('=')[1]);
                        string strSourceCh = cLiveInfo_[5].Split('=')[1];

                        // Skips a notification equal to the one just handled: same host, same
                        // channel and same time text at one-second resolution of the default
                        // format. Only the last notification is remembered, so alternating sources
                        // are not filtered.
                        if (strSourceIP != strPreIp_ || dtCurrentTime.ToString() != dtPreTime_.ToString() || strSourceCh != strPreCh_)
                        {
                            // The previous-event fields are updated before the database work, so
                            // if anything below throws, an exact repeat of this notification is
                            // still skipped.
                            strPreIp_ = strSourceIP;
                            dtPreTime_ = dtCurrentTime;
                            strPreCh_ = strSourceCh;
                            string strDeviceId = "";
                            // The host is escaped because it comes from the notification text.
                            // strDeviceId in the later queries comes from this lookup's result.
                            strSql = String.Format("SELECT DeviceId FROM avmediaserver WHERE SourceIp = '{0}'", EscapeSqlLiteral(strSourceIP));
                            DataTable dt = da.GetInfoData(strSql).Tables[0];
                            // When several cameras share one host, the channel number indexes the
                            // rows in the order the query returns them: channel "1" picks the
                            // second row. A non-numeric or out-of-range channel falls back to the
                            // first row. With no matching row, Rows[0] below throws into the outer
                            // catch.
                            if (dt.Rows.Count > 1)
                            {
                                try
                                {
                                    strDeviceId = dt.Rows[Convert.ToInt32(strSourceCh)]["DeviceId"].ToString();
                                }
                                catch (Exception objException)
                                {
                                    Debug.WriteLine(objException.Message);
                                    strDeviceId = dt.Rows[0]["DeviceId"].ToString();
                                }
                            }
                            else strDeviceId = dt.Rows[0]["DeviceId"].ToString();

                            // Starts recording when the third or the fourth field carries "1". The
                            // stop branch below only runs when both carry "0"; any other
                            // combination does nothing.
                            if (cLiveInfo_[2].Split('=')[1] == "1" || cLiveInfo_[3].Split('=')[1] == "1")
                            {
                                strSql = String.Format("SELECT * " +
                                    "FROM avmediaserver AS MEDIA LEFT JOIN privilege_device AS INFO ON MEDIA.DeviceId = INFO.device_id " +
                                    "LEFT JOIN privilege_device_additional AS ADDi ON INFO.device_id = ADDi.device_id " +
                                    "LEFT JOIN av_recording_info AS REC ON ADDi.event_id = REC.recording_id " +
                                    "LEFT JOIN privilege_device_area_mapping AS MAPP ON INFO.device_id = MAPP.device_id " +
                                    "LEFT JOIN privilege_device_group AS DG ON INFO.device_group_id = DG.device_group_id " +
                                    "LEFT JOIN privilege_area AS AREA ON MAPP.area_id = AREA.area_id " +
                                    "LEFT JOIN privilege_floor AS FLOOR ON AREA.floor_id = FLOOR.floor_id " +
                                    "LEFT JOIN privilege_building AS BUILD ON FLOOR.building_id = BUILD.building_id " +
                                    "WHERE MEDIA.DeviceId = '{0}'", strDeviceId);
                                // The area, floor and building joins can produce several rows for
                                // one device; only the first is used. No row makes Rows[0] throw
                                // into the outer catch.
                                DataRow drMediaInfo = da.GetInfoData(strSql).Tables[0].Rows[0];

                                Debug.WriteLine(String.Format("Start -> {0}", drMediaInfo["device_id"].ToString()));

                                strSql = String.Format("SELECT * FROM nvr_event_setting WHERE event_id = '{0}'", "1");
                                DataRow drSetting = da.GetInfoData(strSql).Tables[0].Rows[0];
                                Debug.WriteLine(String.Format("Check Limit -> {0} ", drMediaInfo["recording_id"].ToString()));

                                //Get tick as event time stamp.
                                String strEventTimeStamp = DateTime.Now.Ticks.ToString();

                                //Generate Recording Path.
                                String strRecordingPath = drMediaInfo["recording_path"].ToString() + drSetting["video_url"].ToString() + "\\" + drMediaInfo["device_id"].ToString() + "\\" + strEventTimeStamp + "\\";

                                //Generate Stream URI.
                                String strMediaURI = "";
                                // Without a media server, the camera is opened directly. Otherwise
                                // the media server's stream URL is used, with the full-size URL
                                // only for 4CIF and SXGA and the scaled URL for every other
                                // resolution.
                                if (bMediaServer_ == false)
                                {
                                    String strStreamProfile = drMediaInfo["SourceCh"].ToString();
                                    if (drMediaInfo["event_resolution"].ToString() == "CIF")
                                    {
                                        strStreamProfile = "live/mpeg4";
                                    }

                                    strMediaURI = String.Format("rtsp://{0}:{1}@{2}:{3}/{4}", drMediaInfo["SourceUserId"], drMediaInfo["SourceUserPw"], drMediaInfo["SourceIp"], drMediaInfo["SourcePort"], drMediaInfo["SourceCh"]);
                                }
                                else
                                {
                                    if (drMediaInfo["event_resolution"].ToString() == "4CIF" || drMediaInfo["event_resolution"].ToString() == "SXGA")
                                        strMediaURI = drMediaInfo["StreamingURL"].ToString();
                                    else
                                        strMediaURI = drMediaInfo["ScaledStreamingURL"].ToString();
                                }

                                // The regex strips the "user:password@" part of the URI before it
                                // is written to debug output.
                                Debug.WriteLine(String.Format("Camera ID-> {0}, IP -> {1}, Path -> {2}", strDeviceId, drMediaInfo["SourceIp"].ToString(), Regex.Replace(strMediaURI, "//[^/@]*@", "//")));

                                try
                                {
                                    // A failed recording start is only logged, so the status row
                                    // below is still inserted for this event.
                                    DoEventRecord(strDeviceId, strMediaURI, strRecordingPath);
                                }
                                catch (Exception objException)
                                {
                                    // Only failures whose message ends with "not enough" are also
                                    // appended to MelbeTraSys.log in the current working
                                    // directory, with a timestamp.
                                    if (objException.Message.EndsWith("not enough"))
                                    {
                                        StreamWriter canNotWrite = new StreamWriter(Environment.CurrentDirectory + "\\MelbeTraSys.log", true);
                                        canNotWrite.WriteLine(String.Format("{0}\tCan not write to file:{1}", DateTime.Now.ToString(), objException.Message));
                                        canNotWrite.Close();
                                    }

                                    Debug.WriteLine(objException.Message);
                                    Debug.WriteLine(objException.StackTrace);
                                }

                                // A second tick value, taken after the recording call, is what
                                // SaveDataToDB stores as media_name. It can differ from the folder
                                // name in strRecordingPath.
                                String strImageTimeStamp = DateTime.Now.Ticks.ToString();

                                //Save Image.

                                String strImagePath = "";
                                String strStamp = DateTime.Now.DayOfYear.ToString();
                                strImagePath = strImageSavePath;
                                // Creates the configured image folder on first use, so later
                                // writes into it do not fail on a missing folder.
                                if (!Directory.Exists(strImagePath)) Directory.CreateDirectory(strImagePath);

                                String strDBImageUrl = strImageUrl;

                                //Save Event/Log.

                                String strStatusName = "Motion Trigger";
                                // The event code is 2 when both flags are "1", and 1 when only the
                                // third field is "1". It is 0 when only the fourth field is "1",
                                // which keeps the "Motion Trigger" label.
                                int iIsEvent = 0;
                                if (cLiveInfo_[2].Split('=')[1] == "1" && cLiveInfo_[3].Split('=')[1] == "1")
                                    iIsEvent = 2;
                                else if (cLiveInfo_[2].Split('=')[1] == "1")
                                    iIsEvent = 1;

                                if (iIsEvent == 1) strStatusName = "Alarm Trigger";

                                // Runs even when DoEventRecord threw. An exception in here, such
                                // as a missing trigger_type row, lands in the outer catch.
                                SaveDataToDB(drMediaInfo, strImagePath, strStatusName, strDBImageUrl, iIsEvent, strImageTimeStamp, strRecordingPath, strMediaURI);
                            }
                            else if (cLiveInfo_[2].Split('=')[1] == "0" && cLiveInfo_[3].Split('=')[1] == "0")
                            {
                                try
                                {
                                    // Stop goes to every recorder because the rotating index may
                                    // have started this device on any of them. UpdateDataToDB runs
                                    // once per recorder, so the latest row's duration is rewritten
                                    // that many times. If any call throws, the remaining recorders
                                    // are not stopped.
                                    for (int i = 0; i < lstEventRecorders.Count; i++)
                                    {
                                        UpdateDataToDB(strDeviceId);
                                        lstEventRecorders[i].Stop(strDeviceId);
                                    }
                                }
                                catch (Exception objException)
                                {
                                    Debug.WriteLine(objException.Message);
                                    Debug.WriteLine(objException.Source);
                                    Debug.WriteLine(objException.StackTrace);
                                }
                            }
                        }
                    }
                }
                catch (Exception objException)
                {
                    Debug.WriteLine("OnLiveInfo Error:" + objException.Message);
                    Debug.WriteLine("OnLiveInfo Error:" + objException.StackTrace);
                }
                iRecorderIndex++;
            }//lock
        }

        /// <summary>
        /// Doubles backslashes first, then single quotes, for use inside a quoted MySQL literal:
        /// a'b\c becomes a''b\\c. Replacing quotes first and then backslashes would give the same
        /// result here, since neither replacement produces the other's character.
        /// </summary>
        private static string EscapeSqlLiteral(string strValue)
        {
            return strValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Picks the recorder in turn and records from now until ten minutes later. When the
        /// IsEventRecordPS setting is on, RecordByMP4 is used and also receives the length as 600
        /// seconds.
        /// </summary>
        private void DoEventRecord(string strDeviceId, string strMediaSource, string strMediaTarget)
        {
            if (bIsPS_)
                lstEventRecorders[iRecorderIndex % lstEventRecorders.Count].RecordByMP4(strDeviceId, strMediaSource, strMediaTarget, DateTime.Now, DateTime.Now.AddMinutes(10), 10 * 60);
            else
                lstEventRecorders[iRecorderIndex % lstEventRecorders.Count].Record(strDeviceId, strMediaSource, strMediaTarget, DateTime.Now, DateTime.Now.AddMinutes(10));
        }
        /// <summary>
        /// Sets the duration of the device's newest status row. With status_time 10:00:00 and a
        /// call at 10:02:30, duration becomes 150 seconds. With no rows, Rows[0] throws to the
        /// caller.
        /// </summary>
        private void UpdateDataToDB(string strDeviceId)
        {
            //Check Last Event END

            String strSql = String.Format("SELECT rowid, status_time FROM av_status_log WHERE device_id='{0}' ORDER BY status_time DESC", strDeviceId);
            DataRow drLog = da.GetInfoData(strSql).Tables[0].Rows[0];

            int iDuration = Convert.ToInt32(DateTime.Now.Subtract(Convert.ToDateTime(drLog["status_time"])).TotalSeconds);
            String strUpdateSql = String.Format("UPDATE av_status_log SET duration='{0}' WHERE rowid = '{1}' ", iDuration.ToString(), drLog["rowid"].ToString());
            da.UpdateInfoData(strUpdateSql);
        }

        /// <summary>
        /// Checks the native registry path first, then the 32-bit Wow6432Node view. The first
        /// non-empty InstallDir wins, and if neither key holds one, the result is the empty string.
        /// </summary>
        public static string QueryVlcInstallPath()
        {
            RegistryKey regKey = null;
            string result = "";
            string[] regPaths = {
                                    @"SOFTWARE\VideoLAN\VLC",
                                    @"SOFTWARE\Wow6432Node\VideoLAN\VLC"
                                };

            foreach (string path in regPaths)
            {
                regKey = Registry.LocalMachine.OpenSubKey(path);
                if (regKey == null)
                {
                    continue;
                }
                else
                {
                    result = (String)regKey.GetValue("InstallDir", "");

                    if (!String.IsNullOrEmpty(result))
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the capture on a thread-pool thread so the event handler is not held while VLC
        /// runs. Device row, row id and folder travel in the state array, while strMediaSource is
        /// captured by the delegate.
        /// </summary>
        private void SavaImage(DataRow drImageDeviceInfo, int iLogId, string strRecPath, String strMediaSource)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object state)
                {
                    object[] parameters = (object[])state;
                    DataRow drDeviceInfo = (DataRow)parameters[0];
                    int iLogRowId = (int)parameters[1];
                    string strRecordPath = (string)parameters[2];

                    // strRecordPath ends with a backslash, so the snapshot lands inside the
                    // event's own recording folder.
                    string strImageName = strRecordPath + "snap.jpg";
                    Exception exProcess;

                    // Removes any older snapshot so the polling loop below only sees a file
                    // written by this run.
                    if (File.Exists(strImageName))
                    {
                        try
                        {
                            File.Delete(strImageName);
                        }
                        catch (Exception objException)
                        {
                            exProcess = objException;
                            Debug.WriteLine(exProcess.StackTrace);
                            Debug.WriteLine(exProcess.Message);
                            Debug.WriteLine(exProcess.Source);
                        }
                    }

                    string strVlcLogPath = strRecordPath + "log.txt";

                    Process ffmpegMakePic = new Process();
                    try
                    {
                        // The path is quoted because the install folder may contain spaces. If
                        // QueryVlcInstallPath returns "", the path becomes "\vlc.exe", Start
                        // throws, and polling then falls through to the placeholder.
                        ffmpegMakePic.StartInfo.FileName = "\"" + QueryVlcInstallPath() + "\\vlc.exe\"";
                        ffmpegMakePic.StartInfo.CreateNoWindow = true;
                        ffmpegMakePic.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        String strFFmpegArgs = String.Format("-I logger --logfile=\"{2}\" -vvv --video-filter=scene --vout=dummy --start-time=2 --stop-time=3 --run-time=10 --input-timeshift-granularity=1024 --no-audio --scene-format=jpg --scene-prefix=snap --scene-ratio=24 --scene-replace --scene-path=\"{0}\" --rtsp-caching=2000 {1} vlc://quit", strRecordPath.Remove(strRecordPath.Length - 1, 1), strMediaSource, strVlcLogPath);
                        ffmpegMakePic.StartInfo.Arguments = strFFmpegArgs;
                        ffmpegMakePic.Start();
                    }
                    catch (Exception objException)
                    {
                        exProcess = objException;
                        Debug.WriteLine(exProcess.StackTrace);
                        Debug.WriteLine(exProcess.Message);
                        Debug.WriteLine(exProcess.Source);
                    }

                    bool bIsGenerated = false;
                    // Polls up to 20 times at 500 ms, about 10 seconds in all, and kills VLC as
                    // soon as snap.jpg appears.
                    for (int i = 0; i < 20; i++)
                    {
                        if (File.Exists(strImageName))
                        {
                            bIsGenerated = true;
                            try
                            {
                                ffmpegMakePic.Kill();
                            }
                            catch (Exception objException)
                            {
                                exProcess = objException;
                                Debug.WriteLine(exProcess.StackTrace);
                                Debug.WriteLine(exProcess.Message);
                                Debug.WriteLine(exProcess.Source);
                            }
                            break;
                        }
                        Thread.Sleep(500);
                    }

                    // If no snapshot appeared, VLC is killed and no_snap.jpg from the application
                    // folder is copied into the event folder as its image. Failures here are kept
                    // in exProcess but not logged.
                    if (!bIsGenerated)
                    {
                        strImageName = strRecordPath + "no_snap.jpg";

                        try
                        {
                            ffmpegMakePic.Kill();
                        }
                        catch (Exception objException)
                        {
                            exProcess = objException;
                        }

                        try
                        {
                            File.Copy(String.Format("{0}no_snap.jpg", AppDomain.CurrentDomain.BaseDirectory), strImageName, true);
                        }
                        catch (Exception objException)
                        {
                            exProcess = objException;
                        }
                    }

                    // Fills status_icon_path of the row that SaveDataToDB inserted, in the table
                    // StatusLogTable picks for that insert. Backslashes are doubled for the MySQL
                    // literal.
                    String strUpdateSql = String.Format("UPDATE {2} SET status_icon_path = '{0}' WHERE rowid='{1}'", strImageName.Replace("\\", "\\\\"), iLogRowId.ToString(), StatusLogTable(drDeviceInfo));
                    da.UpdateInfoData(strUpdateSql);
                }), new object[] { drImageDeviceInfo, iLogId, strRecPath });
        }

        /// <summary>
        /// Card reader devices (alarm type 5) log to card_reader_trigger, every other device to
        /// av_status_log.
        /// </summary>
        private static string StatusLogTable(DataRow drDeviceInfo)
        {
            return drDeviceInfo["alarm_type"].ToString() == "5" ? "card_reader_trigger" : "av_status_log";
        }

        /// <summary>
        /// Inserts one status row for the event. The row first points at the no_snap placeholder
        /// and leaves status_icon_path empty; SavaImage fills that column later, using the row id
        /// returned here.
        /// </summary>
        private void SaveDataToDB(DataRow drDeviceInfo, String strImagePath, String strStatusName, String strDBImageUrl, int iIsEvent, 
            String strRecordName, String strRecordFilePath, String strMediaSource)
        {
            String strRecImg = strImagePath + "no_snap.jpg";
            String strDBImageName = strDBImageUrl + "no_snap.jpg";

            String strAreaId = drDeviceInfo["area_id"].ToString();
            String strFloorId = drDeviceInfo["floor_id"].ToString();
            String strBuildingId = drDeviceInfo["building_id"].ToString();

            // The location columns come from left joins, so an unmapped device yields DBNull,
            // whose ToString is "". Such ids are stored as "0".
            if (strAreaId == "") strAreaId = "0";
            if (strFloorId == "") strFloorId = "0";
            if (strBuildingId == "") strBuildingId = "0";

            String sql = "";

            String TrigStatusName = "Motion Trigger"; //預設Motion觸發
            String NoEventTrigStatusName = "Alarm Trigger"; //no event 的時候記錄觸發的type名稱

            sql = String.Format("SELECT trigger_name FROM trigger_type WHERE rowid='{0}'", drDeviceInfo["motion_type"].ToString());
            TrigStatusName = da.GetInfoData(sql).Tables[0].Rows[0]["trigger_name"].ToString();

            // The alarm-type trigger name labels the row in most branches below. A missing
            // trigger_type row makes Rows[0] throw, which ends the insert and skips the snapshot.
            sql = String.Format("SELECT trigger_name FROM trigger_type WHERE rowid='{0}'", drDeviceInfo["alarm_type"].ToString());
            NoEventTrigStatusName = da.GetInfoData(sql).Tables[0].Rows[0]["trigger_name"].ToString();
            try
            {
                // Repair errors are swallowed so the insert still runs when these statements fail.
                sql = "REPAIR TABLE av_status_log";
                da.UpdateInfoData(sql);
                sql = "REPAIR TABLE av_status_log USE_FRM";
                da.UpdateInfoData(sql);
            }
            catch (Exception)
            {

            }

            string strTableName = StatusLogTable(drDeviceInfo);

            // With enforce_status "1", a code-1 event is stored with is_event 0 and labelled with
            // the alarm-type trigger name.
            if (iIsEvent == 1)
            {
                if (drDeviceInfo["enforce_status"].ToString() == "1")
                {
                    iIsEvent = 0;
                    strStatusName = NoEventTrigStatusName;
                }
            }

            int rowid = 0;
            // When both flags were "1", the row is labelled with the alarm-type trigger name and
            // its is_event value is the literal "1".
            if (iIsEvent == 2)
            {
                if (drDeviceInfo["enforce_status"].ToString() == "1")
                {
                    iIsEvent = 0;
                }
                sql = String.Format("INSERT INTO {0} (log_id, device_id, device_name, user_id, user_name, user_icon_path, area_id, area_name, floor_id, floor_name, building_id, building_name, status_icon_path, status_time, duration, is_event, event_type_id, is_remote, group_name, rfid_status_id, rfid_path, media_name, media_path, temp_used) VALUES ('{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}', '{12}', '{13}', '{14}', '{15}', '{16}', '{17}', '{18}', '{19}', '{20}', '{21}', '{22}', '{23}', '{24}')",
                    strTableName, "1", drDeviceInfo["DeviceId"], drDeviceInfo["device_name"], strRecImg.Replace("\\", "\\\\"), NoEventTrigStatusName, strDBImageName, strAreaId, drDeviceInfo["area_name"], strFloorId, drDeviceInfo["floor_name"],
                    strBuildingId, drDeviceInfo["building_name"], "", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), drDeviceInfo["trigger_duration"].ToString(),
                    "1", drDeviceInfo["alarm_type"].ToString(), "0", drDeviceInfo["device_group_info"],
                    "0", "", strRecordName, strRecordFilePath.Replace("\\", "\\\\"), iTempUsed.ToString());
                rowid = da.AddInfoData(sql);
            }
            else
            {
                // A code that is still 1 here is also labelled with the alarm-type name. Code 0
                // from the handler keeps the "Motion Trigger" label passed in.
                if (iIsEvent == 1) strStatusName = NoEventTrigStatusName;

                sql = String.Format("INSERT INTO {0} (log_id, device_id, device_name, user_id, user_name, user_icon_path, area_id, area_name, floor_id, floor_name, building_id, building_name, status_icon_path, status_time, duration, is_event, event_type_id, is_remote, group_name, rfid_status_id, rfid_path, media_name, media_path, temp_used) VALUES ('{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}', '{12}', '{13}', '{14}', '{15}', '{16}', '{17}', '{18}', '{19}', '{20}', '{21}', '{22}', '{23}', '{24}')",
                    strTableName, "1", drDeviceInfo["DeviceId"], drDeviceInfo["device_name"], strRecImg.Replace("\\", "\\\\"), strStatusName, strDBImageName, strAreaId, drDeviceInfo["area_name"], strFloorId, drDeviceInfo["floor_name"],
                    strBuildingId, drDeviceInfo["building_name"], "", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), drDeviceInfo["trigger_duration"].ToString(),
                    iIsEvent.ToString(), drDeviceInfo["alarm_type"].ToString(), "0", drDeviceInfo["device_group_info"],
                    "0", "", strRecordName, strRecordFilePath.Replace("\\", "\\\\"), iTempUsed.ToString());
                rowid = da.AddInfoData(sql);
            }

            // The snapshot only runs when the EventImage setting is true. It runs after the insert
            // so that it has a row id to update.
            if (bSnapShot_)
                //Capture the image with media file at the same time
                SavaImage(drDeviceInfo, rowid, strRecordFilePath, strMediaSource);
        }

        private static Collection<AddInToken> GetAddInTokens(Type t)
        {
            // The Pipeline folder is found under the current working directory, not the
            // executable's folder, so the process must start from the folder that holds it.
            string path = Path.Combine(Environment.CurrentDirectory, "Pipeline");
            Collection<AddInToken> addInTokenCollection = AddInStore.FindAddIns(t, path);
            if (addInTokenCollection.Count == 0)
            {
                Debug.WriteLine("No Add-In Tokens were found.");
            }
            return addInTokenCollection;
        }

        /// <summary>
        /// bIsEventRecorder_ turns true only if PrepareEventRecorder returns; an exception there
        /// leaves it false and propagates.
        /// </summary>
        public void StartEvneRecorder()
        {
            System.Diagnostics.Debug.WriteLine(String.Format("Start Prepare Event Recorder"));
            PrepareEventRecorder();
            System.Diagnostics.Debug.WriteLine(String.Format("End Prepare Event Recorder"));
            bIsEventRecorder_ = true;
        }
        public void StopEventRecorder(bool bNeedShutdownProcess)
        {
            // Removal with a new delegate instance works because delegate equality compares target
            // and method. Unsubscribing first means no new notifications are handled while the
            // recorders are released.
            nMLive555_.bIsEventRec = false;
            nMLive555_.OnEventRecInfo -= new nMiddleLive555.InfoEventHandler(melbetraClient_OnEventInfo);
            if (lstEventRecorders.Count > 0)
            {
                for (int i = 0; i < lstEventRecorders.Count; i++)
                {
                    try
                    {
                        // Stop(null) is sent to each recorder. A failure is logged and the loop
                        // moves on, so the other recorders are still stopped.
                        lstEventRecorders[i].Stop(null);
                        lstEventRecorders[i] = null;
                    }
                    catch (Exception objException)
                    {
                        Debug.WriteLine(objException.Source);
                        Debug.WriteLine(objException.Message);
                        Debug.WriteLine(objException.StackTrace);
                    }

                }
                lstEventRecorders.Clear();
            }

            // Processes are shut down only on request. Otherwise lstEventAddins keeps them, and a
            // later StartEvneRecorder adds new processes beside them.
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
                        catch (Exception objException)
                        {
                            Debug.WriteLine(objException.Source);
                            Debug.WriteLine(objException.Message);
                            Debug.WriteLine(objException.StackTrace);
                        }

                    }
                    lstEventAddins.Clear();
                }
            }
            bIsEventRecorder_ = false;
        }

        void ControlDiskSpace()
        {

            // For each camera row, walks three levels of folders under recording_path\device_id,
            // ordering the first two levels by creation time. In each second-level folder, it
            // deletes the oldest third-level folder. An empty folder makes First() throw, and the
            // empty catch skips it.
            for (int i = 0; i < dtTriggerMediaInfo.Rows.Count; i++)
            {
                DataRow drEventRecordingInfo = dtTriggerMediaInfo.Rows[i];

                //Generate Recording Path.
                string strRecordingPath = drEventRecordingInfo["recording_path"].ToString() + "\\" + drEventRecordingInfo["device_id"].ToString();

                if (Directory.Exists(strRecordingPath))
                {
                    string[] YearDirs = System.IO.Directory.GetDirectories(strRecordingPath);
                    foreach (var YearDir in YearDirs.OrderBy(YearDir =>
                                new DirectoryInfo(YearDir).CreationTime))
                    {
                        string[] MonthDirs = System.IO.Directory.GetDirectories(YearDir);
                        foreach (var MonthDir in MonthDirs.OrderBy(MonthDir =>
                                new DirectoryInfo(MonthDir).CreationTime))
                        {
                            string[] DayDirs = System.IO.Directory.GetDirectories(MonthDir);
                            try
                            {
                                System.IO.Directory.Delete(DayDirs.OrderBy(DayDir =>
                                    new DirectoryInfo(DayDir).CreationTime).First(), true);
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                }
            }

        }
    }
}
