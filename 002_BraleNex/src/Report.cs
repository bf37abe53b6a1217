/*
 * Models a named report as a list of rows plus a nested list of additional reports, each itself a
 * Report, so reports form a tree. MakeAverage merges several such trees into one, averaging rows
 * matched by group and name and recursing into additional reports by position. The sorting helpers
 * reorder rows in place by one column, by group then a column, or by the sum of several columns.
 * SaveToXml and LoadFromXml walk the same tree, writing or reading the name, then the rows, then
 * the additional reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Additionals;

namespace BraleNex
{
    /// <summary>
    /// Класс, описывающий отчет
    /// </summary>
    public class Report : List<ReportRow>, IXmlSaveLoad
    {

        /// <summary>
        /// Returns null for an empty list. Rows are matched across reports by group and name,
        /// summed, then divided by the total number of reports, so a row missing from some reports
        /// counts as zero there: values 4 and 8 in two of three reports give (4 + 8) / 3 = 4.
        /// </summary>
        public static Report MakeAverage(string Name, List<Report> reports)
        {
            if (reports.Count == 0)
                return null;
            // Column count comes from the first row of the last non-empty report, so every row in
            // every report is expected to have this many values.
            int valsC = 0;
            foreach (Report s in reports)
            {
                if (s.Count > 0)
                    valsC = s[0].Values.Length;
            }
            Report avg = new Report(Name);
            // When no report has rows, the result also gets no additional reports, even if the
            // inputs have some.
            if (valsC == 0)
                return avg;
            // Additional reports are matched by position, not by name: every input report needs at
            // least as many additional reports as the first one, in the same order, or the
            // indexing below throws.
            foreach (Report sar in reports[0].AdditionalReports)
            {
                int indexOfAdditionalReport = reports[0].AdditionalReports.IndexOf(sar);
                List<Report> l = new List<Report>();
                foreach (Report s in reports)
                    l.Add(s.AdditionalReports[indexOfAdditionalReport]);
                Report r = MakeAverage(sar.Name, l);
                // This report is sorted by the sum of its first two columns, highest first.
                if (sar.Name == "Разложение занятости локомотивов по операциям")
                    r.Sort(delegate (ReportRow r1, ReportRow r2) { return (r2.Values[0] + r2.Values[1]).CompareTo(r1.Values[0] + r1.Values[1]); });
                else
                    r.SortByValueIndex(0);
                avg.AdditionalReports.Add(r);
            }
            Dictionary<string, ReportRow> d = new Dictionary<string, ReportRow>();
            foreach (Report r in reports)
                foreach (ReportRow sdr in r)
                {
                    // The first row seen for a key supplies the text of the averaged row.
                    string sdk = sdr.Group + ";" + sdr.Name;
                    if (!d.ContainsKey(sdk))
                        d[sdk] = new ReportRow(sdr.Group, sdr.Name, valsC, sdr.Text);
                    d[sdk].AddValues(sdr.Values);
                }
            foreach (ReportRow dk in d.Values)
            {
                // Dividing by the report count rather than by how often the key occurred is what
                // makes absent rows count as zero.
                dk.DivValues(reports.Count);
                avg.Add(dk);
            }
            // Final row order is left to ReportMaker.SortReport.
            ReportMaker.SortReport(avg);
            return avg;
        }

        /// <summary>
        /// Имя отчета
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Returns the first row whose name matches, ignoring the group, or null if none does.
        /// </summary>
        public ReportRow GetByName(string name)
        {
            foreach(ReportRow s in this)
            {
                if (s.Name == name)
                    return s;
            }
            return null;
        }

        /// <summary>
        /// Вспомогательные отчеты по строке отчета
        /// </summary>
        public List<Report> AdditionalReports = new List<Report>();

        /// <summary>
        /// Возвращает вспомогательный отчет по его имени
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public Report GetAdditionalReportByName(string Name)
        {
            foreach (Report s in AdditionalReports)
                if (s.Name == Name)
                    return s;
            return null;
        }

        /// <summary>
        /// Создает отчет с усреднением по группам
        /// </summary>
        /// <returns></returns>
        public Report MakeReportAveragingByGroup()
        {
            // Produces one row per group with empty name and text, whose values are the per-group
            // means: group rows [2, 4] and [4, 8] give [3, 6]. The accumulator's width is taken
            // from the group's first row.
            Report r = new Report(this.Name + " - Усредненный по группам");
            Dictionary<string, ReportRow> d = new Dictionary<string, ReportRow>();
            // Counts the rows seen per group, used as the divisor below.
            Dictionary<string, int> d2 = new Dictionary<string, int>();
            foreach (ReportRow rf in this)
            {
                ReportRow r1;
                if (d.ContainsKey(rf.Group))
                    r1 = d[rf.Group];
                else
                {
                    r1 = new ReportRow(rf.Group, "", rf.Values.Length, "");
                    d[rf.Group] = r1;
                    d2[rf.Group] = 0;
                }
                d2[rf.Group]++;
                for (int i = 0; i < rf.Values.Length; i++)
                    r1.Values[i] += rf.Values[i];
            }
            foreach (ReportRow rf in d.Values)
            {
                if (d2[rf.Group] > 0)
                {
                    r.Add(rf);
                    for (int i = 0; i < rf.Values.Length; i++)
                        rf.Values[i] /= d2[rf.Group];
                }
            }
            return r;
        }

        /// <summary>
        /// Функция, сортирующая строки отчета по колонке значения
        /// </summary>
        /// <param name="valueIndex">Индекс колонки, по которой производиться сортировка</param>
        /// <param name="increasing">если true - сортирует по возрастанию, иначе - по убыванию</param>
        public void SortByValueIndex(int valueIndex, bool increasing = false)
        {
            // A negative index leaves the order unchanged; an index beyond a row's width throws
            // during comparison.
            if (valueIndex < 0)
                return;
            // Descending is the default. List.Sort is not stable, so rows with equal values may
            // swap places.
            if (increasing)
                this.Sort(delegate (ReportRow r1, ReportRow r2) { return r1.Values[valueIndex].CompareTo(r2.Values[valueIndex]); });
            else
                this.Sort(delegate (ReportRow r1, ReportRow r2) { return r2.Values[valueIndex].CompareTo(r1.Values[valueIndex]); });
        }

        /// <summary>
        /// The direction applies to both keys: ascending compares groups and values ascending,
        /// descending reverses both. Groups are compared with culture-sensitive String.Compare.
        /// </summary>
        internal void SortByGroupAndValueIndex(int valueIndex, bool increasing = false)
        {
            if (increasing)
                this.Sort(delegate (ReportRow r1, ReportRow r2) { return r1.Group == r2.Group ? r1.Values[valueIndex].CompareTo(r2.Values[valueIndex]) : String.Compare(r1.Group, r2.Group); });
            else
                this.Sort(delegate (ReportRow r1, ReportRow r2) { return r1.Group == r2.Group ? r2.Values[valueIndex].CompareTo(r1.Values[valueIndex]) : String.Compare(r2.Group, r1.Group); });
        }

        /// <summary>
        /// Функция, возвращающая максимальное значение по колонке значений
        /// </summary>
        /// <param name="valueIndex">Индекс колонки, по которой производиться просмотр</param>
        /// <returns></returns>
        internal double GetMaxValueByIndex(int valueIndex)
        {
            // The first row seeds the maximum so that an all-negative column still yields its true
            // maximum; an empty report returns 0.
            bool isFirst = true;
            double d = 0;
            foreach (ReportRow r in this)
            {
                if (isFirst)
                {
                    d = r.Values[valueIndex];
                    isFirst = false;
                }
                else if (d < r.Values[valueIndex])
                    d = r.Values[valueIndex];
            }
            return d;
        }

        public Report(string Name)
        {
            this.Name = Name;
        }

        #region IXmlSaveLoad Members

        /// <summary>
        /// Both container nodes are written even when empty, and rows and additional reports keep
        /// their list order, which LoadFromXml relies on when rebuilding by position.
        /// </summary>
        public void SaveToXml(XmlNode node)
        {
            node.SetAttributeValueForNode("Name", this.Name);
            XmlNode rr = node.AddChildNodeToNode("ReportRows");
            XmlNode ar = node.AddChildNodeToNode("AdditionalReports");
            foreach (ReportRow s in this)
                s.SaveToXml(rr.AddChildNodeToNode("ReportRow"));
            foreach (Report s in AdditionalReports)
                s.SaveToXml(ar.AddChildNodeToNode("AdditionalReport"));
        }

        /// <summary>
        /// Appends to the current rows and additional reports instead of clearing them; child nodes
        /// with other names are ignored.
        /// </summary>
        public void LoadFromXml(XmlNode node)
        {
            this.Name = node.GetStringFromAttributeValue("Name", "");
            foreach(XmlNode s in node.ChildNodes)
            {
                switch(s.Name)
                {
                    case "ReportRows":
                        {
                            foreach (XmlNode sr in s.ChildNodes)
                            {
                                // A zero-width placeholder row is added first and then filled in
                                // by ReportRow.LoadFromXml.
                                ReportRow rr = new ReportRow("", "", 0, "");
                                this.Add(rr);
                                rr.LoadFromXml(sr);
                            }
                        }
                        break;
                    case "AdditionalReports":
                        {
                            foreach (XmlNode sr in s.ChildNodes)
                            {
                                // Loads recursively, so nested additional reports of any depth are
                                // restored.
                                Report rr = new Report("");
                                rr.LoadFromXml(sr);
                                AdditionalReports.Add(rr);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Compares rows by the sum of the listed columns; a repeated index counts twice, and an
        /// empty array makes all rows compare equal. Descending is the default.
        /// </summary>
        internal void SortByIndexes(int[] sortCols, bool increasing = false)
        {
            this.Sort(delegate (ReportRow r1, ReportRow r2)
            {
                double d1=0, d2 = 0;
                foreach (int k in sortCols)
                {
                    d1 += r1.Values[k];
                    d2 += r2.Values[k];
                }
                if (increasing)
                    return d1.CompareTo(d2);
                else
                    return d2.CompareTo(d1);
            });
        }

        #endregion
    }
}
