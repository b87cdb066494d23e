/*
 * Lists the object classifications and area actions a full-frame rule supports. Each array is
 * written as a wrapper holding Classification or Action items, and enum values appear by member
 * name, such as Human.
 */
using System;
using System.Xml.Serialization;

namespace NorreVio.Types {
  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class FullFrameOptions : SupportedEventOptions {
    [XmlArrayItem("Classification")]
    public Classifications[] SupportedClassifications;

    [XmlArrayItem("Action")]
    public AOIActions[] SupportedActions;


    public FullFrameOptions() {}

    public FullFrameOptions(Classifications[] classifications, AOIActions[] actions) {
      this.SupportedClassifications = classifications;
      this.SupportedActions = actions;
    }
  }
}
