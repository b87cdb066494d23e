// CPU, memory and network figures of the panels' status bar: from /proc on Linux, from performance counters and
// the network interfaces on Windows.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace BriteTro.MainControlPanel
{
    public class SystemData
    {
        /// <summary>
        /// The list panel names the counters BytesReceived/BytesSent, the scaled panel Receive/Send.
        /// </summary>
        public enum NetData { BytesReceived = 0, BytesSent = 1, Receive = 0, Send = 1 }

        public bool bSupported;
        private readonly bool bProc = File.Exists("/proc/stat");
        private PerformanceCounter pcCPU, pcMemory;
        private long lPreBusy, lPreTotal;

        public SystemData()
        {
            bSupported = bProc || Environment.OSVersion.Platform == PlatformID.Win32NT;
            if (bSupported && !bProc)
            {
                pcCPU = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                pcMemory = new PerformanceCounter("Memory", "% Committed Bytes In Use");
            }
        }

        /// <summary>
        /// CPU use since the previous call (since boot on the first), e.g. "35%".
        /// </summary>
        public string GetProcessorData()
        {
            if (!bProc)
                return string.Format("{0:0}%", pcCPU.NextValue());
            long[] arrTimes = File.ReadAllLines("/proc/stat")[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(long.Parse).ToArray();
            long lTotal = arrTimes.Sum(), lBusy = lTotal - arrTimes[3] - (arrTimes.Length > 4 ? arrTimes[4] : 0);
            double dPercent = lTotal == lPreTotal ? 0 : 100.0 * (lBusy - lPreBusy) / (lTotal - lPreTotal);
            lPreBusy = lBusy;
            lPreTotal = lTotal;
            return string.Format("{0:0}%", dPercent);
        }

        /// <summary>
        /// Memory in use, e.g. "42%": on Linux 1 - MemAvailable / MemTotal.
        /// </summary>
        public string GetMemoryPData()
        {
            if (!bProc)
                return string.Format("{0:0}%", pcMemory.NextValue());
            string[] arrLines = File.ReadAllLines("/proc/meminfo");
            Func<string, double> kB = name => double.Parse(arrLines.First(l => l.StartsWith(name + ":")).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);
            return string.Format("{0:0}%", 100 * (1 - kB("MemAvailable") / kB("MemTotal")));
        }

        /// <summary>
        /// Bytes received or sent since boot over every interface but the loopback.
        /// </summary>
        public double GetNetData(NetData netData)
        {
            if (!bProc)
                return NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Sum(n => (double)(netData == NetData.BytesReceived ? n.GetIPv4Statistics().BytesReceived : n.GetIPv4Statistics().BytesSent));
            // /proc/net/dev: "  eth0: rxbytes rxpackets ... (8 receive columns) txbytes ..."
            return File.ReadAllLines("/proc/net/dev").Skip(2).Select(l => l.Split(':')).Where(p => p[0].Trim() != "lo")
                .Sum(p => double.Parse(p[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[netData == NetData.BytesReceived ? 0 : 8]));
        }

        /// <summary>
        /// 512 gives "512 B", 1536 "1.5 KB", 3145728 "3.0 MB".
        /// </summary>
        public string FormatBytes(double dBytes)
        {
            string[] arrUnits = { "B", "KB", "MB", "GB", "TB" };
            int i = 0;
            while (dBytes >= 1024 && i < arrUnits.Length - 1)
            {
                dBytes /= 1024;
                i++;
            }
            return i == 0 ? string.Format("{0:0} B", dBytes) : string.Format("{0:0.0} {1}", dBytes, arrUnits[i]);
        }
    }
}
