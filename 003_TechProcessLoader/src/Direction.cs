/*
 * Extends the destination entry with a train interval, a schedule and a track element list, saved
 * as one attribute plus Schedule and Tracks child elements. DirectionList writes each entry as a
 * Direction element, rebuilds itself from child nodes and lets other code find a direction by
 * name.
 */
using System.Collections.Generic;
using System.Xml;
using Additionals;

namespace TechProcessLoader {
  public class Direction : Dest {

    public Direction(TechProcess techProcess) : base(techProcess) { }
    public int trainsInterval;
    public DirectionSchedule schedule = new DirectionSchedule();
    public OpStElementsList stElementsList = new OpStElementsList();

    /// <summary>
    /// Writes the four base attributes first, then its own data. A null node writes nothing.
    /// </summary>
    public void SaveToXml(XmlNode node) {
      if (node == null) {
        return;
      }
      base.SaveToXml(node);
      node.SetAttributeValueForNode("TrainsInterval", this.trainsInterval.ToString());
      schedule.SaveToXml(node.AddChildNodeToNode("Schedule"));
      stElementsList.SaveToXml(node.AddChildNodeToNode("Tracks"));
    }
    public void LoadFromXml(XmlNode node) {
      if (node == null) {
        return;
      }
      base.LoadFromXml(node);
      this.trainsInterval = node.GetIntFromAttributeValue("TrainsInterval", 0);
      schedule.LoadFromXml(node.GetChildNodeFromNode("Schedule"));
      stElementsList.LoadFromXml(node.GetChildNodeFromNode("Tracks"));
    }
  }

  public class DirectionList : List<Direction>, IXmlSaveLoad {
    public TechProcess techProcess { get; private set; }

    public DirectionList(TechProcess techProcess) {
      this.techProcess = techProcess;
    }
    public void SaveToXml(XmlNode node) {
      foreach (Direction child in this) {
        child.SaveToXml(node.AddChildNodeToNode("Direction"));
      }
    }

    public void LoadFromXml(XmlNode node) {
      // Cleared first, so a missing node leaves the list empty. Each child node then becomes a
      // Direction built with this list's TechProcess.
      this.Clear();
      if (node == null) {
        return;
      }
      foreach (XmlNode child in node.ChildNodes) {
        Direction direction = new Direction(techProcess);
        direction.LoadFromXml(child);
        this.Add(direction);
      }
    }

    /// <summary>
    /// A linear scan that returns the first exact name match, or null. Destination.LoadFromXml
    /// resolves its Direction attribute by name through the station's direction list.
    /// </summary>
    public Direction FindByName(string name) {
      foreach (Direction direction in this) {
        if (direction.name == name) {
          return direction;
        }
      }
      return null;
    }
  }
}
