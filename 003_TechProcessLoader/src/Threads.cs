/*
 * Stores arrival and departure lists of threads, each thread a number and a time, under Arrival
 * and Departure child nodes. Threads sends each child, by element name, to the matching
 * ThreadList. That list turns each of its own children into a Thread read from Number and Time
 * attributes.
 */
using System.Collections.Generic;
using System.Xml;
using Additionals;

namespace TechProcessLoader
{
    public class Thread : IXmlSaveLoad
    {
        private int number;

        private int time;

        /// <summary>
        /// There is no null check here; ThreadList passes only nodes it has just added.
        /// </summary>
        public void SaveToXml(XmlNode node)
        {
            XmlHelper.SetAttributeValueForNode(node, "Number", number.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Time", time.ToString());
        }

        public void LoadFromXml(XmlNode node)
        {
            number = XmlHelper.GetIntFromAttributeValue(node, "Number", 0);
            time = XmlHelper.GetIntFromAttributeValue(node, "Time", 0);
        }
    }

    public class ThreadList : List<Thread>, IXmlSaveLoad
    {
        public void SaveToXml(XmlNode node)
        {
            if (node == null)
                return;

            foreach (Thread thread in this)
            {
                thread.SaveToXml(XmlHelper.AddChildNodeToNode(node, "Thread"));
            }
        }

        public void LoadFromXml(XmlNode node)
        {
            // Clearing before the null check means a load on a null node leaves the list empty.
            Clear();

            if (node == null)
                return;

            // Every child becomes a thread, whatever its element name.
            foreach (XmlNode childNode in node.ChildNodes)
            {
                Thread thread = new Thread();
                thread.LoadFromXml(childNode);
                Add(thread);
            }
        }
    }

    public class Threads : IXmlSaveLoad
    {
        public ThreadList arrival = new ThreadList();

        public ThreadList departure = new ThreadList();

        public void SaveToXml(XmlNode node)
        {
            if (node == null)
                return;

            arrival.SaveToXml(XmlHelper.AddChildNodeToNode(node, "Arrival"));
            departure.SaveToXml(XmlHelper.AddChildNodeToNode(node, "Departure"));
        }

        public void LoadFromXml(XmlNode node)
        {
            // Both lists are cleared first, so an absent Arrival or Departure node leaves that
            // list empty. Children with other names are skipped. If Arrival appears twice, the
            // second replaces the first, since ThreadList.LoadFromXml clears before reading.
            arrival.Clear();
            departure.Clear();

            if (node == null)
                return;

            foreach (XmlNode childNode in node.ChildNodes)
            {
                switch (childNode.Name)
                {
                    case "Arrival":
                        {
                            arrival.LoadFromXml(childNode);
                            break;
                        }
                    case "Departure":
                        {
                            departure.LoadFromXml(childNode);
                            break;
                        }
                }
            }
        }
    }
}
