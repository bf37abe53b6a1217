/*
 * Keeps a min/max pair, an integer fullCapacityWithNorma and three flags, and moves them between
 * this object and attributes of a single XML node, with no child nodes.
 */
using System.Xml;
using Additionals;

namespace TechProcessLoader
{
    public class OpCaptureCount : TechProcessOperationParameter
    {
        public int min
        {
            get;
            set;
        }

        public int max
        {
            get;
            set;
        }

        public int fullCapacityWithNorma
        {
            get;
            set;
        }

        public bool bFullCapacityWithNorma
        {
            get;
            set;
        }

        public bool all
        {
            get;
            set;
        }

        public bool fullCapacity
        {
            get;
            set; 
        }

        public override void LoadFromXml(XmlNode Node)
        {
            min = XmlHelper.GetIntFromAttributeValue(Node, "Min", 0);
            max = XmlHelper.GetIntFromAttributeValue(Node, "Max", 0);
            fullCapacityWithNorma = XmlHelper.GetIntFromAttributeValue(Node, "FullCapacityWithNorma", 0);
            // bFullCapacityWithNorma and fullCapacity are stored as integers. Only the value 1
            // loads as true, so "0", "2" or an absent attribute all give false. All, by contrast,
            // goes through the bool helper.
            bFullCapacityWithNorma = XmlHelper.GetIntFromAttributeValue(Node, "bFullCapacityWithNorma", 0) == 1;
            all = XmlHelper.GetBoolFromAttributeValue(Node, "All", false);
            fullCapacity = XmlHelper.GetIntFromAttributeValue(Node, "FullCapacity", 0)==1;
        }

        public override void SaveToXml(XmlNode node)
        {
            base.SaveToXml(node);
            XmlHelper.SetAttributeValueForNode(node, "Min", min.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Max", max.ToString());
            XmlHelper.SetAttributeValueForNode(node, "FullCapacityWithNorma", fullCapacityWithNorma.ToString());
            XmlHelper.SetAttributeValueForNode(node, "bFullCapacityWithNorma", bFullCapacityWithNorma ? "1" : "0");
            // bool.ToString writes "True" or "False" here, unlike the "1"/"0" used for the other
            // two flags. LoadFromXml reads this attribute with GetBoolFromAttributeValue to match.
            XmlHelper.SetAttributeValueForNode(node, "All", all.ToString());
            XmlHelper.SetAttributeValueForNode(node, "FullCapacity", fullCapacity ? "1" : "0");
        }
    }
}
