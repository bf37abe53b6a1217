/*
 * Stores a direction's schedule settings: three on/off flags plus nested thread and per-day
 * schedule data. These are written as attributes and as Threads and DayScheduleList child
 * elements, and read back the same way.
 */
using System.Xml;
using Additionals;

namespace TechProcessLoader {
  public class DirectionSchedule : IXmlSaveLoad {
    public Direction direction;
    Threads threads = new Threads();
    public DayScheduleList dayScheduleList = new DayScheduleList();

    private bool onThreads;
    private bool onThreadsDep;
    private bool useDaySchedule;

    public void SaveToXml(XmlNode node) {
      if (node == null) {
        return;
      }
      // Flags are stored as "1" or "0". On load only "1" counts as true, so a missing attribute
      // gives false.
      node.SetAttributeValueForNode("OnThreads", onThreads ? "1" : "0");
      node.SetAttributeValueForNode("OnThreadsDep", onThreadsDep ? "1" : "0");
      // The attribute name UseDaysSchedule differs from the field name and must stay identical in
      // both methods.
      node.SetAttributeValueForNode("UseDaysSchedule", useDaySchedule ? "1" : "0");
      threads.SaveToXml(node.AddChildNodeToNode("Threads"));
      dayScheduleList.SaveToXml(node.AddChildNodeToNode("DayScheduleList"));
    }

    public void LoadFromXml(XmlNode node) {
      if (node == null) {
        return;
      }
      onThreads = node.GetStringFromAttributeValue("OnThreads", "0") == "1";
      onThreadsDep = node.GetStringFromAttributeValue("OnThreadsDep", "0") == "1";
      useDaySchedule = node.GetStringFromAttributeValue("UseDaysSchedule", "0") == "1";
      threads.LoadFromXml(node.GetChildNodeFromNode("Threads"));
      dayScheduleList.LoadFromXml(node.GetChildNodeFromNode("DayScheduleList"));
    }
  }
}
