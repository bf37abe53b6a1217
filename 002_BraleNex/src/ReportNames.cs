/*
 * Report titles that serve both as keys for reportSettings.GetByName and as the names given to the
 * Report objects the makers build.
 */
namespace BraleNex
{
    public class ReportNames
    {
        public const string GENERALIZED_TECHNOLOGY_WEAKPOINTS = "Обобщенные \"узкие места\" технологии";
        public const string GENERALIZED_TECHNOLOGY_WEAKPOINTS_SUBSYSTEM_REPORT = "Обобщенные \"узкие места\" технологии по подсистемам";
        /// <summary>
        /// Used only as the name of an additional report built inside StructureWeakPointsMaker, not
        /// looked up in the settings, and the same holds for
        /// STRUCTURE_WEAKPOINTS_OPERATIONS_REPORT.
        /// </summary>
        public const string TECHNOLOGY_WEAKPOINTS_ELEMENTS_REPORT = "\"Узкие места\" технологии по элементам";
        public const string STRUCTURE_WEAKPOINTS_REPORT = "\"Узкие места\" структуры";
        public const string STRUCTURE_WEAKPOINTS_OPERATIONS_REPORT = "\"Узкие места\" структуры по операциям";
        public const string ARRIVAL_DEPARTURE_REPORT = "Прибытие отправление поездов";
        public const string LOCO_USING_REPORT = "Занятость локомотивов";
        public const string STRUCTURE_USING_REPORT = "Загрузка устройств";
        public const string FLOWS_DOWNTIME_REPORT = "Потоки и простои";
        public const string TECHNOLOGY_WEAKPOINTS_REPORT = "\"Узкие места\" технологии";
        public const string VOLUME_INDICES_REPORT = "Объемные показатели";
        public const string FORMING_DECAPSULATION_REPORT = "Формирование расформирование поездов";
        public const string CARGO_OPERATIONS_REPORT = "Грузовая работа";
    }
}
