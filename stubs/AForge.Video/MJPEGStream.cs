// Stands in for AForge.Video.MJPEGStream (AForge.NET 2.x, not served): reads an HTTP
// multipart/x-mixed-replace JPEG stream on a background thread and raises NewFrame per JPEG.
// On a failure it raises VideoSourceError and reconnects after 250 ms. An exception thrown by a
// VideoSourceError handler ends the thread (the source stops) rather than the process.
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace AForge.Video
{
    /// <summary>
    /// AForge's MJPEGStream also has Proxy, HttpUserAgent, RequestTimeout,
    /// ForceBasicAuthentication, SeparateConnectionGroup, FramesReceived, BytesReceived, IsRunning,
    /// SignalToStop, WaitForStop and PlayingFinished. This one has only Login, Password, Start,
    /// Stop and the two events.
    /// </summary>
    public class MJPEGStream : IVideoSource
    {
        private readonly string source;
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        private Thread thread;
        private HttpWebRequest request;

        public MJPEGStream(string source) { this.source = source; }

        public event NewFrameEventHandler NewFrame;
        public event VideoSourceErrorEventHandler VideoSourceError;

        public string Login { get; set; }
        public string Password { get; set; }

        public void Start()
        {
            if (thread != null) return;
            stopEvent.Reset();
            thread = new Thread(() => { try { WorkerThread(); } catch (Exception) { } }) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            if (thread == null) return;
            stopEvent.Set();
            HttpWebRequest r = request;
            if (r != null) r.Abort();
            thread.Join();
            thread = null;
        }

        private void WorkerThread()
        {
            while (!stopEvent.WaitOne(0))
            {
                try
                {
                    ReadStream();
                }
                catch (Exception ex)
                {
                    if (stopEvent.WaitOne(0)) break;
                    if (VideoSourceError != null)
                        VideoSourceError(this, new VideoSourceErrorEventArgs(ex.Message));
                    stopEvent.WaitOne(250);
                }
            }
        }

        private void ReadStream()
        {
            request = (HttpWebRequest)WebRequest.Create(source);
            // Both timeouts are fixed at 10 s here. AForge's MJPEGStream takes the request timeout
            // from its RequestTimeout property, which defaults to 10000 ms.
            request.Timeout = 10000;
            request.ReadWriteTimeout = 10000;
            if (!string.IsNullOrEmpty(Login) && Password != null)
                request.Credentials = new NetworkCredential(Login, Password);
            using (WebResponse response = request.GetResponse())
            {
                string contentType = response.ContentType ?? "";
                int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
                if (!contentType.StartsWith("multipart/x-mixed-replace", StringComparison.OrdinalIgnoreCase) || b < 0)
                    throw new Exception("Invalid content type.");
                string boundary = contentType.Substring(b + 9).Split(';')[0].Trim().Trim('"');
                if (!boundary.StartsWith("--")) boundary = "--" + boundary;
                var stream = new BufferedStream(response.GetResponseStream());
                while (!stopEvent.WaitOne(0))
                {
                    // skip to the boundary line, then read the part's headers up to the blank line
                    string line;
                    while ((line = ReadLine(stream)) != boundary && line != boundary + "--") { }
                    if (line != boundary) throw new Exception("Stream ended.");
                    int length = -1;
                    while ((line = ReadLine(stream)).Length > 0)
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                            length = int.Parse(line.Substring(15).Trim());
                    byte[] jpeg = length >= 0 ? ReadBytes(stream, length) : ReadToJpegEnd(stream);
                    using (var frame = (Bitmap)Image.FromStream(new MemoryStream(jpeg)))
                        if (NewFrame != null)
                            NewFrame(this, new NewFrameEventArgs(frame));
                }
            }
        }

        private static string ReadLine(Stream s)
        {
            var sb = new StringBuilder();
            int c;
            while ((c = s.ReadByte()) != '\n')
            {
                if (c < 0) throw new Exception("Stream ended.");
                if (c != '\r') sb.Append((char)c);
            }
            return sb.ToString();
        }

        private static byte[] ReadBytes(Stream s, int length)
        {
            byte[] buf = new byte[length];
            for (int read = 0, n; read < length; read += n)
                if ((n = s.Read(buf, read, length - read)) <= 0) throw new Exception("Stream ended.");
            return buf;
        }

        /// <summary>A part without Content-Length: the bytes up to the JPEG end marker FF D9.</summary>
        private static byte[] ReadToJpegEnd(Stream s)
        {
            var ms = new MemoryStream();
            int prev = -1, c;
            while ((c = s.ReadByte()) >= 0)
            {
                ms.WriteByte((byte)c);
                if (prev == 0xFF && c == 0xD9) return ms.ToArray();
                prev = c;
            }
            throw new Exception("Stream ended.");
        }
    }
}
