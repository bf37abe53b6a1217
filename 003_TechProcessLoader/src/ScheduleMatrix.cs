/*
 * Keeps a Current value, a fixed grid of integers, and a list of ReceivingPercent entries, and
 * copies them to and from XML. The grid has 8 rows (Step) of 48 cells (Number). Saving always
 * writes all 8 steps with 48 numbers each, then one Percents node. Loading fills the grid by
 * position and replaces the percent list.
 */
using System.Collections.Generic;

namespace TechProcessLoader
{
    using Additionals;
    using System.Xml;
    public class ScheduleMatrix : IXmlSaveLoad
    {
        private int current = 0;

        /// <summary>
        /// The size is fixed at 8 by 48. The loops in SaveToXml and the limits in LoadFromXml use
        /// these same bounds, so they must change together with it.
        /// </summary>
        private int[,] vals = new int[8, 48];

        private List<ReceivingPercent> receivingPercent = new List<ReceivingPercent>();

        private Direction direction;

        public void SaveToXml(XmlNode node)
        {
            if (node == null)
                return;

            XmlHelper.SetAttributeValueForNode(node, "Current", current.ToString());

            for (int step = 0; step < 8; step++)
            {
                XmlNode stepNode = XmlHelper.AddChildNodeToNode(node, "Step");
                for (int number = 0; number < 48; number++)
                {
                    XmlHelper.SetAttributeValueForNode(XmlHelper.AddChildNodeToNode(stepNode, "Number"),
                        "Value", vals[step, number].ToString());
                }
               
            }

            XmlNode percents = XmlHelper.AddChildNodeToNode(node, "Percents");
            foreach (ReceivingPercent percent in receivingPercent)
                percent.SaveToXml(XmlHelper.AddChildNodeToNode(percents, "Receiving"));
        }

        public void LoadFromXml(XmlNode node)
        {
            if (node == null)
                return;

            current = XmlHelper.GetIntFromAttributeValue(node, "Current", 0);

            // Counts the Step nodes seen so far, so the document order of Step nodes decides which
            // grid row each one fills.
            int step = 0;

            foreach(XmlNode childNode in node.ChildNodes)
            {
                switch (childNode.Name)
                {
                    case "Step":
                    {
                        // After 8 steps, further Step nodes are skipped; continue moves on to the
                        // next child node.
                        if (step == 8)
                            continue;

                        int num = 0;
                        foreach (XmlNode numberNode in childNode.ChildNodes)
                        {
                            // Cells past the 48th are ignored, and a short step leaves the rest of
                            // its row unchanged. For example, 30 Number nodes fill cells 0 to 29
                            // and keep the old values in 30 to 47.
                            if (num == 48)
                                break;
                            vals[step, num] = XmlHelper.GetIntFromAttributeValue(numberNode, "Value", 0);
                            ++num;
                        }
                        ++step;
                        break;
                    }
                    case "Percents":
                    {
                        // Each Percents node replaces the list, so if there are two, only the
                        // entries of the last one remain.
                        receivingPercent.Clear();
                        foreach (XmlNode receivingNode in childNode.ChildNodes)
                        {
                            ReceivingPercent rp = new ReceivingPercent();
                            rp.LoadFromXml(receivingNode);
                            receivingPercent.Add(rp);
                        }
                        break;
                    }
                }
            }
        }
    }

    public class ReceivingPercent : IXmlSaveLoad
    {
        /// <summary>
        /// id starts at -1, and LoadFromXml also falls back to -1 when the node has no ID.
        /// </summary>
        private int id = -1;
        private int percent = 0;

        public void SaveToXml(XmlNode node)
        {
            if (node == null)
                return;

            XmlHelper.SetAttributeValueForNode(node, "ID", id.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Percent", percent.ToString());
        }

        public void LoadFromXml(XmlNode node)
        {
            if (node == null)
                return;

            id = XmlHelper.GetIntFromAttributeValue(node, "ID", -1);
            percent = XmlHelper.GetIntFromAttributeValue(node, "Percent", 0);
        }
    }
}
