using System;
using System.Collections.Generic;
using System.IO;

namespace MelbeTra.NVR.AddIn.Util
{
    /// <summary>
    /// vlcrc keys; "_a0_" stands for "-" (rtsp_a0_tcp is "rtsp-tcp").
    /// </summary>
    public enum VLCConfigEnum
    {
        rtsp_a0_tcp,
        plugins_a0_cache,
        one_a0_instance,
        media_a0_library,
        sub_a0_autodetect_a0_file,
        rtsp_a0_caching,
        http_a0_caching,
        input_a0_timeshift_a0_granularity,
        input_a0_timeshift_a0_path,
        demux
    }

    public static class VLCConfigHelper
    {
        /// <summary>
        /// A new VLC config file (vlcrc) in the temp folder, with every setting at VLC's default.
        /// </summary>
        public static string GetDefaultConfigFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "vlcrc_" + Guid.NewGuid().ToString("N") + ".tmp");
            File.WriteAllText(file, "# VLC media player preferences\n\n[core] # core program\n");
            return file;
        }

        /// <summary>
        /// Sets key=value in the config file: replaces the key's line (also a commented-out one) or adds it.
        /// </summary>
        public static void SetConfigItemValue(VLCConfigEnum item, string file, string value)
        {
            string key = item.ToString().Replace("_a0_", "-");
            var lines = new List<string>(File.ReadAllLines(file));
            int i = lines.FindIndex(l => l.TrimStart('#').StartsWith(key + "="));
            if (i >= 0) lines[i] = key + "=" + value;
            else lines.Add(key + "=" + value);
            File.WriteAllLines(file, lines);
        }
    }
}
