/*
 * Produces and stores the set of reports for one simulation run. Generate stores the run and a
 * clamped minute window, derives the number of modelled days, then calls the Make methods in a
 * fixed order; a maker's report is added to reports only when Make returns one. The methods that
 * generalize technology weak points read the report added by MakeTechnologyWeakPoints, so that
 * call must come first. After the makers, Generate reads rows from the volume and flows reports to
 * set the bad-run flag, the count of not-accepted trains and the per-car delay. SaveToXml and
 * LoadFromXml persist these summary values together with the reports collection.
 */
using System.Xml;

namespace BraleNex
{
    public class RunReport : Additionals.IXmlSaveLoad
    {
        /// <summary>
        /// The owning BraleNex instance, set by the constructor and not changed anywhere in this
        /// class.
        /// </summary>
        internal BraleNex owner;

        #region Генерация отчета
        #region Служебные методы генерации
        /// <summary>
        /// Generate stores the run loader and the minute window here before any maker is
        /// constructed, so a maker that receives this instance sees the current run. endMinute
        /// holds the clamped value, not the argument passed in.
        /// </summary>
        internal CyveniaIRW4Loader.RunReportInfo runLoader;
        internal int startMinute;
        internal int endMinute;

        #endregion

        #region Методы генерации отчетов
        /// <summary>
        /// A null result from the maker adds nothing, and the other Make methods follow the same
        /// pattern.
        /// </summary>
        void MakeVolumeCharacteristics()
        {
            Report rep = new VolumeIndicesMaker(this).Make();
            if (rep != null)
                reports.Add(rep);
        }
        void MakeCargoOperations()
        {
            Report rep = new CargoOperationsMaker(this).Make();
            if (rep != null)
                reports.Add(rep);
        }
        void MakeStructureWeakPoints()
        {
            Report rep = new StructureWeakPointsMaker(this).Make();
            if (rep != null)
                reports.Add(rep);
        }
        void MakeTechnologyWeakPoints()
        {
            Report rep = new TechnologyWeakPointsMaker(this).Make();
            if (rep != null)
                reports.Add(rep);
        }
        /// <summary>
        /// Needs the technology weak-points report to be in reports already; when it is absent, no
        /// generalized report is made. That source report is passed to the maker together with this
        /// instance.
        /// </summary>
        void MakeGeneralizedTechnologyWeakPoints()
        {
            Report prep = reports.GetByName("\"Узкие места\" технологии");
            if (prep != null)
            {
                Report rep = new GeneralizedTechnologyWeakPointsMaker(this, prep).Make();
                if (rep != null)
                    reports.Add(rep);
            }
        }
        /// <summary>
        /// Uses the same source report as the ungrouped variant, so both are skipped together when
        /// that report is missing.
        /// </summary>
        void MakeGeneralizedTechnologyWeakPointsGrouped()
        {
            Report prep = reports.GetByName("\"Узкие места\" технологии");
            if (prep != null)
            {
                Report rep = new GeneralizedTechnologyWeakPointsGroupedMaker(this, prep).Make();
                if (rep != null)
                    reports.Add(rep);
            }
        }
        void MakeResourceLoad()
        {
            Report rep = new ResourceLoadMaker(this).Make();
            if (rep != null)
                reports.Add(rep);
        }
        void MakeThreadsTimes()
        {
            Report rep = new FlowsDowntimeMaker(this).Make();
            if (rep != null)
                reports.Add(rep);
        }
        void MakeTechnologyWeakPointsByElements()
        {
        }
        void MakeGeneralizedTechnologyWeakPointsByElements()
        {
        }
        void MakeGeneralizedTechnologyWeakPointsByElementsGrouped()
        {
        }
        void MakeStructureWeakPointsByOperations()
        {
        }
        void MakeStructureWeakPointsByGroupedOperations()
        {
        }
        void MakeStructureWeakPointsByGroupedSubsystemOperations()
        {
        }

        void MakeArrivalDepartureOperationsCount()
        {
            Report rep = new ArrivalDepartureOperationsCountMaker(this).Make();
            if (rep != null)
                reports.Add(rep);
        }

