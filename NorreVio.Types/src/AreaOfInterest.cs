/*
 * Event synopsis shapes for area and frame rules, read and written by XmlSerializer. The three
 * area variants inherit their polygon Points from BaseAreaOfInterestEventSynopsis and differ in
 * carrying either a single AreaAction or an array of them. The full-frame and camera-tamper
 * variants derive straight from EventSynopsis and carry no points. Every class keeps a
 * parameterless constructor because XmlSerializer needs one to create instances while reading.
 */
using System;
using System.Xml.Serialization;

namespace NorreVio.Types {
  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class CountingAreaOfInterestEventSynopsis : BaseAreaOfInterestEventSynopsis {
    public AreaAction Action;

    public CountingAreaOfInterestEventSynopsis() { }

    public CountingAreaOfInterestEventSynopsis(PointF[] points, AreaAction action)
      : base(points) {
        Action = action;
    }

  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class SimpleAreaOfInterestEventSynopsis : BaseAreaOfInterestEventSynopsis {
    public AreaAction Action;

    public SimpleAreaOfInterestEventSynopsis() { }

    public SimpleAreaOfInterestEventSynopsis(PointF[] points, AreaAction action)
      : base(points) {
        Action = action;
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class FullFrameEventSynopsis : EventSynopsis {
    /// <summary>
    /// Each entry is written as an Action element inside an Actions wrapper, and a null array
    /// writes no wrapper at all.
    /// </summary>
    [XmlArrayItem("Action")]
    public AreaAction[] Actions;

    public FullFrameEventSynopsis() { }

    public FullFrameEventSynopsis(AreaAction[] actions) {
      this.Actions = actions;
    }
  }

  [XmlRoot(Namespace = "http://www.vendor.example/schemas/norrevio")]
  public class AreaOfInterestEventSynopsis : BaseAreaOfInterestEventSynopsis {
    [XmlArrayItem("Action")]
    public AreaAction[] Actions;

    public AreaOfInterestEventSynopsis() { }

    public AreaOfInterestEventSynopsis(PointF[] points, AreaAction[] actions)
      : base(points) {
        Actions = actions;
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class CameraTamperEventSynopsis : EventSynopsis {

    public CameraTamperEventSynopsis() { }
  }



}
