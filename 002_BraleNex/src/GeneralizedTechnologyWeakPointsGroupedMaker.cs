/*
 * Regroups the technology weak-points report by subsystem and type. Each row of that report
 * carries an operation number in Values[2]. The number is mapped through
 * generalizedOperationsByOperationNumberDictionary to a settings element, and the row's first two
 * values are added to that element's row. Element rows with the same subsystem and type are then
 * merged, rows with no positive total are dropped, and the result is sorted by group and value 0.
 * The maker needs the weak-points report produced beforehand and returns null if the settings
 * group or the mapping is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraleNex
{
    class GeneralizedTechnologyWeakPointsGroupedMaker : ReportMaker
    {
        Report technologyWeakPointsReport;
        public override Report Make()
        {
            BraleNex gen = runReport.owner;
            _ = runReport.runLoader;

            var settings = gen.reportSettings.GetByName("Обобщенные \"узкие места\" технологии");
            if (settings != null && gen.reportSettings.generalizedOperationsByOperationNumberDictionary.Count > 0)
            {
                Report report = new Report("Обобщенные \"узкие места\" технологии по подсистемам");

                Dictionary<ReportDescriptionElement, ReportRow> innerDictionary = new Dictionary<ReportDescriptionElement, ReportRow>();
                
                foreach (ReportDescriptionElement elem in settings)
                {
                    // The row's group is the SubsystemName and its name is the TypeName, so
                    // several elements can yield rows with the same pair.
                    innerDictionary.Add(elem, new ReportRow(elem.SubsystemName, elem.TypeName, 2, ""));
                }


                foreach (ReportRow row in technologyWeakPointsReport)
                {
                    if (gen.reportSettings.generalizedOperationsByOperationNumberDictionary.ContainsKey((int)row.Values[2]))
                    {
                        ReportDescriptionElement elem = gen.reportSettings.generalizedOperationsByOperationNumberDictionary[(int)row.Values[2]];
                        // Assumes every element in the mapping belongs to the settings group;
                        // otherwise the Dictionary indexer throws KeyNotFoundException.
                        ReportRow innerReportRow = innerDictionary[elem];
                        innerReportRow.Values[0] += row.Values[0];
                        innerReportRow.Values[1] += row.Values[1];
                    }
                }
                // Holds the positions already merged into an output row, so that each element row
                // is used only once.
                List<int> usedKeys = new List<int>();
                for (int i = 0; i < innerDictionary.Values.Count; i++)
                {
                    if (!usedKeys.Contains(i))
                    {
                        usedKeys.Add(i);
                        ReportRow row = new ReportRow(innerDictionary.Values.ElementAt(i).Group, innerDictionary.Values.ElementAt(i).Name, 2, "");
                        row.Values[0] = innerDictionary.Values.ElementAt(i).Values[0];
                        row.Values[1] = innerDictionary.Values.ElementAt(i).Values[1];
                        // j starts at i, but position i is already in usedKeys, so only later rows
                        // are added. If positions 0 and 3 share a group and name, row 3 is added
                        // into row 0 and skipped when i reaches 3.
                        for (int j = i; j < innerDictionary.Values.Count; j++)
                        {
                            if ((innerDictionary.Values.ElementAt(j).Group== innerDictionary.Values.ElementAt(i).Group) && (innerDictionary.Values.ElementAt(j).Name == innerDictionary.Values.ElementAt(i).Name) && (!usedKeys.Contains(j)))
                            {
                                row.Values[0] += innerDictionary.Values.ElementAt(j).Values[0];
                                row.Values[1] += innerDictionary.Values.ElementAt(j).Values[1];
                                usedKeys.Add(j);
                            }
                        }
                        // Drops subsystem and type pairs whose total is not positive.
                        if (row.Values[0] > 0)
                        { report.Add(row); }
                    }
                }

                report.SortByGroupAndValueIndex(0, false);

                return report;
            }

            return null;
        }
        public GeneralizedTechnologyWeakPointsGroupedMaker(RunReport runReport, Report technologyWeakPointsReport) : base(runReport)
        {
            intialSortIndex = 0;
            this.technologyWeakPointsReport = technologyWeakPointsReport;
        }
    }
}
