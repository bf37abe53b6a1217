/*
 * Parses report descriptions from XML. A ReportDescription holds its Type and Name attributes and
 * one ReportDescriptionElement for each child node. ReportDescriptionElementPart reads its own
 * attributes, using empty strings and -1 where an attribute is absent.
 */
namespace BraleNex
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Additionals;

    public class ReportDescriptionElementPart
    {
        public string Name { get; set; }
        public int[] Nums { get; set; }
        public int Num { get; set; }
        public string TrainRoutes { get; set; }
        public string LocoRoutes { get; set; }
        public int Way { get; set; }
        public int Way2 { get; set; }

        public ReportDescriptionElementPart(XmlNode Node)
        {
            Name = XmlHelper.GetStringFromAttributeValue(Node, "Name", "");
            Num = XmlHelper.GetIntFromAttributeValue(Node, "Num", -1);
            TrainRoutes = XmlHelper.GetStringFromAttributeValue(Node, "TrainRoutes", "");
            LocoRoutes = XmlHelper.GetStringFromAttributeValue(Node, "LocoRoutes", "");
            Way = XmlHelper.GetIntFromAttributeValue(Node, "Way", -1);
            Way2 = XmlHelper.GetIntFromAttributeValue(Node, "Way2", -1);
            string numsString = XmlHelper.GetStringFromAttributeValue(Node, "Nums", "");
            // Starts as an empty array so Nums is not null even when the attribute is missing or
            // empty.
            Nums = new int[0];
            if (numsString != "")
            {
                List<int> nums = new List<int>();
                foreach (string s in numsString.Split(new char[] { ',' }))
                {
                    int num = -1;
                    // Entries that do not parse as integers are dropped without error, so 3,x,5
                    // gives 3 and 5.
                    if (int.TryParse(s, out num))
                    {
                        nums.Add(num);
                    }
                }
                Nums = nums.ToArray();
            }
        }
    }

    public class ReportDescription : List<ReportDescriptionElement>
    {
        public string Type { get; set; }
        public string Name { get; set; }

        public ReportDescription(XmlNode Node)
        {
            Type = XmlHelper.GetStringFromAttributeValue(Node, "Type", "");
            Name = XmlHelper.GetStringFromAttributeValue(Node, "Name", "");
            // Each child node becomes an element in document order, and FlowsDowntimeMaker and
            // VolumeIndicesMaker add their rows in this same order.
            foreach (XmlNode node in Node.ChildNodes)
            {
                Add(new ReportDescriptionElement(node));
            }
        }
    }
}
