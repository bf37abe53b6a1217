/*
 * Pairs a Direction string with a list of OpGivingDest entries. They are written as a node
 * carrying the Direction attribute, with one GivingDestination child per entry. Each entry reads
 * and writes its own content.
 */
using System.Collections.Generic;
using Additionals;

namespace TechProcessLoader
{
    /// <summary>
    /// The class has no access modifier, so it is internal to its assembly.
    /// </summary>
    class OpGivingDestListWithDir : TechProcessOperationParameter
    {
        public string direction
        {
            get;
            set;
        }

        public List<OpGivingDest> destinations
        {
            get;
            set;
        }

        public override void LoadFromXml(System.Xml.XmlNode Node)
        {
            direction = XmlHelper.GetStringFromAttributeValue(Node, "Direction", "");

            // Entries are appended without clearing, and each child is passed to OpGivingDest
            // whatever its element name.
            foreach (System.Xml.XmlNode node in Node.ChildNodes)
            {
                OpGivingDest dest = new OpGivingDest();
                dest.LoadFromXml(node);
                destinations.Add(dest);
            }
        }

        public override void SaveToXml(System.Xml.XmlNode node)
        {
            base.SaveToXml(node);
            XmlHelper.SetAttributeValueForNode(node, "Direction", direction);

            foreach (OpGivingDest dest in destinations)
            {
                System.Xml.XmlNode destNode = XmlHelper.AddChildNodeToNode(node, "GivingDestination");
                dest.SaveToXml(destNode);
            }
        }

        public OpGivingDestListWithDir()
        {
            destinations = new List<OpGivingDest>();
        }
    }
}
