using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Additionals;
using TechProcessLoader.Clases;

namespace TechProcessLoader
{
    /// <summary>
    /// Параметр для операции выдачи поездов с длинной
    /// </summary>
    public class OpGivingDestListWithLength : TechProcessOperationParameter
    {
        public bool takeAll { get; set; }//кол-во выдаваемых поездов равно числу маршрутов отправления?
        public int min { get; set; }//минимально выдаваемых
        public int max { get; set; }//максимально выдаваемых
        public List<OpGivingDest> destinations { get; set; }//список возможных назначений

        public override void LoadFromXml(XmlNode Node)
        {
            takeAll = XmlHelper.GetBoolFromAttributeValue(Node, "TakeAll", false);
            min = XmlHelper.GetIntFromAttributeValue(Node, "Min", 0);
            max = XmlHelper.GetIntFromAttributeValue(Node, "Max", 0);
            // Every child node becomes a destination, whatever its name, because the node name is
            // not checked here.
            foreach (XmlNode subNode in Node.ChildNodes)//загрузка списка назначений
            {
                OpGivingDest od = new OpGivingDest();
                od.LoadFromXml(subNode);
                destinations.Add(od);
            }
        }

        public override void SaveToXml(XmlNode node)
        {
            // The base call writes nothing, but it is kept so that any shared attributes added
            // later are written for every parameter.
            base.SaveToXml(node);
            XmlHelper.SetAttributeValueForNode(node, "TakeAll", takeAll.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Min", min.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Max", max.ToString());
            foreach (OpGivingDest od in destinations)
            {
                // Children are written as GivingDestination nodes. LoadFromXml reads all children
                // regardless of their name.
                XmlNode newNode = XmlHelper.AddChildNodeToNode(node, "GivingDestination");
                od.SaveToXml(newNode);
            }
        }

        public OpGivingDestListWithLength()
        {
            destinations = new List<OpGivingDest>();
        }
    }

    /// <summary>
    /// Назначение для операций выдачи
    /// </summary>
    public class OpGivingDest : IXmlSaveLoad
    {
        public String name { get; set; }//куда выдаётся
        public int max { get; set; }//макс. кол-во 
        public int min { get; set; }//мин. кол-во

        public void SaveToXml(XmlNode node)
        {
            XmlHelper.SetAttributeValueForNode(node, "Destination", name);
            XmlHelper.SetAttributeValueForNode(node, "Max", max.ToString());
            XmlHelper.SetAttributeValueForNode(node, "Min", min.ToString());
        }

        public void LoadFromXml(XmlNode node)
        {
            name = XmlHelper.GetStringFromAttributeValue(node, "Destination", "");
            max = XmlHelper.GetIntFromAttributeValue(node, "Max", 0);
            min = XmlHelper.GetIntFromAttributeValue(node, "Min", 0);
        }

    }

    /// <summary>
    /// Параметр группы направлений
    /// </summary>
    public class OpGroupDestination : TechProcessOperationParameter
    {
        public String sOperator { get; set; }//оператор, по которому выбирается направление (minUsed, freeEndPoint, randomer)
        /// <summary>
        /// Zero or less means that all destinations are grouped, as the field comment says.
        /// </summary>
        public int number { get; set; }//количество группируемых назначений (если больше нуля, иначе - все)
        public List<string> destinations { get; set; }//список назначений
        public override void LoadFromXml(XmlNode Node)
        {
            sOperator = XmlHelper.GetStringFromAttributeValue(Node, "Operator", "");
            number = XmlHelper.GetIntFromAttributeValue(Node, "Number", 0);
            // Every child node adds one name. A child without Name adds an empty string.
            foreach (XmlNode subNode in Node.ChildNodes)
            {
                destinations.Add(XmlHelper.GetStringFromAttributeValue(subNode, "Name", ""));
            }
        }

        public override void SaveToXml(XmlNode node)
        {
            base.SaveToXml(node);
            XmlHelper.SetAttributeValueForNode(node, "Operator", sOperator);
            XmlHelper.SetAttributeValueForNode(node, "Number", number.ToString());
            foreach (string d in destinations)
            {
                XmlNode newNode = XmlHelper.AddChildNodeToNode(node, "Destination");
                XmlHelper.SetAttributeValueForNode(newNode, "Name", d);
            }
        }

        public OpGroupDestination()
        {
            destinations = new List<string>();
        }
    }

