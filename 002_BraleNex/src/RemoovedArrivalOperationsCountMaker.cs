/*
 * Counts arrival trains that were not accepted, per arrival path, and returns them as the
 * "Непринятые поезда" report, or null when the settings lack the generalized technology
 * bottlenecks description. Each description element that names an arrival operation is mapped to a
 * row keyed by its path, and every operation number of the element points to that row. Protocol
 * events whose operation name contains the removal marker, and error events whose name contains
 * the НЛ marker, both starting inside the inclusive window, are traced back to their base
 * operation by stripping the marker. Each match raises that row's count, and the counts are then
 * averaged per day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TechProcessLoader;
using CyveniaIRW4Loader;

namespace BraleNex
{
    /// <summary>
    /// Report maker for unaccepted arrivals; its constructor leaves intialSortIndex at -1.
    /// </summary>
    class RemoovedArrivalOperationsCountMaker : ReportMaker
    {
        /// <summary>
        /// Разбор "правильного" пути из полного имени операции
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private string ExtractSecondAndThirdWord(string source)
        {
            // Example: "{a} b c d e" keeps " b c d e" after the last '}', trims it and returns "c
            // d"; fewer than three words return the trimmed text unchanged, and doubled spaces
            // yield empty entries that count as words.
            string result = source;
            // Если операция вложенная, то
            // выделяем только родительскую операцию
            if (source.Contains("}"))
            {
                result = source.Substring(source.LastIndexOf('}') + 1);
            }
            result = result.Trim();
            string[] resultPathList = result.Split(new char[]{' '});
            if (resultPathList.Length >= 3)
            {
                result = resultPathList[1] + " " + resultPathList[2];
            }
            return result;
        }

        public override Report Make()
        {
            BraleNex owner = runReport.owner;
            RunReportInfo runLoader = runReport.runLoader;

            // Maps an operation number to the row it is counted in; the first row registered for a
            // number keeps it.
            Dictionary<int, ReportRow> operationDictionary = new Dictionary<int, ReportRow>();
            // списки прибытия/отправления и вагонопотоков/поездопотоков
            // содержат одинаковые "правильные пути"
            Dictionary<string, ReportRow> pathDictionary = new Dictionary<string, ReportRow>();

            TechProcessTree rootArrivals = owner.techProcess.GetAllArrivalOperations();
            // в отчете присутствует список "узких мест" технологии
            ReportDescription rd = owner.reportSettings.GetByName("Обобщенные \"узкие места\" технологии");
            if (rd != null)
            {
                Report result = new Report("Непринятые поезда");
                foreach (ReportDescriptionElement rde in rd)
                {
                    string ent = "";
                    string operationName = "";
                    string endPark = "";
                    // Only elements whose name is an arrival operation in the tech process produce
                    // rows; the rest leave ent empty and are skipped.
                    TechProcessOperation tpo = rootArrivals.GetByName(rde.Name);
                    if (tpo != null)
                    {
                        ent = "прибытие";
                        operationName = rde.Name;
                        endPark = tpo.endParks;
                    }
                    if (ent != "")
                    {
                        string path = ExtractSecondAndThirdWord(operationName);

                        ReportRow row;
                        if (pathDictionary.ContainsKey(ent + "." + path))
                        {
                            row = pathDictionary[ent + "." + path];
                        }
                        else
                        {
                            // The row's single value is the count, and endPark comes from the
                            // first element that created the row.
                            row = new ReportRow(ent, path, 1, endPark);
                            pathDictionary.Add(ent + "." + path, row);
                            result.Add(row);
                        }

                        foreach (int opNum in rde.Nums)
                        {
                            if (!operationDictionary.ContainsKey(opNum))
                            {
                                operationDictionary.Add(opNum, row);
                            }
                        }
                    }
                }

                // ищем события снятия (по протоколу)
                foreach (ProtocolEvent pe in runLoader.Protocol.EventList)
                {
                    Operation op0 = runLoader.OperationList.GetByNumber(pe.OperationNumber, true); 
                    string operationName = "";
                    if (op0.Name.Contains("#Снятие "))
                    {
                        // This window check includes endMinute itself.
                        if (pe.Start >= runReport.startMinute && pe.Start <= runReport.endMinute)
                        {
                            operationName = op0.Name.Replace("#Снятие ", "");
                            // The stripped name must resolve both in the loader's operation list
                            // and among arrival operations, and its number must be mapped, before
                            // a removal is counted.
                            Operation op1 = runLoader.OperationList.GetByName(operationName, false);
                            TechProcessOperation tp1 = rootArrivals.GetByName(operationName);
                            if (op1 != null && tp1 != null && operationDictionary.ContainsKey(op1.Number))
                            {
                                operationDictionary[op1.Number].Values[0]++;
                            }
                        }
                    }
                }

                // ищем события НЛ (по протоколу НЛ)
                foreach (ProtocolErrorEvent pee in runLoader.Protocol.ErrorEventList)
                {
                    // Error events use the same inclusive window and lookup chain as removals, so
                    // both kinds add to the same row.
                    if (pee.Start >= runReport.startMinute && pee.Start <= runReport.endMinute)
                    {
                        Operation op0 = runLoader.OperationList.GetByNumber(pee.OperationNumber, true);
                        string operationName = "";
                        if (op0.Name.Contains("# НЛ"))
                        {
                            operationName = op0.Name.Replace("# НЛ ", "");
                            Operation op1 = runLoader.OperationList.GetByName(operationName, false);
                            TechProcessOperation tp1 = rootArrivals.GetByName(operationName);
                            if (op1 != null && tp1 != null && operationDictionary.ContainsKey(op1.Number))
                            {
                                operationDictionary[op1.Number].Values[0]++;
                            }
                        }
                    }
                }

                // Rows whose operations never matched stay at zero after averaging.
                foreach (ReportRow rr in result)
                {
                    rr.Values[0] /= runReport.DayCount;
                }
                return result;
            }
            return null;
        }

        public RemoovedArrivalOperationsCountMaker(RunReport runReport) :
            base(runReport)
        {
        }
    }
}
