/*
 * User account shapes for XmlSerializer, built as a chain: UserInfo holds a login and full name,
 * UserSummary adds role names, and User adds a password scheme and password. UserList wraps
 * UserSummary entries as flat repeated elements. UserPassword carries a password change request.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace NorreVio.Types {
  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class UserInfo : XLinkBase {
    public string LoginName;
    public string FullName;

    public UserInfo() { }

    public UserInfo(string id, string name) {
      LoginName = id;
      FullName = name;
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class UserList {
    [XmlNamespaceDeclarations]
    public XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();

    public UserList() {
      xmlns.Add("xlink", "http://www.w3.org/1999/xlink");
    }

    List<UserSummary> users = new List<UserSummary>();
    [XmlElement(ElementName="UserSummary")]
    public UserSummary[] Users {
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
  public class UserSummary : UserInfo {
    List<string> roles = new List<string>();

    public UserSummary() { }
    /// <summary>
    /// Chains to UserInfo to set the login and full name; a null roles array leaves the role list
    /// empty.
    /// </summary>
    public UserSummary(string loginName, string full, string[] roles)
      : base(loginName, full) {
      Roles = roles;
    }

    /// <summary>
    /// Role names are written as Role elements inside a Roles wrapper. The getter returns a copy,
    /// so assign a whole array to change them.
    /// </summary>
    [XmlArrayItem(ElementName="Role")]
    public string[] Roles {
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
  public class User : UserSummary {
    public string PasswordScheme;
    public string Password;

    public User() { }
    /// <summary>
    /// PasswordScheme and Password stay null here, so the written XML omits them until they are
    /// assigned.
    /// </summary>
    public User(string login, string full, string[] roles)
      : base(login, full, roles) {
    }
  }

  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  public class UserPassword {
    public string PasswordScheme;
    public string NewPassword;

    public UserPassword() { }

    public UserPassword(PasswordChangeSchemes scheme, string newpwd) {
      // Stores the scheme as its member name text, so Basic becomes "Basic".
      PasswordScheme = scheme.ToString();
      NewPassword = newpwd;
    }

  }
}
