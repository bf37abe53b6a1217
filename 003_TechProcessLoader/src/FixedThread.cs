/*
 * Describes one fixed train thread by number, time, operation id and composition, and a list of
 * such threads, both persisted as XML. The list rebuilds itself from child nodes and finds entries
 * by number. Clone gives an independent copy through the private copy constructor.
 */
using System.Collections.Generic;
using System.Xml;
using Additionals;

namespace TechProcessLoader {
  public class FixedThread : IXmlSaveLoad {
    public int number;
    public int time;
    /// <summary>
    /// The value is -1 only for a new object; LoadFromXml uses 0 when the attribute is absent.
    /// </summary>
    public int operationId = -1;
    public OpComposition composition = new OpComposition();
    public FixedThread() { }
    private FixedThread(FixedThread thread) {
      this.number = thread.number;
      this.time = thread.time;
      this.operationId = thread.operationId;
      // The composition is cloned as well, so editing a copy's composition does not change the
      // original.
      this.composition = thread.composition.Clone();
    }
    public void SaveToXml(XmlNode node) {
      node.SetAttributeValueForNode("Number", this.number.ToString());
      node.SetAttributeValueForNode("Time", this.time.ToString());

      node.SetAttributeValueForNode("OperationID", this.operationId.ToString());
      composition.SaveToXml(node.AddChildNodeToNode("Composition"));
    }
    public void LoadFromXml(XmlNode node) {
      number = node.GetIntFromAttributeValue("Number", 0);
      time =  node.GetIntFromAttributeValue("Time", 0);
      operationId = node.GetIntFromAttributeValue("OperationID", 0);
      // The composition is read only when the node has exactly one child. Otherwise the current
      // composition is kept.
      if (node.ChildNodes.Count == 1) {
        composition.LoadFromXml(node.ChildNodes[0]);
      }
    }
    public FixedThread Clone() {
      return new FixedThread(this);
    }
  }
  public class FixedThreadList : List<FixedThread>, IXmlSaveLoad {
    /// <summary>
    /// Returns the first thread with this number, or null.
    /// </summary>
    public FixedThread GetByNumber(int number) {
      return this.Find((FixedThread ft) => {
        return ft.number == number;
      });
    }

    public void SaveToXml(XmlNode node) {
      if (node == null) {
        return;
      }
      foreach (FixedThread child in this) {
        child.SaveToXml(node.AddChildNodeToNode("FixedThread"));
      }
    }

    public void LoadFromXml(XmlNode node) {
      // Cleared first, so a missing node leaves an empty list. Every child node becomes a
      // FixedThread.
      this.Clear();
      if (node == null) {
        return;
      }
      foreach (XmlNode child in node.ChildNodes) {
        FixedThread thread = new FixedThread();
        thread.LoadFromXml(child);
        this.Add(thread);
      }
    }
  }
}
