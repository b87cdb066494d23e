using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using NorreVio.Common;

namespace NorreVio.Types
{
  /// <summary>
  /// The list of rule summaries returned by an NorreVio Rule Operation.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class RuleList
  {
    /// <summary>
    /// Declaring the xlink prefix on the root lets every nested xlink:href and xlink:type attribute
    /// serialize with the short prefix instead of a generated one.
    /// </summary>
    [XmlNamespaceDeclarations]
    public XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();

    /// <summary>
    /// Each summary is written as a repeated RuleSummary element directly under the root, with no
    /// wrapping array element.
    /// </summary>
    [XmlElement(ElementName = "RuleSummary")]
    public RuleSummary[] Rules
    {
      // The getter returns a fresh copy, so adding to or changing the returned array never changes
      // the list; assign the whole array to change it.
      get { return rules.ToArray(); }
      // XmlSerializer assigns the whole array on read; a null value leaves the list empty rather
      // than throwing, so the getter never returns null.
      set
      {
        rules.Clear();
        if (value != null)
          rules.AddRange(value);
      }
    }

    public RuleList()
    {
      // The prefix must be registered before serialization, so it is added in the constructor that
      // XmlSerializer also calls.
      xmlns.Add("xlink", "http://www.w3.org/1999/xlink");
    }

    private List<RuleSummary> rules = new List<RuleSummary>();
  }

  /// <summary>
  /// The list of full rules returned by an NorreVio Rule Operation.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class Rules
  {
    [XmlNamespaceDeclarations]
    public XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();

    /// <summary>
    /// Rules are written as repeated Rule elements with no wrapper, so the property name All never
    /// appears in the XML.
    /// </summary>
    [XmlElement(ElementName = "Rule")]
    public Rule[] All
    {
      // Returns a copy; changing items in it changes the shared Rule objects, but adding or
      // removing entries does not reach the list.
      get { return rules.ToArray(); }
      set
      {
        // Replaces the contents wholesale; null clears the list.
        rules.Clear();
        if (value != null)
          rules.AddRange(value);
      }
    }

    public Rules()
    {
      xmlns.Add("xlink", "http://www.w3.org/1999/xlink");
    }

    private List<Rule> rules = new List<Rule>();
  }

  /// <summary>
  /// This class defines a common base class for all objects allowing
  /// for the addition of xlink reference capability
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class XLinkBase
  {
    public XLinkBase() { }

    /// <summary>
    /// This array can contain any attributes that are not part of an element's standard XSD definition.  It will capture
    /// xlink and xml namespace attributes (e.g. xlink:href='whatever', xlink:type='simple', xml:lang='en-US')
    /// </summary>
    [XmlAnyAttribute]
    [ComparatorIgnore]
    public XmlAttribute[] AnyAttributes
    {
      // Setting the returned array's entries has no effect; assign a whole array to replace the
      // captured attributes.
      get { return mAnyAttributes.ToArray(); }
      set
      {
        // On read the serializer hands over every attribute not mapped to a member, including
        // xlink ones, so they survive a round trip.
        mAnyAttributes.Clear();
        if (value != null)
          mAnyAttributes.AddRange(value);
      }
    }

    /// <summary>
    /// Provides access to the "xlink:type" attribute by searching through the list
    /// this.AnyAttributes and returning the value of the attribute with a name of 
    /// "xlink:type".   
    /// </summary>
    [ComparatorIgnore]
    [XmlIgnore]
    public string XLinkType
    {
      get
      {
        XmlAttribute attr = FindAttribute("xlink:type");
        if (attr != null) return attr.Value;
        return null;
      }
      set
      {
        XmlAttribute attr = FindAttribute("xlink:type");
        if (attr == null)
        {
          // A single XmlDocument serves as the attribute factory for all instances; attributes are
          // created with the xlink namespace so the declared prefix is reused on output.
          attr = mXMLFactory.CreateAttribute("xlink", "type", "http://www.w3.org/1999/xlink");
          this.mAnyAttributes.Add(attr);
        }
        // Setting null keeps the attribute in the list with a null value rather than removing it.
        attr.Value = value;
      }
    }

    /// <summary>
    /// Provides access to the "xlink:href" attribute by searching through the list
    /// this.AnyAttributes and returning the value of the attribute with a name of 
    /// "xlink:href".   
    /// </summary>
    [ComparatorIgnore]
    [XmlIgnore]
    public string XLinkHref
    {
      get
      {
        XmlAttribute attr = FindAttribute("xlink:href");
        if (attr != null) return attr.Value;
        return null;
      }
      set
      {
        XmlAttribute attr = FindAttribute("xlink:href");
        if (attr == null)
        {
          // Whenever a href is first added without an existing type, xlink:type is set to "simple"
          // ahead of the href, so a link always carries a type.
          if (FindAttribute("xlink:type") == null)
          {
            this.XLinkType = "simple";
          }
          attr = mXMLFactory.CreateAttribute("xlink", "href", "http://www.w3.org/1999/xlink");
          this.mAnyAttributes.Add(attr);
        }
        attr.Value = value;
      }
    }

    /// <summary>
    /// This method iterates through the XmlAttributes of this element.   
    /// It returns the XmlAttribute with the given name or returns null if the element has no attribute
    /// with the given name.
    /// </summary>
    private XmlAttribute FindAttribute(string name)
    {
      XmlAttribute attr = null;
      foreach (XmlAttribute a in this.mAnyAttributes)
      {
        // Matches on the qualified name, prefix included, so an attribute read in with a prefix
        // other than "xlink" is not found and a second one is added.
        if (a.Name.Equals(name))
        {
          attr = a;
          break;
        }
      }
      return attr;
    }

    /// <summary>
    /// This factory is required so that XML can be added to this instance
    /// after the fact is necessary.
    /// </summary>
    protected static XmlDocument mXMLFactory = new XmlDocument();

    private List<XmlAttribute> mAnyAttributes = new List<XmlAttribute>();
  }

