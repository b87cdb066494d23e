/*
 * Records enabled cameras in 15-minute slots through out-of-process add-in recorders, and each
 * add-in serves up to 32 cameras by row position. Three Quartz jobs repeat every 15 minutes: one
 * prepares a fresh bank of add-ins a configured number of minutes before a slot boundary, one
 * starts the next slot's recordings 10 seconds before it, and one stops and shuts down the older
 * bank a configured number of minutes after it. Two banks alternate by the parity of a shared
 * preparation counter, so recording can move to the new bank while the old one is torn down.
 * Stream failures reported by add-ins are queued with their time, and a 20-second timer re-records
 * queued cameras until their slot ends.
 */
using Quartz;
using Quartz.Impl;
using JobDetail = Quartz.Impl.JobDetailImpl;
using Trigger = Quartz.Impl.Triggers.SimpleTriggerImpl;
using System;
using System.AddIn.Hosting;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Timers;
using System.Xml.Serialization;

using DORSAZA.HostAddInViews;
using MELBETRA.NVRSystem.DataAccessLibrary;

using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;

namespace BriteTro.Recorder.Lib
{
    public class TimerRecorder
    {
        MySQL_DataAccess da = new MySQL_DataAccess();
        /// <summary>
        /// Settings come from the configuration file of BriteTro_Main.exe, not from this library's
        /// own file, and the constructor throws if any of the four keys it reads is missing.
        /// </summary>
        System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration("BriteTro_Main.exe");

        public int iRecordSeconds = 0;

        /// <summary>
        /// Counts bank preparations. GetAddInRecorder fills the first bank when it is even and the
        /// second when it is odd, then increments it, so after a preparation an odd value means the
        /// first bank is the newest. It is also stamped into queued failure keys so ReRecCamera can
        /// tell whether a failure belongs to the bank still in use.
        /// </summary>
        int iCurrentPrepareProgress;

        // AddIn專用Local List變數
        public List<IAddInRecorder> lstRecorder = new List<IAddInRecorder>();
        /// <summary>
        /// Together with the recorder list above, these are the first bank, filled when the
        /// preparation count is even at fill time.
        /// </summary>
        public List<AddInProcess> lstRecorderAddIns = new List<AddInProcess>();

        /// <summary>
        /// Second bank, filled when the preparation count is odd at fill time.
        /// </summary>
        public List<IAddInRecorder> lstRecorder2 = new List<IAddInRecorder>();
        public List<AddInProcess> lstRecorderAddIns2 = new List<AddInProcess>();

        /// <summary>
        /// Points at whichever bank DoSchedule last recorded on; failure handling and re-recording
        /// index into it by row index / 32.
        /// </summary>
        public List<IAddInRecorder> lstNowRecorder = new List<IAddInRecorder>();
        public List<AddInProcess> lstNowRecorderAddIns = new List<AddInProcess>();

        // 用以檢查Plugin內的錯誤
        public List<StreamingServerStates> lstRecorderStatusChange = new List<StreamingServerStates>();
        public List<string> lstErrorCameraIds = new List<string>();
        /// <summary>
        /// Queued stream failures, keyed "deviceId,rowIndex,progress" with the tick count of the
        /// first report. For example, the key "17,40,5" is handled by recorder 40 / 32 = 1 of the
        /// bank from preparation 5.
        /// </summary>
        public Hashtable htErrorCameraIds = new Hashtable();
        /// <summary>
        /// Device ids in the same order as dtMediaInfo rows, so an index found here is also a row
        /// index and a position in lstRecorderStatusChange.
        /// </summary>
        public List<string> lstRecorderStatusMrlId = new List<string>();

        /// <summary>
        /// Enabled cameras ordered by device id. A row's position i decides its add-in, i / 32, so
        /// adding or removing a camera can move others to a different add-in.
        /// </summary>
        public DataTable dtMediaInfo = new DataTable();

        // console status
        public bool bIsTimerRecorder_ = false;
        /// <summary>
        /// Set by StartTimerRecorder when the first scheduling pass fails with a message ending in
        /// "not enough"; cleared at the start of each run.
        /// </summary>
        public bool bIsFull = false;

        private bool bRecorderLogger = false;

        ISchedulerFactory schedFact;
        IScheduler sched;

        /// <summary>
        /// Only StartTimerRecorder takes this lock; the Quartz jobs, the re-record timer and add-in
        /// events do not.
        /// </summary>
        private object syncRoot = new Object();

        // Timer
        System.Timers.Timer tReRec;
        // Add-in準備時間
        int iPrepareAddinMins = 0;
        // Add-in關閉時間
        int iCloseAddinMins = 0;

        /// <summary>
        /// When true, recording sources come from the stored streaming URLs; when false, an RTSP
        /// URL is built from the camera's address and credentials.
        /// </summary>
        public bool bMediaServer_ = false;

