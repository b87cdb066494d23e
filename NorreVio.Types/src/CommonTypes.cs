using System.Xml.Serialization;

namespace NorreVio.Types
{
  /// <summary>
  /// A point in view coordinates, written as X and Y elements.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class PointF
  {
    public float X;
    public float Y;
  }

  /// <summary>
  /// A rectangle in view coordinates, written as X, Y, Width and Height elements.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class RectF
  {
    public float X;
    public float Y;
    public float Width;
    public float Height;
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class ViewInfo : Info
  {
  }

  [XmlRoot(Namespace = "http://www.vendor.example/schemas/norrevio")]
  public class ChannelInfo : Info
  {
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class ChannelSummary : XLinkBase
  {
    public string ID;
    public string Name;
  }

  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class KeyValueStringPair
  {
    public string Key;
    public string Value;
  }

  /// <summary>
  /// Base of the event capability descriptors; each one is listed here so it can be written
  /// through a SupportedEventOptions reference.
  /// </summary>
  [XmlRoot(Namespace = "http://www.vendor.example/schemas/norrevio")]
  [XmlInclude(typeof(CameraTamperOptions))]
  [XmlInclude(typeof(FullFrameOptions))]
  public abstract class SupportedEventOptions
  {
  }
}
