/*
 * Part of the tech process class that holds the station parameters, the operations tree and a
 * per-way table, and reads them from an XML node. A family of predicates classifies an operation
 * only by comparing its class name string against fixed name lists. The GetAll methods and
 * GetInsertableOperations use those predicates to split the loaded operations into subsets.
 * GetFixedThreads expands each direction's day schedules into one time-sorted list over a given
 * number of days. Loading rebuilds the tree, parameters and way table from child elements, while
 * saving writes the parameters and the way table.
 */
using System.Xml;
using System.Collections.Generic;

using TechProcessLoader.Clases;
using Additionals;

namespace TechProcessLoader
{
    public partial class TechProcess : IXmlSaveLoad
    {
         #region Свойства

        /// <summary>
        /// Created by LoadFromXml only when a StationParameters element is present; GetFixedThreads
        /// reads its directions, so it must be set before that call.
        /// </summary>
        public StationParameters stationParameters { get; set; }

        public InitialAllocation initialAllocation { get; set; }
        public PrioritetDeepTable prioritetDeepTable{ get; set; }

        /// <summary>
        /// Set by LoadFromXml from a TechProcessTree element; it is read both as a collection of
        /// operations keyed by id and through operationsByNameDictionary, so the query methods need
        /// it loaded first.
        /// </summary>
        public TechProcessTree techProcessTree{ get; set; }
        
        #endregion


        #region Конструкторы
        /// <summary>
        /// Leaves every property null; a caller must assign them or call LoadFromXml before using
        /// the query methods.
        /// </summary>
        public TechProcess()
        {
        }
        public TechProcess(XmlNode Node)
        {
            LoadFromXml(Node);
        }
        #endregion
        #region методы