        /// <summary>
        /// The re-record timer starts here, before any scheduling, and keeps firing every 20
        /// seconds for the life of the object; with no queued failures each tick only opens and
        /// closes the day's log file.
        /// </summary>
        public TimerRecorder(bool bMediaServer)
        {
            bMediaServer_ = bMediaServer;
            
            iRecordSeconds = Convert.ToInt32(config.AppSettings.Settings["RecordSeconds"].Value);
            bRecorderLogger = Convert.ToBoolean(config.AppSettings.Settings["IsRecorderLogger"].Value);
            iPrepareAddinMins = Convert.ToInt32(config.AppSettings.Settings["Prepare"].Value);
            iCloseAddinMins = Convert.ToInt32(config.AppSettings.Settings["Close"].Value);

            iCurrentPrepareProgress = 0;

            tReRec = new Timer(20000);
            tReRec.Enabled = true;
            tReRec.Elapsed += new ElapsedEventHandler(ReRecCamera);
            tReRec.Start();
        }

        /// <summary>
        /// Reloads the enabled cameras and rebuilds the status lists to match, so row indexes,
        /// status positions and recorder slots stay aligned; returns the number of enabled cameras.
        /// </summary>
        public int GetCurrentEnableCamera()
        {
            GetEnableCamera();
            GenerateStatusTable();

            return this.dtMediaInfo.Rows.Count;
        }

        public void GenerateStatusTable()
        {
            // Both lists are rebuilt from scratch in row order, and each status starts at the
            // enum's zero value.
            this.lstRecorderStatusMrlId.Clear();
            this.lstRecorderStatusChange.Clear();
            for (int i = 0; i < this.dtMediaInfo.Rows.Count; i++)
            {
                DataRow drEachDevice = this.dtMediaInfo.Rows[i];
                this.lstRecorderStatusMrlId.Add(drEachDevice["DeviceId"].ToString());
                this.lstRecorderStatusChange.Add(0);
            }
        }

        public void GetEnableCamera()
        {
            // The device_id ordering fixes each camera's row index and therefore which add-in
            // records it. The LEFT JOINs keep devices that lack privilege or recording rows, with
            // those columns null.
            string strGetDataCmd = string.Format("SELECT * FROM avmediaserver AS A " +
                                                 "LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id " +
                                                 "LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id " +
                                                 "LEFT JOIN av_recording_info AS D ON C.recording_id = D.recording_id " +
                                                 "WHERE FlagEnabled = '1' ORDER BY B.device_id ASC");
            dtMediaInfo = da.GetInfoData(strGetDataCmd).Tables[0];
        }

        private void recorder_RecorderException(object sender, RecorderExceptionEventArgs e)
        {
            int iRecordIndex = 0;
            while (iRecordIndex < lstRecorder.Count)
            {
                iRecordIndex++;
            }
        }

