// Example for 020 AldeVex.AnalyticsService.Types: writes resource use, channel status, channel types,
// a key pack, video providers and per-channel resource use as XML, reads each back and writes it
// again; exits 1 if anything but the output-only PID and CPUTime elements changed.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using AldeVex.AnalyticsService.Types;

static class Program
{
  /// <summary>
  /// All documents go into one folder under the temp path, created in Main. Each document's file is
  /// overwritten by its second write and left in place.
  /// </summary>
  static string dir = Path.Combine(Path.GetTempPath(), "AnalyticsServiceTypesXml");
  static int failures;

  static string Write(XmlSerializer ser, object doc, string path)
  {
    using (var w = new StreamWriter(path)) ser.Serialize(w, doc);
    return File.ReadAllText(path);
  }

  /// <summary>
  /// Serializes doc to a file, deserializes that file, serializes the result to the same path and
  /// compares the two texts, counting a mismatch in failures.
  /// </summary>
  static void RoundTrip<T>(string name, T doc)
  {
    var ser = new XmlSerializer(typeof(T));
    string path = Path.Combine(dir, name + ".xml");
    string xml = Write(ser, doc, path);
    object back;
    using (var r = File.OpenText(path)) back = ser.Deserialize(r);
    string again = Write(ser, back, path);
    // PID and CPUTime are written by the service only; their setters ignore what is read.
    string expected = Regex.Replace(xml, @"\s*<(PID|CPUTime)>[^<]*</\1>", "");
    // expected is the first text with every PID and CPUTime element, and the whitespace before it,
    // removed. The backreference makes each closing tag match its own opening name.
    bool same = again == expected;
    if (!same) failures++;
    Console.WriteLine("{0}: wrote {1} ({2} chars), read back: {3}{4}", name, path, xml.Length,
      same ? "same document" : "DATA LOST", expected != xml ? " (PID and CPUTime are output-only)" : "");
    if (!same) Console.WriteLine(xml + Environment.NewLine + again);
  }

  static MachineResourceData Machine(float cpu, float committed)
  {
    // Both samples share the same available, pagefile and pages-out figures; only the CPU and
    // committed values differ.
    return new MachineResourceData { CPUValue = cpu, CommittedKB = committed, AvailableKB = 2048000, PercentPagefile = 12.5f, PagesOutPerSecond = 3 };
  }

  static ChannelResourceData Channel(double cpu, long ws)
  {
    var d = new ChannelResourceData { CPUValue = cpu, WorkingSet = ws, PeakWorkingSet = ws * 2, PagedMemory = ws / 2, PeakPagedMemory = ws };
    // CPUTime is given through a method, here as 90.5 minutes.
    d.SetCPUTime(TimeSpan.FromMinutes(90.5));
    return d;
  }

  static int Main()
  {
    Directory.CreateDirectory(dir);
    // Fresh channel ids make each run's text differ, but each comparison is made within one run.
    Guid ch0 = Guid.NewGuid(), ch1 = Guid.NewGuid();

    RoundTrip("DeviceResourceUtilization", new DeviceResourceUtilization { Current = Machine(42.25f, 1024000), Average = Machine(5.5f, 998000) });
    RoundTrip("ChannelStatusList", new ChannelStatusList { ChannelStatuses = new[] {
      new ChannelStatus { ID = "0", Status = "Running", StatusMessage = "OK" },
      new ChannelStatus { ID = "1", Status = "Error", StatusMessage = "No video", StatusCode = 503 } } });
    RoundTrip("ChannelTypeList", new ChannelTypeList(new[] { new ChannelType(ch0, "Tripwire"), new ChannelType(ch1, "Counting") }));
    RoundTrip("KeyPack", new KeyPack(new DateTime(2030, 12, 31, 23, 59, 59, 500, DateTimeKind.Utc), 16,
      new[] { new License("Tripwire", 8), new License("Counting", 4) }));
    RoundTrip("VideoProviderList", new VideoProviderList(new[] {
      new VideoProvider("MjpegCgi", "cgijpeg://{host}/cgi-bin/Stream.cgi?deviceusername={user}&devicepassword={password}", "1.0") }));
    // The "N" format writes the channel Guid as 32 hex digits without hyphens.
    var c0 = new ChannelResourceUtilization { PIDValue = 4242, ChannelID = ch0.ToString("N"), Current = Channel(12.5, 81920), Average = Channel(9.75, 65536) };
    c0.XLinkHref = "/api.rest/channels/0";
    RoundTrip("ChannelResourceUtilizationList", new ChannelResourceUtilizationList { ChannelData = new[] { c0 } });

    Console.WriteLine(failures == 0 ? "All documents round-tripped." : failures + " document(s) lost data.");
    // The exit code is 0 only when no document lost data.
    return failures == 0 ? 0 : 1;
  }
}
