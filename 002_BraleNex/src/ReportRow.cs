/*
 * One report row: a group, a name, free text and an array of numbers that makers fill and average.
 * ToString formats the row for display, and SaveToXml and LoadFromXml turn it into attributes and
 * back.
 */
namespace BraleNex
{
    using System;
    using System.Globalization;
    using System.Xml;
    using Additionals;

    public class ReportRow : IXmlSaveLoad
    {
        /// <summary>
        /// Makers index this field directly by column, so the length set by the constructor fixes
        /// the row's column layout.
        /// </summary>
        public double[] Values;

        public ReportRow(string Group, string Name, int ValuesCount, string Text = "")
        {
            this.Group = Group;
            this.Name = Name;
            Values = new double[ValuesCount];
            this.Text = Text;
        }

        public void AddValues(double[] values)
        {
            // Walks this row's length, so values needs at least as many items or an
            // IndexOutOfRangeException is thrown; extra items are ignored.
            for (int i = 0; i < Values.Length; i++)
            {
                Values[i] += values[i];
            }
        }

        public void DivValues(double value)
        {
            for (int i = 0; i < Values.Length; i++)
            {
                // These are doubles, so dividing by zero yields infinity or NaN rather than
                // throwing.
                Values[i] /= value;
            }
        }

        public string Group { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// Values are joined with ";" using the invariant culture, so any culture parses them back.
        /// </summary>
        private string SaveValuesToString()
        {
            string result = "";
            foreach (double v in Values)
            {
                if (result.Length > 0)
                {
                    result += ";";
                }
                result += v.ToString(CultureInfo.InvariantCulture);
            }
            return result;
        }

        /// <summary>
        /// Empty items are dropped, so an empty string gives no values.
        /// </summary>
        private void LoadValuesFromString(string valuesString)
        {
            string[] separated = valuesString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            Values = new double[separated.Length];
            for (int i = 0; i < Values.Length; i++)
            {
                Values[i] = double.Parse(separated[i], CultureInfo.InvariantCulture);
            }
        }

        public override string ToString()
        {
            string s = "";
            foreach (double v in Values)
            {
                if (s != "")
                {
                    s += " , ";
                }
                // Rounds to one decimal and uses the current culture's number format, unlike the
                // invariant form written to XML.
                s += Math.Round(v, 1);
            }
            // The group is shown in brackets only when it is not empty, for example: [A] Name (
            // 1.5 , 2 ) text.
            return ((Group != "") ? ("[" + Group + "] ") : "") + Name + " ( " + s + " ) " + Text;
        }

        public void SaveToXml(XmlNode node)
        {
            XmlHelper.SetAttributeValueForNode(node, "Group", Group);
            XmlHelper.SetAttributeValueForNode(node, "Name", Name);
            XmlHelper.SetAttributeValueForNode(node, "Values", SaveValuesToString());
            XmlHelper.SetAttributeValueForNode(node, "Text", Text);

        }

        public void LoadFromXml(XmlNode node)
        {
            Group = XmlHelper.GetStringFromAttributeValue(node, "Group", "");
            Name = XmlHelper.GetStringFromAttributeValue(node, "Name", "");
            // Replaces the Values array, so after loading its length follows the saved items, not
            // the count passed to the constructor.
            LoadValuesFromString(XmlHelper.GetStringFromAttributeValue(node, "Values", ""));
            Text = XmlHelper.GetStringFromAttributeValue(node, "Text", "");
        }
    }
}
