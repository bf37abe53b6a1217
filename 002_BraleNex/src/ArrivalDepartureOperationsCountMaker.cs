/*
 * Counts how many arrival and departure operations of a simulation run finish inside the report
 * window, as a daily average in total and for each hour of the day. Make first reads the settings
 * group "Обобщенные \"узкие места\" технологии" and keeps only the elements whose names appear in
 * the arrival or departure tree of the technology process. Elements with the same type and
 * shortened name share one row, and each operation number of an element is mapped to that row. The
 * protocol events are then tallied into the mapped rows, and every value is divided by the run's
 * day count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Additionals;
using CyveniaIRW4Loader;
using TechProcessLoader;


namespace BraleNex
{
    /// <summary>
    /// Формирует отчет о количестве прибытий или отправлений
    /// </summary>
    class ArrivalDepartureOperationsCountMaker:ReportMaker
    {


        /// <summary>
        /// Takes the text after the last '}' (or the whole string if there is none), trims it, and
        /// splits it on single spaces. With three or more parts it returns the second and third
        /// joined by a space, so "{x} A B C D" gives "B C". With fewer parts it returns the trimmed
        /// remainder unchanged. Consecutive spaces produce empty parts, and these are counted as
        /// words.
        /// </summary>
        private string ExtractSecondAndThirdWord(string source)
        {
            string result = source;
            if (source.Contains("}"))
            {
                result = source.Substring(source.LastIndexOf('}') + 1);
            }
            result = result.Trim();
            string[] parts = result.Split(new char[] { ' ' });

            if (parts.Length >= 3)
            {
                result = parts[1] + " " + parts[2];
            }                                   
            return result;
        }



        public override Report Make()
        {

            BraleNex gen = runReport.owner;
            RunReportInfo ri = runReport.runLoader;

            Dictionary<int, ReportRow> innerRowDictionary = new Dictionary<int, ReportRow>();
            Dictionary<string, ReportRow> outerRowDictionary = new Dictionary<string, ReportRow>();

            TechProcessTree arrivalTree=  gen.techProcess.GetAllArrivalOperations();
            TechProcessTree departureTree= gen.techProcess.GetAllDepartureOperations();

            var settings = gen.reportSettings.GetByName("Обобщенные \"узкие места\" технологии");
            if (settings!=null)
            {
                Report report = new Report("Прибытие отправление поездов");
                foreach (ReportDescriptionElement elem in settings)
                {
                    string type = "";
                    string name = "";
                    // The departure check runs second, so a name found in both trees is classed as
                    // a departure.
                    if (arrivalTree.GetByName(elem.Name)!=null)
                    {
                        type = "прибытие";
                        name = elem.Name;
                    }
                    if (departureTree.GetByName(elem.Name) != null)
                    {
                        type = "отправление";
                        name = elem.Name;
                    }
                    if (type != "")
                    {
                        string cleanName = ExtractSecondAndThirdWord(name);
                        ReportRow row;
                        // The key joins the type and the shortened name, so elements whose names
                        // differ only outside the second and third word add to the same row.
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
                        foreach (int num in elem.Nums)
                        {
                            // If an operation number appears in several elements, only the first
                            // row it meets receives its events.
                            if (!innerRowDictionary.ContainsKey(num))
                            {
                                innerRowDictionary.Add(num, row);
                            }
                        }
                    }
                    
                }
                foreach (ProtocolEvent protocolEvent in ri.Protocol.EventList)
                {
                    // The window is half-open: an event finishing exactly at endMinute is not
                    // counted.
                    if (innerRowDictionary.ContainsKey(protocolEvent.OperationNumber)&& protocolEvent.Finish>=runReport.startMinute&& protocolEvent.Finish<runReport.endMinute)
                    {
                        innerRowDictionary[protocolEvent.OperationNumber].Values[0]++;
                        // The hour column comes from the finish minute within its day. For
                        // example, Finish 1530 gives 1530 % 1440 = 90, then 90 / 60 = 1, plus 1,
                        // which is column 2.
                        innerRowDictionary[protocolEvent.OperationNumber].Values[(protocolEvent.Finish % 1440) / 60 + 1]++;
                    }
                }

                foreach(ReportRow row in report)
                {
                    for (int i=0;i<row.Values.Length;i++)
                    {
                        // Converts the run totals into per-day averages, including the hour
                        // columns.
                        row.Values[i] = row.Values[i] / runReport.DayCount;
                    }
                }

                return report;
            }
            // Without the settings group no report is produced, and the caller receives null.
            return null;
        }

        public ArrivalDepartureOperationsCountMaker(RunReport runReport) : base(runReport)
        {
        }
    }
}
