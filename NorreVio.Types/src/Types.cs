/*
 * Shared enums plus the abstract base for polygon-based area synopses. XmlSerializer writes each
 * enum value as its member name, so renaming a member changes the XML text, and a name the enum
 * lacks makes reading throw. Reordering members changes only the underlying integers, which start
 * at 0 with the first member.
 */
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace NorreVio.Types {
  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public abstract class BaseAreaOfInterestEventSynopsis : EventSynopsis {
    [XmlArrayItem("Point")]
    public PointF[] Points;

    public BaseAreaOfInterestEventSynopsis() { }

    public BaseAreaOfInterestEventSynopsis(PointF[] points) {
        Points = points;
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum AOIActions {
    EnterAreaAction,
    ExitAreaAction,
    InsideAreaAction,
    AppearAreaAction,
    DisappearAreaAction,
    TakeAwayAreaAction,
    LeaveBehindAreaAction,
    LoiterAreaAction
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum AOICountingActions {
    OccupancyDataAreaAction,
    OccupancyThresholdAreaAction,
    DwellDataAreaAction,
    DwellThresholdAreaAction,
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum AreaPlane {
    Ground,
    Image,
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum AuthenticationTypes {
    None,
    HTTPBasic,
    OVSimple,
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum ChannelOperations {
    Reset,
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum Classifications {
    Human,
    Vehicle,
    Unknown,
    Anything,
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum Comparator {
    Equal,
    GreaterThanOrEqual,
    LesserThanOrEqual,
  }
  
  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum CountRuleTypes {
    TriggeredRule,
    OccupancyDataRule,
    DwellDataRule,
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum DataFormatTypes {
    XML,
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum DateTimeFormats {
    Default,
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum DensityLevel {
    High,
    MediumOrHigh,
    Medium,
    MediumOrLow,
    Low
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum DeviceOperations {
    Reset,
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum DeviceStatusStates {
    OK,
    Warning,
    Error
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum EventPushMode {
    Failover,
    Redundancy
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum FilterTypes {
    MinimumSizeFilter,
    MaximumSizeFilter,
    SizeChangeFilter,
    ShapeAndDirectionFilter,
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum LineCrossingOrder {
    Before,
    BeforeOrAfter
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum PasswordChangeSchemes {
    Basic,
    Encrypted
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum SimpleAOIActions {
    DensityAreaAction
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum StationaryTargetState {
    Inserted,
    Removed
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum StationaryTargetType {
    Active,
    Passive
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum TargetTrackingStatus {
    Visible,
    Stationary,
    Expired
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum TransportTypes {
    HTTP,
    HTTPS
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum TripwireDirection {
    LeftToRight,
    RightToRight,
    AnyDirection
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public enum ViewStates {
    BadSignal,
    UnknownView,
    KnownView,
    SearchingForView
  }
}
