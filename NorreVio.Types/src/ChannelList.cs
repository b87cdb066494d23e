using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using NorreVio.Common;

namespace NorreVio.Types
{
  /// <summary>
  /// Defines a list of all the cameras that a device has access to for 
  /// the purposes of processing video analytics.
  /// </summary>
  [XmlRoot(Namespace = "http://www.aldevex.com/schemas/norrevio")]
  public class ChannelList
  {
    [XmlNamespaceDeclarations]
    public XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();

    /// <summary>
    /// Channels are written as repeated ChannelSummary elements with no wrapper.
    /// </summary>
    [XmlElement(ElementName = "ChannelSummary")]
    public ChannelSummary[] Channels
    {
      // A copy is returned; assign a new array to change the list.
      get { return channels.ToArray(); }
      set
      {
        // A null value clears the list, so the getter never returns null.
        channels.Clear();
        if (value != null)
          channels.AddRange(value);
      }
    }

    public ChannelList()
    {
      xmlns.Add("xlink", "http://www.w3.org/1999/xlink");
    }

    private List<ChannelSummary> channels = new List<ChannelSummary>();
  }
}