    /// <summary>
    /// Параметр группы путей
    /// </summary>
    public class OpGroupWaysList : TechProcessOperationParameter
    {
        public bool max { get; set; }//использовать или ли максимальный номер пути в группе
        public int[] wayGroups { get; set; }//номера путей
        /// <summary>
        /// Вытаскивание из строкового представления информации об очередности загрузки путей
        /// </summary>
        /// <param name="s"></param>
        private void RestoreWayGroupsFromString(string s)
        {
            List<int> workingList = new List<int>();
            // Parts that are not integers are skipped quietly. Example: "3,x,5" gives {3,5}.
            foreach (string part in s.Split(new char[] { ',' }))
            {
                int tmpValue = 0;
                if (int.TryParse(part, out tmpValue))
                    workingList.Add(tmpValue);
                // wayGroups is assigned inside the loop, after each part. An empty attribute still
                // produces one empty part, so the array becomes empty instead of staying null.
                wayGroups = workingList.ToArray();
            }
        }

        public override void LoadFromXml(XmlNode Node)
        {
            max = XmlHelper.GetBoolFromAttributeValue(Node, "Max", true);
            // Max defaults to true when the attribute is missing.
            RestoreWayGroupsFromString(XmlHelper.GetStringFromAttributeValue(Node, "WayGroups", ""));
        }

        public override void SaveToXml(XmlNode node)
        {
            base.SaveToXml(node);
            XmlHelper.SetAttributeValueForNode(node, "Max", max.ToString());
            XmlHelper.SetAttributeValueForNode(node, "WayGroups", wayGroups.ToSeparatedString(','));
        }
    }

    /// <summary>
    /// Параметры операции использования локомотивов
    /// </summary>
    public class OpLocomotive : TechProcessOperationParameter
    {
        public bool useParentLoc { get; set; }//использовать ли локомотивы от предыдущей операции
        public int maxLocoDelay { get; set; }//какое максимальное время ожидания локомотива
        public bool bMaxLocoDelay { get; set; }//действует ли ограничение времени ожидания локомотива
        public Dictionary<string, int> locomotives { get; set; }//список типов локомотивов и количество требуемых локомотивов
        public override void LoadFromXml(XmlNode Node)
        {
            useParentLoc = XmlHelper.GetBoolFromAttributeValue(Node, "UseParentLoc", false);
            maxLocoDelay = XmlHelper.GetIntFromAttributeValue(Node, "MaxLocoDelay", 0);
            // This flag is stored as "1" or "0" and not as a bool string. Any number other than 1
            // reads as false.
            bMaxLocoDelay = XmlHelper.GetIntFromAttributeValue(Node, "bMaxLocoDelay", 0) == 1;
            foreach (XmlNode subNode in Node.ChildNodes)
            {
                // Two locomotive nodes with the same Name throw here. The exception ends this
                // parameter's loading at that node.
                locomotives.Add(XmlHelper.GetStringFromAttributeValue(subNode, "Name", ""),
                    XmlHelper.GetIntFromAttributeValue(subNode, "NumberUsed", 0));
            }
        }

        public override void SaveToXml(XmlNode node)
        {
            base.SaveToXml(node);
            XmlHelper.SetAttributeValueForNode(node, "UseParentLoc", useParentLoc.ToString());
            XmlHelper.SetAttributeValueForNode(node, "MaxLocoDelay", maxLocoDelay.ToString());
            XmlHelper.SetAttributeValueForNode(node, "bMaxLocoDelay", bMaxLocoDelay ? "1" : "0");
            foreach (KeyValuePair<string, int> kvp in locomotives)
            {
                // Child node names must match what LoadFromXml reads, and that method takes every
                // child, so no other nodes may be added under this one.
                XmlNode newNode = XmlHelper.AddChildNodeToNode(node, "OperationLocomotive");
                XmlHelper.SetAttributeValueForNode(newNode, "Name", kvp.Key);
                XmlHelper.SetAttributeValueForNode(newNode, "NumberUsed", kvp.Value.ToString());
            }
        }

        public OpLocomotive()
        {
            locomotives = new Dictionary<string, int>();
        }
    }

    /// <summary>
    /// Параметры операции построения маршрута по частям
    /// </summary>
    public class OpRoutesByParts : TechProcessOperationParameter
    {
        public bool freeEndPoint { get; set; }//необходимо ли находить конечную точку
        public int low { get; set; }//время после нахождения маршрута в течение которого поезд должен покинуть станцию
        public List<OpRoutePart> parts { get; set; }//список желательных отрезков маршрута
        public override void LoadFromXml(XmlNode Node)
        {
            // FreeEndPoint is read as an integer 1 or 0, unlike OpRoutesList, which reads it as a
            // bool.
            freeEndPoint = XmlHelper.GetIntFromAttributeValue(Node, "FreeEndPoint", 0) == 1;
            low = XmlHelper.GetIntFromAttributeValue(Node, "Low", 0);
            foreach (XmlNode subNode in Node.ChildNodes)//перебираем отрезки пути
            {
                OpRoutePart prt = new OpRoutePart();
                prt.id = XmlHelper.GetIntFromAttributeValue(subNode, "ID", 0);
                prt.variation = XmlHelper.GetIntFromAttributeValue(subNode, "Variation", 0);
                prt.min = XmlHelper.GetIntFromAttributeValue(subNode, "MinTime", 0);
                prt.max = XmlHelper.GetIntFromAttributeValue(subNode, "MaxTime", 0);
                prt.avg = XmlHelper.GetIntFromAttributeValue(subNode, "AvgTime", 0);
                // Stop is read as an integer equal to 1, as SaveToXml writes it.
                prt.stop = XmlHelper.GetIntFromAttributeValue(subNode, "Stop", 0) == 1;
                parts.Add(prt);
            }
        }

