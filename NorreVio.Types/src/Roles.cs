/*
 * Role shapes for XmlSerializer. RoleList wraps RoleSummary entries as flat elements, and Role
 * names a role with its members as UserInfo items. RoleDescription pairs a role name with Method
 * and URI operations. Each collection sits in a private list behind an array property: the getter
 * returns a copy, and the setter replaces the contents, treating null as empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace NorreVio.Types {
  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class RoleList {
    [XmlNamespaceDeclarations]
    public XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();

    public RoleList() {
      xmlns.Add("xlink", "http://www.w3.org/1999/xlink");
    }

    List<RoleSummary> roles = new List<RoleSummary>();
    [XmlElement(ElementName="RoleSummary")]
    public RoleSummary[] Roles {
      get { return roles.ToArray(); }
      set {
        roles.Clear();
        if(value != null) {
          roles.AddRange(value);
        }
      }
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class RoleSummary : XLinkBase {
    public string Name;

    public RoleSummary() {}

    public RoleSummary(string name) {
      Name = name;
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class Role {
    public string Name;

    [XmlNamespaceDeclarations]
    public XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();

    private List<UserInfo> users = new List<UserInfo>();

    public Role() {
      xmlns.Add("xlink", "http://www.w3.org/1999/xlink");
    }

    /// <summary>
    /// Chaining to this() runs the parameterless constructor, which registers the xlink prefix. The
    /// overload that also takes users chains through here, so the prefix is registered exactly
    /// once.
    /// </summary>
    public Role(string name) : this() {
      this.Name = name;
    }

    public Role(string name, UserInfo[] users)
      : this(name) {
      this.Users = users;
    }

    /// <summary>
    /// With no XML attribute, the array is written as a Users wrapper holding one UserInfo element
    /// per member.
    /// </summary>
    public UserInfo[] Users {
      get { return users.ToArray(); }
      set {
        users.Clear();
        if(value != null) {
          users.AddRange(value);
        }
      }
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class RoleDescription {
    public string Name;

    List<RoleOperation> users = new List<RoleOperation>();
    public RoleDescription() {
    }

    public RoleDescription(string name, RoleOperation[] ops) {
      Name = name;
      Operations = ops;
    }

    /// <summary>
    /// Written as an Operations wrapper holding one Operation element per entry, each with Method
    /// and URI children.
    /// </summary>
    [XmlArrayItem(ElementName="Operation")]
    public RoleOperation[] Operations {
      get { return users.ToArray(); }
      set {
        users.Clear();
        if(value != null) {
          users.AddRange(value);
        }
      }
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class RoleOperation {
    public string Method;
    public string URI;

    public RoleOperation() {
    }

    public RoleOperation(string method, string uri) {
      Method = method;
      URI = uri;
    }
  }
}
