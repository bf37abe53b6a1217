/*
 * Builds the VOLUME_INDICES_REPORT report: one single-value row for each description element whose
 * bunker exists, averaged per day over the run's window.
 */
namespace BraleNex
{
    using System;
    using CyveniaIRW4Loader;

    class VolumeIndicesMaker : ReportMaker
    {
        public VolumeIndicesMaker(RunReport runReport)
            :base(runReport)
        {
        }

        public override Report Make()
        {
            ReportDescription ReportName = runReport.owner.reportSettings.GetByName(ReportNames.VOLUME_INDICES_REPORT);
            if (ReportName != null)
            {
                Report report = new Report(ReportNames.VOLUME_INDICES_REPORT);
                foreach (ReportDescriptionElement element in ReportName)
                {
                    Bu byNumber = runReport.runLoader.BunkerList.GetByNumber(element.Bu);

                    // Elements without a matching bunker get no row, unlike FlowsDowntimeMaker,
                    // which adds a row of zeros.
                    if (byNumber != null)
                    {
                        ReportRow item = new ReportRow(element.Group, element.Name, 1, "");
                        report.Add(item);
                        double num = 0.0;
                        int count = 0;
                        // plus and minus sum the additions or removals on channel element.Ch
                        // between the window minutes; last takes the value at endMinute minus the
                        // value at startMinute. Any other type leaves 0.
                        switch (element.Type)
                        {
                            case ReportDescriptionElement.ElementType.plus:
                                num = byNumber.GetPlusSumm(runReport.startMinute, runReport.endMinute, element.Ch, ref count);
                                break;

                            case ReportDescriptionElement.ElementType.minus:
                                num = byNumber.GetMinusSumm(runReport.startMinute, runReport.endMinute, element.Ch, ref count);
                                break;

                            case ReportDescriptionElement.ElementType.last:
                                num = byNumber.GetLastValue(runReport.endMinute, -1) - byNumber.GetValue(runReport.startMinute, -1);
                                break;
                        }
                        // Gives the per-day average with fractions kept: 45 over 2 days gives
                        // 22.5.
                        num = num / ((double)runReport.DayCount);
                        item.Values[0] = num;
                    }
                }
                return report;
            }
            return null;
        }
    }
}