        public override void SaveToXml(XmlNode node)
        {
            base.SaveToXml(node);
            XmlHelper.SetAttributeValueForNode(node, "FreeEndPoint", freeEndPoint ? "1" : "0");
            XmlHelper.SetAttributeValueForNode(node, "Low", low.ToString());
            foreach (OpRoutePart prt in parts)
            {
                XmlNode newNode = XmlHelper.AddChildNodeToNode(node, "RoutePart");
                XmlHelper.SetAttributeValueForNode(newNode, "ID", prt.id.ToString());
                XmlHelper.SetAttributeValueForNode(newNode, "Variation", prt.variation.ToString());
                XmlHelper.SetAttributeValueForNode(newNode, "MinTime", prt.min.ToString());
                XmlHelper.SetAttributeValueForNode(newNode, "MaxTime", prt.max.ToString());
                XmlHelper.SetAttributeValueForNode(newNode, "AvgTime", prt.avg.ToString());
                XmlHelper.SetAttributeValueForNode(newNode, "Stop", prt.stop ? "1" : "0");
            }
        }

        public OpRoutesByParts()
        {
            parts = new List<OpRoutePart>();
        }
    }

    /// <summary>
    /// Отрезок маршрута
    /// </summary>
    public class OpRoutePart
    {
        public int id { get; set; }//номер отрезка маршрута
        public int variation { get; set; }//«вариация» номера секции
        public int min { get; set; }//минимальное время нахождения поезда на отрезке
        public int max { get; set; }//максимальное время нахождения поезда на отрезке
        public int avg { get; set; }//среднее время нахождения поезда на отрезке
        public bool stop { get; set; }//надо ли останавливаться на этом отрезке
    }

    /// <summary>
    /// Параметр операции построения маршрута
    /// </summary>
    public class OpRoutesList : TechProcessOperationParameter
    {
        public int id { get; set; }//номер маршрута
        public bool freeEndPoint { get; set; }//необходимо ли находить конечную секцию
        public override void LoadFromXml(XmlNode Node)
        {
            id = XmlHelper.GetIntFromAttributeValue(Node, "ID", 0);
            // Read as a bool, which matches the bool string written by SaveToXml.
            freeEndPoint = XmlHelper.GetBoolFromAttributeValue(Node, "FreeEndPoint", false);
        }

        public override void SaveToXml(XmlNode Node)
        {
            base.SaveToXml(Node);
            XmlHelper.SetAttributeValueForNode(Node, "ID", id.ToString());
            XmlHelper.SetAttributeValueForNode(Node, "FreeEndPoint", freeEndPoint.ToString());
        }
    }

    /// <summary>
    /// Параметр операции, определяющий будет ли поезд занимать однопутный или двупутный перегон
    /// </summary>
    public class OpSingleOrMultiTrack : TechProcessOperationParameter
    {
        public bool isSingle { get; set; }//однопутный или нет
        public override void LoadFromXml(XmlNode Node)
        {
            // A missing Single attribute means a single-track section.
            isSingle = XmlHelper.GetBoolFromAttributeValue(Node, "Single", true);
        }

        public override void SaveToXml(XmlNode node)
        {
            base.SaveToXml(node);
            XmlHelper.SetAttributeValueForNode(node, "Single", isSingle.ToString());
        }
    }

    /// <summary>
    /// Параметры операции задания станционных объектов
    /// </summary>
    public class OpStElementsList : TechProcessOperationParameter, IXmlSaveLoad
    {
        public int[] idList { get; set; }//список станционных объектов
        public bool elementIsFree { get; set; }//пометка, что объект свободный (специальный номер)
        /// <summary>
        ///    Вытаскивание из строкового представления информации об очередности загрузки путей
        /// </summary>
        private void RestoreIdListFromString(string s)
        {
            List<int> workingList = new List<int>();
            // An empty string gives an empty array, never null, so SaveToXml can always join it.
            if (s != "")
            {
                foreach (string part in s.Split(new char[] { ',' }))
                {
                    int tmpValue = 0;
                    // Entries that are not integers are dropped. Example: "7,,9" gives {7,9}.
                    if (int.TryParse(part, out tmpValue))
                        workingList.Add(tmpValue);
                }
            }
            idList = workingList.ToArray();
        }