        /// <summary>
        /// Handles state reports from every add-in. The item id is mapped back to its row through
        /// lstRecorderStatusMrlId, so it must be an id listed by the last GenerateStatusTable call.
        /// </summary>
        public void recorder_OnStreamingStateChanged(object sender, StreamingStateChangedEventArgs e)
        {
            int iIndex = lstRecorderStatusMrlId.FindIndex(strMrlId => strMrlId == e.ChangedState.ItemId);
            DataRow drEachDevice = dtMediaInfo.Rows[iIndex];
            string strDeviceId = drEachDevice["DeviceId"].ToString();

            // Every reported state is stored, whether or not it leads to a retry.
            lstRecorderStatusChange[iIndex] = e.ChangedState.State;

            try
            {
                // Disconnected always counts as a failure; ConnectionError counts only while the
                // timer recorder is running.
                if (e.ChangedState.State == StreamingServerStates.Disconnected || (e.ChangedState.State == StreamingServerStates.ConnectionError && this.bIsTimerRecorder_))
                {
                    string strErrMsg = string.Format("The device '{0} ( {1} )' is not available at {2}", drEachDevice["SourceIp"].ToString(), drEachDevice["device_mac"].ToString(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                    // Only failures in the first 12 minutes of a 15-minute slot are queued and
                    // stopped. At 10:26, 26 % 15 = 11, so the camera is queued; at 10:28, 28 % 15
                    // = 13, so it is left to the run at the next boundary.
                    if (DateTime.Now.Minute % 15 < 12)
                    {
                        long lTimeNum = DateTime.Now.Ticks;
                        // The key carries the preparation count at failure time, so ReRecCamera
                        // can discard it once the banks have rotated.
                        string strErrorCameraId = string.Format("{0},{1},{2}", strDeviceId, iIndex.ToString(), iCurrentPrepareProgress);
                        // A repeat failure with the same key keeps the first report's time, so the
                        // 25-second wait in ReRecCamera counts from the first report.
                        if (!htErrorCameraIds.ContainsKey(strErrorCameraId))
                            htErrorCameraIds.Add(strErrorCameraId, lTimeNum);
                        // Stops the camera on its add-in in the current bank at row index / 32;
                        // for row 40 that is recorder 1.
                        lstNowRecorder[iIndex / 32].Stop(strDeviceId);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.Source);
                Debug.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Retries queued failures on each timer tick. A key older than 25 seconds whose
        /// preparation count still matches is looked up again. If the device has a
        /// ScaledStreamingURL, it is recorded from now until 10 seconds past the end of the current
        /// slot and then dropped; without that URL it stays queued for the next tick. A key from an
        /// earlier preparation is dropped without recording.
        /// </summary>
        private void ReRecCamera(object source, ElapsedEventArgs e)
        {
            string exeFolderPath = Environment.CurrentDirectory;
            #region StatusLogFile
            string folderAndMaskPath = @"\logs\{0}_ErrorRecordStatus.log";
            #endregion

            // Appends to a per-day log under logs in the working directory; the finally block
            // flushes and closes it on every path through the try.
            StreamWriter swLog = new StreamWriter(exeFolderPath + string.Format(folderAndMaskPath, DateTime.Now.ToString("yyyy-MM-dd")), true);

            try
            {
                // Keys to remove are gathered here and removed after the loop, because a Hashtable
                // cannot be changed while its Keys are being enumerated.
                List<string> lstDeleteData = new List<string>();
                foreach (string eachOverTimeKey in this.htErrorCameraIds.Keys)
                {
                    swLog.WriteLine(string.Format(""));
                    string strKey = eachOverTimeKey;
                    swLog.WriteLine(string.Format("Process - > {0}", strKey));
                    string strDevId = strKey.Split(',')[0];
                    int iCameraIndex = Convert.ToInt32(strKey.Split(',')[1]);
                    int iPrepareProgress = Convert.ToInt32(strKey.Split(',')[2]);

                    long lKeyTime = (long)this.htErrorCameraIds[eachOverTimeKey];
                    TimeSpan tsKeyTime = TimeSpan.FromTicks(lKeyTime);

                    DateTime dtNowTime = DateTime.Now;
                    TimeSpan tsNowTime = TimeSpan.FromTicks(dtNowTime.Ticks);

                    // Logs the current time as total seconds since DateTime.MinValue, not the
                    // key's time.
                    swLog.WriteLine(string.Format("Key Time - > {0}", tsNowTime.TotalSeconds.ToString()));

                    // Both values are ticks of local DateTime.Now, so the difference is the age of
                    // the first report. With the 20-second timer, a failure is retried on the
                    // second or third tick after it.
                    if (tsNowTime.Subtract(tsKeyTime).TotalSeconds > 25)
                    {
                        // Starts true, so a key from an earlier preparation skips the branch below
                        // and is removed without re-recording.
                        bool bEnableReRec = true;

                        if (iPrepareProgress == this.iCurrentPrepareProgress)
                        {
                            // Uses the current slot, not the next: at 10:07, (600 + 7) / 15 = 40,
                            // so the recording below ends at 41 * 15 minutes, which is 10:15 plus
                            // 10 seconds.
                            int iTempCurrentSlot = (DateTime.Now.Hour * 60 + DateTime.Now.Minute) / 15;

                            string strSqlCmdGetId = string.Format(@"SELECT * FROM avmediaserver AS A " +
                                                                  "LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id " +
                                                                  "LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id " +
                                                                  "LEFT JOIN av_recording_info AS D ON C.recording_id = D.recording_id " +
                                                                  "WHERE A.DeviceId='{0}'", EscapeSqlValue(strDevId));

                            // Rows[0] throws if the device no longer exists; the catch below then
                            // ends the whole pass, and every key stays queued.
                            DataRow drTempMediaInfo = da.GetInfoData(strSqlCmdGetId).Tables[0].Rows[0];

                            // The ScaledStreamingURL check applies in both source modes, even when
                            // an RTSP URL is built instead.
                            bEnableReRec = false;
                            if (drTempMediaInfo["ScaledStreamingURL"].ToString() != "")
                            {
                                #region IPC RTSP URL GENERATE
                                bEnableReRec = true;
                                string strTimeText = string.Format("The device '{0} ( {1} )' is available again at {2}", drTempMediaInfo["SourceIp"].ToString(), drTempMediaInfo["device_mac"].ToString(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                swLog.WriteLine(string.Format("{0} -> {1}", DateTime.Now.ToString(), strTimeText));
                                swLog.WriteLine(string.Format("Done Re-Get Device Info Num -> {0}, Id -> {1}, IP -> {2}", iCameraIndex.ToString(), strDevId, drTempMediaInfo["SourceIp"].ToString()));

                                string strWriteRecordPath = "";
                                if (!this.bMediaServer_)
                                {
                                    string strChannel = drTempMediaInfo["SourceCh"].ToString();
                                    if (drTempMediaInfo["record_resolution"].ToString() == "CIF")
                                    {
                                        strChannel = "live/mpeg4";
                                    }
                                    strWriteRecordPath = string.Format("rtsp://{0}:{1}@{2}:{3}/{4}", drTempMediaInfo["SourceUserId"], drTempMediaInfo["SourceUserPw"], drTempMediaInfo["SourceIp"], drTempMediaInfo["SourcePort"], strChannel);
                                }
                                else
                                {
                                    //只有CIF回傳url要用4CIF的url，不是的話都是用CIF，CIF為ConnectUrl
                                    if (drTempMediaInfo["record_resolution"].ToString() == "4CIF")
                                        strWriteRecordPath = drTempMediaInfo["StreamingURL"].ToString();
                                    else
                                        strWriteRecordPath = drTempMediaInfo["ScaledStreamingURL"].ToString();
                                }
                                #endregion;

                                #region Calc Recording StartTime & EndTime
                                DateTime dtStartTime = DateTime.Now;
                                // The duration passed to the add-in is the seconds from now to
                                // this end; a re-record started at 10:07:30 runs 460 seconds.
                                DateTime dtEndTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd 00:00:00")).AddMinutes((iTempCurrentSlot + 1) * 15).AddSeconds(10);
                                swLog.WriteLine(string.Format("Device Re-Recording Source -> {0}, Start Time -> {1}, End Time -> {2}, Total Seconds -> {3}", strWriteRecordPath, dtStartTime.ToString("yyyy-MM-dd HH:mm:ss"), dtEndTime.ToString("yyyy-MM-dd HH:mm:ss"), dtEndTime.Subtract(dtStartTime).TotalSeconds.ToString()));
                                #endregion

                                swLog.WriteLine(string.Format("Try Re-Recording Device Num -> {0}, Id -> {1}, IP -> {2}", iCameraIndex.ToString(), strDevId, drTempMediaInfo["SourceIp"].ToString()));
                                swLog.WriteLine(string.Format("Try Current Prepare Progress -> {0}", this.iCurrentPrepareProgress.ToString()));

                                // Records on lstNowRecorder, the bank DoSchedule last used, into
                                // recording_path followed directly by the device id.
                                lstNowRecorder[iCameraIndex / 32].RecordByMP4(strDevId, strWriteRecordPath, drTempMediaInfo["recording_path"] + strDevId, dtStartTime, dtEndTime, dtEndTime.Subtract(dtStartTime).TotalSeconds);
                                swLog.WriteLine(string.Format("Done Re-Recording Device Num -> {0}, Id -> {1}, IP -> {2}", iCameraIndex.ToString(), strDevId, drTempMediaInfo["SourceIp"].ToString()));
                            }
                        }

                        if (bEnableReRec)
                            lstDeleteData.Add(strKey);
                    }
                }

                for (int i = 0; i < lstDeleteData.Count; i++)
                {
                    if (htErrorCameraIds.ContainsKey(lstDeleteData[i]))
                        htErrorCameraIds.Remove(lstDeleteData[i]);
                }
            }
            catch (Exception reEx)
            {
                Debug.WriteLine(reEx.Message);
                Debug.WriteLine(reEx.Source);
                Debug.WriteLine(reEx.StackTrace);
                swLog.WriteLine(string.Format("{0} -> {1}", DateTime.Now.ToString(), reEx.Message));
                swLog.WriteLine(string.Format("{0} -> {1}", DateTime.Now.ToString(), reEx.Source));
                swLog.WriteLine(string.Format("{0} -> {1}", DateTime.Now.ToString(), reEx.StackTrace));
                // A message containing "IPC PORT" triggers a rebuild. The counter is stepped back
                // one, so GetAddInRecorder adds recorders to the bank in use and steps it forward
                // again, and then DoSchedule reruns the current slot. At progress 3 it drops to 2,
                // adds to the first bank and returns to 3, which DoSchedule maps back to that
                // first bank.
                if (reEx.Message.Contains("IPC PORT"))
                {
                    iCurrentPrepareProgress--;
                    GetAddInRecorder();
                    int iTempCurrentSlot = (DateTime.Now.Hour * 60 + DateTime.Now.Minute) / 15;
                    DoSchedule(iTempCurrentSlot, true);
                }
            }
            finally
            {
                swLog.Flush();
                swLog.Close();
            }
        }

        /// <summary>
        /// Starts one add-in process per 32 cameras, rows / 32 + 1 of them (70 rows give 3, and 64
        /// rows also give 3), using the row count from the last camera load. It appends to the bank
        /// picked by the parity of iCurrentPrepareProgress and then increments the counter, so the
        /// next DoSchedule uses this bank.
        /// </summary>
        public void GetAddInRecorder()
        {
            List<AddInProcess> lstTempRecorderAddIn = new List<AddInProcess>();
            List<IAddInRecorder> lstTempRecorder = new List<IAddInRecorder>();

            if (iCurrentPrepareProgress % 2 == 0)
            {
                lstTempRecorderAddIn = lstRecorderAddIns;
                lstTempRecorder = lstRecorder;
            }
            else
            {
                lstTempRecorderAddIn = lstRecorderAddIns2;
                lstTempRecorder = lstRecorder2;
            }

            for (int i = 0; i < dtMediaInfo.Rows.Count / 32 + 1; i++)
            {
                IAddInRecorder recorder = null;
                if (recorder == null)
                {
                    try
                    {
                        AddInProcess addIn = new AddInProcess();
                        addIn.Start();
                        // Uses the first add-in found under the Pipeline folder; if none exist,
                        // tokens[0] throws and the catch below logs it.
                        var tokens = GetAddInTokens(typeof(IAddInRecorder));
                        recorder = tokens[0].Activate<IAddInRecorder>(addIn, AddInSecurityLevel.FullTrust);
                        recorder.RecorderException += recorder_RecorderException;
                        recorder.OnStreamingStateChanged += recorder_OnStreamingStateChanged;
                        recorder.Init(null, false, bRecorderLogger);
                        // Only a successfully activated process is added here. The recorder list
                        // gets an entry on every pass, null on failure, so recorder positions keep
                        // matching index / 32, but the two lists can differ in length.
                        lstTempRecorderAddIn.Add(addIn);
                    }
                    catch (Exception AddInException)
                    {
                        Debug.WriteLine(AddInException.Message);
                        #region 記錄Log
                        StreamWriter logSw = new StreamWriter(Environment.CurrentDirectory + "\\logs\\" + @"AddinError.log", true);
                        logSw.WriteLine(string.Format("{0} -> {1}", DateTime.Now.ToString(), AddInException.Message));
                        logSw.WriteLine(string.Format("{0} -> {1}", DateTime.Now.ToString(), AddInException.StackTrace));
                        logSw.Close();
                        #endregion;
                    }
                }
                lstTempRecorder.Add(recorder);
            }

            // Incremented even if every activation failed.
            iCurrentPrepareProgress++;
        }

        /// <summary>
        /// Searches the Pipeline folder under the current working directory, so the result depends
        /// on that directory; an empty result is returned, not thrown.
        /// </summary>
        public static Collection<AddInToken> GetAddInTokens(Type t)
        {
            string pipelineRootPath = System.IO.Path.Combine(Environment.CurrentDirectory, "Pipeline");
            Collection<AddInToken> tokens = AddInStore.FindAddIns(t, pipelineRootPath);
            if (tokens.Count == 0)
            {
                Debug.WriteLine("No Add-In Tokens were found.");
            }
            return tokens;
        }

        /// <summary>
        /// Stops every recorder in the list and swallows each failure, including those from null
        /// entries left by failed activations, so one bad recorder does not leave the rest running.
        /// </summary>
        void StopRecordProcess(List<IAddInRecorder> lstTargetRecorder)
        {
            if (lstTargetRecorder.Count > 0)
            {
                for (int i = 0; i < lstTargetRecorder.Count; i++)
                {
                    try { lstTargetRecorder[i].Stop(null); }
                    catch (Exception recorderEx)
                    {
                        Debug.WriteLine(recorderEx.Source);
                        Debug.WriteLine(recorderEx.Message);
                        Debug.WriteLine(recorderEx.StackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// Shuts down each add-in process and continues past any that fail.
        /// </summary>
        void ShutdownRecordProcess(List<AddInProcess> lstTargetAddin)
        {
            if (lstTargetAddin.Count > 0)
            {
                for (int i = 0; i < lstTargetAddin.Count; i++)
                {
                    try { lstTargetAddin[i].Shutdown(); }
                    catch (Exception addinEx)
                    {
                        Debug.WriteLine(addinEx.Source);
                        Debug.WriteLine(addinEx.Message);
                        Debug.WriteLine(addinEx.StackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// Tears down the bank selected by the current parity, which after a preparation is the
        /// older one, and clears its lists so the next GetAddInRecorder refills it from empty. A
        /// main stop also stops the other bank, shuts down the Quartz scheduler and clears the
        /// running flag. The shutdown job calls this with bIsMainStop false, so only the older bank
        /// is affected.
        /// </summary>
        public void StopTimerRecorder(bool bIsMainStop, bool bNeedShutdownProcess)
        {
            #region Add-In Control
            List<AddInProcess> lstTempRecorderAddIn = new List<AddInProcess>();
            List<IAddInRecorder> lstTempRecorder = new List<IAddInRecorder>();
            if (iCurrentPrepareProgress % 2 == 0)
            {
                lstTempRecorderAddIn = lstRecorderAddIns;
                lstTempRecorder = lstRecorder;

                // 只有MainStop才需要把沒錄影到的stop掉
                if (bIsMainStop)
                {
                    // 先把還在錄影的子程序stop掉
                    StopRecordProcess(lstRecorder2);
                    // 強制關閉所有Addin,並關閉sub單.hydra程序

                    if (bNeedShutdownProcess)
                    {
                        ShutdownRecordProcess(lstRecorderAddIns2);
                    }
                }
            }
            else
            {
                lstTempRecorderAddIn = lstRecorderAddIns2;
                lstTempRecorder = lstRecorder2;

                // 只有MainStop才需要把沒錄影到的stop掉
                if (bIsMainStop)
                {
                    // 先把還在錄影的子程序stop掉
                    StopRecordProcess(lstRecorder);
                    // 強制關閉所有Addin,並關閉sub單.hydra程序

                    if (bNeedShutdownProcess)
                    {
                        ShutdownRecordProcess(lstRecorderAddIns);
                    }
                }
            }

            if (bIsMainStop)
            {
                if (this.sched != null)
                {
                    if (this.sched.IsStarted)
                    {
                        // A shut-down Quartz scheduler cannot be started again, which is why
                        // StartTimerRecorder creates a new one.
                        this.sched.Shutdown().Wait();
                    }
                }
                this.bIsTimerRecorder_ = false;
            }

            StopRecordProcess(lstTempRecorder);
            // 強制關閉所有Addin,並關閉sub單.hydra程序
            if (bNeedShutdownProcess)
            {
                ShutdownRecordProcess(lstTempRecorderAddIn);
            }

            // Clearing only drops the references; the processes were already shut down above when
            // bNeedShutdownProcess is true.
            lstTempRecorder.Clear();
            lstTempRecorderAddIn.Clear();
            #endregion;
        }

        /// <summary>
        /// Starts one recording per enabled camera whose schedule flag is set for the target slot:
        /// the current slot for manual calls, the next slot for the Quartz job that fires 10
        /// seconds before a boundary. It reloads the cameras first, so row indexes and status lists
        /// reflect the database at this moment, and records on the bank GetAddInRecorder filled
        /// last.
        /// </summary>
        public void DoSchedule(int fNowPart, bool bIsManual)
        {
            // Slots are 15-minute blocks counted from midnight, (hour * 60 + minute) / 15; 10:07
            // gives 40, and the job's +1 makes it 41.
            int iCurrentSlot = (DateTime.Now.Hour * 60 + DateTime.Now.Minute) / 15;
            if (!bIsManual)
                iCurrentSlot = iCurrentSlot + 1;

            GetCurrentEnableCamera();

            // This is the reverse of GetAddInRecorder's choice, because that method increments the
            // counter after filling: odd means the first bank was filled last.
            if (iCurrentPrepareProgress % 2 == 1)
                lstNowRecorder = lstRecorder;
            else
                lstNowRecorder = lstRecorder2;

            for (int i = 0; i < dtMediaInfo.Rows.Count; i++)
            {
                DataRow drMediaInfo = dtMediaInfo.Rows[i];

                // A failed directory creation is only logged; the recording is still attempted.
                if (!Directory.Exists(drMediaInfo["recording_path"].ToString()))
                {
                    try { Directory.CreateDirectory(drMediaInfo["recording_path"].ToString()); }
                    catch (Exception fUnSpcEx)
                    {
                        Debug.WriteLine(fUnSpcEx.Message);
                        Debug.WriteLine(fUnSpcEx.Source);
                    }
                }
                string iMediaServerId = drMediaInfo["DeviceId"].ToString();

                string strWriteRecordPath = "";
                if (!this.bMediaServer_)
                {
                    string strChannel = drMediaInfo["SourceCh"].ToString();
                    if (drMediaInfo["record_resolution"].ToString() == "CIF")
                    {
                        strChannel = "live/mpeg4";
                    }
                    strWriteRecordPath = string.Format("rtsp://{0}:{1}@{2}:{3}/{4}", drMediaInfo["SourceUserId"], drMediaInfo["SourceUserPw"], drMediaInfo["SourceIp"], drMediaInfo["SourcePort"], strChannel);
                }
                else
                {
                    //只有CIF回傳url要用4CIF的url，不是的話都是用CIF，CIF為ConnectUrl
                    if (drMediaInfo["record_resolution"].ToString() == "4CIF")
                        strWriteRecordPath = drMediaInfo["StreamingURL"].ToString();
                    else
                        strWriteRecordPath = drMediaInfo["ScaledStreamingURL"].ToString();
                }

                // Schedule columns are named by the first three letters of the day in lower case,
                // for example "mon". Each holds comma-separated flags, one per slot; slot 96 (the run
                // at 23:59:50) is slot 0 of the next day.
                string strDayOfWeek = DateTime.Today.AddDays(iCurrentSlot / 96).DayOfWeek.ToString().ToLower().Substring(0, 3);
                DateTime dtStartTime = DateTime.Now;
                // 判斷該Camera有無開啟錄影
                string strScheduleId = drMediaInfo["record_on"].ToString();
                // The column name comes from DayOfWeek, not from data; only the schedule id is
                // escaped.
                string strGetDataCmd = string.Format("SELECT {0} FROM av_recording_schedule WHERE schedule_id = '{1}'", strDayOfWeek, EscapeSqlValue(strScheduleId));
                DataTable dtSchedule = da.GetInfoData(strGetDataCmd).Tables[0];
                // A camera whose schedule id matches no row is skipped.
                if (dtSchedule.Rows.Count == 0) continue;
                string strSchedule = dtSchedule.Rows[0][0].ToString();
                string[] arrSchedules = strSchedule.Split(',');
                // Needs at least iCurrentSlot % 96 + 1 flags; a shorter list throws out of the
                // loop and ends scheduling for the remaining cameras.
                if (arrSchedules[iCurrentSlot % 96] == "1")
                {
                    // 若有則開始錄影
                    DateTime dtEndTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd 00:00:00")).AddMinutes((iCurrentSlot + 1) * 15).AddSeconds(10);
                    // The end is 10 seconds past the slot's end, measured from today's midnight.
                    // For the job run at 10:14:50 (slot 41) it is 10:30:10, about 15 minutes 20
                    // seconds, so consecutive recordings overlap by 20 seconds; for slot 96 it is
                    // tomorrow 00:15:10.
                    try
                    {
                        Debug.WriteLine(string.Format("Add Schedule, Start Time -> {0}", dtStartTime.ToString()));
                        lstNowRecorder[i / 32].RecordByMP4(iMediaServerId, strWriteRecordPath, drMediaInfo["recording_path"] + iMediaServerId, dtStartTime, dtEndTime, dtEndTime.Subtract(dtStartTime).TotalSeconds);
                        Debug.WriteLine(string.Format("DoSchedule Record Ended, IPCam -> {0}, IP -> {1}, RecordSource -> {2}", drMediaInfo["DeviceId"].ToString(), drMediaInfo["SourceIp"].ToString(), strWriteRecordPath));
                        // The logged folder uses the start time's date and hour, so a run at
                        // 23:59:50 is filed under that day's hour 23 although it records the next
                        // day's first slot.
                        string strDone = drMediaInfo["recording_path"] + iMediaServerId + "\\" + dtStartTime.ToString("yyyy") + "\\" + dtStartTime.ToString("MM") + "\\" + dtStartTime.ToString("dd") + "\\" + dtStartTime.ToString("HH");
                        // Uses the joined device_id column rather than DeviceId.
                        AddRecordPathtoDB(drMediaInfo["device_id"].ToString(), strDone, dtStartTime);
                        Debug.WriteLine(string.Format("DoSchedule DB Insert Ended, IPCam -> {0}, IP -> {1}, RecordSource -> {2}", drMediaInfo["DeviceId"].ToString(), drMediaInfo["SourceIp"].ToString(), strWriteRecordPath));
                    }
                    catch (Exception fSchdEx)
                    {
                        Debug.WriteLine(fSchdEx.Message);
                        #region 記錄Log
                        // Record failures are logged per camera and do not stop the loop.
                        StreamWriter logSw = new StreamWriter(Environment.CurrentDirectory + "\\logs\\" + @"ErrorRecordStatus.log", true);
                        logSw.WriteLine(string.Format("{0} -> {1}", DateTime.Now.ToString(), fSchdEx.Message));
                        logSw.WriteLine(string.Format("{0} -> {1}", DateTime.Now.ToString(), fSchdEx.StackTrace));
                        logSw.Close();
                        #endregion;
                    }
                }
            }

        }

        /// <summary>
        /// Inserts one log row per started recording, with the local start time formatted to the
        /// second.
        /// </summary>
        private void AddRecordPathtoDB(string strDeviceId, string strFilePath, DateTime dtStartTime)
        {
            string strInsertCmd = string.Format("INSERT INTO av_recording_log (device_id, start_time, recording_path) " +
                                                "VALUES ('{0}', '{1}', '{2}')", EscapeSqlValue(strDeviceId), dtStartTime.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSqlValue(strFilePath));
            da.AddInfoData(strInsertCmd);
        }

        /// <summary>
        /// Doubles backslashes and single quotes for use inside single-quoted literals, so O'Neil\x
        /// becomes O''Neil\\x. Null passes through, and string.Format then writes it as an empty
        /// value.
        /// </summary>
        private static string EscapeSqlValue(string strValue)
        {
            if (strValue == null)
                return strValue;
            return strValue.Replace(@"\", @"\\").Replace("'", "''");
        }

        /// <summary>
        /// Restarts the whole cycle. It does a main stop of both banks and any scheduler, prepares
        /// one bank, records the current slot at once, then adds three 15-minute Quartz jobs
        /// anchored to the next boundary. With Prepare = 2 and Close = 1, a start at 10:07 prepares
        /// at 10:13, records the next slot at 10:14:50 and tears down the old bank at 10:16, then
        /// repeats every 15 minutes.
        /// </summary>
        public void StartTimerRecorder()
        {
            lock (this.syncRoot)
            {
                bIsFull = false;
                StopTimerRecorder(true, true);
                // GetAddInRecorder sizes the bank from dtMediaInfo as last loaded, before
                // DoSchedule reloads it.
                GetAddInRecorder();

                bIsTimerRecorder_ = true;

                int iTempCurrentSlot = (DateTime.Now.Hour * 60 + DateTime.Now.Minute) / 15;
                try
                {
                    DoSchedule(iTempCurrentSlot, true);
                }
                catch (Exception fe)
                {
                    // A failure here does not stop the scheduler setup; only a message ending in
                    // "not enough" marks the recorder full.
                    if (fe.Message.EndsWith("not enough"))
                    {
                        bIsFull = true;
                    }
                    Debug.WriteLine(fe.Message);
                    Debug.WriteLine(fe.StackTrace);
                    StreamWriter fsw = new StreamWriter(Environment.CurrentDirectory + @"\MelbeTraSys.log", true);
                    fsw.WriteLine(string.Format("{0} -> {1}", DateTime.Now.ToString(), fe.Message));
                    fsw.Close();
                }

                schedFact = new StdSchedulerFactory();
                // Takes a new scheduler from the factory, since a shut-down one cannot be
                // restarted.
                sched = schedFact.GetScheduler().GetAwaiter().GetResult();

                sched.Start();

                #region Timer Recorder Scheduler
                JobDetail job = new JobDetail("SchedulerTimerRecorderJob", null, typeof(SchedulerTimerRecorder));
                // Each job gets this instance in its data map under the type's full name, which
                // the job classes read back with typeof(TimerRecorder).ToString(); the two names
                // match only when this object is exactly a TimerRecorder.
                job.JobDataMap.Add(this.GetType().ToString(), this);

                JobDetail jobAddIn = new JobDetail("SchedulerTimerAddInJob", null, typeof(SchedulerTimerAddIn));
                jobAddIn.JobDataMap.Add(this.GetType().ToString(), this);

                JobDetail jobShudown = new JobDetail("SchedulerTimerShutdownAddInJob", null, typeof(SchedulerTimerShutdownAddIn));
                jobShudown.JobDataMap.Add(this.GetType().ToString(), this);

                Trigger trigger = new Trigger("t", Trigger.RepeatIndefinitely, TimeSpan.FromMinutes(15));
                Trigger triggerAddIn = new Trigger("t", Trigger.RepeatIndefinitely, TimeSpan.FromMinutes(15));
                Trigger triggerShutdownAddIn = new Trigger("t", Trigger.RepeatIndefinitely, TimeSpan.FromMinutes(15));

                // Anchored 10 seconds before the next slot boundary, so the record job's
                // DoSchedule with +1 targets the slot about to begin.
                trigger.StartTimeUtc = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 00:00:00")).AddMinutes((iTempCurrentSlot + 1) * 15).AddSeconds(-10).ToUniversalTime();
                // Prepare + Close must stay under 15, so that each prepare comes after the
                // teardown that emptied the bank it refills.
                triggerAddIn.StartTimeUtc = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 00:00:00")).AddMinutes((iTempCurrentSlot + 1) * 15 - iPrepareAddinMins).ToUniversalTime();
                triggerShutdownAddIn.StartTimeUtc = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 00:00:00")).AddMinutes((iTempCurrentSlot + 1) * 15 + iCloseAddinMins).ToUniversalTime();

                trigger.Name = "myTrigger";
                triggerAddIn.Name = "myAddinTrigger";
                triggerShutdownAddIn.Name = "myShutdownAddinTrigger";

                sched.ScheduleJob(job, trigger);
                sched.ScheduleJob(jobAddIn, triggerAddIn);
                sched.ScheduleJob(jobShudown, triggerShutdownAddIn);

                #endregion;
            }
        }

        private void timerRetry_Tick(object sender, EventArgs e)
        {
            bool bIsSuccess = true;
            for (int i = 0; i < lstRecorderStatusChange.Count; i++)
            {
                if (lstRecorderStatusChange[i] == StreamingServerStates.Disconnected)
                {
                }
            }

            if (!bIsSuccess)
            {

            }
        }
    }

    /// <summary>
    /// Quartz job that calls DoSchedule with bIsManual false, so the slot after the current one is
    /// recorded.
    /// </summary>
    public class SchedulerTimerRecorder : IJob
    {
        public SchedulerTimerRecorder()
        { }
        public async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            TimerRecorder gObject = (TimerRecorder)context.JobDetail.JobDataMap.Get(typeof(TimerRecorder).ToString());
            gObject.DoSchedule(0, false);
        }
    }

    /// <summary>
    /// Quartz job that prepares the next bank of add-in recorders ahead of the boundary.
    /// </summary>
    public class SchedulerTimerAddIn : IJob
    {
        public SchedulerTimerAddIn()
        { }
        public async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            TimerRecorder gObject = (TimerRecorder)context.JobDetail.JobDataMap.Get(typeof(TimerRecorder).ToString());
            gObject.GetAddInRecorder();
        }
    }

    /// <summary>
    /// Quartz job that stops and shuts down only the older bank, leaving the scheduler and the bank
    /// in use running.
    /// </summary>
    public class SchedulerTimerShutdownAddIn : IJob
    {
        public SchedulerTimerShutdownAddIn()
        { }
        public async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            TimerRecorder gObject = (TimerRecorder)context.JobDetail.JobDataMap.Get(typeof(TimerRecorder).ToString());
            gObject.StopTimerRecorder(false, true);
        }
    }
}
