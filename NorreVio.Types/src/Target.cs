/*
 * Per-frame target snapshot for XmlSerializer. TargetList carries a timestamp, channel info and a
 * set of TargetInfo entries. Each TargetInfo holds geometry, classification, parent IDs, tracking
 * status and optional StationaryTargetData. Its three constructors chain from fewest to most
 * arguments, and each one adds fields to what the shorter one set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace NorreVio.Types {
  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class TargetList {
    [XmlNamespaceDeclarations]
    public XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();

    public TargetList() {
      xmlns.Add("xlink", "http://www.w3.org/1999/xlink");
    }

    /// <summary>
    /// Calls this() first, so the xlink prefix is declared before the fields are filled.
    /// </summary>
    public TargetList(string ts, ChannelInfo info, TargetInfo[] targets) : this() {
      Timestamp = ts;
      ChannelInfo = info;
      Targets = targets;
    }

    public string Timestamp;
    public ChannelInfo ChannelInfo;

    private List<TargetInfo> targets = new List<TargetInfo>();
    /// <summary>
    /// Written as a Targets wrapper with one Target element per entry. The getter returns a copy,
    /// and assigning null empties the list.
    /// </summary>
    [XmlArrayItem(ElementName="Target")]
    public TargetInfo[] Targets {
      get { return targets.ToArray();  }
      set {
        targets.Clear();
        if(value != null) {
          targets.AddRange(value);
        }
      }
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class StationaryTargetData {
    public StationaryTargetState State;
    public StationaryTargetType Type;
    public string ParentID;
    public string DetectionDelay;

    public StationaryTargetData() { }

    public StationaryTargetData(StationaryTargetState state,
      StationaryTargetType type, string parentID, string delay) {
      State = state;
      Type = type;
      ParentID = parentID;
      DetectionDelay = delay;
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class TargetInfo {
    public string TargetID;

    public RectF BoundingBox;
    public PointF Footprint;

    public PointF Centroid;

    public Classifications Classification;

    private List<string> parents = new List<string>();
    /// <summary>
    /// Each parent ID becomes a ParentID element inside a Parents wrapper. Because the getter gives
    /// a copy, change parents by assigning a whole new array.
    /// </summary>
    [XmlArrayItem(ElementName="ParentID")]
    public string[] Parents {
      get { return parents.ToArray();  }
      set {
        parents.Clear();
        if(value != null) {
          parents.AddRange(value);
        }
      }
    }

    public string EqualID;

    public PointF CentroidVelocity;
    public string TotalPixelArea;
    public string Age;

    public TargetTrackingStatus TrackingStatus;

    public StationaryTargetData StationaryData;

    public string PixelMask;

    public TargetInfo() { }

    /// <summary>
    /// Fields not passed here keep their default values, and null strings and a null StationaryData
    /// are left out of the XML. TrackingStatus stays Visible, the zero member, unless the longest
    /// overload sets it.
    /// </summary>
    public TargetInfo(string id, RectF bbox, Classifications cls, string[] parents, string eqId) {
      TargetID = id;
      BoundingBox = bbox;
      Classification = cls;
      Parents = parents;
      EqualID = eqId;
    }

    public TargetInfo(string id, RectF bbox, PointF footprint, PointF centroid,
      Classifications cls, string[] parents, string eqId) : this(id, bbox, cls, parents, eqId) {
      Footprint = footprint;
      Centroid = centroid;
    }

    public TargetInfo(string id, RectF bbox, PointF footprint, PointF centroid,
      Classifications cls, string[] parents, string eqId, PointF centVelocity,
      string pixelArea, string age, TargetTrackingStatus trackingStatus,
      StationaryTargetData st, string pixelmask)
      : this(id, bbox, footprint, centroid, cls, parents, eqId) {

      CentroidVelocity = centVelocity;
      TotalPixelArea = pixelArea;
      Age = age;
      TrackingStatus = trackingStatus;
      StationaryData = st;
      PixelMask = pixelmask;
    }

  }
}
