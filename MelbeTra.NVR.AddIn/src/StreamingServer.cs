/*
 * Serves camera media as HTTP or RTP streams through VLC, one separate VLC client per stream,
 * keyed by item id. Init must run first: it sets the logger and host IP and prepares a shared
 * default config. Each URL request copies that config into its own temp folder, picks a free TCP
 * port, builds a sout option and registers the stream. Start and stop calls act on registered
 * streams, and stopping disposes the VLC objects and deletes the stream's folder. Player state
 * changes are passed on as StreamingStateChanged events, and one static lock guards the dictionary
 * and port counter across all instances.
 */
namespace MelbeTra.NVR.AddIn {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.AddIn;
    using System.Globalization;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Threading;

    using VideoLan;

    using DORSAZA.AddInViews;

    using MelbeTra.NVR.AddIn.Util;


    using Common.Logging;
    using Common.Logging.Configuration;

    // The AddIn attribute tells the host (via reflection) that this is an object type that can be independently activated. 
    // The host can call this type to create an add-in object instance.
    [AddIn("VLC StreamingServer")]
    public class StreamingServer : IAddInStreamingServer {
        #region Constant, Variable Member

        protected enum StreamingType {
            HTTP = 0,
            RTP
        }

        /// <summary>
        /// Because this is a struct, the dictionary holds a copy, so GetStreamingUrl sets every
        /// field before adding it; reads such as items[key].vlcMediaPlayer go through that stored
        /// copy.
        /// </summary>
        private struct VLCStreaming {
            public VideoLanClient vlc;
            public VlcMedia vlcMedia;
            public VlcMediaPlayer vlcMediaPlayer;

            public string mrl;
            public string url;
            public int port;

            /// <summary>
            /// Full path of this stream's own vlcrc copy; StopById deletes the folder that contains
            /// it.
            /// </summary>
            public string configFile;
        }

        /// <summary>
        /// System temp path unless the four-argument Init is given a folder that exists; the
        /// default config and every per-stream folder go under it.
        /// </summary>
        private string _tempFolder;

        /// <summary>
        /// Set only when Init produced the default config itself, so the release step deletes that
        /// file but never a config the caller supplied.
        /// </summary>
        private bool _ownsDefaultConfig;

        /// <summary>
        /// Static, so all StreamingServer instances in the AppDomain share one lock and run their
        /// stream operations one at a time.
        /// </summary>
        protected static object syncRoot;
        /// <summary>
        /// Maps item id to its stream; Add is used, so a second stream with the same id cannot be
        /// registered.
        /// </summary>
        private Dictionary<string, VLCStreaming> items;

        protected List<string> options;

        protected ILog log;

        protected string defaultConfigFile;

        protected int nextPortNumber;

        /// <summary>
        /// Used both as the host in returned URLs and as the dst of the VLC output.
        /// </summary>
        protected string hostIP;

        protected bool loggerFlag;

        #endregion

        #region IAddInStreamingServer Members

        /// <summary>
        /// Event to be raised when Stream Server throws an exception
        /// </summary>
        public event EventHandler<StreamingServerExceptionEventArgs> StreamingServerException;

        /// <summary>
        /// Event to be raised when a streaming state changes
        /// </summary>
        public event EventHandler<DORSAZA.AddInViews.StreamingStateChangedEventArgs> StreamingStateChanged;

        /// <summary>
        /// Default Constructor.
        /// Instantiates a new instance of the <see cref="T:StreamingServer"/> class.
        /// </summary>
        public StreamingServer() {
            this.items = new Dictionary<string, VLCStreaming>(48);
            this.options = null;
            this.log = null;
            this.defaultConfigFile = null;
            // The first port tried when no usable user port is given; it keeps counting up for the
            // life of the instance, starting again here after 65535.
            this.nextPortNumber = 60000;
            this.hostIP = null;
            this.loggerFlag = true;

            this._tempFolder = Path.GetTempPath();
        }