        #region IXmlSaveLoad Members

        /// <summary>
        /// Both members override the parameter's methods, so GenerateFromXML and Direction's
        /// Tracks, which call them through the base type, load and save IDList and ElementIsFree.
        /// </summary>
        public override void SaveToXml(XmlNode node)
        {
            base.SaveToXml(node);
            XmlHelper.SetAttributeValueForNode(node, "IDList", idList.ToSeparatedString(','));
            XmlHelper.SetAttributeValueForNode(node, "ElementIsFree", elementIsFree ? "1" : "0");
        }

        public override void LoadFromXml(XmlNode node)
        {
            string s = XmlHelper.GetStringFromAttributeValue(node, "IDList", "");
            RestoreIdListFromString(s);
            elementIsFree = XmlHelper.GetIntFromAttributeValue(node, "ElementIsFree", 0) == 1;
        }

        #endregion
    }

    /// <summary>
    /// Параметры операции обработки состава на станции
    /// </summary>
    public class OpTime : TechProcessOperationParameter
    {
        public int principle { get; set; }
        public int avg { get; set; }//Среднее время обработки состава
        public int min { get; set; }//минимальное время обработки состава
        public int max { get; set; }//максимальное время обработки состава
        public int variation { get; set; }//вариация времени обработки состава
        public int low { get; set; }//минимальное время между входом и выходом состава
        public int standartTimeID { get; set; }
        public override void LoadFromXml(XmlNode Node)
        {
            principle = XmlHelper.GetIntFromAttributeValue(Node, "Principle", 0);
            avg = XmlHelper.GetIntFromAttributeValue(Node, "Avg", 0);
            min = XmlHelper.GetIntFromAttributeValue(Node, "Min", 0);
            max = XmlHelper.GetIntFromAttributeValue(Node, "Max", 0);
            variation = XmlHelper.GetIntFromAttributeValue(Node, "Variation", 0);
            low = XmlHelper.GetIntFromAttributeValue(Node, "Low", 0);
            standartTimeID = XmlHelper.GetIntFromAttributeValue(Node, "StandartTimeID", 0);
        }

        public override void SaveToXml(XmlNode Node)
        {
            base.SaveToXml(Node);
            XmlHelper.SetAttributeValueForNode(Node, "Principle", principle.ToString());
            XmlHelper.SetAttributeValueForNode(Node, "Avg", avg.ToString());
            XmlHelper.SetAttributeValueForNode(Node, "Min", min.ToString());
            XmlHelper.SetAttributeValueForNode(Node, "Max", max.ToString());
            XmlHelper.SetAttributeValueForNode(Node, "Variation", variation.ToString());
            XmlHelper.SetAttributeValueForNode(Node, "Low", low.ToString());
            XmlHelper.SetAttributeValueForNode(Node, "StandartTimeID", standartTimeID.ToString());
        }
    }

    /// <summary>
    /// Условия запуска операции
    /// </summary>
    public class TechProcessOperationStartConditions
    {
        public bool displacement { get; set; }//использовать ли способ задания времени начала работы из положения "смещение"
        public int displacementValue { get; set; }//смещение
        public int displacementType { get; set; }//тип смещения (до, после, раньше чем или позже чем родительские операции)

        public bool priNe { get; set; }//использовать ли условия времени начала работы из положения "По не"
        public bool waitPriNe { get; set; }

        public bool always { get; set; }//использовать ли безусловный запуск

        public bool scheduleLink { get; set; }//учитывать ли время отправления состава по расписанию

        public ConditionType conditionType { get; set; }// использовать ли тип условия "С интегрированием времени" 

        public enum ConditionType {
                            current = 0,
                            withDisplacement = 1,
                            integration = 2,
                        }

        public OnSchedule onSchedule { get; set; }

        public enum OnSchedule
        {
            None = 0,
            Always = 1,
            Conditions = 2,
            Same = 3
        }

