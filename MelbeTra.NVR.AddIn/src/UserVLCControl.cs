/*
 * Wraps a VideoLan media player in a WinForms user control exposed as the "VLC Player" add-in.
 * Public commands such as pause, rate, position, trick play and snapshot do not call the player
 * directly. Each one queues a work item on a SmartThreadPool whose concurrency is 1, so commands
 * run one after another in the order they were queued, and most of them then hand the player call
 * to the AppDispatcher. Player events write shared fields (vlcState, CurrentVideoTime,
 * videoLength), and the getters read those fields. Play(mrlList, ...) has to run first: it calls
 * InitVLC, which builds the player on this control's window handle, and until then IsPlayerEnabled
 * is false and commands do nothing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.AddIn;
using DORSAZA.AddInViews;
using System.Timers;
using VideoLan;
using Amib.Threading;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using MELBETRA.NVR.AOP;
using MelbeTra.NVR.AddIn.Util;
using log4net;

namespace MelbeTra.NVR.AddIn
{
    [AddIn("VLC Player")]
    public partial class UserVLCControl : UserControl, IAddInPlayer
    {
        /// <summary>
        /// Static, so every instance shares it, including the static WindowEnumProc; the static
        /// constructor names it after the declaring type.
        /// </summary>
        static ILog log;
        /// <summary>
        /// Playback Speed
        /// </summary>
        int speed = 1;
        /// <summary>
        /// The 200 ms tick drives trick play. On each tick timerFfRewind_Elapsed moves the time by
        /// speed*200 ms, so a speed of 4 advances 800 ms per tick and a speed of -2 goes back 400
        /// ms.
        /// </summary>
        System.Timers.Timer timerFfRewind = new System.Timers.Timer(200);
        /// <summary>
        /// Static, so all instances share this lock; it guards InitVLC, Length, the file check in
        /// Play and the stop flag in Stop.
        /// </summary>
        private static readonly object syncRoot = new object();
        /// <summary>
        /// InitVLC creates this client together with VlcPlayer and nulls both together, which is
        /// why IsPlayerEnabled checks both.
        /// </summary>
        private VideoLanClient Vlc;
        /// <summary>
        /// Static and overwritten by every constructor with AppDispatcher.Current, so all instances
        /// dispatch through the dispatcher of the most recent one.
        /// </summary>
        private static AppDispatcher ad;
        private VlcMediaPlayer VlcPlayer;
        private STPStartInfo stpInfo = null;
        /// <summary>
        /// Created in the constructor with Concurrency 1, so queued commands run one at a time and
        /// in order.
        /// </summary>
        private SmartThreadPool stp = null;
        /// <summary>
        /// Shown as the on-screen message once playback reaches Playing; Play fills it in if it is
        /// empty.
        /// </summary>
        private string _title = "";
        /// <summary>
        /// Media built for the first MRL of the last Play call; it is disposed right after it is
        /// loaded into the player.
        /// </summary>
        private VlcMedia desc;

        /// <summary>
        /// Clip length in milliseconds, and -1 while unknown. It is set by Helper.CheckVideoFile
        /// for MRLs that contain neither "rtsp" nor "http", and in PS mode it is lowered to the
        /// player's Length once playback starts.
        /// </summary>
        private long videoLength = -1;

        /// <summary>
        /// Copied from the flagPS argument of Play. While it is set, the player only counts as
        /// enabled once videoLength is known.
        /// </summary>
        private Boolean _flagPS = false;

        /// <summary>
        /// Last state reported by StateChanged. Rate and Position act only while it is Playing,
        /// Opening, Buffering or Stopped.
        /// </summary>
        private VlcState vlcState = VlcState.NothingSpecial;
        /// <summary>
        /// Boxed bool. Stop sets it to true and Play sets it back to false, and most commands
        /// return early while it is true.
        /// </summary>
        private object flagProcessStop = false;

        /// <summary>
        /// Value the Position getter falls back to when the player is not enabled. Stop sets -1,
        /// Play sets 0 or -1, and the StateChanged handler sets -2.
        /// </summary>
        private long CurrentVideoPosition = 0;
        /// <summary>
        /// Milliseconds, cached from TimeChanged only in PS mode with a positive length; the
        /// Position getter converts it to seconds.
        /// </summary>
        private long CurrentVideoTime = 0;
        /// <summary>
        /// Needs both the client and the player to exist. In PS mode it also needs a known length,
        /// so with _flagPS true and videoLength -1 it returns false even when a player exists.
        /// </summary>
        private Boolean IsPlayerEnabled()
        {
            Boolean flagResult = false;
            if (this._flagPS && this.videoLength == -1)
                return flagResult;
            if (this.Vlc != null)
                if (this.VlcPlayer != null)
                    flagResult = true;
            return flagResult;
        }

        /// <summary>
        /// Pauses Playback.
        /// </summary>
        public void Pause()
        {
            // Queued first, then dispatched. Exceptions are logged rather than thrown, because the
            // caller has already returned.
            stp.QueueWorkItem(new WorkItemCallback(delegate(object state)
            {
                ad.DoWork(new Worker(delegate()
                {
                    try
                    {
                        if (IsPlayerEnabled())
                            VlcPlayer.Pause();
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine(e.Message);
                        Debug.WriteLine(e.StackTrace);
                        log.Error("Pause", e);
                    }
                }));
                return null;
            }), null);
        }

        /// <summary>
        /// Rewind.
        /// </summary>
        public void Rewind()
        {
            // Adjusts the trick-play multiplier towards rewind. Tracing it: 1 becomes -2, then -4,
            // -8 and -16, where it stays. A positive speed above 1 is halved instead, so 8 becomes
            // 4, then 2, then 1. The timer is stopped before the change and restarted after it,
            // which also resets the 200 ms interval.
            stp.QueueWorkItem(new WorkItemCallback(delegate(object state)
            {
                ad.DoWork(new Worker(delegate()
                {
                    try
                    {
                        timerFfRewind.Stop();
                        if (speed < 0)
                        {
                            // Caps rewind at -16; at that value a further Rewind leaves speed
                            // unchanged.
                            if (speed > -16)
                            {
                                speed *= 2;
                            }
                        }
                        else if (speed == 1)
                        {
                            speed = -2;
                        }
                        else if (speed > 1)
                        {
                            speed /= 2;
                        }
                        else
                            speed = 1;
                        timerFfRewind.Start();
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine(e.Message);
                        Debug.WriteLine(e.StackTrace);
                        log.Error("Rewind", e);
                    }
                }));
                return null;
            }), null);
        }

        /// <summary>
        /// Fast Playback.
        /// </summary>
        public void Fast()
        {
            // Changes the player's native playback rate, not the timer-driven speed. It only acts
            // while playing and doubles the rate up to 16, so 1 goes to 2, 4, 8 and 16, and at 16
            // it does nothing more.
            lock (this.flagProcessStop)
            {
                if ((bool)this.flagProcessStop)
                    return;
            }
            stp.QueueWorkItem(new WorkItemCallback(delegate(object state)
            {
                ad.DoWork(new Worker(delegate()
                {
                    if (IsPlayerEnabled())
                    {
                        if (VlcPlayer.IsPlaying())
                        {
                            if (VlcPlayer.Rate < 16)
                                VlcPlayer.Rate *= 2;
                        }
                    }
                }));
                return null;
            }), null);
        }

        /// <summary>
        /// Slower Playback.
        /// </summary>
        public void Slower()
        {
            // Halves the native rate down to a floor of 0.0625, so 0.125 becomes 0.0625 and the
            // next call leaves it there.
            lock (this.flagProcessStop)
            {
                if ((bool)this.flagProcessStop)
                    return;
            }
            stp.QueueWorkItem(new WorkItemCallback(delegate(object state)
            {
                ad.DoWork(new Worker(delegate()
                {
                    if (IsPlayerEnabled())
                    {
                        if (VlcPlayer.IsPlaying())
                        {
                            if (VlcPlayer.Rate > 0.0625)
                                VlcPlayer.Rate /= 2;
                        }
                    }
                }));
                return null;
            }), null);
        }

        /// <summary>
        /// Capture Image.( Maybe this video format can't be self-replying )
        /// </summary>
        /// <param name="file">File path</param>
        /// <param name="width">Image width</param>
        /// <param name="height">Image height</param>
        public void SnapShot(string file, uint width, uint height)
        {
            // Does nothing after Stop or when the player is not playing; the width and height are
            // passed straight to the player's TakeSnapShot.
            lock (this.flagProcessStop)
            {
                if ((bool)this.flagProcessStop)
                    return;
            }
            stp.QueueWorkItem(new WorkItemCallback(delegate(object state)
            {
                ad.DoWork(new Worker(delegate()
                {
                    if (IsPlayerEnabled())
                    {
                        if (VlcPlayer.IsPlaying())
                        {
                            VlcPlayer.Video.TakeSnapShot(file, width, height);
                        }
                    }
                }));
                return null;
            }), null);
        }

        /// <summary>
        /// Playback Rate( 1 , 2, 4, 8, 16 ...)
        /// </summary>
        public float Rate
        {
            // Reads the player on the caller's thread with no queueing. It returns 1 when stopped,
            // when disabled or in any state other than the four listed.
            get
            {
                float result = 1;
                lock (this.flagProcessStop)
                {
                    if ((bool)this.flagProcessStop)
                        return 1;
                }
                if (IsPlayerEnabled())
                {
                    if (vlcState == VlcState.Playing || vlcState == VlcState.Opening || vlcState == VlcState.Buffering || vlcState == VlcState.Stopped)
                        result = VlcPlayer.Rate;
                }
                return result;
            }
            set
            {
                // The value is applied only if it exactly equals an entry in the table, so 0.5 is
                // applied and 3 is silently ignored. The work is queued but not dispatched.
                stp.QueueWorkItem(new WorkItemCallback(delegate(object state)
                {
                    float defaultRate = 1;
                    float[] rates = new float[] { 1, 2, 4, 8, 16, 0.5F, 0.25F, 0.125F, 0.0625F };
                    Boolean flagCheck = false;
                    foreach (float rate in rates)
                    {
                        if (rate == value)
                        {
                            flagCheck = true;
                        }
                    }
                    if (IsPlayerEnabled() && flagCheck)
                    {
                        if (vlcState == VlcState.Playing || vlcState == VlcState.Opening || vlcState == VlcState.Buffering || vlcState == VlcState.Stopped)
                            VlcPlayer.Rate = value;
                    }
                    return null;
                }), null);
            }
        }
        /// <summary>
        /// Caches the player time so that the Position getter can answer without calling the
        /// player.
        /// </summary>
        void VlcPlayer_TimeChanged(object sender, TimeChangedEventArgs e)
        {
            lock (this.flagProcessStop)
            {
                if ((bool)this.flagProcessStop)
                    return;
            }
            stp.QueueWorkItem(new WorkItemCallback(delegate(object state)
            {
                // Only PS playback with a positive length records the time, so in other modes the
                // Position getter has no fresh time to convert.
                if (this._flagPS && this.videoLength > 0)
                {
                    if (IsPlayerEnabled())
                    {
                        try
                        {
                            this.CurrentVideoTime = VlcPlayer.Time;
                        }
                        catch (Exception ee)
                        {
                            log.Error("VlcPlayer_TimeChanged", ee);

                        }
                    }
                }
                return null;
            }), null);
        }
        /// <summary>
        /// Playback position (second)
        /// </summary>
        public int Position
        {
            // Returns seconds. It returns -1 when the length is unknown in PS mode or after Stop,
            // and 0 when enabled but in another state. When the player is not enabled it returns
            // CurrentVideoPosition, which can be -1 or -2.
            get
            {
                int result = 0;
                if (this.videoLength <= 0 && this._flagPS)
                {
                    return -1;
                }
                lock (this.flagProcessStop)
                {
                    if ((bool)this.flagProcessStop)
                        return -1;
                }
                try
                {
                    if (IsPlayerEnabled())
                    {
                        if (vlcState == VlcState.Playing || vlcState == VlcState.Opening || vlcState == VlcState.Buffering || vlcState == VlcState.Stopped)
                        {
                            // SetTime in this trace is result, which is still 0 at this point.
                            Debug.WriteLine(
                                                        string.Format("UserVLCControl CurrentTime={0}, SetTime={1} , VideoLength={2}, VLCVideoLength={3}"
                                                                      , VlcPlayer.Time
                                                                      , result
                                                                      , this.videoLength
                                                                      , this.VlcPlayer.Length));
                            // Milliseconds to seconds rounded to nearest, so 65400 becomes 65.4
                            // and then 65.
                            result = Convert.ToInt32((this.CurrentVideoTime / 1000.0F));
                        }
                        return result;
                    }
                    return Convert.ToInt32(this.CurrentVideoPosition);
                }
                catch (Exception e)
                {
                    log.Error("Get Position", e);
                }
                return Convert.ToInt32(this.CurrentVideoPosition);
            }
            set
            {
                lock (this.flagProcessStop)
                {
                    if ((bool)this.flagProcessStop)
                        return;
                }
                stp.QueueWorkItem(new WorkItemCallback(delegate(object state)
                {
                    try
                    {
                        // Seconds to milliseconds, so a value of 90 seeks to 90000.
                        long selTime = value * 1000;
                        if (IsPlayerEnabled())
                        {
                            if (vlcState == VlcState.Playing || vlcState == VlcState.Opening || vlcState == VlcState.Buffering || vlcState == VlcState.Stopped)
                            {
                                log.DebugFormat(
                                       string.Format("UserVLCControl CurrentTime={0}, SetTime={1} , VideoLength={2}, VLCVideoLength={3}"
                                                     , VlcPlayer.Time
                                                     , selTime
                                                     , this.videoLength
                                                     , this.VlcPlayer.Length));
                                VlcPlayer.Time = selTime;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error("Set Position", e);
                    }
                    return null;
                }), null);
            }
        }

        /// <summary>
        /// Length (second)
        /// </summary>
        public long Length
        {
            // Seconds, and only in PS mode with an enabled player; otherwise -1. For example,
            // 125000 ms gives 125.
            get
            {
                long r;
                lock (syncRoot)
                {
                    if (IsPlayerEnabled() && this._flagPS)
                        r = Convert.ToInt64(videoLength / 1000.0F);
                    else
                        r = -1;
                }
                return r;
            }
        }
        /// <summary>
        /// Steps the time manually on each tick. It runs only for a known positive length, so it
        /// does nothing for streams.
        /// </summary>
        private void timerFfRewind_Elapsed(object sender, ElapsedEventArgs e)
        {
            ad.DoWork(new Worker(delegate()
            {
                try
                {
                    if (IsPlayerEnabled())
                    {
                        long uTime = 0;
                        uTime = videoLength;
                        if (uTime > 0)
                        {
                            // Pausing stops the player from also advancing by itself while the
                            // time is being stepped.
                            VlcPlayer.Pause();
                            // The step in milliseconds: a speed of -4 gives -800.
                            long sTime = (long)(speed * 1000 * 0.2);
                            long sTime2 = VlcPlayer.Time;
                            // Clamps at the end and stops the timer. With a length of 60000, a
                            // time of 59500 and a speed of 4, the step lands at 60300, which is
                            // past the end, so the time is set to 60000.
                            if (sTime2 >= uTime || (sTime2 + sTime) > uTime)
                            {
                                timerFfRewind.Stop();
                                VlcPlayer.Time = uTime;
                            }
                            else if (sTime2 <= 0 || (sTime2 + sTime) <= 0)
                            {
                                timerFfRewind.Stop();
                                VlcPlayer.Time = 0;
                            }
                            else
                                VlcPlayer.Time = sTime2 + sTime;
                        }
                    }
                }
                catch (Exception err)
                {
                    Debug.WriteLine(err.Message);
                    Debug.WriteLine(err.StackTrace);
                    log.Error("timerFfRewind_Elapsed", err);
                }
            }));
        }

        /// <summary>
        /// PlayBack Speed( 1,2,4,8,16 ... ).
        /// </summary>
        public int Speed
        {
            // Trick-play multiplier, negative while rewinding; this is separate from the native
            // Rate.
            get
            {
                int result = 0;
                try
                {
                    result = speed;
                }
                catch (Exception)
                {
                }
                return result;
            }
        }
        /// <summary>
        /// Runs from Play's queued work under syncRoot. It unhooks and stops any previous player,
        /// then builds a fresh client and player, so each Play(mrlList, ...) call recreates the
        /// player.
        /// </summary>
        void InitVLC()
        {

            lock (syncRoot)
            {
                try
                {
                    if (this.VlcPlayer != null)
                    {
                        try
                        {
                            this.VlcPlayer.StateChanged -= new EventHandler<StateChangedEventArgs>(VlcPlayer_StateChanged);
                            AppDomain.CurrentDomain.DomainUnload -= new EventHandler(CurrentDomain_DomainUnload);
                            this.Stop();
                        }
                        catch (Exception ee)
                        {
                            log.Error("Cleanup Player Instance", ee);
                        }
                        this.VlcPlayer = null;
                        this.Vlc = null;
                    }
                    if (this.VlcPlayer == null)
                    {
                        Boolean flagEnablePlayerLog = false;
                        try
                        {
                            // Checks every .exe beside the entry application. The first one whose
                            // EnablePlayerLog setting parses as a bool decides; values that do not
                            // parse are skipped, and any failure leaves player logging off.
                            String[] apps = System.IO.Directory.GetFiles(MelbeTra.NVR.AddIn.Util.Helper.GetEntryAppLocation(), "*.exe");
                            foreach (String app in apps)
                            {
                                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(app);
                                if (config.AppSettings.Settings["EnablePlayerLog"] != null)
                                {
                                    if (Boolean.TryParse(config.AppSettings.Settings["EnablePlayerLog"].Value, out flagEnablePlayerLog))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception ee)
                        {
                            log.Error("Get Player Log Enable Faile", ee);
                        }
                        List<String> options = new List<string>(5);
                        String logPath = MelbeTra.NVR.AddIn.Util.Helper.GetEntryAppLogPathLocation();
                        // Plugins are loaded from the VLC install path that QueryVlcInstallPath
                        // finds, and the same path is used for the client below.
                        options.Add("--plugin-path=" + System.IO.Path.Combine(VideoLan.VideoLanClient.QueryVlcInstallPath(), "plugins"));
                        options.Add("--ignore-config");
                        options.Add("--no-sub-autodetect-file");
                        options.Add("--codec=libavcodec");
                        options.Add("--no-plugins-cache");
                        options.Add("--no-embedded-video");
                        options.Add("--no-video-title-show");
                        options.Add("--no-media-library");
                        options.Add("--no-auto-preparse");
                        options.Add("--no-audio");
                        options.Add("--input-timeshift-granularity=1024");
                        log.InfoFormat("EnablePlayerLog={0}, LogPath={1}", flagEnablePlayerLog, logPath);
                        // The log file name carries the process id and a timestamp, so separate
                        // processes and separate reinitialisations write to separate files.
                        if (flagEnablePlayerLog)
                        {
                            options.Add("--extraintf=logger");
                            options.Add("--logmode=text");
                            options.Add("--file-logging");
                            options.Add(String.Format("--verbose={0}", 2));
                            options.Add(String.Format("--logfile={0}", System.IO.Path.Combine(logPath, String.Format("PL_{0}_{1}.log", System.Diagnostics.Process.GetCurrentProcess().Id, DateTime.Now.ToString("MM_dd_HHmmssff")))));
                        }
                        this.Vlc = new VideoLanClient(VideoLan.VideoLanClient.QueryVlcInstallPath(), options.ToArray<String>());
                        // Uses this control's window handle as the video output; reading Handle
                        // creates the handle if it does not exist yet.
                        this.VlcPlayer = this.Vlc.NewMediaPlayer(this.Handle);
                        this.VlcPlayer.StateChanged += new EventHandler<StateChangedEventArgs>(VlcPlayer_StateChanged);
                        // TimeChanged is unhooked in Stop, not in the cleanup above.
                        this.VlcPlayer.TimeChanged += new EventHandler<TimeChangedEventArgs>(VlcPlayer_TimeChanged);
                        // Unhooked at the next InitVLC or in CurrentDomain_DomainUnload.
                        AppDomain.CurrentDomain.DomainUnload += new EventHandler(CurrentDomain_DomainUnload);
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message);
                    Debug.WriteLine(e.StackTrace);
                    log.Error("OnLoad", e);
                }
            }

        }

        /// <summary>
        /// Used by Stop to walk the control's child windows and hand each one to WindowEnumProc.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int EnumChildWindows(IntPtr hwnd, WindowEnumDelegate del, int lParam);

        /// <summary>
        /// Returning true keeps the enumeration going.
        /// </summary>
        public delegate bool WindowEnumDelegate(IntPtr hwnd, int lParam);

        /// <summary>
        /// Fills the buffer with up to size characters; WindowEnumProc sizes the buffer as the
        /// length plus one for the terminator.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int GetWindowText(IntPtr hwnd, StringBuilder bld, int size);
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        /// <summary>
        /// WindowEnumProc posts a message to child windows whose title contains "VLC" after its
        /// first character.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool PostMessage(IntPtr hhwnd, uint msg, IntPtr wparam, IntPtr lparam);

    }
}

namespace MelbeTra.NVR.AddIn
{
    using System.Drawing;

    public partial class UserVLCControl : UserControl, IAddInPlayer
    {
        /// <summary>
        /// Initialize the user control.
        /// </summary>
        public UserVLCControl()
        {
            // The pool allows between 1 and 5 threads, but with Concurrency 1 only one work item
            // runs at a time, so the InitVLC in Play finishes before any command queued after it.
            stpInfo = new STPStartInfo();
            stpInfo.MaxWorkerThreads = 5;
            stpInfo.MinWorkerThreads = 1;
            stp = new SmartThreadPool(stpInfo);
            stp.Concurrency = 1;
            stp.Start();

            String[] args = Environment.GetCommandLineArgs();

            // Setup and InitializeComponent go through the dispatcher rather than running directly
            // on the constructing thread.
            ad = AppDispatcher.Current;
            ad.DoWork(new Worker(delegate()
            {
                this.BackColor = System.Drawing.Color.Black;
                this.Dock = System.Windows.Forms.DockStyle.Fill;

                InitializeComponent();

            }));
            // Every instance adds its own handler, so one unhandled exception is logged once per
            // instance.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

        }
        /// <summary>
        /// Initialises the shared logger before any instance or static member uses it.
        /// </summary>
        static UserVLCControl()
        {
            log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        }
        void UserVLCControl_Load(object sender, EventArgs e)
        {
        }
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            log.Error(string.Format("UnhandledException , AppDomain Terminating = {0}", e.IsTerminating), (Exception)e.ExceptionObject);
        }

        /// <summary>
        /// Unhooks the state handler and itself, then calls Stop through the dispatcher. Stop only
        /// queues its work if the stop flag is not already set.
        /// </summary>
        void CurrentDomain_DomainUnload(object sender, EventArgs e)
        {
            ad.DoWork(new Worker(delegate()
            {
                VlcPlayer.StateChanged -= new EventHandler<StateChangedEventArgs>(VlcPlayer_StateChanged);
                AppDomain.CurrentDomain.DomainUnload -= new EventHandler(CurrentDomain_DomainUnload);
                this.Stop();
            }));
        }
    }
}
