namespace MelbeTra.NVR.AddIn {
    using System;
    using System.AddIn;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;

    using VideoLan;

    using DORSAZA.AddInViews;

    using MelbeTra.NVR.AddIn.Controller;
    using MelbeTra.NVR.AddIn.Util;

    /// <summary>
    /// Records a source through VLC into files under store\yyyy\MM\dd\HH, one file (named HHmmss) per interval from
    /// the start date to the end date ("period"), as the recorders of 008 ask. The item's state goes to the host:
    /// Prepare until it starts, Record while VLC records, Stopped when stopped or at its end, Error when VLC cannot
    /// open the source and Disconnected when the source ends before the end date.
    /// </summary>
    [AddIn("VLC Recorder")]
    public class VLCRecorder : IAddInRecorder {
        /// <summary>
        /// The byte rate that the free-space check expects a recording to need (2 Mbit/s).
        /// </summary>
        public const long BytesPerSecond = 256 * 1024;

        private class RecordItem {
            public MediaSchedule schedule;
            public double interval;
            public DateTime next;
            public Timer timer;
            public VideoLanClient vlc;
            public VlcMediaPlayer player;
            public bool stopped;
        }

        private readonly object syncRoot = new object();
        private readonly Dictionary<string, RecordItem> items = new Dictionary<string, RecordItem>();
        private string configFile;
        private bool checkSpaceFlag;
        private bool loggerFlag;

        public event EventHandler<DORSAZA.AddInViews.RecorderExceptionEventArgs> RecorderException;
        public event EventHandler<DORSAZA.AddInViews.StreamingStateChangedEventArgs> OnStreamingStateChanged;

        public void Init(string config) {
            this.Init(config, false);
        }

        public void Init(string config, bool checkSpaceFlag) {
            this.Init(config, checkSpaceFlag, false);
        }

        /// <summary>
        /// config is a VLC config file (vlcrc) or null; checkSpaceFlag makes Record refuse a recording that the
        /// store's disk has no room for; loggerFlag turns VLC's log on.
        /// </summary>
        public void Init(string config, bool checkSpaceFlag, bool loggerFlag) {
            this.configFile = (config != null && File.Exists(config)) ? config : null;
            this.checkSpaceFlag = checkSpaceFlag;
            this.loggerFlag = loggerFlag;
        }

        public void Record(string itemId, string mrl, string store, DateTime date, DateTime period, double interval) {
            this.Schedule(itemId, mrl, store, date, period, interval, "ts");
        }

        public void Record(string itemId, string mrl, string store, DateTime date, DateTime period) {
            this.Record(itemId, mrl, store, date, period, period.Subtract(date).TotalSeconds);
        }

        public void RecordByMP4(string itemId, string mrl, string store, DateTime date, DateTime period, double interval) {
            this.Schedule(itemId, mrl, store, date, period, interval, "mp4");
        }

        public void RecordByMP4(string itemId, string mrl, string store, DateTime date, DateTime period) {
            this.RecordByMP4(itemId, mrl, store, date, period, period.Subtract(date).TotalSeconds);
        }

        /// <summary>
        /// Stops the item's recording, or every recording when itemId is null.
        /// </summary>
        public void Stop(string itemId) {
            string[] ids;
            lock (syncRoot) {
                ids = itemId == null ? this.items.Keys.ToArray() : new[] { itemId };
            }
            foreach (string id in ids) {
                this.Finish(id);
            }
        }

        /// <summary>
        /// The recorded files under baseFolder that start within period from date; with flagCheckData only those
        /// holding data.
        /// </summary>
        public string[] Search(string baseFolder, DateTime date, TimeSpan period, bool flagCheckData) {
            var found = new List<string>();
            if (!Directory.Exists(baseFolder)) return found.ToArray();
            foreach (string file in Directory.GetFiles(baseFolder, "*", SearchOption.AllDirectories)) {
                string relative = file.Substring(baseFolder.Length).TrimStart(Path.DirectorySeparatorChar);
                string[] parts = relative.Split(Path.DirectorySeparatorChar);
                DateTime start;
                if (parts.Length != 5 || !DateTime.TryParseExact(string.Join("", parts, 0, 3) + Path.GetFileNameWithoutExtension(parts[4]), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out start)) continue;
                if (start < date || start > date.Add(period)) continue;
                if (flagCheckData && new FileInfo(file).Length == 0) continue;
                found.Add(file);
            }
            found.Sort();
            return found.ToArray();
        }

        private void Schedule(string itemId, string mrl, string store, DateTime date, DateTime period, double interval, string mux) {
            if (this.checkSpaceFlag) {
                CheckSpace(store, period.Subtract(date));
            }
            this.Finish(itemId);
            var item = new RecordItem {
                schedule = new MediaSchedule { itemId = itemId, sourceMRL = mrl, output = store, options = new[] { mux }, date = date, period = period },
                interval = interval > 0 ? interval : period.Subtract(date).TotalSeconds,
                next = date
            };
            lock (syncRoot) {
                this.items[itemId] = item;
                this.FireState(item, StreamingServerStates.Prepare);
                item.timer = new Timer(this.NextFile, item, Math.Max(0L, (long)date.Subtract(DateTime.Now).TotalMilliseconds), Timeout.Infinite);
            }
        }

