/*
 * Describes how an operation splits into percentages per destination, using one of two XML layouts
 * chosen by the AdvancedSetup attribute. In the simple layout the node's children are DestPercent
 * entries that all belong to one OpDestPercentDescription. In the advanced layout each child is a
 * description that groups source Destination entries (fromDests) with target DestPercent entries
 * (toDests). LoadFromXml builds descriptionList from whichever layout the flag names, and
 * SaveToXml writes that same layout back.
 */
using System.Collections.Generic;
using Additionals;
using System.Xml;

namespace TechProcessLoader
{
    public class OpDestPercentList : TechProcessOperationParameter
    {
        public bool advancedSetup
        {
            get;
            set;
        }

        public List<OpDestPercentDescription> descriptionList
        {
            get;
            set;
        }

        public override void LoadFromXml(XmlNode Node)
        {
            // The fallback here is true, so a node without AdvancedSetup is read in the advanced
            // layout.
            advancedSetup = XmlHelper.GetBoolFromAttributeValue(Node, "AdvancedSetup", true);

            if (!advancedSetup)
            {
                // The single description is added to the list first and then filled. Every child
                // is read as a DestPercent, without checking its element name.
                OpDestPercentDescription desc = new OpDestPercentDescription();
                descriptionList.Add(desc);
                foreach (XmlNode childNode in Node.ChildNodes)
                {
                    desc.toDests.Add(new OpDestPercent(
                        XmlHelper.GetStringFromAttributeValue(childNode, "Destination", ""),
                        XmlHelper.GetIntFromAttributeValue(childNode, "Percent", 0)));
                }
            }
            else
            {
                foreach (XmlNode descriptionNode in Node.ChildNodes)
                {
                    OpDestPercentDescription desc = new OpDestPercentDescription();
                    descriptionList.Add(desc);
                    foreach (XmlNode childNode in descriptionNode.ChildNodes)
                    {
                        // Children with other element names are skipped. Note that Destination
                        // entries keep their value in a lowercase name attribute, while
                        // DestPercent entries use Destination.
                        switch (childNode.Name)
                        {
                            case "Destination":
                            {
                                desc.fromDests.Add(XmlHelper.GetStringFromAttributeValue(childNode, "name", ""));
                                break;
                            }
                            case "DestPercent":
                            {
                                desc.toDests.Add(new OpDestPercent(
                                    XmlHelper.GetStringFromAttributeValue(childNode, "Destination", ""),
                                    XmlHelper.GetIntFromAttributeValue(childNode, "Percent", 0)));
                                break;
                            }
                        }
                    }
                }
            }
        }

        public override void SaveToXml(XmlNode node)
        {
            base.SaveToXml(node);
            // bool.ToString writes "True" or "False", which the bool helper in LoadFromXml reads
            // back.
            XmlHelper.SetAttributeValueForNode(node, "AdvancedSetup", advancedSetup.ToString());
            if (!advancedSetup)
            {
                // Only the first description's toDests are written in the simple layout; its
                // fromDests and any later descriptions are not part of it. An empty
                // descriptionList writes no children.
                if (descriptionList.Count > 0)
                {
                    foreach (OpDestPercent percent in descriptionList[0].toDests)
                    {
                        XmlNode childNode = XmlHelper.AddChildNodeToNode(node, "DestPercent");
                        XmlHelper.SetAttributeValueForNode(childNode, "Percent", percent.percent.ToString());
                        XmlHelper.SetAttributeValueForNode(childNode, "Destination", percent.dest);
                    }
                }
            }
            else
            {
                // The advanced form writes one child node per description, holding its
                // Destination and DestPercent nodes, in description order.
                foreach (OpDestPercentDescription description in descriptionList)
                {
                    XmlNode descriptionNode = XmlHelper.AddChildNodeToNode(node, "Description");
                    foreach (string dest in description.fromDests)
                    {
                        XmlHelper.SetAttributeValueForNode(XmlHelper.AddChildNodeToNode(descriptionNode, "Destination"),
                            "name", dest);
                    }
                    foreach (OpDestPercent percent in description.toDests)
                    {
                        XmlNode childNode = XmlHelper.AddChildNodeToNode(descriptionNode, "DestPercent");
                        XmlHelper.SetAttributeValueForNode(childNode, "Percent", percent.percent.ToString());
                        XmlHelper.SetAttributeValueForNode(childNode, "Destination", percent.dest);
                    }
                }
            }
        }

        public OpDestPercentList()
            : base()
        {
            descriptionList = new List<OpDestPercentDescription>();
        }
    }

    /// <summary>
    /// One group of the split: fromDests holds source destination names and toDests the target
    /// shares. Both lists are created inline so a new description can be filled at once.
    /// </summary>
    public class OpDestPercentDescription
    {
        public List<string> fromDests = new List<string>();
        public List<OpDestPercent> toDests = new List<OpDestPercent>();
    }

    /// <summary>
    /// Written as the Percent and Destination attributes of a DestPercent node.
    /// </summary>
    public class OpDestPercent
    {
        public int percent = 0;
        public string dest = "";

        public OpDestPercent(string dest, int percent)
        {
            this.dest = dest;
            this.percent = percent;
        }
    }
}
