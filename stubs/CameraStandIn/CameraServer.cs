// Stands in for the IP camera / NVR the suite talks to over HTTP: answers the CGI calls the code
// makes (guest/Login.cgi, user/Config.cgi get/set, supervisor/PwdGrp.cgi, user/Stream.cgi get and
// its MJPEG stream) on 127.0.0.1 with HTTP basic auth (none when the user is empty; the root page "/"
// answers 200 without, as the media server probes it). Replies are
// "key=value" lines separated by '\n'; what set/update stores is kept in Settings.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CameraStandIn
{
    public class CameraServer : IDisposable
    {
        private readonly string user, password;
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private TcpListener listener;
        private volatile bool stopped;
        internal int requestedPort;

        public CameraServer(string user, string password)
        {
            this.user = user;
            this.password = password;
            settings["Product-ID-Minor"] = "IPCAM100";
            settings["MAC-Address"] = "00:11:22:33:44:55";
            settings["Video-NbrOfSources"] = "4";
            settings["PwdGrp.max_user"] = "8";
            for (int ch = 1; ch <= 4; ch++)
            {
                string p = "NVR.Camera.CH" + ch + ".";
                settings[p + "Address"] = "127.0.0.1";
                settings[p + "Username"] = user;
                settings[p + "Password"] = password;
                settings[p + "LiveImageWidth"] = "352";
                settings[p + "LiveImageHeigh"] = "288";
                settings[p + "LiveIPS"] = "15";
            }
            settings["Video.I0.Framerate"] = "15";
            settings["Video.I0.Mpeg4.ResolutionList"] = "352x288;176x144";
            foreach (string res in new[] { "352x288", "176x144" })
            {
                settings["Video.I0.Mpeg4." + res + ".Quality"] = "5";
                settings["Video.I0.Mpeg4." + res + ".Framerate"] = "15";
                settings["Video.I0.Mpeg4." + res + ".MaxBitrate"] = "1024";
            }
            settings["Stream.Video.Resolution.NxN"] = "352x288,176x144";
            settings["Stream.Profile.Id"] = "2";
            settings["Stream.Profile.Resolution.Width"] = "352";
            settings["Stream.Profile.Resolution.Height"] = "288";
            settings["Media.Profiles.Profile2.VideoEncoderConfiguration.Quality"] = "5";
            settings["Media.Profiles.Profile2.VideoEncoderConfiguration.RateControl.FrameRateLimit"] = "15";
            settings["Media.Profiles.Profile2.VideoEncoderConfiguration.RateControl.BitrateLimit"] = "512";
            settings["Notification.Trigger.Motion"] = "DISABLE";
            settings["Notification.Trigger.Alarm"] = "DISABLE";
            settings["Notification.Trigger.Duration"] = "10";
        }

        public int Port { get; private set; }

        /// <summary>Settings the CGI calls read and write; lock it while the server runs.</summary>
        public IDictionary<string, string> Settings { get { return settings; } }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            lock (settings)
                for (int ch = 1; ch <= 4; ch++)
                    settings["NVR.Camera.CH" + ch + ".Port"] = Port.ToString();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            stopped = true;
            if (listener != null) listener.Stop();
            lock (clients)
                foreach (TcpClient c in clients) c.Close();
        }

        private void AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                lock (clients) clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream ns = client.GetStream();
                var reader = new StreamReader(ns, Encoding.ASCII);
                string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
                string auth = null, line;
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    if (line.StartsWith("Authorization: Basic ", StringComparison.OrdinalIgnoreCase))
                        auth = Encoding.UTF8.GetString(Convert.FromBase64String(line.Substring(21).Trim()));
                if (requestLine.Length < 2) return;
                string target = requestLine[1];
                int q = target.IndexOf('?');
                string path = q < 0 ? target : target.Substring(0, q);
                var query = new List<KeyValuePair<string, string>>();
                if (q >= 0)
                    foreach (string pair in target.Substring(q + 1).Split('&'))
                    {
                        int e = pair.IndexOf('=');
                        if (pair.Length > 0)
                            query.Add(new KeyValuePair<string, string>(Uri.UnescapeDataString(e < 0 ? pair : pair.Substring(0, e)), e < 0 ? "" : Uri.UnescapeDataString(pair.Substring(e + 1))));
                    }
                string action = query.Where(p => p.Key == "action").Select(p => p.Value).FirstOrDefault();

                if (path == "/")
                    Reply(ns, "200 OK", "", "");
                else if (!string.IsNullOrEmpty(user) && auth != user + ":" + password)
                    Reply(ns, "401 Unauthorized", "WWW-Authenticate: Basic realm=\"camera\"\r\n", "");
                else if (path.EndsWith("/Login.cgi"))
                    Reply(ns, "200 OK", "", Lines(k => k.IndexOf('.') < 0));
                else if (path.EndsWith("/Config.cgi") && action == "get")
                {
                    string category = query.Where(p => p.Key == "category").Select(p => p.Value).FirstOrDefault() ?? "";
                    Reply(ns, "200 OK", "", category.EndsWith("*")
                        ? Lines(k => k.StartsWith(category.TrimEnd('*')))
                        : Lines(k => k == category));
                }
                else if ((path.EndsWith("/Config.cgi") && action == "set") || (path.EndsWith("/PwdGrp.cgi") && action == "update"))
                {
                    string prefix = path.EndsWith("/PwdGrp.cgi") ? "PwdGrp." : "";
                    lock (settings)
                        foreach (var p in query)
                            if (p.Key != "action" && p.Key != "operate" && p.Key != "nvr_channel" && p.Key != "video_source")
                                settings[prefix + p.Key] = p.Value;
                    Reply(ns, "200 OK", "", "0\nOK\n");
                }
                else if (path.EndsWith("/Stream.cgi") && action == "get")
                    Reply(ns, "200 OK", "", Lines(k => k.StartsWith("Stream.")) + ProfileLines());
                else if (path.EndsWith("/Stream.cgi"))
                    StreamMjpeg(ns);
                else
                    Reply(ns, "404 Not Found", "", "");
            }
            catch (Exception)
            {
                // the client went away
            }
            finally
            {
                client.Close();
                lock (clients) clients.Remove(client);
            }
        }

        private string Lines(Func<string, bool> match)
        {
            lock (settings)
                return string.Concat(settings.Where(p => match(p.Key)).Select(p => p.Key + "=" + p.Value + "\n"));
        }

        /// <summary>
        /// The Media.Profiles.Profile&lt;Stream.Profile.Id&gt;.VideoEncoderConfiguration.* values that Config.cgi set
        /// stored, as Stream.Profile.* lines; the quality as the panel lists it ("5.0").
        /// </summary>
        private string ProfileLines()
        {
            lock (settings)
            {
                string prefix = Profile();
                return string.Concat(settings.Where(p => p.Key.StartsWith(prefix)).Select(p => "Stream.Profile." + p.Key.Substring(prefix.Length) + "=" +
                    (p.Key.EndsWith(".Quality") ? double.Parse(p.Value, CultureInfo.InvariantCulture).ToString("0.0", CultureInfo.InvariantCulture) : p.Value) + "\n"));
            }
        }

        private string Profile()
        {
            return "Media.Profiles.Profile" + settings["Stream.Profile.Id"].Trim() + ".VideoEncoderConfiguration.";
        }

        private static void Reply(Stream s, string status, string headers, string body)
        {
            byte[] b = Encoding.UTF8.GetBytes(body);
            byte[] h = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\n" + headers + "Content-Type: text/plain\r\nContent-Length: " + b.Length + "\r\nConnection: close\r\n\r\n");
            s.Write(h, 0, h.Length);
            s.Write(b, 0, b.Length);
        }

        /// <summary>multipart/x-mixed-replace JPEG frames with a frame counter drawn, until the client goes.</summary>
        private void StreamMjpeg(Stream s)
        {
            int w, h, fps;
            lock (settings)
            {
                w = int.Parse(settings["Stream.Profile.Resolution.Width"]);
                h = int.Parse(settings["Stream.Profile.Resolution.Height"]);
                fps = int.Parse(settings[Profile() + "RateControl.FrameRateLimit"]);
            }
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: multipart/x-mixed-replace; boundary=frameboundary\r\nConnection: close\r\n\r\n");
            s.Write(head, 0, head.Length);
            using (var bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font(FontFamily.GenericSansSerif, h / 8f))
                for (int n = 1; !stopped; n++)
                {
                    g.Clear(Color.Navy);
                    g.DrawString("frame " + n, font, Brushes.Yellow, w / 8f, h / 2f);
                    var jpeg = new MemoryStream();
                    bmp.Save(jpeg, ImageFormat.Jpeg);
                    byte[] part = Encoding.ASCII.GetBytes("--frameboundary\r\nContent-Type: image/jpeg\r\nContent-Length: " + jpeg.Length + "\r\n\r\n");
                    s.Write(part, 0, part.Length);
                    jpeg.WriteTo(s);
                    s.Write(new byte[] { 13, 10 }, 0, 2);
                    Thread.Sleep(1000 / fps);
                }
        }
    }
}
