using System;
using System.AddIn.Hosting;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using VideoLan;

namespace MelbeTra.NVR.AddIn.Util
{
    public static class Helper
    {
        /// <summary>
        /// The media server's program file, whose config holds the streaming settings.
        /// </summary>
        public const string MediaServerExe = "MELBETRA.NVR.Service.MediaServer.exe";

        /// <summary>
        /// The add-ins of the given host view in the Pipeline folder beside the entry program (a service's current
        /// folder is the system folder), after updating the pipeline store.
        /// </summary>
        public static Collection<AddInToken> GetAddInTokens(Type hostView)
        {
            string root = Path.Combine(GetEntryAppLocation(), "Pipeline");
            AddInStore.Update(root);
            return AddInStore.FindAddIns(hostView, root);
        }

        /// <summary>
        /// False when a TCP listener already holds the port.
        /// </summary>
        public static bool CheckTcpPortAvailable(int port)
        {
            foreach (IPEndPoint ipEndpoint in IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners())
            {
                if (ipEndpoint.Port == port)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The media server's config beside the entry program, or null when the media server is not there.
        /// </summary>
        public static Configuration GetMediaServerAppConfig()
        {
            string exe = Path.Combine(GetEntryAppLocation(), MediaServerExe);
            return File.Exists(exe) ? ConfigurationManager.OpenExeConfiguration(exe) : null;
        }

        public static string GetEntryAppLocation()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            return entry != null ? Path.GetDirectoryName(entry.Location) : AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// The logs folder beside the entry program, made when missing.
        /// </summary>
        public static string GetEntryAppLogPathLocation()
        {
            string path = Path.Combine(GetEntryAppLocation(), "logs");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// The length of a video file in ms, as VLC finds it when it opens the file; -1 when the file is missing or
        /// VLC cannot play it or tell its length within 5 s.
        /// </summary>
        public static long CheckVideoFile(string path)
        {
            if (!File.Exists(path)) return -1;
            using (var vlc = new VideoLanClient(VideoLanClient.QueryVlcInstallPath(), new[] { "--no-audio", "--no-video", "--ignore-config" }))
            using (VlcMedia media = vlc.NewMedia(path))
            using (VlcMediaPlayer player = vlc.NewMediaPlayer(IntPtr.Zero))
            {
                var failed = new ManualResetEventSlim();
                player.StateChanged += (s, e) => { if (e.NewState == VlcState.Error || e.NewState == VlcState.Ended) failed.Set(); };
                player.Load(media);
                player.Play();
                long length = 0;
                for (int i = 0; i < 50 && length <= 0 && !failed.IsSet; i++)
                {
                    Thread.Sleep(100);
                    length = player.Length;
                }
                player.Stop();
                return length > 0 ? length : -1;
            }
        }

        /// <summary>
        /// VLC's access module for an MRL: the scheme of a URL (rtsp, http, ...), "file" for a path.
        /// </summary>
        public static string GetAccessModule(string mrl)
        {
            Uri uri;
            if (Uri.TryCreate(mrl, UriKind.Absolute, out uri) && !uri.IsFile) return uri.Scheme;
            return "file";
        }
    }
}
