/*
 * Holds the report descriptions parsed from a settings node and then builds lookup dictionaries
 * from a few descriptions found by their exact names. The constructor fills the list first,
 * because each dictionary builder searches it with GetByName. The generalized-operations builder
 * also runs MakeDataLinking, which writes TypeName and SubsystemName into the generalized elements
 * using the district grouping description. A missing description leaves its dictionaries empty
 * rather than null.
 */
using System.Collections.Generic;
using System.Xml;

namespace BraleNex
{
    public class ReportSettings : List<ReportDescription>
    {
        /// <summary>
        /// Обобщенные "узкие места" технологии, сгруппированные по номерам операций
        /// </summary>
        public Dictionary<int, ReportDescriptionElement> generalizedOperationsByOperationNumberDictionary { get; set; }
        /// <summary>
        /// Обобщенные "узкие места" технологии, сгруппированные по названиям
        /// </summary>
        public Dictionary<string, ReportDescriptionElement> generalizedOperationsByNameDictionary { get; set; }
        /// <summary>
        /// "узкие места" технологии, сгруппированные по номерам
        /// </summary>
        public Dictionary<int, ReportDescriptionElement> operationsByOperationNumberDictionary { get; set; }
        /// <summary>
        /// Бригады, сгруппированные по Bu
        /// </summary>
        public Dictionary<int, ReportDescriptionElement> buDictionary { get; set; }
        /// <summary>
        /// Бригады, сгруппированные по Log
        /// </summary>
        public Dictionary<int, ReportDescriptionElement> logDictionary { get; set; }
        /// <summary>
        /// Бригады, сгруппированные по F
        /// </summary>
        public Dictionary<int, ReportDescriptionElement> fixDictionary { get; set; }
        /// <summary>
        /// Бригады, сгруппированные по Loco
        /// </summary>
        public Dictionary<int, ReportDescriptionElement> locoDictionary { get; set; }
        /// <summary>
        /// Collects the elements of the structure weak-points description by Bu, Log, F and Loco. A
        /// negative value, such as the -1 given to a missing attribute, is skipped, and when two
        /// elements share a value the first one in list order is kept. Each call replaces all four
        /// dictionaries.
        /// </summary>
        public void SetBuLogFixDictionaries()
        {
            buDictionary = new Dictionary<int, ReportDescriptionElement>();
            logDictionary = new Dictionary<int, ReportDescriptionElement>();
            fixDictionary = new Dictionary<int, ReportDescriptionElement>();
            locoDictionary = new Dictionary<int, ReportDescriptionElement>();
            ReportDescription desc = GetByName("\"Узкие места\" структуры");
            if (desc != null)
                foreach (ReportDescriptionElement element in desc)
                {
                    if ((element.Bu >= 0) && (!buDictionary.ContainsKey(element.Bu)))
                        buDictionary.Add(element.Bu, element);
                    if ((element.Log >= 0) && (!logDictionary.ContainsKey(element.Log)))
                        logDictionary.Add(element.Log, element);
                    if ((element.F >= 0) && (!fixDictionary.ContainsKey(element.F)))
                        fixDictionary.Add(element.F, element);
                    if ((element.Loco >= 0) && (!locoDictionary.ContainsKey(element.Loco)))
                        locoDictionary.Add(element.Loco, element);
                }
        }
        /// <summary>
        /// An element whose Num is "3,7" is registered under both keys 3 and 7. A repeated name or
        /// operation number makes Dictionary.Add throw, so both must be unique across the
        /// generalized description.
        /// </summary>
        private void SetGeneralizedOperationsDictionary()
        {
            generalizedOperationsByOperationNumberDictionary = new Dictionary<int, ReportDescriptionElement>();
            generalizedOperationsByNameDictionary = new Dictionary<string, ReportDescriptionElement>();
            ReportDescription desc = GetByName("Обобщенные \"узкие места\" технологии");
            if (desc != null)
            {
                foreach (ReportDescriptionElement element in desc)
                {
                    generalizedOperationsByNameDictionary.Add(element.Name, element);
                    foreach(int num in element.Nums)
                        generalizedOperationsByOperationNumberDictionary.Add(num, element);
                }
                // Linking runs only when the generalized description exists, since it indexes the
                // dictionary filled just above.
                MakeDataLinking();
            }
        }
        /// <summary>
        /// int.Parse needs each element's Num to hold exactly one integer: an empty or
        /// comma-separated Num throws, and a repeated number throws on Add.
        /// </summary>
        private void SetOperationsDictionary()
        {
            operationsByOperationNumberDictionary = new Dictionary<int, ReportDescriptionElement>();
            ReportDescription desc = GetByName("\"Узкие места\" технологии");
            if (desc != null)
                foreach (ReportDescriptionElement element in desc)
                    operationsByOperationNumberDictionary.Add(int.Parse(element.Num), element);
        }
        /// <summary>
        /// For every part of every district-grouping element, each number in the part's Nums is
        /// looked up among the generalized elements. The matching element takes the part's Name as
        /// TypeName and the owning element's Name as SubsystemName. A number absent from the
        /// generalized dictionary throws KeyNotFoundException, and a number listed under two parts
        /// keeps the values of the later one.
        /// </summary>
        private void MakeDataLinking()
        {
            ReportDescription desc = GetByName("Группировка по районам");
            if (desc != null)
                foreach (ReportDescriptionElement element in desc)
                {
                    foreach (ReportDescriptionElementPart subElement in element)
                    {
                        foreach (int num in subElement.Nums)
                        {
                            ReportDescriptionElement r = generalizedOperationsByOperationNumberDictionary[num];
                            r.TypeName = subElement.Name;
                            r.SubsystemName = element.Name;
                        }
                    }
                }
        }

        /// <summary>
        /// Read from the settings node's station attribute; it stays empty when the attribute is
        /// absent.
        /// </summary>
        public string Station = "";

        /// <summary>
        /// Парсинг описаний отчетов из указанного xml-узла
        /// </summary>
        /// <param name="Node"></param>
        public ReportSettings(XmlNode Node)
        {
            Station = Additionals.XmlHelper.GetStringFromAttributeValue(Node, "station", "");
            // Only child nodes named Report become descriptions; any other child is ignored.
            foreach (XmlNode r in Node.ChildNodes)
                if (r.Name == "Report")
                    Add(new ReportDescription(r));
            SetGeneralizedOperationsDictionary();
            SetOperationsDictionary();
            SetBuLogFixDictionaries();
        }

        /// <summary>
        /// Получить описание отчета по имени
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public ReportDescription GetByName(string Name)
        {
            // Linear search with an exact, case-sensitive comparison. The first description with
            // that name is returned, and null means none matched.
            foreach (ReportDescription desc in this)
                if (Name == desc.Name)
                    return desc;
            return null;
        }
    }
}
