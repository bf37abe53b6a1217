/*
 * Defines the abstract base for report makers: each holds the RunReport it reads from and produces
 * a Report through Make. The static helpers find a report's sort settings from its name alone by
 * building the matching maker with null arguments and reading its intialSortIndex, so every
 * maker's constructor has to work without a RunReport. GetInitialSortIndex returns that index, and
 * SortReport sorts a report that is already built by it. Two report kinds use a group-aware sort,
 * and the structure bottlenecks report uses fixed indexes, while names not listed give -1 or leave
 * the report unsorted.
 */
using CyveniaIRW4Loader;
using TechProcessLoader;


namespace BraleNex
{
    /// <summary>
    /// Этот класс является базовым для любых "генераторов" отчетов-списков
    /// </summary>
    abstract class ReportMaker
    {
        /// <summary>
        /// Shared by subclasses; null when a maker is built only to read its sort index.
        /// </summary>
        internal RunReport runReport;

        /// <summary>
        /// В конструкторе инициализируется все, что нужно для построения отчета.
        /// </summary>
        public ReportMaker(RunReport runReport)
        {
            this.runReport = runReport;
        }

        /// <summary>
        /// Value index used for initial sorting; -1 unless a subclass constructor sets it, as
        /// ResourceLoadMaker sets 0.
        /// </summary>
        public int intialSortIndex = -1;
        /// <summary>
        /// Implementations may return null when the settings lack what the report needs, as
        /// ResourceLoadMaker and RemoovedArrivalOperationsCountMaker do.
        /// </summary>
        public abstract Report Make();

        public static int GetInitialSortIndex(string name)
        {
            // Cases match the exact report title a maker gives its Report, which is also what
            // SortReport switches on.
            switch(name)
            {
                case "Прибытие отправление поездов":
                    {
                        // The maker only carries intialSortIndex here; Make is never called on it.
                        ArrivalDepartureOperationsCountMaker arrivalDepartureOperationsCountMaker = new ArrivalDepartureOperationsCountMaker(null);
                        return arrivalDepartureOperationsCountMaker.intialSortIndex;
                    }
                case "Обобщенные \"узкие места\" технологии":
                    {
                        GeneralizedTechnologyWeakPointsMaker generalizedTechnologyWeakPointsMaker = new GeneralizedTechnologyWeakPointsMaker(null, null);
                        return generalizedTechnologyWeakPointsMaker.intialSortIndex;
                    }
                case "Занятость локомотивов":
                    {
                        // LocoLoadMaker's constructor does not set the index, so this case returns
                        // -1.
                        LocoLoadMaker t = new LocoLoadMaker(null);
                        return t.intialSortIndex;
                    }
                case "Загрузка устройств":
                    {
                        ResourceLoadMaker t = new ResourceLoadMaker(null);
                        return t.intialSortIndex;
                    }
                case "\"Узкие места\" структуры":
                    {
                        StructureWeakPointsMaker t = new StructureWeakPointsMaker(null);
                        return t.intialSortIndex;
                    }
                case "\"Узкие места\" технологии":
                    {
                        TechnologyWeakPointsMaker t = new TechnologyWeakPointsMaker(null);
                        return t.intialSortIndex;
                    }
                case "Потоки и простои":
                    {
                        FlowsDowntimeMaker t = new FlowsDowntimeMaker(null);
                        return t.intialSortIndex;
                    }
                case "Объемные показатели":
                    {
                        VolumeIndicesMaker t = new VolumeIndicesMaker(null);
                        return t.intialSortIndex;
                    }
                case "Формирование расформирование поездов":
                    {
                        FormationDecapsulationOperationsCountMaker t = new FormationDecapsulationOperationsCountMaker(null);
                        return t.intialSortIndex;
                    }
                case "Обобщенные \"узкие места\" технологии по подсистемам":
                    {
                        GeneralizedTechnologyWeakPointsGroupedMaker t = new GeneralizedTechnologyWeakPointsGroupedMaker(null, null);
                        return t.intialSortIndex;
                    }
                default:
                    // Names without a case, such as "Непринятые поезда", get -1.
                    return -1;
            }
        }

        public static void SortReport(Report report)
        {
            // t is used only to read the index; a name without a case leaves the report as it was.
            ReportMaker t = null;
            switch (report.Name)
            {
                case "Прибытие отправление поездов":
                    {
                        t = new ArrivalDepartureOperationsCountMaker(null);
                        report.SortByValueIndex(t.intialSortIndex, false);
                        break;
                    }
                case "Обобщенные \"узкие места\" технологии":
                    {
                        t = new GeneralizedTechnologyWeakPointsMaker(null, null);
                        report.SortByValueIndex(t.intialSortIndex, false);
                        break;
                    }
                case "Занятость локомотивов":
                    {
                        // Passes -1, since LocoLoadMaker keeps the default index.
                        t = new LocoLoadMaker(null);
                        report.SortByValueIndex(t.intialSortIndex, false);
                        break;
                    }
                case "Загрузка устройств":
                    {
                        t = new ResourceLoadMaker(null);
                        // Device load rows are sorted within their groups, the same call
                        // ResourceLoadMaker makes when it builds the report.
                        report.SortByGroupAndValueIndex(t.intialSortIndex, false);
                        break;
                    }
                case "\"Узкие места\" структуры":
                    {
                        t = new StructureWeakPointsMaker(null);
                        // This case sorts by value indexes 0 and 2 and does not use t's index.
                        int[] indexes = new int[]{0, 2};
                        report.SortByIndexes(indexes, false);
                        break;
                    }
                case "\"Узкие места\" технологии":
                    {
                        t = new TechnologyWeakPointsMaker(null);
                        report.SortByValueIndex(t.intialSortIndex, false);
                        break;
                    }
                case "Потоки и простои":
                    {
                        t = new FlowsDowntimeMaker(null);
                        report.SortByValueIndex(t.intialSortIndex, false);
                        break;
                    }
                case "Объемные показатели":
                    {
                        t = new VolumeIndicesMaker(null);
                        report.SortByValueIndex(t.intialSortIndex, false);
                        break;
                    }
                case "Формирование расформирование поездов":
                    {
                        t = new FormationDecapsulationOperationsCountMaker(null);
                        report.SortByValueIndex(t.intialSortIndex, false);
                        break;
                    }
                case "Обобщенные \"узкие места\" технологии по подсистемам":
                    {
                        t = new GeneralizedTechnologyWeakPointsGroupedMaker(null, null);
                        // Grouped bottlenecks are sorted within groups, like device load.
                        report.SortByGroupAndValueIndex(t.intialSortIndex, false);
                        break;
                    }
            }
        }
    }
}