        #region Состояние объекта и сереализация
        #region Функции работы с поездами и локомотивами
        /// <summary>
        /// Matching is exact and case-sensitive on className, so any name not listed, including a
        /// null className, gives false.
        /// </summary>
        public bool IsArrivalOperation(TechProcessOperation tpOperation)
        {   
            if (tpOperation.className == "TtpOper_Receiving" ||
                tpOperation.className == "TtpOper_Receiving2" ||
                tpOperation.className == "TtpOper_ReceivingTwoWays" ||
                tpOperation.className == "TrwReceiveSubProcess" ||
                tpOperation.className == "TrwArrivalBackSubProcess" ||
                tpOperation.className == "TrwArrivalHeadSubProcess")
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// The formation and decapsulation names here overlap with IsFormingOperation and
        /// IsDecapsulationOperation, so one operation can satisfy several of these predicates at
        /// once.
        /// </summary>
        public bool IsWithLocoGivingOperation(TechProcessOperation tpOperation)
        {
            if (tpOperation.className == "TtpOper_Decapsulation" ||
                         tpOperation.className == "TtpOper_DecapsulationWRoutes" ||
                         tpOperation.className == "TtpOper_TrainMove" ||
                         tpOperation.className == "TtpOper_TrainMove2" ||
                         tpOperation.className == "TtpOper_MoveTrainToGoodsFront" ||
                         tpOperation.className == "TtpOper_RemoveTrainFromGoodsFront" ||
                         tpOperation.className == "TtpOper_AdditionalDecapsulation" ||
                         tpOperation.className == "TtpOper_AdditionalDecapsulationWRoutes" ||
                         tpOperation.className == "TtpOper_Formation" ||
                         tpOperation.className == "TtpOper_FormationWRoutes" ||
                         tpOperation.className == "TtpOper_EndFormation" ||
                         tpOperation.className == "TtpOper_EndFormationWRoutes" ||
                         tpOperation.className == "TtpOper_Allocation2" ||
                         tpOperation.className == "TtpOper_Hook" ||
                         tpOperation.className == "TtpOper_Unhook")
                return true;

            return false;
        }

        /// <summary>
        /// The same three departure names are also accepted by IsChooseRouteOperation.
        /// </summary>
        public bool IsDepartureOperation(TechProcessOperation tpOperation)
        {
            if( tpOperation.className == "TtpOper_Departure" ||
                tpOperation.className == "TtpOper_DeparturePass" ||
                tpOperation.className == "TtpOper_Departure2")
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Includes both end-formation names, so every operation for which IsEndFormationOperation
        /// is true is also a forming operation.
        /// </summary>
        public bool IsFormingOperation(TechProcessOperation tpOperation)
        {
            if( tpOperation.className == "TtpOper_Formation" ||
                       tpOperation.className == "TtpOper_FormationWRoutes" ||
                       tpOperation.className == "TtpOper_EndFormation" ||
                       tpOperation.className == "TtpOper_EndFormationWRoutes")
                return true;

            return false;
        }

        public bool IsEndFormationOperation(TechProcessOperation tpOperation)
        {
            if (tpOperation.className == "TtpOper_EndFormation" ||
                tpOperation.className == "TtpOper_EndFormationWRoutes")
            {
                return true;
            }

            return false;
        }

        public bool IsDecapsulationOperation(TechProcessOperation tpOperation)
        {
            if (tpOperation.className == "TtpOper_Decapsulation" ||
                tpOperation.className == "TtpOper_DecapsulationWRoutes")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// GetInsertableOperations uses this test to send an insertable operation to the locomotive
        /// list rather than the train list; all eleven names also pass IsChooseRouteOperation.
        /// </summary>
        public bool IsLocoOnlyOperation(TechProcessOperation tpOperation)
        {
            if (tpOperation.className == "TtpOper_LokoReceiving2" ||
                        tpOperation.className == "TtpOper_LokoDeparture2" ||
                        tpOperation.className == "TtpOper_HLgiving" ||
                        tpOperation.className == "TtpOper_HLgiving2" ||
                        tpOperation.className == "TtpOper_LokoProsledovanie" ||
                        tpOperation.className == "TtpOper_TLGiving" ||
                        tpOperation.className == "TtpOper_TLGiving2" ||
                        tpOperation.className == "TtpOper_TLRemove" ||
                        tpOperation.className == "TtpOper_TLRemove2" ||
                        tpOperation.className == "TtpOper_LReserve" ||
                        tpOperation.className == "TtpOper_LReserve2")
                return true;
        
            return false;
        }

        /// <summary>
        /// Accepts the three TtpOper receiving names but not the Trw sub-process arrival names,
        /// plus all departure names, the train-move and goods-front names, and every
        /// locomotive-only name.
        /// </summary>
        public bool IsChooseRouteOperation(TechProcessOperation tpOperation)
        {
            if (tpOperation.className == "TtpOper_Receiving" ||
            tpOperation.className == "TtpOper_Receiving2" ||
            tpOperation.className == "TtpOper_ReceivingTwoWays" ||
            tpOperation.className == "TtpOper_Departure" ||
            tpOperation.className == "TtpOper_DeparturePass" ||
            tpOperation.className == "TtpOper_Departure2" ||
            tpOperation.className == "TtpOper_TrainMove" ||
            tpOperation.className == "TtpOper_TrainMove2" ||
            tpOperation.className == "TtpOper_MoveTrainToGoodsFront" ||
            tpOperation.className == "TtpOper_RemoveTrainFromGoodsFront" ||
            tpOperation.className == "TtpOper_LokoReceiving2" ||
            tpOperation.className == "TtpOper_LokoDeparture2" ||
            tpOperation.className == "TtpOper_HLgiving" ||
            tpOperation.className == "TtpOper_HLgiving2" ||
            tpOperation.className == "TtpOper_LokoProsledovanie" ||
            tpOperation.className == "TtpOper_TLGiving" ||
            tpOperation.className == "TtpOper_TLGiving2" ||
            tpOperation.className == "TtpOper_TLRemove" ||
            tpOperation.className == "TtpOper_TLRemove2" ||
            tpOperation.className == "TtpOper_LReserve" ||
            tpOperation.className == "TtpOper_LReserve2")
                return true;
            else
                return false;
        }
        /// <summary>
        /// Fills three caller-owned lists from the operations keyed by name; each list is cleared
        /// first, so anything it held before is discarded.
        /// </summary>
        public void GetInsertableOperations(List<TechProcessOperation> locoOperationList , List<TechProcessOperation> trainOperationList , List<TechProcessOperation> insertableMentorOperations)
        {
            locoOperationList.Clear();
            trainOperationList.Clear();
            insertableMentorOperations.Clear();
            foreach (var kvpTpOperation in techProcessTree.operationsByNameDictionary)
            {
                // A key qualifies when it contains a closing brace after an opening brace and has
                // no #Mentor tag. For example, in "A{x}" the '{' is at 1 and the '}' at 3, so it
                // passes, while "A}x{" fails because 3 is not below 1. A key with '}' but no '{'
                // also passes, since IndexOf returns -1.
                if (kvpTpOperation.Key.Contains("}") && kvpTpOperation.Key.IndexOf("{") < kvpTpOperation.Key.IndexOf("}") && !kvpTpOperation.Key.Contains("#Mentor"))
                {
                    if (IsLocoOnlyOperation(kvpTpOperation.Value))
                        locoOperationList.Add(kvpTpOperation.Value);
                    else
                        trainOperationList.Add(kvpTpOperation.Value);
                }
                else if (kvpTpOperation.Key.Contains("#Mentor"))
                {
                    insertableMentorOperations.Add(kvpTpOperation.Value);
                }
            }
        }
        /// <summary>
        /// Time offsets use 1440 per day, the number of minutes in a day, so thread times are
        /// treated as minutes from the start of the first day.
        /// </summary>
        public List<FixedThread> GetFixedThreads(int dayCount)
        {
            List<FixedThread> result = new List<FixedThread>();
            foreach (Direction direction in stationParameters.directions)
            {
                foreach (DaySchedule daySchedule in direction.schedule.dayScheduleList)
                {
                    foreach (FixedThread fixedThread in daySchedule.fixedThreadList)
                    {
                        // Threads whose operationId is -1 are skipped and never reach the result.
                        if (fixedThread.operationId != -1)
                        {
                            // Day 0 marks a thread that repeats daily, so it is copied once per
                            // day with offset 1440*i. For example, time 300 with dayCount 3 gives
                            // 300, 1740 and 3180, and a dayCount of zero or less adds no copies.
                            if (daySchedule.day == 0)
                            {
                                for (int i = 0; i < dayCount; i++)
                                {
                                    FixedThread newFixedThread = fixedThread.Clone();
                                    newFixedThread.time += 1440 * i;
                                    result.Add(newFixedThread);
                                }
                            }
                            else
                            {
                                // A thread on a numbered day occurs once, shifted so that day 1
                                // keeps its own time: time 300 on day 3 becomes 300 + 1440*2 =
                                // 3180. The day number is not compared with dayCount.
                                FixedThread newFixedThread = fixedThread.Clone();
                                newFixedThread.time += 1440 * (daySchedule.day - 1);
                                result.Add(newFixedThread);
                            }
                        }
                    }
                }
            }
            // Sorting by time merges the threads of all directions and days into one chronological
            // list. List.Sort is not stable, so threads with equal times may come out in any
            // order.
            result.Sort(delegate(FixedThread a, FixedThread b) { return a.time.CompareTo(b.time); });
            return result;
        }
        /// <summary>
        /// Filters the loaded tree with IsArrivalOperation into a new tree keyed by operation id.
        /// The three methods below follow the same pattern, each with its own predicate.
        /// </summary>
        public TechProcessTree GetAllArrivalOperations()
        {
            TechProcessTree allArrivalOperations = new TechProcessTree();
            foreach (TechProcessOperation tpOperation in techProcessTree.Values)
            {
                if(IsArrivalOperation(tpOperation))
                {
                    allArrivalOperations.Add(tpOperation.id, tpOperation);
                }
            }
            return allArrivalOperations;
        }
        public TechProcessTree GetAllDepartureOperations()
        {
            TechProcessTree allDepartureOperations = new TechProcessTree();
            foreach (TechProcessOperation tpOperation in techProcessTree.Values)
            {
                if(IsDepartureOperation(tpOperation))
                {
                    allDepartureOperations.Add(tpOperation.id, tpOperation);
                }
            }
            return allDepartureOperations;
        }
        public TechProcessTree GetAllDecapsulationOperations()
        {
            TechProcessTree allDecapsulationOperations = new TechProcessTree();
            foreach (TechProcessOperation tpOperation in techProcessTree.Values)
            {
                if (IsDecapsulationOperation(tpOperation))
                {
                    allDecapsulationOperations.Add(tpOperation.id, tpOperation);
                }
            }
            return allDecapsulationOperations;
        }
        public TechProcessTree GetAllEndFormationOperations()
        {
            TechProcessTree allEndFormationOperations = new TechProcessTree();
            foreach (TechProcessOperation tpOperation in techProcessTree.Values)
            {
                if (IsEndFormationOperation(tpOperation))
                {
                    allEndFormationOperations.Add(tpOperation.id, tpOperation);
                }
            }
            return allEndFormationOperations;
        }
        #endregion
        /// <summary>
        /// Maps a way id to the WagoonMin value from the FormationWayInfo element; LoadFromXml
        /// replaces it, so entries added before a load are lost.
        /// </summary>
        public Dictionary<int, int> formationWayInfoDictionary = new Dictionary<int, int>();
        /// <summary>
        /// Сохраняет в node
        /// </summary>
        public void SaveToXml(XmlNode node)
        {
            // The mirror of LoadFromXml for the parts that have savers; the operations tree has none.
            if (stationParameters != null)
                stationParameters.SaveToXml(XmlHelper.AddChildNodeToNode(node, "StationParameters"));
            // The FormationWayInfo element is written even when the dictionary is empty, and then
            // has no Way children.
            XmlNode wayInfoNode = XmlHelper.AddChildNodeToNode(node, "FormationWayInfo");
            foreach (KeyValuePair<int, int> wayInfo in formationWayInfoDictionary)
            {
                // Each entry becomes a Way element with WayId and WagoonMin attributes, the same
                // names LoadFromXml reads back.
                XmlNode wayNode = XmlHelper.AddChildNodeToNode(wayInfoNode, "Way");
                XmlHelper.SetAttributeValueForNode(wayNode, "WayId", wayInfo.Key.ToString());
                XmlHelper.SetAttributeValueForNode(wayNode, "WagoonMin", wayInfo.Value.ToString());
            }
        }
        /// <summary>
        /// Загружает из node
        /// </summary>
        public void LoadFromXml(XmlNode node)
        {
            // Only the way table is reset here. The tree and station parameters are replaced only
            // when their elements appear, and otherwise keep their earlier values.
            formationWayInfoDictionary = new Dictionary<int, int>();
            // Children are handled by element name in document order, and names not listed below
            // are ignored.
            foreach (XmlNode childNode in node.ChildNodes)
            {
                switch (childNode.Name)
                {
                    case "TechProcessTree":
                        {
                            techProcessTree = new TechProcessTree();
                            techProcessTree.Load(childNode);
                            break;
                        }
                    case "StationParameters":
                        {
                            // Passing this lets each station list refer back to the owning
                            // process.
                            stationParameters = new StationParameters(this);
                            stationParameters.LoadFromXml(childNode);
                            break;
                        }
                    case "FormationWayInfo":
                        {
                            foreach (XmlNode wayNode in childNode.ChildNodes)
                            {
                                // Assigning by index means a repeated WayId keeps the last value
                                // instead of throwing. Each read passes 0 as the default value.
                                formationWayInfoDictionary[XmlHelper.GetIntFromAttributeValue(wayNode, "WayId", 0)] = XmlHelper.GetIntFromAttributeValue(wayNode, "WagoonMin", 0);
                            }
                        }
                        break;
                }
            }
        }
        #endregion 
        #endregion
    }
}
