/*
 * Maps brigade names to a NumberUsed count and stores each pair as an OperationBrigade child node
 * in XML, after the base class writes its part.
 */
using System.Collections.Generic;
using Additionals;
using System.Xml;

namespace TechProcessLoader
{
    public class OpBrigadesList : TechProcessOperationParameter
    {
        public Dictionary<string, int> brigades
        {
            get;
            set;
        }

        public override void LoadFromXml(XmlNode Node)
        {
            foreach (XmlNode brigadeNode in Node.ChildNodes)
            {
                // Dictionary.Add throws ArgumentException when two child nodes give the same Name.
                // A repeated brigade name therefore stops the load part way, keeping the pairs
                // already added.
                brigades.Add(XmlHelper.GetStringFromAttributeValue(brigadeNode, "Name", ""),
                    XmlHelper.GetIntFromAttributeValue(brigadeNode, "NumberUsed", 0));
            }
        }

        public override void SaveToXml(XmlNode node)
        {
            base.SaveToXml(node);
            foreach (KeyValuePair<string, int> pair in brigades)
            {
                XmlNode brigadeNode = XmlHelper.AddChildNodeToNode(node, "OperationBrigade");
                XmlHelper.SetAttributeValueForNode(brigadeNode, "Name", pair.Key);
                XmlHelper.SetAttributeValueForNode(brigadeNode, "NumberUsed", pair.Value.ToString());
            }
        }

        public OpBrigadesList()
            : base()
        {
            // The dictionary is created here so LoadFromXml can add to it directly.
            brigades = new Dictionary<string, int>();
        }
    }
}
