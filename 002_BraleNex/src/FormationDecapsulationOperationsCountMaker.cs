/*
 * Counts how many train decapsulation and end-of-formation operations finish inside the report
 * window, as a daily average in total and for each hour of the day. It follows the same path as
 * the arrival and departure count. Elements of the "Обобщенные \"узкие места\" технологии"
 * settings group are classified by name against two technology-process trees and merged into rows
 * by type and name. Each operation number points to one row, protocol events within the window are
 * tallied into it, and all values are then divided by the day count.
 */
using System;
using System.Collections.Generic;
using Additionals;
using CyveniaIRW4Loader;
using TechProcessLoader;


namespace BraleNex
{
    /// <summary>
    /// Формирует отчет о количестве формирований или расформирований составов
    /// </summary>
    class FormationDecapsulationOperationsCountMaker:ReportMaker
    {
        public override Report Make()
        {

            BraleNex gen = runReport.owner;
            RunReportInfo ri = runReport.runLoader;

            Dictionary<int, ReportRow> innerRowDictionary = new Dictionary<int, ReportRow>();
            Dictionary<string, ReportRow> outerRowDictionary = new Dictionary<string, ReportRow>();
            // Records, for each row, 0 for a decapsulation row and 1 for a formation row.
            Dictionary<ReportRow, int> IndexDictionary = new Dictionary<ReportRow, int>();

            TechProcessTree decapsulationTree = gen.techProcess.GetAllDecapsulationOperations();
            TechProcessTree endFormationTree = gen.techProcess.GetAllEndFormationOperations();

            var settings = gen.reportSettings.GetByName("Обобщенные \"узкие места\" технологии");
            if (settings != null)
            {
                Report report = new Report("Формирование расформирование поездов");
                foreach (ReportDescriptionElement elem in settings)
                {
                    string type = "";
                    string name = "";
                    if (decapsulationTree.GetByName(elem.Name) != null)
                    {
                        type = "расформирование";
                        name = elem.Name;
                    }
                    // This check runs second, so a name found in both trees counts as a formation.
                    if (endFormationTree.GetByName(elem.Name) != null)
                    {
                        type = "формирование";
                        name = elem.Name;
                    }
                    if (type != "")
                    {
                        // The full element name is used, so rows merge only when the type and the
                        // name are identical.
                        String cleanName = name;
                        ReportRow row;
                        if (outerRowDictionary.ContainsKey(type + "." + cleanName))
                        {
                            row = outerRowDictionary[type + "." + cleanName];
                        }
                        else
                        {
                            // Holds 25 values: index 0 is the total and indexes 1 to 24 are the
                            // hours of the day.
                            row = new ReportRow(type, cleanName, 25, "");
                            outerRowDictionary.Add(type + "." + cleanName, row);
                            report.Add(row);
                        }
                        IndexDictionary[row] = (type == "расформирование") ? 0 : 1;
                        foreach (int num in elem.Nums)
                        {
                            // An operation number listed by several elements stays with the first
                            // row it was mapped to.
                            if (!innerRowDictionary.ContainsKey(num))
                            {
                                innerRowDictionary.Add(num, row);
                            }
                        }
                    }

                }
                foreach (ProtocolEvent protocolEvent in ri.Protocol.EventList)
                {
                    // An event counts only if its finish minute lies in [startMinute, endMinute).
                    if (innerRowDictionary.ContainsKey(protocolEvent.OperationNumber) && protocolEvent.Finish >= runReport.startMinute && protocolEvent.Finish < runReport.endMinute)
                    {
                        innerRowDictionary[protocolEvent.OperationNumber].Values[0]++;
                        // Finish 2879 gives 2879 % 1440 = 1439, then 1439 / 60 = 23, plus 1, which
                        // is the last column, 24.
                        innerRowDictionary[protocolEvent.OperationNumber].Values[(protocolEvent.Finish % 1440) / 60 + 1]++;
                    }
                }

                foreach (ReportRow row in report)
                {
                    for (int i = 0; i < row.Values.Length; i++)
                    {
                        // Turns the run totals into per-day averages for the total and every hour
                        // column.
                        row.Values[i] = row.Values[i] / runReport.DayCount;
                    }
                }

                return report;
            }
            return null;
        }

        public FormationDecapsulationOperationsCountMaker(RunReport runReport) : base(runReport)
        {
        }
    }
}
