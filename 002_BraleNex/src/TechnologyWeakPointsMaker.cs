/*
 * Builds the TECHNOLOGY_WEAKPOINTS_REPORT report: one row for each generalized operation listed in
 * the description, holding its total delay, event count, operation number, and a per-hour split of
 * delays and counts. Protocol events that finish inside the window add their FullDelay. Error
 * events add a reconstruction or displacement delay. The sums then become per-day averages, and
 * the rows are sorted by column 0.
 */
namespace BraleNex
{
    using System.Collections.Generic;
    using CyveniaIRW4Loader;
    using TechProcessLoader;

    class TechnologyWeakPointsMaker : ReportMaker
    {
        public TechnologyWeakPointsMaker(RunReport runReport)
            :base(runReport)
        {
            intialSortIndex = 0;//По значениям 1го столбца
        }

        public override Report Make()
        {
            BraleNex owner = runReport.owner;
            RunReportInfo loader = runReport.runLoader;
            ReportDescription ReportName = owner.reportSettings.GetByName(ReportNames.TECHNOLOGY_WEAKPOINTS_REPORT);
            if ((ReportName != null) && (owner.reportSettings.generalizedOperationsByOperationNumberDictionary.Count > 0))
            {
                Report report = new Report(ReportNames.TECHNOLOGY_WEAKPOINTS_REPORT);
                Dictionary<int, ReportRow> dictionary = new Dictionary<int, ReportRow>();
                Dictionary<int, TechProcessOperation> dictionary2 = new Dictionary<int, TechProcessOperation>();
                Dictionary<int, OpDescription> dictionary3 = new Dictionary<int, OpDescription>();
                foreach (ReportDescriptionElement element in ReportName)
                {
                    int num;
                    // Num is parsed here from a string. Elements whose Num does not parse, or that
                    // map to no generalized operation, are skipped. A second element with the same
                    // number makes Dictionary.Add throw.
                    if (int.TryParse(element.Num, out num) && owner.reportSettings.generalizedOperationsByOperationNumberDictionary.ContainsKey(num))
                    {
                        ReportDescriptionElement element2 = owner.reportSettings.generalizedOperationsByOperationNumberDictionary[num];
                        TechProcessOperation operation = owner.techProcess.techProcessTree.GetByName(element2.Name);
                        if (operation != null)
                        {
                            OpDescription description = operation.parameters.GetDescription();
                            if (description != null)
                            {
                                // The row has 51 values: 0 is delay, 1 is count, 2 is the
                                // operation number, 3 to 26 are hourly delays and 27 to 50 are
                                // hourly counts.
                                ReportRow row = new ReportRow(element.Group, element.Name, 0x33, "");
                                row.Values[2] = num;
                                dictionary.Add(num, row);
                                dictionary2.Add(num, operation);
                                dictionary3.Add(num, description);
                            }
                        }
                    }
                }
                foreach (ProtocolEvent event2 in loader.Protocol.EventList)
                {
                    // Tests Finish alone with both ends excluded, unlike the overlap test in
                    // StructureWeakPointsMaker.
                    if (((event2.Finish > runReport.startMinute) && (event2.Finish < runReport.endMinute)) && dictionary.ContainsKey(event2.OperationNumber))
                    {
                        dictionary[event2.OperationNumber].Values[0] += event2.FullDelay;
                        dictionary[event2.OperationNumber].Values[1]++;
                        // Gives the hour of day of the finish: Finish 1530 gives 90 / 60 = 1, so
                        // the delay goes to column 4 and the count to column 28.
                        int num2 = (event2.Finish % 0x5a0) / 60;
                        dictionary[event2.OperationNumber].Values[3 + num2] += event2.FullDelay;
                        dictionary[event2.OperationNumber].Values[0x1b + num2]++;
                    }
                }
                foreach (ProtocolErrorEvent event3 in loader.Protocol.ErrorEventList)
                {
                    if (dictionary.ContainsKey(event3.OperationNumber))
                    {
                        // With reconstruction, its delay counts when Start + reconstructionDelay
                        // lies strictly inside the window.
                        if (dictionary3[event3.OperationNumber].withReconstruction && (((event3.Start + dictionary3[event3.OperationNumber].reconstructionDelay) > runReport.startMinute) && ((event3.Start + dictionary3[event3.OperationNumber].reconstructionDelay) < runReport.endMinute)))
                        {
                            dictionary[event3.OperationNumber].Values[0] += dictionary3[event3.OperationNumber].reconstructionDelay;
                        }
                        else
                        {
                            // Otherwise, the first child with priNe and displacement whose Start +
                            // displacementValue lies strictly inside the window adds that value,
                            // and the break stops at that one child. Error events never raise the
                            // count or the hourly columns.
                            foreach (TechProcessOperation operation2 in dictionary2[event3.OperationNumber].childs)
                            {
                                if (operation2.startConditions.priNe && (operation2.startConditions.displacement && (((event3.Start + operation2.startConditions.displacementValue) > runReport.startMinute) && ((event3.Start + operation2.startConditions.displacementValue) < runReport.endMinute))))
                                {
                                    dictionary[event3.OperationNumber].Values[0] += operation2.startConditions.displacementValue;
                                    break;
                                }
                            }
                        }
                    }
                }
                foreach (ReportRow row2 in dictionary.Values)
                {
                    row2.Values[0] /= runReport.DayCount;
                    row2.Values[1] /= runReport.DayCount;
                    // Only rows with positive delay are reported, and only those get their hourly
                    // columns divided; column 2 keeps the raw operation number.
                    if (row2.Values[0] > 0.0)
                    {
                        report.Add(row2);
                        for (int i = 3; i < row2.Values.Length; i++)
                        {
                            row2.Values[i] /= runReport.DayCount;
                        }
                    }
                }
                report.SortByValueIndex(0, false);
                return report;
            }
            return null;
        }
    }
}
