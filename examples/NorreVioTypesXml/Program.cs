// Example for 021 NorreVio.Types: writes a device configuration, a rule set, a channel list and a
// target list as NorreVio XML, reads each back and writes it again; exits 1 if any text changed.
using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using NorreVio.Types;
using PointF = NorreVio.Types.PointF;

static class Program
{
  static string dir = Path.Combine(Path.GetTempPath(), "NorreVioTypesXml");
  static int failures;

  static string Write(XmlSerializer ser, object doc, string path)
  {
    using (var w = new StreamWriter(path)) ser.Serialize(w, doc);
    return File.ReadAllText(path);
  }

  /// <summary>
  /// Writes doc, reads the file back, writes the result to the same path and requires the two texts
  /// to match character for character. On a mismatch only the second text is printed.
  /// </summary>
  static void RoundTrip<T>(string name, T doc)
  {
    var ser = new XmlSerializer(typeof(T));
    string path = Path.Combine(dir, name + ".xml");
    string xml = Write(ser, doc, path);
    object back;
    using (var r = File.OpenText(path)) back = ser.Deserialize(r);
    string again = Write(ser, back, path);
    bool same = again == xml;
    if (!same) failures++;
    Console.WriteLine("{0}: wrote {1} ({2} chars), read back: {3}", name, path, xml.Length, same ? "same document" : "DATA LOST");
    if (!same) Console.WriteLine(again);
  }

  /// <summary>
  /// Short builders for the NorreVio point and rectangle. PointF is aliased at the top because
  /// System.Drawing, needed for Size, has its own PointF.
  /// </summary>
  static PointF P(float x, float y) { return new PointF { X = x, Y = y }; }
  static RectF R(float x, float y, float w, float h) { return new RectF { X = x, Y = y, Width = w, Height = h }; }

  static int Main()
  {
    Directory.CreateDirectory(dir);

    // Each part of the configuration is set separately before one round trip covers the whole
    // document.
    var config = new DeviceConfiguration();
    config.DeviceInformation = new DeviceInformation("dev-1", "AldeVex", "NorreVio Edge", "NV-100", "3.2.1", "B", "5.0");
    config.DeviceInformation.XLinkHref = "/api.rest/device";
    config.SupportedFeatures = new SupportedFeatures(false, true, true, true, true, 50, true, true, false, true, false,
      false, true, new[] { new Size(320, 240), new Size(640, 480) }, "image/jpeg", new[] { "x-identity" }, new[] { "HTTPXML" }, true);
    config.DeviceLimits = new DeviceLimits(16, 64);
    // The receiver array is typed as the base EventPushReceiver but holds two derived types, so
    // XmlSerializer must know both derived types or serializing throws.
    config.EventPushConfiguration = new EventPushConfiguration(EventPushMode.Failover, new EventPushReceiver[] {
      new HTTPXMLEventPushReceiver("127.0.0.1", 8080, "/alerts", AuthenticationTypes.HTTPBasic, "nvr", "secret"),
      new HTTPSXMLEventPushReceiver("127.0.0.1", 8443, "/alerts", AuthenticationTypes.None, "", "") });
    RoundTrip("DeviceConfiguration", config);

    // One ViewInfo object is shared by both rules. XmlSerializer keeps no references, so it is
    // written once per rule and read back as two separate objects with equal text.
    var view = new ViewInfo { ID = "view-1", Name = "Gate" };
    view.XLinkHref = "/api.rest/channels/0/views/view-1";
    var tripwire = new Rule { ID = "rule-1", Name = "Gate crossing", IsActive = true, ViewInfo = view };
    // The filter array likewise mixes two Filter subtypes, and the second write checks that both
    // come back.
    tripwire.EventDefinition = new TripwireEventDefinition(new[] { Classifications.Human, Classifications.Vehicle },
      TripwireDirection.LeftToRight, new[] { P(0.1f, 0.5f), P(0.9f, 0.5f) },
      new Filter[] { new MinimumSizeFilter(R(0.1f, 0.1f, 0.05f, 0.1f), R(0.5f, 0.5f, 0.02f, 0.04f)), new SizeChangeFilter(1.5f) });
    tripwire.ResponseDefinition = new SimpleMessageResponse("Someone crossed the gate",
      new[] { new KeyValueStringPair { Key = "camera", Value = "1" }, new KeyValueStringPair { Key = "zone", Value = "gate" } });
    tripwire.Schedule = new RecurringWeeklySchedule(new[] { new WeeklyTimeBlock(1, 5, 8 * 60, 18 * 60) });
    var area = new Rule { ID = "rule-2", Name = "Loitering", IsActive = false, ViewInfo = view };
    area.EventDefinition = new AreaOfInterestEventDefinition(AreaPlane.Ground, new[] { P(0, 0), P(1, 0), P(1, 1) },
      new[] { Classifications.Human }, new AreaAction[] { new LoiterAreaAction(30), new DensityAreaAction(10, DensityLevel.High) });
    // Both rules go into one Rules document, so the inactive rule and both event-definition types
    // are checked in the same file.
    RoundTrip("Rules", new Rules { All = new[] { tripwire, area } });

    // ChannelSummary's ID and Name sit beside the XLinkHref it inherits from XLinkBase.
    var channel = new ChannelSummary { ID = "0", Name = "Front door" };
    channel.XLinkHref = "/api.rest/channels/0";
    RoundTrip("ChannelList", new ChannelList { Channels = new[] { channel } });

    // Every argument is positional. The null in last place is part of the document that must read
    // back unchanged.
    var target = new TargetInfo("t-7", R(0.2f, 0.3f, 0.1f, 0.25f), P(0.25f, 0.55f), P(0.25f, 0.42f), Classifications.Human,
      new[] { "t-3" }, "t-7", P(0.01f, 0f), "1200", "4.5", TargetTrackingStatus.Visible,
      new StationaryTargetData(StationaryTargetState.Inserted, StationaryTargetType.Passive, "t-3", "2"), null);
    RoundTrip("TargetList", new TargetList("2024-05-01T10:00:00.000Z", new ChannelInfo { ID = "0", Name = "Front door" }, new[] { target }));

    Console.WriteLine(failures == 0 ? "All documents round-tripped." : failures + " document(s) lost data.");
    // The exit code is 1 when any document's text changed.
    return failures == 0 ? 0 : 1;
  }
}
