/*
 * Builds the sample RunFile for run k, keeping the stock counts in the bunkers consistent with the
 * protocol events that change them. Each bunker or index point is (count, minute), and the
 * matching event line carries the change as its Action. Only run 1 gets tact data and thus a .vdl
 * file.
 */
using System.Collections.Generic;

namespace StationReports.Tests
{
    /// <summary>
    /// The two-day sample runs of the example station (examples/data), made so that every report of
    /// examples/data/settings.xml gets rows in the default window, minutes 1440 to 2880. Run k
    /// receives 40 + 20k cars into the receiving park and leaves k trains unaccepted.
    /// </summary>
    public static class SampleRuns
    {
        public static RunFile Run(int k)
        {
            // For k = 1 this is 60 cars, so the receiving park goes from 50 to 110 at minute 1500
            // and from 110 to 80 at 1760.
            int arrived = 40 + 20 * k;
            // Seed is 100 + k, so each run writes a different seed pair into its headers.
            RunFile run = new RunFile { Seed = 100 + k, ProgramName = "Станция Пример" };
            run.Operations.Add((1, "Прибытие поездов нечетных путей", 30));
            run.Operations.Add((2, "Расформирование составов", 20));
            run.Operations.Add((3, "Окончание формирования составов", 20));
            run.Operations.Add((4, "Отправление поездов четных путей", 20));
            run.Operations.Add((5, "Перестановка составов", 10));
            // Operations 6 and 7 have names starting with '#' and MaxDelay 0. The second error
            // below refers to operation 7.
            run.Operations.Add((6, "#Снятие Прибытие поездов нечетных путей", 0));
            run.Operations.Add((7, "# НЛ Прибытие поездов нечетных путей", 0));
            // Both busy ranges fall inside the default window, minutes 1440 to 2880.
            run.Logs.Add(new LogRecord(1, 1, "Путь 1", (1500, 1600)));
            run.Logs.Add(new LogRecord(2, 1, "Путь 2", (1700, 1760)));
            run.Fixators.Add(new BuRecord(1, 1, false, "Стрелка 1"));
            // The rise by arrived at 1500 matches the Action of event 1's code 35 line. The drop
            // by 30 at 1760 matches the -30 of event 2's code 36 line.
            run.Bunkers.Add(new BuRecord(1, 200, false, "Приемный парк", (50, 0), (50 + arrived, 1500), (20 + arrived, 1760)));
            // Bunkers 2 and 3 reach k and 55k at minute 2000, the same amounts as event 6's two
            // lines, so run 0 leaves both at zero.
            run.Bunkers.Add(new BuRecord(2, 100, false, "Непринятые поезда", (k, 2000)));
            run.Bunkers.Add(new BuRecord(3, 1000, false, "Непринятые вагоны", (55 * k, 2000)));
            run.Bunkers.Add(new BuRecord(4, 200, false, "Погрузка", (10, 0), (110, 1600), (60, 2000)));
            // The index for bunker 4 repeats that bunker's points: +100 at 1600, as in event 3,
            // and -50 at 2000, as in event 4.
            run.Indexes.Add(new IndexRecord(4, 0, (10, 0), (110, 1600), (60, 2000)));
            run.Areas.Add((1, "Горка"));
            // Events are (time, location, busy, operation, event number). The shunting locomotive
            // is busy for operation 5 from minute 1500 until it is marked free at 1530.
            run.Locos.Add(new LocoRecord(1, 1, "Локомотив маневровый ТЭМ2",
                (0, 1, false, 0, 0), (1500, -1, true, 5, 4), (1510, 1, true, 5, 4), (1530, 1, false, 5, 4), (1600, -1, false, 5, 4)));
            run.Locos.Add(new LocoRecord(2, 2, "Локомотив поездной Поездной", (0, 1, false, 0, 0), (1490, -1, true, 1, 0)));
            run.Locos.Add(new LocoRecord(3, 2, "Локомотив поездной ВЛ80", (0, 1, false, 0, 0), (1990, -1, true, 4, 3)));
            run.Events.Add(new EventRecord(1, 1490, 1510, 12, 1,
                new LineRecord(0, 1, 1490, DelayIzZa: 8, DelayOn: 8),
                new LineRecord(9, 1, 1495, DelayIzZa: 3),
                new LineRecord(35, 1, 1500, Action: arrived)));
            run.Events.Add(new EventRecord(3, 1590, 1600, 4, 1, new LineRecord(35, 4, 1600, DelayIzZa: 4, Action: 100)));
            run.Events.Add(new EventRecord(2, 1700, 1760, 6, 1,
                new LineRecord(0, 2, 1700, DelayIzZa: 6),
                new LineRecord(36, 1, 1760, Action: -30)));
            run.Events.Add(new EventRecord(4, 1990, 2000, 0, 1, new LineRecord(36, 4, 2000, Action: -50)));
            run.Events.Add(new EventRecord(5, 1505, 1600, 5, 1,
                new LineRecord(100, 1, 1505),
                new LineRecord(0, 2, 1515, DelayIzZa: 5, DelayOn: 5),
                new LineRecord(101, 1, 1600)));
            run.Events.Add(new EventRecord(6, 2000, 2000, 0, 1,
                new LineRecord(35, 2, 2000, Action: k),
                new LineRecord(35, 3, 2000, Action: 55 * k)));
            // Errors fall at minutes 2100 and 2200, and the second has no lines.
            run.Errors.Add(new ErrorRecord(1, 2100, (0, 1, true), (2, 1, false)));
            run.Errors.Add(new ErrorRecord(7, 2200));
            // Only run 1 sets Tacts, so only it also writes a .vdl file. Its first variant is
            // marked executed and its second is not.
            if (k == 1)
                run.Tacts = new List<TactRecord>
                {
                    new TactRecord(1, new VariantRecord(true, new short[] { 1, 0, 0, 0 }, (0, 2, 7)),
                        new VariantRecord(false, new short[] { 2, 0, 0, 0 }, (2, 4, 1)))
                };
            return run;
        }
    }
}
