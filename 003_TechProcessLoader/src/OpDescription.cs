/*
 * Holds the descriptive settings of an operation, a name and text plus flags, delays, counts and
 * priority values, and maps each to its own attribute on one XML node. Flags are stored as "1" or
 * "0" and integers as decimal text. LoadFromXml and SaveToXml use the same attribute names, so a
 * saved node reads back to the same values.
 */
using Additionals;
using System.Xml;

namespace TechProcessLoader
{
    public class OpDescription : TechProcessOperationParameter
    {
        public string name
        {
            get;
            set;
        }

        public string description
        {
            get;
            set;
        }

        /// <summary>
        /// Like every flag in this class, it loads as true only when its attribute holds the
        /// integer 1.
        /// </summary>
        public bool isUnique
        {
            get;
            set;
        }

        public int maxDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Pairs with reconstructionDelay, but the two are loaded and saved independently, so the
        /// delay is kept even while this flag is false.
        /// </summary>
        public bool withReconstruction
        {
            get;
            set;
        }

        public int reconstructionDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Pairs with reconstructionCount in the same way: the count is stored whatever this flag
        /// holds.
        /// </summary>
        public bool withReconstructionCount
        {
            get;
            set;
        }

        public int reconstructionCount
        {
            get;
            set;
        }

        public bool nextBranchExclusiveOr
        {
            get;
            set;
        }

        public int linkNumber
        {
            get;
            set;
        }

        public int parallelLinkCount
        {
            get;
            set;
        }

        public bool saveBeginPoint
        {
            get;
            set;
        }

        /// <summary>
        /// saveEndPoints and saveEndPointsNum, like loadPrevEndPoints and loadPrevEndPointsNum, are
        /// kept side by side; this class never lets a flag gate its number.
        /// </summary>
        public bool saveEndPoints
        {
            get;
            set;
        }

        public int saveEndPointsNum
        {
            get;
            set;
        }

        public bool loadPrevEndPoints
        {
            get;
            set;
        }

        public int loadPrevEndPointsNum
        {
            get;
            set;
        }

        /// <summary>
        /// prioritet and glubinaPrioriteta are read and written as plain integers, regardless of
        /// prioritetInUse and useDictionatyPrioritet.
        /// </summary>
        public bool prioritetInUse
        {
            get;
            set;
        }

        public bool useDictionatyPrioritet
        {
            get;
            set;
        }

        public int prioritet
        {
            get;
            set;
        }

        public int glubinaPrioriteta
        {
            get;
            set;
        }

        public bool isPassengerOperation
        {
            get;
            set;
        }

        public override void LoadFromXml(XmlNode Node)
        {
            // The attribute names differ from the property names for the first two values: name
            // comes from OperName and description from Desc. Strings fall back to empty and
            // integers to 0. Each flag compares its integer to 1, so "0", "2" or an absent
            // attribute give false.
            name = XmlHelper.GetStringFromAttributeValue(Node, "OperName", "");
            description = XmlHelper.GetStringFromAttributeValue(Node, "Desc", "");
            isUnique = XmlHelper.GetIntFromAttributeValue(Node, "IsUnique", 0) == 1;
            maxDelay = XmlHelper.GetIntFromAttributeValue(Node, "MaxDelay", 0);
            withReconstruction = XmlHelper.GetIntFromAttributeValue(Node, "WithReconstruction", 0) == 1;
            reconstructionDelay = XmlHelper.GetIntFromAttributeValue(Node, "ReconstructionDelay", 0);
            withReconstructionCount = XmlHelper.GetIntFromAttributeValue(Node, "WithReconstructionCount", 0) == 1;
            reconstructionCount = XmlHelper.GetIntFromAttributeValue(Node, "ReconstructionCount", 0);
            nextBranchExclusiveOr = XmlHelper.GetIntFromAttributeValue(Node, "NextBranchExclusiveOr", 0) == 1;
            linkNumber = XmlHelper.GetIntFromAttributeValue(Node, "LinkNumber", 0);
            parallelLinkCount = XmlHelper.GetIntFromAttributeValue(Node, "ParallelLinkCount", 0);
            saveBeginPoint = XmlHelper.GetIntFromAttributeValue(Node, "SaveBeginPoint", 0) == 1;
            saveEndPoints = XmlHelper.GetIntFromAttributeValue(Node, "SaveEndPoints", 0) == 1;
            saveEndPointsNum = XmlHelper.GetIntFromAttributeValue(Node, "SaveEndPointsNum", 0);
            loadPrevEndPoints = XmlHelper.GetIntFromAttributeValue(Node, "LoadPrevEndPoints", 0) == 1;
            loadPrevEndPointsNum = XmlHelper.GetIntFromAttributeValue(Node, "LoadPrevEndPointsNum", 0);
            prioritetInUse = XmlHelper.GetIntFromAttributeValue(Node, "PrioritetInUse", 0) == 1;
            useDictionatyPrioritet = XmlHelper.GetIntFromAttributeValue(Node, "UseDictionatyPrioritet", 0) == 1;
            prioritet = XmlHelper.GetIntFromAttributeValue(Node, "Prioritet", 0);
            glubinaPrioriteta = XmlHelper.GetIntFromAttributeValue(Node, "GlubinaPrioriteta", 0);
            isPassengerOperation = XmlHelper.GetIntFromAttributeValue(Node, "IsPassengerOperation", 0) == 1;
        }

