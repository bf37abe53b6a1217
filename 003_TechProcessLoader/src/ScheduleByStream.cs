/*
 * Holds one stream schedule entry, an operation id with min, max, avg and k integers, as
 * attributes of a single XML node.
 */
namespace TechProcessLoader
{
    using Additionals;
    using System.Xml;

    public class ScheduleByStream : IXmlSaveLoad
    {
        public int operationId = -1;
        public int min = 0;
        public int max = 0;
        public int avg = 0;
        public int k = 0;

        public void SaveToXml(XmlNode node)
        {
            XmlHelper.SetAttributeValueForNode(node, "OperationID", operationId.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Min", min.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Max", max.ToString());
            // avg is stored under the attribute name Aver, which LoadFromXml reads back.
            XmlHelper.SetAttributeValueForNode(node, "Aver", avg.ToString());
            XmlHelper.SetAttributeValueForNode(node, "K", k.ToString());
        }

        public void LoadFromXml(XmlNode node)
        {
            // The fallback here is 0, not the field's initial -1, so a node without OperationID
            // loads as 0.
            operationId = XmlHelper.GetIntFromAttributeValue(node, "OperationID", 0);
            min = XmlHelper.GetIntFromAttributeValue(node, "Min", 0);
            max = XmlHelper.GetIntFromAttributeValue(node, "Max", 0);
            avg = XmlHelper.GetIntFromAttributeValue(node, "Aver", 0);
            k = XmlHelper.GetIntFromAttributeValue(node, "K", 0);
        }
    }
}