        public void LoadFromXML(XmlNode Node)
        {
            displacement = XmlHelper.GetIntFromAttributeValue(Node, "Displacement", 0) == 1;
            displacementValue = XmlHelper.GetIntFromAttributeValue(Node, "DisplacementValue", 0);
            displacementType = XmlHelper.GetIntFromAttributeValue(Node, "DisplacementType", 0);
            priNe = XmlHelper.GetIntFromAttributeValue(Node, "PriNe", 0) == 1;
            waitPriNe = XmlHelper.GetIntFromAttributeValue(Node, "WaitPriNe", 0) == 1;
            always = XmlHelper.GetIntFromAttributeValue(Node, "Always", 0) == 1;
            scheduleLink = XmlHelper.GetIntFromAttributeValue(Node, "ScheduleLink", 0) == 1;
            // Integers are cast to the enum without a check, so a value outside the defined
            // members is kept as is.
            conditionType = (ConditionType)XmlHelper.GetIntFromAttributeValue(Node, "ConditionType", 0);
            onSchedule = (OnSchedule)XmlHelper.GetIntFromAttributeValue(Node, "OnSchedule", 0);
            foreach (XmlNode condNode in Node.ChildNodes)//загрузка режимов работы
            {
                foreach (XmlNode runModeNode in condNode.ChildNodes)
                {
                    if (runModeNode.Name == "TCondRunMode")
                    {
                        // Each character in mode maps to the modes flag at the same index, and
                        // only '1' sets it. Flags are never cleared, so several TCondRunMode nodes
                        // combine by OR. Example: "0100" sets only modes[1].
                        char[] tmpSourceResult = XmlHelper.GetStringFromAttributeValue(runModeNode, "mode", "10000000000").ToCharArray();
                        for (int i = 0; i < tmpSourceResult.Length; i++)
                        {
                            // Characters beyond the 11 slots of modes are ignored.
                            if (modes.Length <= i) break;
                            if (tmpSourceResult[i] == '1')
                                modes[i] = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Eleven flags match the eleven characters of the default mode string, whose only set flag
        /// is index 0.
        /// </summary>
        public bool[] modes = new bool[11];
    }

    /// <summary>
    /// Параметры операции
    /// </summary>
    public class TechProcessOperationParameters : List<TechProcessOperationParameter>
    {
        public int stage { get; set; }//номер стадии, которая нужна для выгрузки в тренажёр исходного файл
        public void LoadFromXML(XmlNode Node)
        {
            // The stage is read before the parameters and does not depend on them.
            stage = XmlHelper.GetIntFromAttributeValue(Node, "Stage", 0);
            foreach (XmlNode subNode in Node.ChildNodes)//загрузка параметров
            {
                // A node with an unknown name gives null and is skipped, so code that walks the
                // list, such as GetDescription, meets no null entry.
                TechProcessOperationParameter top = TechProcessOperationParameter.GenerateFromXML(subNode);
                if (top != null)
                    Add(top);
            }
        }

        /// <summary>
        /// Получить описание
        /// </summary>
        /// <returns></returns>
        public OpDescription GetDescription()
        {
            foreach (TechProcessOperationParameter parm in this)
            {
                // Matching is by exact type name, so subclasses are not found. The first match
                // wins.
                if (parm.GetType().Name == "OpDescription") return (OpDescription)parm;
            }
            return null;
        }

        /// <summary>
        /// Получить параметры локомотивов
        /// </summary>
        /// <returns></returns>
        public OpLocomotive GetLocomotive()
        {
            foreach (TechProcessOperationParameter parm in this)
            {
                if (parm.GetType().Name == "OpLocomotive") return (OpLocomotive)parm;
            }
            return null;
        }

        /// <summary>
        /// Получить последнюю модель маршрута
        /// </summary>
        /// <returns></returns>
        public object GetLastRoute()
        {
            // The search runs backwards so that the route parameter added most recently wins. The
            // result is either OpRoutesByParts or OpRoutesList, so callers must check which type
            // they get.
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i].GetType().Name == "OpRoutesByParts" || this[i].GetType().Name == "OpRoutesList")
                    return this[i];
            }
            return null;
        }
    }

    /// <summary>
    /// Параметр операции
    /// </summary>
    public class TechProcessOperationParameter : IXmlSaveLoad
    {
        /// <summary>
        /// Генерация экземпляра параметра операции
        /// </summary>
        public static TechProcessOperationParameter GenerateFromXML(XmlNode Node)
        {
            TechProcessOperationParameter result = null;
            switch (Node.Name)
            {
                //Операция
                case ("OperationTime"):
                    {
                        result = new OpTime();
                        break;
                    }
                //Маршруты
                case ("RoutesList"):
                    {
                        result = new OpRoutesList();
                        break;
                    }
                //Объекты станции
                case ("StationElementsList"):
                    {
                        result = new OpStElementsList();
                        break;
                    }
                //Локомотивы
                case ("OperationLocomotive"):
                    {
                        result = new OpLocomotive();
                        break;
                    }
                //Бригады
                case ("OperationBrigade"):
                    {
                        result = new OpBrigadesList();
                        break;
                    }
                //Описание
                case ("OperationDescription"):
                    {
                        result = new OpDescription();
                        break;
                    }
                //Компоновки поездов 
                case ("CompositionsList"):
                    {
                        result = new OpCompositionsList();
                        break;
                    }
                //Выдача поездов с длиной
                case ("GivingDestListWithLength"):
                    {
                        result = new OpGivingDestListWithLength();
                        break;
                    }
                //Приём поездов
                case ("CaptureCount"):
                    {
                        result = new OpCaptureCount();
                        break;
                    }
                //Выдача поездов по направлениям
                case("GivingDestListWithDir"):
                    {
                        result = new OpGivingDestListWithDir();
                        break;
                    }
                //Одно- или двупутный 
                case ("SingleOrMultiTrack"):
                    {
                        result = new OpSingleOrMultiTrack();
                        break;
                    }
                //Выдача поездов по процентам
                case ("DestPercentList"):
                    {
                        result = new OpDestPercentList();
                        break;
                    }
                //Составной маршрут
                case ("RoutesByParts"):
                    {
                        result = new OpRoutesByParts();
                        break;
                    }
                //Параметры выделений
                case ("AllocationParameters"):
                    {
                        result = new OpAllocationParameters();
                        break;
                    }
                //Группа назначений
                case ("GroupDestination"):
                    {
                        result = new OpGroupDestination();
                        break;
                    }
                //Группа путей
                case ("GroupWaysList"):
                    {
                        result = new OpGroupWaysList();
                        break;
                    }
                //Время выделения
                case ("AllocationTime"):
                    {
                        result = new OpAllocationTime();
                        break;
                    }
            }
            if (result != null)
            {
                // A parameter whose loading throws is still returned and added to the list, partly
                // filled. Unknown node names return null, and that null is also added by
                // TechProcessOperationParameters.
                try
                {
                    result.LoadFromXml(Node);
                }
                catch
                {
                    Console.WriteLine("ERROR Accured in TechProcessOperationParameter.GenerateFromXML Param = " + Node.Name);
                }
            }
            return result;
        }

        /// <summary>
        /// The base save and load methods do nothing. Node types without their own override are
        /// read and written as empty parameters.
        /// </summary>
        public virtual void SaveToXml(XmlNode node)
        {
        }

        public virtual void LoadFromXml(XmlNode node)
        {
        }
    }

    /// <summary>
    /// Операция тех. процесса
    /// </summary>
    
    public class TechProcessOperation
    {
        //конструктор
        public TechProcessOperation(TechProcessTree parent)
        {
            owner = parent;
            parents = new List<TechProcessOperation>();
            childs = new List<TechProcessOperation>();
            parameters = new TechProcessOperationParameters();
            startConditions = new TechProcessOperationStartConditions();
            compBeginTracks = new List<int>();
            compEndTracks = new List<int>();
            locBeginTracks = new List<int>();
            locEndTracks = new List<int>();
            // -1 means no track is set. LoadFromXML uses the same value for missing attributes.
            locRegFrom = -1;
            locRegTo = -1;
        }

        private TechProcessTree owner; //родительский техпроцесс
        //член, возвращающий для операции-описания тип возможной вставки
        public InsertableStatus GetInsertableStatus()
        {
            // Only the first parameter is checked for a description. A description that sits at
            // any other position counts as bySystem.
            if (parameters.Count == 0)
                return InsertableStatus.bySystem;
            OpDescription description = parameters[0] as OpDescription;
            if (description == null)
                return InsertableStatus.bySystem;
            // A name containing "{" marks an inserted operation. Among those, "#Mentor" chooses
            // byMentor over byUser. Without "{", the "#Mentor" tag is ignored.
            if (description.name.Contains("{"))
            {
                if (description.name.Contains("#Mentor"))
                    return InsertableStatus.byMentor;
                return InsertableStatus.byUser;
            }
            return InsertableStatus.bySystem;
        }



        public int id { get; set; }// порядковый номер операции в списке операций
        public bool skipOnTeach { get; set; }//пропускать ли операцию в учебном режиме

        public int subProcessID { get; set; }//id Вспомогательного процесса
        public int techProcessID { get; set; }//id процесса, которому принадлежит операция
        public string className { get; set; }//класс, в котором находится операция
        public string startParks { get; set; }// Парки, откуда можно начать техпроцесс
        public string endParks { get; set; }// Парки, откуда можно закончить техпроцесс
        public List<int> compBeginTracks { get; set; }//возможные пути выдачи состава
        public List<int> compEndTracks { get; set; }//возможные пути завершени техпроцесса
        public List<int> locBeginTracks { get; set; }//возможные пути выдачи локомотива
        public List<int> locEndTracks { get; set; }//возможные пути окончания роспуска
        public int locRegFrom { get; set; }// путь приема локомотива
        public int locRegTo { get; set; }// C какого пути выдается локомотив

        public bool waitAllEnters { get; set; }// Ждать вход всех составов

        //предки, потомки и параметры операции
        public List<TechProcessOperation> parents { get; set; }// предки.

        public List<TechProcessOperation> childs { get; set; }// потомки.
        public TechProcessOperationParameters parameters { get; set; }//параметры операции

        /// <summary>
        /// Условия запуска операции
        /// </summary>
        public TechProcessOperationStartConditions startConditions { get; set; }


        /// <summary>
        /// Загрузка операций из XML
        /// </summary>
        /// <param name="Node"></param>
        public void LoadFromXML(XmlNode Node)
        {
            // The BlockID is read again here. It matches the dictionary key because LoadBlocks
            // finds this operation by the same attribute.
            id = XmlHelper.GetIntFromAttributeValue(Node, "BlockID", -1);
            // SkipOnTeach defaults to true, so operations skip the training mode unless the
            // attribute says otherwise.
            skipOnTeach = XmlHelper.GetBoolFromAttributeValue(Node, "SkipOnTeach", true);

            // -1 marks a missing subprocess or process id.
            subProcessID = XmlHelper.GetIntFromAttributeValue(Node, "SubProcessID", -1);
            techProcessID = XmlHelper.GetIntFromAttributeValue(Node, "TechProcessID", -1);
            className = XmlHelper.GetStringFromAttributeValue(Node, "ClassName", "");

            foreach (XmlNode subNode in Node.ChildNodes)//перебираем атрибуты операции
            {
                switch (subNode.Name)
                {
                    //Загрузка предков
                    case ("Parents"):
                        {
                            foreach (XmlNode parentNode in subNode.ChildNodes)
                            {
                                // Links are looked up in the owning tree, which must already hold
                                // every operation from the preload pass. An unknown or missing
                                // ParentID (read as 0) throws, and LoadBlocks catches it.
                                parents.Add(owner[XmlHelper.GetIntFromAttributeValue(parentNode, "ParentID", 0)]);
                            }
                            break;
                        }
                    //Загрузка потомков
                    case ("Childs"):
                        {
                            foreach (XmlNode childNode in subNode.ChildNodes)
                            {
                                // Same rule as for parents: the ChildID must name a preloaded
                                // operation, otherwise the load of this block stops at this point.
                                childs.Add(owner[XmlHelper.GetIntFromAttributeValue(childNode, "ChildID", 0)]);
                            }
                            break;
                        }
                    case ("Private"):
                        {
                            waitAllEnters = XmlHelper.GetBoolFromAttributeValue(subNode, "WaitAllEnters", false);
                            startParks = XmlHelper.GetStringFromAttributeValue(subNode, "StartParks", "");
                            endParks = XmlHelper.GetStringFromAttributeValue(subNode, "EndParks", "");
                            // The track lists are replaced here, so a repeated Private node
                            // overwrites the earlier lists instead of adding to them. An empty
                            // attribute leaves its list empty.
                            compBeginTracks = new List<int>();
                            compEndTracks = new List<int>();
                            locBeginTracks = new List<int>();
                            locEndTracks = new List<int>();
                            string sList = XmlHelper.GetStringFromAttributeValue(subNode, "CompBeginTracks", "");
                            if (sList != "") compBeginTracks.AddRange(sList.GetIntList(','));
                            sList = XmlHelper.GetStringFromAttributeValue(subNode, "CompEndTracks", "");
                            if (sList != "") compEndTracks.AddRange(sList.GetIntList(','));
                            sList = XmlHelper.GetStringFromAttributeValue(subNode, "LocBeginTracks", "");
                            if (sList != "") locBeginTracks.AddRange(sList.GetIntList(','));
                            sList = XmlHelper.GetStringFromAttributeValue(subNode, "LocEndTracks", "");
                            if (sList != "") locEndTracks.AddRange(sList.GetIntList(','));
                            locRegFrom = XmlHelper.GetIntFromAttributeValue(subNode, "LocRegFrom", -1);
                            locRegTo = XmlHelper.GetIntFromAttributeValue(subNode, "LocRegTo", -1);
                            foreach (XmlNode subSubNode in subNode.ChildNodes) //загружаем для каждого атрибута его параметры
                            {
                                switch (subSubNode.Name)
                                {
                                    //список параметров
                                    case ("Parameters"):
                                        {
                                            parameters.LoadFromXML(subSubNode);
                                            break;
                                        }
                                    //условия запуска
                                    case ("StartConditions"):
                                        {
                                            startConditions.LoadFromXML(subSubNode);
                                            break;
                                        }
                                }
                            }
                            break;
                        }
                }
            }
        }
        public enum InsertableStatus
        {
            /// <summary>
            /// Встроен системой
            /// </summary>
            bySystem = 0,
            /// <summary>
            /// Встроен пользователем
            /// </summary>
            byUser = 1,
            /// <summary>
            /// Встроен наставником
            /// </summary>
            byMentor = 2
                       
        }
    }

    /// <summary>
    /// Дерево тех. процесса
    /// </summary>
    public class TechProcessTree : Dictionary<int, TechProcessOperation>
    {
        public int[] prioritetDeeps { get; set; }//таблица приоритетной глубины
        public Clases.Annotations annotations { get; set; }

        public SubsystemList subsystemList { get; set; }// список подсистем
        public CycleGroupList cycleGroupList { get; set; }
        public BlockGroupList blockGroupList { get; set; }
        /// <summary>
        /// Загрузка таблицы приоритетной глубины
        /// </summary>
        /// <param name="s"></param>
        private void LoadPrioritetDeeps(string s)
        {
            // An empty table leaves prioritetDeeps unchanged, which may be null on a first load.
            if (s == "")
            {
                return;
            }
            string[] strParts = s.Split(new char[] { ',' });
            prioritetDeeps = new int[strParts.Length];
            for (int i = 0; i < strParts.Length; i++)
                Int32.TryParse(strParts[i], out prioritetDeeps[i]);
        }

        /// <summary>
        /// Предварительная загрузка операций (без параметров)
        /// </summary>
        /// <param name="Node"></param>
        private void PreloadBlocks(XmlNode Node)
        {
            foreach (XmlNode subNode in Node.ChildNodes)
            {
                if (subNode.Name == "Block")
                {
                    TechProcessOperation newOp = new TechProcessOperation(this);
                    newOp.id = XmlHelper.GetIntFromAttributeValue(subNode, "BlockID", -1);
                    // A repeated BlockID throws here and stops the whole preload. A Block without
                    // BlockID is stored under -1.
                    Add(newOp.id, newOp);
                }
            }
        }

        /// <summary>
        /// Загрузка операций (при загрузке техпроцесса)
        /// </summary>
        /// <param name="Node"></param>
        private void LoadBlocks(XmlNode Node)
        {
            foreach (XmlNode subNode in Node.ChildNodes)//перебираем все операции техпроцесса
            {
                if (subNode.Name == "Block")
                {
                    int blockId = XmlHelper.GetIntFromAttributeValue(subNode, "BlockID", -1);
                    try
                    {
                        //записываем информацию в операцию с соотв. номером
                        this[blockId].LoadFromXML(subNode);
                    }
                    catch
                    {
                        Console.WriteLine("ERROR Accured in TechProcessTree.LoadBlocks BlockId = " + blockId.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Загрузка дерева тех. процесса
        /// </summary>
        /// <param name="Node"></param>
        public void Load(XmlNode Node)
        {
            LoadPrioritetDeeps(XmlHelper.GetStringFromAttributeValue(Node, "PrioritetDeepTable", ""));
            // Operations are created in two passes. Every Block is first registered by its BlockID
            // with empty content, so that Parents and Childs links in the second pass can find
            // operations that appear later in the file.
            PreloadBlocks(Node); 
            LoadBlocks(Node);
            GenerateOperationsByNameDictionary();
        }
        
        /// <summary>
        /// Словарь операций по примечанию (для гос. тех. процесса)
        /// </summary>
        public Dictionary<string, TechProcessOperation> operationsByNameDictionary = new Dictionary<string, TechProcessOperation>();

        private void GenerateOperationsByNameDictionary()
        {
            // A fresh dictionary is built each time, so renamed or removed operations do not keep
            // stale entries.
            operationsByNameDictionary = new Dictionary<string, TechProcessOperation>();
            foreach (TechProcessOperation op in Values)
            {
                OpDescription description = null;
                // A failure while reading an operation's description is treated as having no
                // description, so one bad operation does not stop the dictionary from being built.
                try { description = op.parameters.GetDescription(); }
                catch (Exception) { description = null; }

                // Duplicate description names: the first operation keeps the key, and a later one
                // keeps its own name but is left out, so the dictionary can hold fewer entries
                // than the tree.
                if (description != null && description.name != string.Empty)
                {
                    if (!operationsByNameDictionary.ContainsKey(description.name))
                        operationsByNameDictionary.Add(description.name, op);
                }
            }
        }

        /// <summary>
        /// Получить операцию по её имени (для гос. тех. процесса)
        /// </summary>
        /// <param name="Name">Имя операции</param>
        /// <returns></returns>
        public TechProcessOperation GetByName(string Name)
        {
            //если количество совпавших операций не равно количеству операций - перегенерируем словарь
            if (operationsByNameDictionary.Count != this.Count)
                GenerateOperationsByNameDictionary();

            // Returns null for unknown names.
            if (operationsByNameDictionary.ContainsKey(Name))
                return operationsByNameDictionary[Name];
            return null;
        }
    }
    
    public class BlockGroupList
    {
    }

    public class InitialAllocation
    {
    }

    public class PrioritetDeepTable
    {
    }
}
