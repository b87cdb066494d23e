/*
 * Defines the polymorphic root for rule event synopses, plus the single-line and multi-line
 * tripwire variants. EventSynopsis is abstract, and its XmlInclude list names the seven concrete
 * subclasses XmlSerializer may read and write where EventSynopsis is the declared type. A new
 * subclass must be added to that list.
 */
using System.Xml.Serialization;

namespace NorreVio.Types {
  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  [XmlInclude(typeof(SimpleAreaOfInterestEventSynopsis))]
  [XmlInclude(typeof(TripwireEventSynopsis))]
  [XmlInclude(typeof(AreaOfInterestEventSynopsis))]
  [XmlInclude(typeof(CameraTamperEventSynopsis))]
  [XmlInclude(typeof(FullFrameEventSynopsis))]
  [XmlInclude(typeof(CountingAreaOfInterestEventSynopsis))]
  [XmlInclude(typeof(MultiLineTripwireEventSynopsis))]
  public abstract class EventSynopsis {
    protected EventSynopsis() { }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class TripwireEventSynopsis : EventSynopsis {
    public string TripwireDirection;

    [XmlArrayItem("Point")]
    public PointF[] Points;


    public TripwireEventSynopsis() { }

    public TripwireEventSynopsis(TripwireDirection dir, PointF[] points) {
      // Stores the member name as text, so AnyDirection becomes "AnyDirection". The parameterless
      // constructor leaves it null, which omits the element.
      TripwireDirection = dir.ToString();
      this.Points = points;
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class MultiLineTripwireEventSynopsis : EventSynopsis {
    public string LineCrossingOrder;
    public int Duration;

    [XmlArrayItem("Tripwire")]
    public UnclassifiedTripwire[] Tripwires;

    public MultiLineTripwireEventSynopsis() { }

    /// <summary>
    /// Duration is not set here and stays 0 unless it is assigned later.
    /// </summary>
    public MultiLineTripwireEventSynopsis(LineCrossingOrder order,
      UnclassifiedTripwire[] trips) {
        LineCrossingOrder = order.ToString();
        Tripwires = trips;
    }
  }
}
