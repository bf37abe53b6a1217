/*
 * A console tool that sets the settings file, tech-process file and run files on a BraleNex
 * session and makes the reports. It prints each report, row and additional report, then writes the
 * session as XML to the last argument. It returns 2 for too few arguments, 1 if report making
 * throws, and 0 otherwise.
 */
using System;
using System.Xml;
using BraleNex;

namespace MakeReports
{
    /// <summary>
    /// Makes every report of the given runs and their average with BraleNex, prints them and saves
    /// the session.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Four arguments are the minimum: settings, tech process, one run and the session
            // file.
            if (args.Length < 4)
            {
                Console.WriteLine("Использование: MakeReports SETTINGS.xml TECHPROCESS.xml RUN.IRW4 [RUN.IRW4 ...] SESSION.xml");
                return 2;
            }
            BraleNex.BraleNex session = new BraleNex.BraleNex();
            session.reportSettingsFileName = args[0];
            session.techProcessFileName = args[1];
            // Every argument between the tech-process file and the last one is a run file.
            session.irw4ReportFiles = args[2..^1];
            session.OnNextStepRun += (step, steps) => Console.WriteLine("Шаг " + step + " из " + steps);
            try
            {
                // Any failure is written to standard error, and nothing is printed or saved.
                session.MakeReports();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }

            // The report whose FileName is null is the average over the runs; it is printed under
            // the label "среднее".
            foreach (RunReport runReport in session.reports)
            {
                Console.WriteLine();
                Console.WriteLine("Прогон: " + (runReport.FileName ?? "среднее") + ", суток: " + runReport.DayCount +
                    ", некачественный: " + runReport.isBadRun + ", задержка вагона: " + Math.Round(runReport.VagonDelayForStation, 1));
                foreach (Report report in runReport.reports)
                {
                    Console.WriteLine("  " + report.Name);
                    foreach (ReportRow row in report)
                        Console.WriteLine("    " + row);
                    // Additional reports are printed one level deeper, under their parent report.
                    foreach (Report additionalReport in report.AdditionalReports)
                    {
                        Console.WriteLine("    " + additionalReport.Name);
                        foreach (ReportRow row in additionalReport)
                            Console.WriteLine("      " + row);
                    }
                }
            }

            XmlDocument document = new XmlDocument();
            // The session writes itself under a root element named BraleNex, which is the form
            // LoadFromXml reads back in the tests.
            session.SaveToXml(document.AppendChild(document.CreateElement("BraleNex")));
            document.Save(args[^1]);
            Console.WriteLine();
            Console.WriteLine("Сеанс сохранен: " + args[^1]);
            return 0;
        }
    }
}
