/*
 * Defines the XML model for a rule's event side: an abstract event-definition hierarchy, the area
 * actions that area and full-frame definitions carry, and the filters that constrain detected
 * objects. The XmlInclude lists on each abstract base tell XmlSerializer which concrete subclasses
 * may appear where the base type is declared, so a new subclass must also be listed there to
 * serialize through a base-typed field or array. Most constructors store enum arguments as their
 * ToString names in string fields, while the area-of-interest definitions keep enum-typed fields.
 * SizeChangeFilter also compares itself to another object and reports differences under dotted
 * field names.
 */
using System;
using System.Xml.Serialization;
using NorreVio.Common;

namespace NorreVio.Types
{
  /// <summary>
  /// Rule.EventDefinition is declared as this abstract type, so every concrete definition written
  /// there must be listed here, or XmlSerializer rejects it as an unexpected type.
  /// </summary>
  [XmlInclude(typeof(TripwireEventDefinition))]
  [XmlInclude(typeof(CameraTamperEventDefinition))]
  [XmlInclude(typeof(MultiLineTripwireEventDefinition))]
  [XmlInclude(typeof(AreaOfInterestEventDefinition))]
  [XmlInclude(typeof(CountingAreaOfInterestEventDefinition))]
  [XmlInclude(typeof(SimpleAreaOfInterestEventDefinition))]
  [XmlInclude(typeof(FullFrameEventDefinition))]
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public abstract class EventDefinition
  {
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public abstract class ClassifiedEventDefinition : EventDefinition
  {
    public ClassifiedEventDefinition() { }
    /// <summary>
    /// A null argument yields an empty array rather than null, so code reading Classifications
    /// after this constructor never gets null.
    /// </summary>
    public ClassifiedEventDefinition(Classifications[] cls)
    {
      if (cls == null)
      {
        Classifications = new String[0];
        return;
      }
      // Each enum value becomes its member name in the same position, so the array length and
      // order match the argument.
      Classifications = new String[cls.Length];
      for (int i = 0; i < cls.Length; i++)
        Classifications[i] = cls[i].ToString();
    }

    /// <summary>
    /// Each entry is written as a Classification child element inside the Classifications element.
    /// </summary>
    [XmlArrayItemAttribute("Classification")]
    public string[] Classifications;

  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class TripwireEventDefinition : ClassifiedEventDefinition
  {
    public TripwireEventDefinition() { }
    /// <summary>
    /// The direction is kept as the enum member name; Filters stays null with this overload.
    /// </summary>
    public TripwireEventDefinition(Classifications[] cls, TripwireDirection dir, PointF[] points)
      : base(cls)
    {
      TripwireDirection = dir.ToString();
      Points = points;
    }

    /// <summary>
    /// Chains to the three-argument constructor first, so classifications, direction and points are
    /// set before Filters.
    /// </summary>
    public TripwireEventDefinition(Classifications[] cls, TripwireDirection dir, PointF[] points,
      Filter[] filters) : this(cls, dir, points)
    {
      Filters = filters;
    }

    public string TripwireDirection;
    [XmlArrayItemAttribute("Point")]
    public PointF[] Points;
    public Filter[] Filters;
  }

  /// <summary>
  /// Not an EventDefinition; it is the element type of MultiLineTripwireEventDefinition.Tripwires
  /// and has no classifications of its own.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class UnclassifiedTripwire
  {
    public UnclassifiedTripwire() { }
    public UnclassifiedTripwire(TripwireDirection dir, PointF[] points)
    {
      TripwireDirection = dir.ToString();
      Points = points;
    }

    public string TripwireDirection;
    [XmlArrayItemAttribute("Point")]
    public PointF[] Points;
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class MultiLineTripwireEventDefinition : ClassifiedEventDefinition
  {
    public MultiLineTripwireEventDefinition() { }
    public MultiLineTripwireEventDefinition(Classifications[] cls, LineCrossingOrder order, UnclassifiedTripwire[] trips)
      : base(cls)
    {
      LineCrossingOrder = order.ToString();
      Tripwires = trips;
    }

    /// <summary>
    /// Duration comes first in this overload; the shorter constructor leaves Duration at 0 and
    /// Filters null.
    /// </summary>
    public MultiLineTripwireEventDefinition(int dur, Classifications[] cls, LineCrossingOrder order, UnclassifiedTripwire[] trips,
      Filter[] filters)
      : this(cls, order, trips)
    {
      Duration = dur;
      Filters = filters;
    }

    public string LineCrossingOrder;
    public int Duration;
    [XmlArrayItemAttribute("Tripwire")]
    public UnclassifiedTripwire[] Tripwires;
    public Filter[] Filters;
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class FullFrameEventDefinition : ClassifiedEventDefinition
  {
    public FullFrameEventDefinition() { }
    /// <summary>
    /// Actions may hold any AreaAction subclass listed on AreaAction.
    /// </summary>
    public FullFrameEventDefinition(Classifications[] cls, AreaAction[] actions)
      : base(cls)
    {
      Actions = actions;
    }

    public FullFrameEventDefinition(Classifications[] cls, AreaAction[] actions,
      Filter[] filters) : this(cls, actions)
    {
      Filters = filters;
    }


    [XmlArrayItemAttribute("Action")]
    public AreaAction[] Actions;
    public Filter[] Filters;
  }

  /// <summary>
  /// Derives straight from EventDefinition rather than ClassifiedEventDefinition, so each subclass
  /// declares its own classification fields, if any.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public abstract class BaseAreaOfInterestEventDefinition : EventDefinition
  {
    public BaseAreaOfInterestEventDefinition() { }
    public BaseAreaOfInterestEventDefinition(AreaPlane plane, PointF[] points) : base()
    {
      // The plane is stored as its enum member name.
      PlaneType = plane.ToString();
      Points = points;
    }

    public string PlaneType;
    [XmlArrayItemAttribute("Point")]
    public PointF[] Points;
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class AreaOfInterestEventDefinition : BaseAreaOfInterestEventDefinition
  {
    public AreaOfInterestEventDefinition() { }
    /// <summary>
    /// Unlike ClassifiedEventDefinition, the classifications are kept as the enum array itself, and
    /// a null argument stays null.
    /// </summary>
    public AreaOfInterestEventDefinition(AreaPlane plane, PointF[] points, Classifications[] cls, AreaAction[] actions)
      : base(plane, points)
    {
      Actions = actions;
      this.Classifications = cls;
    }

    public AreaOfInterestEventDefinition(AreaPlane plane, PointF[] points, Classifications[] cls, AreaAction[] actions,
      Filter[] filters) : this(plane, points, cls, actions)
    {
      Filters = filters;
    }


    [XmlArrayItemAttribute("Classification")]
    public Classifications[] Classifications;
    [XmlArrayItemAttribute("Action")]
    public AreaAction[] Actions;
    public Filter[] Filters;
  }


  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class CountingAreaOfInterestEventDefinition : BaseAreaOfInterestEventDefinition
  {
    public CountingAreaOfInterestEventDefinition() { }
    /// <summary>
    /// Takes a single classification and a single action instead of arrays, and stores them as
    /// enum-typed fields.
    /// </summary>
    public CountingAreaOfInterestEventDefinition(AreaPlane plane, PointF[] points, Classifications cls, AreaAction action)
      : base(plane, points)
    {
      Action = action;
      Classification = cls;
    }

    public Classifications Classification;
    public AreaAction Action;
  }

  /// <summary>
  /// Has no plane type and no classifications, only a polygon and one action.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class SimpleAreaOfInterestEventDefinition : EventDefinition
  {
    public SimpleAreaOfInterestEventDefinition() { }
    public SimpleAreaOfInterestEventDefinition(PointF[] points, AreaAction action)
    {
      Points = points;
      Action = action;
    }

    [XmlArrayItemAttribute("Point")]
    public PointF[] Points;
    public AreaAction Action;
  }

  /// <summary>
  /// Carries no fields, so its XML element identifies it by type alone.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class CameraTamperEventDefinition : EventDefinition
  {
    public CameraTamperEventDefinition() { }
  }



  /// <summary>
  /// The Actions arrays and single Action fields are declared as AreaAction, so each concrete
  /// action must be listed here to serialize.
  /// </summary>
  [XmlInclude(typeof(ExitAreaAction))]
  [XmlInclude(typeof(InsideAreaAction))]
  [XmlInclude(typeof(DisappearAreaAction))]
  [XmlInclude(typeof(AppearAreaAction))]
  [XmlInclude(typeof(EnterAreaAction))]
  [XmlInclude(typeof(LeaveBehindAreaAction))]
  [XmlInclude(typeof(LoiterAreaAction))]
  [XmlInclude(typeof(TakeAwayAreaAction))]
  [XmlInclude(typeof(OccupancyDataAreaAction))]
  [XmlInclude(typeof(DwellDataAreaAction))]
  [XmlInclude(typeof(OccupancyThresholdAreaAction))]
  [XmlInclude(typeof(DwellThresholdAreaAction))]
  [XmlInclude(typeof(DensityAreaAction))]
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public abstract class AreaAction
  {
  }

  /// <summary>
  /// Adds an integer Duration shared by LeaveBehindAreaAction, LoiterAreaAction and
  /// DensityAreaAction; the threshold actions declare their own float Duration instead.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public abstract class DurationAreaAction : AreaAction
  {
    public DurationAreaAction() { }
    public DurationAreaAction(int dur)
    {
      Duration = dur;
    }

    public int Duration;
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class EnterAreaAction : AreaAction
  {
    public EnterAreaAction() { }
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class ExitAreaAction : AreaAction
  {
    public ExitAreaAction() { }
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class InsideAreaAction : AreaAction
  {
    public InsideAreaAction() { }
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class DisappearAreaAction : AreaAction
  {
    public DisappearAreaAction() { }
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class AppearAreaAction : AreaAction
  {
    public AppearAreaAction() { }
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class TakeAwayAreaAction : AreaAction
  {
    public TakeAwayAreaAction() { }
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class LeaveBehindAreaAction : DurationAreaAction
  {
    public LeaveBehindAreaAction() { }
    public LeaveBehindAreaAction(int dur)
      : base(dur)
    { }
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class LoiterAreaAction : DurationAreaAction
  {
    public LoiterAreaAction() { }
    public LoiterAreaAction(int dur)
      : base(dur)
    { }
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class OccupancyDataAreaAction : AreaAction
  {
    public OccupancyDataAreaAction() { }
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class DwellDataAreaAction : AreaAction
  {
    public DwellDataAreaAction() { }
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class OccupancyThresholdAreaAction : AreaAction
  {
    public OccupancyThresholdAreaAction() { }
    /// <summary>
    /// The comparator is kept as its enum member name; Duration here is a float, unlike
    /// DurationAreaAction.
    /// </summary>
    public OccupancyThresholdAreaAction(Comparator comp, int count, float dur)
    {
      Comparator = comp.ToString();
      Count = count;
      Duration = dur;
    }

    public string Comparator;
    public int Count;
    public float Duration;
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class DwellThresholdAreaAction : AreaAction
  {
    public DwellThresholdAreaAction() { }
    /// <summary>
    /// Leaves Count at 0; use the two-argument overload to set it.
    /// </summary>
    public DwellThresholdAreaAction(float dur)
    {
      Duration = dur;
    }

    public DwellThresholdAreaAction(float dur, int count)
    {
      Duration = dur;
      Count = count;
    }

    public float Duration;
    public int Count;
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class DensityAreaAction : DurationAreaAction
  {
    public DensityAreaAction() { }
    /// <summary>
    /// The base constructor sets Duration before Level is assigned.
    /// </summary>
    public DensityAreaAction(int dur, DensityLevel level)
      : base(dur)
    {
      Level = level;
    }

    public DensityLevel Level;
  }

  /// <summary>
  /// Filters arrays are declared as Filter[], so each concrete filter must be listed here for
  /// XmlSerializer to accept it.
  /// </summary>
  [XmlInclude(typeof(MaximumSizeFilter))]
  [XmlInclude(typeof(MinimumSizeFilter))]
  [XmlInclude(typeof(ShapeAndDirectionFilter))]
  [XmlInclude(typeof(SizeChangeFilter))]
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public abstract class Filter
  {
    public Filter() { }
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class MaximumSizeFilter : Filter
  {
    public MaximumSizeFilter() { }
    public MaximumSizeFilter(RectF near, RectF far)
    {
      NearRectangle = near;
      FarRectangle = far;
    }

    public RectF NearRectangle;
    public RectF FarRectangle;
  }

  /// <summary>
  /// Inherits both rectangles unchanged, so only its type distinguishes it; a type test for
  /// MaximumSizeFilter also matches instances of this class.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class MinimumSizeFilter : MaximumSizeFilter
  {
    public MinimumSizeFilter() { }
    public MinimumSizeFilter(RectF near, RectF far)
      : base(near, far)
    { }
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class SizeChangeFilter : Filter, ISelfComparator
  {
    public SizeChangeFilter() { }
    public SizeChangeFilter(float maxSizeChange)
    {
      MaxSizeChangeRatio = maxSizeChange;
    }

    public float MaxSizeChangeRatio;

    #region "ISelfComparator Members"

    /// <summary>
    /// Builds an empty ComparatorResult and adds at most one discrepancy: for a null argument, for
    /// a different runtime type, or for a differing ratio. An empty result means the two filters
    /// compare equal.
    /// </summary>
    public ComparatorResult CompareTo(object obj2, string resultNameRoot)
    {
      ComparatorResult ret = new ComparatorResult();
      // Reference equality, since this class does not overload ==; the same instance
      // short-circuits with no discrepancies.
      if (this == obj2) return ret;

      if (obj2 == null)
      {
        // The discrepancy is recorded under the root name itself, with "null" as the other value.
        ret.AddDiscrepency(resultNameRoot, this.GetType(), null, this.GetType().ToString(), "null");
        return ret;
      }

      // Requires an exact runtime type match, so a subclass instance counts as a mismatch rather
      // than being compared field by field.
      if (this.GetType() != obj2.GetType())
      {
        ret.AddDiscrepency(resultNameRoot, this.GetType(), obj2.GetType(), this.GetType().ToString(), obj2.GetType().ToString());
        return ret;
      }

      SizeChangeFilter test = (SizeChangeFilter)obj2;
      // The ratios are compared after rounding through ComparatorUtil, so tiny float differences
      // do not count as discrepancies.
      if (!ComparatorUtil.AreEqualWhenRounded(MaxSizeChangeRatio, test.MaxSizeChangeRatio))
      {
        string childName = "MaxSizeChangeRatio";
        // The field name is prefixed with the root when one is given: root "Filters[0]" gives
        // "Filters[0].MaxSizeChangeRatio", while a null or empty root gives just
        // "MaxSizeChangeRatio".
        if (!string.IsNullOrEmpty(resultNameRoot))
          childName = string.Format("{0}.{1}", resultNameRoot, childName);
        ret.AddDiscrepency(childName, MaxSizeChangeRatio.GetType(), test.MaxSizeChangeRatio.GetType(),
          MaxSizeChangeRatio.ToString(), test.MaxSizeChangeRatio.ToString());
      }

      return ret;
    }

    #endregion
  }

  /// <summary>
  /// Carries no fields, so its XML element identifies it by type alone.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class ShapeAndDirectionFilter : Filter
  {
    public ShapeAndDirectionFilter() { }
  }
}
