/*
 * Slider-style parameter shapes for XmlSerializer. ParameterSliderList wraps many
 * ParameterSliderSummary entries, and ParameterSlider carries only a type and a position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace NorreVio.Types {
  [XmlRoot(ElementName="ParameterSliders", Namespace="http://www.vendor.example/schemas/norrevio")]
  public class ParameterSliderList {
    /// <summary>
    /// Declares the xlink prefix on the root element, so XLink-namespaced content in the summaries
    /// is written with that prefix instead of a generated one.
    /// </summary>
    [XmlNamespaceDeclarations]
    public XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();

    List<ParameterSliderSummary> sliders = new List<ParameterSliderSummary>();

    public ParameterSliderList() {
      xmlns.Add("xlink", "http://www.w3.org/1999/xlink");
    }


    /// <summary>
    /// XmlElement writes each summary as a repeated SliderSummary element directly under the root,
    /// with no wrapper. The getter returns a fresh array copy, so replacing entries in it leaves
    /// the list unchanged. The setter replaces the whole list, and null leaves it empty.
    /// </summary>
    [XmlElement(ElementName="SliderSummary")]
    public ParameterSliderSummary[] Sliders {
      get { return sliders.ToArray(); }
      set {
        sliders.Clear();
        if(value != null) {
          sliders.AddRange(value);
        }
      }
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class ParameterSlider {
    public string Type;
    public int CurrentPosition;

    public ParameterSlider() { }

    public ParameterSlider(string type, int value) {
      Type = type;
      CurrentPosition = value;
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class ParameterSliderSummary : XLinkBase {
    public string Type;
    public bool IsEnabled;
    public bool RequiresRestart;
    public int CurrentPosition;
    public int DefaultPosition;
    public int MaximumPosition;

    public ParameterSliderSummary() { }

    public ParameterSliderSummary(string type, bool enabled, bool reqRestart,
      int curvalue, int defvalue, int maxvalue) {
      Type = type;
      IsEnabled = enabled;
      RequiresRestart = reqRestart;
      CurrentPosition = curvalue;
      DefaultPosition = defvalue;
      MaximumPosition = maxvalue;
    }
  }


}
