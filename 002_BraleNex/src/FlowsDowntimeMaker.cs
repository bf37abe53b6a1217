/*
 * Builds the flows and downtime report: one row for each element of its report description, filled
 * from the bunker whose number the element gives, over the run's minute window. Make reads plus
 * and minus sums with their counts, the value at the window start, a ratio of summed values to
 * mean flow, and hourly values. It then divides most columns by DayCount to give per-day averages.
 * It returns null when the settings hold no description under FLOWS_DOWNTIME_REPORT.
 */
namespace BraleNex
{
    using CyveniaIRW4Loader;

    class FlowsDowntimeMaker : ReportMaker
    {
        public FlowsDowntimeMaker(RunReport runReport)
            :base(runReport)
        {
        }

        public override Report Make()
        {
            BraleNex owner = runReport.owner;
            RunReportInfo loader = runReport.runLoader;
            ReportDescription ReportName = runReport.owner.reportSettings.GetByName(ReportNames.FLOWS_DOWNTIME_REPORT);
            if (ReportName != null)
            {
                Report report = new Report(ReportNames.FLOWS_DOWNTIME_REPORT);
                foreach (ReportDescriptionElement element in ReportName)
                {
                    // The row has 30 values: 0 is the start value, 1 and 2 are the plus sum and
                    // count, 3 and 4 the minus sum and count, 5 is the ratio, and 6 to 29 hold one
                    // slot per hour of day. The row is added even when no bunker matches, so it
                    // then stays all zeros.
                    ReportRow row = new ReportRow(element.Group, element.Name, 30, "");
                    report.Add(row);
                    Bu byNumber = loader.BunkerList.GetByNumber(element.Bu);
                    if (byNumber != null)
                    {
                        int count = 0;
                        row.Values[1] = byNumber.GetPlusSumm(runReport.startMinute, runReport.endMinute, -1, ref count);
                        row.Values[2] = count;
                        row.Values[3] = byNumber.GetMinusSumm(runReport.startMinute, runReport.endMinute, -1, ref count);
                        row.Values[4] = count;
                        double num4 = 0.0;
                        int[] valuesByTime = byNumber.GetValuesByTime(runReport.endMinute);
                        // Falls back to 0 when the series is too short to reach startMinute.
                        row.Values[0] = (valuesByTime.Length > runReport.startMinute) ? valuesByTime[runReport.startMinute] : 0;
                        for (int i = runReport.startMinute; i < valuesByTime.Length; i++)
                        {
                            num4 += valuesByTime[i];
                        }
                        if ((row.Values[1] + row.Values[3]) > 0.0)
                        {
                            // Divides the sum of values from startMinute on by the mean of the
                            // plus and minus sums: sum 1200, plus 50, minus 30 gives 1200 / 40 =
                            // 30. It is skipped when both sums are zero, so there is no division
                            // by zero.
                            row.Values[5] = num4 / ((row.Values[1] + row.Values[3]) / 2.0);
                        }
                        // Rounds the start down to a whole hour (95 becomes 60), so the loop below
                        // reads the value at each hour mark.
                        int num5 = (runReport.startMinute / 60) * 60;
                        int[] numArray2 = byNumber.GetValuesByTime(runReport.endMinute);
                        for (int k = num5; k < runReport.endMinute; k += 60)
                        {
                            // Minute modulo 1440, divided by 60, gives the hour of day 0 to 23.
                            // Minute 1530 gives 90 / 60 = 1, so several days fold into the same 24
                            // slots and add up.
                            int num3 = (k % 0x5a0) / 60;
                            row.Values[6 + num3] += numArray2[k];
                        }
                    }
                    // Columns 0 and 5 are left undivided; the other columns become per-day
                    // averages.
                    row.Values[1] /= runReport.DayCount;
                    row.Values[2] /= runReport.DayCount;
                    row.Values[3] /= runReport.DayCount;
                    row.Values[4] /= runReport.DayCount;
                    for (int j = 6; j < row.Values.Length; j++)
                    {
                        row.Values[j] /= runReport.DayCount;
                    }
                }
                return report;
            }
            return null;
        }
    }
}
