/*
 * Sums the technology weak-points report into one 51-value row for each element of the generalized
 * settings group. In each source row Values[2] holds the operation number, which selects the
 * element through generalizedOperationsByOperationNumberDictionary. Every other column is added to
 * that element's row. Rows with a positive Values[0] are kept and sorted by that value. If the
 * settings group or the mapping is empty, Make returns null.
 */
using System.Collections.Generic;

namespace BraleNex
{
    class GeneralizedTechnologyWeakPointsMaker : ReportMaker
    {
        Report technologyWeakPointsReport;
        public override Report Make()
        {
            BraleNex gen = runReport.owner;
            _ = runReport.runLoader;

            var settings = gen.reportSettings.GetByName("Обобщенные \"узкие места\" технологии");
            if (settings != null&& gen.reportSettings.generalizedOperationsByOperationNumberDictionary.Count>0)
            {
                Report report = new Report("Обобщенные \"узкие места\" технологии");

                Dictionary<ReportDescriptionElement, ReportRow> innerDictionary=new Dictionary<ReportDescriptionElement, ReportRow>();

                foreach (ReportDescriptionElement elem in settings)
                {
                    innerDictionary.Add(elem, new ReportRow(elem.Group, elem.Name, 51, ""));
                    // Column 2 briefly holds the element's FID and is cleared before the rows are
                    // output.
                    innerDictionary[elem].Values[2] = elem.FID;
                }
             

                foreach (ReportRow row in technologyWeakPointsReport)
                {
                    if (gen.reportSettings.generalizedOperationsByOperationNumberDictionary.ContainsKey((int)row.Values[2]))
                    {
                        ReportDescriptionElement elem = gen.reportSettings.generalizedOperationsByOperationNumberDictionary[(int)row.Values[2]];
                        ReportRow innerReportRow = innerDictionary[elem];
                        for (int i = 0; i < row.Values.Length; i++)
                        {
                            // Column 2 is skipped because it carries the operation number used as
                            // the key, not a quantity.
                            if (i!=2)
                            {
                                innerReportRow.Values[i] += row.Values[i];
                            }                            
                        }                        
                    }
                }

                foreach (ReportRow row in innerDictionary.Values)
                {
                    // Clears column 2 so that it does not appear as a value in the report.
                    row.Values[2]=0;
                    if (row.Values[0]>0)
                    {
                        report.Add(row);
                    }
                }

                report.SortByValueIndex(0, false);

                return report;
            }
         
            return null;
        }
        public GeneralizedTechnologyWeakPointsMaker(RunReport runReport, Report technologyWeakPointsReport) : base(runReport)
        {
            intialSortIndex = 0;
            this.technologyWeakPointsReport = technologyWeakPointsReport;
        }
    }
}
