namespace WpfReportMaker
{
    /// <summary>
    /// Интерфейс
    /// </summary>
    public interface IProgressListener
    {
        /// <summary>
        /// Начало прогресса
        /// </summary>
        void ProgressBegin(string processName, string initialState);

        /// <summary>
        /// Прогресс прогрессирует
        /// </summary>
        void ProgressChange(string status, int value, int Max);

        /// <summary>
        /// Конец
        /// </summary>
        void ProgressEnd();
    }
}
