/*
 * Holds a Low value and a list of timing items, each with an ID and min, avg, variation and max
 * integers, and copies them to and from XML. LoadFromXml reads Low from the node itself and builds
 * one OpAllocationTimeItem per child node. SaveToXml calls the base first, then writes Low and one
 * AllocationTimeItem child per item, in list order.
 */
using System.Collections.Generic;
using System.Xml;
using Additionals;

namespace TechProcessLoader
{
    public class OpAllocationTime : TechProcessOperationParameter
    {
        public int low
        {
            get;
            set;
        }

        public List<OpAllocationTimeItem> items
        {
            get;
            set;
        }

        public override void LoadFromXml(XmlNode Node)
        {
            // Every attribute is read with a fallback of 0, so an absent Low, ID, Min, Avg,
            // Variation or Max loads as 0.
            low = XmlHelper.GetIntFromAttributeValue(Node, "Low", 0);

            // Items are appended without clearing the list, and the child's element name is not
            // checked.
            foreach (XmlNode childNode in Node.ChildNodes)
            {
                OpAllocationTimeItem item = new OpAllocationTimeItem();
                item.id = XmlHelper.GetIntFromAttributeValue(childNode, "ID", 0);
                item.min = XmlHelper.GetIntFromAttributeValue(childNode, "Min", 0);
                item.avg = XmlHelper.GetIntFromAttributeValue(childNode, "Avg", 0);
                item.variation = XmlHelper.GetIntFromAttributeValue(childNode, "Variation", 0);
                item.max = XmlHelper.GetIntFromAttributeValue(childNode, "Max", 0);
                items.Add(item);
            }
        }

        public override void SaveToXml(XmlNode node)
        {
            base.SaveToXml(node);
            XmlHelper.SetAttributeValueForNode(node, "Low", low.ToString());
            // The attribute names written here are the ones LoadFromXml reads, so a saved node
            // loads back to the same item values.
            foreach (OpAllocationTimeItem item in items)
            {
                XmlNode timeNode = XmlHelper.AddChildNodeToNode(node, "AllocationTimeItem");
                XmlHelper.SetAttributeValueForNode(timeNode, "ID", item.id.ToString());
                XmlHelper.SetAttributeValueForNode(timeNode, "Min", item.min.ToString());
                XmlHelper.SetAttributeValueForNode(timeNode, "Avg", item.avg.ToString());
                XmlHelper.SetAttributeValueForNode(timeNode, "Variation", item.variation.ToString());
                XmlHelper.SetAttributeValueForNode(timeNode, "Max", item.max.ToString());
            }
        }

        public OpAllocationTime()
            : base()
        {
            // The list is created here so LoadFromXml can add to it without a null check.
            items = new List<OpAllocationTimeItem>();
        }
    }

    public class OpAllocationTimeItem
    {
        public int id
        {
            get;
            set;
        }

        public int min
        {
            get;
            set;
        }

        public int avg
        {
            get;
            set;
        }

        public int variation
        {
            get;
            set;
        }

        public int max
        {
            get;
            set;
        }
    }
}
