/*
 * Builds the locomotive occupancy report and a companion breakdown report by walking each
 * locomotive's event log over the window from startMinute up to endMinute. First it collects the
 * locomotive names found in the locomotive parameters of all arrival and departure operations, and
 * it makes a row only for a locomotive whose extracted name is not among them. The sign of each
 * event's Location and its Busy flag mark a transition, and the time between transitions is added
 * to the row's technology, idle and work totals. Technology and idle time per generalized
 * operation also go into breakdown rows, and every total except the row ordinal is then divided by
 * DayCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyveniaIRW4Loader;
using TechProcessLoader;

namespace BraleNex
{
    /// <summary>
    /// Report maker for locomotive occupancy; its constructor leaves intialSortIndex at the base
    /// default of -1.
    /// </summary>
    class LocoLoadMaker : ReportMaker
    {
        /// <summary>
        /// В этом классе получаются измерения занятости локомотивов.
        /// * В случае работы на локомотиве мы получаем простой поезда в ресурсе;
        /// * Причем можно раскладывать время простоя и разделить его 
        ///   на "полезное" (выполнение технологии) и "неполезное" (все остальное),
        ///   когда простой поезда накладывается на отсутствие выполнения операции;
        /// * Точное разложение может происходить или по операциям перемещения или по 
        ///   аднрессам геозоны;
        /// * Внутри "Занятости локомотивов" строится отчет-пояснение с разбивкой
        ///   занятости по локомотивам с разбивкой по операциям перемещения.
        /// * В этих показателях можно производить дополнения.
        /// </summary>
        public override Report Make()
        {
            BraleNex owner = runReport.owner;
            RunReportInfo runLoader = runReport.runLoader;

            Report r = new Report("Занятость локомотивов");
            Report descriptionReport = new Report("Разложение занятости локомотивов по операциям");
            // The breakdown report travels inside r.AdditionalReports, so a caller reaches it only
            // through the main report.
            r.AdditionalReports.Add(descriptionReport);
            // Breakdown rows keyed by row name, a dot and the generalized operation name; each
            // holds technology time in Values[0] and idle time in Values[1].
            Dictionary<string, ReportRow> descriptionDictionary = new Dictionary<string, ReportRow>();

            // строим список локомотивов, которые будут присутствовать в отчете
            Dictionary<string, int> stub = new Dictionary<string, int>();
            TechProcessTree tpArrivals = owner.techProcess.GetAllArrivalOperations();
            TechProcessTree tpDepartures = owner.techProcess.GetAllDepartureOperations();
            // Only the keys of stub matter; a name found in several operations is added once
            // thanks to the ContainsKey check.
            foreach (TechProcessOperation tpo in tpArrivals.Values.Concat(tpDepartures.Values))
            {
                OpLocomotive opl = tpo.parameters.GetLocomotive();
                if (opl != null)
                {
                    foreach (KeyValuePair<string, int> p in opl.locomotives)                        
                    {
                        string locomotiveName = p.Key;
                        if (!stub.ContainsKey(locomotiveName))
                        {
                            stub.Add(locomotiveName, 0);
                        }
                    }
                }
            }
            // цикл по локомотивам
            foreach (Loco l in runLoader.LocoList)
            {
                // Keeps everything after the second space, e.g. "a b c d" gives "c d"; a name with
                // fewer than two spaces makes IndexOf return -1 and Substring throws
                // ArgumentOutOfRangeException.
                string locoName = l.Name.Substring(l.Name.IndexOf(' ', l.Name.IndexOf(' ') + 1)).Trim();
                // проверять присутствие локомотива в нужном списке
                if (!stub.ContainsKey(locoName))
                {
                    // Row values: [0] ordinal, [1] technology time, [2] idle time, [3] work time
                    // from taking to releasing, [4] number of engagements.
                    ReportRow row = new ReportRow(locoName, l.Name, 5, "");
                    r.Add(row);
                    // Values[0] is set to the row's 1-based position right after adding it; it
                    // becomes the Name of this locomotive's breakdown rows and is never divided by
                    // DayCount.
                    row.Values[0] = r.Count;
                    // занятость локомотива
                    int workStart = -1;
                    int locoLogStart = -1;
                    int locoStationStart = -1;
                    // beginningSet records whether an engagement was already counted in Values[4],
                    // so a locomotive already working at startMinute is still counted once when it
                    // is released.
                    bool beginningSet = false;
                    // The loop starts at index 1, so event 0 of the log is never examined.
                    for (int i = 1; i < l.Count; i++)
                    {
                        ProtocolLocoEvent e = l[i];
                        ReportDescriptionElement reportDescriptionElement = null;
                        // reportDescriptionElement stays null for operations absent from the
                        // generalized dictionary; their time still reaches the row but not the
                        // breakdown.
                        if (owner.reportSettings.generalizedOperationsByOperationNumberDictionary
                                    .ContainsKey(e.OperationNumber))
                        {
                            reportDescriptionElement = owner.reportSettings
                                .generalizedOperationsByOperationNumberDictionary[e.OperationNumber];
                        }
                        // настрой начала расчета, когда настает время
                        if (e.Time < runReport.startMinute)
                        {
                            // в стоянии вошли в отчетный период
                            if (e.Location < 0 && e.Busy)
                            {
                                // A locomotive taken before the window has its work time counted
                                // from startMinute.
                                workStart = runReport.startMinute;
                            }
                            // в работе вошли в расчетный период
                            if (e.Location > 0 && e.Busy)
                            {
                                locoStationStart = -1;
                            }
                            // на станции вошли в отчетный период
                            if (e.Location > 0 && !e.Busy)
                            {
                                // The arrival time before the window is kept and later clamped to
                                // startMinute when idle time is computed.
                                locoStationStart = e.Time;
                            }
                            // в стоянии вошли в отчетный период
                            if (e.Location < 0 && !e.Busy)
                            {
                                workStart = -1;
                            }
                        }
                        
                        // Only events inside the window change totals; intervals still open at the
                        // last event are closed at endMinute after the loop.
                        if (e.Time >= runReport.startMinute && e.Time < runReport.endMinute)
                        {
                            // занимаем локомотив
                            if (e.Location < 0 && e.Busy)
                            {
                                workStart = e.Time;
                                locoLogStart = e.Time;
                                beginningSet = true;
                                row.Values[4] += 1;
                            }
                            // переход локомотива c технологической операции на перемещения
                            if (e.Location > 0 && e.Busy)
                            {
                                locoLogStart = e.Time;
                                // Idle time runs from the later of locoStationStart and
                                // startMinute to this event; e.g. arrival 100, startMinute 60,
                                // event 130 gives 30, and an unset arrival (-1) counts from 60.
                                int nonWorkTime = e.Time -
                                    (locoStationStart >= 0 && locoStationStart > runReport.startMinute ? 
                                    locoStationStart : runReport.startMinute);
                                row.Values[2] += nonWorkTime;

                                if (reportDescriptionElement != null)
                                {
                                    if (!descriptionDictionary.ContainsKey(row.Name + "." + reportDescriptionElement.Name))
                                    {
                                        descriptionDictionary.Add(row.Name + "." + reportDescriptionElement.Name,
                                            new ReportRow(row.Values[0].ToString(), reportDescriptionElement.Name, 2, ""));
                                    }
                                    descriptionDictionary[row.Name + "." + reportDescriptionElement.Name].Values[1] += nonWorkTime;
                                }
                            }
                            // переход локомотива c перемещения на технологическую операцию
                            if (e.Location > 0 && !e.Busy)
                            {
                                // GetLocoIdle on the matching protocol event, given startMinute,
                                // supplies the idle part of the movement, and the rest of the span
                                // since locoLogStart is technology time; e.g. locoLogStart 200,
                                // event 260 and idle 15 give techTime 45 and add 15 to idle time.
                                int originalTechTime = runLoader.Protocol.EventList[e.ProtocolEventNumber].GetLocoIdle(runReport.startMinute);
                                int techTime = e.Time -
                                               (locoLogStart >= 0 ? locoLogStart : runReport.startMinute) - originalTechTime;
                                row.Values[2] += originalTechTime;
                                // Arriving at a station opens a new idle interval, closed by the
                                // next departure or at endMinute.
                                locoStationStart = e.Time;
                                row.Values[1] += techTime;
                                if (reportDescriptionElement != null)
                                {
                                    if (!descriptionDictionary.ContainsKey(row.Name + "." + reportDescriptionElement.Name))
                                    {
                                        descriptionDictionary.Add(row.Name + "." + reportDescriptionElement.Name,
                                            new ReportRow(row.Values[0].ToString(), reportDescriptionElement.Name, 2, ""));
                                    }
                                    descriptionDictionary[row.Name + "." + reportDescriptionElement.Name].Values[0] += techTime;
                                    descriptionDictionary[row.Name + "." + reportDescriptionElement.Name].Values[1] += originalTechTime;
                                }
                            }
                            // освобождаем локомотив
                            if (e.Location < 0 && !e.Busy)
                            {
                                // Release is handled like an arrival for technology and idle time,
                                // and then it also closes the work interval.
                                int originalTechTime = runLoader.Protocol.EventList[e.ProtocolEventNumber].GetLocoIdle(runReport.startMinute);
                                int techTime = e.Time -
                                               (locoLogStart >= 0 ? locoLogStart : runReport.startMinute) - originalTechTime;
                                row.Values[2] += originalTechTime;                                
                                row.Values[1] += techTime;
                                if (reportDescriptionElement != null)
                                {
                                    if (!descriptionDictionary.ContainsKey(row.Name + "." + reportDescriptionElement.Name))
                                    {
                                        descriptionDictionary.Add(row.Name + "." + reportDescriptionElement.Name,
                                            new ReportRow(row.Values[0].ToString(), reportDescriptionElement.Name, 2, ""));
                                    }
                                    descriptionDictionary[row.Name + "." + reportDescriptionElement.Name].Values[0] += techTime;
                                    descriptionDictionary[row.Name + "." + reportDescriptionElement.Name].Values[1] += originalTechTime;
                                }
                                // Work runs from workStart or, if unset, from startMinute; e.g.
                                // taken at 300 and released at 420 adds 120 to Values[3].
                                int work = e.Time - (workStart >= 0 ? workStart : runReport.startMinute);
                                row.Values[3] += work;
                                if (!beginningSet)
                                {
                                    beginningSet = true;
                                    row.Values[4] += 1;
                                }
                                // Resetting both markers stops the code after the loop from
                                // charging extra time to a locomotive that was released.
                                workStart = -1;
                                locoStationStart = -1;
                            }
                        }                        
                    }
                    // A locomotive still taken after its last event is charged work time up to
                    // endMinute; the block below does the same for an open station stay.
                    if (workStart > 0)
                    {
                        row.Values[3] += runReport.endMinute - workStart;
                    }
                    if (locoStationStart > 0)
                    {
                        row.Values[2] += runReport.endMinute - locoStationStart;
                    }
                }
            }
            // Breakdown rows are averaged per day before they are added; they were created only
            // when time was added, so an operation with no time in the window has no row.
            foreach (ReportRow rr in descriptionDictionary.Values)
            {
                rr.Values[0] /= runReport.DayCount;
                rr.Values[1] /= runReport.DayCount;
                descriptionReport.Add(rr);
            }
            // Values[0] holds the ordinal and is left undivided.
            foreach (ReportRow rr in r)
            {
                rr.Values[1] /= runReport.DayCount;
                rr.Values[2] /= runReport.DayCount;
                rr.Values[3] /= runReport.DayCount;
                rr.Values[4] /= runReport.DayCount;
            }
            // Breakdown rows are ordered by the sum of technology and idle time, largest first;
            // the main report is returned unsorted here.
            descriptionReport.Sort((r1, r2) => (r2.Values[0] + r2.Values[1]).CompareTo(r1.Values[0] + r1.Values[1]));
            return r;
        }

        public LocoLoadMaker(RunReport runReport) :
            base(runReport)
        {
        }
    }
}
