// Example for 019 AldeVex.AnalyticsService.Common: reads a "key: value" settings file with
// Helper's parsers, keeps the last three request ids in the FIFO list, and answers a status line.
using System;
using System.IO;
using AldeVex.AnalyticsService.Common;

static class Program
{
    static int Main()
    {
        string path = Path.GetTempFileName();
        // The file mixes a comment line with four key lines. Channel is written as an OVRGuid
        // string made from a fresh Guid, so ToGuid below can turn it back.
        File.WriteAllText(path, "# channel settings\nresolution: 640, 480\nthresholds: 0.25, 0.75\nenabled: True\nchannel: "
            + OVRGuid.FromGuid(Guid.NewGuid()) + "\n");
        // Each value keeps this default when its key is never read. Size and thresholds stay null,
        // so the output line needs the resolution key to have been read.
        int[] size = null; double[] thresholds = null; bool enabled = false; Guid channel = Guid.Empty;
        using (var file = new StreamReader(path))
        {
            string[] kv;
            while ((kv = Helper.ReadLineFromFile(file)) != null)
            {
                Console.WriteLine("read " + kv[0] + " = " + kv[1]);
                // Keys not listed in the switch, whatever Helper returns for them, are only
                // printed.
                switch (kv[0])
                {
                    case "resolution": size = Helper.ReadInts(kv[1], 2); break;
                    case "thresholds": thresholds = Helper.ReadDoubles(kv[1], 2); break;
                    case "enabled": enabled = Helper.ReadBool(kv[1]); break;
                    case "channel": channel = OVRGuid.ToGuid(kv[1]); break;
                }
            }
        }
        File.Delete(path);
        Console.WriteLine("size {0}x{1}, thresholds {2}, enabled {3}, channel {4}",
            size[0], size[1], Helper.Join("/", thresholds), enabled, channel);

        var recent = new RandomAccessFixedLengthFIFOList<int>(3);
        // Five pushes go into a list of length 3; the exit test expects ids 3, 4 and 5 to remain,
        // with 3 at the head.
        for (int id = 1; id <= 5; id++) recent.PushBack(id);
        Console.WriteLine("last requests: " + Helper.ConvertArrayToString(recent.ToArray()));
        Console.WriteLine("HTTP/1.1 {0} {1}", (int)HTTPStatusCode.NotFound, HTTPReasonPhrase.GetDefaultReason(HTTPStatusCode.NotFound));
        return size[0] == 640 && enabled && channel != Guid.Empty && recent.PeekHead() == 3 ? 0 : 1;
    }
}
