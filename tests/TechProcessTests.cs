/*
 * Checks the loading of the sample technological process from data/techprocess.xml beside the test
 * binaries. It covers the operation tree with its links and typed parameters, start conditions,
 * station parameters and situations, the selections TechProcess offers over them, and whether
 * saving and reloading gives the same XML. Every test loads a fresh TechProcess through Load, so
 * no objects are shared between tests. The expected values come straight from that sample file, so
 * changing the file means updating these assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Additionals;
using TechProcessLoader;
using Xunit;

namespace StationReports.Tests
{
    public class TechProcessTests
    {
        /// <summary>
        /// Resolved against AppContext.BaseDirectory, so the data folder has to be present in the
        /// test output directory.
        /// </summary>
        private static readonly string SampleFile = Path.Combine(AppContext.BaseDirectory, "data", "techprocess.xml");

        private static TechProcess Load()
        {
            return new TechProcess(XmlHelper.LoadDocument(SampleFile).DocumentElement);
        }

        /// <summary>
        /// Single makes the test fail if the operation has no parameter of type T, or more than
        /// one.
        /// </summary>
        private static T Param<T>(TechProcessOperation op) where T : TechProcessOperationParameter
        {
            return op.parameters.OfType<T>().Single();
        }

        [Fact]
        public void LoadReadsTreeParametersAndStationParameters()
        {
            TechProcess tp = Load();
            TechProcessTree tree = tp.techProcessTree;

            // The sample tree holds eight operations.
            Assert.Equal(8, tree.Count);
            Assert.Equal(new[] { 3, 2, 1 }, tree.prioritetDeeps);
            TechProcessOperation op = tree[1];
            Assert.Equal(("TtpOper_Receiving", false, 2, 1), (op.className, op.skipOnTeach, op.subProcessID, op.techProcessID));
            // Parent and child links are checked from both ends: operation 1 lists 2 and 3 as
            // children, and operation 2 holds that very object as its only parent.
            Assert.Equal(new[] { 2, 3 }, op.childs.Select(c => c.id));
            Assert.Same(op, tree[2].parents.Single());
            Assert.Equal((true, "Вход", "Приемный"), (op.waitAllEnters, op.startParks, op.endParks));
            Assert.Equal(new[] { 1, 2 }, op.compBeginTracks);
            Assert.Equal(new[] { 3 }, op.compEndTracks);
            Assert.Empty(op.locBeginTracks);
            Assert.Equal(new[] { 4, 5 }, op.locEndTracks);
            Assert.Equal((7, -1), (op.locRegFrom, op.locRegTo));
            Assert.Equal(2, op.parameters.stage);

            // The seventeen parameters of operation 1 are expected in this exact order.
            Assert.Equal(new[] { "OpDescription", "OpTime", "OpRoutesList", "OpStElementsList", "OpLocomotive", "OpBrigadesList",
                "OpCompositionsList", "OpGivingDestListWithLength", "OpCaptureCount", "OpGivingDestListWithDir", "OpSingleOrMultiTrack",
                "OpDestPercentList", "OpRoutesByParts", "OpAllocationParameters", "OpGroupDestination", "OpGroupWaysList", "OpAllocationTime" },
                op.parameters.Select(p => p.GetType().Name));
            OpDescription description = op.parameters.GetDescription();
            Assert.Equal(("Прибытие поездов нечетных путей", "Прием", true, 30, true, 20),
                (description.name, description.description, description.isUnique, description.maxDelay, description.withReconstruction, description.reconstructionDelay));
            Assert.Equal((10, 4), (Param<OpTime>(op).avg, Param<OpTime>(op).standartTimeID));
            Assert.Equal((12, true), (Param<OpRoutesList>(op).id, Param<OpRoutesList>(op).freeEndPoint));
            Assert.Equal(new[] { 4, 5 }, Param<OpStElementsList>(op).idList);
            Assert.True(Param<OpStElementsList>(op).elementIsFree);
            OpLocomotive locomotive = op.parameters.GetLocomotive();
            Assert.Equal((true, 15, true, 1), (locomotive.useParentLoc, locomotive.maxLocoDelay, locomotive.bMaxLocoDelay, locomotive.locomotives["Поездной"]));
            Assert.Equal(2, Param<OpBrigadesList>(op).brigades["ПТО"]);
            Assert.Equal(("Сборный", "Юг"), (Param<OpCompositionsList>(op).compositions[0].name, Param<OpCompositionsList>(op).compositions[0].destinations[0].name));
            Assert.Equal((true, 3, 2), (Param<OpGivingDestListWithLength>(op).takeAll, Param<OpGivingDestListWithLength>(op).max, Param<OpGivingDestListWithLength>(op).destinations[0].max));
            OpCaptureCount capture = Param<OpCaptureCount>(op);
            Assert.Equal((4, 3, true, true, true), (capture.max, capture.fullCapacityWithNorma, capture.bFullCapacityWithNorma, capture.all, capture.fullCapacity));
            Assert.False(Param<OpSingleOrMultiTrack>(op).isSingle);
            OpDestPercentList percents = Param<OpDestPercentList>(op);
            Assert.True(percents.advancedSetup);
            Assert.Equal(new[] { "Север" }, percents.descriptionList[0].fromDests);
            // Only the first toDests entry of each description is compared here. The parameter
            // round-trip test checks that each description has exactly one.
            Assert.Equal(new[] { ("Юг", 40), ("Депо", 60) }, percents.descriptionList.Select(d => (d.toDests[0].dest, d.toDests[0].percent)));
            OpRoutesByParts routes = Param<OpRoutesByParts>(op);
            Assert.Equal((true, 5), (routes.freeEndPoint, routes.low));
            Assert.Equal(new[] { (1, 2, 3, 9, 6, true), (2, 0, 0, 0, 0, false) }, routes.parts.Select(p => (p.id, p.variation, p.min, p.max, p.avg, p.stop)));
            Assert.Equal((3, "Юг"), (Param<OpAllocationParameters>(op).allocations[0].number, Param<OpAllocationParameters>(op).allocations[0].destinations[0]));
            Assert.Equal(("minUsed", 2), (Param<OpGroupDestination>(op).sOperator, Param<OpGroupDestination>(op).number));
            Assert.Equal(new[] { "Юг", "Депо" }, Param<OpGroupDestination>(op).destinations);
            Assert.False(Param<OpGroupWaysList>(op).max);
            Assert.Equal(new[] { 3, 5 }, Param<OpGroupWaysList>(op).wayGroups);
            Assert.Equal((4, 5), (Param<OpAllocationTime>(op).low, Param<OpAllocationTime>(op).items[0].max));
            // A parameter of an unknown kind is skipped.
            Assert.Equal("Окончание формирования", tree[3].parameters.GetDescription().name);
            // Operation 2 uses the simple form of the percent list, with a single description.
            Assert.False(Param<OpDestPercentList>(tree[2]).advancedSetup);
            Assert.Equal("Юг", Param<OpDestPercentList>(tree[2]).descriptionList.Single().toDests.Single().dest);

            TechProcessOperationStartConditions start = op.startConditions;
            Assert.Equal((true, TechProcessOperationStartConditions.ConditionType.integration, TechProcessOperationStartConditions.OnSchedule.Same),
                (start.always, start.conditionType, start.onSchedule));
            // modes is indexed 0 to 10, and only modes 1 and 2 are set for operation 1.
            Assert.Equal(new[] { 1, 2 }, Enumerable.Range(0, 11).Where(i => start.modes[i]));
            start = tree[2].startConditions;
            Assert.Equal((true, 15, 2, true, false), (start.displacement, start.displacementValue, start.displacementType, start.priNe, start.always));
            // Operation 2 starts by displacement and has no mode set at all.
            Assert.DoesNotContain(true, start.modes);

            StationParameters station = tp.stationParameters;
            Direction north = station.directions.Single();
            Assert.Equal(("Север", "С", 70, 8), (north.name, north.shortName, north.maxLength, north.trainsInterval));
            Assert.Equal(new[] { 4, 5 }, north.stElementsList.idList);
            // Schedules exist for days 0 and 2 only.
            Assert.Equal(new[] { 0, 2 }, north.schedule.dayScheduleList.Select(d => d.day));
            DaySchedule day0 = north.schedule.dayScheduleList[0];
            Assert.False(day0.isArrivingScheduleRandom);
            Assert.True(north.schedule.dayScheduleList[1].isArrivingScheduleRandom);
            Assert.Equal(new[] { (1, 600, 1), (2, 700, -1) }, day0.fixedThreadList.Select(t => (t.number, t.time, t.operationId)));
            Assert.Equal("Сборный", day0.fixedThreadList[0].composition.name);
            Assert.Equal((2, 2), (day0.scheduleByStreamList.low, day0.scheduleByStreamList[0].avg));
            // A destination is linked to its direction by reference. A destination with no
            // direction keeps null.
            Assert.Same(north, station.destinations.FindByName("Юг").direction);
            Assert.Null(station.destinations.FindByName("Запад").direction);
            Assert.Equal("Д", station.servicesList.FindByName("Депо").shortName);

            Situation situation = station.situations[0];
            Assert.Equal((1, "Основная", "Ночь", false), (situation.id, situation.name, situation.describe, situation.bDefault));
            Assert.Equal(new[] { 1, 2 }, situation.modes);
            Assert.True(station.situations[1].bDefault);
            // The first situation holds one sub-situation of each of the six kinds, in this order.
            Assert.Equal(new[] { typeof(OpsSituation), typeof(NextOpsSituation), typeof(PrevOpsSituation), typeof(WaysSituation), typeof(WagonSituation), typeof(LocoSituation) },
                situation.Select(s => s.GetType()));
            OpsSituation ops = (OpsSituation)situation[0];
            Assert.Equal((2, SubSituation.Connection.And, ">"), (ops.max, ops.connection, ops.compare));
            Assert.Equal(new[] { 1, 2 }, ops.identificators);
            // The third sub-situation has no connection.
            Assert.Equal(SubSituation.Connection.None, situation[2].connection);
            WaysSituation ways = (WaysSituation)situation[3];
            Assert.Equal((50, 3), (ways.maxWagoonCount, ways.wagoonWayArray.Single()));
            WagonSituation wagons = (WagonSituation)situation[4];
            Assert.Equal((false, 60, 4), (wagons.useDestination, wagons.maxWagoonCount, wagons.wagoonWayArray.Single()));
            // The destinations list holds both Destination and Service entries.
            Assert.IsType<Destination>(wagons.destinations[0]);
            Assert.IsType<Service>(wagons.destinations[1]);
            LocoSituation locos = (LocoSituation)situation[5];
            Assert.Equal(("Парк", "ТЭМ2:2"), (locos.parkName, locos.locomotives.Single()));
            // The expected park name and amount are the parts of "ТЭМ2:2" before and after the
            // colon. A locomotive with no compare sign gives an empty string.
            Assert.Equal(("ТЭМ2", "2", ">", ""), (locos.GetLocoParkName("ТЭМ2:2"), locos.GetLocoAmount("ТЭМ2:2"), locos.GetCompareSign("ТЭМ2"), locos.GetCompareSign("ВЛ80")));

            // The formation way pairs are expected in this order.
            Assert.Equal(new[] { (3, 10), (5, 20) }, tp.formationWayInfoDictionary.Select(p => (p.Key, p.Value)));
        }

        [Fact]
        public void SelectionsOverTheTree()
        {
            TechProcess tp = Load();

            // Arrival selection finds operation 1 and also operation 8, which shares its
            // description name.
            Assert.Equal(new[] { 1, 8 }, tp.GetAllArrivalOperations().Keys);
            Assert.Equal(new[] { 4 }, tp.GetAllDepartureOperations().Keys);
            Assert.Equal(new[] { 2 }, tp.GetAllDecapsulationOperations().Keys);
            Assert.Equal(new[] { 3 }, tp.GetAllEndFormationOperations().Keys);

            // A repeated description name finds the first operation; the later one keeps its name.
            Assert.Same(tp.techProcessTree[1], tp.techProcessTree.GetByName("Прибытие поездов нечетных путей"));
            Assert.Equal("Прибытие поездов нечетных путей", tp.techProcessTree[8].parameters.GetDescription().name);
            Assert.Null(tp.techProcessTree.GetByName("Нет такой"));

            var loco = new List<TechProcessOperation>();
            var train = new List<TechProcessOperation>();
            var mentor = new List<TechProcessOperation>();
            // The call fills each list with one operation, 5, 6 and 7 in turn. Operation 1 is
            // marked bySystem and appears in none of them.
            tp.GetInsertableOperations(loco, train, mentor);
            Assert.Equal(new[] { 5 }, loco.Select(o => o.id));
            Assert.Equal(new[] { 6 }, train.Select(o => o.id));
            Assert.Equal(new[] { 7 }, mentor.Select(o => o.id));
            Assert.Equal(new[] { TechProcessOperation.InsertableStatus.bySystem, TechProcessOperation.InsertableStatus.byUser, TechProcessOperation.InsertableStatus.byMentor },
                new[] { 1, 6, 7 }.Select(id => tp.techProcessTree[id].GetInsertableStatus()));

            // Day 0 repeats every day, day N is placed once on its day; threads without an operation are left out.
            Assert.Equal(new[] { (1, 600), (3, 1540), (1, 2040), (1, 3480) }, tp.GetFixedThreads(3).Select(t => (t.number, t.time)));
            // The day-0 thread at 600 reappears at 2040 and 3480, 1440 minutes apart. Its stored
            // time is still 600 afterwards, so GetFixedThreads does not shift the schedule's own
            // thread.
            Assert.Equal(600, tp.stationParameters.directions[0].schedule.dayScheduleList[0].fixedThreadList[0].time);

            SituationList situations = tp.stationParameters.situations;
            // The pairs cover both outcomes. With 3 as the first argument, the result is false for
            // 1 and true for 5.
            Assert.True(situations.CheckOpForMode(1, 1));
            Assert.True(situations.CheckOpForMode(2, 4));
            Assert.False(situations.CheckOpForMode(1, 3));
            Assert.False(situations.CheckOpForMode(3, 1));
            Assert.True(situations.CheckOpForMode(3, 5));

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<SubSituation name=\"Ситуация по погоде\" connection=\"And\" />");
            // A sub-situation name that RestoreFromXml does not know raises a plain Exception with
            // this message.
            Assert.Equal("Неизвестный тип подситуации", Assert.Throws<Exception>(() => SubSituation.RestoreFromXml(doc.DocumentElement, tp)).Message);
        }

        [Fact]
        public void SavedTechProcessLoadsBackTheSame()
        {
            TechProcess tp = Load();
            XmlDocument saved = new XmlDocument();
            // The saved copy, not the source file, is the reference, so the test checks that a
            // save and reload cycle is stable rather than that the file is reproduced.
            tp.SaveToXml(saved.AppendChild(saved.CreateElement("TechProcess")));

            TechProcess reloaded = new TechProcess(saved.DocumentElement);
            XmlDocument savedAgain = new XmlDocument();
            reloaded.SaveToXml(savedAgain.AppendChild(savedAgain.CreateElement("TechProcess")));

            // Comparing the two saves catches any field that saving writes but loading does not
            // read back.
            Assert.Equal(saved.OuterXml, savedAgain.OuterXml);
            // Besides the XML text, values are checked on the reloaded objects themselves.
            Assert.Equal(tp.formationWayInfoDictionary, reloaded.formationWayInfoDictionary);
            Assert.Equal(new[] { 4, 5 }, reloaded.stationParameters.directions[0].stElementsList.idList);
            Assert.Equal(new[] { 600, 700 }, reloaded.stationParameters.directions[0].schedule.dayScheduleList[0].fixedThreadList.Select(t => t.time));
            Assert.Equal(new[] { "Юг", "Депо" }, ((WagonSituation)reloaded.stationParameters.situations[0][4]).destinations.Select(d => d.name));
            Assert.Equal(2, ((OpsSituation)reloaded.stationParameters.situations[0][0]).max);
            Assert.Equal("Парк", ((LocoSituation)reloaded.stationParameters.situations[0][5]).parkName);
        }

        [Fact]
        public void SavedParametersLoadBackTheSame()
        {
            TechProcess tp = Load();
            XmlDocument source = XmlHelper.LoadDocument(SampleFile);
            // The XPath takes every child of block 1's Parameters element, the nodes operation 1's
            // parameters come from.
            XmlNodeList parameterNodes = source.SelectNodes("//Block[@BlockID='1']/Private/Parameters/*");
            XmlDocument doc = new XmlDocument();

            // Node i is paired with parameters[i], which lines up only while block 1 holds no
            // parameter kind that loading skips.
            for (int i = 0; i < parameterNodes.Count; i++)
            {
                // Each save goes into an element named like the source node, so GenerateFromXML
                // reads it back under the name the file used.
                XmlNode saved = doc.CreateElement(parameterNodes[i].Name);
                tp.techProcessTree[1].parameters[i].SaveToXml(saved);
                TechProcessOperationParameter reloaded = TechProcessOperationParameter.GenerateFromXML(saved);
                XmlNode savedAgain = doc.CreateElement(parameterNodes[i].Name);
                reloaded.SaveToXml(savedAgain);
                Assert.Equal(saved.OuterXml, savedAgain.OuterXml);

                // Kinds with nested lists also get checks on the reloaded values. Other kinds rely
                // on the XML comparison alone.
                switch (reloaded)
                {
                    case OpRoutesByParts routes:
                        Assert.Equal(new[] { true, false }, routes.parts.Select(p => p.stop));
                        break;
                    case OpDestPercentList percents:
                        Assert.Equal(new[] { 1, 0 }, percents.descriptionList.Select(d => d.fromDests.Count));
                        Assert.Equal(new[] { "Юг", "Депо" }, percents.descriptionList.Select(d => d.toDests.Single().dest));
                        break;
                    case OpStElementsList elements:
                        Assert.Equal(new[] { 4, 5 }, elements.idList);
                        Assert.True(elements.elementIsFree);
                        break;
                }
            }
        }
    }
}
