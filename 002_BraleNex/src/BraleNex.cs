/*
 * Runs a report session: it loads the report settings and the technology-process XML, builds one
 * RunReport from each simulation result file, and then puts an averaged summary in front of them.
 * MakeReports fixes the order, because the report makers read reportSettings and techProcess
 * through their owner, so both must be loaded before any run is processed. Progress is raised
 * through OnNextStepRun as a step number out of a known total. The reports list is shared state:
 * runs are appended to it, the summary is inserted at its head, SaveToXml writes all of it, and
 * LoadFromXml replaces it.
 */
using System.Collections.Generic;
using TechProcessLoader;
using CyveniaIRW4Loader;
using Additionals;
using System.Xml;
using System.IO;
using System.IO.Compression;
namespace BraleNex
{
    public class BraleNex:IXmlSaveLoad
    {
        public string Station { get; set; }
        /// <summary>
        /// Progress counters: Step is the number of finished stages and Steps is the total for the
        /// current session.
        /// </summary>
        int Step;
        int Steps;

        public int startMinute { get; set; }
        public int endMinute { get; set; }
        internal ReportSettings reportSettings { get; set; }
        internal TechProcess techProcess { get; set; }
        public string reportSettingsFileName { get; set; }
        public string techProcessFileName { get; set; }
        public string[] irw4ReportFiles { get; set; }

        public List<RunReport> reports = new List<RunReport>();

        /// <summary>
        /// A value of -1 means no window is given, and MakeReport then chooses the start from the
        /// run's period.
        /// </summary>
        public BraleNex(int startMinute=-1,int endMinute=-1)
        {
            this.startMinute = startMinute;
            this.endMinute = endMinute;
        }

        public delegate void  OnNextStepRunHandler(int Step, int Steps);

        public event OnNextStepRunHandler OnNextStepRun;

        private void LoadSettings()
        {
            XmlDocument settingsDoc = XmlHelper.LoadDocument(reportSettingsFileName);
            reportSettings = new ReportSettings(settingsDoc.DocumentElement);
            Station = reportSettings.Station;
        }

        private void LoadTechProcess()
        {
            XmlDocument techDoc = XmlHelper.LoadDocument(techProcessFileName);
            this.techProcess = new TechProcess(techDoc.DocumentElement);
        }

        private void MakeReport(string reportFile)
        {
            RunReportInfo irw4 = new RunReportInfo(reportFile);
            RunReport report = new RunReport(this);
            // Without an explicit start, a run longer than one day starts at minute 1440, so the
            // first day is skipped; otherwise it starts at 0. For example, Period 4320 gives a
            // start of 1440. The end is passed as -1.
            if (startMinute == -1)
            {
                report.Generate(irw4, irw4.Description.Period > 1440 ? 1440 : 0, -1);
            }
            else
            { report.Generate(irw4, startMinute, endMinute); };
            // Runs are stored in the same order as irw4ReportFiles.
            reports.Add(report);
        }

        private void MakeAverageReport()
        {
            // With no run files there is nothing to average, and no summary is made.
            if (reports.Count == 0)
                return;
            // Groups the reports that share a name across all runs, so that each name is averaged
            // on its own.
            Dictionary<string, List<Report>> reportDic = new Dictionary<string, List<Report>>();
            double averageVagonDelayForStation = 0;
            int averageDayCount = 0;
            int averageBadTrainsCount = 0;
            foreach (RunReport runReport in reports)
            {
                averageVagonDelayForStation += runReport.VagonDelayForStation;
                // DayCount and BadTrainsCount are later averaged with integer division, so 3 + 3 +
                // 4 days over 3 runs gives 3.
                averageDayCount += runReport.DayCount;
                averageBadTrainsCount += runReport.BadTrainsCount;

                foreach (Report report in runReport.reports)
                {
                    if (!reportDic.ContainsKey(report.Name))
                    {
                        reportDic[report.Name] = new List<Report>();
                    }
                    reportDic[report.Name].Add(report);
                }
            }
            RunReport resReport = new RunReport(this);
            resReport.RundomNumberGeneratorFirstNumber = 0;
            resReport.VagonDelayForStation= averageVagonDelayForStation/reports.Count;
            resReport.DayCount = averageDayCount / reports.Count;
            resReport.BadTrainsCount = averageBadTrainsCount / reports.Count;
            // The summary is marked as bad if any run had a bad train, because the sum is non-zero
            // as soon as one run has a count.
            resReport.isBadRun = averageBadTrainsCount != 0;
            foreach (KeyValuePair<string,List< Report>> elem in reportDic)
            {
                resReport.reports.Add(Report.MakeAverage(elem.Key, elem.Value));
            }
            // Inserting at index 0 puts the summary ahead of the individual runs, and SaveToXml
            // writes it first as well.
            reports.Insert(0, resReport);
        }