        void MakeFormationDecapsulationOperationsCount()
        {
            Report rep = new FormationDecapsulationOperationsCountMaker(this).Make();
            if (rep != null)
                reports.Add(rep);
        }

        void MakeRemoovedArrivalOperationsCountMaker()
        {
            Report rep = new RemoovedArrivalOperationsCountMaker(this).Make();
            if (rep != null)
                reports.Add(rep);
        }

        void MakeLocoLoad()
        {
            Report rep = new LocoLoadMaker(this).Make();
            if (rep != null)
                reports.Add(rep);
        }
        #endregion

        /// <summary>
        /// Выполнить генерацию
        /// </summary>
        /// <param name="runLoader">Загрузчик прогона</param>
        /// <param name="startMinute">Минута прогона, с которой начинается интервал генерации</param>
        /// <param name="endMinute">Минута прогона, которой заканчивается интервал генерации</param>
        public void Generate(CyveniaIRW4Loader.RunReportInfo runLoader, int startMinute = 0, int endMinute = -1)
        {
            FileName = runLoader.FileName;
            this.runLoader = runLoader;
            this.startMinute = startMinute;
            // An endMinute of -1, or one beyond the run's Period, becomes Period; otherwise a
            // value not after startMinute becomes startMinute + 1. With Period 4320, the pair (0,
            // -1) gives 4320 and the pair (100, 50) gives 101.
            this.endMinute = endMinute == -1 || endMinute > runLoader.Description.Period ? runLoader.Description.Period : endMinute > startMinute ? endMinute : startMinute + 1;
            // Minutes are turned into days rounded half up, by adding 0.5 before truncation: 4320
            // minutes gives 3, 2000 gives 1 (1.39) and 2200 gives 2 (1.53). A result below 1, such
            // as for a one-minute window, is raised to 1.
            int dc = runLoader == null ? 1 : (int)((this.endMinute - this.startMinute) / 1440.0 + 0.5);
            DayCount = dc < 1 ? 1 : dc;
            // Copied from the run description; SaveToXml writes it out with the other summary
            // values.
            RundomNumberGeneratorFirstNumber = runLoader.Description.RundomNumberSeriesCode;
            MakeVolumeCharacteristics();
            MakeCargoOperations();
            MakeStructureWeakPoints();
            // Must run before the two generalized technology methods below, which find this report
            // by name and are skipped without it.
            MakeTechnologyWeakPoints();
            MakeGeneralizedTechnologyWeakPoints();
            MakeGeneralizedTechnologyWeakPointsGrouped();
            MakeResourceLoad();

            MakeThreadsTimes();
            MakeTechnologyWeakPointsByElements();
            MakeGeneralizedTechnologyWeakPointsByElements();
            MakeGeneralizedTechnologyWeakPointsByElementsGrouped();
            #region Experimetal
            MakeStructureWeakPointsByOperations();
            MakeStructureWeakPointsByGroupedOperations();
            MakeStructureWeakPointsByGroupedSubsystemOperations();
            #endregion

            MakeArrivalDepartureOperationsCount();
            MakeFormationDecapsulationOperationsCount();
            MakeRemoovedArrivalOperationsCountMaker();

            MakeLocoLoad();

            // The bad-run check runs only when the volume report exists. Inside it, BadTrainsCount
            // is reset to 0, and when the first values of the not-accepted trains and cars rows
            // sum to more than 0, the run is flagged and BadTrainsCount takes the trains value
            // truncated to int. For example, trains 0 and cars 5 flag the run with BadTrainsCount
            // 0.
            Report endr = reports.GetByName("Объемные показатели");
            if (endr != null)
            {
                BadTrainsCount = 0;
                ReportRow row = endr.GetByName("Количество непринятых поездов");
                ReportRow row1 = endr.GetByName("Количество непринятых вагонов");

                if (row != null && row1 != null && (row.Values[0] + row1.Values[0]) > 0)
                {
                    isBadRun = true;
                    BadTrainsCount = (int)(row.Values[0]);
                }
            }

            #region Средняя задержка вагона на станции
            // Needs the flows report, which MakeThreadsTimes adds, so this must come after it;
            // index 5 of that row is taken as the average delay per car. Without that report or
            // row the delay stays 0.
            ReportRow vagonDelayRow = reports.GetByName("Потоки и простои")?.GetByName("Вагоны на станции");
            if (vagonDelayRow != null)
                VagonDelayForStation = vagonDelayRow.Values[5];
            #endregion
        }
        #endregion
        /// <summary>
        /// Класс, представляющий набор отчетов
        /// </summary>
        public Reports reports = new Reports();
        /// <summary>
        /// Число, определяющее начало серии случайных чисел по датчику случайных чисел, который был использован в прогоне
        /// </summary>
        public int RundomNumberGeneratorFirstNumber { get; set; }
        /// <summary>
        /// Средняя задержка одного вагона на станции
        /// </summary>
        public double VagonDelayForStation { get; set; }
        /// <summary>
        /// Кол-во суток моделирования
        /// </summary>
        public int DayCount { get; set; }
        /// <summary>
        /// Флаг, указывающий на наличие некачественного прогона
        /// </summary>
        public bool isBadRun { get; set; }
        /// <summary>
        /// Количество непринятых поездов
        /// </summary>
        public int BadTrainsCount { get; set; }

