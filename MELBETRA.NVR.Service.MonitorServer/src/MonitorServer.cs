/*
 * Runs a single-instance WCF service that watches media server streams and a serial keypad used as
 * a watchdog. Startup stores the port and queues two background jobs. One creates the shared media
 * server client and subscribes for callbacks. The other opens the keypad and reads its license.
 * Stream state reports arrive through StreamingStateChanged and are kept in a dictionary guarded
 * by syncRoot. Each keypad keep-alive event queues a check that stops and replays streams stuck in
 * Opening or Buffering past their timeouts, while a 15-second timer probes the media server
 * connection and reconnects after communication errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using MelbeTra.NVR.Util;
using System.Threading;
using log4net;
using System.Configuration;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using MELBETRA.NVR.Service.Client;
using MELBETRA.NVR.Service.WebAddInMethod;
using System.Timers;
using PostSharp.Aspects;

namespace MELBETRA.NVR.Service
{
    /// <summary>
    /// With a single instance context, one MonitorServer object serves every call and is also the
    /// callback target, so instance fields such as streams are shared by all callers and all
    /// thread-pool work.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
        Namespace = "http://vendor.example/hydraservices/",
        Name = "MonitorServerService")]
    class MonitorServer : IMonitorServer, IMediaServerCallback
    {      
        /// <summary>
        /// Created lazily by InitialWatchDog; while it is null, BuzzerOn and BuzzerOff catch the
        /// resulting exception and return false.
        /// </summary>
        static AVH2Keypad avh2Keypad = null;
        /// <summary>
        /// Set to true only after a downloaded license gives a non-empty result from
        /// Activation.CheckAVHSeries; IsActivation reports it.
        /// </summary>
        static bool flagEnable = false;
        /// <summary>
        /// Returned by InqueryFeature; after a successful check it holds the trimmed result of
        /// Activation.CheckAVHSeries.
        /// </summary>
        static string lic = null;
        static ILog log = null;
        /// <summary>
        /// Serial port name passed to Startup; InitialWatchDog uses "COM2" when it is null.
        /// </summary>
        static string Port = null;
        /// <summary>
        /// Boxed flag that allows only one queued CheckMediaServerStreaming run at a time: it is
        /// set true before queueing and cleared in that method's finally block.
        /// </summary>
        Object flagCheckingMediaServer = false;
        /// <summary>
        /// Latest reported state of each stream, keyed by SysId with an initial capacity of 64;
        /// every read and write goes through syncRoot.
        /// </summary>
        Dictionary<long, DeviceStreamInfo> streams = new Dictionary<long, DeviceStreamInfo>(64);
        Object syncRoot = new Object();
        /// <summary>
        /// Static, so it is created once by the first ChannelFactory_Opened and shared by all
        /// instances.
        /// </summary>
        static System.Timers.Timer timer = null;
        /// <summary>
        /// Shared media server client; ReconnectMediaServer replaces it after communication
        /// failures.
        /// </summary>
        static MediaServerClient msc = null;

        #region INITIAL MEDIA WATCHDOG

        /// <summary>
        /// The logger is taken from the AppDomain data slot "log" when the host stored one there,
        /// otherwise a log4net logger for this type is used; because it is static, later instances
        /// reuse it.
        /// </summary>
        public MonitorServer()
        {
            if (log == null)
                if (AppDomain.CurrentDomain.GetData("log") != null)
                    log = (ILog)AppDomain.CurrentDomain.GetData("log");
                else
                    log = LogManager.GetLogger(typeof(MonitorServer));
        }

        /// <summary>
        /// Seconds a stream may stay in Opening before it is restarted; read from AppSettings
        /// "OpeningTimeout" on every access, falling back to 30 when the setting is missing or not
        /// an integer.
        /// </summary>
        int OpeningTimeout
        {
            get
            {
                int timeout;

                if (int.TryParse(ConfigurationSettings.AppSettings["OpeningTimeout"], out timeout)) return timeout;
                return 30;
            }
        }

        /// <summary>
        /// Seconds a stream may stay in Buffering before it is restarted; read from AppSettings
        /// "BufferingTimeout", falling back to 60.
        /// </summary>
        int BufferingTimeout
        {
            get
            {
                int timeout;

                if (int.TryParse(ConfigurationSettings.AppSettings["BufferingTimeout"], out timeout)) return timeout;
                return 60;
            }
        }

        public bool IsActivation()
        {
            return flagEnable;
        }

        public String InqueryFeature()
        {
            return lic;
        }

        /// <summary>
        /// Returns false when the keypad call throws, which includes the case where the keypad was
        /// never created.
        /// </summary>
        public bool BuzzerOn()
        {
            try
            {
                return avh2Keypad.BuzzerOn();
            }
            catch (Exception exp)
            {
                log.ErrorFormat("BuzzerOn", exp);
            }

            return false;
        }

        public bool BuzzerOff()
        {
            try
            {
                return avh2Keypad.BuzzerOff();
            }
            catch (Exception exp)
            {
                log.ErrorFormat("BuzzerOff", exp);
            }

            return false;
        }

        /// <summary>
        /// Initialize WatchDog and WatchDog Keypad
        /// </summary>
        /// <param name="state"></param>
        void InitialWatchDog(object state)
        {
            // Enables the first name in the comma-separated list from GetLanInterface; a failure
            // is only logged and initialization continues.
            try
            {
                WebServiceSoapClient ws = new WebServiceSoapClient();
                ws.EnableInterface(ws.GetLanInterface().Split(new char[] { ',' })[0]);
            }
            catch (Exception exp)
            {
                log.Error("Enable LAN Fail", exp);
            }

            // Makes up to 30 attempts, one second apart, to create the keypad on COM2 or Port,
            // attach the keep-alive handler and open it; the loop ends as soon as Open returns
            // true.
            for (int i = 0; i < 30; i++)
            {
                try
                {
                    if (avh2Keypad == null)
                    {
                        if (Port == null)
                            avh2Keypad = new AVH2Keypad("COM2");
                        else
                            avh2Keypad = new AVH2Keypad(Port);
                        avh2Keypad.KeyPadCheckAliveEvent += new EventHandler(avh2Keypad_KeyPadCheckAliveEvent);

                        if (avh2Keypad.Open())
                        {
                            break;
                        }
                    }
                }
                catch (Exception exp)
                {
                    log.Info(string.Format("Initial WatchDog Client Faile Times={0}", i), exp);
                }

                Thread.Sleep(1000);
            }

            try
            {
                // Makes up to 30 attempts, one second apart, to read the license after ExitPrg; an
                // exception closes and reopens the keypad before the next try, and a non-empty
                // checked result ends the loop.
                for (int i = 0; i < 30; i++)
                {
                    try
                    {
                        avh2Keypad.ExitPrg();
                        lic = avh2Keypad.Download();
                        lic = avh2Keypad.Download();
                        log.Info(string.Format("Download#1=> {0}", lic));

                        if (!string.IsNullOrEmpty(lic))
                        {
                            lic = Activation.CheckAVHSeries(lic).Trim();// Get feature string for show

                            // An empty result from the check leaves flagEnable false and the loop
                            // retries.
                            if (!string.IsNullOrEmpty(lic))
                            {
                                flagEnable = true;
                                break;
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        log.Info(string.Format("Download Faile Times={0}", i), exp);
                        try { avh2Keypad.Close(); }
                        catch (Exception ex) { log.Info(string.Format("Download Faile Times={0}, ReClose", i), ex); }
                        try { avh2Keypad.Open(); }
                        catch (Exception ex) { log.Info(string.Format("Download Faile Times={0}, ReOpen", i), ex); }
                    }

                    Thread.Sleep(1000);
                }

                log.Info(string.Format("Download#2=> {0}", flagEnable));
                // Seeds the keep-alive timestamp that avh2Keypad_KeyPadCheckAliveEvent refreshes
                // later.
                dtLatestKeepAlive = DateTime.Now;
                try { log.Info(string.Format("WD ResetCount => {0}", avh2Keypad.GetFailCount())); }
                catch (Exception exp) { log.Info("Obtain WD  ResetCount Faile", exp); }
                // If the keypad was never created, this throws and the outer catch logs it.
                avh2Keypad.EnterPrg();
                avh2Keypad.Close();

            }
            catch (Exception exp)
            {
                log.Info("Initial WatchDog Client Faile", exp);
            }
        }

        void ChannelFactory_Closing(object sender, EventArgs e)
        {
            log.Info("MediaServer Client Cahnnel Closing");
        }

        /// <summary>
        /// The check timer is created only while the static timer is null, so reopening the channel
        /// does not add a second timer.
        /// </summary>
        void ChannelFactory_Opened(object sender, EventArgs e)
        {
            try
            {
                if (timer == null)
                {
                    timer = new System.Timers.Timer();
                    timer.AutoReset = true;
                    timer.Interval = 15000;
                    timer.Enabled = true;
                    timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                    timer.Start();
                    log.Info("Initial MediaServer Client Connection Check Timer");
                }

                log.Info("MediaServer Client Channel Opened");
            }
            catch (Exception exp)
            {
                log.Info("MediaServer Client Channel Opened", exp);
            }
        }

        /// <summary>
        /// Each tick makes up to three CheckDB probes and reconnects after every failure, then up
        /// to three CheckWatchDog calls. For example, if CheckDB fails twice and then succeeds, it
        /// reconnects twice and the third probe ends the loop.
        /// </summary>
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Exception exp;

            for (int i = 0; i < 3; i++)
            {
                try
                {
                    msc.CheckDB();
                }
                catch(Exception ex)
                {
                    exp = ex;
                    log.Info(string.Format("MediaServer Check Alive Faile Times={0}", i), exp);
                    ReconnectMediaServer(exp);
                    continue;
                }

                break;
            }

            for (int i = 0; i < 3; i++)
            {
                try
                {
                    CheckWatchDog(null);
                }
                catch (Exception ex)
                {
                    exp = ex;
                    log.Info(string.Format("MediaServer Self Check Faile Times={0}", i), exp);
                    continue;
                }

                break;
            }
        }

        /// <summary>
        /// Replaces and resubscribes the client only for the listed WCF communication exception
        /// types, with up to five attempts. Any other exception leaves msc unchanged and the loop
        /// ends on the first pass. The new client gets none of the ChannelFactory handlers attached
        /// in Startup.
        /// </summary>
        void ReconnectMediaServer(Exception exp)
        {
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    if (exp is System.ServiceModel.ChannelTerminatedException || 
                        exp is System.ServiceModel.CommunicationObjectFaultedException ||
                        exp is System.ServiceModel.CommunicationException ||
                        exp is System.ServiceModel.CommunicationObjectAbortedException)
                    {
                        msc = new MediaServerClient(new InstanceContext(this));
                        msc.Subscribe();
                    }
                }
                catch (Exception ex)
                {
                    log.Info(string.Format("MediaServer Client Reconnect Faile Times={0}", i), ex);
                    continue;
                }

                break;
            }
        }

        void ChannelFactory_Faulted(object sender, EventArgs e)
        {
            log.Info("MediaServer Client  Channel Faulted");
        }

        /// <summary>
        /// Refreshes the timestamp under syncLatestKeepAlive, then queues a streaming check unless
        /// a queued one has not yet finished.
        /// </summary>
        void avh2Keypad_KeyPadCheckAliveEvent(object sender, EventArgs e)
        {
            lock (syncLatestKeepAlive)
            {
                dtLatestKeepAlive = DateTime.Now;
            }

            log.Info(string.Format("MonitorServer #{0} need to check",streams.Count));

            if (!Convert.ToBoolean(flagCheckingMediaServer))
            {
                lock (flagCheckingMediaServer)
                {
                    flagCheckingMediaServer = true;
                }

                ThreadPool.QueueUserWorkItem((state) =>
                    {
                        CheckMediaServerStreaming();
                    }, null);
            }
        }

        static DateTime dtLatestKeepAlive = DateTime.MinValue;
        static object syncLatestKeepAlive = new object();

        static int timesOfWatchDogFailed = 0;

        void CheckWatchDog(object state)
        {
        }

        #endregion

        #region MEDIA SERVER EVENT

        void CheckMediaServerStreaming()
        {
            try
            {
                List<long> lstLostStream = new List<long>(10);

                List<KeyValuePair<long, DeviceStreamInfo>> snapshot;
                // The copy is taken under the lock so that the slower remote calls below run
                // without holding syncRoot.
                lock (syncRoot)
                {
                    snapshot = streams.ToList();
                }

                foreach (KeyValuePair<long, DeviceStreamInfo> kvitem in snapshot)
                {
                    // With default settings, a stream in Opening for 45 s exceeds 30 and becomes a
                    // candidate, while a stream in Buffering for 45 s stays under 60 and is
                    // skipped.
                    if (kvitem.Value.State == StreamingStates.Opening && (DateTime.Now.Subtract(kvitem.Value.StateChangedTime).TotalSeconds > OpeningTimeout) ||
                        (kvitem.Value.State == StreamingStates.Buffering && (DateTime.Now.Subtract(kvitem.Value.StateChangedTime).TotalSeconds > BufferingTimeout)))
                    {
                        DeviceStreamInfo streamInfo = null;
                        try
                        {
                            streamInfo = msc.GetStreamInfo(kvitem.Value.DeviceId, kvitem.Value.Scaled);
                        }
                        catch (Exception exp)
                        {
                            log.Info(string.Format("MediaServer GetStreamInfo Faile SysId={0}", kvitem.Key), exp);
                        }

                        // Only streams the media server still reports (non-null info) are
                        // restarted; a failed lookup leaves the stream out.
                        if (streamInfo != null)
                            lstLostStream.Add(kvitem.Key);
                    }
                }

                // For each stream, it makes up to three attempts to stop it through a fresh
                // client; after a stop it queues a replay that waits one second before each of up
                // to three PlayBySysId attempts.
                foreach (long sid in lstLostStream)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        try
                        {
                            MediaServerClient msc2 = new MediaServerClient(new InstanceContext(this));
                            msc2.StopBySysId(sid);
                            msc2.Close();

                            ThreadPool.QueueUserWorkItem((x) =>
                            {
                                for (int j = 0; j < 3; j++)
                                {
                                    Thread.Sleep(1000);

                                    try
                                    {
                                        MediaServerClient msc3 = new MediaServerClient(new InstanceContext(this));
                                        // The SysId reaches the work item as its boxed state
                                        // argument and is converted back here.
                                        msc3.PlayBySysId(Convert.ToInt64(x));
                                        msc3.Close();
                                    }
                                    catch (Exception exp)
                                    {
                                        log.Fatal(string.Format("MediaServer Stream Play Faile Times={0}", j), exp);
                                        continue;
                                    }

                                    break;
                                }
                            }, sid);

                            break;
                        }
                        catch (Exception exp)
                        {
                            log.Fatal(string.Format("MediaServer Stream Stop Faile Times={0}", i), exp);
                            continue;
                        }
                    }
                }
            }
            finally
            {
                // Runs even after an exception, so the next keep-alive event can queue a new
                // check.
                lock (flagCheckingMediaServer)
                {
                    flagCheckingMediaServer = false;
                }
            }
        }

        /// <summary>
        /// 接收MediaServer傳來的串流狀態改變
        /// </summary>
        /// <param name="streamInfo"></param>
        public void StreamingStateChanged(DeviceStreamInfo streamInfo)
        {
            // The callback returns at once and the update is applied on the thread pool. A stored
            // entry is replaced only when the state differs, so a repeated report of the same
            // state keeps the first StateChangedTime. For example, Buffering reported at 10 s and
            // again at 40 s still times out from 10 s. A new SysId is added.
            ThreadPool.QueueUserWorkItem((state) =>
            {
                try
                {
                    if (state is DeviceStreamInfo)
                    {
                        DeviceStreamInfo strmInfo = (DeviceStreamInfo)state;

                        try
                        {
                            log.Info(string.Format("MonitorServer Received [{0}] Stream State Change to {1}", strmInfo.DeviceId, strmInfo.State));

                            lock (syncRoot)
                            {
                                if (streams.ContainsKey(strmInfo.SysId))
                                {
                                    if (streams[strmInfo.SysId].State != strmInfo.State)
                                        streams[strmInfo.SysId] = strmInfo;
                                }
                                else
                                    streams.Add(strmInfo.SysId, strmInfo);
                            }
                        }
                        catch (Exception exp)
                        {
                            log.Info("StreamingStateChanged Handle Add Stream", exp);
                        }
                    }
                }
                catch (Exception exp)
                {
                    log.Fatal("StreamingStateChanged Handle", exp);
                }
            }, streamInfo);
        }

        /// <summary>
        /// Port is stored before InitialWatchDog is queued, so the keypad job sees it; the client
        /// job and the keypad job then run concurrently.
        /// </summary>
        public void Startup(String port)
        {
            Port = port;

            ThreadPool.QueueUserWorkItem((state) =>
            {
                try
                {
                    // The client is built only once; later reconnects go through
                    // ReconnectMediaServer.
                    if (msc == null)
                    {
                        msc = new MediaServerClient(new InstanceContext(this));
                        msc.ChannelFactory.Faulted += new EventHandler(ChannelFactory_Faulted);
                        // Opening the channel triggers ChannelFactory_Opened, which starts the
                        // connection check timer.
                        msc.ChannelFactory.Opened += new EventHandler(ChannelFactory_Opened);
                        msc.ChannelFactory.Closed += new EventHandler(ChannelFactory_Closing);
                        msc.Subscribe();
                    }
                }
                catch (Exception exp)
                {
                    log.Fatal("Initial MediaServer WCF Client ", exp);
                }

            }, null);

            ThreadPool.QueueUserWorkItem(InitialWatchDog, null);
        }

        #endregion


    }
}
