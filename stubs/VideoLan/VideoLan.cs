// Plain stand-in for the VideoLan .NET wrapper of libvlc 1.x (VideoLanClient, VlcMedia, VlcMediaPlayer), which no
// registry serves: it decodes nothing. A player opens its source (a local file must exist, a network source must
// answer the first request of its scheme, an RTSP OPTIONS or an HTTP GET) on a thread of its own and reports Opening,
// then Playing or Error, as libvlc does; a source that stays silent stays in Opening until the player stops. While
// playing, an ":sout=#...standard{access=file,dst=F}" output writes F (a copy of a local source, else empty) and
// an "access=http,...,dst=H:P" output answers HTTP GETs on H:P with an MPEG-TS header and a local source's bytes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace VideoLan
{
    public enum VlcState
    {
        NothingSpecial, Opening, Buffering, Playing, Paused, Stopped, Forward, Backward, Ended, Error
    }

    public class VLCException : Exception
    {
        public VLCException(string message) : base(message) { }
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(VlcState newState) { NewState = newState; }
        public VlcState NewState { get; private set; }
    }

    public class TimeChangedEventArgs : EventArgs
    {
        public TimeChangedEventArgs(long newTime) { NewTime = newTime; }
        public long NewTime { get; private set; }
    }

    public class VideoLanClient : IDisposable
    {
        public VideoLanClient(string vlcPath, string[] args)
        {
            Arguments = args;
        }

        public string[] Arguments { get; private set; }

        /// <summary>The VLC install folder; none here.</summary>
        public static string QueryVlcInstallPath() { return string.Empty; }

        public VlcMedia NewMedia(string mrl) { return new VlcMedia(mrl); }

        public VlcMediaPlayer NewMediaPlayer(IntPtr drawable) { return new VlcMediaPlayer(); }

        public void Dispose() { }
    }

    public class VlcMedia : IDisposable
    {
        internal VlcMedia(string mrl) { Mrl = mrl; Options = new List<string>(); }
        public string Mrl { get; private set; }
        public List<string> Options { get; private set; }
        public void AddOption(string option) { Options.Add(option); }
        public void Dispose() { }
    }

    public class VlcMediaPlayer : IDisposable
    {
        readonly object sync = new object();
        string mrl;
        string[] options = new string[0];
        VlcState state = VlcState.NothingSpecial;
        TcpListener listener;
        TcpClient source;
        Task events = Task.FromResult(0);
        DateTime playedAt;
        long time;

        public VlcMediaPlayer() { Rate = 1; Video = new VlcVideo(); }

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<TimeChangedEventArgs> TimeChanged;

        public float Rate { get; set; }
        public long Length { get { return 0; } }
        public VlcVideo Video { get; private set; }

        public long Time
        {
            get { lock (sync) return state == VlcState.Playing ? time + (long)((DateTime.Now - playedAt).TotalMilliseconds * Rate) : time; }
            set { lock (sync) { time = value; playedAt = DateTime.Now; } }
        }

        public void Load(VlcMedia media)
        {
            lock (sync) { mrl = media.Mrl; options = media.Options.ToArray(); }
        }

        public bool IsPlaying() { lock (sync) return state == VlcState.Playing; }

        public void Play()
        {
            TcpClient client;
            lock (sync)
            {
                if (mrl == null) throw new VLCException("No media loaded");
                if (state == VlcState.Paused) { Set(VlcState.Playing); return; }
                if (state == VlcState.Opening || state == VlcState.Playing) return;
                Set(VlcState.Opening);
                source = client = new TcpClient();
            }
            new Thread(() =>
            {
                bool open = SourceOpens(client);
                lock (sync)
                {
                    if (state != VlcState.Opening || source != client) return;
                    if (open) { time = 0; try { StartOutput(); } catch (Exception) { open = false; } }
                    Set(open ? VlcState.Playing : VlcState.Error);
                }
            }) { IsBackground = true }.Start();
        }

        public void Pause()
        {
            lock (sync)
                if (state == VlcState.Playing) Set(VlcState.Paused);
                else if (state == VlcState.Paused) Set(VlcState.Playing);
        }

        public void Stop()
        {
            lock (sync)
            {
                StopOutput();
                if (state != VlcState.NothingSpecial && state != VlcState.Stopped) Set(VlcState.Stopped);
            }
        }

        public void Dispose()
        {
            lock (sync) StopOutput();
        }

        /// <summary>Called under sync; events are raised in order on another thread, as libvlc raises them.</summary>
        void Set(VlcState newState)
        {
            if (state == VlcState.Playing) time = Time;
            state = newState;
            playedAt = DateTime.Now;
            EventHandler<StateChangedEventArgs> h = StateChanged;
            if (h != null) events = events.ContinueWith(_ => h(this, new StateChangedEventArgs(newState)));
        }

        bool SourceOpens(TcpClient client)
        {
            Uri uri;
            if (!Uri.TryCreate(mrl, UriKind.Absolute, out uri) || uri.IsFile) return File.Exists(uri != null ? uri.LocalPath : mrl);
            try
            {
                using (client)
                {
                    client.Connect(uri.Host, uri.Port);
                    byte[] request = Encoding.ASCII.GetBytes(uri.Scheme == "rtsp"
                        ? "OPTIONS " + uri.GetComponents(UriComponents.HttpRequestUrl, UriFormat.UriEscaped) + " RTSP/1.0\r\nCSeq: 1\r\n\r\n"
                        : "GET " + uri.PathAndQuery + " HTTP/1.0\r\nHost: " + uri.Authority + "\r\n\r\n");
                    client.GetStream().Write(request, 0, request.Length);
                    return client.GetStream().Read(new byte[1], 0, 1) > 0;
                }
            }
            catch (Exception) { return false; }
        }

        string LocalSource()
        {
            Uri uri;
            if (!Uri.TryCreate(mrl, UriKind.Absolute, out uri)) return mrl;
            return uri.IsFile ? uri.LocalPath : null;
        }

        void StartOutput()
        {
            foreach (string o in options)
            {
                Match m = Regex.Match(o, @"access=(\w+),.*dst=([^,}]+)");
                if (!o.StartsWith(":sout") || !m.Success) continue;
                string source = LocalSource(), dst = m.Groups[2].Value;
                if (m.Groups[1].Value == "file")
                {
                    if (source != null) File.Copy(source, dst, true);
                    else File.WriteAllBytes(dst, new byte[0]);
                }
                else if (m.Groups[1].Value == "http")
                {
                    int colon = dst.LastIndexOf(':');
                    listener = new TcpListener(IPAddress.Parse(dst.Substring(0, colon)), int.Parse(dst.Substring(colon + 1)));
                    listener.Start();
                    TcpListener l = listener;
                    new Thread(() => Serve(l, source)) { IsBackground = true }.Start();
                }
            }
        }

        static void Serve(TcpListener l, string source)
        {
            try
            {
                while (true)
                    using (TcpClient c = l.AcceptTcpClient())
                    {
                        NetworkStream s = c.GetStream();
                        var reader = new StreamReader(s, Encoding.ASCII);
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: video/MP2T\r\nConnection: close\r\n\r\n");
                        s.Write(head, 0, head.Length);
                        if (source != null) using (FileStream f = File.OpenRead(source)) f.CopyTo(s);
                    }
            }
            catch (Exception) { }
        }

        void StopOutput()
        {
            if (listener != null) listener.Stop();
            listener = null;
            if (source != null) source.Close();
            source = null;
        }
    }

    public class VlcVideo
    {
        public string OSDMessage { get; private set; }

        public void SetOSDMessage(string message) { OSDMessage = message; }

        /// <summary>No frame is decoded, so the snapshot is a black picture of the size asked (352x288 for 0).</summary>
        public void TakeSnapShot(string file, uint width, uint height)
        {
            using (var bmp = new Bitmap(width == 0 ? 352 : (int)width, height == 0 ? 288 : (int)height))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Black);
                bmp.Save(file);
            }
        }
    }
}
