/*
 * xUnit tests for the IRW4 run loader and the element queries built on it. Sample writes a run
 * file with every block to a temporary folder and RunReportInfo loads it back. The tests then
 * check each block, the cross-links from protocol lines to elements, and the Bu value, sum, busy
 * and loco-idle calculations. Error tests check the messages for bad extensions, missing files,
 * truncated files and unknown numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CyveniaIRW4Loader;
using Xunit;

namespace StationReports.Tests
{
    public class CyveniaIRW4LoaderTests
    {
        /// <summary>
        /// The version and the presence of the VDL tact block can be switched to test the
        /// older-format cases.
        /// </summary>
        private static RunFile Sample(string version = "26", bool withVdl = true)
        {
            // The period is 100 minutes, so the per-minute busy arrays cover minutes 0 to 99.
            RunFile run = new RunFile { Version = version, Period = 100, Seed = 7, ProgramName = "Станция Тест" };
            run.Operations.Add((1, "Прибытие поездов", 30));
            run.Operations.Add((2, "Отправление поездов", 15));
            // Each interval includes its start and excludes its end: (10, 20) marks minutes 10 to
            // 19, and (95, 100) marks minutes 95 to 99.
            run.Logs.Add(new LogRecord(1, 10, "Путь 1", (10, 20)));
            run.Logs.Add(new LogRecord(2, 0, "Путь 2", (0, 3), (95, 100)));
            run.Fixators.Add(new BuRecord(1, 1, false, "Фиксатор 1"));
            run.Fixators.Add(new BuRecord(2, 1, true, "Фиксатор 2"));
            // As the test reads them back, the pairs give value 3 at time 10 and value 5 at time
            // 30. The index times 20, 25 and 40 then appear in the series, carrying the value in
            // force at that time.
            run.Bunkers.Add(new BuRecord(1, 50, false, "Парк А", (5, 30), (3, 10)));
            run.Bunkers.Add(new BuRecord(2, 10, true, "Парк Б"));
            run.Indexes.Add(new IndexRecord(1, 0, (2, 20), (6, 25), (1, 30)));
            run.Indexes.Add(new IndexRecord(1, 1, (4, 40)));
            run.Areas.Add((1, "Район 1"));
            run.Areas.Add((2, "Район 2"));
            // Each tuple is (time, location, busy, operation number, protocol event number), as
            // asserted for loco[1].
            run.Locos.Add(new LocoRecord(1, 1, "Локомотив маневровый ТЭМ2", (0, 1, false, 0, 0), (28, -1, true, 2, 1)));
            run.Locos.Add(new LocoRecord(2, 2, "Локомотив поездной ВЛ80"));
            // The event's 3 is the enter number of its first lines. The code-128 line carrying 7
            // switches itself and every later line to 7. Codes 35, 32 and 36 go to park 1, code 9
            // to fixator 2, and code 0 to log 1.
            run.Events.Add(new EventRecord(1, 10, 20, 5, 3,
                new LineRecord(0, 1, 10, DelayIzZa: 2, DelayOn: 4),
                new LineRecord(35, 1, 12, Action: 4),
                new LineRecord(128, 7, 13),
                new LineRecord(32, 1, 14, Action: 5),
                new LineRecord(9, 2, 15),
                new LineRecord(36, 1, 18, Action: -2)));
            // Code 100 at minute 28 and code 101 at minute 33 bracket the lines that count as loco
            // idle. Lines with codes 0, 1 and 2 on log 2 carry the delays read by the
            // busy-by-delay query.
            run.Events.Add(new EventRecord(2, 30, 40, 0, 1,
                new LineRecord(100, 1, 28),
                new LineRecord(0, 2, 28, DelayOn: 5),
                new LineRecord(101, 1, 33),
                new LineRecord(1, 2, 35, DelayOn: 3),
                new LineRecord(2, 2, 98, DelayOn: 5)));
            run.Errors.Add(new ErrorRecord(1, 50, (0, 1, true), (4, 9, true), (2, 1, false)));
            // The third value loads as NextOperationTimeShift.
            run.SpecialRecords.Add((0, 0, 7));
            run.SpecialRecords.Add((1, 0, 8));
            run.Additional.Add(new AdditionalRecord(false, 0, (1, "Поезд принят")));
            // Only the second additional record is marked deleted.
            run.Additional.Add(new AdditionalRecord(true, 1));
            if (withVdl)
                run.Tacts = new List<TactRecord>
                {
                    new TactRecord(1, new VariantRecord(true, new short[] { 1, 2, 3, 4 }, (0, 1, 3), (7, 2, 1)),
                        new VariantRecord(false, new short[] { 5, 6, 7, 8 })),
                    new TactRecord(2)
                };
            return run;
        }

        private static RunReportInfo Load(RunFile run, string name = "run1.IRW4")
        {
            // A fresh folder per call; name controls the FileName that the loaded run reports.
            string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
            run.Write(file);
            return new RunReportInfo(file);
        }

        [Fact]
        public void LoadReadsEveryBlockOfTheRun()
        {
            RunReportInfo info = Load(Sample());

            Assert.Equal("run1.IRW4", info.FileName);
            Assert.Equal(26, info.Description.FormatVersion);
            Assert.Equal(100, info.Description.Period);
            Assert.Equal(7, info.Description.RundomNumberSeriesCode);
            Assert.Equal("Станция Тест", info.Description.ProgramName);
            Assert.Equal(new[] { "Прибытие поездов", "Отправление поездов" }, info.OperationList.Select(o => o.Name));
            Assert.Equal(new[] { 30, 15 }, info.OperationList.Select(o => o.MaxDelay));

            Log log1 = info.LogList.GetByNumber(1);
            Assert.Equal(("Путь 1", 10), (log1.Name, log1.BuNumber));
            Assert.Equal(Enumerable.Range(10, 10), Enumerable.Range(0, 100).Where(m => log1.BusyByMinute[m]));
            Assert.Equal(new[] { 0, 1, 2, 95, 96, 97, 98, 99 }, Enumerable.Range(0, 100).Where(m => info.LogList[1].BusyByMinute[m]));

            Assert.Equal(new[] { "Фиксатор 1", "Фиксатор 2" }, info.FixatorList.Select(f => f.Name));
            Assert.Equal(1, info.FixatorList.PartialElmsCount);
            Bu park = info.BunkerList.GetByNumber(1);
            Assert.Equal(("Парк А", 50, false), (park.Name, park.Size, park.IsPartial));
            Assert.Equal(new[] { (10, 3), (20, 3), (25, 3), (30, 5), (40, 5) }, park.Select(v => (v.Time, v.Value)));
            Assert.Equal(new[] { 0, 1 }, park.IndexList.Select(i => i.Number));
            // An index query on an element without index records gives 0, as for an unknown index.
            Assert.Equal(0, info.BunkerList.GetByNumber(2).GetValue(50, 0));

            Assert.Equal(new[] { "Район 1", "Район 2" }, info.LocoList.AreaList.Select(a => a.Name));
            Loco loco = info.LocoList.GetByNumber(1);
            Assert.Equal(("Локомотив маневровый ТЭМ2", 1), (loco.Name, loco.GroupNumber));
            Assert.Equal((28, -1, true, 2, 1), (loco[1].Time, loco[1].Location, loco[1].Busy, loco[1].OperationNumber, loco[1].ProtocolEventNumber));
            Assert.Empty(info.LocoList.GetByNumber(2));

            ProtocolEvent first = info.Protocol.EventList[0];
            Assert.Equal((1, 10, 20, 5), (first.OperationNumber, first.Start, first.Finish, first.FullDelay));
            Assert.Equal(new[] { 3, 3, 7, 7, 7, 7 }, first.LineList.Select(l => l.EnterNumber));
            // Protocol lines are shared by reference with the elements they touch, not copied.
            Assert.Same(first.LineList[0], log1.EventLineList[0]);
            Assert.Equal(new[] { 35, 32, 36 }, park.EventLineList.Select(l => (int)l.Code));
            Assert.Same(first.LineList[4], info.FixatorList.GetByNumber(2).EventLineList.Single());
            // Log 2 receives the three lines of event 2 that name it.
            Assert.Equal(3, info.LogList.GetByNumber(2).EventLineList.Count);

            ProtocolErrorEvent error = info.Protocol.ErrorEventList.Single();
            Assert.Equal(new[] { (CyveniaElementType.Log, 1, true), (CyveniaElementType.Bu, 1, false) },
                error.LineList.Select(l => (l.ElementType, l.ElementNumber, l.MainReason)));
            Assert.Equal(new[] { 7, 8 }, info.Protocol.SpecialRecordList.Select(r => r.NextOperationTimeShift));
            Assert.Equal("Поезд принят", info.AdditionalProtocol[0].Single().Text);
            Assert.True(info.AdditionalProtocol[1].IsDeleted);

            Assert.Equal("VDL", info.vdlDescription.sId);
            VDLVariant executed = info.vdlTactList[0].variantList[0];
            Assert.Equal(new[] { 1, 2, 3, 4 }, executed.id);
            Assert.Equal(1, executed.executed);
            Assert.Equal(new[] { (CyveniaElementType.Log, 1, 3), (CyveniaElementType.undefined, 2, 1) },
                executed.reasonList.Select(r => (r.elementType, r.elementNumber, r.delayIsZa)));
            Assert.Equal(0, info.vdlTactList[0].variantList[1].executed);
            Assert.Empty(info.vdlTactList[1].variantList);
        }

        [Fact]
        public void VersionBefore26HasNoMaxDelayAndRunWithoutVdlHasNone()
        {
            RunReportInfo info = Load(Sample("25", withVdl: false));

            // Before version 26, MaxDelay is not read and defaults to -1. Without tacts, both VDL
            // fields stay null.
            Assert.Equal(new[] { -1, -1 }, info.OperationList.Select(o => o.MaxDelay));
            Assert.Equal("Путь 1", info.LogList[0].Name);
            Assert.Null(info.vdlDescription);
            Assert.Null(info.vdlTactList);
        }

        [Fact]
        public void LoaderRefusesWrongMissingAndTruncatedFiles()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string text = Path.Combine(folder, "run.txt");
            File.WriteAllText(text, "");
            // The loader signals each problem with a plain Exception whose message names the
            // cause.
            Assert.StartsWith("Расширение переданного файла", Assert.Throws<Exception>(() => new RunReportInfo(text)).Message);
            Assert.StartsWith("Файл не найден", Assert.Throws<Exception>(() => new RunReportInfo(Path.Combine(folder, "none.IRW4"))).Message);

            string file = Path.Combine(folder, "cut.IRW4");
            Sample().Write(file);
            using (FileStream fs = new FileStream(file, FileMode.Open))
                fs.SetLength(300);
            Assert.StartsWith("Ошибка чтения файла", Assert.Throws<Exception>(() => new RunReportInfo(file)).Message);
        }

        [Fact]
        public void BuSeriesQueries()
        {
            Bu bu = new Bu();
            bu.Add(new ValueByTime(null, 3, 5));
            bu.Add(new ValueByTime(null, 7, 10));
            bu.Add(new ValueByTime(null, 2, 10));

            // Before the first entry the value is 0. At time 10 the later entry, 2, wins over 7.
            Assert.Equal(0, bu.GetValue(4));
            Assert.Equal(3, bu.GetValue(9));
            Assert.Equal(2, bu.GetValue(10));
            // GetLastValue(t) gives the value in force before t: 3 before 10, and 2 before 11.
            Assert.Equal(3, bu.GetLastValue(10));
            Assert.Equal(2, bu.GetLastValue(11));
            // The maximum includes 7, although 2 replaces it at the same time.
            Assert.Equal(7, bu.GetMaxValue());
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 3, 3, 3, 3, 3, 2, 2 }, bu.GetValuesByTime(12));
            Assert.Equal(0, new Bu().GetLastValue(10));

            // A missing time is inserted with the value then in force: 7 gets 3, 1 gets 0 and 20
            // gets 2. The existing time 10 is left alone.
            bu.CreateIfNotExist(7);
            bu.CreateIfNotExist(10);
            bu.CreateIfNotExist(1);
            bu.CreateIfNotExist(20);
            Assert.Equal(new[] { (1, 0), (5, 3), (7, 3), (10, 7), (10, 2), (20, 2) }, bu.Select(v => (v.Time, v.Value)));
        }

        [Fact]
        public void PlusAndMinusSumsOfElementAndIndex()
        {
            Bu park = Load(Sample()).BunkerList.GetByNumber(1);
            int count = -1;

            // The whole element sums the actions of its change lines; code 32 is not a change.
            Assert.Equal(4, park.GetPlusSumm(0, 100, -1, ref count));
            Assert.Equal(1, count);
            Assert.Equal(2, park.GetMinusSumm(0, 100, -1, ref count));
            Assert.Equal(1, count);
            Assert.Equal(0, park.GetPlusSumm(13, 100, -1, ref count));
            Assert.Equal(0, count);

            // An index sums the steps of its own series, starting from the value before the window.
            Assert.Equal(6, park.GetPlusSumm(0, 100, 0, ref count));
            Assert.Equal(2, count);
            Assert.Equal(5, park.GetMinusSumm(0, 100, 0, ref count));
            Assert.Equal(1, count);
            Assert.Equal(4, park.GetPlusSumm(21, 100, 0, ref count));
            Assert.Equal(1, count);
            Assert.Equal(0, park.GetValue(50, 9));
        }

        [Fact]
        public void BusyByDelayAndLocoIdle()
        {
            RunReportInfo info = Load(Sample());

            // DelayOn marks minutes from the line's time: 28 + 5 gives 28 to 32, and 35 + 3 gives
            // 35 to 37. The line at 98 is cut at the period, giving 98 and 99.
            bool[] busy = info.LogList.GetByNumber(2).GetBusyByDelByMinute();
            Assert.Equal(new[] { 28, 29, 30, 31, 32, 35, 36, 37, 98, 99 }, Enumerable.Range(0, 100).Where(m => busy[m]));

            // Only lines between code 100 and code 101 count, and only their part from startMinute on.
            ProtocolEvent e = info.Protocol.EventList[1];
            // The only bracketed line covers 28 to 33. From minute 30, 33 - 30 = 3 minutes are
            // left; from minute 40, none are.
            Assert.Equal(5, e.GetLocoIdle(0));
            Assert.Equal(3, e.GetLocoIdle(30));
            Assert.Equal(0, e.GetLocoIdle(40));
        }

        [Fact]
        public void EventLineCodeKinds()
        {
            // Each pair checks a boundary of a code range: 8 is a log code but 9 is not, and
            // likewise 17/18, 127/66, 52/50 and 108/105.
            Assert.True(ProtocolEventLineCode.IsLogCode(8));
            Assert.False(ProtocolEventLineCode.IsLogCode(9));
            Assert.True(ProtocolEventLineCode.IsFixCode(17));
            Assert.False(ProtocolEventLineCode.IsFixCode(18));
            Assert.True(ProtocolEventLineCode.IsBuCode(127));
            Assert.False(ProtocolEventLineCode.IsBuCode(66));
            Assert.True(ProtocolEventLineCode.IsBuChangeCode(52));
            Assert.False(ProtocolEventLineCode.IsBuChangeCode(50));
            Assert.True(ProtocolEventLineCode.IsLocoCode(108));
            Assert.False(ProtocolEventLineCode.IsLocoCode(105));
            Assert.Equal(ProtocolEventLineCode.GetById(11), ProtocolEventLineCode.GetById(32));
            // An unknown code gives "???" instead of throwing.
            Assert.Equal("???", ProtocolEventLineCode.GetById(6));
        }

        [Fact]
        public void ListsReportMissingItems()
        {
            RunReportInfo info = Load(Sample());

            // With false, unknown numbers and names give null. The default throws an Exception
            // naming the kind of item and the key.
            Assert.Null(info.OperationList.GetByNumber(9, false));
            Assert.Null(info.OperationList.GetByName("Нет", false));
            Assert.Equal("Не найдено операции с номером:9", Assert.Throws<Exception>(() => info.OperationList.GetByNumber(9)).Message);
            Assert.Equal("Не найдено операции с именем:Нет", Assert.Throws<Exception>(() => info.OperationList.GetByName("Нет")).Message);
            Assert.Throws<Exception>(() => info.LogList.GetByNumber(9));
            Assert.Equal("Не найдено бункерного элемента с номером:9", Assert.Throws<Exception>(() => info.BunkerList.GetByNumber(9)).Message);
            Assert.Equal("Не найдено фиксатора с номером:9", Assert.Throws<Exception>(() => info.FixatorList.GetByNumber(9)).Message);
            Assert.Throws<Exception>(() => info.LocoList.GetByNumber(9));
        }
    }
}
