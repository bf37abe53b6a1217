/*
 * Keeps a list of ScheduleByStream entries with a shared Low value, saved as a Low attribute plus
 * one ScheduleByStreamItem child per entry.
 */
using System.Collections.Generic;

namespace TechProcessLoader
{
    using Additionals;
    using System.Xml;

    public class ScheduleByStreamList : List<ScheduleByStream>, IXmlSaveLoad
    {
        public int low = 0;
        public void SaveToXml(XmlNode node)
        {
            if (node == null)
                return;
            XmlHelper.SetAttributeValueForNode(node, "Low", low.ToString());
            foreach (ScheduleByStream sbs in this)
                sbs.SaveToXml(XmlHelper.AddChildNodeToNode(node, "ScheduleByStreamItem"));
        }

        public void LoadFromXml(XmlNode node)
        {
            // Clearing first makes a load replace the list. On a null node the list ends up empty,
            // but low keeps its previous value.
            Clear();
            if (node == null)
                return;
            low = XmlHelper.GetIntFromAttributeValue(node, "Low", 0);
            foreach (XmlNode scheduleByStreamItemNode in node.ChildNodes)
            {
                ScheduleByStream sbs = new ScheduleByStream();
                sbs.LoadFromXml(scheduleByStreamItemNode);
                Add(sbs);
            }
        }
    }
}