        /// <summary>
        /// Throws when the disk of store has less free space than the span needs at BytesPerSecond.
        /// </summary>
        private static void CheckSpace(string store, TimeSpan span) {
            string full = Path.GetFullPath(store);
            DriveInfo drive = DriveInfo.GetDrives()
                .Where(d => d.IsReady && full.StartsWith(d.RootDirectory.FullName, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(d => d.RootDirectory.FullName.Length).FirstOrDefault();
            if (drive != null && drive.AvailableFreeSpace < span.TotalSeconds * BytesPerSecond) {
                throw new IOException(string.Format("Free space of {0} for {1} is not enough", drive.Name, store));
            }
        }

        /// <summary>
        /// Timer callback: ends the file being written and starts the next one, or finishes the item at its end date.
        /// </summary>
        private void NextFile(object state) {
            var item = (RecordItem)state;
            lock (syncRoot) {
                if (item.stopped) return;
                this.ReleasePlayer(item);
                // The file's start is its scheduled time, or now when behind, so an early timer ends no file short.
                DateTime now = DateTime.Now;
                if (item.next > now) now = item.next;
                if (now >= item.schedule.period) {
                    this.Finish(item.schedule.itemId);
                    return;
                }
                try {
                    string folder = Path.Combine(item.schedule.output, now.ToString("yyyy"), now.ToString("MM"), now.ToString("dd"), now.ToString("HH"));
                    Directory.CreateDirectory(folder);
                    string file = Path.Combine(folder, now.ToString("HHmmss") + "." + item.schedule.options[0]);

                    var args = new List<string> { "--no-plugins-cache", ":rtsp-tcp=1" };
                    if (this.configFile != null) args.Add(string.Format("--config={0}", this.configFile));
                    if (this.loggerFlag) {
                        args.Add("--file-logging");
                        args.Add("--logmode=text");
                        args.Add(string.Format("--logfile={0}", Path.Combine(Helper.GetEntryAppLogPathLocation(), string.Format("RC_{0}_{1}_{2}.log", item.schedule.itemId, Process.GetCurrentProcess().Id, now.ToString("MM_dd_HHmmssff")))));
                    }
                    item.vlc = new VideoLanClient(VideoLanClient.QueryVlcInstallPath(), args.ToArray());
                    using (VlcMedia media = item.vlc.NewMedia(item.schedule.sourceMRL)) {
                        media.AddOption(":sout=#standard{" + string.Format("access=file,mux={0},dst={1}", item.schedule.options[0], file) + "}");
                        item.player = item.vlc.NewMediaPlayer(IntPtr.Zero);
                        item.player.Load(media);
                    }
                    item.player.StateChanged += (sender, e) => this.PlayerStateChanged(item, sender, e);
                    item.player.Play();
                    item.next = now.AddSeconds(item.interval) < item.schedule.period ? now.AddSeconds(item.interval) : item.schedule.period;
                    item.timer.Change(Math.Max(0L, (long)item.next.Subtract(DateTime.Now).TotalMilliseconds), Timeout.Infinite);
                } catch (Exception exp) {
                    Debug.WriteLine("VLCRecorder=>" + exp.Message);
                    this.FireState(item, StreamingServerStates.Error);
                    if (this.RecorderException != null) {
                        this.RecorderException(this, new RecorderExceptionEventArgs(exp));
                    }
                }
            }
        }

        private void PlayerStateChanged(RecordItem item, object sender, StateChangedEventArgs e) {
            lock (syncRoot) {
                if (item.stopped || sender != item.player) return;
                if (e.NewState == VlcState.Playing) {
                    this.FireState(item, StreamingServerStates.Record);
                } else if (e.NewState == VlcState.Error) {
                    this.FireState(item, StreamingServerStates.Error);
                } else if (e.NewState == VlcState.Ended && DateTime.Now < item.schedule.period) {
                    this.FireState(item, StreamingServerStates.Disconnected);
                }
            }
        }

        private void Finish(string itemId) {
            RecordItem item;
            lock (syncRoot) {
                if (!this.items.TryGetValue(itemId, out item)) return;
                this.items.Remove(itemId);
                item.stopped = true;
                item.timer.Dispose();
                this.ReleasePlayer(item);
                this.FireState(item, StreamingServerStates.Stopped);
            }
        }

        private void ReleasePlayer(RecordItem item) {
            if (item.player == null) return;
            try { item.player.Stop(); } catch { }
            try { item.player.Dispose(); } catch { }
            try { item.vlc.Dispose(); } catch { }
            item.player = null;
            item.vlc = null;
        }

        private void FireState(RecordItem item, StreamingServerStates state) {
            EventHandler<DORSAZA.AddInViews.StreamingStateChangedEventArgs> handler = this.OnStreamingStateChanged;
            if (handler != null) {
                handler(this, new StreamingStateChangedEventArgs(new StreamingState(item.schedule.itemId, item.schedule.sourceMRL, state)));
            }
        }
    }

    /// <summary>
    /// Carries an exception of the recorder to the host.
    /// </summary>
    public class RecorderExceptionEventArgs : DORSAZA.AddInViews.RecorderExceptionEventArgs {
        private readonly Exception exception;

        public RecorderExceptionEventArgs(Exception exception) {
            this.exception = exception;
        }

        public override Exception ExceptionObject => exception;
    }
}
