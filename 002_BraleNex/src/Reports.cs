/*
 * Holds a set of reports, looks one up by name and saves or loads the whole set as XML, one
 * "Report" child node per report.
 */
using System.Collections.Generic;
using System.Xml;
using Additionals;

namespace BraleNex
{
    public class Reports :List<Report>,IXmlSaveLoad
    {
        /// <summary>
        /// Returns the first report with that name, or null.
        /// </summary>
        public Report GetByName(string Name)
        {
            foreach(Report s in this)
            {
                if (s.Name == Name)
                    return s;
            }
            return null;
        }

        public void SaveToXml(XmlNode node)
        {
            foreach(Report s in this)
                s.SaveToXml(node.AddChildNodeToNode("Report"));
        }

        public void LoadFromXml(XmlNode node)
        {
            // Clears the list first, then turns every child node, whatever its name, into a
            // report.
            this.Clear();
            foreach(XmlNode s in node.ChildNodes)
            {
                Report k = new Report("");
                this.Add(k);
                k.LoadFromXml(s);
            }
        }
    }
}
