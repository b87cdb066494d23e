/*
 * Parameter shapes for XmlSerializer. Parameter holds a number and a value, and ParameterSummary
 * adds a type, a default and a restart flag. ParameterModel and ParameterList wrap arrays of these
 * as flat repeated elements. Both numbered types store ParameterNumber as text, padded by their
 * own SetNumber.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace NorreVio.Types {
  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class Parameter {
    public string ParameterNumber;
    public string Value;

    public Parameter() {

    }

    public Parameter(int num, string value) {
      SetNumber(num);
      Value = value;
    }

    /// <summary>
    /// The custom format "000" pads with zeros to at least three digits and never truncates: 7
    /// gives "007", 42 gives "042", 1234 stays "1234", and -5 gives "-005".
    /// </summary>
    public void SetNumber(int num) {
      ParameterNumber = string.Format("{0:000}", num);
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class ParameterSummary : XLinkBase {
    public string ParameterNumber;
    public string ParameterType;
    public bool RequiresRestart;

    public string Value;
    public string DefaultValue;

    public ParameterSummary() {}

    public ParameterSummary(int num, string type, string value, string defVal, bool reqRestart) {
      SetNumber(num);
      Value = value;
      DefaultValue = defVal;
      ParameterType = type;
      RequiresRestart = reqRestart;
    }

    public void SetNumber(int num) {
      ParameterNumber = string.Format("{0:000}", num);
    }

  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class ParameterModel {
    /// <summary>
    /// ParameterSummary derives from XLinkBase, so the root declares the xlink prefix for its
    /// namespaced content.
    /// </summary>
    [XmlNamespaceDeclarations]
    public XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();
    public ParameterModel() {
      xmlns.Add("xlink", "http://www.w3.org/1999/xlink");
    }

    List<ParameterSummary> parameters = new List<ParameterSummary>();
    /// <summary>
    /// Each summary is written as a ParameterSummary element directly under the root. Reading the
    /// property yields a copy, and assigning null empties the list.
    /// </summary>
    [XmlElement(ElementName="ParameterSummary")]
    public ParameterSummary[] Parameters {
      get { return parameters.ToArray(); }
      set {
        parameters.Clear();
        if(value != null) {
          parameters.AddRange(value);
        }
      }
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class ParameterList {
    public ParameterList() {}

    List<Parameter> parameters = new List<Parameter>();
    [XmlElement(ElementName="Parameter")]
    public Parameter[] Parameters {
      get { return parameters.ToArray(); }
      set {
        parameters.Clear();
        if(value != null) {
          parameters.AddRange(value);
        }
      }
    }
  }
}
