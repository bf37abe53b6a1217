/*
 * Stores a list of compositions and copies the whole tree to and from XML. Each composition has a
 * name, percent, max, min and avg, plus its own list of destinations carrying the same numeric
 * fields. OpCompositionsList only walks its children: each child node goes to a new OpComposition,
 * which hands each of its own children to a new OpCompositionDestination. Saving mirrors this with
 * Composition and CompDestination nodes. Clone on both classes goes through a private copy
 * constructor, so a cloned composition gets its own destination objects instead of sharing them.
 */
using System.Collections.Generic;
using Additionals;
using System.Xml;

namespace TechProcessLoader
{
    public class OpCompositionsList : TechProcessOperationParameter
    {
        public List<OpComposition> compositions
        {
            get;
            set;
        }

        public override void LoadFromXml(XmlNode Node)
        {
            // Compositions are appended, so loading into a list that already holds entries keeps
            // them.
            foreach (XmlNode childNode in Node.ChildNodes)
            {
                OpComposition comp = new OpComposition();
                comp.LoadFromXml(childNode);
                compositions.Add(comp);
            }
        }

        public override void SaveToXml(XmlNode node)
        {
            base.SaveToXml(node);

            foreach (OpComposition comp in compositions)
            {
                // The freshly added Composition node is filled by the composition itself. Element
                // names are not checked on load; only the position under the parent matters.
                XmlNode xn = XmlHelper.AddChildNodeToNode(node, "Composition");
                comp.SaveToXml(xn);
            }
        }

        public OpCompositionsList()
            : base()
        {
            compositions = new List<OpComposition>();
        }
    }

    public class OpComposition : IXmlSaveLoad
    {
        public string name
        {
            get;
            set;
        }

        public int percent
        {
            get;
            set;
        }

        public int max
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

        public List<OpCompositionDestination> destinations
        {
            get;
            set;
        }

        public OpComposition()
        {
            destinations = new List<OpCompositionDestination>();
        }

        /// <summary>
        /// Copies the scalar fields and builds a new destination list from Clone of each entry.
        /// Editing a clone's destinations therefore leaves the source's list and entries unchanged.
        /// </summary>
        private OpComposition(OpComposition composition)
        {
            name = composition.name;
            percent = composition.percent;
            max = composition.max;
            min = composition.min;
            avg = composition.avg;
            destinations = new List<OpCompositionDestination>();
            foreach (var dest in composition.destinations)
            {
                destinations.Add(dest.Clone());
            }
        }

        public void SaveToXml(XmlNode node)
        {
            // A null node is ignored and nothing is written.
            if (node == null)
                return;

            XmlHelper.SetAttributeValueForNode(node, "Name", name);
            XmlHelper.SetAttributeValueForNode(node, "Percent", percent.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Max", max.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Min", min.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Avg", avg.ToString());

            foreach (OpCompositionDestination dest in destinations)
            {
                dest.SaveToXml(XmlHelper.AddChildNodeToNode(node, "CompDestination"));
            }
        }

        public void LoadFromXml(XmlNode node)
        {
            // A null node leaves every field as it was.
            if (node == null)
                return;

            name = XmlHelper.GetStringFromAttributeValue(node, "Name", "");
            percent = XmlHelper.GetIntFromAttributeValue(node, "Percent", 0);
            max = XmlHelper.GetIntFromAttributeValue(node, "Max", 0);
            min = XmlHelper.GetIntFromAttributeValue(node, "Min", 0);
            avg = XmlHelper.GetIntFromAttributeValue(node, "Avg", 0);

            // Destinations are appended to the list created by the constructor. Every child node
            // is read as a destination, whatever its element name.
            foreach (XmlNode dest in node.ChildNodes)
            {
                OpCompositionDestination cd = new OpCompositionDestination();
                cd.LoadFromXml(dest);
                destinations.Add(cd);
            }
        }

        public OpComposition Clone()
        {
            return new OpComposition(this);
        }
    }

    public class OpCompositionDestination : IXmlSaveLoad
    {
        public string name
        {
            get;
            set;
        }

        public int percent
        {
            get;
            set;
        }

        public int max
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

        public OpCompositionDestination()
        {

        }

        /// <summary>
        /// All copied fields are strings or ints, so a field-by-field copy yields an independent
        /// object.
        /// </summary>
        private OpCompositionDestination(OpCompositionDestination composition)
        {
            name = composition.name;
            percent = composition.percent;
            max = composition.max;
            min = composition.min;
            avg = composition.avg;
        }

        public void SaveToXml(XmlNode node)
        {
            if (node == null)
                return;

            // The name is stored in an attribute called Destination, not Name, and LoadFromXml
            // reads the same attribute back.
            XmlHelper.SetAttributeValueForNode(node, "Destination", name);
            XmlHelper.SetAttributeValueForNode(node, "Percent", percent.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Max", max.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Min", min.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Avg", avg.ToString());
        }

        public void LoadFromXml(XmlNode node)
        {
            if (node == null)
                return;

            name = XmlHelper.GetStringFromAttributeValue(node, "Destination", "");
            percent = XmlHelper.GetIntFromAttributeValue(node, "Percent", 0);
            max = XmlHelper.GetIntFromAttributeValue(node, "Max", 0);
            min = XmlHelper.GetIntFromAttributeValue(node, "Min", 0);
            avg = XmlHelper.GetIntFromAttributeValue(node, "Avg", 0);
        }

        public OpCompositionDestination Clone()
        {
            return new OpCompositionDestination(this);
        }
    }
}
