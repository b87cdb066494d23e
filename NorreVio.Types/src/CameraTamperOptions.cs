/*
 * Options type for camera tamper with no settings, so only its serialized type carries meaning.
 */
using System.Xml.Serialization;

namespace NorreVio.Types {
  [XmlRoot(Namespace = "http://www.vendor.example/schemas/norrevio")]
  public class CameraTamperOptions : SupportedEventOptions {

    public CameraTamperOptions() { }
  }
}