  /// <summary>
  /// The RuleSummary type is deprecated in Release 3.  It is replaced with the NorreVio.Types.Rule type.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class RuleSummary : XLinkBase
  {
    public RuleSummary() { }

    /// <summary>
    /// Kept for older clients; Rule supersedes this type.
    /// </summary>
    public RuleSummary(string id, string name, ViewInfo view, bool isActive)
    {
      this.ID = id;
      this.Name = name;
      this.ViewInfo = view;
      this.IsActive = isActive;
    }

    public string ID;
    public string Name;
    public ViewInfo ViewInfo;
    public bool IsActive;
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class Info : XLinkBase
  {
    public Info() { }

    public Info(string id, string name)
    {
      this.ID = id;
      this.Name = name;
    }

    public string ID;
    public string Name;
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class RuleInfo : Info
  {
    public RuleInfo() { }
    public RuleInfo(string id, string name)
      : base(id, name)
    { }
  }

  /// <summary>
  /// New in NorreVio Release 3.   Encapsulates information about a Rule and the rule
  /// definitions it uses.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class Rule
  {
    public Rule()
    {
      // Rule can be serialized as a root on its own, so it declares the xlink prefix itself as the
      // list types do.
      xmlns.Add("xlink", "http://www.w3.org/1999/xlink");
    }

    [XmlNamespaceDeclarations]
    public XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();

    public string ID;
    public string Name;
    public bool IsActive;
    public ViewInfo ViewInfo;
    /// <summary>
    /// Abstract; the concrete subtype is written with an xsi:type attribute, which works only for
    /// subtypes listed with XmlInclude on the base.
    /// </summary>
    public EventDefinition EventDefinition;
    public ResponseDefinition ResponseDefinition;
    public Schedule Schedule;
  }

  /// <summary>
  /// A new response type must be added here with XmlInclude or serialization of a Rule using it
  /// fails.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  [XmlInclude(typeof(SimpleMessageResponse))]
  public abstract class ResponseDefinition
  {
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class SimpleMessageResponse : ResponseDefinition
  {
    public SimpleMessageResponse() { }
    public SimpleMessageResponse(string message)
    {
      Message = message;
    }

    public SimpleMessageResponse(string message, KeyValueStringPair[] customResponseFields)
      : this(message)
    {
      CustomResponseFields = customResponseFields;
    }


    public string Message;
    /// <summary>
    /// Each pair is written as a CustomResponseField element inside a CustomResponseFields wrapper.
    /// </summary>
    [XmlArrayItemAttribute(ElementName = "CustomResponseField")]
    public KeyValueStringPair[] CustomResponseFields;
  }

  /// <summary>
  /// New schedule kinds must be listed here with XmlInclude to be serializable through
  /// Rule.Schedule.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  [XmlInclude(typeof(RecurringWeeklySchedule))]
  public abstract class Schedule
  {
    //nothing here, just allow everything to be inherited
    public Schedule()
    {
    }
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class RecurringWeeklySchedule : Schedule
  {
    public RecurringWeeklySchedule() { }
    public RecurringWeeklySchedule(WeeklyTimeBlock[] blocks)
    {
      WeeklyTimeBlocks = blocks;
    }

    public WeeklyTimeBlock[] WeeklyTimeBlocks;
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class WeeklyTimeBlock
  {
    public WeeklyTimeBlock() { }
    /// <summary>
    /// The arguments are stored as given with no range checks; the order is start day, end day,
    /// start minute, end minute.
    /// </summary>
    public WeeklyTimeBlock(int startDay, int endDay, int startMin, int endMin)
    {
      StartDayOfWeek = startDay;
      EndDayOfWeek = endDay;
      StartMinuteOfDay = startMin;
      EndMinuteOfDay = endMin;
    }

    public int StartDayOfWeek;
    public int EndDayOfWeek;
    public int StartMinuteOfDay;
    public int EndMinuteOfDay;
  }
}
