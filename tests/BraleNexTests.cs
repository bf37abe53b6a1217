/*
 * xUnit tests for report settings parsing and for BraleNex report making, averaging, sorting and
 * session save/load. The settings tests parse an inline XML string. The report tests write sample
 * runs to temporary folders and run them against the sample settings and tech process, as the
 * MakeReports example does. The pure Report tests build small reports by hand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using BraleNex;
using Xunit;

namespace StationReports.Tests
{
    public class BraleNexTests
    {
        /// <summary>
        /// Parses the string and builds the settings from its root element.
        /// </summary>
        private static ReportSettings Settings(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return new ReportSettings(doc.DocumentElement);
        }

        /// <summary>
        /// The grouping report links parks to operations by number; the Num list "1, x,3" loads as
        /// 1 and 3, with "x" dropped.
        /// </summary>
        private const string SettingsXml = @"<Settings station=""Тестовая"">
  <Report Name=""Обобщенные &quot;узкие места&quot; технологии"">
    <E Name=""Прибытие"" Num=""1, x,3"" />
    <E Name=""Отправление"" Num=""2"" />
  </Report>
  <Report Name=""&quot;Узкие места&quot; технологии""><E Name=""Прибытие 1"" Num=""1"" /><E Name=""Отправление 2"" Num=""2"" /></Report>
  <Report Name=""&quot;Узкие места&quot; структуры"">
    <E Group=""Пути"" Name=""Путь 1"" Log=""1"" /><E Name=""Путь 1 и парк"" Log=""1"" Bu=""2"" /><E Name=""Фиксатор"" F=""3"" /><E Name=""Локомотив"" Loco=""4"" />
  </Report>
  <Report Name=""Группировка по районам"">
    <E Name=""Приемный парк""><Part Name=""Прием"" Nums=""1,3"" /></E>
    <E Name=""Отправочный парк""><Part Name=""Отправление"" Nums=""2"" /></E>
  </Report>
</Settings>";

        [Fact]
        public void ReportSettingsBuildDictionariesAndLinkGrouping()
        {
            ReportSettings settings = Settings(SettingsXml);

            Assert.Equal("Тестовая", settings.Station);
            Assert.Equal(4, settings.Count);
            // Keys follow declaration order: Прибытие registers 1 and 3, then Отправление
            // registers 2.
            Assert.Equal(new[] { 1, 3, 2 }, settings.generalizedOperationsByOperationNumberDictionary.Keys);
            ReportDescriptionElement arrival = settings.generalizedOperationsByNameDictionary["Прибытие"];
            Assert.Equal(new[] { 1, 3 }, arrival.Nums);
            // The same element object is stored under each of its numbers.
            Assert.Same(arrival, settings.generalizedOperationsByOperationNumberDictionary[3]);
            Assert.Equal(new[] { 1, 2 }, settings.operationsByOperationNumberDictionary.Keys);
            Assert.Equal("Путь 1", settings.logDictionary.Single().Value.Name);
            // Two elements carry Log="1", yet the dictionary holds one entry, named after the
            // first. Bu, F and Loco fill the other three dictionaries.
            Assert.Equal((2, 3, 4), (settings.buDictionary.Single().Key, settings.fixDictionary.Single().Key, settings.locoDictionary.Single().Key));

            // The grouping report writes the park name and the part name onto the operation that
            // its Nums point to.
            Assert.Equal(("Приемный парк", "Прием"), (arrival.SubsystemName, arrival.TypeName));
            ReportDescriptionElement departure = settings.generalizedOperationsByNameDictionary["Отправление"];
            Assert.Equal(("Отправочный парк", "Отправление"), (departure.SubsystemName, departure.TypeName));
        }

        [Fact]
        public void ReportSettingsRefuseGroupingOfUnknownOperationAndRepeatedNames()
        {
            // Grouping number 9 matches no operation, which raises KeyNotFoundException. Giving a
            // second element the name Прибытие raises ArgumentException.
            Assert.Throws<KeyNotFoundException>(() => Settings(SettingsXml.Replace("Nums=\"2\"", "Nums=\"9\"")));
            Assert.Throws<System.ArgumentException>(() => Settings(SettingsXml.Replace("Name=\"Отправление\" Num", "Name=\"Прибытие\" Num")));
        }
    
        private static readonly string SampleFolder = Path.Combine(AppContext.BaseDirectory, "sample");

        /// <summary>
        /// Does what the example does: sets the sample settings, tech process and the written runs on
        /// the session and makes the reports.
        /// </summary>
        private static void MakeReports(BraleNex.BraleNex session, params RunFile[] runs)
        {
            // Each call uses a fresh temporary folder, so run files from different tests never
            // collide.
            string folder = Directory.CreateTempSubdirectory().FullName;
            // ??= keeps a settings file the caller already set, which lets a test supply edited
            // settings.
            session.reportSettingsFileName ??= Path.Combine(SampleFolder, "settings.xml");
            session.techProcessFileName = Path.Combine(SampleFolder, "techprocess.xml");
            session.irw4ReportFiles = new string[runs.Length];
            for (int i = 0; i < runs.Length; i++)
            {
                // Files are named run1.IRW4, run2.IRW4 and so on; the reports later expose these
                // as FileName.
                session.irw4ReportFiles[i] = Path.Combine(folder, "run" + (i + 1) + ".IRW4");
                runs[i].Write(session.irw4ReportFiles[i]);
            }
            session.MakeReports();
        }

        private static ReportRow Row(string group, string name, params double[] values)
        {
            ReportRow row = new ReportRow(group, name, values.Length);
            values.CopyTo(row.Values, 0);
            return row;
        }

        private static Report Rows(string name, params ReportRow[] rows)
        {
            Report report = new Report(name);
            report.AddRange(rows);
            return report;
        }

        /// <summary>
        /// Looks up a report by name, then a row within it by name; a missing name fails here.
        /// </summary>
        private static double[] Values(RunReport run, string report, string row)
        {
            return run.reports.GetByName(report).GetByName(row).Values;
        }

        [Fact]
        public void MakeReportsMakesEveryReportPerRunAndTheirAverageFirst()
        {
            List<(int, int)> steps = new List<(int, int)>();
            BraleNex.BraleNex session = new BraleNex.BraleNex();
            session.OnNextStepRun += (step, total) => steps.Add((step, total));
            MakeReports(session, SampleRuns.Run(1), SampleRuns.Run(2));

            // Two runs produce these six progress calls, numbered 0 through 5 of 5.
            Assert.Equal(new[] { (0, 5), (1, 5), (2, 5), (3, 5), (4, 5), (5, 5) }, steps);
            Assert.Equal("Пример", session.Station);
            // The average comes first with a null FileName, followed by the runs in the order
            // given.
            Assert.Equal(new[] { null, "run1.IRW4", "run2.IRW4" }, session.reports.Select(r => r.FileName));
            string[] names = { "Объемные показатели", "Грузовая работа", "\"Узкие места\" структуры", "\"Узкие места\" технологии",
                "Обобщенные \"узкие места\" технологии", "Обобщенные \"узкие места\" технологии по подсистемам", "Загрузка устройств",
                "Потоки и простои", "Прибытие отправление поездов", "Формирование расформирование поездов", "Непринятые поезда", "Занятость локомотивов" };
            foreach (RunReport run in session.reports)
            {
                Assert.Equal(names, run.reports.Select(r => r.Name));
                Assert.All(run.reports, r => Assert.NotEmpty(r));
                Assert.Equal((1, true), (run.DayCount, run.isBadRun));
            }

            // Run k brings 40 + 20k cars and leaves k trains unaccepted; the average is the mean of both.
            RunReport[] runs = { session.reports[1], session.reports[2], session.reports[0] };
            // runs holds run 1, run 2, then the average. For example, 60 = 40 + 20, 80 = 40 + 40,
            // and their mean is 70.
            Assert.Equal(new[] { 60.0, 80, 70 }, runs.Select(r => Values(r, "Объемные показатели", "Прибыло вагонов")[0]));
            Assert.Equal(new[] { 1.0, 2, 1.5 }, runs.Select(r => Values(r, "Объемные показатели", "Количество непринятых поездов")[0]));
            // The average holds 1 here, although the runs hold 1 and 2.
            Assert.Equal(new[] { 1, 2, 1 }, runs.Select(r => r.BadTrainsCount));
            // Cars on the station: 50 until minute 1500, then 50 + a until 1760, then 20 + a, over the in- and outflow.
            Func<int, double> delay = a => (50 * 60 + (50 + a) * 260 + (20 + a) * 1120) / ((a + 30) / 2.0);
            // delay(60) = (3000 + 110·260 + 80·1120) / 45 = 121200 / 45 ≈ 2693.33, and delay(80) =
            // 148800 / 55 ≈ 2705.45. Both are compared to 9 decimal places.
            Assert.Equal(delay(60), runs[0].VagonDelayForStation, 9);
            Assert.Equal(delay(80), runs[1].VagonDelayForStation, 9);
            Assert.Equal((delay(60) + delay(80)) / 2, runs[2].VagonDelayForStation, 9);

            // Path 1 delays the arrival by 8 and is the main reason of its error, charged MaxDelay 30;
            // the variant delay of path 2 comes from the .vdl that only run 1 has.
            Assert.Equal(new[] { 38.0, 38, 38 }, runs.Select(r => Values(r, "\"Узкие места\" структуры", "Путь 1")[0]));
            // The average's 3.5 is the mean of 7 and 0.
            Assert.Equal(new[] { 7.0, 0, 3.5 }, runs.Select(r => Values(r, "\"Узкие места\" структуры", "Путь 2")[2]));
            // The arrival's own delay 12, plus the displacement 15 of its PriNe child for the error.
            Assert.Equal(27, Values(session.reports[1], "\"Узкие места\" технологии", "Прибытие поездов нечетных путей")[0]);
            Assert.Equal(new[] { 9.0, 2 }, Values(session.reports[1], "Обобщенные \"узкие места\" технологии по подсистемам", "Формирование"));
            // One "#Снятие " event and one "# НЛ" error of the arrival.
            Assert.Equal(2, Values(session.reports[1], "Непринятые поезда", "поездов нечетных")[0]);
            // The train locomotives of the arrival and of the departure are left out; the shunting one
            // is busy 100 minutes.
            Report locos = session.reports[1].reports.GetByName("Занятость локомотивов");
            Assert.Equal(new[] { 1.0, 100, 80, 100, 1 }, locos.Single().Values);
            Assert.Equal(("Перестановка составов", 100.0, 80.0), locos.AdditionalReports.Single().Select(r => (r.Name, r.Values[0], r.Values[1])).Single());
        }

        [Fact]
        public void ReportLeftOutOfTheSettingsIsNotMade()
        {
            // Copies the sample settings without the "Потоки и простои" report. The copy is saved
            // to a temporary folder and passed in through reportSettingsFileName.
            XmlDocument settings = Additionals.XmlHelper.LoadDocument(Path.Combine(SampleFolder, "settings.xml"));
            XmlNode flows = settings.SelectSingleNode("//Report[@Name='Потоки и простои']");
            flows.ParentNode.RemoveChild(flows);
            BraleNex.BraleNex session = new BraleNex.BraleNex();
            session.reportSettingsFileName = Path.Combine(Directory.CreateTempSubdirectory().FullName, "settings.xml");
            settings.Save(session.reportSettingsFileName);
            MakeReports(session, SampleRuns.Run(1));

            // The car delay comes from the flows report, so without it the delay stays 0.
            Assert.Null(session.reports[1].reports.GetByName("Потоки и простои"));
            Assert.Equal(0, session.reports[1].VagonDelayForStation);
        }

        [Fact]
        public void WindowDefaultsAndDayCountRounding()
        {
            (int, int, int) Window(int start, int end, RunFile run)
            {
                // Passing -1 for start or end asks for the default window.
                BraleNex.BraleNex session = new BraleNex.BraleNex(start, end);
                MakeReports(session, run);
                // Index 0 is the average, so index 1 is the single run.
                RunReport made = session.reports[1];
                return (made.startMinute, made.endMinute, made.DayCount);
            }
            RunFile oneDay = SampleRuns.Run(1);
            // A run exactly one day long, with its log records replaced by two plain ones.
            oneDay.Period = 1440;
            oneDay.Logs = new List<LogRecord> { new LogRecord(1, 1, "Путь 1"), new LogRecord(2, 1, "Путь 2") };

            // Runs longer than a day skip their first day; the end is the period.
            Assert.Equal((1440, 2880, 1), Window(-1, -1, SampleRuns.Run(1)));
            // A one-day run keeps the whole day, starting at minute 0.
            Assert.Equal((0, 1440, 1), Window(-1, -1, oneDay));
            // 660 minutes past a day round down, 760 round up.
            Assert.Equal((0, 2100, 1), Window(0, 2100, SampleRuns.Run(1)));
            // 2100 - 1440 = 660 leaves 1 day, while 2200 - 1440 = 760 gives 2.
            Assert.Equal((0, 2200, 2), Window(0, 2200, SampleRuns.Run(1)));
            // An end of 9000 is cut to the run's period of 2880.
            Assert.Equal((0, 2880, 2), Window(0, 9000, SampleRuns.Run(1)));
            // An end before the start becomes start + 1.
            Assert.Equal((100, 101, 1), Window(100, 50, SampleRuns.Run(1)));
        }

        [Fact]
        public void AverageCountsMissingRowsAsZero()
        {
            Report first = Rows("\"Узкие места\" технологии", Row("g", "a", 4), Row("g", "b", 1));
            first.AdditionalReports.Add(Rows("Доп", Row("g", "x", 2)));
            Report second = Rows("\"Узкие места\" технологии", Row("g", "a", 2));
            second.AdditionalReports.Add(Rows("Доп", Row("g", "x", 4), Row("g", "y", 8)));

            // A row missing from one report counts as 0. For example, a = (4 + 2) / 2 = 3, b = (1
            // + 0) / 2 = 0.5, x = (2 + 4) / 2 = 3 and y = (0 + 8) / 2 = 4. The rows come out y
            // before x, even though both sources list x first.
            Report average = Report.MakeAverage(first.Name, new List<Report> { first, second });

            Assert.Equal(new[] { ("a", 3.0), ("b", 0.5) }, average.Select(r => (r.Name, r.Values[0])));
            Assert.Equal(new[] { ("y", 4.0), ("x", 3.0) }, average.AdditionalReports.Single().Select(r => (r.Name, r.Values[0])));
            // An empty list gives null, while two empty reports give an empty report.
            Assert.Null(Report.MakeAverage("Пусто", new List<Report>()));
            Assert.Empty(Report.MakeAverage("Пусто", new List<Report> { new Report("Пусто"), new Report("Пусто") }));
        }

        [Fact]
        public void GroupAveragingAndSortingByReportKind()
        {
            Report load = Rows("Загрузка устройств", Row("Пути", "a", 1), Row("Парки", "b", 5), Row("Пути", "c", 3));

            Report byGroup = load.MakeReportAveragingByGroup();
            Assert.Equal("Загрузка устройств - Усредненный по группам", byGroup.Name);
            // Each group becomes one row with an empty name. Пути averages (1 + 3) / 2 = 2, and
            // Парки keeps 5.
            Assert.Equal(new[] { ("Пути", "", 2.0), ("Парки", "", 5.0) }, byGroup.Select(r => (r.Group, r.Name, r.Values[0])));

            ReportMaker.SortReport(load);
            // Within Пути, c (3) moves ahead of a (1); the Парки row b (5) stays after them.
            Assert.Equal(new[] { "c", "a", "b" }, load.Select(r => r.Name));
            Report structure = Rows("\"Узкие места\" структуры", Row("g", "a", 1, 9, 1), Row("g", "b", 2, 0, 3));
            ReportMaker.SortReport(structure);
            // b moves ahead of a, even though a has the larger second value, 9.
            Assert.Equal(new[] { "b", "a" }, structure.Select(r => r.Name));
            Report volume = Rows("Объемные показатели", Row("g", "a", 1), Row("g", "b", 2));
            ReportMaker.SortReport(volume);
            // Объемные показатели keeps its input order rather than sorting by value.
            Assert.Equal(new[] { "a", "b" }, volume.Select(r => r.Name));
        }

        private static string Dump(BraleNex.BraleNex session)
        {
            // Flattens a report into its name line, then one line per row, then its additional
            // reports recursively.
            IEnumerable<string> Lines(Report report) => new[] { report.Name }
                .Concat(report.Select(r => r.Group + "|" + r.Name + "|" + r.Text + "|" + string.Join(";", r.Values)))
                .Concat(report.AdditionalReports.SelectMany(Lines));
            // Each run gets a header line of its scalar results, followed by all its report lines.
            // Two sessions match only if every value matches.
            return string.Join("\n", session.reports.SelectMany(run =>
                new[] { (run.FileName ?? "") + "|" + run.DayCount + "|" + run.isBadRun + "|" + run.BadTrainsCount + "|" + run.VagonDelayForStation + "|" + run.RundomNumberGeneratorFirstNumber }
                .Concat(run.reports.SelectMany(Lines))));
        }

        private static XmlDocument Save(BraleNex.BraleNex session)
        {
            XmlDocument doc = new XmlDocument();
            session.SaveToXml(doc.AppendChild(doc.CreateElement("BraleNex")));
            return doc;
        }

        [Fact]
        public void SavedSessionLoadsBackTheSame()
        {
            BraleNex.BraleNex session = new BraleNex.BraleNex();
            MakeReports(session, SampleRuns.Run(1), SampleRuns.Run(2));
            // Adds a row with no values, to check that an empty value list survives the round
            // trip.
            session.reports[1].reports[0].Add(new ReportRow("Прием", "Без значений", 0));
            XmlDocument saved = Save(session);

            BraleNex.BraleNex loaded = new BraleNex.BraleNex();
            loaded.LoadFromXml(saved.DocumentElement);

            // The loaded file names carry no folder, even though full paths were set. The window
            // stays -1, the default.
            Assert.Equal(("Пример", -1, -1, "settings.xml", "techprocess.xml"),
                (loaded.Station, loaded.startMinute, loaded.endMinute, loaded.reportSettingsFileName, loaded.techProcessFileName));
            Assert.Equal(new[] { "run1.IRW4", "run2.IRW4" }, loaded.irw4ReportFiles);
            Assert.Equal(3, loaded.reports.Count);
            Assert.Equal(Dump(session), Dump(loaded));
            // Saving the loaded session gives byte-identical XML.
            Assert.Equal(saved.OuterXml, Save(loaded).OuterXml);
        }
    }
}
