using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Additionals
{
    /// <summary>
    /// Helpers for reading and writing attributes and child nodes; every getter returns the given
    /// default when the node or the attribute is missing or its text does not parse.
    /// </summary>
    public static class XmlHelper
    {
        public static XmlDocument LoadDocument(string fileName)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            return document;
        }

        public static void SetAttributeValueForNode(this XmlNode node, string name, string value)
        {
            ((XmlElement)node).SetAttribute(name, value);
        }

        public static XmlNode AddChildNodeToNode(this XmlNode node, string name)
        {
            XmlDocument document = node as XmlDocument ?? node.OwnerDocument;
            return node.AppendChild(document.CreateElement(name));
        }

        /// <summary>
        /// The first child with the name, or null when there is none.
        /// </summary>
        public static XmlNode GetChildNodeFromNode(this XmlNode node, string name)
        {
            foreach (XmlNode child in node.ChildNodes)
                if (child.Name == name)
                    return child;
            return null;
        }

        public static string GetStringFromAttributeValue(this XmlNode node, string name, string defaultValue)
        {
            XmlAttribute attribute = node?.Attributes?[name];
            return attribute == null ? defaultValue : attribute.Value;
        }

        public static int GetIntFromAttributeValue(this XmlNode node, string name, int defaultValue)
        {
            return int.TryParse(GetStringFromAttributeValue(node, name, null), out int value) ? value : defaultValue;
        }

        public static bool GetBoolFromAttributeValue(this XmlNode node, string name, bool defaultValue)
        {
            return bool.TryParse(GetStringFromAttributeValue(node, name, null), out bool value) ? value : defaultValue;
        }

        public static double GetDoubleFromAttributeValue(this XmlNode node, string name, double defaultValue)
        {
            return double.TryParse(GetStringFromAttributeValue(node, name, null), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : defaultValue;
        }

        /// <summary>
        /// Parts that are not integers are skipped, so an empty string gives an empty list.
        /// </summary>
        public static List<int> GetIntList(this string s, char separator)
        {
            List<int> result = new List<int>();
            foreach (string part in s.Split(separator))
                if (int.TryParse(part, out int value))
                    result.Add(value);
            return result;
        }

        public static string ToSeparatedString(this int[] values, char separator)
        {
            return string.Join(separator, values);
        }
    }
}
