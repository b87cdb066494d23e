/*
 * Describes the limits for simple-message responses. ResponseOptions is abstract, and its
 * XmlInclude names SimpleMessageResponseOptions. This lets a field declared as ResponseOptions
 * hold that subclass, which XmlSerializer writes with an xsi:type attribute and reads back. Any
 * new subclass needs its own XmlInclude here.
 */
using System.Xml.Serialization;

namespace NorreVio.Types {
  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  [XmlInclude(typeof(SimpleMessageResponseOptions))]
  public abstract class ResponseOptions {
    protected ResponseOptions() { }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class SimpleMessageResponseOptions : ResponseOptions {
    public int MaxMessageLength;
    public int MaxCustomResponseFields;
    public int MaxCustomResponseKeyLength;
    public int MaxCustomResponseValueLength;

    public SimpleMessageResponseOptions() { }

    public SimpleMessageResponseOptions(int maxMessageSize,
      int maxCustomResponseFields, int maxKeyLen, int maxValLen) {
      this.MaxMessageLength = maxMessageSize;
      this.MaxCustomResponseFields = maxCustomResponseFields;
      MaxCustomResponseKeyLength = maxKeyLen;
      MaxCustomResponseValueLength = maxValLen;
    }
  }
}
