/*
 * Holds a named entry with a short name and minimum and maximum lengths, and a list of such
 * entries, all kept as XML attributes. The list writes each entry as a Dest child element and
 * rebuilds itself from child nodes, passing its own TechProcess to every new entry.
 */
using System.Collections.Generic;
using System.Xml;
using Additionals;

namespace TechProcessLoader {
  /// <summary>
  /// Base for Direction, Destination and Service, which write and read these four attributes before
  /// their own data.
  /// </summary>
  public class Dest : TechProcessObject, IXmlSaveLoad {
    public Dest(TechProcess techProcess) : base(techProcess) { }
    public string name = "";
    public string shortName = "";
    public int minLength;
    public int maxLength;

    public virtual void SaveToXml(XmlNode node) {
      node.SetAttributeValueForNode("Name", this.name);
      node.SetAttributeValueForNode("ShortName", this.shortName);
      node.SetAttributeValueForNode("MinLength", this.minLength.ToString());
      node.SetAttributeValueForNode("MaxLength", this.maxLength.ToString());
    }

    public virtual void LoadFromXml(XmlNode node) {
      // Missing attributes load as empty strings and 0, so a bare node resets all four fields.
      name = node.GetStringFromAttributeValue("Name", "");
      shortName = node.GetStringFromAttributeValue("ShortName", "");
      minLength = node.GetIntFromAttributeValue("MinLength", 0);
      maxLength = node.GetIntFromAttributeValue("MaxLength", 0);
    }
  }

  public class DestList : List<Dest>, IXmlSaveLoad {
    public TechProcess techProcess { get; private set; }
    /// <summary>
    /// Returns the first entry whose name matches exactly, or null if none does.
    /// </summary>
    public Dest GetByName(string name) {
      return Find((Dest dest) => {
        return dest.name == name;
      });
    }

    public void SaveToXml(XmlNode node) {
      if (node == null) {
        return;
      }
      foreach (Dest child in this) {
        child.SaveToXml(node.AddChildNodeToNode("Dest"));
      }
    }

    public void LoadFromXml(XmlNode node) {
      // The list is cleared before the null check, so a missing node leaves an empty list. Every
      // child node becomes a Dest, whatever its element name.
      this.Clear();
      if (node == null) {
        return;
      }
      foreach (XmlNode child in node.ChildNodes) {
        Dest dest = new Dest(techProcess);
        dest.LoadFromXml(child);
        this.Add(dest);
      }

    }

    public DestList(TechProcess techProcess) {
      this.techProcess = techProcess;
    }
  }
}
