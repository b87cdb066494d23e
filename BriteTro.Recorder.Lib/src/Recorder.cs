/*
 * Runs continuous camera recording in 15-minute slots, using out-of-process add-in recorders that
 * each take up to 32 cameras. Two banks of add-in processes alternate: the parity of
 * iCurrentPrepareProgress picks which bank GetAddInRecorder fills and which one DoSchedule records
 * on, so a new bank can start before a slot boundary while the old one finishes.
 * StartManualRecorder records the current slot at once. It then has Quartz jobs prepare the next
 * bank, restart all recordings 10 seconds before each boundary, and stop the old bank afterwards.
 * A 20-second timer retries cameras that reported errors, recording them again until the end of
 * the current slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DORSAZA.HostAddInViews;
using System.AddIn.Hosting;
using System.Data;

using MELBETRA.NVRSystem.DataAccessLibrary;

using System.Configuration;
using Quartz;
using Quartz.Impl;
using JobDetail = Quartz.Impl.JobDetailImpl;
using Trigger = Quartz.Impl.Triggers.SimpleTriggerImpl;
using System.IO;
using System.Diagnostics;
using System.Timers;

namespace BriteTro.Recorder.Lib
{
    /// <summary>
    /// Its methods are called by the code that starts recording, by the 20-second timer on
    /// thread-pool threads, and by Quartz jobs that get this instance from their JobDataMap.
    /// </summary>
    public class Recorder
    {
        /// <summary>
        /// Runs the SQL for device lookups and for inserts into the recording log.
        /// </summary>
        private MySQL_DataAccess da = new MySQL_DataAccess();
        /// <summary>
        /// Counts calls to GetAddInRecorder and is decremented once on an IPC port failure. Its
        /// parity at fill time picks the bank: even fills lstRecorder, odd fills lstRecorder2. Its
        /// value is also stored in each error key, so ReRecCamera can drop errors that came from an
        /// older bank.
        /// </summary>
        private int iCurrentPrepareProgress = 0;

        /// <summary>
        /// Created by StartManualRecorder; StopManualRecorder checks it for null before shutting it
        /// down.
        /// </summary>
        private ISchedulerFactory schedFact;
        private IScheduler sched;

        /// <summary>
        /// Opened by executable path, so settings come from BriteTro_Main.exe's config file
        /// whichever process hosts this library.
        /// </summary>
        System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(@"BriteTro_Main.exe");

        public int iRecordSeconds = 0;

        /// <summary>
        /// Bank one: entry k records rows 32*k to 32*k+31 of dtMediaInfo, and lstRecorderAddIns
        /// holds the processes that host these recorders.
        /// </summary>
        public List<IAddInRecorder> lstRecorder = new List<IAddInRecorder>();
        public List<AddInProcess> lstRecorderAddIns = new List<AddInProcess>();

        /// <summary>
        /// Bank two, with the same layout; it is filled when the parity is odd at fill time.
        /// </summary>
        public List<IAddInRecorder> lstRecorder2 = new List<IAddInRecorder>();
        public List<AddInProcess> lstRecorderAddIns2 = new List<AddInProcess>();

        /// <summary>
        /// Points at the bank DoSchedule last chose. The state-change handler and ReRecCamera index
        /// it with row/32, so it must follow the dtMediaInfo row order that DoSchedule used.
        /// </summary>
        public List<IAddInRecorder> lstNowRecorder = new List<IAddInRecorder>();
        public List<AddInProcess> lstNowRecorderAddIns = new List<AddInProcess>();

        /// <summary>
        /// Parallel to lstRecorderStatusMrlId and to the rows of dtMediaInfo: entry i holds the
        /// last reported state of row i's device.
        /// </summary>
        public List<StreamingServerStates> lstRecorderStatusChange = new List<StreamingServerStates>();
        public List<string> lstErrorCameraIds = new List<string>();
        /// <summary>
        /// Cameras waiting for a retry. Each key is "DeviceId,row index,progress" and each value is
        /// the DateTime ticks when the error was seen. A duplicate key is not added again, so the
        /// first error time is kept.
        /// </summary>
        public Hashtable htErrorCameraIds = new Hashtable();

        public List<string> lstRecorderStatusMrlId = new List<string>();

        /// <summary>
        /// Enabled devices with their joined privilege and recording settings. Row order sets each
        /// camera's index and which add-in (index/32) records it.
        /// </summary>
        public DataTable dtMediaInfo = new DataTable();

        /// <summary>
        /// True while a session begun by StartManualRecorder runs; it also makes a Terminated state
        /// count as an error.
        /// </summary>
        public bool bIsManualRecorder_ = false;

        /// <summary>
        /// Set when a recording call in a manual run fails with a message ending in "not enough".
        /// </summary>
        public bool bIsFull = false;

        /// <summary>
        /// Passed to each add-in's Init.
        /// </summary>
        private bool bRecorderLogger = false;

        private object syncRoot = new Object();


        /// <summary>
        /// Chooses the record source: false builds an RTSP URL straight to the camera, true uses
        /// the streaming URLs stored in the database.
        /// </summary>
        public bool bMediaServer_ = false;

        /// <summary>
        /// Minutes before each slot boundary when the next bank is started, and minutes after it
        /// when the old bank is stopped.
        /// </summary>
        private int iPrepareAddinMins = 0;
        private int iCloseAddinMins = 0;

        /// <summary>
        /// All four settings are read from BriteTro_Main.exe's config file. A missing key throws
        /// from the constructor.
        /// </summary>
        public Recorder(bool bMediaServer)
        {
            bMediaServer_ = bMediaServer;
            iRecordSeconds = Convert.ToInt32(config.AppSettings.Settings["RecordSeconds"].Value);
            bRecorderLogger = Convert.ToBoolean(config.AppSettings.Settings["IsRecorderLogger"].Value);
            iPrepareAddinMins = Convert.ToInt32(config.AppSettings.Settings["Prepare"].Value);
            iCloseAddinMins = Convert.ToInt32(config.AppSettings.Settings["Close"].Value);

            iCurrentPrepareProgress = 0;

            // Starts the retry timer at once, before any recording exists. System.Timers.Timer
            // raises Elapsed on thread-pool threads every 20 seconds.
            tReRec = new System.Timers.Timer(20000);
            tReRec.Enabled = true;
            tReRec.Elapsed += new ElapsedEventHandler(ReRecCamera);
            tReRec.Start();
        }

        /// <summary>
        /// Reloads the enabled devices, rebuilds the status lists in the same row order, and
        /// returns the device count.
        /// </summary>
        public int GetCurrentEnableCamera()
        {
            GetEnableCamera();
            GenerateStatusTable();
            return dtMediaInfo.Rows.Count;
        }

        /// <summary>
        /// Rebuilds both status lists so index i in each matches row i of dtMediaInfo; every state
        /// starts at the enum's default value.
        /// </summary>
        public void GenerateStatusTable()
        {
            lstRecorderStatusMrlId.Clear();
            lstRecorderStatusChange.Clear();

            for (int i = 0; i < dtMediaInfo.Rows.Count; i++)
            {
                DataRow drTmp = dtMediaInfo.Rows[i];

                lstRecorderStatusMrlId.Add(drTmp["DeviceId"].ToString());
                lstRecorderStatusChange.Add(default(StreamingServerStates));                
            }
        }

        /// <summary>
        /// Replaces dtMediaInfo with the enabled devices ordered by device id. That order is the
        /// camera index used everywhere else, so a device added or removed between runs shifts all
        /// later indices.
        /// </summary>
        public void GetEnableCamera()
        {            
            string strQuery = string.Format("SELECT * FROM avmediaserver AS A LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id " +
                                            "LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id " +
                                            "LEFT JOIN av_recording_info AS D ON C.recording_id = D.recording_id WHERE FlagEnabled = '1' ORDER BY B.device_id ASC");
            dtMediaInfo = da.GetInfoData(strQuery).Tables[0];
        }

        private void recorder_RecorderException(object sender, RecorderExceptionEventArgs e)
        {
            int iI = 0;
            while (iI < lstRecorder.Count)
            {
                iI++;
            }
        }

        public void recorder_OnStreamingStateChanged(object sender, StreamingStateChangedEventArgs e)
        {
            // Maps the reporting device to its row through the id list built by
            // GenerateStatusTable. The same index is the row in dtMediaInfo and, divided by 32,
            // the add-in that records it.
            int iI = lstRecorderStatusMrlId.FindIndex(delegate(string strMrlId) { return strMrlId == e.ChangedState.ItemId; });
            DataRow drTmp = dtMediaInfo.Rows[iI];

            string strKeyId = drTmp["DeviceId"].ToString();

            lstRecorderStatusChange[iI] = e.ChangedState.State;

            try
            {
                // A retry is queued only for an error, or for a Terminated state during a manual
                // session.
                if (e.ChangedState.State == StreamingServerStates.Error ||
                    (e.ChangedState.State == StreamingServerStates.Terminated && bIsManualRecorder_))
                {
                    string strErrorLog = string.Format("The device '{0} ( {1} )' is not available at {2}", drTmp["SourceIp"].ToString(), drTmp["device_mac"].ToString(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    
                    // Errors are queued only in the first 12 minutes of each 15-minute slot:
                    // minute 11 gives 11 and is queued, minute 13 gives 13 and is skipped. Errors
                    // in the last three minutes are left to the next scheduled run, which restarts
                    // every camera.
                    if (DateTime.Now.Minute % 15 < 12)
                    {
                        long lNow = DateTime.Now.Ticks;
                        // The key keeps the current progress so ReRecCamera can tell whether the
                        // bank that failed is still the active one.
                        string strKey = string.Format("{0},{1},{2}", strKeyId, iI.ToString(), iCurrentPrepareProgress);

                        if (!htErrorCameraIds.ContainsKey(strKey)) htErrorCameraIds.Add(strKey, lNow);

                        // Stops only this device, on the add-in that owns its row, before the
                        // retry timer starts it again.
                        lstNowRecorder[iI / 32].Stop(strKeyId);
                    }
                }
            }
            catch (Exception Ex)
            {

            }            
        }

        Timer tReRec = null;

        /// <summary>
        /// Retry pass run by the 20-second timer. A queued camera is handled once 25 seconds have
        /// passed since its error. If the key's progress still equals the current one, the device
        /// row is reloaded. When ScaledStreamingURL is non-empty, the camera records again until 10
        /// seconds past the end of the current slot and its key is removed. An empty URL keeps the
        /// key for the next tick, and a changed progress drops the key without a retry.
        /// </summary>
        private void ReRecCamera(object source, ElapsedEventArgs e)
        {
            string strAppPath = Environment.CurrentDirectory;
            string strLogFormat = @"\logs\{0}_ErrorRecordStatus.log";

            // Appends to a per-day log file in the logs folder under the current directory; the
            // finally block closes it on every path.
            StreamWriter sw = new StreamWriter(strAppPath + String.Format(strLogFormat, DateTime.Now.ToString("yyyy-MM-dd")), true);

            try
            {
                // Keys are collected here and removed after the loop, because removing entries
                // from a Hashtable while enumerating its Keys makes the enumerator throw.
                List<string> lstRemove = new List<string>();
                foreach (string strKey in htErrorCameraIds.Keys)
                {
                    sw.WriteLine(String.Format(""));
                    string strOneErrorCamera = strKey;

                    sw.WriteLine(String.Format("Process - > {0}", strOneErrorCamera));


                    string strKeyId = strOneErrorCamera.Split(',')[0];
                    int iI = Convert.ToInt32(strOneErrorCamera.Split(',')[1]);
                    int iPreProg = Convert.ToInt32(strOneErrorCamera.Split(',')[2]);

                    

                    long lOldTick = (long)htErrorCameraIds[strKey];
                    // Both tick counts are read as spans from the DateTime origin, so subtracting
                    // them gives the time elapsed since the error.
                    TimeSpan oldTime = TimeSpan.FromTicks(lOldTick);
                    TimeSpan newTime = TimeSpan.FromTicks(DateTime.Now.Ticks);

                    sw.WriteLine(String.Format("Key Time - > {0}", newTime.TotalSeconds.ToString()));

                    if (newTime.Subtract(oldTime).TotalSeconds > 25)
                    {
                        bool bRemove = true;

                        if (iPreProg == iCurrentPrepareProgress)
                        {
                            // Index of the current 15-minute slot of the day, from 0 to 95; at
                            // 10:07 it is 607/15 = 40.
                            int iNowMins = (DateTime.Now.Hour * 60 + DateTime.Now.Minute) / 15;

                            string strQuery = string.Format("SELECT * FROM avmediaserver AS A LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id " +
                                                            "LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id " +
                                                            "LEFT JOIN av_recording_info AS D ON C.recording_id = D.recording_id WHERE A.DeviceId='{0}'", strKeyId.Replace("\\", "\\\\").Replace("'", "''"));

                            // Rows[0] throws if the device no longer exists. The catch then logs
                            // the exception, and nothing is removed on this pass.
                            DataRow drTmp = da.GetInfoData(strQuery).Tables[0].Rows[0];
                            bRemove = false;

                            if (drTmp["ScaledStreamingURL"].ToString() != "")
                            {
                                bRemove = true;

                                string strErrorLog = String.Format("The device '{0} ( {1} )' is available again at {2}", drTmp["SourceIp"].ToString(), drTmp["device_mac"].ToString(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                                sw.WriteLine(String.Format("{0} -> {1}", DateTime.Now.ToString(), strErrorLog));

                                sw.WriteLine(String.Format("Done Re-Get Device Info Num -> {0}, Id -> {1}, IP -> {2}", iI.ToString(), strKeyId, drTmp["SourceIp"].ToString()));

                                string strRecSrc = "";

                                // Makes the same source choice as DoSchedule, so a retried camera
                                // records from the same stream as a scheduled one.
                                if (!bMediaServer_)
                                {
                                    string strCh = drTmp["SourceCh"].ToString();
                                    if (drTmp["record_resolution"].ToString() == "CIF")
                                    {
                                        strCh = "live/mpeg4";
                                    }
                                    strRecSrc = string.Format("rtsp://{0}:{1}@{2}:{3}/{4}", drTmp["SourceUserId"],
                                                                                                drTmp["SourceUserPw"],
                                                                                                drTmp["SourceIp"],
                                                                                                drTmp["SourcePort"],
                                                                                                strCh);                                    
                                }
                                else
                                {
                                    if (drTmp["record_resolution"].ToString() == "4CIF") strRecSrc = drTmp["StreamingURL"].ToString();
                                    else strRecSrc = drTmp["ScaledStreamingURL"].ToString();
                                }

                                DateTime dtStart = DateTime.Now;
                                DateTime dtEnd = DateTime.Now;

                                // The end is midnight + (slot+1)*15 minutes + 10 seconds. At 10:07
                                // that gives 10:15:10, the same end DoSchedule sets for that slot.
                                dtEnd = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd 00:00:00"));                                
                                dtEnd = dtEnd.AddMinutes((iNowMins + 1) * 15);
                                dtEnd = dtEnd.AddSeconds(10);

                                sw.WriteLine(String.Format("Device Re-Recording Source -> {0}, Start Time -> {1}, End Time -> {2}, Total Seconds -> {3}", MaskRecordSource(strRecSrc), dtStart.ToString("yyyy-MM-dd HH:mm:ss"), dtEnd.ToString("yyyy-MM-dd HH:mm:ss"), dtEnd.Subtract(dtStart).TotalSeconds.ToString()));

                                sw.WriteLine(String.Format("Try Re-Recording Device Num -> {0}, Id -> {1}, IP -> {2}", iI.ToString(), strKeyId, drTmp["SourceIp"].ToString()));

                                sw.WriteLine(String.Format("Try Current Prepare Progress -> {0}", iCurrentPrepareProgress.ToString()));

                                // Records on the bank the scheduled run used, into recording_path
                                // plus the device id; no av_recording_log row is written here.
                                lstNowRecorder[iI / 32].RecordByMP4(strKeyId, strRecSrc, drTmp["recording_path"].ToString() + strKeyId, dtStart, dtEnd, dtEnd.Subtract(dtStart).TotalSeconds);

                                sw.WriteLine(String.Format("Done Re-Recording Device Num -> {0}, Id -> {1}, IP -> {2}", iI.ToString(), strKeyId, drTmp["SourceIp"].ToString()));
                            }   
                        }

                        if (bRemove) lstRemove.Add(strOneErrorCamera);
                    }
                }

                for (int i = 0; i < lstRemove.Count; i++)
                {
                    if (htErrorCameraIds.ContainsKey(lstRemove[i])) htErrorCameraIds.Remove(lstRemove[i]);
                }
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.Message);
                Debug.WriteLine(Ex.Source);
                Debug.WriteLine(Ex.StackTrace);

                sw.WriteLine(String.Format("{0} -> {1}", DateTime.Now.ToString(), Ex.Message));
                sw.WriteLine(String.Format("{0} -> {1}", DateTime.Now.ToString(), Ex.Source));
                sw.WriteLine(String.Format("{0} -> {1}", DateTime.Now.ToString(), Ex.StackTrace));
                
                // An IPC port failure rebuilds the active bank. Decrementing the progress makes
                // StopManualRecorder target the bank in use, and GetAddInRecorder refills that
                // bank and restores the count. DoSchedule then restarts every camera until the end
                // of the current slot. For example, progress 2 drops to 1, lstRecorder2 is shut
                // down and refilled, progress returns to 2, and DoSchedule records on
                // lstRecorder2.
                if(Ex.Message.Contains("IPC PORT"))
                {
                    iCurrentPrepareProgress--;
                    StopManualRecorder(false, true);
                    GetAddInRecorder();

                        int iAddNowMins = (DateTime.Now.Hour * 60 + DateTime.Now.Minute) / 15;
                        DoSchedule(iAddNowMins, true);
                }
            }
            finally
            {
                sw.Flush();
                sw.Close();
            }

        }

        private static string MaskRecordSource(string strSrc)
        {
            if (string.IsNullOrEmpty(strSrc)) return strSrc;
            int iScheme = strSrc.IndexOf("://");
            int iAt = strSrc.LastIndexOf('@');
            if (iScheme < 0 || iAt <= iScheme) return strSrc;
            return strSrc.Substring(0, iScheme + 3) + "****" + strSrc.Substring(iAt);
        }

        /// <summary>
        /// Fills the bank picked by the current parity with one new add-in process per 32 cameras,
        /// then increments the progress so the next DoSchedule selects this bank. The count comes
        /// from dtMediaInfo as last loaded: 70 rows give 70/32 + 1 = 3 processes, and 64 rows also
        /// give 3, so one of them may go unused. Entries are appended, so the bank must already
        /// have been emptied by StopManualRecorder, or index i/32 would reach the older entries.
        /// </summary>
        public void GetAddInRecorder()
        {            
            List<AddInProcess> lstTargetRecorderAddin = new List<AddInProcess>();
            List<IAddInRecorder> lstTargetRecorder = new List<IAddInRecorder>();

            if (iCurrentPrepareProgress % 2 == 0)
            {
                lstTargetRecorderAddin = lstRecorderAddIns;
                lstTargetRecorder = lstRecorder;
            }
            else
            {
                lstTargetRecorderAddin = lstRecorderAddIns2;
                lstTargetRecorder = lstRecorder2;
            }

            for (int i = 0; i < (dtMediaInfo.Rows.Count / 32 + 1); i++)
            {
                IAddInRecorder myRecorder = null;
                // Always true here; if any step below fails, the recorder stays null.
                if (myRecorder == null)
                {
                    try
                    {
                        AddInProcess oRecAddin = new AddInProcess();
                        oRecAddin.Start();
                        lstTargetRecorderAddin.Add(oRecAddin);
                        Collection<AddInToken> recorderTokens = GetAddInTokens(typeof(IAddInRecorder));
                        // Takes the first token found under Pipeline; when none is found, indexing
                        // throws and the catch logs it.
                        myRecorder = recorderTokens[0].Activate<IAddInRecorder>(oRecAddin, AddInSecurityLevel.FullTrust);
                        // Every process reports both events to this one instance.
                        myRecorder.RecorderException += new EventHandler<RecorderExceptionEventArgs>(recorder_RecorderException);                                                
                        myRecorder.OnStreamingStateChanged += new EventHandler<StreamingStateChangedEventArgs>(recorder_OnStreamingStateChanged);
                        myRecorder.Init(null, false, bRecorderLogger);                        
                    }
                    catch (Exception Ex)
                    {
                        Debug.WriteLine(Ex.Message);
                        StreamWriter sw = new StreamWriter(Environment.CurrentDirectory + "\\logs\\AddinError.log", true);
                        sw.WriteLine(String.Format("{0} -> {1}", DateTime.Now.ToString(), Ex.Message));
                        sw.WriteLine(String.Format("{0} -> {1}", DateTime.Now.ToString(), Ex.StackTrace));
                        sw.Close();
                    }
                }
                // A null is still added on failure so each list position keeps matching i. Later
                // calls on that null throw and are caught wherever this class uses it.
                lstTargetRecorder.Add(myRecorder);
            }
            // Runs even if every activation failed, so the parity still flips.
            iCurrentPrepareProgress++;
        }

        /// <summary>
        /// Finds add-ins of type t in the Pipeline folder under the current directory. If none are
        /// found, it returns an empty collection and writes only a debug message.
        /// </summary>
        public static Collection<AddInToken> GetAddInTokens(Type t)
        {
            // Search the Pipeline directory for discoverable add-ins.
            string assemblyLocation = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Pipeline");
            Collection<AddInToken> calculatorTokens =
                AddInStore.FindAddIns(t, assemblyLocation);
            if (calculatorTokens.Count == 0)
            {
                Debug.WriteLine("No Add-In Tokens were found.");
            }

            return calculatorTokens;
        }

        /// <summary>
        /// Calls Stop(null) on every recorder, catching each failure (a null entry included) so the
        /// rest are still stopped.
        /// </summary>
        private void StopRecordProcess(List<IAddInRecorder> lstTargetRecorder)
        {
            if (lstTargetRecorder.Count > 0)
            {
                int i = 0;
                while (i < lstTargetRecorder.Count)
                {
                    try
                    {
                        lstTargetRecorder[i].Stop(null);
                    }
                    catch (Exception Ex)
                    {
                        Debug.WriteLine(Ex.Source);
                        Debug.WriteLine(Ex.Message);
                        Debug.WriteLine(Ex.StackTrace);
                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// Shuts down every add-in process, catching each failure so one bad process does not leave
        /// the others running.
        /// </summary>
        private void ShutdownRecordProcess(List<AddInProcess> lstTargetAddin)
        {
            if (lstTargetAddin.Count > 0)
            {
                int i = 0;
                while (i < lstTargetAddin.Count)
                {
                    try
                    {
                        lstTargetAddin[i].Shutdown();
                    }
                    catch (Exception Ex)
                    {
                        Debug.WriteLine(Ex.Source);
                        Debug.WriteLine(Ex.Message);
                        Debug.WriteLine(Ex.StackTrace);
                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// Stops the bank at the current parity and empties its lists. In the normal cycle this is
        /// the previous bank, because GetAddInRecorder has already flipped the parity. bIsMainStop
        /// also stops the other bank, shuts down the Quartz scheduler and ends the manual session.
        /// bNeedShutdownProcess also shuts down the add-in processes after their recorders are
        /// stopped.
        /// </summary>
        public void StopManualRecorder(bool bIsMainStop, bool bNeedShutdownProcess)
        {
            List<AddInProcess> lstTargetRecorderAddin = new List<AddInProcess>();
            List<IAddInRecorder> lstTargetRecorder = new List<IAddInRecorder>();

            if (iCurrentPrepareProgress % 2 == 0)
            {
                lstTargetRecorderAddin = lstRecorderAddIns;
                lstTargetRecorder = lstRecorder;

                if (bIsMainStop)
                {
                    StopRecordProcess(lstRecorder2);

                    if (bNeedShutdownProcess)
                    {
                        ShutdownRecordProcess(lstRecorderAddIns2);
                    }
                }
            }
            else
            {
                lstTargetRecorderAddin = lstRecorderAddIns2;
                lstTargetRecorder = lstRecorder2;

                if (bIsMainStop)
                {
                    StopRecordProcess(lstRecorder);

                    if (bNeedShutdownProcess)
                    {
                        ShutdownRecordProcess(lstRecorderAddIns);
                    }
                }
            }

            if (bIsMainStop)
            {
                if (sched != null)
                {
                    if (sched.IsStarted)
                    {
                        // Blocks until the Quartz shutdown task completes.
                        sched.Shutdown().Wait();
                    }
                }
                
                bIsManualRecorder_ = false;                
            }
            
            StopRecordProcess(lstTargetRecorder);

            if (bNeedShutdownProcess)
            {
                ShutdownRecordProcess(lstTargetRecorderAddin);
            }

            // The locals refer to the field lists, so this empties the bank itself; lstNowRecorder
            // may point to the same list.
            lstTargetRecorder.Clear();
            lstTargetRecorderAddin.Clear();
        }

        /// <summary>
        /// Starts a recording for every enabled camera, lasting from now until 10 seconds past the
        /// end of a slot, and logs a row for each. Manual calls end in the current slot. Scheduled
        /// calls (bIsManual false) fire 10 seconds before a boundary and add one slot, so they
        /// cover the whole next slot. Failures are caught per camera, so one bad device does not
        /// stop the rest.
        /// </summary>
        public void DoSchedule(int fNowPart, bool bIsManual)
        {
            // At 10:14:50 the slot is 614/15 = 40; a scheduled run makes it 41, so the recording
            // ends at 42*15 minutes plus 10 seconds, which is 10:30:10.
            int iNowMins = (DateTime.Now.Hour * 60 + DateTime.Now.Minute) / 15;
            if (!bIsManual) iNowMins++;

            // Reloads the devices and the status lists so row indices match the recorders used in
            // this run.
            GetCurrentEnableCamera();

            // Picks the bank GetAddInRecorder filled last: it flips the parity after filling, so
            // an odd progress means lstRecorder was just filled.
            if (iCurrentPrepareProgress % 2 == 1) lstNowRecorder = lstRecorder;
            else lstNowRecorder = lstRecorder2;

            for (int i = 0; i < dtMediaInfo.Rows.Count; i++)
            {
                DataRow drTmp = dtMediaInfo.Rows[i];

                // A failure to create the folder is only logged; the recording call below still
                // runs.
                if (!Directory.Exists(drTmp["recording_path"].ToString()))
                {
                    try
                    {
                        Directory.CreateDirectory(drTmp["recording_path"].ToString());
                    }
                    catch (Exception Ex)
                    {
                        Debug.WriteLine(Ex.Message);
                        Debug.WriteLine(Ex.Source);
                    }
                }

                string strDeviceId = drTmp["DeviceId"].ToString();
                string strRecordSrc = "";

                // Without a media server, the URL carries the camera's user and password, and CIF
                // replaces the channel with live/mpeg4. With one, 4CIF uses StreamingURL and every
                // other resolution uses ScaledStreamingURL.
                if (!bMediaServer_)
                { 
                    string strCh = drTmp["SourceCh"].ToString();
                    if (drTmp["record_resolution"].ToString() == "CIF")
                    {
                        strCh = "live/mpeg4";
                    }

                    strRecordSrc = string.Format("rtsp://{0}:{1}@{2}:{3}/{4}", drTmp["SourceUserId"], 
                                                                                drTmp["SourceUserPw"], 
                                                                                drTmp["SourceIp"], 
                                                                                drTmp["SourcePort"], 
                                                                                strCh);                    
                }
                else
                {
                    if (drTmp["record_resolution"].ToString() == "4CIF") strRecordSrc = drTmp["StreamingURL"].ToString();
                    else strRecordSrc = drTmp["ScaledStreamingURL"].ToString();
                }
                
                Debug.WriteLine(String.Format("DoSchedule, IPCam -> {0}, IP -> {1}, RecordSource -> {2}", drTmp["DeviceId"].ToString(), drTmp["SourceIp"].ToString(), MaskRecordSource(strRecordSrc)));

                DateTime dtRecordStart = DateTime.Now;
                DateTime dtRecordEnd = DateTime.Now;
                
                dtRecordEnd = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd 00:00:00"));
                dtRecordEnd = dtRecordEnd.AddMinutes((iNowMins + 1) * 15);
                dtRecordEnd = dtRecordEnd.AddSeconds(10);

                try
                {
                    Debug.WriteLine(String.Format("Add Schedule, Start Time -> {0}", dtRecordStart.ToString()));

                    // Row i goes to add-in i/32. If more cameras are enabled now than when the
                    // bank was filled, the index can run past the bank, and the exception is
                    // caught below.
                    lstNowRecorder[i / 32].RecordByMP4(strDeviceId, strRecordSrc, drTmp["recording_path"] + strDeviceId, dtRecordStart, dtRecordEnd, dtRecordEnd.Subtract(dtRecordStart).TotalSeconds);


                    Debug.WriteLine(String.Format("DoSchedule Record Ended, IPCam -> {0}, IP -> {1}, RecordSource -> {2}", drTmp["DeviceId"].ToString(), drTmp["SourceIp"].ToString(), MaskRecordSource(strRecordSrc)));

                    // The logged folder is recording_path + DeviceId\yyyy\MM\dd\HH of the start
                    // time, and the id logged is the joined device_id column.
                    string strRecordPath = drTmp["recording_path"] + strDeviceId + "\\" + dtRecordStart.ToString("yyyy") + "\\" + dtRecordStart.ToString("MM") +
                                        "\\" + dtRecordStart.ToString("dd") + "\\" + dtRecordStart.ToString("HH");
                    AddRecordPathtoDB(drTmp["device_id"].ToString(), strRecordPath, dtRecordStart);

                    Debug.WriteLine(String.Format("DoSchedule DB Insert Ended, IPCam -> {0}, IP -> {1}, RecordSource -> {2}", drTmp["DeviceId"].ToString(), drTmp["SourceIp"].ToString(), MaskRecordSource(strRecordSrc)));
                }
                catch (Exception Ex)
                {
                    Debug.WriteLine(Ex.Message);

                    // Only manual runs set bIsFull from this message; scheduled runs just log it.
                    if (bIsManual && Ex.Message.EndsWith("not enough")) bIsFull = true;

                    StreamWriter sw = new StreamWriter(Environment.CurrentDirectory + "\\logs\\ErrorRecordStatus.log", true);
                    sw.WriteLine(String.Format("{0} -> {1}", DateTime.Now.ToString(), Ex.Message));
                    sw.WriteLine(String.Format("{0} -> {1}", DateTime.Now.ToString(), Ex.StackTrace));
                    sw.Close();
                }
                
            }
        }

        /// <summary>
        /// Inserts one av_recording_log row. Backslashes and single quotes in the id and path are
        /// escaped before they go into the quoted SQL literals.
        /// </summary>
        private void AddRecordPathtoDB(string strDeviceId, string strFilePath, DateTime dtStartTime)
        {
            string strQuery = string.Format("INSERT INTO av_recording_log (device_id, start_time, recording_path) VALUES ('{0}', '{1}', '{2}')", strDeviceId.Replace("\\", "\\\\").Replace("'", "''"),
                                                                                                                                               dtStartTime.ToString("yyyy-MM-dd HH:mm:ss"),
                                                                                                                                               strFilePath.Replace("\\", "\\\\").Replace("'", "''"));
            da.AddInfoData(strQuery);
        }

        /// <summary>
        /// Restarts recording from scratch while holding syncRoot, so concurrent calls cannot
        /// interleave. It stops both banks and any scheduler, fills a fresh bank, records the
        /// current slot, then schedules three jobs that repeat every 15 minutes.
        /// </summary>
        public void StartManualRecorder()
        {
            lock (this.syncRoot)
            {
                bIsFull = false;
                StopManualRecorder(true, true);
                GetAddInRecorder();

                // Set before DoSchedule so Terminated states from this session already queue
                // retries.
                bIsManualRecorder_ = true;

                int iNowMins = (DateTime.Now.Hour * 60 + DateTime.Now.Minute) / 15;
                
                try
                {
                    // DoSchedule catches failures per camera; this catch covers failures outside
                    // that loop, such as the device query.
                    DoSchedule(iNowMins, true);
                }
                catch (Exception Ex)
                {
                    if (Ex.Message.EndsWith("not enough"))
                    {
                        bIsFull = true;
                    }

                    Debug.WriteLine(Ex.Message);
                    Debug.WriteLine(Ex.StackTrace);

                    StreamWriter sw = new StreamWriter(Environment.CurrentDirectory + "\\MelbeTraSys.log", true);
                    sw.WriteLine(String.Format("{0} -> {1}", DateTime.Now.ToString(), Ex.Message));
                    sw.Close();
                }
                
                // A new scheduler is created on each start; StopManualRecorder(true, true) above
                // shut down the previous one.
                schedFact = new StdSchedulerFactory();
                sched = schedFact.GetScheduler().GetAwaiter().GetResult();
                sched.Start();

                JobDetail job = new JobDetail("SchedulerRecorderJob", null, typeof(SchedulerManualRecorder));
                // Each job reads this instance back under typeof(Recorder).ToString(). The key
                // stored here is GetType().ToString(), which is the same string for a Recorder
                // instance.
                job.JobDataMap.Add(GetType().ToString(), this);

                JobDetail addinjob = new JobDetail("SchedulerAddInJob", null, typeof(SchedulerAddIn));
                addinjob.JobDataMap.Add(GetType().ToString(), this);

                JobDetail shutdownaddinjob = new JobDetail("SchedulerShutdownAddInJob", null, typeof(SchedulerShutdownAddIn));
                shutdownaddinjob.JobDataMap.Add(GetType().ToString(), this);

                Trigger trigRecord = new Trigger("t", Trigger.RepeatIndefinitely, TimeSpan.FromMinutes(15));
                Trigger trigAddIn = new Trigger("t", Trigger.RepeatIndefinitely, TimeSpan.FromMinutes(15));
                Trigger trigShutdownAddIn = new Trigger("t", Trigger.RepeatIndefinitely, TimeSpan.FromMinutes(15));

                // At 10:07 with Prepare 2 and Close 1, slot 40 puts the next boundary at 10:15.
                // The add-in job first fires at 10:13:00, the record job at 10:14:50 and the
                // shutdown job at 10:16:00. The add-in job must fire before the record job so
                // DoSchedule picks the new bank, and the shutdown job after it so it stops the
                // previous bank.
                trigRecord.StartTimeUtc = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 00:00:00")).AddMinutes((iNowMins + 1) * 15).AddSeconds(-10).ToUniversalTime();
                trigAddIn.StartTimeUtc = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 00:00:00")).AddMinutes(((iNowMins + 1) * 15 - iPrepareAddinMins)).ToUniversalTime();
                trigShutdownAddIn.StartTimeUtc = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 00:00:00")).AddMinutes((iNowMins + 1) * 15 + iCloseAddinMins).ToUniversalTime();

                trigRecord.Name = "myTrigger";
                trigAddIn.Name = "myAddinTrigger";
                trigShutdownAddIn.Name = "myShutdownAddinTrigger";

                sched.ScheduleJob(job, trigRecord);
                sched.ScheduleJob(addinjob, trigAddIn);
                sched.ScheduleJob(shutdownaddinjob, trigShutdownAddIn);                
            }
        }

        private void timerRetry_Tick(object sender, EventArgs e)
        {
            bool bRetry = true;
            for (int i = 0; i < lstRecorderStatusChange.Count; i++)
            {
                if (lstRecorderStatusChange[i] == StreamingServerStates.Error)
                {
                }
            }

            if (!bRetry)
            {
            }
        }
    }

    /// <summary>
    /// Quartz job fired 10 seconds before each slot boundary; scheduled mode makes DoSchedule
    /// record the whole next slot.
    /// </summary>
    public class SchedulerManualRecorder : IJob
    {
        public SchedulerManualRecorder()
        {

        }

        /// <summary>
        /// The method has no await, so DoSchedule runs synchronously on the Quartz worker thread
        /// and the returned task is already complete.
        /// </summary>
        public async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            Recorder localRecorder = context.JobDetail.JobDataMap.Get(typeof(Recorder).ToString()) as Recorder;
            localRecorder.DoSchedule(0, false);
        }
    }

    /// <summary>
    /// Quartz job fired Prepare minutes before each boundary to start the next bank of add-in
    /// processes.
    /// </summary>
    public class SchedulerAddIn : IJob
    {
        public SchedulerAddIn()
        {

        }

        public async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            Recorder localRecorder = context.JobDetail.JobDataMap.Get(typeof(Recorder).ToString()) as Recorder;
            localRecorder.GetAddInRecorder();
        }
    }

    /// <summary>
    /// Quartz job fired Close minutes after each boundary. A non-main stop ends only the bank at
    /// the current parity, which is the one replaced at the boundary, and leaves the scheduler
    /// running.
    /// </summary>
    public class SchedulerShutdownAddIn : IJob
    {
        public SchedulerShutdownAddIn()
        {

        }

        public async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            Recorder localRecorder = context.JobDetail.JobDataMap.Get(typeof(Recorder).ToString()) as Recorder;
            localRecorder.StopManualRecorder(false, true);
        }
    }
}
