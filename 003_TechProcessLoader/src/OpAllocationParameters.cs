/*
 * Reads and writes a list of numbered tracks as an operation parameter in XML, where each track
 * carries an ordered list of destination names. Loading turns each child node into an
 * OpTrackAllocation: its Number attribute becomes the number, and the Name attribute of each of
 * its own children becomes a destination. Saving first lets the base class write its part, then
 * writes a Track node per allocation with Destination children.
 */
using System.Collections.Generic;
using Additionals;
using System.Xml;

namespace TechProcessLoader
{
    public class OpAllocationParameters : TechProcessOperationParameter
    {
        public List<OpTrackAllocation> allocations
        {
            get;
            set;
        }

        public override void LoadFromXml(XmlNode Node)
        {
            // Child element names are not checked, so any child counts as a track and any
            // grandchild as a destination. Entries are appended to the existing list rather than
            // replacing it.
            foreach (XmlNode childNode in Node.ChildNodes)
            {
                OpTrackAllocation trackAlloc = new OpTrackAllocation();
                trackAlloc.number = XmlHelper.GetIntFromAttributeValue(childNode, "Number", 0);
                foreach (XmlNode destinationNode in childNode.ChildNodes)
                {
                    trackAlloc.destinations.Add(XmlHelper.GetStringFromAttributeValue(destinationNode, "Name", ""));
                }
                allocations.Add(trackAlloc);
            }
        }

        public override void SaveToXml(XmlNode node)
        {
            base.SaveToXml(node);
            foreach (OpTrackAllocation alloc in allocations)
            {
                XmlNode allocNode = XmlHelper.AddChildNodeToNode(node, "Track");
                XmlHelper.SetAttributeValueForNode(allocNode, "Number", alloc.number.ToString());
                foreach (string dest in alloc.destinations)
                {
                    XmlHelper.SetAttributeValueForNode(XmlHelper.AddChildNodeToNode(allocNode,
                        "Destination"), "Name", dest);
                }
            }
        }

        public OpAllocationParameters()
            : base()
        {
            // The list is created here so LoadFromXml can append to it straight away.
            allocations = new List<OpTrackAllocation>();
        }
    }

    public class OpTrackAllocation
    {
        public int number
        {
            get;
            set;
        }

        public List<string> destinations
        {
            get;
            set;
        }

        public OpTrackAllocation()
        {
            destinations = new List<string>();
        }
    }
}