        private void OnNextStepRunExecute()
        {
            // If no handler is subscribed, the progress notice is skipped.
            if (OnNextStepRun != null)
            {
                OnNextStepRun(Step, Steps);
            }
        }

        private void NextStep()
        {
            Step++;
            OnNextStepRunExecute();
        }

        public void MakeReports()
        {
            // A new session replaces the runs and the summary of an earlier one.
            reports.Clear();
            Step = 0;
            // One step for each file plus settings, technology process and summary. With 2 files
            // Steps is 5; the event is raised with 0 at the start and then with 1 to 5 after each
            // stage.
            Steps = irw4ReportFiles.Length + 3;
            OnNextStepRunExecute();
            LoadSettings();
            NextStep();
            LoadTechProcess();
            NextStep();
            foreach (string report in irw4ReportFiles)
            {
                    this.MakeReport(report);
                    NextStep();
            }
            MakeAverageReport();
            NextStep();
        }

        public void SaveToXml(XmlNode node)
        {
            XmlHelper.SetAttributeValueForNode(node, "Station", Station);
            XmlHelper.SetAttributeValueForNode(node, "startMinute", startMinute.ToString());
            XmlHelper.SetAttributeValueForNode(node, "endMinute", endMinute.ToString());
            // Only the file name is stored, without its directory, so a reloaded session holds
            // bare names.
            FileInfo fi = new FileInfo(reportSettingsFileName);
            XmlHelper.SetAttributeValueForNode(node, "reportSettingsFileName", fi.Name);
            fi = new FileInfo(techProcessFileName);
            XmlHelper.SetAttributeValueForNode(node, "techProcessFileName", fi.Name);
            XmlNode node1 = XmlHelper.AddChildNodeToNode(node, "irw4Files");
            foreach (string irw4File in irw4ReportFiles)
            {
                fi = new FileInfo(irw4File);
                XmlHelper.SetAttributeValueForNode(XmlHelper.AddChildNodeToNode(node1,"file"), "name", fi.Name);
            }
            XmlNode node2 = XmlHelper.AddChildNodeToNode(node, "Reports");
            foreach (RunReport runreport in reports)
            {
                runreport.SaveToXml(XmlHelper.AddChildNodeToNode(node2, "RunReport"));
            }
        }

        /// <summary>
        /// Restores the window, the file names and the saved run reports. A missing window
        /// attribute reads as -1. The settings and technology process are not loaded here; only
        /// their file names are set.
        /// </summary>
        public void LoadFromXml(XmlNode node)
        {
            Station = XmlHelper.GetStringFromAttributeValue(node, "Station","");
            reportSettingsFileName = XmlHelper.GetStringFromAttributeValue(node, "reportSettingsFileName","");
            techProcessFileName = XmlHelper.GetStringFromAttributeValue(node, "techProcessFileName","");
            startMinute=XmlHelper.GetIntFromAttributeValue(node, "startMinute",-1);
             endMinute=XmlHelper.GetIntFromAttributeValue(node, "endMinute",-1);
            foreach (XmlNode node1 in node.ChildNodes)
            {
                switch (node1.Name)
                {
                    case "irw4Files":
                        // The array size is taken from the number of child nodes, and the "name"
                        // attribute of each child becomes one entry.
                        irw4ReportFiles = new string[node1.ChildNodes.Count];
                        for (int i=0;i<node1.ChildNodes.Count;i++)
                        {
                            irw4ReportFiles[i] = XmlHelper.GetStringFromAttributeValue(node1.ChildNodes[i], "name","");
                        }      
                        break;
                    case "Reports":
                        // Saved reports replace any reports already held, and the summary stays at
                        // the position in which it was saved.
                        reports.Clear();
                        foreach (XmlNode node2 in node1.ChildNodes)
                       {
                           RunReport rr = new RunReport(this);
                           rr.LoadFromXml(node2);
                           reports.Add(rr);
                       }
                        break;
                }

            }
        }
    }    
}
