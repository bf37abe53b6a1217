/*
 * Builds the device load report from the "Загрузка устройств" description with one row of four
 * values per element, and returns null when that description is missing or the generalized
 * operations dictionary is empty. An element with both a positive Log and a positive Bu combines
 * the path's per-minute busy flags with the bunker queue. A non-negative Log alone counts the
 * path's busy minutes, and a bunker alone gives a fill figure from its queue measured against its
 * first event's Action. Totals are averaged per day, rows whose Values[0] falls below 1 are
 * dropped, and the rest are sorted by group and Values[0].
 */
using System;
using System.Collections.Generic;
using CyveniaIRW4Loader;

namespace BraleNex
{
    /// <summary>
    /// Its constructor sets intialSortIndex to 0, which ReportMaker's static helpers read.
    /// </summary>
    class ResourceLoadMaker : ReportMaker
    {
        public override Report Make()
        {
            BraleNex owner = runReport.owner;
            RunReportInfo runLoader = runReport.runLoader;

            ReportDescription rd = owner.reportSettings.GetByName("Загрузка устройств");
            // за кадром было создание словаря "собранных" операций по отчету, его нужно создать
            if (rd != null && owner.reportSettings.generalizedOperationsByOperationNumberDictionary.Count > 0)
            {
                Report r = new Report("Загрузка устройств");
                // Collects every row, including ones later filtered out; only rows passing the
                // threshold go into r.
                List<ReportRow> resultAt2On2 = new List<ReportRow>();
                foreach (ReportDescriptionElement rde in rd)
                {
                    // Row values: [0] total minutes, [1] minutes with a bunker queue while the
                    // path is idle, [2] busy minutes not under Del, [3] busy minutes under Del.
                    ReportRow rr = new ReportRow(rde.Group, rde.Name, 4, "");
                    resultAt2On2.Add(rr);
                    // Because this is an else-if chain, an element with Log 0 and a positive Bu
                    // goes to the log branch, so the bunker branch runs only when Log is negative.
                    if (rde.Log > 0 && rde.Bu > 0)
                    {
                        Log l = runLoader.LogList.GetByNumber(rde.Log);
                        Bu b = runLoader.BunkerList.GetByNumber(rde.Bu);
                        // получаем "сырые" данные - 
                        // выполняются ли условия в пути и у бункера
                        // и удовлетворен ли "простой" в пути
                        bool[] pathBusy, pathDel;
                        if (l != null)
                        {
                            pathBusy = l.BusyByMinute;
                            pathDel = l.GetBusyByDelByMinute();
                        }
                        else
                        {
                            // All-false arrays sized endMinute stand in; with no log the loop
                            // below is skipped anyway, so the row stays zero.
                            pathBusy = new bool[runReport.endMinute];
                            pathDel = new bool[runReport.endMinute];
                        }

                        int[] bunkerQ;
                        if (b != null)
                        {
                            bunkerQ = b.GetValuesByTime(runReport.endMinute);
                        }
                        else
                        {
                            bunkerQ = new int[runReport.endMinute];
                        }

                        if (l != null)
                        {
                            for (int i = runReport.startMinute; i < runReport.endMinute; i++)
                            {
                                // Each minute is counted once, and a busy path takes precedence
                                // over a bunker queue; e.g. path busy in minutes 10 to 14 with Del
                                // in 10 and 11, and a queue in 15 to 17, gives [0]=8, [2]=3,
                                // [3]=2, [1]=3.
                                if (pathBusy[i])
                                {
                                    // складываем по минутам времена
                                    rr.Values[0]++;
                                    if (pathDel[i])
                                    {
                                        rr.Values[3]++;
                                    }
                                    else
                                    {
                                        rr.Values[2]++;
                                    }
                                }
                                else if (bunkerQ[i] > 0)
                                {
                                    // складываем по минутам времена
                                    rr.Values[0]++;
                                    rr.Values[1]++;
                                }
                            }
                        }
                    }
                    else
                        if (rde.Log >= 0)
                        {
                            Log l = runLoader.LogList.GetByNumber(rde.Log);
                            if (l != null)
                            {
                                for (int i = runReport.startMinute; i < runReport.endMinute; i++)
                                {
                                    // BusyByMinute needs at least endMinute entries; each busy
                                    // minute goes to both the total and [2].
                                    if (l.BusyByMinute[i])
                                    {
                                        rr.Values[0]++;
                                        rr.Values[2]++;
                                    }
                                }
                            }
                        }
                        else
                            if (rde.Bu >= 0)
                            {
                                Bu b = runLoader.BunkerList.GetByNumber(rde.Bu);
                                if (b != null)
                                {
                                    int MR = 0;
                                    // MR is the first event line's Action when it is positive;
                                    // otherwise the row keeps zero.
                                    if (b.EventLineList.Count > 0 && b.EventLineList[0].Action > 0)
                                    {
                                        MR = b.EventLineList[0].Action;
                                    }
                                    if (MR > 0)
                                    {
                                        int[] bunkerQ = b.GetValuesByTime(runReport.endMinute);
                                        double s = 0;
                                        // From startMinute to the end of bunkerQ each minute adds
                                        // MR minus the queue; e.g. MR 10 with queues 4, 6 and 10
                                        // gives s = 10 and Values[0] = 1.0.
                                        for (int i = (int)runReport.startMinute; i < bunkerQ.Length; i++)
                                        {
                                            s += (MR - bunkerQ[i]);
                                        }
                                        rr.Values[0] = ((double)(s)) / ((double)MR);
                                    }
                                }
                            }
                }
                foreach (ReportRow rr in resultAt2On2)
                {
                    // Per-day averages are taken before the threshold check below.
                    rr.Values[0] /= runReport.DayCount;
                    rr.Values[1] /= runReport.DayCount;
                    rr.Values[2] /= runReport.DayCount;
                    rr.Values[3] /= runReport.DayCount;
                    // не включаем значения коэффициентов-показателей (кроме заполненности")
                    if (rr.Values[0] >= 1)
                    {
                        // E.g. a per-day Values[0] of 0.5 is dropped, so an element with no
                        // activity never reaches the report.
                        r.Add(rr);
                    }
                }
                // Sorts by group and value index 0, the same order ReportMaker.SortReport applies
                // to this report.
                r.SortByGroupAndValueIndex(0, false);
                return r;
            }
            return null;
        }

        public ResourceLoadMaker(RunReport runReport) :
            base(runReport)
        {
            intialSortIndex = 0;            
        }
    }
}