        public override void SaveToXml(XmlNode node)
        {
            // After the base call, all 21 attributes are written on every save, including values
            // whose controlling flag is off.
            base.SaveToXml(node);
            XmlHelper.SetAttributeValueForNode(node, "OperName", name);
            XmlHelper.SetAttributeValueForNode(node, "Desc", description);
            XmlHelper.SetAttributeValueForNode(node, "IsUnique", isUnique?"1":"0");
            XmlHelper.SetAttributeValueForNode(node, "MaxDelay", maxDelay.ToString());
            XmlHelper.SetAttributeValueForNode(node, "WithReconstruction", withReconstruction?"1":"0");
            XmlHelper.SetAttributeValueForNode(node, "ReconstructionDelay", reconstructionDelay.ToString());
            XmlHelper.SetAttributeValueForNode(node, "WithReconstructionCount", withReconstructionCount?"1":"0");
            XmlHelper.SetAttributeValueForNode(node, "ReconstructionCount", reconstructionCount.ToString());
            XmlHelper.SetAttributeValueForNode(node, "NextBranchExclusiveOr", nextBranchExclusiveOr?"1":"0");
            XmlHelper.SetAttributeValueForNode(node, "LinkNumber", linkNumber.ToString());
            XmlHelper.SetAttributeValueForNode(node, "ParallelLinkCount", parallelLinkCount.ToString());
            XmlHelper.SetAttributeValueForNode(node, "SaveBeginPoint", saveBeginPoint ? "1" : "0");
            XmlHelper.SetAttributeValueForNode(node, "SaveEndPoints", saveEndPoints ? "1" : "0");
            XmlHelper.SetAttributeValueForNode(node, "SaveEndPointsNum", saveEndPointsNum.ToString());
            XmlHelper.SetAttributeValueForNode(node, "LoadPrevEndPoints", loadPrevEndPoints ? "1" : "0");
            XmlHelper.SetAttributeValueForNode(node, "LoadPrevEndPointsNum", loadPrevEndPointsNum.ToString());
            XmlHelper.SetAttributeValueForNode(node, "PrioritetInUse", prioritetInUse ? "1" : "0");
            XmlHelper.SetAttributeValueForNode(node, "UseDictionatyPrioritet", useDictionatyPrioritet ? "1" : "0");
            XmlHelper.SetAttributeValueForNode(node, "Prioritet", prioritet.ToString());
            XmlHelper.SetAttributeValueForNode(node, "GlubinaPrioriteta", glubinaPrioriteta.ToString());
            XmlHelper.SetAttributeValueForNode(node, "IsPassengerOperation", isPassengerOperation ? "1" : "0");
        }
    }
}
