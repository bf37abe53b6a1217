/*
 * Groups four station lists (directions, situations, destinations and services), each built around
 * the owning tech process, and writes them to or reads them from named child elements of one XML
 * node. The constructor must run before LoadFromXml so every list exists when it is filled. Save
 * and load use the same element names in the same order, so a saved node reads back into the same
 * lists.
 */
using System.Xml;

using Additionals;

namespace TechProcessLoader
{
    public class StationParameters : IXmlSaveLoad
    {
        public DirectionList directions { get; private set; }
        public SituationList situations { get; private set; }
        public DestinationList destinations { get; private set; }
        public ServiceList servicesList { get; private set; }

        public void SaveToXml(XmlNode node)
        {
            directions.SaveToXml(XmlHelper.AddChildNodeToNode(node, "Directions"));
            destinations.SaveToXml(XmlHelper.AddChildNodeToNode(node, "Destinations"));
            servicesList.SaveToXml(XmlHelper.AddChildNodeToNode(node, "Services"));
            situations.SaveToXml(XmlHelper.AddChildNodeToNode(node, "CalcSituations"));
        }

        public void LoadFromXml(XmlNode node)
        {
            directions.LoadFromXml(XmlHelper.GetChildNodeFromNode(node, "Directions"));
            destinations.LoadFromXml(XmlHelper.GetChildNodeFromNode(node, "Destinations"));
            servicesList.LoadFromXml(XmlHelper.GetChildNodeFromNode(node, "Services"));
            // Situations live under the element name CalcSituations, not Situations, so this name
            // must stay in step with SaveToXml.
            situations.LoadFromXml(XmlHelper.GetChildNodeFromNode(node, "CalcSituations"));
        }

        public StationParameters(TechProcess techProcess)
        {
            situations = new SituationList(techProcess);
            directions = new DirectionList(techProcess);
            servicesList = new ServiceList(techProcess);
            destinations = new DestinationList(techProcess);
        }

    }

}
