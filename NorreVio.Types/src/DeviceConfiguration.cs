using System.Xml.Serialization;
using System.Drawing;
using NorreVio.Common;

namespace NorreVio.Types
{
  /// <summary>
  /// This is the root XML element containing all of the static device configuration
  /// that does not change while the device is in service.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class DeviceConfiguration
  {
    [XmlNamespaceDeclarations]
    public XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();

    public DeviceConfiguration()
    {
      // Declares the xlink prefix once at the root for all the XLinkBase children below.
      xmlns.Add("xlink", "http://www.w3.org/1999/xlink");
    }

    public DeviceInformation DeviceInformation;
    public SupportedFeatures SupportedFeatures;
    public DeviceLimits DeviceLimits;
    public EventPushConfiguration EventPushConfiguration;
  }

  /// <summary>
  /// This is the class the represents the root Device Information for an NorreVio device.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class DeviceInformation : XLinkBase
  {
    public DeviceInformation() { }
    public DeviceInformation(string id, string mfr, string model, string modelno, string firmware,
      string hardware, string analytics)
    {
      ID = id;
      Manufacturer = mfr;
      ModelName = model;
      ModelNumber = modelno;
      FirmwareVersion = firmware;
      HardwareVersion = hardware;
      AnalyticsVersion = analytics;
    }

    public string ID;
    public string Manufacturer;
    public string ModelName;
    public string ModelNumber;
    public string FirmwareVersion;
    public string HardwareVersion;
    public string AnalyticsVersion;
  }

  /// <summary>
  /// This class defines the types of NorreVio requests a device supports.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class SupportedFeatures : XLinkBase
  {
    public SupportedFeatures() { }
    /// <summary>
    /// The parameter order differs from the field order; maxAlerts comes sixth but fills
    /// SupportedAlertPollingBufferSize, and mdata fills SupportsMetadataStreaming.
    /// </summary>
    public SupportedFeatures(bool supportsFirmwareUpgrade, bool supportsLicenseUpgrade, bool supportsDevReset, bool supportsChannelReset,
      bool supportsAlertPolling, int maxAlerts, bool supportsAlertStreaming,
      bool supportsCountPolling, bool supportsCountStreaming,
      bool supportsTrackingPolling, bool supportsTrackingStreaming,
      bool mdata, bool supportsViewSnapshots, Size[] supportedRez, string imgfmt,
      string[] suptEncoding, string[] eventPush, bool authExt)
    {
      SupportsFirmwareUpdate = supportsFirmwareUpgrade;
      SupportsAnalyticsLicenseUpgrade = supportsLicenseUpgrade;
      SupportsDeviceReset = supportsDevReset;
      SupportsChannelReset = supportsChannelReset;

      SupportsAlertPolling = supportsAlertPolling;
      SupportsAlertStreaming = supportsAlertStreaming;

      SupportsCountTallyPolling = supportsCountPolling;
      SupportsCountStreaming = supportsCountStreaming;

      SupportsTargetPolling = supportsTrackingPolling;
      SupportsTargetStreaming = supportsTrackingStreaming;

      SupportsSnapshots = supportsViewSnapshots;
      SupportedAnalyticsFrameSizes = supportedRez;
      SupportedAlertPollingBufferSize = maxAlerts;
      SupportedSnapshotImageContentType = imgfmt;
      SupportsMetadataStreaming = mdata;
      SupportedContentTransferEncodings = suptEncoding;
      SupportedEventPushReceivers = eventPush;

      // SupportsSelectiveEventStreaming has no parameter and stays false unless it is set after
      // construction.
      SupportsAuthenticationExtensions = authExt;
    }

    /// <summary>
    /// Determines whether the device supports pushing firmware upgrade packages.
    /// </summary>
    public bool SupportsFirmwareUpdate;

    /// <summary>
    /// Determines whether the device supports upgrading its analytics license.
    /// </summary>
    public bool SupportsAnalyticsLicenseUpgrade;

    /// <summary>
    /// Determines whether the device can be remotely reset.
    /// </summary>
    public bool SupportsDeviceReset;

    /// <summary>
    /// Determines whether a channel of the device can be reset remotely.
    /// </summary>
    public bool SupportsChannelReset;

    /// <summary>
    /// Determines whether the device supports the Alert Polling operations.
    /// </summary>
    public bool SupportsAlertPolling;

    /// <summary>
    /// Determines the maximum number of alerts that will be returned in a single server response
    /// to an alert polling operation.
    /// </summary>
    public int SupportedAlertPollingBufferSize;

    /// <summary>
    /// Determines whether the device supports the Alert Streaming operations.
    /// </summary>
    public bool SupportsAlertStreaming;

    /// <summary>
    /// Determines whether the device supports the Counting Tally Polling operations.
    /// </summary>
    public bool SupportsCountTallyPolling;

    /// <summary>
    /// Determines whether the device supports the Count Streaming operations.
    /// </summary>
    public bool SupportsCountStreaming;

    /// <summary>
    /// Determines whether the device supports the Target Polling operations.
    /// </summary>
    public bool SupportsTargetPolling;

    /// <summary>
    /// Determines whether the device supports the Target Streaming operations.
    /// </summary>
    public bool SupportsTargetStreaming;

    /// <summary>
    /// Determines whether the device supports the Metadata Streaming operations.
    /// </summary>
    public bool SupportsMetadataStreaming;

    /// <summary>
    /// Determines whether the device supports the View Snapshots operations.
    /// </summary>
    public bool SupportsSnapshots;

    /// <summary>
    /// Defines an array of size objects that express the supported resolutions the
    /// analytics engine can process.
    /// </summary>
    public Size[] SupportedAnalyticsFrameSizes = new Size[0];

    /// <summary>
    /// A string that specifies the formatting of still frame images
    /// stored on this device.
    /// </summary>
    public string SupportedSnapshotImageContentType;

    /// <summary>
    /// An array of strings that expresses which content transfer encodings a stream 
    /// received from the device supports.
    /// </summary>
    [XmlArrayItemAttribute(ElementName = "ContentTransferEncoding")]
    public string[] SupportedContentTransferEncodings;

    /// <summary>
    /// Acknowledges to clients whether the device supports and will honor the SelectiveEventStreaming
    /// request parameters.
    /// </summary>
    public bool SupportsSelectiveEventStreaming;

    /// <summary>
    /// Defines the type of NorreVio Event Receivers that this device supports.
    /// </summary>
    [XmlArrayItemAttribute(ElementName = "EventPushReceiverType")]
    public string[] SupportedEventPushReceivers;

    /// <summary>
    /// This flag is set by devices that recognized additions to the XML APIs for 
    /// additional authentication methods.
    /// </summary>
    public bool SupportsAuthenticationExtensions;
  }