        /// <summary>
        /// Taken from the run loader by Generate and restored by LoadFromXml, which leaves it empty
        /// when the attribute is absent.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="owner"></param>
        public RunReport(BraleNex owner)
        {
            this.owner = owner;
        }

        #region IXmlSaveLoad Members

        /// <summary>
        /// Summary values go into attributes of the node and the reports into a new Reports child,
        /// which is the layout LoadFromXml reads; isBadRun is written as 1 or 0.
        /// </summary>
        public void SaveToXml(XmlNode node)
        {
            Additionals.XmlHelper.SetAttributeValueForNode(node, "RundomNumberGeneratorFirstNumber", RundomNumberGeneratorFirstNumber.ToString());
            // Written with the invariant culture's number format, as XmlHelper reads it back.
            Additionals.XmlHelper.SetAttributeValueForNode(node, "VagonDelayForStation", VagonDelayForStation.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Additionals.XmlHelper.SetAttributeValueForNode(node, "DayCount", DayCount.ToString());
            Additionals.XmlHelper.SetAttributeValueForNode(node, "isBadRun", isBadRun ? "1" : "0");
            Additionals.XmlHelper.SetAttributeValueForNode(node, "BadTrainsCount", BadTrainsCount.ToString());
            Additionals.XmlHelper.SetAttributeValueForNode(node, "FileName", FileName);

            XmlNode node2 = Additionals.XmlHelper.AddChildNodeToNode(node, "Reports");
            reports.SaveToXml(node2);
        }

        /// <summary>
        /// Missing attributes fall back to 0, false or an empty string, and DayCount falls back to
        /// 1, the same minimum Generate enforces. Without a Reports child, the current reports
        /// collection is left as it is.
        /// </summary>
        public void LoadFromXml(XmlNode node)
        {
            RundomNumberGeneratorFirstNumber = Additionals.XmlHelper.GetIntFromAttributeValue(node, "RundomNumberGeneratorFirstNumber", 0);
            VagonDelayForStation = Additionals.XmlHelper.GetDoubleFromAttributeValue(node, "VagonDelayForStation", 0);
            DayCount = Additionals.XmlHelper.GetIntFromAttributeValue(node, "DayCount", 1);
            // Only the integer 1 reads as true; any other number gives false.
            isBadRun = Additionals.XmlHelper.GetIntFromAttributeValue(node, "isBadRun", 0) == 1;
            BadTrainsCount = Additionals.XmlHelper.GetIntFromAttributeValue(node, "BadTrainsCount", 0);
            FileName = Additionals.XmlHelper.GetStringFromAttributeValue(node, "FileName", "");
            XmlNode node2 = Additionals.XmlHelper.GetChildNodeFromNode(node, "Reports");
            if(node2 != null)
                reports.LoadFromXml(node2);
        }
        #endregion
    }
}
