/*
 * Builds the "Грузовая работа" report from the settings group of the same name. For each element
 * it looks up elem.Bu in the run's BunkerList and adds a single-value row with the per-day amount
 * for the report window. Elements with no match are skipped and get no row. If the settings group
 * is missing, Make returns null.
 */
using System;
using Additionals;
using CyveniaIRW4Loader;
namespace BraleNex
{
    class CargoOperationsMaker : ReportMaker
    {
        public override Report Make()
        {
            var settings = runReport.owner.reportSettings.GetByName("Грузовая работа");
            if (settings!=null)
            {
                Report report = new Report("Грузовая работа");
                foreach (ReportDescriptionElement elem in settings)
                {
                    Bu bu = runReport.runLoader.BunkerList.GetByNumber(elem.Bu);
                    if (bu!=null)
                    {
                        ReportRow row = new ReportRow(elem.Group, elem.Name, 1, "");
                        report.Add(row);
                        double workValue=0;
                        int colCount = 0;
                        switch (elem.Type)
                        {
                            case ReportDescriptionElement.ElementType.plus:
                                // The plus and minus types sum over [startMinute, endMinute] and
                                // are filtered by elem.Ch.
                                workValue= bu.GetPlusSumm(runReport.startMinute, runReport.endMinute, elem.Ch,ref colCount);
                                break;
                            case ReportDescriptionElement.ElementType.minus:
                                workValue = bu.GetMinusSumm(runReport.startMinute, runReport.endMinute, elem.Ch,ref colCount);
                                break;
                            case ReportDescriptionElement.ElementType.last:
                                // The last type is the change over the window: the last value at
                                // the end minus the value at the start.
                                workValue=bu.GetLastValue(runReport.endMinute, -1) -bu.GetValue(runReport.startMinute, -1);
                                break;
                        }
                        // Divides by the day count, so the row shows a daily average.
                        workValue = workValue / runReport.DayCount;
                        row.Values[0] = workValue;
                    }
                }
                return report;
            }

            return null;
        }

        public CargoOperationsMaker(RunReport runReport) : base(runReport)
        {
        }
    }
}
