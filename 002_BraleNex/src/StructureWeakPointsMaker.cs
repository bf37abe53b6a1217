/*
 * Builds the STRUCTURE_WEAKPOINTS_REPORT report, which charges delays to the elements that caused
 * them, and attaches two breakdowns as additional reports: element by operation and operation by
 * element. Make walks protocol events, then error events, then VDL tacts. It turns each into an
 * element through the two lookup helpers, which cache elements per kind in the shared
 * reportSettings dictionaries. Each element row keeps three sums: delay from event lines and error
 * events, the number of distinct events it took part in, and delay from VDL variants not already
 * named in the event's lines. At the end every sum becomes a per-day average.
 */
namespace BraleNex
{
    using System;
    using System.Collections.Generic;
    using CyveniaIRW4Loader;

    class StructureWeakPointsMaker : ReportMaker
    {
        public StructureWeakPointsMaker(RunReport runReport)
            :base(runReport)
        {
            intialSortIndex = 0;//По значениям 1го столбца
        }

        /// <summary>
        /// Maps an element kind and number to a description element. It reuses the one cached in
        /// the matching owner.reportSettings dictionary, or else creates one named after the
        /// loader's object, caches it and returns it. The cache outlives this call, so later
        /// lookups share the same instances and the dictionary keys in Make stay stable. Kinds
        /// other than Log, Bu, Fix and Loco give null, and any exception inside also gives null.
        /// </summary>
        public ReportDescriptionElement GetReportDescriptionElementByElementTypeAndNumber(CyveniaElementType type, int number)
        {
            try
            {
                BraleNex owner = runReport.owner;
                ReportDescriptionElement descriptionElement = null;
                if (type == CyveniaElementType.Log)
                {
                    if (owner.reportSettings.logDictionary.ContainsKey(number))
                    {
                        descriptionElement = owner.reportSettings.logDictionary[number];
                    }
                    else
                    {
                        Log log = runReport.runLoader.LogList.GetByNumber(number);
                        descriptionElement = new ReportDescriptionElement();
                        descriptionElement.Name = log.Name;
                        // The number is stored in Log for every kind, including the bunker,
                        // fixator and loco branches below.
                        descriptionElement.Log = number;
                        owner.reportSettings.logDictionary.Add(number, descriptionElement);
                    }
                }
                else if (type == CyveniaElementType.Bu)
                {
                    if (owner.reportSettings.buDictionary.ContainsKey(number))
                    {
                        descriptionElement = owner.reportSettings.buDictionary[number];
                    }
                    else
                    {
                        Bu bu = runReport.runLoader.BunkerList.GetByNumber(number);
                        descriptionElement = new ReportDescriptionElement();
                        descriptionElement.Name = bu.Name;
                        descriptionElement.Log = number;
                        owner.reportSettings.buDictionary.Add(number, descriptionElement);
                    }
                }
                else if (type == CyveniaElementType.Fix)
                {
                    if (owner.reportSettings.fixDictionary.ContainsKey(number))
                    {
                        descriptionElement = owner.reportSettings.fixDictionary[number];
                    }
                    else
                    {
                        // Fixators come from FixatorList in the Bu type but are cached apart in
                        // fixDictionary, so a fixator and a bunker with the same number stay
                        // distinct elements.
                        Bu bu = runReport.runLoader.FixatorList.GetByNumber(number);
                        descriptionElement = new ReportDescriptionElement();
                        descriptionElement.Name = bu.Name;
                        descriptionElement.Log = number;
                        owner.reportSettings.fixDictionary.Add(number, descriptionElement);
                    }
                }
                else if (type == CyveniaElementType.Loco)
                {
                    if (owner.reportSettings.locoDictionary.ContainsKey(number))
                    {
                        descriptionElement = owner.reportSettings.locoDictionary[number];
                    }
                    else
                    {
                        CyveniaIRW4Loader.Loco loco = runReport.runLoader.LocoList.GetByNumber(number);
                        descriptionElement = new ReportDescriptionElement();
                        descriptionElement.Name = loco.Name;
                        descriptionElement.Log = number;
                        owner.reportSettings.locoDictionary.Add(number, descriptionElement);
                    }
                }
                return descriptionElement;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Error lines carry their kind directly, so this only forwards to the kind-and-number
        /// lookup.
        /// </summary>
        public ReportDescriptionElement GetReportDescriptionElementByProtocolErrorEventLine(ProtocolErrorEventLine line)
        {
            return GetReportDescriptionElementByElementTypeAndNumber(line.ElementType, line.ElementNumber);
        }

        /// <summary>
        /// Same caching lookup as above, but the kind comes from the line's code through the
        /// ProtocolEventLineCode tests. They are checked in the order log, bunker, fixator, loco,
        /// and the first that matches wins.
        /// </summary>
        public ReportDescriptionElement GetReportDescriptionElementByProtocolEventLine(ProtocolEventLine line)
        {
            try
            {
                BraleNex owner = runReport.owner;
                ReportDescriptionElement descriptionElement = null;
                if (ProtocolEventLineCode.IsLogCode((int)line.Code))
                {
                    if (owner.reportSettings.logDictionary.ContainsKey(line.ElementNumber))
                    {
                        descriptionElement = owner.reportSettings.logDictionary[line.ElementNumber];
                    }
                    else
                    {
                        Log log = runReport.runLoader.LogList.GetByNumber(line.ElementNumber);
                        descriptionElement = new ReportDescriptionElement();
                        descriptionElement.Name = log.Name;
                        descriptionElement.Log = line.ElementNumber;
                        owner.reportSettings.logDictionary.Add(line.ElementNumber, descriptionElement);
                    }
                }
                else if (ProtocolEventLineCode.IsBuCode((int)line.Code))
                {
                    if (owner.reportSettings.buDictionary.ContainsKey(line.ElementNumber))
                    {
                        descriptionElement = owner.reportSettings.buDictionary[line.ElementNumber];
                    }
                    else
                    {
                        Bu bu = runReport.runLoader.BunkerList.GetByNumber(line.ElementNumber);
                        descriptionElement = new ReportDescriptionElement();
                        descriptionElement.Name = bu.Name;
                        descriptionElement.Log = line.ElementNumber;
                        owner.reportSettings.buDictionary.Add(line.ElementNumber, descriptionElement);
                    }
                }
                else if (ProtocolEventLineCode.IsFixCode((int)line.Code))
                {
                    if (owner.reportSettings.fixDictionary.ContainsKey(line.ElementNumber))
                    {
                        descriptionElement = owner.reportSettings.fixDictionary[line.ElementNumber];
                    }
                    else
                    {
                        Bu bu = runReport.runLoader.FixatorList.GetByNumber(line.ElementNumber);
                        descriptionElement = new ReportDescriptionElement();
                        descriptionElement.Name = bu.Name;
                        descriptionElement.Log = line.ElementNumber;
                        owner.reportSettings.fixDictionary.Add(line.ElementNumber, descriptionElement);
                    }
                }
                else if (ProtocolEventLineCode.IsLocoCode((int)line.Code))
                {
                    // For codes 100 to 102, an element already cached under IndexOrGroup is tried
                    // first; otherwise the ElementNumber entry is used. A miss always creates and
                    // caches under ElementNumber, never under IndexOrGroup.
                    if ((line.Code >= 100) && (line.Code <= 102) && owner.reportSettings.locoDictionary.ContainsKey(line.IndexOrGroup))
                    {
                        descriptionElement = owner.reportSettings.locoDictionary[line.IndexOrGroup];
                    }
                    else if (owner.reportSettings.locoDictionary.ContainsKey(line.ElementNumber))
                    {
                        descriptionElement = owner.reportSettings.locoDictionary[line.ElementNumber];
                    }
                    else
                    {
                        CyveniaIRW4Loader.Loco loco = runReport.runLoader.LocoList.GetByNumber(line.ElementNumber);
                        descriptionElement = new ReportDescriptionElement();
                        descriptionElement.Name = loco.Name;
                        descriptionElement.Log = line.ElementNumber;
                        owner.reportSettings.locoDictionary.Add(line.ElementNumber, descriptionElement);
                    }
                }
                return descriptionElement;
            }
            catch
            {
                return null;
            }
        }

        public override Report Make()
        {
            BraleNex owner = runReport.owner;
            RunReportInfo loader = runReport.runLoader;
            ReportDescription ReportName = owner.reportSettings.GetByName(ReportNames.STRUCTURE_WEAKPOINTS_REPORT);
            // Without generalized operations no delay can be assigned, so null is returned just as
            // when the description is missing.
            if ((ReportName != null) && (owner.reportSettings.generalizedOperationsByOperationNumberDictionary.Count > 0))
            {
                // report3 is the one returned; report1 and report2 travel inside it as
                // AdditionalReports.
                Report report3 = new Report(ReportNames.STRUCTURE_WEAKPOINTS_REPORT);

                Report report1 = new Report(ReportNames.STRUCTURE_WEAKPOINTS_OPERATIONS_REPORT);
                Report report2 = new Report(ReportNames.TECHNOLOGY_WEAKPOINTS_ELEMENTS_REPORT);
                report3.AdditionalReports.Add(report1);
                report3.AdditionalReports.Add(report2);

                // Maps each element to its row in report3. An element met in the protocol but
                // absent from the description gets a row in group unknown the first time it is
                // seen.
                Dictionary<ReportDescriptionElement, ReportRow> rows = new Dictionary<ReportDescriptionElement, ReportRow>();
                // Holds the indexes of events already counted per row, so column 1 counts each
                // event once per row, however many of its lines name that element.
                Dictionary<ReportRow, List<int>> eventsFinded = new Dictionary<ReportRow, List<int>>();
                // dictionary3 maps element to operation and feeds report1; dictionary4 maps
                // operation to element and feeds report2. Both hold the same three sums as the
                // main rows: delay, event count and VDL delay.
                Dictionary<ReportDescriptionElement, Dictionary<ReportDescriptionElement, double[]>> dictionary3 = new Dictionary<ReportDescriptionElement, Dictionary<ReportDescriptionElement, double[]>>();
                Dictionary<ReportDescriptionElement, Dictionary<ReportDescriptionElement, double[]>> dictionary4 = new Dictionary<ReportDescriptionElement, Dictionary<ReportDescriptionElement, double[]>>();

                foreach (ReportDescriptionElement element in ReportName)
                {
                    ReportRow row = new ReportRow(element.Group, element.Name, 3, "");
                    rows.Add(element, row);
                    eventsFinded.Add(row, new List<int>());
                }
                // Position of the current event in EventList; it becomes 0 at the first increment.
                int num2 = -1;
                foreach (ProtocolEvent event2 in loader.Protocol.EventList)
                {
                    num2++;
                    if (owner.reportSettings.generalizedOperationsByOperationNumberDictionary.ContainsKey(event2.OperationNumber))
                    {
                        ReportDescriptionElement element2 = owner.reportSettings.generalizedOperationsByOperationNumberDictionary[event2.OperationNumber];
                        TechProcessLoader.TechProcessOperation op = owner.techProcess.techProcessTree.GetByName(element2.Name);
                        // An event is used only if its operation is found in the tech process tree
                        // with a description and the event overlaps the window. That means it
                        // finishes at or after startMinute and starts at or before endMinute, with
                        // both ends included.
                        if ((op != null) && (op.parameters.GetDescription() != null) && ((event2.Finish >= runReport.startMinute) && (event2.Start <= runReport.endMinute)))
                        {
                            foreach (ProtocolEventLine line in event2.LineList)
                            {
                                // A line whose element cannot be resolved gives null and is
                                // skipped.
                                ReportDescriptionElement element3 = GetReportDescriptionElementByProtocolEventLine(line);
                                if ((element3 != null) && !rows.ContainsKey(element3))
                                {
                                    ReportRow row2 = new ReportRow("unknown", element3.Name, 3, "");
                                    rows.Add(element3, row2);
                                    eventsFinded.Add(row2, new List<int>());
                                }
                                if (element3 != null)
                                {
                                    ReportRow row3 = rows[element3];
                                    // The DelayIzZa of every line is added: two lines of one
                                    // element in one event with 3 and 4 give 7 in column 0 but
                                    // only 1 in column 1.
                                    row3.Values[0] += line.DelayIzZa;
                                    if (!dictionary3.ContainsKey(element3))
                                    {
                                        dictionary3.Add(element3, new Dictionary<ReportDescriptionElement, double[]>());
                                    }
                                    if (!dictionary4.ContainsKey(element2))
                                    {
                                        dictionary4.Add(element2, new Dictionary<ReportDescriptionElement, double[]>());
                                    }
                                    if (!dictionary3[element3].ContainsKey(element2))
                                    {
                                        dictionary3[element3].Add(element2, new double[3]);
                                    }
                                    if (!dictionary4[element2].ContainsKey(element3))
                                    {
                                        dictionary4[element2].Add(element3, new double[3]);
                                    }
                                    dictionary4[element2][element3][0] += line.DelayIzZa;
                                    dictionary3[element3][element2][0] += line.DelayIzZa;
                                    // The cross-table counts use the same test, so they also rise
                                    // only for the first line of an element in an event.
                                    if (!eventsFinded[row3].Contains(num2))
                                    {
                                        row3.Values[1]++;
                                        dictionary4[element2][element3][1]++;
                                        dictionary3[element3][element2][1]++;
                                        eventsFinded[row3].Add(num2);
                                    }
                                }
                            }
                        }
                    }
                }
                // Error events add only to column 0 and the cross-table delays; they never raise
                // the event counts.
                foreach (ProtocolErrorEvent event3 in loader.Protocol.ErrorEventList)
                {
                    if (owner.reportSettings.generalizedOperationsByOperationNumberDictionary.ContainsKey(event3.OperationNumber))
                    {
                        ReportDescriptionElement element4 = owner.reportSettings.generalizedOperationsByOperationNumberDictionary[event3.OperationNumber];
                        TechProcessLoader.TechProcessOperation operation2 = owner.techProcess.techProcessTree.GetByName(element4.Name);
                        if (operation2 != null)
                        {
                            TechProcessLoader.OpDescription description = operation2.parameters.GetDescription();
                            // Skipped when a reconstruction with positive delay would end before
                            // startMinute, or when the event starts after endMinute.
                            if (!(description.withReconstruction && ((description.reconstructionDelay > 0) && ((event3.Start + description.reconstructionDelay) < runReport.startMinute))) && (event3.Start <= runReport.endMinute))
                            {
                                foreach (ProtocolErrorEventLine line2 in event3.LineList)
                                {
                                    // Only lines marked as the main reason are charged.
                                    if (line2.MainReason)
                                    {
                                        ReportDescriptionElement element5 = GetReportDescriptionElementByProtocolErrorEventLine(line2);
                                        if ((element5 != null) && !rows.ContainsKey(element5))
                                        {
                                            ReportRow row4 = new ReportRow("unknown", element5.Name, 3, "");
                                            rows.Add(element5, row4);
                                            eventsFinded.Add(row4, new List<int>());
                                        }
                                        if ((element5 != null) && rows.ContainsKey(element5))
                                        {
                                            ReportRow row5 = rows[element5];
                                            int num4 = 0;
                                            if (description.withReconstruction)
                                            {
                                                num4 = description.reconstructionDelay;
                                            }
                                            else
                                            {
                                                // Without reconstruction, the delay is maxDelay cut
                                                // at the window end: Start 1400, maxDelay 120 and
                                                // endMinute 1440 give 40. With reconstruction, the
                                                // full reconstructionDelay is charged without
                                                // cutting.
                                                num4 = ((event3.Start + description.maxDelay) > runReport.endMinute) ? (runReport.endMinute - event3.Start) : description.maxDelay;
                                            }
                                            row5.Values[0] += num4;
                                            if (!dictionary3.ContainsKey(element5))
                                            {
                                                dictionary3.Add(element5, new Dictionary<ReportDescriptionElement, double[]>());
                                            }
                                            if (!dictionary4.ContainsKey(element4))
                                            {
                                                dictionary4.Add(element4, new Dictionary<ReportDescriptionElement, double[]>());
                                            }
                                            if (!dictionary3[element5].ContainsKey(element4))
                                            {
                                                dictionary3[element5].Add(element4, new double[3]);
                                            }
                                            if (!dictionary4[element4].ContainsKey(element5))
                                            {
                                                dictionary4[element4].Add(element5, new double[3]);
                                            }
                                            dictionary4[element4][element5][0] += num4;
                                            dictionary3[element5][element4][0] += num4;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // VDL tacts are optional; when present they fill column 2 of the rows and of the
                // cross tables.
                if (loader.vdlTactList != null)
                {
                    foreach (VDLTact tact in loader.vdlTactList)
                    {
                        // Keeps, for each element, the largest delay that any variant of this tact
                        // assigns to it.
                        Dictionary<ReportDescriptionElement, int> dictionary5 = new Dictionary<ReportDescriptionElement, int>();
                        ProtocolEvent event4 = null;
                        try
                        {
                            // tact.number is read as a 1-based position in EventList; tacts
                            // pointing past the end, or whose lookup throws, are skipped.
                            if (loader.Protocol.EventList.Count > (tact.number - 1))
                            {
                                event4 = loader.Protocol.EventList[tact.number - 1];
                            }
                            else
                            {
                                continue;
                            }
                        }
                        catch
                        {
                            continue;
                        }
                        // Uses the same overlap test as for protocol events, and also requires the
                        // event's operation to be a generalized one.
                        if ((((event4.Finish >= runReport.startMinute) && (event4.Start <= runReport.endMinute))) && owner.reportSettings.generalizedOperationsByOperationNumberDictionary.ContainsKey(event4.OperationNumber))
                        {
                            // Collects the elements already named by the event's own lines; their
                            // VDL delay is left out later so it is not charged twice.
                            HashSet<ReportDescriptionElement> set = new HashSet<ReportDescriptionElement>();
                            foreach (ProtocolEventLine line3 in event4.LineList)
                            {
                                ReportDescriptionElement element6 = GetReportDescriptionElementByProtocolEventLine(line3);
                                if (element6 != null)
                                {
                                    set.Add(element6);
                                }
                            }
                            ReportDescriptionElement element7 = owner.reportSettings.generalizedOperationsByOperationNumberDictionary[event4.OperationNumber];
                            owner.techProcess.techProcessTree.GetByName(element7.Name);
                            // Each variant is scored on its own in dictionary6 before merging into
                            // dictionary5.
                            foreach (VDLVariant variant in tact.variantList)
                            {
                                Dictionary<ReportDescriptionElement, int> dictionary6 = new Dictionary<ReportDescriptionElement, int>();
                                foreach (VDLReason reason in variant.reasonList)
                                {
                                    ReportDescriptionElement element8 = null;
                                    try
                                    {
                                        element8 = GetReportDescriptionElementByElementTypeAndNumber(reason.elementType, reason.elementNumber);
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                    if (element8 != null)
                                    {
                                        // In a variant not executed, a reason with nonzero
                                        // delayIsZa sets the element to the whole event duration,
                                        // Finish - Start + 1 (Start 100 and Finish 109 give 10),
                                        // replacing rather than adding. In an executed variant,
                                        // the reasons' delayIsZa values are summed per element.
                                        if (variant.executed == 0)
                                        {
                                            if (reason.delayIsZa != 0)
                                            {
                                                if (!dictionary6.ContainsKey(element8))
                                                {
                                                    dictionary6.Add(element8, 0);
                                                }
                                                dictionary6[element8] = (event4.Finish - event4.Start) + 1;
                                            }
                                        }
                                        else
                                        {
                                            if (!dictionary6.ContainsKey(element8))
                                            {
                                                dictionary6.Add(element8, 0);
                                            }
                                            dictionary6[element8] += reason.delayIsZa;
                                        }
                                    }
                                }
                                foreach (KeyValuePair<ReportDescriptionElement, int> pair2 in dictionary6)
                                {
                                    // Keeps the maximum across variants: an element not yet in
                                    // dictionary5 is taken as it is, otherwise only a larger value
                                    // replaces it, so variants giving 4 and 10 leave 10.
                                    if (((dictionary5.ContainsKey(pair2.Key) && (dictionary5[pair2.Key] < pair2.Value))) || !dictionary5.ContainsKey(pair2.Key))
                                    {
                                        if (!dictionary5.ContainsKey(pair2.Key))
                                        {
                                            dictionary5.Add(pair2.Key, 0);
                                        }
                                        dictionary5[pair2.Key] = pair2.Value;
                                    }
                                }
                            }
                            foreach (KeyValuePair<ReportDescriptionElement, int> pair3 in dictionary5)
                            {
                                // Elements present in the event's lines are skipped, so only
                                // causes seen through VDL alone add to column 2.
                                if (!set.Contains(pair3.Key))
                                {
                                    if ((pair3.Key != null) && !rows.ContainsKey(pair3.Key))
                                    {
                                        ReportRow row6 = new ReportRow("unknown", pair3.Key.Name, 3, "");
                                        rows.Add(pair3.Key, row6);
                                        eventsFinded.Add(row6, new List<int>());
                                    }
                                    if ((pair3.Key != null) && rows.ContainsKey(pair3.Key))
                                    {
                                        // The element's per-tact maximum goes into column 2 of its
                                        // row and into both cross tables under this event's
                                        // operation.
                                        rows[pair3.Key].Values[2] += pair3.Value;
                                        if (!dictionary3.ContainsKey(pair3.Key))
                                        {
                                            dictionary3.Add(pair3.Key, new Dictionary<ReportDescriptionElement, double[]>());
                                        }
                                        if (!dictionary4.ContainsKey(element7))
                                        {
                                            dictionary4.Add(element7, new Dictionary<ReportDescriptionElement, double[]>());
                                        }
                                        if (!dictionary3[pair3.Key].ContainsKey(element7))
                                        {
                                            dictionary3[pair3.Key].Add(element7, new double[3]);
                                        }
                                        if (!dictionary4[element7].ContainsKey(pair3.Key))
                                        {
                                            dictionary4[element7].Add(pair3.Key, new double[3]);
                                        }
                                        dictionary4[element7][pair3.Key][2] += pair3.Value;
                                        dictionary3[pair3.Key][element7][2] += pair3.Value;
                                    }
                                }
                            }
                        }
                    }
                }
                // Columns 0 and 2 are the delay columns used to sort the main report and report1.
                int[] indexes = new int[] { 0, 2 };
                foreach (ReportRow row7 in rows.Values)
                {
                    // Rows with no delay in either column are left out of report3, since column 1
                    // alone does not qualify a row. Dividing by DayCount gives per-day averages:
                    // 90 minutes over 3 days gives 30.
                    if ((row7.Values[0] > 0.0) || (row7.Values[2] > 0.0))
                    {
                        row7.Values[0] /= runReport.DayCount;
                        row7.Values[1] /= runReport.DayCount;
                        row7.Values[2] /= runReport.DayCount;
                        if ((row7.Values[0] + row7.Values[2]) > 0.0)
                        {
                            report3.Add(row7);
                        }
                    }
                }
                foreach (ReportDescriptionElement element9 in dictionary4.Keys)
                {
                    foreach (ReportDescriptionElement element10 in dictionary4[element9].Keys)
                    {
                        // The group is the operation name and the row name is the element, so
                        // report2 reads operation by element; report1 below reverses this.
                        ReportRow row8 = new ReportRow(element9.Name, element10.Name, 3, "");
                        row8.Values[0] = dictionary4[element9][element10][0] / runReport.DayCount;
                        row8.Values[1] = dictionary4[element9][element10][1] / runReport.DayCount;
                        row8.Values[2] = dictionary4[element9][element10][2] / runReport.DayCount;
                        // Requires positive delay in column 0, so pairs charged only through VDL
                        // show in report1 but not in report2.
                        if (row8.Values[0] > 0.0)
                        {
                            report2.Add(row8);
                        }
                    }
                    // Sorts on column 0, inside the outer loop, after each operation's rows are
                    // added.
                    report2.SortByValueIndex(0, false);
                }
                foreach (ReportDescriptionElement element11 in dictionary3.Keys)
                {
                    foreach (ReportDescriptionElement element12 in dictionary3[element11].Keys)
                    {
                        ReportRow row9 = new ReportRow(element11.Name, element12.Name, 3, "");
                        row9.Values[0] = dictionary3[element11][element12][0] / runReport.DayCount;
                        row9.Values[1] = dictionary3[element11][element12][1] / runReport.DayCount;
                        row9.Values[2] = dictionary3[element11][element12][2] / runReport.DayCount;
                        if ((row9.Values[0] > 0.0) || (row9.Values[2] > 0.0))
                        {
                            report1.Add(row9);
                        }
                    }
                    // Sorts on columns 0 and 2 after each element's rows are added.
                    report1.SortByIndexes(indexes, false);
                }
                report3.SortByIndexes(indexes, false);
                return report3;
            }
            return null;
        }
    }
}
