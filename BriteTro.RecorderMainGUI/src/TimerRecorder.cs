/*
 * Drives schedule-based recording for every enabled camera. Camera rows are loaded into
 * dtMediaInfo, one recorder add-in process is started per 48 rows, and each camera gets 15-minute
 * recordings queued only for the quarter hours that its schedule row marks for today.
 * StartTimerRecorder starts the add-ins, queues the rest of today and logs any queuing error. It
 * then starts a Quartz scheduler whose job fires at each later midnight with this form in its data
 * map. GetCurrentEnableCamera must fill dtMediaInfo first, because both the add-in count and the
 * schedule loop read it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quartz;
using Quartz.Impl;
using Quartz.Job;
using DORSAZA.HostAddInViews;
using System.Configuration;
using MELBETRA.NVRSystem.DataAccessLibrary;
using System.AddIn.Hosting;
using Quartz.Util;

namespace BriteTro.RecorderMainGUI
{
    public partial class TimerRecorder : Form
    {
        #region Variable
        /// <summary>
        /// The RecordSeconds setting must exist in BriteTro.exe's config and parse as an integer,
        /// or construction fails.
        /// </summary>
        private MySQL_DataAccess da = new MySQL_DataAccess();
        /// <summary>
        /// Field initializers run before the constructor body, so this configuration is open when
        /// the constructor reads RecordSeconds.
        /// </summary>
        private Configuration config = ConfigurationManager.OpenExeConfiguration("BriteTro.exe");
        public int iRecordSeconds = 0;
        /// <summary>
        /// Row i of dtMediaInfo is recorded by entry i / 48, so entries must keep the order
        /// GetAddInTimerRecorder creates them in.
        /// </summary>
        public List<IAddInRecorder> lstTimerRecorder = new List<IAddInRecorder>();
        public List<AddInProcess> lstTimerRecorderAddIns = new List<AddInProcess>();
        public DataTable dtMediaInfo = new DataTable();
        public bool bIsTimerRecorder_ = false;
        /// <summary>
        /// Set when queuing fails with a message ending in "not enough", and reset on each start.
        /// </summary>
        public bool bIsFull = false;
        private object syncRoot = new Object();

        private ISchedulerFactory schedFact;
        /// <summary>
        /// Stays null until the first start, which StopTimerRecorder checks before asking whether
        /// it is started.
        /// </summary>
        private IScheduler sched;
        #endregion Variable

        #region Construct
        public TimerRecorder()
        {
            iRecordSeconds = Convert.ToInt32(config.AppSettings.Settings["RecordSeconds"].Value);

            InitializeComponent();
        }
        #endregion Construct

        /// <summary>
        /// Replaces dtMediaInfo with every enabled camera and its joined rows, and returns the
        /// count. LEFT JOINs keep cameras whose later rows are missing, leaving those columns null.
        /// </summary>
        public int GetCurrentEnableCamera()
        {
            string sGetInfo = string.Format(@"SELECT * FROM avmediaserver AS A " +
                "LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id " +
                "LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id " +
                "LEFT JOIN av_recording_info AS D ON C.recording_id = D.recording_id " +
                "WHERE FlagEnabled = '1'");

            dtMediaInfo = da.GetInfoData(sGetInfo).Tables[0];

            return dtMediaInfo.Rows.Count;
        }

        /// <summary>
        /// Queues code with BeginInvoke when called off ctl's thread, and otherwise runs it inline.
        /// </summary>
        private void UIThreadWork(Control ctl, MethodInvoker code)
        {
            if (ctl.InvokeRequired) ctl.BeginInvoke(code);
            else code();
        }

        private void recorder_RecorderException(object sender, RecorderExceptionEventArgs e)
        {
            int i = 0;
            while (i < lstTimerRecorder.Count)
            {
                i++;
            }
        }

        //初始化AddIn
        void GetAddInTimerRecorder()
        {
            // Starts (rows / 48) + 1 add-ins in separate processes. For example, 100 cameras give
            // 2 + 1 = 3, and 20 cameras give 1.
            for (int i = 0; i < (dtMediaInfo.Rows.Count / 48) + 1; i++)
            {
                IAddInRecorder recorder = null;
                if (recorder == null)
                {
                    AddInProcess process = new AddInProcess();
                    process.Start();
                    // Uses the first token found. With none, a message box appears and tokens[0]
                    // throws.
                    var tokens = GetAddInTokens(typeof(IAddInRecorder));
                    recorder = tokens[0].Activate<IAddInRecorder>(process, AddInSecurityLevel.FullTrust);

                    recorder.Init(null, false);

                    recorder.RecorderException += new EventHandler<RecorderExceptionEventArgs>(recorder_RecorderException);

                    lstTimerRecorderAddIns.Add(process);
                }

                lstTimerRecorder.Add(recorder);
            }
        }

        /// <summary>
        /// Looks in Pipeline under the current working directory, so the result depends on where
        /// the process was started.
        /// </summary>
        static Collection<AddInToken> GetAddInTokens(Type t)
        {
            // Find exe's add-in token.
            string path = Path.Combine(Environment.CurrentDirectory, "Pipeline");
            var tokens = AddInStore.FindAddIns(t, path);

            if (tokens.Count == 0)
            {
                MessageBox.Show("No Add-In Tokens were found.");
            }
            return tokens;
        }

        /// <summary>
        /// Shuts the scheduler down before stopping the recorders and then their processes. It
        /// clears both lists so the next start indexes from 0.
        /// </summary>
        public void StopTimerRecorder()
        {
            if (sched != null)
            {
                if (sched.IsStarted)
                {
                    sched.Shutdown();
                }
            }

            if (lstTimerRecorder.Count > 0)
            {
                for (int i = 0; i < lstTimerRecorder.Count; i++)
                    lstTimerRecorder[i].Stop(null);
            }

            if (lstTimerRecorderAddIns.Count > 0)
            {
                for (int i = 0; i < lstTimerRecorderAddIns.Count; i++)
                    lstTimerRecorderAddIns[i].Shutdown();
            }

            lstTimerRecorder.Clear();
            lstTimerRecorderAddIns.Clear();
            bIsTimerRecorder_ = false;
        }

        //Start Timer Recorder
        public void StartTimerRecorder()
        {
            // Add-ins are appended to the lists, so any left from an earlier start remain until
            // StopTimerRecorder clears them.
            GetAddInTimerRecorder();
            bIsTimerRecorder_ = true;
            bIsFull = false;


            // Gives the quarter hour in progress. At 14:37 it is 877 / 15 = 58, the 14:30 slot, so
            // that slot is still queued if its flag is set.
            int fNowPart = ((DateTime.Now.Hour * 60) + DateTime.Now.Minute) / 15;

            try
            {
                DoSchedule(fNowPart, false);
            }
            catch (Exception e)
            {
                // Errors are logged to MelbeTraSys.log in the working directory, not rethrown, and
                // the scheduler below starts either way.
                if (e.Message.EndsWith("not enough"))
                {
                    bIsFull = true;
                }
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.StackTrace);
                var w = new StreamWriter(Environment.CurrentDirectory + "\\MelbeTraSys.log", true);
                w.WriteLine("{0}{1}", DateTime.Now.ToString(), e.Message);
                w.Close();
            }

            //Quartz
            schedFact = new StdSchedulerFactory();
            sched = schedFact.GetScheduler();
            sched.Start();

            JobDetail job = new JobDetail("myTimerJob", null, typeof(SchedulerTimerRecorder));
            // The job reads this form from its data map, keyed by the runtime type's full name.
            job.JobDataMap.Add(this.GetType().ToString(), this);

            //發送Schedule時間
            Trigger trigger = TriggerUtils.MakeDailyTrigger(0, 0);
            // The first firing of the daily 00:00 trigger is the next local midnight in UTC,
            // because today's slots were queued above.
            trigger.StartTimeUtc = Convert.ToDateTime(DateTime.Today.AddDays(1).ToString("yyyy-MM-dd 00:00:00")).ToUniversalTime();
            trigger.Name = "myTimerTrigger";
            sched.ScheduleJob(job, trigger);
        }

        /// <summary>
        /// For each camera, reads today's flags from its schedule row and queues a 15-minute
        /// recording on add-in i / 48 for each flagged slot from fNowPart onward.
        /// </summary>
        public void DoSchedule(int fNowPart, bool bIsManual)
        {
            #region foreach DataTable Device
            for (int i = 0; i < dtMediaInfo.Rows.Count; i++)
            {
                DataRow rmediainfo = dtMediaInfo.Rows[i];

                if (!Directory.Exists(rmediainfo["recording_path"].ToString()))
                {
                    try
                    {
                        Directory.CreateDirectory(rmediainfo["recording_path"].ToString());
                    }
                    catch (Exception e)
                    {
                    }
                }

                string videoId = rmediainfo["DeviceId"].ToString();

                string sUrl = string.Format("rtsp://{0}:{1}@{2}:{3}/{4}", rmediainfo["SourceUserId"], rmediainfo["SourceUserPw"], rmediainfo["SourceIp"], rmediainfo["SourcePort"], rmediainfo["SourceCh"]);
                string sToday;
                string sSchId;
                string sSchedule;
                string[] sScheduleList;

                #region Record Schedule Calendar
                // The day column is the enum name's first three letters in lowercase, so Wednesday
                // gives wed.
                sToday = DateTime.Today.DayOfWeek.ToString().ToLower().Substring(0, 3);
                sSchId = rmediainfo["schedule_id"].ToString();

                // schedule_id is placed inside the SQL text, so backslashes and single quotes are
                // doubled to keep it within the MySQL string literal.
                sSchedule = string.Format("SELECT {0} FROM av_recording_schedule WHERE schedule_id = '{1}'", sToday, sSchId.Replace("\\", "\\\\").Replace("'", "''"));
                // This expects one row whose day column holds comma-separated flags, one per
                // quarter hour, and a camera with no row is skipped. For example, "0,0,1" queues only
                // 00:30 to 00:45.
                DataTable dtSchedule = da.GetInfoData(sSchedule).Tables[0];
                if (dtSchedule.Rows.Count == 0) continue;
                sScheduleList = dtSchedule.Rows[0][0].ToString().Split(new char[] { ',' }); ;

                // Slots before fNowPart are skipped, and a list shorter than fNowPart queues
                // nothing. An entry that does not parse as a 16-bit integer throws, which ends
                // scheduling for this camera and all later ones.
                for(int n = fNowPart; n < sScheduleList.Length; n++){
                    if (Convert.ToInt16(sScheduleList[n]) == 1)
                    {
                        DateTime dtNow = DateTime.Now;
                        dtNow = DateTime.Parse(dtNow.ToString("yyyy-MM-dd 00:00:00"));
                        // Slot n starts n * 15 minutes after today's local midnight, so slot 58
                        // starts at 14:30.
                        DateTime dtNowRec = dtNow.AddMinutes(n * 15);

                        try
                        {
                            this.lstTimerRecorder[i / 48].Record(videoId, sUrl, rmediainfo["recording_path"].ToString() + videoId, dtNowRec, dtNowRec.AddMinutes(15), 900);
                        }
                        catch (Exception e)
                        {
                            // Unlike the manual recorder, there is no disk cleanup or retry here.
                            // StartTimerRecorder catches the error, and later cameras stay
                            // unqueued.
                            throw e;
                        }
                    }
                }
            }

            #endregion

            #endregion foreach DataTable Device
        }

        /// <summary>
        /// For each camera folder recording_path\device_id, walks year and month folders
        /// oldest-created first. It deletes the oldest-created day folder in each month, so one
        /// pass removes at most one day per month folder.
        /// </summary>
        public void ControlDiskSpace()
        {
            for (int i = 0; i < dtMediaInfo.Rows.Count; i++)
            {

                DataRow rmediainfo = dtMediaInfo.Rows[i];
                string sPath = rmediainfo["recording_path"].ToString() + "\\" + rmediainfo["device_id"].ToString();

                if (Directory.Exists(sPath))
                {
                    string[] sDirYears = Directory.GetDirectories(sPath);
                    var YearCreateTime = from YearDir in sDirYears
                                         orderby new DirectoryInfo(YearDir).CreationTime
                                         select YearDir;//結果排序，由小至大 

                    foreach (string sDirYear in YearCreateTime)
                    {
                        string[] sDirMon = Directory.GetDirectories(sDirYear);
                        var MonthCreateTime = from MonthDir in sDirMon
                                              orderby new DirectoryInfo(MonthDir).CreationTime
                                              select MonthDir;//結果排序，有小至大 

                        foreach (string sDirMonth in MonthCreateTime)
                        {
                            string[] sDirDay = Directory.GetDirectories(sDirMonth);
                            var DayCreateTime = from DayDir in sDirDay
                                                orderby new DirectoryInfo(DayDir).CreationTime
                                                select DayDir;//結果排序，有小至大 
                            // An empty month folder is skipped. Other errors are logged and
                            // rethrown, ending the pass.
                            if (!DayCreateTime.Any()) continue;
                            try
                            {
                                Directory.Delete(DayCreateTime.First(), true);
                            }
                            catch (Exception e)
                            {

                                var w = new StreamWriter(Environment.CurrentDirectory + "\\MelbeTraSys.log", true);
                                w.Write(string.Format("{0} -> {1}", DateTime.Now.ToString(), e.Message));
                                w.Close();

                                throw e;
                            }
                        }
                    }
                }
            }
        }
    }
}