  /// <summary>
  /// This class defines the maximum lengths of names and identifiers that 
  /// are defined on an NorreVio device.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class DeviceLimits : XLinkBase
  {
    public DeviceLimits() { }
    public DeviceLimits(int maxIDLen, int maxNameLen)
    {
      MaxIDPropertyLength = maxIDLen;
      MaxNamePropertyLength = maxNameLen;
    }
    public int MaxIDPropertyLength;
    public int MaxNamePropertyLength;
  }

  /// <summary>
  /// This class declares the type of event push that this device will support and
  /// the receivers the events are pushed to.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class EventPushConfiguration : XLinkBase
  {
    public EventPushConfiguration() { }
    /// <summary>
    /// The receivers array is stored by reference, not copied.
    /// </summary>
    public EventPushConfiguration(EventPushMode mode, EventPushReceiver[] recvrs)
    {
      Mode = mode;
      EventPushReceivers = recvrs;
    }

    public EventPushMode Mode;
    /// <summary>
    /// Each receiver is written as an EventPushReceiver element, with xsi:type naming the HTTP or
    /// HTTPS subtype.
    /// </summary>
    [XmlArrayItemAttribute(ElementName = "EventPushReceiver")]
    public EventPushReceiver[] EventPushReceivers;
  }

  /// <summary>
  /// This class is the XSD complex type definition for an Event Receiver configuration.
  /// </summary>
  [XmlInclude(typeof(HTTPXMLEventPushReceiver))]
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  [XmlInclude(typeof(HTTPSXMLEventPushReceiver))]
  public abstract class EventPushReceiver
  {
    public AuthenticationTypes AuthenticationType;
    public string Address = string.Empty;
    /// <summary>
    /// -1 is the default when no port is given; the string fields default to empty rather than
    /// null, so they are written as empty elements.
    /// </summary>
    public int Port = -1;
    public string URI = string.Empty;
    public string User = string.Empty;
    public string Password = string.Empty;
  }

  /// <summary>
  /// This class contains the configuration information for an NorreVio-HTTPXML Event Receiver
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class HTTPXMLEventPushReceiver : EventPushReceiver
  {
    public HTTPXMLEventPushReceiver() { }
    public HTTPXMLEventPushReceiver(string address, int port, string uri, AuthenticationTypes authType, string user, string pass)
    {
      Address = address;
      Port = port;
      URI = uri;
      AuthenticationType = authType;
      User = user;
      Password = pass;
    }
  }

  /// <summary>
  /// This class contains the configuratin information for an NorreVio-HTTPXMLS Event Receiver.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class HTTPSXMLEventPushReceiver : HTTPXMLEventPushReceiver
  {
    public HTTPSXMLEventPushReceiver() { }
    /// <summary>
    /// Adds no members; only the type name written in xsi:type tells HTTPS apart from HTTP.
    /// </summary>
    public HTTPSXMLEventPushReceiver(string address, int port, string uri, AuthenticationTypes authType, string user, string pass)
      : base(address, port, uri, authType, user, pass)
    { }
  }


  /// <summary>
  /// A class containing status information for a device
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class DeviceStatus
  {
    public DeviceStatus() { }
    public DeviceStatus(DeviceStatusStates status, string msg, string curtime, string lastboot)
    {
      // The enum is stored by name, so the XML carries its text, not its number.
      Status = status.ToString();
      StatusMessage = msg;
      CurrentTimestamp = curtime;
      LastBootTimestamp = lastboot;
    }

    public string Status;
    public string StatusMessage;
    public string CurrentTimestamp;
    public string LastBootTimestamp;
  }

  /// <summary>
  /// encapsulates an operation to a device
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class DeviceOperation
  {
    public DeviceOperation() { }
    public DeviceOperation(DeviceOperations op)
    {
      // Stored by enum name, like DeviceStatus.Status.
      Operation = op.ToString();
    }

    public string Operation;
  }
}