        /// <summary>
        /// Called from the finalizer: it stops every stream and deletes the default config it
        /// created, then the whole temp folder unless that folder is the system temp path.
        /// </summary>
        private void ReleaseStreamingServer(object sender, EventArgs e) {
            // The finalizer thread takes the same static lock as live instances, so it waits for
            // any stream operation in progress.
            lock (syncRoot) {
                // A null id makes StopById stop and dispose every registered stream.
                try { this.StopById(null); } catch { }
                try { this.items.Clear(); } catch { }

                if (this._ownsDefaultConfig && File.Exists(this.defaultConfigFile)) {
                    File.Delete(this.defaultConfigFile);
                }

                try {
                    // The system temp path itself is never deleted; only a folder given to the
                    // four-argument Init is removed with its contents.
                    if (_tempFolder != Path.GetTempPath() && Directory.Exists(_tempFolder)) {
                        Directory.Delete(_tempFolder, true);
                    }
                } catch { }
            }
        }

        ~StreamingServer() {
            this.ReleaseStreamingServer(this, null);
        }

        /// <summary>
        /// Looks only at active TCP listeners on this machine, so a port held by a UDP socket or an
        /// outgoing connection still counts as free.
        /// </summary>
        private static bool CheckTcpPortAvailable(int port) {
            IPEndPoint[] ipEndpoints = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
            foreach (IPEndPoint ipEndpoint in ipEndpoints) {
                if (ipEndpoint.Port == port) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a new empty list with capacity 10, and GetStreamingUrl appends every VLC
        /// argument to it.
        /// </summary>
        private List<string> GetDefaultOptions(StreamingType sType) {
            List<string> defaultOption = new List<string>(10);

            return defaultOption;
        }

        /// <summary>
        /// Set temp folder and full paht of vlc config file.
        /// </summary>
        /// <param name="config"></param>
        /// <param name="serverIP"></param>
        /// <param name="loggerFlag"></param>
        public void Init(string config, string serverIP, bool loggerFlag, string tempFolder) {
            // A folder that does not exist is ignored, and the constructor's system temp path
            // stays in use.
            if (Directory.Exists(tempFolder)) {
                this._tempFolder = tempFolder;
            }

            this.Init(config, serverIP, loggerFlag);
        }


        protected int RTSP_CACHING { 
            get {
                int value = 1000;
                // Read on each access, so the two uses in Init each load the config again.
                var config = Helper.GetMediaServerAppConfig();
                if (config != null) {
                    // The indexer returns null when the key "rtsp_caching" is missing, so the
                    // default is kept then; a value that cannot be parsed makes TryParse set the
                    // result to 0.
                    if (config.AppSettings.Settings["rtsp_caching"] != null && !string.IsNullOrEmpty(config.AppSettings.Settings["rtsp_caching"].Value)) {
                        int.TryParse(config.AppSettings.Settings["rtsp_caching"].Value, out value);
                    }
                }
                return value;
            }

        }

        protected bool IS_RTSP_OVER_HTTP {
            get {
                return false;
            }
        }

        /// <summary>
        /// Initializes the specified StreamingServer.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <param name="serverIP">The Streaming Server IP.</param>
        /// <see cref="T:StreamingServer"/>
        public void Init(string config, string serverIP, bool loggerFlag) {
            // The logger is created once; FireExceptionToHost relies on it being set here.
            if (this.log == null) {
                this.log = LogManager.GetLogger(typeof(StreamingServer));
            }

            // A path that is missing or not an existing file is ignored, and a config file is then
            // generated.
            if (config != null) {
                if (File.Exists(config)) {
                    this.defaultConfigFile = config;
                }
            }

            // Only runs while no config is known, so a second Init with a bad path keeps the
            // config chosen earlier.
            if (this.defaultConfigFile == null) {
                this._ownsDefaultConfig = true;
                this.defaultConfigFile = VLCConfigHelper.GetDefaultConfigFile();                
                string fullPath = this.defaultConfigFile;
                // The generated file is moved into the temp folder under its name without
                // extension; File.Copy does not overwrite, so an existing file of that name makes
                // this throw.
                this.defaultConfigFile = Path.Combine(this._tempFolder, Path.GetFileNameWithoutExtension(this.defaultConfigFile));
                // When the helper already returned the target path, nothing is copied or deleted.
                if (fullPath.Trim() != this.defaultConfigFile.Trim()) {
                    File.Copy(fullPath, this.defaultConfigFile);
                    File.Delete(fullPath);
                }

                // These settings are written only into a generated config, never into a file
                // passed in by the caller; each stream later copies the result.
                VLCConfigHelper.SetConfigItemValue(VLCConfigEnum.rtsp_a0_tcp, this.defaultConfigFile, "1");
                VLCConfigHelper.SetConfigItemValue(VLCConfigEnum.plugins_a0_cache, this.defaultConfigFile, "0");
                VLCConfigHelper.SetConfigItemValue(VLCConfigEnum.one_a0_instance, this.defaultConfigFile, "0");
                VLCConfigHelper.SetConfigItemValue(VLCConfigEnum.media_a0_library, this.defaultConfigFile, "0");
                VLCConfigHelper.SetConfigItemValue(VLCConfigEnum.sub_a0_autodetect_a0_file, this.defaultConfigFile, "0");
                // Both RTSP and HTTP caching take the app-config value, 1000 by default.
                VLCConfigHelper.SetConfigItemValue(VLCConfigEnum.rtsp_a0_caching, this.defaultConfigFile, Convert.ToString(RTSP_CACHING));
                VLCConfigHelper.SetConfigItemValue(VLCConfigEnum.http_a0_caching, this.defaultConfigFile, Convert.ToString(RTSP_CACHING));
                VLCConfigHelper.SetConfigItemValue(VLCConfigEnum.input_a0_timeshift_a0_granularity, this.defaultConfigFile, "1024");
                VLCConfigHelper.SetConfigItemValue(VLCConfigEnum.demux, this.defaultConfigFile, "live555");
            }            

            this.loggerFlag = loggerFlag;
            this.hostIP = serverIP;
        }


        /// <summary>
        /// Stop player for for the given item id.
        /// </summary>
        /// <param name="itemId"></param>
        public void StopById(string itemId) {
            try {
                Debug.WriteLine("Try to stop , before lock synRoot=>" + itemId);

                #region Claim Lock and try to stop VLC Streaming for one itemId or all items
                // Debug output before and after the lock shows when a caller is waiting on the
                // shared lock.
                lock (syncRoot) {
                    Debug.WriteLine("Try to stop, after lock syncRoot =>" + itemId);
                    string[] id = null;

                    if (itemId == null) {
                        // The keys are copied to an array so entries can be removed inside the
                        // loop without breaking enumeration.
                        id = this.items.Keys.ToArray();
                    } else {
                        id = new string[] { itemId };
                    }

                    foreach (string key in id) {
                        // Unknown ids are skipped silently.
                        if (!this.items.Keys.Contains(key)) { continue; }

                        try {
                            // An exception thrown here is caught by the outer per-key catch, which
                            // logs it and moves to the next key, leaving this entry in the
                            // dictionary.
                            Debug.WriteLine(String.Concat("Try to stop , check isPlaying=>", key, ", ", this.items[key].vlcMediaPlayer.IsPlaying()));
                            try {
                                // Stop, detach, then dispose player, media and client in that
                                // order, each guarded so one failure does not block the rest.
                                if (this.items[key].vlcMediaPlayer.IsPlaying()) {
                                    this.items[key].vlcMediaPlayer.Stop();
                                }
                            } catch {}
                            try {
                                Debug.WriteLine("Try to stop , pre remove state change event=>" + key);
                                this.items[key].vlcMediaPlayer.StateChanged -= vlcMediaPlayer_StateChanged;
                            } catch {}
                            try { this.items[key].vlcMediaPlayer.Dispose(); } catch {}
                            try { this.items[key].vlcMedia.Dispose(); } catch {}
                            try { this.items[key].vlc.Dispose(); } catch { }
                            Debug.WriteLine("Try to stop , Disposed=>" + key);
                            // This folder is the per-stream folder, which also holds timeshift
                            // data because GetStreamingUrl points the timeshift path at it.
                            string dirctory = Path.GetDirectoryName(this.items[key].configFile);
                            Debug.WriteLine("Try to delete temp folder=>" + dirctory);
                            if (Directory.Exists(dirctory)) {
                                Directory.Delete(dirctory, true);
                            }
                            // Removed last, so a failure while deleting the folder leaves the
                            // entry registered.
                            this.items.Remove(key);
                        } catch(Exception exp) {
                            Debug.WriteLine("StopById=>" + exp.Message);
                            Debug.WriteLine("StopById=>" + exp.StackTrace);
                        }
                    }
                }
                #endregion
            } catch (Exception exp) {
                throw;
            }
        }

        /// <summary>
        /// Start player for for the given item id.
        /// </summary>
        /// <param name="itemId"></param>
        public void StartById(string itemId) {
            // An unknown id is ignored, an already playing stream is left alone, and errors are
            // swallowed.
            lock (syncRoot)
                if (this.items.Keys.Contains(itemId))
                    try {
                        if (!this.items[itemId].vlcMediaPlayer.IsPlaying()) {
                            this.items[itemId].vlcMediaPlayer.Play();
                            // The handler is detached and attached again each time a stopped
                            // player is played, so the player keeps a single subscription.
                            this.items[itemId].vlcMediaPlayer.StateChanged -= this.vlcMediaPlayer_StateChanged;
                            this.items[itemId].vlcMediaPlayer.StateChanged += this.vlcMediaPlayer_StateChanged;
                        }
                    } catch {}
        }

        /// <summary>
        /// Get Http Streaming  Url For The Given Camera Item Of CMS Media Recorder And User Port. 
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="mrl"></param>
        /// <param name="userPort"></param>
        /// <returns></returns>
        public string GetHttpStreamingUrl(string itemId, string mrl, float scale, int userPort, bool autoStartFlag) {
            // Returns null when the stream could not be set up.
            string url = this.GetStreamingUrl(itemId, mrl, scale, userPort, autoStartFlag, StreamingType.HTTP);
            return url;
        }

        /// <summary>
        /// Get Rtp Streaming  Url For The Given Camera Item Of CMS Media Recorder And User Port. 
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="mrl"></param>
        /// <param name="userPort"></param>
        /// <returns></returns>
        public string GetRtpStreamingUrl(string itemId, string mrl, float scale, int userPort, bool autoStartFlag) {
            // Returns null when the stream could not be set up.
            string url = this.GetStreamingUrl(itemId, mrl, scale, userPort, autoStartFlag, StreamingType.RTP);
            return url;
        }


        /// <summary>
        /// Entity method for GetHttpStreamingUrl() and GetRtpStreamingUrl().
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="mrl"></param>
        /// <param name="userPort"></param>
        /// <returns></returns>
        private string GetStreamingUrl(string itemId, string mrl, float scale, int userPort, bool autoStartFlag, StreamingType sType) {
            // The whole setup runs under the lock, so port probing, the nextPortNumber counter and
            // the dictionary stay consistent between callers.
            lock (syncRoot) {
                VLCStreaming item = new VLCStreaming();
                item.vlc = null;
                item.vlcMedia = null;
                item.vlcMediaPlayer = null;

                try {
                    string format = "{0}";
                    // A new GUID gives every stream its own folder name under the temp folder.
                    string configFile = "AV_" + Guid.NewGuid().ToString();
                    string configTemp = Path.Combine(this._tempFolder, Path.GetFileNameWithoutExtension(configFile));

                    if (this._tempFolder != Path.GetTempPath()) {
                        if (File.Exists(configFile)) { File.Delete(configFile); }
                    }

                    if (!Directory.Exists(configTemp)) {
                        Directory.CreateDirectory(configTemp);
                    }

                    // The per-stream config is always named vlcrc inside that folder.
                    item.configFile = Path.Combine(configTemp, "vlcrc");

                    if (File.Exists(item.configFile)) { File.Delete(item.configFile); }
                    File.Copy(this.defaultConfigFile, item.configFile);
                    // Timeshift data is written to the stream's own folder, so StopById removes it
                    // together with the config.
                    VLCConfigHelper.SetConfigItemValue(VLCConfigEnum.input_a0_timeshift_a0_path, item.configFile, Path.GetDirectoryName(item.configFile));

                    List<string> args = this.GetDefaultOptions(sType);

                    args.Add(string.Format("--config={0}", item.configFile));
                    args.Add("--plugin-path=" + Path.Combine(VideoLanClient.QueryVlcInstallPath(), "plugins"));
                    args.Add("--no-plugins-cache");
                    args.Add("--hotkeys-mousewheel-mode=2");
                    args.Add(":rtsp-tcp=1");

                    if (this.loggerFlag) {
                        // enable vlc log
                        args.Add("--file-logging");
                        args.Add("--logmode=text");
                        // The log file name holds the item id, process id, AppDomain id and a time
                        // stamp, so concurrent streams and processes write separate files.
                        args.Add(string.Format("--logfile={0}", System.IO.Path.Combine(Helper.GetEntryAppLogPathLocation(), string.Format("SS_{0}_{1}_{2}_{3}.log", itemId, Process.GetCurrentProcess().Id, AppDomain.CurrentDomain.Id, DateTime.Now.ToString("MM_dd_HHmmssff")))));
                        args.Add("--extraintf=logger");
                    }

                    args.Add(string.Format("-vvv"));

                    item.port = 0;
                    string option = null;

                    int counter = 0;
                    // A requested port is used only if no TCP listener holds it; otherwise the
                    // probing below takes over.
                    if (userPort != 0) {
                        if (CheckTcpPortAvailable(userPort)) {
                            item.port = userPort;
                        }
                    }


                    // When the requested port is zero or already has a TCP listener, ports are
                    // probed upward from nextPortNumber, at most 512 tries. Example: starting at
                    // 60000 with 60000 and 60001 taken, the stream gets 60002 and nextPortNumber
                    // becomes 60003. Past 65535 the probing starts again at 60000.
                    if (item.port == 0) {
                        do {
                            if (this.nextPortNumber > 65535) this.nextPortNumber = 60000;
                            if (CheckTcpPortAvailable(this.nextPortNumber)) {
                                item.port = this.nextPortNumber;
                                item.url = string.Format("{0}://{1}:{2}", sType.ToString(), this.hostIP, item.port);
                                option = "standard{" + string.Format("access=http,mux=ts,dst={0}:{1}", this.hostIP, item.port) + "}";

                                this.nextPortNumber++;
                                break;
                            }
                            this.nextPortNumber++;
                            counter++;
                        } while (counter < 512);
                    }

                    // All 512 probes failed; the SocketException is caught below and the method
                    // returns null.
                    if (item.port == 0) {
                        throw new SocketException();
                    }

                    item.url = string.Format("{0}://{1}:{2}", sType.ToString(), this.hostIP, item.port);
                    switch (sType) {
                        case StreamingType.HTTP:
                        default:
                            option = "standard{" + string.Format("access=http,mux=ts,dst={0}:{1}", this.hostIP, item.port) + "}";
                            break;
                        case StreamingType.RTP:
                            // Added to args before the VLC client is created, so the TTL reaches
                            // VLC.
                            args.Add("--ttl=10");
                            option = "rtp{" + string.Format("dst={0},port={1},mux=ts", this.hostIP, item.port) + "}";
                            break;
                    }

                    // Only scales strictly between 0 and 1 transcode, to H.264 at 800 kbit/s; for
                    // scale 0.5 and HTTP the option is
                    // ":sout=#transcode{vcodec=h264,vb=800,scale=0.5}:standard{access=http,mux=ts,dst=H:P}".
                    // InvariantCulture keeps the decimal point as "." on every locale.
                    if (scale < 1.0f && scale > 0.0f)
                        option = ":sout=#transcode{vcodec=h264,vb=800,scale=" + scale.ToString(CultureInfo.InvariantCulture) + "}:" + option;
                    else
                        option = ":sout=#" + option;

                    item.mrl = mrl;

                    // Each stream gets its own client built from its own argument list, so its
                    // config and log settings do not affect other streams.
                    item.vlc = new VideoLanClient(VideoLanClient.QueryVlcInstallPath(), args.ToArray());
                    item.vlcMedia = item.vlc.NewMedia(mrl);

                    item.vlcMedia.AddOption(option);

                    item.vlcMediaPlayer = item.vlc.NewMediaPlayer(IntPtr.Zero);

                    item.vlcMediaPlayer.Load(item.vlcMedia);
                    // If a state change arrives on another thread, the handler waits on the lock
                    // until this method returns, by which time the item is registered.
                    item.vlcMediaPlayer.StateChanged += this.vlcMediaPlayer_StateChanged;

                    // A duplicate itemId makes Add throw; the catch then calls StopById with that
                    // id, which stops and removes the stream already registered under it.
                    this.items.Add(itemId, item);

                    if (autoStartFlag) {
                        // Played after registration, so a failure here is cleaned up through
                        // StopById as well as the disposals below.
                        item.vlcMediaPlayer.Play();
                    }

                    return item.url;
                } catch (Exception exp) {
                    Debug.WriteLine(string.Format("GetStreamingUrl() itemId={0}, mrl={1}, scal={2}, userPort={3} ,autoStartFlag={4}", itemId, mrl, scale, userPort, autoStartFlag, sType.ToString()));
                    Debug.WriteLine("GetStreamingUrl()" + exp.Message);
                    Debug.WriteLine("GetStreamingUrl()" + exp.StackTrace);

                    try {
                        // Removes and disposes the item if it was already added; the guarded
                        // disposals below cover objects created before the Add, and repeated
                        // disposal errors are swallowed.
                        this.StopById(itemId);
                    } catch { }

                    try {
                        if (item.vlcMediaPlayer != null)
                            item.vlcMediaPlayer.StateChanged -= vlcMediaPlayer_StateChanged;
                    } catch { }

                    try {
                        if (item.vlcMediaPlayer != null)
                            item.vlcMediaPlayer.Dispose();
                    } catch { }

                    try {
                        if (item.vlcMedia != null)
                            item.vlcMedia.Dispose();
                    } catch { }

                    try {
                        if (item.vlc != null)
                            item.vlc.Dispose();
                    } catch { }

                    // Every failure reaches the caller only as a null URL plus debug output.
                    return null;
                }
            }
        }


        /// <summary>
        /// Finds the stream by comparing the sender with each registered player; a sender not in
        /// the dictionary raises no event.
        /// </summary>
        void vlcMediaPlayer_StateChanged(object sender, StateChangedEventArgs e) {
            try {
                lock (syncRoot) {
                    foreach (string key in this.items.Keys) {
                        if (sender.Equals(this.items[key].vlcMediaPlayer)) {
                            Debug.WriteLine(string.Format("Prepare to fire StateChanged Event ID={0}, MRL={1}, {2}", key, items[key].mrl, e.NewState.ToString()));
                            if (this.StreamingStateChanged != null) {
                                // The VLC state name is parsed into StreamingServerStates by name,
                                // so a state with no member of the same name throws and is only
                                // logged. The event is raised while the lock is held.
                                this.StreamingStateChanged(this, new StreamingStateChangedEventArgs(new StreamingState(key, items[key].mrl, (StreamingServerStates)Enum.Parse(typeof(StreamingServerStates), e.NewState.ToString()))));
                                Debug.WriteLine(string.Format("Fired StateChanged Event ID={0}, MRL={1}", key, items[key].mrl));
                            }
                            break;
                        }
                    }
                }
            } catch (Exception exp) {
                Debug.WriteLine(exp.Message);
                Debug.WriteLine(exp.StackTrace);
            }
        }

        /// <summary>
        /// Only writes the exception to debug output and the logger; log is assigned in Init, so it
        /// must have run first.
        /// </summary>
        public void FireExceptionToHost(Exception exp) {


            lock (syncRoot) {
                Debug.WriteLine("FireExceptionToHost=>" + exp.Message);
                Debug.WriteLine("FireExceptionToHost=>" + exp.StackTrace);

                log.Info("FireExceptionToHost=>" + exp.Message);
                log.Info("FireExceptionToHost=>" + exp.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Runs once per AppDomain before any instance exists, so the shared lock is ready for
        /// every constructor, method and finalizer.
        /// </summary>
        static StreamingServer() {
            syncRoot = new object();
        }
    }
}
