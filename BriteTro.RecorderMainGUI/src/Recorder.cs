/*
 * Drives manual recording for every enabled camera. Camera rows are loaded into dtMediaInfo, one
 * recorder add-in process is started per block of 48 rows, and each camera gets a 15-minute
 * recording queued for every quarter hour left in the current day. StartManualRecorder does this
 * in a fixed order under a lock: it tears down the previous add-ins and scheduler, starts new
 * add-ins, queues the recordings, then starts a Quartz scheduler whose job fires at each later
 * midnight with this form in its data map. GetCurrentEnableCamera must fill dtMediaInfo first,
 * because both the add-in count and the per-camera loop read it. When a queue call fails,
 * ControlDiskSpace deletes old day folders and the call is retried once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Configuration;
using System.AddIn.Hosting;
using System.IO;
using System.Data;
using MELBETRA.NVRSystem.DataAccessLibrary;
using DORSAZA.HostAddInViews;
using Quartz;
using Quartz.Util;
using Quartz.Impl;
using Quartz.Job;
using System.Diagnostics;

namespace BriteTro.RecorderMainGUI
{
    public partial class Recorder : Form
    {
        #region Variable
        /// <summary>
        /// The RecordSeconds setting must exist in BriteTro.exe's config and parse as an integer,
        /// or the form cannot be constructed.
        /// </summary>
        private MySQL_DataAccess da = new MySQL_DataAccess();
        /// <summary>
        /// Field initializers run before the constructor body, so this configuration is already
        /// open when the constructor reads RecordSeconds.
        /// </summary>
        private Configuration config = ConfigurationManager.OpenExeConfiguration("BriteTro.exe");
        public int iRecordSeconds = 0;
        /// <summary>
        /// Row i of dtMediaInfo is recorded by entry i / 48, so entries must stay in the order
        /// GetAddInRecorder creates them.
        /// </summary>
        public List<IAddInRecorder> lstRecorder = new List<IAddInRecorder>();
        /// <summary>
        /// The hosting processes are kept apart from the recorders so that StopManualRecorder can
        /// stop every recorder before shutting down its process.
        /// </summary>
        public List<AddInProcess> lstRecorderAddIns = new List<AddInProcess>();
        public DataTable dtMediaInfo = new DataTable();
        /// <summary>
        /// Set in StartManualRecorder as soon as the add-ins exist, even if queuing then fails.
        /// Cleared by StopManualRecorder.
        /// </summary>
        public bool bIsManualRecorder_ = false;
        /// <summary>
        /// Set when queuing fails with a message ending in "not enough", and reset at the start of
        /// each StartManualRecorder.
        /// </summary>
        public bool bIsFull = false;
        private object syncRoot = new Object();

        private ISchedulerFactory schedFact;
        /// <summary>
        /// Stays null until the first start, which is why StopManualRecorder checks it before
        /// asking whether it is started.
        /// </summary>
        private IScheduler sched;
        #endregion

        #region Construct
        public Recorder()
        {
            iRecordSeconds = Convert.ToInt32(config.AppSettings.Settings["RecordSeconds"].Value);

            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Replaces dtMediaInfo with every enabled camera joined to its privilege, additional and
        /// recording-info rows, and returns the row count. Because the joins are LEFT JOINs, a
        /// camera without those rows is still returned, with columns such as recording_path left
        /// null.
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
        /// From a thread other than the one that owns ctl, code is queued with BeginInvoke and this
        /// returns at once. On the owning thread, code runs inline.
        /// </summary>
        private void UIThreadWork(Control ctl, MethodInvoker code)
        {
            if (ctl.InvokeRequired) ctl.BeginInvoke(code);
            else code();
        }

        private void recorder_RecorderException(object sender, RecorderExceptionEventArgs e)
        {
            int i = 0;
            while (i < lstRecorder.Count)
                    {
                        i++;
                    }
        }
       
        //初始化AddIn
        void GetAddInRecorder()
        {
             // Starts (rows / 48) + 1 add-ins, each in its own process. For example, 0 to 47
             // cameras give 1 add-in, and 100 cameras give 100 / 48 = 2, plus 1, for 3.
             for (int i = 0; i < (dtMediaInfo.Rows.Count / 48) + 1; i++)
             {
                 IAddInRecorder recorder = null;
                    if (recorder == null)
                    {
                        AddInProcess process = new AddInProcess();
                        process.Start();
                        // The first token found is used. If there are none, a message box is shown
                        // and indexing tokens[0] then throws.
                        var tokens = GetAddInTokens(typeof(IAddInRecorder));
                        recorder = tokens[0].Activate<IAddInRecorder>(process, AddInSecurityLevel.FullTrust);

                        recorder.RecorderException += new EventHandler<RecorderExceptionEventArgs>(recorder_RecorderException);

                        recorder.Init(null, false);

                        lstRecorderAddIns.Add(process);
                    }
                    lstRecorder.Add(recorder);
            }
        }

        /// <summary>
        /// Searches the Pipeline folder under the current working directory, so the result depends
        /// on where the process was started.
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
        /// Shuts the Quartz scheduler down first so no further midnight runs start, then stops each
        /// recorder, then ends their processes. Emptying the lists lets the next start rebuild them
        /// from index 0.
        /// </summary>
        public void StopManualRecorder()
        {
            if ( sched != null ) {
                if ( sched.IsStarted ) {
                    sched.Shutdown();
                }
            }

            if (lstRecorder.Count > 0)
            {
				int n = 0;
                while(n < lstRecorder.Count)
                {
                    lstRecorder[n].Stop(null);
                    n++;
                }
            }
            
            if (lstRecorderAddIns.Count > 0)
            {
                for (int i = 0; i < lstRecorderAddIns.Count; i++)
                    lstRecorderAddIns[i].Shutdown();
            }

            lstRecorder.Clear();
            lstRecorderAddIns.Clear();
            bIsManualRecorder_ = false;
        }

        /// <summary>
        /// For each camera row, queues one recording per quarter-hour slot from fNowPart through
        /// slot 95, the last of the day's 96 slots, on add-in i / 48. For example, row 50 uses
        /// lstRecorder[1].
        /// </summary>
        public void DoSchedule(int fNowPart, bool bIsManual)
        {
            #region foreach DataTable Device
            for (int i = 0; i < dtMediaInfo.Rows.Count; i++)
            {
                DataRow rmediainfo = dtMediaInfo.Rows[i];
                
                // A folder that cannot be created is ignored, and the recording calls below still
                // receive the path.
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

                #region Record Calendar
                sToday = DateTime.Today.DayOfWeek.ToString().ToLower().Substring(0, 3);
                sSchId = rmediainfo["record_on"].ToString();
                        
                for(int n = fNowPart; n < 96; n++){
                    DateTime dtNow = DateTime.Now;
                    // Formatting to a midnight string and parsing it back gives today's local
                    // midnight. Slot n then starts n * 15 minutes later, so slot 38 starts at
                    // 09:30.
                    dtNow = DateTime.Parse(dtNow.ToString("yyyy-MM-dd 00:00:00"));
                    DateTime dtNowRec = dtNow.AddMinutes(n * 15);
               
                    try
                    {
                        Debug.WriteLine(string.Format("Add Schedule, Start Time -> {0}", dtNowRec.ToString()));
                        // Each call covers a start time to 15 minutes later, with 900 seconds (15
                        // * 60) as the length. The output path is recording_path with the device
                        // id appended directly.
                        this.lstRecorder[i / 48].Record(videoId, sUrl, rmediainfo["recording_path"].ToString() + videoId, dtNowRec, dtNowRec.AddMinutes(15), 900);
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine(e.Message);
                        // The same slot is retried once after freeing disk space. A second failure
                        // leaves this method, so later slots and cameras are not queued.
                        ControlDiskSpace();
                        this.lstRecorder[i / 48].Record(videoId, sUrl, rmediainfo["recording_path"].ToString() + videoId, dtNowRec, dtNowRec.AddMinutes(15), 900);
                    }
                }
            }

            #endregion

            

            #endregion foreach DataTable Device
        }

        //Start Manual Recorder
        public void StartManualRecorder()
        {
            lock (syncRoot)
            {
                bIsFull = false;
                // Stopping first discards the add-ins and scheduler left from any earlier start,
                // so repeated starts do not add processes.
                StopManualRecorder();
                GetAddInRecorder();
                bIsManualRecorder_ = true;
                // Gives the quarter hour now in progress. At 14:37 it is (14 * 60 + 37) / 15 = 877
                // / 15 = 58, the 14:30 slot, so the current partial quarter is queued as well.
                int fNowPart = ((DateTime.Now.Hour * 60) + DateTime.Now.Minute) / 15;

                try
                {
                    DoSchedule(fNowPart, true);
                }
                catch (Exception e)
                {
                    // Queuing errors are not rethrown. Each one is appended to MelbeTraSys.log in
                    // the working directory, and the scheduler below still starts.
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

                JobDetail job = new JobDetail("myJob", null, typeof(SchedulerManualRecorder));
                // The job gets this form from its data map, keyed by the runtime type's full name.
                job.JobDataMap.Add(this.GetType().ToString(), this);

                //發送Schedule時間
                Trigger trigger = TriggerUtils.MakeDailyTrigger(0, 0);
                // This daily 00:00 trigger first fires at the next local midnight, converted to
                // UTC. Today's remaining slots were already queued above.
                trigger.StartTimeUtc = Convert.ToDateTime(DateTime.Today.AddDays(1).ToString("yyyy-MM-dd 00:00:00")).ToUniversalTime();
                trigger.Name = "myTrigger";
                sched.ScheduleJob(job, trigger);
            }
        }
       
        /// <summary>
        /// For each camera folder recording_path\device_id, walks year folders and then month
        /// folders, each sorted oldest-created first. In every month it deletes that month's
        /// oldest-created day folder. One pass removes at most one day per month, so a camera with
        /// three month folders loses up to three day folders.
        /// </summary>
        public void ControlDiskSpace()
        {
            Debug.WriteLine("Trying Control Disk Space..");
            for (int i = 0; i < dtMediaInfo.Rows.Count; i++)
            {

                DataRow rmediainfo = dtMediaInfo.Rows[i];
                string sPath = rmediainfo["recording_path"].ToString() + "\\" + rmediainfo["device_id"].ToString();

                Debug.WriteLine(string.Format("Finding Path -> {0}..", sPath));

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
                            // rethrown, ending the pass for all remaining cameras.
                            if (!DayCreateTime.Any()) continue;
                            try
                            {
                                Debug.WriteLine("Deleting Folder : " + DayCreateTime.First().ToString());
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
